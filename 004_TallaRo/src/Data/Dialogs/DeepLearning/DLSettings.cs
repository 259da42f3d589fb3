/*
 * Keeps the program-wide settings as one lazily created instance that is read from and written to
 * an XML file under the user's local application data folder. The static constructor derives a
 * product name from the detected edition, and that name fixes the settings directory and file
 * path. Instance calls Init on first use, which loads the file or falls back to defaults. Save
 * writes the current instance back, and Release drops it so the next access reloads from disk.
 * Replacing the recent lists or changing the language raises change events, while the Add methods
 * edit the lists in place, newest first and capped at 20.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// A custom structure to store information about recent image paths.
    /// </summary>
    [XmlRoot(ElementName = "RecentImagePaths")]
    public struct RecentFile
    {
        /// <summary>Path to the most recently used image</summary>
        [XmlText]
        public string Path { get; set; }
    }

    /// <summary>
    /// A custom structure to store information about recent model (configuration) paths.
    /// </summary>
    public struct RecentConfigDirectory
    {
        /// <summary>Path to the most recently used model</summary>
        public string Path { get; set; }
        /// <summary>Training mode(Classification/Segmentation) for recent model path</summary>
        public TrainingMode Mode { get; set; }
    }

    /// <summary>
    /// A custom class to store DLSettings.
    /// </summary>
    [XmlRoot(ElementName = "Settings")]
    public class DLSettings
    {
        /// <summary>
        /// Calleback used to signalize change of recent images events
        /// </summary>
        public event EventHandler RecentImagesChanged;
        /// <summary>
        /// Calleback used to signalize change of recent models events
        /// </summary>
        public event EventHandler RecentModelsChanged;
        /// <summary>
        /// Calleback used to signalize change of language events
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// An Instance of the settings used in the whole program
        /// </summary>
        [XmlIgnore]
        public static DLSettings Instance
        {
            get
            {
                // First access loads the settings, so callers never have to call Init themselves;
                // after Release this reloads from the file.
                if (instance == null) Init();
                return instance;
            }
        }

        /// <summary>
        /// Full path of settingsDL.xml inside SettingsDirectory; both Init and Save use it.
        /// </summary>
        public static readonly string SettingsFile;
        
        /// <summary>
        /// Built from local application data, a fixed folder and FullProductName, so each edition
        /// keeps its own separate settings file.
        /// </summary>
        public static readonly string SettingsDirectory;

        /// <summary>
        /// Set once in the static constructor from the detected edition; it is also part of
        /// SettingsDirectory.
        /// </summary>
        public static readonly string FullProductName;

        /// <summary>
        /// Used by the constructor and by the ServicePort setter whenever 0 is assigned.
        /// </summary>
        private const int defaultPortNumber = 8210;

        /// <summary>
        /// Only assigning a whole new list raises RecentImagesChanged; AddRecentImagePath edits the
        /// list in place and raises nothing.
        /// </summary>
        [XmlArray("RecentImagePaths")]
        public List<RecentFile> RecentImagePaths
        {
            get { return recentImagePaths; }
            set
            {
                recentImagePaths = value;
                RecentImagesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Like RecentImagePaths, only assigning a new list raises RecentModelsChanged.
        /// </summary>
        [XmlArray("RecentModelPaths")]
        public List<RecentConfigDirectory> RecentModelPaths
        {
            get { return recentModelPaths; }
            set
            {
                recentModelPaths = value;
                RecentModelsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [XmlElement(ElementName = "Language")]
        public string Language
        {
            get { return language; }
            set
            {
                // The event fires only on a real change, so setting the same language again does
                // not notify listeners.
                if (language != value)
                {
                    language = value;
                    LanguageChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement(ElementName = "ServicePort")]
        public int ServicePort
        {
            get { return servicePort; }
            set
            {
                // Zero is treated as "not set": assigning 0 stores the default port, while
                // assigning 9000 stores 9000.
                servicePort = value == 0 ? defaultPortNumber : value;
            }
        }

        /// <summary>
        /// Persisted with the other settings; nothing in this class limits its size.
        /// </summary>
        public List<string> ImagesAndMasksRecentDirectories { get; set; } = new List<string>();
        /// <summary>
        /// Filled by LoadLanguages from the Translations folder and never written to the settings
        /// file.
        /// </summary>
        [XmlIgnore]
        public string[] LanguageFiles { get; private set; }
        /// <summary>
        /// Derived from the model list, so it is excluded from serialization.
        /// </summary>
        [XmlIgnore]
        public bool HasRecentModelPaths { get => recentModelPaths.Count > 0; }
        [XmlIgnore]
        public bool HasRecentImagePaths { get => recentImagePaths.Count > 0; }
        //Patches for lack of UI Hints in selection of directories with images
        public string AutomaticTrainingTarget { get; set; } = "";
        /// <summary>
        /// This flag and CustomIcon exist only at run time; dialogs check the flag before replacing
        /// their own icon.
        /// </summary>
        [XmlIgnore]
        public bool UseCustomIcon { get; set; }
        [XmlIgnore]
        public Icon CustomIcon { get; set; }
        /// <summary>
        /// These import paths and the AutoLabel flag are written to and read from the XML file
        /// without any checks here.
        /// </summary>
        public string ZillinLastImportJsonDir { get; set; }
        public List<string> ZillinLastImportJsonPaths { get; set; } = new List<string>();
        public string ZillinLastImportDir { get; set; }
        public List<string> ZillinLastImportDirPaths { get; set; } = new List<string>();
        public bool AutoLabel { get; set; }

        private List<RecentFile> recentImagePaths;
        private List<RecentConfigDirectory> recentModelPaths;
        private int servicePort;
        private string language;
        /// <summary>
        /// Shared by Instance, Init, Save and Release; null means the settings have not been loaded
        /// yet.
        /// </summary>
        private static DLSettings instance;
        /// <summary>
        /// Created on first use by either Save or Init and then reused by both.
        /// </summary>
        private static XmlSerializer serializer;

        /// <summary>
        /// Runs before any static member is used. If it throws, the type cannot be used for the
        /// rest of the process.
        /// </summary>
        static DLSettings()
        {
            var edition = GetEdition();
            // Each known edition string gets its own product name, and any other value, including
            // an empty one, falls through to the editor name.
            if (edition == "Smart")
            {
                FullProductName = "TallaRo Studio " + VersionInformation.GeneralVersion + " SMART";
            }
            else if (edition == "Runtime")
            {
                FullProductName = "TallaRo Studio " + VersionInformation.GeneralVersion + " Runtime";
            }
            else if (edition == "Professional")
            {
                FullProductName = "TallaRo Studio " + VersionInformation.GeneralVersion + " Professional";
            }
            else if (edition == "Deep Learning")
            {
                FullProductName = "TallaRo Deep Learning " + VersionInformation.GeneralVersion;
            }
            else
            {
                FullProductName = "TallaRo Deep Learning Editor " + VersionInformation.GeneralVersion;
            }

            string appdata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Without this folder there is nowhere to keep settings, so type initialization fails
            // instead of continuing.
            if (!Directory.Exists(appdata))
            {
                throw new Exception("'Local Application Data' special system folder has not been found on this machine.");
            }

            SettingsDirectory = Path.Combine(appdata, "TallaRo", FullProductName);
            SettingsFile = Path.Combine(SettingsDirectory, "settingsDL.xml");
        }

        /// <summary>
        /// Private, so outside code reaches settings only through Instance; these values are also
        /// the defaults used when loading fails.
        /// </summary>
        private DLSettings()
        {
            recentImagePaths = new List<RecentFile>();
            recentModelPaths = new List<RecentConfigDirectory>();
            servicePort = defaultPortNumber;
            language = "en";
        }

        /// <summary>
        /// Tries to identify the edition: first by the entry assembly's name, then by looking for
        /// files next to the startup folder. It returns an empty string when nothing matches.
        /// </summary>
        private static string GetEdition()
        {
            System.Reflection.Assembly asm = Assembly.GetEntryAssembly();

            // The entry assembly can be null, for example when the code is hosted from unmanaged
            // code; the empty result selects the fallback product name.
            if (asm == null) return string.Empty;

            if (asm.FullName.StartsWith("WelreVio"))
            {
                return DLSettings.GetEditionAttributeFromAssembly(asm);
            }
            else if (asm.FullName.StartsWith("TallaRoExecutor"))
            {
                return "Runtime";
            }
            else
            {
                // Looks for the service executable two folders above the startup folder before it
                // checks for the runtime executable.
                if (System.IO.File.Exists(Path.Combine(Application.StartupPath, "..", "..", "Service", "service.exe")))
                {
                    return "Deep Learning";
                }
                else if (File.Exists(Path.Combine(Application.StartupPath, "TallaRoExecutor.exe")))
                {
                    return "Runtime";
                }
                else
                {
                    string fileName = Path.Combine(Application.StartupPath, "WelreVio.exe");
                    if (File.Exists(fileName))
                    {
                        // Loads the executable found on disk only to read its edition attribute.
                        return DLSettings.GetEditionAttributeFromAssembly(Assembly.LoadFrom(fileName));
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }

        private static string GetEditionAttributeFromAssembly(Assembly assembly)
        {
            foreach (var attr in assembly.GetCustomAttributes(false))
            {
                // Matches on the attribute's type name alone, so the attribute type can come from
                // any assembly; its text comes from its ToString.
                if (attr.GetType().Name == "Edition")
                {
                    return attr.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Loads languages
        /// </summary>
        public void LoadLanguages()
        {
            try
            {
                // An empty language is replaced with English before translations are loaded.
                if (string.IsNullOrEmpty(DLSettings.Instance.Language))
                {
                    DLSettings.Instance.Language = "en";
                }

                string languagesDir = Path.Combine(Application.StartupPath, "Translations");
                if (!Directory.Exists(languagesDir))
                {
                    LanguageFiles = new string[0];
                }
                else
                {
                    // Only files named tr_*.tbf count as translations; a missing folder gives an
                    // empty array, so the loop below does nothing.
                    LanguageFiles = Directory.GetFiles(languagesDir, "tr_*.tbf");
                }

                foreach (string file in DLSettings.Instance.LanguageFiles)
                {
                    Translator.LoadLanguage(file);
                }

                // A null or false answer means no loaded translation has this symbol, so the
                // language falls back to English. This can raise LanguageChanged.
                var hasLanguageSymbol = Translator.HasLanguageSymbol(this.Language);
                if ((!hasLanguageSymbol.HasValue) || (!hasLanguageSymbol.Value))
                {
                    this.Language = "en";
                }
                Translator.SetLanguageBySymbol(DLSettings.Instance.Language);
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and swallowed, so startup continues with
                // whatever language state exists.
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not load languages"), ex.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Save settings to the file
        /// </summary>
        public static void Save()
        {
            try
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(DLSettings), new XmlAttributeOverrides());
                }

                // Creates the settings directory on first save, because Init does not create it.
                string dir = Path.GetDirectoryName(SettingsFile);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // StreamWriter replaces any existing file completely.
                using (StreamWriter writer = new StreamWriter(SettingsFile))
                {
                    // Serializes Instance, not a local copy; after Release this first reloads the
                    // file and then writes it back.
                    serializer.Serialize(writer, DLSettings.Instance);
                }
            }
            catch (Exception ex)
            {
                // Save failures are reported in a message box and are not passed on to callers.
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not save settings"), ex.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Load settings from a file
        /// </summary>
        public static void Init()
        {
            // Loads only once; use Release first to force a reload.
            if (instance != null) return;
            if (!File.Exists(SettingsFile))
            {
                // The first run has no file, so defaults are used and nothing is written until
                // Save is called.
                instance = new DLSettings();
                return;
            }

            try
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(DLSettings), new XmlAttributeOverrides());
                }
                using (StreamReader reader = new StreamReader(SettingsFile))
                {
                    instance = (DLSettings)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                // An unreadable or malformed file silently gives default settings; the bad file
                // stays on disk until the next Save overwrites it.
                instance = new DLSettings();
            }
        }

        /// <summary>
        /// Release settings
        /// </summary>
        public static void Release()
        {
            // The next Instance access runs Init again and reads the file from disk.
            instance = null;
        }

        /// <summary>
        /// Adds a path to the recentImagePaths list
        /// </summary>
        /// <param name="path">The path to the image</param>
        public void AddRecentImagePath(string path)
        {
            // Removes earlier entries with the same path, so the path moves to the front instead
            // of appearing twice.
            recentImagePaths.RemoveAll(mp => mp.Path == path);
            recentImagePaths.Insert(0, new RecentFile { Path = path });
            // Drops entries found at position 20 or later, which keeps the 20 newest paths when
            // the entries are distinct.
            recentImagePaths.RemoveAll(mp => recentImagePaths.IndexOf(mp) >= 20);
        }
        /// <summary>
        /// Adds a path to the recentModelPaths list
        /// </summary>
        /// <param name="path">The path to the model</param>
        /// <param name="mode">Mode(Classification/Segmentation) for the model</param>
        public void AddRecentModelPath(string path, TrainingMode mode)
        {
            // Matches on the path alone, so adding a known path with a different mode replaces its
            // old mode.
            recentModelPaths.RemoveAll(mp => mp.Path == path);
            recentModelPaths.Insert(0, new RecentConfigDirectory { Path = path, Mode = mode });
            // Caps the list at 20 entries in the same way as the image list.
            recentModelPaths.RemoveAll(mp => recentModelPaths.IndexOf(mp) >= 20);
        }

        /// <summary>
        /// Returns a path to the most recently used model
        /// </summary>
        /// <returns>Path to the model</returns>
        public string GetVeryRecentModelPath()
        {
            // Returns an empty string instead of throwing when the list has no entries.
            if (HasRecentModelPaths)
            {
                return recentModelPaths[0].Path;
            }
            else return string.Empty;
        }
    }

    /// <summary> 
    /// 'Check stopping' callback
    /// </summary>
    public class CheckStoppingEventArgs : EventArgs
    {
        /// <summary> 
        /// Should training be stopped? (return value)
        /// </summary>
        public bool ShouldStop { get; set; }

        /// <summary> 
        /// Training time can be used by the script to decide how long it still has to train
        /// </summary>
        public TimeSpan TrainingTime { get; set; }

        /// <summary>
        /// Validation validationScores can be used by the script to decide how well it has trained
        /// </summary>
        public List<float> ValidationScores { get; set; }

        /// <summary>
        /// Training validationScores can be used by the script to decide how well it has trained
        /// </summary>
        public List<float> TrainingScores { get; internal set; }
    }
}
