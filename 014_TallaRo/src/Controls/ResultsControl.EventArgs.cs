/*
 * Defines the event argument types for grid cells. The tooltip arguments carry the row and a
 * grid-space location, and they return whatever text a handler sets. The paint arguments give
 * custom painters one cell's graphics and rectangle, with a Handled flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
	public class CellToolTipEventArgs : EventArgs
	{
		public IGridRow Row { get; }

		/// <summary>
		/// Location in the coordinates of the grid
		/// </summary>
		public Point Location { get; }

		public string ToolTip { get; set; }

		public CellToolTipEventArgs(IGridRow row, Point location)
		{
			Row = row;
			Location = location;
			ToolTip = string.Empty;
		}
	}

	public class CellPaintEventArgs : PaintEventArgs
	{
		public IGridRow Row { get; }

		public Rectangle CellRectangle { get; }

		public bool Handled { get; set; }

		internal CellPaintEventArgs(Graphics graphics,
			Rectangle clipRectangle,
			IGridRow row,
			Rectangle cellRectangle) : base(graphics, cellRectangle)
		{
			Row = row;
			CellRectangle = cellRectangle;
			Handled = false;
		}

		internal CellPaintEventArgs(
			PaintEventArgs paintEventArgs,
			IGridRow row,
			Rectangle cellRectangle) : this(paintEventArgs.Graphics, paintEventArgs.ClipRectangle, row, cellRectangle) { }
	}
}
