/*
 * A single-line label made of text, image and hot parts, laid out side by side within the bounds a
 * block assigns to it. Layout measures each part, with results cached per part and font, and
 * shrinks ellipsable parts from the right when the total is too wide. It then places the parts by
 * the horizontal alignment and centres each one vertically. Dirty flags record whether sizes or
 * only positions need recomputing, and any text change clears the cache and raises Changed.
 * Tooltip, hit-test and painting requests go to the parts, taking the first part, left to right,
 * that responds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using TallaRo.Studio;
using WelreVio.Drawing.Linq;
using WelreVio.Program;
using WelreVio.Program.Problems;

namespace WelreVio.Controls.ProgramEditor
{
    internal partial class BlockLabel : IHotElementContainer, IImageToolTipProvider, IToolTipProvider, IBlockComponent, IBlockLabel
    {
        /// <summary>
        /// Called on every Font read, so the font can follow view settings without rebuilding the
        /// label.
        /// </summary>
        readonly Func<Font> fontGetter;
        /// <summary>
        /// Private so that labels are built only through BlockLabelFactory.
        /// </summary>
        private BlockLabel(IEnumerable<ILabelPart> parts, HorizontalAlignment alignment, Func<Font> fontGetter)
        {
            if (fontGetter == null)
                throw new ArgumentNullException("fontGetter");

            this.parts = parts.ToList();
            this.fontGetter = fontGetter;
            this.horizontalAlignment = alignment;
            // Text changes in any part invalidate the cached sizes through OnChanged.
            foreach (var label in parts.OfType<TextLabelPart>())
            {
                label.TextChanged += OnChanged;
            }
            // Hot parts get ZIndex 1.
            foreach (var he in parts.OfType<IHotElement>())
            {
                he.ZIndex = 1;
            }
            // The first layout runs with empty bounds, so parts get their measured sizes and every
            // ellipsable part is shrunk as far as it can go, until Bounds or Size is set.
            Layout();
        }


        public Font Font
        {
            get
            {
                return fontGetter();
            }
        }

        public static IBlockLabelFactory Factory { get; } = new BlockLabelFactory();

        public event Action Changed;

        /// <summary>
        /// The width an ellipsable part may be shrunk to: two font heights, rescaled. Example: a
        /// 13-pixel font at 100% gives 26.
        /// </summary>
        private int GetMinimalPartWidth()
        {
            return HighDPIHelper.Rescale(Font.Height * 2);
        }

        public int EffectiveWidth
        {
            // The sum of the current part widths after any clipping, or 0 for a label with no
            // parts.
            get { return parts.Select(p => p.Size.Width).DefaultIfEmpty().Sum(); }
        }

        /// <summary>
        /// Only the first array execution part is updated. Its text change then reaches OnChanged.
        /// </summary>
        public void UpdateExecutionResults(InstanceExecutionResult results)
        {
            parts.OfType<ArrayExecutionPart>().FirstOrDefault()?.Update(results);
        }

        /// <summary>
        /// The cache is cleared because every cached size may depend on the changed text. The next
        /// layout then measures again.
        /// </summary>
        void OnChanged()
        {
            sizeCache.Clear();
            isSizeDirty = true;
            Changed?.Invoke();
        }

        public void PerformLayout()
        {
            isSizeDirty = true;
            Layout();
        }

        public void Layout()
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                Layout(graphics);
        }

        /// <summary>
        /// Sizes and positions are redone when sizes are dirty. When only the location is dirty,
        /// the parts are just moved.
        /// </summary>
        private void Layout(Graphics graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            if (isSizeDirty)
            {
                ResizeParts(graphics);
                AlignParts();
            }
            else if (isLocationDirty)
                AlignParts();
        }

        /// <summary>
        /// Per-part measurements use width 0 and the current font as the key, so a font change or a
        /// cleared cache triggers a new measurement.
        /// </summary>
        private Size MeasurePart(Graphics graphics, ILabelPart part)
        {
            Size size;
            PreferredSizeParameters parameters = new PreferredSizeParameters(0, Font, part);

            if (sizeCache.ContainsKey(parameters))
                return sizeCache[parameters];

            // Text is measured with the flags used for drawing, and images use their unscaled
            // pixel size. Any other part counts as zero size before padding.
            switch (part)
            {
                case TextLabelPart text:
                    size = TextRenderer.MeasureText(
                        graphics,
                        text.Text,
                        Font,
                        Size.Empty,
                        TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                    break;
                case ImageLabelPart image:
                    size = image.Image.Size;
                    break;
                default:
                    size = Size.Empty;
                    break;
            }

            // Padding is added to both sizes and stored with them in the cache.
            size.Width += part.Padding.Horizontal;
            size.Height += part.Padding.Vertical;

            sizeCache[parameters] = size;

            return size;
        }

        /// <summary>
        /// Every part starts from its full measured size with its clipped flag reset. Then the
        /// overflow is taken out of ellipsable parts, rightmost first.
        /// </summary>
        private void ResizeParts(Graphics graphics)
        {
            var remainingSpace = bounds.Width;
            foreach (var part in parts)
            {
                part.Size = MeasurePart(graphics, part);
                part.IsClipped = false;
                remainingSpace -= part.Size.Width;
            }

            // Without ellipsable parts, an overflowing label keeps full-size parts that extend
            // past the bounds.
            if (remainingSpace < 0)
            {
                if (parts.Any(p => p.IsEllipsable))
                {
                    var ellipseables = parts.Reverse<ILabelPart>().Where(p => p.IsEllipsable).ToList();
                    var minimalWidth = GetMinimalPartWidth();
                    for (int i = 0; remainingSpace < 0 && i < ellipseables.Count; ++i)
                    {
                        // Example: bounds 100 wide, parts 40+50+30 leave −20. If the last part is
                        // ellipsable and the minimal width is 26, its clip is min(20, 30−26) = 4,
                        // leaving −16 for the next ellipsable part to the left.
                        int clip = Math.Min(-remainingSpace, ellipseables[i].Size.Width - minimalWidth);
                        ellipseables[i].Size = new Size(ellipseables[i].Size.Width - clip, ellipseables[i].Size.Height);
                        remainingSpace += clip;
                        // Only parts that actually lost width are marked, and those are the ones
                        // that offer their full text as a tooltip.
                        ellipseables[i].IsClipped = clip > 0;
                    }
                }
            }
            isSizeDirty = false;
        }

        /// <summary>
        /// Places parts left to right from a start point chosen by alignment. Each part is centred
        /// vertically within the bounds.
        /// </summary>
        private void AlignParts()
        {
            var currentLeft = bounds.Left;
            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    currentLeft = bounds.Left;
                    break;
                case HorizontalAlignment.Center:
                    // Example: left 10, width 100, effective width 60 gives a start of 10 + 50 −
                    // 30 = 30.
                    currentLeft = bounds.Left + bounds.Width / 2 - EffectiveWidth / 2;
                    break;
                case HorizontalAlignment.Right:
                    currentLeft = bounds.Right - EffectiveWidth;
                    break;
            }
            foreach (var part in parts)
            {
                Point location = new Point(currentLeft, bounds.Top + (bounds.Height - part.Size.Height) / 2);
                part.Location = location;
                currentLeft += part.Size.Width;
            }
            isLocationDirty = false;
        }

        /// <summary>
        /// The key of the size cache. A null part means a measurement of the whole label at the
        /// given preferred width.
        /// </summary>
        struct PreferredSizeParameters : IEquatable<PreferredSizeParameters>
        {
            private readonly int width;
            private readonly Font font;
            private readonly ILabelPart part;

            public PreferredSizeParameters(int width, Font font, ILabelPart part)
            {
                this.width = width;
                this.font = font;
                this.part = part;
            }

            public bool Equals(PreferredSizeParameters other)
            {
                return width == other.width && font == other.font && part == other.part;
            }

            public override bool Equals(object obj)
            {
                return obj is PreferredSizeParameters && Equals((PreferredSizeParameters)obj);
            }

            public override int GetHashCode()
            {
                return -76317 ^ width ^ font.GetHashCode() ^ (part?.GetHashCode() ?? 0);
            }

            public override string ToString()
            {
                return string.Format("{0} {1}@{2}", part?.ToString() ?? "[Whole Label]", width, font.Size);
            }
        }

        /// <summary>
        /// Whole-label width for a given preferred width. With 0, all text parts are measured
        /// together. With a positive width, ellipsable text is measured separately and counted only
        /// up to the space left. Results are cached per preferred width and font.
        /// </summary>
        private int MeasureWidth(int preferredWidth)
        {
            PreferredSizeParameters parameters = new PreferredSizeParameters(preferredWidth, Font, null);

            if (sizeCache.ContainsKey(parameters))
                return sizeCache[parameters].Width;

            // The texts are joined and measured as one string, so the gaps between parts are as
            // the renderer measures the joined string.
            var text =
                parts.OfType<TextLabelPart>()
                .Where(p => preferredWidth <= 0 || !p.IsEllipsable)
                .Select(p => p.Text)
                .DefaultIfEmpty()
                .Aggregate((t, p) => t + p);

            // Images add their widths, and the tallest image sets the starting height. Every
            // part's horizontal padding is added as well.
            Size size = Size.Empty;
            size.Width = parts.OfType<ImageLabelPart>().Select(p => p.Image.Width).DefaultIfEmpty().Sum();
            size.Height = parts.OfType<ImageLabelPart>().Select(p => p.Image.Height).DefaultIfEmpty().Max();
            size.Width += parts.Select(p => p.Padding.Horizontal).DefaultIfEmpty().Sum();

            if (!string.IsNullOrEmpty(text))
            {
                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    Size textSize = TextRenderer.MeasureText(
                        graphics,
                        text,
                        Font,
                        Size.Empty,
                        TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

                    size.Width += textSize.Width;
                    size.Height = Math.Max(textSize.Height, size.Height);
                }
            }

            // Example: preferred width 150 with 100 used by fixed parts leaves a delta of 50. An
            // ellipsable text 80 wide is at least 50, so 50 is added and the result is 150.
            if (preferredWidth > 0)
            {
                if (parts.Any(p => p.IsEllipsable))
                {
                    using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        var minimalWidth = GetMinimalPartWidth() * parts.Where(p => p.IsEllipsable).Count();
                        // When the fixed parts already fill the preferred width, each ellipsable
                        // part still gets its minimal width.
                        var delta = preferredWidth - size.Width;
                        if (delta <= 0)
                        {
                            size.Width += minimalWidth;
                        }
                        else
                        {
                            foreach (var part in parts.Where(p => p.IsEllipsable).OfType<TextLabelPart>())
                            {
                                var textSize = TextRenderer.MeasureText(
                                    graphics,
                                    part.Text,
                                    Font,
                                    Size.Empty,
                                    TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                                // Once an ellipsable text reaches the remaining delta, only the
                                // delta is added and later parts are ignored.
                                if (textSize.Width >= delta)
                                {
                                    size.Width += delta;
                                    break;
                                }
                                size.Width += textSize.Width;
                                size.Height = Math.Max(textSize.Height, size.Height);
                            }
                        }
                    }
                }
            }

            // Only the largest vertical padding is added to the height, because the parts sit side
            // by side.
            size.Height += parts.Select(p => p.Padding.Vertical).DefaultIfEmpty().Max();

            sizeCache[parameters] = size;
            return size.Width;
        }

        public int GetPreferredWidth()
        {
            return MeasureWidth(0);
        }

        /// <summary>
        /// Asks for room for every ellipsable part at its minimal width. Without ellipsable parts
        /// this becomes MeasureWidth(0), the preferred width.
        /// </summary>
        public int GetMinimumWidth()
        {
            return MeasureWidth(parts.Where(p => p.IsEllipsable).Count() * GetMinimalPartWidth());
        }

        public void Paint(PaintEventArgs e)
        {
            // Nothing is drawn before the label has been given a non-empty size.
            if (Bounds.Size.IsEmpty)
                return;

            foreach (var part in parts)
            {
                part.Paint(Font, e);
            }
        }

        public void SetForeColor(Color color)
        {
            foreach (var text in parts.OfType<TextLabelPart>())
            {
                text.ForeColor = color;
            }
        }

        #region IBlockLabel

        /// <summary>
        /// Both flags start true so that the first layout measures and places all parts.
        /// </summary>
        bool isLocationDirty = true;
        bool isSizeDirty = true;
        /// <summary>
        /// Holds per-part sizes (width 0) and whole-label sizes (null part). It is cleared only
        /// when a part's text changes.
        /// </summary>
        private readonly Dictionary<PreferredSizeParameters, Size> sizeCache = new Dictionary<PreferredSizeParameters, Size>();

        public Point Location
        {
            get
            {
                return bounds.Location;
            }
            set
            {
                // A move keeps the part sizes and only shifts the parts.
                if (bounds.Location != value)
                {
                    bounds.Location = value;
                    AlignParts();
                }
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
                if (bounds.Size != value)
                {
                    bounds.Size = value;
                    isSizeDirty = true;
                    Layout();
                }
            }
        }

        /// <summary>
        /// Joins the text parts, leaving out execution markers such as "?", "*" and "[n]", so the
        /// name does not change with execution state or mode markers.
        /// </summary>
        public string Name
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var part in parts.OfType<TextLabelPart>().Where(p => (p.Properties & LabelProperties.ExecutionMarker) == 0))
                {
                    sb.Append(part.Text);
                }
                return sb.ToString();
            }
        }

        Rectangle bounds;
        HorizontalAlignment horizontalAlignment;

        private readonly List<ILabelPart> parts;

        public Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            // A location change alone only re-aligns the parts. A size change also re-measures and
            // clips them. An identical rectangle does nothing.
            set
            {
                if (bounds.Location != value.Location)
                    isLocationDirty = true;
                if (bounds.Size != value.Size)
                    isSizeDirty = true;

                if (isLocationDirty || isSizeDirty)
                {
                    bounds = value;
                    Layout();
                    isLocationDirty = false;
                    isSizeDirty = false;
                }
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return horizontalAlignment;
            }
            set
            {
                if (horizontalAlignment != value)
                {
                    horizontalAlignment = value;
                    AlignParts();
                }
            }
        }

        /// <summary>
        /// Only hot parts count as hits, so plain text and images do not capture the pointer.
        /// </summary>
        public bool ContainsPoint(Point point)
        {
            return parts.OfType<IHotElement>().Any(he => he.Bounds.Contains(point));
        }

        public IHotElement GetHotElement(Point location)
        {
            return parts.OfType<IHotElement>().FirstOrDefault(p => p.Bounds.Contains(location));
        }

        public IEnumerable<IHotElement> HotElements
        {
            get
            {
                return parts.OfType<IHotElement>();
            }
        }

        /// <summary>
        /// A fixed line height from the current font, used for every size this label reports to the
        /// block.
        /// </summary>
        public int Height
        {
            get
            {
                return Font.Height + 2;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Parts are checked in display order, and the first one with a tip wins.
        /// </summary>
        private IImageToolTipProvider FindTipProvider(Point location)
        {
            return
            (
                from tipProvider in parts.OfType<IImageToolTipProvider>()
                where tipProvider.HasTip(location)
                select tipProvider
            )
            .FirstOrDefault();
        }

        bool IToolTipProvider.HasTip(Point point)
        {
            return FindTipProvider(point) != null;
        }

        bool IToolTipProvider.IsToolTipStatic
        {
            get { return false; }
        }

        Size IImageToolTipProvider.GetSize(Point location)
        {
            return FindTipProvider(location)?.GetSize(location) ?? Size.Empty;
        }

        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
        {
            FindTipProvider(location)?.Draw(location, args);
        }

        void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            if (FindTipProvider(location) is IImageToolTipProvider tipProvider)
            {
                tipProvider.GetTip(location, out imageAlternative, out tipLocation);
            }
            else
            {
                imageAlternative = null;
                tipLocation = Point.Empty;
            }
        }

        /// <summary>
        /// Full compression asks for the minimum width, which allows clipping. Any other level asks
        /// for the full, unclipped width.
        /// </summary>
        Size IBlockComponent.GetSize(BlockCompression compression)
        {
            if (compression == BlockCompression.Full)
            {
                return new Size(GetMinimumWidth(), Height);
            }
            else
            {
                return new Size(GetPreferredWidth(), Height);
            }
        }

        Size IBlockComponent.GetSize(Size preferredSize)
        {
            return new Size(MeasureWidth(preferredSize.Width), Height);
        }

        void IBlockComponent.Align(Rectangle rectangle)
        {
            Bounds = rectangle;
        }

        /// <summary>
        /// Returns the tallest part's measured height. The whole-label cache is consulted with the
        /// given width but is not written here.
        /// </summary>
        int IBlockComponent.GetHeight(int width)
        {
            PreferredSizeParameters parameters = new PreferredSizeParameters(width, Font, null);

            if (sizeCache.ContainsKey(parameters))
                return sizeCache[parameters].Height;

            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return parts.Select(p => MeasurePart(graphics, p).Height).DefaultIfEmpty().Max();
        }

        void IBlockComponent.Paint(PaintEventArgs e)
        {
            Paint(e);
        }

        #endregion

    }
}
