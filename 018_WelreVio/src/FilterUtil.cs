using System.IO;
using WelreVio.Program;

namespace WelreVio
{
    internal static class FilterUtil
    {
        /// <summary>
        /// A plugin is located when the file its invocation names exists.
        /// </summary>
        public static bool IsLocatedPlugin(MacrofilterInvocation invocation)
        {
            return !string.IsNullOrEmpty(invocation.PluginPath) && File.Exists(invocation.PluginPath);
        }
    }
}
