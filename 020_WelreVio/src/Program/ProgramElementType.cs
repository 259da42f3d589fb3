namespace WelreVio.Program
{
	/// <summary>
	/// This enum describes elements that may present on visual canvas.
	/// </summary>
	public enum ProgramElementType
    {
        /// <summary>
        /// If none - this item is not on the visual canvas.
        /// </summary>
        None,

        /// <summary>
        /// Mouse-centered arrow connecting atom.
        /// </summary>
        ConnectionArrow,

        /// <summary>
        /// Container for connection lines that has connection as parent.
        /// </summary>
        ConnectionsRoot,

        /// <summary>
        /// Single connection line.
        /// </summary>
        ConnectionLine,

        /// <summary>
        /// Label of connection.
        /// </summary>
        ConnectionLabel,

        /// <summary>
        /// The members below have no explicit values, so inserting or reordering them changes the
        /// numbers of all later members.
        /// </summary>
        CommentBlock,

        FilterInstance,
        FilterInstanceInput,
        FilterInstanceOutput,

        /// <summary>
        /// Macrofilter elements and their parts.
        /// </summary>
        Macrofilter,
        MacrofilterVariant,
        MacrofilterVariantSection,

        MacrofilterInputs,
        MacrofilterOutputs,
        MacrofilterInput,
        MacrofilterOutput,

        /// <summary>
        /// Register element kinds.
        /// </summary>
        MacrofilterRegister,
        AcquisitionRegister,
        ProcessingRegister,

        MacrofilterVariantInput,
        MacrofilterVariantOutput,

        /// <summary>
        /// Start and end ports of register variants.
        /// </summary>
        RegisterVariantStartPort,
        RegisterVariantEndPort,

        GlobalParameter,

        Queue,

        HmiInput,
        HmiOutput,

        LinkParameterPort,
        ParameterPortal,

        ExpressionInstanceOutput,
        ExpressionInstanceInput,

        ExpressionRepoItem,

        DataConnectionSource,

        MacrofilterVariantStartPortProperty,
        MacrofilterVariantEndPortProperty,

        /// <summary>
        /// Values from here on also shift if a member is inserted above them.
        /// </summary>
        ExternalInputs,

        Port,

        HMIDesigner,

        UserType
    }
}
