/*
 * Represents one toolbox entry: an icon above a name wrapped onto lines, placed on a grid that
 * fills left to right and wraps to new rows. Align must run before painting. It wraps Name into
 * splitName, measures it, and sets Bounds, BackgroundRect, ImageRectangle and TextRectangle from
 * sizes kept in unscaled units and multiplied by Parent.DpiScale. OnPaint fills the selection or
 * hover background in parent coordinates, then draws the icon and text relative to Bounds. With
 * NoLite set, it draws a grayed icon copy made once in the constructor, and gray text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using TallaRo.Controls;

namespace WelreVio.Toolbox {
    public class ListViewElement : ListViewElementBase {
        /// <summary>
        /// The element owns this image: Dispose releases it, including an image passed to the
        /// constructor.
        /// </summary>
        private Image img;
        /// <summary>
        /// Built only in the constructor, and only when NoLite is set and an image was given;
        /// otherwise it is null.
        /// </summary>
        private Image grayImg;

        private readonly StringFormat format;
        private string splitName;

        protected Rectangle ImageRectangle;
        protected Rectangle TextRectangle;
        protected Rectangle BackgroundRect;

        /// <summary>
        /// These layout sizes are in unscaled units; Align and Scale multiply them by
        /// Parent.DpiScale. Padding defaults to 0.
        /// </summary>
        public int ImageWidth = 32;
        public int ImageHeight = 32;
        public int TextHeight = 55;
        public int TextWidth = 72;
        public int TextImagePadding = 2;
        public int ImagePadding = 2;
        public int TextBottomPadding = 2;
        public int TextMargin = 2;
        public int Padding;

        /// <summary>
        /// Always true, so NoLite alone decides the grayed drawing.
        /// </summary>
        private static bool RestrictedEdition {
            get { return true; }
        }

        public ListViewElement(ListView parent, string name, Image img, bool noLite)
            : base(parent) {
            Name = name;
            this.img = img;

            NoLite = noLite;
            if (NoLite && RestrictedEdition && img != null) {
                // The copy has the source's pixel size and is drawn through the color matrix once,
                // so painting does not repeat the conversion.
                grayImg = new Bitmap(img.Width, img.Height);
                using (ImageAttributes attr = new ImageAttributes()) {
                    ColorMatrix colorMatrix = new ColorMatrix(new[] {
                        new[] { 0.333333344f, 0.333333344f, 0.333333344f, 0, 0 },
                        new[] { 0.333333344f, 0.333333344f, 0.333333344f, 0, 0 },
                        new[] { 0.333333344f, 0.333333344f, 0.333333344f, 0, 0 },
                        new float[] { 0, 0, 0, 1, 0 },
                        new[] { 0.2f, 0.2f, 0.2f, 0, 1 },
                    });
                    attr.SetColorMatrix(colorMatrix);

                    using (Graphics g = Graphics.FromImage(grayImg))
                        g.DrawImage(
                            img,
                            new Rectangle(0, 0, img.Width, img.Height),
                            0, 0, img.Width, img.Height,
                            GraphicsUnit.Pixel,
                            attr);
                }
            }

            format = new StringFormat {
                LineAlignment = StringAlignment.Near,
                Alignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoClip
            };
            AccessibilityObject = new ListViewElementAccessibleObject(parent, this);
        }

        public override void Dispose() {
            base.Dispose();
            format?.Dispose();
            img?.Dispose();
            grayImg?.Dispose();
        }

        public Image Icon {
            get { return img; }
            set {
                // This is a reference comparison: assigning the same image skips the repaint, and
                // an element without a parent only stores the image.
                if (img == value) return;
                img = value;
                if (Parent != null)
                    Parent.Invalidate();
            }
        }

        public override string ToolTip {
            get { return Name; }
        }

        public override string HelpDescription {
            get { return Name; }
        }

        public override void OnPaint(PaintEventArgs e, Rectangle parentBounds) {
            // Bounds is offset by the parent's origin only to test against the clip rectangle; an
            // element outside it returns without drawing.
            Rectangle boundsRotated = Bounds;
            boundsRotated.X += parentBounds.X;
            boundsRotated.Y += parentBounds.Y;
            if (!boundsRotated.IntersectsWith(e.ClipRectangle))
                return;

            Graphics graphics = e.Graphics;
            // The state is restored at the end so that the translation below does not carry over
            // into other painting on this Graphics.
            System.Drawing.Drawing2D.GraphicsState buf = graphics.Save();

            if (Selected)
                graphics.FillRectangle(SystemBrushes.Highlight, BackgroundRect);
            // Hover is filled after selection, so a hovered, selected element shows the hover
            // color.
            if (Hovered)
                graphics.FillRectangle(SystemBrushes.HotTrack, BackgroundRect);
            // Backgrounds are filled before this translation because BackgroundRect is in parent
            // coordinates, while the image and text rectangles are relative to Bounds.
            graphics.TranslateTransform(Bounds.X, Bounds.Y);

            Rectangle imageRect = ImageRectangle;
            // With fixed icon sizes, the icon keeps its own pixel size times RelativeDPI and is
            // centered in ImageRectangle instead of stretched to fill it. For ImageRectangle (10,
            // 2, 32, 32), a 16×16 icon and RelativeDPI 1.5, it is drawn at (14, 6, 24, 24).
            if (Parent.FixedIconSizes && img != null) {
                int iconWidth = (int)(img.Width * HighDPIHelper.RelativeDPI);
                int iconHeight = (int)(img.Height * HighDPIHelper.RelativeDPI);
                imageRect = new Rectangle(
                    ImageRectangle.X + (ImageRectangle.Width - iconWidth) / 2,
                    ImageRectangle.Y + (ImageRectangle.Height - iconHeight) / 2,
                    iconWidth,
                    iconHeight);
            }

            if (img != null) {
                if (NoLite && RestrictedEdition && grayImg != null)
                    graphics.DrawImage(grayImg, imageRect);
                else
                    graphics.DrawImage(img, imageRect);
            } else {
                // With no image, a red box with both diagonals marks the icon area.
                graphics.DrawRectangle(Pens.Red, imageRect);
                graphics.DrawLine(Pens.Red, imageRect.Location, new Point(imageRect.Right, imageRect.Bottom));
                graphics.DrawLine(Pens.Red, new Point(imageRect.Right, imageRect.Top), new Point(imageRect.Left, imageRect.Bottom));
            }

            // splitName comes from the last Align; NoLite text is gray whether or not the element
            // is selected or hovered.
            if (NoLite && RestrictedEdition)
                graphics.DrawString(splitName, Parent.Font, Brushes.Gray, TextRectangle, format);
            else
                graphics.DrawString(
                    splitName,
                    Parent.Font,
                    Selected || Hovered ? SystemBrushes.HighlightText : SystemBrushes.WindowText,
                    TextRectangle,
                    format);

            graphics.Restore(buf);
        }

        /// <summary>
        /// Splits the name into words and joins them into lines no wider than maxWidth.
        /// </summary>
        private string SplitWord_Width(Graphics g, Font font, string name, int maxWidth) {
            var wordEndIndices = new List<int>();
            var wordsSplit = new List<string>();

            // A word ends before j when a lowercase letter is followed by an uppercase letter, a
            // digit or an underscore, or when the previous character is whitespace or an
            // underscore. Uppercase runs such as 'XML' stay together, and a space stays at the end
            // of the word before it. For 'ListViewElement_2' the ends are 4, 8, 15, 16 and 17,
            // giving 'List', 'View', 'Element', '_' and '2'.
            for (int j = 1; j < name.Length; j++) {
                char prev = name[j - 1];
                char cur = name[j];
                if ((char.IsLower(prev) && (char.IsUpper(cur) || char.IsDigit(cur) || cur == '_')) || char.IsWhiteSpace(prev) || prev == '_')
                    wordEndIndices.Add(j);
            }
            // The final end is the string length, so an empty name yields one empty word and an
            // empty result.
            wordEndIndices.Add(name.Length);

            int lastIndex = 0;
            foreach (int cur in wordEndIndices) {
                wordsSplit.Add(name.Substring(lastIndex, cur - lastIndex));
                lastIndex = cur;
            }

            string result = "";
            string tmp = "";
            foreach (string w in wordsSplit) {
                // Words are packed greedily: each word joins the current line until the measured
                // width would exceed maxWidth, then the line is ended with a newline and the word
                // starts the next line.
                if (g.MeasureString(tmp + w, font).Width > maxWidth) {
                    result += tmp + Environment.NewLine;
                    tmp = w;
                }
                else
                    tmp += w;
            }

            result += tmp;
            return result;
        }

        #region Layout

        /// <summary>
        /// Only the height changes; BackgroundRect keeps its position and width and stays inset by
        /// the scaled padding at top and bottom.
        /// </summary>
        internal override void SetHeight(int p) {
            Rectangle r = Bounds;
            r.Height = p;
            Bounds = r;
            BackgroundRect.Height = p - Scale(2 * Padding);
        }

        private int Scale(int n) {
            // The result is truncated toward zero, so at scale 1.25, 2 gives 2 and 33 gives 41.
            return (int)(n * Parent.DpiScale);
        }

        public override Rectangle Align(Graphics g, Point location, Rectangle previousLocation, ref Point gridPoint, ref int maxHeight) {
            // Width and height start in unscaled units; with the default sizes and Padding 0,
            // width is 72 and height is 36 before the text is added.
            int width = Math.Max(TextWidth, ImageWidth) + 2 * Padding;
            int height = 2 * Padding + ImagePadding + ImageHeight + TextImagePadding;
            // Wraps against the same text width that TextRectangle receives from this layout below.
            int textWidth = Scale(TextWidth - TextMargin);
            splitName = SplitWord_Width(g, Parent.Font, Name, textWidth);
            // The measured height is divided by RelativeDPI to return to unscaled units, then
            // capped at TextHeight. For example, a measured 45 at 1.5 gives 30, so height becomes
            // 36 + 2 + 30 = 68, and at DpiScale 1.5 the element is 108 by 102.
            int textHeightMeasured = (int)(g.MeasureString(splitName, Parent.Font, new Size(textWidth, 0), format).Height / HighDPIHelper.RelativeDPI);
            height += TextBottomPadding + Math.Min(TextHeight, textHeightMeasured);
            width = Scale(width);
            height = Scale(height);

            int x = previousLocation.X;
            int y = previousLocation.Y;
            // The element wraps when it would cross the parent's width less the scroll bar width:
            // x returns to the scaled elements offset, and y moves down by the tallest element of
            // the finished row. A gridPoint.X of -1 never wraps; the increment turns it into
            // column 0.
            if (x + width > Parent.Width - Parent.ScrollWidth && gridPoint.X != -1) {
                x = Scale(Parent.ElementsOffset);
                y += maxHeight;
                maxHeight = 0;
                gridPoint.Y++;
                gridPoint.X = 0;
            }
            else
                gridPoint.X++;
            // maxHeight is passed by reference across calls to track the tallest element in the
            // current row.
            maxHeight = Math.Max(maxHeight, height);

            this.GridPoint = gridPoint;

            Bounds = new Rectangle(x, y, width, height);
            BackgroundRect = new Rectangle(x + Scale(Padding), y + Scale(Padding), width - Scale(2 * Padding), height - Scale(2 * Padding));

            // Both rectangles are centered in BackgroundRect's width and shifted by the padding;
            // with width 108, Padding 0 and scale 1.5, the image is 48 wide at X 30.
            ImageRectangle = new Rectangle(
                (BackgroundRect.Width - Scale(ImageWidth)) / 2 + Scale(Padding),
                Scale(Padding + ImagePadding),
                Scale(ImageWidth),
                Scale(ImageHeight));
            TextRectangle = new Rectangle(
                (BackgroundRect.Width - Scale(TextWidth)) / 2 + Scale(Padding),
                ImageRectangle.Y + Scale(ImageHeight + TextImagePadding),
                Scale(TextWidth - TextMargin),
                Math.Max(Scale(TextHeight), textHeightMeasured));

            x += width;
            // The returned rectangle starts at the element's right edge, for the caller to pass
            // back as previousLocation for the next element.
            return new Rectangle(x, y, width, height);
        }

        #endregion
    }
}
