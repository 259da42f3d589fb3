using System;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Determines a hot element associated with an editor, making it possible for the element to be disposed and replaced with a value.
	/// </summary>
	internal interface IEditableHotElement : IHotActionElement, IHotElement
	{
		/// <summary>
		/// The session in which the editor was or is used.
		/// </summary>
		IEditorSession EditorSession { get; }
		/// <summary>
		/// A value indicating whether the element is activated.
		/// </summary>
		bool Active { get; }
		/// <summary>
		/// Closes the editor and makes the editor unusable. After closing was finished, a reference to the editor is stored by EditorSession control. If the control is disposed, an editor is disposed as well.
		/// </summary>
		/// <param name="reason">Specifies the closing reason.</param>
		/// <param name="requestArgs">Provides additional information as to the reason of closing.</param>
		/// <returns>Returns true if closing process was finished. Otherwise false if editor has requested not be closed.</returns>
		bool Close(InlineEditorCloseReason reason, EventArgs requestArgs);
	}
}
