using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Host control for a session. Responsible for resizing of a control and keeping it visible.
	/// </summary>
	internal class SessionControlHost : Control
	{
		/// <summary>
		/// Control associated with a session.
		/// </summary>
		public Control Control { get; }

		/// <summary>
		/// Session instance associated with <see cref="Control"/>.
		/// </summary>
		public IEditorSession Session { get; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="control">Session control.</param>
		/// <param name="session">Session instance associated with <paramref name="control"/>.</param>
		public SessionControlHost(Control control, IEditorSession session)
		{
			BackColor = control.BackColor;
			Session = session;
			Control = control;

			// The host follows the editor's size: a control that grows while typing enlarges its
			// host instead of being clipped.
			control.SizeChanged += Control_SizeChanged;

			SuspendLayout();
			Padding = Padding.Empty;
			Size = control.Size;
			Controls.Add(control);
			ResumeLayout(false);
		}

		private void Control_SizeChanged(object sender, EventArgs e)
		{
			// Suspending the parent as well keeps the canvas from laying out mid-resize; both
			// resume with false, so no layout pass is forced.
			Parent?.SuspendLayout();
			SuspendLayout();

			// Copies size only; the host keeps its location on the canvas.
			Size = Control.Size;

			ResumeLayout(false);
			Parent?.ResumeLayout(false);
		}
	}
}
