/*
 * Asks the user whether to reload project files that were changed outside the program, listing the
 * affected and deleted names in the details. The watcher manager is disabled for the dialog's
 * lifetime, so file events during it are discarded. A static flag stops a second dialog from
 * opening while one is up.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio.Source.MainWindow;

namespace WelreVio.Source.MainWindow
{
    public class ReloadChangedProjectFileDlg
    {
        /// <summary>
        /// True only while a dialog is showing; a call that arrives then returns No at once.
        /// </summary>
        static bool shown = false;

        public static DialogResult DoShowDialog(IWin32Window owner, ProjectFileManager pfm, ProjectFileManager.ProjectFileChangedEventArgs args)
        {
            // Saved so the outer finally restores whatever state the manager had, rather than
            // forcing it back to true.
            bool enabled = pfm.Enabled;
            try
            {
                pfm.Enabled = false;

                if (!shown)
                {
                    try
                    {
                        var details = new StringBuilder();
                        details.AppendLine(Translator.Tr("Affected files:"));
                        details.AppendLine(string.Join(Environment.NewLine, args.AffectedFiles));
                        details.AppendLine();
                        details.AppendLine(Translator.Tr("Deleted files:"));
                        details.AppendLine(string.Join(Environment.NewLine, args.DeletedFiles));

                        var parameters = new MessageBoxParameters
                                             {
                                                 Owner = owner,
                                                 Header = Translator.Tr("Reload modified project files?"),
                                                 Message = Translator.Tr("One or more project files have been modified by external application."),
                                                 Details = details.ToString(),
                                                 Buttons = MessageBoxButtons.YesNo,
                                                 Icon = MessageBoxIcon.Warning,
                                                 CustomYesText = Translator.Tr("&Reload"),
                                                 CustomNoText = Translator.Tr("&Ignore")
                                             };

                        // When files were deleted, the prompt becomes an OK-only notice, because
                        // reloading is not offered.
                        if (args.DeletedFiles.Any())
                        {
                            parameters.Header = Translator.Tr("File modification detected");
                            parameters.Message += " " + Translator.Tr("Because some files were deleted, the project cannot be reloaded.");
                            parameters.Buttons = MessageBoxButtons.OK;
                        }
                        
                        shown = true;

                        DialogResult dr = ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
                        // OK only comes from the deletion notice and is mapped to No, so callers
                        // reload only on Yes.
                        if (dr == DialogResult.OK)
                            dr = DialogResult.No;
                        return dr;
                    }
                    finally
                    {
                        // Cleared in finally, so an exception from the message box does not block
                        // every later prompt.
                        shown = false; 
                    }
                }
                else return DialogResult.No;
            }
            finally
            {
                pfm.Enabled = enabled;
            }

        }
    }
}
