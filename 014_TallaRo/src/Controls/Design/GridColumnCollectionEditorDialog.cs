using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Controls.Design
{
    /// <summary>
    /// Design-time editor of a grid's columns: which are shown and in what order. The collection
    /// given is not changed; <see cref="Columns"/> holds the result.
    /// </summary>
    class GridColumnCollectionEditorDialog : Form
    {
        private readonly CheckedListBox columnList = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public GridColumnCollectionEditorDialog(GridColumnCollection columns)
        {
            Text = "Grid Columns";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(HighDPIHelper.Rescale(320), HighDPIHelper.Rescale(300));
            columnList.Format += (s, e) => e.Value = ((IGridColumn)e.ListItem).Name;
            foreach (IGridColumn column in columns)
                columnList.Items.Add(column, column.Visible);

            var upButton = new Button { Text = "Up", Dock = DockStyle.Top };
            var downButton = new Button { Text = "Down", Dock = DockStyle.Top };
            upButton.Click += (s, e) => MoveSelected(-1);
            downButton.Click += (s, e) => MoveSelected(+1);
            var sidePanel = new Panel { Dock = DockStyle.Right, Width = HighDPIHelper.Rescale(80) };
            sidePanel.Controls.Add(downButton);
            sidePanel.Controls.Add(upButton);

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.Add(columnList);
            Controls.Add(sidePanel);
            Controls.Add(buttonPanel);
        }

        private void MoveSelected(int offset)
        {
            int index = columnList.SelectedIndex;
            int target = index + offset;
            if (index < 0 || target < 0 || target >= columnList.Items.Count)
                return;
            object item = columnList.Items[index];
            bool isChecked = columnList.GetItemChecked(index);
            columnList.Items.RemoveAt(index);
            columnList.Items.Insert(target, item);
            columnList.SetItemChecked(target, isChecked);
            columnList.SelectedIndex = target;
        }

        /// <summary>
        /// The columns in the chosen order, shown as checked; applied when the dialog closes
        /// with OK.
        /// </summary>
        public List<IGridColumn> Columns { get; } = new List<IGridColumn>();

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                Columns.Clear();
                for (int i = 0; i < columnList.Items.Count; i++)
                {
                    var column = (IGridColumn)columnList.Items[i];
                    column.Visible = columnList.GetItemChecked(i);
                    Columns.Add(column);
                }
            }
            base.OnFormClosing(e);
        }
    }
}
