/*
 * Lays out and paints tooltip documents made of styled text spans and inline image spans, wrapping
 * lines at a width limit. Measure computes the size a document needs and Draw paints it into a
 * rectangle; both use the same tokenizer (SplitSpanToken) and the same wrapping rules, so a change
 * to one must be mirrored in the other. Image spans are matched by name against caller-supplied
 * DrawImageSpan callbacks. Helpers build such callbacks for connection arrows, port labels, status
 * tags and plain images, and extension methods draw a document inside a DrawToolTip handler. A
 * static set of resource provider types, seeded by the static constructor, is shared process-wide.
 */
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using WelreVio;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using ZENLEVIO.Common;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace TallaRo.Drawing
{
    public static class ToolTipRenderer {
        /// <summary>
        /// Registered provider types; being a HashSet, registering a type twice has no effect and
        /// removing an unregistered type does nothing.
        /// </summary>
        private static HashSet<Type> imageResourceProviders = new HashSet<Type>();

        public static void RegisterResources<T>() {
            imageResourceProviders.Add(typeof(T));
        }

        public static void UnregisterResources<T>() {
            imageResourceProviders.Remove(typeof(T));
        }

        internal static IEnumerable<Type> ResourceProviders
            => imageResourceProviders;

        /// <summary>
        /// Runs before any member is used, so the editor's own resources are always registered
        /// first.
        /// </summary>
        static ToolTipRenderer() {
            RegisterResources<TallaRo.ProgramEditor.Drawing.Properties.Resources>();
        }

        public static string SuggestionIconResourceName
            => "SuggestionStar";

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static IEnumerable<string> SplitSpanToken(string text) {
            // Null or empty text yields no tokens, which is why Draw can pass any span text
            // straight in.
            if (string.IsNullOrEmpty(text)) {
                yield break;
            }

            // Whitespace-only text, even if it contains newlines, comes back as one token; so a
            // span that is just "\n" still yields exactly "\n".
            if (string.IsNullOrWhiteSpace(text)) {
                yield return text;
                yield break;
            }

            StringBuilder currentContext = new StringBuilder();
            bool isInWhitespaceSection = false;
            for (int i = 0; i < text.Length; ++i) {
                // '\n' is kept out of whitespace runs so that it falls through to the
                // single-character branch and is always emitted alone.
                if (char.IsWhiteSpace(text[i]) && text[i] != '\n') {
                    if (currentContext.Length > 0 && isInWhitespaceSection == false) {
                        yield return currentContext.ToString();
                        currentContext.Clear();
                    }
                    currentContext.Append(text[i]);
                    isInWhitespaceSection = true;
                } else {
                    // The pending run is flushed when leaving a whitespace run or when a
                    // non-alphanumeric character arrives; a letter or digit after another just
                    // keeps accumulating.
                    if (isInWhitespaceSection || char.IsLetterOrDigit(text[i]) == false || text[i] == '\n') {
                        isInWhitespaceSection = false;

                        if (currentContext.Length > 0) {
                            yield return currentContext.ToString();
                            currentContext.Clear();
                        }
                    }

                    if (char.IsLetterOrDigit(text[i]) == false) {
                        yield return text[i].ToString();
                    } else {
                        currentContext.Append(text[i]);
                    }
                }
            }

            // Flushes the last word or whitespace run, which has no following character to trigger
            // it.
            if (currentContext.Length > 0) {
                yield return currentContext.ToString();
            }
        }

        public static Size Measure(Graphics graphics, ToolTipDocument document, Font font, int maxWidth = int.MaxValue, bool padding = true, params KeyValuePair<string, DrawImageSpan>[] images) {
            return Measure(graphics, document.Spans, font, maxWidth, padding, images);
        }

        /// <summary>
        /// Walks the spans keeping ctxLength as the width of the current line and currMaxHeight as
        /// the tallest item on it (at least the font height). A line's height is added to the
        /// result only when the next line starts, and its width is folded into result.Width at text
        /// wraps, newlines and the end.
        /// </summary>
        private static Size Measure(Graphics graphics, IEnumerable<ToolTipDocument.Span> spans, Font font, int maxWidth = int.MaxValue, bool padding = true, params KeyValuePair<string, DrawImageSpan>[] images) {
            Size result = default;
            int ctxLength = 0;
            int currMaxHeight = font.Height;
            foreach (var span in spans) {
                var imageSize = span.GetImageSize(out var resourceName, images);
                // With no resource name, the span's own text is what gets tokenized and measured.
                if (resourceName is null) resourceName = span.Text;
                if (imageSize is Size) {
                    // An image that does not fit starts a new line: the old line's height is
                    // counted, and the new line holds just the image and is at least one font
                    // height tall.
                    if (imageSize.Value.Width + ctxLength > maxWidth) {
                        result.Height += currMaxHeight;
                        ctxLength = imageSize.Value.Width;
                        currMaxHeight = Math.Max(font.Height, imageSize.Value.Height);
                    } else {
                        ctxLength += imageSize.Value.Width;
                        currMaxHeight = Math.Max(currMaxHeight, imageSize.Value.Height);
                    }
                } else if (string.IsNullOrEmpty(resourceName) == false) {
                    using (Font spanFont = new Font(font, span.Style)) {
                        foreach (string text in SplitSpanToken(resourceName)) {
                            // A newline closes the line and adds half the span font's height as
                            // extra gap. The tallest height so far carries over to the next line.
                            if (text == "\n") {
                                result.Width = Math.Max(result.Width, ctxLength);
                                ctxLength = 0;
                                result.Height += currMaxHeight + (spanFont.Height / 2);
                                continue;
                            }
                            // Carriage returns take no width here.
                            if (text == "\r") continue;

                            // Unbounded size with NoPadding gives the width of the token alone,
                            // using the same flags Draw uses, so measured and drawn widths agree.
                            var textSize = TextRenderer.MeasureText(graphics, text, spanFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

                            // Only tokens longer than one character wrap; single characters such
                            // as punctuation or one space may run past maxWidth. The new line
                            // starts with a hanging indent of one font height: with maxWidth 100,
                            // ctxLength 90, a 30-wide token and font height 15, the line closes at
                            // width 90 and the next starts at 45.
                            if (textSize.Width + ctxLength > maxWidth && text.Length > 1) {
                                result.Width = Math.Max(result.Width, ctxLength);
                                ctxLength = textSize.Width + spanFont.Height;
                                result.Height += currMaxHeight;
                            } else {
                                ctxLength += textSize.Width;
                            }
                        }
                    }
                }
            }
            // The last line is still open, so its width and height are added here.
            result.Width = Math.Max(result.Width, ctxLength);
            result.Height += currMaxHeight;
            // Adds 10 scaled pixels per dimension; Draw insets by 5 on the left and top, leaving
            // the rest as the right and bottom margin.
            if (padding) {
                result.Width += HighDPIHelper.Rescale(10);
                result.Height += HighDPIHelper.Rescale(10);
            }
            return result;
        }

        public static void Draw(Graphics graphics, ToolTipDocument document, Font font, Rectangle rectangle, bool padding = true, params KeyValuePair<string, DrawImageSpan>[] images) {
            Draw(graphics, document.Spans, font, rectangle, padding, images);
        }

        /// <summary>
        /// Mirrors Measure with location as the pen position instead of a running length, wrapping
        /// against rectangle.Right rather than maxWidth.
        /// </summary>
        private static void Draw(Graphics graphics, IEnumerable<ToolTipDocument.Span> spans, Font font, Rectangle rectangle, bool padding, params KeyValuePair<string, DrawImageSpan>[] images) {
            if (padding) {
                // X and Y move in by 5 while Width and Height shrink by 5, so the Right and Bottom
                // edges stay where they were.
                var paddingScaled = HighDPIHelper.Rescale(5);
                rectangle.X += paddingScaled;
                rectangle.Y += paddingScaled;
                rectangle.Width -= paddingScaled;
                rectangle.Height -= paddingScaled;
            }

            var location = rectangle.Location;
            int currMaxHeight = font.Height;

            foreach (var span in spans) {
                var imageSize = span.GetImageSize(out var resourceName, images);
                if (resourceName is null) resourceName = span.Text;

                if (imageSize is Size) {
                    var size = imageSize.Value;
                    // Same image wrap rule as Measure: move to the left edge, step down by the
                    // current line height, and start the new line at least one font height tall.
                    if (size.Width + location.X > rectangle.Right) {
                        location.X = rectangle.Left;
                        location.Y += currMaxHeight;
                        currMaxHeight = Math.Max(font.Height, size.Height);
                    } else {
                        currMaxHeight = Math.Max(currMaxHeight, size.Height);
                    }
                    // The callback gets the line's tallest height so it can center itself
                    // vertically, as the arrow and ToDrawImageSpan callbacks do.
                    span.DrawImage(graphics, location, currMaxHeight, out _, images);
                    location.X += size.Width;
                } else {
                    using (Font spanFont = new Font(font, span.Style)) {
                        foreach (string text in SplitSpanToken(resourceName)) {
                            if (text == "\n") {
                                location.X = rectangle.Left;
                                location.Y += currMaxHeight + (spanFont.Height / 2);
                                continue;
                            }

                            var textSize = TextRenderer.MeasureText(graphics, text, spanFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

                            // Same wrap rule and hanging indent of one font height as Measure, so
                            // that text lands where Measure accounted for it.
                            if (textSize.Width + location.X > rectangle.Right && text.Length > 1) {
                                location.X = rectangle.Left + spanFont.Height;
                                location.Y += currMaxHeight;
                            }

                            // The Preserve flags keep the caller's clip region and translation in
                            // effect for the text.
                            TextRenderer.DrawText(graphics, text, spanFont, location, span.Color, TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);

                            location.X += textSize.Width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback for an inline image: paints at location when given a Graphics and returns the
        /// size the image occupies.
        /// </summary>
        public delegate Size? DrawImageSpan(Graphics graphics, Point location, int lineHeight, object tag = null);

        /// <summary>
        /// Gives the span name that matches the key GetArrowResource creates for the same
        /// connection; invalid connections or modes map to the Invalid flag's name.
        /// </summary>
        public static string GetArrowResourceName(Connection connection) {
            if (connection.IsValid == false || connection.Mode.IsValid == false) {
                return ConnectionMode.ModeFlags.Invalid.ToString();
            } else {
                return connection.Mode.GetFlags().ToString();
            }
        }

        /// <summary>
        /// Lazy, one entry per connection; connections with the same mode produce entries with
        /// equal keys.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, DrawImageSpan>> GetArrowResources(params Connection[] connections) {
            return connections.Select(c => {
                if (c.IsValid == false || c.Mode.IsValid == false) {
                    return GetArrowResource(ConnectionMode.ModeFlags.Invalid);
                } else {
                    return GetArrowResource(c.Mode.GetFlags());
                }
            });
        }

        /// <summary>
        /// The key is the mode's name. The arrow is centered in the line: with lineHeight 20 and an
        /// arrow 12 high, it is drawn 4 pixels below location.Y. Without a Graphics it only reports
        /// its size.
        /// </summary>
        public static KeyValuePair<string, DrawImageSpan> GetArrowResource(ConnectionMode.ModeFlags mode) {
            return new KeyValuePair<string, DrawImageSpan>(mode.ToString(), (graphics, location, lineHeight, tag) => {
                var size = ConnectionArrowRenderer.ArrowSchemeSize;
                if (graphics != null) {
                    Rectangle renum = new Rectangle(location.X, location.Y + (lineHeight - size.Height) / 2, size.Width, size.Height);
                    ConnectionArrowRenderer.DrawScheme(graphics, mode, renum, rightDirection: true);
                }
                return size;
            });
        }

        /// <summary>
        /// Lazily yields the label of the port's data source, then every data source available in
        /// its macro, then the "#connected" and "#previewed" badges as they apply. A null port
        /// yields nothing. An output port is its own label source, and a connected input port uses
        /// its connection's source port.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, DrawImageSpan>> GetTagResources(Port port, DataSourceColorProvider colorProvider, bool isPortPreviewed) {
            if (port is null) yield break;
            ILabelablePort sourceLabelablePort = null;
            if (port is OutputPort) {
                sourceLabelablePort = DataSourceHelper.GetLabelSource(port);
            } else if (port.IsConnected) {
                if (port is InputPort inputPort) sourceLabelablePort = DataSourceHelper.GetLabelSource(inputPort.Connection.SourcePort);
            }
            if (sourceLabelablePort is object) yield return PortPainter.GetLabelResource(sourceLabelablePort, colorProvider);
            if (port.ParentMacro is Macrofilter macro) {
                foreach (var labelPort in macro.GetAvailableDataSources((port as IFilterInstancePort)?.ParentFilter)) {
                    yield return PortPainter.GetLabelResource(labelPort, colorProvider);
                }
            }

            if (port is object && port.IsConnected) {
                // The badge size is the measured caption plus 2 scaled pixels in each dimension,
                // computed whether or not it paints.
                yield return new KeyValuePair<string, DrawImageSpan>("#connected", (graphics, location, lineHeight, tag) => {
                    string labelText = Translator.Tr("Connected");
                    var labelSize = TextRenderer.MeasureText(labelText, EditorFonts.BlockPort);
                    labelSize.Width += HighDPIHelper.Rescale(2);
                    labelSize.Height += HighDPIHelper.Rescale(2);
                    if (graphics is Graphics graphics_) {
                        var labelRect = new Rectangle(location, labelSize);
                        PortPainter.PaintPortDataSource(graphics_, labelText, EditorFonts.BlockPort, labelRect, Pens.Black, Color.Black);
                    }
                    return labelSize;
                });
            }

            if (isPortPreviewed) {
                // Drawn with a dashed gray pen and blue text to set it apart from the connected
                // badge; the pen is disposed once painting is done.
                yield return new KeyValuePair<string, DrawImageSpan>("#previewed", (graphics, location, lineHeight, tag) => {
                    string labelText = Translator.Tr("Previewed");
                    var labelSize = TextRenderer.MeasureText(labelText, EditorFonts.BlockPort);
                    labelSize.Width += HighDPIHelper.Rescale(2);
                    labelSize.Height += HighDPIHelper.Rescale(2);
                    if (graphics is Graphics graphics_) {
                        using (var previewPen = new Pen(Color.DimGray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash }) {
                            var labelRect = new Rectangle(location, labelSize);
                            PortPainter.PaintPortDataSource(graphics_, labelText, EditorFonts.BlockPort, labelRect, previewPen, Color.Blue);
                        }
                    }
                    return labelSize;
                });
            }
        }

        /// <summary>
        /// Ports without a label are skipped, so only labelled ports get a resource entry.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, DrawImageSpan>> GetLabelResources(IEnumerable<ILabelablePort> ports, DataSourceColorProvider dataSourceColorProvider) {
            return ports.Where(p => p.HasLabel).Select(p => PortPainter.GetLabelResource(p, dataSourceColorProvider));
        }

        /// <summary>
        /// Background and border come first so the document is painted over them, with padding on
        /// and the tooltip font.
        /// </summary>
        public static void DrawDocument(this DrawToolTipEventArgs args, ToolTipDocument document) {
            args.DrawBackground();
            args.DrawBorder();
            ToolTipRenderer.Draw(args.Graphics, document, EditorFonts.ToolTip, args.Bounds);
        }

        public static void DrawDocument(this DrawToolTipEventArgs args, ToolTipDocument document, IEnumerable<KeyValuePair<string, DrawImageSpan>> images) {
            args.DrawBackground();
            args.DrawBorder();
            // A null image list is passed on as an empty array.
            ToolTipRenderer.Draw(args.Graphics, document, EditorFonts.ToolTip, args.Bounds, images: images?.ToArray() ?? Array.Empty<KeyValuePair<string, DrawImageSpan>>());
        }

        /// <summary>
        /// A null image gives a null callback. Otherwise the image is centered in the line height
        /// and drawn at its natural size.
        /// </summary>
        public static DrawImageSpan ToDrawImageSpan(this Image image) {
            if (image is null) return null;
            return (graphics, location, lineHeight, tag) => {
                graphics?.DrawImage(image, new Rectangle(location.X, location.Y + (lineHeight - image.Height) / 2, image.Width, image.Height));
                return image.Size;
            };
        }
    }
}
