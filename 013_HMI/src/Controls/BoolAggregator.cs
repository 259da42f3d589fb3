/*
 * Combines up to four boolean source controls and two program-set values into one boolean output
 * using AND, OR or their negations. The result is exposed through the same source interface, so
 * aggregators can feed each other. Every setter stores its input and calls Update, which
 * recomputes the result and raises ValueChanged only when it changes. Connected sources are
 * subscribed, so their own changes also trigger Update. The isUpdating flag is shared between
 * Update and the BeginInit/EndInit pair: while it is set, recomputation is skipped, and EndInit
 * forces one full recompute and notification.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;
using System.Dynamic;
using System.Diagnostics;

namespace HMI.Controls
{
    /// <summary>
    /// Controls value of signal source by reading input signal
    /// </summary>
    [ToolboxBitmap(typeof(Process))]
    [HMITranslatedDescription("Allows to connect multiple boolean signal sources using logic functions for purpose of controls such as EnabledManager")]
    class BoolAggregator : Component, ISupportInitialize, IBooleanSourceControl
    {
        /// <summary>
        /// Fixed number of Source1..Source4 slots; the source and negation arrays and every loop
        /// over them use it as their length.
        /// </summary>
        private const int NumSources = 4;
        /// <summary>
        /// Number of program-set inputs behind Value1 and Value2.
        /// </summary>
        private const int NumManualValues = 2;

        private BooleanAggregatorMode mode;
        /// <summary>
        /// Last computed output. It stays false until the first Update that runs outside design
        /// mode.
        /// </summary>
        private bool value;
        /// <summary>
        /// Guard flag that is true while Update runs or between BeginInit and EndInit. While it is
        /// set, any Update call returns at once without recomputing.
        /// </summary>
        private bool isUpdating;

        private readonly IBooleanSourceControl[] sources = new IBooleanSourceControl[NumSources];
        private readonly bool[] sourceNegations = new bool[NumSources];
        /// <summary>
        /// Null means the manual value was never set, and the aggregation ignores it;
        /// SetManualValue only takes a bool, so a set slot cannot return to null.
        /// </summary>
        private readonly bool?[] manualValues = new bool?[NumManualValues];

        [Browsable(true), HMIBrowsable(true)]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolAggregator"/> class.
        /// </summary>
        public BoolAggregator()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolAggregator"/> class.
        /// </summary>
        /// <param name="container">The container to be initially connected to.</param>
        public BoolAggregator(IContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            // Adding the component to the container lets the container dispose it together with
            // its other components, which runs Dispose below.
            container.Add(this);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing each slot through SetSource removes this handler from the sources'
                // ValueChanged events, so sources stop calling into a disposed component. Each
                // clear also runs Update and may raise ValueChanged.
                for (int i = 0; i < NumSources; i++)
                {
                    SetSource(i, null);
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Walks the source graph depth-first. It returns true if source is this aggregator, sits
        /// in one of its slots, or is reached through a nested BoolAggregator in any slot. Other
        /// source controls are not looked into.
        /// </summary>
        private bool IsSourcingFrom(IBooleanSourceControl source)
        {
            if (source == this)
            {
                return true;
            }

            for (int i = 0; i < NumSources; i++)
            {
                if (sources[i] == source)
                {
                    return true;
                }

                if (sources[i] is BoolAggregator aggregator && aggregator.IsSourcingFrom(source))
                {
                    return true;
                }
            }

            return false;
        }

        private void SetSource(int index, IBooleanSourceControl value)
        {
            if (sources[index] != value)
            {
                // Rejects a new aggregator that already reads from this one, directly or through
                // nested aggregators. Example: if A has B as Source1, setting B.Source1 = A
                // throws, because A.IsSourcingFrom(B) finds B in A's first slot.
                if (value is BoolAggregator aggregatorValue && aggregatorValue.IsSourcingFrom(this))
                {
                    throw new ArgumentException("Invalid boolean aggregation source specified. Recursive loop of aggregators detected.");
                }

                // In the designer only the reference is stored; no handler is attached and Update
                // is not called.
                if (DesignMode)
                {
                    sources[index] = value;
                    return;
                }

                // The old source is unsubscribed before the slot is overwritten, so its later
                // changes no longer trigger Update.
                if (sources[index] != null)
                {
                    sources[index].ValueChanged -= Source_ValueChanged;
                }

                sources[index] = value;

                if (value != null)
                {
                    value.ValueChanged += Source_ValueChanged;
                }

                Update();
            }
        }

        private void SetNegate(int index, bool value)
        {
            if (sourceNegations[index] != value)
            {
                sourceNegations[index] = value;
                Update();
            }
        }

        /// <summary>
        /// Returns the slot's value after the optional negation, or defaultValue for an empty slot.
        /// Callers pass the neutral value of their function (true for AND, false for OR), so an
        /// empty slot never changes the result; negation applies only to a connected source.
        /// </summary>
        private bool GetSourceValue(int index, bool defaultValue)
        {
            if (sources[index] == null)
            {
                return defaultValue;
            }

            var value = sources[index].GetValue();

            if (sourceNegations[index])
            {
                return !value;
            }

            return value;
        }

        private void SetManualValue(int index, bool value)
        {
            // Comparing a bool? with a bool is false while the slot is still null, so the first
            // assignment, even of false, is stored and triggers Update.
            if (manualValues[index] != value)
            {
                manualValues[index] = value;
                Update();
            }
        }

        /// <summary>
        /// Reports the stored value or, for an unset slot, the neutral value of the current mode:
        /// true for And and NotAnd, false otherwise. That neutral value is not stored, and the
        /// Compute methods skip unset slots instead of reading this getter.
        /// </summary>
        private bool GetManualValue(int index)
        {
            if (manualValues[index].HasValue)
            {
                return manualValues[index].Value;
            }

            switch (mode)
            {
                case BooleanAggregatorMode.And:
                case BooleanAggregatorMode.NotAnd:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true unless a connected source (after negation) or a set manual value is false;
        /// empty slots count as true. Example: Source1 true and Source2 connected to a true source
        /// with Source2Negate set gives false. With nothing connected and no manual value the
        /// result is true, so NotAnd gives false.
        /// </summary>
        private bool ComputeAndValue()
        {
            for (int i = 0; i < NumSources; i++)
            {
                if (!GetSourceValue(i, true))
                {
                    return false;
                }
            }

            for (int i = 0; i < NumManualValues; i++)
            {
                if (manualValues[i].HasValue && !manualValues[i].Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if any connected source (after negation) or set manual value is true. With
        /// nothing connected it is false, so NotOr then gives true.
        /// </summary>
        private bool ComputeOrValue()
        {
            for (int i = 0; i < NumSources; i++)
            {
                if (GetSourceValue(i, false))
                {
                    return true;
                }
            }

            for (int i = 0; i < NumManualValues; i++)
            {
                if (manualValues[i].HasValue && manualValues[i].Value)
                {
                    return true;
                }
            }

            return false;
        }

        private void Source_ValueChanged(object sender, EventArgs e)
        {
            // The sender is not checked, because Update re-reads every slot anyway.
            Update();
        }

        /// <summary>
        /// force makes ValueChanged fire even when the result is unchanged; EndInit uses it to
        /// publish the value computed after initialization.
        /// </summary>
        private void Update(bool force = false)
        {
            // A source change raised from inside a ValueChanged handler, or during initialization,
            // returns here without recomputing; the next Update re-reads every slot.
            if (isUpdating || DesignMode)
            {
                return;
            }

            isUpdating = true;

            try
            {
                bool newValue;

                switch (mode)
                {
                    case BooleanAggregatorMode.And:
                        newValue = ComputeAndValue();
                        break;

                    case BooleanAggregatorMode.NotAnd:
                        newValue = !ComputeAndValue();
                        break;

                    case BooleanAggregatorMode.Or:
                        newValue = ComputeOrValue();
                        break;

                    case BooleanAggregatorMode.NotOr:
                        newValue = !ComputeOrValue();
                        break;

                    // Any mode value other than the four named ones is computed as And.
                    default:
                        newValue = ComputeAndValue();
                        break;
                }

                if ((value != newValue) || force)
                {
                    value = newValue;

                    // ValueChanged is raised while isUpdating is still true, so handlers that
                    // change inputs of this aggregator do not recompute it recursively.
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
            }
            finally
            {
                // The flag is cleared even if a source's GetValue or an event handler throws, so
                // later updates are not blocked.
                isUpdating = false;
            }
        }

        /// <inheritdoc/>
        public bool GetValue()
        {
            // Returns the cached result without recomputing, so it reflects the last Update that
            // ran.
            return value;
        }

        /// <inheritdoc/>
        public void BeginInit()
        {
            // Between BeginInit and EndInit, property setters still store their values and attach
            // source handlers, but every Update returns early.
            isUpdating = true;
        }

        /// <inheritdoc/>
        public void EndInit()
        {
            isUpdating = false;
            // The forced update computes the value from all properties set during initialization.
            // It raises ValueChanged once, even if the result equals the cached value.
            Update(true);
        }

        /// <summary>
        /// Gets value of the signal.
        /// </summary>
        [Description("Outputs current value computed by the aggregation function."), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Out)]
        public bool Value
        {
            get { return value; }
        }

        /// <summary>
        /// Specifies the type of aggregation function to be used to connect multiple data sources.
        /// </summary>
        [Category("Behavior"), HMITranslatedDescription("Specifies the type of aggregation function to be used to connect multiple data sources."), DefaultValue(BooleanAggregatorMode.And), Browsable(true), HMIBrowsable(true)]
        public BooleanAggregatorMode Mode
        {
            get { return mode; }
            set
            {
                if (mode != value)
                {
                    mode = value;
                    // Changing the mode alone can flip the output; with no sources, And gives true
                    // and Or gives false.
                    Update();
                }
            }
        }

        /// <summary>
        /// Specifies a first data source for the aggregation function.
        /// </summary>
        [Category("Data"), HMITranslatedDescription("Selects a first boolean value source for the aggregation function."), DefaultValue(null), Browsable(true), HMIBrowsable(true)]
        [HMIComponentAssociationProperty]
        [HMIPortProperty(HMIPortDirection.In)]
        public IBooleanSourceControl Source1
        {
            get { return sources[0]; }
            set { SetSource(0, value); }
        }

        /// <summary>
        /// Specifies whether the the first data source for the aggregation function should be negated.
        /// </summary>
        [Category("Behavior"), HMITranslatedDescription("When set to True causes the value from a first data source to be negated before use in the aggregation function."), DefaultValue(false), Browsable(true), HMIBrowsable(true)]
        public bool Source1Negate
        {
            get { return sourceNegations[0]; }
            set { SetNegate(0, value); }
        }

        /// <summary>
        /// Specifies a second data source for the aggregation function.
        /// </summary>
        [Category("Data"), HMITranslatedDescription("Selects a second boolean value source for the aggregation function."), DefaultValue(null), Browsable(true), HMIBrowsable(true)]
        [HMIComponentAssociationProperty]
        [HMIPortProperty(HMIPortDirection.In)]
        public IBooleanSourceControl Source2
        {
            get { return sources[1]; }
            set { SetSource(1, value); }
        }

        /// <summary>
        /// Specifies whether the the second data source for the aggregation function should be negated.
        /// </summary>
        [Category("Behavior"), HMITranslatedDescription("When set to True causes the value from a second data source to be negated before use in the aggregation function."), DefaultValue(false), Browsable(true), HMIBrowsable(true)]
        public bool Source2Negate
        {
            get { return sourceNegations[1]; }
            set { SetNegate(1, value); }
        }

        /// <summary>
        /// Specifies a third data source for the aggregation function.
        /// </summary>
        [Category("Data"), HMITranslatedDescription("Selects a third boolean value source for the aggregation function."), DefaultValue(null), Browsable(true), HMIBrowsable(true)]
        [HMIComponentAssociationProperty]
        [HMIPortProperty(HMIPortDirection.In)]
        public IBooleanSourceControl Source3
        {
            get { return sources[2]; }
            set { SetSource(2, value); }
        }

        /// <summary>
        /// Specifies whether the the third data source for the aggregation function should be negated.
        /// </summary>
        [Category("Behavior"), HMITranslatedDescription("When set to True causes the value from a third data source to be negated before use in the aggregation function."), DefaultValue(false), Browsable(true), HMIBrowsable(true)]
        public bool Source3Negate
        {
            get { return sourceNegations[2]; }
            set { SetNegate(2, value); }
        }

        /// <summary>
        /// Specifies a fourth data source for the aggregation function.
        /// </summary>
        [Category("Data"), HMITranslatedDescription("Selects a forth boolean value source for the aggregation function."), DefaultValue(null), Browsable(true), HMIBrowsable(true)]
        [HMIComponentAssociationProperty]
        [HMIPortProperty(HMIPortDirection.In)]
        public IBooleanSourceControl Source4
        {
            get { return sources[3]; }
            set { SetSource(3, value); }
        }

        /// <summary>
        /// Specifies whether the the fourth data source for the aggregation function should be negated.
        /// </summary>
        [Category("Behavior"), HMITranslatedDescription("When set to True causes the value from a fourth data source to be negated before use in the aggregation function."), DefaultValue(false), Browsable(true), HMIBrowsable(true)]
        public bool Source4Negate
        {
            get { return sourceNegations[3]; }
            set { SetNegate(3, value); }
        }

        /// <summary>
        /// Program-set input. Once assigned, it takes part in the function like a connected source,
        /// but without a negation flag. Read before any assignment, it reports the mode's neutral
        /// value.
        /// </summary>
        [HMITranslatedDescription("Allows to manually specify an additional value (by connection from the program) for the aggregation functions.")]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Input)]
        public bool Value1
        {
            get { return GetManualValue(0); }
            set { SetManualValue(0, value); }
        }

        /// <summary>
        /// Second manual slot, handled like Value1.
        /// </summary>
        [HMITranslatedDescription("Allows to manually specify an additional value (by connection from the program) for the aggregation functions.")]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.Input)]
        public bool Value2
        {
            get { return GetManualValue(1); }
            set { SetManualValue(1, value); }
        }
    }
}
