/*
 * Completes the classification editor by routing the ISamplesEditor interface's Invalidate and
 * Focus to the control's own methods, and defines small drawing helpers. A combo-box item pairs a
 * class name with a color and a ready-made brush. The shape classes each own a shadow pen and a
 * line pen and draw their outline twice, shadow first, then line. The dashed shapes copy pen
 * colors and widths from the display, while the frame rectangle takes its colors from the caller
 * and only the widths from the display. Each shape class releases its two pens in Dispose.
 */
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs.DeepLearning;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Shapes;
using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class ClassificationEditor : SampleEditorBase, IClassificationEditor, ISamplesEditor
    {
        /// <summary>
        /// Explicit interface implementation, so code holding an ISamplesEditor reaches the
        /// control's own Invalidate.
        /// </summary>
        void ISamplesEditor.Invalidate()
        {
            Invalidate();
        }

        bool ISamplesEditor.Focus()
        {
            return Focus();
        }
    }

    class ClassComboBoxItem
    {
        public readonly string Name;
        public readonly Color Color;
        public readonly Brush Brush;

        public ClassComboBoxItem(string name, Color color)
        {
            Name = name;
            Color = color;
            // The brush is built once per item so drawing code can reuse it instead of creating
            // one per paint.
            Brush = new SolidBrush(color);
        }

        /// <summary>
        /// List controls show this text, so the item appears as its class name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    class DashedRectangle : Shapes.Rectangle, System.IDisposable
    {
        readonly Pen shadowPen;
        readonly Pen linePen;

        public DashedRectangle(IDisplay display)
            : base(display)
        {
            shadowPen = new Pen(Display.ShadowPen.Color, Display.ShadowPen.Width);
            linePen = new Pen(Display.ShapePen.Color, Display.ShapePen.Width);
            // Dash and gap are each four times the pen width; the shadow pen stays solid, so the
            // dashes sit on an unbroken shadow.
            linePen.DashPattern = new float[] { 4, 4 };
        }

        public override void Paint(System.Windows.Forms.PaintEventArgs e, WelreVio.Data.CoordinateSystemResource system)
        {
            // Shadow first so the line pen paints over it.
            Paint(e, shadowPen, system);
            Paint(e, linePen, system);
        }

        public void Dispose()
        {
            shadowPen.Dispose();
            linePen.Dispose();
        }
    }

    class FrameRectangle : Shapes.Rectangle, System.IDisposable
    {
        readonly Pen shadowPen;
        readonly Pen linePen;
        public FrameRectangle(IDisplay display, Color frame, Color shadow)
            : base(display)
        {
            shadowPen = new Pen(shadow, Display.ShadowPen.Width);
            linePen = new Pen(frame, Display.ShapePen.Width);
        }
        /// <summary>
        /// Resets to the identity transform so the base draws without the canvas zoom and pan, then
        /// restores the matrix for later painting on the same Graphics.
        /// </summary>
        public override void Paint(System.Windows.Forms.PaintEventArgs e)
        {
            var savedMatrix = e.Graphics.Transform;
            e.Graphics.ResetTransform();
            base.Paint(e);
            e.Graphics.Transform = savedMatrix;
        }

        public override void Paint(System.Windows.Forms.PaintEventArgs e, WelreVio.Data.CoordinateSystemResource system)
        {
            Paint(e, shadowPen, system);
            Paint(e, linePen, system);
        }

        public void Dispose()
        {
            shadowPen.Dispose();
            linePen.Dispose();
        }
    }

    class DashedEllipse : EllipseRectangle, System.IDisposable
    {
        readonly Pen shadowPen;
        readonly Pen linePen;

        public DashedEllipse(IDisplay display)
            : base(display)
        {
            shadowPen = new Pen(Display.ShadowPen.Color, Display.ShadowPen.Width);
            linePen = new Pen(Display.ShapePen.Color, Display.ShapePen.Width);
            linePen.DashPattern = new float[] { 4, 4 };
        }

        public override void Paint(System.Windows.Forms.PaintEventArgs e, WelreVio.Data.CoordinateSystemResource system)
        {
            Paint(e, shadowPen, system);
            Paint(e, linePen, system);
        }

        public void Dispose()
        {
            shadowPen.Dispose();
            linePen.Dispose();
        }
    }
}
