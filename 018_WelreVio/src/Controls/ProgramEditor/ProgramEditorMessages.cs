/*
 * Asks the user for a macrofilter name in a modal dialog and keeps asking until a valid name is
 * confirmed or the dialog is cancelled. Invalid entries are reported in a warning box and then
 * shown again as the next prefilled text.
 */
using System.Windows.Forms;

using ZENLEVIO.Common;
using ZENLEVIO.Forms;

using WelreVio.Repository;
using WelreVio.Program;

using MessageBox = ZENLEVIO.Forms.MessageBox;


namespace WelreVio.Controls.ProgramEditor
{
    public static class ProgramEditorMessages
    {
        /// <summary>
        /// Returns the accepted name, or null when the user cancels or confirms a rename without
        /// changing the name.
        /// </summary>
        public static string AskForMacrofilterName(ProgramModel programModel, string suggestedName, bool addingNewMacro, MacroStructure structure)
        {
            string reason;
            string inputText = null;
            var title = Translator.Tr("Changing macrofilter name");
            // Only the title depends on the structure, and only when adding; any other structure
            // value keeps the rename title.
            if (addingNewMacro)
                switch (structure)
                {
                    case MacroStructure.Task:
                        title = Translator.Tr("Creating a new Task macrofilter");
                        break;

                    case MacroStructure.Step:
                        title = Translator.Tr("Creating a new Step macrofilter");
                        break;

                    case MacroStructure.VariantStep:
                        title = Translator.Tr("Creating a new Variant Step macrofilter");
                        break;
                }

            // Keeps the first suggestion, because suggestedName is overwritten with each rejected
            // entry.
            var resuggestedName = suggestedName;

            while (inputText == null)
            {
                var parameters = new MessageBoxParameters()
                {
                    Title = title,
                    Header = Translator.Tr("Enter macrofilter name"),
                    AdditionalDetails = Translator.Tr("Use a name that briefly, but efficiently summarizes what the macrofilter does.\n\nPrefer the standard form of verb + noun, like in the built-in filters: SmoothImage, RecognizeCharacters etc."),
                    InputText = suggestedName,
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Question
                };
                parameters.CustomOKText = addingNewMacro ? Translator.Tr("C&reate") : Translator.Tr("&Rename");

                var result = MessageBox.ShowCustom(parameters);
                inputText = parameters.InputText;
                if (result == DialogResult.OK)
                {
                    // When renaming "SmoothImage" and pressing Rename unchanged, this returns
                    // null; the comparison uses the first suggestion, not the last rejected input.
                    if (!addingNewMacro && !string.IsNullOrEmpty(resuggestedName) && (inputText == resuggestedName))
                        return null;

                    if (!MacrofilterHelper.IsMacrofilterNameValid(programModel, inputText, out reason))
                    {
                        MessageBox.Show(
                            Translator.Tr("Invalid macrofilter name"),
                            reason,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);

                        // The rejected text is prefilled next time, and nulling inputText keeps
                        // the loop running.
                        suggestedName = inputText;
                        inputText = null;
                    }
                }
                else
                {
                    // Cancelling clears the input so the method returns null.
                    inputText = null;
                    break;
                }
            }

            return inputText;
        }
    }
}
