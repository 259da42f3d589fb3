/*
 * Checks whether changing a macrofilter input's data type would reset the default values of
 * outputs and registers that take their default from that input. If any would, it lists them in a
 * problems dialog and lets the user cancel or continue. It returns true to proceed with the change
 * and false to abort it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;
using WelreVio.Problems;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    public partial class ProgramModifier
    {
        /// <summary> Validates the changing of the macrofilter input data type. </summary>
        /// <returns> true if operation should be continued, otherwise false. </returns>
        public bool ValidateMacrofilterInputDataTypeChange(MacrofilterInput input, PinDataType dataType)
        {
            // A null input has nothing that depends on it, so the change proceeds.
            if (input == null)
                return true;

            Macrofilter macro = input.ParentMacro;
            // Only outputs whose default source is this exact input instance and whose type
            // differs from the new type are affected; those already of the new type keep their
            // values.
            var affectedMacrofilterOutputs = macro.Outputs.Where(output => ReferenceEquals(output.DefaultSourceInput, input) && !output.DataType.Equals(dataType)).ToList();
            var affectedMacrofilterRegisters = macro.Registers.Where(register => ReferenceEquals(register.DefaultSourceInput, input) && !register.DataType.Equals(dataType)).ToList();

            if (affectedMacrofilterOutputs.Any() || affectedMacrofilterRegisters.Any())
            {
                var problems = new List<IProgramProblem>();
                foreach (var affectedMacrofilterOutput in affectedMacrofilterOutputs)
                {
                    problems.Add(new VariantableEndPortValueResetDescription(affectedMacrofilterOutput));
                }
                foreach (var affectedMacrofilterRegister in affectedMacrofilterRegisters)
                {
                    // Registers are reported through their EndPort, whereas outputs are passed
                    // directly.
                    problems.Add(new VariantableEndPortValueResetDescription(affectedMacrofilterRegister.EndPort));
                }

                using (var dlg = new ProgramProblemsDlg())
                {
                    dlg.HeaderText = Translator.Tr("Resetting Default Value");
                    dlg.InformationText = Translator.Tr("Changing the data type of macrofilter input will reset default values of the ports listed below.");
                    dlg.ButtonsVisible = ProgramProblemsDlg.Buttons.Cancel | ProgramProblemsDlg.Buttons.ContinueAnyway;
                    dlg.SetProblems(problems);
                    // Selecting a listed problem marks it in the program view.
                    dlg.ProgramProblemSelected += (s, args) => this.ProblemVisualiser.MarkProgramProblem(args.Problem);
                    // Any result other than Yes, including Cancel or closing the dialog, aborts
                    // the type change.
                    if (dlg.ShowDialog(this.parentControl) != DialogResult.Yes)
                        return false;
                }
            }
            // Reached when nothing is affected or the user chose to continue.
            return true;
        }
    }
}
