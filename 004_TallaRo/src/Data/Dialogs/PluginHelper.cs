using System;

namespace TallaRo.Data.Dialogs {
    static class PluginHelper {

        public static string GenerateNewFileName(string type)
        {
            // The first 8 characters of a GUID give a short name such as "1a2b3c4d.type.avconfig".
            return $"{Guid.NewGuid().ToString().Substring(0, 8)}.{type}.avconfig";
        }


        /// <summary>
        /// Translates message using Translator static class
        /// </summary>
        /// <param name="msg">Text to translate</param>
        /// <returns>Translated text</returns>
        public static string Tr(string msg)
        {
            // Forwards to Translator so plugin code uses one short call.
            return Translator.Tr(msg);
        }
    }
}
