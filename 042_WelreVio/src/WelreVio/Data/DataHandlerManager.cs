/*
 * Keeps the process-wide registry of plugin handler descriptions and answers which views and
 * editors apply to a port or data type. Assemblies are loaded from files or directories, and each
 * type is passed to the description factory. Every non-null result is appended to one list, and
 * later queries scan that list in load order. Load failures are swallowed and reported as a count
 * of zero, with type-load problems also raised through AssemblyLoadFailed.
 */
using TallaRo.Data.InlineEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TallaRo.Data.Dialogs;
using WelreVio.Program;
using System.IO;

namespace WelreVio.Data
{
    public class DataHandlerManager
    {
        /// <summary>
        /// Receives the type-load exception message first, then one message per distinct loader
        /// error.
        /// </summary>
        public event Action<string> AssemblyLoadFailed;

        /// <summary>
        /// Created lazily on first access to Instance. The private constructor leaves that property
        /// as the only way to obtain it.
        /// </summary>
        private static DataHandlerManager instance;

        private List<DataHandlerDescription> dataHandlerDefinitions;

        public IEnumerable<DataHandlerDescription> LoadedHandlers { get { return dataHandlerDefinitions; } }
        public IEnumerable<Type> LoadedViewTypes { get { return dataHandlerDefinitions.OfType<DataViewDescription>().Select(definition => definition.HandlerType); ; } }

        public static DataHandlerManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new DataHandlerManager();
                return instance;
            }
        }

        private DataHandlerManager()
        {
            dataHandlerDefinitions = new List<DataHandlerDescription>();
        }

        public int TryLoadFromDirectory(string directory)
        {
            var content = 0;
            // The extra EndsWith filter keeps only names ending exactly in .dll, since a
            // three-letter extension pattern in Directory.GetFiles also matches longer extensions
            // such as .dllx.
            foreach (var file in Directory.GetFiles(directory, "*.dll", SearchOption.AllDirectories).Where(i => i.ToLowerInvariant().EndsWith(".dll")))
                content += TryLoadFromFile(file);
            return content;
        }

        public int TryLoadFromFile(string path)
        {
            // An assembly already registered from the same full path is not loaded again. The
            // count of its existing descriptions is returned instead, so repeated calls give the
            // same number without duplicating entries.
            if (dataHandlerDefinitions.Any(dhd => Path.GetFullPath(dhd.Assembly.Location) == Path.GetFullPath(path)))
                return dataHandlerDefinitions.Count(dhd => Path.GetFullPath(dhd.Assembly.Location) == Path.GetFullPath(path));
            try
            {
                return TryLoadFromAssembly(Assembly.LoadFrom(path));
            }
            catch
            {
                return 0;
            }
        }

        public int TryLoadFromAssembly(Assembly assembly)
        {
            return TryLoadFromAssembly(assembly, DataHandlerDescriptionFactory.CreateDescription);
        }

        /// <summary>
        /// Only the editor path is used here, so view types in the assembly are ignored unless they
        /// also pass the editor checks.
        /// </summary>
        public int TryLoadEditorsFromAssembly(Assembly assembly)
        {
            return TryLoadFromAssembly(assembly, DataHandlerDescriptionFactory.CreateEditorDescription);
        }

        private int TryLoadFromAssembly(Assembly assembly, Func<Type, DataHandlerDescription> creator)
        {
            var loadedHandlersCount = 0;
            try
            {
                foreach (var type in assembly.GetTypes())
                {
                    var definition = creator(type);
                    if (definition != null)
                    {
                        dataHandlerDefinitions.Add(definition);
                        loadedHandlersCount++;
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                if (AssemblyLoadFailed != null)
                    AssemblyLoadFailed(ex.Message);
                if (ex.LoaderExceptions != null && ex.LoaderExceptions.Length > 0)
                {
                    // Groups loader errors by message and keeps the first of each, so many types
                    // failing for the same reason report it once.
                    var exceptions = from loaderEx in ex.LoaderExceptions
                                     group loaderEx by loaderEx.Message into g
                                     select g.First();
                    foreach (var ex2 in exceptions)
                    {
                        if (AssemblyLoadFailed != null)
                            AssemblyLoadFailed(ex2.Message);
                    }
                }
                return 0;
            }
            catch
            {
                return 0;
            }
            return loadedHandlersCount;
        }

        public bool TryGetAssembly(string handlerTypeName, out Assembly assembly)
        {
            assembly = null;
            // Matches by case-sensitive substring of the short type name, so "View" would match a
            // handler named, for example, "ImageView". The first registered match wins.
            var definition = dataHandlerDefinitions.FirstOrDefault(d => d.Name.Contains(handlerTypeName));
            if (definition == null)
                return false;
            assembly = definition.Assembly;
            return true;
        }

        public DataHandlerUsage GetTypeEditUsage(string typeName)
        {
            // Flags combine, so a type with both an inline editor and a dialog reports Inline |
            // Dialog.
            var level = DataHandlerUsage.None;
            if (Instance.dataHandlerDefinitions.OfType<DataInlineEditorDescription>().Any(dhd => dhd.IsTypeSupported(typeName)))
                level |= DataHandlerUsage.Inline;

            if (Instance.dataHandlerDefinitions.OfType<DataDialogDescription>().Any(dhd => dhd.IsTypeSupported(typeName)))
                level |= DataHandlerUsage.Dialog;

            return level;
        }

        public IDataDialog GetDialogEditor(string typeName)
        {
            // The earliest registered dialog that supports the type wins, and a new dialog is
            // created for the caller.
            var editorDefinition = Instance.dataHandlerDefinitions.OfType<DataDialogDescription>().FirstOrDefault(dhd => dhd.IsTypeSupported(typeName));
            if (editorDefinition != null)
                return editorDefinition.GetDialog();
            return null;
        }

        public IEditPlugin GetInlineEditor(string typeName)
        {
            var editorDefinition = Instance.dataHandlerDefinitions.OfType<DataInlineEditorDescription>().FirstOrDefault(dhd => dhd.IsTypeSupported(typeName));
            if (editorDefinition != null)
                return editorDefinition.GetEditor();
            return null;
        }

        public bool IsPortViewable(Port port)
        {
            if (!port.DataType.IsValid || port.DataType.IsGeneric)
                return false;

            foreach (var item in Instance.dataHandlerDefinitions)
            {
                DataViewDescription viewDescription = item as DataViewDescription;
                if (viewDescription != null)
                {
                    PortSupportType portSupportType = viewDescription.GetPortSupportLevel(port);
                    if (portSupportType != PortSupportType.None)
                        return true;
                }
            }

            return false;
        }

        public bool IsPortViewableByViewType(Port port, Type viewType)
        {
            if (!port.DataType.IsValid || port.DataType.IsGeneric)
                return false;

            foreach (var item in Instance.dataHandlerDefinitions)
            {
                DataViewDescription viewDescription = item as DataViewDescription;
                if (viewDescription != null)
                {
                    // Only the first registered description with that exact type is consulted, and
                    // its answer is returned even if later entries share the type.
                    if (viewDescription.HandlerType == viewType)
                    {
                        PortSupportType portSupportType = viewDescription.GetPortSupportLevel(port);
                        return portSupportType != PortSupportType.None;
                    }
                }
            }

            return false;
        }

        public Type FindDataViewType(Port port)
        {
            DataViewDescription bestDataHandler = null;
            int bestRank = int.MaxValue;

            foreach (var item in Instance.dataHandlerDefinitions)
            {
                DataViewDescription viewDescription = item as DataViewDescription;
                if (viewDescription != null)
                {
                    PortSupportType portSupportType = viewDescription.GetPortSupportLevel(port);
                    if (portSupportType != PortSupportType.None)
                    {
                        // Lower enum values rank better, and the strict comparison keeps the
                        // earliest-loaded handler on ties. For example, loaded support levels of
                        // 2, 1, 1 choose the second handler.
                        int rank = (int)portSupportType;
                        if (rank < bestRank)
                        {
                            bestRank = rank;
                            bestDataHandler = viewDescription;
                        }
                    }
                }
            }

            if (bestDataHandler != null)
                return bestDataHandler.HandlerType;

            return null;
        }

        public IDataView CreateDataView(Type type)
        {
            // A null type, as returned by FindDataViewType when nothing supports the port, gives
            // null instead of an instance.
            if (type == null)
                return null;
            return (IDataView)type.GetConstructor(Type.EmptyTypes).Invoke(null);
        }

        public IDataView CreateDataView(Port port)
        {
            return CreateDataView(FindDataViewType(port));
        }

        public List<DataViewDescription> GetPossiblePortViews(Port port)
        {
            // Lists every view that reports any support level, in load order, without ranking
            // them.
            return Instance.dataHandlerDefinitions.OfType<DataViewDescription>().Where(desc => desc.GetPortSupportLevel(port) != PortSupportType.None).ToList();
        }
    }
}
