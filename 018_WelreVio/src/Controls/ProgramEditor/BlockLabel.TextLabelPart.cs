/*
 * The basic text piece of a block label. It draws text with fixed TextRenderer flags, an optional
 * background and border, and an optional underline for problems. Its tooltip shows the full text
 * when the part was clipped with an ellipsis, followed by the indication's problem document when
 * there is one. TextChanged lets the owning BlockLabel drop its cached sizes whenever the text
 * really changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Drawing.Linq;
using WelreVio.Program;
using WelreVio.Program.Problems;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        [System.Diagnostics.DebuggerDisplay("LabelPart: {FormattedText}")]
        private class TextLabelPart : ILabelPart, IImageToolTipProvider, IToolTipProvider
        {
            private string text;
            private Rectangle bounds;
            public event Action TextChanged;

            protected virtual void OnTextChanged()
            {
                TextChanged?.Invoke();
            }

            public Padding Padding { get; set; }
            public Color ForeColor { get; set; }
            public Color? BorderColor { get; set; }
            public Color? BackgroundColor { get; set; }
            public TextFormatFlags Format { get; set; }
            /// <summary>
            /// Default (empty) means no underline and no problem tooltip.
            /// </summary>
            public Indication Indication { get; set; }

            public string Text
            {
                get
                {
                    return text;
                }
                set
                {
                    // Text may be empty but never null, because it is measured and drawn as is.
                    if (value == null)
                        throw new ArgumentNullException("Text");

                    // The event is raised only on a real change, so setting the same text again
                    // does not clear the owner's size cache.
                    if (!value.Equals(text))
                    {
                        text = value;
                        OnTextChanged();
                    }
                }
            }

            public Rectangle Bounds
            {
                get
                {
                    return bounds;
                }
            }

            public Point Location
            {
                get
                {
                    return bounds.Location;
                }
                set
                {
                    bounds.Location = value;
                }
            }

            public Size Size
            {
                get
                {
                    return bounds.Size;
                }
                set
                {
                    bounds.Size = value;
                }
            }

            public LabelProperties Properties { get; set; }

            public bool IsClipped { get; set; }

            /// <summary>
            /// Reads the current Properties. The ellipsis flag in Format, however, is decided once
            /// in the constructor.
            /// </summary>
            public bool IsEllipsable
            {
                get { return (Properties & LabelProperties.Ellipseable) == LabelProperties.Ellipseable; }
            }

            public TextLabelPart(string text, LabelProperties properties)
            {
                Text = text;
                Properties = properties;
                // NoPadding here matches the flags BlockLabel uses to measure parts, so the drawn
                // text fits the measured size. NoClipping lets text reach past the bounds unless
                // WordEllipsis is added.
                Format =
                    TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.NoClipping
                    | TextFormatFlags.NoPrefix
                    | TextFormatFlags.SingleLine
                    | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.PreserveGraphicsClipping
                    | TextFormatFlags.PreserveGraphicsTranslateTransform
                    | TextFormatFlags.NoPadding;
                // Only parts that are ellipsable at construction are shortened with "..." when
                // their bounds are smaller than the text.
                if (IsEllipsable)
                    Format |= TextFormatFlags.WordEllipsis;
            }

            public virtual void Paint(Font font, PaintEventArgs args)
            {
                if (args.Graphics.ClipBounds.IntersectsWith(Bounds))
                {
                    if (BackgroundColor.HasValue && BackgroundColor.Value != Color.Transparent)
                    {
                        using (var brush = new SolidBrush(BackgroundColor.Value))
                            args.Graphics.FillRectangle(brush, Bounds);
                    }

                    TextRenderer.DrawText(args.Graphics, Text, font, Bounds, ForeColor, Color.Transparent, Format);

                    if (BorderColor.HasValue && BorderColor.Value != Color.Transparent)
                    {
                        using (var pen = new Pen(BorderColor.Value, HighDPIHelper.Rescale(1.0f)))
                            args.Graphics.DrawRectangle(pen, Bounds);
                    }

                    // The underline sits on the bottom edge of the bounds. A squiggle uses a
                    // 2-pixel band starting one pixel above the bottom.
                    if (!Indication.IsEmpty)
                    {
                        using (var pen = new Pen(Indication.Color, HighDPIHelper.Rescale(1.0f)))
                        {
                            switch (Indication.Type)
                            {
                                case IndicationType.Plain:
                                    args.Graphics.DrawLine(pen, Bounds.Left, Bounds.Bottom, Bounds.Right, Bounds.Bottom);
                                    break;
                                case IndicationType.Squiggle:
                                    GraphicsExtensions.DrawSquiggleLine(args.Graphics, pen, new Rectangle(Bounds.Left, Bounds.Bottom - 1, Bounds.Width, 2));
                                    break;
                            }
                        }
                    }
                }
            }

            bool IToolTipProvider.IsToolTipStatic { get { return true; } }

            /// <summary>
            /// A tooltip is offered inside the bounds when the text was cut short, so the full text
            /// can be read, or when there are problems to list.
            /// </summary>
            bool IToolTipProvider.HasTip(Point location)
            {
                if (!Bounds.Contains(location))
                    return false;

                if (IsEllipsable && IsClipped)
                    return true;

                return Indication.TipDocument != null;
            }

            /// <summary>
            /// Combines both sources, with a line break between them when both are present.
            /// </summary>
            private ToolTipDocument GetTipDocument()
            {
                var document = new ToolTipDocument();
                if (IsEllipsable && IsClipped)
                {
                    document.AddText(Text, FontStyle.Regular);
                }
                if (Indication.TipDocument != null)
                {
                    if (document.Spans.Any())
                        document.FeedLine();
                    // The indication delegate is invoked here, so the problem list is built fresh
                    // each time the tooltip is measured or drawn.
                    document.AddDocument(Indication.TipDocument());
                }
                return document;
            }

            Size IImageToolTipProvider.GetSize(Point location)
            {
                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                    return ToolTipRenderer.Measure(
                        graphics,
                        GetTipDocument(),
                        EditorFonts.ToolTip,
                        HighDPIHelper.Rescale(800, null, 0),
                        true,
                        Indication.Resources?.ToArray() ?? new KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[0]);
            }

            void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
            {
                ToolTipRenderer.DrawDocument(args, GetTipDocument(), Indication.Resources);
            }

            void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
            {
                imageAlternative = GetTipDocument().ToString();
                // The plain-text tooltip is placed 5 pixels below the part's bottom-left corner.
                tipLocation = new Point(Bounds.Left, Bounds.Bottom + 5);
            }
        }
    }
}
