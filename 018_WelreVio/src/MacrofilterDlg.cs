/*
 * Lets the user edit a macrofilter's name, module, access, icon, tooltip, fork port and
 * memory-release flag, then exposes the choices through read-only properties for the caller to
 * read once the dialog returns OK. The constructor copies the macro's current values into the
 * controls and then calls Retranslate, which needs macroToEdit to be set. Icon state is shared by
 * icon, defaultIcon and iconPath, and UpdateIconsCombo rebuilds the icon list from iconPath after
 * every change. okButton_Click runs the rename, module/access and fork checks in order, and the
 * dialog closes with OK only when all of them pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using WelreVio.Properties;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using static ZENLEVIO.Common.Translator;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    internal class MacrofilterDlg : Form
    {
        /// <summary>
        /// Image loaded from a custom file; it stays null while a predefined colour or the default
        /// icon is chosen.
        /// </summary>
        private Image icon;
        private Image defaultIcon;
        private string iconPath;

        private readonly Macrofilter macroToEdit;

        private readonly IProgramProblemVisualizer problemVisualizer;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MacroIcon => iconPath;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MacroName => nameTextBox.Text;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacroAccess MacroAccess => comboBoxAccess.SelectedIndex == 0 ? MacroAccess.Public : MacroAccess.Private;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IForkablePort ForkPort => forkComboBox1.SelectedPort;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProgramModule ProgramModule => (ProgramModule)selectingModuleComboBox.SelectedItem;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReleaseMemory { get { return releaseDataCheckBox.Checked; } set { releaseDataCheckBox.Checked = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MacroTip { get { return tooltipText.Text; } set { tooltipText.Text = value; } }


        /// <summary>
        /// Throws for a null argument or a macro in a locked module. InitializeComponent must run
        /// before any control is touched, and macroToEdit must be set before LoadDefaultIcon and
        /// Retranslate, because both read it.
        /// </summary>
        public MacrofilterDlg(Macrofilter macro, IProgramProblemVisualizer problemVisualizer)
        {
            if (macro == null) throw new ArgumentNullException(nameof(macro));
            if (problemVisualizer == null) throw new ArgumentNullException(nameof(problemVisualizer));
            if (macro.ParentModule.IsLocked) throw new Exception("Cannot edit locked macrofilter.");

            this.problemVisualizer = problemVisualizer;
            InitializeComponent();
            comboBoxAccess.SelectedIndex = 0;

            macroToEdit = macro;

            SwitchVariantsMode(macro.Structure == MacroStructure.VariantStep);
            SwitchReleaseDataMode(macro.Structure == MacroStructure.Task);

            // The main module comes first, then the loaded unlocked modules; if the macro's parent
            // is not among them, the fallback further down selects the main module.
            selectingModuleComboBox.Items.Add(macro.ParentProgram.MainModule);
            selectingModuleComboBox.Items.AddRange(macro.ParentProgram.LoadedAndUnlockedModules.ToArray());
            selectingModuleComboBox.SelectedItem = macro.ParentModule;

            nameTextBox.Text = macro.Name;

            var access = macro.Access;
            if (access == MacroAccess.Public)
                comboBoxAccess.SelectedIndex = 0;
            else
                comboBoxAccess.SelectedIndex = 1;

            defaultIcon = LoadDefaultIcon();
            // LoadIcon changes iconPath only when the file exists, so the next line restores the
            // stored value. For "@green", File.Exists is false, icon stays null and iconPath ends
            // up as "@green".
            LoadIcon(macro.IconPath);
            iconPath = macro.IconPath;
            UpdateIconsCombo(macro);
            if (macro.Structure == MacroStructure.VariantStep)
            {
                forkComboBox1.PopulatePortsList(macro);
            }

            // Event handlers cannot move to another module, and access can only be changed for
            // Normal use-type macros.
            selectingModuleComboBox.Enabled = !(macro.UseType == MacroUseType.EventHandler);
            comboBoxAccess.Enabled = macro.UseType == MacroUseType.Normal;

            releaseDataCheckBox.Checked = macro.ReleaseMemory;
            selectingModuleComboBox.SelectedItem = macro.ParentModule;
            MacroTip = macro.Help;

            if (selectingModuleComboBox.SelectedItem == null)
                selectingModuleComboBox.SelectedItem = macro.ParentProgram.MainModule;

            Retranslate();
        }

        /// <summary>
        /// Item order is an optional Custom entry, then Default, then up to three colours, then
        /// Selector. For a path such as "a.png" the list is Custom, Default, Green, Red, Blue,
        /// Selector and index 0 picks Custom; for null, index 0 picks Default.
        /// </summary>
        private void UpdateIconsCombo(Macrofilter macro)
        {
            iconsCombo.Items.Clear();
            // Only a real file path gets a Custom entry; the colour markers and null do not.
            if (!string.IsNullOrEmpty(iconPath) && iconPath != "@green" && iconPath != "@red" && iconPath != "@blue")
            {
                var item = new IconItem(icon, iconPath, macro.IconPath, IconType.Custom);
                iconsCombo.Items.Add(item);
            }
            iconsCombo.Items.Add(new IconItem(defaultIcon, Tr("Default"), IconType.Default));
            AddPredefinedIcons(macro);
            iconsCombo.Items.Add(new IconItem(null, Tr("Select custom image") + "...", IconType.Selector));

            var iconItems = iconsCombo.Items.OfType<IconItem>().ToList();
            // Colour items are found by Type, not by position. If AddPredefinedIcons added none,
            // FindIndex returns -1 and nothing is selected.
            if (iconPath == "@green")
                iconsCombo.SelectedIndex = iconItems.FindIndex(i => i.Type == IconType.Green);
            else if (iconPath == "@red")
                iconsCombo.SelectedIndex = iconItems.FindIndex(i => i.Type == IconType.Red);
            else if (iconPath == "@blue")
                iconsCombo.SelectedIndex = iconItems.FindIndex(i => i.Type == IconType.Blue);
            else
                iconsCombo.SelectedIndex = 0;
        }

        private void AddPredefinedIcons(Macrofilter macro)
        {
            IconItem[] predefinedIcons = null;
            var red = Tr("Red");
            var blue = Tr("Blue");
            var green = Tr("Green");
            // The worker-task check comes first, so a worker task gets the background-task images
            // whatever its structure. A structure that matches no branch adds no colour items.
            if (macro.IsWorkerTask)
            {
                predefinedIcons = new[]
                {
                    new IconItem(Properties.Resources.green_macro_background_task_48px, green, IconType.Green),
                    new IconItem(Properties.Resources.red_macro_background_task_48px, red, IconType.Red),
                    new IconItem(Properties.Resources.blue_macro_background_task_48px, blue, IconType.Blue)
                };
            }
            else if (macro.Structure == MacroStructure.Step)
            {
                predefinedIcons = new[]
                {
                    new IconItem(Properties.Resources.green_macro_step_48px, green, IconType.Green),
                    new IconItem(Properties.Resources.red_macro_step_48px, red, IconType.Red),
                    new IconItem(Properties.Resources.blue_macro_step_48px, blue, IconType.Blue)
                };
            }
            else if (macro.Structure == MacroStructure.Task)
            {
                predefinedIcons = new[]
                {
                    new IconItem(Properties.Resources.green_macro_task_48px, green, IconType.Green),
                    new IconItem(Properties.Resources.red_macro_task_48px, red, IconType.Red),
                    new IconItem(Properties.Resources.blue_macro_task_48px, blue, IconType.Blue)
                };
            }
            else if (macro.Structure == MacroStructure.VariantStep)
            {
                predefinedIcons = new[]
                {
                    new IconItem(Properties.Resources.green_macro_variant_48px, green, IconType.Green),
                    new IconItem(Properties.Resources.red_macro_variant_48px, red, IconType.Red),
                    new IconItem(Properties.Resources.blue_macro_variant_48px, blue, IconType.Blue)
                };
            }
            if (predefinedIcons != null)
            {
                iconsCombo.Items.AddRange(predefinedIcons);
            }
        }

        /// <summary>
        /// Null resets to the default icon by disposing any loaded image. A path that does not
        /// exist changes nothing and shows no message. If loading throws, iconPath is not updated
        /// and an error box shows the exception text.
        /// </summary>
        private void LoadIcon(string path)
        {
            if (path == null)
            {
                icon?.Dispose();
                icon = null;
                iconPath = null;
                return;
            }
            try
            {
                if (File.Exists(path))
                {
                    icon?.Dispose();
                    icon = Image.FromFile(path);
                    iconPath = path;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(Tr("Invalid macrofilter icon"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private Image LoadDefaultIcon()
        {
            // A Task uses the background-task image only for the WorkerTask use type; any
            // structure other than Task or VariantStep falls through to the step image.
            if (macroToEdit.Structure == MacroStructure.Task)
            {
                if (macroToEdit.UseType == MacroUseType.WorkerTask)
                {
                    return Properties.Resources.macro_background_task_48px;
                }
                return Properties.Resources.macro_task_48px;
            }
            if (macroToEdit.Structure == MacroStructure.VariantStep)
            {
                return Properties.Resources.macro_variant_48px;
            }
            return Properties.Resources.macro_step_48px;
        }

        private void SwitchVariantsMode(bool showVariants)
        {
            // The form auto-sizes with GrowAndShrink, so hiding this top-docked panel removes its
            // height from the dialog.
            variantPanel.Visible = showVariants;
        }

        private void SwitchReleaseDataMode(bool showReleaseData)
        {
            releaseDataPanel.Visible = showReleaseData;
        }

        public void Retranslate()
        {
            // Clearing the items resets the selection to -1, so the access choice is saved here
            // and restored after the translated items are added.
            int oldAccessItem = comboBoxAccess.SelectedIndex;
            comboBoxAccess.Items.Clear();
            comboBoxAccess.Items.Add(Tr("Public"));
            comboBoxAccess.Items.Add(Tr("Private"));
            if (oldAccessItem != -1)
                comboBoxAccess.SelectedIndex = oldAccessItem;

            nameLabel.Text = Tr("Name") + ":";
            moduleLabel.Text = Tr("Module") + ":";
            labelAccess.Text = Tr("Access") + ":";
            label1.Text = Tr("Icon path") + ":";
            tooltipLabel.Text = Tr("Tip") + ":";

            cancelButton.Text = Tr("&Cancel");
            okButton.Text = Tr("&OK");

            // Only these three structures get a title; any other keeps the designer's
            // "Macrofilter".
            switch (macroToEdit.Structure)
            {
                case MacroStructure.Step:
                    Text = Tr("Edit Step Macrofilter");
                    break;
                case MacroStructure.Task:
                    Text = Tr("Edit Task Macrofilter");
                    break;
                case MacroStructure.VariantStep:
                    Text = Tr("Edit Variant Macrofilter");
                    break;
            }

            forkComboBox1.DefaultText = Tr("Select fork...");

            forkLabel.Text = Tr("Fork port:");

            releaseDataLabel.Text = Tr("Optimize memory:");
            releaseDataCheckBox.Text = Tr("(if checked, filters' output data are released after last iteration)");
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Each failed check shows a warning and returns without setting DialogResult, so the
            // dialog stays open for a correction.
            if (!MacrofilterHelper.CanRename(macroToEdit, MacroName, out var renamingProblem))
            {
                MessageBox.Show(Tr("Invalid macrofilter name"), renamingProblem, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // A null message means the chosen module and access break no dependency.
            var moduleChangeProblem = MessageHelper.GetMacrofilterChangeModuleAccessMessage(macroToEdit, ProgramModule, MacroAccess);
            if (moduleChangeProblem != null)
            {
                MessageBox.Show(Tr("Broken macrofilter dependency"), moduleChangeProblem, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A Variant macro loaded without a fork may be left without one: with no port selected
            // the fork stays unset, so there is nothing to validate.
            if (macroToEdit.Structure == MacroStructure.VariantStep && ForkPort != null)
            {
                var newFork = ForkPort;
                // The action given to the validator sets the chosen port as the fork, using
                // FindSibling to find the matching port in each macro's program. A false result
                // keeps the dialog open.
                if (!UserActionValidator.ValidateAction(problemVisualizer, this, newFork.ParentMacro,
                    sibling => sibling.SetFork(newFork.FindSibling(sibling.ParentProgram)),
                    Tr("Making port a fork will cause the invalidation of the connections listed below."), false, null))
                {
                    return;
                }
            }

            // okButton has no DialogResult in the designer, unlike cancelButton, so this is the
            // only path that closes the dialog with OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// SelectionChangeCommitted fires only on user choices, so setting SelectedIndex inside
        /// UpdateIconsCombo does not call this handler again.
        /// </summary>
        private void iconsCombo_SelectionChangeCommittedd(object sender, EventArgs e)
        {
            if (iconsCombo.SelectedIndex == -1) return;

            IconItem selected = iconsCombo.SelectedItem as IconItem;
            if (selected.Type == IconType.Selector)
            {
                // If the user cancels the file dialog, the method returns before rebuilding the
                // list, so the current icon and iconPath stay as they were.
                using (var openFileDialog = new OpenFileDialog())
                {
                    var filter = Tr("PNG files") + "|*.png|" + Tr("BMP files") + "|*.bmp|" + Tr("JPEG files") + "|*.jpg;*.jpeg|" + Tr("All files") + "|*.*";
                    openFileDialog.Filter = filter;
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                        return;
                    LoadIcon(openFileDialog.FileName);
                    UpdateIconsCombo(macroToEdit);
                }
            }
            else if (selected.Type == IconType.Default)
            {
                // Rebuilds only when something other than the default was chosen; when iconPath is
                // already null or empty there is nothing to reset.
                if (!string.IsNullOrEmpty(iconPath))
                {
                    LoadIcon(null);
                    UpdateIconsCombo(macroToEdit);
                }
            }
            else
            {
                if (selected.Type == IconType.Green)
                {
                    // Colour choices only set the marker; the image itself comes from the colour
                    // item in the list, not from LoadIcon.
                    iconPath = "@green";
                    UpdateIconsCombo(macroToEdit);
                }
                else if (selected.Type == IconType.Blue)
                {
                    iconPath = "@blue";
                    UpdateIconsCombo(macroToEdit);
                }
                else if (selected.Type == IconType.Red)
                {
                    iconPath = "@red";
                    UpdateIconsCombo(macroToEdit);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            // icon is the only image this form loads from disk itself, so it is disposed here
            // whatever the value of disposing.
            icon?.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components;
        private Panel standardPanel;
        private TextBox nameTextBox;
        private Label moduleLabel;
        private Label nameLabel;
        private Button cancelButton;
        private Button okButton;
        private Label label1;
        private ComboBox selectingModuleComboBox;
        private ComboBox comboBoxAccess;
        private Label labelAccess;
        private Label forkLabel;
        private ForkComboBox forkComboBox1;
        private Panel panel1;
        private Panel variantPanel;
        private TextBox tooltipText;
        private Label tooltipLabel;
        private ComboBoxWithImages iconsCombo;
        private Panel releaseDataPanel;
        private Label releaseDataLabel;
        private CheckBox releaseDataCheckBox;

        /// <summary>
        /// Setup code for the controls. The Location values show the top-docked panels stacked as
        /// standardPanel, variantPanel, releaseDataPanel, with the button panel docked at the
        /// bottom. Label texts set here are replaced by Retranslate.
        /// </summary>
        private void InitializeComponent()
        {
            standardPanel = new Panel();
            iconsCombo = new ComboBoxWithImages();
            tooltipText = new TextBox();
            tooltipLabel = new Label();
            comboBoxAccess = new ComboBox();
            labelAccess = new Label();
            selectingModuleComboBox = new ComboBox();
            label1 = new Label();
            nameTextBox = new TextBox();
            moduleLabel = new Label();
            nameLabel = new Label();
            forkLabel = new Label();
            cancelButton = new Button();
            okButton = new Button();
            panel1 = new Panel();
            variantPanel = new Panel();
            releaseDataPanel = new Panel();
            releaseDataCheckBox = new CheckBox();
            releaseDataLabel = new Label();
            forkComboBox1 = new ForkComboBox();
            standardPanel.SuspendLayout();
            panel1.SuspendLayout();
            variantPanel.SuspendLayout();
            releaseDataPanel.SuspendLayout();
            SuspendLayout();
            //
            // standardPanel
            //
            standardPanel.AutoSize = true;
            standardPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            standardPanel.Controls.Add(iconsCombo);
            standardPanel.Controls.Add(tooltipText);
            standardPanel.Controls.Add(tooltipLabel);
            standardPanel.Controls.Add(comboBoxAccess);
            standardPanel.Controls.Add(labelAccess);
            standardPanel.Controls.Add(selectingModuleComboBox);
            standardPanel.Controls.Add(label1);
            standardPanel.Controls.Add(nameTextBox);
            standardPanel.Controls.Add(moduleLabel);
            standardPanel.Controls.Add(nameLabel);
            standardPanel.Dock = DockStyle.Top;
            standardPanel.Location = new Point(0, 0);
            standardPanel.MinimumSize = new Size(419, 157);
            standardPanel.Name = "standardPanel";
            standardPanel.Padding = new Padding(10);
            standardPanel.Size = new Size(476, 196);
            standardPanel.TabIndex = 0;
            //
            // iconsCombo
            //
            iconsCombo.DrawMode = DrawMode.OwnerDrawFixed;
            iconsCombo.DrawOnlyTitle = true;
            iconsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            iconsCombo.FormattingEnabled = true;
            iconsCombo.ItemHeight = 50;
            iconsCombo.Location = new Point(114, 127);
            iconsCombo.Name = "iconsCombo";
            iconsCombo.Size = new Size(333, 56);
            iconsCombo.TabIndex = 12;
            iconsCombo.SelectionChangeCommitted += iconsCombo_SelectionChangeCommittedd;
            //
            // tooltipText
            //
            tooltipText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tooltipText.Location = new Point(114, 51);
            tooltipText.Name = "tooltipText";
            tooltipText.Size = new Size(343, 20);
            tooltipText.TabIndex = 3;
            //
            // tooltipLabel
            //
            tooltipLabel.AutoSize = true;
            tooltipLabel.BackColor = Color.Transparent;
            tooltipLabel.Location = new Point(22, 54);
            tooltipLabel.Name = "tooltipLabel";
            tooltipLabel.Size = new Size(42, 13);
            tooltipLabel.TabIndex = 2;
            tooltipLabel.Text = "Tooltip:";
            //
            // comboBoxAccess
            //
            comboBoxAccess.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxAccess.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAccess.FormattingEnabled = true;
            comboBoxAccess.Items.AddRange(new object[] { "Public", "Private" });
            comboBoxAccess.Location = new Point(114, 103);
            comboBoxAccess.Margin = new Padding(4);
            comboBoxAccess.Name = "comboBoxAccess";
            comboBoxAccess.Size = new Size(343, 21);
            comboBoxAccess.TabIndex = 7;
            //
            // labelAccess
            //
            labelAccess.AutoSize = true;
            labelAccess.BackColor = Color.Transparent;
            labelAccess.Location = new Point(22, 106);
            labelAccess.Name = "labelAccess";
            labelAccess.Size = new Size(45, 13);
            labelAccess.TabIndex = 6;
            labelAccess.Text = "Access:";
            //
            // selectingModuleComboBox
            //
            selectingModuleComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            selectingModuleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            selectingModuleComboBox.FormattingEnabled = true;
            selectingModuleComboBox.Location = new Point(114, 76);
            selectingModuleComboBox.Name = "selectingModuleComboBox";
            selectingModuleComboBox.Size = new Size(343, 21);
            selectingModuleComboBox.TabIndex = 5;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.Location = new Point(22, 130);
            label1.Name = "label1";
            label1.Size = new Size(31, 13);
            label1.TabIndex = 8;
            label1.Text = "Icon:";
            //
            // nameTextBox
            //
            nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            nameTextBox.Location = new Point(114, 25);
            nameTextBox.Name = "nameTextBox";
            nameTextBox.Size = new Size(343, 20);
            nameTextBox.TabIndex = 1;
            //
            // moduleLabel
            //
            moduleLabel.AutoSize = true;
            moduleLabel.BackColor = Color.Transparent;
            moduleLabel.Location = new Point(22, 79);
            moduleLabel.Name = "moduleLabel";
            moduleLabel.Size = new Size(45, 13);
            moduleLabel.TabIndex = 4;
            moduleLabel.Text = "Module:";
            //
            // nameLabel
            //
            nameLabel.AutoSize = true;
            nameLabel.BackColor = Color.Transparent;
            nameLabel.Location = new Point(22, 28);
            nameLabel.Name = "nameLabel";
            nameLabel.Size = new Size(38, 13);
            nameLabel.TabIndex = 0;
            nameLabel.Text = "Name:";
            //
            // forkLabel
            //
            forkLabel.AutoSize = true;
            forkLabel.Location = new Point(22, 9);
            forkLabel.Name = "forkLabel";
            forkLabel.Size = new Size(52, 13);
            forkLabel.TabIndex = 0;
            forkLabel.Text = "Fork port:";
            //
            // cancelButton
            //
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.AutoSize = true;
            cancelButton.BackColor = SystemColors.Control;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(389, 13);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "&Cancel";
            cancelButton.UseVisualStyleBackColor = false;
            //
            // okButton
            //
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.AutoSize = true;
            okButton.BackColor = SystemColors.Control;
            okButton.Location = new Point(308, 13);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 0;
            okButton.Text = "&OK";
            okButton.UseVisualStyleBackColor = false;
            okButton.Click += okButton_Click;
            //
            // panel1
            //
            panel1.AutoSize = true;
            panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel1.BackColor = SystemColors.ControlDark;
            panel1.Controls.Add(okButton);
            panel1.Controls.Add(cancelButton);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 287);
            panel1.Margin = new Padding(0, 20, 0, 0);
            panel1.MinimumSize = new Size(419, 44);
            panel1.Name = "panel1";
            panel1.Size = new Size(476, 44);
            panel1.TabIndex = 2;
            //
            // variantPanel
            //
            variantPanel.AutoSize = true;
            variantPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            variantPanel.Controls.Add(forkLabel);
            variantPanel.Controls.Add(forkComboBox1);
            variantPanel.Dock = DockStyle.Top;
            variantPanel.Location = new Point(0, 196);
            variantPanel.MinimumSize = new Size(419, 46);
            variantPanel.Name = "variantPanel";
            variantPanel.Size = new Size(476, 46);
            variantPanel.TabIndex = 1;
            //
            // releaseDataPanel
            //
            releaseDataPanel.AutoSize = true;
            releaseDataPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            releaseDataPanel.Controls.Add(releaseDataCheckBox);
            releaseDataPanel.Controls.Add(releaseDataLabel);
            releaseDataPanel.Dock = DockStyle.Top;
            releaseDataPanel.Location = new Point(0, 242);
            releaseDataPanel.MinimumSize = new Size(419, 23);
            releaseDataPanel.Name = "releaseDataPanel";
            releaseDataPanel.Size = new Size(476, 25);
            releaseDataPanel.TabIndex = 2;
            //
            // releaseDataCheckBox
            //
            releaseDataCheckBox.Location = new Point(114, 0);
            releaseDataCheckBox.Name = "releaseDataCheckBox";
            releaseDataCheckBox.Size = new Size(343, 22);
            releaseDataCheckBox.TabIndex = 2;
            releaseDataCheckBox.Text = "(if checked, filters' output data are released after last iteration)";
            releaseDataCheckBox.TextAlign = ContentAlignment.MiddleRight;
            releaseDataCheckBox.UseVisualStyleBackColor = true;
            //
            // releaseDataLabel
            //
            releaseDataLabel.AutoSize = true;
            releaseDataLabel.Location = new Point(22, 3);
            releaseDataLabel.Name = "releaseDataLabel";
            releaseDataLabel.Size = new Size(90, 13);
            releaseDataLabel.TabIndex = 0;
            releaseDataLabel.Text = "Optimize Memory:";
            //
            // forkComboBox1
            //
            forkComboBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            forkComboBox1.Location = new Point(114, 6);
            forkComboBox1.Name = "forkComboBox1";
            forkComboBox1.Size = new Size(343, 21);
            forkComboBox1.TabIndex = 1;
            //
            // MacrofilterDlg
            //
            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = cancelButton;
            ClientSize = new Size(476, 331);
            Controls.Add(releaseDataPanel);
            Controls.Add(variantPanel);
            Controls.Add(panel1);
            Controls.Add(standardPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(482, 39);
            Name = "MacrofilterDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Macrofilter";
            standardPanel.ResumeLayout(false);
            standardPanel.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            variantPanel.ResumeLayout(false);
            variantPanel.PerformLayout();
            releaseDataPanel.ResumeLayout(false);
            releaseDataPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Carries an IconType so the handlers and UpdateIconsCombo can find an entry by its role
        /// instead of by its caption or position.
        /// </summary>
        public class IconItem : ComboBoxWithImages.ImageItem
        {
            public IconType Type { get; set; }

            public IconItem(Image image, string header, IconType type) : base(image, header, "")
            {
                Type = type;
            }

            public IconItem(Image image, string header, string description, IconType type) : base(image, header, description)
            {
                Type = type;
            }
        }

        /// <summary>
        /// The numeric values do not set item order; UpdateIconsCombo decides the order and finds
        /// entries by Type.
        /// </summary>
        public enum IconType
        {
            Custom = 0,
            Default = 1,
            Red = 2,
            Green = 3,
            Blue = 4,
            Selector = 5,
        }
    }
}
