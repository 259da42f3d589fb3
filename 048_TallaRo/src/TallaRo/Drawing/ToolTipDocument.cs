/*
 * ToolTipDocument builds tool tip content as an ordered list of styled spans, appended through
 * chained Add methods that each return the same instance. A span carries text, font style, color
 * and an optional tag, and image spans are stored as text of the form "![alt](name)". GetImageSize
 * and DrawImage parse that markup back and resolve the name first against caller-supplied
 * DrawImageSpan delegates, then against static Bitmap properties found by reflection on
 * ToolTipRenderer.ResourceProviders. Equality and hashing work on the span sequence, and ToString
 * joins the span texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using TallaRo.Controls.Drawing;
using WelreVio;
using WelreVio.Program;
using WelreVio.Repository;

namespace TallaRo.Drawing {
    /// <summary>
    /// Documentation of tool tip.
    /// </summary>
    public class ToolTipDocument : IEquatable<ToolTipDocument> {
        /// <summary>
        /// Spans are kept in call order, and that order is the order in which they are laid out.
        /// </summary>
        private readonly List<Span> spans;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public struct Span : IEquatable<Span> {
            /// <summary>
            /// The alt group takes anything up to the first ']'. The image group only allows word
            /// characters, whitespace and the characters # $ ^ ! and comma. For example,
            /// "![Error](error_16px)" yields alt "Error" and image "error_16px", while a name
            /// containing '.' or '-' does not match.
            /// </summary>
            private static readonly Regex ImageRegex =
                new Regex(@"!\[(?<alt>[^]]*)\]\((?<image>[#$^!\w\d_,\s]*)\)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

            /// <summary>
            /// The NewLine span is shared and uses Color.Black rather than
            /// SystemColors.ControlText. Because of this, it equals another span only if that span
            /// has the same "\n" text, style, color and null tag.
            /// </summary>
            public static Span NewLine { get; } = new Span("\n", FontStyle.Regular, Color.Black, null);

            /// <summary>
            /// This keeps static non-public Bitmap properties whose getters take no parameters,
            /// which excludes indexers. ToArray makes the reflection scan run once, when the type
            /// is initialized.
            /// </summary>
            private static IEnumerable<PropertyInfo> KnownImageProperties { get; } =
                ToolTipRenderer.ResourceProviders
                               .SelectMany(provider => provider.GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
                               .Where(info => info.PropertyType.Equals(typeof(Bitmap)))
                               .Where(info => info.GetMethod != null && !info.GetMethod.GetParameters().Any()).ToArray();

            private Span(string text) : this(text, FontStyle.Regular, SystemColors.ControlText, null) { }

            /// <summary>
            /// A null alternateText concatenates as empty, giving "![](name)". The tag is not part
            /// of the markup and is only handed to a matching DrawImageSpan delegate.
            /// </summary>
            public static Span CreateImage(string resourceName, string alternateText = null, object tag = null) {
                return new Span("![" + alternateText + "](" + resourceName + ")", FontStyle.Regular, SystemColors.ControlText, tag);
            }

            public static Span CreateText(string text, FontStyle style, Color color) {
                return new Span(text, style, color, null);
            }

            public static Span CreateText(string text, FontStyle style = FontStyle.Regular) {
                return new Span(text, style, SystemColors.ControlText, null);
            }

            /// <summary>
            /// The label serves as both resource name and alt text, and the port is the tag, so a
            /// delegate registered under that label receives the port.
            /// </summary>
            public static Span CreateDataSource(ILabelablePort labelablePort) {
                return CreateImage(labelablePort.DataSourceLabel, labelablePort.DataSourceLabel, labelablePort);
            }

            private Span(string text, FontStyle style, Color color, object tag) {
                Text = text;
                Style = style;
                Color = color;
                Tag = tag;
            }

            public string Text { get; }
            public FontStyle Style { get; }
            public Color Color { get; }
            public object Tag { get; }

            public override string ToString() {
                return "Span";
            }

            /// <summary>
            /// The prefix and suffix checks filter out plain text before the regex runs. When the
            /// regex matches, alternateText is set even if no image size is found.
            /// </summary>
            public Size? GetImageSize(out string alternateText, params KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[] images) {
                if (!string.IsNullOrEmpty(Text) && Text.StartsWith("![") && Text.EndsWith(")")) {
                    Match match = ImageRegex.Match(Text);
                    if (match.Success) {
                        alternateText = match.Groups["alt"].Value;
                        string resourceName = match.Groups["image"].Value;
                        // The params array can still be null if a caller passes null explicitly.
                        if (images != null) {
                            IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> span =
                                images.Where(pair => string.Equals(pair.Key, resourceName));
                            // Delegate keys are compared ordinally and case-sensitively. The first
                            // matching pair is invoked with null graphics, an empty point and line
                            // height 0, and its return value is taken as the size.
                            if (span.Any()) {
                                return span.First().Value.Invoke(null, Point.Empty, 0, Tag);
                            }
                        }
                        // The reflection fallback matches property names case-insensitively. It
                        // yields null when no property matches or the value is not an Image.
                        return (KnownImageProperties.Where(p => string.Equals(p.Name, resourceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()
                                                    ?.GetValue(null) as Image)?.Size;
                    }
                }
                alternateText = null;
                return null;
            }

            /// <summary>
            /// This resolves images the same way as GetImageSize but actually draws. If the markup
            /// parses and neither a delegate nor a bitmap is found, execution falls through, so
            /// alternateText ends up null and the result is false.
            /// </summary>
            public bool DrawImage(Graphics graphics, Point location, int lineHeight, out string alternateText, params KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[] images) {
                if (Text.StartsWith("![") && Text.EndsWith(")")) {
                    Match match = ImageRegex.Match(Text);
                    if (match.Success) {
                        alternateText = match.Groups["alt"].Value;
                        string resourceName = match.Groups["image"].Value;
                        IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> span =
                            images.Where(pair => string.Equals(pair.Key, resourceName));
                        if (span.Any()) {
                            // The delegate's returned size is ignored here. Only the delegate
                            // receives lineHeight and the tag.
                            span.First().Value.Invoke(graphics, location, lineHeight, Tag);
                            return true;
                        }
                        if ((KnownImageProperties.Where(p => string.Equals(p.Name, resourceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()
                                                 ?.GetValue(null) as Bitmap) is Bitmap image) {
                            // The bitmap is drawn at its own pixel size, with its top-left corner
                            // at location.
                            graphics.DrawImage(image, location.X, location.Y, image.Width, image.Height);
                            return true;
                        }
                    }
                }
                alternateText = null;
                return false;
            }

            public bool Equals(Span other) {
                // Tag is compared by reference, because both sides are typed as object.
                return Style == other.Style && Color.Equals(other.Color) && string.Equals(Text, other.Text) && Tag == other.Tag;
            }

            public override bool Equals(object obj) {
                return obj is Span && Equals((Span)obj);
            }

            public override int GetHashCode() {
                // Color and Tag are left out of the hash. This stays consistent with Equals, since
                // equal spans always share Text and Style.
                return 234876 ^ (Text?.GetHashCode() ?? 0) ^ Style.GetHashCode();
            }
        }

        /// <summary>
        /// This returns the backing list itself, not a copy.
        /// </summary>
        public IEnumerable<Span> Spans { get { return spans; } }

        public ToolTipDocument AddImage(string resourceName, string alternateText = null, object tag = null) {
            spans.Add(Span.CreateImage(resourceName, alternateText, tag));
            return this;
        }

        public ToolTipDocument AddText(string text, FontStyle style, Color color) {
            spans.Add(Span.CreateText(text, style, color));
            return this;
        }

        public ToolTipDocument AddText(string text, FontStyle style = FontStyle.Regular) {
            spans.Add(Span.CreateText(text, style));
            return this;
        }

        /// <summary>
        /// For a filter output whose current data type differs from its declared output type, under
        /// a valid but non-normal instance mode, the display marks where the two names diverge. All
        /// other ports fall back to AddTypeName.
        /// </summary>
        public ToolTipDocument AddPortTypeName(Port port) {
            var output = port as FilterInstanceOutput;
            if (output != null && port.DataType != output.OutputType.Type) {
                if (output.ParentFilter.InstanceMode.IsValid && !output.ParentFilter.InstanceMode.IsNormal) {
                    PinDataType type = output.OutputType.Type;
                    // For a generic declared type, "<T>" is replaced with the filter's type
                    // parameter name, so both sides compare concrete names.
                    string left = type.IsGeneric ? type.GetTypeName().Replace("<T>", output.ParentFilter.TypeParam.GetTypeName()) : type.GetTypeName();
                    string right = port.DataType.GetTypeName();
                    // This counts the common leading characters, and Zip stops at the shorter
                    // string. For example, left "Integer" and right "Integer[]" give index 7,
                    // which renders as "Integer([])" with both name parts bold.
                    int index = left.Zip(right, (c1, c2) => c1 == c2).TakeWhile(b => b).Count();
                    if (index != right.Length) {
                        AddText(left.Substring(0, index), FontStyle.Bold, EditorColors.Type);
                        AddText("(", FontStyle.Regular);
                        AddText(right.Substring(index), FontStyle.Bold, EditorColors.Type);
                        AddText(")", FontStyle.Regular);
                        return this;
                    }
                    // This is reached when right is a prefix of left, or equal to it. In that case
                    // the actual type name is shown whole, always in the Type color.
                    AddText(right, FontStyle.Bold, EditorColors.Type);
                    return this;
                }
            }
            if (port != null) {
                AddTypeName(port.DataType);
            }
            return this;
        }

        public ToolTipDocument AddTypeName(PinDataType type) {
            if (type != null) {
                // A null type adds nothing. Types with IsValid false are shown in the Invalid
                // color.
                spans.Add(Span.CreateText(type.GetTypeName(), FontStyle.Bold, type.IsValid ? EditorColors.Type : EditorColors.Invalid));
            }
            return this;
        }

        public ToolTipDocument AddProgramProblem(IProgramProblem problem, Span? title = null, string iconName = null) {
            if (problem is object) {
                // Without an explicit icon, the name comes from the level's text in lower case
                // plus "_16px". For example, a level printing "Warning" gives "warning_16px".
                AddImage(iconName ?? problem.Level.ToString().ToLower() + "_16px");
                if (title.HasValue) {
                    // With a title, the span order is icon, " ", title, ":", " " plus the
                    // problem's tool tip.
                    AddText(" ");
                    spans.Add(title.Value);
                    AddText(":");
                }
                AddText(" " + problem.ToolTip);
            }
            return this;
        }

        public ToolTipDocument AddPortIcon(Port port) {
            string icon = null;
            if (port is object) {
                // Cases are tried top to bottom and the first match wins. So a GlobalParameterPort
                // never reaches the GlobalParameterBase case, and HMI input ports are caught
                // before the general InputPort case.
                switch (port) {
                    case RegisterVariantStartPort _:
                    case RegisterVariantEndPort _:
                    case MacrofilterVariantStartPortProperty _ when (port as MacrofilterVariantStartPortProperty).Parent.BasePort is RegisterVariantableStartPort:
                    case MacrofilterVariantEndPortProperty _ when (port as MacrofilterVariantEndPortProperty).BaseVariantPort is RegisterVariantEndPort:
                        icon = "register_16px";
                        break;
                    case LinkParameterPort _:
                        icon = "file_open_16px";
                        break;
                    case GlobalParameterPort globalParameterPort:
                        // The icon depends on two things: whether the parameter is public, and
                        // whether it has writes. Together these give four icon names.
                        if (globalParameterPort.Access == GlobalParameterAccess.Public) {
                            icon = globalParameterPort.HasWrites ? "global_writeable_parameter" : "globalparameter";
                        }
                        else {
                            icon = globalParameterPort.HasWrites ? "global_writeable_parameter_private" : "globalparameter_private";
                        }
                        break;
                    case GlobalParameterBase _:
                        icon = "View_HMI_16px";
                        break;
                    // Input ports whose full location description starts with "HMI." share the HMI
                    // view icon with GlobalParameterBase.
                    case InputPort _ when port.FullLocationDescription.StartsWith("HMI."):
                        icon = "View_HMI_16px";
                        break;
                    case InputPort _:
                        icon = "port_in";
                        break;
                    case OutputPort outputPort when outputPort.IsDiagnostic:
                        icon = "port_diag";
                        break;
                    case OutputPort _:
                        icon = "port_out";
                        break;
                }
            }

            // A null port, or one matching no case, adds no span.
            if (!string.IsNullOrEmpty(icon)) {
                AddImage(icon);
            }
            return this;
        }

        public ToolTipDocument AddSuggestionIcon() {
            return AddImage(ToolTipRenderer.SuggestionIconResourceName);
        }

        public ToolTipDocument FeedLine() {
            spans.Add(Span.NewLine);
            return this;
        }

        public ToolTipDocument AddDocument(ToolTipDocument document) {
            if (document != null) {
                // Span values are appended in the other document's order, and later changes to
                // that document do not affect this one.
                spans.AddRange(document.Spans);
            }
            return this;
        }

        public ToolTipDocument AddPortLabelImage(ILabelablePort labelablePort) {
            if (labelablePort != null && labelablePort.HasLabel) {
                spans.Add(Span.CreateDataSource(labelablePort));
            }
            return this;
        }

        /// <summary>
        /// This keeps conditional content inside a fluent chain. The callback runs immediately,
        /// against this same document.
        /// </summary>
        public ToolTipDocument AddIf(bool condition, Action<ToolTipDocument> context) {
            if (condition) {
                context(this);
            }
            return this;
        }

        public ToolTipDocument() {
            spans = new List<Span>();
        }

        public override string ToString() {
            // DefaultIfEmpty supplies a single null for an empty document, so Aggregate does not
            // throw and the result is null. Image spans contribute their "![alt](name)" markup.
            return Spans.Select(span => span.Text).DefaultIfEmpty().Aggregate((curr, span) => curr + span);
        }

        public bool Equals(ToolTipDocument other) {
            // The comparison is order-sensitive and goes element by element through Span.Equals.
            return other != null && Spans.SequenceEqual(other.Spans);
        }

        public override bool Equals(object obj) {
            var document = obj as ToolTipDocument;
            return document != null && Equals(document);
        }

        public override int GetHashCode() {
            // The XOR ignores order, and pairs of identical spans cancel out. Because the list is
            // mutable, the hash changes whenever spans are added.
            return Spans.Select(s => s.GetHashCode()).Aggregate(6549127, (curr, code) => curr ^ code);
        }
    }
}
