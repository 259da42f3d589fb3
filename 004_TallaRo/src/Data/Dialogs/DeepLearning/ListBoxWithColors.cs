/*
 * Draws a list box whose items are color and text pairs. Each row can show a keyboard badge for
 * the first ten rows, an optional index column, a color swatch and the text. UpdateList keeps the
 * item count equal to an outside element count by adding placeholder wrappers or trimming from the
 * end. Pressing Delete raises RemoveElementRequested instead of the normal key-up handling, so the
 * owner decides what to remove.
 */
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class ListBoxWithColors : ListBox
    {
        /// <summary>
        /// Starts with an empty handler, so it can be invoked without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action RemoveElementRequested = () => { };

        /// <summary>
        /// Text is vertically centered and left-aligned, and is cut with an ellipsis when it is too
        /// wide; the second format centers the badge digit.
        /// </summary>
        readonly StringFormat textStyle;
        readonly StringFormat centeredText;
        /// <summary>
        /// Width of one digit in the default font, measured once; the index column uses it per
        /// digit.
        /// </summary>
        readonly int baseFontWidth;

        public ListBoxWithColors() : base()
        {
            textStyle = new StringFormat();
            textStyle.LineAlignment = StringAlignment.Center;
            textStyle.Alignment = StringAlignment.Near;
            textStyle.Trimming = StringTrimming.EllipsisCharacter;
            textStyle.FormatFlags = StringFormatFlags.LineLimit;

            centeredText = new StringFormat();
            centeredText.LineAlignment = StringAlignment.Center;
            centeredText.Alignment = StringAlignment.Center;

            // Owner-drawn with variable height, so OnMeasureItem sets each row's height and
            // OnDrawItem paints it.
            DrawMode = DrawMode.OwnerDrawVariable;

            using (Graphics g = this.CreateGraphics())
            {
                baseFontWidth = (int)g.MeasureString("0", DefaultFont).Width;
            }
        }

        protected override void Dispose(bool disposing)
        {
            textStyle?.Dispose();
            centeredText?.Dispose();
            base.Dispose(disposing);
        }

        public bool IndexColumnVisible { get; set; }

        [DefaultValue(false)]
        public bool DrawShortcutsIcons { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            e.DrawBackground();
            // A disabled list also gets a focus rectangle drawn over its background.
            if (!this.Enabled) e.DrawFocusRectangle();

            // Index -1 occurs when there is no item to draw; the designer view draws only the
            // background.
            if (e.Index == -1) return;
            if (this.DesignMode) return;

            {
                var rect = e.Bounds;
                var cpair = (Items[e.Index] as ColorTextPair);
                Padding polyPadding = HighDPIHelper.Rescale(new Padding(2, 1, 1, 1));
                // The badge width is reserved whenever badges are on, even for rows past the
                // tenth, so swatches and text stay aligned in every row.
                int polyWidth = DrawShortcutsIcons ? rect.Height + polyPadding.Horizontal : 0;
                
                if(DrawShortcutsIcons && e.Index < 10)
                {
                    // Square badge whose side equals the row height minus the vertical padding.
                    Rectangle key = new Rectangle(
                        rect.Left + polyPadding.Left, rect.Top + polyPadding.Top,
                        rect.Height - polyPadding.Vertical, rect.Height - polyPadding.Vertical);

                    using (var path = new GraphicsPath())
                    {
                        // One less than the box size, so the outline stays inside the square.
                        int height = key.Height - 1;
                        int width = key.Width - 1;

                        // Twelve points outline a rectangle with every corner notched by one
                        // pixel, which gives a key-cap look.
                        path.AddPolygon(new PointF[]
                        {
                            new PointF(1f, 0f),
                            new PointF(width - 1, 0f),
                            new PointF(width - 1, 1f),
                            new PointF(width, 1f),
                            new PointF(width, height - 1),
                            new PointF(width - 1, height - 1),
                            new PointF(width - 1, height),
                            new PointF(1f, height),
                            new PointF(1f, height - 1),
                            new PointF(0f, height - 1),
                            new PointF(0f, 1f),
                            new PointF(1f, 1f),
                        });

                        // The polygon is built at the origin and then moved to the badge position
                        // within the row.
                        Matrix transformMatrix = new Matrix();
                        transformMatrix.Translate(rect.X + polyPadding.Left, rect.Y + polyPadding.Top);
                        path.Transform(transformMatrix);
                        e.Graphics.FillPath(Brushes.LightGray, path);
                        e.Graphics.DrawPath(Pens.Gray, path);
                    }

                    // Maps rows 0 to 8 to digits 1 to 9 and row 9 to 0, like the number keys.
                    var shortut = ((e.Index+1)%10).ToString();
                    e.Graphics.DrawString(shortut, DefaultFont, Brushes.Black, key, centeredText);
                }

                var brush = ((e.State & DrawItemState.Selected) != 0) ? SystemBrushes.HighlightText : SystemBrushes.ControlText;
                // Disabled lists use a grey brush whatever the selection state.
                if (!this.Enabled) brush = SystemBrushes.ControlDark;

                int index_col_width = 0;
                if (IndexColumnVisible) //Index
                {
                    // Column width is the digit width times the number of digits, plus 4. For
                    // example, with 250 items Log10 gives 2.39, rounded up to 3, so a digit width
                    // of 7 gives 25; with one item Log10 is 0 and Max keeps one digit.
                    index_col_width = baseFontWidth * (int)Math.Max(1, Math.Ceiling(Math.Log10(Items.Count))) + 4;
                    var rectIndex = new RectangleF(polyWidth + 2, rect.Y, index_col_width - 4, rect.Height);
                    e.Graphics.DrawString(string.Format("{0}", e.Index), DefaultFont, brush, rectIndex, textStyle);
                }

                // Square swatch, 3 pixels smaller than the row height, placed after the badge and
                // index columns.
                var colorRect = new Rectangle(polyWidth + index_col_width + rect.X + 1, rect.Y + 1, rect.Height - 3, rect.Height - 3); 
                // A disabled list paints every swatch in the disabled color instead of the item's
                // own color.
                using (SolidBrush colorBrush = new SolidBrush(Enabled ? cpair.Color : SystemColors.ControlDark))
                {
                    e.Graphics.FillRectangle(colorBrush, colorRect);
                    e.Graphics.DrawRectangle(Pens.Black, colorRect);
                }

                // The text starts 2 pixels right of the swatch and takes the remaining width.
                var textRect = new RectangleF(colorRect.Right + 2, rect.Y, rect.Width - colorRect.Width - 2, rect.Height);
                e.Graphics.DrawString(cpair.Text, DefaultFont, brush, textRect, textStyle);
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Every row gets the same height whatever the item, so the variable draw mode only
            // supplies this fixed value.
            e.ItemHeight = DefaultFont.Height + 4;
        }

        /// <summary>
        /// Only adjusts the count, for example 3 items and 5 elements adds 2 placeholders, 1
        /// element removes the last 2, and 0 clears the list.
        /// </summary>
        public void UpdateList(int elementsCount)
        {
            int diff = elementsCount - Items.Count;

            if (elementsCount == 0)
            {
                Items.Clear();
                return;
            }
            else if(diff > 0)
            {
                for (int i = 0; i < diff; ++i) Items.Add(new TrainingObjectWrapper(null));
            }
            else if(diff < 0)
            {
                for (int i = 0; i < -diff; ++i) Items.RemoveAt(Items.Count - 1);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Delete is taken over here and never reaches the base handler; all other keys do.
            if (e.KeyCode == Keys.Delete)
            {
                this.RemoveElementRequested();
            }
            else base.OnKeyUp(e);
        }

        /// <summary>
        /// Item type the draw code expects for each row, holding the swatch color and the row text.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{Text} {Color}")]
        internal class ColorTextPair
        {
            /// <summary>
            /// Leaves Color and Text at their defaults; the virtual getters let a subclass supply
            /// them.
            /// </summary>
            public ColorTextPair() { }

            public ColorTextPair(Color color, string text)
            {
                this.Text = text;
                this.Color = color;
            }

            public virtual Color Color { get; }
            public virtual string Text { get; }
        }
    }
}
