using System;
using System.Xml;
using TallaRo.IO;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// A user filter library as a project (.avproj) names it in a Files/UserFilters element: its
    /// 32- and 64-bit DLL paths and its Visual Studio solution, relative to the project folder.
    /// A value type, so a copy can be edited without touching the original.
    /// </summary>
    public struct UserFiltersLibraryDescription
    {
        public static readonly UserFiltersLibraryDescription Empty = new UserFiltersLibraryDescription();

        public bool IsEmpty
        {
            get { return Equals(Empty); }
        }

        public string Path32 { get; set; }
        public string Path64 { get; set; }
        public string Solution { get; set; }
        public Version VisualStudioVersion { get; set; }

        /// <summary>
        /// Set to leave the library out of a deployment.
        /// </summary>
        public bool PreventDeploy { get; set; }

        public UserFiltersLibraryDescription(string path32, string path64, string solution, Version visualStudioVersion = null)
            : this()
        {
            Path32 = path32;
            Path64 = path64;
            Solution = solution;
            VisualStudioVersion = visualStudioVersion;
        }

        public UserFiltersLibraryDescription(UserFiltersLibraryDescription other)
            : this(other.Path32, other.Path64, other.Solution, other.VisualStudioVersion)
        {
            PreventDeploy = other.PreventDeploy;
        }

        /// <summary>
        /// Reads the attributes written by ToXmlElement; missing ones stay null. Paths are kept
        /// as written, relative to avprojDirectory.
        /// </summary>
        public static UserFiltersLibraryDescription FromXmlNode(XmlNode node, SystemPath avprojDirectory)
        {
            Version visualStudioVersion;
            Version.TryParse(node.Attributes?["VisualStudioVersion"]?.Value, out visualStudioVersion);
            return new UserFiltersLibraryDescription(
                node.Attributes?["Path32"]?.Value,
                node.Attributes?["Path64"]?.Value,
                node.Attributes?["Solution"]?.Value,
                visualStudioVersion);
        }

        /// <summary>
        /// The solution and Visual Studio version are design elements, written only when asked for.
        /// Empty values are left out.
        /// </summary>
        public XmlElement ToXmlElement(XmlDocument document, bool includeDesignElements)
        {
            XmlElement element = document.CreateElement("UserFilters");
            if (!string.IsNullOrEmpty(Path32))
                element.SetAttribute("Path32", Path32);
            if (!string.IsNullOrEmpty(Path64))
                element.SetAttribute("Path64", Path64);
            if (includeDesignElements)
            {
                if (!string.IsNullOrEmpty(Solution))
                    element.SetAttribute("Solution", Solution);
                if (VisualStudioVersion != null)
                    element.SetAttribute("VisualStudioVersion", VisualStudioVersion.ToString());
            }
            return element;
        }
    }
}
