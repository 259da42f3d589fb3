/*
 * Error-level filter problem for a filter with no connected queue; FindSibling rebuilds it for the
 * corresponding filter in a cloned program model.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class InvalidQueueProblem : FilterProblem
    {
        public InvalidQueueProblem(FilterInstance filter) : base(filter, true,
            Translator.Tr("Filter has no connected queue"),
            ProgramProblemLevel.Error, Translator.Tr("Missing queue"))
        {
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            return new InvalidQueueProblem(this.Filter.FindSibling(clonedModel));
        }
    }
}
