using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Determines an editor which can be opened and replaced by a value.
	/// </summary>
	/// <typeparam name="T">A type of edited value.</typeparam>
	/// <typeparam name="C">A type of a control managed by an editor.</typeparam>
	public interface IInlineValueService<T,C> : IProgramEditorService where C : Control
	{
		/// <summary>
		/// Retrieves current edit session.
		/// </summary>
		IValueSession<T> CurrentSession { get; }
		/// <summary>
		/// Sets up a new edit session. An actual editor could be unrelated to this service hence its creation is delegated to the owner.
		/// </summary>
		/// <param name="boundsGetter">Specifies a method which can retrieve the bounds of the editor.</param>
		/// <param name="fontFinder">Specifies a method which retrieves a font to use for editor.</param>
		/// <param name="controlInit">Specifies a method which is able to initialize given control of an editor. A specific relation between service instance and editor instance is established in this method.</param>
		/// <returns>Returns the session for editor edit.</returns>
		IValueSession<T> BeginSession(Func<Rectangle> boundsGetter, Func<Font> fontFinder, Action<C> controlInit);
		/// <summary>
		/// Terminates current edit session (if exists) and returns its results.
		/// </summary>
		/// <param name="reason">The reason of editing jobs termination.</param>
		/// <param name="requestArgs">Additional information describing closing.</param>		
		void EndSession(InlineEditorCloseReason reason, EventArgs requestArgs);
	}
}
