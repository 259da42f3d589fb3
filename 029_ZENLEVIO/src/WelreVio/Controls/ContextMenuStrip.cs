/*
 * A context menu whose item images scale with DPI. It opens to the left of the cursor when it
 * would run past the screen's right edge, and it raises ItemClicked for everything except
 * separators.
 */
using ZENLEVIO.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class ContextMenuStrip : System.Windows.Forms.ContextMenuStrip
	{
		public ContextMenuStrip(IContainer container) : base(container)
		{
			setupDpi();
		}

		public  ContextMenuStrip() : base()
		{
			setupDpi();
		}

		private void setupDpi()
		{
			var imageSize = (int) (16 * TallaRo.Controls.HighDPIHelper.RelativeDPI);
			this.ImageScalingSize = new Size(imageSize, imageSize);
		}

		private Control sourceControl = null;

		protected override void OnOpening(CancelEventArgs e)
		{
			// The source control is stored before base handling and exposed by the SourceControl
			// property below; it is null until the first opening.
			sourceControl = base.SourceControl;
			base.OnOpening(e);

			// Check if the context menu would not fit into screen.
			int rightScreenBound = Screen.FromPoint(Cursor.Position).Bounds.Right;
			// For example, with the cursor at 1800, a width of 200 and the edge at 1920, 2000
			// exceeds the edge, so the menu is shown anchored at the edge and extends leftward.
			if (Cursor.Position.X + Width > rightScreenBound)
			{
				// Show the menu on the left of the mouse cursor.
				Show(new Point(rightScreenBound, Cursor.Position.Y), ToolStripDropDownDirection.BelowLeft);
			}
		}

		public new Control SourceControl { get { return sourceControl; } }

		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			if (!(e.ClickedItem is ToolStripSeparator))
			{
				base.OnItemClicked(e);
			}
		}
	}
}
