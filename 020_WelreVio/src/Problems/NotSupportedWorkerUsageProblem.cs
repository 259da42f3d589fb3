/*
 * Builds an error-level problem saying a macrofilter is used as a worker task, which the
 * translated message says this edition does not support. The message is prefixed with the
 * macrofilter's name and placed in its parent module. FindSibling rebuilds the same problem
 * against the macrofilter's counterpart in a cloned model.
 */
using System.Linq;
using WelreVio.Program;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Problems
{
    internal class NotSupportedWorkerUsageProblem : ProgramProblem
    {
        public NotSupportedWorkerUsageProblem(Macrofilter macrofilter)
            : base(ProgramProblemLevel.Error,
                macrofilter.Name + ": " + Tr("Worker Task is not supported in SMART Edition."),
                macrofilter.ParentModule.Name,
                true,
                macrofilter.ParentProgram,
                macrofilter.Variants.FirstOrDefault(),
                TrContext("Instance of Worker Task in SMART Edition error.", "Tooltip for icon"),
                false)
        {
            Macrofilter = macrofilter;
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            return new NotSupportedWorkerUsageProblem(Macrofilter.FindSibling(clonedModel));
        }

        public Macrofilter Macrofilter { get; private set; }
    }
}
