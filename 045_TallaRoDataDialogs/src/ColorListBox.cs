using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// All padding values are in logical pixels.
    /// </summary>
    class ColorListBox : ListBox
    {
        /// <summary>
        /// The distance between top/bottom borders of the item and color box inside it.
        /// Color box doesn't reach horizontal listbox borders.
        /// </summary>
        const int colorBoxVPadding = 2;

        /// <summary>
        /// The distance between left/right edges of the color box and  neighboring edges of bordered region
        /// containing text. The region doesn'r reach vertical listbox borders.
        /// </summary>
        const int colorBoxHPadding = 4;

        /// <summary>
        /// Width allocated for color box, it doesn't include any padding.       
        /// </summary>
        const int colorBoxWidth = 22;

        public ColorListBox()
        {
            // DrawItem only fires in owner-draw modes; the fixed mode also keeps the item height
            // uniform.
            base.DrawMode = DrawMode.OwnerDrawFixed;
        }

        // Why we hide this property? Doc says: DrawMode of anything different than "OwnerDrawFixed"
        // will not fire OnDrawItem event which we depend on.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override DrawMode DrawMode
        {
            get
            {
                return DrawMode.OwnerDrawFixed;
            }
            // Any assigned mode is ignored so the list can never stop drawing its own items.
            set
            {
                base.DrawMode = DrawMode.OwnerDrawFixed;
            }
        }

        /// <summary>
        /// The drawn row is a black-framed color box followed by the item text, vertically
        /// centered.
        /// </summary>
        private void drawColorItem(DrawItemEventArgs e, string text, Color color)
        {
            // Coordinates of the color box and text box.

            var colorBoundsRect = new Rectangle(
                e.Bounds.Left + colorBoxHPadding,
                e.Bounds.Top + colorBoxVPadding,
                colorBoxWidth,
                e.Bounds.Height - 2 * colorBoxVPadding - 1);

            // The text starts one padding gap to the right of the box, so the box spans 4 to 26
            // and the text begins at 30.
            var textLeftTopCorner = new PointF(colorBoundsRect.Right + colorBoxHPadding,
                e.Bounds.Top + (e.Bounds.Height - e.Font.Height) / 2);

            // Draw frame around the color box (without padding).
            e.Graphics.DrawRectangle(Pens.Black, colorBoundsRect);

            // Reduce color box size to not overlap the frame.
            colorBoundsRect = new Rectangle(colorBoundsRect.Left + 1, colorBoundsRect.Top + 1,
                colorBoundsRect.Width - 1, colorBoundsRect.Height - 1);

            using (Brush brushForColor = new SolidBrush(color))
            {
                e.Graphics.FillRectangle(brushForColor, colorBoundsRect);
            }

            using (Brush textBrush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(text, e.Font, textBrush, textLeftTopCorner);
            }
        }

        /// <summary>
        /// Each list item has full width of the list (excluding scrollbar), the color box doesn't touch 
        /// edges of the item box height, leaving <see cref="colorBoxVPadding"/> empty space vertically.
        /// </summary>
        public override int ItemHeight
        {
            get
            {
                // Follows the font, which is 3 pixels taller, and stays between 10 and 100; the
                // stored value only reaches the base control.
                return Math.Max(10, Math.Min(100, this.Font.Height + 3));
            }

            set
            {
                base.ItemHeight = value;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Background and focus rectangle are drawn even for invalid indexes, so empty rows
            // still show selection state.
            e.DrawBackground();
            Color c;

            object itemObject = null;

            // The index is checked because DrawItem can be raised with -1 or stale indexes while
            // the items change.
            if ((e.Index >= 0) && (e.Index < this.Items.Count))
                itemObject = this.Items[e.Index];

            if (itemObject != null)
            {
                if (itemObject is Color)
                {
                    c = (Color)itemObject;

                    // Named colors show their name. Unnamed ones show their channels, and
                    // translucent ones get an opaque swatch so the box stays readable.
                    if (c.IsNamedColor)
                        drawColorItem(e, c.Name, c);
                    else if (c.A == 255)
                        drawColorItem(e, String.Format("R:{0} G:{1} B:{2}", c.R, c.G, c.B), c);
                    else
                        drawColorItem(e, String.Format("R:{0} G:{1} B:{2} A:{3}", c.R, c.G, c.B, c.A),
                            Color.FromArgb(c.R, c.G, c.B));
                }
                else
                {
                    // Items other than colors still show their text, with a white box.
                    drawColorItem(e, itemObject.ToString(), Color.White);
                }
            }
            e.DrawFocusRectangle();
        }
    }
}
