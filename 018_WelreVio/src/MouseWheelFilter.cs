using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelreVio
{
	/// <summary>
	/// Sends mouse wheel messages to the control under the cursor rather than to the focused one,
	/// so a panel scrolls when the mouse is over it without clicking it first.
	/// </summary>
	internal sealed class MouseWheelFilter : IMessageFilter
	{
		private const int WM_MOUSEWHEEL = 0x020A;
		private const int WM_MOUSEHWHEEL = 0x020E;

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		public bool PreFilterMessage(ref Message m)
		{
			if(m.Msg != WM_MOUSEWHEEL && m.Msg != WM_MOUSEHWHEEL)
				return false;

			Control target = ControlAt(Cursor.Position);
			if(target == null || target.Handle == m.HWnd)
				return false;

			SendMessage(target.Handle, m.Msg, m.WParam, m.LParam);
			return true;
		}

		/// <summary>
		/// The innermost visible, enabled control of an open form at the given screen point.
		/// </summary>
		private static Control ControlAt(Point screenPoint)
		{
			Control found = null;
			foreach(Form form in Application.OpenForms)
			{
				if(form.Visible && form.Bounds.Contains(screenPoint))
					found = form;
			}

			while(found != null)
			{
				Control child = found.GetChildAtPoint(found.PointToClient(screenPoint), GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Disabled);
				if(child == null)
					break;
				found = child;
			}
			return found;
		}
	}
}
