using System;
using System.ComponentModel;

namespace TallaRo.MRI.Generator
{
    using System.Linq;
    using System.Xml.Serialization;
    using WelreVio.CodeGeneration;

    /// <summary>
    /// Settings used by library generator
    /// </summary>
    [XmlRoot("MacroRunnerLibSettings")]
    public struct LibraryGenerationSettings
    {
        /// <summary>
        /// Gets a value indicating whether these settings are equal to
        /// <see cref="DefaultSettings"/>.
        /// </summary>
        [XmlIgnore]
        public bool IsDefault => Equals(DefaultSettings);

        /// <summary>
        /// Gets a value indicating whether all properties of this instance are <see langword="null"/>
        /// and the compiler settings are empty.
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty
        {
            // Only the reference-typed settings and the compiler are checked. The two flags and
            // SigningKeyPath never affect the result, so a default-constructed struct with only
            // those set still counts as empty.
            get
            {
                if (DllPath != null)
                    return false;

                if (Namespace != null)
                    return false;

                if (Class != null)
                    return false;

                if (Macrofilters != null)
                    return false;

                if (UserTypes != null)
                    return false;

                if (ApplicationName != null)
                    return false;

                // All string and array settings are null at this point, so emptiness depends on
                // the compiler parts alone.
                return Compiler.IsEmpty;
            }
        }

        /// <summary>
        /// Gets or sets the dll path of library to rebuild.
        /// </summary>
        [XmlElement("DllPath")]
        public string DllPath { get; set; }

        /// <summary>
        /// Gets or sets the namespace, which contains macrofilters wrappers.
        /// </summary>
        [XmlElement("Namespace")]
        public string Namespace { get; set; }

        /// <summary>
        /// Gets or sets the class, which contains all macrofilters wrappers.
        /// </summary>
        /// <value>
        /// The class.
        /// </value>
        [XmlElement("Class")]
        public string Class { get; set; }

        /// <summary>
        /// Gets or sets the macrofilter names, which will be generated.
        /// </summary>
        [XmlArray("Macrofilters")]
        [XmlArrayItem("Macro")]
        public string[] Macrofilters { get; set; }

        /// <summary>
        /// Gets or sets the type names, which will be generated.
        /// </summary>
        [XmlArray("UserTypes")]
        [XmlArrayItem("Type")]
        public string[] UserTypes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to generate a solution.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(true)]
        public bool IsGenerateSolutionEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to link project files.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(true)]
        public bool LinkTallaRoProjectFiles { get; set; }

        /// <summary>
        /// Gets or sets the name of application.
        /// </summary>
        [XmlElement("ApplicationName")]
        public string ApplicationName { get; set; }
        
        /// <summary>
        /// Gets or sets a path to avl signing key.
        /// </summary>
        [XmlElement("SigningKeyPath")]
        [DefaultValue(null)]
        public string SigningKeyPath { get; set; }

        /// <summary>
        /// Excluded from XML and from equality, so it must be supplied again after deserialization.
        /// </summary>
        [XmlIgnore]
        public string AVProjPath { get; set; }
        
        /// <summary>
        /// Gets or sets the settings of compiler.
        /// </summary>
        [XmlElement("Compiler")]
        public CompilerSettings Compiler { get; set; }

        public static bool operator ==(LibraryGenerationSettings s1, LibraryGenerationSettings s2)
        {
            return s1.Equals(s2);
        }

        public static bool operator !=(LibraryGenerationSettings s1, LibraryGenerationSettings s2)
        {
            return !s1.Equals(s2);
        }
       
        /// <summary>
        /// Missing strings and arrays contribute the constant 1. Arrays contribute a hash of their
        /// contents in order.
        /// </summary>
        public override int GetHashCode()
        {
            return Compiler.GetHashCode() ^
                   (DllPath == null ? 1 : DllPath.GetHashCode()) ^
                   (Namespace == null ? 1 : Namespace.GetHashCode()) ^
                   (Class == null ? 1 : Class.GetHashCode()) ^
                   (UserTypes?.Aggregate(17, (h, s) => unchecked(h * 31 + (s?.GetHashCode() ?? 0))) ?? 1) ^
                   (Macrofilters?.Aggregate(17, (h, s) => unchecked(h * 31 + (s?.GetHashCode() ?? 0))) ?? 1) ^
                   (ApplicationName == null ? 1 : ApplicationName.GetHashCode()) ^
                   IsGenerateSolutionEnabled.GetHashCode() ^
                   (SigningKeyPath?.GetHashCode() ?? 1);
        }

        /// <summary>
        /// LinkTallaRoProjectFiles and AVProjPath are not compared, so settings differing only in
        /// those are equal and IsDefault can still be true.
        /// </summary>
        public bool Equals(LibraryGenerationSettings other)
        {
            if (DllPath != other.DllPath)
                return false;
            if (Namespace != other.Namespace)
                return false;
            if (Class != other.Class)
                return false;
            // Two null arrays count as equal, but null and an empty array do not. Elements are
            // compared in order, so the same names in a different order make the settings unequal.
            if (UserTypes != null || other.UserTypes != null)
            {
                if (other.UserTypes == null || !(UserTypes?.SequenceEqual(other.UserTypes) ?? false))
                    return false;
            }

            if (Macrofilters != null || other.Macrofilters != null)
            {
                if (other.Macrofilters == null || !(Macrofilters?.SequenceEqual(other.Macrofilters) ?? false))
                    return false;
            }

            if (IsGenerateSolutionEnabled != other.IsGenerateSolutionEnabled)
                return false;
            if (SigningKeyPath != other.SigningKeyPath)
                return false;
            if (ApplicationName != other.ApplicationName)
                return false;
            // Compares the Visual Studio, MSBuild and SDK parts of the compiler settings; see
            // CompilerSettings.Equals.
            if (!CompilerSettings.Equals(Compiler, other.Compiler))
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is LibraryGenerationSettings settings)
                return Equals(settings);

            return false;
        }
    
        /// <summary>
        /// Gets default settings.
        /// </summary>
        /// <value>
        /// The default settings.
        /// </value>
        public static LibraryGenerationSettings DefaultSettings { get; } = new LibraryGenerationSettings
        {
            DllPath =
                null,

            Namespace =
                "TallaRo",

            Class =
                null,

            Macrofilters =
                null,

            UserTypes =
                null,

            ApplicationName =
                null,

            IsGenerateSolutionEnabled =
                true,

            LinkTallaRoProjectFiles =
                true,

            Compiler =
                CompilerSettings.Default
        };
    }

    [XmlRoot("Compiler")]
    public struct CompilerSettings : IEquatable<CompilerSettings>
    {
        [XmlElement("VisualStudio")]
        public VisualStudioDetails VisualStudio { get; set; }

        [XmlElement("MSBuild")]
        public MsBuildDetails MsBuild { get; set; }

        [XmlElement("Sdk")]
        public WindowsSdk Sdk { get; set; }

        /// <summary>
        /// True only when all three parts report empty; one detected tool is enough to make the
        /// settings non-empty.
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty => MsBuild.IsEmpty && VisualStudio.IsEmpty && Sdk.IsEmpty;

        public bool Equals(CompilerSettings other)
        {
            if (!VisualStudio.Equals(other.VisualStudio)) return false;
            if (!MsBuild.Equals(other.MsBuild)) return false;
            return Sdk.Equals(other.Sdk);
        }

        public override bool Equals(object obj)
        {
            if (obj is CompilerSettings s)
                return Equals(s);
            return false;
        }

        public static bool Equals(CompilerSettings s1, CompilerSettings s2)
        {
            return s1.Equals(s2);
        }

        public override int GetHashCode()
        {
            // Hashing only MsBuild stays consistent with Equals, because equal settings always
            // have equal MsBuild values.
            return MsBuild.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the type name only, not the chosen tools.
            return nameof(CompilerSettings);
        }

        /// <summary>
        /// Copies the three parts one by one; each part keeps whatever copy semantics its own type
        /// has.
        /// </summary>
        public CompilerSettings(CompilerSettings prototype)
        {
            this.VisualStudio = prototype.VisualStudio;
            this.MsBuild = prototype.MsBuild;
            this.Sdk = prototype.Sdk;
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>
        /// The default.
        /// </value>
        public static CompilerSettings Default { get; } = new CompilerSettings
        {
            VisualStudio = VisualStudioDetails.HighestVisualStudio,
            MsBuild = MsBuildDetails.InstalledMSBuilds.OrderBy(mb => mb.Version).LastOrDefault(),
            Sdk = WindowsSdk.AvailableSdks.OrderBy(sdk => sdk.WindowsVersion).LastOrDefault()
        };
    }
}
