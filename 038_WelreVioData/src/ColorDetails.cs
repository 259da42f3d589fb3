/*
 * Shows one pixel value as a coloured swatch followed by text, or shows an offset or a dash, and
 * lets the user copy or drag that pixel. SetValue(Pixel...) stores the pixel. It paints the swatch
 * from the first three components, clamped to 0–255, and formats the label text by depth and
 * number type. The stored pixel is the state that FillColorDataObject reads on both ways out. A
 * left-press on the swatch or label followed by a move past the system drag distance starts a copy
 * drag. The inherited copy button reaches the same data through OnCopied.
 */
using WelreVio.Program;

using BravaRex;
using ZENLEVIO.Common;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Size = System.Drawing.Size;

namespace WelreVio.Data
{
    internal class ColorDetails : ValueDetails
    {
        #region Constructors

        public ColorDetails(DataViewBase parentView)
            : base(parentView)
        {
            colorBox = new ColorElement(this);
        }

        #endregion Constructors

        #region Methods

        public void SetValue(Pixel pixelColor, int depth, PlainType type, bool postprocessingEnabled)
        {
            // Returns early when pixelColor equals the pixel already shown, so a call that changes
            // only depth, type or postprocessingEnabled keeps the previous text.
            if (pixel.HasValue && pixel.Value == pixelColor)
            {
                return;
            }

            pixel = pixelColor;
            // The swatch always uses X, Y and Z whatever the depth, each clamped by
            // ConvertAvlPixelValue.
            colorBox.Color = AvlPixelToColor(pixelColor);
            string valueString = string.Empty;
            // Real types print each component with Garmetra.Formatter.FloatFormat. A depth outside
            // 1–4 leaves the text empty in both branches.
            if( type == PlainType.Real )
            {
                switch (depth)
                {
                    case 1:
                        valueString = string.Format("V:{0}", pixelColor.X.ToString(Garmetra.Formatter.FloatFormat));
                        break;
                    case 2:
                        valueString = string.Format("X:{0}  Y:{1}", 
                                                    pixelColor.X.ToString(Garmetra.Formatter.FloatFormat),
                                                    pixelColor.Y.ToString(Garmetra.Formatter.FloatFormat));
                        break;
                    case 3:
                        valueString = string.Format("R:{0}  G:{1}  B:{2}", 
                                                    pixelColor.X.ToString(Garmetra.Formatter.FloatFormat), 
                                                    pixelColor.Y.ToString(Garmetra.Formatter.FloatFormat), 
                                                    pixelColor.Z.ToString(Garmetra.Formatter.FloatFormat));
                        break;
                    case 4:
                        valueString = string.Format("R:{0} G:{1} B:{2} A:{3}",
                                                    pixelColor.X.ToString(Garmetra.Formatter.FloatFormat),
                                                    pixelColor.Y.ToString(Garmetra.Formatter.FloatFormat),
                                                    pixelColor.Z.ToString(Garmetra.Formatter.FloatFormat),
                                                    pixelColor.W.ToString(Garmetra.Formatter.FloatFormat));
                        break;
                }
            }
            else
            {
                // Non-real types cast each component to int, truncating toward zero, so depth 3
                // with (12.7, 40, 255.9) gives "R:12  G:40  B:255".
                switch (depth)
                {
                    case 1:
                        valueString = string.Format("V:{0}", 
                                                    (int) pixelColor.X);
                        break;
                    case 2:
                        valueString = string.Format("X:{0}  Y:{1}",
                                                    (int)pixelColor.X, 
                                                    (int)pixelColor.Y);
                        break;
                    case 3:
                        valueString = string.Format("R:{0}  G:{1}  B:{2}",
                                                    (int)pixelColor.X,
                                                    (int)pixelColor.Y,
                                                    (int)pixelColor.Z);
                        break;
                    case 4:
                        valueString = string.Format("R:{0} G:{1} B:{2} A:{3}",
                                                    (int)pixelColor.X,
                                                    (int)pixelColor.Y,
                                                    (int)pixelColor.Z,
                                                    (int)pixelColor.W);
                        break;
                }
            }

            // The translated "original image" note is appended in parentheses only to non-empty
            // text, e.g. "V:7 (original image)" with an untranslated UI.
            if (!string.IsNullOrEmpty(valueString) & postprocessingEnabled)
            {
                valueString = string.Format("{0} ({1})", valueString, Translator.Tr("original image"));
            }

            Value = valueString;
        }

        /// <summary>
        /// Shows a displacement instead of a pixel, e.g. "ΔX:1.50  ΔY:-0.25". Clearing pixel makes
        /// CreateColorData return null, so a copy then carries only the text and a drag carries no
        /// data.
        /// </summary>
        public void SetValue(SizeF offset)
        {
            pixel = null;
            colorBox.Color = System.Drawing.Color.Empty;
            Value = string.Format("ΔX:{0:F2}  ΔY:{1:F2}", offset.Width, offset.Height);
        }

        /// <summary>
        /// Returns to the idle state: no pixel, an empty swatch that Paint draws as an outline
        /// only, and a dash as text.
        /// </summary>
        public void ResetValue()
        {
            pixel = null;
            colorBox.Color = System.Drawing.Color.Empty;
            Value = "-";
        }

        /// <summary>
        /// Maps a component to a byte for System.Drawing. NaN, infinities and negatives give 0,
        /// values above 255 give 255, and others are truncated, so 12.7 gives 12 and 300 gives 255.
        /// </summary>
        private static int ConvertAvlPixelValue(double v)
        {
            if (double.IsInfinity(v) || double.IsNaN(v) || v < 0)
            {
                return 0;
            }
            if (v > 255)
            {
                return 255;
            }
            return System.Math.Max(0, System.Math.Min(255, (int)v));
        }

        /// <summary>
        /// FromArgb with three arguments yields an opaque colour, so W never affects the swatch.
        /// </summary>
        private static System.Drawing.Color AvlPixelToColor(Pixel value)
        {
            return System.Drawing.Color.FromArgb(ConvertAvlPixelValue(value.X),
                                                 ConvertAvlPixelValue(value.Y),
                                                 ConvertAvlPixelValue(value.Z));
        }

        protected override IEnumerable<DetailsElement> Elements
        {
            get
            {
                // The swatch comes first, so ValueDetails.OnLayout places it at the left edge
                // before the label, and ViewDetails offers it mouse presses first.
                yield return colorBox;
                foreach (var e in base.Elements)
                {
                    yield return e;
                }
            }
        }

        /// <summary>
        /// The press location is kept only for the left button; OnMouseMove measures drag distance
        /// from it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                mouseDownLocation = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if( e.Button == MouseButtons.Left )
            {
                // A drag starts only once the pointer has moved at least the system drag size on
                // either axis, e.g. 4 pixels with a 4×4 drag size, so a plain click never begins
                // one.
                if( System.Math.Abs(e.Location.X - mouseDownLocation.X) >= SystemInformation.DragSize.Width || System.Math.Abs(e.Location.Y - mouseDownLocation.Y) >= SystemInformation.DragSize.Height)
                {
                    // Only a press that began on the swatch or the value label counts, so presses
                    // on the buttons never start a drag.
                    if( colorBox.Bounds.Contains(mouseDownLocation) || ValueLabel.Bounds.Contains(mouseDownLocation) )
                    {
                        IDataObject dataObject = new DataObject();
                        FillColorDataObject(dataObject);

                        if( dataObject != null )
                        {
                            DoDragDrop( dataObject, DragDropEffects.Copy );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the swatch's 30 pixels to the base width, takes the taller of the two heights, and
        /// enforces a width of at least 180. For example, a base width of 142 becomes 172 and is
        /// then raised to 180.
        /// </summary>
        public override Size GetPreferredSize()
        {
            if( IsDisposed || Disposing )
            {
                return Size.Empty;
            }

            Size size = base.GetPreferredSize();
            var colorBoxSize = colorBox.GetPreferredSize();
            size.Width += colorBoxSize.Width;
            size.Height = System.Math.Max(size.Height, colorBoxSize.Height);
            if (size.Width < MinimalWidth)
            {
                size.Width = MinimalWidth;
            }
            return size;
        }

        /// <summary>
        /// When a pixel is held, adds three formats: whatever CopyHelper writes for the struct, a
        /// Tuple tagged "Pixel" holding the struct, and the label text. Without a pixel nothing is
        /// added.
        /// </summary>
        private void FillColorDataObject(IDataObject dataObject)
        {
            Garmetra.Data colorData = CreateColorData();
            if( colorData != null )
            {
                CopyHelper.FillDataObject(colorData, colorData.Type, dataObject);
                dataObject.SetData(typeof(Tuple<string, Garmetra.Data>), new Tuple<string, Garmetra.Data>("Pixel", colorData));
                dataObject.SetData(DataFormats.Text, Value);
            }
        }

        /// <summary>
        /// Builds a value of the environment's "Pixel" type and copies all four components into its
        /// real fields X, Y, Z and W. Returns null when no pixel is shown.
        /// </summary>
        private Garmetra.Data CreateColorData()
        {
            if( pixel != null )
            {
                Garmetra.Type type = Garmetra.Type.Env.GetType("Pixel");
                Garmetra.Struct s = type.NewData().asStruct();

                s["X"].asReal().Value = pixel.Value.X;
                s["Y"].asReal().Value = pixel.Value.Y;
                s["Z"].asReal().Value = pixel.Value.Z;
                s["W"].asReal().Value = pixel.Value.W;

                return s;
            }
            return null;
        }

        /// <summary>
        /// The base call raises Copied and sets the text first. The pixel formats are then added to
        /// the same data object, so the copy button's clipboard data matches a drag's.
        /// </summary>
        protected override void OnCopied(ToolCopyEventArgs args)
        {
            base.OnCopied(args);
            FillColorDataObject(args.DataObject);
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Draws a filled colour swatch with a black outline; it takes no mouse input of its own
        /// and has a fixed preferred size.
        /// </summary>
        protected class ColorElement : DetailsElement
        {
            #region Constructors

            public ColorElement(ViewDetails parent)
                : base(parent)
            {
            }

            #endregion Constructors

            #region Properties

            public Color Color
            {
                get { return color; }
                // Repaints only on an actual change, so repeated SetValue calls with the same
                // colour cause no redraw.
                set
                {
                    if (color != value)
                    {
                        color = value;
                        Invalidate();
                    }
                }
            }

            #endregion Properties

            #region Methods

            public override Size GetPreferredSize()
            {
                // A constant 30×10, with no DPI scaling applied.
                return new Size(30, 10);
            }

            public override void Paint(PaintEventArgs e)
            {
                if (!Bounds.IntersectsWith(e.ClipRectangle))
                {
                    return;
                }

                Rectangle rect = Bounds;
                // DrawRectangle with a one-pixel pen covers one pixel more than the rectangle's
                // height, so shrinking the height keeps the bottom border inside Bounds.
                rect.Height -= 1;
                // Color.Empty, set by ResetValue and the offset overload, leaves the swatch
                // unfilled, with only the outline.
                if (!color.IsEmpty)
                {
                    using (var br = new SolidBrush(color))
                    {
                        e.Graphics.FillRectangle(br, rect);
                    }
                }
                e.Graphics.DrawRectangle(Pens.Black, rect);
            }

            #endregion Methods

            #region Fields

            private Color color;

            #endregion Fields
        }

        private const int MinimalWidth = 180;
        private ColorElement colorBox;
        private Point mouseDownLocation;
        /// <summary>
        /// Null means no pixel is shown, as after ResetValue or an offset. This drops the pixel
        /// formats from copy and drag and makes the next SetValue always update.
        /// </summary>
        private Pixel? pixel;

        #endregion Fields
    }
}
