/*
 * Keeps the program's user settings in one lazily created instance that XmlSerializer loads from
 * and saves to settings.xml. It also fixes all folder paths once, in the static constructor.
 * Instance calls Init, which deserializes the file or falls back to defaults, then loads the
 * translation files and makes sure a usable language is selected. The user level, language and
 * theme setters raise their events only when the value actually changes, and both recent-file
 * lists are kept newest-first and capped at 20. NestedXmlSettings carries a whole XML subtree as
 * text so it survives the outer serializer, and the attribute classes attach label, group,
 * section, tooltip and control-type metadata to settings properties.
 */
using WelreVio.Controls;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelreVio
{
    /// <summary>
    /// The root element of settings.xml is named Settings rather than after the class.
    /// </summary>
    [XmlRoot("Settings")]
    public class DRAMEVANSettings
    {
        public static readonly string FullProductName = "WelreVio 5.1 for OpenCV";

        public static readonly string BackupsDirectory;
        public static readonly string TemporaryDirectory;
        public static readonly string MacrofiltersLibTempDirectory;
        public static readonly string PersonalFolder;

        public static readonly string LocalDirectory;
        public static readonly string GlobalUserFiltersBaseDirectory;
        public static readonly string GlobalUserFiltersDirectory;
        public static readonly string CommonGlobalUserFiltersDirectory;

        /// <summary>
        /// SettingsFile lives under Local Application Data, not under the personal LocalDirectory
        /// used for filters.
        /// </summary>
        public static readonly string SettingsFile;
        public static readonly string SettingsDirectory;
        public static readonly string LogDirectory;
        public static readonly string LoadedDirectory;

        public static readonly string ExamplesDirectory;
        public static readonly string TutorialsDirectory;

        public static readonly string RegistryThemeTitle = "DRAMEVANTheme";
        /// <summary>
        /// Starts at None; it is serialized only through the Theme property.
        /// </summary>
        private ColorTheme theme = ColorTheme.None;

        public event EventHandler LanguageChanged;
        public event EventHandler RecentFilesChanged;
        public event EventHandler ThemeChanged;
        public event EventHandler UserLevelChanged;

        [XmlElement("Layout")]
        public NestedXmlSettings Layout { get; set; }

        [XmlElement("ResultsControl")]
        public NestedXmlSettings ResultsControl { get; set; }

        private UserLevel userLevel = UserLevel.None;
        [XmlElement("UserLevel")]
        [SettingsControl(
            Name = "Complexity level: ",
            ControlType = typeof(UserLevelChooser),
            Group = "General",
            Section = "Environment",
            ToolTip = "Selecting tools level complexity.",
            DisabledEditions = SettingExclusion.Smart)]
        public UserLevel UserLevel
        {
            get { return userLevel; }
            set
            {
                if (userLevel != value)
                {
                    userLevel = value;
                    // None leaves Options untouched, Basic hides the port execution mode modifier,
                    // and any higher level shows it, so Options must already be non-null here.
                    if (userLevel > UserLevel.None)
                    {
                        var showModifier = userLevel > UserLevel.Basic;
                        Options.ProgramEditorSettings.ShowPortExecutionModeModifier = showModifier;
                    }
                    // Raised after both the field and the editor option are updated, so handlers
                    // see a consistent state.
                    UserLevelChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        string language;
        [XmlElement("Language")]
        [SettingsControlAttribute(
            Name = "Language: ",
            ControlType = typeof(LanguageChooser),
            Group = "General",
            Section = "Environment",
            ToolTip = "User interface language.")]
        public string Language
        {
            get { return language; }
            set
            {
                if (language != value)
                {
                    // Comparison is by string value, so changing null to an empty string still
                    // counts as a change and raises the event.
                    language = value; LanguageChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        [XmlElement("Theme")]
        [SettingsControlAttribute(
            Name = "Theme: ",
            ControlType = typeof(ThemeChooser),
            Group = "General",
            Section = "Environment",
            ToolTip = "User interface color theme.")]
        public ColorTheme Theme
        {
            get { return theme; }
            set
            {
                if (theme != value)
                {
                    theme = value; ThemeChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        [XmlElement("LastSettingsSection")]
        public string LastSettingsSection { get; set; }

        [XmlElement("Options")]
        public GUIOptions Options { get; set; }

        List<RecentFile> recentFiles;
        [XmlArray("RecentFiles")]
        public List<RecentFile> RecentFiles
        {
            get { return recentFiles; }
            // Raises RecentFilesChanged on every assignment, even when the same list is assigned
            // again.
            set { recentFiles = value; RecentFilesChanged?.Invoke(this, System.EventArgs.Empty); }
        }

        List<RecentFile> recentLoadedFiles;
        [XmlArray("RecentLoadedFiles")]
        public List<RecentFile> RecentLoadedFiles
        {
            get { return recentLoadedFiles; }
            // Unlike RecentFiles, assigning this list raises no event.
            set { recentLoadedFiles = value; }
        }

        [XmlElement("RecentDirs")]
        public RecentDirs RecentDirectories { get; set; }

        /// <summary>
        /// Stays null until LoadLanguages runs, which Init does for every new instance.
        /// </summary>
        [XmlIgnore]
        public string[] LanguageFiles { get; private set; }

        [XmlIgnore]
        public bool HasRecentFiles
        {
            // Reads the backing list directly, so it requires recentFiles to be non-null.
            get { return recentFiles.Count > 0; }
        }

        /// <summary>
        /// The static constructor has already run at this point, so ExamplesDirectory is resolved
        /// before it seeds the recent program directory.
        /// </summary>
        private DRAMEVANSettings()
        {
            language = string.Empty;
            recentFiles = new List<RecentFile>();
            recentLoadedFiles = new List<RecentFile>();
            Options = new GUIOptions();
            Layout = new NestedXmlSettings();
            ResultsControl = new NestedXmlSettings();
            RecentDirectories = new RecentDirs { Program = ExamplesDirectory };
        }

        /// <summary>
        /// Any exception thrown here surfaces as a TypeInitializationException, and every later use
        /// of the type fails the same way.
        /// </summary>
        static DRAMEVANSettings()
        {
            var localFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            if (!Directory.Exists(localFolder))
            {
                throw new Exception("'Local Application Data' special system folder has not been found on this machine.");
            }

            // Falls back to Local Application Data when the Documents folder is absent.
            PersonalFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (!Directory.Exists(PersonalFolder))
            {
                PersonalFolder = localFolder;
            }

            // For example, this gives <Documents>\WelreVio 5.1 for OpenCV, with user filters under
            // its Filters\x64 subfolder.
            LocalDirectory = Path.Combine(PersonalFolder, FullProductName);
            GlobalUserFiltersBaseDirectory = Path.Combine(LocalDirectory, "Filters");
            // A parallel filter tree under the shared Common Documents folder, with the same
            // Filters\x64 layout.
            string commonGlobalUserFiltersBaseDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments), FullProductName, "Filters");
            GlobalUserFiltersDirectory = Path.Combine(GlobalUserFiltersBaseDirectory, "x64");
            CommonGlobalUserFiltersDirectory = Path.Combine(commonGlobalUserFiltersBaseDirectory, "x64");

            // For example, this gives <LocalAppData>\TallaRo\WelreVio 5.1 for OpenCV\settings.xml;
            // the logs, backups, temp and loaded folders sit beside that file.
            SettingsDirectory = Path.Combine(localFolder, "TallaRo", FullProductName);
            SettingsFile = Path.Combine(SettingsDirectory, "settings.xml");

            LoadedDirectory = Path.Combine(SettingsDirectory, "Loaded");
            BackupsDirectory = Path.Combine(SettingsDirectory, "Backups");
            TemporaryDirectory = Path.Combine(SettingsDirectory, "Temp");
            MacrofiltersLibTempDirectory = Path.Combine(TemporaryDirectory, "MacroLibGenOutput");
            LogDirectory = Path.Combine(SettingsDirectory, "Logs");

            var commonAppFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!Directory.Exists(commonAppFolder))
            {
                throw new Exception("'Common Application Data' special system folder has not been found on this machine.");
            }
            var commonAppFolderFull = Path.GetFullPath(commonAppFolder);
            // Lookup order is Common Application Data, then Local Application Data, then the
            // personal folder, taking the first directory that exists.
            var examplesDirectory = Path.Combine(commonAppFolderFull, "TallaRo", FullProductName, "Examples");
            if (!Directory.Exists(examplesDirectory))
            {
                examplesDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "TallaRo", FullProductName, "Examples");
                if (!Directory.Exists(examplesDirectory))
                {
                    examplesDirectory = PersonalFolder;
                }
            }
            ExamplesDirectory = examplesDirectory;

            // Uses the same three-step fallback as the examples, with a folder named Tutorial.
            var tutorialsDirectory = Path.Combine(commonAppFolderFull, "TallaRo", FullProductName, "Tutorial");
            if (!Directory.Exists(tutorialsDirectory))
            {
                tutorialsDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "TallaRo", FullProductName, "Tutorial");
                if (!Directory.Exists(tutorialsDirectory))
                {
                    tutorialsDirectory = PersonalFolder;
                }
            }
            TutorialsDirectory = tutorialsDirectory;
        }

        /// <summary>
        /// Null until Init assigns it; Instance triggers that on first access.
        /// </summary>
        static DRAMEVANSettings instance;

        /// <summary>
        /// Created on first use and shared by Save and Init.
        /// </summary>
        static XmlSerializer serializer;

        public static void Save()
        {
            try
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(DRAMEVANSettings));
                }
                // Overwrites the whole file; if SettingsDirectory does not exist, the writer
                // throws and the catch below reports it.
                using (StreamWriter wr = new StreamWriter(SettingsFile))
                {
                    // Going through Instance means calling Save before anything has loaded still
                    // runs Init first.
                    serializer.Serialize(wr, Instance);
                }
            }
            catch (System.Exception e)
            {
                // Errors are shown to the user and swallowed, so callers never see a save failure.
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not save settings"), e.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Removes only the file on disk; the loaded instance and its values stay in memory.
        /// </summary>
        public void DeleteSettingsFile()
        {
            if (File.Exists(SettingsFile))
            {
                File.Delete(SettingsFile);
            }
        }

        [XmlIgnore]
        public static DRAMEVANSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    Init();
                }
                return instance;
            }
        }

        public static string DeepLearningFiltersDirectory()
        {
            return string.Empty;
        }

        /// <summary>
        /// Does nothing once an instance exists, so repeated calls are harmless.
        /// </summary>
        public static void Init()
        {
            if (instance != null)
            {
                return;
            }

            // With no file, the constructor defaults are used.
            if (!File.Exists(SettingsFile))
            {
                instance = new DRAMEVANSettings();
            }
            else
            {
                try
                {
                    if (serializer == null)
                    {
                        serializer = new XmlSerializer(typeof(DRAMEVANSettings));
                    }
                    using (StreamReader reader = new StreamReader(SettingsFile))
                    {
                        instance = (DRAMEVANSettings)serializer.Deserialize(reader);
                    }
                }
                catch (System.Exception)
                {
                    // Any read or parse error silently falls back to defaults, and the next Save
                    // then replaces the unreadable file.
                    instance = new DRAMEVANSettings();
                }
            }

            // instance is assigned before this call, so if LoadLanguages throws, Init will not run
            // again on later Instance access.
            instance.LoadLanguages();
        }

        void LoadLanguages()
        {
            try
            {
                // Instance already refers to this object here; the assignment raises
                // LanguageChanged.
                if (string.IsNullOrEmpty(Instance.Language))
                {
                    Instance.Language = "en";
                }

                var dir = Path.Combine(Application.StartupPath, "Translations");
                if (!Directory.Exists(dir))
                {
                    LanguageFiles = new string[0];
                }
                else
                {
                    // Translation files are looked up as tr_*.tbf in a Translations folder next to
                    // the executable.
                    LanguageFiles = Directory.GetFiles(dir, "tr_*.tbf");
                }

                if (LanguageFiles.Length == 0)
                {
                    Log.Warning("No language files were found");
                }

                string error = null;
                foreach (string lang in Instance.LanguageFiles)
                {
                    // A failing file is logged and skipped, and the loop continues with the rest.
                    if (!Translator.LoadLanguage(lang, out error))
                    {
                        Log.Warning("Unable to load language file: {0} ({1})", error, lang);
                    }
                }

                // If the saved language was not loaded, the code switches to "en" without checking
                // that "en" itself is available.
                if (!Translator.HasLanguageSymbol(Language))
                {
                    Language = "en";
                }

                Translator.SetLanguageBySymbol(Instance.Language);
            }
            catch (System.Exception err)
            {
                Log.Error("Error during loading language settings: {0}", err.Message);
                // Rethrown after logging, so the failure propagates out of Init.
                throw;
            }
        }

        public void AddRecentLoadedFile(string file)
        {
            // Removing any entry with the same path first moves a reopened file to the front
            // instead of duplicating it: opening B with list [A, B] gives [B, A].
            recentLoadedFiles.RemoveAll(rf => rf.Path == file);
            recentLoadedFiles.Insert(0, new RecentFile { Path = file });
            // Drops every entry past the first 20, so a 21st insertion pushes out the oldest
            // entry.
            recentLoadedFiles.RemoveAll(rf => recentLoadedFiles.IndexOf(rf) >= 20);
        }

        public void AddRecentFile(string file)
        {
            recentFiles.RemoveAll(rf => rf.Path == file);
            recentFiles.Insert(0, new RecentFile() { Path = file });
            recentFiles.RemoveAll(rf => recentFiles.IndexOf(rf) >= 20);
            // Only this list notifies listeners; AddRecentLoadedFile raises nothing.
            RecentFilesChanged?.Invoke(this, System.EventArgs.Empty);
        }

        public void RemoveRecentFile(string file)
        {
            // Raises the event only when at least one entry was actually removed.
            if (recentFiles.RemoveAll(rf => rf.Path == file) > 0)
            {
                RecentFilesChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the newest path, or an empty string when the list is empty.
        /// </summary>
        public string GetVeryRecentFile()
        {
            if (HasRecentFiles)
            {
                return recentFiles[0].Path;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Holds an XML subtree as document text so another component's layout or state can be stored
    /// inside settings.xml unchanged.
    /// </summary>
    public class NestedXmlSettings : IXmlSerializable
    {
        public string RootName { get; set; }
        public string Code { get; set; }

        public bool IsEmpty { get { return string.IsNullOrEmpty(Code); } }

        public NestedXmlSettings()
        {
            Code = string.Empty;
        }

        public XmlSchema GetSchema()
        {
            // Returning null is the usual IXmlSerializable convention when no schema is provided.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            try
            {
                // ReadOuterXml captures the wrapper element and moves the reader past it. For
                // example, <Layout><Dock/></Layout> becomes a declaration followed by that exact
                // text.
                Code = @"<?xml version=""1.0"" encoding=""utf-8""?>" + "\r\n" + reader.ReadOuterXml();
            }
            catch
            {
                // A malformed subtree leaves Code empty, so the settings are treated as absent
                // rather than failing the whole load.
                Code = string.Empty;
            }
        }

        /// <summary>
        /// The serializer has already opened the wrapper element, so only the inner XML is written.
        /// &lt;Layout&gt;&lt;Dock/&gt;&lt;/Layout&gt; writes &lt;Dock/&gt;, which avoids nesting a
        /// second Layout on each save.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            try
            {
                using (var stringReader = new StringReader(Code))
                {
                    using (var xmlReader = XmlReader.Create(stringReader))
                    {
                        // Skips the XML declaration and any whitespace to reach the first element.
                        while (!xmlReader.EOF && xmlReader.NodeType != XmlNodeType.Element)
                        {
                            xmlReader.Read();
                        }
                        // WriteRaw inserts the text without checking it, so Code must hold
                        // well-formed XML.
                        writer.WriteRaw(xmlReader.ReadInnerXml());
                    }
                }
            }
            catch
            {
                // If Code cannot be parsed, an empty xmldoc element is written as a placeholder.
                writer.WriteElementString("xmldoc", string.Empty);
            }
        }
    }

    /// <summary>
    /// The internal constructor limits where this attribute can be applied to this assembly; named
    /// properties set its values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class SettingsControlAttribute : Attribute
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public string Section { get; set; }
        public string ToolTip { get; set; }

        public virtual Type ControlType { get; set; }

        /// <summary>
        /// DefaultValue only records metadata and does not assign the property.
        /// </summary>
        [DefaultValue(SettingExclusion.None)]
        public SettingExclusion DisabledEditions { get; set; }

        internal SettingsControlAttribute()
        {
        }
    }

    /// <summary>
    /// A name and value pair; it may be applied several times to one property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class SettingsControlPropertyAttribute : Attribute
    {
        public string PropertyName { get; set; }
        public object PropertyValue { get; set; }

        public SettingsControlPropertyAttribute(string propertyName, object propertyValue)
        {
            PropertyName = propertyName;
            PropertyValue = propertyValue;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ButtonedSettingsControlAttribute : SettingsControlAttribute
    {
        /// <summary>
        /// Always reports ButtonedSettingControl and ignores any value assigned to ControlType.
        /// </summary>
        public override Type ControlType
        {
            get { return typeof(ButtonedSettingControl); }
            set { }
        }

        public string ButtonCaption { get; set; }
        public string ClickHandlerName { get; set; }
    }

    /// <summary>
    /// Has no members; its presence on a property is the only information it carries.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExecutionSensitiveSettingAttribute : Attribute
    {
    }

    /// <summary>
    /// A marker with no members, applicable to classes and structs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class ModifiableSettingsContainer : Attribute
    {
    }

    /// <summary>
    /// A marker with no members, applicable to properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DebugSettingAttribute : Attribute
    {
    }
}
