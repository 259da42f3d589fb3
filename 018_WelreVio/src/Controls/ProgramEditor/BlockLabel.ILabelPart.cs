/*
 * Defines the common contract for the pieces of a block label, along with the part flags and
 * underline styles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        private interface ILabelPart
        {
            Rectangle Bounds { get; }

            /// <summary>
            /// Only ellipsable parts may be shrunk by BlockLabel when the label does not fit.
            /// </summary>
            bool IsEllipsable { get; }
            bool IsClipped { get; set; }
            void Paint(Font font, PaintEventArgs args);

            Point Location { get; set; }
            Size Size { get; set; }

            Color? BorderColor { get; set; }

            Color? BackgroundColor { get; set; }

            Padding Padding { get; }
        }

        [Flags]
        enum LabelProperties
        {
            None                = 0,
            Ellipseable         = 1,
            ExecutionMarker     = 2,
        }

        enum IndicationType
        {
            None,
            /// <summary>
            /// Plain draws a straight line under the part, and Squiggle draws a wavy one. None
            /// draws nothing.
            /// </summary>
            Plain,
            Squiggle
        }
    }
}
