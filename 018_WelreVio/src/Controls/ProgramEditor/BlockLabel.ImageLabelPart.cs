/*
 * An image part of a block label that keeps the image centred inside its assigned bounds and
 * offers a rich tooltip. The tooltip shows the image and its text when the pointer is over the
 * image. The image rectangle is recomputed whenever the location or size actually changes, so
 * painting and hit-testing always use the latest layout. Subclasses can change the tooltip content
 * and hit test through the virtual HasTip, GetTip and GetTipDocument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        private class ImageLabelPart : ILabelPart, IImageToolTipProvider, IToolTipProvider
        {
            public Color? BorderColor { get; set; }
            public Color? BackgroundColor { get; set; }

            public Image Image { get; }
            public string ImageName { get; }
            public Padding Padding { get; set; }


            /// <summary>
            /// The title and text are used only by GetTip and GetTipDocument. An empty text turns
            /// off this base tooltip.
            /// </summary>
            public ImageLabelPart(Image image, string imageName, string tooltipTitle, string tooltipText)
            {
                Image = image;
                ImageName = imageName;
                this.tooltipTitle = tooltipTitle;
                this.tooltipText = tooltipText;
            }

            public ImageLabelPart(Image image, string imageName) : this(image, imageName, string.Empty, string.Empty)
            { }

            /// <summary>
            /// imageRect is the drawn image area inside boundingRectangle, which is the area
            /// BlockLabel assigned to the part.
            /// </summary>
            Rectangle imageRect;
            Rectangle boundingRectangle;

            protected Rectangle ImageRect
            {
                get { return imageRect; }
            }

            public Rectangle Bounds
            {
                get
                {
                    return boundingRectangle;
                }
            }

            public bool IsClipped { get; set; }
            public bool IsEllipsable { get { return false; } }

            string tooltipText;
            string tooltipTitle;

            /// <summary>
            /// Drawn only when the part meets the clip area. The order is background, then image,
            /// then border, and a transparent or unset colour skips that layer.
            /// </summary>
            public virtual void Paint(Font font, PaintEventArgs args)
            {
                if (args.Graphics.ClipBounds.IntersectsWith(Bounds))
                {
                    if (BackgroundColor.HasValue && BackgroundColor.Value != Color.Transparent)
                    {
                        using (var brush = new SolidBrush(BackgroundColor.Value))
                            args.Graphics.FillRectangle(brush, Bounds);
                    }

                    if (Image != null)
                        args.Graphics.DrawImage(Image, imageRect);

                    if (BorderColor.HasValue && BorderColor.Value != Color.Transparent)
                    {
                        using (var pen = new Pen(BorderColor.Value, HighDPIHelper.Rescale(1.0f)))
                            args.Graphics.DrawRectangle(pen, Bounds);
                    }
                }
            }

            public Point Location
            {
                get
                {
                    return boundingRectangle.Location;
                }
                set
                {
                    // Setting an unchanged value skips recomputing the image rectangle.
                    if (boundingRectangle.Location != value)
                    {
                        boundingRectangle.Location = value;
                        AlignImageRect();
                    }
                }
            }

            public Size Size
            {
                get
                {
                    return boundingRectangle.Size;
                }
                set
                {
                    if (boundingRectangle.Size != value)
                    {
                        boundingRectangle.Size = value;
                        AlignImageRect();
                    }
                }
            }

            /// <summary>
            /// Centres the image. Example: bounds 40×20 at (100, 50) with a 16×16 image gives
            /// offsets 40/2−16/2 = 12 and 20/2−16/2 = 2, before rescaling. The size is also passed
            /// through HighDPIHelper.Rescale.
            /// </summary>
            private void AlignImageRect()
            {
                imageRect = new Rectangle(
                    boundingRectangle.Left + HighDPIHelper.Rescale(boundingRectangle.Width / 2 - Image.Width / 2, null, 0),
                    boundingRectangle.Top + HighDPIHelper.Rescale(boundingRectangle.Height / 2 - Image.Height / 2, null, boundingRectangle.Height / 2),
                    HighDPIHelper.Rescale(Image.Width, null, 0),
                    HighDPIHelper.Rescale(Image.Height, null, 0));
            }

            bool IToolTipProvider.IsToolTipStatic { get { return true; } }

            /// <summary>
            /// Tested against the image rectangle only, so padding around the image shows no
            /// tooltip.
            /// </summary>
            public virtual bool HasTip(Point location)
            {
                return !string.IsNullOrEmpty(tooltipText) && imageRect.Contains(location);
            }

            public virtual void GetTip(
                Point location,
                out string tip,
                out string title,
                out Point tipLocation)
            {
                if (HasTip(location))
                {
                    tip = tooltipText;
                    title = tooltipTitle;
                    tipLocation = new Point(ImageRect.Right, ImageRect.Top);
                }
                else
                {
                    tip = title = string.Empty;
                    tipLocation = Point.Empty;
                }
            }

            /// <summary>
            /// Measures the tooltip document with a screen graphics context and a rescaled width
            /// limit of 800.
            /// </summary>
            Size IImageToolTipProvider.GetSize(Point location)
            {
                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                    return ToolTipRenderer.Measure(graphics, GetTipDocument(), EditorFonts.ToolTip, HighDPIHelper.Rescale(800, null, 0), true, Array.Empty<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>>());
            }

            void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
            {
                ToolTipRenderer.DrawDocument(args, GetTipDocument());
            }

            /// <summary>
            /// The plain-text alternative is the document's text, anchored under the image's
            /// bottom-left corner.
            /// </summary>
            void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
            {
                imageAlternative = GetTipDocument().ToString();
                tipLocation = new Point(imageRect.Left, imageRect.Bottom);
            }

            protected virtual ToolTipDocument GetTipDocument()
            {
                return
                    new ToolTipDocument()
                        .AddImage(ImageName, null, null)
                        .AddText(tooltipText, FontStyle.Regular);
            }
        }
    }
}
