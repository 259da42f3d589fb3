/*
 * Stands in for a module whose contents are not loaded: it reports IsLoaded false, always reports
 * exclusion from executables and generated code, and ignores assignments to those flags.
 */
using System;

namespace WelreVio.Program
{
    public class NotLoadedProgramModuleDummy : ProgramModule
    {
        public NotLoadedProgramModuleDummy(ProgramModel parent, string path) : base(parent, path, null)
        {
        }

        /// <summary>
        /// Chains to the three-argument base constructor, which starts the clone locked whenever
        /// the copied hash is non-empty.
        /// </summary>
        private NotLoadedProgramModuleDummy(NotLoadedProgramModuleDummy stencil, ProgramModel parentProgram)
            : base(parentProgram, stencil.Path, stencil.PasswordHash)
        {
        }

        public override bool ExcludeFromExecutable
        {
            get { return true; }
            set { }
        }

        public override bool ExcludeFromGeneratedCode
        {
            get { return true; }
            set { }
        }

        public override bool IsLoaded { get { return false; } }

        public override ProgramModule CloneDeep(ProgramModel clonedParentModel)
        {
            if (clonedParentModel == null)
                throw new NullReferenceException("Parent model can't be null");
            return new NotLoadedProgramModuleDummy(this, clonedParentModel);
        }
    }
}
