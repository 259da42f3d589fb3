using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Determines a session for editors.
	/// </summary>
	public interface IEditorSession
	{
		/// <summary>
		/// Occurs when the session is to be closed.
		/// </summary>
		event Action<InlineEditorCloseReason, EditorClosingEventArgs> Closing;
		/// <summary>
		/// Retrieves the control used by the editor.
		/// </summary>
		Control Control { get; }
		/// <summary>
		/// Retrieves the bounds of the editor.
		/// </summary>
		/// <returns>Returns the bounds of the editor into which it is located.</returns>
		Rectangle GetBounds();
		/// <summary>
		/// Requests the editor to close.
		/// </summary>
		/// <param name="reason">Specifies the reason why editor should be closed.</param>
		/// <param name="requestArgs">Provides additional description why editor should close.</param>
		/// <returns>Returns true if closing process was finished. Otherwise false if editor has required not to be closed.</returns>
		bool Close(InlineEditorCloseReason reason, EventArgs requestArgs);
	}
}
