/*
 * Models a data row of the grid that tracks selection, expansion and visibility and paints its
 * cells from the parent grid's visible columns. Its bounds are set from outside through Relocate
 * and Resize, and Paint shifts them by the scroll transform before drawing. Whether a cell may
 * draw past its own rectangle is decided by the CanOverflowRequested handler. Rows marked dirty
 * show an ellipsis in statistics and data columns.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Controls
{
	[DebuggerDisplay("Description={RowDescription}, Expanded={Expanded}, CanExpand={CanExpand}, Visible={Visible}")]
	public class GridObjectRow : IGridRow, IExpandableGridRow
	{
		Rectangle bounds;
		public Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public event EventHandler ExpandedChanged;

		bool expanded;
		public bool CanExpand { get; set; }

		bool visible = true;

		bool selected;
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected != value)
				{
					selected = value;
					SelectedChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public GridObjectRow(RowEntry description, string dataType = null)
		{
			BackgroundColor = SystemColors.Window;
			ForeColor = Color.Black;
			Padding = new Padding(5);
			RowDescription = description;
			DataTypeName = dataType;
		}

		private void OnExpandedChanged()
		{
			ExpandedChanged?.Invoke(this, EventArgs.Empty);
		}

		public bool Expanded
		{
			get { return expanded; }
			set
			{
				if(expanded != value)
				{
					expanded = value;
					OnExpandedChanged();
				}
			}
		}

		public string DataTypeName { get; }

		public event EventHandler SelectedChanged;

		public Color BackgroundColor { get; set; }
		public Color ForeColor { get; set; }

		public Grid ParentGrid { get; set; }

		public Padding Padding { get; set; }
		public int Level { get; set; }

		public IGridRow ParentRow { get; set; }

		/// <summary>
		/// If this row has parent and parent is expandable, then this row
		/// is visible only if its parent is expanded.
		/// </summary>
		public bool Visible
		{
			get
			{
				if(ParentRow != null)
				{
					// Reading the parent's Visible recurses up the chain, so a row under a
					// collapsed grandparent is hidden too.
					if (!ParentRow.Visible)
						return false;
					if (ParentRow is IExpandableGridRow && !(ParentRow as IExpandableGridRow).Expanded)
						return false;
				}
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public RowEntry RowDescription { get; set; }
		public string Name { get { return RowDescription.Name; } }

		public event Func<IGridColumn, bool> CanOverflowRequested;

		public bool CanOverflow(IGridColumn column)
		{
			return OnCanOverflowRequested(column);
		}

		bool OnCanOverflowRequested(IGridColumn column)
		{
			// With no handler attached the answer is false, so each cell is clipped to its own
			// rectangle.
			return CanOverflowRequested?.Invoke(column) ?? false;
		}

		public void Collapse()
		{
			Expanded = false;
		}

		public void Expand()
		{
			Expanded = true;
		}

		public virtual void Paint(PaintEventArgs e, Point transform)
		{
			Rectangle currentRowRect = Bounds;
			currentRowRect.Offset(transform);

			// Rows outside the clip region return before any drawing, so only rows in view do
			// painting work.
			bool intersectsWithClientRect = e.Graphics.ClipBounds.IntersectsWith(currentRowRect);

			if (!intersectsWithClientRect)
				return;

			// A selected row gets the system highlight colour at alpha 60 of 255, so the fill is
			// translucent rather than opaque.
			using (var backgroundBrush = new SolidBrush(Selected ?
				Color.FromArgb(60, SystemColors.Highlight) :
				BackgroundColor))
			{
				e.Graphics.FillRectangle(backgroundBrush, currentRowRect);
			}

			Rectangle currentCellRect = new Rectangle(0, currentRowRect.Top, 0, currentRowRect.Height);
			Color foreColor = IsDirty ? SystemColors.GrayText : ForeColor;

			foreach (var column in ParentGrid.Columns.Where(c => c.Visible))
			{
				// Column positions are in content coordinates, so the horizontal scroll offset is
				// added; e.g. Position 120 with transform.X of -50 draws the cell at x = 70.
				currentCellRect.X = column.Position + transform.X;
				currentCellRect.Width = column.Width;

				if (e.Graphics.ClipBounds.IntersectsWith(currentCellRect))
				{
					// The container saves and restores graphics state, so a SetClip for one cell
					// does not carry over to the next column or to the caller.
					var container = e.Graphics.BeginContainer();

					try
					{
						if(!OnCanOverflowRequested(column))
							e.Graphics.SetClip(currentCellRect);
						if (IsDirty && (column.ContentType & (ColumnContentType.Statistics | ColumnContentType.Data)) != 0)
							TextRenderer.DrawText(e.Graphics, "...", ParentGrid.Font, currentCellRect, foreColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
						else
						{
							column.PaintCellContent(e, this, currentCellRect, ParentGrid.Font, foreColor, transform);							
						}
					}
					finally
					{
						e.Graphics.EndContainer(container);
					}
				}
			}
		}

		public void Relocate(Point location)
		{
			bounds.Location = location;
		}

		public void Resize()
		{
			// Hidden columns add nothing to the width; e.g. visible widths 100 and 80 beside a
			// hidden 50-wide column give 180. The height is the grid's shared row height.
			bounds.Size = new Size(
				ParentGrid.Columns.Where(c => c.Visible).Sum(c => c.Width),
				ParentGrid.RowHeight);
		}

		public virtual Cursor GetCursor(Point location)
		{
			return Cursors.Default;
		}

		public bool IsDirty { get; set; } = false;
	}
}
