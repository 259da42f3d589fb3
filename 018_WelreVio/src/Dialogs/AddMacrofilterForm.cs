/*
 * Shows a dialog for creating a macrofilter: the user picks a structure type from a list, a name,
 * and, behind an advanced toggle, a module, access level, tip and memory option, which callers
 * read back through the public properties after the dialog closes. The constructor fills the list
 * and both combo boxes, then restores the structure type chosen the last time the dialog was
 * opened. Each change of selected type can regenerate the suggested name and sets which options
 * are enabled. Closing with OK is refused while the name is already used in the model.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreVio.Dialogs
{
    partial class AddMacrofilterForm : Form
    {
        /// <summary>
        /// Source of module choices and unique default names, and the target of the name check on
        /// closing; when it is null the name check is skipped.
        /// </summary>
        private ProgramModel model;
        /// <summary>
        /// Static, so it is shared by every instance and carries the last selected type from one
        /// opening of the dialog to the next.
        /// </summary>
        static ProgramMacrofilterType lastUsedStructure = ProgramMacrofilterType.Step;

        public AddMacrofilterForm(ProgramModel model)
        {
            InitializeComponent();

            this.model = model;

            // The list and both combo boxes must be filled here, because the Module and
            // MacroAccess setters select items that only exist after this.
            PopulateListView();
            PopulateModuleCombo();
            PopulateAccessCombo();

            // Hides the advanced rows and sets the advanced button's translated caption, which
            // Retranslate does not touch.
            AdvancedView = false;
            Retranslate();

            macroNameTextBox.Select();

            var item = structuresListView.FindItem(lastUsedStructure);

            // The remembered type can be missing from the list, for example Task or WorkerTask
            // when the user level is Basic. In that case it falls back to Step and resets the
            // static value.
            if (item == null)
            {
                lastUsedStructure = ProgramMacrofilterType.Step;
                item = structuresListView.FindItem(ProgramMacrofilterType.Step);
            }

            if (item != null)
            {
                structuresListView.SelectedItem = item;
            }

            // The handler is attached only after the initial selection and then run once by hand.
            // That way the default name, info text and enabled states always match the starting
            // selection.
            structuresListView.SelectedItemChanged += structuresListView_SelectedItemChanged;
            structuresListView_SelectedItemChanged(this, EventArgs.Empty);
        }

        private void PopulateListView()
        {
            List<StructuresListView.ListItem> items = new List<StructuresListView.ListItem>();

            // Items taller than 42 pixels get the 48 px icons, otherwise the 32 px ones.
            bool topAreaIsBig = structuresListView.ItemImageHeight > 42;

            // the order here IS important, because this is the order that items will be displayed in
            items.Add(new StructuresListView.ListItem
            {
                Image = topAreaIsBig ? Properties.Resources.macro_step_48px : Properties.Resources.macro_step_32px,
                MacroType = ProgramMacrofilterType.Step,
                Text = Tr("Step"),
                ToolTipText =
                    string.Format("{1}{0}{0}{2}{0}{0}{3}",
                    Environment.NewLine,
                    Tr("Step Macrofilter"),
                    Tr("Separates several filters that can be used in many places of a program." +
                    " The state of the filters is preserved between invocations."),
                    Tr("This macrofilter structure is used most often. It assures that the program is clean and organized."))
            });

            // In each tooltip format {0} is the line break, so the text reads title, blank line,
            // description, blank line, usage note.
            items.Add(new StructuresListView.ListItem
            {
                Image = topAreaIsBig ? Properties.Resources.macro_variant_48px : Properties.Resources.macro_variant_32px,
                MacroType = ProgramMacrofilterType.VariantStep,
                Text = Tr("Variant Step"),
                ToolTipText =
                    string.Format("{1}{0}{0}{2}{0}{0}{3}",
                        Environment.NewLine,
                        Tr("Variant Step Macrofilter"),
                        Tr("As Step, but can have multiple variants that are executed conditionally depending on the value of the forking input or register."),
                        Tr("This macrofilter structure is used for conditional processing when simple conditional connections or classification filters are not enough."))
            });

            // Task and WorkerTask are left out at the Basic level, so FindItem can return null
            // for them in the constructor.
            if (AVSSettings.Instance.UserLevel != UserLevel.Basic)
            {
                items.Add(new StructuresListView.ListItem
                {
                    Image = topAreaIsBig ? Properties.Resources.macro_task_48px : Properties.Resources.macro_task_32px,
                    MacroType = ProgramMacrofilterType.Task,
                    Text = Tr("Task") + " (" + Tr("Advanced") + ")",
                    ToolTipText =
                        string.Format("{1}{0}{0}{2}{0}{0}{3}",
                            Environment.NewLine,
                            Tr("Task Macrofilter (Advanced)"),
                            Tr("A logical program unit that has its own data processing cycle (loop)." +
                                " The state of the filters is reset before each invocation."),
                            Tr("This macrofilter structure is used when an explicit nested loop is needed."))
                });

                items.Add(new StructuresListView.ListItem
                {
                    Image = topAreaIsBig ? Properties.Resources.macro_background_task_48px : Properties.Resources.macro_background_task_32px,
                    MacroType = ProgramMacrofilterType.WorkerTask,
                    Text = Tr("Worker Task") + " (" + Tr("Advanced") + ")",
                    ToolTipText =
                        string.Format("{1}{0}{0}{2}{0}{0}{3}",
                            Environment.NewLine,
                            Tr("Worker Task Macrofilter (Advanced)"),
                            Tr("A separate program unit working in parallel to the Main macrofilter."),
                            Tr("This kind of macrofilter serves a similar purpose as threads in traditional programming." +
                                " It can be used to perform some operations asynchronously, to create producer-consumer program logic or to optimize performance."))
                });
            }

            structuresListView.AddItems(items);
        }

        /// <summary>
        /// Public must stay at index 0 and Private at index 1, because the MacroAccess getter and
        /// setter use these indexes. New macrofilters default to Private.
        /// </summary>
        private void PopulateAccessCombo()
        {
            accessComboBox.Items.Add(Tr("Public"));
            accessComboBox.Items.Add(Tr("Private"));
            MacroAccess = MacroAccess.Private;
        }

        /// <summary>
        /// The main module always comes first and is the default; loaded, unlocked modules follow
        /// in the order the model lists them.
        /// </summary>
        private void PopulateModuleCombo()
        {
            moduleComboBox.Items.Add(model.MainModule);
            foreach (ProgramModule m in model.LoadedAndUnlockedModules)
            {
                moduleComboBox.Items.Add(m);
            }
            Module = model.MainModule;
        }

        public void Retranslate()
        {
            this.Text = Tr("Add New Macrofilter");
            acceptButton.Text = Tr("OK");
            cancelButton.Text = Tr("Cancel");
            macrofilterNameLabel.Text = Tr("Macrofilter Name:");
            moduleLabel.Text = Tr("Module:");
            accessLabel.Text = Tr("Access:");
            tooltipLabel.Text = Tr("Tip:");
            releaseDataLabel.Text = Tr("Optimize Memory:");
            releaseMemoryCheckBox.Text = Tr("(if checked, filters' output data are released after last iteration)");
        }

        #region Cmacro properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProgramMacrofilterType SelectedMacroType
        {
            // Returns Step when nothing is selected, so callers always get a type.
            get
            {
                var item = structuresListView.SelectedItem;
                if (item != null)
                {
                    return item.MacroType;
                }

                return ProgramMacrofilterType.Step;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacroAccess MacroAccess
        {
            // Any index other than 0, including -1 when nothing is selected, counts as Private.
            get
            {
                if (accessComboBox.SelectedIndex == 0)
                {
                    return MacroAccess.Public;
                }
                else
                {
                    return MacroAccess.Private;
                }
            }
            set
            {
                if (value == MacroAccess.Public)
                {
                    accessComboBox.SelectedIndex = 0;
                }
                else
                {
                    accessComboBox.SelectedIndex = 1;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MacroName
        {
            get
            {
                return macroNameTextBox.Text;
            }
            set
            {
                macroNameTextBox.Text = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProgramModule Module
        {
            get
            {
                // Returns null when no module is selected.
                return moduleComboBox.SelectedItem as ProgramModule;
            }
            set
            {
                moduleComboBox.SelectedItem = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReleaseMemory
        {
            get
            {
                return releaseMemoryCheckBox.Checked;
            }
            set
            {
                releaseMemoryCheckBox.Checked = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Tip
        {
            get
            {
                return tipText.Text;
            }
            set
            {
                tipText.Text = value;
            }
        }

        #endregion

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AdvancedView
        {
            get
            {
                // moduleLabel stands in for all eight advanced controls, which the setter keeps
                // equally visible.
                return moduleLabel.Visible;
            }
            set
            {
                moduleLabel.Visible = moduleComboBox.Visible =
                    accessLabel.Visible = accessComboBox.Visible =
                    tooltipLabel.Visible = releaseDataLabel.Visible =
                    releaseMemoryCheckBox.Visible = tipText.Visible = value;
                // The arrow is picked from AdvancedView as read back after the visibility
                // assignment.
                advancedButton.Text = string.Format(Tr("Advanced Options {0}"), AdvancedView ? '«' : '»');
            }
        }

        /// <summary>
        /// Maps each list type to the base the model uses to make a unique name. WorkerTask passes
        /// a plain string, and unknown types fall back to Step.
        /// </summary>
        private string CreateNewMacroName(ProgramMacrofilterType type)
        {
            switch (type)
            {
                case ProgramMacrofilterType.Step:
                    return model.GetNewUniqueMacroName(MacroStructure.Step);
                case ProgramMacrofilterType.Task:
                    return model.GetNewUniqueMacroName(MacroStructure.Task);
                case ProgramMacrofilterType.VariantStep:
                    return model.GetNewUniqueMacroName(MacroStructure.VariantStep);
                case ProgramMacrofilterType.WorkerTask:
                    return model.GetNewUniqueMacroName("WorkerTask");
                default:
                    return model.GetNewUniqueMacroName(MacroStructure.Step);
            }
        }

        /// <summary>
        /// The name this dialog last generated. It lets a type change replace the name only while
        /// the user has not edited it.
        /// </summary>
        private string lastDefaultName;

        void structuresListView_SelectedItemChanged(object sender, EventArgs e)
        {
            var selectedMacroType = SelectedMacroType;
            lastUsedStructure = selectedMacroType;

            // Trace: the text is empty, so Step produces a name, which is stored here. If the user
            // then picks Task without typing, the text still equals lastDefaultName and is
            // replaced by a Task name. After the user types their own name, later type changes
            // leave it alone.
            if (string.IsNullOrWhiteSpace(macroNameTextBox.Text) || macroNameTextBox.Text == lastDefaultName)
            {
                lastDefaultName = CreateNewMacroName(selectedMacroType);
                macroNameTextBox.Text = lastDefaultName;
            }
            
            infoText.Text = structuresListView.SelectedItem != null ? structuresListView.SelectedItem.ToolTipText : string.Empty;
            // Access cannot be chosen for a WorkerTask, so its label and combo are disabled. The
            // stored selection stays as it was.
            accessLabel.Enabled = accessComboBox.Enabled =
                (selectedMacroType != ProgramMacrofilterType.WorkerTask);

            // The memory option is offered only for Step and WorkerTask. For the other types it is
            // also cleared, so ReleaseMemory reads false for them.
            if (selectedMacroType == ProgramMacrofilterType.Step || selectedMacroType == ProgramMacrofilterType.WorkerTask)
            {
                releaseDataLabel.Enabled = releaseMemoryCheckBox.Enabled = true;
            }
            else
            {
                releaseDataLabel.Enabled = releaseMemoryCheckBox.Enabled = false;
                ReleaseMemory = false;
            }
        }

        void structuresListView_DoubleClick(object sender, EventArgs e)
        {
            // The accept button carries DialogResult.OK, so a double click closes the dialog as
            // OK, and the name check in FormClosing still runs.
            acceptButton.PerformClick();
        }

        private void advancedButton_Click(object sender, EventArgs e)
        {
            AdvancedView = !AdvancedView;
        }

        private void macroNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must match exactly, so Up or Down held with a modifier key is not
            // redirected. A plain arrow moves focus to the list so the type can be changed without
            // the mouse.
            if (e.KeyData == Keys.Up || e.KeyData == Keys.Down)
            {
                structuresListView.Focus();
            }
        }

        private void structuresListView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing a letter, digit or underscore while the list has focus starts a new name. For
            // example, pressing 'a' replaces the whole text with "a", puts the caret after it and
            // moves focus to the name box.
            if (char.IsLetterOrDigit(e.KeyChar) || e.KeyChar == '_')
            {
                macroNameTextBox.Text = string.Format("{0}", e.KeyChar);
                macroNameTextBox.Select(1, 0);
                macroNameTextBox.Focus();
            }
        }

        /// <summary>
        /// Handles both the title-bar help button and F1 help requests.
        /// </summary>
        private void AddMacrofilterForm_HelpRequested(object sender, EventArgs e)
        {
            TallaRoHelp.Show("programming_model/Macrofilters.html");

            // Only the help-button event carries CancelEventArgs. Cancelling it stops the standard
            // context-help cursor mode, since help has already been shown.
            if (e is CancelEventArgs)
            {
                ((CancelEventArgs)e).Cancel = true;
            }
        }

        private void AddMacrofilterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close that nothing else has cancelled is checked, so Cancel and the
            // window's close box always close the dialog.
            if (!e.Cancel && this.DialogResult == DialogResult.OK)
            {
                if (this.model != null)
                {
                    if (!this.model.IsMacroNameUnique(this.MacroName))
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Tr("Name already in use"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Cancelling the close keeps the dialog open with the user's input, so the
                        // name can be changed and OK pressed again.
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
