using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    /// <summary>
    /// Places its elements left to right inside Padding and wraps them onto a new line when the
    /// next one does not fit the available width; AddNewLine forces a break. An anchored element
    /// keeps the right end of its line: TopRight the first line, Right the last one.
    /// </summary>
    internal class WrapBox : LayoutElementContainerBase
    {
        public enum LayoutAnchor
        {
            None,
            TopRight,
            Right
        }

        [Flags]
        public enum WrapBalancingOptions
        {
            None = 0,
            /// <summary>
            /// The flowing (non-anchored) elements wrap around the anchored ones: the anchored width
            /// is kept free on its line. Without it the anchored element is put after the flow.
            /// </summary>
            MovableNonAnchored = 1
        }

        private class Entry
        {
            public ILayoutElement Element;
            public LayoutAnchor Anchor;
            public bool NewLine => Element == null;
        }

        private class Line
        {
            public readonly List<ILayoutElement> Elements = new List<ILayoutElement>();
            public ILayoutElement Anchored;
            public int Width;
            public int Height;
        }

        private readonly List<Entry> entries = new List<Entry>();

        public LineAdjustment LineAlignment { get; set; }
        public Padding Padding { get; set; }
        public bool ForceEvenHeight { get; set; }
        public WrapBalancingOptions BalancingOptions { get; set; }

        public WrapBox()
        {
            Name = "WrapBox";
        }

        public override IEnumerable<ILayoutElement> Elements => entries.Where(e => !e.NewLine).Select(e => e.Element).ToList();

        public override void AddElement(ILayoutElement element)
        {
            AddElement(element, LayoutAnchor.None);
        }

        public void AddElement(ILayoutElement element, LayoutAnchor anchor)
        {
            OnBeforeElementsChange();
            if (element == null)
                throw new ArgumentNullException("element");
            entries.Add(new Entry { Element = element, Anchor = anchor });
            Invalidate();
        }

        public override void AddElements(IEnumerable<ILayoutElement> elements)
        {
            OnBeforeElementsChange();
            if (elements == null)
                throw new ArgumentNullException("elements");
            entries.AddRange(elements.Select(e => new Entry { Element = e }));
            Invalidate();
        }

        /// <summary>
        /// The elements added after this start on a new line.
        /// </summary>
        public void AddNewLine()
        {
            OnBeforeElementsChange();
            entries.Add(new Entry());
        }

        public override void Clear()
        {
            OnBeforeElementsChange();
            entries.Clear();
            Invalidate();
        }

        private void Invalidate()
        {
            SuspendLayout();
            SetBounds(Rectangle.Empty);
            ResumeLayout(false);
        }

        /// <summary>
        /// Breaks the elements into lines no wider than maxWidth (null: no limit), measuring each.
        /// </summary>
        private List<Line> BreakLines(int? maxWidth, bool apply)
        {
            var lines = new List<Line> { new Line() };
            var sizes = new Dictionary<ILayoutElement, Size>();
            Size SizeOf(ILayoutElement element)
            {
                if (!sizes.TryGetValue(element, out var size))
                {
                    size = GetElementSize(element, maxWidth);
                    sizes[element] = size;
                    if (apply)
                        element.Size = size;
                }
                return size;
            }

            bool movable = (BalancingOptions & WrapBalancingOptions.MovableNonAnchored) != 0;
            var topRight = entries.FirstOrDefault(e => e.Anchor == LayoutAnchor.TopRight)?.Element;
            var right = entries.LastOrDefault(e => e.Anchor == LayoutAnchor.Right)?.Element;
            // Width kept free on the first line for the top-right element.
            int reserved = topRight != null && movable ? SizeOf(topRight).Width : 0;

            foreach (var entry in entries.Where(e => e.Anchor == LayoutAnchor.None))
            {
                var line = lines[lines.Count - 1];
                if (entry.NewLine)
                {
                    if (line.Elements.Any())
                        lines.Add(new Line());
                    continue;
                }

                var size = SizeOf(entry.Element);
                int limit = (maxWidth ?? int.MaxValue) - (lines.Count == 1 ? reserved : 0);
                if (line.Elements.Any() && line.Width + size.Width > limit)
                {
                    line = new Line();
                    lines.Add(line);
                }
                line.Elements.Add(entry.Element);
                line.Width += size.Width;
                line.Height = Math.Max(line.Height, size.Height);
            }

            if (lines.Count > 1 && !lines[lines.Count - 1].Elements.Any())
                lines.RemoveAt(lines.Count - 1);

            PlaceAnchored(lines[0], topRight, maxWidth, movable, lines, SizeOf);
            PlaceAnchored(lines[lines.Count - 1], right, maxWidth, movable, lines, SizeOf);
            return lines;
        }

        private static void PlaceAnchored(Line line, ILayoutElement element, int? maxWidth, bool movable, List<Line> lines, Func<ILayoutElement, Size> sizeOf)
        {
            if (element == null)
                return;
            var size = sizeOf(element);
            if (!movable && line.Elements.Any() && line.Width + size.Width > (maxWidth ?? int.MaxValue))
            {
                // No room after the flow: the anchored element takes a line of its own.
                line = new Line();
                lines.Add(line);
            }
            line.Anchored = element;
            line.Width += size.Width;
            line.Height = Math.Max(line.Height, size.Height);
        }

        public override Size GetPreferredSize(Size preferredSize)
        {
            int? maxWidth = null;
            if (preferredSize.Width > 0)
                maxWidth = (MaxSize.Width != null ? Math.Min(MaxSize.Width.Value, preferredSize.Width) : preferredSize.Width) - Padding.Horizontal;
            else if (MaxSize.Width != null)
                maxWidth = MaxSize.Width - Padding.Horizontal;

            if (!entries.Any(e => !e.NewLine))
                return new Size(MinSize.Width ?? Padding.Horizontal, MinSize.Height ?? Padding.Vertical);

            var lines = BreakLines(maxWidth, false);
            var size = new Size(lines.Max(l => l.Width) + Padding.Horizontal, lines.Sum(l => l.Height) + Padding.Vertical);
            if (ForceEvenHeight)
                size.Height -= size.Height % 2;
            return Fit(size);
        }

        private Size Fit(Size size)
        {
            if (size.Width < MinSize.Width) size.Width = MinSize.Width.Value;
            if (size.Width > MaxSize.Width) size.Width = MaxSize.Width.Value;
            if (size.Height < MinSize.Height) size.Height = MinSize.Height.Value;
            if (size.Height > MaxSize.Height) size.Height = MaxSize.Height.Value;
            return size;
        }

        protected override void OnLayout()
        {
            var all = Elements.ToList();
            foreach (var element in all)
                element.SuspendLayout();
            try
            {
                int innerWidth = Size.Width - Padding.Horizontal;
                var lines = BreakLines(Size.Width > 0 ? innerWidth : null, true);
                int y = Location.Y + Padding.Top;
                int right = Location.X + Padding.Left + Math.Max(innerWidth, lines.Max(l => l.Width));
                foreach (var line in lines)
                {
                    int x = Location.X + Padding.Left;
                    foreach (var element in line.Elements)
                    {
                        element.Location = new Point(x, y + Offset(line, element));
                        x += element.Size.Width;
                    }
                    if (line.Anchored != null)
                        line.Anchored.Location = new Point(right - line.Anchored.Size.Width, y + Offset(line, line.Anchored));
                    y += line.Height;
                }
            }
            finally
            {
                foreach (var element in all)
                    element.ResumeLayout(true);
            }
        }

        private int Offset(Line line, ILayoutElement element)
        {
            switch (LineAlignment)
            {
                case LineAdjustment.Middle:
                    return (line.Height - element.Size.Height) / 2;
                case LineAdjustment.Bottom:
                    return line.Height - element.Size.Height;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sets Size from the placed elements, as StackBox does, within MinSize and MaxSize.
        /// </summary>
        public override void Resize()
        {
            var all = Elements.ToList();
            int width = all.Select(el => el.Location.X + el.Size.Width - Location.X + Padding.Right).DefaultIfEmpty(Padding.Horizontal).Max();
            int height = all.Select(el => el.Location.Y + el.Size.Height - Location.Y + Padding.Bottom).DefaultIfEmpty(Padding.Vertical).Max();
            if (SizeMode.Width == DimensionMode.Fixed) width = Size.Width;
            if (SizeMode.Height == DimensionMode.Fixed) height = Size.Height;
            Size = Fit(new Size(width, height));
        }
    }
}
