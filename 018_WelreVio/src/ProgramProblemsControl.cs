using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Data;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace WelreVio
{
	public class ProgramProblemsControl : UserControl
	{
		internal class ProgramProblemsControlAccessibleObject : System.Windows.Forms.Control.ControlAccessibleObject
		{
			private readonly ProgramProblemsControl ctrl;

			/// <summary>
			/// Reports the type name as the accessible name so UI automation can find the panel by
			/// a fixed name.
			/// </summary>
			public override string Name => GetType().Name;

			public override AccessibleRole Role => AccessibleRole.List;

			/// <summary>
			/// The level queries return false before any problems are set.
			/// </summary>
			public bool HasAnyError
			{
				get
				{
					if (ctrl.problems != null)
					{
						return ctrl.problems.Where((IProgramProblem issue) => issue.Level == ProgramProblemLevel.Error).Any();
					}
					return false;
				}
			}

			public bool HasAnyWarning
			{
				get
				{
					if (ctrl.problems != null)
					{
						return ctrl.problems.Where((IProgramProblem issue) => issue.Level == ProgramProblemLevel.Warning).Any();
					}
					return false;
				}
			}

			public bool HasAnyQuestion
			{
				get
				{
					if (ctrl.problems != null)
					{
						return ctrl.problems.Where((IProgramProblem issue) => issue.Level == ProgramProblemLevel.Question).Any();
					}
					return false;
				}
			}

			public bool HasAnyInfo
			{
				get
				{
					if (ctrl.problems != null)
					{
						return ctrl.problems.Where((IProgramProblem issue) => issue.Level == ProgramProblemLevel.Info).Any();
					}
					return false;
				}
			}

			internal ProgramProblemsControlAccessibleObject(ProgramProblemsControl ctrl)
				: base(ctrl)
			{
				this.ctrl = ctrl;
			}
		}

		private List<IProgramProblem> problems;

		private readonly Bitmap errorIcon;

		private readonly Bitmap warningIcon;

		private readonly Bitmap questionIcon;

		private readonly Bitmap infoIcon;

		private IContainer components;

		private DoubleBufferedDataGridView dataGridView;

		private DataGridViewImageColumn CategoryColumn;

		private DataGridViewTextBoxColumn DefaultOrderColumn;

		private DataGridViewTextBoxColumn DescriptionColumn;

		private DataGridViewTextBoxColumn LocationColumn;

		private ContextMenuStrip contextMenuStrip;

		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;

		public event ProgramProblemEventHandler ProgramProblemSelected;

		public ProgramProblemsControl()
		{
			InitializeComponent();
			int categoryWidth = HighDPIHelper.Rescale(25);
			CategoryColumn.MinimumWidth = categoryWidth;
			CategoryColumn.Width = categoryWidth;
			errorIcon = HighDPIHelper.ScaleImage(Resources.ProgramEditor.error_16px);
			warningIcon = HighDPIHelper.ScaleImage(Resources.ProgramEditor.warning_16px);
			questionIcon = HighDPIHelper.ScaleImage(Resources.ProgramEditor.question_16px);
			infoIcon = HighDPIHelper.ScaleImage(Resources.ProgramEditor.info_16px);
		}

		public void SetProblems(IEnumerable<IProgramProblem> programProblems)
		{
			// Sorted with the highest level first. The numbers in the second column are 1-based
			// positions in this sorted order.
			problems = programProblems.OrderByDescending((IProgramProblem i) => i.Level).ToList();
			dataGridView.SuspendLayout();
			try
			{
				// The rows of an earlier call are replaced, not appended to.
				dataGridView.Rows.Clear();
				for (int i = 0; i < problems.Count; i++)
				{
					IProgramProblem problem = problems[i];
					DataGridViewRow row = GenerateRowForProblem(problem, i + 1);
					dataGridView.Rows.Add(row);
				}
			}
			finally
			{
				dataGridView.ResumeLayout();
			}
			AdjustColumns();
		}

		public void Retranslate()
		{
			DescriptionColumn.HeaderText = Translator.Tr("Description");
			LocationColumn.HeaderText = Translator.Tr("Location");
			copyToolStripMenuItem.Text = Translator.Tr("Copy");
		}

		private void AdjustColumns()
		{
			// The location column and the headers are shown only when at least one problem has a
			// location.
			if (!problems.Any((IProgramProblem problem) => !string.IsNullOrEmpty(problem.ProblemLocation)))
			{
				dataGridView.Columns[3].Visible = false;
			}
			else
			{
				dataGridView.Columns[3].Visible = true;
				// Fill weights follow the longest description and location. When both exceed 10,
				// the larger is halved until it is at most twice the other. For example, 100 and
				// 12 become 100, 50, 25, then stop, giving a weight ratio of 25:12.
				int descriptionWeight = problems.Max((IProgramProblem problem) => (problem.ProblemDescription != null) ? problem.ProblemDescription.Length : 0);
				int locationWeight = problems.Max((IProgramProblem problem) => (problem.ProblemLocation != null) ? problem.ProblemLocation.Length : 0);
				if (descriptionWeight > 10 && locationWeight > 10)
				{
					while (descriptionWeight > 2 * locationWeight)
					{
						descriptionWeight /= 2;
					}
					while (locationWeight > 2 * descriptionWeight)
					{
						locationWeight /= 2;
					}
				}
				DescriptionColumn.FillWeight = descriptionWeight;
				LocationColumn.FillWeight = locationWeight;
			}
			// The headers follow the location column, so a panel with descriptions only has no
			// header row.
			dataGridView.ColumnHeadersVisible = dataGridView.Columns[3].Visible;
		}

		private DataGridViewRow GenerateRowForProblem(IProgramProblem problem, int problemIndex)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			dataGridViewRow.CreateCells(dataGridView);
			dataGridViewRow.Cells[0].Value = GetProblemIcon(problem.Level);
			dataGridViewRow.Cells[0].ToolTipText = problem.ToolTip;
			dataGridViewRow.Cells[1].Value = problemIndex;
			dataGridViewRow.Cells[2].Value = problem.ProblemDescription;
			dataGridViewRow.Cells[2].ToolTipText = problem.ToolTip;
			dataGridViewRow.Cells[3].Value = problem.ProblemLocation;
			dataGridViewRow.Cells[3].ToolTipText = problem.ToolTip;
			dataGridViewRow.Tag = problem;
			return dataGridViewRow;
		}

		private Bitmap GetProblemIcon(ProgramProblemLevel problemLevel)
		{
			return problemLevel switch
			{
				ProgramProblemLevel.Error => errorIcon, 
				ProgramProblemLevel.Warning => warningIcon, 
				ProgramProblemLevel.Question => questionIcon, 
				ProgramProblemLevel.Info => infoIcon, 
				_ => throw new ArgumentOutOfRangeException(nameof(problemLevel)), 
			};
		}

		/// <summary>
		/// One tab-separated line per row. The icon cell and empty text become empty fields; the
		/// index is kept as a number.
		/// </summary>
		private string RowToString(DataGridViewRow row)
		{
			return string.Join("\t", row.Cells.Cast<DataGridViewCell>().Select((DataGridViewCell cell) => (!string.IsNullOrEmpty(cell.Value as string) || cell.Value is int) ? cell.Value.ToString() : string.Empty));
		}

		private void dataGridView_CurrentCellChanged(object sender, EventArgs e)
		{
			DataGridViewCell currentCell = dataGridView.CurrentCell;
			// Also wired to double-click, so clicking the current row again still raises the event
			// and jumps to the problem.
			if (currentCell != null && currentCell.OwningRow.Tag is IProgramProblem problem && this.ProgramProblemSelected != null)
			{
				this.ProgramProblemSelected(this, new ProgramProblemEventArgs
				{
					Problem = problem
				});
			}
		}

		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Copies the selected rows in their displayed order, not in the order they were
			// selected.
			string text = string.Join(Environment.NewLine, from row in dataGridView.SelectedRows.Cast<DataGridViewRow>()
				orderby row.Index
				select row into row
				select RowToString(row));
			try
			{
				Clipboard.SetText(text);
			}
			catch (Exception ex)
			{
				// Clipboard access can fail, for example when another process holds it open; the
				// failure is shown instead of being thrown.
				global::ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void dataGridView_MouseMove(object sender, MouseEventArgs e)
		{
			// Tooltips are switched on only while the pointer is over a cell that has tooltip
			// text, so empty cells show no blank tip.
			for (int i = 0; i < dataGridView.ColumnCount; i++)
			{
				for (int j = 0; j < dataGridView.RowCount; j++)
				{
					if (dataGridView.GetCellDisplayRectangle(i, j, cutOverflow: true).Contains(e.Location))
					{
						bool showCellToolTips = !string.IsNullOrEmpty(dataGridView.Rows[j].Cells[i].ToolTipText);
						dataGridView.ShowCellToolTips = showCellToolTips;
						break;
					}
				}
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			// A disposed control gets the base object so the new wrapper never refers to a dead
			// control.
			if (IsDisposed || Disposing)
			{
				return base.CreateAccessibilityInstance();
			}
			return new ProgramProblemsControlAccessibleObject(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The scaled icons are created in the constructor and owned here, so they are disposed
			// even when not disposing managed components.
			errorIcon?.Dispose();
			warningIcon?.Dispose();
			questionIcon?.Dispose();
			infoIcon?.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			dataGridView = new DoubleBufferedDataGridView();
			CategoryColumn = new DataGridViewImageColumn();
			DefaultOrderColumn = new DataGridViewTextBoxColumn();
			DescriptionColumn = new DataGridViewTextBoxColumn();
			LocationColumn = new DataGridViewTextBoxColumn();
			contextMenuStrip = new ContextMenuStrip(components);
			copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
			contextMenuStrip.SuspendLayout();
			base.SuspendLayout();
			dataGridView.AllowUserToAddRows = false;
			dataGridView.AllowUserToDeleteRows = false;
			dataGridView.AllowUserToResizeRows = false;
			dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			dataGridView.BackgroundColor = SystemColors.Window;
			dataGridView.BorderStyle = BorderStyle.None;
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView.ColumnHeadersVisible = false;
			dataGridView.Columns.AddRange(CategoryColumn, DefaultOrderColumn, DescriptionColumn, LocationColumn);
			dataGridView.ContextMenuStrip = contextMenuStrip;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = SystemColors.Window;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 238);
			dataGridViewCellStyle.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
			dataGridView.DefaultCellStyle = dataGridViewCellStyle;
			dataGridView.Dock = DockStyle.Fill;
			dataGridView.Location = new Point(0, 0);
			dataGridView.Name = "dataGridView";
			dataGridView.ReadOnly = true;
			dataGridView.RowHeadersVisible = false;
			dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView.Size = new Size(676, 430);
			dataGridView.TabIndex = 1;
			dataGridView.CurrentCellChanged += dataGridView_CurrentCellChanged;
			dataGridView.MouseDoubleClick += dataGridView_CurrentCellChanged;
			dataGridView.MouseMove += dataGridView_MouseMove;
			CategoryColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			CategoryColumn.HeaderText = "";
			CategoryColumn.MinimumWidth = 25;
			CategoryColumn.Name = "CategoryColumn";
			CategoryColumn.ReadOnly = true;
			CategoryColumn.Resizable = DataGridViewTriState.False;
			CategoryColumn.Width = 25;
			DefaultOrderColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			DefaultOrderColumn.HeaderText = "";
			DefaultOrderColumn.Name = "DefaultOrderColumn";
			DefaultOrderColumn.ReadOnly = true;
			DefaultOrderColumn.Width = 5;
			DescriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			DescriptionColumn.FillWeight = 45f;
			DescriptionColumn.HeaderText = "Description";
			DescriptionColumn.Name = "DescriptionColumn";
			DescriptionColumn.ReadOnly = true;
			LocationColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			LocationColumn.FillWeight = 75f;
			LocationColumn.HeaderText = "Location";
			LocationColumn.Name = "LocationColumn";
			LocationColumn.ReadOnly = true;
			contextMenuStrip.Items.AddRange(new ToolStripItem[] { copyToolStripMenuItem });
			contextMenuStrip.Name = "contextMenuStrip";
			contextMenuStrip.Size = new Size(153, 48);
			copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			copyToolStripMenuItem.Size = new Size(152, 22);
			copyToolStripMenuItem.Text = "Copy";
			copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			base.Controls.Add(dataGridView);
			base.Name = "ProgramProblemsControl";
			base.Size = new Size(676, 430);
			((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
			contextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
