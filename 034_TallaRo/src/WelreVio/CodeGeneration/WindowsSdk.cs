/*
 * Describes a Windows SDK by version and installation folder, and detects installed SDKs once from
 * the registry. The static constructor reads the kit root folders, expands each into one SDK per
 * versioned bin subfolder and adds them to a set. Equality and hashing use only the version, so
 * the set keeps the first folder found for each version. AvailableSdks sorts them in ascending
 * order. The directory getters build paths inside the folder, with layout rules that differ for
 * major versions 8 and 10.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TallaRo.IO;
using Microsoft.Win32;

namespace WelreVio.CodeGeneration
{
    public struct WindowsSdk : IEquatable<WindowsSdk>, IComparable<WindowsSdk>
    {
        /// <summary>
        /// Never assigned, so it is default(WindowsSdk) with a null version, which is exactly what
        /// IsEmpty tests.
        /// </summary>
        private static readonly WindowsSdk empty;
        private static HashSet<WindowsSdk> DetectedSdks { get; } = new HashSet<WindowsSdk>();

        public string InstallationFolder { get; }
        public string Name => IsEmpty ? string.Empty : $"Windows {WindowsVersion} SDK";

        [XmlIgnore]
        public Version WindowsVersion { get; }
        [XmlAttribute("Version"), EditorBrowsable(EditorBrowsableState.Never)]
        public string WindowsVersionString
        {
            get => WindowsVersion?.ToString() ?? string.Empty;
            // Runs when the value is read from the Version XML attribute. A detected SDK of that
            // version is copied in to supply its folder; otherwise an SDK with no folder is
            // created, which reports IsInstalled as false. Text that is not a version gives Empty.
            set
            {
                if (Version.TryParse(value, out var version))
                {
                    if (AvailableSdks.Any(sdk => sdk.WindowsVersion == version))
                        this = AvailableSdks.First(sdk => sdk.WindowsVersion == version);
                    else
                        this = new WindowsSdk(version);
                }
                else
                {
                    this = Empty;
                }
            }
        }

        public static WindowsSdk Empty => empty;
        public bool IsEmpty => WindowsVersion == null;

        public bool IsInstalled => !IsEmpty && !string.IsNullOrEmpty(InstallationFolder) && Directory.Exists(InstallationFolder);
        public static IEnumerable<WindowsSdk> AvailableSdks => from sdk in DetectedSdks orderby sdk select sdk;
        /// <summary>
        /// The highest detected version; with none detected, LastOrDefault returns the default
        /// value, which is Empty.
        /// </summary>
        public static WindowsSdk Newest => AvailableSdks.LastOrDefault();

        private static IEnumerable<WindowsSdk> GetSdks(SystemPath sdkRootDirectory)
        {
            if (!sdkRootDirectory.IsEmpty)
            {
                if (!Directory.Exists(sdkRootDirectory))
                    yield break;

                // Version.TryParse needs at least a major and a minor part, so a root folder
                // ending in 10 fails it and becomes version 10.0 through the integer parse. A last
                // segment that parses neither way leaves the version null and ends the iterator.
                if (!Version.TryParse(sdkRootDirectory.Segments.Last(), out var sdkVersion) &&
                    int.TryParse(sdkRootDirectory.Segments.Last(), out var versionNumber))
                    sdkVersion = new Version(versionNumber, 0);

                if (sdkVersion == null)
                    yield break;

                var detectedSdk = new WindowsSdk(sdkVersion, sdkRootDirectory);

                var binDirectory = Path.Combine(detectedSdk.InstallationFolder, "bin");
                if (!Directory.Exists(binDirectory))
                    yield break;

                bool anySubVersionDir = false;
                // Each bin subfolder whose name parses as a version yields an SDK of that version
                // sharing the root folder. The root version itself is yielded only when no
                // subfolder parses.
                foreach (var versionDir in Directory.EnumerateDirectories(binDirectory))
                {
                    if (Version.TryParse(Path.GetFileName(versionDir), out var version))
                    {
                        anySubVersionDir = true;
                        yield return new WindowsSdk(version, detectedSdk.InstallationFolder);
                    }
                }
                if (!anySubVersionDir)
                    yield return detectedSdk;
            }
        }

        public WindowsSdk(Version windowsVersion) : this(windowsVersion, string.Empty) { }
        private WindowsSdk(Version windowsVersion, string installationFolder)
        {
            WindowsVersion = windowsVersion ?? throw new ArgumentNullException(nameof(windowsVersion));
            InstallationFolder = installationFolder;
        }

        static WindowsSdk()
        {
            // On a 64-bit OS the Wow6432Node subtree is read.
            var rootKeyName = OSProperties.Is64BitOperatingSystem() ? @"SOFTWARE\Wow6432Node\Microsoft" : @"SOFTWARE\Microsoft";
            var sdkSubtree = Registry.LocalMachine.OpenSubKey(rootKeyName + @"\Windows Kits\Installed Roots", RegistryKeyPermissionCheck.ReadSubTree);
            if (sdkSubtree != null)
            {
                // Only values whose names start with KitsRoot are used. A value that does not
                // parse as a path becomes an empty path, for which GetSdks yields nothing.
                foreach (var sdk in (from rootKey in sdkSubtree.GetValueNames().Where(keyName => keyName.StartsWith("KitsRoot"))
                                     select SystemPath.TryParse((string)sdkSubtree.GetValue(rootKey), out var path) ? path : SystemPath.Empty
                                     into sdkRootDirectory
                                     from detectedSdk in GetSdks(sdkRootDirectory)
                                     where !detectedSdk.IsEmpty
                                     select detectedSdk))
                    DetectedSdks.Add(sdk);
            }
        }

        public override bool Equals(object obj)
        {
            return obj is WindowsSdk other && Equals(other);
        }
        public bool Equals(WindowsSdk other) => WindowsVersion == other.WindowsVersion;
        public override int GetHashCode() => WindowsVersion?.GetHashCode() ?? 0;

        public int CompareTo(WindowsSdk other)
        {
            // Empty SDKs sort after every versioned one.
            if (WindowsVersion == null && other.WindowsVersion == null)
                return 0;
            if (WindowsVersion == null)
                return 1;
            if (other.WindowsVersion == null)
                return -1;
            return WindowsVersion.CompareTo(other.WindowsVersion);
        }
        public override string ToString() => WindowsVersion?.ToString() ?? "Unknown";

        private static string[] VersionContainerDirs { get; } =
            new[] { "bin", "include", "lib", "references", "source", "unionmetadata" };
        private string GetDirectory(string sdkDirectory)
        {
            if (IsEmpty)
                return string.Empty;

            // For major version 10, the listed container folders hold one subfolder per version,
            // and names are compared case-insensitively: version V with Include gives
            // <folder>\Include\V. Every other case gives <folder>\<name>.
            return WindowsVersion.Major == 10 && VersionContainerDirs.Contains(sdkDirectory.ToLower()) ?
                Path.Combine(InstallationFolder, sdkDirectory, WindowsVersion.ToString()) :
                Path.Combine(InstallationFolder, sdkDirectory);
        }

        public string GetIncludesDirectory() => GetDirectory("Include");
        public string GetBinDirectory() => GetDirectory("bin");
        /// <summary>
        /// Appends the platform value's ToString to the versioned bin directory.
        /// </summary>
        public string GetBinDirectory(PlatformTarget platform) => Path.Combine(GetBinDirectory(), platform.ToString());
        /// <summary>
        /// Major version 8 keeps libraries under Lib\winv6.3 and references under
        /// References\CommonConfiguration\Neutral instead of the versioned layout.
        /// </summary>
        public string GetLibDirectory() => IsEmpty ? string.Empty :
            (WindowsVersion.Major == 8 ? Path.Combine(InstallationFolder, @"Lib", @"winv6.3") : GetDirectory("Lib"));

        public string GetReferencesDirectory() => IsEmpty ? string.Empty :
            (WindowsVersion.Major == 8 ?
            Path.Combine(InstallationFolder, @"References", @"CommonConfiguration", @"Neutral") :
            GetDirectory("References"));

        public string GetUnionMetadataDirectory() => GetDirectory("UnionMetadata");
    }
}
