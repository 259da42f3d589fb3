/*
 * Defines the unit that UndoEngine records, plus two wrappers it builds inside transactions. Undo
 * and Redo return what they changed: a single object, a collection or null. NamedUndoAction gives
 * an action the transaction's name. UndoActionsGroup replays several actions as one and reverses
 * their order on undo. Both wrappers forward collapse requests to the wrapped action or the latest
 * member.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelreVio.UndoEngine
{
    public abstract class UndoAction
    {
        public abstract string Name { get; }
        public abstract object Undo();
        public abstract object Redo();
        /// <summary>
        /// Lets a later action merge into this one instead of being recorded separately; UndoEngine
        /// passes true for inSameTransaction inside a transaction. By default no merge takes place.
        /// </summary>
        public virtual bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            return false;
        }
    }


    internal sealed class NamedUndoAction : UndoAction
    {
        UndoAction action;
        string name;

        public NamedUndoAction(UndoAction action, string name)
        {
            if (action == null) throw new ArgumentNullException("action");

            // A blank name is dropped, so Name falls back to the wrapped action's name.
            if (string.IsNullOrWhiteSpace(name))
                name = null;

            this.action = action;
            this.name = name;
        }

        public override string Name
        {
            get { return name ?? action.Name; }
        }

        public override object Undo()
        {
            return action.Undo();
        }

        public override object Redo()
        {
            return action.Redo();
        }

        public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            return action.TryCollapseWith(nextAction, inSameTransaction);
        }
    }


    internal sealed class UndoActionsGroup : UndoAction
    {
        List<UndoAction> items;
        string name;

        public UndoActionsGroup(UndoAction firstAction)
        {
            // Requiring a first action keeps items non-empty, which Name and TryCollapseWith rely
            // on when they read the last item.
            if (firstAction == null) throw new ArgumentNullException("firstAction");

            items = new List<UndoAction>();
            name = null;

            AddAction(firstAction);
        }

        public void SetName(string name)
        {
            if (!string.IsNullOrWhiteSpace(name))
                this.name = name;
        }

        public override string Name
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    return items[items.Count - 1].Name;
                else
                    return name;
            }
        }

        public override object Undo()
        {
            var changedObjects = new ArrayList();

            // Actions are undone newest first, so A, B, C are undone as C, B, A. Returned
            // collections are flattened element by element into one list, and null results are
            // skipped.
            for (int i = items.Count - 1; i >= 0; --i)
            {
                var changed = items[i].Undo();
                if (changed != null)
                {
                    if (changed is System.Collections.ICollection)
                        changedObjects.AddRange((System.Collections.ICollection)changed);
                    else changedObjects.Add(changed);
                }
            }
            return changedObjects;
        }

        public override object Redo()
        {
            var changedObjects = new ArrayList();

            // Redo replays the actions in the order they were recorded, A then B then C.
            for (int i = 0; i < items.Count; ++i)
            {
                var changed = items[i].Redo();
                if (changed != null)
                {
                    if (changed is System.Collections.ICollection)
                        changedObjects.AddRange((System.Collections.ICollection)changed);
                    else changedObjects.Add(changed);
                }
            }
            return changedObjects;
        }

        public void AddAction(UndoAction action)
        {
            items.Add(action);
        }

        public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            // Only the newest member is asked, so a following action can merge into it.
            return items[items.Count - 1].TryCollapseWith(nextAction, inSameTransaction);
        }
    }
}
