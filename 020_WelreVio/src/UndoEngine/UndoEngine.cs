using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.UndoEngine
{
    public class EndUndoEventArgs : EventArgs
    {
        private System.Collections.IList affectedObjects;

        internal EndUndoEventArgs(System.Collections.IList affectedObjects)
        {
            this.affectedObjects = affectedObjects;
        }

        /// <summary>
        /// Returns a list with all objects changed by the undo action.
        /// </summary>
        public System.Collections.IList AffectedObjects
        {
            get
            {
                return affectedObjects;
            }
        }
    }

    public class UndoEngine
    {
        public delegate void EndUndoEventHandler(object sender, EndUndoEventArgs e);

        /// <summary>
        /// History depth cap; when exceeded the oldest entries are dropped, so with 50 stored,
        /// adding one removes index 0.
        /// </summary>
        const int MaxUndoActions = 50;

        /// <summary>
        /// True while an undo or redo runs, so edits made by replaying actions are not recorded
        /// again.
        /// </summary>
        bool undoInProgress;

        /// <summary>
        /// Nesting depth of BeginTransaction calls; actions are grouped until it returns to zero.
        /// </summary>
        int transactionCounter;

        int suspensionCounter;

        UndoAction currentTransactionAction;

        string currentTransactionName;

        private List<UndoAction> undoActions = new List<UndoAction>();

        private Stack<UndoAction> redoActions = new Stack<UndoAction>();

        public event EventHandler HasUndoActionsChanged;

        public event EventHandler HasRedoActionsChanged;

        public event EventHandler BeginUndo;

        public event EndUndoEventHandler EndUndo;

        /// <summary>
        /// Returns true if undo operation can be performed.
        /// </summary>
        public bool HasUndoActions
        {
            get
            {
                return undoActions.Count > 0;
            }
        }

        /// <summary>
        /// Returns name of the action that will be restored when calling Undo().
        /// </summary>
        public string NextUndoName
        {
            get
            {
                if (!HasUndoActions) return string.Empty;

                return undoActions[undoActions.Count - 1].Name;
            }
        }

        /// <summary>
        /// Returns true if redo operation can be performed.
        /// </summary>
        public bool HasRedoActions
        {
            get
            {
                return redoActions.Count > 0;
            }
        }

        /// <summary>
        /// Returns name of the action that will be restored when calling Redo().
        /// </summary>
        public string NextRedoName
        {
            get
            {
                if (!HasRedoActions) return string.Empty;

                return redoActions.Peek().Name;
            }
        }

        /// <summary>
        /// Returns true if recording new actions is suspended using Suspend() method.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                return undoInProgress || suspensionCounter > 0;
            }
        }

        /// <summary>
        /// Returns true if undo engine is performing an undo or redo action.
        /// </summary>
        public bool UndoInProgress
        {
            get { return undoInProgress; }
        }

        private void pushUndoAction(UndoAction action)
        {
            if (undoActions.Count >= MaxUndoActions)
            {
                // Removes enough from the front to leave room for one more, e.g. 50 stored gives
                // removed = 1.
                int removed = undoActions.Count - MaxUndoActions + 1;
                undoActions.RemoveRange(0, removed);
            }

            undoActions.Add(action);
        }

        private void OnHasUndoActionsChanged()
        {
            if (HasUndoActionsChanged != null)
                HasUndoActionsChanged(this, EventArgs.Empty);
        }

        private void OnHasRedoActionsChanged()
        {
            if (HasRedoActionsChanged != null)
                HasRedoActionsChanged(this, EventArgs.Empty);
        }

        private void OnBeginUndo()
        {
            if (BeginUndo != null)
                BeginUndo(this, EventArgs.Empty);
        }

        /// <summary>
        /// Notify UndoEngine clients that an undo operation (or redo operation) is complete.
        /// The client should normally ignore the sender=this (since it is the origin of the 
        /// EndUndo event), except if the object does not implement INotifyPropertyChanged
        /// (for example) and therefore the view doesn't know that it has been modified (so it 
        /// assumes it isn't dirty). 
        /// Only the undo service can raise the EndUndo event since only the undo service 
        /// should be affecting the value of an object.
        /// </summary>
        public void OnEndUndo(object affectedObject)
        {
            if (EndUndo != null)
            {
                // A list result is passed through as is; a single object is wrapped, and null
                // yields an empty list.
                System.Collections.IList objectList = affectedObject as System.Collections.IList;
                if (objectList == null)
                {
                    objectList = new System.Collections.ArrayList();
                    if (affectedObject != null)
                        objectList.Add(affectedObject);
                }

                EndUndo(this, new EndUndoEventArgs(objectList));
            }
        }

        /// <summary>
        /// Clears all recorded actions.
        /// </summary>
        public void Clear()
        {
            undoActions.Clear();
            redoActions.Clear();
            transactionCounter = 0;
            currentTransactionAction = null;
            currentTransactionName = null;
            OnHasUndoActionsChanged();
            OnHasRedoActionsChanged();
        }

        /// <summary>
        /// Records an undo action.
        /// </summary>
        public void AddUndoAction(UndoAction action)
        {
            if (IsSuspended) return;

            // Inside a transaction actions accumulate in one pending action, which becomes a group
            // only once a second action fails to merge.
            if (transactionCounter > 0)
            {
                if (currentTransactionAction == null)
                {
                    currentTransactionAction = action;
                }
                else if (currentTransactionAction.TryCollapseWith(action, true))
                {
                    // nothing to do
                }
                else
                {
                    var groupAction = currentTransactionAction as UndoActionsGroup;
                    if (groupAction == null)
                    {
                        currentTransactionAction = groupAction = new UndoActionsGroup(currentTransactionAction);
                    }
                    groupAction.AddAction(action);
                }
            }
            else
            {
                // Any new outside action invalidates the redo history.
                bool hadRedoItems = redoActions.Count > 0;
                redoActions.Clear();

                // first try to collapse existing undo action
                if (undoActions.Count > 0 && undoActions[undoActions.Count - 1].TryCollapseWith(action, false))
                {
                    // A merged action leaves the undo list as it was; only the cleared redo list
                    // is reported.
                    if (hadRedoItems)
                        OnHasRedoActionsChanged();
                    return;
                }

                pushUndoAction(action);
                if (hadRedoItems)
                    OnHasRedoActionsChanged();
                // The HasUndoActions event is raised only on the transition from empty to
                // non-empty.
                if (undoActions.Count == 1)
                    OnHasUndoActionsChanged();
            }
        }

        /// <summary>
        /// Performs an undo operation (if possible).
        /// </summary>
        public bool Undo()
        {
            // Undo and redo are refused while a transaction is open so a half-built transaction is
            // never mixed with history.
            if (transactionCounter > 0 || undoActions.Count < 1)
                return false;

            object changedObject = null;
            undoInProgress = true;
            OnBeginUndo();
            try
            {
                int lastAction = undoActions.Count - 1;

                UndoAction action = undoActions[lastAction];

                // The action is removed before running, so if it throws it is not left on the
                // stack.
                undoActions.RemoveAt(lastAction);
                changedObject = action.Undo();

                redoActions.Push(action);
            }
            catch
            {
                // A failed undo leaves the model in an unknown state, so all history is discarded
                // before rethrowing.
                Clear();
                throw;
            }
            finally
            {
                undoInProgress = false;
                // EndUndo fires even on failure, with whatever changed object was obtained,
                // possibly null.
                OnEndUndo(changedObject);
            }

            if (undoActions.Count == 0)
                OnHasUndoActionsChanged();
            if (redoActions.Count == 1)
                OnHasRedoActionsChanged();

            return true;
        }

        /// <summary>
        /// Performs a redo operation (if possible).
        /// </summary>
        public bool Redo()
        {
            if (transactionCounter > 0 || redoActions.Count < 1)
                return false;

            object changedObject = null;
            undoInProgress = true;
            OnBeginUndo();
            try
            {
                UndoAction action = redoActions.Pop();

                changedObject = action.Redo();

                // A redone action goes through pushUndoAction so the history cap still applies.
                pushUndoAction(action);
            }
            catch
            {
                Clear();
                throw;
            }
            finally
            {
                undoInProgress = false;
                OnEndUndo(changedObject);
            }

            if (redoActions.Count == 0)
                OnHasRedoActionsChanged();
            if (undoActions.Count == 1)
                OnHasUndoActionsChanged();

            return true;
        }

        /// <summary>
        /// Starts a block of undo actions. All actions performed between BeginTransaction() and 
        /// EndTransaction() are recorded as one by one undo operation.
        /// </summary>
        /// <param name="transactionName">Name of the recorded undo operation corresponding 
        /// to the whole transaction.</param>
        public void BeginTransaction(string transactionName = null)
        {
            // Transactions opened during undo or redo are ignored; EndTransaction ignores them
            // too, keeping calls balanced.
            if (undoInProgress) return;

            if (transactionCounter <= 0)
            {
                transactionCounter = 0;
                currentTransactionAction = null;
                currentTransactionName = null;
            }

            ++transactionCounter;

            // Only the outermost named transaction supplies the name; names of nested transactions
            // are ignored.
            if (!IsSuspended && !string.IsNullOrEmpty(transactionName) && string.IsNullOrEmpty(currentTransactionName))
            {
                // remember the transaction name
                currentTransactionName = transactionName;
            }
        }

        /// <summary>
        /// Ends a block of undo actions. All actions performed between BeginTransaction() and 
        /// EndTransaction() are recorded as one undo operation.
        /// </summary>
        public void EndTransaction()
        {
            if (undoInProgress) return;
            if (transactionCounter <= 0) return;

            --transactionCounter;

            if (transactionCounter <= 0)
            {
                transactionCounter = 0;
                if (currentTransactionAction != null)
                {
                    if (!string.IsNullOrEmpty(currentTransactionName))
                    {
                        var groupAction = currentTransactionAction as UndoActionsGroup;
                        if (groupAction != null)
                        {
                            groupAction.SetName(currentTransactionName);
                        }
                        else
                        {
                            currentTransactionAction = new NamedUndoAction(currentTransactionAction, currentTransactionName);
                        }
                    }

                    // Runs after the counter reaches zero, so the finished transaction is pushed
                    // as one ordinary undo action, possibly merging with the previous one.
                    AddUndoAction(currentTransactionAction);
                }
                currentTransactionAction = null;
                currentTransactionName = null;
            }
        }

        /// <summary>
        /// Suspends recording new undo actions until Resume() method is called.
        /// </summary>
        public void Suspend()
        {
            if (suspensionCounter < 0)
                suspensionCounter = 0;

            ++suspensionCounter;
        }

        /// <summary>
        /// Resumes suspended recording new undo actions.
        /// </summary>
        public void Resume()
        {
            // Extra Resume calls are clamped at zero so they cannot cancel a later Suspend.
            --suspensionCounter;

            if (suspensionCounter < 0)
                suspensionCounter = 0;
        }
    }
}
