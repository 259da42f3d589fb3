/*
 * Receives a program view's keyboard, mouse, drag-and-drop and paint calls. It exposes the view,
 * its canvas, the program modifier, the context menu builder and the current input interpreter,
 * and InterpreterChanged reports when that interpreter changes. IsIdle and SetIdle expose and set
 * the idle state.
 */
using System;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Toolbox;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IViewController
    {
        event EventHandler InterpreterChanged;

        Boolean IsIdle { get; }
        ModelElementHost CurrentElement { get; }
        ProgramModifier ProgramModifier { get; }
        ContextMenuBuilder ContextMenuBuilder { get; }
        IProgramView View { get; }
        IProgramCanvas ProgramCanvas { get; }
        IViewInputInterpreter InputInterpreter { get; }

        void KeyDown(KeyEventArgs e);
        void KeyUp(KeyEventArgs e);
        /// <summary>
        /// Each mouse handler returns a Boolean result to its caller.
        /// </summary>
        Boolean MouseDoubleClick(MouseEventArgs e);
        Boolean MouseDown(MouseEventArgs e);
        Boolean MouseMove(MouseEventArgs e);
        Boolean MouseUp(MouseEventArgs e);
        Boolean MouseWheel(MouseEventArgs e);
        bool DragEnter(DragEventArgs drgevent);
        void MouseLeave();
        bool DragOver(DragEventArgs drgevent);
        void DragLeave(EventArgs e);
        /// <summary>
        /// Unlike the other handlers, DragDrop returns a Task of Boolean, so callers must await it
        /// to get the result.
        /// </summary>
        System.Threading.Tasks.Task<Boolean> DragDrop(DragEventArgs drgevent);
        void QueryContinueDrag(QueryContinueDragEventArgs qcdevent);
        void GiveFeedback(GiveFeedbackEventArgs gfbevent);

        void BeginQuickFilterInsertion();

        Boolean ActivateHotElement(IHotElement hotElement, System.Drawing.Point point, HotElementActivationMethod activationMethod);
        void CoolHotElementsDown(HotElementActivationMethod activationMethod);

        ContextMenuStrip ShowToolStrip(System.Collections.Generic.IEnumerable<ToolStripItem> items, System.Drawing.Point programLocation, bool center);
        void PaintForeground(PaintEventArgs e);
        void PaintBackground(PaintEventArgs e);

        /// <summary>
        /// The flag lets the caller set the idle state while ignoring the interpreter's state.
        /// </summary>
        void SetIdle(Boolean ignoreInterpreterState);
        void BeginDragHandling(IDataObject data);
    }
}
