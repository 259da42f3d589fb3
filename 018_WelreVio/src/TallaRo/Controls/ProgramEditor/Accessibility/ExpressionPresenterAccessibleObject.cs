/*
 * Exposes an expression presenter on the program canvas as an accessible text element. Its
 * children are taken from the presenter as an accessibility host once, at construction. It reports
 * read-only while the presenter is inactive, and its text is the intellisense display text for the
 * presenter's filter instance.
 */
using WelreVio.Controls.ProgramEditor;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls.ProgramEditor.Accessibility
{
    internal class ExpressionPresenterAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly ExpressionIntellisense intellisense;
        private readonly ExpressionPresenter presenter;
        private readonly List<AccessibleObject> children;


        public IEnumerable<AccessibleObject> Children => children;

        public ExpressionPresenterAccessibleObject(Control ownerControl, ExpressionPresenter presenter, ExpressionIntellisense intellisense)
            : base(ownerControl)
        {
            this.intellisense = intellisense;
            this.presenter = presenter;
            // The child list is captured once here and never refreshed, so later changes to the
            // presenter's children are not reflected.
            children = ((IAccessibleHost)presenter).GetChildren();
        }

        public override Rectangle Bounds => (this.Owner as ProgramCanvas).RectangleToScreen(presenter.Bounds, true);

        public override int GetChildCount()
        {
            return children.Count;
        }

        public override AccessibleObject GetChild(int index)
        {
            // An index outside the captured list throws from the list indexer.
            return children[index];
        }


        public override string Name
        {
            get => "ExpressionPresenter";
            // The name is fixed, and setting it throws.
            set => throw new System.InvalidOperationException();
        }

        public override AccessibleStates State
        {
            get
            {
                var states = AccessibleStates.None;
                // An inactive presenter is reported as read-only; an active one reports no states.
                if (!presenter.Active)
                    states |= AccessibleStates.ReadOnly;
                return states;
            }
        }

        public string Text
        {
            get
            {
                return intellisense.GetDisplayText(presenter.FilterInstance);
            }
        }

        public override AccessibleRole Role => AccessibleRole.Text;
    }
}
