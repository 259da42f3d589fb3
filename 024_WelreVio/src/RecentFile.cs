using System.Xml.Serialization;

namespace WelreVio
{
    ///<summary>
    /// Structure describing single entry in recent files list.
    ///</summary>
    [XmlRoot("RecentFile")]
    public struct RecentFile
    {
        /// <summary>
        /// File path.
        /// </summary>
        [XmlText]
        public string Path { get; set; }
    }

    ///<summary>
    /// Structure describing single entry in recent directories list.
    ///</summary>
    [XmlRoot("RecentDirs")]
    public struct RecentDirs
    {
        /// <summary>
        /// Directory path.
        /// </summary>
        [XmlElement("Program")]
        public string Program { get; set; }

        /// <summary>
        /// Directory path.
        /// </summary>
        [XmlElement("Console")]
        public string Console { get; set; }

        /// <summary>
        /// Directory path.
        /// </summary>
        [XmlElement("Filter")]
        public string Filter { get; set; }

        /// <summary>
        /// Directory path.
        /// </summary>
        [XmlElement("Plugin")]
        public string Plugin { get; set; }
    }
}
