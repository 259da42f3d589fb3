/*
 * Error-level port problem whose message names the unresolved data type when one is known;
 * FindSibling re-creates it for the matching port in a cloned model.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class InvalidPortDescription : PortProblem
    {
        public InvalidPortDescription(Port port) : base(port, true, GetProblemDescription(port), ProgramProblemLevel.Error, 
            Translator.TrContext("Invalid port error", "Tooltip for icon"), false, false)
        { }

        /// <summary>
        /// Falls back to a generic message when the port has no data type or its type is valid.
        /// </summary>
        private static string GetProblemDescription(Port port)
        {
            if (port.DataType != null && !port.DataType.IsValid)
            {
                return Translator.Tr("Port type '{0}' is not valid or could not be found.", port.DataType.GetTypeName());
            }
            return Translator.Tr("Invalid port");
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            Port sibling = Port.FindSibling(clonedModel);
            return new InvalidPortDescription(sibling);
        }
    }
}
