/*
 * Keeps an ordered list of IObserver objects and serves them to a grid as an IGridDataSource. Each
 * member that changes the list, and each event from the row factory, goes through OnChanged.
 * OnChanged merges change flags into PendingChanges and, unless SuspendEvents has been called more
 * often than ResumeEvents, recomputes RowCount through the ObserverRowFactory and raises Changed.
 * Row creation, expansion and counting are all delegated to that factory, which receives this
 * collection as its argument. PopulateColumns builds a fixed set of columns whose handlers read
 * each row's observer through IValidable or IMonitorable. StatusStats is an immutable pass/fail
 * tally, shown by the pass statistics column as passed/total with a percentage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using TallaRo.Controls;
using TallaRo.Statistics;
using TallaRo.Properties;

namespace TallaRo.Results
{
    /// <summary>
    /// Collection of observers that implements <see cref="IGridDataSource"/> interface.
    /// </summary>
    public class ObserverCollection : IList<IObserver>, IGridDataSource
    {
        #region private
        /// <summary>
        /// Nesting depth of SuspendEvents calls. While it is above zero, OnChanged only records
        /// flags. ResumeEvents clamps it at zero, so an extra resume cannot drive it negative.
        /// </summary>
        private int suspensionCounter;
        #endregion
        #region properties
        /// <summary>
        /// <see cref="ObserverRowFactory"/> for this collection.
        /// </summary>
        public ObserverRowFactory RowFactory { get; }

        /// <summary>
        /// Gets number of observers in the collection.
        /// </summary>
        public int Count => trackedObjects.Count;
        #endregion

        #region constructors
        /// <summary>
        /// Creates a data source containing observers.
        /// </summary>
        /// <param name="rowFactory">Row factory used to create rows from observers.</param>
        public ObserverCollection(ObserverRowFactory rowFactory)
        {
            // The factory is required because OnChanged, GetRows, ExpandRow, CollapseRow and
            // InvalidateRowCount all delegate to it.
            RowFactory = rowFactory ?? throw new ArgumentNullException(nameof(rowFactory));
            // Both factory events are reported as a Rows change. RowCount is then recomputed and
            // listeners are told, or the change is queued while events are suspended.
            RowFactory.Changed += RowFactory_Changed;
            RowFactory.FreezeArrayItemsChanged += RowFactory_FreezeArrayItemsChanged;
        }
        #endregion

        #region event handlers
        private void RowFactory_FreezeArrayItemsChanged(object sender, EventArgs e)
        {
            OnChanged(GridDataSourceChangeType.Rows);
        }

        private void RowFactory_Changed(object sender, EventArgs e)
        {
            OnChanged(GridDataSourceChangeType.Rows);
        }
        #endregion

        #region virtual methods
        /// <summary>
        /// Raises <see cref="Changed"/> event.
        /// </summary>
        /// <param name="changeType">Determines type of change made.</param>
        private void OnChanged(GridDataSourceChangeType changeType)
        {
            // ResumeEvents passes PendingChanges here even when nothing was queued; returning on
            // None keeps an empty resume from raising an event.
            if (changeType == GridDataSourceChangeType.None)
            {
                return;
            }
            // Flags are OR-ed, so several changes made while suspended are merged into one Changed
            // event carrying all of them.
            PendingChanges |= changeType;
            if (IsSuspended)
            {
                return;
            }
            // The RowCount setter raises RowCountChanged only if the count differs, and it does so
            // before Changed is raised.
            RowCount = RowFactory.GetRowCount(this);
            Changed?.Invoke(this, new GridDataSourceChangeEventArgs { ChangeType = PendingChanges });
            // Cleared only after listeners have run, so the next event reports only changes made
            // after this point.
            PendingChanges = GridDataSourceChangeType.None;
        }
        #endregion

        #region events
        /// <summary>
        /// Event occurs when underlying data source changes its content.
        /// </summary>
        public event EventHandler<GridDataSourceChangeEventArgs> Changed;
        #endregion
        #region IList<IObserver>
        #region private
        /// <summary>
        /// Backing store for the IList members. The row factory reads it through this collection
        /// when counting and creating rows.
        /// </summary>
        private readonly List<IObserver> trackedObjects = new List<IObserver>();
        #endregion
        #region properties
        /// <summary>
        /// Number of decimal places FormatStatistic uses. Setting it raises no Changed event, so
        /// grid cells already shown keep their old text.
        /// </summary>
        public int FloatsPrecision { get; set; } = 3;

        /// <summary>
        /// Uses List.IndexOf, so observers are matched with their own Equals.
        /// </summary>
        public int IndexOf(IObserver item) => trackedObjects.IndexOf(item);

        public void Insert(int index, IObserver item)
        {
            trackedObjects.Insert(index, item);
            OnChanged(GridDataSourceChangeType.Rows);
        }

        /// <summary>
        /// Returns the number of observers removed; Changed is raised only when that number is
        /// above zero.
        /// </summary>
        public int RemoveAll(Predicate<IObserver> predicate)
        {
            int count = trackedObjects.RemoveAll(predicate);
            if (count > 0)
            {
                OnChanged(GridDataSourceChangeType.Rows);
            }
            return count;
        }

        public int RemoveAll<T>(Predicate<T> predicate)
            where T : IObserver
        {
            // Items that are not of type T, including null entries, are kept. The predicate only
            // ever sees T instances.
            int count = trackedObjects.RemoveAll(to => to is T && predicate((T)(to)));
            if (count > 0)
            {
                OnChanged(GridDataSourceChangeType.Rows);
            }
            return count;
        }

        public void RemoveAt(int index)
        {
            trackedObjects.RemoveAt(index);
            OnChanged(GridDataSourceChangeType.Rows);
        }

        public void Add(IObserver item)
        {
            trackedObjects.Add(item);
            OnChanged(GridDataSourceChangeType.Rows);
        }

        /// <summary>
        /// Changed is raised even for an empty array. A null array makes List.AddRange throw before
        /// any event is raised.
        /// </summary>
        public void AddRange(IObserver[] items)
        {
            trackedObjects.AddRange(items);
            OnChanged(GridDataSourceChangeType.Rows);
        }

        public void Clear()
        {
            // Clearing an already empty list raises no event.
            if (trackedObjects.Count > 0)
            {
                trackedObjects.Clear();
                OnChanged(GridDataSourceChangeType.Rows);
            }
        }

        public bool Contains(IObserver item) => trackedObjects.Contains(item);

        public void CopyTo(IObserver[] array, int arrayIndex) => trackedObjects.CopyTo(array, arrayIndex);

        public bool Remove(IObserver item)
        {
            // Only the first matching observer is removed, and the event is raised only when
            // something was removed.
            if (trackedObjects.Remove(item))
            {
                OnChanged(GridDataSourceChangeType.Rows);
                return true;
            }
            return false;
        }

        public IEnumerator<IObserver> GetEnumerator() => trackedObjects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => trackedObjects.GetEnumerator();

        /// <summary>
        /// Reads the flag through the non-generic IList interface of List, which reports false, so
        /// the collection is writable.
        /// </summary>
        public bool IsReadOnly => ((IList)trackedObjects).IsReadOnly;

        public IObserver this[int index]
        {
            get => trackedObjects[index];

            set
            {
                // Raises Changed even when the same observer is assigned again.
                trackedObjects[index] = value;
                OnChanged(GridDataSourceChangeType.Rows);
            }
        }
        #endregion
        #endregion

        #region IGridDataSource
        #region private
        /// <summary>
        /// Serves both as the value of the Monitored column and as the SupportsRowRequested test of
        /// every statistics column, so statistics appear only for rows whose observer is monitored
        /// at that moment. Empty rows and observers that are not IMonitorable give false.
        /// </summary>
        private void IsObserverRowMonitored(object sender, ColumnValueEventArgs<bool> args)
        {
            args.Value = !args.Row.RowDescription.IsEmpty && args.Row.RowDescription.Observer is IMonitorable monitorable ? monitorable.IsMonitored : false;
        }

        private void IsObserverRowValidated(object sender, ColumnValueEventArgs<bool> args)
        {
            // Empty rows get false. For a non-empty row whose observer is not IValidable,
            // args.Value is left as it was.
            var rowDescription = args.Row.RowDescription;
            if (rowDescription.IsEmpty)
            {
                args.Value = false;
                return;
            }
            rowDescription = args.Row.RowDescription;
            if (rowDescription.Observer is IValidable validable)
            {
                args.Value = validable.IsValidated;
            }
        }

        /// <summary>
        /// Returns "n/a" for a null statistic, a missing skewness or deviation, or a measurement
        /// not in the switch. Format strings use the current culture. With '0' every decimal is
        /// padded, with '#' trailing zeros are dropped. At FloatsPrecision 3, a mean of 2.5 gives
        /// "2.500" and a maximum of 2.5 gives "2.5".
        /// </summary>
        private string FormatStatistic(ValueStatistics? statistic, StatisticMeasurement measurement)
        {
            if (statistic != null)
            {
                switch (measurement)
                {
                    case StatisticMeasurement.Average:
                        return statistic.Value.Mean.ToString("0." + new string('0', FloatsPrecision));
                    case StatisticMeasurement.Maximum:
                        return statistic.Value.Maximum.ToString("0." + new string('#', FloatsPrecision));
                    case StatisticMeasurement.Median:
                        return statistic.Value.Median.ToString("0." + new string('0', FloatsPrecision));
                    case StatisticMeasurement.Minimum:
                        return statistic.Value.Mininimum.ToString("0." + new string('#', FloatsPrecision));
                    case StatisticMeasurement.Skewness:
                        if (statistic.Value.Skewness != null)
                        {
                            return statistic.Value.Skewness.Value.ToString("0." + new string('0', FloatsPrecision));
                        }
                        return "n/a";
                    case StatisticMeasurement.StandardDeviation:
                        if (statistic.Value.StandardDeviation != null)
                        {
                            // Always keeps two decimals and adds up to FloatsPrecision - 2
                            // optional ones. At precision 3 the format is "0.00#", so 0.1 gives
                            // "0.10" and 0.1234 gives "0.123". Math.Max stops a precision below 2
                            // from producing a negative repeat count, which the string constructor
                            // would reject.
                            return statistic.Value.StandardDeviation.Value.ToString("0.00" + new string('#', Math.Max(0, FloatsPrecision - 2)));
                        }
                        return "n/a";
                }
            }
            return "n/a";
        }
        #endregion
        /// <summary>
        /// Creates the columns and wires their handlers. Widths are multiples of grid.Font.Height,
        /// so they scale with the grid's font. ValueRequested handlers fill a cell value from the
        /// row's observer. SupportsRowRequested handlers set a boolean for each row, and
        /// ValueChanged handlers write checkbox edits back to the observer.
        /// </summary>
        void IGridDataSource.PopulateColumns(GridColumnCollection columns, Grid grid)
        {
            CategoryColumn gridCategoryColumn = new CategoryColumn
            {
                Name = "Name",
                Width = grid.Font.Height * 15,
                ContentType = ColumnContentType.StaticDescription
            };
            GridAcceptanceColumn gridAcceptanceColumn = new GridAcceptanceColumn
            {
                Name = "Pass/Fail",
                Image = Resources.passfail,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Pass/Fail status",
                AutoSize = true,
                ContentType = ColumnContentType.Data
            };
            // Acceptance is asked for the row's own Path, so each element of a path can pass or
            // fail separately. Observers that are not IValidable leave the value unset.
            gridAcceptanceColumn.ValueRequested += (s, e) =>
            {
                if (e.Row.RowDescription.Observer is IValidable validable)
                {
                    e.Value = validable.GetIsAccepted(e.Row.RowDescription.Path);
                }
            };
            gridAcceptanceColumn.SupportsRowRequested += IsObserverRowValidated;

            PassFailStatisticsColumn passFailStatisticsColumn = new PassFailStatisticsColumn
            {
                Name = "Pass Statistics",
                Image = Resources.passfail_stats,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Pass/Fail status statistics",
                Width = grid.Font.Height * 8,
                ContentType = ColumnContentType.Data
            };
            passFailStatisticsColumn.ValueRequested += (s, e) =>
            {
                // Non-validable observers get StatusStats.Empty, which Statistics renders as
                // "n/a".
                e.Value = e.Row.RowDescription.Observer is IValidable validable ? validable.StatusStats : StatusStats.Empty;
            };
            passFailStatisticsColumn.SupportsRowRequested += (s, e) =>
            {
                // Rows with array paths never get Value set by this handler. Other rows use the
                // same test as the acceptance column.
                if (!e.Row.RowDescription.Path.IsArrayPath)
                {
                    IsObserverRowValidated(s, e);
                }
            };

            GridTextColumn gridTypeColumn = new GridTextColumn
            {
                Name = "Type",
                Image = Resources.type,
                CaptionType = ColumnCaptionType.Text,
                Width = grid.Font.Height * 10,
                ContentType = ColumnContentType.StaticDescription
            };
            gridTypeColumn.ValueRequested += (s, e) =>
            {
                // A value already supplied by another handler is kept; the data type name is only
                // a fallback.
                if (e.Row is GridObjectRow objectRow && e.Value == null)
                {
                    e.Value = objectRow.DataTypeName;
                }
            };
            // Only object rows that carry a non-empty data type name get a Type cell.
            gridTypeColumn.SupportsRowRequested += (s, e) => e.Value = e.Row is GridObjectRow objectRow && !string.IsNullOrEmpty(objectRow.DataTypeName);

            GridTextColumn gridValueColumn = new GridTextColumn
            {
                Name = "Value",
                Width = grid.Font.Height * 7,
                ContentType = ColumnContentType.Data
            };
            gridValueColumn.ValueRequested += (s, e) =>
            {
                // Empty rows and rows without an observer leave the value unset. Otherwise the
                // observer is asked for the value at this row's path.
                if (!e.Row.RowDescription.IsEmpty && e.Row.RowDescription.Observer != null)
                {
                    e.Value = e.Row.RowDescription.Observer.GetValue(e.Row.RowDescription.Path);
                }
            };
            gridValueColumn.SupportsRowRequested += (s, e) => e.Value = e.Row.RowDescription.Observer != null;

            GridCheckBoxColumn gridMonitoredColumn = new GridCheckBoxColumn
            {
                Name = "Monitored",
                Image = Resources.monitored,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Monitored",
                AutoSize = true,
                ContentType = ColumnContentType.StaticDescription
            };
            gridMonitoredColumn.ValueRequested += IsObserverRowMonitored;
            // Writes the checkbox state back to the observer's IsMonitored, so the statistics
            // columns appear or disappear for this row.
            gridMonitoredColumn.ValueChanged += (s, e) => (e.Row.RowDescription.Observer as IMonitorable).IsMonitored = e.Value;
            gridMonitoredColumn.SupportsRowRequested += (s, e) => e.Value = e.Row.RowDescription.CanMonitor;

            GridCheckBoxColumn gridValidatedColumn = new GridCheckBoxColumn
            {
                Name = "Checked",
                Image = Resources._checked,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Checked",
                AutoSize = true,
                ContentType = ColumnContentType.StaticDescription
            };
            // Observers that are not IValidable read as unchecked.
            gridValidatedColumn.ValueRequested += (s, e) => e.Value = (e.Row.RowDescription.Observer as IValidable)?.IsValidated ?? false;
            gridValidatedColumn.ValueChanged += (s, e) => (e.Row.RowDescription.Observer as IValidable).IsValidated = e.Value;
            gridValidatedColumn.SupportsRowRequested += (s, e) => e.Value = e.Row.RowDescription.CanValidate;

            // No handlers are attached here, so this column's content depends on LimitsColumn
            // itself.
            LimitsColumn gridLimitsColumn = new LimitsColumn
            {
                Name = "Limits",
                CaptionType = ColumnCaptionType.Text,
                Width = grid.Font.Height * 10,
                Tip = "Specification of expected values",
                ContentType = ColumnContentType.StaticDescription,
            };

            GridTextColumn gridStatisticsMinColumn = new GridTextColumn
            {
                Name = "Min",
                Image = Resources.minimum,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Minimum",
                Width = grid.Font.Height * 4,
                ContentType = ColumnContentType.Statistics
            };
            // Array element rows show an empty string. The other statistics columns below follow
            // the same pattern and differ only in the measurement they pass.
            gridStatisticsMinColumn.ValueRequested += (s, e) =>
            {
                e.Value = e.Row.RowDescription.IsArrayElement ? string.Empty : FormatStatistic((e.Row.RowDescription.Observer as IMonitorable)?.Statistics, StatisticMeasurement.Minimum);
            };
            gridStatisticsMinColumn.SupportsRowRequested += IsObserverRowMonitored;

            GridTextColumn gridStatisticsMaxColumn = new GridTextColumn
            {
                Name = "Max",
                Image = Resources.maximum,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Maximum",
                Width = grid.Font.Height * 4,
                ContentType = ColumnContentType.Statistics
            };
            gridStatisticsMaxColumn.ValueRequested += (s, e) =>
            {
                e.Value = e.Row.RowDescription.IsArrayElement ? string.Empty : FormatStatistic((e.Row.RowDescription.Observer as IMonitorable)?.Statistics, StatisticMeasurement.Maximum);
            };
            gridStatisticsMaxColumn.SupportsRowRequested += IsObserverRowMonitored;

            GridTextColumn gridStatisticsMeanColumn = new GridTextColumn
            {
                Name = "Mean",
                Image = Resources.mean,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Mean",
                Width = grid.Font.Height * 4,
                ContentType = ColumnContentType.Statistics
            };
            gridStatisticsMeanColumn.ValueRequested += (s, e) =>
            {
                e.Value = e.Row.RowDescription.IsArrayElement ? string.Empty : FormatStatistic((e.Row.RowDescription.Observer as IMonitorable)?.Statistics, StatisticMeasurement.Average);
            };
            gridStatisticsMeanColumn.SupportsRowRequested += IsObserverRowMonitored;

            GridTextColumn gridStatisticsMedianColumn = new GridTextColumn
            {
                Name = "Median",
                Image = Resources.median,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Median",
                Width = grid.Font.Height * 4,
                ContentType = ColumnContentType.Statistics
            };
            gridStatisticsMedianColumn.ValueRequested += (s, e) =>
            {
                e.Value = e.Row.RowDescription.IsArrayElement ? string.Empty : FormatStatistic((e.Row.RowDescription.Observer as IMonitorable)?.Statistics, StatisticMeasurement.Median);
            };
            gridStatisticsMedianColumn.SupportsRowRequested += IsObserverRowMonitored;

            GridTextColumn gridStatisticsStdDevColumn = new GridTextColumn
            {
                Name = "StdDev",
                Image = Resources.stddev,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Standard Deviation",
                Width = grid.Font.Height * 4,
                ContentType = ColumnContentType.Statistics
            };
            gridStatisticsStdDevColumn.ValueRequested += (s, e) =>
            {
                e.Value = e.Row.RowDescription.IsArrayElement ? string.Empty : FormatStatistic((e.Row.RowDescription.Observer as IMonitorable)?.Statistics, StatisticMeasurement.StandardDeviation);
            };
            gridStatisticsStdDevColumn.SupportsRowRequested += IsObserverRowMonitored;

            GridTextColumn gridStatisticsSkewColumn = new GridTextColumn
            {
                Name = "Skewness",
                Image = Resources.skewness,
                CaptionType = ColumnCaptionType.Image,
                Tip = "Skewness",
                Width = grid.Font.Height * 4,
                Visible = false,
                ContentType = ColumnContentType.Statistics
            };
            gridStatisticsSkewColumn.ValueRequested += (s, e) =>
            {
                e.Value = e.Row.RowDescription.IsArrayElement ? string.Empty : FormatStatistic((e.Row.RowDescription.Observer as IMonitorable)?.Statistics, StatisticMeasurement.Skewness);
            };
            gridStatisticsSkewColumn.SupportsRowRequested += IsObserverRowMonitored;

            // The grid lists columns in this order, not in the order they were created above.
            columns.AddRange(
                gridCategoryColumn,
                gridTypeColumn,
                gridValueColumn,
                gridValidatedColumn,
                gridLimitsColumn,
                gridAcceptanceColumn,
                passFailStatisticsColumn,
                gridMonitoredColumn,
                gridStatisticsMinColumn,
                gridStatisticsMaxColumn,
                gridStatisticsMeanColumn,
                gridStatisticsMedianColumn,
                gridStatisticsStdDevColumn,
                gridStatisticsSkewColumn);
        }

        /// <summary>
        /// Cached count, set only inside this class. It stays 0 until the first OnChanged,
        /// ExpandRow, CollapseRow or InvalidateRowCount, even if the factory would report more
        /// rows.
        /// </summary>
        public int RowCount
        {
            get => rowCount;
            private set
            {
                if (rowCount != value)
                {
                    rowCount = value;
                    OnRowCountChanged();
                }
            }
        }

        protected virtual void OnRowCountChanged() => RowCountChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Rows are built on demand from the factory for the requested window rather than stored
        /// here.
        /// </summary>
        public IEnumerable<IGridRow> GetRows(int position, int count) => RowFactory.CreateRows(this, position, count);

        /// <summary>
        /// Returns false for rows that cannot expand. If expanding leaves the count unchanged (say
        /// 10 before and 10 after), the row is dropped from the factory's collapsed entries and
        /// marked CanExpand = false, so it stops offering expansion. If the count grows, for
        /// example from 10 to 13, the result is true.
        /// </summary>
        public bool ExpandRow(IGridRow row)
        {
            if (!(row is IExpandableGridRow expandable))
            {
                return false;
            }
            int rowCount = RowCount;
            RowFactory.ExpandRow(row);
            RowCount = RowFactory.GetRowCount(this);
            if (RowCount == rowCount)
            {
                RowFactory.RemoveCollapsedEntries(e => e == row.RowDescription);
                expandable.CanExpand = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors ExpandRow, but any row is passed to the factory. A row that is not
        /// IExpandableGridRow always yields true, even when the count did not change.
        /// </summary>
        public bool CollapseRow(IGridRow row)
        {
            int rowCount = RowCount;
            RowFactory.CollapseRow(row);
            RowCount = RowFactory.GetRowCount(this);
            if (RowCount == rowCount && row is IExpandableGridRow)
            {
                RowFactory.RemoveCollapsedEntries(e => e == row.RowDescription);
                ((IExpandableGridRow)row).CanExpand = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resynchronises the cached count with the factory. It returns true only when the count
        /// changed, which raises RowCountChanged but not Changed.
        /// </summary>
        public bool InvalidateRowCount()
        {
            int rowCount = RowFactory.GetRowCount(this);
            if (rowCount != RowCount)
            {
                RowCount = rowCount;
                return true;
            }
            return false;
        }

        public event EventHandler RowCountChanged;
        #endregion

        #region IGridDataSource
        #region private
        private bool IsSuspended => suspensionCounter > 0;

        /// <summary>
        /// Flags merged since the last Changed event. They are kept while events are suspended.
        /// </summary>
        private GridDataSourceChangeType PendingChanges { get; set; }

        private int rowCount;
        #endregion
        /// <summary>
        /// Calls nest; each one needs a matching ResumeEvents before Changed is raised again.
        /// </summary>
        public void SuspendEvents()
        {
            ++suspensionCounter;
        }

        /// <summary>
        /// Nothing happens until the outermost resume. Passing false there leaves PendingChanges
        /// set, so those flags are merged into the next Changed event instead of being lost.
        /// </summary>
        public void ResumeEvents(bool handlePendingEvents)
        {
            --suspensionCounter;
            if (suspensionCounter <= 0)
            {
                suspensionCounter = 0;
                if (handlePendingEvents)
                {
                    OnChanged(PendingChanges);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Specifies count of passed and failed validation tests.
    /// </summary>
    [DebuggerDisplay("{Statistics,nq}")]
    public struct StatusStats : IEquatable<StatusStats>
    {
        /// <summary>
        /// Empty <see cref="StatusStats"/> (with no passed or failed statuses).
        /// </summary>
        public static StatusStats Empty { get; }

        /// <summary>
        /// Count of tests passed.
        /// </summary>
        public int PassedCount { get; }

        /// <summary>
        /// Count of tests failed.
        /// </summary>
        public int FailedCount { get; }

        /// <summary>
        /// True when <see cref="PassedCount"/> and <see cref="FailedCount"/> are zero.
        /// </summary>
        public bool IsEmpty => PassedCount == 0 && FailedCount == 0;

        /// <summary>
        /// Ratio of passed tests to all tests.
        /// </summary>
        public float Ratio => (100.0f * PassedCount) / (PassedCount + FailedCount);

        /// <summary>
        /// Describes statistics in readable form.
        /// </summary>
        public string Statistics
        {
            get
            {
                // Ratio is 100 * passed / total, a percentage. For 0 passed and 0 failed it is
                // 0/0, a NaN, so it is only formatted when the stats are not empty.
                if (!IsEmpty)
                {
                    // For 3 passed and 1 failed this gives "3/4 (75.00%)". F2 uses the current
                    // culture's decimal separator.
                    return $"{PassedCount}/{PassedCount + FailedCount} ({Ratio.ToString("F2")}%)";
                }
                return "n/a";
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StatusStats"/> structure with only one status.
        /// </summary>
        /// <param name="passed">Specifies if only passed or failed test is recorded</param>
        public StatusStats(bool passed)
        {
            // Builds a tally holding exactly one result, either (1,0) or (0,1).
            PassedCount = passed ? 1 : 0;
            FailedCount = passed ? 0 : 1;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StatusStats"/> structure with specified
        /// count of tests passed and failed.
        /// </summary>
        /// <param name="passedCount">Count of tests passed.</param>
        /// <param name="failedCount">Count of tests failed.</param>
        public StatusStats(int passedCount, int failedCount)
        {
            PassedCount = passedCount;
            FailedCount = failedCount;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>Human-readable string.</returns>
        public override string ToString()
        {
            // Returns only the type name; the readable counts are in Statistics, which the
            // DebuggerDisplay attribute shows.
            return nameof(StatusStats);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <param name="obj">Tested object.</param>
        /// <returns>True if equal to <paramref name="obj"/>.</returns>
        public override bool Equals(object obj)
        {
            // Boxed values of any other type, and null, compare as not equal.
            if (obj is StatusStats stats)
            {
                return Equals(stats);
            }
            return false;
        }

        /// <summary>
        /// See <see cref="IEquatable{T}"/> interface.
        /// </summary>
        /// <param name="other">Tested object.</param>
        /// <returns>True if equal to <paramref name="other"/>.</returns>
        public bool Equals(StatusStats other)
        {
            return PassedCount == other.PassedCount &&
                FailedCount == other.FailedCount;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // XOR of a constant with both counts. Swapped tallies such as (2,5) and (5,2) share a
            // hash, which still agrees with Equals.
            return 542374 ^ PassedCount.GetHashCode() ^ FailedCount.GetHashCode();
        }

        /// <summary>
        /// See <see cref="IEquatable{T}"/> interface.
        /// </summary>
        /// <param name="lhs">Left operand.</param>
        /// <param name="rhs">Right operand.</param>
        /// <returns>True if left operand is equal to right operand.</returns>
        public static bool operator ==(StatusStats lhs, StatusStats rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// See <see cref="IEquatable{T}"/> interface.
        /// </summary>
        /// <param name="lhs">Left operand.</param>
        /// <param name="rhs">Right operand.</param>
        /// <returns>True if left operand is not equal to right operand.</returns>
        public static bool operator !=(StatusStats lhs, StatusStats rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Performs logical addition of splitted stats statuses with scalar bool.
        /// </summary>
        /// <param name="lhs">Left operand.</param>
        /// <param name="passed">Passed or failed test.</param>
        /// <returns>New statistics.</returns>
        public static StatusStats operator &(StatusStats lhs, bool passed)
        {
            // Returns a new tally with one more pass or fail and leaves lhs unchanged. For
            // example, Empty & true & false gives (1,1), shown as "1/2 (50.00%)".
            return new StatusStats(
                passed ? lhs.PassedCount + 1 : lhs.PassedCount,
                passed ? lhs.FailedCount : lhs.FailedCount + 1
            );
        }
    }
}
