/*
 * Starts a standalone registration window: it refuses to run under the Guest account, routes
 * licenser text through the translator, turns command-line switches into brand, product type and
 * product name settings, then shows the registration form modally. The "RegistrationWindow"
 * checker is unregistered once the dialog ends, whether it closes normally or throws, and an
 * exception from the form is reported in a message box instead of being propagated.
 */
using System;
using System.Windows.Forms;

namespace SyveRel {
    /// <summary>
    ///     Entry class of execuatable module.
    /// </summary>
    static class Registration {
        /// <summary>
        ///     The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();

            if (ManagedSystemInfo.IsGuestAccount()) {
                throw new ZENLEVIO.Common.LicenseException("Cannot start the application under Guest account.");
            }

            // Subscribing before any dialog appears lets licenser messages shown later be
            // translated.
            ZENLEVIO.Common.Licenser.TranslatorProvider.OnTranslate += ZENLEVIO.Common.Translator.Tr;

            var registrationInfo = ZENLEVIO.Common.CLILicenser.AppCompId;

            var noBrand = false;
            ZENLEVIO.Common.CLILicenser.ProductType productType = default(ZENLEVIO.Common.CLILicenser.ProductType);
            var productName = "";
            for (var i = 0; i < args.Length; i += 1) {
                // All dashes are stripped and case is ignored, so "-NoBrand", "--nobrand" and
                // "no-brand" all match the same switch.
                var command = args[i].Replace("-", "").ToLowerInvariant();
                if (command == "nobrand") {
                    noBrand = true;
                    continue;
                }
                // A trailing "license" with no value fails the bounds check and falls through to
                // the generic invalid-arguments error; Enum.TryParse also accepts numeric strings
                // here.
                if (command == "license" && i + 1 < args.Length) {
                    if (Enum.TryParse(args[i + 1], out productType)) {
                        i += 1;
                        continue;
                    }
                    ZENLEVIO.Forms.MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Invalid argument"), ZENLEVIO.Common.Translator.Tr("Program was called with invalid argument: ") + args[i + 1], MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                } 
                if (command == "productname" && i + 1 < args.Length) {
                    productName = args[i + 1];
                    i += 1;
                    continue;
                }
                // Any unrecognised switch ends start-up at once, so no form is shown.
                ZENLEVIO.Forms.MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Invalid argument"), ZENLEVIO.Common.Translator.Tr("Program was called with invalid command line arguments."), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            try {
                using (var registrationForm = new ZENLEVIO.Forms.RegistrationForm(productType, true, false, noBrand, productName)) {
                    registrationForm.ShowDialog();
                    // Inside the using block, the checker is released before the form is disposed.
                    ZENLEVIO.Common.CLILicenser.UnRegisterChecker("RegistrationWindow");
                }
                
            }
            catch (Exception ex) {
                // This repeats the cleanup for the failure path, because the call after ShowDialog
                // is skipped when the form throws.
                ZENLEVIO.Common.CLILicenser.UnRegisterChecker("RegistrationWindow");
                ZENLEVIO.Forms.MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Error occurred"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
