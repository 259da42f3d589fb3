using System;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace ZENLEVIO.Forms
{
    /// <summary>
    /// Registration window of the licensing: shows the product and the computer id, and hands a
    /// licence key to the licence service. A key the service refuses leaves the form open with the
    /// refusal in its status line; an accepted key closes it with DialogResult.OK.
    /// </summary>
    public class RegistrationForm : Form
    {
        private readonly TextBox keyTextBox;
        private readonly Label statusLabel;

        /// <param name="productType">Product the key is registered for.</param>
        /// <param name="showComputerId">Shows the computer id the key is bound to.</param>
        /// <param name="showUsedLicense">Shows the licence in use; only when one has been applied.</param>
        /// <param name="noBrand">Leaves the licence holder's name out of the title.</param>
        /// <param name="productName">Name shown for the product; empty shows the product type.</param>
        public RegistrationForm(CLILicenser.ProductType productType, bool showComputerId, bool showUsedLicense, bool noBrand, string productName)
        {
            var product = string.IsNullOrEmpty(productName) ? productType.ToString() : productName;
            Text = (noBrand ? "" : CLILicenser.LicenseHolder.DRAMEVAN + " ") + product + " - " + Translator.Tr("Registration");
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            AddRow(table, Translator.Tr("Product:"), new Label { Text = product, AutoSize = true });
            if (showComputerId)
                AddRow(table, Translator.Tr("Computer ID:"), new TextBox { Text = CLILicenser.AppCompId, ReadOnly = true, Width = 300 });
            if (showUsedLicense)
                AddRow(table, Translator.Tr("License:"), new Label { Text = CLILicenser.UsedLicenseString, AutoSize = true });
            keyTextBox = new TextBox { Name = "keyTextBox", Multiline = true, Width = 300, Height = 80 };
            AddRow(table, Translator.Tr("License key:"), keyTextBox);
            statusLabel = new Label { Name = "statusLabel", AutoSize = true, MaximumSize = new System.Drawing.Size(300, 0) };
            AddRow(table, "", statusLabel);

            var registerButton = new Button { Name = "registerButton", Text = Translator.Tr("&Register"), AutoSize = true };
            registerButton.Click += RegisterButton_Click;
            var closeButton = new Button { Text = Translator.Tr("&Close"), DialogResult = DialogResult.Cancel, AutoSize = true };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(registerButton);
            table.Controls.Add(buttons, 0, table.RowCount);
            table.SetColumnSpan(buttons, 2);

            Controls.Add(table);
            AcceptButton = registerButton;
            CancelButton = closeButton;
        }

        private static void AddRow(TableLayoutPanel table, string caption, Control control)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, table.RowCount);
            table.Controls.Add(control, 1, table.RowCount);
            table.RowCount += 1;
        }

        private void RegisterButton_Click(object sender, EventArgs e)
        {
            var result = CLILicenser.RegisterKey(keyTextBox.Text.Trim());
            if (result.errorCode == LicenseCode.Valid)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            statusLabel.Text = Translator.Tr("The license key was not accepted.") + " " + result.details;
        }
    }
}
