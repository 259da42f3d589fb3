/*
 * Dialog helpers for macrofilter variants: relabeling an existing variant, asking whether to
 * define a first variant, and adding a variant or an error handler through a label form. The add
 * loops reshow their form after an exception, and the relabel loop reshows it after a rejected
 * label. Each helper ends when the user cancels.
 */
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using System;
using System.Linq;
using System.Windows.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Tools
{
    internal class CommonDialogs
    {
        internal static string EditMacrofilterVariantLabel(IWin32Window owner, MacrofilterVariant variant, IProgramProblemVisualizer programProblemVisualizer)
        {
            // Only variant-step macros with a fork get the label dialog; otherwise the name is
            // returned unchanged, or null for a null variant.
            if (variant == null || variant.ParentMacro.Structure != MacroStructure.VariantStep || variant.ParentMacro.Fork == null)
                return variant?.Name;

            using (VariantLabelForm labelForm = new VariantLabelForm(variant, variant.ParentMacro))
            {
                // Loops while the user confirms a changed label; confirming the same label or
                // cancelling ends it.
                while (labelForm.ShowDialog(owner) == DialogResult.OK && variant.Label != labelForm.Label)
                {
                    // A label already used by the parent macro shows a warning and reopens the
                    // form.
                    if (variant.ParentMacro.HasVariant(labelForm.Label))
                    {
                        MessageBox.Show(Translator.Tr("Name already in use"), Translator.Tr("Variant with this value already exists."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    // Lists connections that an explicit Nil fork value would invalidate; if the
                    // user declines, the form reopens without applying the label.
                    if (!UserActionValidator.ValidateAction(programProblemVisualizer, owner, variant,
                                                            stencil => stencil.SetLabel(labelForm.Label),
                                                            Translator.Tr(
                                                                "Due to explicit Nil value in fork port, changing variant label will cause the invalidation of the connections listed below."),
                                                            false, null, false))
                        continue;

                    // Applies the label, then checks every macrofilter instance in the program; an
                    // exception shows an error and the loop still ends rather than reopening.
                    try
                    {
                        variant.SetLabel(labelForm.Label);
                        variant.ParentProgram.CheckAllMacrofilterInstancesConsistency();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(Translator.Tr("Invalid variant label"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;
                }
            }

            // Returns the variant's current Name after any change.
            return variant.Name;
        }

        /// <summary>
        /// Returns true only for a variant-step macro with no variants whose user answers Yes;
        /// throws for a null or non-variant macro.
        /// </summary>
        internal static bool AskForVariantDialog(IWin32Window owner, Macrofilter macro)
        {
            if (macro == null)
                throw new ArgumentNullException("macro");
            if (macro.Structure != MacroStructure.VariantStep)
                throw new ArgumentException("Cannot add variants to non-variant macrofilter.");
            if (macro.Variants.Any())
                return false;

            return
                DialogResult.Yes ==
                MessageBox.Show(owner, "",
                                Translator.Tr("Do you want to define first variant?"),
                                string.Format(Translator.Tr("Macrofilter {0} has no variants defined."), macro.Name),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

		/// <summary>
		/// Exceptions from AddEmptyVariant show an error and reopen the form; cancelling returns
		/// null.
		/// </summary>
		internal static MacrofilterVariant AddMacrofilterVariant(IWin32Window owner, Macrofilter macro)
		{
		    var labelForm = new VariantLabelForm(macro)
		                    {
		                        Text = Translator.Tr("New Variant")
		                    };

		    while (true)
			{
                try
                {
                    if (labelForm.ShowDialog(owner) == DialogResult.OK)
                        return macro.AddEmptyVariant(labelForm.Label, VariantStructure.Basic);
                }
                catch (Exception e)
                {
                    MessageBox.Show(Translator.Tr("Could not add variant"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

			    break;
			}

			return null;
		}

	    /// <summary>
	    /// Works like AddMacrofilterVariant, but the form is shown without an owner window and the
	    /// new variant has the ErrorHandler structure.
	    /// </summary>
	    internal static MacrofilterVariant AddNewErrorHandler(Macrofilter macro)
		{
		    var labelForm = new ErrorHandlerLabelForm(null, macro);

		    while (true)
			{
                try
                {
                    if (labelForm.ShowDialog() == DialogResult.OK)
                        return macro.AddEmptyVariant(labelForm.Label, VariantStructure.ErrorHandler);
                }
                catch (Exception e)
                {
                    MessageBox.Show(Translator.Tr("Could not add error handler"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

			    break;
			}
			return null;
		}
    }
}
