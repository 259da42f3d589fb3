using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace WelreVio.Program
{
    /// <summary>
    /// Base for all reported program problems; every value is fixed at construction and never
    /// changes afterwards.
    /// </summary>
    public abstract class ProgramProblem : IProgramProblem, ISiblingFinder<IProgramProblem>
    {
        /// <summary>
        /// Gets a value indicating whether problem prevents program execution
        /// </summary>
        public bool PreventsProgramExecution { get; }

        /// <summary>
        /// Gets a textual description of the problem.
        /// </summary>
        public string ProblemDescription { get; }

        /// <summary>
        /// Gets a textual description of problem's location.
        /// </summary>
        public string ProblemLocation { get; }

        /// <summary>
        /// Gets a value of the tooltip
        /// </summary>
        public string ToolTip { get; }

        /// <summary>
        /// Gets a kind of the problem
        /// </summary>
        public ProgramProblemLevel Level { get; }

        /// <summary>
        /// Gets parent program of the problem
        /// </summary>
        public ProgramModel ParentProgram { get; }

        /// <summary>
        /// Gets the macrofilter variant which contains the problem
        /// </summary>
        public MacrofilterVariant ParentMacrofilterVariant { get; }

        /// <summary>
        /// Value indicating whether problem can be ignored.
        /// </summary>
        public bool CanBeIgnored { get; }

        /// <summary>
        /// Value indicating whether problem has been ignored.
        /// </summary>
        public virtual bool IsIgnored { get; } = false;

        /// <summary>
        /// Code that tells problems of one kind apart; None unless a problem class names one.
        /// </summary>
        public virtual ProblemErrorCodes ErrorCode { get { return ProblemErrorCodes.None; } }

        [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1"),
         SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        protected ProgramProblem (ProgramProblemLevel level, string description, string location,
             bool preventsProgramExecution, ProgramModel parentProgram,
             MacrofilterVariant parentVariant, string tooltip = null, bool canBeIgnored = false)
        {
            PreventsProgramExecution = preventsProgramExecution;
            ProblemDescription = description;
            Level = level;
            // Without an explicit tooltip the description is shown, so ToolTip is never null
            // unless the description is.
            ToolTip = tooltip ?? description;
            ProblemLocation = location;
            ParentProgram = parentProgram;
            ParentMacrofilterVariant = parentVariant;
            CanBeIgnored = canBeIgnored;
        }

        /// <summary>
        /// Translate problem instance to reference inner program (main program) if it's applicable.
        /// </summary>
        /// <param name="clonedModel">Inner program (main program) to find sibling in.</param>
        /// <returns>Sibling problem.</returns>
        public abstract IProgramProblem FindSibling (ProgramModel clonedModel);
    }

    public abstract class PortProblem : ProgramProblem
    {
        /// <summary>
        /// Gets Port which is parent of the problem
        /// </summary>
        public Port Port { get; }

        /// <summary>
        /// A problem counts as ignored only if it allows ignoring and the port has registered its
        /// type, so a non-ignorable problem stays visible even if its type was registered.
        /// </summary>
        public override bool IsIgnored {
            get { return CanBeIgnored && Port.IsIssueIgnored(this); }
        }

        [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        protected PortProblem(Port port, bool preventsProgramExecution, string description,
            ProgramProblemLevel level, string tooltip = null, bool allowValid = true, bool canBeIgnored = false)
            : base(
                level, description, port.ItemType + " " + port.FullLocationDescription, preventsProgramExecution,
                port.ParentProgram, GetParentMacrofilterVariant(port), tooltip, canBeIgnored)
        {
            Port = port ?? throw new ArgumentNullException(nameof(port));
            // With allowValid false, the problem may only be created for ports that are already
            // invalid.
            if (port.IsValid && !allowValid)
                throw new ArgumentException("Valid port not allowed", "port");
        }

        /// <summary>
        /// Uses the port's own variant when applicable, otherwise the macrofilter's first variant;
        /// ports outside a macrofilter get null.
        /// </summary>
        private static MacrofilterVariant GetParentMacrofilterVariant(Port port)
        {
            if (port.ParentMacro != null)
            {
                return PortHelpers.IsParentVariantApplicable(port)
                    ? port.ParentMacroVariant
                    : port.ParentMacro.Variants.FirstOrDefault();
            }
            return null;
        }
    }

    public abstract class FilterProblem : ProgramProblem
    {
        /// <summary>
        /// Gets Filter which is parent of the problem
        /// </summary>
        public FilterInstance Filter { get; }

        [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected FilterProblem (FilterInstance filter, bool preventsProgramExecution, string description,
            ProgramProblemLevel level, string tooltip = null) : base (level, description, filter.FullLocationDescription,
                preventsProgramExecution, filter.ParentProgram,
                filter.ParentVariant ?? filter.ParentMacro.Variants.FirstOrDefault(), tooltip)
        {
            Filter = filter ?? throw new ArgumentNullException (nameof (filter));
        }
    }
}
