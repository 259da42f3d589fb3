/*
 * Modal dialog that asks for a label name for an output, or lets the user keep the output name
 * without a label. Callers pass a uniqueness test to the constructor, set LabelName, OutputName,
 * Warning and ShowOutputNameAlternative, show the dialog, then read LabelName or IsLabelDefined.
 * When OK closes it with a changed, non-empty name, the test runs, and a thrown exception keeps
 * the dialog open.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using WelreVio.Properties;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

#endregion

namespace WelreVio.Controls.ProgramEditor
{
    internal partial class CreateLabelNameForm : Form
    {
        /// <summary>
        /// Throws to reject a name; its exception message is shown to the user.
        /// </summary>
        private readonly Action<string> labelNameUniquenessTest;
        private readonly bool editingLabel;
        /// <summary>
        /// Set by the LabelName setter so that OnClosing skips the uniqueness test when the name is
        /// unchanged.
        /// </summary>
        private string originalLabelName;
        private bool showOutputNameAlternative = true;

        public CreateLabelNameForm( bool editing, Action<string> labelNameUniquenessTest)
        {
            InitializeComponent();
            this.labelNameUniquenessTest = labelNameUniquenessTest;
            editingLabel = editing;
            if (editingLabel)
                Title = Translator.Tr("Edit Label");
            else
                Title = Translator.Tr("Label Data Source");

            createLabelRadio.Text = Translator.Tr("Create label");
            useOutputNameRadio.Text = Translator.Tr("Use output name without label");

            btnOk.Text = Translator.Tr("OK");
            btnCancel.Text = Translator.Tr("Cancel");
            messageLabel.Text = Translator.Tr("Choose a label for the output") + ":";
            nameLabel.Text = Translator.Tr("Label name") + ":";

            // The field starts true, so the plain "Label name" caption stays hidden while the two
            // radio buttons are shown.
            nameLabel.Visible = !ShowOutputNameAlternative;
            labelNameEditBox.Select();
        }

        public string LabelName
        {
            get
            {
                // Picking the output-name option yields an empty name, whatever text is left in
                // the box.
                if (!createLabelRadio.Checked)
                    return string.Empty;
                return labelNameEditBox.Text;
            }
            set
            {
                originalLabelName = value;
                labelNameEditBox.Text = value;
            }
        }

        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        public string OutputName
        {
            get { return outputNameLabel.Text; }
            set { outputNameLabel.Text = value; }
        }

        public string Warning
        {
            get { return warningLabel.Text; }
            set
            {
                warningLabel.Text = value;
                warningPanel.Visible = HasWarning;
                if (HasWarning)
                {
                    // Centres the icon and text by splitting the spare width evenly between left
                    // and right padding. With panel 475, icon 16 and label 383, each with a
                    // horizontal margin of 6: (475 - 22 - 389) / 2 = 32.
                    if (warningIcon.Width + warningLabel.Width < warningPanel.Width)
                    {
                        int horizontalFlowPadding = (warningPanel.Width 
                                                     - (warningIcon.Width + warningIcon.Margin.Horizontal)
                                                     - (warningLabel.Width + warningLabel.Margin.Horizontal))
                                                    / 2;
                        warningPanel.Padding = new Padding(
                            horizontalFlowPadding, 
                            warningPanel.Padding.Top, 
                            horizontalFlowPadding, 
                            warningPanel.Padding.Bottom);
                    }
                }
            }
        }

        public bool HasWarning
        {
            // A null or empty warning counts as none, which also hides the panel.
            get { return !string.IsNullOrEmpty(Warning); }
        }

        public bool IsLabelDefined
        {
            // A name of only whitespace is not treated as a defined label.
            get { return createLabelRadio.Checked && !string.IsNullOrWhiteSpace(LabelName); }
        }

        public bool ShowOutputNameAlternative
        {
            get { return showOutputNameAlternative; }
            set
            {
                if (showOutputNameAlternative != value)
                {
                    showOutputNameAlternative = value;
                    // With the alternative hidden, create-label must stay checked, or LabelName
                    // would return empty with no way to change it.
                    if (!showOutputNameAlternative)
                        createLabelRadio.Checked = true;
                    // The caption takes the radio buttons' place as the field's prompt.
                    nameLabel.Visible = !showOutputNameAlternative;
                    createLabelRadio.Visible = showOutputNameAlternative;
                    useOutputNameRadio.Visible = showOutputNameAlternative;
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Only an OK close with create-label chosen and a changed name is checked, so Cancel
            // and unedited names close at once.
            if (DialogResult == DialogResult.OK
                && createLabelRadio.Checked
                && !string.IsNullOrEmpty(LabelName)
                && !originalLabelName.Equals(LabelName))
            {
                try
                {
                    labelNameUniquenessTest(LabelName);
                }
                catch (Exception ex)
                {
                    ZENLEVIO.Forms.MessageBox.Show(
                        Translator.Tr("Invalid label name"),
                        ex.Message,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    // Cancelling the close leaves the dialog open so the user can correct the
                    // name.
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }

        private void labelRadio_CheckedChanged(object sender, EventArgs e)
        {
            // Bound only to createLabelRadio, which also raises this event when it is unchecked,
            // so one handler covers both choices.
            labelNameEditBox.Enabled = createLabelRadio.Checked;
        }
    }
}
