/*
 * Arranges child layout elements in one row or one column inside padding. It measures them to
 * report a preferred size, then sizes and positions them when the base class runs a layout pass.
 * GetPreferredSize dispatches to MeasureHorizontal or MeasureVertical, and OnLayout to
 * LayoutHorizontal or LayoutVertical. Both pairs handle content-sized children first and give the
 * remaining width to Fill children. Every collection change goes through OnBeforeElementsChange,
 * which sets a flag that stops a running enumeration with OperationCanceledException; measuring
 * and layout catch it and give up. Adding or clearing elements zeroes the box's bounds without
 * laying out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal class StackBox : LayoutElementContainerBase
    {
        #region private data

        /// <summary>
        /// Children in list order. Placement follows this order in both directions, while
        /// horizontal sizing visits children sorted by width mode.
        /// </summary>
        private readonly List<ILayoutElement> elements = new List<ILayoutElement>();

        #endregion

        /// <summary>
        /// A single flag shared by every enumeration of Elements. Starting an enumeration clears
        /// it, and a collection change sets it.
        /// </summary>
        private bool IsChanging { get; set; }

        /// <summary>
        /// Vertical by default. None skips measuring and laying out children.
        /// </summary>
        public ContentDistribution Distribution { get; set; } = ContentDistribution.Vertical;

        public override IEnumerable<ILayoutElement> Elements => GetAllElements();

        /// <summary>
        /// The iterator body runs on the first MoveNext and clears the flag. It then yields until a
        /// change sets the flag, and at that point it throws OperationCanceledException instead of
        /// returning a shortened list. Because the flag is checked before MoveNext, this exception
        /// replaces the list enumerator's own modification error.
        /// </summary>
        private IEnumerable<ILayoutElement> GetAllElements()
        {
            using (var elementEnumerator = elements.GetEnumerator())
            {
                IsChanging = false;
                while (!IsChanging && elementEnumerator.MoveNext())
                {
                    yield return elementEnumerator.Current;
                }

                if (IsChanging)
                {
                    throw new OperationCanceledException("Element enumeration canceled");
                }
            }
        }

        public bool ForceEvenHeight { get; set; }
        public LineAdjustment LineAlignment { get; set; }
        public LineAdjustment VerticalAlignment { get; set; }
        public Padding Padding { get; set; }

        public StackBox()
        {
            Name = "StackBox";
        }

        public override void Clear()
        {
            // The lock check and the change flag come first, so a locked box throws before
            // anything is emptied.
            OnBeforeElementsChange();
            try
            {
                elements.Clear();
                // Resize recomputes the size from no children. If layout is not suspended,
                // assigning Size runs a pass over the empty list.
                Resize();

                SuspendLayout();
                // Bounds are zeroed while suspended, so any layout request is left pending rather
                // than run.
                SetBounds(Rectangle.Empty);
            }
            finally
            {
                ResumeLayout(false);
            }
        }

        public override void AddElement(ILayoutElement element)
        {
            OnBeforeElementsChange();
            if(element == null)
                throw new ArgumentNullException("element");

            elements.Add(element);

            SuspendLayout();
            // Leaves the box at empty bounds. Any resulting layout request stays pending until a
            // later resume that asks for layout.
            SetBounds(Rectangle.Empty);
            ResumeLayout(false);
        }

        public override void AddElements(IEnumerable<ILayoutElement> elements)
        {
            OnBeforeElementsChange();
            // The change flag is already set, so a running enumeration is cancelled even when this
            // throws.
            if(elements == null)
                throw new ArgumentNullException("elements");

            this.elements.AddRange(elements);

            SuspendLayout();
            SetBounds(Rectangle.Empty);
            ResumeLayout(false);
        }

        public void AddElements(params ILayoutElement[] elements)
        {
            OnBeforeElementsChange();
            // Rejects the whole call if any entry is null, before anything is added.
            if (elements.Any(e => e == null))
                throw new ArgumentNullException("elements");

            this.elements.AddRange(elements);

            SuspendLayout();
            SetBounds(Rectangle.Empty);
            ResumeLayout(false);
        }

        protected override void OnBeforeElementsChange()
        {
            base.OnBeforeElementsChange();
            // Set after the lock check, so a locked box throws without cancelling enumerations.
            IsChanging = true;
        }

        /// <summary>
        /// Recomputes the box's own Size from its children's current bounds, starting from MinSize.
        /// Shrink takes the furthest child edge, Fill takes MaxSize, and the value is then clamped
        /// to the range; a null bound compares false and is skipped. Fixed keeps the current value
        /// only when it is in range. For example, with Location.X 10, a child spanning X 14 to 114
        /// and Padding.Right 4, the width is 114 − 10 + 4 = 108.
        /// </summary>
        public override void Resize()
        {
            if(Distribution == ContentDistribution.None)
            {
                // With no distribution, the box is just its padding.
                Size = Padding.Size;
                return;
            }

            // Initialize size with minimum size. It will change if size mode is Shrink or Fill.
            int width = MinSize.Width ?? 0, height = MinSize.Height ?? 0;

            // Calculate width.
            switch(SizeMode.Width)
            {
                // Shrink to fit elements horizontally.
                case DimensionMode.Shrink:
                    // Child positions are absolute, so the box's Location is subtracted. With no
                    // children, DefaultIfEmpty gives 0.
                    width = elements.Select(el => el.Location.X + el.Size.Width - Location.X + Padding.Right).DefaultIfEmpty().Max();
                    break;
                // Expand to maximum size.
                case DimensionMode.Fill:
                    // Without a MaxSize width, Fill keeps the MinSize value or 0.
                    width = MaxSize.Width ?? width;
                    break;
            }

            // Fit value in range.
            if(width < MinSize.Width)
                width = MinSize.Width.Value;
            else if(width > MaxSize.Width)
                width = MaxSize.Width.Value;
            // Keep current value in Fixed mode.
            else if(SizeMode.Width == DimensionMode.Fixed)
                width = Size.Width;

            // Calculate height.
            switch(SizeMode.Height)
            {
                // Shrink to fit elements vertically.
                case DimensionMode.Shrink:
                    // Mirrors the width: the bottom-most edge relative to the box top, plus bottom
                    // padding.
                    height = elements.Select(el => el.Location.Y + el.Size.Height - Location.Y + Padding.Bottom).DefaultIfEmpty().Max();
                    break;
                // Expand to maximum size.
                case DimensionMode.Fill:
                    height = MaxSize.Height ?? height;
                    break;
            }

            // Fit value in range.
            if(height < MinSize.Height)
                height = MinSize.Height.Value;
            else if(height > MaxSize.Height)
                height = MaxSize.Height.Value;
            // Keep current value in Fixed mode.
            else if(SizeMode.Height == DimensionMode.Fixed)
                height = Size.Height;

            // The setter calls Layout, so this lays the box out unless layout is suspended.
            Size = new Size(width, height);
        }

        private Size Measure(Size preferredSize)
        {
            // An empty or undistributed box measures as MinSize, falling back per axis to its
            // padding.
            if(!elements.Any() || Distribution == ContentDistribution.None)
                return new Size(MinSize.Width ?? Padding.Horizontal, MinSize.Height ?? Padding.Vertical);

            try
            {
                switch(Distribution)
                {
                    case ContentDistribution.Horizontal:
                        return MeasureHorizontal(preferredSize);
                    case ContentDistribution.Vertical:
                        return MeasureVertical(preferredSize);
                }

                throw new NotSupportedException();
            }
            catch(OperationCanceledException)
            {
                // A change to the collection during measuring gives Size.Empty.
                return Size.Empty;
            }
        }

        /// <summary>
        /// Children are suspended first, so setting their Size and Location only records pending
        /// requests. In the finally block each child is resumed with layout and lays itself out
        /// once at its final bounds. The resume loop runs over a copy, so a child changing this
        /// list during its own layout cannot break the loop. None has no case, so nothing is
        /// placed.
        /// </summary>
        protected override void OnLayout()
        {
            foreach(ILayoutElement element in elements)
            {
                element.SuspendLayout();
            }

            try
            {
                switch(Distribution)
                {
                    case ContentDistribution.Horizontal:
                        LayoutHorizontal(Location);
                        break;
                    case ContentDistribution.Vertical:
                        LayoutVertical(Location);
                        break;
                }
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            finally
            {
                foreach (var layoutElement in this.elements.ToList())
                {
                    layoutElement.ResumeLayout(true);
                }
            }
        }

        public override Size GetPreferredSize(Size preferredSize)
        {
            return Measure(preferredSize);
        }

        #region Measure and Layout implementation

        /// <summary>
        /// Moves each element vertically within lineTop to lineBottom. Bottom aligns its bottom
        /// edge to lineBottom, Middle offsets its current Y by half the spare height, and any other
        /// value puts it at lineTop.
        /// </summary>
        private void AlignLine(IEnumerable<ILayoutElement> lineElements, int lineTop, int lineBottom)
        {
            foreach(ILayoutElement element in lineElements)
            {
                int top;
                switch(LineAlignment)
                {
                    case LineAdjustment.Middle:
                        top = element.Location.Y + ((lineBottom - lineTop) - element.Size.Height)/2;
                        break;
                    case LineAdjustment.Bottom:
                        top = lineBottom - element.Size.Height;
                        break;
                    default:
                        top = lineTop;
                        break;
                }
                element.Location = new Point(element.Location.X, top);
            }
        }

        private int FitValueInRange(int value, int? min, int? max)
        {
            // A null bound falls back to the value itself and has no effect. The max is applied
            // last and wins when min exceeds max, so 50 with min 80 and max 60 gives 60.
            value = Math.Max(value, min ?? value);
            value = Math.Min(value, max ?? value);
            return value;
        }

        /// <summary>
        /// Size is a struct, so a copy is modified and returned.
        /// </summary>
        private Size AssureSizeConstraints(Size size)
        {
            size.Width = FitValueInRange(size.Width, MinSize.Width, MaxSize.Width);
            size.Height = FitValueInRange(size.Height, MinSize.Height, MaxSize.Height);

            return size;
        }

        /// <summary>
        /// Height is the sum of all children's heights. Width is the widest child that is not Fill
        /// or ClippedShrink, measured against the GetMaxWidth limit; the flexible children are then
        /// measured at that width. For example, Shrink children of 120x20 and 80x30 give 120x50. A
        /// Fill child measured at 120 adds 15 for 120x65, and Padding 4 on every side makes 128x73.
        /// </summary>
        private Size MeasureVertical(Size preferredSize)
        {
            var size = Size.Empty;
            var maxWidth = GetMaxWidth(preferredSize.Width);

            try
            {
                // Measure all elements vertical.
                foreach(var element in Elements.Where(e => e.SizeMode.Width != DimensionMode.Fill && e.SizeMode.Width != DimensionMode.ClippedShrink))
                {
                    var elementSize = GetElementSize(element, maxWidth);
                    size.Width = Math.Max(size.Width, elementSize.Width);
                    size.Height += elementSize.Height;
                }

                // If width hasn't been set by the previous loop, set it to the maximum fill size.
                if(size.Width == 0)
                {
                    // When the flexible children include ClippedShrink, the width stays 0 and they
                    // are measured at width 0.
                    if(Elements.All(e => e.SizeMode.Width == DimensionMode.Fill))
                        size.Width = Elements.Select(e => GetElementSize(e, null).Width).DefaultIfEmpty().Max();
                }

                // Measure all elements fill.
                foreach(var element in Elements.Where(e => e.SizeMode.Width == DimensionMode.Fill || e.SizeMode.Width == DimensionMode.ClippedShrink))
                {
                    var elementSize = GetElementSize(element, size.Width);
                    size.Height += elementSize.Height;
                }

                // Add paddings.
                size.Width += Padding.Horizontal;
                size.Height += Padding.Vertical;

                // Adjust the size so that a border would le layouted properly
                if (ForceEvenHeight)
                {
                    // An odd height drops by one, so 73 becomes 72.
                    size.Height -= (size.Height % 2);
                }

                // Constraints are applied after padding, so they limit the outer size.
                return AssureSizeConstraints(size);
            }
            catch (OperationCanceledException)
            {
                return Size.Empty;
            }
        }

        /// <summary>
        /// Content children are measured against the current inner width. Fill and ClippedShrink
        /// children are measured at the widest content child's width, not the box's width. Children
        /// are then stacked from the padded start with no gaps, each keeping its own width.
        /// </summary>
        private void LayoutVertical(Point startLocation)
        {
            if (!Elements.Any())
                return;

            int width = 0;

            // Get width of "fit content" elements
            foreach (var element in Elements.Where(e => e.SizeMode.Width != DimensionMode.Fill && e.SizeMode.Width != DimensionMode.ClippedShrink))
            {
                // Measured against the box's current Size.Width less the horizontal padding.
                var elementSize = GetElementSize(element, Size.Width - Padding.Horizontal);
                width = Math.Max(width, elementSize.Width);
                element.Size = elementSize;
            }

            // If container width hasn't been set (all elements are of size mode Fill), use maximum fill size.
            if (width == 0)
            {
                // When every child is Fill, the width is their largest width measured at the inner
                // width.
                if(Elements.All(e => e.SizeMode.Width == DimensionMode.Fill))
                    width = Elements.Select(e => GetElementSize(e, Size.Width - Padding.Horizontal).Width).DefaultIfEmpty().Max();
            }

            // Set size of "fill" elements
            foreach (var element in Elements.Where(e => e.SizeMode.Width == DimensionMode.Fill || e.SizeMode.Width == DimensionMode.ClippedShrink))
            {
                element.Size = GetElementSize(element, width);
            }

            var innerLocation = new Point(startLocation.X + Padding.Left, startLocation.Y + Padding.Top);
            foreach (var element in Elements)
            {
                element.Location = innerLocation;
                // Each element advances the cursor by its assigned height. LineAlignment and
                // VerticalAlignment are not used here.
                innerLocation.Y += element.Size.Height;
            }
        }

        /// <summary>
        /// Non-Fill children are measured in order of their width-mode value, each against what
        /// remains of the limit; a null limit leaves each unconstrained. Their widths add up and
        /// the tallest sets the height. With a limit and Fill children, the width becomes the whole
        /// limit and each Fill child is measured at an equal share of the leftover. Padding is
        /// added, and the width is raised to at least the hint. For example, limit 300 with content
        /// widths 100 and 80 gives two Fill shares of (300 − 180)/2 = 60.
        /// </summary>
        private Size MeasureHorizontal(Size preferredSize)
        {
            var size = Size.Empty;
            var maxWidth = GetMaxWidth(preferredSize.Width);

            // First measure the elements. Note the order based on the element's width
            foreach (var element in Elements.Where(e => e.SizeMode.Width != DimensionMode.Fill).OrderBy(e => e.SizeMode.Width))
            {
                var elementSize = GetElementSize(element, maxWidth - size.Width);
                size.Width += elementSize.Width;
                size.Height = Math.Max(size.Height, elementSize.Height);
            }

            if(maxWidth != null)
            {
                var fillableElements = Elements.Where(e => e.SizeMode.Width == DimensionMode.Fill);

                if(fillableElements.Any())
                {
                    int spaceForElement = ((maxWidth.Value - size.Width)/fillableElements.Count());
                    size.Width = maxWidth.Value;
                    size.Height = Math.Max(size.Height, fillableElements.Select(e => GetElementSize(e, spaceForElement).Height).Max());
                }
            }

            // Add paddings.
            size.Width += Padding.Horizontal;
            size.Height += Padding.Vertical;

            // Keep minimum width.
            size.Width = Math.Max(preferredSize.Width, size.Width);

            // Adjust the size so that a border would le layouted properly
            if (ForceEvenHeight)
            {
                // Subtracts one more than the remainder, so 73 becomes 72 and 72 becomes 71.
                size.Height -= (size.Height % 2 + 1);
            }

            return AssureSizeConstraints(size);
        }

        /// <summary>
        /// Content children take their measured widths in width-mode order, each limited by what
        /// remains inside the padding. Fill children share the leftover, less horizontal padding
        /// each. For example, Size.Width 300, padding 4+4 and content widths 100 and 80 measure
        /// each of two Fill children at (300 − 180)/2 − 8 = 52.
        /// </summary>
        private void LayoutHorizontal(Point startLocation)
        {
            if (!Elements.Any())
                return;

            // ReSharper disable once PossibleMultipleEnumeration
            int width = 0;

            // Get width of "fit content" elements
            // ReSharper disable once PossibleMultipleEnumeration
            foreach (var element in Elements.Where(e => e.SizeMode.Width != DimensionMode.Fill).OrderBy(e => e.SizeMode.Width))
            {
                var elementSize = GetElementSize(element, Size.Width - width - Padding.Horizontal);
                width += elementSize.Width;
                element.Size = elementSize;
            }

            // Set size of "fill" elements
            // ReSharper disable once PossibleMultipleEnumeration
            var fillElements = Elements.Where(e => e.SizeMode.Width == DimensionMode.Fill);
            if(fillElements.Any())
            {
                int spaceForElement = ((Size.Width - width)/fillElements.Count()) - Padding.Horizontal;
                foreach (var element in fillElements)
                {
                    element.Size = GetElementSize(element, spaceForElement);
                }
            }

            var heights = Elements.Select(e => e.Size.Height).DefaultIfEmpty(Size.Height);
            // The row height is the tallest child but never more than the box's current height.
            // Children with Fill height are stretched to it.
            int maxHeight = heights.Max();
            if (maxHeight > Size.Height)
            {
                maxHeight = Size.Height;
            }

            foreach (var element in Elements.Where(e => e.SizeMode.Height == DimensionMode.Fill))
            {
                element.Size = new Size(element.Size.Width, maxHeight);
            }

            // Set location.
            var innerLocation = new Point(startLocation.X + Padding.Left, startLocation.Y + Padding.Top);
            // Placement runs in list order, so the sorted order only decides which children get
            // width first. A LineAlignment other than Top, Middle or Bottom leaves an element
            // where it was, while the cursor still advances.
            foreach (var element in Elements)
            {
                switch(LineAlignment)
                {
                    case LineAdjustment.Top:
                        element.Location = innerLocation;
                        break;
                    case LineAdjustment.Middle:
                        element.Location = new Point(innerLocation.X, innerLocation.Y + ((maxHeight - element.Size.Height)/2));
                        break;
                    case LineAdjustment.Bottom:
                        element.Location = new Point(innerLocation.X, innerLocation.Y + maxHeight - element.Size.Height);
                        break;
                }
                innerLocation.X += element.Size.Width;
            }
        }

        /// <summary>
        /// Returns the inner width limit, always less the horizontal padding. A positive hint is
        /// capped by MaxSize.Width; for a zero or negative hint, MaxSize.Width is used alone. Null
        /// means unconstrained. For example, hint 500 with max 400 and padding 8 gives 392.
        /// </summary>
        private int? GetMaxWidth(int preferredWidth)
        {
            if(preferredWidth <= 0 && MaxSize.Width != null)
                return MaxSize.Width - Padding.Horizontal;
            if(preferredWidth > 0)
                return (MaxSize.Width != null ? Math.Min(MaxSize.Width.Value, preferredWidth) : preferredWidth) - Padding.Horizontal;
            
            return null;
        }

        #endregion
    }
}
