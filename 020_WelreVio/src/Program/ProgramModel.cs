using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using TallaRo;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    [System.Diagnostics.DebuggerDisplay("{GetType().Name, nq}; isCloned: {IsClonedModel, nq}")]
    public class ProgramModel: IDescribedItem, Repository.IRepository
    {
        /// <summary>
        /// Name that marks the main macrofilter: a loaded macrofilter with this name becomes
        /// mainMacrofilter instead of joining the macrofilters list, and IsMacroNameUnique refuses
        /// it for any new macrofilter.
        /// </summary>
        public const string MainMacrofilterName = "Main";
        /// <summary>
        /// Path and name given to the main module. The internal AddModule refuses any module whose
        /// path equals it, and ToGarmetra writes it as the saved main module's path whatever path
        /// that module had in memory.
        /// </summary>
        public const string DefaultProgramModuleName = "";
     
        /// <summary>
        /// Checked last in IsValidGlobalIdentifier with ordinal string equality, so only these
        /// exact spellings are refused; a name that differs from one of them only in letter case
        /// passes this check.
        /// </summary>
        private static readonly string[] forbiddenGlobalParameterNames = new string[] { "link", "union", "True", "False", "EmptyBlob", "Nil" }; // GARMETRA keywords

        /// <summary>
        /// Hub built over the native repository alone; the public constructor,
        /// SyncToRepositoryModification and CreateModelDeepCopy reload type conversions from it,
        /// and SyncToRepositoryModification hands it to every macrofilter.
        /// </summary>
        private Repository.IRepository globalRepository;
        /// <summary>
        /// Hub constructed with this model, whose explicit IRepository members expose the
        /// macrofilters list, together with the native repository; it is exposed as Repository and
        /// searched by IsMacroNameUnique and by the renaming step in FromGarmetra.
        /// </summary>
        private Repository.RepositoriesHub localRepository;
        /// <summary>
        /// Native repository passed in by the caller; FromGarmetra renames macrofilters whose names
        /// it already holds, GetIssues reads its thread-unsafe native filters, and
        /// CreateModelDeepCopy hands the same object to the copy.
        /// </summary>
        private Repository.IRepository nativeRepository;

        /// <summary>
        /// Macrofilter the program starts from. It is Main after construction and after loading
        /// unless something else set it; SetStartMacrofilter changes it with an undo record, and
        /// RemoveMacrofilter puts it back to Main when the start macrofilter is removed.
        /// </summary>
        private Macrofilter startMacrofilter;
        /// <summary>
        /// Main macrofilter, never stored in the macrofilters list. AllMacrofilters yields it
        /// first, FindMacrofilter checks it before the list, and the explicit IRepository members
        /// do not see it.
        /// </summary>
        private Macrofilter mainMacrofilter;
        /// <summary>
        /// Main module, never stored in modules; CreateModelDeepCopy throws if it finds it there.
        /// FindModuleByName and FindModuleByPath test it before the list, and ModulesWithMain
        /// yields it first.
        /// </summary>
        private ProgramModule mainProgramModule;
        /// <summary>
        /// Backing lists changed only inside this class; outside code sees them through the
        /// read-only portals below, which the constructor creates once as wrappers over these same
        /// lists, so they show later additions and removals.
        /// </summary>
        private readonly List<Macrofilter> macrofilters;
        private readonly List<GlobalParameterBase> externals;
        private readonly List<ProgramModule> modules;
        private readonly IList<Macrofilter> macrofiltersPortal;
        private readonly IList<GlobalParameterBase> externalsPortal;
        private readonly IList<ProgramModule> modulesPortal;
        /// <summary>
        /// Shared with connectionAnalyser, which receives this same instance in the constructor;
        /// ReloadConversions refills it from a repository whenever repositories are set up or the
        /// repository changes.
        /// </summary>
        private readonly DataTypeConversionsProvider conversionsProvider;
        private readonly ConnectionAnalayser connectionAnalyser;
        /// <summary>
        /// Change service owning transactions, notification suspension and the optional undo
        /// engine; constructed with a back reference to this model and never replaced.
        /// </summary>
        private readonly ProgramChangeService changeService;
        /// <summary>
        /// Null until SetAttachments runs and again after ClearAttachments or RemoveAllAttachments.
        /// HasAttachmentsModule reports that state, and the attachment methods that dereference it
        /// need it set first.
        /// </summary>
        private ProgramAttachments programAttachments;

        /// <summary>
        /// Set to true only by CreateModelDeepCopy on the copy it returns; every other construction
        /// path leaves it false.
        /// </summary>
        public bool IsClonedModel { get; private set; }

        /// <summary>
        /// Creates only the collections, portals and services. Repositories, the main module, the
        /// main macrofilter and the start macrofilter stay null, so each caller (the public
        /// constructor, FromGarmetra and CreateModelDeepCopy) must fill them before the model is
        /// used.
        /// </summary>
        private ProgramModel()
        {
            macrofilters = new List<Macrofilter>();
            externals = new List<GlobalParameterBase>();
            modules = new List<ProgramModule>();
            macrofiltersPortal = macrofilters.AsReadOnly();
            externalsPortal = externals.AsReadOnly();
            modulesPortal = modules.AsReadOnly();
            conversionsProvider = new DataTypeConversionsProvider();
            connectionAnalyser = new ConnectionAnalayser(conversionsProvider);
            changeService = new ProgramChangeService(this);
            mainMacrofilter = null;
            mainProgramModule = null;
            startMacrofilter = null;
            IsClonedModel = false;
        }

        /// <summary>
        /// Builds a new, empty program: the main module, a Main macrofilter placed in it with its
        /// instances, Main as start macrofilter, and conversions loaded from the native repository
        /// hub.
        /// </summary>
        public ProgramModel(Repository.IRepository nativeRepository)
            : this()
        {
            // The local hub is constructed with this model as well as the native repository; the
            // global hub gets only the native repository.
            globalRepository = new Repository.RepositoriesHub(nativeRepository);
            localRepository = new Repository.RepositoriesHub(this, nativeRepository);
            this.nativeRepository = nativeRepository;
            mainProgramModule = new ProgramModule(this, DefaultProgramModuleName, null);
            // Main is created as a public, Task-structured worker task in the main module.
            mainMacrofilter = new Macrofilter(MainMacrofilterName, mainProgramModule,
                MacroStructure.Task, WelreVio.Repository.MacroAccess.Public, MacroUseType.WorkerTask, false);
            // Makes the same CreateInstance call that CreateMacroDefaultInstances makes when Main
            // has no ghost instance, then adds the starting instance.
            mainMacrofilter.CreateInstance(null, true, false);
            mainMacrofilter.CreateStartingInstance();
            startMacrofilter = mainMacrofilter;
            conversionsProvider.ReloadConversions(globalRepository);
        }

        #region Loading from GARMETRA

        /// <summary>
        /// Turns one saved global parameter entry into one of three kinds of port. A LinkedData
        /// default literal gives a LinkParameterPort pointing at the stored file name; otherwise a
        /// valid type gives a GlobalParameterPort holding the parsed default value and attributes,
        /// and an invalid type gives a logged ZombieGlobalParameterPort with null data. Any
        /// exception propagates to the caller; LoadModuleExternals catches it per entry.
        /// </summary>
        internal static GlobalParameterBase GlobalParameterFromGarmetra(ProgramModule parentModule, Garmetra.Struct globalParameter)
        {
            var port = globalParameter["Port"].asStruct();
            var strType = port["Type"].asString().Value;
            var type = new PinDataType(strType);
            var vdd = port["Default"].asStruct();
            GlobalParameterBase gp;
            if (vdd["Literal"].asUnion().TypeName == "LinkedData")
            {
                //Link!
                gp = new LinkParameterPort(parentModule, port["Name"].asString().Value, type,
                    vdd["Literal"].asUnion().Value.asStruct()["FileName"].asString().Value);
            }
            else
            {
                // Access is Public only when the stored value's string form equals "public"; any
                // other value becomes Private.
                var access = (GlobalParameterAccess)(globalParameter["Access"].asString().ToString() == "public" ?
                    (int)GlobalParameterAccess.Public : (int)GlobalParameterAccess.Private);
                if (type.IsValid)
                {
                    //Global Parameter
                    gp = new GlobalParameterPort(parentModule, port["Name"].asString().Value, type,
                        Garmetra.Type.CreateDataFromRValue(strType, vdd), access, globalParameter["Attributes"].asList());
                }
                else
                {
                    //Invalid type - zombie
                    var name = port["Name"].asString().Value;
                    ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, string.Format("Unknown data type of global parameter {0}.", name));
                    gp = new ZombieGlobalParameterPort(parentModule, name, type, new Garmetra.Null(), access);
                }
                // Reached only for non-link entries. For an ExternalData literal the stored hash
                // string is copied into ExternalValue, so GenerateHashes treats it as already used
                // and does not assign a new one.
                var union1 = port["Default"].asStruct()["Literal"].asUnion();
                if (union1.TypeName == "ExternalData")
                {
                    gp.ExternalValue = union1.Value.asStruct()["Hash"].asString().Value;
                }
            }
            return gp;
        }

        /// <summary>
        /// Loads each global parameter entry of one module on its own: an entry that throws while
        /// being parsed or added is logged and skipped, and the remaining entries still load.
        /// </summary>
        private void LoadModuleExternals(ProgramModule programModule, Garmetra.Struct module)
        {
            var externalsList = module["GlobalParameters"].asList();
            for (int i = 0; i < externalsList.Count; i++)
            {
                try
                {
                    var gp = GlobalParameterFromGarmetra(programModule, externalsList[i].asStruct());
                    AddExternal(gp);
                }
                catch (Exception ex)
                {
                    Log.Instance.WriteMessage(LogLevel.Error, string.Format(
                        "Unable to load external data source definition. {0} Identifier skipped.", ex.Message));
                }
            }
        }

        /// <summary>
        /// Parses one saved queue: MaxSize sits on the outer entry, while name, type, default,
        /// access and attributes come from its Value struct. Only a valid array type yields a real
        /// QueuePort; any other type, including a valid non-array one, yields a ZombieQueuePort
        /// with null data and the same unknown-data-type log message.
        /// </summary>
        internal static QueuePort QueueFromGarmetra(ProgramModule parentModule, Garmetra.Struct queuedesc)
        {
            var deQueued = queuedesc["Value"].asStruct();
            var maxSize = queuedesc["MaxSize"].asInt().Value;
            var port = deQueued["Port"].asStruct();
            var name = port["Name"].asString().Value;
            var strType = port["Type"].asString().Value;
            var type = new PinDataType(strType);
            var vdd = port["Default"].asStruct();
            var access = (GlobalParameterAccess)(deQueued["Access"].asString().ToString() == "public" ?
                (int)GlobalParameterAccess.Public : (int)GlobalParameterAccess.Private);            
            QueuePort queue;
            if (type.IsValid && type.IsArray)
            {
                queue = new QueuePort(parentModule, name, maxSize, type,
                    Garmetra.Type.CreateDataFromRValue(strType, vdd), access, deQueued["Attributes"].asList());
            }
            else
            {
                //Invalid type - zombie
                ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Error, string.Format("Unknown data type of queue port {0}.", name));
                queue = new ZombieQueuePort(parentModule, name, maxSize, type, new Garmetra.Null(), access);
            }
            // Reads the same default literal as vdd above; an ExternalData hash is kept as
            // ExternalValue for real and zombie queues alike.
            var union1 = port["Default"].asStruct()["Literal"].asUnion();
            if (union1.TypeName == "ExternalData")
            {
                queue.ExternalValue = union1.Value.asStruct()["Hash"].asString().Value;
            }
            return queue;
        }

        /// <summary>
        /// Loads a module's queues one by one through AddQueue, which throws when FindExternal
        /// already finds an external under the queue's name; that and any parse error are logged,
        /// and only the failing entry is skipped.
        /// </summary>
        private void LoadModuleQueues(ProgramModule programModule, Garmetra.Struct module)
        {
            var queuesList = module["Queues"].asList();
            for (int i = 0; i < queuesList.Count; i++)
            {
                try
                {
                    var queuePort = QueueFromGarmetra(programModule, queuesList[i].asStruct());
                    AddQueue(queuePort);
                }
                catch (Exception ex)
                {
                    Log.Instance.WriteMessage(LogLevel.Error, string.Format(
                        "Unable to load queue definition. {0} Identifier skipped.", ex.Message));
                }
            }
        }

        /// <summary>
        /// User types are read before any port of the module is parsed, so types defined here are
        /// known when externals and macrofilters are loaded.
        /// </summary>
        private void LoadModuleUserTypes(ProgramModule programModule, Garmetra.Struct module)
        {
            programModule.LoadUserTypesFromGarmetra(module["Types"].asList());
        }

        /// <summary>
        /// First pass over a module's macrofilters: each is created from its description and paired
        /// with it in pendingMacros so its body loads later in LoadMacroInstanceDefinitions. A
        /// macrofilter that fails to build is logged by position and dropped. The first one named
        /// Main becomes the main macrofilter and a later one is dropped; every other macrofilter is
        /// renamed on a name clash and appended to macrofilters.
        /// </summary>
        private void LoadModuleMacrofilterDefinitions(ProgramModule programModule, Garmetra.Struct garmetraModule,
            List<KeyValuePair<Macrofilter, Garmetra.Struct>> pendingMacros)
        {
            var macrosList = garmetraModule["Macrofilters"].asList();
            for (int i = 0; i < macrosList.Count; i++)
            {
                var garmetraMacrofilter = macrosList[i].asStruct();
                Macrofilter macro;
                try
                {
                    macro = Macrofilter.CreateMacroClassFromGarmetra(garmetraMacrofilter, this, programModule, true);
                }
                catch (Exception ex)
                {
                    var message = String.Format("Unable to load macrofilter #{0} into program. {1}", i, ex.Message);
                    ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, message);
                    continue;
                }
                if (macro.Name == MainMacrofilterName)
                {
                    if (mainMacrofilter != null)
                    {
                        ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, "Second definition of main macrofilter found - ignoring whole macro.");
                        continue;
                    }
                    // Main may not have ports; any loaded ones are removed one at a time from the
                    // front until both lists are empty.
                    if (macro.Inputs.Count > 0 || macro.Outputs.Count > 0)
                    {
                        ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Warning, "Main macrofilter defined with ports - deleting.");
                        while (macro.Inputs.Count > 0)
                            macro.Inputs[0].Remove();
                        while (macro.Outputs.Count > 0)
                            macro.Outputs[0].Remove();
                    }
                    // The module that holds Main becomes the main module and is taken out of
                    // modules, keeping the rule that mainProgramModule is never in that list.
                    mainMacrofilter = macro;
                    mainProgramModule = programModule;
                    modules.Remove(programModule);
                }
                else
                {
                    // FindMacrofilter also sees Main, but the uniqueness test passed to
                    // MakeUniqueIdentifier checks only the macrofilters list; the renamed
                    // macrofilter keeps its description, and both names are logged.
                    if (this.FindMacrofilter(macro.Name) != null)
                    {
                        var oldName = macro.Name;
                        var newName = DataHelper.MakeUniqueIdentifier(oldName,
                            testName => macrofilters.Exists(existing => existing.Name == testName));
                        macro.SetName(newName);
                        ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Warning, string.Format(
                            "Macrofilter \"{0}\" is already defined - second definition renamed to \"{1}\".", oldName, newName));
                    }
                    macrofilters.Add(macro);
                }
                // Main is queued as well, so its body is loaded together with all others after
                // every macrofilter of every module exists.
                pendingMacros.Add(new KeyValuePair<Macrofilter, Garmetra.Struct>(macro, garmetraMacrofilter));
            }
        }

        /// <summary>
        /// Second stage of loading. All bodies load first, each failure logged with the macro's
        /// name and that macro kept with whatever was loaded; only then does a separate loop run
        /// compatibility corrections and refresh the filter type of every pending macro, including
        /// those whose body failed, so those steps see every other macro's body in place.
        /// </summary>
        private void LoadMacroInstanceDefinitions(IEnumerable<KeyValuePair<Macrofilter, Garmetra.Struct>> pendingMacros)
        {
            foreach (var pending in pendingMacros)
            {
                try
                {
                    pending.Key.LoadInstancesFromGarmetra(pending.Value);
                }
                catch (Exception ex)
                {
                    var message = String.Format("Error while loading body of macro \"{0}\". {1}", pending.Key.Name, ex.Message);
                    ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, message);
                }
            }

            foreach (var pending in pendingMacros)
            {
                pending.Key.DoBackwardCompatibilityCorrections();
                pending.Key.RefreshFilterType();
            }
        }

        /// <summary>
        /// Covers Main as well as every listed macrofilter, because AllMacrofilters yields Main
        /// first and then the list.
        /// </summary>
        public void ResetMacroInstancesExecutorId()
        {
            foreach (var macrofilter in AllMacrofilters)
            {
                macrofilter.ResetInstancesExecutorId();
            }
        }

        public void ResetMacroInstancesId()
        {
            foreach (var macrofilter in AllMacrofilters)
            {
                macrofilter.ResetInstancesId();
            }
        }

        /// <summary>
        /// Ids are cleared for all macrofilters first and then recalculated starting only from each
        /// macrofilter that has a starting instance, so ids from an earlier calculation are gone
        /// before new ones are computed.
        /// </summary>
        public void UpdateMacrofilterInstancesId()
        {
            this.ResetMacroInstancesId();
            foreach (Macrofilter macrofilter in this.AllMacrofilters)
            {
                if (macrofilter.HasStartingInstance)
                {
                    macrofilter.StartingInstance.CalculateInstanceId();
                }
            }
        }
        #endregion

        #region Save to GARMETRA

        /// <summary>
        /// Returns the executing assembly's version with three components, major.minor.build;
        /// ToGarmetra stores it as the program's Version, and FromGarmetra parses it back to pick
        /// compatibility corrections.
        /// </summary>
        public static string CreateGarmetraProgramVersion()
        {
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            return assemblyName.Version.ToString(3);
        }

        /// <summary>
        /// Builds a program from its saved description with change notifications suspended
        /// throughout; pending transactions are cancelled just before resuming, so loading leaves
        /// nothing to commit. Modules are read in two passes so user types exist before any port
        /// that uses them is parsed, macro bodies load only after all macro shells of all modules
        /// exist, and fallbacks supply a main module, Main and a start macrofilter when the
        /// description lacks them.
        /// </summary>
        public static ProgramModel FromGarmetra(Garmetra.Struct programDesc, Repository.IRepository nativeRepository)
        {
            var program = new ProgramModel();
            program.ChangeService.Suspend();

            program.nativeRepository = nativeRepository;
            program.globalRepository = new Repository.RepositoriesHub(nativeRepository);
            program.localRepository = new Repository.RepositoriesHub(program, nativeRepository);
            // Unlike the public constructor, conversions here are loaded straight from the native
            // repository rather than from the global hub.
            program.conversionsProvider.ReloadConversions(nativeRepository);

            List<KeyValuePair<Macrofilter, Garmetra.Struct>> pendingMacros = new List<KeyValuePair<Macrofilter, Garmetra.Struct>>();

            //load modules list
            var modules = programDesc["Modules"].asList();
            // First pass: creates a module object per entry and loads its user types, without
            // reading any port definitions yet.
            for (int i = 0; i < modules.Count; i++)
            {
                var module = modules[i].asStruct();
                var path = module["Path"].asString().Value;
                // An entry with an empty path is the main module. It is created here but kept out
                // of the modules list.
                if (string.IsNullOrEmpty(path))
                {
                    // Only the first entry with an empty path builds the main module and its user
                    // types; further such entries are passed over.
                    if (program.mainProgramModule == null)
                    {
                        program.mainProgramModule = new ProgramModule(program, DefaultProgramModuleName,
                            module["Password"].asString().Value);
                        program.LoadModuleUserTypes(program.mainProgramModule, module);
                    }
                    continue;
                }

                //skip module if already added - priority to this loaded first
                if (program.FindModuleByPath(path) != null)
                {
                    // Returning to the loop here also skips the password and user types of the
                    // later entry with that path.
                    continue;
                }

                // A module saved as not loaded becomes a placeholder dummy holding only its path;
                // no password or user types are read for it.
                if (!module["Loaded"].asBool().Value)
                {
                    program.modules.Add(new NotLoadedProgramModuleDummy(program, path));
                    continue;
                }

                var password = module["Password"].asString().Value;
                var programModule = new ProgramModule(program, path, password);
                //load user types
                program.LoadModuleUserTypes(programModule, module);
                program.modules.Add(programModule);
            }

            //load queues and external parameters

            for (int i = 0; i < modules.Count; i++)
            {
                // Second pass over the same entries: each path resolves to the module object the
                // first pass registered for it, so an empty path maps to the main module and a
                // not-loaded path maps to its dummy; externals, queues and macro shells are then
                // loaded into that module.
                var module = modules[i].asStruct();
                var path = module["Path"].asString().Value;
                var programModule = program.FindModuleByPath(path);

                program.LoadModuleExternals(programModule, module);
                program.LoadModuleQueues(programModule, module);
                program.LoadModuleMacrofilterDefinitions(programModule, module, pendingMacros);
            }

            // No empty-path entry was present, so a main module without password is created; it is
            // needed below as the home of a fallback Main.
            if (program.mainProgramModule == null)
            {
                program.mainProgramModule = new ProgramModule(program, DefaultProgramModuleName, null);
            }

            // No entry defined Main: an empty Main is created in the main module without
            // instances; CreateMacroDefaultInstances adds its ghost and starting instances near
            // the end.
            if (program.mainMacrofilter == null)
            {
                Log.Instance.WriteMessage(LogLevel.Warning, "Main macrofilter not found while loading program description.");
                program.mainMacrofilter = new Macrofilter(MainMacrofilterName, program.MainModule,
                    MacroStructure.Task, WelreVio.Repository.MacroAccess.Public, MacroUseType.WorkerTask, false);
            }

            // When nothing set a start macrofilter during loading, Main becomes the start.
            if (program.startMacrofilter == null)
            {
                program.startMacrofilter = program.mainMacrofilter;
            }

            //load macro instance definitions
            program.LoadMacroInstanceDefinitions(pendingMacros);

            // Invalid variant labels are only logged; the returned flag is not used and loading
            // continues.
            program.VerifyVariantsLabel();
            
            //solve name conflicts
            foreach (var macrofilter in program.macrofilters)
            {
                // A loaded macrofilter named like an item of the native repository is renamed;
                // candidate names are tested against Repository, the local hub, so the new name
                // also avoids every name that hub can find. The old and new names are logged.
                if (nativeRepository.FindItem(macrofilter.Name) != null)
                {
                    var oldName = macrofilter.Name;
                    var newName = DataHelper.MakeUniqueIdentifier(oldName,
                        testName => program.Repository.FindItem(testName) != null);
                    macrofilter.SetName(newName);
                    ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Warning, string.Format(
                        "Macrofilter name \"{0}\" conflicts with repository item - renamed to \"{1}\".", oldName, newName));
                }
            }

            //perform corrections related to old versions
            Version version;
            // Version corrections apply only when the stored version parses; an unparsable version
            // skips them all. A major version below 3 reassigns output identifiers starting with
            // "out" or "next" in every initialization section and variant of the macrofilters
            // list.
            if (Version.TryParse(programDesc["Version"].asString().Value, out version))
            {
                if (version.Major < 3)
                {
                    //arm:841 - important also for older savers
                    foreach (var macro in program.macrofilters)
                    {
                        foreach (FilterInstance instance in macro.SectionInitialization.Instances)
                        {
                            foreach (FilterInstanceOutput output in instance.Outputs)
                            {
                                if (output.Identifier.StartsWith("out") || output.Identifier.StartsWith("next"))
                                {
                                    output.AssignNewUniqueIdentifier();
                                }
                            }
                        }
                        foreach (MacrofilterVariant variant in macro.Variants)
                        {
                            foreach (FilterInstance instance in variant.Instances)
                            {
                                foreach (FilterInstanceOutput output in instance.Outputs)
                                {
                                    if (output.Identifier.StartsWith("out") || output.Identifier.StartsWith("next"))
                                    {
                                        output.AssignNewUniqueIdentifier();
                                    }
                                }
                            }
                        }
                    }
                }
                if (version.Major == 5)
                {
                    // Covers 5.0 with any build and 5.1 builds 1000 to 1003: for example 5.1.1002
                    // qualifies while 5.1.1004 and 5.2.0 do not. Every instance of Main and the
                    // listed macrofilters whose filter type is an expression gets its labels
                    // updated.
                    if (version.Minor == 0 ||
                        (version.Minor == 1 && version.Build >= 1000 && version.Build < 1004))
                    {
                        // Remove typesuffixes et al. from expressions loaded from VisionPrograms saved with bugged expression filter version.
                        foreach (var macro in program.AllInstances)
                        {
                            var fil = macro.FilterType as Expressions.ExpressionRepoItem;
                            if (fil != null)
                            {
                                fil.PerformLabelsUpdate();
                            }
                        }
                    }
                }
            }

            // Default instances are created only after bodies and corrections are in place, then
            // instance consistency is checked across all macrofilters.
            program.CreateMacroDefaultInstances();
            program.CheckAllMacrofilterInstancesConsistency();

            program.ChangeService.CancelAllTransactions();
            program.ChangeService.Resume();

            return program;
        }

        /// <summary>
        /// Builds the saved program structure grouped by module path. Each included module gets an
        /// entry with path, loaded flag, password hash and user types; externals and macrofilters
        /// are then appended to the entry of their parent module and left out when that module has
        /// no entry. With exportToAvexe true, modules flagged ExcludeFromExecutable get no entry,
        /// so their externals and macrofilters are not written.
        /// </summary>
        internal Garmetra.Struct ToGarmetra(bool exportToAvexe)
        {
            var avsProgramDataType = Garmetra.Type.Env.GetType("AvsProgram");
            var program = new Garmetra.Struct(avsProgramDataType);
            program["Version"].asString().Value = ProgramModel.CreateGarmetraProgramVersion();

            Dictionary<string, Garmetra.Struct> modules = new Dictionary<string, Garmetra.Struct>();
            Garmetra.Struct mainModule = null;

            if (mainMacrofilter != null)
            {
                //add main module to program structure
                var mainPath = mainMacrofilter.ParentModule.Path;
                // The entry for Main's module is created first, keyed by that module's actual
                // path; its Path field is set to the default module name near the end.
                modules[mainPath] = new Garmetra.Struct(Garmetra.Type.Env.GetType("Module"));
                modules[mainPath]["Path"].asString().Value = mainPath;
                modules[mainPath]["Loaded"].asBool().Value = true;
                modules[mainPath]["Password"].asString().Value = mainMacrofilter.ParentModule.PasswordHash ?? "";
                modules[mainPath]["Types"] = mainMacrofilter.ParentModule.SaveUserTypesToGarmetra();
            }

            bool saveAvLibraryOnly = !exportToAvexe;
            //add to program structure all modules
            foreach (ProgramModule module in this.modules)
            {
                // Skips a module only when exporting and the module is excluded: with
                // exportToAvexe false every module is written, with it true only modules not
                // flagged ExcludeFromExecutable.
                if (!(saveAvLibraryOnly || !module.ExcludeFromExecutable))
                    continue;
                var path = module.Path;
                modules[path] = new Garmetra.Struct(Garmetra.Type.Env.GetType("Module"));
                modules[path]["Path"].asString().Value = path;
                modules[path]["Loaded"].asBool().Value = module.IsLoaded;
                modules[path]["Password"].asString().Value = module.PasswordHash ?? "";
                modules[path]["Types"] = module.SaveUserTypesToGarmetra();
            }

            //add to module structure all global parameters
            foreach (var external in externals)
            {
                var path = external.ParentModule.Path;
                if (modules.ContainsKey(path))
                {
                    var module = modules[path];

                    var gp = external.ToGarmetra();
                    // Queues go to the module's Queues list; every other external, link parameters
                    // included, goes to GlobalParameters.
                    if (external is QueuePort)
                    {
                        module["Queues"].asList().Add(gp);
                    }
                    else
                    {
                        module["GlobalParameters"].asList().Add(gp);
                    }
                }
            }

            //add to module structure all macros
            if (mainMacrofilter != null)
            {
                var mainPath = mainMacrofilter.ParentModule.Path;
                if (modules.ContainsKey(mainPath))
                {
                    mainModule = modules[mainPath];
                    modules[mainPath]["Macrofilters"].asList().Add(mainMacrofilter.ToGarmetra(null, !exportToAvexe));
                }
            }

            // Each listed macrofilter is written into its parent module's entry, after Main when
            // both share the main module.
            foreach (Macrofilter macrofilter in macrofilters)
            {
                var path = macrofilter.ParentModule.Path;
                if (modules.ContainsKey(path))
                {
                    modules[path]["Macrofilters"].asList().Add(macrofilter.ToGarmetra(null, !exportToAvexe));
                }
            }

            if (mainModule != null)
            {
                //rename to default name
                mainModule["Path"].asString().Value = DefaultProgramModuleName;
            }
            else
            {
                //necessary in order legacy code not failed with new structure of GARMETRA-template (versions >= 5.1.2)
                //if somehow program was loaded without object of 'main' module - it means that allMacrofilters
                //list is empty and whole program is completely empty so we may create new empty module
                mainModule = new Garmetra.Struct(Garmetra.Type.Env.GetType("Module"));
                // Without Main in a written module, an entry is still added under the default name
                // so a main module is present in the output; none of Path, Loaded, Password or
                // Types is assigned on it.
                modules[DefaultProgramModuleName] = mainModule;
            }

            //save modules to program (main module first)
            foreach (var module in modules)
            {
                program["Modules"].asList().Add(module.Value);
            }

            return program;
        }

        /// <summary>
        /// Converts program data to GARMETRA structure. Ports without mandatory identifiers are filled with default values.
        /// </summary>
        public Garmetra.Struct SaveToGarmetra(string fileNameWithoutExtension = null, bool exportToAvexe = false)
        {
            // Hashes are generated only when a file name is given, identifiers are ensured for
            // each macrofilter in the list, and unconnected link parameters are removed from the
            // model itself before ToGarmetra runs, so a save changes the in-memory program as
            // well.
            if (!string.IsNullOrEmpty(fileNameWithoutExtension))
            {
                GenerateHashes(fileNameWithoutExtension);
            }

            foreach (var macrofilter in macrofilters)
            {
                macrofilter.EnsureIdentifiersPresent();
            }

            // Walks from the end so entries not yet visited keep their indexes if Remove takes the
            // link parameter out of externals.
            for (int i = externals.Count - 1; i >= 0; i--)
            {
                if ((externals[i] is LinkParameterPort) && 
                    !externals[i].IsConnected)
                {
                    externals[i].Remove();
                }
            }

            return ToGarmetra(exportToAvexe);
        }

        /// <summary>
        /// Ensures each macrofilter has a ghost instance; Main always gets a starting instance,
        /// while listed macrofilters get one only if their structure is Task. Called at the end of
        /// loading and on a fresh copy in FindProblemsAfterAction.
        /// </summary>
        public void CreateMacroDefaultInstances()
        {
            if (!this.Main.HasGhostInstance) this.Main.CreateInstance(null, true, false);
            this.Main.CreateStartingInstance();
            foreach (var macroFilter in this.Macrofilters)
            {
                if (!macroFilter.HasGhostInstance) macroFilter.CreateInstance(null, true, false);
                if (macroFilter.Structure == MacroStructure.Task) macroFilter.CreateStartingInstance();
            }
        }

        /// <summary>
        /// Clears an output identifier only when it is set, the output has no connection, no port
        /// attributes container of the program lists it, and the caller's predicate says it is not
        /// referenced; the predicate runs only for outputs that pass the earlier tests.
        /// </summary>
        public void CleanUnusedOutputIdentifiers(Predicate<FilterInstanceOutput> isOutputReferenced)
        {
            foreach (var instance in this.AllInstances)
            {
                foreach (var output in instance.Outputs)
                {
                    if (!string.IsNullOrEmpty(output.Identifier) &&
                        !output.IsConnected &&
                        !this.IsIdentifierAttributed(output.Identifier) &&
                        !isOutputReferenced(output))
                    {
                        output.ClearIdentifier();
                    }
                }
            }
        }

        /// <summary>
        /// Checks if given identifier is attributed in current program
        /// </summary>
        private bool IsIdentifierAttributed(string identifier)
        {
            // True when any port attributes container of this program contains the identifier;
            // with no containers the answer is false.
            return PortAttributesContainer.AllContainers(this)
                .Any(a => (a.ContainsIdentifier(identifier)));
        }

        /// <summary>
        /// Generates identifiers for global parameters that don't have them set and calculates hashes for values of such parameters.
        /// </summary>
        /// <param name="fileName">File name of the program, to be used as a seed for hashes generation.</param>
        public void GenerateHashes(string fileName)
        {
            // Hashes already in use are gathered first from externals, Main and the macrofilters
            // list, so every newly generated hash is checked against the whole program. Each new
            // external hash joins the list at once so the next external cannot receive the same
            // one; macrofilters then generate their own hashes against the growing list, with the
            // file name as seed.
            var usedHashes = new List<string>();
            usedHashes.AddRange(externals.Where(ext => !string.IsNullOrEmpty(ext.ExternalValue))
                .Select(ext => ext.ExternalValue));
            if (mainMacrofilter != null)
            {
                mainMacrofilter.CollectHashes(usedHashes);
            }
            foreach (var macro in macrofilters)
            {
                macro.CollectHashes(usedHashes);
            }
            foreach (GlobalParameterBase external in externals)
            {
                if (string.IsNullOrEmpty(external.ExternalValue))
                {
                    external.ExternalValue = DataHelper.GenerateHash(usedHashes, fileName, external.DataType);
                    usedHashes.Add(external.ExternalValue);
                }
            }
            if (mainMacrofilter != null)
            {
                mainMacrofilter.GenerateHashes(usedHashes, fileName);
            }
            foreach (var macro in macrofilters)
            {
                macro.GenerateHashes(usedHashes, fileName);
            }
        }

        #endregion

        #region Modules management

        /// <summary>
        /// Loads content of module from GARMETRA structure and adds it to program.
        /// In case of not loaded module, a NotLoadedProgramModuleDummy instance is created.
        /// </summary>
        public  ProgramModule AddModule(Garmetra.Struct module)
        {
            // Imports one module from its saved description. A path already in the program is
            // logged and null is returned with nothing changed. A not-loaded module becomes a
            // dummy added inside the transaction. A loaded module is added, gets its user types,
            // then has externals, queues, macro shells and bodies loaded while notifications are
            // suspended; afterwards ghost instances are created and the additions reported one by
            // one, all inside one import transaction.
            var path = module["Path"].asString().Value;

            //skip module if already added
            if (FindModuleByPath(path) != null)
            {
                Log.Instance.WriteMessage(LogLevel.Error, string.Format("Module \"{0}\" already exist.", path));
                return null;
            }

            ProgramModule newModule;
            changeService.BeginTransaction("Import Module");
            try
            {
                if (!module["Loaded"].asBool().Value)
                {
                    newModule = new NotLoadedProgramModuleDummy(this, path);
                    this.AddModule(newModule);
                    // Returning here still ends the transaction in the finally block.
                    return newModule;
                }

                var password = module["Password"].asString().Value;
                newModule = new ProgramModule(this, path, password);
                this.AddModule(newModule);

                //load user types
                LoadModuleUserTypes(newModule, module);

                // Notifications are suspended while contents load, which is why each added global
                // parameter, queue, macrofilter and foreign connection is reported explicitly
                // after resuming.
                changeService.Suspend();
                try
                {
                    LoadModuleExternals(newModule, module);
                    LoadModuleQueues(newModule, module);

                    var pendingMacros = new List<KeyValuePair<Macrofilter, Garmetra.Struct>>();
                    LoadModuleMacrofilterDefinitions(newModule, module, pendingMacros);
                    LoadMacroInstanceDefinitions(pendingMacros);
                }
                finally
                {
                    changeService.Resume();
                }
                
                // create default instances
                foreach (var macrofilter in newModule.Macrofilters)
                {
                    if (!macrofilter.HasGhostInstance)
                    {
                        macrofilter.CreateInstance(null, true, false);
                    }
                }

                // Sorted so a macrofilter comes after those whose instances it holds; the Where
                // keeps only this module's macrofilters in that order, so OnMacrofilterAdded
                // reports dependencies before the macrofilters that use them.
                var sortedMacros = SortMacrofiltersByDependencies(newModule.Macrofilters.ToList())
                    .Where(macro => macro.ParentModule == newModule).ToList();

                // report changes
                foreach (var external in newModule.Externals
                    .OfType<GlobalParameterPort>())
                {
                    // Only externals of type GlobalParameterPort are reported here.
                    changeService.OnGlobalParameterAdded(external);
                }
                foreach (var queuePort in newModule.Queues)
                {
                    changeService.OnQueueAdded(queuePort);
                }
                foreach (var macro in sortedMacros)
                {
                    changeService.OnMacrofilterAdded(macro);
                }
                // Connections are reported after every macrofilter of the module has been
                // reported.
                foreach (var macro in sortedMacros.ToList())
                {
                    foreach (var connection in macro.ForeignConnections)
                    {
                        changeService.OnConnectionAdded(connection);
                    }
                }
            }
            finally
            {
                changeService.EndTransaction();
            }

            return newModule;
        }

        /// <summary>
        /// Removes a non-main module that holds no user types; a module not in the list returns
        /// false with nothing changed. Inside one transaction listeners are told first, then the
        /// module's macrofilters and externals are removed, its user types cleared, an undo record
        /// added and the module taken out of the list; write flags of global parameters are
        /// recomputed last because removed macrofilters may have held the only writers.
        /// </summary>
        public bool RemoveModule(ProgramModule module)
        {
            if (module == this.mainProgramModule)
                throw new InvalidOperationException("Can't remove main module");
            if (module.ContainsUserTypes)
                throw new InvalidOperationException("Can't remove module with user types");
            if (!modules.Contains(module))
            {
                return false;
            }

            changeService.BeginTransaction();
            try
            {
                changeService.OnBeforeProgramModuleRemoved(module);
                // Both selections are copied to lists before removal starts, because
                // RemoveMacrofilter and RemoveExternal remove from the very lists these queries
                // read.
                var macrosToRemove = this.macrofilters.Where(macrofilter => macrofilter.ParentModule == module).ToList();
                var globalsToRemove = this.externals.Where(external => external.ParentModule == module).ToList();

                //remove from main program all entities related to the module
                foreach (var macrofilter in macrosToRemove)
                    this.RemoveMacrofilter(macrofilter);
                foreach (var global in globalsToRemove)
                    this.RemoveExternal(global, true);

                //remove used user types
                module.RemoveUserTypes();

                if (changeService.IsUndoEngineActive)
                    changeService.UndoEngine.AddUndoAction(new ProgramModuleRemoveUndoAction(module));

                //remove from program
                modules.Remove(module);
                this.UpdateAllGlobalParametersWriteState();
            }
            finally
            {
                changeService.EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Creates an empty module with the given path and adds it to the program.
        /// </summary>
        public ProgramModule AddEmptyModule(string path)
        {
            // Creates a module with no password; the internal AddModule validates its path and
            // name and throws on a clash or on the default path.
            var newModule = new ProgramModule(this, path, null);
            AddModule(newModule);
            return newModule;
        }

        /// <summary>
        /// Adds a module object already bound to this program. It throws before any change when the
        /// module is null, has an empty or default path, belongs to another program, or when its
        /// path (exact match) or name (case-insensitive) is already used, the main module included.
        /// </summary>
        internal void AddModule(ProgramModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");
            if (string.IsNullOrEmpty(module.Path) || module.Path == DefaultProgramModuleName || module.ParentProgram != this)
                throw new ArgumentException("Invalid program module object for program model.");
            if (FindModuleByPath(module.Path) != null || FindModuleByName(module.Name) != null)
                throw new InvalidOperationException("Unable to add new program module. Specified module name is already in use.");

            changeService.BeginTransaction();
            try
            {
                modules.Add(module);
                if (changeService.IsUndoEngineActive)
                    changeService.UndoEngine.AddUndoAction(new ProgramModuleCreateUndoAction(module));
                changeService.OnProgramModuleAdded(module);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        #endregion

        #region Document management

        public ProgramAttachments Attachments
        {
            get { return programAttachments; }
        }

        /// <summary>
        /// With no argument, installs an empty attachments collection, replacing any previous one.
        /// </summary>
        public void SetAttachments(ProgramAttachments newAttachments = null)
        {
            if (newAttachments == null)
            {
                newAttachments = new ProgramAttachments();
            }
            this.programAttachments = newAttachments;
        }

        public void ClearAttachments()
        {
            this.programAttachments = null;
        }

        public bool HasAttachmentsModule
        {
            get { return programAttachments != null; }
        }

        /// <summary>
        /// Needs attachments to be set, since programAttachments is dereferenced; the removal and
        /// its notification share one transaction.
        /// </summary>
        public void RemoveAttachment(Attachment document)
        {
            try
            {
                changeService.BeginTransaction();
                this.programAttachments.RemoveAttachment(document);
                changeService.OnAttachmentRemoved(document);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        public void AddAttachment(Attachment document)
        {
            try
            {
                changeService.BeginTransaction();
                this.programAttachments.AddNewAttachment(document);
                changeService.OnAttachmentAdded(document);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Replaces an attachment by adding a new one with the same file name and deploy flag and
        /// the given name, type, startup flag and message, then removing the old one; each step
        /// runs its own transaction.
        /// </summary>
        public void ModifyAttachment(Attachment attachment, string name, AttachmentType type, bool showOnStartup, string message = "")
        {
            AddAttachment(new Attachment(attachment.FileName, name, type, showOnStartup, message, attachment.Deploy));
            RemoveAttachment(attachment);
        }

        /// <summary>
        /// Attachments are compared relative to the directory of the program file; when no program
        /// path is known an empty directory is passed instead.
        /// </summary>
        public bool AttachmentExists(string fullProgramPath, string attachmentFileName)
        {
            return programAttachments.AttachmentExists(
                string.IsNullOrEmpty(fullProgramPath) ? "" : Path.GetDirectoryName(fullProgramPath), attachmentFileName);
        }

        /// <summary>
        /// Returns the first free numbered variant of the file name, starting at 1; the unnumbered
        /// name itself is never returned. For "report.pdf" the directory part is empty, so the
        /// candidates are "report_1.pdf", "report_2.pdf" and so on until one is neither attached
        /// nor present on disk.
        /// </summary>
        public string GetUniqueAttachmentFile(string fullProgramPath, string documentFileName)
        {
            var prefix = Path.Combine(Path.GetDirectoryName(documentFileName), Path.GetFileNameWithoutExtension(documentFileName));
            var incrValue = 1;
            while (true)
            {
                var suggestedName = string.Format("{0}_{1}{2}", prefix, incrValue, Path.GetExtension(documentFileName));
                //there cannot be a file which is attached to program (validation by attachments)
                //nor actually exist without reference in program (validation by hard file existence)
                if (!AttachmentExists(fullProgramPath, suggestedName) && !File.Exists(suggestedName))
                    return suggestedName;
                ++incrValue;
            }
        }

        /// <summary>
        /// Removes attachments one at a time from the front inside an outer transaction, each
        /// through RemoveAttachment, then drops the collection so HasAttachmentsModule becomes
        /// false.
        /// </summary>
        public void RemoveAllAttachments()
        {
            try
            {
                changeService.BeginTransaction();
                while (this.Attachments.Files.Count > 0)
                    RemoveAttachment(this.Attachments.Files.First());
                ClearAttachments();
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        #endregion

        #region IDescribedItem implementation
        /// <summary>
        /// The model describes itself with the fixed name "Program", no parent, and a translated
        /// item type.
        /// </summary>
        string IDescribedItem.Name { get { return "Program"; } }

        string IDescribedItem.ShortLocationDescription
        {
            get { return ((IDescribedItem)this).Name; }
        }

        string IDescribedItem.FullLocationDescription
        {
            get { return ((IDescribedItem)this).Name; }
        }

        IDescribedItem IDescribedItem.ParentDescription
        {
            get { return null; }
        }

        string IDescribedItem.ItemType
        {
            get { return Translator.Tr("Program"); }
        }
        #endregion

        #region IRepository implementation
        /// <summary>
        /// Lists and finds only macrofilters in the list, so Main is never found here;
        /// IsMacroNameUnique checks the main name separately.
        /// </summary>
        Repository.IRepoItem Repository.IRepository.FindItem(string name)
        {
            return macrofilters.Find(macro => macro.Name == name);
        }

        IEnumerable<Repository.IRepoItem> Repository.IRepository.Items
        {
            // Yields lazily from the live list, so adding or removing macrofilters while this is
            // being enumerated makes the enumerator throw.
            get { foreach (Macrofilter macro in macrofilters) yield return macro; }
        }
        #endregion

        #region Public properties

        public IList<GlobalParameterBase> Externals
        {
            get { return externalsPortal; }
        }

        public IList<Macrofilter> Macrofilters
        {
            get { return macrofiltersPortal; }
        }

        /// <summary>
        /// Main first, when present, then the macrofilters list; evaluated afresh on each
        /// enumeration, so changing the list during enumeration throws.
        /// </summary>
        public IEnumerable<Macrofilter> AllMacrofilters
        {
            get
            {
                if (mainMacrofilter != null)
                {
                    yield return mainMacrofilter;
                }
                foreach (var macrofilter in macrofilters)
                {
                    yield return macrofilter;
                }
            }
        }

        /// <summary>
        /// Every instance of Main and of each listed macrofilter, as enumerated by
        /// MacrofilterHelper; recomputed on every enumeration.
        /// </summary>
        public IEnumerable<FilterInstance> AllInstances
        {
            get
            {
                foreach (var macrofilter in AllMacrofilters)
                {
                    foreach (var instance in MacrofilterHelper.EnumerateInstances(macrofilter, false))
                    {
                        yield return instance;
                    }
                }
            }
        }

        /// <summary>
        /// Only externals whose runtime type is GlobalParameterPort or derives from it; queues are
        /// read through AllQueues.
        /// </summary>
        public IEnumerable<GlobalParameterPort> AllGlobalParameters
        {
            get { return Externals.OfType<GlobalParameterPort>(); }
        }

        public IEnumerable<QueuePort> AllQueues
        {
            get { return Externals.OfType<QueuePort>(); }
        }

        /// <summary>
        /// Connections of Main and of every listed macrofilter, concatenated in that order.
        /// </summary>
        public IEnumerable<Connection> AllConnections
        {
            get { return AllMacrofilters.SelectMany(macro => macro.AllConnections); }
        }

        /// <summary>
        /// User types come from the user type repository, not from this model's modules.
        /// </summary>
        public IEnumerable<UserType> AllUserTypes
        {
            get { return WelreVio.Repository.UserTypeRepository.GetUserTypes(); }
        }

        public Macrofilter Main
        {
            get { return mainMacrofilter; }
        }

        public Macrofilter StartMacrofilter
        {
            get { return startMacrofilter; }
        }

        /// <summary>
        /// True when there is no start macrofilter, when it is not Task-structured, when it has no
        /// Basic variant, or when every instance in that variant and in the initialization section
        /// is a comment block or effectively disabled. For example a start task whose only
        /// instances are two comment blocks counts as empty.
        /// </summary>
        public bool IsStartUpProgramEmpty
        {
            get
            {
                if (startMacrofilter == null ||
                    startMacrofilter.Structure != MacroStructure.Task)
                {
                    return true;
                }
                else
                {
                    var variant = startMacrofilter.Variants.FirstOrDefault(v => v.Structure == VariantStructure.Basic);
                    if (variant == null)
                    {
                        return true;
                    }
                    // Comment blocks are dropped first; the program counts as non-empty as soon as
                    // one remaining instance is not effectively disabled.
                    return !variant.Instances.Concat(variant.ParentMacro.SectionInitialization.Instances)
                        .Where(i => !(i.FilterType is CommentBlockRepoItem))
                        .Any(i => !i.IsEffectivelyDisabled);
                }
            }
        }

        #endregion

        #region Searching for items

        /// <summary>
        /// Exact, case-sensitive lookup that checks Main before the list, unlike the explicit
        /// IRepository.FindItem which sees only the list.
        /// </summary>
        public Macrofilter FindMacrofilter(string name)
        {
            if (mainMacrofilter != null && mainMacrofilter.Name == name)
            {
                return mainMacrofilter;
            }
            return macrofilters.Find(macro => macro.Name == name);
        }

        /// <summary>
        /// Returns null for an unknown macro or when the index is not below the variant count;
        /// index 0 is the first variant.
        /// </summary>
        public MacrofilterVariant FindMacrofilterVariant(string macroName, int variantIndex = 0)
        {
            var macro = FindMacrofilter(macroName);
            if (macro != null && macro.Variants.Count > variantIndex)
            {
                return macro.Variants[variantIndex];
            }
            return null;
        }

        /// <summary>
        /// A negative id selects the ghost instance; any other id is matched against executor ids,
        /// giving null when none matches.
        /// </summary>
        public MacrofilterInstance FindMacrofilterInstance(string macroName, int instanceId)
        {
            var macro = FindMacrofilter(macroName);
            if (macro == null)
            {
                return null;
            }
            if (instanceId < 0)
            {
                return macro.GhostInstance;
            }
            return macro.Instances.FirstOrDefault(i => i.ExecutorId == instanceId);
        }

        public MacrofilterVariant FindMacrofilterVariant(string macroName, string variantName)
        {
            var macro = this.FindMacrofilter(macroName);
            if (macro == null)
            {
                return null;
            }
            return macro.FindVariant(variantName);
        }

        /// <summary>
        /// Matches on Identifier, while FindGlobalParameter and FindQueue match on Name;
        /// AddGlobalParameter and AddQueue pass names to this method for their duplicate check.
        /// </summary>
        public GlobalParameterBase FindExternal(string identifier)
        {
            return externals.Find(ext => ext.Identifier == identifier);
        }

        public GlobalParameterPort FindGlobalParameter(string name)
        {
            return AllGlobalParameters.FirstOrDefault(gp => gp.Name == name);
        }

        public QueuePort FindQueue(string name)
        {
            return Externals.OfType<QueuePort>().FirstOrDefault(qp => qp.Name == name);
        }

        private LinkParameterPort FindLinkByPath(string path)
        {
            return externals.Find(lnk => (lnk is LinkParameterPort) && ((LinkParameterPort)lnk).Path == path) as LinkParameterPort;
        }

        /// <summary>
        /// Module names compare case-insensitively, so "Module_1" and "module_1" are the same name,
        /// while FindModuleByPath compares paths case-sensitively. Both test the main module before
        /// the list.
        /// </summary>
        public ProgramModule FindModuleByName(string name)
        {
            if (mainProgramModule != null && string.Compare(mainProgramModule.Name, name, true) == 0)
            {
                return mainProgramModule;
            }
            return modules.Find(module => string.Compare(module.Name, name, true) == 0);
        }

        public ProgramModule FindModuleByPath(string path)
        {
            if (mainProgramModule != null && string.Compare(mainProgramModule.Path, path, false) == 0)
            {
                return mainProgramModule;
            }
            return modules.Find(module => string.Compare(module.Path, path, false) == 0);
        }

        public bool HasProgramModule(string name, string path)
        {
            return this.FindModuleByName(name) != null || this.FindModuleByPath(path) != null;
        }

        public bool HasMacrofilter(string name)
        {
            return FindMacrofilter(name) != null;
        }

        public bool HasLibraryFilter(string name)
        {
            return this.Repository.FindItem(name) != null;
        }

        /// <summary>
        /// Looks for an instance of an unknown filter with this name in any variant of Main or the
        /// listed macrofilters; initialization sections are not searched.
        /// </summary>
        public bool HasUnknownRepo(string name)
        {
            foreach (var macrofilter in this.AllMacrofilters)
                foreach (var variant in macrofilter.Variants)
                    if (variant.Instances.Any(instance => instance.FilterType.FilterKind == WelreVio.Repository.FilterKind.UnknownFilter && instance.FilterType.Name == name))
                        return true;
            return false;
        }

        public ProgramModule MainModule
        {
            get { return mainProgramModule; }
        }

        public Repository.IRepository Repository
        {
            get { return localRepository; }
        }

        /// <summary>
        /// Exposes this model's own IRepository view, which holds only the listed macrofilters.
        /// </summary>
        public Repository.IRepository ThisProgramMacrosRepository
        {
            get { return this; }
        }

        public IList<ProgramModule> Modules
        {
            get { return modulesPortal; }
        }

        /// <summary>
        /// Main module first, then the list; the main module is yielded even while it is still
        /// null.
        /// </summary>
        public IEnumerable<ProgramModule> ModulesWithMain
        {
            get
            {
                yield return MainModule;
                foreach (var module in modules)
                {
                    yield return module;
                }
            }
        }

        /// <summary>
        /// Draws only on the modules list, so the main module is never included.
        /// </summary>
        public IEnumerable<ProgramModule> LoadedAndUnlockedModules
        {
            get
            {
                return modulesPortal.Where(m => m.IsLoaded && !m.IsLocked);
            }
        }

        /// <summary>
        /// User type names of the main module followed by those of every listed module.
        /// </summary>
        public IEnumerable<string> UserTypeNames
        {
            get
            {
                return ModulesWithMain.SelectMany(module => module.UserTypeNames);
            }
        }

        public ProgramChangeService ChangeService
        {
            get { return changeService; }
        }

        #endregion

        #region Checking program correctness

        /// <summary>
        /// Distinct thread-unsafe aliases of the native filters among the given instances; other
        /// filter kinds are ignored.
        /// </summary>
        private List<string> GetUnsafeAliasesOfMacro(List<FilterInstance> instances)
        {
            return instances.Select(i => i.FilterType)
                .OfType<Repository.NativeFilterRepoItem>()
                .Where(i => i.ThreadUnsafe)
                .Select(i => i.ThreadUnsafeAlias)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Gets a collection of detected problems in program.
        /// </summary>
        /// <param name="options">Filtration options.</param>
        public IEnumerable<IProgramProblem> GetIssues(ProblemFiltrationOptions options)
        {
            // Lazy: problems are produced as the caller enumerates. Externals come first
            // regardless of module, then problems of macrofilters whose modules are not locked;
            // when Error level is requested, each locked module with at least one unskipped
            // problem yields one EncryptedModuleProblem instead of details, followed by clashes of
            // thread-unsafe filters between worker tasks.
            IEnumerable<Macrofilter> macrosList;
            // With IgnoreNotUsedMacrofilters only the active macrofilters chosen by
            // MacrofilterHelper are considered; otherwise Main and every listed macrofilter.
            if (options.IgnoreNotUsedMacrofilters)
                macrosList = MacrofilterHelper.GetAllActiveMacrofilters(this);
            else
                macrosList = this.AllMacrofilters;
            var macrosToCheck = macrosList.Where(m => !m.ParentModule.IsLocked);
            
            foreach (var external in this.externals)
            {
                foreach (var problem in external.GetIssues(options.ProblemLevels))
                {
                    if (options.SkipIgnored && problem.IsIgnored)
                        continue;
                    yield return problem;
                }
            }
            foreach (var macro in macrosToCheck)
            {
                // skip warnings regarding unconnected mandatory inputs in instances
                // of macrofilters which are effectively disabled.
                foreach (var problem in macro.GetIssues(options.ProblemLevels))
                {
                    // Question-level problems are dropped when the option is set and every
                    // instance with a non-negative id is effectively disabled. All is true on an
                    // empty sequence, so a macrofilter with no such instances also has its
                    // question-level problems dropped.
                    var macroWarningFromDisabledMacro =
                        options.IgnoreWarningsInDisabledMacrofilters
                        && problem.Level == ProgramProblemLevel.Question
                        && macro.Instances.Where(id => id.InstanceId >= 0).All(i => i.IsEffectivelyDisabled);
                    if (macroWarningFromDisabledMacro)
                        continue;
                    if (options.SkipIgnored && problem.IsIgnored)
                        continue;
                    yield return problem;
                }
            }

            if (options.ProblemLevels.Contains(ProgramProblemLevel.Error))
            {
                // Locked modules are checked against macrosList, not macrosToCheck, since the
                // latter excludes them; the search stops at the first problem that is not skipped
                // as ignored.
                foreach (var module in this.modules.Where(m => m.IsLocked))
                {
                    var macros = macrosList.Where(m => m.ParentModule == module);
                    bool anyProblems = false;
                    foreach (var macro in macros)
                        if (macro.GetIssues(options.ProblemLevels)
                            .Where(i => !(options.SkipIgnored && i.IsIgnored))
                            .Any())
                        {
                            anyProblems = true;
                            break;
                        }
                    if (anyProblems)
                        yield return new EncryptedModuleProblem(module);
                }

                //search for unsafe filters in separated workers
                var notDisabledTasks = AllMacrofilters.Where(m => m.IsWorkerTask && !m.WorkerTaskDisabled).ToList();
                // Clashes are possible only between at least two enabled worker tasks, so with one
                // or none nothing more is checked.
                if(notDisabledTasks.Count > 1)
                {
                    //find categories marked as unsafe
                    var unsafeCategories = nativeRepository
                        .Items.OfType<Repository.NativeFilterRepoItem>()
                        .Where(ni => ni.ThreadUnsafe)
                        .Select(ni => ni.ThreadUnsafeAlias)
                        .Distinct()
                        .ToList();

                    var filters = notDisabledTasks
                        .Select(t => MacrofilterHelper.EnumerateInstances(t, true).ToList()).ToArray();
                    // For each task, its thread-unsafe aliases that also appear among the native
                    // repository's unsafe categories.
                    var taskCategory = filters.Select(t => GetUnsafeAliasesOfMacro(t).Intersect(unsafeCategories).ToList()).ToList();
                    
                    // Each unordered pair of tasks is compared once, with i below j. For every
                    // alias they share, one problem is produced per matching instance in the later
                    // task j only; for example tasks A and B sharing one alias, with two such
                    // instances in B, give two problems naming A, B and that alias.
                    for (int i = 0; i < taskCategory.Count; ++i)
                    {
                        for (int j = i + 1; j < taskCategory.Count; ++j)
                        {
                            var first = taskCategory[i];
                            var second = taskCategory[j];
                            var matching = first.Intersect(second).ToList();
                            if (matching.Any())
                            {
                                foreach (var item in matching)
                                {
                                    var selectedFilters = filters[j].Where(
                                        instance =>
                                        {
                                            var nativeFilter = instance.FilterType as Repository.NativeFilterRepoItem;
                                            return (nativeFilter != null) && nativeFilter.ThreadUnsafeAlias == item && nativeFilter.ThreadUnsafe;
                                        });
                                    foreach (var instance in selectedFilters)
                                    {
                                        yield return new WelreVio.Problems.UnsafeFiltersCategoriesInTwoWorkers(notDisabledTasks[i], notDisabledTasks[j], item, instance);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grab-image instances are collected from initialization sections first and then from
        /// variants; when there is more than one, every instance after the first is reported, so
        /// three grab filters yield two problems. Each worker task other than Main is also reported
        /// as unsupported usage.
        /// </summary>
        public IEnumerable<IProgramProblem> GetSmartProblems(IEnumerable<Macrofilter> macrosToCheck)
        {
            var instances = macrosToCheck.SelectMany(macro => macro.Variants, (macro, variant) => new { macro, variant })
                .SelectMany(a => a.variant.Instances, (a, filter) => new { a.macro, a.variant, filter })
                .Where(a => a.filter.FilterType.IsGrabImage)
                .Select(a => a.filter);
            var programInstances = macrosToCheck.SelectMany(macro => macro.SectionInitialization.Instances, (macro, filter) => new { macro, filter })
                .Where(a => a.filter.FilterType.IsGrabImage)
                .Select(a => a.filter).Concat(instances).ToArray();
            if (programInstances.Count() > 1)
            {
                foreach (var item in programInstances.Skip(1))
                    yield return new Program.Problems.TooManyGrabFiltersProblem(item);
            }

            foreach (var macrofilter in macrosToCheck.Where(macro => macro.IsWorkerTask && !macro.IsMain))
            {
                yield return new WelreVio.Problems.NotSupportedWorkerUsageProblem(macrofilter);
            }
        }

        /// <summary>
        /// Question level and above, with every other option at its default.
        /// </summary>
        public IEnumerable<IProgramProblem> GetInvalidItems(bool ignoreNotUsedMacrofilters)
        {
            return GetIssues(new ProblemFiltrationOptions
            {
                IgnoreNotUsedMacrofilters = ignoreNotUsedMacrofilters,
                ProblemLevels = ProgramProblemLevel.Question.AndHigher()
            });
        }

        /// <summary>
        /// Errors always pass; below Error only missing mandatory inputs and outdated aligned input
        /// data pass, and all other lower-level problems are filtered out.
        /// </summary>
        public IEnumerable<IProgramProblem> GetIssuesBeforeProgramExecution(bool ignoreNotUsedMacrofilters)
        {
            var options = new ProblemFiltrationOptions
            {
                IgnoreNotUsedMacrofilters = ignoreNotUsedMacrofilters,
                ProblemLevels = ProgramProblemLevel.Question.AndHigher()
            };
            foreach (var issue in GetIssues(options))
            {
                if (issue.Level == ProgramProblemLevel.Error)
                {
                    yield return issue;
                }
                else
                {
                    if (issue is Problems.MandatoryInputNotSet)
                    {
                        yield return issue;
                    }
                    if (issue is Problems.AlignedInputDataOutdated)
                    {
                        yield return issue;
                    }
                }
            }
        }

        public IEnumerable<FilterInstance> GetUninstantiatedEnabledFilterInstances()
        {
            foreach (var macro in this.AllMacrofilters)
                foreach (var instance in macro.UninstantiatedEnabledFilterInstances)
                    yield return instance;
        }

        #endregion

        #region Working with entities

        #region Type conversions

        internal ConnectionAnalayser ConnectionAnalyser { get { return this.connectionAnalyser; } }

        #endregion

        #region Creating new entities and particular properties

        /// <summary>
        /// Gets an unique macrofilter name - for internal use.
        /// </summary>
        public string GetNewUniqueMacroName(string prefix)
        {
            // Tries "prefix_1", "prefix_2" and so on and returns the first that IsMacroNameUnique
            // accepts; the bare prefix is never returned, so with "TaskMacro_1" taken the result
            // is "TaskMacro_2" if that is free.
            int i = 1;
            while (true)
            {
                var suggestedName = string.Format("{0}_{1}", prefix, i);
                if (this.IsMacroNameUnique(suggestedName))
                    return suggestedName;
                ++i;
            }
        }

        /// <summary>
        /// Gets an unique macrofilter name.
        /// </summary>
        public string GetNewUniqueMacroName(MacroStructure structure)
        {
            // Chooses the name prefix by structure; any structure not listed falls back to the
            // step prefix.
            switch (structure)
            {
                case MacroStructure.Task:
                    return this.GetNewUniqueMacroName("TaskMacro");
                case MacroStructure.Step:
                    return this.GetNewUniqueMacroName("StepMacro");
                case MacroStructure.VariantStep:
                    return this.GetNewUniqueMacroName("VariantMacro");
                default:
                    return this.GetNewUniqueMacroName("StepMacro");
            }
        }

        /// <summary>
        /// Checks is new name of macro valid
        /// </summary>
        public bool IsMacroNameUnique(string name)
        {
            // A name is refused if it is the main name, found by the local hub, found in the
            // custom filters repository, used by an unknown filter instance, or used as an
            // external's identifier. Module names are not considered.
            if (name == MainMacrofilterName)
                return false;
            if (localRepository.FindItem(name) != null)
                return false;
            if (CustomFiltersRepo.Instance.FindItem(name) != null)
                return false;
            if(this.HasUnknownRepo(name))
                return false;
            if (this.FindExternal(name) != null)
                return false;
            return true;
        }

        /// <summary>
        /// Checks if global is valid
        /// </summary>
        public bool IsValidGlobalIdentifier(string name, out string reason)
        {
            // Runs the checks in a fixed order and returns at the first failure with a translated
            // reason: identifier syntax, other externals' names, macrofilter names, macro input,
            // output and register port names, output identifiers in variant instances, register
            // names, then reserved words. Output identifiers in initialization sections are not
            // searched. The reason is null on success.
            if (!DataHelper.IsValidIdentifier(name, out reason))
            {
                reason = Translator.Tr("'{0}' is not a valid global parameter identifier.", name) + "\n" + reason;
                return false;
            }
            // check if name is used by other globals
            foreach (var ex in this.Externals)
            {
                if (ex.Name == name)
                {
                    reason = Translator.Tr("'{0}' global parameter name is already in use.", name);
                    return false;
                }
            }
            // check if name is used as macro name, or as macro port name, or as macro "reg" name, or as port name
            foreach (var macro in this.AllMacrofilters)
            {
                if (macro.Name == name)
                {
                    reason = Translator.Tr("Macrofilter with the same name already exists.");
                    return false;
                }
                if (macro.FindInput(name) != null || macro.FindOutput(name) != null ||
                    macro.Registers.Any(reg => (reg.StartPort.Name == name || reg.EndPort.Name == name)))
                {
                    reason = Translator.Tr("Macrofilter port with same name already exists.");
                    return false;
                }
                // check if name is already used as a connection identifier
                foreach (var variant in macro.Variants)
                {
                    foreach (var instace in variant.Instances)
                    {
                        foreach (var ins in instace.Outputs)
                        {
                            if (ins.Identifier == name)
                            {
                                reason = Translator.Tr("Connection with this name already exists.");
                                return false;
                            }
                        }
                    }
                }

                // check if name is used as a macro regs's name
                foreach (var mcreg in macro.Registers)
                {
                    if (mcreg.Name == name)
                    {
                        reason = Translator.Tr("Macrofilter register with this name already exists.");
                        return false;
                    }
                }
            }
            // forbidden names
            if (forbiddenGlobalParameterNames.Any(fgpn => fgpn == name))
            {
                reason = Translator.Tr("Selected name is a reserved identifier name.");
                return false;
            }
            reason = null;
            return true;
        }

        /// <summary>
        /// Tests candidates "Module_1", "Module_2" and so on against the main module's name and
        /// FindModuleByName, then returns the first free one with ".avlib" appended; when only
        /// "Module_1" is taken the result is "Module_2.avlib".
        /// </summary>
        public string GetNewUniqueModuleName(string prefix = "Module")
        {
            for (int i = 1; ; ++i)
            {
                var name = string.Format("{0}_{1}", prefix, i);
                if (name != MainModule.Name && FindModuleByName(name) == null)
                {
                    return name + ".avlib";
                }
            }
        }

        /// <summary>
        /// Returns prefix plus newName unchanged when no external has that identifier and no suffix
        /// is requested; otherwise the first free "_1", "_2" variant. With default prefix and
        /// newName and "GlobalParameter" already used, the result is "GlobalParameter_1".
        /// </summary>
        public string GetNewUniqueGlobalParameterName(bool makeNameWithSuffix, string newName = "", string prefix = "GlobalParameter")
        {
            var suggestedName = string.Format("{0}{1}", prefix, newName);
            if (this.FindExternal(suggestedName) == null && !makeNameWithSuffix)
            {
                return suggestedName;
            }
            for (int i = 1; ; ++i)
            {
                suggestedName = string.Format("{0}{1}_{2}", prefix, newName, i);
                if (this.FindExternal(suggestedName) == null)
                {
                    return suggestedName;
                }
            }
        }

        /// <summary>
        /// Builds a flat port name from a dotted property path and optionally trims the direction
        /// prefix. When the part before the first dot ends in "s" and the port is an array or the
        /// property is Count, that part is made singular and, unless it is Count, the next part
        /// plural; parts after the second are appended unchanged.
        /// </summary>
        public static string CreatePortName(string portName, bool isArrayType, bool removeNamePrefix = true)
        {
            //fight with compound properties, eg: Image.Width --> Images.Width
            if (portName.Contains("."))
            {
                string[] names = portName.Split('.');
                var prefix = names[0];
                var suffix = names[1];
                if (prefix.EndsWith("s"))
                {
                    //do not modify property name if the port is not an array!!
                    if (isArrayType || suffix == "Count")
                    {
                        // Endings after which the plural takes "es": the first part loses "es"
                        // when it ends in one of these plus "es", otherwise only its final "s".
                        // For example "inBoxes" becomes "inBox" and "inPoints" becomes "inPoint".
                        var rarContext = new [] { "ch", "s", "ss", "sh", "x", "o" };
                        var vinContext = new string[rarContext.Length];
                        for (int i = 0; i < rarContext.Length; ++i)
                            vinContext[i] = rarContext[i] + "es";

                        if (vinContext.Any(es => prefix.EndsWith(es)))
                        {
                            //remove "es" from the text when neccessary
                            prefix = prefix.Remove(prefix.Length - 2);
                        }
                        else
                        {
                            prefix = prefix.Remove(prefix.Length - 1);
                        }

                        // The plural goes before trailing digits, so "Point2" becomes "Points2",
                        // and "Box" becomes "Boxes" because it ends in "x". Worked through,
                        // "inBoxes.Center" on an array port gives "inBoxCenters" and then
                        // "BoxCenters" after prefix trimming, while "outPoints.Count" gives
                        // "outPointCount" and then "PointCount".
                        if (suffix != "Count")
                        {
                            // loop extracts suffixSuffix from the end (it is made of int values);
                            int pos = suffix.Length;
                            while (pos > 0 && Char.IsDigit(suffix[pos - 1]))
                                --pos;
                            var suffixSuffix = suffix.Substring(0, pos);
                            var numbers = suffix.Substring(pos);

                            var needEs = rarContext.Any(me => suffixSuffix.EndsWith(me));
                            suffix = suffixSuffix + (needEs ? "es" : "s") + numbers;
                        }
                    }
                }
                // Dots are dropped even when no plural change was made, so "inImage.Width" becomes
                // "inImageWidth".
                portName = prefix + suffix;
                for (int i = 2; i < names.Count(); ++i)
                {
                    portName += names[i];
                }
            }

            // Only the first matching prefix is removed and the test is purely textual: "in" is
            // taken from "inImageWidth", giving "ImageWidth", and likewise from any name that
            // starts with those letters.
            if (removeNamePrefix)
            {
                //trim input - <io>_
                if (portName.StartsWith("in"))
                {
                    return portName.Substring(2);
                }
                if (portName.StartsWith("out") || portName.StartsWith("reg"))
                {
                    return portName.Substring(3);
                }
                if (portName.StartsWith("prev") || portName.StartsWith("next") || portName.StartsWith("diag"))
                {
                    return portName.Substring(4);
                }
            }
            return portName;
        }

        /// <summary>
        /// Collects type names of ports on all instances, skipping generic, invalid and status
        /// ports. With discardNillableTypes, a type with an optional or conditional modifier is
        /// reduced to its core type first; duplicates are removed at the end.
        /// </summary>
        public IEnumerable<string> GetUsedTypeNames(bool discardNillableTypes = true)
        {
            return AllInstances.SelectMany(instance => instance.Ports)
                .Where(port => (!port.DataType.IsGeneric) && port.DataType.IsValid && !WelreVio.ProgramAnalysis.StructOutputAnalyzer.IsStatusName(port.Property))
                .Select(port => port.DataType)
                .Select(type =>
                {
                    if (discardNillableTypes)
                    {
                        if (type.CoreModifierPattern.Where(s => s == DataTypePatternSegment.Optional || s == DataTypePatternSegment.Conditional).Any())
                            return type.GetCoreType();
                    }
                    return type;
                })
                .Select(type => type.GetTypeName())
                .Distinct();
        }

        public WelreVio.Program.DataTypeConversionsProvider ConversionsProvider
        {
            get { return this.conversionsProvider; }
        }

        /// <summary>
        /// Applies newly connected port type to uninstantiated filter
        /// </summary>
        private PinDataType FindTypeForUninstantiatedFilter(FilterInstance instance, PinDataType genericPortType, PinDataType connectedType)
        {
            // Derives a type parameter for a generic filter from the concrete type on the other
            // end. Array levels are stripped up to the smaller of the two ranks: a rank 2 array
            // connected to a generic rank 1 array port gives a rank 1 array. An optional type is
            // reduced to its basic type, and a nillable one is too when the generic port's element
            // type is already nillable or the filter rejects the nillable parameter.
            var type = connectedType;
            if (type.IsArray && genericPortType.IsArray)
            {
                type = type.StripArrayLevels(Math.Min(type.ArrayRank, genericPortType.ArrayRank));
            }
            if (type.IsOptional)
            {
                type = type.GetBasicType();
            }
            if (type.IsNillable)
            {
                if (genericPortType.StripAllArrayLevels().IsNillable || !WelreVio.Repository.RepoItemExtensions.IsValidTypeParam(instance.FilterType, type))
                {
                    type = type.GetBasicType();
                }
            }
            return type;
        }

        private void ApplyUninstantiatedFilterType(FilterInstance instance, PinDataType newTypeParam)
        {
            // Acts only on template filters whose type parameter is missing or still generic; an
            // instance that already has a concrete parameter returns here. A parameter the filter
            // rejects is ignored as well.
            if (!instance.FilterType.IsTemplate || instance.TypeParam != null && !instance.TypeParam.IsGeneric)
            {
                return;
            }
            if (!WelreVio.Repository.RepoItemExtensions.IsValidTypeParam(instance.FilterType, newTypeParam))
            {
                return;
            }

            instance.ChangeFilterTypeParam(newTypeParam);

            // After instantiation, ports that became concrete pass their type on to generic
            // neighbours: each concrete input whose source is still generic, and each concrete
            // output's generic destinations, go through PreProcessUnistantiatedFiltersConnection,
            // which can instantiate further filters in turn.
            foreach(var input in instance.Inputs)
            {
                if (input.InputType.Type.IsGeneric && !input.DataType.IsGeneric && input.IsConnected && input.Connection.SourcePort.DataType.IsGeneric)
                {
                    PreProcessUnistantiatedFiltersConnection(input.Connection.SourcePort, input);
                }
            }
            foreach (var output in instance.Outputs)
            {
                if (output.OutputType.Type.IsGeneric && !output.DataType.IsGeneric && output.IsConnected)
                {
                    foreach(var con in output.Connections)
                    {
                        if (con.DestinationPort.DataType.IsGeneric)
                        {
                            PreProcessUnistantiatedFiltersConnection(output, con.DestinationPort);
                        }
                    }
                }
            }
        }

        private void PreProcessUnistantiatedFiltersConnection(OutputPort source, InputPort dest)
        {
            // Nothing to infer when both ends are generic or either type is invalid. Otherwise the
            // generic end, checked source side first, must belong to a filter instance, whose
            // filter is instantiated from the other end's type; only one side is handled per call.
            if (source.DataType.IsGeneric && dest.DataType.IsGeneric)
            {
                return;
            }
            if (!source.DataType.IsValid || !dest.DataType.IsValid)
            {
                return;
            }
            if (source.DataType.IsGeneric && source is FilterInstanceOutput)
            {
                var output = (FilterInstanceOutput)source;
                var instance = output.ParentFilter;
                var newTypeParam = FindTypeForUninstantiatedFilter(instance, output.DataType, dest.DataType);
                ApplyUninstantiatedFilterType(instance, newTypeParam);
                return;
            }
            if (dest.DataType.IsGeneric && dest is FilterInstanceInput)
            {
                var input = (FilterInstanceInput)dest;
                var instance = input.ParentFilter;
                var newTypeParam = FindTypeForUninstantiatedFilter(instance, input.DataType, source.DataType);
                ApplyUninstantiatedFilterType(instance, newTypeParam);
                return;
            }
        }

        /// <summary>
        /// Connects inside one transaction but does not call CanConnectPorts itself. For a typed
        /// input not yet connected, an InputConstValueLostUndoAction is recorded first; generic
        /// ends get their filters instantiated before Connection.InternalConnectPorts creates the
        /// link.
        /// </summary>
        public Connection ConnectPorts(OutputPort source, InputPort dest)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (dest == null)
                throw new ArgumentNullException("dest");

            changeService.BeginTransaction();
            try
            {
                if (!dest.IsConnected && changeService.IsUndoEngineActive)
                {
                    var typedInput = dest as GarmetraTypedInput;
                    if (typedInput != null)
                    {
                        changeService.UndoEngine.AddUndoAction(new InputConstValueLostUndoAction(typedInput));
                    }
                }

                if (source.DataType.IsGeneric || dest.DataType.IsGeneric)
                {
                    PreProcessUnistantiatedFiltersConnection(source, dest);
                }

                return Connection.InternalConnectPorts(source, dest, this);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Checks in order: both ports given (else throws), output-to-input direction, both ports
        /// valid, the input not expanded, the input's own rule, then the output's rule. The first
        /// failing check sets the translated message; on success the message is null.
        /// </summary>
        public bool CanConnectPorts(Port source, Port dest, out string errorMessage)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (dest == null)
                throw new ArgumentNullException("dest");
            var outPort = source as OutputPort;
            var inPort = dest as InputPort;
            if (outPort == null || inPort == null)
            {
                errorMessage = Translator.Tr("Connections must go from an output to an input");
                return false;
            }
            if (!outPort.IsValid || !inPort.IsValid)
            {
                errorMessage = Translator.Tr("Cannot connect with invalid port");
                return false;
            }
            var typedInput = inPort as GarmetraTypedInput;
            if (typedInput != null && typedInput.IsExpanded)
            {
                errorMessage = Translator.Tr("Cannot connect with expanded port");
                return false;
            }

            if (!inPort.CanConnectWith(outPort, out errorMessage))
            {
                return false;
            }

            if (!outPort.CanConnectWith(inPort, out errorMessage))
            {
                return false;
            }

            errorMessage = null;
            return true;
        }

        public bool CanConnectPorts(Port source, Port dest)
        {
            string errorMessage;
            return this.CanConnectPorts(source, dest, out errorMessage);
        }

        /// <summary>
        /// Measures an edit without touching this program: the action runs on the sibling found in
        /// a deep copy with default instances, and the result is the problem descriptions of items
        /// invalid afterwards but not before, plus new array synchronisation problems when
        /// requested. Throws when either argument is null or no sibling exists in the copy.
        /// </summary>
        public IList<IProgramProblem> FindProblemsAfterAction<T>(Action<T> actionOnSibling, ISiblingFinder<T> siblingFinder, bool checkArraySync) where T : class
        {
            if (actionOnSibling == null || siblingFinder == null)
            {
                throw new ArgumentNullException();
            }

            var programModelClone = CreateModelDeepCopy();
            programModelClone.CreateMacroDefaultInstances();

            var beforeAction = programModelClone.GetActionInvalidItemsList();

            IList<WelreVio.ProgramAnalysis.InputsArraySynchronization> beforeArrSyncProblems = null;
            if (checkArraySync)
                beforeArrSyncProblems = WelreVio.ProgramAnalysis.ProgramMetadataAnalysis.GetArraySyncProblems(programModelClone, false, false, false);   

            var item = siblingFinder.FindSibling(programModelClone);
            if (item == null)
            {
                throw new InvalidOperationException("Unable to check action. Action item sibling not found.");
            }

            actionOnSibling(item);

            var invalidityAfterAction = programModelClone.GetActionInvalidItemsList();
            // Except relies on the items' equality; both lists come from the same copy, so an item
            // invalid before and after is dropped. For example, if the action breaks one
            // connection and nothing else, the result without array checks holds that connection's
            // problem alone.
            var problems = invalidityAfterAction.Except(beforeAction).Select(i => i.GetProblemDescription()).ToList();
            if (checkArraySync)
            {
                var arrSyncProblemsAfterAction = WelreVio.ProgramAnalysis.ProgramMetadataAnalysis.GetArraySyncProblems(programModelClone, false, false, false);
                problems.AddRange(arrSyncProblemsAfterAction.Except(beforeArrSyncProblems));
            }

            return problems;
        }

        /// <summary>
        /// Broken connections first, then instances whose instance mode is invalid.
        /// </summary>
        public List<IValidatableItem> GetActionInvalidItemsList()
        {
            List<IValidatableItem> invalidItems = new List<IValidatableItem>();
            foreach (var connection in AllConnections)
            {
                if (connection.IsBroken)
                {
                    invalidItems.Add(connection);
                }
            }
            foreach (FilterInstance instance in this.AllInstances)
            {
                if (!instance.InstanceMode.IsValid)
                {
                    invalidItems.Add(instance);
                }
            }
            return invalidItems;
        }

        #endregion

        #region Macrofilters management

        /// <summary>
        /// Adds new macrofilter to the program. Present contents of macrofilter is unchanged (so it can even be included in some other program).
        /// </summary>
        /// <param name="macro">Macrofilter to be added to the program.</param>
        internal void AddMacrofilter(Macrofilter macro)
        {
            // Adds an existing macrofilter as it is: null and temporary macrofilters are refused,
            // and the name must pass MacrofilterHelper's check, whose reason text becomes the
            // exception message; nothing is added on failure.
            if (macro == null)
                throw new ArgumentNullException("macro");
            if (macro.IsTemporary)
                throw new ArgumentException("Can't add Temporary Macrofilter to program.");
            string reason;
            if(!MacrofilterHelper.IsMacrofilterNameValid(this, macro.Name, out reason))
            {
                throw new ArgumentException(reason);
            }
            macrofilters.Add(macro);
            changeService.OnMacrofilterAdded(macro);
        }

        /// <summary>
        /// Adds new macrofilter to program, using default instance for initialization.
        /// </summary>
        public Macrofilter AddEmptyMacrofilter(string name, ProgramModule module, MacroStructure structure,
            Repository.MacroAccess access, MacroUseType useType, string tip, bool releaseMemory)
        {
            // Validates the name before creating anything. The new macrofilter gets the tip as
            // help, a ghost instance and, for Task structure, a starting instance; only then is it
            // listed and reported.
            string reason;
            if (!MacrofilterHelper.IsMacrofilterNameValid(this, name, out reason))
            {
                throw new ArgumentException(reason);
            }
            var macro = new Macrofilter(name, module, structure, access, useType, releaseMemory);
            macro.Help = tip;
            macro.CreateInstance(null, true, false);
            if (structure == MacroStructure.Task)
            {
                macro.CreateStartingInstance();
            }
            macrofilters.Add(macro);

            changeService.OnMacrofilterAdded(macro);
            return macro;
        }

        /// <summary>
        /// Adds new step macrofilter to program, using default instance for initialization.
        /// </summary>
        public Macrofilter AddEmptyStepMacrofilter(string name, ProgramModule module,
            Repository.MacroAccess access, string tip = "")
        {
            return AddEmptyMacrofilter(name, module, MacroStructure.Step, access, MacroUseType.Normal, tip, false);
        }

        /// <summary>
        /// Adds new task macrofilter to program, using default instance for initialization.
        /// </summary>
        public Macrofilter AddEmptyTaskMacrofilter(string name, ProgramModule module,
            Repository.MacroAccess access, bool releaseMemory, string tip = "")
        {
            return AddEmptyMacrofilter(name, module, MacroStructure.Task, access, MacroUseType.Normal, tip, releaseMemory);
        }

        /// <summary>
        /// Adds new worker task macrofilter to program, using default instance for initialization.
        /// </summary>
        public Macrofilter AddEmptyWorkerTaskMacrofilter(string name, ProgramModule module, bool releaseMemory, string tip = "")
        {
            // Worker tasks are always public and Task-structured, so they also get a starting
            // instance.
            return AddEmptyMacrofilter(name, module, MacroStructure.Task, WelreVio.Repository.MacroAccess.Public, MacroUseType.WorkerTask, tip, releaseMemory);
        }

        /// <summary>
        /// Adds new variant step macrofilter to program (the variant modifications of macro are empty, but contain empty default instance).
        /// </summary>
        public Macrofilter AddEmptyVariantMacrofilter(string name, ProgramModule module, string forkPortName, PinDataType forkType, Repository.MacroAccess access, ICollection<VariantLabel> labels = null, string tip = "")
        {
            // Builds a variant macrofilter with notifications suspended. The fork name's prefix
            // picks its kind: "in" adds an input and "reg" a register, and any other name,
            // including an empty one, throws. Each given label becomes an empty Basic variant. On
            // any exception the half-built macrofilter is taken back out of the list and the
            // exception rethrown; OnMacrofilterAdded is sent only after success and after
            // resuming.
            string reason;
            if (!MacrofilterHelper.IsMacrofilterNameValid(this, name, out reason))
            {
                throw new ArgumentException(reason);
            }
            if (forkPortName == null)
            {
                throw new ArgumentException(Translator.Tr("Fork name cannot be empty string."));
            }
            if (forkType == null)
            {
                throw new ArgumentException(Translator.Tr("Invalid fork type."));
            }
            
            //assignment to suppress "use of not initialized" error below

            Macrofilter macro = null;
            //suspend change notifications to build the macrofilter atomically (addition and several modifications)
            changeService.Suspend();
            try
            {
                macro = new Macrofilter(name, module, MacroStructure.VariantStep, access, MacroUseType.Normal, false);
                macro.Help = tip;

                macrofilters.Add(macro);

                IForkablePort fork = null;
                if (forkPortName.StartsWith("in"))
                {
                    fork = macro.AddInput(forkPortName, forkType, "", null);
                }
                else
                {
                    if (forkPortName.StartsWith("reg"))
                    {
                        fork = macro.AddRegister(forkPortName, forkType, "", null, null);
                    }
                    else
                        throw new InvalidPortOperationException("Invalid fork name.", forkPortName, forkType.GetTypeName());
                }
                macro.SetFork(fork);

                if (labels != null)
                {
                    foreach (var label in labels)
                    {
                        //if label doesn't match fork type, exception raise here.
                        macro.AddEmptyVariant(label, VariantStructure.Basic);
                    }
                }

                macro.CreateInstance(null, true, false);
            }
            catch
            {
                //in case of error, ensure this macrofilter is not present any longer
                if (macro != null && macrofilters.Contains(macro))
                {
                    macrofilters.Remove(macro);
                }
                throw;
            }
            finally
            {
                changeService.Resume();
            }
            
            changeService.OnMacrofilterAdded(macro);
            return macro;
        }

        #endregion

        #region Externals management

        /// <summary>
        /// Refuses a parameter whose name is already an external's identifier, then delegates to
        /// AddExternal; AddQueue below applies the same check.
        /// </summary>
        public void AddGlobalParameter(GlobalParameterPort parameter)
        {
            if (FindExternal(parameter.Name) != null)
            {
                throw new ArgumentException(Translator.Tr("Unable to create new global parameter. " + 
                                                          "Global parameter with specified name already exists."));
            }
            AddExternal(parameter);
        }

        public void AddQueue(QueuePort parameter)
        {
            if (FindExternal(parameter.Name) != null)
            {
                throw new ArgumentException(Translator.Tr("Unable to create new queue parameter. Queue with specified name already exists."));
            }
            AddExternal(parameter);
        }

        /// <summary>
        /// Checks if global parameter has type controlled by user datatype
        /// </summary>
        private static bool IsTypeAffectedByUserType(PinDataType dataType, PinDataType userType)
        {
            // True only when dataType is valid, its core type names a registered user type, and
            // that user type contains newType's core type; ports with such types get refreshed
            // rather than rewritten below.
            if(!dataType.IsValid)
                return false;
            var gpUt = WelreVio.Repository.UserTypeRepository.GetUserType(dataType.GetCoreTypeName());
            if (gpUt == null)
                return false;
            return gpUt.Contains(userType.GetCoreTypeName(), true);
        }

        /// <summary>
        /// Updates global parameter or queue data type if needed
        /// </summary>
        private void ReplaceUserTypeImpl(PinDataType oldType, PinDataType newType)
        {
            // Rewrites every use of oldType across the program. Globals, queues, macro ports,
            // registers and template instance parameters whose core type equals oldType get it
            // replaced through ReplaceCoreType; ports whose user type contains newType get
            // refreshed default data and a type-change notification. Globals and queues are
            // rewritten only when newType is valid, while macro ports and registers are rewritten
            // either way.
            foreach (var globalParameter in this.AllGlobalParameters)
            {
                if (oldType.Equals(globalParameter.DataType, PinDataType.TypeEquality.CoreTypeEquality))
                {
                    if (newType.IsValid)
                    {
                        globalParameter.SetDataType(globalParameter.DataType.ReplaceCoreType(newType));
                    }
                }
                else if (IsTypeAffectedByUserType(globalParameter.DataType, newType))
                {
                    globalParameter.RefreshDefaultDataType();
                    changeService.OnPortTypeChanged(globalParameter);
                }
            }
            foreach (var queue in this.AllQueues)
            {
                if (oldType.Equals(queue.DataType, PinDataType.TypeEquality.CoreTypeEquality))
                {
                    if (newType.IsValid)
                    {
                        queue.SetDataType(queue.DataType.ReplaceCoreType(newType));
                    }
                }
                else if (IsTypeAffectedByUserType(queue.DataType, newType))
                {
                    queue.RefreshDefaultDataType();
                    changeService.OnPortTypeChanged(queue);
                }
            }
            foreach (var macro in this.AllMacrofilters)
            {
                //macrofilter's register with the default type from global parameter 
                //must be reset (caused by delete/change type of user datatype)
                var needToReset = new List<Tuple<MacrofilterRegister, VariantableStartPort>>();
                // Registers of the old type that have a default source input are collected before
                // their type is replaced below, so their properties can be set again afterwards.
                foreach (var register in macro.Registers)
                {
                    if (oldType.Equals(register.DataType, PinDataType.TypeEquality.CoreTypeEquality) && 
                        register.DefaultSourceInput != null)
                    {
                        //set register's new data type to invalid state but make state consistent for GUI,
                        //it means: port new data type != its default type (see below: if(needToReset)...)
                        needToReset.Add(new Tuple<MacrofilterRegister, VariantableStartPort>(register, register.DefaultSourceInput));
                    }
                }
                foreach (var input in macro.Inputs)
                {
                    if (oldType.Equals(input.DataType, PinDataType.TypeEquality.CoreTypeEquality))
                    {
                        input.SetDataType(input.DataType.ReplaceCoreType(newType));
                    }
                    else if (IsTypeAffectedByUserType(input.DataType, newType))
                    {
                        input.RefreshDefaultDataType();
                        input.ResyncPortPropertiesToTypeChange();
                    }
                }
                foreach (var output in macro.Outputs)
                {
                    if (oldType.Equals(output.DataType, PinDataType.TypeEquality.CoreTypeEquality))
                    {
                        output.SetDataType(output.DataType.ReplaceCoreType(newType));
                    }
                    else if (IsTypeAffectedByUserType(output.DataType, newType))
                    {
                        output.RefreshDefaultDataType();
                        output.SyncPropertiesToPortChange();
                    }
                }
                foreach (var register in macro.Registers)
                {
                    if (oldType.Equals(register.DataType, PinDataType.TypeEquality.CoreTypeEquality))
                    {
                        register.SetDataType(register.DataType.ReplaceCoreType(newType));
                    }
                    else if (IsTypeAffectedByUserType(register.DataType, newType))
                    {
                        register.RefreshDefaultDataType();
                        register.StartPort.ResyncPortPropertiesToTypeChange();
                        register.EndPort.SyncPropertiesToPortChange();
                    }
                }

                // Re-applies name, new type, tip, default data and the saved default source input
                // to each collected register after the type change.
                foreach (var pair in needToReset)
                {
                    var register = pair.Item1;
                    var defaultInput = pair.Item2;
                    // pretty unsatisfying dependency - but simplest working
                    register.SetProperties(register.Name, register.DataType, register.Tip, 
                        register.DefaultData, defaultInput);
                }

                foreach (var variant in macro.Variants)
                {
                    foreach (var input in variant.VariantStartPorts)
                    {
                        if (IsTypeAffectedByUserType(input.DataType, newType))
                        {
                            changeService.OnPortTypeChanged(input);
                        }
                    }
                    foreach (var output in variant.VariantEndPorts)
                    {
                        if (IsTypeAffectedByUserType(output.DataType, newType))
                        {
                            output.RefreshDefaultDataType();
                            changeService.OnPortTypeChanged(output);
                        }
                    }
                    foreach (var instance in variant.Instances)
                    {
                        // Template instances whose type parameter has the old core type get a
                        // rewritten parameter, and custom filter types are told about the change.
                        if (instance.FilterType.IsTemplate && oldType.Equals(instance.TypeParam, PinDataType.TypeEquality.CoreTypeEquality))
                        {
                            instance.ChangeFilterTypeParam(instance.TypeParam.ReplaceCoreType(newType));
                        }
                        if (instance.FilterType is CustomFilterType)
                        {
                            var ft = (CustomFilterType)instance.FilterType;
                            ft.ChangeUserType(oldType, newType);
                        }
                        // An instance is resynchronised at most once, after all its ports are
                        // checked: when an affected input is expanded or an affected output sits
                        // on an instance with virtual ports.
                        bool resync = false;
                        foreach (var input in instance.Inputs)
                        {
                            if (IsTypeAffectedByUserType(input.DataType, newType))
                            {
                                input.RefreshDefaultDataType();
                                changeService.OnPortTypeChanged(input);
                                if (input.IsExpanded)
                                {
                                    resync = true;
                                }
                            }
                        }
                        foreach (var output in instance.Outputs)
                        {
                            if (IsTypeAffectedByUserType(output.DataType, newType))
                            {
                                changeService.OnPortTypeChanged(output);
                                if (instance.HasVirtualPorts)
                                {
                                    resync = true;
                                }
                            }
                        }
                        if (resync)
                        {
                            instance.ResyncFilterType(instance.FilterType, instance.TypeParam, true, false);
                        }
                    }
                }
                // Initialization section instances get the same treatment as variant instances
                // above.
                foreach (var instance in macro.SectionInitialization.Instances)
                {
                    if (instance.FilterType.IsTemplate && oldType.Equals(instance.TypeParam, PinDataType.TypeEquality.CoreTypeEquality))
                    {
                        instance.ChangeFilterTypeParam(instance.TypeParam.ReplaceCoreType(newType));
                    }
                    if (instance.FilterType is CustomFilterType)
                    {
                        var ft = (CustomFilterType)instance.FilterType;
                        ft.ChangeUserType(oldType, newType);
                    }
                    bool resync = false;
                    foreach (var input in instance.Inputs)
                    {
                        if (IsTypeAffectedByUserType(input.DataType, newType))
                        {
                            input.RefreshDefaultDataType();
                            changeService.OnPortTypeChanged(input);
                            if (input.IsExpanded)
                            {
                                resync = true;
                            }
                        }
                    }
                    foreach (var output in instance.Outputs)
                    {
                        if (IsTypeAffectedByUserType(output.DataType, newType))
                        {
                            changeService.OnPortTypeChanged(output);
                            if (instance.HasVirtualPorts)
                            {
                                resync = true;
                            }
                        }
                    }
                    if (resync)
                    {
                        instance.ResyncFilterType(instance.FilterType, instance.TypeParam, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Registers a new user type and replaces placeholders that were waiting for it. It throws
        /// when the type is null, invalid or already registered. With mode automation suspended,
        /// zombie globals and queues of the matching invalid type are replaced by real ones; then,
        /// with undo suspended, one transaction resets execution state, swaps the invalid type for
        /// the real one everywhere, refreshes instance modes and reports the type. Undo history is
        /// cleared afterwards.
        /// </summary>
        public void AddModuleUserType(ModuleUserType userType)
        {
            if (userType == null)
            {
                throw new ArgumentNullException("userType");
            }
            if (!userType.IsValid)
            {
                throw new ArgumentException(String.Format(Translator.Tr("Unable to add user type '{0}' as it is invalid."), userType.Name));
            }
            if (WelreVio.Repository.UserTypeRepository.HasUserType(userType))
            {
                throw new ArgumentException(String.Format(Translator.Tr("Unable to add user type '{0}' as it already exists."), userType.Name));
            }

            WelreVio.Repository.UserTypeRepository.Add(userType);

            // do not allow automatic mode replacement in macrofilter contents which
            // did not have predetermined mode for the new type
            SuspendModeAutomation();
            try
            {
                // Ports are matched by core type against the invalid form of this type name.
                var invalidType = new PinDataType(userType.Name).MakeInvalidType();
                // replace zombie global parameters into normal, type-proper global parameters
                foreach (var globalParameter in AllGlobalParameters.OfType<ZombieGlobalParameterPort>().Where(p => invalidType.Equals(p.DataType, PinDataType.TypeEquality.CoreTypeEquality)).ToList())
                {
                    // The replacement takes the zombie's identifier as its name, the bare user
                    // type and that type's fresh default data; null is passed for attributes.
                    var newParameter = new GlobalParameterPort(globalParameter.ParentModule, globalParameter.Identifier, new PinDataType(userType.Name), new PinDataType(userType.Name).ToGarmetraType().NewData(), 
                        globalParameter.Access, null);
                    globalParameter.ReplaceWith(newParameter);
                }
                foreach (var queue in AllQueues.OfType<ZombieQueuePort>().Where(p => invalidType.Equals(p.DataType, PinDataType.TypeEquality.CoreTypeEquality)).ToList())
                {
                    // The queue type is rebuilt from the zombie's type text, and the queue is
                    // replaced only if that text now names a valid type.
                    var type = new PinDataType(queue.DataType.ToString());
                    if (type.IsValid)
                    {
                        var newQueue = new QueuePort(queue.ParentModule, queue.Identifier, queue.MaxQueueSize, type, type.ToGarmetraType().NewData(), queue.Access, null);
                        queue.ReplaceWith(newQueue);
                    }
                }
                
                //suspend undo engine, because modifications are automatic and if macrofilter instances are not restored after reverting user type creation,
                //whole program becomes corrupted
                if (changeService.UndoEngine != null)
                {
                    // Undo recording stops here and the history is cleared in the finally block
                    // below, so none of these automatic rewrites can be undone on their own.
                    changeService.UndoEngine.Suspend();
                }
                
                changeService.BeginTransaction();
                try
                {
                    ResetExecutionState();
                    ReplaceUserTypeImpl(invalidType, new PinDataType(userType.Name));
                    foreach (Macrofilter macro in AllMacrofilters)
                    {
                        macro.RefreshInstanceModes();
                    }
                    changeService.OnModuleUserTypeAdded(userType);
                    // The return still runs both finally blocks: the transaction ends, undo
                    // resumes and is cleared, and mode automation resumes last.
                    return;
                }
                finally
                {
                    changeService.EndTransaction();
                    if (changeService.UndoEngine != null)
                    {
                        changeService.UndoEngine.Resume();
                        changeService.UndoEngine.Clear();
                    }
                }
            }
            finally
            {
                ResumeModeAutomation();
            }
        }

        /// <summary>
        /// Unregisters a user type and turns its uses into invalid ones. It throws when the type is
        /// null, unregistered, or contained in another user type. Listeners are told before
        /// anything changes. With mode automation suspended, globals and queues of that type become
        /// zombies with null data; then, with undo suspended, one transaction rewrites all uses to
        /// the invalid type, removes the type from the repository, refreshes modes and reports the
        /// removal.
        /// </summary>
        public void RemoveModuleUserType(ModuleUserType userType)
        {
            if (userType == null)
            {
                throw new ArgumentNullException("userType");
            }
            if (!WelreVio.Repository.UserTypeRepository.HasUserType(userType))
            {
                throw new ArgumentException(String.Format(Translator.Tr("Unable to remove user type '{0}' as it doesn't exist."), userType.Name));
            }
            if (WelreVio.Repository.UserTypeRepository.GetUserTypes().Any(type => type.Contains(userType, true)))
            {
                throw new InvalidOperationException(string.Format("Unable to remove user type \"{0}\" as it is used in other user type structures.", userType.Name));
            }

            changeService.OnBeforeModuleUserTypeRemoved(userType);

            // do not allow automatic mode replacement in macrofilter contents which
            // did not have predetermined mode for the new type
            SuspendModeAutomation();
            try
            {
                ResetExecutionState();
                var removedType = new PinDataType(userType.Name);
                var coreRemovedType = removedType.GetCoreType();
                var invalidType = coreRemovedType.MakeInvalidType();
                // replace type-proper global parameters into zombie global parameters
                foreach (var globalParameter in AllGlobalParameters.OfType<GlobalParameterPort>().Where(p => removedType.Equals(p.DataType, PinDataType.TypeEquality.CoreTypeEquality)).ToList())
                {
                    // Global parameter zombies get the invalid core type, while queue zombies
                    // below get MakeInvalidType applied to their own data type.
                    var newParameter = new ZombieGlobalParameterPort(globalParameter.ParentModule, globalParameter.Identifier, invalidType, new Garmetra.Null(), globalParameter.Access);
                    globalParameter.ReplaceWith(newParameter);
                }
                foreach (var queue in AllQueues.Where(p => removedType.Equals(p.DataType, PinDataType.TypeEquality.CoreTypeEquality)).ToList())
                {
                    var newQueue = new ZombieQueuePort(queue.ParentModule, queue.Identifier, queue.MaxQueueSize, queue.DataType.MakeInvalidType(), new Garmetra.Null(), queue.Access);
                    queue.ReplaceWith(newQueue);
                }

                //suspend undo engine, because modifications are automatic and if macrofilter instances are not restored after reverting user type removal,
                //whole program becomes corrupted
                if (changeService.UndoEngine != null)
                {
                    changeService.UndoEngine.Suspend();
                }
                changeService.BeginTransaction();
                try
                {
                    // Uses are rewritten while the type is still registered, so lookups of types
                    // that contain it can still resolve; the repository entry goes away only
                    // afterwards.
                    ReplaceUserTypeImpl(removedType, invalidType);

                    WelreVio.Repository.UserTypeRepository.Remove(userType);
                    foreach (Macrofilter macro in AllMacrofilters)
                    {
                        macro.RefreshInstanceModes();
                    }
                    changeService.OnModuleUserTypeRemoved(userType);
                }
                finally
                {
                    changeService.EndTransaction();
                    if (changeService.UndoEngine != null)
                    {
                        changeService.UndoEngine.Resume();
                        changeService.UndoEngine.Clear();
                    }
                }
            }
            finally
            {
                ResumeModeAutomation();
            }
        }

        /// <summary>
        /// Replaces given user data source type to another one. Types must have the same sets of constraints. All uses of replaced type are updated.
        /// </summary>
        public void ChangeModuleUserType(ModuleUserType oldUserType, ModuleUserType newUserType)
        {
            // Swaps one user type for another through a temporary type, so the new type may carry
            // the same name as the old one. Uses move from old to temporary, the old type is
            // removed, the new one added, uses move from temporary to new, and the temporary type
            // is removed. For example redefining a type named "Rect" under the same name never
            // needs two registered types called "Rect" at once.
            if (oldUserType == null)
            {
                throw new ArgumentNullException("oldUserType");
            }
            if (newUserType == null)
            {
                throw new ArgumentNullException("newUserType");
            }
            if (oldUserType == newUserType)
            {
                throw new InvalidOperationException("Attempt to change user type to same instance of user type.");
            }
            if (!WelreVio.Repository.UserTypeRepository.HasUserType(oldUserType))
            {
                throw new ArgumentException(String.Format(Translator.Tr("Unable to change user type '{0}' as it doesn't exist."), oldUserType.Name));
            }

            //suspend undo engine, because modifications are automatic and if macrofilter instances are not restored after reverting user type change,
            //whole program becomes corrupted
            if (changeService.UndoEngine != null)
            {
                // Unlike adding and removing, undo suspension and the transaction start before the
                // try block, and the finally block resumes mode automation before ending the
                // transaction and clearing undo.
                changeService.UndoEngine.Suspend();
            }
            changeService.BeginTransaction();

            // do not allow automatic mode replacement in macrofilter contents which
            // did not have predetermined mode for the new type
            SuspendModeAutomation();

            try
            {
                ResetExecutionState();

                // The temporary name is the new name with a fixed prefix, so it differs from the
                // new name.
                var tempType = new ModuleUserType("___tmp__new__" + newUserType.Name, newUserType.Base, newUserType.Module);
                WelreVio.Repository.UserTypeRepository.Add(tempType);
                WelreVio.Repository.UserTypeRepository.ChangeUserTypeUses(oldUserType, tempType);
                var oldPinType = new PinDataType(oldUserType.Name);
                var tempPinType = new PinDataType(tempType.Name);
                // First half: every port of the old type now uses the temporary type, after which
                // the old type is removed.
                ReplaceUserTypeImpl(oldPinType, tempPinType);

                WelreVio.Repository.UserTypeRepository.Remove(oldUserType);

                WelreVio.Repository.UserTypeRepository.Add(newUserType);
                WelreVio.Repository.UserTypeRepository.ChangeUserTypeUses(tempType, newUserType);
                var newPinType = new PinDataType(newUserType.Name);
                // Second half: ports move from the temporary type to the new one before the
                // temporary type is removed.
                ReplaceUserTypeImpl(tempPinType, newPinType);

                WelreVio.Repository.UserTypeRepository.Remove(tempType);

                foreach (Macrofilter macro in AllMacrofilters)
                {
                    macro.RefreshInstanceModes();
                }
                changeService.OnModuleUserTypeRemoved(oldUserType);
                changeService.OnModuleUserTypeAdded(newUserType);
            }
            finally
            {
                ResumeModeAutomation();
                changeService.EndTransaction();
                if (changeService.UndoEngine != null)
                {
                    changeService.UndoEngine.Resume();
                    changeService.UndoEngine.Clear();
                }
            }
        }

        public LinkParameterPort CreateLinkParameter(ProgramModule module, string fileName, PinDataType type)
        {
            string id;
            int ctr = 1;
            while (true)
            {
                 // Identifiers are "LinkParameter_" plus a fresh GUID with dashes turned into
                 // underscores, regenerated until no external has it.
                 id = string.Format("LinkParameter_{0}", Guid.NewGuid().ToString().Replace('-', '_'));

                if (this.FindExternal(id) == null)
                {
                    break;
                }
                ++ctr;
            }
            LinkParameterPort external = new LinkParameterPort(module, id, type, fileName);
            this.AddExternal(external);
            // The undo record is added after AddExternal has put the parameter in the list.
            if (changeService.IsUndoEngineActive)
            {
                changeService.UndoEngine.AddUndoAction(new LinkGlobalParameterCreateUndoAction(external));
            }

            return external;
        }

        /// <summary>
        /// Only the same object twice is refused; names are not checked here. A global parameter is
        /// reported and every expression filter instance is told about its name, a queue is
        /// reported, and an external of neither type is added without notification.
        /// </summary>
        public void AddExternal(GlobalParameterBase port)
        {
            if (externals.Contains(port))
            {
                throw new ArgumentException("Specified global parameter is already added to the program.");
            }
            externals.Add(port);
            var globalParameter = port as GlobalParameterPort;
            if (globalParameter != null)
            {
                changeService.OnGlobalParameterAdded(globalParameter);
                foreach (var instance in AllInstances)
                {
                    var expression = instance.FilterType as Expressions.ExpressionRepoItem;
                    if (expression != null)
                    {
                        expression.OnGlobalParameterModified(globalParameter.Name, null);
                    }
                }
            }
            var queue = port as QueuePort;
            if (queue != null)
            {
                changeService.OnQueueAdded(queue);
            }
        }

        /// <summary>
        /// Absent externals return false. For a global parameter, global-access filters are told
        /// before removal and skip the expression step, while expression filters are told the name
        /// is gone; for a queue, queue-access filters are told. The port's removal hooks run while
        /// it is still listed, then it leaves the list, and when removeCrossAttributes is true
        /// attribute entries under its plain or port-prefixed name are dropped.
        /// </summary>
        internal bool RemoveExternal(GlobalParameterBase external, bool removeCrossAttributes = true)
        {
            if (!externals.Contains(external))
            {
                return false;
            }
            if (external is GlobalParameterPort)
            {
                foreach (var instance in AllInstances)
                {
                    var type = instance.FilterType;
                    if (type == null)
                        continue;
                    var globalAccess = type as GlobalParameterAccessRepoItem;
                    if(globalAccess != null)
                    {
                        globalAccess.OnBeforeGlobalParameterRemoved(external);
                        continue;
                    }
                    var expression = type as WelreVio.Expressions.ExpressionRepoItem;
                    if (expression != null)
                    {
                        expression.OnGlobalParameterModified(external.Name, null);
                    }
                }
            }
            if (external is QueuePort)
            {
                foreach (var instance in this.AllInstances)
                {
                    var queueAccess = instance.FilterType as QueueAccessRepoItem;
                    if (queueAccess != null)
                    {
                        queueAccess.OnBeforeQueueRemoved(external);
                    }
                }
            }
            external.BeforePortRemoved();
            externals.Remove(external);

            if (removeCrossAttributes)
            {
                foreach (IPortAttributesContainer a in PortAttributesContainer.AllContainers(external.ParentProgram))
                {
                    if (a.ContainsIdentifier(external.Name))
                    {
                        PortAttributesContainer.RemoveIdentifier(a, external.Name);
                    }
                    if (a.ContainsIdentifier(PortAttributesContainer.GetPortPreffix(external) + external.Name))
                    {
                        PortAttributesContainer.RemoveIdentifier(a, PortAttributesContainer.GetPortPreffix(external) + external.Name);
                    }
                }
            }
            return true;
        }

        #endregion

        #region Macrofilter and instances manipulation
        /// <summary>
        /// Removes a listed macrofilter; Main is never in the list, so Main always returns false.
        /// Every instance of it is removed first across the whole program, including inside itself,
        /// then attribute entries of its inputs, the start macrofilter is reset to Main if needed,
        /// its own instances cleared, and it leaves the list; consistency is checked after removing
        /// instances and again at the end.
        /// </summary>
        internal bool RemoveMacrofilter(Macrofilter macro)
        {
            if (!macrofilters.Contains(macro))
            {
                return false;
            }
            
            // remove all instances of the macrofilters from entire program including instances within the macrofilter itself
            RemoveAllInstaces(instance => instance.FilterType == macro);
            macro.ParentProgram.CheckAllMacrofilterInstancesConsistency();

            // remove macro port attributes
            foreach (var input in macro.Inputs)
            {
                foreach (IPortAttributesContainer a in PortAttributesContainer.AllContainers(macro.ParentProgram))
                {
                    if (a.ContainsIdentifier(input.Name))
                    {
                        PortAttributesContainer.RemoveIdentifier(a, input.Name);
                    }
                    string macroInputPreffix = PortAttributesContainer.MacroInputPreffix;
                    if (a.ContainsIdentifier(macroInputPreffix + input.Name))
                    {
                        PortAttributesContainer.RemoveIdentifier(a, macroInputPreffix + input.Name);
                    }
                }
            }

            // reset start macrofilter
            if (macro.IsStart)
            {
                SetStartMacrofilter(Main);
            }

            // remove macrofilter instance
            macro.BeforeRemoved();
            macro.RemoveAllMacrofilterInstances();
            macrofilters.Remove(macro);
            macro.ParentProgram.CheckAllMacrofilterInstancesConsistency();
            changeService.OnMacrofilterRemoved(macro);
            return true;
        }

        /// <summary>
        /// Returns early when the macrofilter is already the start one, even when both are null.
        /// Otherwise it must be startable and belong to this program; its starting instance is
        /// created before the transaction, and the undo record keeps both the old and the new start
        /// macrofilter.
        /// </summary>
        public void SetStartMacrofilter(Macrofilter macro)
        {
            if (startMacrofilter == macro)
            {
                return;
            }
            if (macro == null)
            {
                throw new ArgumentNullException("macro");
            }
            if (!macro.IsStartable || macro.ParentProgram != this)
            {
                throw new ArgumentException("Invalid macrofilter specified as startup macrofilter.");
            }

            macro.CreateStartingInstance();

            changeService.BeginTransaction();
            try
            {
                if (changeService.IsUndoEngineActive)
                    changeService.UndoEngine.AddUndoAction(new StartMacrofilterChangeUndoAction(startMacrofilter, macro));

                startMacrofilter = macro;
                changeService.OnStartMacrofilterChanged(macro, false);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Each macrofilter, Main included, removes its own instances that match the predicate.
        /// </summary>
        internal void RemoveAllInstaces(Func<FilterInstance, bool> predicate)
        {
            foreach (var macrofilter in AllMacrofilters)
            {
                macrofilter.RemoveAllInstances(predicate);
            }
        }

        internal IEnumerable<FilterInstance> GetInstancesOfType(Repository.IRepoItem type)
        {
            return AllInstances.Where(i => i.FilterType == type);
        }

        /// <summary>
        /// Reports the modified macrofilter and, in the same transaction, marks as affected each
        /// macrofilter whose synchronisation to it reports a change.
        /// </summary>
        internal void SyncToMacroModification(Macrofilter macro)
        {
            changeService.BeginTransaction();
            try
            {
                changeService.OnMacrofilterChanged(macro);

                foreach (Macrofilter m in this.AllMacrofilters)
                {
                    if (m.SyncToMacroModification(macro))
                    {
                        changeService.AddAffectedMacro(m);
                    }
                }
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Conversions are reloaded before any macrofilter synchronises, so the sync works with the
        /// new ones. Undo stays suspended throughout and the history is cleared afterwards, whether
        /// or not any macrofilter changed.
        /// </summary>
        public void SyncToRepositoryModification()
        {
            conversionsProvider.ReloadConversions(globalRepository);
            
            // suspend undo engine during synchronization with the repository
            if (changeService.UndoEngine != null)
            {
                changeService.UndoEngine.Suspend();
            }
            changeService.BeginTransaction();
            try
            {
                foreach (Macrofilter m in this.AllMacrofilters)
                {
                    if (m.SyncToRepositoryModification(globalRepository))
                    {
                        changeService.AddAffectedMacro(m);
                    }
                }
            }
            finally
            {
                changeService.EndTransaction();
                if (changeService.UndoEngine != null)
                {
                    changeService.UndoEngine.Resume();
                }
            }
            if (changeService.UndoEngine != null)
            {
                changeService.UndoEngine.Clear();
            }
        }
        #endregion

        #region Items' modules management
        /// <summary>
        /// True only when moving the given items to newModule pulls in nothing else. Each set
        /// starts with the items being moved and grows with every dependent the items' checks
        /// report, so any extra item makes a count differ from its list; for example a macrofilter
        /// whose check reports a global parameter absent from globalParameters. Duplicates within
        /// an input list shrink the set and can also make the counts differ.
        /// </summary>
        public bool CanChangeModule(List<Macrofilter> macroFilters, List<GlobalParameterPort> globalParameters, List<QueuePort> queues, ProgramModule newModule)
        {
            var relatedMacrosUnion = new HashSet<Macrofilter>(macroFilters);
            var relatedGlobalsUnion = new HashSet<GlobalParameterBase>(globalParameters);
            var relatedQueuesUnion = new HashSet<QueuePort>(queues);

            foreach (var macroFilter in macroFilters)
            {
                // gets a text description of problems, which will arise if
                // the macro would be moved to some other module
                List<Macrofilter> relatedMacros;
                List<Macrofilter> relatedMacrosInSections;
                List<QueuePort> relatedQueues;
                List<GlobalParameterBase> relatedGlobals;
                macroFilter.GetDependentsAfterModuleAccessChange(newModule, macroFilter.Access,
                    out relatedMacros, out relatedMacrosInSections, out relatedGlobals, out relatedQueues);
                relatedMacrosUnion.UnionWith(relatedMacros);
                relatedMacrosUnion.UnionWith(relatedMacrosInSections);
                relatedGlobalsUnion.UnionWith(relatedGlobals);
                relatedQueuesUnion.UnionWith(relatedQueues);
            }
            foreach (var globalParameter in globalParameters)
            {
                //check globals
                List<Macrofilter> relatedMacros;
                globalParameter.GetDependentsAfterModuleAccessChange(newModule,
                    globalParameter.Access, out relatedMacros);
                relatedMacrosUnion.UnionWith(relatedMacros);

            }
            foreach (var queue in queues)
            {
                List<Macrofilter> relatedMacros;
                queue.GetDependentsAfterModuleAccessChange(newModule, queue.Access, out relatedMacros);
                relatedMacrosUnion.UnionWith(relatedMacros);
            }

            return relatedMacrosUnion.Count == macroFilters.Count &&
                   relatedGlobalsUnion.Count == globalParameters.Count &&
                   relatedQueuesUnion.Count == queues.Count;
        }

        /// <summary>
        /// When the move is allowed, every item is moved inside one transaction, each preceded by
        /// its undo record, and change notifications follow only after all moves. Returns the
        /// check's result either way.
        /// </summary>
        public bool ChangeModuleOfMultipleElements(List<Macrofilter> movingMacros,
                                                   List<GlobalParameterPort> movingGlobalParams,
                                                   List<QueuePort> movingQueues, ProgramModule newModule)
        {
            var canChange = CanChangeModule(movingMacros, movingGlobalParams, movingQueues, newModule);
            if (canChange)
            {
                
                changeService.BeginTransaction();
                try
                {
                    foreach (var m in movingMacros)
                    {
                        if (changeService.IsUndoEngineActive)
                            changeService.UndoEngine.AddUndoAction(new MacrofilterInternalModuleChangeUndoAction(m));
                        m.InternalSetModule(newModule);
                    }
                    foreach (var g in movingGlobalParams)
                    {
                        if (changeService.IsUndoEngineActive)
                            changeService.UndoEngine.AddUndoAction(new GlobalParameterInternalModuleChangeUndoAction(g));
                        g.InternalSetModule(newModule);
                    }
                    foreach (var q in movingQueues)
                    {
                        if (changeService.IsUndoEngineActive)
                            changeService.UndoEngine.AddUndoAction(new QueueInternalModuleChangeUndoAction(q));
                        q.InternalSetModule(newModule);
                    }

                    foreach (var m in movingMacros)
                    {
                        changeService.OnMacrofilterChanged(m);
                    }
                    foreach (var g in movingGlobalParams)
                    {
                        changeService.OnGlobalParameterChanged(g);
                    }
                    foreach (var q in movingQueues)
                    {
                        changeService.OnQueueChanged(q);
                    }
                }
                finally
                {
                    changeService.EndTransaction();
                }
            }
            return canChange;
        }
        // Transaction committers
        internal void NotifyChangeOfMacroInputName(MacrofilterInput macroInput)
        {
            // Reports a name change for each instance input of the given macrofilter whose name or
            // base property name equals the macro input's current name; outputs are handled the
            // same way below.
            changeService.BeginTransaction();
            try
            {
                foreach (var instance in this.AllInstances.Where(f => f.FilterType == macroInput.ParentMacro))
                {
                    foreach (var input in instance.Inputs.Where(fin => fin.Name == macroInput.Name || fin.PropertyBaseName == macroInput.Name))
                    {
                        changeService.OnPortNameChanged(input);
                    }
                }
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        internal void NotifyChangeOfMacroOutputName(MacrofilterOutput macroOutput)
        {
            changeService.BeginTransaction();
            try
            {
                foreach (var instance in this.AllInstances.Where(f => f.FilterType == macroOutput.ParentMacro))
                {
                    foreach (var output in instance.Outputs.Where(fout => fout.Name == macroOutput.Name || fout.PropertyBaseName == macroOutput.Name))
                    {
                        changeService.OnPortNameChanged(output);
                    }
                }
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Reports the macrofilter and marks every macrofilter holding an instance of it as
        /// affected.
        /// </summary>
        internal void NotifyChangeOfMacroInstances(Macrofilter macro)
        {
            changeService.BeginTransaction();
            try
            {
                changeService.OnMacrofilterChanged(macro);

                foreach (Macrofilter m in this.AllMacrofilters)
                {
                    if (m.HasInstanceOf(macro))
                    {
                        changeService.AddAffectedMacro(m);
                    }
                }
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// After a rename, attribute entries under the previous name and its macro-input-prefixed
        /// form are dropped. Every global-access filter then gets the port and every expression
        /// filter the old and new names; finally the parameter is reported and each destination of
        /// its connections is marked affected. No transaction is opened here.
        /// </summary>
        internal void NotifyChangeOfGlobalParameter(GlobalParameterPort sourcePort, string prevName)
        {
            if (sourcePort.Name != prevName)
            {
                foreach (var a in PortAttributesContainer.AllContainers(this))
                {
                    if (a.ContainsIdentifier(prevName))
                    {
                        PortAttributesContainer.RemoveIdentifier(a, prevName);
                    }
                    if (a.ContainsIdentifier(PortAttributesContainer.MacroInputPreffix + prevName))
                    {
                        PortAttributesContainer.RemoveIdentifier(a,
                                                  PortAttributesContainer.MacroInputPreffix + prevName);
                    }
                }
            }
            foreach (var instance in this.AllInstances)
            {
                var type = instance.FilterType;
                if (type == null)
                    continue;
                var globalAccess = type as GlobalParameterAccessRepoItem;
                if (globalAccess != null)
                {
                    globalAccess.OnGlobalParameterModified(sourcePort);
                    continue;
                }
                var expression = type as WelreVio.Expressions.ExpressionRepoItem;
                if (expression != null)
                {
                    expression.OnGlobalParameterModified(prevName, sourcePort.Name);
                }
            }
            changeService.OnGlobalParameterChanged(sourcePort);
            foreach (var instance in sourcePort.Connections)
                changeService.AddAffectedPort(instance.DestinationPort);
        }

        /// <summary>
        /// Tells queue-access filters, reports the queue and marks destinations of its connections,
        /// all in one transaction.
        /// </summary>
        internal void NotifyChangeOfQueue(QueuePort sourcePort)
        {
            changeService.BeginTransaction();
            try
            {
                foreach (var instance in this.AllInstances)
                {
                    var queueAccess = instance.FilterType as QueueAccessRepoItem;
                    if (queueAccess != null)
                    {
                        queueAccess.OnQueueModified(sourcePort);
                    }
                }

                changeService.OnQueueChanged(sourcePort);
                foreach (var instance in sourcePort.Connections)
                    changeService.AddAffectedPort(instance.DestinationPort);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// HasWrites is true when any global-access instance has an input bound to this parameter;
        /// the scan stops at the first one.
        /// </summary>
        internal void UpdateGlobalParameterWriteState(GlobalParameterPort parameter)
        {
            bool hasWrites = false;
            foreach (var instance in this.AllInstances)
            {
                var access = instance.FilterType as GlobalParameterAccessRepoItem;
                if (access == null)
                    continue;
                if (access.FindInput(parameter) != null)
                {
                    hasWrites = true;
                    break;
                }
            }
            parameter.HasWrites = hasWrites;
        }

        /// <summary>
        /// Recomputes HasWrites for all global parameters in one pass. The set of written
        /// parameters is created only once a global-access instance appears, so with none every
        /// flag becomes false.
        /// </summary>
        internal void UpdateAllGlobalParametersWriteState()
        {
            if (!this.AllGlobalParameters.Any())
                return;
            HashSet<GlobalParameterPort> usedGlobals = null;
            foreach (var instance in this.AllInstances)
            {
                var access = instance.FilterType as GlobalParameterAccessRepoItem;
                if (access == null)
                    continue;
                if (usedGlobals == null)
                    usedGlobals = new HashSet<GlobalParameterPort>();
                foreach (var input in access.Inputs)
                    usedGlobals.Add(input.Parameter);
            }

            foreach (var gp in this.AllGlobalParameters)
            {
                gp.HasWrites = usedGlobals != null && usedGlobals.Contains(gp);
            }
        }
        #endregion

        #endregion


        #region Running program

        /// <summary>
        /// Suspends mode automation in every macrofilter; the user type methods above pair it with
        /// ResumeModeAutomation in a finally block.
        /// </summary>
        public void SuspendModeAutomation()
        {
            foreach (Macrofilter macro in AllMacrofilters)
            {
                macro.SuspendModeAutomation();
            }
        }

        public void ResumeModeAutomation()
        {
            foreach (Macrofilter macro in AllMacrofilters)
            {
                macro.ResumeModeAutomation();
            }
        }

        /// <summary>
        /// Prepares each macrofilter, then refreshes global parameter write flags.
        /// </summary>
        public void PrepareForExecution()
        {
            foreach (Macrofilter macro in AllMacrofilters)
            {
                macro.PrepareForExecution();
            }
            this.UpdateAllGlobalParametersWriteState();
        }

        public void ResetExecutionState()
        {
            foreach (Macrofilter macro in AllMacrofilters)
            {
                macro.ResetExecutionState();
            }
        }

        /// <summary>
        /// Syncs every macrofilter even after one reports changes, returning true if any did.
        /// </summary>
        public bool SyncExecutionResults()
        {
            bool hasChanges = false;
            foreach (Macrofilter macro in AllMacrofilters)
            {
                if (macro.SyncExecutionResults())
                {
                    hasChanges = true;
                }
            }
            return hasChanges;
        }

        #endregion

        /// <summary>
        /// Checks instance consistency of Main and every listed macrofilter.
        /// </summary>
        public void CheckAllMacrofilterInstancesConsistency()
        {
            foreach (var macro in this.AllMacrofilters)
            {
                macro.CheckMacrofilterInstancesConsistency();
            }
        }

        /// <summary>
        /// Verifies all labels of variants in all macros. Invalid labels are reported in the log.
        /// </summary>
        /// <returns>true - there is no incorrect label, false - some of labels are invalid</returns>
        public bool VerifyVariantsLabel()
        {
            // correct
            bool isCorect = true;

            // search all macros with labeled variants.
            foreach (Macrofilter macroFilter in this.AllMacrofilters.Where(m => m.Structure == MacroStructure.VariantStep))
            {
                // search labeled variant
                foreach (MacrofilterVariant variant in macroFilter.Variants.Where(v => !v.Label.IsDefault))
                {
                    // Only VariantStep macrofilters and only variants with a non-default label are
                    // checked; each label that cannot be converted to the fork type is logged and
                    // checking goes on.
                    string failureMessage;
                    Garmetra.Data garmetraValue;
                    // check if variants label is valid
                    if (!variant.Label.TryGetGarmetraValue(macroFilter.ForkDataType, out garmetraValue, out failureMessage))
                    {
                        ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Warning,
                            string.Format(Translator.Tr("Macrofilter {0} contains invalid variant label: \"{1}\""), macroFilter.Name, failureMessage));
                        isCorect = false;
                    }
                }
            }
            // False if any label failed, true otherwise, including when there are no labelled
            // variants.
            return isCorect;
        }

        public ProgramModel CreateModelDeepCopy()
        {
            // Copying depends on the main module being kept out of modules; finding it there
            // aborts the copy.
            if (modules.Contains(mainProgramModule))
            {
                throw new Exception("Main module found among program modules.");
            }
            // The copy gets new repository hubs around the same native repository; its conversions
            // are reloaded from this model's global hub.
            ProgramModel clonedModel = new ProgramModel();
            clonedModel.IsClonedModel = true;
            clonedModel.globalRepository = new Repository.RepositoriesHub(nativeRepository);
            clonedModel.localRepository = new Repository.RepositoriesHub(clonedModel, nativeRepository);
            clonedModel.nativeRepository = nativeRepository;
            clonedModel.conversionsProvider.ReloadConversions(globalRepository);

            //clone modules
            foreach (ProgramModule module in modules)
            {
                // Listed modules are copied before the main module, and externals and macrofilters
                // are then matched to copied modules by name; an unmatched module name throws.
                var mdl = module.CloneDeep(clonedModel);
                clonedModel.modules.Add(mdl);
            }
            clonedModel.mainProgramModule = this.mainProgramModule.CloneDeep(clonedModel);

            //clone globals
            foreach (var external in externals)
            {
                ProgramModule module;
                if (external.ParentModule == mainProgramModule)
                {
                    module = clonedModel.mainProgramModule;
                }
                else
                {
                    module = clonedModel.modules.Find(mdl => mdl.Name == external.ParentModule.Name);
                    if (module == null)
                    {
                        //need to raise an exception
                        throw new Exception("Module '" + external.ParentModule.Name + "' not found during cloning program");
                    }
                }
                var clonedExternal = external.CloneDeep(module);
                clonedModel.externals.Add(clonedExternal);
            }

            //clone macrofilters
            var iflMacrofilters = SortMacrofiltersByDependencies(macrofilters);
            // Macrofilters are copied in dependency order, each after those whose instances it
            // holds, with its original index recorded; the list is then re-sorted by those
            // indexes. For example with the list [B, A] where B uses A, A is copied first and the
            // list ends as [B', A'].
            var clonedMacrofilters = new List<Tuple<Macrofilter, int>>();
            foreach (var macro in iflMacrofilters)
            {
                ProgramModule module;
                if (macro.ParentModule == mainProgramModule)
                {
                    module = clonedModel.mainProgramModule;
                }
                else
                {
                    module = clonedModel.modules.Find(mdl => mdl.Name == macro.ParentModule.Name);
                    if (module == null)
                    {
                        //need to raise an exception
                        throw new Exception("Module '" + macro.ParentModule.Name + "' not found during cloning program");
                    }
                }
                var clonedMacrofilter = macro.CloneDeep(module);
                clonedModel.macrofilters.Add(clonedMacrofilter);
                clonedMacrofilters.Add(Tuple.Create(clonedMacrofilter, this.macrofilters.IndexOf(macro)));
            }
            clonedMacrofilters.Sort((a, b) => a.Item2.CompareTo(b.Item2));
            clonedModel.macrofilters.Clear();
            clonedModel.macrofilters.AddRange(clonedMacrofilters.Select(t => t.Item1));

            // Main is copied after all listed macrofilters, and the start macrofilter is found by
            // sibling lookup in the copy; a missing sibling throws.
            clonedModel.mainMacrofilter = this.mainMacrofilter.CloneDeep(clonedModel.mainProgramModule);

            clonedModel.startMacrofilter = this.startMacrofilter.FindSibling(clonedModel);
            if (clonedModel.startMacrofilter == null)
            {
                throw new Exception("Start macrofilter '" + this.startMacrofilter.Name + "' not found during cloning model");
            }

            // Attachments are deep-copied, or stay null when this model has none.
            clonedModel.programAttachments = this.programAttachments == null ? null : this.programAttachments.CloneDeep();

            return clonedModel;
        }

        public static IEnumerable<Macrofilter> GetMacrofiltersUsed(Macrofilter macro)
        {
            // Direct dependencies: filter types of instances in the initialization section and in
            // every variant that are macrofilters, possibly repeated.
            var sectionMacros = macro.SectionInitialization.Instances.Where(instance => instance.FilterType is Macrofilter)
                .Select(instance => (Macrofilter)instance.FilterType);
            var variantMacros = macro.Variants.SelectMany(variant => variant.Instances, (variant, instance) => new { variant, instance })
                .Where(a => (a.instance.FilterType is Macrofilter)).Select(a => (Macrofilter)a.instance.FilterType);

            return sectionMacros.Concat(variantMacros);
        }

        /// <summary>
        /// Topologically sorts the given list of macros. 
        /// A macro is later in the list if it is associated with instances of macros which are earlier in the list.
        /// </summary>
        public static IList<Macrofilter> SortMacrofiltersByDependencies(IList<Macrofilter> unsorted)
        {
            // Topological order over the direct dependencies given by GetMacrofiltersUsed.
            return WelreVio.TopologicalSort.TopologicalSorting.TopologicalSort(unsorted, GetMacrofiltersUsed);
        }

        /// <summary>
        /// Topologically sorts all macrofilters of this program model.
        /// A macrofilter is later in the list if it is associated with instances of macrofilters which are earlier in the list.
        /// </summary>
        public void SortMacrofiltersByDependencies()
        {
            // Reorders the macrofilters list in place; Main is not part of it.
            var sorted = SortMacrofiltersByDependencies(this.macrofilters);
            this.macrofilters.Clear();
            this.macrofilters.AddRange(sorted);
        }

        /// <summary>
        /// Depth-first search downstream: for each connected output it follows destinations that
        /// are instance inputs and adds their filters. The list doubles as the visited set, so
        /// cycles end, and the starting instance is added only when reachable from itself.
        /// </summary>
        internal void FindConnectedInstances(FilterInstance instance, List<FilterInstance> instances)
        {
            foreach (FilterInstanceOutput output in instance.Outputs.Where(i => i.IsConnected))
            {
                foreach (FilterInstanceInput input in output.Connections.Select(c => c.DestinationPort).OfType<FilterInstanceInput>())
                {
                    if (!instances.Contains(input.ParentFilter))
                    {
                        instances.Add(input.ParentFilter);
                        this.FindConnectedInstances(input.ParentFilter, instances);
                    }
                }
            }
        }

        public void SaveAttributesBeforeSave()
        {
            // Saves attribute data of every macrofilter and global parameter into the directory of
            // its own module.
            foreach (var macro in this.AllMacrofilters)
                macro.SaveAttributes(macro.ParentModule.GetModuleDirectory());
            foreach (var gp in this.Externals.OfType<GlobalParameterPort>())
                PortAttributesContainer.SaveAttributeData(gp, gp.ParentModule.GetModuleDirectory(), gp.ParentModule.Name);
        }

        /// <summary>
        /// Loads additional attributes data when available. Useful for graph attribution after loading new module or loading the program.
        /// </summary>
        /// <param name="filterModule">If specified, only macrofilter attributes' data and global parameters 
        /// declared in this module are loaded.
        /// If null, the actions apply for all macrofilters and global parameters of the program.
        ///</param>
        public void LoadAdditionalAttributesData(ProgramModule filterModule = null)
        {
            // With a module given, only macrofilters and global parameters of that module load
            // attribute data; with null, all of them do.
            foreach (var macro in
                this.AllMacrofilters.Where(
                    m => filterModule == null || m.ParentModule == filterModule))
                macro.LoadAttributesData(macro.ParentModule.GetModuleDirectory());
            foreach (var gp in
                this.AllGlobalParameters.Where(
                    g => filterModule == null || g.ParentModule == filterModule))
                PortAttributesContainer.LoadAttributeData(gp, gp.ParentModule.GetModuleDirectory());
        }
    }
}
