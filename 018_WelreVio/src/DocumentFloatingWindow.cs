/*
 * Hosts one preview document in its own sizable form, inside a tool strip container, and adds
 * document-specific entries to the window's system menu. Setting Document first detaches and
 * closes any previous document, then fills the content panel with the new one, copies its Text
 * into the title and listens for its TextChanged and Closed events. Each time the system menu pops
 * up, WndProc rebuilds the custom entries: a Dock item followed by the items from the document's
 * CreateUndockedWindowMenu. Leaf items are recorded by command id, so that WM_SYSCOMMAND can run
 * their OnClick. DockDocument hands the document back to the parent panel without closing it,
 * while any other way of closing the form also closes the document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelreVio
{
    class DocumentFloatingWindow : Form
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, uint bRevert);

        [DllImport("user32.dll")]
        private static extern IntPtr CreatePopupMenu();

        [DllImport("user32.dll")]
        private static extern bool InsertMenu(IntPtr hMenu, uint uPosition, uint uFlags, IntPtr uIDNewItem, string lpNewItem);

        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_INITMENUPOPUP = 0x0117;

        private const uint MF_BYPOSITION = 0x400;
        private const uint MF_SEPARATOR = 0x800;
        private const uint MF_POPUP = 0x010;

        private const uint MF_ENABLED = 0x000;
        private const uint MF_GRAYED = 0x001;

        /// <summary>
        /// Fixed command ids for the custom entries: Dock always uses its own id, and the
        /// document's leaf items are numbered upwards from CUSTOM_MENU_ACTIONS on each rebuild.
        /// </summary>
        private const uint CUSTOM_MENU_DOCK = 10001;
        private const uint CUSTOM_MENU_ACTIONS = 10002;

        [DllImport("user32.dll")]
        private static extern bool AdjustWindowRectEx(ref Win32Rect lpRect, uint dwStyle, bool bMenu, uint dwExStyle);

        /// <summary>
        /// Field order Left, Top, Right, Bottom matches the Win32 RECT that AdjustWindowRectEx
        /// reads and rewrites through the ref parameter.
        /// </summary>
        struct Win32Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        private BasePreviewDocument document;
        private ToolStripContainer toolStripContainer;
        private Controls.ToolStrip toolStrip;
        private DataPreviewsPanel parentPanel;

        //needed for floating window menu
        private Dictionary<uint, DocumentMenuItem> systemMenuActions = null;
        /// <summary>
        /// Number of top-level entries inserted at the top of the system menu, so the next rebuild
        /// can delete exactly those positions.
        /// </summary>
        int currentExtraMenuItems = 0;

        public DocumentFloatingWindow(DataPreviewsPanel parentPanel)
        {
            if (parentPanel == null)
                throw new ArgumentNullException("parentPanel");

            this.parentPanel = parentPanel;

            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip = new Controls.ToolStrip();

            this.SuspendLayout();
            this.toolStripContainer.SuspendLayout();

            // 
            // toolStrip
            // 
            this.toolStrip.ImageScalingSize = new System.Drawing.Size((int)(22 * TallaRo.Controls.HighDPIHelper.RelativeDPI), (int)(22 * TallaRo.Controls.HighDPIHelper.RelativeDPI));
            this.toolStrip.Visible = false;
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.AutoScroll = false;
            this.toolStripContainer.ContentPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            this.toolStripContainer.TopToolStripPanel.Controls.Add(toolStrip);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;

            this.Icon = global::WelreVio.Properties.Resources.avs_icon;
            this.MinimumSize = new System.Drawing.Size(50, 50);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            ShowInTaskbar = false;
            this.KeyPreview = true;
            this.Text = "Document";
            this.Controls.Add(toolStripContainer);

            this.toolStripContainer.ResumeLayout(false);
            this.ResumeLayout(false);

            // Registered here and unregistered in OnClosing.
            Data.PreviewToolStripManager.RegisterToolStrip(toolStrip);
        }

        /// <summary>
        /// Recursive insertion. An item with children becomes a popup whose children go in at
        /// positions 0, 1, 2 and so on. A leaf whose text is "-" becomes a separator with no id.
        /// Any other leaf takes the next id from idCounter, which is shared by ref across the whole
        /// tree, so ids stay distinct within one rebuild. For example, if the first two leaves are
        /// in different submenus, they still get CUSTOM_MENU_ACTIONS and CUSTOM_MENU_ACTIONS + 1.
        /// </summary>
        private void insertSystemMenuItem(IntPtr parent, DocumentMenuItem item, uint position, ref uint idCounter)
        {
            uint flags = item.Enabled ? MF_ENABLED : MF_GRAYED;
            if (item.Items.Count > 0)
            {
                IntPtr child = CreatePopupMenu();
                InsertMenu(parent, position, MF_POPUP | MF_BYPOSITION | flags, child, item.Text);

                for (int subItemIdx = 0; subItemIdx < item.Items.Count; subItemIdx++)
                    insertSystemMenuItem(child, item.Items[subItemIdx], (uint)subItemIdx, ref idCounter);
            }
            else
            {
                if (item.Text == "-")
                {
                    InsertMenu(parent, position, MF_SEPARATOR | MF_BYPOSITION, IntPtr.Zero, string.Empty);
                }
                else
                {
                    if (this.systemMenuActions == null)
                    {
                        this.systemMenuActions = new Dictionary<uint, DocumentMenuItem>();
                    }

                    // Post-increment: this leaf gets the current value and the counter moves on
                    // for the next one.
                    uint id = idCounter++;

                    InsertMenu(parent, position, MF_BYPOSITION | flags, new IntPtr(id), item.Text);
                    systemMenuActions.Add(id, item);
                }
            }
        }

        private void InitCustomSystemMenu(IntPtr hMenu)
        {
            // Deletes the previous extras by position, from the highest index down. Because they
            // sit at positions 0..n-1, removing the later ones first never shifts the ones still
            // to be removed.
            for (int i = currentExtraMenuItems - 1; i >= 0; i--)
                DeleteMenu(hMenu, (uint)i, MF_BYPOSITION);

            currentExtraMenuItems = 0;

            if (systemMenuActions != null)
                systemMenuActions.Clear();

            // Both entries are inserted at position 0, so Dock ends up first and the separator
            // second. With two document items, the final order is Dock (0), item (1), item (2),
            // separator (3), then the standard entries, and the count ends at 4.
            InsertMenu(hMenu, 0, MF_SEPARATOR | MF_BYPOSITION, IntPtr.Zero, string.Empty);
            InsertMenu(hMenu, 0, MF_BYPOSITION, new IntPtr(CUSTOM_MENU_DOCK), ZENLEVIO.Common.Translator.Tr("Dock"));
            currentExtraMenuItems = 2;

            var windowMenu = this.document.CreateUndockedWindowMenu();
            if (windowMenu != null)
            {
                uint position = 1;
                // The counter restarts on every rebuild. The id map was cleared above, so reused
                // ids cannot meet stale entries.
                uint idCounter = CUSTOM_MENU_ACTIONS;
                foreach (DocumentMenuItem item in windowMenu)
                {
                    insertSystemMenuItem(hMenu, item, position++, ref idCounter);

                    // Only top-level entries are counted. Submenu children live inside their
                    // popup, which DeleteMenu destroys together with its parent entry.
                    currentExtraMenuItems++;
                }

            }
        }

        /// <summary>
        /// Event handlers are removed before CloseDocument, so nothing the document raises while
        /// closing reaches this form.
        /// </summary>
        private void removeDocument()
        {
            this.toolStripContainer.ContentPanel.Controls.Clear();

            if (this.document != null)
            {
                document.TextChanged -= document_TextChanged;
                document.Closed -= document_Closed;

                document.Dock = DockStyle.None;

                document.CloseDocument();

                document = null;
            }
        }

        /// <summary>
        /// The setter always removes and closes the current document first, even when given the
        /// same one or null. Notification happens after ResumeLayout, so Bounds reflects the new
        /// layout.
        /// </summary>
        public BasePreviewDocument Document
        {
            get { return document; }
            set
            {
                removeDocument();

                document = value;

                if (document != null)
                {
                    this.SuspendLayout();

                    document.Dock = DockStyle.Fill;

                    this.toolStripContainer.ContentPanel.Controls.Add(document);

                    Text = document.Text;
                    document.TextChanged += document_TextChanged;
                    document.Closed += document_Closed;

                    document.Visible = true;
                    this.ResumeLayout(true);

                    document.NotifyUndockedState(Bounds, true);
                }
            }
        }

        /// <summary>
        /// After removeDocument the field is null, so the OnFormClosed caused by Close does not
        /// notify or close a second time.
        /// </summary>
        void document_Closed(object sender, EventArgs e)
        {
            if (document != null)
                document.NotifyUndockedState(Bounds, true);

            removeDocument();

            Close();
        }

        void document_TextChanged(object sender, EventArgs e)
        {
            if (document != null)
                Text = document.Text;
        }

        /// <summary>
        /// Clearing ActiveControl on deactivate, and focusing the document on activation, returns
        /// keyboard focus to the document whenever the form comes back.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            ActiveControl = null;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (document != null)
                document.Focus();
        }

        /// <summary>
        /// Unlike removeDocument, this does not call CloseDocument. It detaches the handlers,
        /// reopens the document through OpenDocument and passes it to the parent panel.
        /// </summary>
        public void DockDocument()
        {
            if (document == null)
                return;

            document.TextChanged -= document_TextChanged;
            document.Closed -= document_Closed;

            document.Dock = DockStyle.None;
            this.toolStripContainer.ContentPanel.Controls.Clear();

            document.OpenDocument(TD.SandDock.WindowOpenMethod.OnScreenActivate);

            parentPanel.OnDocumentDocked(document);
            document.NotifyUndockedState(Bounds, false);

            // Nulling the field before Close keeps OnFormClosed from closing the document that was
            // just docked.
            document = null;

            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (document != null)
                document.NotifyUndockedState(Bounds, true);

            removeDocument();

            base.OnFormClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Data.PreviewToolStripManager.UnregisterToolStrip(toolStrip);

            base.OnClosing(e);
        }

        /// <summary>
        /// The window is shrunk to the working area first, so the shift that follows always fits.
        /// Example: area from 0 to 1920, Left 1800, Width 400; Right is 2200, which is over 1920,
        /// so Left becomes 1920 - 400 = 1520.
        /// </summary>
        public void EnsureInScreen()
        {
            var screen = Screen.FromRectangle(Bounds);
            var workingArea = screen.WorkingArea;

            if (this.Width > workingArea.Width)
                this.Width = workingArea.Width;
            if (this.Height > workingArea.Height)
                this.Height = workingArea.Height;

            if (this.Left < workingArea.Left)
                this.Left = workingArea.Left;
            else if (this.Right > workingArea.Right)
                this.Left = workingArea.Right - Width;

            if (this.Top < workingArea.Top)
                this.Top = workingArea.Top;
            else if (Bottom > workingArea.Bottom)
                this.Top = workingArea.Bottom - Height;
        }

        /// <summary>
        /// The system menu is rebuilt only when the popup being opened is that menu, and the
        /// message still goes on to the base handler. For WM_SYSCOMMAND, Dock and mapped ids return
        /// without calling the base; every other command falls through to default handling.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == WM_INITMENUPOPUP)
            {
                IntPtr hMenu = GetSystemMenu(Handle, 0);
                if (msg.WParam == hMenu)
                {
                    InitCustomSystemMenu(hMenu);
                }
            }
            else if (msg.Msg == WM_SYSCOMMAND)
            {
                IntPtr id = msg.WParam;

                if (id.ToInt32() == CUSTOM_MENU_DOCK)
                {
                    DockDocument();
                    return;
                }
                else
                {
                    DocumentMenuItem action;
                    if (systemMenuActions != null && systemMenuActions.TryGetValue((uint)(int)msg.WParam, out action))
                    {
                        action.OnClick();
                        return;
                    }
                }
            }

            base.WndProc(ref msg);
        }

        /// <summary>
        /// Turns a client rectangle into the outer window rectangle for the listed
        /// overlapped-window styles, with no menu bar. The result grows by the frame and caption
        /// those styles add.
        /// </summary>
        public static Rectangle AdjustWindowRect(Rectangle clientRectangle)
        {
            const uint WS_OVERLAPPEDWINDOW = 0x00CF0000;
            const uint WS_VISIBLE = 0x10000000;
            const uint WS_CLIPSIBLINGS = 0x04000000;
            const uint WS_CLIPCHILDREN = 0x02000000;
            const uint WS_EX_WINDOWEDGE = 0x00000100;
            const uint WS_EX_CONTROLPARENT = 0x00010000;

            Win32Rect rect = new Win32Rect()
            {
                Left = clientRectangle.Left,
                Top = clientRectangle.Top,
                Right = clientRectangle.Right,
                Bottom = clientRectangle.Bottom,
            };

            AdjustWindowRectEx(ref rect, WS_OVERLAPPEDWINDOW | WS_VISIBLE | WS_CLIPSIBLINGS | WS_CLIPCHILDREN, false, WS_EX_WINDOWEDGE | WS_EX_CONTROLPARENT);

            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

    }
}
