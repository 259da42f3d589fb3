/*
 * Represents one macrofilter variant as a project explorer tree node. It picks the node's icon,
 * builds its context menu, and passes edits, removal, setting the default and excluding to a new
 * macrofilter on to the variant model. Edit actions require CanEdit. Removal, setting the default
 * and excluding first call UserActionValidator.ValidateAction with a lambda that applies the same
 * change to a sibling, and go ahead only if it returns true. Label and default changes are
 * followed by a consistency check of all macrofilter instances in the program.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static ZENLEVIO.Common.Translator;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
	internal class ProjectExplorerVariantItem : ProjectExplorerItem, IMenuItems, IEditable, ISorter
	{
		/// <summary>
		/// Assigned once in the constructor; every action below works on this variant.
		/// </summary>
		readonly Program.MacrofilterVariant variant;
		public Program.MacrofilterVariant Variant { get { return variant; } }

		public ProjectExplorerVariantItem(Program.MacrofilterVariant variant, ProjectExplorerTree parent)
			: base(variant.Name, false, parent)
		{
			this.variant = variant;
			// Error handlers get their own icon whatever their label; other variants use the
			// default icon only when their label is the default one.
			if (variant.Structure == Program.VariantStructure.ErrorHandler)
				Image = Properties.Resources.error_handler;
			else
				Image = variant.Label.IsDefault ? Properties.Resources.default_variant : Properties.Resources.variant;
		}

		public bool CanAddProgramElements()
		{
			return true;
		}

		public bool CanEdit()
		{
			// Editing requires that the explorer is not read-only, that a variant is present and
			// that its parent module is not locked.
			return !InfoProvider.Readonly &&
				this.variant != null &&
				!variant.ParentModule.IsLocked;
		}

		public bool CanRemove()
		{
			return CanEdit();
		}

		public void EditProperties()
		{
			if (!this.CanEdit())
				return;

			// Error handler variants edit their handler type, and all others edit their label.
			if (variant.Structure == Program.VariantStructure.ErrorHandler)
				EditErrorHandler();
			else
				EditLabel();
		}

		void MenuItemRemoveClick(object sender, EventArgs args)
		{
			// The check is repeated because the menu's Enabled state was computed when the menu
			// was built.
			if (CanRemove())
				this.Remove();
		}

		public void Remove()
		{
			// Unlike CanEdit, this does not check the module lock, but the main module test below
			// limits removal further.
			if (InfoProvider.Readonly || this.variant == null)
				return;

			// Variants outside the program's main module are silently ignored.
			if (variant.ParentModule != variant.ParentProgram.MainModule)
				return;

			// The owner form is null when the node has no top-level parent, so the validator gets
			// no owner in that case.
			if (UserActionValidator.ValidateAction(
				InfoProvider.ProblemVisualizer,
				(GetTopLevelParent() != null ? GetTopLevelParent().FindForm() : null),
				variant,
				sibling => sibling.Remove(),
				Tr("Removing Nil variant will cause that non-Nil variants will not have Nil-safe fork and will cause the invalidation of the connections listed below."), false, null))
			{
				variant.Remove();
			}
		}

		public IEnumerable<ToolStripItem> GetMenuItems()
		{
			// Computed once, so every item reflects the state at the moment the menu opens.
			bool enabled = CanEdit();
			List<ToolStripItem> items = new List<ToolStripItem>();

			// Open depends only on the module lock, not on read-only mode, so content can still be
			// viewed read-only.
			items.Add(new Controls.DefaultToolStripMenuItem(Tr("Open"), null, (s, e) => EditContent()) { Enabled = !variant.ParentModule.IsLocked });
			items.Add(new ToolStripSeparator());

			if (variant.Structure == Program.VariantStructure.Basic)
			{
				if (variant.Label.IsDefault)
				{
					items.Add(new ToolStripMenuItem(Tr("Set Label..."), Properties.Resources.edit_label, (s, e) => EditLabel()) { Enabled = enabled && variant.ParentMacro.CanAddVariant() });
				}
				else
				{
					items.Add(new ToolStripMenuItem(Tr("Edit Label..."), Properties.Resources.edit_label, (s, e) => EditLabel()) { Enabled = enabled && variant.ParentMacro.CanAddVariant() });
					// Offered only for a non-default label, and enabled only while the macrofilter
					// has no default variant yet.
					items.Add(new ToolStripMenuItem(Tr("Set Default"), Properties.Resources.set_default_label, (s, e) => SetDefault()) { Enabled = enabled && !variant.ParentMacro.HasDefaultVariant });
				}
			}
			else
			{
				items.Add(new ToolStripMenuItem(Tr("Edit Error Handler Type..."), Properties.Resources.edit_label, (s, e) => EditErrorHandler()) { Enabled = enabled });
			}

			items.Add(new ToolStripSeparator());

			// The false argument is used here only as an enable test; ExcludeToMacro calls the
			// same check with true to get the reason as an exception.
			items.Add(new ToolStripMenuItem(Tr("Exclude to New Task Macrofilter") + "...", Properties.Resources.macro_task_16px, (s, e) => ExcludeToMacro(Program.MacroStructure.Task)) { Enabled = enabled && variant.CanBeConvertedToVariantStep(Program.MacroStructure.Task, false) });
			items.Add(new ToolStripMenuItem(Tr("Exclude to New Step Macrofilter") + "...", Properties.Resources.macro_step_16px, (s, e) => ExcludeToMacro(Program.MacroStructure.Step)) { Enabled = enabled && variant.CanBeConvertedToVariantStep(Program.MacroStructure.Step, false) });
			items.Add(new ToolStripMenuItem(Tr("Exclude to New Variant Step Macrofilter") + "...", Properties.Resources.macro_variant_16px, (s, e) => ExcludeToMacro(Program.MacroStructure.VariantStep)) { Enabled = enabled && variant.CanBeConvertedToVariantStep(Program.MacroStructure.VariantStep, false) });

			items.Add(new ToolStripSeparator());
			items.Add(new ToolStripMenuItem(Tr("Remove"), Properties.Resources.delete, MenuItemRemoveClick) { Enabled = enabled });

			return items;
		}

		/// <summary>
		/// Default variants sort last (int.MaxValue) and Nil variants just before them
		/// (int.MaxValue - 1). Every other variant, error handlers included, gets 10002. Nil is
		/// tested first, so a label that reports both gets int.MaxValue - 1.
		/// </summary>
		public int SortValue
		{
			get
			{
				if (variant.Structure != Program.VariantStructure.ErrorHandler)
				{
					if (variant.Label.IsNil)
						return int.MaxValue - 1;
					if (variant.Label.IsDefault)
						return int.MaxValue;
				}

				return 1000 * 10 + 2;
			}
		}

		void ExcludeToMacro(Program.MacroStructure macroStructure)
		{
			try
			{
				// A MacroConversionException here shows its message and abandons the exclusion
				// before any prompt.
				variant.CanBeConvertedToVariantStep(macroStructure, true);
			}
			catch (Program.MacroConversionException ex)
			{
				MessageBox.Show(
					Tr("Unable to exclude variant"),
					ex.Message,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// The title stays empty for any structure not listed in the switch.
			string title = "";

			switch (macroStructure)
			{
				case Program.MacroStructure.Step:
					title = Tr("Excluding variant to a new Step macrofilter");
					break;
				case Program.MacroStructure.Task:
					title = Tr("Excluding variant to a new Task macrofilter");
					break;
				case Program.MacroStructure.VariantStep:
					title = Tr("Excluding variant to a new Variant Step macrofilter");
					break;
			}

			// Pre-fills the prompt with a generated name that is unique in the program.
			string macroName = variant.ParentProgram.GetNewUniqueMacroName(macroStructure);
			string error = null;

			// Re-prompts until the name is valid or the user cancels.
			while (true)
			{
				MessageBoxParameters msgBoxParams = new MessageBoxParameters()
				{
					Title = title,
					Header = Tr("Enter macrofilter name"),
					InputText = macroName,
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Question,
					CustomOKText = Tr("&Exclude variant")
				};

				DialogResult msgBoxResult = MessageBox.ShowCustom(msgBoxParams);
				// The typed text is kept so that a re-prompt after an invalid name shows what the
				// user entered.
				macroName = msgBoxParams.InputText;

				if (msgBoxResult != DialogResult.OK)
					return;

				if (Program.MacrofilterHelper.IsMacrofilterNameValid(variant.ParentProgram, macroName, out error))
					break;

				MessageBox.Show(Tr("Invalid macrofilter name"), error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			if (UserActionValidator.ValidateAction(
				InfoProvider.ProblemVisualizer,
				(GetTopLevelParent() != null ? GetTopLevelParent().FindForm() : null),
				variant,
				sibling => sibling.Exclude(macroName, macroStructure),
				Tr("Excluding variant will cause the invalidation of the connections listed below."), false, null))
			{
				try
				{
					// Exceptions thrown during the exclusion itself are reported instead of
					// propagating.
					variant.Exclude(macroName, macroStructure);
				}
				catch (Exception ex)
				{
					MessageBox.Show(
						Tr("Unable to exclude variant"),
						ex.Message,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		public void EditContent()
		{
			if (variant == null)
				return;

			Program.Macrofilter macro = variant.ParentMacro;
			Program.MacrofilterInstance macroInstance = Program.MacrofilterHelper.GetMacrofilterInstance(macro);

			// If the helper finds no instance, the macrofilter's ghost instance is used, so a
			// variant can be opened even when none is found.
			if (macroInstance == null)
				macroInstance = macro.GhostInstance;

			InfoProvider.OnSelectMacrofilterVariant(variant, macroInstance);
		}

		void SetDefault()
		{
			if (!CanEdit())
				return;

			if (!UserActionValidator.ValidateAction(
				InfoProvider.ProblemVisualizer,
				(GetTopLevelParent() != null ? GetTopLevelParent().FindForm() : null),
				variant,
				sibling => sibling.SetDefault(),
				Tr("Due to possible Nil value in fork port, changing variant label will cause the invalidation of the connections listed below."), false, null))
			{
				return;
			}

			// The default is set before the consistency check so that the check sees the new
			// label.
			variant.SetDefault();
			variant.ParentProgram.CheckAllMacrofilterInstancesConsistency();
		}

		void EditErrorHandler()
		{
			if (!CanEdit())
				return;

			using (ErrorHandlerLabelForm form = new ErrorHandlerLabelForm(variant, variant.ParentMacro))
			{
				// Re-shows the same dialog while the chosen label belongs to another variant.
				while (true)
				{
					if (form.ShowDialog() != DialogResult.OK)
						return;

					// Choosing the current label again ends the edit without changes.
					if (variant.Label == form.Label)
						return;

					if (!variant.ParentMacro.HasVariant(form.Label))
						break;

					MessageBox.Show(Tr("Error handler with this value already exists"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				try
				{
					variant.SetLabel(form.Label);
					// The node caption is refreshed from the variant's name after the label
					// changes.
					Text = variant.Name;
					variant.ParentProgram.CheckAllMacrofilterInstancesConsistency();
				}
				catch (Exception ex)
				{
					MessageBox.Show(Tr("Invalid error handler"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		void EditLabel()
		{
			if (!CanEdit())
				return;

			// The node caption becomes the string returned by the dialog.
			Text = Tools.CommonDialogs.EditMacrofilterVariantLabel(
				(GetTopLevelParent() != null ? GetTopLevelParent().FindForm() : null),
				variant,
				InfoProvider.ProblemVisualizer);
		}

		public override void OnItemDoubleClick()
		{
			EditContent();
		}
	}
}
