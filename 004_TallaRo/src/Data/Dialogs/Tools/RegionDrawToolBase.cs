/*
 * Shared base for tools that paint into a RegionShape. It owns a translucent red preview brush, an
 * edge pen and a fill brush for the chosen color, and it tracks whether the last gesture left
 * something to undo. Derived tools override the mouse handlers, set canUndo when they alter the
 * region, and call OnDataChanged to notify listeners.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BravaRex;
using Rectangle = System.Drawing.Rectangle;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
	public abstract class RegionDrawToolBase : RegionPanTool, IUndoableTool
	{
		protected readonly RegionShape region;
		protected readonly SolidBrush toolBrush;
		protected SolidBrush brush;
		protected Pen edgePen;
		protected Color color;
		protected Cursor cursorBackup;

		protected bool canUndo;
		public bool CanUndo
		{
			get
			{
				// Reading CanUndo consumes the flag, so a second read returns false until a
				// mouse-up or drawing step sets it again.
				if (canUndo)
				{
					canUndo = false;
					return true;
				}
				return false;
			}
		}

		public Color Color
		{
			get { return color; }
			set { SetColor(value); }
		}

		protected RegionDrawToolBase(ViewPanel viewPanel, RegionShape region) : base(viewPanel)
		{
			this.region = region;
			toolBrush = new SolidBrush(Color.FromArgb(60, Color.Red));
			brush = new SolidBrush(Color.Transparent);
			edgePen = new Pen(Color.Red, 0f);
			cursor = Cursors.Cross;
			defaultCursor = cursor;
			disposed = false;
		}

	    private bool disposed = false;

		protected override void Dispose(bool disposing)
		{
            if (!disposed)
            {
                toolBrush.Dispose();
                brush.Dispose();
                edgePen.Dispose();
                disposed = true;
            }
			base.Dispose(disposing);
		}
		protected virtual void SetColor(Color newColor)
		{
            color = newColor;
            if (brush != null) brush.Dispose();
            brush = new SolidBrush(color);
		}

		public override bool OnMouseDown(MouseEventArgs e)
		{
			canUndo = false;
			cursorBackup = cursor;
			return false;
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			SetCursor(cursorBackup);
			// Only a left-button release marks an undoable step; right and middle releases clear
			// it.
			canUndo = (e.Button == MouseButtons.Left);
			return false;
		}

		public event System.Action DataChanged;
		public void OnDataChanged()
		{
			if (DataChanged != null)
			{
				DataChanged();
			}
		}
	}
}
