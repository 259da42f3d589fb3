using System;

namespace WelreVio.Program
{
	/// <summary>
	/// Describes changes in filter's instance interface due to resetting filter's type.
	/// </summary>
	[Flags]
    public enum InterfaceChanges
    {
        /// <summary>
        /// No changes present.
        /// </summary>
        None = 0,

        /// <summary>
        /// New inputs were added.
        /// </summary>
        AddInputs = 1,

        /// <summary>
        /// Some inputs were removed.
        /// </summary>
        RemoveInputs = 2,

        /// <summary>
        /// Inputs renamed because of various reasons (may affect expressions).
        /// </summary>
        RenameInputs = 4,

        /// <summary>
        /// Type of first output changed.
        /// </summary>
        UpdateOutputType = 8,

        /// <summary>
        /// Output Type converted from Fixed to Variable.
        /// </summary>
        DropOutputType = 16,

        /// <summary>
        /// Some of the outputs changed.
        /// </summary>
        ModifyOutputs = UpdateOutputType + DropOutputType,

        /// <summary>
        /// Some of the inputs changed.
        /// </summary>
        ModifyInputs = AddInputs + RemoveInputs + RenameInputs,

        /// <summary>
        /// Every change.
        /// </summary>
        All = ModifyInputs + ModifyOutputs
    }
}
