using System.Windows.Forms;

namespace WelreVio.Controls
{
	public class ToolStripComboBox : System.Windows.Forms.ToolStripComboBox
	{
		private ToolTip tooltip;
		public ToolStripComboBox() : base()
		{
			tooltip = new ToolTip();
			tooltip.UseFading = false;
		}

		protected override void OnDropDown(System.EventArgs e)
		{
			// Widen the drop-down to the widest item text; it only grows, never shrinks.
			int dropDownWidth = DropDownWidth;
			foreach (var item in Items)
			{
				int width = TextRenderer.MeasureText(item.ToString(), Font, System.Drawing.Size.Empty, TextFormatFlags.NoPrefix).Width;
				if (width > dropDownWidth)
				{
					dropDownWidth = width;
				}
			}
			DropDownWidth = dropDownWidth;
			// Release the capture taken for the tooltip and hide the tooltip before the list
			// opens.
			Control.Capture = false;
			tooltip.Hide(Control);
			base.OnDropDown(e);
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			base.OnMouseEnter(e);
			// mouse events seemingly do not work for ToolStripComboBox
			// have to capture mouse and track it manually, until it is back inside control
			if (SelectedItem != null)
			{
				int width = TextRenderer.MeasureText(SelectedItem.ToString(), Font, System.Drawing.Size.Empty, TextFormatFlags.NoPrefix).Width;
				// Tooltip only when the selected text is wider than the box; capture lets moves
				// outside the box be seen.
				if (width > Width)
				{
					tooltip.Show(SelectedItem.ToString(), Control, 2, 3);
					Control.Capture = true;
				}
			}
		}
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			base.OnMouseMove(mea);
			// Coordinates are relative to Control; any point outside its bounds releases capture.
			if (mea.X < 0 || mea.X > Control.Width || mea.Y < 0 || mea.Y > Control.Height)
			{
				Control.Capture = false;
			}
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			tooltip.Hide(Control);
			// if we reach this part, it means that the mouse actually leave the control
			Control.Capture = false;
		}
	};
}
