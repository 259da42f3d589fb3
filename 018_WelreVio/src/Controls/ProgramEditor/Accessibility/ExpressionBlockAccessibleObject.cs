/*
 * Exposes an expression block's rows to accessibility by finding the first presenter child and
 * listing that presenter's output children. Rows is rebuilt on each read and needs a presenter
 * child, because ExpressionPresenter is null without one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls.ProgramEditor.Accessibility;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    internal class ExpressionBlockAccessibleObject : InstanceBlockAccessibleObject
    {
        public ExpressionPresenterAccessibleObject ExpressionPresenter =>
            Children.OfType<ExpressionPresenterAccessibleObject>().FirstOrDefault();

        public List<ExpressionOutputAccessibleObject> Rows =>
            ExpressionPresenter.Children.OfType<ExpressionOutputAccessibleObject>().ToList();

        public int RowCount => Rows.Count;

        public ExpressionBlockAccessibleObject(InstanceBlock block, Control ownerControl) 
            : base(block, ownerControl)
        {
        }
    }
}
