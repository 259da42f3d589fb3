/*
 * Implements rubber-band selection on the program view as an input interpreter that lives for one
 * drag. The constructor stores the press point, and MouseMove turns it and the cursor into a
 * rectangle. Each change of SelectionRect raises Changed, marks candidates in the view and
 * repaints the canvas. A left-button release, or Finish from outside, selects the block elements
 * inside the rectangle when it is large enough, then clears the candidates and raises Finished so
 * the owner can drop this interpreter.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Program;
using WelreVio.Controls.ProgramEditor;



namespace WelreVio.Controls.ProgramEditor
{
    internal class RangeSelector : IViewInputInterpreter
    {
        /// <summary>
        /// Anchor corner of the rectangle; MouseMove reads its Value, so it must be set before any
        /// left-button move.
        /// </summary>
        private Point? mouseDown;
        private Rectangle selectionRect;
        private IProgramSelectionService selectionService;
        private IProgramView view;

        public event EventHandler<CursorChangeRequestEventArgs> CursorChangeRequested;
        public event InvalidateEventHandler Changed;        
        public event EventHandler Finished;

        public Rectangle SelectionRect
        {
            get
            {
                return selectionRect;
            }
            set
            {
                // Equal rectangles are ignored, so mouse moves that leave the bounds unchanged
                // cause no repaint.
                if (!value.Equals(selectionRect))
                {
                    selectionRect = value;
                    OnChanged();
                }
            }
        }

        public Cursor DefaultCursor
        {
            get { return Cursors.Default; }
        }

        private void OnCursorChangeRequested(Cursor cursor)
        {
            if (CursorChangeRequested != null)
                CursorChangeRequested(this, new CursorChangeRequestEventArgs(cursor));
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, new InvalidateEventArgs(Rectangle.Empty));
            view.MarkSelectionCandidates(SelectionRect);
            view.ViewController.ProgramCanvas.Invalidate();
        }

        public RangeSelector(Point mouseDown, IProgramView view, IProgramSelectionService selectionService)
        {
            this.mouseDown = mouseDown;
            this.selectionService = selectionService;
            this.view = view;
        }

        #region IViewInputInterpreter Members

        public void KeyDown(KeyEventArgs e)
        {

        }

        public void KeyUp(KeyEventArgs e)
        {
            
        }

        public bool MouseDoubleClick(MouseEventArgs e)
        {
            return false;
        }
            

        public void MouseLeave()
        {
            // Leaving the view empties the rectangle, which also clears the candidate marks
            // through OnChanged.
            SelectionRect = Rectangle.Empty;
        }

        public bool MouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseDown = e.Location;
                return true;
            }
            return false;
        }

        public bool MouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Min and max normalize the rectangle whatever the drag direction: anchor (50,40)
                // and cursor (10,70) give left 10, top 40, right 50, bottom 70.
                SelectionRect = Rectangle.FromLTRB(Math.Min(mouseDown.Value.X, e.Location.X), Math.Min(mouseDown.Value.Y, e.Location.Y), Math.Max(mouseDown.Value.X, e.Location.X), Math.Max(mouseDown.Value.Y, e.Location.Y));
                return true;
            }
            return false;
        }

        public bool MouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OnFinished(false);
                return true;
            }
            return false;
        }

        public bool MouseWheel(MouseEventArgs e)
        {
            return false;
        }

        private void OnFinished(bool cancel)
        {
            // Selection needs a nonempty size and at least half the system drag size in one
            // dimension, using integer division; with a 4 by 4 drag size a box 2 pixels wide
            // qualifies, while a plain click selects nothing.
            if (!cancel && !SelectionRect.Size.IsEmpty && 
                (SelectionRect.Height >= SystemInformation.DragSize.Height/2 ||
                SelectionRect.Width  >= SystemInformation.DragSize.Width/2))
            {
                using (selectionService.BeginTransaction(view.ViewController.ProgramCanvas.GetControl()))
                {
                    // Without Ctrl the range replaces the current selection; with Ctrl the
                    // existing selection is not cleared first.
                    if ((Control.ModifierKeys & Keys.Control) == 0)
                        selectionService.Clear();

                    var elementsInRect = view.GetElementsInRect(SelectionRect).Where(c => c.IsBlockKind);

                    // An anchor below the rectangle's top means the drag went upward, and in that
                    // case the elements are passed to Select in reverse order.
                    if (mouseDown.Value.Y > SelectionRect.Top)
                        elementsInRect = elementsInRect.Reverse();

                    selectionService.Select(elementsInRect);
                }
            }
            
            // Candidates are cleared and Finished is raised even when the drag was cancelled or
            // too small to select anything.
            view.ClearSelectionCandidates();

            if (Finished != null)
                Finished(this, EventArgs.Empty);
        }

        void IViewInputInterpreter.PaintBackground(PaintEventArgs e)
        {
            
        }

        public void PaintForeground(PaintEventArgs e)
        {
            // Only a rectangle with nonzero size is drawn, outlined in the system highlight color.
            if (!selectionRect.Size.IsEmpty)
            {
                e.Graphics.DrawRectangle(SystemPens.Highlight, SelectionRect);
            }
        }

        void IViewInputInterpreter.Finish(bool cancel)
        {
            OnFinished(cancel);
        }

        #endregion
    }
}
