/*
 * Shows and edits the network interface configuration of a device reached at DeviceIpAddress
 * through GevService. On first activation OnActivated runs ReadConfiguration, which fills the
 * static-address fields, the mode check boxes and the read-only current-address fields. It also
 * records which modes the device supports in fields that SaveConfiguration later uses to decide
 * what to write. The OK button runs SaveConfiguration, which builds a GevIpModes flag set, writes
 * it with the static values and sends a force-IP request when DeviceMacAddress is set. The dialog
 * closes with OK only when that write succeeds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static ZENLEVIO.Common.Translator;

namespace GenicamKit.UI.Tools
{
    internal class IpConfigTool: Form
    {
        /// <summary>
        /// Set before the first read, so later activations, such as focus returning after a message
        /// box closes, do not re-read the device and overwrite the user's edits.
        /// </summary>
        private bool initialReadDone;
        /// <summary>
        /// True while the form height includes the extra row for the pause check boxes, so
        /// ReadConfiguration grows or shrinks the form at most once in each direction.
        /// </summary>
        private bool heightExpanded;

        /// <summary>
        /// Filled by ReadConfiguration from the supported mask; SaveConfiguration uses these, not
        /// the check boxes alone, to decide which optional flags and static values it sends.
        /// </summary>
        private bool staticConfigSupported;
        private bool pauseGenSupported;
        private bool pauseRecSupported;

        /// <summary>
        /// Must be non-empty before the form is activated: ReadConfiguration returns false on null
        /// or empty, and OnActivated then closes the form.
        /// </summary>
        public string DeviceIpAddress { get; set; }
        /// <summary>
        /// Optional: when null or empty, SaveConfiguration skips the force-IP step.
        /// </summary>
        public string DeviceMacAddress { get; set; }

        public IpConfigTool()
        {
            // Must run first, because the lines below use the controls it creates; the designer
            // texts are replaced here with translated strings.
            InitializeComponent();

            Common.SetupIPTextBox(txStaticIp);
            Common.SetupIPTextBox(txStaticMask);
            Common.SetupIPTextBox(txStaticGateway);

            Common.SetupIPTextBox(txCurrentIp);
            Common.SetupIPTextBox(txCurrentMask);
            Common.SetupIPTextBox(txCurrentGateway);

            Text = Tr("IP Configuration Tool");

            groupStaticAddress.Text = Tr("Static Address");
            groupCurrentAddress.Text = Tr("Current Address");
            // The static and current groups share the same translated label texts.
            lbSubnetStatic.Text = lbMaskCurrent.Text = Tr("Subnet mask") + ":";
            lbGatewayStatic.Text = lbGatewayCurrent.Text = Tr("Default gateway") + ":";
            groupConfiguration.Text = Tr("Device Network Interface Configuration");
            checkStaticIp.Text = Tr("Use static IP");
            checkDHCP.Text = Tr("Use DHCP server");
            checkLLA.Text = Tr("Use Link-local address");
            checkPauseGen.Text = Tr("IEEE Pause Generation");
            checkPauseRec.Text = Tr("IEEE Pause Reception");
            btOk.Text = Tr("OK");
            btCancel.Text = Tr("Cancel");
        }

        /// <summary>
        /// Turns off the three groups and both buttons while a blocking device call runs, so no
        /// second read or write can start from a click.
        /// </summary>
        private void EnableControls(bool enable)
        {
            groupConfiguration.Enabled = enable;
            groupStaticAddress.Enabled = enable;
            groupCurrentAddress.Enabled = enable;
            btOk.Enabled = enable;
            btCancel.Enabled = enable;
        }

        private bool ReadConfiguration()
        {
            if (String.IsNullOrEmpty(DeviceIpAddress))
                return false;

            // Initialised because they are passed by ref; the static strings stay null if the
            // device leaves them unset.
            GevIpModes supportedConfigurations = default(GevIpModes), activeConfigurations = default(GevIpModes);
            string staticIp = null, staticMask = null, staticGateway = null;
            string currentIp, currentMask, currentGateway;
            try
            {
                using (var service = GevService.CreateService())
                using (var device = service.OpenDevice(DeviceIpAddress))
                {
                    device.ReadIpConfiguration(ref supportedConfigurations, ref activeConfigurations, ref staticIp, ref staticMask, ref staticGateway);

                    // A failed current-address read is not fatal: the read-only fields show "-",
                    // and the rest of the configuration is still displayed.
                    try
                    {
                        device.ReadCurrentIp(out currentIp, out currentMask, out currentGateway);
                    }
                    catch (GenException)
                    {
                        const string EMPTY_ADDRESS = "-";
                        currentIp = EMPTY_ADDRESS;
                        currentMask = EMPTY_ADDRESS;
                        currentGateway = EMPTY_ADDRESS;
                    }
                }
            }
            catch (GenException e)
            {
                MessageBox.Show(String.Format("{0}\r\n\r\n{1}", Tr("Unable to read device configuration."), e.Message), Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Without static support the fields are cleared and disabled, and
            // staticConfigSupported is false, so SaveConfiguration sends null static values.
            if ((supportedConfigurations & GevIpModes.Static) == GevIpModes.None)
            {
                staticConfigSupported = false;
                txStaticIp.Text = String.Empty;
                txStaticIp.Enabled = false;
                txStaticMask.Text = String.Empty;
                txStaticMask.Enabled = false;
                txStaticGateway.Text = String.Empty;
                txStaticGateway.Enabled = false;
                checkStaticIp.Checked = false;
                checkStaticIp.Enabled = false;
            }
            else
            {
                staticConfigSupported = true;
                txStaticIp.Text = staticIp;
                txStaticIp.Enabled = true;
                txStaticMask.Text = staticMask;
                txStaticMask.Enabled = true;
                txStaticGateway.Text = staticGateway;
                txStaticGateway.Enabled = true;
                // Example: supported Static|DHCP|LLA with active Static|LLA leaves Static and LLA
                // checked and DHCP unchecked.
                checkStaticIp.Checked = (activeConfigurations & GevIpModes.Static) != GevIpModes.None;
                checkStaticIp.Enabled = true;
            }

            if ((supportedConfigurations & GevIpModes.DHCP) == GevIpModes.None)
            {
                checkDHCP.Checked = false;
                checkDHCP.Enabled = false;
            }
            else
            {
                checkDHCP.Checked = (activeConfigurations & GevIpModes.DHCP) != GevIpModes.None;
                checkDHCP.Enabled = true;
            }

            if ((supportedConfigurations & GevIpModes.LLA) == GevIpModes.None)
            {
                checkLLA.Checked = false;
                checkLLA.Enabled = false;
            }
            else
            {
                checkLLA.Checked = (activeConfigurations & GevIpModes.LLA) != GevIpModes.None;
                checkLLA.Enabled = true;
            }

            txCurrentIp.Text = currentIp;
            txCurrentMask.Text = currentMask;
            txCurrentGateway.Text = currentGateway;

            pauseGenSupported = (supportedConfigurations & GevIpModes.PauseGeneration) != 0;
            pauseRecSupported = (supportedConfigurations & GevIpModes.PauseReception) != 0;
            checkPauseGen.Enabled = pauseGenSupported;
            // Checked follows the active mask even when the box is disabled; SaveConfiguration
            // ignores the box unless the mode is supported.
            checkPauseGen.Checked = (activeConfigurations & GevIpModes.PauseGeneration) != 0;
            checkPauseRec.Enabled = pauseRecSupported;
            checkPauseRec.Checked = (activeConfigurations & GevIpModes.PauseReception) != 0;

            // The configuration group is anchored top and bottom, so it stretches with the form
            // and exposes the pause row, which sits just below its design height. Growth equals
            // the gap between the LLA row and the pause row, 80 - 32 = 48 at design scale.
            var extended = pauseGenSupported || pauseRecSupported;
            if (extended && !heightExpanded)
            {
                Height += checkPauseRec.Top - checkLLA.Top;
                checkPauseGen.Visible = true;
                checkPauseRec.Visible = true;
                heightExpanded = true;
            }
            else
            if (!extended && heightExpanded)
            {
                // Reverses the growth by the same amount when a later read reports no pause
                // support.
                Height -= checkPauseRec.Top - checkLLA.Top;
                checkPauseGen.Visible = false;
                checkPauseRec.Visible = false;
                heightExpanded = false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only after the write and any force-IP request succeed. The LLA flag is sent
        /// whatever checkLLA shows. Example: DHCP checked, static unchecked, pause generation
        /// supported and checked gives LLA|DHCP|PauseGeneration.
        /// </summary>
        private bool SaveConfiguration()
        {
            var configurations = GevIpModes.LLA; // This value is always fixed. We might have to do it here.

            if (checkDHCP.Checked)
                configurations |= GevIpModes.DHCP;
            string staticIp = null, staticMask = null, staticGateway = null;
            // Static values are sent only when the device supports static configuration; otherwise
            // all three stay null.
            if (staticConfigSupported)
            {
                if (checkStaticIp.Checked)
                    configurations |= GevIpModes.Static;
                staticIp = txStaticIp.Text.Trim();
                staticMask = txStaticMask.Text.Trim();
                staticGateway = txStaticGateway.Text.Trim();
            }

            // Pause flags require support, so a disabled box checked from the active mask does not
            // add its flag.
            if (pauseGenSupported && checkPauseGen.Checked)
                configurations |= GevIpModes.PauseGeneration;
            if (pauseRecSupported && checkPauseRec.Checked)
                configurations |= GevIpModes.PauseReception;

            try
            {
                using (var service = GevService.CreateService())
                {
                    using (var device = service.OpenDevice(DeviceIpAddress))
                    {
                        device.WriteIpConfiguration(configurations, staticIp, staticMask, staticGateway);
                    }

                    // Send FORCEIP with the new IP configuration to force the camera's MAC address into the UCE.
                    // Note: It is not necessary to cycle the camera power.
                    if (!String.IsNullOrEmpty(DeviceMacAddress))
                    {
                        // The device handle's using block has ended before the enumerator is
                        // created, so the force-IP request is sent after the configuration write
                        // has completed and the device is closed.
                        using (var enumerator = service.CreateEnumerator())
                        {
                            enumerator.SendForceIP(DeviceMacAddress, 0, 0, 0, false);
                        }
                    }
                }
            }
            catch (ArgumentException e)
            {
                // Moves focus to the field named by the exception and selects its text, so the
                // user can correct it; each field matches either of two parameter names.
                if (e.ParamName == "staticIp" ||
                    e.ParamName == "NewIp")
                {
                    txStaticIp.Select();
                    txStaticIp.SelectAll();
                }
                else
                if (e.ParamName == "staticMask" ||
                    e.ParamName == "NewSubnetMask")
                {
                    txStaticMask.Select();
                    txStaticMask.SelectAll();
                }
                else
                if (e.ParamName == "staticGateway" ||
                    e.ParamName == "NewDefaultGateway")
                {
                    txStaticGateway.Select();
                    txStaticGateway.SelectAll();
                }

                // Shows only the text before the first carriage return of the message; the dialog
                // stays open with the user's input.
                MessageBox.Show(e.Message.Split('\r')[0], Tr("Settings validation"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception e)
            {
                // Any other failure shows its message and returns false, so the dialog remains
                // open.
                MessageBox.Show(e.Message, Tr("Configuration write failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            MessageBox.Show(Tr("Configuration written successfully."), Tr("Succeeded"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// Disables the controls and repaints with a wait cursor before the blocking read, so that
        /// state is visible; if the read fails, the form closes.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            if (!initialReadDone)
            {
                initialReadDone = true;

                EnableControls(false);
                Cursor = Cursors.WaitCursor;
                Update();

                var res = ReadConfiguration();

                Cursor = DefaultCursor;
                EnableControls(true);

                if (!res)
                    Close();
            }
            base.OnActivated(e);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // btCancel also carries DialogResult.Cancel from the designer; this sets it again and
            // closes the form explicitly.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // Keeps the reactivation that follows SaveConfiguration's message box from starting a
            // device read.
            initialReadDone = true;

            EnableControls(false);
            Cursor = Cursors.WaitCursor;
            Update();

            var res = SaveConfiguration();

            Cursor = DefaultCursor;
            EnableControls(true);

            // On failure the dialog stays open with the entered values intact.
            if (res)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Clicking cannot leave LLA unchecked while the box is enabled, which matches
        /// SaveConfiguration always sending the LLA flag.
        /// </summary>
        private void checkLLA_Click(object sender, EventArgs e)
        {
            if (checkLLA.Enabled)
                checkLLA.Checked = true;
        }

        /// <summary>
        /// Static and DHCP are mutually exclusive but may both be off. The Click event is used, so
        /// the checks set by ReadConfiguration do not clear each other.
        /// </summary>
        private void checkStaticIp_Click(object sender, EventArgs e)
        {
            if (checkStaticIp.Enabled && checkStaticIp.Checked)
                checkDHCP.Checked = false;
        }

        private void checkDHCP_Click(object sender, EventArgs e)
        {
            if (checkDHCP.Enabled && checkDHCP.Checked)
                checkStaticIp.Checked = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region DesignerCode

        private IContainer components = null;
        private GroupBox groupStaticAddress;
        private TextBox txStaticGateway;
        private TextBox txStaticMask;
        private TextBox txStaticIp;
        private GroupBox groupCurrentAddress;
        private TextBox txCurrentGateway;
        private TextBox txCurrentMask;
        private TextBox txCurrentIp;
        private GroupBox groupConfiguration;
        private CheckBox checkLLA;
        private CheckBox checkDHCP;
        private CheckBox checkStaticIp;
        private Button btCancel;
        private Button btOk;
        private Label lbGatewayStatic;
        private Label lbSubnetStatic;
        private Label lbGatewayCurrent;
        private Label lbMaskCurrent;
        private CheckBox checkPauseRec;
        private CheckBox checkPauseGen;

        /// <summary>
        /// Mode check boxes start disabled until ReadConfiguration enables them per supported mode.
        /// The pause boxes are placed at y 80, below the group's 78-pixel design height, until the
        /// form grows.
        /// </summary>
        private void InitializeComponent()
        {
            var lbIpStatic = new Label();
            lbGatewayStatic = new Label();
            lbSubnetStatic = new Label();
            var lbIpCurrent = new Label();
            lbGatewayCurrent = new Label();
            lbMaskCurrent = new Label();
            groupStaticAddress = new GroupBox();
            txStaticGateway = new TextBox();
            txStaticMask = new TextBox();
            txStaticIp = new TextBox();
            groupCurrentAddress = new GroupBox();
            txCurrentGateway = new TextBox();
            txCurrentMask = new TextBox();
            txCurrentIp = new TextBox();
            groupConfiguration = new GroupBox();
            checkPauseRec = new CheckBox();
            checkPauseGen = new CheckBox();
            checkLLA = new CheckBox();
            checkDHCP = new CheckBox();
            checkStaticIp = new CheckBox();
            btCancel = new Button();
            btOk = new Button();
            groupStaticAddress.SuspendLayout();
            groupCurrentAddress.SuspendLayout();
            groupConfiguration.SuspendLayout();
            SuspendLayout();
            // 
            // lbIpStatic
            // 
            lbIpStatic.Location = new Point(8, 36);
            lbIpStatic.Margin = new Padding(4, 0, 4, 0);
            lbIpStatic.Name = "lbIpStatic";
            lbIpStatic.Size = new Size(140, 20);
            lbIpStatic.TabIndex = 0;
            lbIpStatic.Text = "IP:";
            lbIpStatic.TextAlign = ContentAlignment.TopRight;
            // 
            // lbGatewayStatic
            // 
            lbGatewayStatic.Location = new Point(8, 105);
            lbGatewayStatic.Margin = new Padding(4, 0, 4, 0);
            lbGatewayStatic.Name = "lbGatewayStatic";
            lbGatewayStatic.Size = new Size(140, 20);
            lbGatewayStatic.TabIndex = 4;
            lbGatewayStatic.Text = "#";
            lbGatewayStatic.TextAlign = ContentAlignment.TopRight;
            // 
            // lbSubnetStatic
            // 
            lbSubnetStatic.Location = new Point(8, 70);
            lbSubnetStatic.Margin = new Padding(4, 0, 4, 0);
            lbSubnetStatic.Name = "lbSubnetStatic";
            lbSubnetStatic.Size = new Size(140, 20);
            lbSubnetStatic.TabIndex = 2;
            lbSubnetStatic.Text = "#";
            lbSubnetStatic.TextAlign = ContentAlignment.TopRight;
            // 
            // lbIpCurrent
            // 
            lbIpCurrent.Location = new Point(8, 36);
            lbIpCurrent.Margin = new Padding(4, 0, 4, 0);
            lbIpCurrent.Name = "lbIpCurrent";
            lbIpCurrent.Size = new Size(140, 20);
            lbIpCurrent.TabIndex = 0;
            lbIpCurrent.Text = "IP:";
            lbIpCurrent.TextAlign = ContentAlignment.TopRight;
            // 
            // lbGatewayCurrent
            // 
            lbGatewayCurrent.Location = new Point(8, 105);
            lbGatewayCurrent.Margin = new Padding(4, 0, 4, 0);
            lbGatewayCurrent.Name = "lbGatewayCurrent";
            lbGatewayCurrent.Size = new Size(140, 20);
            lbGatewayCurrent.TabIndex = 4;
            lbGatewayCurrent.Text = "#";
            lbGatewayCurrent.TextAlign = ContentAlignment.TopRight;
            // 
            // lbMaskCurrent
            // 
            lbMaskCurrent.Location = new Point(8, 70);
            lbMaskCurrent.Margin = new Padding(4, 0, 4, 0);
            lbMaskCurrent.Name = "lbMaskCurrent";
            lbMaskCurrent.Size = new Size(140, 20);
            lbMaskCurrent.TabIndex = 2;
            lbMaskCurrent.Text = "#";
            lbMaskCurrent.TextAlign = ContentAlignment.TopRight;
            // 
            // groupStaticAddress
            // 
            groupStaticAddress.Controls.Add(txStaticGateway);
            groupStaticAddress.Controls.Add(lbGatewayStatic);
            groupStaticAddress.Controls.Add(txStaticMask);
            groupStaticAddress.Controls.Add(lbSubnetStatic);
            groupStaticAddress.Controls.Add(txStaticIp);
            groupStaticAddress.Controls.Add(lbIpStatic);
            groupStaticAddress.Location = new Point(16, 15);
            groupStaticAddress.Margin = new Padding(4);
            groupStaticAddress.Name = "groupStaticAddress";
            groupStaticAddress.Padding = new Padding(4);
            groupStaticAddress.Size = new Size(360, 176);
            groupStaticAddress.TabIndex = 0;
            groupStaticAddress.TabStop = false;
            groupStaticAddress.Text = "#";
            // 
            // txStaticGateway
            // 
            txStaticGateway.Location = new Point(156, 101);
            txStaticGateway.Margin = new Padding(4);
            txStaticGateway.Name = "txStaticGateway";
            txStaticGateway.Size = new Size(185, 22);
            txStaticGateway.TabIndex = 5;
            // 
            // txStaticMask
            // 
            txStaticMask.Location = new Point(156, 66);
            txStaticMask.Margin = new Padding(4);
            txStaticMask.Name = "txStaticMask";
            txStaticMask.Size = new Size(185, 22);
            txStaticMask.TabIndex = 3;
            // 
            // txStaticIp
            // 
            txStaticIp.Location = new Point(156, 32);
            txStaticIp.Margin = new Padding(4);
            txStaticIp.Name = "txStaticIp";
            txStaticIp.Size = new Size(185, 22);
            txStaticIp.TabIndex = 1;
            // 
            // groupCurrentAddress
            // 
            groupCurrentAddress.Controls.Add(txCurrentGateway);
            groupCurrentAddress.Controls.Add(lbGatewayCurrent);
            groupCurrentAddress.Controls.Add(txCurrentMask);
            groupCurrentAddress.Controls.Add(lbMaskCurrent);
            groupCurrentAddress.Controls.Add(txCurrentIp);
            groupCurrentAddress.Controls.Add(lbIpCurrent);
            groupCurrentAddress.Location = new Point(384, 15);
            groupCurrentAddress.Margin = new Padding(4);
            groupCurrentAddress.Name = "groupCurrentAddress";
            groupCurrentAddress.Padding = new Padding(4);
            groupCurrentAddress.Size = new Size(364, 176);
            groupCurrentAddress.TabIndex = 1;
            groupCurrentAddress.TabStop = false;
            groupCurrentAddress.Text = "#";
            // 
            // txCurrentGateway
            // 
            txCurrentGateway.Location = new Point(156, 101);
            txCurrentGateway.Margin = new Padding(4);
            txCurrentGateway.Name = "txCurrentGateway";
            txCurrentGateway.ReadOnly = true;
            txCurrentGateway.Size = new Size(185, 22);
            txCurrentGateway.TabIndex = 5;
            txCurrentGateway.TabStop = false;
            // 
            // txCurrentMask
            // 
            txCurrentMask.Location = new Point(156, 66);
            txCurrentMask.Margin = new Padding(4);
            txCurrentMask.Name = "txCurrentMask";
            txCurrentMask.ReadOnly = true;
            txCurrentMask.Size = new Size(185, 22);
            txCurrentMask.TabIndex = 3;
            txCurrentMask.TabStop = false;
            // 
            // txCurrentIp
            // 
            txCurrentIp.Location = new Point(156, 32);
            txCurrentIp.Margin = new Padding(4);
            txCurrentIp.Name = "txCurrentIp";
            txCurrentIp.ReadOnly = true;
            txCurrentIp.Size = new Size(185, 22);
            txCurrentIp.TabIndex = 1;
            txCurrentIp.TabStop = false;
            // 
            // groupConfiguration
            // 
            groupConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupConfiguration.Controls.Add(checkPauseRec);
            groupConfiguration.Controls.Add(checkPauseGen);
            groupConfiguration.Controls.Add(checkLLA);
            groupConfiguration.Controls.Add(checkDHCP);
            groupConfiguration.Controls.Add(checkStaticIp);
            groupConfiguration.Location = new Point(16, 198);
            groupConfiguration.Margin = new Padding(4);
            groupConfiguration.Name = "groupConfiguration";
            groupConfiguration.Padding = new Padding(4);
            groupConfiguration.Size = new Size(732, 78);
            groupConfiguration.TabIndex = 2;
            groupConfiguration.TabStop = false;
            groupConfiguration.Text = "#";
            // 
            // checkPauseRec
            // 
            checkPauseRec.AutoSize = true;
            checkPauseRec.CheckAlign = ContentAlignment.TopLeft;
            checkPauseRec.Enabled = false;
            checkPauseRec.Location = new Point(254, 80);
            checkPauseRec.Margin = new Padding(4);
            checkPauseRec.MaximumSize = new Size(213, 0);
            checkPauseRec.Name = "checkPauseRec";
            checkPauseRec.Size = new Size(38, 21);
            checkPauseRec.TabIndex = 4;
            checkPauseRec.Text = "#";
            checkPauseRec.TextAlign = ContentAlignment.TopLeft;
            checkPauseRec.UseVisualStyleBackColor = true;
            // 
            // checkPauseGen
            // 
            checkPauseGen.AutoSize = true;
            checkPauseGen.CheckAlign = ContentAlignment.TopLeft;
            checkPauseGen.Enabled = false;
            checkPauseGen.Location = new Point(24, 80);
            checkPauseGen.Margin = new Padding(4);
            checkPauseGen.MaximumSize = new Size(213, 0);
            checkPauseGen.Name = "checkPauseGen";
            checkPauseGen.Size = new Size(38, 21);
            checkPauseGen.TabIndex = 3;
            checkPauseGen.Text = "#";
            checkPauseGen.TextAlign = ContentAlignment.TopLeft;
            checkPauseGen.UseVisualStyleBackColor = true;
            // 
            // checkLLA
            // 
            checkLLA.AutoSize = true;
            checkLLA.CheckAlign = ContentAlignment.TopLeft;
            checkLLA.Enabled = false;
            checkLLA.Location = new Point(498, 32);
            checkLLA.Margin = new Padding(4);
            checkLLA.MaximumSize = new Size(213, 0);
            checkLLA.Name = "checkLLA";
            checkLLA.Size = new Size(38, 21);
            checkLLA.TabIndex = 2;
            checkLLA.Text = "#";
            checkLLA.TextAlign = ContentAlignment.TopLeft;
            checkLLA.UseVisualStyleBackColor = true;
            checkLLA.Click += checkLLA_Click;
            // 
            // checkDHCP
            // 
            checkDHCP.AutoSize = true;
            checkDHCP.CheckAlign = ContentAlignment.TopLeft;
            checkDHCP.Enabled = false;
            checkDHCP.Location = new Point(254, 32);
            checkDHCP.Margin = new Padding(4);
            checkDHCP.MaximumSize = new Size(213, 0);
            checkDHCP.Name = "checkDHCP";
            checkDHCP.Size = new Size(38, 21);
            checkDHCP.TabIndex = 1;
            checkDHCP.Text = "#";
            checkDHCP.TextAlign = ContentAlignment.TopLeft;
            checkDHCP.UseVisualStyleBackColor = true;
            checkDHCP.Click += checkDHCP_Click;
            // 
            // checkStaticIp
            // 
            checkStaticIp.AutoSize = true;
            checkStaticIp.Enabled = false;
            checkStaticIp.Location = new Point(24, 32);
            checkStaticIp.Margin = new Padding(4);
            checkStaticIp.MaximumSize = new Size(213, 0);
            checkStaticIp.Name = "checkStaticIp";
            checkStaticIp.Size = new Size(38, 21);
            checkStaticIp.TabIndex = 0;
            checkStaticIp.Text = "#";
            checkStaticIp.UseVisualStyleBackColor = true;
            checkStaticIp.Click += checkStaticIp_Click;
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(618, 284);
            btCancel.Margin = new Padding(4);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(130, 32);
            btCancel.TabIndex = 4;
            btCancel.Text = "#";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += btCancel_Click;
            // 
            // btOk
            // 
            btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOk.Location = new Point(480, 284);
            btOk.Margin = new Padding(4);
            btOk.Name = "btOk";
            btOk.Size = new Size(130, 32);
            btOk.TabIndex = 3;
            btOk.Text = "#";
            btOk.UseVisualStyleBackColor = true;
            btOk.Click += btOk_Click;
            // 
            // IpConfigTool
            // 
            AcceptButton = btOk;
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new Size(761, 329);
            Controls.Add(btOk);
            Controls.Add(btCancel);
            Controls.Add(groupConfiguration);
            Controls.Add(groupCurrentAddress);
            Controls.Add(groupStaticAddress);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "IpConfigTool";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "#";
            groupStaticAddress.ResumeLayout(false);
            groupStaticAddress.PerformLayout();
            groupCurrentAddress.ResumeLayout(false);
            groupCurrentAddress.PerformLayout();
            groupConfiguration.ResumeLayout(false);
            groupConfiguration.PerformLayout();
            ResumeLayout(false);
        }

        #endregion DesignerCode
    }
}
