/*
 * A masked text box that records the caret index in Position and calls the OnCaretChanged delegate
 * after mouse and key actions; mouse clicks also select one character.
 */
using TallaRo.Data;
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.OcrEditors
{
	internal class MonitoredMaskedTextBox : MaskedTextBox
	{
		public int Position { get; private set; }

		public EventHandler OnCaretChanged = null;

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The callback runs before Position is updated here, so a listener that reads Position
			// sees the value from the previous action.
			CheckPosition();
			Position = SelectionStart;
			SelectionLength = 1;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			CheckPosition();
			Position = SelectionStart;
			SelectionLength = 1;
			base.OnMouseUp(e);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Left and Right count as input keys, so the control gets them instead of the form
			// handling them as navigation.
			if ((keyData == Keys.Left) || (keyData == Keys.Right))
				return true;
			else
				return base.IsInputKey(keyData);
		}

		private void CheckPosition()
		{
			if (OnCaretChanged != null)
				OnCaretChanged(this, EventArgs.Empty);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			Position = SelectionStart;
			CheckPosition();
			base.OnKeyPress(e);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			// WM_KEYDOWN and WM_KEYUP are read after base.WndProc so that SelectionStart already
			// shows the caret after the key.
			if (m.Msg == 0x0100)
			{
				Position = SelectionStart;				
				CheckPosition();
			}

			if (m.Msg == 0x0101)
			{
				Position = SelectionStart;
				CheckPosition();
			}
		}
	}

}
