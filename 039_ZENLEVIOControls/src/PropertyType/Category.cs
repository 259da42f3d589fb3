/*
 * Groups child property rows under an optional header strip that shows a title. ComputeLayout
 * reserves the header height only when the category has a title and at least one child. It then
 * stacks the children to set Top and Height. DrawHeader paints the header strip, DrawRow paints
 * the children below it, and GetItemAtXY passes hit tests down to the children. AddChild
 * highlights the 1st, 3rd, 5th and later odd-numbered children so rows alternate in shade.
 * Invalidate makes the owning control redo its layout and repaint.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A category contains a list of visibile property types.
    /// </summary>
    public class Category : BaseProperty
    {
        /// <summary>
        /// Name of the category in form of static text.
        /// </summary>
        public readonly string title;

        public Category(PropertiesControl parent)
            : this(parent, null)
        {
        }

        public Category(PropertiesControl parent, string title)
            : base(parent, null)
        {
            this.title = title;

            // A null or empty title makes the category invisible, so the one-argument constructor
            // always builds a hidden category.
            Visible = !string.IsNullOrEmpty(title);
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public string AlternativeTitle { get; set; }

        public override void DrawRow(Point offset, Graphics context)
        {
            Point childPosition = offset;

            // Leaves room for the header strip even when there are no children, although
            // ComputeLayout reserves it only when children exist.
            if (!string.IsNullOrEmpty(this.title))
            {
                childPosition.Y += ParentController.Manager.HeaderHeight;
            }

            if (ChildCount > 0)
            {
                foreach (BaseProperty child in this.Items)
                {
                    child.DrawRow(childPosition, context);
                    // Each child is drawn directly below the previous one, using the heights that
                    // ComputeLayout assigned.
                    childPosition.Y += child.Height;
                }
            }
        }

        public void DrawHeader(Point pos, Graphics context)
        {
            // A titled category with no children draws no header, which matches ComputeLayout
            // giving it zero height.
            if (!string.IsNullOrEmpty(this.title) && ChildCount > 0)
            {
                int rectWidth = ParentController.Manager.TotalColumnWidth;
                int rectHeight = ParentController.Manager.HeaderHeight;

                Rectangle cellRect = new Rectangle(pos.X, pos.Y, rectWidth, rectHeight);

                // The fill is one pixel wider and taller than the text rectangle, so no gap is
                // left against the neighbouring grid lines.
                context.FillRectangle(
                    ParentController.CategoryBackgroundBrush,
                    pos.X,
                    pos.Y,
                    rectWidth + 1,
                    rectHeight + 1);

                string title = this.title;
                // AlternativeTitle changes only the text on screen; the accessible Name still
                // comes from Title.
                if (!string.IsNullOrEmpty(this.AlternativeTitle))
                {
                    title = this.AlternativeTitle;
                }

                TextRenderer.DrawText(
                    context,
                    title,
                    ParentController.BoldFont,
                    cellRect,
                    ParentController.ForeColor,
                    ParentController.CategoryBackgroundBrush.Color,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
            }
        }

        public void Clear()
        {
            ClearChilds();
        }

        public override BaseProperty GetItemAtXY(int x, int y)
        {
            // A point outside this category's own region returns null without asking any child.
            if (!InItemRegion(x, y))
            {
                return null;
            }

            if (ChildCount > 0)
            {
                foreach (BaseProperty child in this.Items)
                {
                    // The first child that returns a non-null item wins, so children are searched
                    // in list order.
                    BaseProperty item = child.GetItemAtXY(x, y);

                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public override int ComputeLayout(int topPosition)
        {
            int lastTop = topPosition;

            if (ChildCount > 0)
            {
                // Example: top 100, header height 20 and two children 18 high give a return of 156
                // and a Height of 56. With no children the Height is 0.
                if (!string.IsNullOrEmpty(this.title))
                {
                    lastTop += ParentController.Manager.HeaderHeight;
                }

                foreach (BaseProperty child in this.Items)
                {
                    lastTop = child.ComputeLayout(lastTop);
                }
            }

            Top = topPosition;
            Height = lastTop - topPosition;

            return lastTop;
        }

        public override void Invalidate()
        {
            ParentController.InvalidateLayout();
            ParentController.ForceRepaint();
        }

        public override void AddChild(BaseProperty newItem)
        {
            base.AddChild(newItem);

            // ChildCount already includes the new item, so the first child (count 1) is
            // highlighted and the second (count 2) is not.
            if (ChildCount % 2 == 1)
            {
                newItem.SetState(ItemState.Highlight, true);
            }
        }

        public override void UpdateControl()
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Derived from .net framework.")]
        internal override AccessibleObject CreateAccessibleObject()
        {
            return new CategoryAccessibleObject(this);
        }

        public class CategoryAccessibleObject : BasePropertyAccessibleObject
        {
            public CategoryAccessibleObject(Category category)
                : base(category)
            {
            }

            private Category Category
            {
                get
                {
                    return Property as Category;
                }
            }

            public override string Name
            {
                get
                {
                    if (!string.IsNullOrEmpty(this.Category.Title))
                    {
                        return this.Category.Title;
                    }

                    // Used when the category has no title, so assistive tools still get a
                    // non-empty name.
                    return "Untitled category";
                }
            }
        }
    }
}
