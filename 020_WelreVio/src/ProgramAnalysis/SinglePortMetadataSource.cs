/*
 * Represents a metadata source backed by exactly one port and decides whether arrays coming from
 * two such sources are synchronized. FindSynchronizationWithOtherSource is the entry point: it
 * settles trivial pairs, hands pairs whose other side is not single-port to that side, and
 * otherwise calls FindSinglePortArraySourcesSynchronization to choose a strategy. Ports at a
 * visible variant input are traced outward through the flow map in FindSynchroOutsideVariant.
 * Ports with a shared parent go to FindArraysSynchronizationOfPortsInsideVariant, which consults
 * the synchronization finder only for two ports of one filter instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;

#nullable enable

namespace WelreVio.ProgramAnalysis;

[DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
internal abstract class SinglePortMetadataSource : MetadataSource
{
    private readonly Port port;

    protected SinglePortMetadataSource(Port port)
    {
        // The constructor rejects null, so Port, AllPorts and ToString can rely on a non-null
        // port.
        if (port == null)
            throw new ArgumentNullException(nameof(port));

        this.port = port;
    }

    /// <summary>
    /// A single backing port means there is never more than one candidate source.
    /// </summary>
    internal override bool IsAmbiguous => false;

    internal override Port Port => port;

    /// <summary>
    /// Yields exactly one element, the backing port.
    /// </summary>
    internal override IEnumerable<Port> AllPorts
    {
        get
        {
            yield return port;
        }
    }

    /// <summary>
    /// True only for a VariantStartPort of the given macrofilter that is visible outside the macro,
    /// meaning its data enters the variant from outside.
    /// </summary>
    internal override bool HasSourceInMacrofilterVariantInput(Macrofilter macrofilter)
    {
        if (!(port is VariantStartPort))
            return false;

        return port.ParentMacro == macrofilter && (port as VariantStartPort)!.IsVisibleOutsideMacro;
    }

    public override string ToString() => port.FullLocationDescription;

    /// <summary>
    /// A MergingMetadataSource with the same Port also compares equal. GetHashCode hashes only
    /// Port, which keeps it consistent with this equality.
    /// </summary>
    public override bool Equals(object? obj) =>
        (obj is SinglePortMetadataSource || obj is MergingMetadataSource) && Port == ((MetadataSource)obj).Port;

    public override int GetHashCode() => Port.GetHashCode();

    internal override ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext,
                                                                               MetadataSourceWithContext otherMetadataSourceWithContext,
                                                                               ISynchronizationFinder synchroFinder,
                                                                               bool searchingOutsideVariantAllowed,
                                                                               bool nilSourcesSynchronizedWithEverything)
    {
        // Comparing a source with itself is synchronized without further analysis.
        if (this == otherMetadataSourceWithContext.Source)
            return ArraysSynchronization.Synchronized;

        // When the other source is not single-port, the roles are swapped so that the other type's
        // override handles the pair. This also guarantees the cast in the final call succeeds.
        if (!(otherMetadataSourceWithContext.Source is SinglePortMetadataSource))
            return otherMetadataSourceWithContext.Source.FindSynchronizationWithOtherSource(otherMetadataSourceWithContext.Context,
                                                                                            new MetadataSourceWithContext(this, sourceContext),
                                                                                            synchroFinder,
                                                                                            searchingOutsideVariantAllowed,
                                                                                            nilSourcesSynchronizedWithEverything);

        // Nil-providing sources count as synchronized only when the caller asks for it through the
        // flag.
        if (nilSourcesSynchronizedWithEverything && (IsProvidingNilData || otherMetadataSourceWithContext.Source.IsProvidingNilData))
            return ArraysSynchronization.Synchronized;

        return FindSinglePortArraySourcesSynchronization(this,
                                                         (SinglePortMetadataSource)otherMetadataSourceWithContext.Source,
                                                         sourceContext.SourceParentInstance,
                                                         otherMetadataSourceWithContext.Context.SourceParentInstance,
                                                         sourceContext.SourceMacrofilter,
                                                         otherMetadataSourceWithContext.Context.SourceMacrofilter,
                                                         synchroFinder,
                                                         searchingOutsideVariantAllowed);
    }

    /// <summary>
    /// If either port is a VariantStartPort, the ports are compared by macro, because such a port
    /// belongs to the macro rather than to one variant. Otherwise the ports must be in the same
    /// macro variant.
    /// </summary>
    private bool HaveThisSameParent(Port a, Port b)
    {
        if (a is VariantStartPort && b is VariantStartPort)
            return a.ParentMacro == b.ParentMacro;

        if (a is VariantStartPort || b is VariantStartPort)
            return a.ParentMacro == b.ParentMacro;

        return a.ParentMacroVariant == b.ParentMacroVariant;
    }

    private ArraysSynchronization FindSinglePortArraySourcesSynchronization(
        SinglePortMetadataSource port1ArraySource,
        SinglePortMetadataSource port2ArraySource,
        MacrofilterInstance? port1SourceParentInstance,
        MacrofilterInstance? port2SourceParentInstance,
        Macrofilter? port1Macrofilter,
        Macrofilter? port2Macrofilter,
        ISynchronizationFinder synchronizationFinder,
        bool searchingOutsideVariantAllowed)
    {
        // Without both macrofilters no context is available, so the result is Unknown.
        if (port1Macrofilter == null || port2Macrofilter == null)
            return ArraysSynchronization.Unknown;

        // A source at a visible variant input cannot be resolved inside the variant. Tracing
        // outward needs permission and two real, non-ghost parent instances; missing instances
        // give UnknownBecauseNonInstancedPorts.
        if (port1ArraySource.HasSourceInMacrofilterVariantInput(port1Macrofilter) || port2ArraySource.HasSourceInMacrofilterVariantInput(port2Macrofilter))
        {
            if (searchingOutsideVariantAllowed)
            {
                if (port1SourceParentInstance != null && port2SourceParentInstance != null && !port1SourceParentInstance.IsGhostInstance && !port2SourceParentInstance.IsGhostInstance)
                    return FindSynchroOutsideVariant(port1ArraySource, port2ArraySource, port1SourceParentInstance, port2SourceParentInstance, synchronizationFinder);
                else
                    return ArraysSynchronization.UnknownBecauseNonInstancedPorts;
            }

            return ArraysSynchronization.Unknown;
        }

        // A TempGlobalParameterPort on either side makes the pair synchronized.
        if (port1ArraySource.Port is TempGlobalParameterPort || port2ArraySource.Port is TempGlobalParameterPort)
            return ArraysSynchronization.Synchronized;

        // Ports in different variants or macros cannot be compared directly, so the result is
        // Unknown.
        if (HaveThisSameParent(port1ArraySource.Port, port2ArraySource.Port))
            return FindArraysSynchronizationOfPortsInsideVariant(port1ArraySource.Port, port2ArraySource.Port, synchronizationFinder);

        return ArraysSynchronization.Unknown;
    }

    private ArraysSynchronization FindSynchroOutsideVariant(SinglePortMetadataSource port1ArraySource, SinglePortMetadataSource port2ArraySource,
                                                            MacrofilterInstance port1SourceParentInstance, MacrofilterInstance port2SourceParentInstance,
                                                            ISynchronizationFinder synchronizationFinder)
    {
        // A true result from the flow map means the traces met in a common variant. Otherwise the
        // out values hold the sources reached, and either may be null.
        if (synchronizationFinder.MetadataFlowMap.FindMetadataSourcesInCommonVariantOfOneOfParentMacros(port1ArraySource, port2ArraySource,
                                                                                                        port1SourceParentInstance, port2SourceParentInstance,
                                                                                                        out MetadataSource? parent1, out MetadataSource? parent2))
            return ArraysSynchronization.Synchronized;

        // A trace that reaches an input of a filter instance running in an array mode would need
        // multidimensional analysis, which yields a dedicated unknown result.
        if (parent1 is MacrofilterInputOuterDataSource filterInput && filterInput.FilterInstanceInput.ParentFilter.InstanceMode.IsAnyArray)
            return ArraysSynchronization.UnknownBecauseOfNotSupportedMultimensionalAnalysis;
        if (parent2 is MacrofilterInputOuterDataSource filterInput2 && filterInput2.FilterInstanceInput.ParentFilter.InstanceMode.IsAnyArray)
            return ArraysSynchronization.UnknownBecauseOfNotSupportedMultimensionalAnalysis;

        // If a trace reached nothing, the original source is used in its place.
        if (parent1 == null)
            parent1 = port1ArraySource;
        if (parent2 == null)
            parent2 = port2ArraySource;

        if (parent1 == parent2)
            return ArraysSynchronization.Synchronized;

        // The traced ports are compared under the same parent rule as the non-traced case.
        if (!HaveThisSameParent(parent1.Port, parent2.Port))
            return ArraysSynchronization.Unknown;

        return FindArraysSynchronizationOfPortsInsideVariant(parent1.Port, parent2.Port, synchronizationFinder);
    }

    private ArraysSynchronization FindArraysSynchronizationOfPortsInsideVariant(Port port1, Port port2,
                                                                                ISynchronizationFinder synchronizationFinder)
    {
        // The null checks guard the traced ports, which come from the flow map.
        if (port1 == null)
            throw new ArgumentNullException(nameof(port1));

        if (port2 == null)
            throw new ArgumentNullException(nameof(port2));

        if (port1 == port2)
            return ArraysSynchronization.Synchronized;

        // Only two ports of the same filter instance can be judged. The finder's answer maps to
        // Synchronized or Desynchronized, and every other pair is Unknown.
        if (port1 is IFilterInstancePort && port2 is IFilterInstancePort)
        {
            var fport1 = (port1 as IFilterInstancePort)!;
            var fport2 = (port2 as IFilterInstancePort)!;

            var parent1 = fport1.ParentFilter;
            var parent2 = fport2.ParentFilter;

            if (parent1 == parent2)
            {
                if (synchronizationFinder.CheckSynchronizationOfTwoPortsOfFilterInstance(fport1, fport2))
                    return ArraysSynchronization.Synchronized;
                else
                    return ArraysSynchronization.Desynchronized;
            }
        }

        return ArraysSynchronization.Unknown;
    }
}
