/*
 * Represents one file-backed module of a program model: its path, exclusion flags, optional
 * password hash and lock flag, and queries for model elements whose parent module is this one.
 * Path, hash and lock changes run inside a change-service transaction, record an undo action when
 * an undo engine is active, and raise a change notification. A non-empty hash marks the module as
 * encrypted and starts it locked. Locking is allowed only for a non-main module whose macrofilters
 * have no external ports and whose sections use only elements of the same module;
 * CanMoveElementToModule tests a move against that rule on a copied model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TallaRo;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    public class ProgramModule : ISiblingFinder<ProgramModule>
    {
        /// <summary>
        /// The owning model; members that open a transaction go through ChangeService and so need a
        /// non-null parent.
        /// </summary>
        private readonly ProgramModel parent;
        private string path;

        private string passwordHash;
        private bool locked;

        public string LastFullPath { get; set; }

        public string PasswordHash
        {
            get { return passwordHash; }

            set
            {
                // Assigning the current hash does nothing: no transaction, undo action or
                // notification.
                if (passwordHash != value)
                {
                    ChangeService.BeginTransaction();
                    try
                    {
                        // The undo action is created before the assignment so it captures the old
                        // hash.
                        UndoEngine.UndoEngine engine = ChangeService.UndoEngine;
                        if (engine != null && !engine.IsSuspended)
                            engine.AddUndoAction(new ProgamModulePasswordHashChangedUndoAction(this));

                        passwordHash = value;
                        ChangeService.OnProgramModulePasswordChanged(this);
                    }
                    finally
                    {
                        ChangeService.EndTransaction();
                    }
                }
            }
        }

        public virtual bool ExcludeFromExecutable { get; set; }

        public virtual bool ExcludeFromGeneratedCode { get; set; }

        /// <summary>
        /// Determines whether the specific module is encrypted.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the specified module is encrypted; otherwise, <c>false</c>.
        /// </returns>

        public bool IsEncrypted
        {
            get { return !string.IsNullOrEmpty(PasswordHash); }
        }

        public ProgramModule(ProgramModel parent, string path, string lastFullPath, bool excludeFromExecutable, bool excludeFromGeneratedCode, string passwordHash)
        {
            this.parent = parent;
            this.path = path;
            LastFullPath = lastFullPath;
            this.ExcludeFromExecutable = excludeFromExecutable;
            this.ExcludeFromGeneratedCode = excludeFromGeneratedCode;
            this.passwordHash = passwordHash;

            // Only this constructor derives the lock from the hash; the clone constructor copies
            // the lock flag as it is.
            if (IsEncrypted) locked = true;
        }

        /// <summary>
        /// Short form with an empty last full path and both exclusion flags false.
        /// </summary>
        public ProgramModule(ProgramModel parent, string path, string passwordHash)
            : this(parent, path, string.Empty, false, false, passwordHash)
        {
        }

        private ProgramModule(ProgramModule stencil, ProgramModel parentProgram)
        {
            // Fields are copied directly, bypassing the setters, so cloning records no undo action
            // and raises no notification.
            parent = parentProgram;
            path = stencil.path;
            LastFullPath = stencil.LastFullPath;
            ExcludeFromExecutable = stencil.ExcludeFromExecutable;
            ExcludeFromGeneratedCode = stencil.ExcludeFromGeneratedCode;
            passwordHash = stencil.passwordHash;
            locked = stencil.locked;
        }

        /// <summary>
        ///     Removes this module from parent program.
        /// </summary>
        /// <returns>True when this module was removed.</returns>
        public virtual bool Remove()
        {
            // Without a parent nothing is removed and false is returned; otherwise the result is
            // RemoveModule's.
            if (ParentProgram == null) return false;
            ChangeService.BeginTransaction();
            try
            {
                return ParentProgram.RemoveModule(this);
            }
            finally { ChangeService.EndTransaction(); }
        }

        /// <summary>
        ///     Sets new name of this module.
        /// </summary>
        /// <param name="newPath">New module name.</param>
        public void SetPath(string newPath)
        {
            if (newPath == path) return;
            // Setting the current path is a no-op; the uniqueness check applies only to non-main
            // modules.
            if (!IsMain && parent.FindModuleByPath(newPath) != null)
                throw new ArgumentException("Unable to set new name for program module. Specified name is already in use.");

            ChangeService.BeginTransaction();
            try
            {
                WelreVio.Program.ProgramModulePathChangeUndoAction undoAction = null;
                // The undo action is built while path still holds the old value, and is added only
                // after the change is announced and only if the engine is still active then.
                if (!IsMain && ChangeService.IsUndoEngineActive)
                    undoAction = new ProgramModulePathChangeUndoAction(this, newPath);

                path = newPath;
                ChangeService.OnProgramModuleChanged(this);

                if (undoAction != null && ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(undoAction);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        public virtual bool IsMain
        {
            // Compared by reference with the parent's MainModule; needs a parent.
            get { return parent.MainModule == this; }
        }

        /// <summary>
        ///     Gets path to file.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        ///     Gets module name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Uses the file name without extension of the full path, e.g. "mods/Tools.mod"
                // gives "Tools"; an empty path, or one that GetFullPath rejects, gives "Program".
                string name = string.Empty;
                if (!string.IsNullOrEmpty(path))
                {
                    try
                    {
                        name = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFullPath(path));
                    }
                    catch (Exception)
                    {
                    }
                }

                return string.IsNullOrEmpty(name) ? "Program" : name;
            }
        }

        /// <summary>
        ///     Gets a reference to program which contains this module.
        /// </summary>
        public ProgramModel ParentProgram
        {
            get { return parent; }
        }

        /// <summary>
        ///     Gets change service for this module.
        /// </summary>
        internal ProgramChangeService ChangeService
        {
            // Null when the module has no parent.
            get { return parent == null ? null : parent.ChangeService; }
        }

        #region Object overrides

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region public properties

        public IEnumerable<Macrofilter> Macrofilters
        {
            get
            {
                // Filters the whole model lazily, so each enumeration rescans AllMacrofilters.
                return parent.AllMacrofilters.Where(m => m.ParentModule == this);
            }
        }

        public IEnumerable<GlobalParameterBase> Externals
        {
            get
            {
                return parent.Externals.Where(p => p.ParentModule == this);
            }
        }

        public IEnumerable<QueuePort> Queues
        {
            get
            {
                return parent.Externals.OfType<QueuePort>().Where(p => p.ParentModule == this);
            }
        }

        public IEnumerable<string> UserTypeNames
        {
            get
            {
                // User types live in UserTypeRepository keyed by module; this module stores none
                // itself.
                return UserTypeRepository.GetModuleUserTypeNames(this);
            }
        }

        public bool ContainsUserTypes
        {
            get
            {
                return UserTypeRepository.HasModuleUserTypes(this);
            }
        }

        public virtual bool IsLoaded { get { return true; } }

        #endregion

        /// <summary>
        /// Determines whether the module is locked.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the specified module is locked; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLocked
        {
            get { return locked; }

            set
            {
                string error;
                // While unlocked, any assignment, even false, first requires CanLock and throws
                // its message on failure; when already locked, unlocking runs no check.
                if (!locked && !CanLock(out error))
                    throw new Exception(error);

                if (locked != value)
                {
                    ChangeService.BeginTransaction();
                    try
                    {
                        // The undo action is created before locked changes so it stores the
                        // previous state.
                        UndoEngine.UndoEngine engine = ChangeService.UndoEngine;
                        if (engine != null && !engine.IsSuspended)
                            engine.AddUndoAction(new ProgamModuleLockedChangedUndoAction(this));

                        locked = value;
                        ChangeService.OnProgramModuleLockedChanged(this);
                    }
                    finally
                    {
                        ChangeService.EndTransaction();
                    }
                }
            }
        }

        public bool CanLock(out string error)
        {
            return CanLockModule(ParentProgram, this, out error);
        }

        /// <summary>
        /// Checks run in order and the first failure's translated message is returned: main module,
        /// then macrofilters with external ports, then each macrofilter's variant sections followed
        /// by its initialization section. Error is empty on success.
        /// </summary>
        public static bool CanLockModule(ProgramModel program, ProgramModule module, out string error)
        {
            error = "";
            if (module == program.MainModule)
            {
                error = Translator.Tr("Unable to lock module with Main macrofilter.");
                return false;
            }

            // HasExternalPorts is checked on each macrofilter of this module; the message speaks
            // of HMI connections.
            if (program.Macrofilters.Any(m => m.ParentModule == module && m.HasExternalPorts()))
            {
                error = Translator.Tr("Unable to set password for module with HMI connections.");
                return false;
            }

            foreach (var macroFilter in program.Macrofilters
                .Where(m => m.ParentModule == module))
            {
                foreach (var variant in macroFilter.Variants)
                {
                    foreach (var section in variant.Sections)
                    {
                        if (!CanLockSection(module, ref error, section))
                            return false;
                    }
                }

                // The initialization section sits outside the variants, so it is checked
                // separately for each macrofilter.
                if (!CanLockSection(module, ref error, macroFilter.SectionInitialization))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// For each instance in the section, fails when its filter type is a macrofilter from
        /// another module, a queue access whose queue belongs elsewhere (a null queue passes), a
        /// global parameter access with an input or output parameter from another module, or when
        /// any connected input's source is a global parameter from another module.
        /// </summary>
        private static bool CanLockSection(ProgramModule module, ref string error, MacrofilterVariantSection section)
        {
            foreach (var instance in section.Instances)
            {
                var instanceMacrofilter = instance.FilterType as Macrofilter;

                if (instanceMacrofilter != null && instanceMacrofilter.ParentModule != module)
                {
                    error = Translator.Tr("Unable to lock module which uses macrofilters from different modules.");
                    return false;
                }

                var instanceQueue = instance.FilterType as QueueAccessRepoItem;
                if (instanceQueue != null && instanceQueue.Queue != null &&
                    instanceQueue.Queue.ParentModule != module)
                {
                    error = Translator.Tr("Unable to lock module which uses queues from different modules.");
                    return false;
                }

                var instanceParameter = instance.FilterType as GlobalParameterAccessRepoItem;
                if (instanceParameter != null)
                {
                    foreach (var input in instanceParameter.Inputs)
                        if (input.Parameter.ParentModule != module)
                        {
                            error =
                                Translator.Tr("Unable to lock module which uses global parameters from different modules.");
                            return false;
                        }

                    foreach (var output in instanceParameter.Outputs)
                        if (output.Parameter.ParentModule != module)
                        {
                            error =
                                Translator.Tr("Unable to lock module which uses global parameters from different modules.");
                            return false;
                        }
                }

                foreach (var input in instance.Inputs)
                    if (input.IsConnected)
                    {
                        GlobalParameterBase globalParameter = input.Connection.SourcePort as GlobalParameterBase;
                        if (globalParameter != null && globalParameter.ParentModule != module)
                        {
                            error =
                                Translator.Tr("Unable to lock module which uses global parameters from different modules.");
                            return false;
                        }
                    }
            }
            return true;
        }

        public void ClearPassword()
        {
            // Clears the hash through the setter, so the change is recorded like any other hash
            // change; the lock flag is left as it is.
            PasswordHash = null;
        }

        public void SetPassword(string password)
        {
            string error;
            // Refuses hashes on modules that couldn't be locked; setting the hash does not lock
            // the module itself.
            if (!CanLock(out error))
                throw new Exception(error);

            PasswordHash = ZENLEVIO.Common.Executor.ComputePasswordHash(password);
        }

        public bool TryUnlock(string password)
        {
            string checkPassword = ZENLEVIO.Common.Executor.ComputePasswordHash(password);
            // Only a matching hash clears the lock; the result reports the final state, so a
            // module that was already unlocked returns true whatever the password.
            if (passwordHash == checkPassword)
                IsLocked = false;

            return !IsLocked;
        }

        internal string GetModuleDirectory()
        {
            string moduleDirectory = null;
            try
            {
                // A relative path resolves against the process's current directory; any exception,
                // or a path without a directory, yields an empty string, never null.
                var pathInfo = new FileInfo(Path);
                if (pathInfo.Directory != null)
                    moduleDirectory = pathInfo.Directory.FullName;
            }
            catch { }

            return !string.IsNullOrEmpty(moduleDirectory) ? moduleDirectory : "";
        }

        public virtual ProgramModule CloneDeep(ProgramModel clonedParentModel)
        {
            if (clonedParentModel == null)
                throw new NullReferenceException("Parent model can't be null");
            return new ProgramModule(this, clonedParentModel);
        }

        public ProgramModule FindSibling(ProgramModel clonedModel)
        {
            // The main module maps to the clone's main module; others are matched by exact path,
            // and First throws InvalidOperationException if the clone has none with this path.
            if (ParentProgram.MainModule == this)
                return clonedModel.MainModule;

            return clonedModel.ModulesWithMain
                .First(m => m.Path == this.Path);
        }

        internal void RemoveUserTypes()
        {
            UserTypeRepository.RemoveModuleUserTypes(this);
        }

        internal void LoadUserTypesFromGarmetra(Garmetra.List types)
        {
            // Null types mean nothing to load; repository errors are logged, not rethrown, so
            // loading continues.
            if (types == null) return;

            try
            {
                UserTypeRepository.AddModuleUserTypes(types, this);
            }
            catch (Exception ex)
            {
                Log.Instance.WriteMessage(LogLevel.Error, Translator.Tr("Unable to open user module types: {0}", ex.Message));
            }
        }

        internal Garmetra.List SaveUserTypesToGarmetra()
        {
            // Serializes the module's user types from the repository into a Garmetra list.
            return UserTypeRepository.ToGarmetra(UserTypeRepository.GetModuleUserTypes(this));
        }


        internal bool CanAddMacro(Macrofilter macroType, out string error)
        {
            // An encrypted module accepts only macrofilters that already belong to it; others go
            // through the trial move check.
            if (IsEncrypted && macroType.ParentModule != this)
            {
                error = Translator.Tr("Unable to add macrofilter to encrypted module");
                return false;
            }

            return CanMoveElementToModule(macroType, out error);
        }

        public bool CanMoveElementToModule(Object objectToMove, out string error)
        {
            // The move is tried on the model from CreateModelDeepCopy: FindSibling maps this
            // module and the object into that model, the object's sibling is moved there, and
            // CanLock on the mapped module decides. Objects other than macrofilters, global
            // parameter ports and queues are not moved, so only this module's current lockability
            // is tested. Example: moving a macrofilter that instantiates a macrofilter from
            // another module fails with the macrofilters message.
            var newModel = ParentProgram.CreateModelDeepCopy();
            var targetModule = FindSibling(newModel);
            if (objectToMove is Macrofilter)
                (objectToMove as Macrofilter).FindSibling(newModel).SetModule(targetModule);
            else if (objectToMove is GlobalParameterPort)
                ((objectToMove as GlobalParameterPort).FindSibling(newModel) as GlobalParameterPort).SetModule(targetModule);
            else if (objectToMove is QueuePort)
                ((objectToMove as QueuePort).FindSibling(newModel) as QueuePort).SetModule(targetModule);

            if (targetModule.CanLock(out error))
                return true;

            return false;

        }
    }
}
