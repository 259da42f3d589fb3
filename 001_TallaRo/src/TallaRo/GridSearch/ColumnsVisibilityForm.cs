using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Data.Dialogs;

namespace TallaRo.GridSearch
{
    /// <summary>
    /// Lets the user tick which grid columns are shown. Columns is read back after OK with each
    /// entry's Checked state as chosen.
    /// </summary>
    public class ColumnsVisibilityForm : Form
    {
        public class Column
        {
            public string Name { get; }
            public string Text { get; }
            public bool Checked { get; set; }
            public string Tooltip { get; }

            public Column(string name, string text, bool isChecked, string tooltip)
            {
                Name = name;
                Text = text;
                Checked = isChecked;
                Tooltip = tooltip;
            }

            public override string ToString() => Text ?? Name;
        }

        private readonly CheckedListBox list = new CheckedListBox();
        private readonly ToolTip toolTip = new ToolTip();
        private List<Column> columns = new List<Column>();
        private int tooltipIndex = -1;

        public ColumnsVisibilityForm()
        {
            Text = Translator.Tr("Visible columns");
            ClientSize = new Size(320, 400);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = Translator.Tr("Cancel"), DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = Translator.Tr("OK"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            list.Dock = DockStyle.Fill;
            list.CheckOnClick = true;
            list.MouseMove += (s, e) =>
            {
                int index = list.IndexFromPoint(e.Location);
                if (index == tooltipIndex) return;
                tooltipIndex = index;
                toolTip.SetToolTip(list, index >= 0 ? ((Column)list.Items[index]).Tooltip : null);
            };

            Controls.Add(list);
            Controls.Add(buttons);
        }

        public List<Column> Columns
        {
            get
            {
                for (int i = 0; i < list.Items.Count; i++)
                    ((Column)list.Items[i]).Checked = list.GetItemChecked(i);
                return columns;
            }
            set
            {
                columns = value;
                list.Items.Clear();
                foreach (var column in columns)
                    list.Items.Add(column, column.Checked);
            }
        }
    }
}
