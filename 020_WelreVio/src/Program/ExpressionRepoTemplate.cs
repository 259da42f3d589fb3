/*
 * Expression repository item whose Name is fixed at construction, listed under "Basic::Formulas"
 * in the standard library with a translated tip; CustomFiltersRepo creates one named "Empty
 * Formula".
 */
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    internal class ExpressionRepoTemplate : Expressions.ExpressionRepoItem
    {
        readonly string name;

        public ExpressionRepoTemplate(string name)
        {
            this.name = name;
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override string Category
        {
            get { return "Basic::Formulas"; }
        }

        public override string Tip
        {
            get { return Translator.Tr("Filter with editable arithmetic and logic expressions."); }
        }

        public override string LibraryCategoryName
        {
            get { return "Standard Library"; }
        }
    }
}
