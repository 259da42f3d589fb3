/*
 * Undo and redo actions for the outputs of an expression block, following the same pattern as the
 * input actions. Each holds a locator for the owning instance and looks the output up by name on
 * every call. A shared base provides create and remove, and Swap methods exchange stored and live
 * state. Outputs also carry a formula and an explicit-type flag. The edit action restores the
 * formula and resynchronizes the block's interface, and a separate action toggles only the
 * explicit-type flag.
 */
using System;
using System.Collections.Generic;

using WelreVio.UndoEngine;

namespace WelreVio.Expressions
{
    abstract class ExpressionOutputCreateRemoveUndoAction : UndoAction
    {
        private UndoExpressionInstanceLocator instance;
        private string name;
        private int index;
        private byte[] descData;
        private bool isTypeExplicit;

        /// <summary>
        /// Captures name, position, serialized definition and explicit-type flag while the output
        /// is still attached to its parent; Create later replays them.
        /// </summary>
        public ExpressionOutputCreateRemoveUndoAction(ExpressionOutput output)
        {
            instance = new UndoExpressionInstanceLocator(output.Parent);
            name = output.Name;
            index = output.Parent.Outputs.IndexOf(output);
            descData = DataHelper.SerializeGarmetra(output.ToGarmetra());
            isTypeExplicit = output.HasExplicitType;
        }

        /// <summary>
        /// Applies the captured explicit-type flag before inserting the output back at its recorded
        /// index. The result is the instance's matching output, or null when the description has no
        /// instance.
        /// </summary>
        protected object Create()
        {
            var desc = instance.GetExpressionDesc();
            var garmetraStruct = DataHelper.DeserializeGarmetra("ExpressionOutputDefinition", descData).asStruct();
            var newOutput = ExpressionOutput.FromGarmetra(desc, garmetraStruct);
            newOutput.HasExplicitType = isTypeExplicit;
            desc.InternalAddOutput(newOutput, index);
            return desc.Instance?.FindOutput(newOutput);
        }

        /// <summary>
        /// Removes the output by its recorded name and returns the instance itself; a missing
        /// output throws.
        /// </summary>
        protected object Remove()
        {
            var desc = instance.GetExpressionDesc();
            var formulaOutput = desc.FindOutput(name);
            if (formulaOutput == null)
                throw new InvalidOperationException(string.Format("Unable to locate output \"{0}\" of expressions instance \"{1}\".", name, desc.Instance.FullLocationDescription));
            formulaOutput.Remove();
            return desc.Instance;
        }
    }

    class ExpressionOutputCreateUndoAction : ExpressionOutputCreateRemoveUndoAction
    {
        public ExpressionOutputCreateUndoAction(ExpressionOutput output)
            : base(output)
        { }

        public override string Name
        {
            get { return "Create Formula Output"; }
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

    class ExpressionOutputRemoveUndoAction : ExpressionOutputCreateRemoveUndoAction
    {
        public ExpressionOutputRemoveUndoAction(ExpressionOutput output)
            : base(output)
        { }

        public override string Name
        {
            get { return "Remove Formula Output"; }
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

    class ExpressionOutputEditUndoAction : UndoAction
    {
        private UndoExpressionInstanceLocator instance;
        private string prevName;
        private string newName;
        private string type;
        private string alias;
        private string formula;

        /// <summary>
        /// Captures the output's state before the edit, with newName being the name it will have
        /// afterwards. The single-argument form is for edits that keep the name.
        /// </summary>
        public ExpressionOutputEditUndoAction(ExpressionOutput output, string newName)
        {
            instance = new UndoExpressionInstanceLocator(output.Parent);
            prevName = output.Name;
            this.newName = newName;
            type = output.Type.GetFullTypeExpression();
            alias = output.Alias;
            formula = output.Formula;
        }

        public ExpressionOutputEditUndoAction(ExpressionOutput output)
            : this(output, output.Name)
        { }

        /// <summary>
        /// Swaps name, alias, type and formula between the stored values and the live output, so
        /// Undo and Redo are the same call. After a rename a to b, Swap finds b, writes back a and
        /// stores b for the next call.
        /// </summary>
        object Swap()
        {
            var parent = instance.GetExpressionDesc();
            var output = parent.FindOutput(newName);
            if (output == null)
                throw new InvalidOperationException(string.Format("Unable to locate output \"{0}\" of expressions instance \"{1}\".", newName, parent.Instance.FullLocationDescription));
            var prevNewType = output.Type.GetFullTypeExpression();
            var prevNewAlias = output.Alias;
            var prevNewFormula = output.Formula;
            output.Type = new PinDataType(type);
            output.Name = prevName;
            output.Alias = alias;
            output.Formula = formula;
            type = prevNewType;
            alias = prevNewAlias;
            formula = prevNewFormula;
            prevName = newName;
            newName = output.Name;
            // Runs once, after all four properties are written, with every change kind flagged.
            parent.ResyncInterface(Program.InterfaceChanges.All);
            return parent.Instance?.FindOutput(output);
        }

        /// <summary>
        /// Collapses with a following edit of the same block in the same transaction when that edit
        /// starts from this one's new name. So a to b then b to c becomes one a to c step, keeping
        /// the original alias, type and formula.
        /// </summary>
        public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            if (!inSameTransaction)
                return false;
            var nextEditAction = nextAction as ExpressionOutputEditUndoAction;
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
            get { return "Edit Formula Output"; }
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

    class ExpressionOutputMoveUndoAction : UndoAction
    {
        private UndoExpressionInstanceLocator instance;
        private string name;
        private int index;

        public ExpressionOutputMoveUndoAction(ExpressionOutput output)
        {
            instance = new UndoExpressionInstanceLocator(output.Parent);
            name = output.Name;
            index = output.Parent.Outputs.IndexOf(output);
        }

        /// <summary>
        /// Moves by the offset between the recorded and current positions, then records the current
        /// position, so two calls return the output to where it started. From recorded 0 and
        /// current 2, it moves by -2.
        /// </summary>
        object Swap()
        {
            var parent = instance.GetExpressionDesc();
            var output = parent.FindOutput(name);
            if (output == null)
                throw new InvalidOperationException(string.Format("Unable to locate output \"{0}\" of expressions instance \"{1}\".", name, parent.Instance.FullLocationDescription));
            var currentIndex = parent.Outputs.IndexOf(output);
            output.Move(index - currentIndex);
            index = currentIndex;
            return parent.Instance?.FindOutput(output);
        }

        public override string Name
        {
            get
            {
                return "Move Formula Output";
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

    /// <summary>
    /// Unlike the other actions, this one holds only readonly values. Undo writes the flag the
    /// output had when the action was created, and Redo writes its negation, so the recorded change
    /// is a flip of that flag.
    /// </summary>
    public class ExpressionOutputTypeMadeExplicitUndoAction : UndoAction
    {
        readonly UndoExpressionInstanceLocator locator;
        readonly bool originalExplicitType;
        readonly string outputName;

        public ExpressionOutputTypeMadeExplicitUndoAction(ExpressionOutput output)
        {
            this.locator = new UndoExpressionInstanceLocator(output.Parent);
            this.originalExplicitType = output.HasExplicitType;
            this.outputName = output.Name;
        }

        public override string Name
        {
            get { return "Formula Output Type Made Explicit"; }
        }

        object Swap(bool @explicit)
        {
            var parent = locator.GetExpressionDesc();
            var output = parent.FindOutput(outputName);
            if (output == null)
                throw new InvalidOperationException(string.Format("Unable to locate output \"{0}\" of expressions instance \"{1}\".", outputName, parent.Instance.FullLocationDescription));
            output.HasExplicitType = @explicit;
            // Returns the description's output object, not a pin looked up on the instance as the
            // other actions do.
            return output;
        }

        public override object Undo()
        {
            return Swap(originalExplicitType);
        }

        public override object Redo()
        {
            return Swap(!originalExplicitType);
        }
    }
}
