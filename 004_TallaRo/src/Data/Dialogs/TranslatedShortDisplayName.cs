/*
 * Attribute storing a short display name; ShortDisplayName returns it as given, while
 * TranslatedShortName passes it through Translator.Tr on every read.
 */
using System;

namespace TallaRo.Data.Dialogs
{
    class TranslatedShortDisplayName : Attribute
    {
        private readonly string displayName;

        public TranslatedShortDisplayName(string displayName)
        {
            this.displayName = displayName;
        }

        public string ShortDisplayName
        {
            get
            {
                return displayName;
            }
        }

        public string TranslatedShortName { get { return Translator.Tr(displayName); } }
    }
}
