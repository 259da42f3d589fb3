/*
 * Reports an error-level program problem for an encrypted module that holds invalid elements, with
 * translated summary and detail texts naming the module; FindSibling rebuilds the same problem
 * around the matching module of a cloned model.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    public class EncryptedModuleProblem : ProgramProblem
    {
        public ProgramModule Module { get; }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            return new EncryptedModuleProblem(Module.FindSibling(clonedModel));
        }

        public EncryptedModuleProblem(ProgramModule module)
            : base(ProgramProblemLevel.Error, Translator.Tr("Encrypted module {0} contains invalid elements.", module.Name),
            string.Empty, true, module.ParentProgram, null,
            Translator.Tr("Project cannot be executed because encrypted module {0} contains invalid elements. Please contact with module supplier.", module.Name))
        {
            Module = module;
        }
    }
}
