using WelreVio.Program.Problems;

namespace WelreVio.Program
{
    /// <summary>
    /// Represents an input port that does not belong to any program element.
    /// </summary>
    public abstract class ExternalInputPort : InputPort
    {
        /// <summary>
        /// Creates a clone of this input in a different <see cref="ProgramModel"/>
        /// </summary>
        /// <param name="parentModel">The parent model of clone.</param>
        public abstract ExternalInputPort CloneDeep(ProgramModel parentModel);

        /// <inheritdoc />
        public override MacrofilterVariant ParentMacroVariant => null;

        /// <inheritdoc />
        public override MacrofilterVariantSection ParentMacroSection => null;

        /// <inheritdoc />
        public override Macrofilter ParentMacro => null;

        /// <inheritdoc />
        public override ProgramModule ParentModule => null;

        /// <inheritdoc />
        public override ProgramModel ParentProgram => null;

        /// <summary>
        /// These ports have no parent program, so ChangeService is always null for them and
        /// BeforePortRemoved would throw.
        /// </summary>
        protected ExternalInputPort()
        {
        }
    }
}
