/*
 * Handles the Windows Forms drag-and-drop event sequence; each step returns a bool, the drop
 * itself is awaited as a Task of bool, and IsDropping reports the drop state.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	internal interface IDragDropHandler
	{
		bool DragOver(DragEventArgs drgevent);
		bool DragEnter(DragEventArgs drgevent);
		bool DragLeave(EventArgs e);
		Task<bool> DragDrop(DragEventArgs drgevent);
		bool QueryContinueDrag(QueryContinueDragEventArgs qcdevent);
		bool GiveFeedback(GiveFeedbackEventArgs gfbevent);
		bool IsDropping { get; }
	}
}
