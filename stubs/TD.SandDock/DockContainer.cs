// Stand-in for TD.SandDock: dock containers. A container lays its dock controls out by its
// layout system, paints title bars, tab strips and buttons through the manager's renderer, and
// answers clicks: a tab selects its control, the close button closes the selected control, the
// right button asks the manager for the control's context menu.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandDock
{
    public class DockContainer : ContainerControl
    {
        SplitLayoutSystem layoutSystem;
        SandDockManager manager;
        ControlLayoutSystem hotLayout;
        bool closePressed;

        public DockContainer()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            layoutSystem = new SplitLayoutSystem();
            layoutSystem.container = this;
        }

        public SandDockManager Manager
        {
            get { return manager; }
            set
            {
                manager = value;
                if (manager != null)
                    foreach (DockControl c in layoutSystem.AllControlLayouts().SelectMany(l => l.Controls))
                        manager.Register(c);
            }
        }

        public SplitLayoutSystem LayoutSystem
        {
            get { return layoutSystem; }
            set
            {
                if (layoutSystem != null)
                    layoutSystem.container = null;
                List<DockControl> old = Controls.OfType<DockControl>().ToList();
                layoutSystem = value ?? new SplitLayoutSystem();
                layoutSystem.Parent?.LayoutSystems.Remove(layoutSystem);
                layoutSystem.container = this;
                List<DockControl> now = layoutSystem.AllControlLayouts().SelectMany(l => l.Controls).ToList();
                foreach (DockControl c in old.Except(now))
                    Controls.Remove(c);
                foreach (DockControl c in now)
                    Attach(c);
                LayoutChanged();
            }
        }

        /// <summary>The container's size across its dock edge: height when docked top or bottom, width otherwise.</summary>
        public int ContentSize
        {
            get { return Dock == DockStyle.Top || Dock == DockStyle.Bottom ? Height : Width; }
            set
            {
                if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                    Height = value;
                else
                    Width = value;
            }
        }

        /// <summary>
        /// Raised when the user ends dragging a control to a new dock position. This stand-in has
        /// no drag docking, so it is never raised.
        /// </summary>
#pragma warning disable 67
        public event EventHandler DockingFinished;
#pragma warning restore 67

        public LayoutSystemBase GetLayoutSystemAt(Point position)
        {
            return layoutSystem.AllControlLayouts().FirstOrDefault(l => l.Bounds.Contains(position));
        }

        internal void Attach(DockControl control)
        {
            if (control.Parent != this)
            {
                control.Dock = DockStyle.None;
                Controls.Add(control);
            }
            manager?.Register(control);
            control.DockSituation = this is DocumentContainer ? DockSituation.Document : DockSituation.Docked;
            LayoutChanged();
        }

        internal void Detach(DockControl control)
        {
            if (control.Parent == this)
                Controls.Remove(control);
            LayoutChanged();
        }

        internal void LayoutChanged()
        {
            if (!(this is DocumentContainer) && manager != null)
                Visible = layoutSystem.AllControlLayouts().Any(l => l.Controls.Count > 0);
            PerformLayout();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            layoutSystem.Layout(ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rendering.RendererBase renderer = manager?.Renderer ?? new Rendering.WhidbeyRenderer();
            Graphics g = e.Graphics;
            foreach (ControlLayoutSystem l in layoutSystem.AllControlLayouts())
            {
                if (l.Bounds.IsEmpty)
                    continue;
                DockControl selected = l.SelectedControl;
                DrawItemState closeState = l == hotLayout ? (closePressed ? DrawItemState.Selected : DrawItemState.HotLight) : DrawItemState.None;
                if (selected == null)
                    closeState |= DrawItemState.Disabled;
                bool focused = selected != null && selected.ContainsFocus;
                if (l is DocumentLayoutSystem)
                {
                    renderer.DrawDocumentStripBackground(g, l.HeaderBounds);
                    DrawTabs(g, renderer, l);
                    renderer.DrawDocumentStripButton(g, l.CloseButtonBounds, SandDockButtonType.Close, closeState);
                }
                else
                {
                    renderer.DrawTitleBarBackground(g, l.HeaderBounds, focused);
                    Rectangle text = new Rectangle(l.Bounds.X + 4, l.Bounds.Y, l.Bounds.Width - 28, l.HeaderHeight);
                    TextRenderer.DrawText(g, selected?.Text ?? "", Font, text, renderer.TextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    renderer.DrawTitleBarButton(g, l.CloseButtonBounds, SandDockButtonType.Close, closeState, focused, false);
                    if (l.TabsHeight > 0)
                        DrawTabs(g, renderer, l);
                }
            }
        }

        void DrawTabs(Graphics g, Rendering.RendererBase renderer, ControlLayoutSystem l)
        {
            IList<Rectangle> tabs = l.TabBounds(g, Font);
            for (int i = 0; i < tabs.Count; i++)
                renderer.DrawTab(g, tabs[i], l.Controls[i].Text, l.Controls[i].TabImage, l.Controls[i] == l.SelectedControl, Font);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ControlLayoutSystem l = GetLayoutSystemAt(e.Location) as ControlLayoutSystem;
            if (l == null)
                return;
            DockControl hit = HitTab(l, e.Location);
            if (hit != null)
                l.SelectedControl = hit;
            if (e.Button == MouseButtons.Left && l.CloseButtonBounds.Contains(e.Location))
            {
                closePressed = true;
                Invalidate(l.HeaderBounds);
            }
            else if (e.Button == MouseButtons.Right && (hit != null || l.HeaderBounds.Contains(e.Location)) && manager != null)
            {
                DockControl target = hit ?? l.SelectedControl;
                if (target != null)
                    manager.OnShowControlContextMenu(target, target.PointToClient(PointToScreen(e.Location)));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!closePressed)
                return;
            closePressed = false;
            ControlLayoutSystem l = GetLayoutSystemAt(e.Location) as ControlLayoutSystem;
            if (l != null && e.Button == MouseButtons.Left && l.CloseButtonBounds.Contains(e.Location) && l.SelectedControl != null && l.SelectedControl.AllowClose)
                l.SelectedControl.Close();
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ControlLayoutSystem l = GetLayoutSystemAt(e.Location) as ControlLayoutSystem;
            ControlLayoutSystem hot = l != null && l.CloseButtonBounds.Contains(e.Location) ? l : null;
            if (hot != hotLayout)
            {
                hotLayout = hot;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hotLayout = null;
            closePressed = false;
            Invalidate();
        }

        DockControl HitTab(ControlLayoutSystem l, Point p)
        {
            if (l.TabsHeight == 0)
                return null;
            using (Graphics g = CreateGraphics())
            {
                IList<Rectangle> tabs = l.TabBounds(g, Font);
                for (int i = 0; i < tabs.Count; i++)
                    if (tabs[i].Contains(p))
                        return l.Controls[i];
            }
            return null;
        }
    }

    /// <summary>The container of the tabbed documents.</summary>
    public class DocumentContainer : DockContainer { }
}
