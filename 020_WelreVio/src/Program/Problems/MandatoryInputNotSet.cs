/*
 * Question-level problem for a mandatory filter input left without a non-default value; the
 * message names the input and its filter, and FindSibling casts the cloned port back to
 * FilterInstanceInput.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class MandatoryInputNotSet : PortProblem
    {
        public MandatoryInputNotSet(FilterInstanceInput port) :
            base(port, false, 
                Translator.Tr("Value of mandatory input {0} of filter {1} has not been defined.", port.Name, port.ParentFilter.Name),
                ProgramProblemLevel.Question,
                Translator.Tr("Execution of filter requires to set non-default value, but it was not set."), true, false)
        { }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            return new MandatoryInputNotSet(Port.FindSibling(clonedModel) as FilterInstanceInput);
        }
    }
}
