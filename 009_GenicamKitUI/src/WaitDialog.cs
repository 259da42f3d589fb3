using System.Drawing;
using System.Windows.Forms;

namespace GenicamKit.UI
{
    /// <summary>
    /// Modeless box with a spinning indicator and a prompt, shown while a long call blocks the
    /// owner.
    /// </summary>
    internal class WaitDialog : Form
    {
        private SpinWaitControl spinner;
        private Label lbPrompt;

        public WaitDialog()
        {
            spinner = new SpinWaitControl { Location = new Point(12, 15), AnimationEnabled = true };
            lbPrompt = new Label { Location = new Point(54, 12), Size = new Size(254, 36), TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(spinner);
            Controls.Add(lbPrompt);
            ClientSize = new Size(320, 60);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
        }

        public string PromptText
        {
            get { return lbPrompt.Text; }
            set { lbPrompt.Text = value; }
        }
    }
}
