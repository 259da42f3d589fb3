/*
 * Shows a square confusion matrix in a read-only DataGridView, with an "Actual" caption above it
 * and a vertical "Predicted" caption on its left. Callers fill Labels and Values and set
 * DisplayMode, then call UpdateData, which rebuilds every grid row and column from those lists;
 * changing the properties alone repaints nothing. The grid's top row holds the class labels and
 * its left column holds them again. Each inner cell is tinted green on the diagonal and red
 * elsewhere, with each Cell's Color deciding how strong the tint is. Two nested painters draw text
 * rotated: one for the top header cells and one for the side caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TallaRo.Controls;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	internal class ConfusionMatrixControl : UserControl
	{
		internal enum DisplayModeEnum
		{
			Integer,
			Float,
			Percent
		}

		internal class Cell
		{
			/// <summary>
			/// Null leaves the grid cell empty and adds no tooltip.
			/// </summary>
			public float? Value;

			/// <summary>
			/// Tint weight for the cell's background; UpdateData passes 1 - Color to the blend.
			/// </summary>
			public float Color;

			public Cell(float? value, float color)
			{
				Value = value;
				Color = color;
			}
		}

		private IContainer components;

		private DataGridView dataGridView;

		private TableLayoutPanel tableLayoutPanel1;

		private Label labelTop;

		private VerticalLabel labelLeft;

		[Browsable(false)]
		public List<string> Labels { get; set; }

		[Browsable(false)]
		public List<List<Cell>> Values { get; set; }

		public DisplayModeEnum DisplayMode { get; set; }

		public bool UseVerticalHeader { get; set; } = true;

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			dataGridView.ForeColor = (Enabled ? Color.Black : Color.Gray);
		}

		public ConfusionMatrixControl()
		{
			InitializeComponent();
			Labels = new List<string>();
			Values = new List<List<Cell>>();
			DisplayMode = DisplayModeEnum.Integer;
			// DoubleBuffered is protected on DataGridView, so it is set through reflection to cut
			// flicker while the grid is rebuilt and repainted.
			typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dataGridView, new object[1]
			{
				true
			});
			Retranslate();
		}

		private void Retranslate()
		{
			labelTop.Text = Translator.Tr("Actual");
			labelLeft.Text = Translator.Tr("Predicted");
		}

		public void UpdateData()
		{
			// Returning here leaves the previous grid contents on screen.
			if (Labels == null || Values == null)
			{
				return;
			}
			dataGridView.Rows.Clear();
			dataGridView.Columns.Clear();
			switch (DisplayMode)
			{
			case DisplayModeEnum.Integer:
				// DefaultCellStyle.Format applies to the boxed float values, so Percent turns
				// 0.125 into 12.5 with one decimal.
				dataGridView.DefaultCellStyle.Format = "N0";
				break;
			case DisplayModeEnum.Float:
				dataGridView.DefaultCellStyle.Format = "F3";
				break;
			case DisplayModeEnum.Percent:
				dataGridView.DefaultCellStyle.Format = "P1";
				break;
			}
			int count = Labels.Count;
			// The grid has already been cleared at this point, so empty Labels produce an empty
			// grid.
			if (count == 0)
			{
				return;
			}
			// Small matrices (three classes or fewer) get roomier padding, 4 instead of 1 before
			// DPI scaling.
			dataGridView.DefaultCellStyle.Padding = new Padding(HighDPIHelper.Rescale((count <= 3) ? 4 : 1));
			// The grid needs one extra row and column for the headers, so three labels give a 4×4
			// grid.
			DataGridViewRow[] rows = new DataGridViewRow[count + 1];
			DataGridViewColumn[] columns = new DataGridViewColumn[count + 1];
			for (int i = 0; i < count + 1; i++)
			{
				columns[i] = new DataGridViewTextBoxColumn();
				columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
				rows[i] = new DataGridViewRow();
			}
			for (int j = 0; j < count + 1; j++)
			{
				DataGridViewCell[] rowCells = new DataGridViewCell[count + 1];
				for (int k = 0; k < count + 1; k++)
				{
					rowCells[k] = new DataGridViewTextBoxCell();
					DataGridViewCell dataGridViewCell = rowCells[k];
					if (j == 0)
					{
						if (k == 0)
						{
							// The top-left corner stays as a blank plain cell.
							continue;
						}
						if (UseVerticalHeader)
						{
							dataGridViewCell = (rowCells[k] = new DataGridViewVerticalTextBoxCell());
						}
						dataGridViewCell.Value = Labels[k - 1];
					}
					else if (j - 1 < Values.Count)
					{
						if (k == 0)
						{
							dataGridViewCell.Value = Labels[j - 1];
							dataGridViewCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
						}
						else if (k - 1 < Values[j - 1].Count)
						{
							Cell cell = Values[j - 1][k - 1];
							dataGridViewCell.Value = cell.Value;
							if (cell.Value.HasValue)
							{
								// Column k is the actual class and row j is the predicted class,
								// which matches the top and left captions.
								dataGridViewCell.ToolTipText = Translator.Tr("{0} element(s) of \"{1}\" class\nwere classified as \"{2}\"", cell.Value, Labels[k - 1], Labels[j - 1]);
							}
							// Diagonal cells (correct predictions) are green and all other cells
							// are red. With Color 0.25, the blend amount is 0.75.
							Color color = ((j == k) ? Color.FromArgb(0, 160, 0) : Color.FromArgb(255, 0, 0));
							// The selected colour blends from a darker grey than the normal
							// background, so a selected cell still shows its tint.
							dataGridViewCell.Style.SelectionBackColor = ColorHelpers.Blend(Color.FromArgb(160, 160, 160), color, 1f - cell.Color);
							dataGridViewCell.Style.BackColor = ColorHelpers.Blend(Color.FromArgb(211, 211, 211), color, 1f - cell.Color);
						}
					}
				}
				rows[j].Cells.AddRange(rowCells);
			}
			dataGridView.Columns.AddRange(columns);
			dataGridView.Rows.AddRange(rows);
			// The header row and the label column are capped at 80 logical pixels, so long class
			// names cannot push the matrix aside.
			int val = HighDPIHelper.Rescale(80);
			for (int l = 0; l < dataGridView.Rows.Count; l++)
			{
				int preferredHeight = dataGridView.Rows[l].GetPreferredHeight(l, DataGridViewAutoSizeRowMode.AllCells, fixedWidth: false);
				dataGridView.Rows[l].Height = ((l == 0) ? Math.Min(preferredHeight, val) : preferredHeight);
			}
			int num = 0;
			// Every data column gets the widest preferred width among them, so all value columns
			// are equally wide.
			for (int m = 1; m < dataGridView.Columns.Count; m++)
			{
				num = Math.Max(dataGridView.Columns[m].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, fixedHeight: false), num);
			}
			int preferredWidth = dataGridView.Columns[0].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, fixedHeight: false);
			dataGridView.Columns[0].Width = Math.Min(preferredWidth, val);
			for (int n = 1; n < dataGridView.Columns.Count; n++)
			{
				dataGridView.Columns[n].Width = num;
			}
			// Cleared so that no cell appears selected right after a rebuild.
			dataGridView.ClearSelection();
		}

		private void DataGridView_MouseDown(object sender, MouseEventArgs e)
		{
			// A click on empty grid background, away from any cell, drops the current selection.
			if (dataGridView.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
			{
				dataGridView.ClearSelection();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			dataGridView = new DataGridView();
			tableLayoutPanel1 = new TableLayoutPanel();
			labelTop = new Label();
			labelLeft = new VerticalLabel();
			((ISupportInitialize)dataGridView).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			dataGridView.AllowUserToAddRows = false;
			dataGridView.AllowUserToDeleteRows = false;
			dataGridView.AllowUserToOrderColumns = false;
			dataGridView.AllowUserToResizeColumns = false;
			dataGridView.AllowUserToResizeRows = false;
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridView.RowHeadersVisible = false;
			dataGridView.ColumnHeadersVisible = false;
			dataGridView.Location = new Point(31, 22);
			dataGridView.Name = "dataGridView";
			dataGridView.ReadOnly = true;
			dataGridView.Size = new Size(1, 1);
			dataGridView.TabIndex = 0;
			dataGridView.Dock = DockStyle.Fill;
			dataGridView.MouseDown += DataGridView_MouseDown;
			dataGridView.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridView.BackgroundColor = SystemColors.Control;
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.Controls.Add(dataGridView, 1, 1);
			tableLayoutPanel1.Controls.Add(labelTop, 1, 0);
			tableLayoutPanel1.Controls.Add(labelLeft, 0, 1);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.Size = new Size(369, 298);
			tableLayoutPanel1.TabIndex = 1;
			labelTop.AutoSize = true;
			labelTop.Dock = DockStyle.Fill;
			labelTop.Location = new Point(42, 0);
			labelTop.Name = "labelTop";
			labelTop.Size = new Size(324, 29);
			labelTop.TabIndex = 1;
			labelTop.Text = "Actual";
			labelTop.TextAlign = ContentAlignment.MiddleCenter;
			labelLeft.AutoSize = true;
			labelLeft.Dock = DockStyle.Fill;
			labelLeft.Location = new Point(3, 29);
			labelLeft.Name = "labelLeft";
			labelLeft.Size = new Size(33, 150);
			labelLeft.TabIndex = 2;
			labelLeft.Text = "Predicted";
			labelLeft.Margin = Padding.Empty;
			labelLeft.Tag = "XC";
			Controls.Add(tableLayoutPanel1);
			Name = "ConfusionMatrixControl";
			Size = new Size(369, 298);
			((ISupportInitialize)dataGridView).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Header cell that draws string values rotated vertically; any other value falls back to
		/// normal painting.
		/// </summary>
		private class DataGridViewVerticalTextBoxCell : DataGridViewTextBoxCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				if (!(value is string text))
				{
					base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
					return;
				}
				// The background and border are painted by hand because the base painting is
				// skipped for strings.
				SolidBrush solidBrush = new SolidBrush(cellState.HasFlag(DataGridViewElementStates.Selected) ? cellStyle.SelectionBackColor : cellStyle.BackColor);
				try
				{
					graphics.FillRectangle(solidBrush, cellBounds);
				}
				finally
				{
					((IDisposable)solidBrush)?.Dispose();
				}
				graphics.DrawRectangle(SystemPens.ControlDark, new Rectangle(cellBounds.X - 1, cellBounds.Y, cellBounds.Width, cellBounds.Height - 1));
				// Measures the cell's own Value through the override below, rather than the value
				// parameter passed to Paint.
				Size preferredSize = GetPreferredSize(graphics, cellStyle, rowIndex, base.Size);
				if (preferredSize.Height > cellBounds.Height)
				{
					// When the rotated text is taller than the cell, only its first eight
					// characters are drawn, followed by "...".
					text = text.Substring(0, 8) + "...";
				}
				SolidBrush solidBrush2 = new SolidBrush(cellState.HasFlag(DataGridViewElementStates.Selected) ? cellStyle.SelectionForeColor : cellStyle.ForeColor);
				try
				{
					// The text is centred horizontally by the measured width and then shifted by
					// the left and top padding.
					graphics.DrawString(text, cellStyle.Font, solidBrush2, new RectangleF(cellBounds.X + (cellBounds.Width - preferredSize.Width) / 2 + cellStyle.Padding.Left, cellBounds.Y + cellStyle.Padding.Top, cellBounds.Width, cellBounds.Height), new StringFormat(StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap));
				}
				finally
				{
					((IDisposable)solidBrush2)?.Dispose();
				}
			}

			protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
			{
				if (!(Value is string value))
				{
					return base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
				}
				// The preferred size is the rotated text's measured size plus the padding, which
				// sets the header row height before the 80-pixel cap.
				return Size.Add(graphics.MeasureString(value, cellStyle.Font, Size.Empty, new StringFormat(StringFormatFlags.DirectionVertical)).ToSize(), cellStyle.Padding.Size);
			}
		}

		/// <summary>
		/// Caption label that draws its text rotated and centred vertically.
		/// </summary>
		private class VerticalLabel : Label
		{
			protected override void OnPaint(PaintEventArgs e)
			{
				// Used only to centre the text: the vertical offset is half the unused height.
				Size preferredSize = GetPreferredSize(base.Size);
				// A disabled label draws in the AppWorkspace system colour instead of ForeColor.
				SolidBrush solidBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.AppWorkspace);
				try
				{
					e.Graphics.DrawString(base.Text, base.Font, solidBrush, new RectangleF(base.Location.X, (base.Height - preferredSize.Height) / 2, base.Width, base.Height), new StringFormat(StringFormatFlags.DirectionVertical));
				}
				finally
				{
					((IDisposable)solidBrush)?.Dispose();
				}
			}

			public override Size GetPreferredSize(Size proposedSize)
			{
				// Ignores proposedSize and measures the rotated text with the label's own window
				// graphics, so AutoSize follows the vertical text.
				using (Graphics graphics = Graphics.FromHwnd(base.Handle))
				{
					SizeF sizeF = graphics.MeasureString(base.Text, base.Font, Size.Empty, new StringFormat(StringFormatFlags.DirectionVertical));
					return sizeF.ToSize();
				}
			}
		}
	}
}
