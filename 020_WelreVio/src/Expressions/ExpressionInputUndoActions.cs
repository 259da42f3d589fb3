/*
 * Records edits to the inputs of an expression block so they can be undone and redone. Each action
 * keeps a locator for the owning filter instance, not the input object itself. On every Undo or
 * Redo it re-resolves the expression description through that locator and finds the input again by
 * name. Create and remove share one base whose Create and Remove methods are swapped between Undo
 * and Redo. Edit and move use a single Swap that exchanges stored and live state, so each call
 * reverses the previous one.
 */
using System;
using System.Collections.Generic;

using WelreVio.UndoEngine;
using WelreVio.Program;

namespace WelreVio.Expressions
{
    class UndoExpressionInstanceLocator : UndoInstanceLocator
    {
        /// <summary>
        /// Static because it runs inside the base constructor call, before this object exists. It
        /// rejects a null description and one with no instance, so the base always receives a
        /// non-null instance.
        /// </summary>
        static FilterInstance CtorGetInstance(ExpressionRepoItem desc)
        {
            if (desc == null)
                throw new ArgumentNullException("desc");
            if (desc.Instance == null)
                throw new ArgumentException("Expressions block description without instance passed to expression undo locator.");
            return desc.Instance;
        }

        public UndoExpressionInstanceLocator(ExpressionRepoItem desc)
            : base(CtorGetInstance(desc))
        { }

        /// <summary>
        /// Resolves the locator's instance again and checks that its filter type is still an
        /// expressions block, throwing otherwise. Callers therefore get the live description rather
        /// than one captured earlier.
        /// </summary>
        public ExpressionRepoItem GetExpressionDesc()
        {
            var inst = GetInstance();
            var desc = inst.FilterType as ExpressionRepoItem;
            if (desc == null)
                throw new InvalidOperationException(string.Format("Instance \"{0}\" is not an expressions block.", inst.FullLocationDescription));
            return desc;
        }

        /// <summary>
        /// Delegates to the typed Equals overload; TryCollapseWith relies on this comparison to
        /// tell whether two actions target the same block.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as UndoExpressionInstanceLocator);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    abstract class ExpressionInputCreateRemoveUndoAction : UndoAction
    {
        private UndoExpressionInstanceLocator instance;
        private string name;
        private int index;
        private byte[] descData;
        private readonly bool isInternal;

        /// <summary>
        /// The input must already belong to its parent and be found on the instance, because its
        /// position and internal flag are read from them here. A serialized copy of its definition
        /// is taken at the same time.
        /// </summary>
        public ExpressionInputCreateRemoveUndoAction(ExpressionInput input)
        {
            instance = new UndoExpressionInstanceLocator(input.Parent);
            name = input.Name;
            index = input.Parent.Inputs.IndexOf(input);
            descData = DataHelper.SerializeGarmetra(input.ToGarmetra());
            isInternal = input.Parent.Instance.FindInput(input).IsInternal;
        }

        /// <summary>
        /// Rebuilds the input from the serialized definition and inserts it at the recorded index
        /// with the recorded internal flag, so a removed input returns to its old slot. Returns
        /// null when the description has no instance.
        /// </summary>
        protected object Create()
        {
            var desc = instance.GetExpressionDesc();
            var garmetraStruct = DataHelper.DeserializeGarmetra("ExpressionInputDefinition", descData).asStruct();
            var newInput = ExpressionInput.FromGarmetra(desc, garmetraStruct);
            desc.InternalAddInput(newInput, isInternal, index);
            return desc.Instance?.FindInput(newInput);
        }

        /// <summary>
        /// Looks the input up by its recorded name, so it must still carry that name; a missing
        /// input throws.
        /// </summary>
        protected object Remove()
        {
            var desc = instance.GetExpressionDesc();
            var formulaInput = desc.FindInput(name);
            if (formulaInput == null)
                throw new InvalidOperationException(string.Format("Unable to locate input \"{0}\" of expressions instance \"{1}\".", name, desc.Instance.FullLocationDescription));
            formulaInput.Remove();
            return desc.Instance;
        }
    }

    class ExpressionInputCreateUndoAction : ExpressionInputCreateRemoveUndoAction
    {
        public ExpressionInputCreateUndoAction(ExpressionInput input)
            : base(input)
        { }

        public override string Name
        {
            get { return "Create Formula Input"; }
        }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    class ExpressionInputRemoveUndoAction : ExpressionInputCreateRemoveUndoAction
    {
        public ExpressionInputRemoveUndoAction(ExpressionInput input)
            : base(input)
        { }

        public override string Name
        {
            get { return "Remove Formula Input"; }
        }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    class ExpressionInputEditUndoAction : UndoAction
    {
        private UndoExpressionInstanceLocator instance;
        private string prevName;
        private string newName;
        private string alias;
        private string type;

        public ExpressionInputEditUndoAction(ExpressionInput input, string newName)
        {
            instance = new UndoExpressionInstanceLocator(input.Parent);
            prevName = input.Name;
            this.newName = newName;
            alias = input.Alias;
            type = input.Type.GetFullTypeExpression();
        }

        public ExpressionInputEditUndoAction(ExpressionInput input)
            : this(input, input.Name)
        { }

        /// <summary>
        /// Exchanges the stored name, alias and type with the live ones, which makes Undo and Redo
        /// the same call. Example: renaming a to b stores prevName a and newName b. Swap finds b
        /// and renames it to a, leaving prevName b and newName a, so the next Swap finds a and
        /// restores b.
        /// </summary>
        object Swap()
        {
            var parent = instance.GetExpressionDesc();
            var input = parent.FindInput(newName);
            if (input == null)
                throw new InvalidOperationException(string.Format("Unable to locate input \"{0}\" of expressions instance \"{1}\".", newName, parent.Instance.FullLocationDescription));
            var prevNewType = input.Type.GetFullTypeExpression();
            var prevNewAlias = input.Alias;
            input.Type = new PinDataType(type);
            input.Name = prevName;
            input.Alias = alias;
            type = prevNewType;
            alias = prevNewAlias;
            prevName = newName;
            newName = input.Name;
            return parent.Instance?.FindInput(input);
        }

        /// <summary>
        /// Merges a following edit of the same block in the same transaction when it starts from
        /// the name this one ends at. For example, a to b then b to c becomes a to c, keeping this
        /// action's original alias and type.
        /// </summary>
        public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            if (!inSameTransaction)
                return false;
            var nextEditAction = nextAction as ExpressionInputEditUndoAction;
            if (nextEditAction != null && instance.Equals(nextEditAction.instance) && newName == nextEditAction.prevName)
            {
                newName = nextEditAction.newName;
                return true;
            }
            else
                return false;
        }

        public override string Name
        {
            get { return "Edit Formula Input"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    class ExpressionInputMoveUndoAction : UndoAction
    {
        private UndoExpressionInstanceLocator instance;
        private string name;
        private int index;

        public ExpressionInputMoveUndoAction(ExpressionInput input)
        {
            instance = new UndoExpressionInstanceLocator(input.Parent);
            name = input.Name;
            index = input.Parent.Inputs.IndexOf(input);
        }

        /// <summary>
        /// Passes the difference between the recorded and current positions to Move, then stores
        /// the current position for the reverse step. Example: recorded 3 and now at 1, so it moves
        /// by 2 and records 1; the next call moves by -2.
        /// </summary>
        object Swap()
        {
            var parent = instance.GetExpressionDesc();
            var input = parent.FindInput(name);
            if (input == null)
                throw new InvalidOperationException(string.Format("Unable to locate input \"{0}\" of expressions instance \"{1}\".", name, parent.Instance.FullLocationDescription));
            var currentIndex = parent.Inputs.IndexOf(input);
            input.Move(index - currentIndex);
            index = currentIndex;
            return parent.Instance?.FindInput(input);
        }

        public override string Name
        {
            get
            {
                return "Move Formula Input";
            }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }
}
