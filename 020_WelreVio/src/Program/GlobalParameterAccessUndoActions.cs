/*
 * Undo and redo actions for adding, removing and reordering the ports of a global parameter access
 * block. Each action stores locators for the block's instance and its parameter rather than the
 * objects, and resolves them again through GetDesc and GetParameter every time it runs. The create
 * and remove actions share code that rebuilds a port at a saved index or removes it by parameter,
 * and each concrete class only decides which of the two Undo and Redo call. The move actions keep
 * one index and exchange it on every run, so one Swap method serves both directions.
 */
using WelreVio.UndoEngine;
using ZENLEVIO.Common;
using System;

namespace WelreVio.Program
{
    /// <summary>
    /// Undo action for general global parameter access
    /// </summary>
    internal abstract class GlobalParameterAccessPortUndoAction : UndoAction
    {
        private UndoInstanceLocator instance;
        private UndoGlobalPortLocator globalParameter;

        /// <summary>
        /// Only blocks that have an instance can be recorded, since the locator is built from the
        /// instance; a block without one makes this constructor throw.
        /// </summary>
        public GlobalParameterAccessPortUndoAction(GlobalParameterAccessRepoItem desc, GlobalParameterPort parameter)
        {
            if (desc.Instance == null)
                throw new ArgumentException("Global parameter access block description without instance passed to undo locator.");

            this.instance = new UndoInstanceLocator(desc.Instance);
            this.globalParameter = new UndoGlobalPortLocator(parameter);
        }

        protected GlobalParameterAccessRepoItem GetDesc()
        {
            var instance = this.instance.GetInstance();
            // Throws if the located instance now holds a different kind of filter.
            if (instance.FilterType as GlobalParameterAccessRepoItem == null)
                throw new InvalidOperationException(String.Format("Instance \"{0}\" is not a global parameter access block.", instance.FullLocationDescription));

            return (GlobalParameterAccessRepoItem)instance.FilterType;
        }

        protected GlobalParameterPort GetParameter()
        {
            return (GlobalParameterPort)globalParameter.GetGlobalParameter();
        }
    }

    #region Port create/remove actions
    internal abstract class GlobalParameterAccessInputCreateRemoveUndoAction : GlobalParameterAccessPortUndoAction
    {
        private int index;

        public GlobalParameterAccessInputCreateRemoveUndoAction(GlobalParameterWriteInput input)
            : base(input.Parent, input.Parameter)
        {
            // Captured when the action is built, so it must be built while the input sits at the
            // position it should return to: after the insertion for a create, before the removal
            // for a remove.
            this.index = input.Parent.Inputs.IndexOf(input);
        }

        /// <summary>
        /// Builds a fresh input for the same parameter and inserts it at the saved index, or
        /// appends it if the list is now shorter. It then returns the instance's port for that
        /// input, or null when there is no instance.
        /// </summary>
        protected object Create()
        {
            var desc = GetDesc();

            var input = new GlobalParameterWriteInput(desc, GetParameter());

            desc.InternalAddInput(input, index);

            if (desc.Instance == null)
                return null;

            return desc.Instance.FindInput(input);
        }

        /// <summary>
        /// Finds the input by parameter rather than by index, removes it through the port's own
        /// Remove, and returns the instance.
        /// </summary>
        protected object Remove()
        {
            var desc = GetDesc();
            var input = desc.FindInput(GetParameter());

            if (input == null)
                throw new InvalidOperationException(String.Format("Unable to locate input \"{0}\" of parameter access instance \"{1}\".", GetParameter().Name, desc.Instance.FullLocationDescription));

            input.Remove();

            return desc.Instance;
        }
    }

    /// <summary>
    /// Recorded by AddInput: undo removes the new input and redo creates it again.
    /// </summary>
    internal class GlobalParameterAccessInputCreateUndoAction : GlobalParameterAccessInputCreateRemoveUndoAction
    {
        public GlobalParameterAccessInputCreateUndoAction(GlobalParameterWriteInput input)
            : base(input)
        {

        }

        public override string Name { get { return "Create Parameter Write Input"; } }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    /// <summary>
    /// Recorded by InternalRemoveInput: undo re-creates the input at its old index and redo removes
    /// it again.
    /// </summary>
    internal class GlobalParameterAccessInputRemoveUndoAction : GlobalParameterAccessInputCreateRemoveUndoAction
    {
        public GlobalParameterAccessInputRemoveUndoAction(GlobalParameterWriteInput input)
            : base(input)
        {

        }

        public override string Name { get { return "Remove Parameter Write Input"; } }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    internal abstract class GlobalParameterAccessOutputCreateRemoveUndoAction : GlobalParameterAccessPortUndoAction
    {
        private int index;

        public GlobalParameterAccessOutputCreateRemoveUndoAction(GlobalParameterReadOutput output)
            : base(output.Parent, output.Parameter)
        {
            // Same index capture as in the input version, read from Outputs.
            this.index = output.Parent.Outputs.IndexOf(output);
        }

        protected object Create()
        {
            var desc = GetDesc();

            var output = new GlobalParameterReadOutput(desc, GetParameter());

            desc.InternalAddOutput(output, index);

            if (desc.Instance == null)
                return null;

            return desc.Instance.FindOutput(output);
        }

        protected object Remove()
        {
            var desc = GetDesc();
            var output = desc.FindOutput(GetParameter());

            if (output == null)
                throw new InvalidOperationException(String.Format("Unable to locate output \"{0}\" of parameter access instance \"{1}\".", GetParameter().Name, desc.Instance.FullLocationDescription));

            output.Remove();

            return desc.Instance;
        }
    }

    /// <summary>
    /// Recorded by AddOutput: undo removes the output and redo creates it again.
    /// </summary>
    internal class GlobalParameterAccessOutputCreateUndoAction : GlobalParameterAccessOutputCreateRemoveUndoAction
    {
        public GlobalParameterAccessOutputCreateUndoAction(GlobalParameterReadOutput output)
            : base(output)
        {

        }

        public override string Name { get { return "Create Parameter Read Output"; } }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    /// <summary>
    /// Recorded by RemoveOutput: undo restores the output at the saved index and redo removes it.
    /// </summary>
    internal class GlobalParameterAccessOutputRemoveUndoAction : GlobalParameterAccessOutputCreateRemoveUndoAction
    {
        public GlobalParameterAccessOutputRemoveUndoAction(GlobalParameterReadOutput output)
            : base(output)
        {

        }

        public override string Name { get { return "Remove Parameter Read Output"; } }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }
    #endregion

    #region Port move actions
    internal class GlobalParameterAccessInputMoveUndoAction : GlobalParameterAccessPortUndoAction
    {
        /// <summary>
        /// Position the input moves to on the next Swap; it starts as the index before the move.
        /// </summary>
        private int index;

        public GlobalParameterAccessInputMoveUndoAction(GlobalParameterWriteInput input) : base(input.Parent, input.Parameter)
        {
            this.index = input.Parent.Inputs.IndexOf(input);
        }

        private object Swap()
        {
            var desc = GetDesc();
            var input = desc.FindInput(GetParameter());

            if (input == null)
                throw new InvalidOperationException(String.Format("Unable to locate input \"{0}\" of global parameter write instance \"{1}\".", GetParameter().Name, desc.Instance.FullLocationDescription));

            // Moves by the difference, then keeps the position it left. For an input moved from 1
            // to 3, index starts at 1. Undo sees current 3, moves by -2 to 1 and stores 3; Redo
            // then moves by +2 back to 3 and stores 1.
            int currentIndex = desc.Inputs.IndexOf(input);
            input.Move(index - currentIndex);
            index = currentIndex;

            if (desc.Instance == null)
                return null;

            return desc.Instance.FindInput(input);
        }

        public override string Name { get { return "Move Parameter Write Input"; } }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    internal class GlobalParameterAccessOutputMoveUndoAction : GlobalParameterAccessPortUndoAction
    {
        private int index;

        public GlobalParameterAccessOutputMoveUndoAction(GlobalParameterReadOutput output)
            : base(output.Parent, output.Parameter)
        {
            this.index = output.Parent.Outputs.IndexOf(output);
        }

        private object Swap()
        {
            var desc = GetDesc();
            var output = desc.FindOutput(GetParameter());

            if (output == null)
                throw new InvalidOperationException(String.Format("Unable to locate output \"{0}\" of global parameter read instance \"{1}\".", GetParameter().Name, desc.Instance.FullLocationDescription));

            // Same exchange of positions as in the input move, applied to Outputs.
            int currentIndex = desc.Outputs.IndexOf(output);
            output.Move(index - currentIndex);
            index = currentIndex;

            if (desc.Instance == null)
                return null;

            return desc.Instance.FindOutput(output);
        }

        public override string Name { get { return "Move Parameter Read Output"; } }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }
    #endregion
}
