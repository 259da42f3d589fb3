/*
 * Lays out a block's components through a root container that the subclass supplies. Fill resets
 * the whole element tree to empty bounds while layout is suspended, reapplies the comment width
 * cap, and hands the components to the subclass's OnFill; it resumes without laying out. LayoutAt
 * then sizes the root to its preferred size, moves it, and resumes with layout, so Fill is
 * expected before LayoutAt. Helpers wrap components in padded elements, filter them by type into
 * containers, bind single elements such as the icon, comment and index, and align the icon
 * vertically.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal abstract class MinimalLayoutTemplate : ILayoutTemplate
    {
        protected abstract ILayoutElementContainer MainContainer { get; }
        protected abstract void OnFill(IEnumerable<IBlockComponent> components, IProgramView view);
        public abstract Rectangle GetBlockRectangle();

        /// <summary>
        /// Multiplies the rescaled 600 by the editor scale, treating scales below 1 as 1. With a
        /// rescaled value of 600, scale 1.5 gives 900 and scale 0.8 gives 600.
        /// </summary>
        protected int MaxBlockSize => (int)(HighDPIHelper.Rescale(600f) * Math.Max(1, AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorScale));

        protected BlockComponentElement<BlockTypeIcon> IconElement { get; }
        protected BlockComponentElement<InlineCommentEditor> CommentElement { get; }
        protected BlockComponentElement<BlockIndex> BlockIndex { get; }

        /// <summary>
        /// A static initializer sets this once, so it keeps its first computed value.
        /// </summary>
        public static int BasePadding { get; } = HighDPIHelper.Rescale(4);

        public void Fill(IEnumerable<IBlockComponent> components, IProgramView view)
        {
            try
            {
                MainContainer.SuspendLayout();
                // Reset zeroes every nested element's bounds. Placing the root at the origin with
                // zero size then only records a pending layout, because the root is still
                // suspended.
                Reset(MainContainer);
                MainContainer.Location = Point.Empty;
                MainContainer.Size = Size.Empty;

                // Reapplied on every fill so the cap follows the current editor scale, not the
                // value from construction.
                CommentElement.MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize);
                OnFill(components, view);
            }
            finally
            {
                // Resumes without laying out. Any pending request is kept for LayoutAt's
                // ResumeLayout(true).
                MainContainer.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Each element is suspended while its bounds are zeroed, so it does not lay out, and is
        /// then resumed without layout. The walk recurses depth first into containers' children.
        /// </summary>
        private void Reset(ILayoutElement element)
        {
            try
            {
                element.SuspendLayout();
                element.SetBounds(Rectangle.Empty);
            }
            finally
            {
                element.ResumeLayout(false);
            }

            var container = element as ILayoutElementContainer;
            if(container != null)
            {
                foreach(var el in container.Elements)
                {
                    Reset(el);
                }
            }
        }

        protected ILayoutElement GetLayoutElement(IBlockComponent component)
        {
            // Uses half of BasePadding on every side with integer division; a BasePadding of 4
            // gives 2.
            return GetLayoutElement(component, new Padding(BasePadding/2));
        }

        protected ILayoutElement GetLayoutElement(IBlockComponent component, Padding padding)
        {
            return new BlockComponentElement<IBlockComponent>
            {
                Component = component,
                Padding = padding
            };
        }

        protected void SetElements<T>(ILayoutElementContainer container, IEnumerable<IBlockComponent> components, Func<T, bool> predicate = null) where T : IBlockComponent
        {
            // Replaces the container's contents rather than appending to them.
            container.Clear();
            AddElements(container, components, predicate);
        }

        protected void AddElements<T>(ILayoutElementContainer container, IEnumerable<IBlockComponent> components, Func<T, bool> predicate = null) where T : IBlockComponent
        {
            // Keeps components of type T that pass the predicate, or all of them when it is null,
            // and wraps each in a default-padded element. The query is lazy and is evaluated when
            // the container enumerates it.
            container.AddElements(components.OfType<T>().Where(t => predicate?.Invoke(t) ?? true).Cast<IBlockComponent>().Select(GetLayoutElement));
        }

        protected void UpdateElement<T>(BlockComponentElement<T> element, IEnumerable<IBlockComponent> components) where T : IBlockComponent
        {
            // Takes the first component of type T. When there is none, FirstOrDefault gives null
            // and the element is left without a component.
            element.Component = components.OfType<T>().FirstOrDefault();
        }

        public virtual void LayoutAt(Point location)
        {
            try
            {
                MainContainer.SuspendLayout();
                // Measures with an empty hint so the root applies only its own constraints. The
                // Size and Location setters only record pending layout until ResumeLayout(true)
                // runs a single pass.
                MainContainer.Size = MainContainer.GetPreferredSize(Size.Empty);
                MainContainer.Location = location;
            }
            finally
            {
                MainContainer.ResumeLayout(true);
            }
        }

        public MinimalLayoutTemplate()
        {
            // These elements are created once per template and reused across fills. The icon has
            // no right padding and fills the height, and the comment's width is capped.
            IconElement = new BlockComponentElement<BlockTypeIcon>
            {
                Padding = new Padding(BasePadding, BasePadding, 0, BasePadding),
                SizeMode = new SizeMode(DimensionMode.Shrink, DimensionMode.Fill),
            };

            CommentElement = new BlockComponentElement<InlineCommentEditor>
            {
                SizeMode = new SizeMode(DimensionMode.Shrink, DimensionMode.Shrink),
                Padding = new Padding(0, 0, 0, HighDPIHelper.Rescale(2, null, 0)),
                MaxSize = SizeConstraint.GetWidthConstraint(MaxBlockSize),
            };

            BlockIndex = new BlockComponentElement<BlockIndex>
            {
                SizeMode = new SizeMode(DimensionMode.Shrink, DimensionMode.Fill),
            };
        }

        protected void AlignBlockTypeIcon(IconProvider iconProvider, IEnumerable<IBlockComponent> components, int topBasePadding)
        {
            if (iconProvider == null)
                throw new ArgumentNullException("iconProvider");

            var connector = components.OfType<BlockPortConnector>().FirstOrDefault();
            var blockComponent = connector ?? (IBlockComponent)components.OfType<IBlockLabel>().FirstOrDefault();
            if (blockComponent != null)
            {
                // Centres the icon against the first port connector, or else the first label. The
                // top padding is topBasePadding plus half of (component height − icon height +
                // BasePadding), clamped at zero. For example, height 30, icon 16, BasePadding 4
                // and top 2 give 2 + (30 − 16 + 4)/2 = 11. When neither component is present, the
                // icon keeps its previous padding.
                IconElement.Padding = new Padding(IconElement.Padding.Left, topBasePadding + Math.Max(0, (blockComponent.GetHeight(Int32.MaxValue) - iconProvider.BlockIconSize.Height + BasePadding)/2), IconElement.Padding.Right, IconElement.Padding.Bottom);
            }
        }
    }
}
