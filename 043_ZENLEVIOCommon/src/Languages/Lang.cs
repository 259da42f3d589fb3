/*
 * Serializable record of one language file: display name, help file name and its translation
 * items.
 */
using System;
using System.Collections.Generic;

namespace ZENLEVIO.Common.Languages
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{LanguageName}: {TranslationItems.Count} '{HelpFileName}'")]
    public struct Lang
    {
        public string LanguageName;
        public string HelpFileName;
        public List<LangItem> TranslationItems;
    }
}
