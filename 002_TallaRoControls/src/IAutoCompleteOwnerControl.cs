using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
	public interface IAutoCompleteOwnerControl
	{
		event KeyEventHandler KeyDown;
		event KeyEventHandler KeyUp;
		event MouseEventHandler MouseDown;
		event Action<int> CharAdded;
		event EventHandler CurrentPositionChanged;

		Control GetControl();

		// contains the current position if there's no selection
		int CursorPosition { get; set; }

		// contains the size of the current selection position
		int SelectionSize { get; }

		// contains the current position for all cursors
		IEnumerable<int> CursorPositions { get; }

		string Text { get; set; }
		IntPtr Handle { get; }

		Point GetCursorScreenLocation();
		Point GetCharacterScreenLocation(int position);

		int LineHeight { get; }

		bool Focus();

        /// <summary>
        /// Expected to be paired with ResumeCurrentPositionChangeEvents. emitPendingEvents decides
        /// whether events held back meanwhile are raised.
        /// </summary>
        void SuspendCurrentPositionChangeEvents();
        void ResumeCurrentPositionChangeEvents(bool emitPendingEvents);
	}
}
