/*
 * Shows a modal dialog that lists program modules, local user filter libraries and non-server-page
 * attachments as checkable items in three categories, each seeded from that object's current flag.
 * While the user toggles items, Export stays enabled only if some module is checked. An unchecked
 * module whose macrofilters are instantiated inside checked modules gets a warning icon and a
 * hover tooltip. Clicking Export writes the check states back to the model objects. Closing with
 * OK then checks those written flags for completeness and may ask for confirmation, while
 * ProjectId exposes the chosen project number to the caller.
 */
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace WelreVio.Source.MainWindow
{
    /// <summary>
    /// A dialog enabling excluding some programs from exporting
    /// </summary>
    public sealed class ExcludeModules : Form, ITranslatableControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcludeModules"/> class.
        /// </summary>
        /// <param name="programModel">Program model holding the modules.</param>
        public ExcludeModules(Program.ProgramModel programModel, LocalUserFiltersManager userFiltersManager, Program.RuntimeExecutableSettings executableSettings)
        {
            // Only the model is validated here; the filters manager and settings are read directly
            // further down.
            if (programModel == null)
                throw new ArgumentNullException();
            this.programModel = programModel;
            this.userFiltersManager = userFiltersManager;
            this.executableSettings = executableSettings;
            InitializeComponent();
            // Runs after InitializeComponent so the DPI-scaled values replace the designer's fixed
            // padding and margin.
            lblProjID.Padding = TallaRo.Controls.HighDPIHelper.Rescale(new Padding(0, 10, 0, 10));
            nudProjectId.Margin = TallaRo.Controls.HighDPIHelper.Rescale(new Padding(3, 6, 3, 3));
            Retranslate();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Translator.Tr("Select modules to embed in runtime executable."));
            bool anyUserFilter= userFiltersManager.LocalUserFiltersLibraries.Any();
            // When Attachments is null the ?. yields null and "== true" turns it into false;
            // server pages are skipped to match the filter used when populating the list.
            bool anyAttachment = programModel.Attachments?.Files.Any(a => !a.IsServerPage) == true;
            if (anyUserFilter)
                sb.AppendLine(Translator.Tr("Select user filters to deploy to the runtime executable directory."));
            if (anyAttachment)
                sb.AppendLine(Translator.Tr("Select attachments, the program is dependent from, to deploy to the runtime executable directory."));
            // The text gets one extra line per category that will actually appear in the list.
            infoLabel.Text = sb.ToString();

            // The designer sets the range to 0 through int.MaxValue, and NumericUpDown throws if
            // the assigned value falls outside it.
            nudProjectId.Value = executableSettings.ProjectId;

            // Turns off the sorting the designer enabled, so the category order and the main-first
            // order from PopulateCheckBoxList are kept.
            modulesListBox.SortCategories = false;
            modulesListBox.SortItemsInCategories = false;

            PopulateCheckBoxList();
            
            AdjustAdvancedText();

            modulesListBox.PaintItem += ModulesListBox_PaintItem;
            modulesListBox.CheckStateChanged += ModulesListBox_CheckStateChanged;
            modulesListBox.MouseMove += ModulesListBox_MouseMove;
        }

        /// <summary>
        /// Covers every visual variant of an unchecked box, including the disabled state used for
        /// unloaded modules.
        /// </summary>
        bool IsUncheckedState(CheckBoxState state)
        {
            return state == CheckBoxState.UncheckedDisabled
                || state == CheckBoxState.UncheckedHot
                || state == CheckBoxState.UncheckedPressed
                || state == CheckBoxState.UncheckedNormal;
        }

        /// <summary>
        /// Hit-tests each item under the pointer; the flag stops SetToolTip being called again on
        /// every move while the pointer stays over a warned item, and any other position clears the
        /// tooltip.
        /// </summary>
        private void ModulesListBox_MouseMove(object sender, MouseEventArgs e)
        {
            bool reset = true;
            foreach (var curr in modulesListBox.Items.OfType<Controls.RadioListBox.IContentItem>())
                if (curr.Bounds.Contains(e.Location))
                {
                    if (IsUncheckedState(modulesListBox.GetItemCheckState(curr.Tag))
                        && curr.Tag is Program.ProgramModule
                        && IsModuleRequired(curr.Tag as Program.ProgramModule))
                    {
                        if (!displayingModuleWarning)
                        {
                            toolTip1.SetToolTip(modulesListBox, Translator.Tr("Macrofilters defined in this module are used in the modules marked for export."));
                            displayingModuleWarning = true;
                        }
                        reset = false;
                    }
                }

            if (reset)
            {
                toolTip1.RemoveAll();
                displayingModuleWarning = false;
            }
        }

        private void ModulesListBox_CheckStateChanged(object tag, CheckBoxState state)
        {
            // User filters and attachments do not count, so checking only those still leaves
            // Export disabled.
            buttonExport.Enabled = modulesListBox.CheckedObjects.OfType<Program.ProgramModule>().Any();
        }

        private void ModulesListBox_PaintItem(object sender, Controls.CheckListBox.PaintCheckboxItemEventArgs e)
        {
            if (IsUncheckedState(e.CheckedState))
            {
                if (e.Tag is Program.ProgramModule && IsModuleRequired(e.Tag as Program.ProgramModule))
                {
                    // The icon is placed just right of the measured name; for example, text
                    // starting at x=20 that measures 80 pixels puts the icon at x=100, aligned to
                    // the row top.
                    Size textSize = TextRenderer.MeasureText(e.Graphics, (e.Tag as Program.ProgramModule).Name, modulesListBox.Font);

                    Bitmap arrow = Resources.ProgramEditor.warning_16px;
                    e.Graphics.DrawImage(arrow,
                        new Rectangle(e.TextRect.Left + textSize.Width, e.Bounds.Top,
                        arrow.Width, arrow.Height));
                }
            }
        }

        private void PopulateCheckBoxList()
        {
            // The main module comes first; unloaded modules get a disabled unchecked box, so they
            // can never be selected.
            foreach (var module in programModel.ModulesWithMain.OrderBy(m => m, new ModulesComparer()))
            {
                CheckBoxState state;
                if (!module.IsLoaded)
                    state = CheckBoxState.UncheckedDisabled;
                else
                    state = module.ExcludeFromExecutable ? CheckBoxState.UncheckedNormal : CheckBoxState.CheckedNormal;
                modulesListBox.AddItem(module, Translator.Tr("Embedded Modules"), state,
                    m => (m as Program.ProgramModule).Name);
            }

            foreach (var uf in userFiltersManager.LocalUserFiltersLibraries)
            {
                // The checkbox shows the inverse of PreventDeploy: checked means the library will
                // be deployed.
                modulesListBox.AddItem(uf, Translator.Tr("Deployed User Filters"),
                        uf.PreventDeploy ? CheckBoxState.UncheckedNormal : CheckBoxState.CheckedNormal,
                        m => (m as UserFiltersLibraryInfo).LibraryName);
            }

            // Without an attachments collection the attachments category is never created.
            if (programModel.Attachments != null)
                foreach (var attachment in programModel.Attachments.Files.Where(a => !a.IsServerPage))
                {
                    modulesListBox.AddItem(attachment, Translator.Tr("Deployed Attachments"),
                            attachment.Deploy ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal,
                            at => (at as Program.Attachment).Name);
                }
        }

        /// <summary>
        /// The Export button also has DialogResult OK, so this handler writes the flags before
        /// OnClosing reads them.
        /// </summary>
        private void ExportButtonClick(object sender, EventArgs e)
        {
            var selected = modulesListBox.CheckedObjects.OfType<Program.ProgramModule>();
            // Every module not checked is excluded, which includes unloaded modules because their
            // boxes are disabled and unchecked.
            foreach (var module in programModel.ModulesWithMain)
                module.ExcludeFromExecutable = !selected.Contains(module);

            if (programModel.Attachments != null)
            {
                var selectedAttachments = modulesListBox.CheckedObjects.OfType<Program.Attachment>();
                // Server-page attachments are never listed, so this loop sets their Deploy to
                // false.
                foreach (var att in programModel.Attachments.Files)
                    att.Deploy = selectedAttachments.Contains(att);
            }

            var selectedUF = modulesListBox.CheckedObjects.OfType<UserFiltersLibraryInfo>();
            foreach (var uf in userFiltersManager.LocalUserFiltersLibraries)
                uf.PreventDeploy = !selectedUF.Contains(uf);
        }

        /// <summary>
        /// Collects every macrofilter that is instantiated inside the macrofilters of the currently
        /// checked modules, without duplicates; it is recomputed on each access.
        /// </summary>
        private IEnumerable<Program.Macrofilter> ActiveMacrofilters
        {
            get
            {
                return modulesListBox.CheckedObjects.OfType<Program.ProgramModule>().SelectMany(module => module.Macrofilters)
                    .SelectMany(macro => macro.EnumerateInstances())
                    .Select(instance => instance.FilterType).OfType<Program.Macrofilter>()
                    .Distinct();
            }
        }

        private bool IsModuleRequired(Program.ProgramModule module)
        {
            // Example: if checked module A has a macrofilter containing an instance of macrofilter
            // M defined in module B, then B is required; IsModuleRequired reads ActiveMacrofilters
            // again for each macrofilter it tests.
            return module.Macrofilters.Any(macro => ActiveMacrofilters.Contains(macro));
        }

        /// <summary>
        /// Returns true if all exported modules are self contained.
        /// </summary>
        private bool CheckExportCompletness()
        {
            // Reads exclusion from the model flags but requirement from the current checks; with
            // no excluded modules All returns true.
            return programModel.ModulesWithMain.Where(module => module.ExcludeFromExecutable).All(module => !IsModuleRequired(module));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Closing through Cancel or any result other than OK skips the check entirely.
            if (!CheckExportCompletness() && DialogResult == DialogResult.OK)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Translator.Tr("Some of the unselected modules contain macrofilters that are used in other modules."));
                sb.AppendLine();
                sb.AppendLine(Translator.Tr("You will need to copy appropriate *.avlib files manually if you export modules in this state."));
                // Choosing Cancel in the warning sets e.Cancel, so the dialog stays open.
                e.Cancel = ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                {
                    Owner = this,
                    Header = Translator.Tr("Are you sure to export incomplete program?"),
                    Message = sb.ToString(),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Warning,
                    CustomOKText = Translator.Tr("&Export"),
                }) == DialogResult.Cancel;
            }

        }

        public void Retranslate()
        {
            headerLabel.Text = Translator.Tr("Define Runtime Executable");
            buttonExport.Text = Translator.Tr("Export");
            buttonCancel.Text = Translator.Tr("Cancel");
            lblPIDInfo.Text = Translator.Tr("The exported executable will require a license with the same Project ID.\nPlease contact your distributor to buy a unique Project ID.");
            lblProjID.Text = Translator.Tr("Project ID:");
            // Rebuilds the advanced button text in the current language.
            AdjustAdvancedText();
        }

        /// <summary>
        /// The cast cannot overflow because the designer caps the control at int.MaxValue.
        /// </summary>
        public int ProjectId => (int)nudProjectId.Value;

        /// <summary>
        /// Orders modules first and anything else after them, main modules before the rest, then by
        /// name through the natural sort comparer.
        /// </summary>
        private class ModulesComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                // The as casts turn non-module objects into null, so they fall under the null
                // rules below and sort last.
                return Compare(x as Program.ProgramModule, y as Program.ProgramModule);
            }

            public int Compare(Program.ProgramModule x, Program.ProgramModule y)
            {
                if(x == y)
                    return 0;

                if (x == null && y != null)
                    return 1;

                if (x != null && y == null)
                    return -1;

                // Example: a main module compared with any non-main module returns -1 whatever
                // their names.
                if (x.IsMain && !y.IsMain)
                    return -1;

                if (!x.IsMain && y.IsMain)
                    return 1;

                return naturalSortComparer.Compare(x.Name, y.Name);
            }

            NaturalSortComparer naturalSortComparer = new NaturalSortComparer(true);
        }

        private void ExcludeModules_HelpRequested(object sender, EventArgs hlpevent)
        {
            // Handles both the title-bar help button and the F1 help request.
            TallaRoHelp.Show("user_interface/ExecutorApplication.html");
        }

        Program.ProgramModel programModel;
        LocalUserFiltersManager userFiltersManager;
        WelreVio.Program.RuntimeExecutableSettings executableSettings;

        /// <summary>
        /// True while the module warning tooltip is set on the list box.
        /// </summary>
        bool displayingModuleWarning = false;

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // The project ID row starts hidden, so the first click shows it.
            fPanelProjectId.Visible = !fPanelProjectId.Visible;
            AdjustAdvancedText();
        }

        private void AdjustAdvancedText()
        {
            var visible = fPanelProjectId.Visible;
            // The glyph is « while the options are shown and » while they are hidden.
            btnAdvanced.Text = string.Format(Translator.Tr("Advanced Options {0}"), visible ? '«' : '»');
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it also disposes the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds a single-column table with six rows: header, info text, item list, advanced
        /// button, the hidden project ID row and the button bar; AcceptButton and CancelButton map
        /// Enter and Esc to Export and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.buttonCancel = new Button();
            this.buttonExport = new Button();
            this.infoLabel = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.panel1 = new Panel();
            this.headerPanel = new Panel();
            this.headerLabel = new Label();
            this.messagePanel = new Panel();
            this.panel2 = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.fPanelProjectId = new FlowLayoutPanel();
            this.lblProjID = new Label();
            this.nudProjectId = new NumericUpDown();
            this.lblPIDInfo = new Label();
            this.btnAdvanced = new Button();
            this.modulesListBox = new Controls.CheckListBox();
            this.panel1.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.messagePanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.fPanelProjectId.SuspendLayout();
            ((ISupportInitialize)(this.nudProjectId)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(458, 18);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonExport
            // 
            this.buttonExport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonExport.DialogResult = DialogResult.OK;
            this.buttonExport.Location = new Point(377, 18);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new Size(75, 23);
            this.buttonExport.TabIndex = 0;
            this.buttonExport.Text = "&Export";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new EventHandler(this.ExportButtonClick);
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.BackColor = Color.Transparent;
            this.infoLabel.Location = new Point(18, 18);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Padding = new Padding(10);
            this.infoLabel.Size = new Size(252, 33);
            this.infoLabel.TabIndex = 8;
            this.infoLabel.Text = "Select modules to embed in runtime executable.";
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.ControlDark;
            this.panel1.Controls.Add(this.buttonExport);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 474);
            this.panel1.Margin = new Padding(0);
            this.panel1.MinimumSize = new Size(500, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(544, 53);
            this.panel1.TabIndex = 12;
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = Color.White;
            this.headerPanel.Controls.Add(this.headerLabel);
            this.headerPanel.Location = new Point(0, 0);
            this.headerPanel.Margin = new Padding(0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new Size(544, 54);
            this.headerPanel.TabIndex = 13;
            // 
            // headerLabel
            // 
            this.headerLabel.BackColor = Color.Transparent;
            this.headerLabel.Dock = DockStyle.Fill;
            this.headerLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.headerLabel.ForeColor = Color.DimGray;
            this.headerLabel.Location = new Point(0, 0);
            this.headerLabel.Margin = new Padding(3);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Padding = new Padding(20, 0, 20, 5);
            this.headerLabel.Size = new Size(544, 54);
            this.headerLabel.TabIndex = 1;
            this.headerLabel.Text = "Define Runtime Executable";
            this.headerLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // messagePanel
            // 
            this.messagePanel.AutoSize = true;
            this.messagePanel.BackColor = Color.White;
            this.messagePanel.Controls.Add(this.infoLabel);
            this.messagePanel.Dock = DockStyle.Fill;
            this.messagePanel.Location = new Point(0, 54);
            this.messagePanel.Margin = new Padding(0);
            this.messagePanel.MaximumSize = new Size(550, 0);
            this.messagePanel.MinimumSize = new Size(400, 0);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Padding = new Padding(15);
            this.messagePanel.Size = new Size(544, 66);
            this.messagePanel.TabIndex = 14;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.modulesListBox);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 123);
            this.panel2.MinimumSize = new Size(490, 280);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(5);
            this.panel2.Size = new Size(538, 280);
            this.panel2.TabIndex = 15;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.headerPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.messagePanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.fPanelProjectId, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.btnAdvanced, 0, 3);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(544, 523);
            this.tableLayoutPanel1.TabIndex = 16;
            // 
            // fPanelProjectId
            // 
            this.fPanelProjectId.AutoSize = true;
            this.fPanelProjectId.Controls.Add(this.lblProjID);
            this.fPanelProjectId.Controls.Add(this.nudProjectId);
            this.fPanelProjectId.Controls.Add(this.lblPIDInfo);
            this.fPanelProjectId.Location = new Point(3, 438);
            this.fPanelProjectId.Name = "fPanelProjectId";
            this.fPanelProjectId.Size = new Size(533, 33);
            this.fPanelProjectId.TabIndex = 16;
            this.fPanelProjectId.Visible = false;
            // 
            // lblProjID
            // 
            this.lblProjID.AutoSize = true;
            this.lblProjID.Location = new Point(3, 0);
            this.lblProjID.Name = "lblProjID";
            this.lblProjID.Size = new Size(57, 33);
            this.lblProjID.TabIndex = 0;
            this.lblProjID.Text = "Project ID:";
            // 
            // nudProjectId
            // 
            this.nudProjectId.Location = new Point(66, 6);
            this.nudProjectId.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.nudProjectId.Name = "nudProjectId";
            this.nudProjectId.Size = new Size(120, 20);
            this.nudProjectId.TabIndex = 1;
            // 
            // lblPIDInfo
            // 
            this.lblPIDInfo.AutoSize = true;
            this.lblPIDInfo.Font = new Font("Microsoft Sans Serif", 7.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblPIDInfo.Location = new Point(192, 0);
            this.lblPIDInfo.Name = "lblPIDInfo";
            this.lblPIDInfo.Size = new Size(338, 26);
            this.lblPIDInfo.TabIndex = 2;
            this.lblPIDInfo.Text = "The exported executable will require a license with the same Project ID.\nPlease contact your distributor to buy a unique Project ID.";
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AutoSize = true;
            this.btnAdvanced.Location = new Point(6, 409);
            this.btnAdvanced.Margin = new Padding(6, 3, 3, 3);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new Size(124, 23);
            this.btnAdvanced.TabIndex = 17;
            this.btnAdvanced.Text = "Advanced";
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new EventHandler(this.btnAdvanced_Click);
            // 
            // modulesListBox
            // 
            this.modulesListBox.BackColor = SystemColors.Window;
            this.modulesListBox.Border = Border3DStyle.Sunken;
            this.modulesListBox.Dock = DockStyle.Fill;
            this.modulesListBox.Location = new Point(5, 5);
            this.modulesListBox.Name = "modulesListBox";
            this.modulesListBox.Size = new Size(528, 270);
            this.modulesListBox.SortCategories = true;
            this.modulesListBox.SortItemsInCategories = true;
            this.modulesListBox.TabIndex = 11;
            this.modulesListBox.Text = "checkListBox1";
            // 
            // ExcludeModules
            // 
            this.AcceptButton = this.buttonExport;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(544, 523);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExcludeModules";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "WelreVio";
            this.HelpButtonClicked += new CancelEventHandler(this.ExcludeModules_HelpRequested);
            this.HelpRequested += new HelpEventHandler(this.ExcludeModules_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.fPanelProjectId.ResumeLayout(false);
            this.fPanelProjectId.PerformLayout();
            ((ISupportInitialize)(this.nudProjectId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private IContainer components;
        private Button buttonCancel;
        private Button buttonExport;
        private Label infoLabel;
        /// <summary>
        /// Item tags are the model objects themselves, which the export and warning code read back
        /// by type.
        /// </summary>
        private Controls.CheckListBox modulesListBox;
        private ToolTip toolTip1;
        private Panel panel1;
        private Panel headerPanel;
        private Label headerLabel;
        private Panel messagePanel;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel fPanelProjectId;
        private Label lblProjID;
        private NumericUpDown nudProjectId;
        private Label lblPIDInfo;
        private Button btnAdvanced;
    }
}
