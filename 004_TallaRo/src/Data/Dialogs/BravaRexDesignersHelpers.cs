/*
 * Decides once per process whether the program is running inside the designers host, and caches
 * the answer in a nullable flag.
 */
using System.IO;
using System.Reflection;

namespace TallaRo.Data.Dialogs
{
    internal static class BravaRexDesignersHelpers
    {
        private static bool? isBravaRexDesigners;

        internal static bool IsPartOfBravaRexDesigners()
        {
            // A null cache means the check has not run yet; later calls return the cached result.
            if (!isBravaRexDesigners.HasValue)
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly == null || string.IsNullOrEmpty(entryAssembly.Location))
                    isBravaRexDesigners = false;
                else
                {
                    isBravaRexDesigners = false;
                    var directory = Path.GetDirectoryName(entryAssembly.Location);
                    if (directory != null)
                    {
                        var translatorPath = Path.Combine(directory, "FP.Common.Translator.dll");
                        // Returns true only when the entry assembly has a file location and the
                        // translator DLL named here is absent from its directory. With no entry
                        // assembly or no location the result is false.
                        isBravaRexDesigners = !File.Exists(translatorPath);
                    }
                }
            }
            return isBravaRexDesigners ?? false;
        }
    }
}
