/*
 * Finds the MSBuild executables installed on the machine once, when the type is first used, and
 * serves them as sorted values that can round-trip through XML. The static constructor reads the
 * MSBuild ToolsVersions registry tree under the root chosen by OSProperties. It then scans VSWhere
 * installations for MSBuild.exe. Both sources feed one HashSet whose equality and hash depend only
 * on Version. Lookups by version score candidates with a bit mask, and the XML Version attribute
 * setter swaps in a matching installed entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace WelreVio.CodeGeneration
{
  [XmlRoot("MSBuild")]
  [DebuggerDisplay("{Version}")]
  public struct MsBuildDetails : IEquatable<MsBuildDetails>, IComparable<MsBuildDetails>
  {
    /// <summary>
    /// Equality is by Version alone, so Add drops a later discovery that has the same version as an
    /// earlier one, and registry entries win over same-version VSWhere finds.
    /// </summary>
    private static HashSet<MsBuildDetails> installedMSBuilds = new HashSet<MsBuildDetails>();

    static MsBuildDetails()
    {
      var msbuildVersionsKey = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\MSBuild\ToolsVersions", OSProperties.MicrosoftSoftwareSubtree),
        RegistryKeyPermissionCheck.ReadSubTree);
      if (msbuildVersionsKey != null)
      {
        foreach (var msbuildVersionKey in from versionName in msbuildVersionsKey.GetSubKeyNames()
                                          select msbuildVersionsKey.OpenSubKey(versionName))
        {
          if (msbuildVersionKey.GetValue("MSBuildToolsPath") is string msbuildToolsPath && !string.IsNullOrEmpty(msbuildToolsPath) && Directory.Exists(msbuildToolsPath))
          {
            var msbuildExePath = System.IO.Path.Combine(msbuildToolsPath, "MSBuild.exe");
            // The key's last name segment, such as 14.0, is the tools version; a subkey whose name
            // does not parse is skipped.
            if (File.Exists(msbuildExePath) && Version.TryParse(System.IO.Path.GetFileName(msbuildVersionKey.Name), out var msbuildVersion))
            {
              var vcTargetsVersions = new List<Version>();
              vcTargetsVersions.Add(msbuildVersion);
              // A bare VCTargetsPath value has no suffix for the regex below to match, so the
              // MSBuild version itself stands for it; the duplicate this adds is removed by
              // Distinct.
              if (msbuildVersionKey.GetValueNames().Any(name => name.Equals("vctargetspath", StringComparison.InvariantCultureIgnoreCase)))
                vcTargetsVersions.Add(msbuildVersion);

              var vcTargetsPathRegex = new Regex(@"VCTargetsPath(?<version>[\d\.]+)", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
              foreach (var vctargetsPathVersion in from match in from name in msbuildVersionKey.GetValueNames()
                                                  where name.StartsWith("vctargetspath", StringComparison.InvariantCultureIgnoreCase)
                                                  select vcTargetsPathRegex.Match(name)
                                                  where match.Success && match.Groups["version"].Success
                                                  select match.Groups["version"].Value)
              {
                Version vcTargetsPathVersion = null;
                // VCTargetsPath10.0 parses directly. VCTargetsPath11 fails Version.TryParse, which
                // needs two components, and the int fallback turns it into 11.0. A suffix that
                // parses neither way is skipped.
                if (!Version.TryParse(vctargetsPathVersion, out vcTargetsPathVersion))
                {
                  if (int.TryParse(vctargetsPathVersion, out var majorVersion))
                    vcTargetsPathVersion = new Version(majorVersion, 0);
                }

                if (vcTargetsPathVersion != null && !vcTargetsVersions.Any(vct => vct.Equals(vcTargetsPathVersion)))
                  vcTargetsVersions.Add(vcTargetsPathVersion);
              }

              installedMSBuilds.Add(new MsBuildDetails(msbuildExePath, msbuildVersion, vcTargetsVersions.Distinct()));
            }
          }
        }
      }

      // Only an MSBuild.exe whose directory path ends in Bin is taken, so copies in subfolders
      // such as Bin\amd64 are left out; these entries get the file version and no VCTargets
      // versions.
      foreach (var msbuild in from path in from inst in VSWhere.Installations select System.IO.Path.Combine(inst.Path, "MSBuild")
                              where Directory.Exists(path)
                              from msbuildExe in Directory.EnumerateFiles(path, "MSBuild.exe", SearchOption.AllDirectories)
                              where System.IO.Path.GetDirectoryName(msbuildExe).EndsWith("Bin")
                              select FileVersionInfo.GetVersionInfo(msbuildExe) into versionInfo
                              where versionInfo != null
                              select versionInfo)
      {
        installedMSBuilds.Add(new MsBuildDetails(msbuild.FileName, new Version(msbuild.FileVersion)));
      }
    }

    public static IEnumerable<MsBuildDetails> InstalledMSBuilds => from mb in installedMSBuilds orderby mb select mb;

    public static MsBuildDetails Newest => InstalledMSBuilds.OrderBy(mb => mb).LastOrDefault();

    [XmlIgnore]
    public static MsBuildDetails Empty { get; }

    public MsBuildDetails(string path)
    {
      Path = path;
      Version = null;
      VCTargetsVersions = new List<Version>();
    }

    public MsBuildDetails(string path, Version version, IEnumerable<Version> vcTargetsVersions)
    {
      Path = path;
      Version = version;
      VCTargetsVersions = vcTargetsVersions.ToList();
    }

    public MsBuildDetails(string path, Version version, params Version[] vcTargetsVersions)
    {
      Path = path;
      Version = version;
      VCTargetsVersions = vcTargetsVersions.ToList();
    }

    [XmlAttribute("Path")]
    public string Path { get; }

    [XmlIgnore]
    public Version Version { get; private set; }

    private static int versionMatch(Version v1, Version v2)
    {
      return (v1.Major == v2.Major ? 0x08 : 0x00)
        | (v1.Build == v2.Build ? 0x04 : 0x00)
        | (v1.Minor == v2.Minor ? 0x02 : 0x00)
        | (v1.Revision == v2.Revision ? 0x01 : 0x00);
    }

    public static MsBuildDetails FromVersion(Version version, VersionRestriction versionRestriction = VersionRestriction.Build)
    {
      var mask = 0;
      // Each restriction level from Major down to the requested one adds bit 1 << level, and a
      // candidate passes only if its score has every mask bit set. The highest score wins, and
      // ties go to the newer entry because OrderBy is stable over the ascending list. With no
      // match the result is the empty default.
      for (var vr = VersionRestriction.Major; vr >= versionRestriction; vr--)
        mask = mask | (1 << (int)vr);

      return InstalledMSBuilds
        .Where(msb => ((versionMatch(msb.Version, version)) & mask) >= mask)
        .OrderBy(msb => versionMatch(msb.Version, version))
        .LastOrDefault();
    }

    [XmlAttribute("Version"), EditorBrowsable(EditorBrowsableState.Never)]
    public string ProductVersion
    {
      get
      {
        return Version?.ToString() ?? "0.0";
      }
      set
      {
        // Path has no setter, so an installed match replaces the whole value, which restores Path
        // and VCTargetsVersions after deserialization. Otherwise only Version is set, and text
        // that does not parse gives 0.0.
        if (Version.TryParse(value, out var v))
        {
          if (InstalledMSBuilds.Any(msb => msb.Version == v))
            this = InstalledMSBuilds.First(msb => msb.Version == v);
          else
            Version = v;
        }
        else
          Version = new Version(0, 0);
      }
    }

    [XmlIgnore]
    public List<Version> VCTargetsVersions { get; }

    [XmlIgnore]
    public bool IsEmpty => string.IsNullOrEmpty(Path);

    [XmlIgnore]
    public bool IsInstalled => !IsEmpty && File.Exists(Path);

    public override string ToString()
    {
      return $"MSBuild {Version?.ToString(2) ?? "[Unknown Version]"} ({Path})";
    }

    int IComparable<MsBuildDetails>.CompareTo(MsBuildDetails other)
    {
      // Non-empty entries sort before empty ones, then by Version; the negation keeps the result
      // on this entry's side when only other has a Version.
      if (this.Equals(other))
        return 0;

      if (this.IsEmpty)
        return 1;
      else if (other.IsEmpty)
        return -1;

      if (this.Version != null)
        return this.Version.CompareTo(other.Version);
      else if (other.Version != null)
        return -other.Version.CompareTo(this.Version);

      return 0;
    }

    public bool Equals(MsBuildDetails other)
    {
      // Same Version means equal regardless of Path; an entry without a Version equals only an
      // empty one.
      return this.Version?.Equals(other.Version) ?? other.IsEmpty;
    }

    public override bool Equals(object obj)
    {
      if (obj is MsBuildDetails details)
        return this.Equals(details);
      return false;
    }

    public override int GetHashCode()
    {
      // Hashes only Version, in step with Equals; a null Version hashes to 0.
      return Version?.GetHashCode() ^ 53456834 ?? 0;
    }
  }
}
