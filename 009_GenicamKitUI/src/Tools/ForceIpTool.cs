/*
 * Prefills and sends a command that gives the device with the entered MAC address a new IP
 * address, subnet mask and default gateway. The constructor configures the text boxes and
 * translated captions; a caller may then pass a device descriptor to LoadSuggestedValues to
 * prefill the fields before showing the form. On Send, a service and an enumerator are created for
 * a single SendForceIP call and disposed right after, and the result is reported in a message box.
 * The form closes only on success, and AddressChanged tells the caller afterwards whether a send
 * was attempted.
 */
using ZENLEVIO.Common;
using System;
using System.Linq;
using System.Windows.Forms;

namespace GenicamKit.UI.Tools
{
    /// <summary> Represents a Force IP (DHCP emulation) Tool form. </summary>
    internal partial class ForceIpTool : Form
    {
        // Whether the address of device has been changed.
        bool addressChanged;

        /// <summary> Creates a new instance of force IP form. </summary>
        public ForceIpTool()
        {
            InitializeComponent();
            Common.SetupMACTextBox(textMAC);
            Common.SetupIPTextBox(textIP);
            Common.SetupIPTextBox(textMask);
            Common.SetupIPTextBox(textGateway);

            // setup translations...
            this.Text = Translator.Tr("Set Device Temporary IP Address");
            groupDeviceMac.Text = Translator.Tr("Device identification");
            lbMac.Text = Translator.Tr("Hardware MAC address") + ":";
            groupNewAddress.Text = Translator.Tr("New device address");
            groupNewAddress.Text = Translator.Tr("New device address");
            lbIP.Text = Translator.Tr("IP address") + ":";
            lbMask.Text = Translator.Tr("Subnet mask") + ":";
            lbGateway.Text = Translator.Tr("Default gateway") + ":";
            btSend.Text = Translator.Tr("Send");
            btClose.Text = Translator.Tr("Close");
        }

        /// <summary> Loads a device row values as suggested new address. </summary>
        public void LoadSuggestedValues(GevDeviceDescriptor desc)
        {
            // A null descriptor leaves every field empty.
            if (desc == null) return;

            // The MAC is filled in even when the address fields are left empty below.
            textMAC.Text = desc.MacAddress;

            // While the device is reconfiguring, or when the local address or mask is missing,
            // only the MAC is prefilled.
            if (desc.SubnetState == GevDeviceSubnetState.Reconfiguring ||
                String.IsNullOrEmpty(desc.LocalIpAddress) ||
                String.IsNullOrEmpty(desc.LocalSubnetMask))
            {
                return;
            }

            // In the DHCP state the device's current address, mask and gateway are copied
            // unchanged.
            if (desc.SubnetState == GevDeviceSubnetState.DHCP)
            {
                textIP.Text = desc.IpAddress;
                textMask.Text = desc.SubnetMask;
                textGateway.Text = desc.DefaultGateway;
            }
            else // non Dhcp
            {
                string[] ipparts = desc.LocalIpAddress.Split('.');
                if (ipparts.Length == 4)
                {
                    int nIdPosition = 0;
                    String mask = desc.LocalSubnetMask;
                    if (mask.StartsWith("255.255.255."))
                        nIdPosition = 3;
                    else if (mask.StartsWith("255.255."))
                        nIdPosition = 2;
                    else if (mask.StartsWith("255."))
                        nIdPosition = 1;

                    String newAddr = String.Empty;
                    for (int i = 0; i < nIdPosition; i++)
                        newAddr += ipparts[i] + '.';

                    textIP.Text = newAddr;
                    textMask.Text = mask;
                    textGateway.Text = "0.0.0.0";
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // jump to to IP, only if mac is specified...
            if (!String.IsNullOrEmpty(textMAC.Text))
            {
                // The caret is placed at the end of the prefilled prefix, so typing appends the
                // host part instead of replacing the text.
                textIP.Focus();
                textIP.SelectionLength = 0;
                textIP.SelectionStart = textIP.Text.Length;
            }
        }

        /// <summary> Gets whether the address of device has been changed. </summary>
        public bool AddressChanged
        {
            // Stays false until Send is pressed, and is then true even if the device did not
            // respond or the send threw.
            get { return addressChanged; }
        }

        // Called when user presses the Close button.
        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        // Called when user presses the Send button.
        private void btSend_Click(object sender, EventArgs e)
        {
            // Both buttons are disabled and the form is repainted before the send, which blocks
            // the UI thread until it returns.
            btSend.Enabled = false;
            btClose.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            this.Update();

            bool success = false;
            
            try
            {
                // Send the force IP command...
                using (GevService service = GevService.CreateService())
                {
                    using (GevEnumerator enumerator = service.CreateEnumerator())
                    {
                        // Set before the call, so the flag is already true if SendForceIP fails or
                        // throws.
                        addressChanged = true;
                        success = enumerator.SendForceIP(textMAC.Text.Trim(), textIP.Text.Trim(), textMask.Text.Trim(), textGateway.Text.Trim(), true);
                    }
                }

                // Update user UI...
                if (success)
                {
                    MessageBox.Show(Translator.Tr("IP assigned successfully."),
                        Translator.Tr("Operation complete"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else
                {

                    MessageBox.Show(Translator.Tr("The device did not respond. The address may be not changed."),
                        Translator.Tr("Operation failed"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            catch (ArgumentException ex)
            {
                // The parameter name in the exception selects the matching text box, so the user
                // can correct the bad value at once.
                if (ex.ParamName == "DeviceMac")
                {
                    this.textMAC.Select();
                    this.textMAC.SelectAll();
                }
                else if (ex.ParamName == "NewIp")
                {
                    this.textIP.Select();
                    this.textIP.SelectAll();
                }
                else if (ex.ParamName == "NewSubnetMask")
                {
                    this.textMask.Select();
                    this.textMask.SelectAll();
                }
                else if (ex.ParamName == "NewDefaultGateway")
                {
                    this.textGateway.Select();
                    this.textGateway.SelectAll();
                }

                // Only the first line of the exception message, up to the first carriage return,
                // is shown.
                MessageBox.Show(this, ex.Message.Split('\r')[0],
                    Translator.Tr("Bad parameter"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message,
                    Translator.Tr("Error"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Both catch blocks handle the error, so the cursor and buttons are restored after
            // every outcome.
            this.Cursor = this.DefaultCursor;
            btSend.Enabled = true;
            btClose.Enabled = true;

            if (success)
            {
                // After a failure the form stays open with the entered values, so the user can
                // retry.
                Close();
            }
        }
    }
}
