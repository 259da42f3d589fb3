/*
 * Observes one filter output inside a macrofilter instance and exposes its validation, monitoring,
 * status and statistics. The IsChecked and IsMonitored flags on the output decide which companion
 * outputs (status, element statuses, status stats, statistics) are resolved into the private port
 * properties. Update reads those companion ports through PortDataTransaction and Garmetra readers
 * and sets Status, StatusStats and Statistics from the data. Per-path acceptance results are
 * cached until the next Update or InvalidateCache. A result limit is bound to the output, and its
 * changes are written back as limit attributes on the output or on a virtual property output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZENLEVIO.Common;
using TallaRo;
using WelreVio.Program;
using TallaRo.Results;
using TallaRo.Statistics;

namespace TallaRo.Controls
{
    internal class FilterInstanceOutputObserver : PortObserver, IMonitorable, IValidable, ILimitable
    {
        /// <summary>
        /// Backing field for Statistics; null means no statistics have been read or they were
        /// reset.
        /// </summary>
        private ValueStatistics? valueStats;

        public event EventHandler IsMonitoredChanged;

        public event EventHandler IsValidatedChanged;

        public FilterInstanceOutput Output
        {
            get
            {
                return OutputInstance.OriginalPort as FilterInstanceOutput;
            }
        }

        /// <summary>
        /// Companion outputs found through the Output.Find* methods. They are null while validation
        /// or monitoring is off, so Update and GetIsAccepted skip reading them.
        /// </summary>
        private FilterInstanceOutput StatusPort
        {
            get;
            set;
        }

        private FilterInstanceOutput ElementStatusesPort
        {
            get;
            set;
        }

        private FilterInstanceOutput StatusStatsPort
        {
            get;
            set;
        }

        private FilterInstanceOutput StatisticsPort
        {
            get;
            set;
        }

        public bool IsMonitored
        {
            get
            {
                return Output.IsMonitored;
            }
            set
            {
                if (Output.IsMonitored != value)
                {
                    Output.IsMonitored = value;
                    OnIsMonitoredChanged();
                }
                ResetStatisticPort();
            }
        }

        public bool? Status
        {
            get;
            private set;
        }

        public StatusStats? StatusStats
        {
            get;
            private set;
        }

        /// <summary>
        /// Fixed at construction from Output.IsCheckable, and GetLimit relies on it.
        /// </summary>
        public override bool CanValidate
        {
            get;
        }

        public bool IsValidated
        {
            get
            {
                return Output.IsChecked;
            }
            set
            {
                if (Output.IsChecked != value)
                {
                    Output.IsChecked = value;
                    OnIsValidatedChanged();
                }
                ResetStatusPorts();
            }
        }

        private void ResetStatusPorts()
        {
            StatusPort = IsValidated ? Output.FindStatusOutput() : null;
            StatusStatsPort = IsValidated ? Output.FindStatusStatsOutput() : null;
            ElementStatusesPort = IsValidated ? Output.FindElementStatusesOutput() : null;
        }

        private void ResetStatisticPort()
        {
            StatisticsPort = IsMonitored ? Output.FindStatisticsOutput() : null;
        }

        private void OnIsValidatedChanged()
        {
            ResetStatusPorts();
            IsValidatedChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnIsMonitoredChanged()
        {
            ResetStatisticPort();
            IsMonitoredChanged?.Invoke(this, EventArgs.Empty);
        }

        public override bool IsHidden
        {
            get
            {
                return Output.IsHidden;
            }
        }

        public ValueStatistics? Statistics
        {
            get
            {
                return valueStats;
            }
            // The stored value is replaced only when presence differs or the two values differ
            // beyond a tolerance of 1e-06, so nearly equal readings keep the old instance.
            // Assigning null when it is already null has no effect.
            private set
            {
                if (value.HasValue != valueStats.HasValue || (value.HasValue && valueStats.HasValue && !valueStats.Value.Equals(value.Value, 1e-06f)))
                {
                    valueStats = value;
                }
            }
        }

        public override bool CanMonitor
        {
            get;
        }

        public IResultLimit Limit
        {
            get;
            private set;
        }

        /// <summary>
        /// Acceptance results keyed by the path after trimming. Null results are cached too, so an
        /// unreadable path is not re-read until Update or InvalidateCache clears the map.
        /// </summary>
        private readonly Dictionary<PropertyPath, bool?> cachedStatuses = new Dictionary<PropertyPath, bool?>();

        /// <summary>
        /// The null checks run inside the base-constructor argument, so a null argument throws
        /// before PortObserver is built. CanValidate and CanMonitor are set before the resets and
        /// RefreshLimits because GetLimit reads CanValidate.
        /// </summary>
        public FilterInstanceOutputObserver(FilterInstanceOutput output, MacrofilterInstance macrofilterInstance, FilterInstanceObserver parent)
            : base(new InstancedPort(output ?? throw new ArgumentNullException("output"), macrofilterInstance ?? throw new ArgumentNullException("macrofilterInstance")), GetCategory(output), parent)
        {
            valueStats = null;
            CanValidate = Output.IsCheckable;
            CanMonitor = Output.IsMonitorable;
            ResetStatusPorts();
            ResetStatisticPort();
            RefreshLimits();
        }

        /// <summary>
        /// For a disabled parent the category gets a translated suffix, for example
        /// "&lt;location&gt; (Disabled)" in an untranslated UI.
        /// </summary>
        private static string GetCategory(FilterInstanceOutput output)
        {
            if (output.IsParentDisabled)
            {
                return output.ParentFilter.ShortLocationDescription + " (" + Translator.Tr("Disabled") + ")";
            }
            return output.ParentFilter.ShortLocationDescription;
        }

        public override void SyncPropertyPorts()
        {
            ResetStatusPorts();
            ResetStatisticPort();
        }

        /// <summary>
        /// Trims the output's own location prefix so that the path is relative to this output's
        /// data. It picks the element-statuses port for array paths when there is one and the
        /// status port otherwise. It then reads slot 0 of that port's instance and walks the data
        /// along the path. The result is cached whether or not data was available.
        /// </summary>
        public unsafe bool? GetIsAccepted(PropertyPath path)
        {
            path = path.TrimStart(Output.ShortLocationDescription);
            if (cachedStatuses.ContainsKey(path))
            {
                return cachedStatuses[path];
            }
            FilterInstanceOutput statusOutput = (path.IsArrayPath && ElementStatusesPort != null) ? ElementStatusesPort : StatusPort;
            InstancedPort statusInstance = (statusOutput != null) ? OutputInstance.ParentInstance.GetInstancePort(statusOutput) : null;
            bool? isAccepted = null;
            if (statusInstance != null)
            {
                using (PortObserver.PortDataTransaction portDataTransaction = new PortObserver.PortDataTransaction(statusInstance, 0))
                {
                    // A transaction that is not acquired or holds empty data leaves isAccepted
                    // null, and that null is cached.
                    if (portDataTransaction.IsAcquired && !portDataTransaction.DataRef.IsEmpty)
                    {
                        // The reader bound is int.MaxValue, so reading relies on the Garmetra type to
                        // stay inside the data.
                        Garmetra.Reader reader = new Garmetra.Reader((byte*)portDataTransaction.DataRef.Ptr.ToPointer(), int.MaxValue);
                        Garmetra.Type dataType = portDataTransaction.DataRef.Type;
                        // An empty path means the whole status value, so no skipping is needed.
                        if (!path.IsEmpty)
                        {
                            dataType = GarmetraLinq.ReaderExtensions.Skip(dataType, ref reader, path);
                        }
                        isAccepted = GetIsAccepted(dataType, reader);
                    }
                }
            }
            cachedStatuses[path] = isAccepted;
            return isAccepted;
        }

        /// <summary>
        /// Unwraps one conditional or optional layer, and an absent value counts as rejected
        /// (false) rather than unknown. A bool gives its value directly, and a list is accepted
        /// only if every item is. Kinds other than bool and list give null.
        /// </summary>
        private bool? GetIsAccepted(Garmetra.Type type, Garmetra.Reader reader)
        {
            if (type == null)
            {
                return null;
            }
            if (type.GetRootType().Kind == Garmetra.TypeKind.CONDITIONAL)
            {
                if (!reader.ReadBool())
                {
                    return false;
                }
                type = type.GetRootType().asConditionalType().ItemType;
            }
            else if (type.GetRootType().Kind == Garmetra.TypeKind.OPTIONAL)
            {
                if (!reader.ReadBool())
                {
                    return false;
                }
                type = type.GetRootType().asOptionalType().ItemType;
            }
            Garmetra.Type rootType = type.GetRootType();
            if (rootType.Kind == Garmetra.TypeKind.BOOL)
            {
                return reader.ReadBool();
            }
            if (rootType.Kind == Garmetra.TypeKind.LIST)
            {
                // An empty or non-positive count gives null (unknown), not true.
                int count = reader.ReadI32();
                if (count <= 0)
                {
                    return null;
                }
                Garmetra.Type itemType = rootType.asListType().ItemsType.GetRootType();
                if (itemType.Kind == Garmetra.TypeKind.BOOL)
                {
                    // For a list of bools the scan stops at the first false. For [true, false,
                    // true] it reads two values and returns false.
                    for (int i = 0; i < count; i++)
                    {
                        if (!reader.ReadBool())
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // For a list of other items, an item with an unknown (null) result counts as
                // rejected. For items giving true, null, true, the second item sets accepted to
                // false, the loop ends and false is returned.
                bool accepted = true;
                for (int i = 0; accepted && i < count; i++)
                {
                    bool previous = accepted;
                    bool? itemAccepted = GetIsAccepted(itemType, reader);
                    accepted = previous & (itemAccepted.HasValue ? itemAccepted.GetValueOrDefault() : false);
                }
                return accepted;
            }
            return null;
        }

        /// <summary>
        /// The handlers are removed from the old limit before it is replaced, so an old limit no
        /// longer calls back into this observer.
        /// </summary>
        public void RefreshLimits()
        {
            if (Limit != null)
            {
                Limit.CanChange -= Limit_CanChange;
                Limit.Changed -= Limit_Changed;
            }
            Limit = GetLimit();
            if (Limit != null)
            {
                Limit.Changed += Limit_Changed;
                Limit.CanChange += Limit_CanChange;
            }
        }

        /// <summary>
        /// Outputs that cannot be checked have no limit, so Limit stays null and no handlers are
        /// attached.
        /// </summary>
        private IResultLimit GetLimit()
        {
            if (!CanValidate)
            {
                return null;
            }
            return ExpressionLimit.FromOutput(Output);
        }

        /// <summary>
        /// When the expression limit targets a sub-property, the limit goes on the output named by
        /// the output's path combined with that property. A virtual output is created when none
        /// exists. Array outputs, or generic ones whose filter type parameter is an array, get
        /// ElementLimit and all others get Limit. A different target output is marked checked
        /// directly. The method returns true only when the limit was written to the given output
        /// itself.
        /// </summary>
        private bool UpdatePortLimitAttribute(FilterInstanceOutput output, IResultLimit limit)
        {
            FilterInstanceOutput limitOutput = output;
            ExpressionLimit expressionLimit = limit as ExpressionLimit;
            if (expressionLimit != null && !expressionLimit.Property.IsEmpty)
            {
                limitOutput = output.ParentFilter.FindOutput((PropertyPath.Parse(output.Name) | expressionLimit.Property).ToString());
                if (limitOutput == null)
                {
                    PortPropertyName propertyName = output.Property + expressionLimit.Property.ToString();
                    limitOutput = output.ParentFilter.AddVirtualOutput(output.PropertyBaseName, propertyName);
                }
            }
            if (limitOutput.OutputType.Type.IsArray || (limitOutput.OutputType.Type.IsGeneric && (output.ParentFilter.TypeParam?.IsArray ?? false)))
            {
                limitOutput.ElementLimit = limit.ToAttributeContent();
            }
            else
            {
                limitOutput.Limit = limit.ToAttributeContent();
            }
            if (limitOutput != output)
            {
                limitOutput.IsChecked = true;
            }
            return limitOutput == output;
        }

        private bool Limit_CanChange()
        {
            return OnCanEditProgram();
        }

        /// <summary>
        /// An empty limit clears both attributes on the output but leaves IsValidated unchanged.
        /// Otherwise IsValidated is set only when the limit landed on this output, because a
        /// property output has already been marked checked.
        /// </summary>
        private void Limit_Changed(IResultLimit limit)
        {
            if (limit.IsEmpty)
            {
                Output.Limit = null;
                Output.ElementLimit = null;
                return;
            }
            if (UpdatePortLimitAttribute(Output, limit))
            {
                IsValidated = true;
            }
        }

        public void ResetStatistics()
        {
            // The Statistics setter only changes the field when presence differs, so this clears a
            // stored value and does nothing when none is stored.
            Statistics = null;
            Status = null;
        }

        /// <summary>
        /// True when both outputs belong to the same filter and share the same property base name.
        /// </summary>
        private bool IsPropertyPort(FilterInstanceOutput baseOutput, FilterInstanceOutput propertyOutput)
        {
            if (baseOutput == null || propertyOutput == null)
            {
                return false;
            }
            if (baseOutput.ParentFilter != propertyOutput.ParentFilter)
            {
                return false;
            }
            return string.Equals(baseOutput.PropertyBaseName, propertyOutput.PropertyBaseName);
        }

        protected override void UpdateCanExpand(PortStreamRef data)
        {
            // The output can be expanded when its filter has another virtual output for one of its
            // properties that is not a status or statistics port. Otherwise the base class decides
            // from the data.
            if (Output.ParentFilter.Outputs.Where(o => !o.IsStatusPort && !o.IsStatisticsPort && o.IsVirtual && o != Output && IsPropertyPort(Output, o)).Any())
            {
                CanExpand = true;
                return;
            }
            base.UpdateCanExpand(data);
        }

        /// <summary>
        /// An OutputStatistics struct is read as four F32 values followed by two optional F32
        /// values, each preceded by a bool presence flag. Conditional and optional wrappers are
        /// unwrapped when present and give null when absent. Any other type gives null.
        /// </summary>
        private ValueStatistics? ExtractStatistics(Garmetra.Type type, Garmetra.Reader reader)
        {
            switch (type.Kind)
            {
                case Garmetra.TypeKind.STRUCT:
                    if ("OutputStatistics".Equals(type.Name))
                    {
                        float stat1 = reader.ReadF32();
                        float stat2 = reader.ReadF32();
                        float stat3 = reader.ReadF32();
                        float stat4 = reader.ReadF32();
                        float? optionalStat1 = reader.ReadBool() ? reader.ReadF32() : null;
                        float? optionalStat2 = reader.ReadBool() ? reader.ReadF32() : null;
                        return new ValueStatistics(stat1, stat2, stat3, stat4, optionalStat1, optionalStat2);
                    }
                    break;
                case Garmetra.TypeKind.CONDITIONAL:
                    if (reader.ReadBool())
                    {
                        return ExtractStatistics(type.asConditionalType().ItemType, reader);
                    }
                    return null;
                case Garmetra.TypeKind.OPTIONAL:
                    if (reader.ReadBool())
                    {
                        return ExtractStatistics(type.asOptionalType().ItemType, reader);
                    }
                    return null;
            }
            return null;
        }

        private StatusStats? ExtractStatusStats(Garmetra.Type type, Garmetra.Reader reader)
        {
            switch (type.Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    if (reader.ReadBool())
                    {
                        return ExtractStatusStats(type.asConditionalType().ItemType, reader);
                    }
                    return null;
                case Garmetra.TypeKind.OPTIONAL:
                    if (reader.ReadBool())
                    {
                        return ExtractStatusStats(type.asOptionalType().ItemType, reader);
                    }
                    return null;
                // For a list of StatusStats items, each item is two I32 values, as the STRUCT case
                // reads them. Skipping count − 1 values twice passes 2 × (count − 1) values and
                // lands on the last item. For count 3 it skips four values and reads the fifth and
                // sixth. An empty list falls through to null.
                case Garmetra.TypeKind.LIST:
                    if ("StatusStats".Equals(type.asListType().ItemsType.Name))
                    {
                        int count = reader.ReadI32();
                        if (count > 0)
                        {
                            reader.SkipI32(count - 1);
                            reader.SkipI32(count - 1);
                            return new StatusStats(reader.ReadI32(), reader.ReadI32());
                        }
                    }
                    break;
                case Garmetra.TypeKind.STRUCT:
                    if ("StatusStats".Equals(type.Name))
                    {
                        return new StatusStats(reader.ReadI32(), reader.ReadI32());
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Unlike the private GetIsAccepted, this treats an empty list as null but unwraps wrappers
        /// at any depth. An absent conditional or optional value gives false, and any kind other
        /// than bool or list gives null.
        /// </summary>
        private bool? ExtractStatus(Garmetra.Type type, Garmetra.Reader reader)
        {
            switch (type.Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    if (reader.ReadBool())
                    {
                        return ExtractStatus(type.asConditionalType().ItemType, reader);
                    }
                    return false;
                case Garmetra.TypeKind.OPTIONAL:
                    if (reader.ReadBool())
                    {
                        return ExtractStatus(type.asOptionalType().ItemType, reader);
                    }
                    return false;
                case Garmetra.TypeKind.BOOL:
                    return reader.ReadBool();
                case Garmetra.TypeKind.LIST:
                    int count = reader.ReadI32();
                    if (count == 0)
                    {
                        return null;
                    }
                    Garmetra.Type itemType = type.asListType().ItemsType;
                    bool status = true;
                    if (itemType.Kind == Garmetra.TypeKind.BOOL)
                    {
                        // The condition is checked before each read, so the scan stops after the
                        // first false value. For [true, false, true] it reads two values and
                        // returns false.
                        for (int i = 0; i < count & status; status &= reader.ReadBool(), i++)
                        {
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count & status; i++)
                        {
                            // An item with an unknown (null) status makes the whole list false.
                            bool? itemStatus = ExtractStatus(itemType, reader);
                            if (itemStatus.HasValue)
                            {
                                status &= itemStatus.Value;
                            }
                            else
                            {
                                status = false;
                            }
                        }
                    }
                    return status;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs the base update first, then clears the acceptance cache so later GetIsAccepted
        /// calls read fresh data. When a transaction is not acquired, Status, StatusStats or
        /// Statistics keep their previous values. Status is forced to null while the parent filter
        /// is disabled.
        /// </summary>
        public override unsafe void Update()
        {
            base.Update();
            cachedStatuses.Clear();
            if (IsValidated && StatusPort != null)
            {
                if (Output.IsParentDisabled)
                {
                    Status = null;
                }
                else
                {
                    InstancedPort statusInstance = OutputInstance.ParentInstance.GetInstancePort(StatusPort);
                    if (statusInstance != null)
                    {
                        using (PortObserver.PortDataTransaction transaction = new PortObserver.PortDataTransaction(statusInstance, 0))
                        {
                            if (transaction.IsAcquired)
                            {
                                if (transaction.DataRef?.IsEmpty ?? true)
                                {
                                    Status = null;
                                }
                                else
                                {
                                    Garmetra.Reader reader = new Garmetra.Reader((byte*)transaction.DataRef.Ptr.ToPointer(), int.MaxValue);
                                    Status = ExtractStatus(transaction.DataRef.Type, reader);
                                }
                            }
                        }
                    }
                    // StatusStats is refreshed only when a status-stats companion port was
                    // resolved, and otherwise keeps its last value.
                    InstancedPort statusStatsInstance = (StatusStatsPort != null) ? OutputInstance.ParentInstance.GetInstancePort(StatusStatsPort) : null;
                    if (statusStatsInstance != null)
                    {
                        using (PortObserver.PortDataTransaction transaction = new PortObserver.PortDataTransaction(statusStatsInstance, 0))
                        {
                            if (transaction.IsAcquired)
                            {
                                if (transaction.DataRef?.IsEmpty ?? true)
                                {
                                    StatusStats = null;
                                }
                                else
                                {
                                    Garmetra.Reader reader = new Garmetra.Reader((byte*)transaction.DataRef.Ptr.ToPointer(), int.MaxValue);
                                    StatusStats = ExtractStatusStats(transaction.DataRef.Type, reader);
                                }
                            }
                        }
                    }
                }
            }
            // Statistics are read only for monitored outputs of enabled filters. The early return
            // on empty data is safe because this is the last block of the method.
            if (IsMonitored && StatisticsPort != null && !Output.IsParentDisabled)
            {
                InstancedPort statisticsInstance = OutputInstance.ParentInstance.GetInstancePort(StatisticsPort);
                if (statisticsInstance != null)
                {
                    using (PortObserver.PortDataTransaction transaction = new PortObserver.PortDataTransaction(statisticsInstance, 0))
                    {
                        if (transaction.IsAcquired)
                        {
                            if (transaction.DataRef?.IsEmpty ?? true)
                            {
                                Statistics = null;
                                return;
                            }
                            Garmetra.Reader reader = new Garmetra.Reader((byte*)transaction.DataRef.Ptr.ToPointer(), int.MaxValue);
                            Statistics = ExtractStatistics(transaction.DataRef.Type, reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After clearing, when validation is on, the cache is filled again for each given path, so
        /// their acceptance is re-read right away rather than on the next query.
        /// </summary>
        public override void InvalidateCache(IEnumerable<PropertyPath> paths)
        {
            base.InvalidateCache(paths);
            cachedStatuses.Clear();
            if (IsValidated)
            {
                foreach (PropertyPath path in paths)
                {
                    GetIsAccepted(path);
                }
            }
        }
    }
}
