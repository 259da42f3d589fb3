/*
 * Prompts for module passwords through a dialog that is disposed after each use.
 * AuthenticateModule lets through any module that is not both encrypted and locked. Otherwise it
 * keeps asking until TryUnlock accepts a password or the dialog is dismissed.
 */
using System;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio.Source.MainWindow.Deploy;

namespace WelreVio.Source
{
    internal class PasswordManager
    {
        internal static bool AuthenticateModule(ProgramModule module)
        {
            if (!(module.IsEncrypted && module.IsLocked))
                return true;

            while (true)
            {
                bool canceled;
                string password = AskPassword(out canceled);
                // AskPasswordBase returns null for any dialog result other than OK, so a null here
                // ends the loop as a refusal, and canceled is not read. An empty password and a
                // rejected one show the same warning and ask again.
                if (password == null)
                    return false;
                else if (String.IsNullOrEmpty(password))
                    ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Password is invalid"), Translator.Tr("Provide a valid password to unlock module"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else if (module.TryUnlock(password))
                    return true;
                else
                    ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Password is invalid"), Translator.Tr("Provide a valid password to unlock module"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        

        public static string AskForNewPassword(out bool canceled)
        {
            return AskPasswordBase(true, out canceled);
        }

        public static string AskPassword(out bool canceled)
        {
            return AskPasswordBase(false, out canceled);
        }

        private static string AskPasswordBase(bool createNewPassword, out bool canceled)
        {
            canceled = false;
            using (PasswordDialog dialog = new PasswordDialog())
            {
                // This flag is the only difference between AskForNewPassword, which passes true,
                // and AskPassword, which passes false.
                dialog.CreatingNewPassword = createNewPassword;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    canceled = true;
                    return null;
                }
                return dialog.Password;
            }
        }
    }
}
