// Stand-in for TD.SandDock: dock controls. A dock control is docked in a control layout system of
// a dock container, opened as a tabbed document in the document container, floated in a form of
// its own, or closed (hidden, or disposed by CloseAction.Dispose). It remembers where it was
// docked, so it goes back there when opened again.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TD.SandDock
{
    public class DockControl : UserControl
    {
        SandDockManager manager;
        DockSituation dockSituation = DockSituation.None;
        ControlLayoutSystem lastLayout;
        DockSituation positionMetaData = DockSituation.None;
        FloatingForm floatingForm;

        public DockControl()
        {
            DockingRules = new DockingRules();
        }

        public SandDockManager Manager
        {
            get { return manager ?? LayoutSystem?.DockContainer?.Manager; }
            set
            {
                manager?.Unregister(this);
                manager = value;
                manager?.Register(this);
            }
        }

        public Guid Guid { get; set; } = Guid.NewGuid();
        public Image TabImage { get; set; }
        public DockingRules DockingRules { get; set; }
        public bool AllowCollapse { get; set; } = true;
        public bool AllowClose { get; set; } = true;
        public DockControlCloseAction CloseAction { get; set; } = DockControlCloseAction.HideOnly;
        public new TD.SandDock.Rendering.BorderStyle BorderStyle { get; set; }
        public Size FloatingSize { get; set; } = new Size(250, 400);
        public Point FloatingLocation { get; set; } = Point.Empty;
        public int DockedSize { get; set; } = 250;
        public ControlLayoutSystem LayoutSystem { get; internal set; }
        public bool Collapsed { get { return LayoutSystem != null && LayoutSystem.Collapsed; } }
        public bool IsOpen { get { return DockSituation != DockSituation.None; } }
        internal DockSituation LastOpenDockSituation { get; private set; } = DockSituation.Docked;

        public DockSituation DockSituation
        {
            get { return dockSituation; }
            internal set
            {
                if (dockSituation == value)
                    return;
                dockSituation = value;
                if (value != DockSituation.None)
                    LastOpenDockSituation = value;
                OnDockSituationChanged(EventArgs.Empty);
            }
        }

        public event EventHandler DockSituationChanged;
        public event DockControlClosingEventHandler Closing;
        public event EventHandler Closed;

        protected virtual void OnDockSituationChanged(EventArgs e) { DockSituationChanged?.Invoke(this, e); }
        protected virtual void OnClosing(DockControlClosingEventArgs e) { Closing?.Invoke(this, e); }
        protected virtual void OnClosed(EventArgs e) { Closed?.Invoke(this, e); }

        /// <summary>Where the next Open puts the control: Floating floats it.</summary>
        public void SetPositionMetaData(DockSituation dockSituation) { positionMetaData = dockSituation; }

        public void Open() { Open(WindowOpenMethod.OnScreenSelect); }

        public virtual void Open(WindowOpenMethod openMethod)
        {
            if (IsOpen)
            {
                Show(openMethod);
                return;
            }
            DockSituation target = positionMetaData != DockSituation.None ? positionMetaData : LastOpenDockSituation;
            positionMetaData = DockSituation.None;
            if (target == DockSituation.Floating || (openMethod == WindowOpenMethod.AttemptDockThenFloat && !CanDockBack))
                OpenFloating(openMethod);
            else if (target == DockSituation.Document)
                OpenDocument(openMethod);
            else
                OpenDocked(openMethod);
        }

        bool CanDockBack { get { return lastLayout != null && lastLayout.DockContainer != null && !lastLayout.DockContainer.IsDisposed; } }

        public void OpenDocked() { OpenDocked(WindowOpenMethod.OnScreenSelect); }

        public void OpenDocked(WindowOpenMethod openMethod)
        {
            if (DockSituation != DockSituation.Docked)
            {
                Detach();
                ControlLayoutSystem layout = CanDockBack && !(lastLayout is DocumentLayoutSystem) ? lastLayout : null;
                if (layout == null)
                {
                    SandDockManager m = Manager ?? throw new InvalidOperationException("The dock control has no manager.");
                    DockContainer container = m.GetContainers().FirstOrDefault(c => !(c is DocumentContainer))
                        ?? m.CreateNewDockContainer(ContainerDockLocation.Right, new Size(DockedSize, DockedSize));
                    layout = container.LayoutSystem.AllControlLayouts().FirstOrDefault(l => !(l is DocumentLayoutSystem));
                    if (layout == null)
                    {
                        layout = new ControlLayoutSystem();
                        container.LayoutSystem.LayoutSystems.Add(layout);
                    }
                }
                layout.Controls.Add(this);
            }
            Show(openMethod);
        }

        public void OpenFloating() { OpenFloating(WindowOpenMethod.OnScreenActivate); }

        public void OpenFloating(WindowOpenMethod openMethod)
        {
            if (DockSituation != DockSituation.Floating)
            {
                Detach();
                floatingForm = new FloatingForm(this);
                Form owner = Manager?.OwnerForm;
                if (owner != null && !owner.IsDisposed)
                    floatingForm.Owner = owner;
                floatingForm.Show();
                DockSituation = DockSituation.Floating;
            }
            Show(openMethod);
        }

        public void OpenDocument(WindowOpenMethod openMethod)
        {
            if (DockSituation != DockSituation.Document)
            {
                Detach();
                SandDockManager m = Manager ?? throw new InvalidOperationException("The dock control has no manager.");
                DockContainer container = m.DocumentContainer ?? m.CreateNewDockContainer(ContainerDockLocation.Center, Size.Empty);
                DocumentLayoutSystem layout = CanDockBack && lastLayout is DocumentLayoutSystem d && d.DockContainer == container
                    ? d : container.LayoutSystem.AllControlLayouts().OfType<DocumentLayoutSystem>().FirstOrDefault();
                if (layout == null)
                {
                    layout = new DocumentLayoutSystem();
                    container.LayoutSystem.LayoutSystems.Add(layout);
                }
                layout.Controls.Add(this);
            }
            Show(openMethod);
        }

        void Show(WindowOpenMethod openMethod)
        {
            if (LayoutSystem != null && (openMethod != WindowOpenMethod.OnScreen || LayoutSystem.Controls.Count == 1))
                LayoutSystem.SelectedControl = this;
            if (openMethod == WindowOpenMethod.OnScreenActivate)
                Activate();
        }

        /// <summary>Brings the control forward and gives it the focus.</summary>
        public void Activate()
        {
            if (LayoutSystem != null && LayoutSystem.SelectedControl != this)
                LayoutSystem.SelectedControl = this;
            if (floatingForm != null)
                floatingForm.Activate();
            Focus();
            Manager?.OnDockControlActivated(this);
        }

        /// <summary>Closes the control unless a Closing handler cancels; disposes it with CloseAction.Dispose.</summary>
        public void Close()
        {
            if (!IsOpen)
                return;
            DockControlClosingEventArgs args = new DockControlClosingEventArgs(this, false);
            OnClosing(args);
            if (args.Cancel)
                return;
            Detach();
            DockSituation = DockSituation.None;
            OnClosed(EventArgs.Empty);
            if (CloseAction == DockControlCloseAction.Dispose)
            {
                Manager?.Unregister(this);
                Dispose();
            }
        }

        /// <summary>Takes the control out of its layout or floating form; it stays registered.</summary>
        void Detach()
        {
            SandDockManager m = Manager;
            if (m != null && manager == null)
                Manager = m;
            if (LayoutSystem != null)
            {
                lastLayout = LayoutSystem;
                LayoutSystem.Controls.Remove(this);
            }
            if (floatingForm != null)
            {
                FloatingForm form = floatingForm;
                floatingForm = null;
                FloatingLocation = form.Location;
                FloatingSize = form.Size;
                form.Controls.Remove(this);
                form.Close();
                form.Dispose();
            }
            if (Parent != null && !(Parent is DockContainer))
                Parent.Controls.Remove(this);
        }

        /// <summary>Floating host: closing it by its frame closes the control.</summary>
        sealed class FloatingForm : Form
        {
            readonly DockControl control;

            public FloatingForm(DockControl control)
            {
                this.control = control;
                Text = control.Text;
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                ShowInTaskbar = false;
                StartPosition = control.FloatingLocation == Point.Empty ? FormStartPosition.CenterParent : FormStartPosition.Manual;
                Location = control.FloatingLocation;
                Size = control.FloatingSize;
                control.Dock = DockStyle.Fill;
                control.Visible = true;
                Controls.Add(control);
                control.TextChanged += ControlTextChanged;
            }

            void ControlTextChanged(object sender, EventArgs e) { Text = control.Text; }

            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                if (e.CloseReason == CloseReason.UserClosing && control.floatingForm == this)
                {
                    e.Cancel = true;
                    control.Close();
                }
                base.OnFormClosing(e);
            }

            protected override void Dispose(bool disposing)
            {
                control.TextChanged -= ControlTextChanged;
                if (control.Parent == this)
                {
                    Controls.Remove(control);
                    control.Dock = DockStyle.None;
                }
                base.Dispose(disposing);
            }
        }
    }

    public class DockableWindow : DockControl
    {
        public DockableWindow() { }

        /// <summary>A window hosting the given control, known to the manager.</summary>
        public DockableWindow(SandDockManager manager, Control control, string text)
        {
            Manager = manager;
            Text = text;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
            }
        }
    }

    public class UserDockableWindow : DockableWindow { }

    public class TabbedDocument : DockControl
    {
        public TabbedDocument() { CloseAction = DockControlCloseAction.Dispose; }

        public override void Open(WindowOpenMethod openMethod)
        {
            if (DockSituation == DockSituation.None)
                SetPositionMetaData(DockSituation.Document);
            base.Open(openMethod);
        }
    }
}
