/*
 * Shows every GenTL provider, interface and device in a tree and lets the user inspect module
 * settings or pick a device, pixel format or parameter name. Enumeration runs on the first display
 * and on Refresh: each provider library is opened through a lazily created GenService, turned into
 * a system node with interface and device children, and then added to the tree. Mode decides what
 * a double-click, the Select button and the context menus do. Choices go back through
 * SelectedDevice, SelectedPixelFormat and SelectedParameterName, and the form closes with
 * DialogResult.OK. Tree nodes are disposed before each rebuild and on close, before the service
 * itself is released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TallaRo.Controls;
using GenicamKit.UI.Tools;
using ZENLEVIO.Common;

namespace GenicamKit.UI
{
    /// <summary>
    /// Modal browser that can also work as a picker. A caller sets Mode, AllowSettingsChange and
    /// any initial selection properties before showing it, and reads them back after an OK result.
    /// </summary>
    public class GenTLDeviceManager : Form
    {
        /// <summary>
        /// Enumeration timeout used for the first refresh and for the rebuild after saving
        /// diagnostics; the Refresh button passes -1 instead.
        /// </summary>
        private const int DeviceEnumerationTimeOut = 600; // ms
        private readonly Font noDeviceTextFont;
        private readonly Font deviceNodeFont;
        /// <summary>
        /// Set on the first OnShown so that later activations of the form do not enumerate again.
        /// </summary>
        private bool initialRefreshDone;
        /// <summary>
        /// Created on first need by RefreshModulesTree or ShowAppSettings, and disposed and cleared
        /// in OnFormClosed. SaveDeviceDiagnostics uses it without a null check, which relies on a
        /// refresh having already created it.
        /// </summary>
        private GenService genService;
        private BrowserMode mode;
        private bool allowSettingsChange = true;
        /// <summary>
        /// Scaled copies of the image list's original bitmaps; they are kept so that Dispose can
        /// release them.
        /// </summary>
        private List<Bitmap> scaledBitmaps;

        /// <summary>
        /// Decides the Select button, the close button text, the context menu entries and what
        /// SelectNode does with the chosen node.
        /// </summary>
        public enum BrowserMode
        {
            StandAlone,
            SelectDevice,
            SelectPixelFormat,
            SelectParameterName
        }

        public GenTLDeviceManager()
        {
            InitializeComponent();

            // The scaled copies are taken before ImageSize changes. The node image indices used
            // below (1 system, 2 interface, 3 empty) assume the list then holds only the re-added
            // scaled images, in their original order.
            scaledBitmaps = new List<Bitmap>();
            foreach (Bitmap bmp in nodeImages.Images)
            {
                scaledBitmaps.Add(HighDPIHelper.ScaleImage(bmp));
            }

            nodeImages.ImageSize = HighDPIHelper.Rescale(new Size(16, 16));
            foreach (Bitmap bmp in scaledBitmaps)
            {
                nodeImages.Images.Add(bmp);
            }

            btTools.Image = Tools.Common.CreateDropdownArrowImage();

            // Both fonts are derived from the tree's font: italic for the "no devices" entry and
            // bold for device nodes.
            noDeviceTextFont = new Font(treeModules.Font, FontStyle.Italic);
            deviceNodeFont = new Font(treeModules.Font, FontStyle.Bold);
            // StandAlone is the starting state; this hides Select and labels the close button
            // "Close" until a caller changes Mode.
            SetSelectionMode(BrowserMode.StandAlone);

            TranslateControl();
        }

        private void TranslateControl()
        {
            Text = Translator.Tr("General Device Manager");
            lbTitle.Text = Translator.Tr("Available GenTL infrastructure:");
            btRefresh.Text = Translator.Tr("Refresh");
            btTools.Text = Translator.Tr("Tools");
            btSelect.Text = Translator.Tr("Select");
        }

        /// <summary>
        /// Enumeration waits until the form is first shown so the "Refreshing..." label can appear
        /// while the blocking enumeration runs.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (initialRefreshDone == false)
            {
                initialRefreshDone = true;
                RefreshModulesTree(DeviceEnumerationTimeOut);
                // A selected node exists here only when FindSelectedDevice matched the preset
                // SelectedDevice, so focus goes straight to it.
                if (treeModules.SelectedNode != null)
                    treeModules.Focus();
                if (mode == BrowserMode.SelectPixelFormat || mode == BrowserMode.SelectParameterName)
                    AutoSelectDevice();
            }
        }

        /// <summary>
        /// Opens the pixel-format or parameter picker right away when the choice is clear. If the
        /// selected node is a device other than the preset one, nothing happens. With no selection,
        /// a single device is picked only when no preset device was given. Example: nothing
        /// selected, one device found, SelectedDevice invalid, so that device is used. With no
        /// devices found, deviceNode stays null: the pixel-format tool then opens without a device,
        /// and parameter mode does nothing.
        /// </summary>
        private void AutoSelectDevice()
        {
            DeviceTreeNode deviceNode = treeModules.SelectedNode as DeviceTreeNode;
            if (deviceNode != null && deviceNode.DeviceInfo.HasValue)
            {
                if (SelectedDevice.IsValid && deviceNode.DeviceInfo.Value.Id != SelectedDevice.DeviceId)
                    return; // do not select devices other than the initially selected
            }

            // Nothing or not a device is selected - let's check if there is one device available and select it
            if (deviceNode == null)
            {
                List<DeviceTreeNode> devices = new List<DeviceTreeNode>();
                GetAllDeviceNodes(treeModules.Nodes, devices);
                if (devices.Count > 1)
                    return; // more devices - user must select explicitly
                if (devices.Count == 1)
                {
                    if (SelectedDevice.IsValid)
                        return; // given device set - user must do it again on his/her own
                    deviceNode = devices[0]; // try pick the single device
                }
            }

            // Runs when there is no node at all, or when the node carries device info with a
            // non-blank Id. A device node without DeviceInfo therefore triggers nothing.
            if (deviceNode == null || (deviceNode.DeviceInfo.HasValue && !string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.Value.Id)))
            {
                if (mode == BrowserMode.SelectPixelFormat)
                    SelectPixelFormat(deviceNode != null ? deviceNode.DeviceInfo : default(GenTLDeviceInfo?));
                else if (mode == BrowserMode.SelectParameterName && deviceNode != null)
                    ShowDeviceSettings(deviceNode.DeviceInfo.Value, selectParameter: true);
            }
        }

        /// <summary>
        /// Depth-first walk that collects, in tree order, every DeviceTreeNode carrying device
        /// info, at any depth below the given collection.
        /// </summary>
        private void GetAllDeviceNodes(System.Collections.IEnumerable nodes, IList<DeviceTreeNode> devices)
        {
            foreach (TreeNode node in nodes)
            {
                DeviceTreeNode deviceNode = node as DeviceTreeNode;
                if (deviceNode != null && deviceNode.DeviceInfo.HasValue)
                    devices.Add(deviceNode);
                GetAllDeviceNodes(node.Nodes, devices);
            }
        }

        /// <summary>
        /// Tree nodes are freed before the service releases unused modules and is disposed, so no
        /// node outlives the service that produced its modules.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            FreeModulesTree();
            if (genService != null)
            {
                genService.FreeUnusedModules();
                genService.Dispose();
                genService = null;
            }
            base.OnFormClosed(e);
        }

        #region Properties

        /// <summary>
        /// The setter calls SetSelectionMode only when the value changes; SetSelectionMode itself
        /// always reapplies the button state.
        /// </summary>
        public BrowserMode Mode
        {
            get { return mode; }
            set
            {
                if (value != mode)
                    SetSelectionMode(value);
            }
        }

        /// <summary>
        /// When false, every settings and parameter-selection action returns early, the related
        /// menu entries are left out, and the Tools button stays disabled after each refresh.
        /// </summary>
        public bool AllowSettingsChange
        {
            get { return allowSettingsChange; }
            set { allowSettingsChange = value; }
        }

        /// <summary>
        /// In the three picker modes the Select button is visible and the close button reads
        /// "Cancel"; in StandAlone, Select is hidden and it reads "Close".
        /// </summary>
        public void SetSelectionMode(BrowserMode mode)
        {
            this.mode = mode;
            switch (mode)
            {
                case BrowserMode.StandAlone:
                    btClose.Text = Translator.Tr("Close");
                    btSelect.Visible = false;
                    break;
                case BrowserMode.SelectDevice:
                case BrowserMode.SelectPixelFormat:
                case BrowserMode.SelectParameterName:
                    btClose.Text = Translator.Tr("Cancel");
                    btSelect.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Read during refresh to preselect the matching device node (vendor, TL type, device Id),
        /// and written in SelectDevice mode when the user confirms a device.
        /// </summary>
        public GenTLDeviceAddress SelectedDevice { get; set; }

        /// <summary>
        /// Passed to PixelFormatTool as its initial selection and replaced with the tool's choice
        /// when it returns OK.
        /// </summary>
        public string SelectedPixelFormat { get; set; }

        /// <summary>
        /// Passed to GenicamTree as its initial selection in parameter mode and replaced with the
        /// tool's choice when it returns OK.
        /// </summary>
        public string SelectedParameterName { get; set; }

        #endregion

        #region Common Operations

        /// <summary>
        /// Builds an interface node whose children are one bold node per enumerated device, or a
        /// single italic "(no devices)" entry when none are found. HasDevices is set as soon as one
        /// device is added. If enumeration throws, the partial children and the node are disposed
        /// and the exception goes up to CreateSystemNode.
        /// </summary>
        private InterfaceTreeNode CreateInterfaceNode(GenTLInterface iface, int deviceEnumerationTimeout)
        {
            InterfaceTreeNode interfaceNode = new InterfaceTreeNode(iface);
            try
            {
                interfaceNode.ImageIndex = interfaceNode.SelectedImageIndex = 2;

                GenTLDeviceInfo[] devices = iface.EnumDevices(true, deviceEnumerationTimeout);
                for (int i = 0; i < devices.Length; i++)
                {
                    DeviceTreeNode deviceNode = new DeviceTreeNode(devices[i]);
                    deviceNode.NodeFont = deviceNodeFont;

                    interfaceNode.Nodes.Add(deviceNode);
                    interfaceNode.HasDevices = true;
                }

                if (interfaceNode.Nodes.Count == 0)
                {
                    TreeNode node = interfaceNode.Nodes.Add(string.Format("({0})", Translator.Tr("no devices")));
                    node.NodeFont = noDeviceTextFont;
                    node.ImageIndex = node.SelectedImageIndex = 3;
                }

                return interfaceNode;
            }
            catch
            {
                DisposeNodes(interfaceNode.Nodes);
                interfaceNode.Dispose();
                throw;
            }
        }


        /// <summary>
        /// Builds a system node with one child per interface that opens. A GenException on one
        /// interface shows a message and skips only that interface. Any other exception disposes
        /// the partial objects and rethrows, and then the outer catch disposes the whole system
        /// node. Interfaces with devices are expanded, and this marks the system as having devices
        /// so that RefreshModulesTree expands it as well.
        /// </summary>
        private SystemTreeNode CreateSystemNode(GenTLSystem system, int deviceEnumerationTimeout)
        {
            SystemTreeNode sysNode = new SystemTreeNode(system);
            try
            {
                sysNode.ImageIndex = sysNode.SelectedImageIndex = 1;

                string[] interfaceNames = system.EnumInterfaces();
                for (int i = 0; i < interfaceNames.Length; i++)
                {
                    string ifaceId = interfaceNames[i];

                    GenTLInterface iface = null;
                    InterfaceTreeNode ifaceNode = null;
                    try
                    {
                        iface = system.OpenInterface(ifaceId);
                        ifaceNode = CreateInterfaceNode(iface, deviceEnumerationTimeout);
                    }
                    catch (GenException ex)
                    {
                        if (ifaceNode != null)
                        {
                            ifaceNode.Dispose();
                            ifaceNode = null;
                        }
                        if (iface != null)
                        {
                            iface.Dispose();
                            iface = null;
                        }

                        MessageBox.Show(this, 
                            string.Format("{0}\r\n\r\n{1}", 
                            string.Format(Translator.Tr("Unable to open GenTL interface \"{0}\"."), ifaceId),
                            ex.Message),
                            Translator.Tr("Enumeration error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch
                    {
                        if (ifaceNode != null)
                            ifaceNode.Dispose();
                        if (iface != null)
                            iface.Dispose();
                        throw;
                    }

                    if (ifaceNode != null)
                    {
                        sysNode.Nodes.Add(ifaceNode);

                        if (ifaceNode.HasDevices)
                        {
                            ifaceNode.Expand();
                            sysNode.HasDevices = true;
                        }
                    }
                }

                return sysNode;
            }
            catch
            {
                DisposeNodes(sysNode.Nodes);
                sysNode.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Locates the preset device by three matches in turn: the system's vendor name, then the
        /// interface's TL type, then the device Id. Any mismatch, or an invalid SelectedDevice,
        /// gives null.
        /// </summary>
        private DeviceTreeNode FindSelectedDevice(SystemTreeNode sysNode)
        {
            if (sysNode == null || SelectedDevice.IsValid == false)
                return null;

            if (sysNode.Module.GetVendor() != SelectedDevice.VendorName)
                return null;
            foreach (object ifaces in sysNode.Nodes)
            {
                InterfaceTreeNode ifaceNode = ifaces as InterfaceTreeNode;
                if (ifaceNode == null || ifaceNode.Module.GetTLType() != SelectedDevice.TLType)
                    continue;
                foreach (object devices in ifaceNode.Nodes)
                {
                    DeviceTreeNode deviceNode = devices as DeviceTreeNode;
                    if (deviceNode != null && deviceNode.DeviceInfo.HasValue && deviceNode.DeviceInfo.Value.Id == SelectedDevice.DeviceId)
                        return deviceNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the whole tree. Controls are disabled, the old nodes are freed, and the nodes
        /// are built off-tree for each provider library. A failing library shows a message and is
        /// skipped. The first node matching SelectedDevice becomes the selection. The nodes are
        /// added between BeginUpdate and EndUpdate. The finally block always re-enables the
        /// controls; Select is enabled only when the resulting selection carries device info.
        /// </summary>
        private void RefreshModulesTree(int deviceEnumerationTimeout)
        {
            btRefresh.Enabled = false;
            btClose.Enabled = false;
            btTools.Enabled = false;
            treeModules.Enabled = false;
            FreeModulesTree();

            lbEmptyTreeText.Text = Translator.Tr("Refreshing...");
            lbEmptyTreeText.Visible = true;
            // Forces the label to paint now, because enumeration blocks the UI thread until it
            // finishes.
            Update();

            List<SystemTreeNode> systemNodes = new List<SystemTreeNode>();
            DeviceTreeNode selectedDeviceNode = null;
            try
            {
                if (genService == null)
                    genService = GenService.CreateService();

                int systemsCount = genService.GetLibrariesCount();
                for (int i = 0; i < systemsCount; i++)
                {
                    GenTLSystem system = null;
                    SystemTreeNode systemNode = null;
                    try
                    {
                        system = genService.OpenLibrary(i);
                        systemNode = CreateSystemNode(system, deviceEnumerationTimeout);
                    }
                    catch (GenException ex)
                    {
                        if (systemNode != null)
                        {
                            systemNode.Dispose();
                            systemNode = null;
                        }
                        if (system != null)
                        {
                            system.Dispose();
                            system = null;
                        }

                        MessageBox.Show(this,
                            string.Format("{0}\r\n\r\n{1}",
                            string.Format(Translator.Tr("Unable to open GenTL provider \"{0}\"."), genService.GetLibraryPath(i)),
                            ex.Message),
                            Translator.Tr("Enumeration error"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                        continue;
                    }
                    catch
                    {
                        if (systemNode != null)
                            systemNode.Dispose();
                        if (system != null)
                            system.Dispose();
                        throw;
                    }

                    systemNodes.Add(systemNode);
                    // Only the first match across all providers is kept; later systems are not
                    // searched once a device has been found.
                    if (selectedDeviceNode == null)
                        selectedDeviceNode = FindSelectedDevice(systemNode);
                }

                // With zero providers opened (none installed, or all failed), the label stays
                // visible over the empty tree instead of "Refreshing...".
                if (systemNodes.Count == 0)
                {
                    lbEmptyTreeText.Text = Translator.Tr("No GenTL providers available");
                    lbEmptyTreeText.Visible = true;
                }
                else
                {
                    lbEmptyTreeText.Visible = false;
                    treeModules.BeginUpdate();
                    try
                    {
                        foreach (SystemTreeNode node in systemNodes)
                        {
                            treeModules.Nodes.Add(node);
                            if (node.HasDevices)
                                node.Expand();
                        }
                        if (selectedDeviceNode != null)
                            treeModules.SelectedNode = selectedDeviceNode;
                    }
                    finally
                    {
                        treeModules.EndUpdate();
                    }
                }
            }
            catch (GenException ex)
            {
                // Nodes built before the failure are disposed here, because they never reached the
                // tree and FreeModulesTree would not see them.
                if (systemNodes != null)
                    DisposeNodes(systemNodes);

                MessageBox.Show(this, ex.Message, Translator.Tr("Enumeration error"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                lbEmptyTreeText.Text = Translator.Tr("Enumeration error");
                lbEmptyTreeText.Visible = true;
            }
            finally
            {
                IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
                btRefresh.Enabled = true;
                btClose.Enabled = true;
                btTools.Enabled = allowSettingsChange;
                btSelect.Enabled = node != null && node.DeviceInfo.HasValue;
                treeModules.Enabled = true;
            }
        }

        /// <summary>
        /// Clears the details panel and disables Select first, then disposes every node recursively
        /// before removing them from the tree.
        /// </summary>
        private void FreeModulesTree()
        {
            DeselectNode();
            DisposeNodes(treeModules.Nodes);
            treeModules.Nodes.Clear();
        }

        /// <summary>
        /// Post-order disposal: children are disposed and cleared before their parent. Items that
        /// are not TreeNodes are skipped, so this accepts both a TreeNodeCollection and a
        /// List&lt;SystemTreeNode&gt;.
        /// </summary>
        private void DisposeNodes(System.Collections.IEnumerable nodes)
        {
            foreach (object node in nodes)
            {
                TreeNode treeNode = node as TreeNode;
                if (treeNode == null)
                    continue;
                DisposeNodes(treeNode.Nodes);
                treeNode.Nodes.Clear();
                IDisposable disposable = treeNode as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        private void DeselectNode()
        {
            groupDetails.Text = string.Empty;
            txSelectedDetails.Text = string.Empty;
            btSelect.Enabled = false;
        }

        #endregion

        #region Node settings access

        /// <summary>
        /// Runs a GenicamTree dialog through the given action while this form is disabled with a
        /// wait cursor. In select mode the current parameter name is preloaded and copied back on
        /// OK. Otherwise the dialog's result is replaced by Cancel, so settings dialogs never close
        /// this form. An OK result closes this form with DialogResult.OK; an exception restores the
        /// form and shows its message.
        /// </summary>
        private void CreateGenApiTreeTool(bool selectParameter, Func<GenicamTree, DialogResult> action)
        {
            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            this.Update();

            try
            {
                DialogResult result;

                using (GenicamTree tool = new GenicamTree())
                {
                    tool.StartPosition = FormStartPosition.CenterParent;
                    tool.ShowInTaskbar = false;

                    if (selectParameter)
                    {
                        tool.SelectedParameterName = this.SelectedParameterName;
                        tool.SelectionMode = true;
                        result = action.Invoke(tool);
                        if (result == DialogResult.OK)
                            this.SelectedParameterName = tool.SelectedParameterName;
                    }
                    else
                    {
                        action.Invoke(tool);
                        result = DialogResult.Cancel;
                    }
                }

                // Restored after the tool has been disposed, and before a possible Close, so the
                // form is usable again whenever it stays open.
                this.Enabled = true;
                this.Cursor = this.DefaultCursor;

                if (result == DialogResult.OK)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                this.Enabled = true;
                this.Cursor = this.DefaultCursor;

                MessageBox.Show(this, ex.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the node set of a system or interface module; returns without doing anything when
        /// settings changes are disallowed.
        /// </summary>
        private void ShowModuleSettings(IGenTLModule module, bool selectParameter)
        {
            if (!allowSettingsChange)
                return;

            CreateGenApiTreeTool(selectParameter, (tool) =>
                {
                    tool.GenicamNodeSet = module.ModuleNodeSet;
                    return tool.ShowDialog(this);
                }
            );
        }

        private void ShowModuleSettings(bool selectParameter)
        {
            IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
            if (node == null || node.Module == null)
                return;
            ShowModuleSettings(node.Module, selectParameter);
        }

        /// <summary>
        /// The device is opened inside the action and disposed when the dialog returns, so it stays
        /// open only while its node set is on screen.
        /// </summary>
        private void ShowDeviceSettings(GenTLDeviceInfo deviceInfo, bool selectParameter)
        {
            if (!allowSettingsChange)
                return;

            CreateGenApiTreeTool(selectParameter, (tool) =>
                {
                    using (GenTLDevice device = deviceInfo.ParentInterface.OpenDevice(deviceInfo.Id))
                    {
                        tool.GenicamNodeSet = device.DeviceNodeSet;
                        return tool.ShowDialog(this);
                    }
                }
            );
        }

        /// <summary>
        /// Uses the currently selected tree node and does nothing unless that node carries device
        /// info.
        /// </summary>
        private void ShowDeviceSettings(bool selectParameter)
        {
            IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
            if (node == null || !node.DeviceInfo.HasValue)
                return;

            ShowDeviceSettings(node.DeviceInfo.Value, selectParameter);
        }

        /// <summary>
        /// Same pattern as ShowDeviceSettings, but shows the device's ModuleNodeSet rather than its
        /// DeviceNodeSet.
        /// </summary>
        private void ShowDeviceModuleSettings(bool selectParameter)
        {
            IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
            if (node == null || !node.DeviceInfo.HasValue || !allowSettingsChange)
                return;
            GenTLDeviceInfo info = node.DeviceInfo.Value;

            CreateGenApiTreeTool(selectParameter, (tool) =>
                {
                    using (GenTLDevice device = info.ParentInterface.OpenDevice(info.Id))
                    {
                        tool.GenicamNodeSet = device.ModuleNodeSet;
                        return tool.ShowDialog(this);
                    }
                }
            );
        }

        /// <summary>
        /// Same pattern again, showing the node set returned by GetStreamNodeSet for the opened
        /// device.
        /// </summary>
        private void ShowDeviceStreamModuleSettings(bool selectParameter)
        {
            IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
            if (node == null || !node.DeviceInfo.HasValue || !allowSettingsChange)
                return;
            GenTLDeviceInfo info = node.DeviceInfo.Value;

            CreateGenApiTreeTool(selectParameter, (tool) =>
                {
                    using (GenTLDevice device = info.ParentInterface.OpenDevice(info.Id))
                    {
                        tool.GenicamNodeSet = device.GetStreamNodeSet();
                        return tool.ShowDialog(this);
                    }
                }
            );
        }

        /// <summary>
        /// Works only when the selection sits at the bottom of a system, interface and device chain
        /// of browser nodes. The provider path, interface Id and device Id are read here because
        /// the tree, and the modules behind it, are freed before the diagnostic is written.
        /// Afterwards the form is re-enabled, unused modules are released and the tree is rebuilt,
        /// even when saving failed.
        /// </summary>
        private void SaveDeviceDiagnostics(object sender, EventArgs e)
        {
            TreeNode deviceNodePtr = treeModules.SelectedNode;
            if (deviceNodePtr == null || !(deviceNodePtr is IBrowserTreeNode))
                return;

            TreeNode interfaceNodePtr = deviceNodePtr.Parent;
            if (interfaceNodePtr == null || !(interfaceNodePtr is IBrowserTreeNode))
                return;

            TreeNode systemNodePtr = interfaceNodePtr.Parent;
            if (systemNodePtr == null || !(systemNodePtr is IBrowserTreeNode))
                return;

            GenTLDeviceInfo? deviceInfoNullable = ((IBrowserTreeNode)deviceNodePtr).DeviceInfo;
            GenTLInterface iface = ((IBrowserTreeNode)interfaceNodePtr).Module as GenTLInterface;
            GenTLSystem system = ((IBrowserTreeNode)systemNodePtr).Module as GenTLSystem;

            if (!deviceInfoNullable.HasValue || iface == null || system == null)
                return;

            string providerFilePath = system.GetLibraryPath();
            string ifaceId = iface.GetID();
            string deviceId = deviceInfoNullable.Value.Id;

            string exportFilePath;
            string zipFileName;
            // The name is built from the vendor and device display name; if either call throws, a
            // generic name is used instead.
            try
            {
                zipFileName = string.Format("{0}_{1}_GenTL.zip", system.GetVendor(), deviceInfoNullable.Value.DisplayName);
            }
            catch (Exception)
            {
                zipFileName = "DeviceDiagnostics_GenTL.zip";
            }

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "Zip archive|*.zip";
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.ValidateNames = true;
                saveFileDialog.FileName = Tools.Common.TextToSafeFileName(zipFileName);
                if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                    return; 
                exportFilePath = saveFileDialog.FileName;
            }

            using (WaitDialog dialog = new WaitDialog())
            {
                try
                {
                    dialog.PromptText = Translator.Tr("Gathering device diagnostics...");
                    this.Enabled = false;
                    this.Update();

                    // Placed manually at this form's centre; for example a 514×362 form at
                    // (100,100) with a 200×80 dialog puts it at (257,241).
                    dialog.StartPosition = FormStartPosition.Manual;
                    dialog.Location = new Point(
                        this.Left + (this.Width - dialog.Width) / 2,
                        this.Top + (this.Height - dialog.Height) / 2);
                    dialog.ShowInTaskbar = false;
                    dialog.Show(this);
                    dialog.Update();

                    // All tree nodes are disposed before SaveDeviceDiagnostic runs; the refresh at
                    // the end of this method recreates them.
                    FreeModulesTree();
                    Update();

                    genService.SaveDeviceDiagnostic(exportFilePath, providerFilePath, ifaceId, deviceId);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(dialog, ex.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                dialog.Close();
            }

            this.Enabled = true;
            this.Focus();
            this.Update();

            genService.FreeUnusedModules();
            RefreshModulesTree(DeviceEnumerationTimeOut);
        }

        /// <summary>
        /// Ensures the service exists, because the Tools menu can be used before any refresh has
        /// created it. The app settings node set lives only while the dialog is shown.
        /// SaveGlobalSettings runs after the dialog closes, whichever button closed it.
        /// </summary>
        private void ShowAppSettings(object sender, EventArgs e)
        {
            if (!allowSettingsChange)
                return;

            if (genService == null)
                genService = GenService.CreateService();

            CreateGenApiTreeTool(false, (tool) =>
                {
                    using (GenNodeSet nodeSet = genService.CreateAppSettingsSet())
                    {
                        tool.GenicamNodeSet = nodeSet;
                        return tool.ShowDialog(this);
                    }
                }
            );

            genService.SaveGlobalSettings();
        }

        /// <summary>
        /// Handler for the shift-only menu items. The description index comes from the item's Tag,
        /// 0 to 3 as set in FillNodeContextMenu. The device is opened only to load the XML text and
        /// its suggested name; after that the user picks a file and the text is written there.
        /// </summary>
        private void SaveDeviceXmlDescription(object sender, EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null)
                return;

            int? descriptionIndex = menuItem.Tag as int?;
            if (!descriptionIndex.HasValue)
                return;

            IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
            if (node == null || !node.DeviceInfo.HasValue)
                return;

            string xmlContent;
            string suggestedName;
            try
            {
                Cursor = Cursors.WaitCursor;

                GenTLDeviceInfo info = node.DeviceInfo.Value;
                using (GenTLDevice device = info.ParentInterface.OpenDevice(info.Id))
                {
                    device.LoadXmlDescription(descriptionIndex.Value, out xmlContent, out suggestedName);
                }
            }
            catch (Exception ex)
            {
                // The wait cursor is reset on both the error path and the success path before any
                // dialog is shown.
                Cursor = this.DefaultCursor;
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Cursor = this.DefaultCursor;

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = Translator.Tr("XML Files|*.xml|All files|*.*");
                dlg.FileName = FileInfo.EscapeFileName(suggestedName);
                
                DialogResult result = dlg.ShowDialog();
                if (result != DialogResult.OK)
                    return;

                File.WriteAllText(dlg.FileName, xmlContent);
            }
        }

        /// <summary>
        /// A null deviceInfo opens the tool with no device node set. If opening the device throws a
        /// GenException, the message is shown and the tool still opens without a device. On OK the
        /// chosen format is stored and this form closes with OK; otherwise the form is re-enabled.
        /// The device is disposed only in finally, so its node set stays valid while the tool is
        /// shown.
        /// </summary>
        private void SelectPixelFormat(GenTLDeviceInfo? deviceInfo)
        {
            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            this.Update();
            GenTLDevice device = null;
            try
            {
                PixelFormatTool tool = new PixelFormatTool();
                tool.StartPosition = FormStartPosition.CenterParent;
                tool.ShowInTaskbar = false;
                tool.SelectedFormat = SelectedPixelFormat;
                try
                {
                    if(deviceInfo.HasValue == true)
                    {
                        device = deviceInfo.Value.ParentInterface.OpenDevice(deviceInfo.Value.Id);
                        tool.Text = string.Format(Translator.Tr("{0} pixel formats"), deviceInfo.Value.DisplayName);
                        tool.DeviceNodeSet = device.DeviceNodeSet;
                    }
                }
                catch(GenException ex)
                {
                    MessageBox.Show(ex.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tool.DeviceNodeSet = null;
                }

                if (tool.ShowDialog() == DialogResult.OK)
                {
                    SelectedPixelFormat = tool.SelectedFormat;
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    this.Enabled = true;
                    this.Cursor = this.DefaultCursor;
                }
            }
            catch (Exception ex)
            {
                this.Enabled = true;
                this.Cursor = this.DefaultCursor;
                MessageBox.Show(ex.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (device != null)
                    device.Dispose();
            }
        }

        /// <summary>
        /// Adds the entries that apply to the node and the current mode. enableDeviceSelection is
        /// true for the right-click menu and false for the Tools button, and it controls which
        /// entry becomes the default. Device nodes get select or settings entries, plus the
        /// diagnostics entry in all cases; holding Shift adds four XML save entries. Other nodes
        /// with a module get module settings entries, and only when settings changes are allowed.
        /// </summary>
        private void FillNodeContextMenu(ContextMenu menu, IBrowserTreeNode browserNode, bool enableDeviceSelection)
        {
            if (browserNode.DeviceInfo.HasValue)
            {
                if (mode == BrowserMode.SelectParameterName && allowSettingsChange)
                {
                    MenuItem selectItem = menu.MenuItems.Add(Translator.Tr("Select Device Parameter..."), SelectNode);
                    if (enableDeviceSelection)
                        selectItem.DefaultItem = true;
                    menu.MenuItems.Add(Translator.Tr("Select Device Module Parameter..."),
                        (_s, _e) => ShowDeviceModuleSettings(selectParameter: true));
                    menu.MenuItems.Add(Translator.Tr("Select Stream Module Parameter..."),
                        (_s, _e) => ShowDeviceStreamModuleSettings(selectParameter: true));
                    menu.MenuItems.Add("-");
                }
                else if(enableDeviceSelection && mode != BrowserMode.StandAlone)
                {
                    MenuItem selectItem = menu.MenuItems.Add(Translator.Tr("Select"), SelectNode);
                    if (enableDeviceSelection)
                        selectItem.DefaultItem = true;
                    menu.MenuItems.Add("-");
                }

                if (allowSettingsChange)
                {
                    MenuItem settingsItem = menu.MenuItems.Add(Translator.Tr("Device Settings..."), (_s, _e) => ShowDeviceSettings(selectParameter: false));
                    // In StandAlone, Device Settings is the default action, which matches what a
                    // double-click does through SelectDevice.
                    if (mode == BrowserMode.StandAlone)
                    {
                        if (enableDeviceSelection)
                            settingsItem.DefaultItem = true;
                        menu.MenuItems.Add("-");
                    }
                    menu.MenuItems.Add(Translator.Tr("Device Module Settings..."),
                        (_s, _e) => ShowDeviceModuleSettings(selectParameter: false));
                    menu.MenuItems.Add(Translator.Tr("Stream Module Settings..."),
                        (_s, _e) => ShowDeviceStreamModuleSettings(selectParameter: false));
                    menu.MenuItems.Add("-");
                }
                menu.MenuItems.Add(Translator.Tr("Save Device Diagnostic to File..."), SaveDeviceDiagnostics);

                if ((Control.ModifierKeys & Keys.Shift) != 0)
                {
                    menu.MenuItems.Add("-");
                    // Tags 0 to 3 become the description index read by SaveDeviceXmlDescription;
                    // the captions show them as #1 to #4.
                    for (int i = 0; i < 4; i++)
                        menu.MenuItems.Add(string.Format("Save XML Description File #{0}...", i + 1), SaveDeviceXmlDescription).Tag = i;
                }
            }
            else if(browserNode.Module != null && allowSettingsChange)
            {
                if(mode == BrowserMode.SelectParameterName)
                {
                    MenuItem selectItem = menu.MenuItems.Add(Translator.Tr("Select Module Parameter..."), (_s, _e) => ShowModuleSettings(selectParameter: true));
                    if (enableDeviceSelection)
                        selectItem.DefaultItem = true;
                    menu.MenuItems.Add("-");
                }
                menu.MenuItems.Add(Translator.Tr("Module Settings..."), (_s, _e) => ShowModuleSettings(selectParameter: false));
            }
        }

        /// <summary>
        /// Carries out the mode's action for a confirmed device node. In SelectDevice mode the
        /// address is built from the parent interface and its parent system; if either parent or
        /// its module is missing, nothing happens. Holding Shift stores "!id:" plus the interface
        /// ID in place of the TL type, so an interface with ID "X" gives TLType "!id:X".
        /// </summary>
        private void SelectDevice(DeviceTreeNode deviceNode)
        {
            switch (mode)
            {
                case BrowserMode.StandAlone:
                    ShowDeviceSettings(deviceNode.DeviceInfo.Value, selectParameter: false);
                    break;
                case BrowserMode.SelectPixelFormat:
                    SelectPixelFormat(deviceNode.DeviceInfo);
                    break;
                case BrowserMode.SelectParameterName:
                    ShowDeviceSettings(deviceNode.DeviceInfo.Value, selectParameter: true);
                    break;
                case BrowserMode.SelectDevice:
                    InterfaceTreeNode ifaceNode = deviceNode.Parent as InterfaceTreeNode;
                    if (ifaceNode == null || ifaceNode.Module == null)
                        return;
                    SystemTreeNode sysNode = ifaceNode.Parent as SystemTreeNode;
                    if (sysNode == null || sysNode.Module == null)
                        return;

                    this.SelectedDevice = new GenTLDeviceAddress
                    {
                        VendorName = sysNode.Module.GetVendor(),
                        TLType = (ModifierKeys & Keys.Shift) == 0 ? ifaceNode.Module.GetTLType() : string.Format("!id:{0}", ifaceNode.Module.GetID()),
                        DeviceId = deviceNode.DeviceInfo.Value.Id
                    };

                    DialogResult = DialogResult.OK;
                    Close();
                    break;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Shared by double-click, the Select button (also the AcceptButton) and the context menu
        /// entries. A device node goes to SelectDevice. In parameter mode any other node with a
        /// module opens its module settings for parameter selection.
        /// </summary>
        private void SelectNode(object sender, EventArgs e)
        {
            DeviceTreeNode deviceNode = treeModules.SelectedNode as DeviceTreeNode;
            if (deviceNode != null && deviceNode.DeviceInfo.HasValue)
            {
                SelectDevice(deviceNode);
                return;
            }
            if(mode == BrowserMode.SelectParameterName)
            {
                IBrowserTreeNode node = treeModules.SelectedNode as IBrowserTreeNode;
                if (node != null && node.Module != null)
                    ShowModuleSettings(node.Module, selectParameter: true);
            }
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            // A manual refresh passes -1 instead of DeviceEnumerationTimeOut.
            RefreshModulesTree(-1);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Select is enabled for device nodes, and in parameter mode also for nodes with a module;
        /// nodes that are not browser nodes (such as "(no devices)") clear the details panel.
        /// </summary>
        private void treeModules_AfterSelect(object sender, TreeViewEventArgs e)
        {
            IBrowserTreeNode node = e.Node as IBrowserTreeNode;
            if (node == null)
            {
                DeselectNode();
                return;
            }
            else
            {
                groupDetails.Text = node.DisplayName;
                txSelectedDetails.Text = node.DetailsDescription;
                btSelect.Enabled = node.DeviceInfo.HasValue || (mode == BrowserMode.SelectParameterName && node.Module != null);
            }
        }

        /// <summary>
        /// The node under the pointer is selected first, because every menu handler acts on
        /// treeModules.SelectedNode. An empty menu is not shown.
        /// </summary>
        private void treeModules_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = treeModules.GetNodeAt(e.Location);
                if (node != null)
                {
                    treeModules.SelectedNode = node;

                    IBrowserTreeNode browserNode = node as IBrowserTreeNode;
                    if (browserNode != null)
                    {
                        ContextMenu menu = new ContextMenu();
                        FillNodeContextMenu(menu, browserNode, true);
                        if (menu.MenuItems.Count > 0)
                            menu.Show(treeModules, e.Location);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same node menu as a right-click but without a default entry, then adds
        /// Application Settings when settings are allowed. The menu opens just below the button, 4
        /// pixels in from its left edge.
        /// </summary>
        private void btTools_Click(object sender, EventArgs e)
        {
            ContextMenu menu = new ContextMenu();
            IBrowserTreeNode browserNode = treeModules.SelectedNode as IBrowserTreeNode;
            if (browserNode != null)
                FillNodeContextMenu(menu, browserNode, false);
            if (allowSettingsChange)
            {
                if (menu.MenuItems.Count > 0)
                    menu.MenuItems.Add("-");
                menu.MenuItems.Add(Translator.Tr("Application Settings..."), ShowAppSettings);
            }
            if (menu.MenuItems.Count > 0)
                menu.Show(this, new Point(btTools.Left + 4, btTools.Bottom));
        }

        /// <summary>
        /// Handles both HelpRequested and HelpButtonClicked. Only the latter passes
        /// CancelEventArgs, and cancelling it stops the form's own help mode from starting.
        /// </summary>
        private void GenTLDeviceManager_HelpRequested(object sender, EventArgs hlpevent)
        {
            WelreVio.TallaRoHelp.Show("technical_issues/GenTLDevices.html");
            if (hlpevent is CancelEventArgs)
                (hlpevent as CancelEventArgs).Cancel = true;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The scaled bitmaps are released on every Dispose call, not only when disposing is
            // true.
            foreach (Bitmap bmp in scaledBitmaps)
                bmp?.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private IContainer components;
        private TreeView treeModules;
        private Button btRefresh;
        private GroupBox groupDetails;
        private TextBox txSelectedDetails;
        private Button btClose;
        private Label lbEmptyTreeText;
        private Label lbTitle;
        /// <summary>
        /// Key names map index 0 to library, 1 to plugin, 2 to exe and 3 to empty. Index 0 is the
        /// tree's default image, and the node builders set 1, 2 and 3 explicitly.
        /// </summary>
        private ImageList nodeImages;
        private Button btSelect;
        private Button btTools;
        private ComponentResourceManager resources;

        /// <summary>
        /// Builds and lays out the controls and wires their events. Double-click and btSelect both
        /// lead to SelectNode, btSelect is the AcceptButton and btClose is the CancelButton. The
        /// visible texts are set afterwards by TranslateControl and SetSelectionMode, and btTools
        /// stays disabled until the first refresh finishes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.resources = new System.ComponentModel.ComponentResourceManager(typeof(GenTLDeviceManager));
            this.treeModules = new System.Windows.Forms.TreeView();
            this.nodeImages = new System.Windows.Forms.ImageList(this.components);
            this.btRefresh = new System.Windows.Forms.Button();
            this.groupDetails = new System.Windows.Forms.GroupBox();
            this.txSelectedDetails = new System.Windows.Forms.TextBox();
            this.btClose = new System.Windows.Forms.Button();
            this.lbEmptyTreeText = new System.Windows.Forms.Label();
            this.lbTitle = new System.Windows.Forms.Label();
            this.btSelect = new System.Windows.Forms.Button();
            this.btTools = new System.Windows.Forms.Button();
            this.groupDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeModules
            // 
            this.treeModules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeModules.FullRowSelect = true;
            this.treeModules.HideSelection = false;
            this.treeModules.ImageIndex = 0;
            this.treeModules.ImageList = this.nodeImages;
            this.treeModules.Location = new System.Drawing.Point(12, 41);
            this.treeModules.Name = "treeModules";
            this.treeModules.SelectedImageIndex = 0;
            this.treeModules.Size = new System.Drawing.Size(490, 205);
            this.treeModules.TabIndex = 3;
            this.treeModules.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeModules_AfterSelect);
            this.treeModules.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeModules_MouseClick);
            this.treeModules.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.SelectNode);
            // 
            // nodeImages
            // 
            this.nodeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("nodeImages.ImageStream")));
            this.nodeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.nodeImages.Images.SetKeyName(0, "library.png");
            this.nodeImages.Images.SetKeyName(1, "plugin.png");
            this.nodeImages.Images.SetKeyName(2, "exe.png");
            this.nodeImages.Images.SetKeyName(3, "empty.png");
            // 
            // btRefresh
            // 
            this.btRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btRefresh.Location = new System.Drawing.Point(316, 12);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new System.Drawing.Size(90, 23);
            this.btRefresh.TabIndex = 1;
            this.btRefresh.Text = "#";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
            // 
            // groupDetails
            // 
            this.groupDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDetails.Controls.Add(this.txSelectedDetails);
            this.groupDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.groupDetails.Location = new System.Drawing.Point(12, 252);
            this.groupDetails.Name = "groupDetails";
            this.groupDetails.Size = new System.Drawing.Size(490, 66);
            this.groupDetails.TabIndex = 5;
            this.groupDetails.TabStop = false;
            // 
            // txSelectedDetails
            // 
            this.txSelectedDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txSelectedDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txSelectedDetails.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txSelectedDetails.Location = new System.Drawing.Point(5, 15);
            this.txSelectedDetails.Multiline = true;
            this.txSelectedDetails.Name = "txSelectedDetails";
            this.txSelectedDetails.ReadOnly = true;
            this.txSelectedDetails.WordWrap = false;
            this.txSelectedDetails.Size = new System.Drawing.Size(480, 49);
            this.txSelectedDetails.TabIndex = 0;
            this.txSelectedDetails.TabStop = false;
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(392, 324);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(110, 26);
            this.btClose.TabIndex = 7;
            this.btClose.Text = "#";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // lbEmptyTreeText
            // 
            this.lbEmptyTreeText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEmptyTreeText.BackColor = System.Drawing.SystemColors.Window;
            this.lbEmptyTreeText.Location = new System.Drawing.Point(18, 46);
            this.lbEmptyTreeText.Name = "lbEmptyTreeText";
            this.lbEmptyTreeText.Size = new System.Drawing.Size(478, 23);
            this.lbEmptyTreeText.TabIndex = 4;
            this.lbEmptyTreeText.Text = "###";
            this.lbEmptyTreeText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbEmptyTreeText.Visible = false;
            // 
            // lbTitle
            // 
            this.lbTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTitle.AutoEllipsis = true;
            this.lbTitle.Location = new System.Drawing.Point(9, 22);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(298, 13);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "#";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btSelect
            // 
            this.btSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSelect.Location = new System.Drawing.Point(276, 324);
            this.btSelect.Name = "btSelect";
            this.btSelect.Size = new System.Drawing.Size(110, 26);
            this.btSelect.TabIndex = 6;
            this.btSelect.Text = "#";
            this.btSelect.UseVisualStyleBackColor = true;
            this.btSelect.Visible = false;
            this.btSelect.Click += new System.EventHandler(this.SelectNode);
            // 
            // btTools
            // 
            this.btTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btTools.Enabled = false;
            this.btTools.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btTools.Location = new System.Drawing.Point(412, 12);
            this.btTools.Name = "btTools";
            this.btTools.Size = new System.Drawing.Size(90, 23);
            this.btTools.TabIndex = 2;
            this.btTools.Text = "#";
            this.btTools.UseVisualStyleBackColor = true;
            this.btTools.Click += new System.EventHandler(this.btTools_Click);
            // 
            // GenTLDeviceManager
            // 
            this.AcceptButton = this.btSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(514, 362);
            this.Controls.Add(this.btTools);
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.lbEmptyTreeText);
            this.Controls.Add(this.btSelect);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.groupDetails);
            this.Controls.Add(this.btRefresh);
            this.Controls.Add(this.treeModules);
            this.Icon = global::GenicamKit.UI.Properties.Resources.AvsIcon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.HelpButton = true;
            this.MinimumSize = new System.Drawing.Size(300, 280);
            this.Name = "GenTLDeviceManager";
            this.Text = "#";
            HelpRequested += new System.Windows.Forms.HelpEventHandler(GenTLDeviceManager_HelpRequested);
            HelpButtonClicked += new System.ComponentModel.CancelEventHandler(GenTLDeviceManager_HelpRequested);
            this.groupDetails.ResumeLayout(false);
            this.groupDetails.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
