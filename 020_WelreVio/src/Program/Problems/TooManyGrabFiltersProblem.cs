/*
 * Error-level filter problem stating that only one image-grabbing filter instance is allowed;
 * FindSibling rebuilds it around the corresponding filter in a cloned program model.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class TooManyGrabFiltersProblem : FilterProblem
    {
        public TooManyGrabFiltersProblem(FilterInstance filter) : base(filter, true,
            Translator.Tr("Only one instance of filter able to grab image from camera is allowed in SMART edition."),
            ProgramProblemLevel.Error, Translator.TrContext("Too many grab filters error", "Tooltip for icon"))
        {
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            return new TooManyGrabFiltersProblem(this.Filter.FindSibling(clonedModel));
        }
    }
}
