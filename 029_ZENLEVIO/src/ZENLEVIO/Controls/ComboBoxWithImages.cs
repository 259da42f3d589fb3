/*
 * Owner-drawn drop-down list whose items are ImageItem entries, each showing an image at the left
 * and either a bold header alone or a bold header above a description. The constructor fixes the
 * draw and drop-down styles and prepares a bold font, a vertically centering format and a
 * 30%-opacity image filter. OnDrawItem uses these for every item, greying the text and fading the
 * image when the control is disabled. Items should be added through Add, since OnDrawItem casts
 * every item to ImageItem.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    public class ComboBoxWithImages : ComboBox
    {
        /// <summary>
        /// Pixel paddings: the image's inset from the item's top and left, the gap between image
        /// and text, and the header's inset from the item's top.
        /// </summary>
        private readonly int imageVerticalPadding = 2;
        private readonly int imageHorizontalPadding = 2;
        private readonly int imageTextPadding = 5;
        private readonly int headerPadding = 4;
        [Browsable(false)]
        [DefaultValue(false)]
        public bool DrawOnlyTitle { get; set; }

        /// <summary>
        /// These are owned by the control and released in Dispose.
        /// </summary>
        private readonly Font boldFont;
        private readonly StringFormat format = new StringFormat();
        private readonly Bitmap demoImage;
        private readonly ImageAttributes imageAttributes = new ImageAttributes();

        public ComboBoxWithImages()
        {
            // OwnerDrawFixed gives every item the same ItemHeight and routes painting to
            // OnDrawItem.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;

            format.LineAlignment = StringAlignment.Center;

            if (DesignMode)
            {
                demoImage = new Bitmap(20, 20);
                Items.Add(new ImageItem(demoImage, "Header", "Description"));
            }

            boldFont = new Font(DefaultFont, FontStyle.Bold);

            // Identity colors with alpha scaled to 0.3, so disabled images draw at 30% opacity.
            ColorMatrix cm = new ColorMatrix(
                new[]
                {
                    new[] {1f, 0, 0, 0, 0},
                    new[] {0, 1f, 0, 0, 0},
                    new[] {0, 0, 1f, 0, 0},
                    new[] {0, 0, 0, .3f, 0},
                    new[] {0, 0, 0, 0, 1f},
                }
            );

            imageAttributes.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        }

        protected override void Dispose(bool disposing)
        {
            boldFont?.Dispose();
            format?.Dispose();
            demoImage?.Dispose();
            imageAttributes?.Dispose();

            base.Dispose(disposing);
        }

        public ImageItem Add(Image img, string header, string description)
        {
            ImageItem item = new ImageItem(img, header, description);
            Items.Add(item);

            return item;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            e.DrawBackground();
            e.DrawFocusRectangle();

            // Index is -1 when there is no item to draw, for example with no selection, so only
            // the background is painted.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }

            // Items of any other type throw InvalidCastException here.
            ImageItem item = (ImageItem)Items[e.Index];

            // The image is a square as tall as the item minus top and bottom padding. With
            // ItemHeight 20 it is 16x16 at (X+2, Y+2), and text starts at X+16+2+5 = X+23.
            int innerBoundsSize = ItemHeight - 2 * imageVerticalPadding;

            // Draw the image
            Graphics graphics = e.Graphics;
            Rectangle imageRect =
                new Rectangle(e.Bounds.X + imageHorizontalPadding, e.Bounds.Y + imageVerticalPadding, innerBoundsSize,
                    innerBoundsSize);

            Brush textBrush = Brushes.Black;

            if (!Enabled)
            {
                textBrush = SystemBrushes.InactiveCaption;
            }

            Image image = item.Image;

            if (image != null)
            {
                if (!Enabled)
                {
                    graphics.DrawImage(image, imageRect, 0, 0, image.Width, image.Height,
                        GraphicsUnit.Pixel, imageAttributes);
                }
                else
                {
                    graphics.DrawImage(image, imageRect);
                }
            }

            // Draw the 2 strings in the remaining space

            if (DrawOnlyTitle)
            {
                // The header alone is centered vertically between 4 px insets at the top and
                // bottom.
                Rectangle titleRect = new Rectangle(
                    e.Bounds.X + imageRect.Width + imageVerticalPadding + imageTextPadding,
                    // Margin from the right side
                    e.Bounds.Y + headerPadding,
                    e.Bounds.Width - imageRect.Width - imageTextPadding,
                    e.Bounds.Height - headerPadding * 2
                );

                graphics.DrawString(item.Header, boldFont, textBrush, titleRect, format);

                return;
            }

            // The header row is one line of the control font tall; the description takes the space
            // below it.
            Rectangle headerRect = new Rectangle(
                e.Bounds.X + imageRect.Width + imageVerticalPadding + imageTextPadding, // Margin from the right side
                e.Bounds.Y + headerPadding,
                e.Bounds.Width - imageRect.Width - imageTextPadding,
                (int)this.Font.GetHeight() // This is the exact height of the rendered text
            );

            graphics.DrawString(item.Header, boldFont, textBrush, headerRect, format);

            Rectangle descriptionRect = new Rectangle(
                headerRect.X,
                headerRect.Bottom,
                headerRect.Width,
                e.Bounds.Height - headerRect.Height
            );

            graphics.DrawString(item.Description, Font, textBrush, descriptionRect, format);
        }

        public class ImageItem
        {
            public string Header { get; private set; }

            public string Description { get; private set; }

            public Image Image { get; private set; }

            public ImageItem(Image image, string header, string description)
            {
                Header = header;
                Description = description;
                Image = image;
            }
        }
    }
}
