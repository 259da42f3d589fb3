/*
 * Draws the grid's column-header strip and handles mouse input on it. Paint lays header cells left
 * to right across the visible columns and fills any space up to the grid frame's right edge with
 * an empty raised cell. A press near a column's right edge picks that column; a left-button drag
 * then sets its width, a double-click fits it to the active rows, and release clears the state.
 * The context menu toggles which columns are shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Controls
{
	class HeaderGridRow : IUIGridRow, IContextableGridRow
	{
		enum ContextMenuGroup { Visibility, Debug }

		Rectangle bounds;
		public Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public Grid ParentGrid { get; set; }
		public Font Font { get; set; }

		public string Name { get { return "Column headers"; } }

		public Color BackgroundColor { get; set; }
		public Color ForeColor { get; set; }

		public int Level { get; set; }
		public IGridRow ParentRow
		{
			get { return null; }
			set { }
		}

		public RowEntry RowDescription { get; set; }

		public bool Visible { get; set; }

		public object GetValue(IGridColumn column)
		{
			return column.Name;
		}

		void PaintCellBackground(PaintEventArgs e, Rectangle rect)
		{
			ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.RaisedOuter, Border3DSide.All);
		}

		void PaintCellContent(PaintEventArgs e, Rectangle currentCellRect, IGridColumn column)
		{
			var textRect = Rectangle.Empty;
			var imageRect = Rectangle.Empty;

			// Both puts the image at the left and gives the text the rest of the cell. Image alone
			// is centred further down, and Text fills the whole cell. Any other value leaves both
			// rectangles empty, so nothing is drawn.
			switch(column.CaptionType)
			{
				case ColumnCaptionType.Both:
					imageRect.X = currentCellRect.X;
					if (column.Image != null)
					{
						// Centres the image vertically; e.g. a 24-pixel cell and an image 16
						// pixels high after rescaling give Y = top + 4.
						imageRect.Y = currentCellRect.Y + (currentCellRect.Height - column.Image.Height.Rescale(null, 0)) / 2;
						imageRect.Size = column.Image.Size.Rescale();
					}
					// Without an image the image rectangle keeps zero width, so the text takes the
					// full cell width.
					textRect.X = currentCellRect.X + imageRect.Width;
					textRect.Y = currentCellRect.Y;
					textRect.Width = currentCellRect.Right - imageRect.Right;
					textRect.Height = currentCellRect.Height;
					break;

				case ColumnCaptionType.Image:
					if (column.Image != null)
					{
						imageRect.X = currentCellRect.X;
						imageRect.Y = currentCellRect.Y + (currentCellRect.Height - column.Image.Height.Rescale(null, 0)) / 2;
						imageRect.Size = column.Image.Size.Rescale();
					}
					break;

				case ColumnCaptionType.Text:
					textRect = currentCellRect;
					break;
			}

			if (!imageRect.IsEmpty && column.Image  != null)
			{
				// With no text area the image is centred horizontally; e.g. a 100-wide cell and a
				// 16-wide image give X = left + 42.
				if (textRect.Size.IsEmpty)
					imageRect.X = currentCellRect.X + (currentCellRect.Width - imageRect.Width) / 2;
				e.Graphics.DrawImage(column.Image, imageRect);
			}

			if(!textRect.Size.IsEmpty)
			{
				var flags = TextFormatFlags.VerticalCenter |
					TextFormatFlags.WordBreak |
					TextFormatFlags.PreserveGraphicsClipping |
					TextFormatFlags.PreserveGraphicsTranslateTransform;
				// Text is centred unless an image is drawn beside it, in which case it stays
				// left-aligned next to the image.
				if (column.Image == null || (column.CaptionType & ColumnCaptionType.Image) != ColumnCaptionType.Image)
					flags |= TextFormatFlags.HorizontalCenter;
				TextRenderer.DrawText(e.Graphics, column.Name, Font, textRect, ForeColor, Color.Transparent, flags);
			}
		}

		public void Paint(PaintEventArgs e, Point transform)
		{
			Rectangle buildRect = Bounds;
			// Only the horizontal part of the transform is applied, so vertical scrolling does not
			// move the header.
			buildRect.Offset(transform.X, 0);

			using (SolidBrush brush = new SolidBrush(BackgroundColor))
			{
				e.Graphics.FillRectangle(brush, buildRect);
			}

			Rectangle currentCellRect = new Rectangle(buildRect.Left, buildRect.Top, 0, buildRect.Height);

			foreach (var column in ParentGrid.Columns.Where(c => c.Visible))
			{
				currentCellRect.Width = column.Width;

				var container = e.Graphics.BeginContainer();
				// The clip keeps long captions inside their cell, and the container restores the
				// previous clip after each column.
				e.Graphics.SetClip(currentCellRect);

				try
				{
					PaintCellBackground(e, currentCellRect);
					PaintCellContent(e, currentCellRect, column);
				}
				finally
				{
					e.Graphics.EndContainer(container);
				}

				currentCellRect.X += currentCellRect.Width;
			}

			if(currentCellRect.Left < ParentGrid.Frame.Right)
			{
				currentCellRect.Width = ParentGrid.Frame.Right - currentCellRect.Left;
				PaintCellBackground(e, currentCellRect);
			}
		}

		public void Relocate(Point location)
		{
			bounds.Location = location;
		}

		Size GetCellSize(IGridColumn column)
		{
			var cellSize = new Size();

			if ((column.CaptionType & ColumnCaptionType.Image) == ColumnCaptionType.Image && column.Image != null)
			{
				// An image caption takes its rescaled size plus 4 pixels in each dimension. Text
				// is measured with word wrap at the column width; it adds a 2-pixel gap when an
				// image is present, and the height becomes the taller of the two.
				cellSize = column.Image.Size.Rescale();
				cellSize.Width += 4;
				cellSize.Height += 4;
			}
			if ((column.CaptionType & ColumnCaptionType.Text) == ColumnCaptionType.Text)
			{
				var textSize = TextRenderer.MeasureText(column.Name, Font, new Size(column.Width, 0), TextFormatFlags.NoPadding | TextFormatFlags.WordBreak);
				if (cellSize.Width > 0)
					cellSize.Width += 2;
				cellSize.Width += textSize.Width;
				cellSize.Height = Math.Max(cellSize.Height, textSize.Height);
			}

			return cellSize;
		}

		public void Resize()
		{
			// With no columns the header collapses to nothing. If columns exist but all are
			// hidden, the header keeps the client width and the normal row height.
			if (ParentGrid.Columns.Count == 0)
			{
				bounds.Size = Size.Empty;
				return;
			}

			if (ParentGrid.Columns.Any(c => c.Visible))
			{
				// The header is at least as wide as the scrollable client area and reaches the end
				// of the last column; e.g. a client width of 400 and a last column at 350 with
				// width 120 give 470.
				bounds.Width = Math.Max(
					ParentGrid.ScrollableClientRectangle.Width,
					ParentGrid.Columns.Last().Position + ParentGrid.Columns.Last().Width);
				bounds.Height = ParentGrid.RowPadding.Vertical + ParentGrid.Columns.Where(c => c.Visible).Max(c => GetCellSize(c).Height);
			}
			else
			{
				bounds.Width = ParentGrid.ScrollableClientRectangle.Width;
				bounds.Height = ParentGrid.RowHeight;
			}
		}

		public HeaderGridRow()
		{
			Font = SystemFonts.CaptionFont;
			ForeColor = SystemColors.ControlText;
			BackgroundColor = SystemColors.ButtonFace;
			Visible = true;
		}

		#region Mouse handling

		Point? mouseDownLocation = null;
		IGridColumn resizingColumn = null;

		/// <summary>
		/// Gets grid coordinates of specified control coordinates.
		/// Grid coordinate system takes into account scrolling offset.
		/// </summary>
		Point GetGridContentLocation(Point controlLocation)
		{
			// Only X is taken from the content conversion, and Y stays in control coordinates.
			var location = ParentGrid.PointToContent(new Point(controlLocation.X, controlLocation.Y));
			return new Point(location.X, controlLocation.Y);
		}

		#region IUIGridRow members

		bool IUIGridRow.Capture { get; set; }
		
		void IUIGridRow.MouseDown(MouseEventArgs e)
		{
			// Stores the press point and sets the grid's Capture, so the grid keeps getting mouse
			// moves that leave it. The column whose grip was hit, if any, becomes the one being
			// resized.
			mouseDownLocation = GetGridContentLocation(e.Location);
			((IUIGridRow)this).Capture = ParentGrid.Capture = true;
			resizingColumn = GetResizeGripOwningColumn(GetGridContentLocation(e.Location));
		}

		void IUIGridRow.MouseDoubleClick(MouseEventArgs e)
		{
			var resizingColumn = GetResizeGripOwningColumn(GetGridContentLocation(e.Location));
			if (resizingColumn != null)
				resizingColumn.FitToContent(ParentGrid.ActiveRows);
		}

		void IUIGridRow.MouseMove(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			if (mouseDownLocation != null && resizingColumn != null)
				resizingColumn.Width = Math.Max(resizingColumn.MinimumWidth, ParentGrid.PointToContent(e.Location).X - resizingColumn.Position);
		}

		void IUIGridRow.MouseUp(MouseEventArgs e)
		{
			mouseDownLocation = null;
			((IUIGridRow)this).Capture = ParentGrid.Capture = false;
			resizingColumn = null;
		}

		#endregion

		#region IGridRow members

		Cursor IGridRow.GetCursor(Point location)
		{
			// The split cursor stays on throughout a resize. While the mouse is captured, the grip
			// test uses the press point instead of the current pointer.
			if (resizingColumn != null)
				return Cursors.VSplit;
			if (((IUIGridRow)this).Capture && mouseDownLocation != null)
				location = mouseDownLocation.Value;
			if (GetResizeGripOwningColumn(GetGridContentLocation(location)) != null)
				return Cursors.VSplit;
			else
				return System.Windows.Forms.Cursors.Default;
		}

		#endregion

		/// <summary>
		/// The grip is the larger of 4 rescaled pixels and a quarter of the grid font's height.
		/// </summary>
		int ColumnResizeGripSize { get { return Math.Max(4.Rescale(null, 0), ParentGrid.Font.Height / 4); } }

		IGridColumn GetResizeGripOwningColumn(Point location)
		{
			return ParentGrid.Columns.Where(c => c.Visible && c.AllowManualResizing).FirstOrDefault(column =>
			{
				var columnRightBound = column.Position + column.Width;
				// The grip spans the grip size on both sides of the right edge; e.g. a right edge
				// of 200 and a grip of 4 match X from 196 to 203. Where grips overlap, the first
				// visible, resizable column wins.
				return (columnRightBound - ColumnResizeGripSize <= location.X) && (location.X < columnRightBound + ColumnResizeGripSize);
			});
		}

		#region IContextableGridRow members

		IEnumerable<ToolStripItem> IContextableGridRow.GetContextMenuItems(Point location)
		{
			// One checkable item per hideable column toggles that column's visibility and lays the
			// grid out again. Each check mark starts at the column's current visibility.
			foreach (IGridColumn iColumn in ParentGrid.Columns.Where(c => c.AllowHiding))
			{
				IGridColumn fcolumn = iColumn;	// Important to be a new variable for each anonymous function
				yield return new ToolStripMenuItem(fcolumn.Name, null, (s, e) =>
					{
						fcolumn.Visible = !fcolumn.Visible; ParentGrid.PerformLayout();
					})
				{
					Tag = ContextMenuGroup.Visibility,
					Checked = fcolumn.Visible,
					CheckOnClick = true
				};
			}
		}

		#endregion

		#endregion

		#region IGridRow members

		bool IGridRow.CanOverflow(IGridColumn column)
		{
			return false;
		}
		#endregion
	}
}
