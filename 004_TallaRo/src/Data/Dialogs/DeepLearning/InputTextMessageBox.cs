using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// A small dialog asking for one line of text: the prompt above an edit box, OK and Cancel.
    /// </summary>
    internal class InputTextMessageBox : Form, IInputTextMessageBox
    {
        private readonly Label label = new Label();
        private readonly TextBox textBox = new TextBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public InputTextMessageBox()
        {
            label.AutoSize = true;
            label.Location = new Point(12, 12);
            textBox.Location = new Point(12, 36);
            textBox.Width = 300;
            okButton.Text = Translator.Tr("OK");
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(156, 68);
            cancelButton.Text = Translator.Tr("Cancel");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(237, 68);

            Controls.AddRange(new Control[] { label, textBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(324, 103);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public string Label
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public string EditedText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
