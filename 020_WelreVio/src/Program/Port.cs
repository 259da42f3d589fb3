using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Common;
using ZENLEVIO.Common;
using WelreVio.Program.Problems;

namespace WelreVio.Program
{
    /// <summary>
    /// Base of every port in the program model; equality is by reference, so two ports with the
    /// same name and location are still different ports.
    /// </summary>
    [DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
    public  abstract class Port : IDescribedItem, IEquatable<Port>, IValidatableItem, ISiblingFinder<Port>, IIssuable
    {
        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the property this port describes.
        /// </summary>
        public abstract PortPropertyName Property { get; }

        /// <summary>
        /// Gets the port location in short form: short list of containing elements.
        /// </summary>
        public abstract string ShortLocationDescription { get; }

        /// <summary>
        /// Gets the port location in full form: full list of containing elements.
        /// </summary>
        public abstract string FullLocationDescription { get; }

        /// <summary>
        /// Gets the parent model for the element.
        /// </summary>
        public abstract IDescribedItem ParentDescription { get; }

        /// <summary>
        /// Gets the readable type of the item.
        /// </summary>
        public abstract string ItemType { get; }

        /// <summary>
        /// Gets a value indicating whether the pin is connected to any other pin.
        /// </summary>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Locks access on the port's data stream, returning the port data stream reference or null if timed out.
        /// </summary>
        /// <param name="instanceId">Unique ID of reading instance to retrieve specific data at specific times in the program</param>
        /// <param name="timeout">Timeout in milliseconds</param>
        public abstract PortStreamRef LockDataStream(int instanceId, int timeout);


        /// <summary>
        /// Gets the tip associated with the port.
        /// Returns empty string if no tip is associated with the port.
        /// </summary>
        public abstract string Tip { get; }

        /// <summary>
        /// The Macrofilter variant the Port is defined in,
        /// or <see langword="null"/> if the Port is not a part of a Macrofilter variant section.
        /// </summary>
        public abstract MacrofilterVariant ParentMacroVariant { get; }

        /// <summary>
        /// Gets the parent section of the parent variant of the port,
        /// or <see langword="null"/> if the port is not in any variant section.
        /// </summary>
        public abstract MacrofilterVariantSection ParentMacroSection { get; }

        /// <summary>
        /// Gets the macro of the port, or <c>null</c> if the port is not a part of a macrofilter.
        /// </summary>
        public abstract Macrofilter ParentMacro { get; }

        /// <summary>
        /// Gets the parent module of the element,
        /// or <c>null</c> if the port is an external port or otherwise does not belong to any module.
        /// </summary>
        public abstract ProgramModule ParentModule { get; }

        /// <summary>
        /// Gets the parent program of the element, or <c>null</c> if the filter is not owned by any model.
        /// </summary>
        public abstract ProgramModel ParentProgram { get; }

        /// <summary>
        /// Finds the copy of this port in the clone of the program.
        /// </summary>
        public abstract Port FindSibling(ProgramModel clonedModel);

        /// <summary>
        /// Gets the data type associated with the port.
        /// </summary>
        public abstract PinDataType DataType { get; }

        /// <summary>
        /// Gets a value indicating whether the port is a diagnostic port.
        /// </summary>
        public abstract bool IsDiagnostic { get; }

        /// <summary>
        /// Creates a locator object for this prot that can be used in undo/redo actions.
        /// This port belongs to the current program without the undo redo state.
        /// </summary>
        public abstract IUndoPortLocator CreatePortLocator();

        #region CONSTRUCTOR
        /// <summary>
        /// For derived classes.
        /// </summary>
        protected Port()
        {
        }

        /// <summary>
        /// For cloning.
        /// </summary>
        protected Port(Port stencil)
        {
        }
        #endregion

        /// <summary>
        /// Reference identity only; derived ports may override, but a clone found through
        /// FindSibling never equals its source.
        /// </summary>
        public virtual bool Equals(Port other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Null when the port has no parent program, so callers that use it unguarded require an
        /// owned port.
        /// </summary>
        protected virtual ProgramChangeService ChangeService
        {
            get
            {
                return ParentProgram == null ? null : ParentProgram.ChangeService;
            }
        }

        protected virtual void OnBeforePortRemoved()
        {
        }

        /// <summary>
        /// Maps a missing section to None so callers need not check for null.
        /// </summary>
        public MacrofilterVariantSectionType ParentSectionType
        {
            get
            {
                var section = ParentMacroSection;
                return section == null ? MacrofilterVariantSectionType.None : section.SectionType;
            }
        }

        /// <summary>
        /// The change service hears about the removal before the port's own cleanup runs, so it
        /// sees the port with its connections still in place.
        /// </summary>
        public void BeforePortRemoved()
        {
            // Throws when the port has no parent program, because ChangeService is then null.
            ChangeService.OnBeforePortRemoved(this);
            this.OnBeforePortRemoved();
        }

        #region IValidatableItem Members
        /// <summary>
        /// Base ports are always valid; derived ports that can become invalid must also override
        /// GetProblemDescription.
        /// </summary>
        public virtual bool IsValid => true;
        #endregion

        #region region - Program Problems -
        internal IgnorableIssuesManager<Port> IgnoredIssuesManager { get; private set; }

        /// <summary>
        /// Only callable on an invalid port; GetIssues and HasIssues call it only when IsValid is
        /// false.
        /// </summary>
        public virtual IProgramProblem GetProblemDescription()
        {
            throw new ApplicationException("Valid object can't return the problem description.");
        }

        /// <summary>
        /// Validity problems are reported only at the Error level; a request for other levels alone
        /// yields nothing here.
        /// </summary>
        public virtual IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
        {
            if (levels.Contains(ProgramProblemLevel.Error))
                if (!IsValid)
                    yield return GetProblemDescription();
        }

        public IEnumerable<IProgramProblem> GetIssues()
        {
            return GetIssues(ProgramProblemLevelCollection.All);
        }

        /// <summary>
        /// An empty level set never reports issues, even for an invalid port.
        /// </summary>
        public virtual bool HasIssues(ProgramProblemLevelCollection levels)
        {
            return !(levels.IsEmpty || IsValid);
        }

        public bool HasIssues()
        {
            return HasIssues(ProgramProblemLevelCollection.All);
        }


        /// <summary>
        /// Gets a value indicating whether an input port contains hard-coded default value.
        /// </summary>
        public virtual bool HasStaticValue => false;

        /// <summary>
        /// A port with no ignored issues has no manager, so null means nothing is ignored.
        /// </summary>
        public bool IsIssueIgnored(IProgramProblem issue)
        {
            return IgnoredIssuesManager != null && IgnoredIssuesManager.IsIssueIgnored(issue);
        }
        /// <summary>
        /// Ignores problems associated with this port for which <see cref="ProgramProblemExtensions.IsIgnorableUnusedPortProblem"/> is <c>true</c>.
        /// </summary>
        /// <returns><c>true</c> if any problem has been ignored.</returns>
        public bool IgnoreNotUsedPortIssues()
        {
            bool ignored = false;
            // Only Info-level issues are scanned, so the unused-port problems are expected at that
            // level.
            foreach (var problem in GetIssues(ProgramProblemLevel.Info.Single()).Where(i => i.IsIgnorableUnusedPortProblem()))
            {
                // The manager is created lazily, only once there is a problem to ignore, so ports
                // without ignored issues keep it null.
                if (IgnoredIssuesManager == null)
                    IgnoredIssuesManager = new IgnorableIssuesManager<Port>(this);
                if (IgnoredIssuesManager.IgnoreIssue(problem))
                    ignored = true;
            }
            return ignored;
        }
        /// <summary>
        /// Remove ignore information about problems associated with this port for which <see cref="ProgramProblemExtensions.IsIgnorableUnusedPortProblem"/> is <c>true</c>.
        /// </summary>
        /// <returns><c>true</c> if any problem has been unignored.</returns>
        public bool UnignoreNotUsedPortIssues()
        {
            // Nothing was ever ignored, so there is nothing to unignore.
            if (IgnoredIssuesManager == null)
                return false;

            bool unignored = false;
            foreach (var problem in GetIssues(ProgramProblemLevel.Info.Single()))
            {
                if (problem.IsIgnorableUnusedPortProblem() && IgnoredIssuesManager.UnignoreIssue(problem))
                    unignored = true;
            }
            // Drops the empty manager so IsIssueIgnored and the lazy creation in
            // IgnoreNotUsedPortIssues see the same state as a fresh port.
            if (IgnoredIssuesManager.IsEmpty)
                IgnoredIssuesManager = null;
            return unignored;
        }

        protected void ClearIgnoredIssues()
        {
            IgnoredIssuesManager = null;
        }
        #endregion

        #region Display text
        /// <summary>
        /// Gets the port's displayable name.
        /// </summary>
        public virtual string GetDisplayableName()
        {
            return Name;
        }

        /// <summary>
        /// Gets the port's displayble name. Optionally placing type markers after the port name.
        /// </summary>
        public string GetDisplayableName(bool includeTypeMarkers)
        {
            // Example: a port named "Image" with type markers gets the marker text of its data
            // type's modifier pattern appended right after the name.
            var name = GetDisplayableName();
            if (includeTypeMarkers)
                name += this.DataType.CoreModifierPattern.ToMarkersText();
            return name;
        }
        #endregion
    }
}
