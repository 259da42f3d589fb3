using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
    /// <summary>
    /// A cell element with a tool tip.
    /// </summary>
    public interface IHintableCellElement
    {
        string Hint { get; }
    }

    /// <summary>
    /// One piece of an <see cref="ElementsGridColumn"/> cell, laid out left to right.
    /// </summary>
    public abstract class CellElement
    {
        private Size size;

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// A docked element takes the width the other elements leave.
        /// </summary>
        public bool Docked { get; set; }

        public Padding Margin { get; set; }

        /// <summary>
        /// Size given by the layout (measured, or stretched when docked).
        /// </summary>
        public Size Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    OnSizeChanged();
                }
            }
        }

        public abstract Size GetSize(Graphics graphics, Font font);

        public abstract void Paint(PaintEventArgs e, Font font, Color textColor, Rectangle rect);

        protected virtual void OnSizeChanged()
        {
        }
    }

    /// <summary>
    /// A cell element edited through a control put over it while editing.
    /// </summary>
    public abstract class ControlCellElement : CellElement, IHintableCellElement
    {
        /// <summary>
        /// Raised when the element's value changes.
        /// </summary>
        public event Action Changed;

        public string Hint { get; set; }

        /// <summary>
        /// The editing control, while editing.
        /// </summary>
        public Control Control { get; private set; }

        public bool IsEditing => Control != null;

        protected abstract Control CreateControl(Point location, Control parentControl);

        /// <summary>
        /// Takes the editor's value; false when it was refused.
        /// </summary>
        protected virtual bool OnAcceptPendingChanges()
        {
            return true;
        }

        protected virtual void OnDeactivated()
        {
        }

        protected void OnChanged()
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Creates the editing control at <paramref name="location"/> (control coordinates of
        /// <paramref name="parentControl"/>); editing ends when the control loses focus.
        /// </summary>
        public Control Activate(Point location, Control parentControl)
        {
            Deactivate(true);
            Control control = CreateControl(location, parentControl);
            control.Enabled = Enabled;
            Control = control;
            // Handlers the element added in CreateControl run first; the control is removed
            // after the focus change has finished.
            control.Leave += (s, e) => parentControl.BeginInvoke(new Action(() => Deactivate(false)));
            return control;
        }

        /// <summary>
        /// Ends editing. Without <paramref name="force"/> a refused value keeps the editor open
        /// and false is returned.
        /// </summary>
        public bool Deactivate(bool force)
        {
            Control control = Control;
            if (control == null)
                return true;
            if (!OnAcceptPendingChanges() && !force)
                return false;

            Control = null;
            Control parent = control.Parent;
            parent?.Controls.Remove(control);
            control.Dispose();
            parent?.Invalidate();
            OnDeactivated();
            return true;
        }
    }

    /// <summary>
    /// Plain text.
    /// </summary>
    public class LabelElement : CellElement
    {
        public string Text { get; }

        public LabelElement(string text)
        {
            Text = text;
        }

        public override Size GetSize(Graphics graphics, Font font)
        {
            return TextRenderer.MeasureText(graphics, Text ?? string.Empty, font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
        }

        public override void Paint(PaintEventArgs e, Font font, Color textColor, Rectangle rect)
        {
            TextRenderer.DrawText(e.Graphics, Text, font, rect, Enabled ? textColor : SystemColors.GrayText, Color.Transparent,
                TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis
                | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
        }
    }

    /// <summary>
    /// The plus/minus box of an expandable row; a hidden one keeps its place in the layout.
    /// </summary>
    public class ExpanderElement : CellElement
    {
        public bool Visible { get; set; } = true;

        public bool Expanded { get; set; }

        public ExpanderElement()
        {
            Margin = new Padding(0, 0, HighDPIHelper.Rescale(3), 0);
        }

        public override Size GetSize(Graphics graphics, Font font)
        {
            return new Size(HighDPIHelper.Rescale(9), font.Height);
        }

        public override void Paint(PaintEventArgs e, Font font, Color textColor, Rectangle rect)
        {
            if (!Visible)
                return;

            int side = Math.Min(rect.Width, HighDPIHelper.Rescale(9)) - 1;
            Rectangle box = new Rectangle(rect.X, rect.Y + (rect.Height - side) / 2, side, side);
            e.Graphics.FillRectangle(SystemBrushes.Window, box);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, box);

            int middleY = box.Y + side / 2;
            int middleX = box.X + side / 2;
            int inset = Math.Max(2, side / 4);
            e.Graphics.DrawLine(SystemPens.ControlText, box.X + inset, middleY, box.Right - inset, middleY);
            if (!Expanded)
                e.Graphics.DrawLine(SystemPens.ControlText, middleX, box.Y + inset, middleX, box.Bottom - inset);
        }
    }

    /// <summary>
    /// An information icon whose tool tip is <see cref="Hint"/>.
    /// </summary>
    public class InfoTipElement : CellElement, IHintableCellElement
    {
        public string Hint { get; }

        public InfoTipElement(string hint)
        {
            Hint = hint;
        }

        public override Size GetSize(Graphics graphics, Font font)
        {
            return new Size(font.Height, font.Height);
        }

        public override void Paint(PaintEventArgs e, Font font, Color textColor, Rectangle rect)
        {
            int side = Math.Min(rect.Width, rect.Height);
            e.Graphics.DrawIcon(SystemIcons.Information, new Rectangle(rect.X, rect.Y + (rect.Height - side) / 2, side, side));
        }
    }
}
