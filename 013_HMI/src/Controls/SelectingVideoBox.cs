using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// Video box in which the user selects a rectangle of the image by dragging the mouse.
	/// </summary>
	[HMITranslatedDescription("Displays an image in which the user selects a rectangle.")]
	public class SelectingVideoBox : VideoBox
	{
		private Point? selectionStart;
		private Rectangle? selection;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.Output)]
		[HMITranslatedDescription("Rectangle of the image selected by the user; nil before a selection.")]
		public Rectangle? Selection { get { return selection; } }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				selectionStart = LeftMouseDown;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Left || selectionStart == null || LeftMouseUp == null)
				return;
			Point a = selectionStart.Value, b = LeftMouseUp.Value;
			selection = Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X) + 1, Math.Max(a.Y, b.Y) + 1);
			selectionStart = null;
		}
	}
}
