/*
 * Undo actions for a module's lock flag and password hash, plus a locator that reaches the module
 * through its program and path instead of holding the module object. Each action copies the
 * module's current value when constructed, and both Undo and Redo call Swap, which trades that
 * copy with the module's live value, so every call alternates between the two. The locator looks
 * the module up again on each GetModule call.
 */
using System;
using WelreVio.UndoEngine;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    internal class ProgamModuleLockedChangedUndoAction : UndoAction
    {
        private UndoProgramModuleLocator module;
        private bool lockedState;

        public override string Name
        {
            get { return "Lock Module Changed"; }
        }

        public ProgamModuleLockedChangedUndoAction(ProgramModule module)
        {
            this.module = new UndoProgramModuleLocator(module);
            // Taken before the change: the IsLocked setter builds this action ahead of assigning
            // the new value, so this is the value to restore.
            lockedState = module.IsLocked;
        }

        public void Swap()
        {
            // Example: stored false, module locked; after Swap the module is unlocked and true is
            // stored, and the next Swap locks it again.
            bool temp = module.GetModule().IsLocked;
            module.GetModule().IsLocked = lockedState;
            lockedState = temp;
        }

        public override object Undo()
        {
            Swap();
            return null;
        }

        public override object Redo()
        {
            Swap();
            return null;
        }
    }

    internal class ProgamModulePasswordHashChangedUndoAction : UndoAction
    {
        private UndoProgramModuleLocator module;
        private string hash;

        public override string Name
        {
            get { return "Module Password Changed"; }
        }

        public ProgamModulePasswordHashChangedUndoAction(ProgramModule module)
        {
            this.module = new UndoProgramModuleLocator(module);
            hash = module.PasswordHash;
        }

        public void Swap()
        {
            string temp = module.GetModule().PasswordHash;
            module.GetModule().PasswordHash = hash;
            hash = temp;
        }

        public override object Undo()
        {
            Swap();
            return null;
        }

        public override object Redo()
        {
            Swap();
            return null;
        }
    }

    internal class UndoProgramModuleLocator
    {
        private ProgramModel program;
        private string modulePath;

        public UndoProgramModuleLocator(ProgramModule module)
        {
            if (module == null) throw new ArgumentNullException("module");

            // The path is the only key kept, so a non-main module without one could never be found
            // again.
            if (module.ParentProgram == null || (string.IsNullOrEmpty(module.Path) && !module.IsMain))
                throw new ArgumentException("Invalid program module object passed to program module locator.");

            this.program = module.ParentProgram;
            // The main module is stored as a null path and resolved through MainModule.
            this.modulePath = module.IsMain ? null : module.Path;
        }

        public ProgramModel GetProgram()
        {
            return program;
        }

        public ProgramModule GetModule()
        {
            ProgramModule module;
            if (string.IsNullOrEmpty(modulePath))
                module = program.MainModule;
            else
                module = program.FindModuleByPath(modulePath);

            if (module == null)
                throw new InvalidOperationException(string.Format("Unable to locate module \"{0}\".", modulePath));

            return module;
        }

        protected bool Equals(UndoProgramModuleLocator other)
        {
            // Equal only for the same program instance and equal paths, main modules matching
            // through their shared null path.
            return other != null && ReferenceEquals(program, other.program) && string.Equals(modulePath, other.modulePath);
        }

        public override int GetHashCode()
        {
            return program.GetHashCode() ^ (modulePath != null ? modulePath.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoProgramModuleLocator);
        }
    }
}
