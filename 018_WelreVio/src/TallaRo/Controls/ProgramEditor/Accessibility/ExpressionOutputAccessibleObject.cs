/*
 * Exposes one expression output row of a program canvas to accessibility clients. Its name comes
 * from the output's alias or name. Its screen bounds come from the row overlay, converted through
 * the owning canvas. Its text is the intellisense display text that belongs to this output.
 */
using WelreVio.Controls.ProgramEditor;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static WelreVio.Controls.ProgramEditor.ExpressionIntellisense;

namespace TallaRo.Controls.ProgramEditor.Accessibility
{
    internal class ExpressionOutputAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly ExpressionPresenter.ExpressionRowOverlay overlay;
        private readonly ExpressionIntellisense intellisense;
        private readonly Expression expression;
        private readonly ExpressionPresenter presenter;

        public ExpressionOutputAccessibleObject(Control ownerControl, ExpressionPresenter.ExpressionRowOverlay overlay, ExpressionIntellisense intellisense, Expression expression, ExpressionPresenter presenter)
            : base(ownerControl)
        {
            this.overlay = overlay;
            this.presenter = presenter;
            this.intellisense = intellisense;
            this.expression = expression;
        }

        public override AccessibleRole Role => AccessibleRole.Text;

        /// <summary>
        /// Overlay bounds are in canvas coordinates, so they are converted to screen coordinates,
        /// as accessibility clients expect.
        /// </summary>
        public override Rectangle Bounds => (this.Owner as ProgramCanvas).RectangleToScreen(overlay.Bounds, true);

        public override string Name
        {
            get
            {
                if (expression == null)
                    return string.Empty;

                return expression.Output.AliasOrName;
            }
            // The name is read-only, so any attempt to set it throws.
            set => throw new InvalidOperationException();
        }

        public Color? LabelColor
        {
            get
            {
                // Null when there is no expression or the expression has no label color.
                return expression?.LabelColor;
            }
        }


        public string Text
        {
            get
            {
                // Matches by reference to this exact output object, not by equality. If no entry
                // matches, the default pair gives a null text.
                return intellisense.GetDisplayTexts(presenter.FilterInstance).FirstOrDefault(kvp => ReferenceEquals(kvp.Key, expression.Output)).Value;
            }
        }
    }
}
