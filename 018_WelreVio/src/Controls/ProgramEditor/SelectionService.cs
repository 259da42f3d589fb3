/*
 * Keeps the program editor's current selection of model element hosts, building on a generic
 * collection service whose References, Add, Remove and transaction methods it uses throughout.
 * Query methods filter that collection by element type to give connections, filter instances and
 * inputs containers, or fold all element types into combined SelectionType flags. Selection
 * changes go through Select, Deselect, Switch and Clear. The GetIncompatibleItems override sorts
 * the given elements against a reference element, using rules keyed on the reference's type and
 * limited to hosts in the same parent macrofilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    class SelectionService : CollectionService<ModelElementHost>, IProgramSelectionService, ITransactable
    {
        public void Clear(Predicate<ModelElementHost> predicate)
        {
            RemoveAll(predicate);
        }

        /// <summary>
        /// Lazily walks the selection: line and arrow hosts each yield their single Connection, a
        /// connections root yields every connection it groups, and hosts of any other type yield
        /// nothing.
        /// </summary>
        public IEnumerable<Connection> GetSelectedConnections()
        {
            foreach(var el in SelectedElements)
            {
                switch (el.Type)
                {
                    case ProgramElementType.ConnectionLine:
                    case ProgramElementType.ConnectionArrow:
                        yield return el.Connection;
                        break;
                    case ProgramElementType.ConnectionsRoot:
                        foreach (var conn in el.Connections)
                            yield return conn;
                        break;
                }
            }
        }

        public IEnumerable<ModelElementHost> SelectedElements
        {
            // Exposes the base collection's References directly, so callers see the same sequence
            // the other queries in this class read.
            get { return this.References; }
        }

        public IEnumerable<FilterInstance> GetSelectedFilterInstances()
        {
            // Keeps only hosts whose Type is FilterInstance and maps each to its FilterInstance,
            // so other selected hosts are skipped rather than mapped.
            return References.Where(r => r.Type == ProgramElementType.FilterInstance).Select(r => r.FilterInstance);
        }

        public IEnumerable<IGarmetraInputsContainer> GetSelectedInputsContainers()
        {
            // Filters on IsInputsContainer instead of on a type value, so any host reporting that
            // flag contributes its InputsContainer.
            return SelectedElements.Where(element => element.IsInputsContainer).Select(element => element.InputsContainer);
        }

        public bool IsSelected(ModelElementHost element)
        {
            return this.References.Contains(element);
        }

        public SelectionType GetSelectionType(ModelElementHost element)
        {
            return GetSelectionType(element.Type);
        }

        /// <summary>
        /// Maps each element type to one SelectionType category; types not listed, such as
        /// CommentBlock or HmiOutput, map to None, which adds no bits when OR-ed in the
        /// parameterless overload.
        /// </summary>
        private SelectionType GetSelectionType(ProgramElementType elementType)
        {
            switch(elementType)
            {
                case ProgramElementType.FilterInstance: return SelectionType.InstanceBlocks;
                case ProgramElementType.ConnectionLine:
                case ProgramElementType.ConnectionsRoot:
                case ProgramElementType.ConnectionArrow:
                    return SelectionType.Connections;
                case ProgramElementType.MacrofilterInputs:
                case ProgramElementType.MacrofilterOutputs:
                case ProgramElementType.AcquisitionRegister:
                case ProgramElementType.ProcessingRegister:
                    return SelectionType.MacrofilterIOBlocks;
                case ProgramElementType.GlobalParameter:
                case ProgramElementType.Queue:
                case ProgramElementType.LinkParameterPort:
                case ProgramElementType.HmiInput:
                    return SelectionType.ExternalConnectors;
                case ProgramElementType.FilterInstanceInput:
                case ProgramElementType.MacrofilterVariantInput:
                case ProgramElementType.FilterInstanceOutput:
                case ProgramElementType.MacrofilterVariantOutput:
                case ProgramElementType.ExpressionInstanceInput:
                case ProgramElementType.RegisterVariantStartPort:
                case ProgramElementType.ExpressionInstanceOutput:
                case ProgramElementType.RegisterVariantEndPort:
                case ProgramElementType.MacrofilterVariantStartPortProperty:
                case ProgramElementType.MacrofilterVariantEndPortProperty:
                    return SelectionType.BlockConnector;
                case ProgramElementType.ConnectionLabel: return SelectionType.ConnectionLabels;
                case ProgramElementType.DataConnectionSource: return SelectionType.DataSourceConnector;
                default: return SelectionType.None;
            }
        }

        /// <summary>
        /// Combines the categories of all selected hosts with bitwise OR; for example, a filter
        /// instance plus a connection arrow gives InstanceBlocks | Connections. An empty selection
        /// returns None.
        /// </summary>
        public SelectionType GetSelectionType()
        {
            SelectionType result = SelectionType.None;
            // The types are copied into a list first, so the loop reads that copy rather than the
            // live References.
            var typesInSelection = References.Select(r => r.Type).ToList();
            foreach(var element in typesInSelection)
            {
                result |= GetSelectionType(element);
                // Stops early once every category bit is present, since further elements cannot
                // add anything.
                if (result == SelectionType.All)
                    break;
            }
            return result;
        }

        public void Select(IEnumerable<ModelElementHost> objects)
        {
            AddRange(objects);
        }

        public void Select(ModelElementHost o)
        {
            Add(o);
        }

        public void Deselect(ModelElementHost o)
        {
            Remove(o);
        }

        /// <summary>
        /// Selects the host built for a filter instance inside a macrofilter instance; unless
        /// appendSelection is true, the existing selection is cleared first.
        /// </summary>
        public void Select(FilterInstance instance, MacrofilterInstance macrofilterInstance, bool appendSelection = false)
        {
            // Clearing and adding run inside one transaction begun by BeginTransaction and ended
            // when the using block disposes it.
            using(this.BeginTransaction())
            {
                if (!appendSelection)
                    this.Clear();
                Add(ModelElementHostProvider.ToElementHost(instance, macrofilterInstance));
            }
        }

        /// <summary>
        /// Toggles membership: a selected host is deselected, and any other host is selected.
        /// </summary>
        public void Switch(ModelElementHost o)
        {
            if (IsSelected(o))
                Deselect(o);
            else
                Select(o);
        }

        /// <summary>
        /// Collects a set of hosts according to the reference's type, keeps only those sharing the
        /// reference's ParentMacrofilter, and returns the given elements that are not in that set.
        /// Reference types without a case leave the set empty, so every element is returned.
        /// </summary>
        protected override IEnumerable<ModelElementHost> GetIncompatibleItems(IEnumerable<ModelElementHost> elements, ModelElementHost reference)
        {
            HashSet<ModelElementHost> incompatible = new HashSet<ModelElementHost>();
            switch(reference.Type)
            {
                case ProgramElementType.HmiOutput:
                    incompatible.UnionWith(elements.Where(h => h.Type == ProgramElementType.HmiInput || h.IsHmiOutput));
                    break;
                case ProgramElementType.GlobalParameter:
                case ProgramElementType.LinkParameterPort:
                case ProgramElementType.Queue:
                    // For LinkParameterPort and Queue this test always holds; for GlobalParameter
                    // it holds only when the parameter is not a GlobalParameterPort.
                    if (reference.Type != ProgramElementType.GlobalParameter || !(reference.GlobalParameter is GlobalParameterPort))
                        incompatible.UnionWith(elements.Where(h => h.Type == ProgramElementType.HmiOutput));
                    break;
                case ProgramElementType.ConnectionLine:
                case ProgramElementType.ConnectionArrow:
                case ProgramElementType.ParameterPortal:
                    incompatible.UnionWith(elements.Where(e => e.IsConnection));
                    break;
                case ProgramElementType.DataConnectionSource:
                    if (reference.ParentMacrofilter != null)
                    {
                        // Builds a port host for the reference's port in every instance and
                        // variant pair of the parent macrofilter. Hosts that are not among the
                        // given elements, including any null result, are discarded by the
                        // intersection at the end.
                        foreach (var instance in reference.ParentMacrofilter.Instances)
                            incompatible.UnionWith(reference.ParentMacrofilter.Variants.Select(variant =>
                            {
                                ModelElementHost host;
                                ModelElementHost.TryCreatePortHost(reference.Port, instance, variant, out host);
                                return host;
                            }));
                    }
                    // Also collects connection labels attached to the same data source, matching
                    // the reverse rule in the ConnectionLabel case below.
                    incompatible.UnionWith(elements.Where(
                            e => e.Type == ProgramElementType.ConnectionLabel &&
                            e.LabelablePort == reference.DataSource));
                    break;
                case ProgramElementType.ConnectionLabel:
                    incompatible.UnionWith(elements.Where(
                            e => e.Type == ProgramElementType.DataConnectionSource &&
                            e.DataSource == reference.LabelablePort));
                    break;
                case ProgramElementType.CommentBlock:
                case ProgramElementType.FilterInstance:
                case ProgramElementType.MacrofilterInputs:
                case ProgramElementType.MacrofilterOutputs:
                case ProgramElementType.AcquisitionRegister:
                case ProgramElementType.ProcessingRegister:
                    // Collects block-kind hosts unless both hosts sit in sections with parent
                    // variants and those variants differ; if either section or its parent variant
                    // is missing, the block is collected.
                    incompatible.UnionWith(elements.Where(
                        e => e.IsBlockKind &&
                            (e.ParentMacrofilterSection == null ||
                            reference.ParentMacrofilterSection == null ||
                            !e.ParentMacrofilterSection.HasParentVariant ||
                            !reference.ParentMacrofilterSection.HasParentVariant ||
                                e.ParentMacrofilterSection.ParentVariant == reference.ParentMacrofilterSection.ParentVariant)));
                    break;
                case ProgramElementType.FilterInstanceInput:
                case ProgramElementType.FilterInstanceOutput:
                case ProgramElementType.ExpressionInstanceInput:
                case ProgramElementType.ExpressionInstanceOutput:
                    incompatible.UnionWith(elements.Where(e => e.Type == ProgramElementType.FilterInstance));
                    break;
                case ProgramElementType.Port:
                    var port = reference.Port;
                    var outputPort = port as IFilterInstancePort;
                    // A port that is not an IFilterInstancePort adds nothing to the set.
                    if (port == null || outputPort == null)
                        break;
                    incompatible.UnionWith(elements.Where(e => e.Type == ProgramElementType.FilterInstance));
                    break;
                case ProgramElementType.MacrofilterVariantInput:
                    incompatible.UnionWith(elements.Where(e => e.Type == ProgramElementType.MacrofilterInputs));
                    break;
                case ProgramElementType.RegisterVariantStartPort:
                    incompatible.UnionWith(elements.Where(e => e.Type == ProgramElementType.AcquisitionRegister));
                    break;
                case ProgramElementType.MacrofilterVariantStartPortProperty:
                    incompatible.UnionWith(elements.Where(
                        e => (e.Type == ProgramElementType.MacrofilterInputs && reference.MacrofilterVariantStartPortProperty.BasePort.Parent is MacrofilterInput) ||
                                (e.Type == ProgramElementType.AcquisitionRegister)));
                    break;
                case ProgramElementType.MacrofilterVariantOutput:
                    incompatible.UnionWith(elements.Where(e => e.Type == ProgramElementType.MacrofilterOutputs));
                    break;
                case ProgramElementType.RegisterVariantEndPort:
                    incompatible.UnionWith(elements.Where(e => e.Type == ProgramElementType.ProcessingRegister));
                    break;
                case ProgramElementType.MacrofilterVariantEndPortProperty:
                    incompatible.UnionWith(elements.Where(
                        e => (e.Type == ProgramElementType.MacrofilterOutputs && (((VariantEndPort)reference.MacrofilterVariantEndPortProperty).Parent as MacrofilterEndPortProperty)?.BasePort is MacrofilterOutput) ||
                                (e.Type == ProgramElementType.ProcessingRegister)));
                    break;
            }
            // Restricting the set to hosts with the same ParentMacrofilter means elements in other
            // macrofilters are always returned.
            incompatible.IntersectWith(elements.Where(h => h.ParentMacrofilter == reference.ParentMacrofilter));
            return elements.Except(incompatible);
        }
    }
}
