/*
 * An editor session yielding a T. Closed reports the close reason and the value, and separate key
 * sets accept or cancel the edit.
 */
using System;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IValueSession<T> : IEditorSession
    {
        event Action<InlineEditorCloseReason, T> Closed;

        T Value { get; }
        Keys[] AcceptKeys { get; set; }
        Keys[] CancelKeys { get; set; }
    }
}
