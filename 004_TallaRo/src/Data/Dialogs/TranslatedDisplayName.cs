/*
 * Display-name attribute whose DisplayName returns the stored text unchanged, while TranslatedName
 * passes the same text through Translator.Tr on every read.
 */
using System.ComponentModel;

namespace TallaRo.Data.Dialogs {
    class TranslatedDisplayName : DisplayNameAttribute {

        private readonly string displayName;

        public TranslatedDisplayName(string displayName) {
            this.displayName = displayName;
        }

        public override string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public string TranslatedName { get { return Translator.Tr(displayName); } }
    }
}
