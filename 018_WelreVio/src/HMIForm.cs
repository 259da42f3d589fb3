/*
 * Hosts an HMI in Windows Forms through three pieces: a top-level window, a logging adapter and a
 * dockable preview document. The window takes its title, icon, border, size and window state from
 * HMI global options. The adapter forwards HMI log messages to the shared application log at
 * matching levels. The preview document wraps one HMI panel, mirrors the panel's text, and raises
 * IsActiveChanged when it becomes a document tab or is undocked. It also remembers bounds reported
 * on undocking for reuse. Its descriptor gets the document from the parent panel's HMI service
 * provider and saves only an empty HmiView element.
 */
using System;
using System.IO;
using WelreVio;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using HMI;
using ZENLEVIO.Common;
using TallaRo;
using WelreVio.Data;
namespace WelreVio
{
    /// <summary>
    /// Top-level HMI window; options is stored in the constructor and read again whenever the
    /// window handle is created through CreateParams.
    /// </summary>
    class HMIForm : Form
    {
        private readonly HMIGlobalOptions options;

        [DllImport("uxtheme.dll")]
        private static extern bool IsAppThemed();

        [DllImport("uxtheme.dll")]
        private static extern bool IsThemeActive();

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool isEnabled);

        /// <summary>
        /// A negative result from the native call is treated as composition disabled, so the out
        /// value counts only when the call succeeds.
        /// </summary>
        private static bool DwmIsCompositionEnabled()
        {
            bool isEnabled;
            return DwmIsCompositionEnabled(out isEnabled) >= 0 && isEnabled;
        }

        public HMIForm(HMIGlobalOptions options, string programName)
        {
            this.options = options;
            this.Tag = "XC";

            // Title template: %projectpath% becomes programName as given, and %projectname%
            // becomes its file name without extension, e.g. "C:\work\Line1.prj" gives "Line1".
            this.Text = options.WindowTitle
                .Replace("%projectpath%", programName)
                .Replace("%projectname%", Path.GetFileNameWithoutExtension(programName));
            Icon = options.WindowIcon;
            ShowInTaskbar = true;
            switch (options.WindowMode)
            {
                // Window mode and any unlisted mode share the resizable, maximizable layout.
                case HMIWindowMode.Window:
                default:
                    FormBorderStyle = FormBorderStyle.Sizable;
                    MaximizeBox = true;
                    WindowState = FormWindowState.Normal;
                    if (!options.ClientSize.IsEmpty)
                    {
                        var size = options.ClientSize;
                        // With visual styles active on OS major version 5 or later, or DWM
                        // composition on 6 or later, both sizing borders are added to the
                        // requested width. For example, 800 with a 4 px border becomes 808. Height
                        // is applied as requested.
                        if ((Environment.OSVersion.Version.Major >= 5 && IsAppThemed() && IsThemeActive()) ||
                            (Environment.OSVersion.Version.Major >= 6 && DwmIsCompositionEnabled()))
                        {
                            size.Width += SystemInformation.SizingBorderWidth * 2;
                        }
                        ClientSize = size;
                    }
                    
                    break;
                // Fixed size applies the configured client size exactly, with no border
                // compensation.
                case HMIWindowMode.FixedSize:
                    WindowState = FormWindowState.Normal;
                    FormBorderStyle = FormBorderStyle.FixedSingle;
                    MaximizeBox = false;
                    if (!options.ClientSize.IsEmpty)
                    {
                        ClientSize = options.ClientSize;
                    }

                    break;
                case HMIWindowMode.FullScreen:
                    FormBorderStyle = FormBorderStyle.Sizable;
                    MaximizeBox = true;
                    if (!options.ClientSize.IsEmpty)
                    {
                        ClientSize = options.ClientSize;
                    }
                    // Maximized is set after ClientSize, so the requested size is applied while
                    // the window is still in its normal state.
                    WindowState = FormWindowState.Maximized;
                    break;
                // Both borderless modes only remove the border and maximize; no client size is
                // applied and this constructor treats the two alike.
                case HMIWindowMode.FullScreenNoBorder:
                case HMIWindowMode.FullScreenNoBorderNoTaskbar:
                    FormBorderStyle = FormBorderStyle.None;
                    WindowState = FormWindowState.Maximized;
                    break;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams result = base.CreateParams;
                // When PreventWindowClose is set, 0x200 is ORed into the class style of every
                // handle created for this window.
                if (options.PreventWindowClose)
                {
                    result.ClassStyle |= 0x200;
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Adapter that passes each message unchanged to the shared log singleton with the level
    /// matching the method called.
    /// </summary>
    class AVSHMILogProvider : IHMILogProvider
    {
        public void LogInfo(string message)
        {
            ZENLEVIO.Common.Log.Instance.WriteMessage(
                LogLevel.Info, message);
        }

        public void LogWarning(string message)
        {
            ZENLEVIO.Common.Log.Instance.WriteMessage(
                LogLevel.Warning, message);
        }

        public void LogError(string message)
        {
            ZENLEVIO.Common.Log.Instance.WriteMessage(
                LogLevel.Error, message);
        }
    }

    /// <summary>
    /// Dockable preview document that hosts one HMI panel filling its whole client area.
    /// </summary>
    class HMIPreviewDocument : BasePreviewDocument
    {
        private HMIPanel panel;

        private bool isActive;

        private bool undocked;

        /// <summary>
        /// Written only by NotifyUndockedState and cleared by ResetUndockedState; Empty means no
        /// undocked bounds are remembered.
        /// </summary>
        private Rectangle undockedBounds = Rectangle.Empty;

        public event EventHandler IsActiveChanged;

        public HMIPreviewDocument(HMIPanel hmiPanel)
        {
            Guid = Guid.NewGuid();
            // Closing only hides the document, so it and its panel survive and can be shown again.
            CloseAction = TD.SandDock.DockControlCloseAction.HideOnly;
            panel = hmiPanel;
            Text = panel.Text;
            // Keeps the document caption equal to the panel's text after later renames.
            panel.TextChanged += panel_TextChanged;
            SuspendLayout();
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            ResumeLayout();

            // Highlighting in the designer brings this document forward; see
            // Designer_DesignerHiglighted.
            panel.Designer.DesignerHiglighted += Designer_DesignerHiglighted;
        }

        public void ResetUndockedState()
        {
            undocked = false;
            undockedBounds = Rectangle.Empty;
        }

        public bool HWUndocked
        {
            get
            {
                return undocked;
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // Raises IsActiveChanged only on an actual change, so assigning the current value
                // is silent.
                if (value != isActive)
                {
                    isActive = value;
                    OnIsActiveChanged();
                }
            }
        }

        private void OnIsActiveChanged()
        {
            if (IsActiveChanged != null)
            {
                IsActiveChanged(this, EventArgs.Empty);
            }
        }

        public void UpdateActiveState()
        {
            // Active while docked as a document tab or while undocked; any other dock situation
            // makes it inactive.
            IsActive = DockSituation == TD.SandDock.DockSituation.Document || IsUndocked;
        }

        void panel_TextChanged(object sender, EventArgs e)
        {
            Text = panel.Text;
        }

        protected override void OnClosed(EventArgs e)
        {
            panel.Designer.HideToolTip();
            // While undocking, selection and active state are kept so the panel carries on in its
            // new host.
            if (!IsUndocking)
            {
                panel.SelectionService.Clear();
                IsActive = false;
            }
            base.OnClosed(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (!Visible)
            {
                panel.Designer.HideToolTip();
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnParentChanged(EventArgs args)
        {
            if (ParentForm != null)
            {
                // Whenever the hosting form is activated, focus is moved to the panel.
                ParentForm.Activated += (s, e) =>
                {
                    panel.Focus();
                };
            }
            base.OnParentChanged(args);
        }

        void Designer_DesignerHiglighted(object sender, EventArgs e)
        {

            // Selects this document's tab only when it is docked inside a layout system.
            if (IsDocked && LayoutSystem != null)
            {
                LayoutSystem.SelectedControl = this;
            }
        }

        public override void NotifyUndockedState(
            Rectangle bounds, bool undocked)
        {
            this.undocked = undocked;
            this.undockedBounds = bounds;
        }

        public override Rectangle PrefferedUndockedRect
        {
            get
            {
                // Without remembered bounds, the rect is computed from the designer canvas size
                // placed at this control's screen origin, then passed through AdjustUndockedRect.
                // For example, a 640x480 canvas at screen point (100,50) gives (100,50,640,480)
                // before adjustment.
                if (undockedBounds.IsEmpty)
                {
                    // No handle, a disposed control, or no dock situation leaves nothing to
                    // measure, so Empty is returned.
                    if (!IsHandleCreated || IsDisposed || DockSituation == TD.SandDock.DockSituation.None)
                    {
                        return Rectangle.Empty;
                    }
                    return AdjustUndockedRect(RectangleToScreen(
                        new Rectangle(Point.Empty, panel.Designer.HMICanvasSize)));
                }
                else
                {
                    return undockedBounds;
                }
            }
        }

        public override void UpdateDocumentToolStrip(ToolStrip toolStrip)
        {
            // The strip is hidden outside design mode, left alone if already filled for this
            // panel, and hidden if the designer offers no items.
            if (toolStrip == null)
            {
                return;
            }
            if (!panel.IsInDesignMode)
            {
                PreviewToolStripManager.HideToolStrip(toolStrip);
                return;
            }
            if (toolStrip.Items.Count > 0 && toolStrip.Tag == panel)
            {
                return;
            }
            var items = panel.Designer.GetToolStripItems();
            if (items == null || items.Count == 0)
            {
                PreviewToolStripManager.HideToolStrip(toolStrip);
                return;
            }
            toolStrip.SuspendLayout();
            // Old items are removed and the strip is tagged with this panel, so the next call for
            // the same panel returns early.
            PreviewToolStripManager.RemoveToolStripItems(toolStrip);
            toolStrip.Tag = panel;
            foreach (var item in items)
            {
                toolStrip.Items.Add(item);
            }
            toolStrip.Visible = true;
            // Layout is resumed without an immediate pass, and then one explicit PerformLayout
            // runs after all items are added.
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
        }

        public override IDataPreviewDocumentDescriptor CreateDescriptor()
        {
            return new HMIPreviewDocumentDescriptor();
        }
    }

    class HMIPreviewDocumentDescriptor : IDataPreviewDocumentDescriptor
    {

        public BasePreviewDocument CreateDocument(DataPreviewsPanel parentPanel)
        {
            // The document is not built here; the parent panel's HMI service provider supplies it.
            return parentPanel.HMIServiceProvider.GetDocument();
        }

        public System.Xml.XmlElement SaveToXml(System.Xml.XmlDocument parentDocument)
        {
            return parentDocument.CreateElement("HmiView");
        }

        /// <summary>
        /// The saved element has no content, so there is nothing to restore.
        /// </summary>
        public void LoadFromXml(System.Xml.XmlNode node, Program.ProgramModel program)
        {
        }

        public void MacrofilterVariantRemoved(Program.MacrofilterVariant variant)
        {
        }

        public void MacrofilterInstanceRemoved(Program.MacrofilterInstance instance)
        {
        }

        public void PortRemoved(Program.Port port)
        {
        }

        /// <summary>
        /// HMI documents reference no program ports, so the removal callbacks do nothing and this
        /// always reports false.
        /// </summary>
        public bool ContainsPort(Program.Port port)
        {
            return false;
        }
    }
}
