// Stand-in for the TD.SandDock docking library, on plain WinForms: a manager that knows the dock
// containers and dock controls of one form, docks controls into split and tabbed layout
// systems, floats them in their own forms, opens tabbed documents and closes them. Only the
// members the studio calls are here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TD.SandDock.Rendering;

namespace TD.SandDock
{
    public enum DockSituation { None, Docked, Document, Floating }
    public enum DockControlCloseAction { HideOnly, Dispose }
    public enum WindowOpenMethod { OnScreen, OnScreenSelect, OnScreenActivate, OnQuad, AttemptDockThenFloat }
    public enum ContainerDockLocation { Left, Right, Top, Bottom, Center }
    public enum SandDockButtonType { Close, Pin, ScrollLeft, ScrollRight, WindowPosition, ActiveFiles }

    public class DockingRules
    {
        public bool AllowDockBottom { get; set; } = true;
        public bool AllowDockLeft { get; set; } = true;
        public bool AllowDockRight { get; set; } = true;
        public bool AllowDockTop { get; set; } = true;
        public bool AllowFloat { get; set; } = true;
        public bool AllowTab { get; set; } = true;
    }

    /// <summary>Captions of the buttons the containers draw.</summary>
    public static class SandDockLanguage
    {
        public static string AutoHideText { get; set; } = "Auto Hide";
        public static string CloseText { get; set; } = "Close";
        public static string ScrollLeftText { get; set; } = "Scroll Left";
        public static string ScrollRightText { get; set; } = "Scroll Right";
        public static string WindowPositionText { get; set; } = "Window Position";
        public static string ActiveFilesText { get; set; } = "Active Files";
    }

    public class DockControlEventArgs : EventArgs
    {
        public DockControlEventArgs(DockControl dockControl) { DockControl = dockControl; }
        public DockControl DockControl { get; }
    }

    public class DockControlClosingEventArgs : DockControlEventArgs
    {
        public DockControlClosingEventArgs(DockControl dockControl, bool cancel) : base(dockControl) { Cancel = cancel; }
        public bool Cancel { get; set; }
    }

    public class ShowControlContextMenuEventArgs : DockControlEventArgs
    {
        public ShowControlContextMenuEventArgs(DockControl dockControl, Point position) : base(dockControl) { Position = position; }
        /// <summary>Position relative to the dock control; negative Y lies over its tab strip or title bar.</summary>
        public Point Position { get; }
    }

    public delegate void DockControlEventHandler(object sender, DockControlEventArgs e);
    public delegate void DockControlClosingEventHandler(object sender, DockControlClosingEventArgs e);
    public delegate void ShowControlContextMenuEventHandler(object sender, ShowControlContextMenuEventArgs e);

    public class SandDockManager : Component
    {
        readonly List<DockControl> controls = new List<DockControl>();
        RendererBase renderer = new WhidbeyRenderer();
        DockControl activeControl;

        /// <summary>Licence key of the library: nothing to activate here.</summary>
        public static void ActivateProduct(string licenseKey) { }

        public Control DockSystemContainer { get; set; }
        public Form OwnerForm { get; set; }
        public int MaximumDockContainerSize { get; set; } = 500;
        public bool EnableEmptyEnvironment { get; set; }

        public RendererBase Renderer
        {
            get { return renderer; }
            set
            {
                renderer = value ?? new WhidbeyRenderer();
                foreach (DockContainer c in GetContainers())
                    c.Invalidate();
            }
        }

        public event DockControlEventHandler DockControlActivated;
        public event ShowControlContextMenuEventHandler ShowControlContextMenu;

        /// <summary>The container of tabbed documents among the dock system's controls.</summary>
        public DocumentContainer DocumentContainer
        {
            get { return GetContainers().OfType<DocumentContainer>().FirstOrDefault(); }
        }

        public TabbedDocument ActiveTabbedDocument
        {
            get
            {
                if (activeControl is TabbedDocument doc && doc.DockSituation != DockSituation.None && !doc.IsDisposed)
                    return doc;
                DocumentLayoutSystem layout = DocumentContainer?.LayoutSystem?.AllControlLayouts().OfType<DocumentLayoutSystem>()
                    .FirstOrDefault(l => l.SelectedControl != null);
                return layout?.SelectedControl as TabbedDocument;
            }
        }

        public DockControl[] GetDockControls() { return controls.ToArray(); }

        public DockControl FindControl(Guid guid) { return controls.FirstOrDefault(c => c.Guid == guid); }

        internal IEnumerable<DockContainer> GetContainers()
        {
            if (DockSystemContainer == null)
                return Enumerable.Empty<DockContainer>();
            return DockSystemContainer.Controls.OfType<DockContainer>().Where(c => c.Manager == this);
        }

        internal void Register(DockControl control)
        {
            if (!controls.Contains(control))
                controls.Add(control);
        }

        internal void Unregister(DockControl control)
        {
            controls.Remove(control);
            if (activeControl == control)
                activeControl = null;
        }

        internal void OnDockControlActivated(DockControl control)
        {
            activeControl = control;
            DockControlActivated?.Invoke(this, new DockControlEventArgs(control));
        }

        internal void OnShowControlContextMenu(DockControl control, Point position)
        {
            ShowControlContextMenu?.Invoke(this, new ShowControlContextMenuEventArgs(control, position));
        }

        protected virtual DockContainer CreateNewDockContainerCore(ContainerDockLocation dockLocation)
        {
            return dockLocation == ContainerDockLocation.Center ? new DocumentContainer() : new DockContainer();
        }

        /// <summary>A new container at the given edge (or the document area) of the dock system.</summary>
        internal DockContainer CreateNewDockContainer(ContainerDockLocation dockLocation, Size size)
        {
            if (DockSystemContainer == null)
                throw new InvalidOperationException("The manager has no DockSystemContainer.");
            DockContainer container = CreateNewDockContainerCore(dockLocation);
            container.Manager = this;
            container.LayoutSystem = new SplitLayoutSystem();
            switch (dockLocation)
            {
                case ContainerDockLocation.Left: container.Dock = DockStyle.Left; container.Width = size.Width; break;
                case ContainerDockLocation.Right: container.Dock = DockStyle.Right; container.Width = size.Width; break;
                case ContainerDockLocation.Top: container.Dock = DockStyle.Top; container.Height = size.Height; break;
                case ContainerDockLocation.Bottom: container.Dock = DockStyle.Bottom; container.Height = size.Height; break;
                default: container.Dock = DockStyle.Fill; break;
            }
            DockSystemContainer.Controls.Add(container);
            if (dockLocation == ContainerDockLocation.Center)
                DockSystemContainer.Controls.SetChildIndex(container, 0);
            return container;
        }

        /// <summary>Positions of the dock controls as XML: one Window element a control.</summary>
        public string GetLayout()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Layout");
            doc.AppendChild(root);
            foreach (DockControl c in controls)
            {
                XmlElement w = doc.CreateElement("Window");
                w.SetAttribute("Guid", c.Guid.ToString());
                w.SetAttribute("LastOpenDockSituation", c.LastOpenDockSituation.ToString());
                w.SetAttribute("DockedSize", c.DockedSize.ToString(CultureInfo.InvariantCulture));
                w.SetAttribute("FloatingLocation", c.FloatingLocation.X.ToString(CultureInfo.InvariantCulture) + "," + c.FloatingLocation.Y.ToString(CultureInfo.InvariantCulture));
                w.SetAttribute("FloatingSize", c.FloatingSize.Width.ToString(CultureInfo.InvariantCulture) + "," + c.FloatingSize.Height.ToString(CultureInfo.InvariantCulture));
                w.SetAttribute("Open", (c.DockSituation != DockSituation.None).ToString());
                root.AppendChild(w);
            }
            return doc.OuterXml;
        }

        /// <summary>Puts the known dock controls back where a GetLayout text saw them.</summary>
        public void SetLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
                return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(layout);
            foreach (XmlElement w in doc.SelectNodes("/Layout/Window").Cast<XmlElement>())
            {
                Guid guid;
                if (!Guid.TryParse(w.GetAttribute("Guid"), out guid))
                    continue;
                DockControl c = FindControl(guid);
                if (c == null)
                    continue;
                int[] loc = ParseInts(w.GetAttribute("FloatingLocation"));
                if (loc != null) c.FloatingLocation = new Point(loc[0], loc[1]);
                int[] size = ParseInts(w.GetAttribute("FloatingSize"));
                if (size != null) c.FloatingSize = new Size(size[0], size[1]);
                int docked;
                if (int.TryParse(w.GetAttribute("DockedSize"), NumberStyles.Integer, CultureInfo.InvariantCulture, out docked))
                    c.DockedSize = docked;
                DockSituation situation;
                Enum.TryParse(w.GetAttribute("LastOpenDockSituation"), out situation);
                bool open = w.GetAttribute("Open") != bool.FalseString;
                if (!open)
                {
                    if (c.DockSituation != DockSituation.None) c.Close();
                }
                else if (situation == DockSituation.Floating && c.DockSituation != DockSituation.Floating && c.DockingRules.AllowFloat)
                    c.OpenFloating();
                else if (situation == DockSituation.Docked && c.DockSituation != DockSituation.Docked)
                    c.OpenDocked();
            }
        }

        static int[] ParseInts(string text)
        {
            string[] parts = (text ?? "").Split(',');
            int a, b;
            if (parts.Length == 2 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out a)
                && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
                return new[] { a, b };
            return null;
        }
    }
}
