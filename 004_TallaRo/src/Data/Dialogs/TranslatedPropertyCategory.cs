/*
 * PropertyCategory whose TranslatedTitle passes Title through Translator.Tr each time it is read.
 */
namespace TallaRo.Data.Dialogs {
    class TranslatedPropertyCategory : PropertyCategory {

        public string TranslatedTitle { get { return Translator.Tr(Title); } }

        public TranslatedPropertyCategory(string title) : base(title)
        { }
    }
}
