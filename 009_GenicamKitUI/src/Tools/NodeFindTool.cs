using System;
using System.Drawing;
using System.Windows.Forms;

using ZENLEVIO.Common;

namespace GenicamKit.UI.Tools
{
    /// <summary>
    /// Find window of the settings tree: each Find Next asks the owning GenicamTree for the next
    /// matching node.
    /// </summary>
    public class NodeFindTool : Form
    {
        private TextBox textFind;
        private CheckBox checkDisplayName;
        private CheckBox checkName;
        private CheckBox checkDescription;
        private CheckBox checkCaseSensitive;
        private Button btFindNext;
        private Button btClose;

        public NodeFindTool()
        {
            textFind = new TextBox { Location = new Point(12, 12), Width = 300, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            checkDisplayName = new CheckBox { Location = new Point(12, 42), AutoSize = true, Checked = true };
            checkName = new CheckBox { Location = new Point(12, 66), AutoSize = true, Checked = true };
            checkDescription = new CheckBox { Location = new Point(12, 90), AutoSize = true };
            checkCaseSensitive = new CheckBox { Location = new Point(12, 114), AutoSize = true };
            btFindNext = new Button { Location = new Point(156, 144), Size = new Size(75, 23) };
            btClose = new Button { Location = new Point(237, 144), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };

            textFind.TextChanged += (sender, e) => btFindNext.Enabled = textFind.Text.Length > 0;
            btFindNext.Click += btFindNext_Click;
            btClose.Click += (sender, e) => Close();

            Controls.AddRange(new Control[] { textFind, checkDisplayName, checkName, checkDescription, checkCaseSensitive, btFindNext, btClose });
            AcceptButton = btFindNext;
            CancelButton = btClose;
            ClientSize = new Size(324, 179);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            btFindNext.Enabled = false;

            Text = Translator.Tr("Find");
            checkDisplayName.Text = Translator.Tr("Search in display names");
            checkName.Text = Translator.Tr("Search in names");
            checkDescription.Text = Translator.Tr("Search in descriptions");
            checkCaseSensitive.Text = Translator.Tr("Match case");
            btFindNext.Text = Translator.Tr("Find Next");
            btClose.Text = Translator.Tr("Close");
        }

        private void btFindNext_Click(object sender, EventArgs e)
        {
            GenicamTree tree = Owner as GenicamTree;
            if (tree == null)
            {
                return;
            }
            if (!tree.FindNext(textFind.Text, checkDisplayName.Checked, checkName.Checked, checkDescription.Checked, checkCaseSensitive.Checked))
            {
                MessageBox.Show(this, string.Format(Translator.Tr("\"{0}\" was not found."), textFind.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
