/*
 * Checks a planned edit by asking the parent ProgramModel which problems the action would cause,
 * through FindProblemsAfterAction. The simple overload only reports an analysis exception in a
 * message box. The detailed overload lists the problems in a dialog where the user continues or
 * cancels. It also puts back the macrofilter variant that the visualizer was showing before.
 */
using System;
using TallaRo;
using WelreVio;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using System.Linq;
using WelreVio.Program;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor;

namespace WelreVio
{
    public class UserActionValidator
    {
        /// <summary>
        /// Returns false only when the analysis throws, showing the exception message under
        /// actionName; any problems it returns are not looked at, and array synchronization is not
        /// checked.
        /// </summary>
        public static bool ValidateAction<T>(string actionName, ISiblingFinder<T> siblingFinder,
            Action<T> actionOnSibling, IWin32Window ownerForDialog) where T : class 
        {
            WelreVio.Program.ProgramModel parentProgram = siblingFinder.ParentProgram;
            try
            {
                parentProgram.FindProblemsAfterAction(actionOnSibling, siblingFinder, false);
            }
            catch (Exception exception)
            {
                ZENLEVIO.Forms.MessageBox.Show(ownerForDialog, "TallaRo", actionName, exception.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true without a dialog when no problems are found, or when the analysis fails
        /// with an error other than InvalidActionException, which is only logged.
        /// InvalidActionException is passed on to the caller.
        /// </summary>
        public static bool ValidateAction<T>(IProgramProblemVisualizer problemVisualizer, IWin32Window ownerForDialog, ISiblingFinder<T> siblingFinder,
            Action<T> actionOnSibling, string brokenConnectionsIntro, bool checkArraySync = false, string arraySyncProblemIntro = null, bool forceRestorePreviouslyShownVariant = false) where T :
            class
        {
            WelreVio.Program.ProgramModel parentProgram = siblingFinder.ParentProgram;
            IList<IProgramProblem> programProblems = null;
            try
            {
                programProblems = parentProgram.FindProblemsAfterAction(actionOnSibling, siblingFinder, checkArraySync);
            }
            catch (InvalidActionException)
            {
                throw;
            }
            catch (Exception exc)
            {
                Log.Instance.WriteMessage(LogLevel.Error, ZENLEVIO.Common.Translator.Tr("Error during analysing program.") + " " + exc.Message);
            }

            if (programProblems == null || programProblems.Count == 0)
            {
                return true;
            }

            // The intro text depends on the mix of problems: all array-sync problems use
            // arraySyncProblemIntro, none use brokenConnectionsIntro, and a mix uses the generic
            // text. For example, 3 problems with 1 array-sync problem give the generic text.
            int arraySyncCount = programProblems.Count(item => item is InputsArraySynchronization);

            string questionString;
            if (arraySyncCount == programProblems.Count)
            {
                questionString = arraySyncProblemIntro;
            }
            else if (arraySyncCount > 0)
            {
                questionString = Translator.Tr("Performing the selected action will result in appearance of issues listed below.");
            }
            else
            {
                questionString = brokenConnectionsIntro;
            }
            questionString += Environment.NewLine + Translator.Tr("Do you want to continue?");

            using (ProgramProblemsDlg dlg = new ProgramProblemsDlg())
            {
                WelreVio.Program.MacrofilterVariant previousVariant = problemVisualizer?.CurrentVariant;

                dlg.HeaderText = ZENLEVIO.Common.Translator.Tr("Program Issues Detected");
                dlg.InformationText = questionString;
                dlg.ButtonsVisible = ProgramProblemsDlg.Buttons.Cancel | ProgramProblemsDlg.Buttons.ContinueAnyway;

                dlg.SetProblems(programProblems);

                // Marking a selected problem can switch the visualizer's variant, which is why
                // previousVariant is saved before the dialog opens.
                dlg.ProgramProblemSelected += (sender, args) => { problemVisualizer?.MarkProgramProblem(args.Problem); };
                // Only DialogResult.Yes counts as continuing; any other way of closing the dialog
                // cancels the action.
                bool wantsToContinue = dlg.ShowDialog(ownerForDialog) == System.Windows.Forms.DialogResult.Yes;
                // The earlier variant is put back after a cancel, or always when
                // forceRestorePreviouslyShownVariant is set.
                if ((!wantsToContinue || forceRestorePreviouslyShownVariant) && previousVariant != null && problemVisualizer != null)
                {//because until macrofilter wasn't changed when problems were marked

                    problemVisualizer.CurrentVariant = previousVariant;
                }

                // If the variant now shown belongs to a cloned model, it is swapped for its
                // sibling in previousVariant's program.
                if(problemVisualizer != null && previousVariant != null && problemVisualizer.CurrentVariant.ParentProgram.IsClonedModel)
                {
                    problemVisualizer.CurrentVariant = problemVisualizer.CurrentVariant.FindSibling(previousVariant.ParentProgram);
                }
                return wantsToContinue;
            }
        }
    }
}
