/*
 * Holds the macrofilter-level end port shared by all variants, which lists one VariantEndPort per
 * variant in Variants. Subclasses supply the name, type, default data and variant list. This base
 * keeps the parent macro and a lazily built list of property sub-ports used when a variant expands
 * the port. SyncPropertiesToPortChange brings that list in line with a changed type, and
 * GetVariantPort finds the end port of a given variant. The repository and validation interfaces
 * are answered with fixed values or with DataType validity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.ProgramAnalysis;
using WelreVio.Program.Problems;
using Garmetra;
using WelreVio.Repository;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// A pin that is a common end point for every single variant.
    /// </summary>
    public abstract class VariantableEndPort : IDescribedItem, Repository.IRepoInput, Repository.IRepoPort, IValidatableItem, ISiblingFinder<VariantableEndPort>, IMoveableItem
    {
        /// <summary>
        /// Filled on first read of PortProperties and rebuilt by SyncPropertiesToPortChange. An
        /// empty list means it has not been built yet or the port is not expandable.
        /// </summary>
        private readonly List<MacrofilterEndPortProperty> portProperties =
            new List<MacrofilterEndPortProperty>();
        
        private Macrofilter parentMacro;

        public abstract IList<VariantEndPort> Variants
        {
            get;
        }

        public abstract bool IsConnected
        {
            get;
        }

        public abstract string Tip
        {
            get;
        }

        public abstract PinDataType DataType
        {
            get;
        }

        public abstract Data DefaultData
        {
            get;
        }

        public abstract VariantableEndPort FindSibling(ProgramModel clonedModel);

        public abstract bool IsExpandable
        {
            get;
        }

        public abstract string Name
        {
            get;
        }

        public abstract PortPropertyName Property
        {
            get;
        }

        public abstract string ShortLocationDescription
        {
            get;
        }

        public abstract string FullLocationDescription
        {
            get;
        }

        public abstract string ItemType
        {
            get;
        }

        internal abstract void RemoveVariant(MacrofilterVariant variant);
        internal abstract void AddVariant(MacrofilterVariant variant);
        
        public abstract bool Move(int delta);

        public Macrofilter ParentMacro
        {
            get
            {
                return parentMacro;
            }
            protected set
            {
                parentMacro = value;
            }
        }

        public ProgramModule ParentModule
        {
            get
            {
                return parentMacro.ParentModule;
            }
        }

        internal ProgramChangeService ChangeService
        {
            get
            {
                return parentMacro.ChangeService;
            }
        }
        
        public ProgramModel ParentProgram
        {
            get
            {
                return parentMacro.ParentProgram;
            }
        }

        /// <summary>
        /// Returns the dynamic collection of port properties, that are propagated
        /// through the macrofilter, if this port is expanded.
        /// </summary>
        public List<MacrofilterEndPortProperty> PortProperties
        {
            get
            {
                // Builds the list only when it is empty and the port is expandable. Each
                // property's default comes from the port's default data; if that is nil, from a
                // fresh value of the port's type; if still nil, from a fresh value of the
                // property's type. For example, a type with properties X and Y gives two items, in
                // the order StructInputAnalyzer returns them.
                if (portProperties.Count == 0 && IsExpandable)
                {
                    var names = StructInputAnalyzer.GetPortProperties(DataType);
                    foreach (var portProperty in names)
                    {
                        PinDataType type = StructInputAnalyzer.GetPortType(DataType, portProperty);
                        Data defaultData = StructInputAnalyzer.GetDataProperty(
                            DefaultData, portProperty, type.ToGarmetraType());

                        if (defaultData.IsNil)
                        {
                            defaultData = StructInputAnalyzer.GetDataProperty(
                                DataType.ToGarmetraType().NewData(), portProperty, type.ToGarmetraType());
                        }

                        if (defaultData.IsNil)
                        {
                            defaultData = type.ToGarmetraType().NewData();
                        }

                        MacrofilterEndPortProperty macroFilterEndPortProperty =
                            new MacrofilterEndPortProperty(this, (PortPropertyName)portProperty, type, defaultData);

                        portProperties.Add(macroFilterEndPortProperty);
                    }
                }

                return portProperties;
            }
        }
        
        public IDescribedItem ParentDescription
        {
            get
            {
                return parentMacro;
            }
        }
        
        protected VariantableEndPort(Macrofilter parentMacro)
        {
            // A null macro throws ArgumentException.
            if (parentMacro == null)
                throw new ArgumentException("Parent macro must not be null.");
            this.parentMacro = parentMacro;
        }

        /// <summary>
        /// Deep-copies each property and rebinds it to the new port. It reads the field directly,
        /// so cloning never triggers the lazy build.
        /// </summary>
        protected VariantableEndPort(VariantableEndPort stencil,
            Macrofilter parentMacrofilter) : this(parentMacrofilter)
        {
            foreach (var portProperty in stencil.portProperties)
            {
                portProperties.Add(portProperty.CloneDeep(this));
            }
        }

        /// <summary>
        /// Called after the port's type changes. If the port is no longer expandable, every
        /// expanded variant port is collapsed through its variant and the list is cleared. If it is
        /// still expandable and the list is built, items are matched by property name and kept,
        /// retyped or newly created. A list that was never built stays empty.
        /// </summary>
        internal void SyncPropertiesToPortChange()
        {
            if (! IsExpandable)
            {
                if (portProperties.Count > 0)
                {
                    foreach (var variant in Variants.Where(p => p.IsExpanded))
                    {
                        variant.ParentMacroVariant.UnExpandEndPort(variant);
                    }
                    
                    portProperties.Clear();
                }
            }
            else
            {
                if (portProperties.Count > 0)
                {
                    var props = new List<MacrofilterEndPortProperty>();
                    props.AddRange(portProperties);
                    portProperties.Clear();

                    var names = StructInputAnalyzer.GetPortProperties(DataType);
                    foreach (var s in names)
                    {
                        MacrofilterEndPortProperty macroProperty = null;
                        // Matched entries are set to null, so each old item is reused at most
                        // once. Whatever stays non-null afterwards belongs to a property the new
                        // type no longer has.
                        for (int i = 0; i < props.Count; ++i)
                        {
                            if (props[i] != null)
                            {
                                if (props[i].Property.Equals(s))
                                {
                                    macroProperty = props[i];
                                    props[i] = null;
                                    break;
                                }
                            }
                        }
                    
                        PinDataType type = StructInputAnalyzer.GetPortType(DataType, s);
                        Data defaultData = StructInputAnalyzer.GetDataProperty(DefaultData, s, type.ToGarmetraType());

                        // Defaults use the same three-step fallback as the lazy build in
                        // PortProperties.
                        if (defaultData.IsNil)
                        {
                            defaultData = StructInputAnalyzer.GetDataProperty(
                                DataType.ToGarmetraType().NewData(), s, type.ToGarmetraType());
                        }

                        if (defaultData.IsNil)
                        {
                            defaultData = type.ToGarmetraType().NewData();
                        }
                    
                        if (macroProperty == null)
                        {                   
                            macroProperty = new MacrofilterEndPortProperty(this, (PortPropertyName)s, type, defaultData);
                            // A new property is added to every variant where this port is
                            // currently expanded.
                            foreach (var p in Variants.Where(p => p.IsExpanded))
                            {
                                macroProperty.AddToVariant(p.ParentMacroVariant);
                            }
                        }
                        else
                        {
                            // A kept item is retyped only when its type or default actually
                            // differs.
                            if (macroProperty.DataType != type ||
                                ! defaultData.Equals(macroProperty.DefaultData))
                            {
                                macroProperty.SetNewDataType(type, defaultData);
                            }
                        }

                        portProperties.Add(macroProperty);
                    }

                    // Leftover items lost their property. Their connected variant ports are
                    // disconnected before each removal notification is sent.
                    foreach (var prop in props)
                    {
                        if (prop != null)
                        {
                            foreach (var ep in prop.Variants)
                            {
                                if (ep.IsConnected)
                                {
                                    ep.Disconnect();
                                }                               
                                ChangeService.OnBeforePortRemoved(ep);
                            }
                        }
                    }
                }
            }
        }

        internal void BeforeRemoved()
        {
            // Each variant end port gets its pre-removal handling.
            foreach (var p in Variants)
            {
                p.BeforePortRemoved();
            }
        }

        /// <summary>
        /// Searches Variants in order, comparing by reference. A variant of another macro throws
        /// ArgumentException, and a variant not in the list throws KeyNotFoundException.
        /// </summary>
        public VariantEndPort GetVariantPort(MacrofilterVariant variant)
        {
            if (variant.ParentMacro != ParentMacro)
                throw new ArgumentException(
                    "Attempt to search variant of different macro in macro register ports.");

            foreach (var port in Variants)
            {
                if (port.ParentMacroVariant == variant)
                {
                    return port;
                }
            }

            throw new KeyNotFoundException("Unable to find variant in macro register ports.");
        }

        /// <summary>
        /// Repository answers are fixed: always visible, never mandatory, not expanded by default,
        /// and the two input flags read false and ignore any value set.
        /// </summary>
        PortDefaultHiddenState IRepoPort.DefaultHiddenState
        {
            get { return PortDefaultHiddenState.Visible; }
        }

        public bool IsMandatory
        {
            get { return false; }
        }

        public bool IsExpandedByDefault
        {
            get { return false; }
        }

        bool IRepoInput.AllowedSingleton {
            get { return false; }
            set { }
        }

        bool IRepoInput.RequiresConditionalData {
            get { return false; }
            set { }
        }

        public PinDataType Type
        {
            get { return DataType; }
        }

        /// <summary>
        /// Validity depends only on whether DataType is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!DataType.IsValid)
                    return false;

                return true;
            }
        }

        public IProgramProblem GetProblemDescription()
        {
            // Only an invalid port has a problem; calling this on a valid port throws
            // ApplicationException.
            if (IsValid)
                throw new ApplicationException(
                    "Valid object can't return the problem description.");

            return new InvalidVariantableEndPortDescription(this);
        }

        internal IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
        {
            // Runs lazily and yields a problem only when Error is among the requested levels and
            // the port is invalid.
            if (levels.Contains(ProgramProblemLevel.Error) && !IsValid)
                yield return new InvalidVariantableEndPortDescription(this);
        }

        public IRepoPort GetCounterpartInOtherRepoItem(Repository.IRepoItem repoItem)
        {
            // The counterpart is the output of the other item that has the same Name. If there is
            // none, an exception is thrown.
            var counterpart = repoItem.Outputs.FirstOrDefault(outp => outp.Name == Name);

            if (counterpart == null)
            {
                throw new Exception("Counterpart variantable end port '" + this.Name + "' not found");
            }

            return counterpart;
        }
    }
}
