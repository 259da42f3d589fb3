/*
 * Records, for a variant start port visible outside its macrofilter instance, the chain of
 * metadata sources found by walking outward through enclosing instances. Each source is stored
 * alongside the enclosing instance it was found in. BuildDataSourcesStack first validates its
 * arguments. It then pushes the outer filter input that feeds the port and that input's own
 * source, and it recurses upward while that source is an unambiguous, visible start port of the
 * enclosing macro. FindMetadataSourcesInCommonVariantOfOneOfParentMacros compares two such stacks
 * pair by pair to decide whether two ports are synchronized, and otherwise reports the sources
 * where the comparison ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis
{
    internal class MetadataSourcesStack
    {
        /// <summary>
        /// Parallel lists: instances[i] is the enclosing instance for sources[i], or null when the
        /// source lies in a different macro. Both lists grow only through PushSource.
        /// </summary>
        private readonly List<MetadataSource> sources;
        private readonly List<MacrofilterInstance> instances;

        public MetadataSourcesStack()
        {
            sources = new List<MetadataSource>();
            instances = new List<MacrofilterInstance>();
        }

        /// <summary>
        /// The last pushed source is the outermost one reached, or null for an empty stack.
        /// </summary>
        private MetadataSource TopLevelSource
        {
            get
            {
                return this.sources.LastOrDefault();
            }
        }

        public static MetadataSourcesStack BuildDataSourcesStack(VariantStartPort input, MacrofilterInstance macrofilterInstance, Func<Port, MetadataSource> metadataSourceFinder)
        {
            ValidateConstructingData(input, macrofilterInstance, metadataSourceFinder);
            MetadataSourcesStack stack = new MetadataSourcesStack();
            // The stack is passed by ref, but the recursion only adds to it and never replaces it.
            BuildDataSourcesStack(input, macrofilterInstance, metadataSourceFinder, ref stack);
            return stack;
        }

        private static bool HaveThisSameParent(Port a, Port b)
        {
            // A start port belongs to a macro, not to a single variant, so whenever either port is
            // one, parent macros are compared instead of parent variants.
            if (a is VariantStartPort && b is VariantStartPort)
            {
                return a.ParentMacro == b.ParentMacro;
            }
            else if (a is VariantStartPort || b is VariantStartPort)
            {
                return a.ParentMacro == b.ParentMacro;
            }
            else
            {
                return a.ParentMacroVariant == b.ParentMacroVariant;
            }
        }

        public static bool FindMetadataSourcesInCommonVariantOfOneOfParentMacros(IMetadataInformationProvider metadataInformationProvider,
            MetadataSourcesStack input1DataSourcesStack, MetadataSourcesStack input2DataSourcesStack,
            out MetadataSource input1DataSource, out MetadataSource input2DataSource)
        {
            // Both stacks are scanned from index 0, the innermost source, outward, and every pair
            // with a common parent is tested in turn.
            input1DataSource = input2DataSource = null;
            for (int i = 0; i < input1DataSourcesStack.sources.Count; i++)
            {
                for (int j = 0; j < input2DataSourcesStack.sources.Count; j++)
                {
                    if (HaveThisSameParent(input1DataSourcesStack.sources[i].Port, input2DataSourcesStack.sources[j].Port))
                    {
                        // The out values are overwritten for each matching pair. So on a false
                        // result they hold the last matching pair, and the top-level fallback
                        // below applies only when no pair matched at all.
                        input1DataSource = input1DataSourcesStack.sources[i];
                        input2DataSource = input2DataSourcesStack.sources[j];
                        Port input1Port = input1DataSource.Port;
                        Port input2Port = input2DataSource.Port;
                        // A pair with an input of an array-mode filter is skipped, because a match
                        // inside an array instance does not prove synchronization.
                        if ((input1Port as FilterInstanceInput) != null && ((FilterInstanceInput)input1Port).ParentFilter.InstanceMode.IsAnyArray)
                        {
                            continue;
                        }
                        if ((input2Port as FilterInstanceInput) != null && ((FilterInstanceInput)input2Port).ParentFilter.InstanceMode.IsAnyArray)
                        {
                            continue;
                        }
                        if (input1DataSource == input2DataSource)
                        {
                            return true;
                        }
                        // Fake source ports are never sent to the provider. The instances passed
                        // to it may be null when a source lay outside the enclosing macro.
                        if (!(input1Port is FakeMetadataSourcePort) && !(input2Port is FakeMetadataSourcePort))
                        {
                            if (metadataInformationProvider.CheckPortsSynchronized(input1Port, input1DataSourcesStack.instances[i], input2Port, input2DataSourcesStack.instances[j], true))
                            {
                                return true;
                            }
                        }
                        if (input1DataSource is MacrofilterInputOuterDataSource && input2DataSource is MacrofilterInputOuterDataSource)
                        {
                            FilterInstanceInput ii1 = ((MacrofilterInputOuterDataSource)input1DataSource).FilterInstanceInput;
                            FilterInstanceInput ii2 = ((MacrofilterInputOuterDataSource)input2DataSource).FilterInstanceInput;
                            // Two outer inputs of the same filter that are both marked manually as
                            // synchronized count as synchronized without any further check.
                            if (ii1.ParentFilter == ii2.ParentFilter && ii1.ArraysSynchronizedMarkedManually && ii2.ArraysSynchronizedMarkedManually)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            if (input1DataSource == null)
            {
                input1DataSource = input1DataSourcesStack.TopLevelSource;
            }
            if (input2DataSource == null)
            {
                input2DataSource = input2DataSourcesStack.TopLevelSource;
            }
            return false;
        }

        public override string ToString()
        {
            return string.Join("->" + Environment.NewLine, this.sources.Select(s => s.Port.FullLocationDescription));
        }

        private static void BuildDataSourcesStack(VariantStartPort input, MacrofilterInstance macrofilterInstance, Func<Port, MetadataSource> metadataSourceFinder,
            ref MetadataSourcesStack dataSourcesStack)
        {
            // The recursion ends at the outermost instance, at a parent with no variants, or at an
            // instance that has no variant label.
            MacrofilterInstance parentInstance = macrofilterInstance.ParentInstance;
            if (parentInstance == null || parentInstance.MacrofilterClass.Variants.Count == 0)
                return;

            VariantLabel? parentVariantLabel = macrofilterInstance.ParentVariantLabel;
            if (!parentVariantLabel.HasValue)
                return;

            Macrofilter parentMacro = parentInstance.MacrofilterClass;
            // The label was already checked for a value, so Nil is never actually used here.
            MacrofilterVariant parentVariant = parentMacro.FindVariant(parentVariantLabel ?? VariantLabel.Nil);
            int insertIndex = macrofilterInstance.ItemIndex;
            // The instance's ItemIndex is its position in the parent variant's
            // InstancesWithInitialization, and the feeding input is found by name. For a property
            // port, the name of its base port is used instead.
            FilterInstanceInput filterInstanceInput = parentVariant.InstancesWithInitialization.ToList()[insertIndex].Inputs
                .FirstOrDefault(inp => 
                {
                    if (input is MacrofilterVariantInput || input is DroppedNullabilityInputPort)
                    {
                        return inp.Name == input.Name;
                    }
                    else if (input as MacrofilterVariantStartPortProperty is MacrofilterVariantStartPortProperty variantProperty && variantProperty.Parent.BasePort is MacrofilterInput)
                    {
                        return inp.Name == variantProperty.Parent.BasePortName;
                    }
                    else
                    {
                        // This throws only while the lambda runs, so an instance with no inputs
                        // returns null without reaching it.
                        throw new ArgumentException("Not supported type of 'input'");
                    }
                });
            if (filterInstanceInput == null)
                return;

            // The enclosing instance is stored only when the input sits directly in the parent
            // macro; otherwise null is stored.
            dataSourcesStack.PushSource(new MacrofilterInputOuterDataSource(filterInstanceInput), 
                parentMacro != filterInstanceInput.ParentMacro ? null : parentInstance);
            // An array or singleton filter ends the walk after its input is pushed, so nothing
            // beyond that input is looked up.
            if (filterInstanceInput.ParentFilter.InstanceMode.IsAnyArray || filterInstanceInput.ParentFilter.InstanceMode.IsSingleton)
                return;

            MetadataSource source = metadataSourceFinder(filterInstanceInput);
            if (source != null)
            {
                dataSourcesStack.PushSource(source, 
                    parentMacro != source.Port.ParentMacro ? null : parentInstance);
                // The walk continues only through an unambiguous start port that is visible
                // outside the macro and has a further enclosing instance. For example, a source
                // that is an input of the parent macro leads one level up, to the instance around
                // parentInstance.
                if (!source.IsAmbiguous && source.Port is VariantStartPort variantStartPort && variantStartPort.IsVisibleOutsideMacro && parentInstance.ParentInstance != null)
                {
                    VariantStartPort vsp = ((VariantStartPort)source.Port);
                    // The start port must belong to parentInstance's macro, because the recursive
                    // call treats parentInstance as the instance that owns it.
                    if (vsp.ParentMacro == parentInstance.MacrofilterClass)
                    {
                        BuildDataSourcesStack(vsp, parentInstance, metadataSourceFinder, ref dataSourcesStack);
                    }
                }
            }


        }

        private static void ValidateConstructingData(VariantStartPort input, MacrofilterInstance macrofilterInstance, Func<Port, MetadataSource> metadataSourceFinder)
        {
            if (metadataSourceFinder == null)
            {
                throw new ArgumentNullException("metadataSourceFinder");
            }
            // Only start ports visible outside the macro can be traced to an input of an enclosing
            // instance, and property ports must be based on a MacrofilterInput.
            if (!input.IsVisibleOutsideMacro)
            {
                throw new ArgumentException("Not supported type of 'input'");
            }
            else if (input is MacrofilterVariantStartPortProperty variantProperty && !(variantProperty.Parent.BasePort is MacrofilterInput))
            {
                throw new ArgumentException("Not supported type of 'input'");
            }
            // Ghost instances are rejected before the walk reads their parent instance and item
            // index.
            if (macrofilterInstance.IsGhostInstance)
            {
                throw new ApplicationException("Can't build sources stack for ghost instances.");
            }

            // The port and the instance must describe the same macro, or the lookup by item index
            // would read the wrong parent input.
            if (input.ParentMacro != macrofilterInstance.MacrofilterClass)
            {
                throw new ApplicationException("Inconsistent macrofilters in building sources stack.");
            }
        }

        private void PushSource(MetadataSource source, MacrofilterInstance instance)
        {
            // Adding to both lists together keeps each source at the same index as its instance,
            // which the provider call relies on.
            this.sources.Add(source);
            this.instances.Add(instance);
        }
    }
}
