/*
 * Sends a request whose XML message asks for information about a single path.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal class ObtainResultRequest : SendStringRequest
    {
        public ObtainResultRequest(string path) : base(BuildMessage(path))
        {
        }

        private static string BuildMessage(string path)
        {
            // SecurityElement.Escape turns &, <, >, quotes and apostrophes into entities so the
            // path cannot break the XML, e.g. "a&b" becomes "a&amp;b".
            return "<ObtainInformation><Path>" + System.Security.SecurityElement.Escape(path) + "</Path></ObtainInformation>";
        }
    }
}
