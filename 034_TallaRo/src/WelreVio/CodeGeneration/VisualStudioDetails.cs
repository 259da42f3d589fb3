/*
 * Finds installed Visual Studio products once, at type initialization, and exposes them as
 * comparable, XML-serializable values with lookups by major version, year, version or text.
 * EnumerateInstalledVisualStudios lazily yields from three sources in turn: the DevDiv VS
 * servicing registry keys, the Express servicing keys and VSWhere installations. The static
 * constructor drains it into a HashSet, where entries equal in executable path, version and
 * product collapse. Each entry links to an MsBuildDetails found by major version or path. Year and
 * major version drive the solution-file and toolset strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Microsoft.VisualStudio;
using Microsoft.Win32;

namespace WelreVio.CodeGeneration
{
  [XmlRoot("VisualStudio")]
  [DebuggerDisplay("{ToString(),nq}")]
  public struct VisualStudioDetails : IEquatable<VisualStudioDetails>, IComparable<VisualStudioDetails>
  {
    private static readonly HashSet<VisualStudioDetails> installedStudios;
    /// <summary>
    /// Sorted by Version, then Product; HighestVisualStudio is the last of these, or the empty
    /// default when none was found.
    /// </summary>
    public static IEnumerable<VisualStudioDetails> InstalledVisualStudios => from vs in installedStudios orderby vs select vs;
    public static VisualStudioDetails HighestVisualStudio => InstalledVisualStudios.LastOrDefault();

    static VisualStudioDetails()
    {
      installedStudios = new HashSet<VisualStudioDetails>();

      foreach (var studio in EnumerateInstalledVisualStudios())
        installedStudios.Add(studio);
    }

    [XmlIgnore]
    public Version Version { get; set; }

    [XmlAttribute("Version"), EditorBrowsable(EditorBrowsableState.Never)]
    public string ProductVersion
    {
      get
      {
        return Version?.ToString() ?? "0.0";
      }
      set
      {
        // An installed match replaces the whole value, so paths, product and MSBuild come back
        // after XML deserialization. Otherwise only Version is kept, and text that does not parse
        // falls back to 15.0.
        if (Version.TryParse(value, out var v))
        {
          if (InstalledVisualStudios.Any(vs => vs.Version == v))
            this = InstalledVisualStudios.First(vs => vs.Version == v);
          else
            Version = v;
        }
        else
          Version = new Version(15, 0);
      }
    }

    [XmlIgnore, DefaultValue(null)]
    public string EnvironmentVariable { get; set; }
    [XmlIgnore, DefaultValue(null)]
    public string ExecutablePath { get; set; }
    [XmlIgnore, DefaultValue(null)]
    public string InstallationPath { get; set; }
    [XmlIgnore]
    public Product Product { get; set; }
    [XmlIgnore]
    public string Name { get; set; }
    [XmlIgnore]
    public int ServicePack { get; private set; }

    public string SolutionFormatVersion
    {
      get
      {
        // A null Year and any unmapped year fall to the 2017 default, here and in the next
        // property.
        switch (Year)
        {
          case 2015:
            return "14.00";

          case 2019:
            return "16.00";

          case 2017:
          default:
            return "15.00";
        }
      }
    }

    public string SolutionVisualStudioVersion
    {
      get
      {
        switch (Year)
        {
          case 2015:
            return "14";
          case 2019:
            return "16";
          case 2017:
          default:
            return "15";
        }
      }
    }

    public string DefaultTargetFrameworkVersion
    {
      get
      {
        // There is no 2019 case, so 2019 also gets 4.6.2.
        switch (Year)
        {
          case 2015:
            return "4.6";

          case 2017:
          default:
            return "4.6.2";
        }
      }
    }

    public string DefaultPlatformToolset
    {
      get
      {
        // Switches on Version.Major rather than Year, so any major other than 14 or 16 gets v141.
        switch (Version.Major)
        {
          case 14:
            return "v140";
          case 16:
            return "v142";
          case 15:
          default:
            return "v141";
        }
      }
    }

    public int? Year
    {
      get
      {
        // Only majors 14, 15 and 16 map to a year; other majors give null.
        if (this.IsEmpty)
          return null;

        switch (Version.Major)
        {
          case 14:
            return 2015;

          case 15:
            return 2017;

          case 16:
            return 2019;
            
          default:
            return null;
        }
      }
    }

    [XmlIgnore]
    public MsBuildDetails MsBuild { get; private set; }

    /// <summary>
    /// True for the default value, whose Version is null, and also for details with a Version but
    /// an Unknown product.
    /// </summary>
    public bool IsEmpty => Version == null || Product == Product.Unknown;

    /// <summary>
    /// Maps 2019 to 16.0, and returns null for any year other than the three known ones.
    /// </summary>
    public static Version GetStudioMajorVersion(int studioEditionYear)
    {
      switch (studioEditionYear)
      {
        case 2015:
          return new Version(14, 0);
        case 2017:
          return new Version(15, 0);
        case 2019:
          return new Version(16, 0);
        default:
          return null;
      }
    }

    /// <summary>
    /// The SP and Install values each default to 0 when absent, and only Install equal to 1 counts
    /// as installed. A null key, which comes from a missing edition subkey, means not installed.
    /// </summary>
    private static bool CheckVisualStudioInstalled(RegistryKey visualStudioKey, out int servicePack)
    {
      if (visualStudioKey == null)
      {
        servicePack = 0;
        return false;
      }

      servicePack = (int)visualStudioKey.GetValue("SP", 0);
      return ((int)visualStudioKey.GetValue("Install", 0)) == 1;
    }

    private static bool IsVisualStudioInstalled(RegistryKey versionKey, string editionName, Product edition, out VisualStudioDetails visualStudio)
    {
      visualStudio = Empty;
      if (CheckVisualStudioInstalled(versionKey.OpenSubKey(editionName), out int servicePack))
      {
        if (Version.TryParse(Path.GetFileName(versionKey.Name), out var version))
        {
          // For version 14.0 the variable is VS140COMNTOOLS. The IDE executable is looked for in
          // an IDE folder beside the folder that variable names, and the first of devenv,
          // vcexpress or wdexpress that exists is used.
          var envVar = $"VS{version.Major}0COMNTOOLS";
          var vsIdePath = Environment.GetEnvironmentVariable(envVar) == null ? null : (from name in new string[] { "devenv.exe", "vcexpress.exe", "wdexpress.exe" }
                           select Path.Combine(Environment.GetEnvironmentVariable(envVar), "..", "IDE", name)).FirstOrDefault(path => File.Exists(path));

          // Only majors above 11 get an MSBuild, the first installed one with the same major; with
          // no match FirstOrDefault gives the empty default.
          var msbuildDetails = version.Major > 11 ?
                                MsBuildDetails.InstalledMSBuilds.FirstOrDefault(msb => msb.Version.Major == version.Major) : MsBuildDetails.Empty;

          // Without an existing IDE executable the edition is not reported, even when the registry
          // marks it installed.
          if (!string.IsNullOrEmpty(vsIdePath))
          {
            visualStudio = new VisualStudioDetails
            {
              Version = version,
              Product = edition,
              ServicePack = servicePack,
              EnvironmentVariable = envVar,
              ExecutablePath = vsIdePath,
              InstallationPath = Path.GetFullPath(Path.Combine(vsIdePath, "..", "..", "..")),
              MsBuild = msbuildDetails
            };
            return true;
          }
        }
      }

      return false;
    }

    private static IEnumerable<VisualStudioDetails> EnumerateInstalledVisualStudios()
    {
      var editionsMap = new Dictionary<string, Product>()
      {
        { "enterprise", Product.Enterprise },
        { "professional", Product.Professional },
        { "community", Product.Community },
      };
      var vsSoftwareTree = OSProperties.Is64BitOperatingSystem() ? @"SOFTWARE\Wow6432Node\Microsoft" : @"SOFTWARE\Microsoft";

      var visualStudioSubtree = Registry.LocalMachine.OpenSubKey(
        $@"{vsSoftwareTree}\DevDiv\VS\Servicing",
        RegistryKeyPermissionCheck.ReadSubTree);
      if (visualStudioSubtree != null)
      {
        foreach (var visualStudioVersionKey in from versionName in visualStudioSubtree.GetSubKeyNames()
                                               select visualStudioSubtree.OpenSubKey(versionName))
        {
          foreach (var editionKeyValue in editionsMap)
          {
            if (IsVisualStudioInstalled(visualStudioVersionKey, editionKeyValue.Key, editionKeyValue.Value, out var vsDetails))
            {
              yield return vsDetails;
              // The break keeps at most one edition per version key.
              break;
            }
          }
        }
      }

      var expressEditions = new List<string>()
      {
        "WDExpress",
        "VSWinExpress"
      };

      foreach (var expressEdition in expressEditions)
      {
        var expressSubtree = Registry.LocalMachine.OpenSubKey($@"{vsSoftwareTree}\DevDiv\{expressEdition}\Servicing",
          RegistryKeyPermissionCheck.ReadSubTree);
        if (expressSubtree != null)
        {
          foreach (var expressVersionKey in from versionName in expressSubtree.GetSubKeyNames()
                                            select expressSubtree.OpenSubKey(versionName))
          {
            // Every express product found under coremsi is recorded as WDExpress, VSWinExpress
            // keys included.
            if (IsVisualStudioInstalled(expressVersionKey, "coremsi", Product.WDExpress, out var vsDetails))
              yield return vsDetails;
          }
        }
      }

      // Installations whose product executable is missing are skipped. The MSBuild chosen is the
      // first installed one whose path starts with the installation path. Name is set, so ToString
      // shows the display name.
      foreach (var installation in VSWhere.Installations)
      {
        if (!File.Exists(installation.ProductPath))
          continue;

        yield return new VisualStudioDetails
        {
          Product = installation.Product,
          ExecutablePath = installation.ProductPath,
          InstallationPath = installation.Path,
          Version = installation.Version,
          Name = installation.DisplayName,
          MsBuild = MsBuildDetails.InstalledMSBuilds.FirstOrDefault(msb => msb.Path.StartsWith(installation.Path))
        };
      }
    }

    public static bool FromMajorVersion(int majorVersion, out VisualStudioDetails studio)
    {
      // The set is unordered, so when several installations share the major, the one returned
      // follows set enumeration rather than version order. No match gives the empty default and
      // false.
      studio = installedStudios.FirstOrDefault(vs => vs.Version.Major == majorVersion);
      return !studio.IsEmpty;
    }

    public static bool FromYear(int year, out VisualStudioDetails studio)
    {
      studio = installedStudios.FirstOrDefault(vs => vs.Year == year);
      return !studio.IsEmpty;
    }

    public static bool FromVersion(Version version, out VisualStudioDetails studio)
    {
      // Version equality compares every component, so 16.0 does not match an installation recorded
      // as 16.4.1.2.
      studio = installedStudios.FirstOrDefault(vs => vs.Version.Equals(version));
      return !studio.IsEmpty;
    }

    public static bool FromString(string versionDescription, out VisualStudioDetails studio)
    {
      // Text with two or more numeric parts, such as 16.0, is read as a version; a lone number
      // such as 2019 fails Version.TryParse and is read as a year.
      if (Version.TryParse(versionDescription, out var version))
        return FromVersion(version, out studio);
      else if (int.TryParse(versionDescription, out int year))
        return FromYear(year, out studio);

      studio = Empty;
      return false;
    }

    public void Start(string solutionPath = null)
    {
      if (string.IsNullOrEmpty(ExecutablePath))
        throw new InvalidOperationException($"Cannot start Visual Studio process with details '{this}'");

      var startupInfo = new ProcessStartInfo();
      startupInfo.FileName = ExecutablePath;
      // The solution path is passed, quoted, and its folder becomes the working directory only
      // when the file exists; otherwise the IDE starts with no arguments.
      if (!string.IsNullOrEmpty(solutionPath) && File.Exists(solutionPath))
      {
        startupInfo.Arguments = $"\"{solutionPath}\"";
        startupInfo.WorkingDirectory = Path.GetDirectoryName(solutionPath);
      }
      startupInfo.UseShellExecute = true;
      Process.Start(startupInfo);
    }

    public override string ToString()
    {
      if (this.IsEmpty)
        return "Empty";

      // A set Name, as VSWhere entries have, is returned as is; otherwise text such as Visual
      // Studio Professional 2017 (15.0) is built.
      if (string.IsNullOrEmpty(Name))
      {
        var sb = new StringBuilder();
        switch (Product)
        {
          case Product.Unknown:
            sb.Append("Visual Studio ");
            break;
          case Product.BuildTools:
            sb.Append("Build Tools ");
            break;
          default:
            sb.Append($"Visual Studio {Product} ");
            break;
        }
        sb.Append($"{Year} ({Version.ToString(2)})");
        return sb.ToString();
      }

      return Name;
    }

    public override bool Equals(object obj)
    {
      if (obj is VisualStudioDetails details)
        return this.Equals(details);
      return false;
    }

    public bool Equals(VisualStudioDetails other)
    {
      // Two null Versions count as equal here.
      return string.Equals(ExecutablePath, other.ExecutablePath) &&
             (Version?.Equals(other.Version) ?? other.Version == null) &&
             Product == other.Product;
    }

    public static bool Equals(VisualStudioDetails lhs, VisualStudioDetails rhs)
    {
      return lhs.Equals(rhs);
    }

    public override int GetHashCode()
    {
      // Uses only Product and Version, which Equals also compares, so equal values hash alike;
      // empty details hash to 0.
      if (!this.IsEmpty)
        return 42357342 ^ Product.GetHashCode() ^ Version.GetHashCode();
      else
        return 0;
    }

    int IComparable<VisualStudioDetails>.CompareTo(VisualStudioDetails other)
    {
      if (this.Equals(other))
        return 0;

      // Values that differ only in ExecutablePath compare as 0 here even though Equals rejected
      // them.
      if (Version.Equals(other.Version))
        return Product.CompareTo(other.Product);

      return Version.CompareTo(other.Version);
    }

    public static bool operator ==(VisualStudioDetails lhs, VisualStudioDetails rhs)
    {
      return Equals(lhs, rhs);
    }

    public static bool operator !=(VisualStudioDetails lhs, VisualStudioDetails rhs)
    {
      return !Equals(lhs, rhs);
    }

    public static VisualStudioDetails Empty { get; }
  }

  /// <summary>
  /// Root of an XML list of installation records, one VSInstance per instance element.
  /// </summary>
  [XmlRoot("instances")]
  public class VSInstances
  {
    [XmlElement("instance")]
    public VSInstance[] Instances { get; set; }
  }

  [XmlRoot("instance")]
  public class VSInstance
  {
    [XmlElement("instanceId")]
    public string InstanceId { get; set; }

    [XmlElement("installDate")]
    public DateTime InstallDate { get; set; }

    [XmlElement("installationName")]
    public string InstallationName { get; set; }

    [XmlElement("installationPath")]
    public string Path { get; set; }

    [XmlElement("productPath")]
    public string ProductPath { get; set; }


    [XmlElement("installationVersion")]
    public string InstallationVersion { get; set; }

    [XmlElement("displayName")]
    public string DisplayName { get; set; }

    [XmlElement("description")]
    public string Description { get; set; }

    [XmlElement("productId")]
    public string ProductId { get; set; }

    [XmlIgnore]
    public Product Product
    {
      get
      {
        // ProductId must equal the enum's full type name, a dot and a member name; when nothing
        // matches, the result is default(Product).
        return (from product in (Product[])Enum.GetValues(typeof(Product))
                where string.Equals($"{typeof(Product).FullName}.{product}", this.ProductId)
                select product).FirstOrDefault();
      }
    }

    /// <summary>
    /// Parsed on every read, and Version.Parse throws when InstallationVersion is missing or
    /// malformed.
    /// </summary>
    [XmlIgnore]
    public Version Version { get { return Version.Parse(InstallationVersion); } }
  }
}
