/*
 * Finds plugin DLLs and registers the user controls and converters they supply. Load resets both
 * registries, then a new loader processes the predefined libraries (resolved against
 * Application.StartupPath, success not logged) and then the top-level DLLs of each registered
 * source directory. For each file, loadUserControlsFromDll loads the assembly and picks the first
 * concrete type for each provider interface. It creates each one through a public parameterless
 * constructor and passes its items to GarmetraConverterFactory or ControlsManager. The static
 * directory and library lists outlive a Load call, while the lists of seen assemblies and provider
 * types belong to one loader instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Text;
using HMI.Data;
using ZENLEVIO.Common;

namespace HMI
{
    /// <summary>
    /// User HMI controls loader.
    /// </summary>
    public sealed class UserControlsLoader
    {
        #region private stuff
        /// <summary>
        /// Subdirectory containing source DLLs, to be executed before the assembling phase.
        /// </summary>
        private const string SourceSubdirectoryName = "HMIControls";
        /// <summary>
        /// HResult checked in the BadImageFormatException handler; when it matches, the file is
        /// treated as not being an assembly and is skipped without any log entry.
        /// </summary>
        private const int COR_E_ASSEMBLYEXPECTED = unchecked((int)0x80131018);

        /// <summary>
        /// Static, so it is shared by every loader and kept across Load calls; entries end with a
        /// directory separator and are unique ignoring case.
        /// </summary>
        private static readonly List<string> sourceDirs = new List<string>();
        /// <summary>
        /// Paths are combined with Application.StartupPath in load; duplicates are not filtered
        /// here.
        /// </summary>
        private static readonly List<string> PredefinedLibraries = new List<string>();

        /// <summary>
        /// Normalizes before registering: null or blank input is ignored and the HMIControls
        /// subdirectory is optionally appended. A trailing separator is added, and a missing or
        /// already registered directory is skipped. Example: " C:\App " with appendSubdirectory
        /// true becomes "C:\App\HMIControls\".
        /// </summary>
        public static void AddSourceDir(string dir, bool appendSubdirectory)
        {
            if (dir == null) 
                return;
            dir = dir.Trim();
            if (dir == string.Empty) 
                return;

            if (appendSubdirectory)
                dir = Path.Combine(dir, SourceSubdirectoryName);

            // The trailing separator lets the duplicate check below treat "dir" and "dir\" as the
            // same entry.
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir += Path.DirectorySeparatorChar;
            // Existence is checked only here; a directory removed later is reported as unreachable
            // by load.
            if (!Directory.Exists(dir)) 
                return;

            if (sourceDirs.Exists(delegate(string existingDir) { return existingDir.Equals(dir, StringComparison.OrdinalIgnoreCase); }))
                return;

            sourceDirs.Add(dir);
        }

        public static void AddPredefinedLibrary(string path)
        {
            PredefinedLibraries.Add(path);
        }

        /// <summary>
        /// Load creates a fresh loader each time, so these lists start empty on every reload.
        /// </summary>
        private List<Assembly> loadedAssemblies = new List<Assembly>();
        private List<Type> loadedProviderTypes = new List<Type>();

        private void loadUserControlsFromDll(string file, bool logResult)
        {
            Assembly asm;
            Type controlsProvider = null;
            Type convertersProvider = null;

            try
            {
                asm = Assembly.LoadFrom(file);
                // An assembly this loader has already handled returns at once, with no log entry.
                if (loadedAssemblies.Contains(asm))
                    return;
                loadedAssemblies.Add(asm);

                // Only the first non-abstract implementer of each interface is kept, and the loop
                // stops as soon as both kinds are found.
                foreach (Type type in asm.GetTypes())
                {
                    if (controlsProvider == null && !type.IsAbstract && typeof(IUserHMIControlsProvider).IsAssignableFrom(type))
                    {
                        controlsProvider = type;
                        if (convertersProvider != null)
                            break;
                    }
                    
                    if (convertersProvider == null && !type.IsAbstract && typeof(IUserGarmetraConvertersProvider).IsAssignableFrom(type))
                    {
                        convertersProvider = type;
                        if (controlsProvider != null)
                            break;
                    }
                }
            }
            catch (BadImageFormatException badimgex)
            {
                // Any other bad-image error propagates to loadFile, which logs it.
                if (badimgex.HResult == COR_E_ASSEMBLYEXPECTED)
                    return; // it's not an assembly

                // otherwise
                throw;
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Type-load failures are logged here, with each loader exception's message on its
                // own line. The file is then skipped, and loadFile's handler is never reached.
                StringBuilder sb = new StringBuilder();

                // The String that is returned by the DLLNotFoundException does not contain the name of the DLL that could not be found
                // and Microsoft suggests to look for the LoaderException array to get information about the reasons for the DLLNotFoundException 
                // -> https://blogs.msdn.microsoft.com/junfeng/2005/12/20/what-does-the-system-typeloadexceptionreflectionloaderexception-means/

                sb.AppendFormat(Translator.Tr("Unable to load types provided by user HMI controls module \"{0}\"."), file);
                foreach (Exception loaderException in ex.LoaderExceptions)
                {
                    sb.Append('\n');
                    sb.Append(loaderException.Message);
                }

                HMILogger.LogError(sb.ToString());
                return;
            }

            // A DLL without providers is reported as having no controls only when it references an
            // assembly named "HMI"; unrelated DLLs in the directory stay silent.
            if (controlsProvider == null && convertersProvider == null)
            {
                bool referencesHmiAssembly = false;
                var referencedAssemblies = asm.GetReferencedAssemblies();
                foreach (AssemblyName t in referencedAssemblies)
                {
                    if (t.Name == "HMI")
                    {
                        referencesHmiAssembly = true;
                        break;
                    }
                }

                if (!referencesHmiAssembly)
                {
                    // This file does not contain any provider classes and does not reference HMI assembly (meaning it is not HMI user-made library):
                    // Do not create any additional log entries.
                    return;
                }
            }

            int countControls = 0;
            int countConverters = 0;

            // Converters are registered before controls; remembering provider types keeps this
            // loader from instantiating the same type twice.
            if (convertersProvider != null && !loadedProviderTypes.Contains(convertersProvider))
            {
                loadedProviderTypes.Add(convertersProvider);
                countConverters = LoadConvertersFromProvider(convertersProvider);
            }

            if (controlsProvider != null && !loadedProviderTypes.Contains(controlsProvider))
            {
                loadedProviderTypes.Add(controlsProvider);
                countControls = LoadControlsFromProvider(controlsProvider);
            }

            // Zero counts also result from null or empty provider lists and from every item being
            // rejected as a duplicate, so all of these produce this warning.
            if (countConverters == 0 && countControls == 0)
            {
                HMILogger.FormatWarning(Translator.Tr("User HMI controls module \"{0}\": No controls loaded."), file);
            }
            else
            {
                // logResult is false for predefined libraries, so only directory-scanned modules
                // report their counts; the warning above is issued either way.
                if (logResult)
                {
                    if (countConverters == 0)
                        HMILogger.FormatInfo(Translator.Tr("Loaded {0} control(s) from user HMI controls module \"{1}\"."), countControls, file);
                    else
                        HMILogger.FormatInfo(Translator.Tr("Loaded {0} control(s) and {1} converter(s) from user HMI controls module \"{2}\"."), countControls, countConverters, file);
                }
            }
        }

        /// <summary>
        /// GetConstructor with Type.EmptyTypes finds only a public parameterless constructor;
        /// exceptions raised here are wrapped by the callers with the provider's name.
        /// </summary>
        private object CreateProviderInstance(Type type)
        {
            var ctor = type.GetConstructor(Type.EmptyTypes);

            if (ctor == null)
                throw new InvalidOperationException("No default constructor found.");

            return ctor.Invoke(null);
        }

        private int LoadControlsFromProvider(Type providerType)
        {
            if (providerType == null)
                return 0;

            IUserHMIControlsProvider controlsProvider;
            Type[] controlTypes;

            try
            {
                controlsProvider = (IUserHMIControlsProvider)CreateProviderInstance(providerType);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Unable to create instance of controls provider class \"{0}\". {1}", providerType.Name, ex.Message));
            }

            // A null array counts as zero controls, not as an error.
            controlTypes = controlsProvider.GetCustomControlTypes();
            if (controlTypes == null)
                return 0;

            // Validation covers the whole array before any registration, so one invalid type
            // throws before ControlsManager receives any type from this provider.
            foreach (Type type in controlTypes)
            {
                if (type == null)
                    continue;

                if (!typeof(Control).IsAssignableFrom(type))
                    throw new InvalidOperationException(string.Format("Control type \"{0}\" is not assignable to System.Windows.Forms.Control.", type.Name));

                var ctor = type.GetConstructor(Type.EmptyTypes);

                if (ctor == null || !ctor.IsPublic)
                    throw new InvalidOperationException(string.Format("No default public constructor available for control type \"{0}\".", type.Name));
            }

            int result = 0;

            // When AddUserControl returns false, the control is skipped with a warning and is not
            // counted.
            foreach (Type type in controlTypes)
            {
                if (ControlsManager.AddUserControl(type))
                    result++;
                else
                    HMILogger.FormatWarning(Translator.Tr("User HMI control \"{0}\" from module \"{1}\" skipped - control with this name already exists."), type.Name, type.Assembly.Location);
            }

            return result;
        }

        private int LoadConvertersFromProvider(Type providerType)
        {
            if (providerType == null)
                return 0;

            IUserGarmetraConvertersProvider covertersProvider;
            IGarmetraConverter[] converters;

            try
            {
                covertersProvider = (IUserGarmetraConvertersProvider)CreateProviderInstance(providerType);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Unable to create instance of controls provider class \"{0}\". {1}", providerType.Name, ex.Message));
            }

            converters = covertersProvider.GetCustomConverters();
            if (converters == null)
                return 0;

            // Both checks run over every converter before any registration. Example: {valid, null}
            // throws "Null reference to converter #1" and neither converter is registered.
            for (int i = 0; i < converters.Length; i++)
            {
                if (converters[i] == null)
                    throw new InvalidOperationException(string.Format("Null reference to converter #{0}.", i));

                if (converters[i].GetConverterType() == null)
                    throw new InvalidOperationException(string.Format("Null reference returned as Converter Type from converter #{0}.", i));
            }

            int result = 0;

            // When AddUserConverter returns false, the converter is left out of the count and a
            // warning names its type and module.
            foreach (IGarmetraConverter converter in converters)
            {
                if (GarmetraConverterFactory.AddUserConverter(converter))
                    result++;
                else
                    HMILogger.FormatWarning(Translator.Tr("User HMI converter for type \"{0}\" from module \"{1}\" skipped - converter for this type already exists."), 
                        converter.GetConverterType().Name, converter.GetType().Assembly.Location);
            }

            return result;
        }

        /// <summary>
        /// Catches everything thrown for one module, including provider validation errors, so the
        /// remaining files are still processed.
        /// </summary>
        private void loadFile(string file, bool logResult)
        {
            try
            {
                loadUserControlsFromDll(file, logResult);
            }
            catch (Exception ex)
            {
                HMILogger.FormatError("Unable to load user HMI controls module \"{0}\". {1}", file, ex.Message);
            }
        }

        /// <summary>
        /// Predefined libraries are processed first, then directories in the order they were
        /// registered.
        /// </summary>
        private void load()
        {
            foreach (var fileName in PredefinedLibraries)
            {
                loadFile(Path.GetFullPath(Path.Combine(Application.StartupPath, fileName)), false);
            }

            foreach (var searchDirectory in sourceDirs)
            {
                string[] allfiles;

                try
                {
                    // The Where filter repeats the extension test because a three-character
                    // extension pattern in Directory.GetFiles also matches longer extensions such
                    // as ".dllx".
                    allfiles = Directory.GetFiles(searchDirectory, "*.dll", SearchOption.TopDirectoryOnly).Where(i => i.ToLowerInvariant().EndsWith(".dll")).ToArray();
                }
                catch (Exception ex)
                {
                    // An unreadable directory is logged and skipped; scanning continues with the
                    // next one.
                    HMILogger.FormatWarning("HMI user controls search path \"{0}\" is unreachable. {1}", searchDirectory, ex.Message);
                    continue;
                }

                foreach (string file in allfiles)
                    loadFile(file, true);
            }
        }
        #endregion

        #region public stuff

        /// <summary>
        /// Initialize controls and converters from plugins.
        /// </summary>
        public static void Load()
        {
            // Both registries are reset before the new loader runs, so each Load registers only
            // the providers found during that call.
            GarmetraConverterFactory.ResetUserConverters();
            ControlsManager.ResetUserControls();

            UserControlsLoader loader = new UserControlsLoader();
            loader.load();
        }
        #endregion
    }
}
