// Stand-in for TD.SandDock: layout systems. A split layout system shares its bounds among its
// children in proportion to their working sizes; a control layout system shows one of its dock
// controls (the selected one) under a title bar, with tabs below when it holds more than one; a
// document layout system shows a strip of tabs above the selected document.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandDock
{
    public abstract class LayoutSystemBase
    {
        public Rectangle Bounds { get; internal set; }
        public SizeF WorkingSize { get; set; } = new SizeF(250, 400);
        public SplitLayoutSystem Parent { get; internal set; }

        public DockContainer DockContainer
        {
            get
            {
                LayoutSystemBase l = this;
                while (l.Parent != null) l = l.Parent;
                return l.container;
            }
        }
        internal DockContainer container;

        internal abstract void Layout(Rectangle bounds);
        internal abstract IEnumerable<ControlLayoutSystem> AllControlLayouts();
    }

    public class SplitLayoutSystem : LayoutSystemBase
    {
        public SplitLayoutSystem() { LayoutSystems = new LayoutSystemCollection(this); }

        public SplitLayoutSystem(SizeF workingSize, Orientation splitMode, LayoutSystemBase[] layoutSystems) : this()
        {
            WorkingSize = workingSize;
            SplitMode = splitMode;
            foreach (LayoutSystemBase l in layoutSystems)
                LayoutSystems.Add(l);
        }

        public Orientation SplitMode { get; set; } = Orientation.Horizontal;
        public LayoutSystemCollection LayoutSystems { get; }

        internal override IEnumerable<ControlLayoutSystem> AllControlLayouts()
        {
            return LayoutSystems.SelectMany(l => l.AllControlLayouts());
        }

        /// <summary>Horizontal split: children stacked top to bottom; vertical: left to right.</summary>
        internal override void Layout(Rectangle bounds)
        {
            Bounds = bounds;
            List<LayoutSystemBase> shown = LayoutSystems.Where(l => !(l is ControlLayoutSystem c) || c.Controls.Count > 0 || c is DocumentLayoutSystem).ToList();
            foreach (LayoutSystemBase l in LayoutSystems.Except(shown))
                l.Layout(Rectangle.Empty);
            if (shown.Count == 0)
                return;
            bool vertical = SplitMode == Orientation.Vertical;
            float total = shown.Sum(l => Math.Max(1f, vertical ? l.WorkingSize.Width : l.WorkingSize.Height));
            int length = vertical ? bounds.Width : bounds.Height;
            int pos = vertical ? bounds.X : bounds.Y;
            int end = pos + length;
            for (int i = 0; i < shown.Count; i++)
            {
                float share = Math.Max(1f, vertical ? shown[i].WorkingSize.Width : shown[i].WorkingSize.Height) / total;
                int next = i == shown.Count - 1 ? end : pos + (int)(length * share);
                int size = Math.Max(0, next - pos - (i == shown.Count - 1 ? 0 : SplitterSize));
                shown[i].Layout(vertical ? new Rectangle(pos, bounds.Y, size, bounds.Height) : new Rectangle(bounds.X, pos, bounds.Width, size));
                pos = next;
            }
        }

        internal const int SplitterSize = 4;

        /// <summary>
        /// Drops empty split systems below this one and puts the only child of a split system in
        /// its place, so the tree holds no needless levels.
        /// </summary>
        public void Optimize()
        {
            for (int i = LayoutSystems.Count - 1; i >= 0; i--)
            {
                if (!(LayoutSystems[i] is SplitLayoutSystem split))
                    continue;
                split.Optimize();
                if (split.LayoutSystems.Count == 0)
                    LayoutSystems.RemoveAt(i);
                else if (split.LayoutSystems.Count == 1)
                {
                    LayoutSystemBase only = split.LayoutSystems[0];
                    only.WorkingSize = split.WorkingSize;
                    LayoutSystems[i] = only;
                }
            }
        }
    }

    public class LayoutSystemCollection : Collection<LayoutSystemBase>
    {
        readonly SplitLayoutSystem owner;
        internal LayoutSystemCollection(SplitLayoutSystem owner) { this.owner = owner; }

        protected override void InsertItem(int index, LayoutSystemBase item)
        {
            item.Parent?.LayoutSystems.Remove(item);
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.DockContainer?.LayoutChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            owner.DockContainer?.LayoutChanged();
        }

        protected override void SetItem(int index, LayoutSystemBase item)
        {
            this[index].Parent = null;
            item.Parent = owner;
            base.SetItem(index, item);
            owner.DockContainer?.LayoutChanged();
        }
    }

    public class ControlLayoutSystem : LayoutSystemBase
    {
        DockControl selected;

        public ControlLayoutSystem() { Controls = new DockControlCollection(this); }

        public ControlLayoutSystem(SizeF workingSize, DockControl[] controls, DockControl selectedControl) : this()
        {
            WorkingSize = workingSize;
            foreach (DockControl c in controls)
                Controls.Add(c);
            if (selectedControl != null)
                SelectedControl = selectedControl;
        }

        public DockControlCollection Controls { get; }
        public bool Collapsed { get; set; }

        public DockControl SelectedControl
        {
            get { return selected != null && Controls.Contains(selected) ? selected : Controls.FirstOrDefault(); }
            set
            {
                if (value != null && !Controls.Contains(value))
                    return;
                selected = value;
                DockContainer container = DockContainer;
                if (container != null)
                {
                    container.LayoutChanged();
                    if (value != null && container.Manager != null)
                        container.Manager.OnDockControlActivated(value);
                }
            }
        }

        /// <summary>Height of the title bar (dock windows) or tab strip (documents).</summary>
        internal virtual int HeaderHeight { get { return 20; } }
        internal virtual int TabsHeight { get { return Controls.Count > 1 ? 22 : 0; } }

        internal Rectangle HeaderBounds { get { return new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Math.Min(HeaderHeight, Bounds.Height)); } }
        internal Rectangle CloseButtonBounds { get { return new Rectangle(Bounds.Right - 19, Bounds.Y + 2, 16, 16); } }

        internal virtual Rectangle TabsBounds
        {
            get { return new Rectangle(Bounds.X, Bounds.Bottom - TabsHeight, Bounds.Width, TabsHeight); }
        }

        internal Rectangle ClientBounds
        {
            get
            {
                int top = Bounds.Y + HeaderHeight;
                int bottom = Bounds.Bottom - (this is DocumentLayoutSystem ? 0 : TabsHeight);
                return new Rectangle(Bounds.X, top, Bounds.Width, Math.Max(0, bottom - top));
            }
        }

        /// <summary>Bounds of the tab of each control, in the order of Controls.</summary>
        internal virtual IList<Rectangle> TabBounds(Graphics g, Font font)
        {
            List<Rectangle> result = new List<Rectangle>();
            Rectangle strip = TabsBounds;
            int x = strip.X + 2;
            foreach (DockControl c in Controls)
            {
                int w = Math.Min(200, TextRenderer.MeasureText(g, c.Text ?? "", font).Width + 12 + (c.TabImage != null ? 18 : 0));
                result.Add(new Rectangle(x, strip.Y, w, strip.Height));
                x += w;
            }
            return result;
        }

        internal override IEnumerable<ControlLayoutSystem> AllControlLayouts() { yield return this; }

        /// <summary>The control whose tab is at the position (container coordinates), or null.</summary>
        public DockControl GetControlAt(Point position)
        {
            DockContainer container = DockContainer;
            if (container == null || TabsHeight == 0)
                return null;
            using (Graphics g = container.CreateGraphics())
            {
                IList<Rectangle> tabs = TabBounds(g, container.Font);
                for (int i = 0; i < tabs.Count; i++)
                    if (tabs[i].Contains(position))
                        return Controls[i];
            }
            return null;
        }

        internal override void Layout(Rectangle bounds)
        {
            Bounds = bounds;
            DockControl shown = bounds.IsEmpty ? null : SelectedControl;
            foreach (DockControl c in Controls)
            {
                if (c == shown)
                {
                    c.Bounds = ClientBounds;
                    c.Visible = true;
                }
                else if (c.Parent == DockContainer)
                    c.Visible = false;
            }
        }
    }

    public class DocumentLayoutSystem : ControlLayoutSystem
    {
        /// <summary>Room kept free at the right of the tab strip for its buttons.</summary>
        protected virtual int RightPadding { get { return 46; } }

        internal int StripRightPadding { get { return RightPadding; } }
        internal override int HeaderHeight { get { return 22; } }
        internal override int TabsHeight { get { return HeaderHeight; } }
        internal override Rectangle TabsBounds { get { return new Rectangle(Bounds.X, Bounds.Y, Math.Max(0, Bounds.Width - RightPadding), HeaderHeight); } }

        /// <summary>The first of the strip's buttons, just right of the tabs.</summary>
        public Rectangle LeftScrollButtonBounds { get { return new Rectangle(TabsBounds.Right, Bounds.Y + 2, 14, 16); } }
    }

    public class DockControlCollection : Collection<DockControl>
    {
        readonly ControlLayoutSystem owner;
        internal DockControlCollection(ControlLayoutSystem owner) { this.owner = owner; }

        public void SetChildIndex(DockControl control, int index)
        {
            int old = IndexOf(control);
            if (old < 0) return;
            base.RemoveItem(old);
            base.InsertItem(Math.Max(0, Math.Min(index, Count)), control);
            owner.DockContainer?.LayoutChanged();
        }

        protected override void InsertItem(int index, DockControl item)
        {
            if (item.LayoutSystem != null && item.LayoutSystem != owner)
                item.LayoutSystem.Controls.Remove(item);
            item.LayoutSystem = owner;
            base.InsertItem(index, item);
            DockContainer container = owner.DockContainer;
            if (container != null)
                container.Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            DockControl item = this[index];
            base.RemoveItem(index);
            if (item.LayoutSystem == owner)
                item.LayoutSystem = null;
            DockContainer container = owner.DockContainer;
            if (container != null)
                container.Detach(item);
        }
    }
}
