/*
 * Binds OcrTrainerForm and its Configuration to the plugin base and reports the one type name it
 * handles, "OcrModel", from a shared static list.
 */
using System;
using System.Linq;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    class PluginOcrTrain : PluginDialogBase<OcrTrainerForm, OcrTrainerForm.Configuration>
    {
        public static bool IsTypeSupported(string typeName)
        {
            // Contains uses default string equality, which is ordinal and case-sensitive, so
            // "ocrmodel" returns false.
            return supportedTypes.Contains(typeName);
        }

        public override string[] GetSupportedTypes()
        {
            return supportedTypes;
        }

        private static readonly string[] supportedTypes = { "OcrModel" };
    }
}
