using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using WelreVio.Repository;
using WelreVio.ProgramAnalysis.Repo;

namespace WelreVio.Program
{
    /// <summary>
    /// Base for custom processing steps. Subclasses supply the kind, the port lists, the GARMETRA form
    /// and cloning, and every other IRepoItem member gets a neutral default here.
    /// </summary>
    public abstract class CustomFilterType : IRepoItem
    {
        /// <summary>The owner of this FilterTypeInfo object.</summary>
        protected FilterInstance instance;

        /// <summary>Gets the FilterInstance which owns this CustomFilterType object.</summary>
        public FilterInstance Instance { get { return instance; } }

        /// <summary>Gets the change service related with this CustomFilterType. Returns null if this filter is not an instance type.</summary>
        public ProgramChangeService ChangeService { get { return instance == null ? null : instance.ChangeService; } }


        public abstract FilterKind FilterKind { get; }

        /// <summary>Internal version of <see cref="IRepoItem.Inputs"/>.</summary>
        protected abstract IList<IRepoInput> InternalGetInputs();
        /// <summary>Internal version of <see cref="IRepoItem.Outputs"/>.</summary>
        protected abstract IList<IRepoOutput> InternalGetOutputs();

        /// <summary>Resynchronizes this filter with new parametrization.
        /// For older serialized instances.
        /// It's an internal API, since it's not complete solution for instance resync.</summary>
        protected internal void ResyncInstance()
        {
            // The instance is null when this type is not attached to a program, so there is
            // nothing to resync and the call does nothing.
            if (instance != null)
                instance.ResyncInstanceToRepoType(instance.FilterType, instance.TypeParam, true, false);
        }

        /// <summary>Notifies the program model (via ProgramChangeService) that something has changed in this type
        /// (e.g. revalidation of ports types has been made).
        /// It's an incomplete internal API. Many checks and notifies are not executed.</summary>
        protected internal void NotifyInstanceChange()
        {
            // Without an owning instance there is no change service to notify, so the call does
            // nothing.
            if (instance != null)
                instance.ChangeService.OnInstanceChanged(instance);
        }

        /// <summary>Accesses underlying types of ports of this filter instance and changes all ports of oldType
        /// to ones of newType. This method can be used in IRepoItem.OnUserTypesChanged. If old <b>or</b> new types is <c>Any</c>,
        /// then all connections with Any ports are disconnected. This is incomplete API. Connectability is not checked for new types.</summary>
        protected internal abstract void ChangeUserType(PinDataType oldType, PinDataType newType);

        /// <summary>Gets the icon for this filter. The image is loaded from the Filters directory using the specified file name.
        /// Null is returned if no image is found in the Filters directory or it cannot be loaded.</summary>
        /// <returns>An image or null if no image is found.</returns>
        protected internal static Image LoadFilterIcon(string imageFileName)
        {
            // Any failure, such as a missing file, a bad path or an unreadable image, becomes a
            // null result instead of an exception.
            try
            {
                // The path is taken from the application base directory, not the working
                // directory, so the result does not depend on where the process was started.
                string imagePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Filters", imageFileName);

                // Image.FromFile keeps the file locked while the returned image is alive.
                if (File.Exists(imagePath))
                    return Image.FromFile(imagePath);
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        #region IRepoItem implementation (provides default values for CustomFilterTypes)

        public virtual string Name { get { return string.Empty; } }
        public virtual string Tip { get { return string.Empty; } }
        public virtual string Category { get { return string.Empty; } }
        public virtual string LibraryCategoryName { get { return string.Empty; } }
        public virtual string Tags { get { return string.Empty; } }

        public virtual UserLevel UserLevel { get { return UserLevel.Basic; } }

        MacrofilterVariantSectionType? IRepoItem.DefaultSection { get { return null; } }

        public virtual bool CanRerun { get { return true; } }
        public virtual bool IsTemplate { get { return false; } }

        public virtual FilterType FilterType { get { return FilterType.PureFunction; } }

        /// <summary>Checks if type is valid in the sense that all connected ports have valid data types.</summary>
        public virtual bool IsValid
        {
            get
            {
                // Inputs are checked first and the first invalid port ends the check. With no
                // ports at all the type counts as valid.
                foreach (IRepoInput inp in InternalGetInputs())
                    if (!inp.IsValid) return false;
                foreach (IRepoOutput outp in InternalGetOutputs())
                    if (!outp.IsValid) return false;

                return true;
            }
        }

        /// <summary>
        /// This property has a getter only and no initializer, so it reads false unless a subclass
        /// overrides it.
        /// </summary>
        public virtual bool IsArrayExecutionAllowed { get; }

        #region Icons

        public virtual Image Icon16 { get { return null; } }
        public virtual Image Icon24 { get { return null; } }
        public virtual Image Icon32 { get { return null; } }
        public virtual Image Icon48 { get { return null; } }
        #endregion // Icons

        IList<IRepoInput> IRepoItem.Inputs { get { return InternalGetInputs(); } }
        IList<IRepoOutput> IRepoItem.Outputs { get { return InternalGetOutputs(); } }
        MacroAccess IRepoItem.Access { get { return MacroAccess.Public; } }

        string IRepoItem.UsageTip { get { return string.Empty; } }
        string IRepoItem.Hints { get { return string.Empty; } }

        public RepoGroupDescription Group { get { return RepoGroupDescription.Empty; } }
        public bool IsGrabImage { get { return false; } }
        public bool IsReversible { get { return false; } }
        public virtual IList<SingleFilterSynchroRepoPortsSet> SynchonizedArraysPortSets
        {
            // A new empty list is returned on every call, so a caller that adds to it changes
            // nothing in this object.
            get { return new List<SingleFilterSynchroRepoPortsSet>(); }
        }

        public virtual void ResyncInterface(InterfaceChanges allowedChanges) { }
        #endregion //IRepoItem implementation (provides default values for CustomFilterTypes)


        public abstract Garmetra.Struct ToGarmetra();
        public abstract CustomFilterType Clone(FilterInstance newInstance);
    }
}
