/*
 * Runs a dialog that adds a formula input to an ExpressionRepoItem or edits an existing one. The
 * constructor chooses add or edit mode from whether an ExpressionInput is passed, fills the name
 * and type fields, and enables OK only while the name is non-empty and the type combo holds a
 * valid type. On OK, Apply either checks the name and adds a new input, or validates the type
 * change through UserActionValidator. It then optionally rewrites references in the output
 * formulas and sets the name and type inside a change transaction. InitTypeSelection swaps the
 * type combo for a TypeSelector whose picks are written back into the combo, so the combo always
 * holds the type that is read.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using ZENLEVIO.Forms;
using ZENLEVIO.Common;
using ScintillaNET;
using WelreVio.Expressions;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Controls.ProgramEditor.Dialogs
{
    internal class ExpressionInputForm : Form
    {
        #region PRIVATE FIELDS
        /// <summary>
        /// Item that receives new inputs and whose outputs' formulas are scanned and rewritten when
        /// an input is renamed.
        /// </summary>
        private ExpressionRepoItem expressionRepoItem;
        /// <summary>
        /// Passed to UserActionValidator when an existing input is edited; the constructor rejects
        /// null.
        /// </summary>
        private IProgramProblemVisualizer problemVisualizer;

        private IContainer components;
        protected System.Windows.Forms.TextBox nameTextBox;
        protected Label typeLabel;
        protected Label nameLabel;
        protected TypeSelector typeSelector;
        protected TypeComboBox typeComboBox;
        protected TableLayoutPanel contentPanel;
        protected FlowLayoutPanel buttonsPanel;
        protected Button cancelButton;
        protected Button okButton;
        protected TypeComboBoxWarning typeComboBoxWarning1;
        protected Label selectorTypeLabel;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Reading this while the combo text is not a valid type shows a warning box and returns
        /// null, so every read can open a dialog.
        /// </summary>
        public string SelectedTypeName
        {
            get
            {
                if (typeComboBox.IsTypeValid)
                {
                    return typeComboBox.Text;
                }
                MessageBox.Show(this, "", Translator.Tr("Incorrect type"), Translator.Tr("Type {0} is not a valid type.", typeComboBox.Text),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            set
            {
                typeComboBox.Text = value;
            }
        }

        /// <summary>
        /// Same rule as SelectedTypeName: an invalid type gives a warning box and null. Apply reads
        /// this only after OK was enabled, which already required a valid type.
        /// </summary>
        public PinDataType DataType
        {
            get
            {
                if (typeComboBox.IsTypeValid)
                {
                    return typeComboBox.Type;
                }

                MessageBox.Show(this, "", Translator.Tr("Incorrect type"), Translator.Tr("Type {0} is not a valid type.", typeComboBox.Text),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            set
            {
                // A null type clears the combo text.
                typeComboBox.Text = (value != null ? value.GetTypeName() : String.Empty);
            }
        }

        public string PortName
        {
            get
            {
                return nameTextBox.Text;
            }
            set
            {
                nameTextBox.Text = value;
            }
        }
        /// <summary>
        /// Null means add mode; after a successful Apply in add mode it holds the newly created
        /// input.
        /// </summary>
        public ExpressionInput ExpressionInput { get; set; }
        #endregion

        #region PUBLIC METHODS

        public ExpressionInputForm(ExpressionRepoItem expressionRepoItem, IEnumerable<string> commonTypes,
            IEnumerable<string> garmetraTypes, IEnumerable<string> userTypes, IProgramProblemVisualizer problemVisualizer,
            ExpressionInput expressionInput = null, string suggestedName = "")
        {
            // Must run first, because every control field used below is created here.
            InitializeComponent();

            typeComboBoxWarning1.TargetName = Translator.Tr("a Formula Input");

            this.expressionRepoItem = expressionRepoItem;
            this.problemVisualizer = problemVisualizer ?? throw new ArgumentNullException(nameof(problemVisualizer));

            typeComboBox.PopulateTypes(commonTypes, garmetraTypes, userTypes);

            ExpressionInput = expressionInput;
            if (expressionInput != null)
            {
                Text = Translator.Tr("Edit Formula Input");

                PortName = expressionInput.Name;
                // In edit mode the existing type is shown through its ToString text.
                SelectedTypeName = expressionInput.Type.ToString();
            }
            else
            {
                Text = Translator.Tr("Add Formula Input");

                PortName = suggestedName;
            }
            
            // Runs after the name is set, so the selection covers the part after an "in"/"out"
            // prefix.
            SelectName();
            // Sets the initial OK state from the prefilled name and type.
            RefreshOkButton();

            // Subscribed only after the initial values are in place.
            typeSelector.TypeSelected += typeSelector_TypeSelected;
            
            Translate();
        }

        /// <summary>
        /// Replaces the free-text type combo with a TypeSelector. DataType is set first so the
        /// hidden combo still holds a type for the OK check and for Apply. The selector's detail
        /// level depends on whether the user level is Basic.
        /// </summary>
        public void InitTypeSelection(PinDataType dataType, PinDataType fullDataType)
        {
            // Set automatic type
            DataType = dataType;

            // Swap typecombobox by typeselector
            typeComboBox.Visible = false;
            typeComboBoxWarning1.Visible = false;
            typeLabel.Visible = false;
            bool beginnerUser = AVSSettings.Instance.UserLevel == UserLevel.Basic;
            typeSelector.InitType(fullDataType, dataType, beginnerUser);
            typeSelector.Visible = true;
            selectorTypeLabel.Visible = true;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Copies the selector's choice into the hidden combo, which stays the only source read by
        /// DataType and by the OK-button check.
        /// </summary>
        private void typeSelector_TypeSelected(object sender, EventArgs e)
        {
            typeComboBox.Text = typeSelector.GetSelectedType().GetTypeName();
        }

        /// <summary>
        /// The optional parameters let this serve directly as the name box's TextChanged handler
        /// and also be called without arguments.
        /// </summary>
        private void RefreshOkButton(object sender = null, EventArgs e = null)
        {
            okButton.Enabled = !String.IsNullOrEmpty(nameTextBox.Text) && typeComboBox.IsTypeValid;
        }

        /// <summary>
        /// Focuses the name box and selects the text after an "in" or "out" prefix. For example,
        /// "inValue" selects from index 2 with length 5, giving "Value". For plain "in", an empty
        /// selection is placed at index 2.
        /// </summary>
        private void SelectName()
        {
            nameTextBox.Focus();
            if (nameTextBox.Text.StartsWith("in"))
            {
                nameTextBox.Select(2, nameTextBox.Text.Length - 2);
            }
            else if (nameTextBox.Text.StartsWith("out"))
            {
                nameTextBox.Select(3, nameTextBox.Text.Length - 3);
            }
        }

        private void Translate()
        {
            okButton.Text = Translator.Tr("OK");
            cancelButton.Text = Translator.Tr("Cancel");

            nameLabel.Text = String.Format("{0}:", Translator.Tr("Name")); 
            typeLabel.Text = String.Format("{0}:", Translator.Tr("Type")); 
        }

        /// <summary>
        /// The dialog stays open when Apply fails, so the user can correct the input.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (Apply())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private bool SelectNextControl()
        {
            // Moves focus forward from the active control, including controls without a tab stop
            // and controls in nested containers, without wrapping around.
            return SelectNextControl(this.ActiveControl, true, false, true, false);
        }

        /// <summary>
        /// Enter jumps to OK when it is enabled, otherwise to the type combo, where the missing or
        /// invalid type must be fixed.
        /// </summary>
        private void nameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (okButton.Enabled)
                {
                    okButton.Select();
                }
                else
                {
                    typeComboBox.Select();
                }
            }
        }

        private void typeComboBox_TypeChanged(object sender, EventArgs e)
        {
            RefreshOkButton();
        }

        private void typeComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to OK but marks the key handled only when OK is enabled; otherwise
            // the combo still receives it.
            if (e.KeyData == Keys.Return)
            {
                okButton.Select();
                e.Handled = okButton.Enabled;
            }
        }

        /// <summary>
        /// Returns false to keep the dialog open. Any exception, including one from name validation
        /// or adding the input, is shown as a warning with its message.
        /// </summary>
        private bool Apply()
        {
            try
            {
                if (ExpressionInput == null)
                {
                    if (IsNameAlreadyUsed())
                    {
                        return false;
                    }
                    ExpressionInput = expressionRepoItem.AddInput(PortName, DataType);
                }
                else
                {
                    ExpressionInput.ValidateName(PortName);

                    // The callback applies the new type to a sibling so the validator can list the
                    // connections and array-sync problems it would cause. If the user declines,
                    // nothing is changed.
                    if (!UserActionValidator.ValidateAction(problemVisualizer, this, ExpressionInput,
                        sibling =>
                        {
                            sibling.Type = DataType;
                        },
                        Translator.Tr("Changing type of the input will cause the invalidation of the connections listed below."),
                        AVSSettings.Instance.Options.ProgramEditorSettings.CheckArraySyncProblemsDuringEdition,
                        Translator.Tr("After changing type of the input, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."))
                    )
                    {
                        return false;
                    }

                    string prevName = ExpressionInput.Name;
                    // Asked before the transaction opens, so the question box never appears while
                    // changes are pending.
                    bool confirmRename = AskForUpdatePortNameInFormula(prevName, PortName);

                    // Apply changes
                    ExpressionInput.ChangeService.BeginTransaction();
                    try
                    {
                        if (confirmRename)
                        {
                            // ExpressionInput.Name still holds the old name here, because it is
                            // assigned only after the formulas are rewritten.
                            UpdateFormulaNameOccurences(ExpressionInput.Name, PortName);
                        }
                        ExpressionInput.Name = PortName;
                        ExpressionInput.Type = DataType;
                    }
                    finally
                    {
                        // In finally so the transaction is closed even when setting the name or
                        // type throws.
                        ExpressionInput.ChangeService.EndTransaction();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "", Translator.Tr("Invalid expression input definition"), ex.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Lazily yields the use points in an output whose name matches exactly and
        /// case-sensitively; yields nothing when the output has no use-point list.
        /// </summary>
        private IEnumerable<VariableUsePoint> NameOccurences(ExpressionOutput output, string name)
        {
            if (output.VerificationResults.VariableUsePoints != null)
            {
                foreach (var p in output.VerificationResults.VariableUsePoints.Where(p => string.Equals(p.Name, name)))
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Replaces each occurrence of prevName with newName in every output formula, inside one
        /// transaction on the repo item.
        /// </summary>
        private void UpdateFormulaNameOccurences(string prevName, string newName)
        {
            if (prevName == newName)
            {
                return;
            }

            expressionRepoItem.ChangeService.BeginTransaction();
            try
            {
                foreach (var output in expressionRepoItem.Outputs)
                {
                    var formula = output.Formula;
                    var points = NameOccurences(output, prevName).ToList();
                    // " input[ImageX*2+ImageY ] " => [7, ImageX], [14, ImageY]
                    if (points.Any())
                    {
                        // Replacing from the last occurrence backwards keeps earlier Start offsets
                        // valid when the names differ in length. For example, "a+a" renamed to
                        // "bb" with points at 0 and 2 becomes "a+bb" and then "bb+bb". Going
                        // forward would shift the second point to index 3.
                        points.Reverse();
                        var formulaBuilder = new StringBuilder(formula);
                        foreach (var point in points)
                        {
                            formulaBuilder.Remove(point.Start, prevName.Length);
                            formulaBuilder.Insert(point.Start, newName);
                        }
                        output.Formula = formulaBuilder.ToString();
                    }
                }
            }
            finally
            {
                expressionRepoItem.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Shows a warning and reselects the name when the name is taken; only add mode calls this.
        /// </summary>
        private bool IsNameAlreadyUsed()
        {
            if (expressionRepoItem.IsPortNameInUse(PortName))
            {
                MessageBox.Show(this, "", Translator.Tr("Name already in use"), String.Format(Translator.Tr("Name {0} is already in use. Try different name."), PortName),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SelectName();
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns true only when the name changed, at least one formula reference exists and the
        /// user answers Yes. Answering No still renames the input but leaves the formulas
        /// unchanged.
        /// </summary>
        private bool AskForUpdatePortNameInFormula(string previousPortName, string newPortName)
        {
            if (newPortName != previousPortName)
            {
                // Counts references across all outputs, and this count is shown in the question.
                var refCount = expressionRepoItem.Outputs.SelectMany(output => NameOccurences(output, previousPortName)).Count();
                if (refCount > 0)
                {
                    var messageBoxParams = new MessageBoxParameters
                    {
                        Header = Translator.Tr("Do you want to update {0} input references?", refCount),
                        Buttons = MessageBoxButtons.YesNo,
                        Icon = MessageBoxIcon.Question,
                    };
                    if (MessageBox.ShowCustom(messageBoxParams) == DialogResult.Yes)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        private void ExpressionPortForm_HelpRequested(object sender, EventArgs hlpevent)
        {
            TallaRoHelp.Show("programming_model/Formulas.html");
        }

        private void ExpressionPortForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TallaRoHelp.Show("programming_model/Formulas.html");
            // Cancelling stops the form from entering the default help-cursor mode after the help
            // page opens.
            e.Cancel = true;
        }

        private void documentationLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TallaRoHelp.Show("programming_model/Formulas.html");
        }

        /// <summary>
        /// Disposes designer components when present, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a three-column table with rows for name, type combo plus warning icon, and the
        /// type selector. The selector and its label stay hidden until InitTypeSelection. OK starts
        /// disabled, and Cancel is the form's CancelButton, so Escape closes the dialog with
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            nameTextBox = new System.Windows.Forms.TextBox();
            typeLabel = new Label();
            nameLabel = new Label();
            contentPanel = new TableLayoutPanel();
            selectorTypeLabel = new Label();
            buttonsPanel = new FlowLayoutPanel();
            cancelButton = new Button();
            okButton = new Button();
            typeComboBox = new TypeComboBox();
            typeComboBoxWarning1 = new TypeComboBoxWarning();
            typeSelector = new TypeSelector();
            contentPanel.SuspendLayout();
            buttonsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // nameTextBox
            // 
            nameTextBox.Dock = DockStyle.Fill;
            nameTextBox.Location = new Point(107, 40);
            nameTextBox.Margin = new Padding(10);
            nameTextBox.Name = "nameTextBox";
            nameTextBox.Size = new Size(339, 20);
            nameTextBox.TabIndex = 0;
            nameTextBox.TextChanged += new EventHandler(RefreshOkButton);
            nameTextBox.KeyDown += new KeyEventHandler(nameTextBox_KeyDown);
            // 
            // typeLabel
            // 
            typeLabel.AutoSize = true;
            typeLabel.BackColor = Color.Transparent;
            typeLabel.Dock = DockStyle.Fill;
            typeLabel.Location = new Point(33, 73);
            typeLabel.Margin = new Padding(3);
            typeLabel.Name = "typeLabel";
            typeLabel.Size = new Size(61, 23);
            typeLabel.TabIndex = 10;
            typeLabel.Text = "Type:";
            typeLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // nameLabel
            // 
            nameLabel.BackColor = Color.Transparent;
            nameLabel.Dock = DockStyle.Fill;
            nameLabel.Location = new Point(33, 30);
            nameLabel.Name = "nameLabel";
            nameLabel.Size = new Size(61, 40);
            nameLabel.TabIndex = 9;
            nameLabel.Text = "Name:";
            nameLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // contentPanel
            // 
            contentPanel.AutoSize = true;
            contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            contentPanel.ColumnCount = 3;
            contentPanel.ColumnStyles.Add(new ColumnStyle());
            contentPanel.ColumnStyles.Add(new ColumnStyle());
            contentPanel.ColumnStyles.Add(new ColumnStyle());
            contentPanel.Controls.Add(selectorTypeLabel, 0, 2);
            contentPanel.Controls.Add(nameLabel, 0, 0);
            contentPanel.Controls.Add(nameTextBox, 1, 0);
            contentPanel.Controls.Add(typeLabel, 0, 1);
            contentPanel.Controls.Add(typeComboBox, 1, 1);
            contentPanel.Controls.Add(typeComboBoxWarning1, 2, 1);
            contentPanel.Controls.Add(typeSelector, 1, 2);
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Location = new Point(0, 0);
            contentPanel.Name = "contentPanel";
            contentPanel.Padding = new Padding(30);
            contentPanel.RowCount = 3;
            contentPanel.RowStyles.Add(new RowStyle());
            contentPanel.RowStyles.Add(new RowStyle());
            contentPanel.RowStyles.Add(new RowStyle());
            contentPanel.Size = new Size(487, 237);
            contentPanel.TabIndex = 1;
            // 
            // selectorTypeLabel
            // 
            selectorTypeLabel.AutoSize = true;
            selectorTypeLabel.BackColor = Color.Transparent;
            selectorTypeLabel.Dock = DockStyle.Fill;
            selectorTypeLabel.Location = new Point(33, 102);
            selectorTypeLabel.Margin = new Padding(3);
            selectorTypeLabel.Name = "selectorTypeLabel";
            selectorTypeLabel.Size = new Size(61, 102);
            selectorTypeLabel.TabIndex = 12;
            selectorTypeLabel.Text = "Type:";
            selectorTypeLabel.TextAlign = ContentAlignment.MiddleRight;
            selectorTypeLabel.Visible = false;
            // 
            // buttonsPanel
            // 
            buttonsPanel.AutoSize = true;
            buttonsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonsPanel.BackColor = SystemColors.ControlDark;
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Dock = DockStyle.Bottom;
            buttonsPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonsPanel.Location = new Point(0, 237);
            buttonsPanel.Name = "buttonsPanel";
            buttonsPanel.Padding = new Padding(3, 6, 3, 6);
            buttonsPanel.Size = new Size(487, 41);
            buttonsPanel.TabIndex = 3;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Dock = DockStyle.Right;
            cancelButton.Location = new Point(394, 9);
            cancelButton.MaximumSize = new Size(84, 23);
            cancelButton.MinimumSize = new Size(84, 23);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(84, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "&Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            okButton.Dock = DockStyle.Right;
            okButton.Enabled = false;
            okButton.Location = new Point(304, 9);
            okButton.MaximumSize = new Size(84, 23);
            okButton.MinimumSize = new Size(84, 23);
            okButton.Name = "okButton";
            okButton.Size = new Size(84, 23);
            okButton.TabIndex = 0;
            okButton.Text = "&Ok";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(okButton_Click);
            // 
            // typeComboBox
            // 
            typeComboBox.AdditionalSelectionTyping = true;
            typeComboBox.AllowUnusedTypes = false;
            typeComboBox.BackColor = SystemColors.Window;
            typeComboBox.BackspaceUnindents = false;
            typeComboBox.BorderStyle = BorderStyle.None;
            typeComboBox.Dock = DockStyle.Top;
            typeComboBox.ExtraAscent = 3;
            typeComboBox.ExtraDescent = 3;
            typeComboBoxWarning1.SetHasWarningIcon(typeComboBox, true);
            typeComboBox.HScrollBar = false;
            typeComboBox.IndentationGuides = IndentView.LookBoth;
            typeComboBox.Intellisense = null;
            typeComboBox.LayoutCache = global::TallaRo.Controls.AutoTextBox.LayoutCacheMode.Caret;
            typeComboBox.Location = new Point(107, 73);
            typeComboBox.Margin = new Padding(10, 3, 10, 3);
            typeComboBox.Name = "typeComboBox";
            typeComboBox.Padding = new Padding(2);
            typeComboBox.Size = new Size(339, 23);
            typeComboBox.TabIndents = true;
            typeComboBox.TabIndex = 1;
            typeComboBox.Type = null;
            typeComboBox.VScrollBar = false;
            typeComboBox.WrapMode = WrapMode.Word;
            typeComboBox.WrapStartIndent = 1;
            typeComboBox.TypeChanged += new EventHandler(typeComboBox_TypeChanged);
            typeComboBox.KeyDown += new KeyEventHandler(typeComboBox_KeyDown);
            // 
            // typeComboBoxWarning1
            // 
            typeComboBoxWarning1.Location = new Point(459, 73);
            typeComboBoxWarning1.Name = "typeComboBoxWarning1";
            typeComboBoxWarning1.Size = new Size(23, 23);
            typeComboBoxWarning1.TabIndex = 11;
            typeComboBoxWarning1.TargetName = null;
            typeComboBoxWarning1.Text = "typeComboBoxWarning1";
            typeComboBoxWarning1.Visible = false;
            // 
            // typeSelector
            // 
            typeSelector.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            typeSelector.Dock = DockStyle.Top;
            typeSelector.Location = new Point(107, 109);
            typeSelector.Margin = new Padding(10);
            typeSelector.Name = "typeSelector";
            typeSelector.Size = new Size(339, 65);
            typeSelector.TabIndex = 2;
            typeSelector.Visible = false;
            // 
            // ExpressionInputForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = cancelButton;
            ClientSize = new Size(487, 278);
            Controls.Add(contentPanel);
            Controls.Add(buttonsPanel);
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExpressionInputForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "ExpressionPortForm";
            HelpButtonClicked += new CancelEventHandler(ExpressionPortForm_HelpButtonClicked);
            HelpRequested += new HelpEventHandler(ExpressionPortForm_HelpRequested);
            contentPanel.ResumeLayout(false);
            contentPanel.PerformLayout();
            buttonsPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
