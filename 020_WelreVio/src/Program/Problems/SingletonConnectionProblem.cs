/*
 * Error-level port problem for a singleton connection on a port that forbids it; FindSibling
 * rebuilds it for the matching port in a cloned model.
 */
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
    public class SingletonConnectionProblem : PortProblem
    {
        public SingletonConnectionProblem(Port port) : base(port, true, GetProblemDescription(port), 
            ProgramProblemLevel.Error, Translator.Tr("Singleton connection is not allowed for this port."), 
            true, false)
        { }
        /// <summary>
        /// Ports belonging to a filter instance also name that filter in the message; other ports
        /// give only their own name.
        /// </summary>
        private static string GetProblemDescription(Port port)
        {
            if (port is IFilterInstancePort filterInstancePort)
            {
                return Translator.Tr("Singleton connection is not allowed for port {0} of filter {1}.", port.Name, filterInstancePort.ParentFilter.Name);
            }
            return Translator.Tr("Singleton connection is not allowed for port {0}.", port.Name);
        }

        public override IProgramProblem FindSibling(ProgramModel clonedModel)
        {
            Port sibling = Port.FindSibling(clonedModel);
            return new SingletonConnectionProblem(sibling);
        }

    }
}
