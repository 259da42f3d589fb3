/*
 * Turns a set of port, filter and variant observers into a depth-first sequence of RowEntry rows
 * for a tree or flat list. The constructor orders the observers into a pending list. MoveNext
 * takes them from the front of that list, emitting group headers for variants and filters and a
 * root row for each observed output. It then walks that output's nested properties and array items
 * through a stack of fixed-size enumerators, one per nesting level. A second stack keeps the
 * observer context for the current row, so filter, output and path lookups depend on the order in
 * which rows were produced. The sibling and ancestor moves trim those stacks and the pending list
 * before they call MoveNext.
 */
using TallaRo.Controls.Linq;
using TallaRo.Controls.PortLinq;
using WelreVio;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using TallaRo.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Controls
{
    internal class PortRowEntryEnumerator : IRowEntryEnumerator
    {
        
        /// <summary>
        /// Pending observers in display order, taken from the front by MoveNext; skip moves and
        /// matched property observers also remove entries.
        /// </summary>
        private readonly List<IObserver> observers;        
        /// <summary>
        /// One enumerator per open nesting level; the top one yields the next row, and Reverse over
        /// it gives the path from the root down.
        /// </summary>
        private readonly Stack<IFixedSizeEnumerator<OutputProperty>> propertyEnumerators;
        /// <summary>
        /// Observer context for the current row: a group header or a root port observer at the
        /// bottom, with matched property observers pushed above it.
        /// </summary>
        private readonly Stack<IObserver> currentObserverStack;
        private OutputPort currentRootOutput;
        /// <summary>
        /// True only when exactly one observed port has an array type (counted in the constructor).
        /// </summary>
        private readonly bool allowArrayExpansion;

        static private FilterOutputsComparer OutputComparer { get; } = new FilterOutputsComparer();
        

        public bool CanMoveDescendant
        {
            get
            {
                return Current.DescendantCount > 0;
            }
        }

        public int CurrentLevel { get; private set; }

        public RowEntry Current { get; private set; }

        object IEnumerator.Current
        {
            get { return Current; }
        }
        
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Top of the observer stack, or null when no row has been produced yet.
        /// </summary>
        public IObserver CurrentObserver
        {
            get
            {
                if (!currentObserverStack.Any())
                    return null;
                return currentObserverStack.Peek();
            }
        }

        /// <summary>
        /// A filter header observer on the stack wins; otherwise the filter is taken from the
        /// current output when that output belongs to a filter instance.
        /// </summary>
        public FilterInstance CurrentFilterInstance
        {
            get
            {
                
                var observer = CurrentObserver as FilterInstanceObserver;
                if (observer != null)
                    return observer.FilterInstance;
                var filterOutput = CurrentOutput as FilterInstanceOutput;
                if (filterOutput != null)
                    return filterOutput.ParentFilter;
                return null;
            }
        }

        /// <summary>
        /// Port of the top port observer when it is an OutputPort; otherwise the root output saved
        /// when the current port row was started.
        /// </summary>
        public OutputPort CurrentOutput
        {
            get
            {
                var portObserver = CurrentObserver as PortObserver;
                return portObserver?.Port as OutputPort ?? currentRootOutput;
            }
        }

        public PropertyPath CurrentPath { get; private set; }

        public PinDataType CurrentDataType { get; private set; }

        public string CurrentDataTypeName
        {
            get
            {
                return CurrentDataType?.GetTypeName();
            }
        }

        private PortObserver CurrentLeafObserver { get; set; }

        public bool FlatList { get; set; }

        public bool GroupByFilters { get; } //do not set! create new instance instead


        public PortRowEntryEnumerator(IEnumerable<IObserver> observers, bool groupByFilters)
        {
            propertyEnumerators = new Stack<IFixedSizeEnumerator<OutputProperty>>();
            currentObserverStack = new Stack<IObserver>();
            GroupByFilters = groupByFilters;
            this.observers = new List<IObserver>();
            // With grouping, ports are bucketed by parent observer and buckets are ordered by
            // filter instance index, with non-filter parents using -1 so they come first; each
            // parent is queued ahead of its children.
            if (GroupByFilters)
            {
                foreach (var group in observers
                    .OfType<PortObserver>()
                    .ToLookup(o => o.Parent)
                    .OrderBy(group => group.Key is FilterInstanceObserver ? ((FilterInstanceObserver)group.Key).FilterInstance.FindInstanceIndex() : -1)
                    )
                {
                    this.observers.Add(group.Key);
                    if (group.Key is FilterInstanceObserver)
                    {
                        // Under a filter parent, only its filter output observers are kept, sorted
                        // by the shared comparer.
                        this.observers.AddRange(group.OfType<FilterInstanceOutputObserver>().OrderBy(o => o.Output, OutputComparer));
                    }
                    else 
                    {
                        this.observers.AddRange(group);
                    }
                }
            }
            else
            {
                // Without grouping there are no header rows: variant start ports come first, then
                // filter outputs ordered by filter index and then by the comparer.
                this.observers.AddRange(observers.OfType<VariantStartPortObserver>());
                this.observers.AddRange(observers.OfType<FilterInstanceOutputObserver>().OrderBy(o => o.Output.ParentFilter.FindInstanceIndex()).ThenBy(o => o.Output, OutputComparer));
            }
            allowArrayExpansion = 1 == observers.OfType<PortObserver>().Where(o => o.Port.DataType.IsArray).Count();
        }

        /// <summary>
        /// Consumes every remaining row and returns how many there were.
        /// </summary>
        public int SkipAll()
        {
            int skipped = 0;
            while (MoveNext())
                skipped++;
            return skipped;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Enumerators are disposed only on the first explicit dispose; afterwards MoveNext throws
        /// ObjectDisposedException.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                foreach (var en in propertyEnumerators)
                    en.Dispose();
                propertyEnumerators.Clear();
            }
            IsDisposed = true;
        }

        public bool MoveNextSibling()
        {
            // When the current row has children, their enumerator is the one on top of the stack;
            // dropping it skips the whole subtree.
            if (CanMoveDescendant && propertyEnumerators.Any())
                propertyEnumerators.Pop().Dispose();

            var variantObserver = CurrentObserver as MacrofilterVariantObserver;
            if (variantObserver != null)
            {
                // A variant group on the stack: all of its queued child observers are dropped, so
                // MoveNext continues after the group.
                observers.RemoveAll(observer => observer.Parent == variantObserver);
            }
            else if (Current.Observer is FilterInstanceObserver)
            {
                // A filter header: all queued output observers of that filter are dropped.
                observers.RemoveAll(observer =>
                {
                    var outputObserver = observer as FilterInstanceOutputObserver;
                    return outputObserver != null && outputObserver.Output.ParentFilter == CurrentFilterInstance;
                });
            }
            else if (!FlatList)
            {
                if (Current.Observer is PortObserver)
                {
                    // Virtual outputs of the same filter and base name whose location starts with
                    // this row's path belong to the skipped subtree; the row's own path is used,
                    // or the output's location when the path is empty.
                    var currentPathString = CurrentPath.IsEmpty ? CurrentOutput.ShortLocationDescription : CurrentPath.ToString();
                    observers.RemoveAll(observer =>
                    {
                        var outputObserver = observer as FilterInstanceOutputObserver;
                        return outputObserver != null &&
                            outputObserver.Output.IsVirtual &&
                            outputObserver.Output.ParentFilter == CurrentFilterInstance &&
                            string.Equals(CurrentOutput.GetBaseName(), outputObserver.Output.PropertyBaseName) &&
                            outputObserver.Output.ShortLocationDescription.StartsWith(currentPathString);
                    });
                }
                else
                {
                    // For rows without a port observer, virtual outputs are matched only by filter
                    // and by base name equal to the row name.
                    observers.RemoveAll(observer =>
                    {
                        var outputObserver = observer as FilterInstanceOutputObserver;
                        return outputObserver != null && outputObserver.Output.IsVirtual &&
                            outputObserver.Output.ParentFilter == CurrentFilterInstance &&
                            string.Equals(Current.Name, outputObserver.Output.PropertyBaseName);
                    });
                }
            }

            return MoveNext();
        }

        /// <summary>
        /// Moves forward by offset rows at the current level and returns how many were passed,
        /// counting the row MoveNext lands on.
        /// </summary>
        public int MoveToSibling(int offset)
        {
            if (CanMoveDescendant && propertyEnumerators.Any())
                propertyEnumerators.Pop().Dispose();

            int passed = 0;
            if (propertyEnumerators.Any())
            {
                var en = propertyEnumerators.Peek();
                // Skips up to offset-1 items and leaves the last step to MoveNext; the skip is
                // capped at Size-2, so with offset 3 and Size 10 it moves 2 and MoveNext reaches
                // the third sibling.
                passed = en.Move(Math.Min(en.Size - 2, offset - 1));
            }
            else if (observers.OfType<FilterInstanceObserver>().Any())
            {
                // Between filter groups, leading port observers are the rest of the current
                // filter; dropping them lets MoveNext reach the next filter header.
                while (observers.Any() && observers.First() is PortObserver)
                    observers.RemoveAt(0);
            }
            else if (observers.OfType<PortObserver>().Any())
            {
                // In a plain port list, only non-virtual filter outputs count toward offset;
                // virtual ones are removed but not counted, and any other observer type stops the
                // skip.
                while (passed < offset - 1)
                {
                    if (!observers.Any())
                        break;

                    var outputObserver = observers.First() as FilterInstanceOutputObserver;
                    if (outputObserver == null)
                        break;
                    if (!outputObserver.Output.IsVirtual)
                        passed++;
                    observers.RemoveAt(0);
                }
            }

            if (MoveNext())
                passed++;

            return passed;
        }

        /// <summary>
        /// Discards the innermost pending enumerator so MoveNext resumes one level higher; with no
        /// enumerators it skips to the next filter header when filter headers remain queued.
        /// </summary>
        public bool MoveNextAncestor()
        {
            if (propertyEnumerators.Any())
                propertyEnumerators.Pop().Dispose();
            else if (observers.OfType<FilterInstanceObserver>().Any())
            {
                while (observers.Any() && observers.First() is PortObserver) //skip virtual properties, which belong to filters
                    observers.RemoveAt(0);
            }
                

            return MoveNext();
        }
        
        /// <summary>
        /// Decides whether an observer belongs to the row at CurrentPath, so its state can be
        /// attached to that property row.
        /// </summary>
        private bool IsCurrentPropertyObserver(PortObserver ob)
        {
            var outputObserver = ob as FilterInstanceOutputObserver;
            if (outputObserver != null)
            {
                // A virtual filter output matches only when it shares the current filter and base
                // name and its location text equals the current path exactly.
                if (outputObserver.Output.ParentFilter == CurrentFilterInstance &&
                outputObserver.Output.IsVirtual &&
                string.Equals(outputObserver.Output.PropertyBaseName, CurrentOutput.GetBaseName()) && 
                CurrentPath.ToString().StartsWith(outputObserver.Port.ShortLocationDescription) && 
                string.Equals(CurrentPath.ToString(), outputObserver.Port.ShortLocationDescription))
                    return true;
                return false;
            }

            var variantObserver = ob as VariantStartPortObserver;
            if (variantObserver != null)
            {
                // Inside a filter context, variant start observers never match.
                if (CurrentFilterInstance != null)
                    return false;
                if (!variantObserver.Port.Property.IsEmpty)
                {
                    var variantProperty = variantObserver.Port as MacrofilterVariantStartPortProperty;
                    // A variant start observer with a property path matches when its port is a
                    // variant property whose base port is the output being expanded.
                    return variantProperty != null && variantProperty.BasePort == CurrentOutput;
                }
            }

            return false;
        }
        

        public bool MoveNext()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("PortRowEntryEnumerator");

            CurrentDataType = null;

            // Open property enumerators are always drained before the next pending observer is
            // taken, so each root's subtree is emitted contiguously.
            while (propertyEnumerators.Any())
            {
                if (propertyEnumerators.Peek().MoveNext())
                {
                    // Builds the path relative to the root from the bottom enumerator upward; for
                    // example, an object enumerator at "Items" below an array enumerator at index
                    // 3 gives Items followed by [3].
                    var relativePath = propertyEnumerators
                        .Reverse()
                        .Select(en =>
                        {
                            var arrEn = en.ToArrayEnumerator();
                            if (arrEn != null)
                                return new PropertyPathElement(arrEn.CurrentIndex);
                            return new PropertyPathElement(en.Current.Name);
                        })
                        .Aggregate(PropertyPath.Empty, (path, element) => path.Append(element));

                    // The full path is a prefix (filter location or macro name, if any), then the
                    // root's base name, then the root's own property path, then the relative path.
                    if (currentRootOutput != null)
                    {
                        CurrentPath = PropertyPath.Empty;
                        if (CurrentFilterInstance != null)
                            CurrentPath = new PropertyPath(CurrentFilterInstance.ShortLocationDescription);
                        else
                        {
                            var variantStartObserver = CurrentObserver as VariantStartPortObserver;
                            if (variantStartObserver != null)
                            {
                                CurrentPath = new PropertyPath(variantStartObserver.Port.ParentMacro.Name);
                            }
                        }
                            
                        CurrentPath |= currentRootOutput.GetBaseName();
                        if (!currentRootOutput.Property.IsEmpty)
                            CurrentPath = CurrentPath.AppendRange(currentRootOutput.Property);
                        CurrentPath |= relativePath;
                    }
                    else
                        CurrentPath = relativePath;

                    var propEnumerator = propertyEnumerators.Peek();

                    if (!FlatList)
                    {
                        var currentPortObserver = CurrentObserver as PortObserver;
                        // Observer candidates are checked in order: the observer already on top,
                        // then the leaf observer of the current root, then the first match in the
                        // pending list; a match is removed from the list so it is not emitted
                        // again as a root.
                        var currentObserver = currentPortObserver != null && IsCurrentPropertyObserver(currentPortObserver)
                            ? currentPortObserver // This option happens if output is extended by close loop feedback
                            : IsCurrentPropertyObserver(CurrentLeafObserver)
                                ? CurrentLeafObserver
                                : observers.OfType<PortObserver>().Where(IsCurrentPropertyObserver).FirstOrDefault();
                        if (currentObserver != null)
                        {
                            observers.Remove(currentObserver);
                            currentObserverStack.Push(currentObserver);
                        }
                    }

                    // Pops observers whose property location is no longer a prefix of the path,
                    // which happens after leaving their subtree; the loop stops at a header, a
                    // root port with no property, or a variant start whose macro.port prefix still
                    // matches.
                    while (true)
                    {
                        var pathObserver = CurrentObserver as PortObserver;
                        if (pathObserver == null || pathObserver.Port.Property.IsEmpty || CurrentPath.ToString().StartsWith(pathObserver.Port.ShortLocationDescription))
                            break;
                        var variantStartPortObserver = pathObserver as VariantStartPortObserver;
                        if (variantStartPortObserver != null && CurrentPath.ToString().StartsWith(variantStartPortObserver.Port.ParentMacro.Name+"."+pathObserver.Port.Name))
                            break;
                        currentObserverStack.Pop();
                    }
                    // Level equals the stack depth, plus one when rows are grouped under headers;
                    // with grouping, a first-level property sits at level 2, and without grouping
                    // at level 1.
                    CurrentLevel = propertyEnumerators.Count + 1 - (GroupByFilters ? 0 : 1);
                    var property = propEnumerator.Current;
                    CurrentDataType = property.Type;

                    int descendantCount = 0;

                    if(CurrentOutput.DataType != null && CurrentOutput.IsValid)
                    {
                        // Child enumerators are only built for a valid output with a known type;
                        // they are pushed after this row is built, so the next MoveNext descends
                        // into them first.
                        var objEnumerator = GetPropertyEnumerator(
                            CurrentOutput,
                            propEnumerator.Current.Type,
                            DataTypePattern.Empty,
                            relativePath,
                            observers.OfType<FilterInstanceOutputObserver>().Where(po => po.Output.ParentFilter == CurrentFilterInstance)
                            );

                        var arrEnumerator = GetArrayEnumerator(
                            CurrentObserver as PortObserver,
                            CurrentPath,
                            propEnumerator.Current.Type);

                        if (objEnumerator != null || arrEnumerator != null)
                            propertyEnumerators.Push(CombineEnumerator(objEnumerator, arrEnumerator));
                        descendantCount = (objEnumerator?.Size ?? 0) + (arrEnumerator?.Size ?? 0);
                    }


                    var portObserver2 = CurrentObserver as PortObserver;
                    // Validation and monitoring flags apply only when the path ends with the
                    // observed port's name, meaning the row is that port itself and not one of its
                    // sub-properties.
                    bool canValidatePort = portObserver2 != null && CurrentPath.ToString().EndsWith(portObserver2.Port.Name);
                    Current = new RowEntry(CurrentPath.CurrentElement.ToString(),
                        portObserver2,
                        CurrentPath,
                        CurrentLevel > 1 || CurrentOutput.DataType.IsArray,
                        descendantCount,
                        canValidatePort && portObserver2.CanValidate,
                        canValidatePort && portObserver2.CanMonitor);
                    return true;
                }
                else
                {
                    // An exhausted enumerator closes a level; the path loses its last element and
                    // the loop tries the enclosing enumerator.
                    CurrentPath = CurrentPath.GetParentPath();
                    propertyEnumerators.Pop().Dispose();  
                }
            }

            IObserver observer = observers.FirstOrDefault();
            var variantObserver = observer as MacrofilterVariantObserver;
            if (variantObserver != null)
            {

                // A variant group header starts a fresh context at level 0.
                observers.RemoveAt(0);
                currentObserverStack.Clear();
                currentObserverStack.Push(variantObserver);
                CurrentLevel = 0;
                CurrentPath = PropertyPath.Empty;
                Current = new RowEntry(observer.GetName(PropertyPath.Empty),
                observer,
                CurrentPath,
                false,
                observers.OfType<VariantStartPortObserver>()
                    .Where(po => po.StartPort.Property.IsEmpty)
                    .Where(po => po.Parent == variantObserver) //VariantGroup con be populated with VariantStartPort observer from other filters
                    .Count(),
                false,
                false);
                return true;

            }
            var filterInstanceObserver = observer as FilterInstanceObserver;
            if (filterInstanceObserver != null)
            {
                observers.RemoveAt(0);
                currentObserverStack.Clear();
                currentObserverStack.Push(filterInstanceObserver);
                CurrentLevel = 0;
                CurrentPath = PropertyPath.Empty;
                Current = new RowEntry(observer.GetName(PropertyPath.Empty),
                observer,
                CurrentPath,
                false,
                observers.OfType<FilterInstanceOutputObserver>()
                    .Select(po => po.Output)
                    .Where(output => output.ParentFilter == filterInstanceObserver.FilterInstance)
                    .Select(output => output.PropertyBaseName)
                    .Distinct()
                    .Count(),
                false,
                false);
                return true;
            }

            var portObserver = observer as PortObserver;
            if (portObserver != null)
            {

                OutputPort rootOutput = null;

                // A port observer starts a new root, so the previous context is discarded; the
                // observer is also kept as the leaf candidate for property matching.
                currentObserverStack.Clear();
                observers.RemoveAt(0);
                CurrentLeafObserver = portObserver;

                // The output to expand: the port itself when invalid; the filter's real output
                // with the same base name for a virtual output; the base port for a variant start
                // property; otherwise the port itself.
                if (!portObserver.Port.IsValid)
                    rootOutput = portObserver.Port as OutputPort;
                else
                {
                    var filterOutput = portObserver.Port as FilterInstanceOutput;
                    if (filterOutput != null && filterOutput.IsVirtual && !FlatList)
                        rootOutput = filterOutput.ParentFilter.FindOutput(filterOutput.PropertyBaseName);
                    else
                    {
                        var variantBaseProperty = portObserver.Port as MacrofilterVariantStartPortProperty;
                        if (variantBaseProperty != null && !FlatList)
                            rootOutput = variantBaseProperty.BasePort;
                        else
                            rootOutput = portObserver.Port as OutputPort;
                    }
                }
                currentObserverStack.Push(observer);

                // A full subtree is built only for a valid root with a valid data type that is a
                // whole output (no property), or, in a flat list, the observed port itself.
                if (rootOutput != null && rootOutput.DataType != null && rootOutput.DataType.IsValid && rootOutput.IsValid && (rootOutput.Property.IsEmpty || (FlatList && rootOutput == portObserver.Port)))
                {
                    currentRootOutput = rootOutput;
                    CurrentLevel = GroupByFilters ? 1 : 0;
                    CurrentDataType = rootOutput.DataType;

                    // When the observed port is the root itself, its observer owns the root row;
                    // otherwise the row is a synthetic parent for observed sub-properties and gets
                    // no observer.
                    PortObserver parentObserver = portObserver.Port == rootOutput ? portObserver : null;

                    CurrentPath = PropertyPath.Empty;
                    if (parentObserver == null)
                    {
                        // A synthetic root gets a path prefixed by the filter location or the
                        // macro name, so property matching can compare full locations.
                        if (CurrentFilterInstance != null)
                            CurrentPath = new PropertyPath(CurrentFilterInstance.ShortLocationDescription).Append(rootOutput.Name);
                        else
                        {
                            var variantStartPortObserver = CurrentObserver as VariantStartPortObserver;
                            if (variantStartPortObserver != null)
                                CurrentPath = new PropertyPath(variantStartPortObserver.Port.ParentMacro.Name).Append(rootOutput.Name);
                        }
                    }
                    PinDataType currentDataType;
                    {
                        {
                            var rootFilterOutput = rootOutput as FilterInstanceOutput;
                            if (rootFilterOutput != null)
                            {
                                currentDataType = rootFilterOutput.OutputType.Type;
                                // A generic output type is made concrete with the filter's type
                                // parameter, unless that parameter is itself generic.
                                if (currentDataType.IsGeneric && !rootFilterOutput.ParentFilter.TypeParam.IsGeneric)
                                    currentDataType = currentDataType.Concretize(rootFilterOutput.ParentFilter.TypeParam);
                            }
                            else
                                currentDataType = rootOutput.DataType;
                        }
                    }

                    IFixedSizeEnumerator<OutputProperty> objEnumerator = null;
                    {
                        {
                            FilterInstanceOutput filterOutput;
                            // A filter with a valid instance mode passes that mode as a connection
                            // modifier, so child property types carry it; only that filter's
                            // output observers decide which properties are shown.
                            if ((filterOutput = rootOutput as FilterInstanceOutput) != null && filterOutput.ParentFilter.InstanceMode.IsValid)
                            {
                                objEnumerator = GetPropertyEnumerator(filterOutput, currentDataType, filterOutput.ParentFilter.InstanceMode.ToDataTypePattern(), CurrentPath, observers.OfType<FilterInstanceOutputObserver>().Where(po => po.Output.ParentFilter == filterOutput.ParentFilter));
                            }
                            else
                                objEnumerator = GetPropertyEnumerator(currentRootOutput, currentDataType, DataTypePattern.Empty, CurrentPath, observers.OfType<VariantStartPortObserver>());
                        }
                    }

                    // Array items are expanded only when the observed port is the root, because
                    // the size comes from its observer.
                    var arrEnumerator = portObserver.Port == rootOutput ? GetArrayEnumerator(parentObserver, CurrentPath, rootOutput.DataType) : null;

                    Current = new RowEntry(
                        parentObserver != null ? parentObserver.Port.Name : observer.GetName(CurrentPath),
                        parentObserver,
                        CurrentPath,
                        FlatList || (rootOutput.DataType.IsArray && !allowArrayExpansion),
                        (objEnumerator?.Size ?? 0) + (arrEnumerator?.Size ?? 0),
                        parentObserver != null
                            ? parentObserver.CanValidate
                            : CurrentPath.IsEmpty ||
                            (CurrentPath.CurrentElement.Equals(rootOutput.Name) &&
                            (rootOutput as FilterInstanceOutput)?.IsHidden != true),
                            parentObserver != null ? parentObserver.CanMonitor : false
                        );

                    if (objEnumerator != null || arrEnumerator != null)
                        propertyEnumerators.Push(CombineEnumerator(objEnumerator, arrEnumerator));

                    return true;
                }
                else
                {
                    // Fallback for invalid outputs or property ports: a single leaf row at the
                    // port's parsed location, with no children and no validation or monitoring.
                    currentRootOutput = rootOutput;
                    CurrentLevel = GroupByFilters ? 1 : 0;
                    CurrentDataType = rootOutput?.DataType ?? PinDataType.UnknownType;
                    CurrentPath = PropertyPath.Parse(portObserver.Port.ShortLocationDescription);
                    Current = new RowEntry(
                        portObserver.Port.Name,
                        portObserver.Port == rootOutput ? portObserver : null,
                        CurrentPath,
                        true,
                        0,
                        false,
                        false
                        );
                    return true;
                }


            }

            // Reached when no observers remain or the next one is not a variant, filter or port
            // observer.
            return false;
        }

         
        /// <summary>
        /// Wraps two or more non-null enumerators into one aggregate, returns the only non-null
        /// one, or returns null when none are non-null.
        /// </summary>
        private IFixedSizeEnumerator<OutputProperty> CombineEnumerator(params IFixedSizeEnumerator<OutputProperty>[] enumerators)
        {
            if (enumerators.Count(e => e != null) > 1)
                return new AggregateItemEnumerator(enumerators.Where(e => e != null).ToArray());
            else 
                return enumerators.FirstOrDefault(e => e != null);
        }

        private IFixedSizeEnumerator<OutputProperty> GetPropertyEnumerator(OutputPort rootOutput, PinDataType dataType, DataTypePattern connectionModifier, PropertyPath fullPropertyPath, IEnumerable<PortObserver> observers)
        {
            if (rootOutput == null)
                throw new ArgumentNullException("rootOutput");
            if (dataType == null)
                throw new ArgumentNullException("dataType");
            if (!rootOutput.IsValid)
                return null;

            IEnumerable<OutputProperty> properties = null;
            // Flat lists keep only array extension properties; the other families are only shown
            // in the tree.
            OutputPropertyFamily typeFamily = 
                OutputPropertyFamily.TypeFields | 
                OutputPropertyFamily.Extension  | 
                OutputPropertyFamily.NilExtensions | 
                OutputPropertyFamily.ArrayExtensions;
            if (FlatList)
                typeFamily &= ~(OutputPropertyFamily.TypeFields | OutputPropertyFamily.Extension | OutputPropertyFamily.NilExtensions);
            
            var allTypes = StructOutputAnalyzer
                .EnumerateProperties(dataType, typeFamily, true); //In the first step get all properties without inner types
                        
            properties = allTypes
                .Where(p=>
                {
                    // A property with the same name as the path's last element is skipped.
                    if (fullPropertyPath.CurrentElement.IsPropertyElement)
                    {
                        if (p.Name == fullPropertyPath.CurrentElement.PropertyName)
                            return false;
                    }
                    if (!dataType.IsArray && connectionModifier.ArrayRank == 0 && ((int) p.Family & (int) OutputPropertyFamily.ArrayExtensions) == (int) OutputPropertyFamily.ArrayExtensions)
                        return true; //Roll over properties must be always distinguished despite that list is not flat
                    // Other properties are listed only in tree mode, and only when some observer
                    // of the same base name has a property path beneath fullPropertyPath plus this
                    // name, so unobserved branches are not expanded.
                    return !FlatList && observers.OfType<PortObserver>().Any(o => 
                    {
                        if (o.Port == rootOutput || o.Port.Property.IsEmpty)
                            return false;
                        else if (!string.Equals(o.Port.GetBaseName(), rootOutput.GetBaseName()))
                            return false;
                        return o.Port.Property.ToString().StartsWith((fullPropertyPath | p.Name).ToString()); });
                })
                .Select(p => 
                {
                    // Without a connection modifier, properties keep their declared types.
                    if (connectionModifier.IsEmpty)
                        return p;
                    var dataTypeMaskSegments = p.Type.CoreModifierPattern.TrimEnd(p.Usage.CoreModifierPattern);
                    // The modifier is appended unless the type already ends with a conditional or
                    // optional segment and the modifier starts with one, which keeps these
                    // segments from stacking.
                    if(!dataTypeMaskSegments.EndsWith(DataTypePatternSegment.Conditional) && !dataTypeMaskSegments.EndsWith(DataTypePatternSegment.Optional) ||
                       !connectionModifier.StartsWith(DataTypePatternSegment.Conditional) && !connectionModifier.StartsWith(DataTypePatternSegment.Optional))
                        dataTypeMaskSegments = dataTypeMaskSegments.Append(connectionModifier);
                    return OutputProperty.CreateCustomProperty(p.Name, p.Type.GetCoreType().AppendModifiers(dataTypeMaskSegments), p.Usage, p.Family);
                 });


            // Returns null instead of an empty enumerator, so callers can treat null as having no
            // children.
            if (properties.Any())
                return new PropertyItemEnumerator(properties);
            return null;
            
        }


        /// <summary>
        /// Returns null for non-array types, missing or invalid observers, and sizes of zero or
        /// less; otherwise it yields one item per index, named after the path's last property
        /// element.
        /// </summary>
        private ArrayItemEnumerator GetArrayEnumerator(PortObserver portObserver, PropertyPath propertyPath, PinDataType rowType)
        {
            if (!rowType.IsArray)
                return null;
            if (portObserver == null || !portObserver.IsValid)
                return null;

            int arraySize = portObserver.GetArraySize(propertyPath);
            if (arraySize > 0 && rowType.IsArray)
                return new ArrayItemEnumerator(arraySize, propertyPath.IsEmpty ? string.Empty : propertyPath.CurrentElement.PropertyName, rowType.GetArrayItemType());
            return null;
        }

        /// <summary>
        /// Clears only the traversal position and the enumerator stack; the pending observers and
        /// the observer stack are left as they are.
        /// </summary>
        public void Reset()
        {
            CurrentLevel = 0;
            Current = default(RowEntry);
            CurrentPath = PropertyPath.Empty;
            currentRootOutput = null;
            propertyEnumerators.Clear();
        }
    }

    
}
