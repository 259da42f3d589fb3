using System;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.Execution
{
	/// <summary>
	/// Location of an instance of a filter in a model of a program.
	/// </summary>
    public struct ExecutionModelLocation: IEquatable<ExecutionModelLocation>
    {
        /// <summary>
        /// Gets an empty location.
        /// </summary>
        public static ExecutionModelLocation Empty { get; }

		/// <summary>
		/// Macrofilter variant that is executed.
		/// </summary>
        public MacrofilterVariant MacrofilterVariant { get; }
		/// <summary>
		/// Executor instance of a macrofilter variant.
		/// </summary>
        public MacrofilterInstance MacrofilterInstance { get; }
		/// <summary>
		/// Id of a filter instance in a macrofilter variant.
		/// </summary>
        public int ExecutorInstanceIndex { get; }

        /// <summary>
        /// Gets macrofilter currently being executed.
        /// </summary>
        public Macrofilter Macrofilter => MacrofilterInstance?.Macrofilter;

		/// <summary>
		/// Retrieves <see cref="Program.FilterInstance"/> that is being executed.
		/// </summary>
		/// <returns><see cref="Program.FilterInstance"/> that is being executed.</returns>
        public FilterInstance GetFilterInstance()
        {
            // An empty location has no filter instance.
            if (!IsEmpty)
                return ExecutorMapping.GetInstanceFromIndex(ExecutorInstanceIndex, MacrofilterVariant, Macrofilter);
            return null;
        }

        /// <summary>
        /// Retrieves <see cref="ModelElementHost"/> that is being executed.
        /// </summary>
        /// <returns><see cref="ModelElementHost"/> that is being executed.</returns>
        public ModelElementHost GetElementHost()
        {
            if (!IsEmpty)
                return ExecutorMapping.GetModelElementHostFromIndex(ExecutorInstanceIndex, MacrofilterVariant, MacrofilterInstance);
            return ModelElementHost.Empty;
        }

        /// <summary>
        /// Gets whether this location is empty.
        /// </summary>
        public bool IsEmpty => MacrofilterInstance == null && MacrofilterVariant == null;

        /// <summary>
        /// Constructs a new instance of <see cref="ExecutionModelLocation"/>.
        /// </summary>
        /// <param name="macrofilterInstance">Executor of macrofilter being executed.</param>
        /// <param name="macrofilterVariant">Variant of macrofilter being executed.</param>
        /// <param name="executorInstanceId">Executor instance id of filter in variant being executed.</param>
        public ExecutionModelLocation(MacrofilterInstance macrofilterInstance, MacrofilterVariant macrofilterVariant, int executorInstanceId)
        {
            // The macrofilter instance is required while the variant may be null. A constructed
            // location is therefore never empty, and only the default value is.
            MacrofilterInstance = macrofilterInstance ?? throw new ArgumentNullException(nameof(macrofilterInstance));
            MacrofilterVariant = macrofilterVariant;

            ExecutorInstanceIndex = executorInstanceId;
        }

        /// <summary>
        /// Indicates wheter current instance is equal to other instance.
        /// </summary>
        /// <param name="other">Instance to be checked against.</param>
        /// <returns>True, if other object is equal to the current instance.</returns>
        public bool Equals(ExecutionModelLocation other)
        {
            // Compares model objects by reference, so equal locations must point at the very same
            // variant and instance objects.
            return ReferenceEquals(MacrofilterVariant, other.MacrofilterVariant) && ReferenceEquals(MacrofilterInstance, other.MacrofilterInstance) && ExecutorInstanceIndex == other.ExecutorInstanceIndex;
        }

        /// <summary>
        /// Indicates wheter current object is equal to other object.
        /// </summary>
        /// <param name="obj">Object to be checked against.</param>
        /// <returns>True, if other object is equal to the current instance.</returns>
        public override bool Equals(object obj)
        {
            return obj is ExecutionModelLocation && Equals((ExecutionModelLocation)obj);
        }

        public override int GetHashCode()
        {
            // The macrofilter instance is left out. Locations differing only in instance share a
            // hash, which still agrees with Equals.
            return -87416 ^ ExecutorInstanceIndex ^ (MacrofilterVariant?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            // Returns a fixed type name, not the location values.
            return "ExecutionModelLocation";
        }
    }

	/// <summary>
	/// Location of a model instance in a macrofilter client (editor canvas).
	/// </summary>
    public struct ExecutionRawLocation : IEquatable<ExecutionRawLocation>
	{
		/// <summary>
		/// An empty execution raw location.
		/// </summary>
        public static readonly ExecutionRawLocation Empty = new ExecutionRawLocation();

		/// <summary>
		/// Name of a macrofilter that is being executed.
		/// </summary>
        public string MacrofilterName { get; }
		/// <summary>
		/// ExectuorId of a macrofilter that is being executed.
		/// </summary>
        public int MacrofilterInstanceIndex { get; }
		/// <summary>
		/// VariantId of a macrofilter that is being executed.
		/// </summary>
        public int MacrofilterVariantIndex { get; }
		/// <summary>
		/// Executor id of filter instance in macrofilter variant.
		/// </summary>
        public int ExecutorInstanceIndex { get; }

        /// <summary>
        /// Gets whether this location is empty.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(MacrofilterName);

        /// <summary>
        /// Construct new instance of <see cref="ExecutionRawLocation"/>.
        /// </summary>
        /// <param name="macrofilterName">Name of macrofilter being executed.</param>
        /// <param name="macrofilterInstanceId">ExecutorId of macrofilter being executed.</param>
        /// <param name="macrofilterVariantId">VariantId of macrofilter being executed.</param>
        /// <param name="executorId">Executor id of filter instance in macrofilter variant.</param>
        public ExecutionRawLocation(string macrofilterName, int macrofilterInstanceId, int macrofilterVariantId, int executorId)
        {
            // Values are stored as given, without checks. A null or empty name makes the location
            // empty.
            MacrofilterName = macrofilterName;
            MacrofilterInstanceIndex = macrofilterInstanceId;
            MacrofilterVariantIndex = macrofilterVariantId;
            ExecutorInstanceIndex = executorId;
        }

        /// <summary>
        /// Construct new instance of <see cref="ExecutionRawLocation"/>.
        /// </summary>
        /// <param name="macrofilterInstance">Executor of macrofilter being executed.</param>
        /// <param name="macrofilterVariant">Variant of macrofilter being executed.</param>
        /// <param name="executorInstanceId">Executor id of filter instance in macrofilter variant.</param>
        public ExecutionRawLocation(MacrofilterInstance macrofilterInstance, MacrofilterVariant macrofilterVariant, int executorInstanceId)
        {
            if (macrofilterInstance == null)
                throw new ArgumentNullException(nameof(macrofilterInstance));

            // Identifies the macrofilter by its class name. A null variant gives variant index 0.
            MacrofilterName = macrofilterInstance.MacrofilterClass.Name;
            MacrofilterInstanceIndex = macrofilterInstance.ExecutorId;
            MacrofilterVariantIndex = macrofilterVariant?.FindVariantIndex() ?? 0;
            ExecutorInstanceIndex = executorInstanceId;
        }

        /// <summary>
        /// Construct new instance of <see cref="ExecutionRawLocation"/>.
        /// </summary>
        /// <param name="macrofilterInstance">Executor of macrofilter being executed.</param>
        /// <param name="filterInstance">Filter instance being executed.</param>
        public ExecutionRawLocation(MacrofilterInstance macrofilterInstance, FilterInstance filterInstance)
        {
            if (macrofilterInstance == null)
                throw new ArgumentNullException(nameof(macrofilterInstance));
            if (filterInstance == null)
                throw new ArgumentNullException(nameof(filterInstance));

            MacrofilterName = macrofilterInstance.MacrofilterClass.Name;
            MacrofilterInstanceIndex = macrofilterInstance.ExecutorId;
            // A filter outside any variant gets variant index 0, matching UserBreakPoint.
            MacrofilterVariantIndex = filterInstance.ParentSection.HasParentVariant ? filterInstance.ParentSection.ParentVariant.FindVariantIndex() : 0;
            ExecutorInstanceIndex = filterInstance.FindExecutorInstanceIndex();
        }

        /// <summary>
        /// Indicates wheter current location is equal to other location.
        /// </summary>
        /// <param name="other">Location to be checked against.</param>
        /// <returns>True, if other object is equal to the current location.</returns>
        public bool Equals(ExecutionRawLocation other)
        {
            // string.Equals is ordinal, so macrofilter names are compared case-sensitively.
            return string.Equals(MacrofilterName, other.MacrofilterName) && MacrofilterInstanceIndex == other.MacrofilterInstanceIndex && MacrofilterVariantIndex == other.MacrofilterVariantIndex && ExecutorInstanceIndex == other.ExecutorInstanceIndex;
        }

        /// <summary>
        /// Indicates wheter current object is equal to other object.
        /// </summary>
        /// <param name="obj">Object to be checked against.</param>
        /// <returns>True, if other object is equal to the current object.</returns>
        public override bool Equals(object obj)
        {
            return obj is ExecutionRawLocation && Equals((ExecutionRawLocation)obj);
        }

        public override int GetHashCode()
        {
            // XOR is order-insensitive. Indices (1, 2, 3) and (3, 2, 1) hash alike, and Equals
            // tells them apart.
            return -234356 ^ MacrofilterInstanceIndex ^ MacrofilterVariantIndex ^ ExecutorInstanceIndex ^ (MacrofilterName?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return "ExecutionRawLocation";
        }

		/// <summary>
		/// Converts current location in a macrofilter client to a location in a model that the clients represents.
		/// </summary>
		/// <param name="program">Model that the current location points into.</param>
		/// <returns>Location inside the model.</returns>
        public ExecutionModelLocation ToModelLocation(ProgramModel program)
        {
            if (program == null)
                throw new ArgumentNullException(nameof(program));

            // A null program throws before this test, but an empty name yields Empty.
            if (string.IsNullOrEmpty(MacrofilterName))
                return ExecutionModelLocation.Empty;

            Macrofilter macrofilter = program.FindMacrofilter(MacrofilterName);
            if (macrofilter == null)
                return ExecutionModelLocation.Empty;

            // Copied to a local because a lambda inside a struct cannot capture members of this.
            int macrofilterInstanceindex = MacrofilterInstanceIndex;
            MacrofilterInstance macrofilterInstance = macrofilter.Instances.FirstOrDefault(instance => instance.ExecutorId == macrofilterInstanceindex);
            if (macrofilterInstance == null)
                return ExecutionModelLocation.Empty;

            // An unknown variant index falls back to the first variant, which is null when the
            // macrofilter has none. The location stays non-empty because the instance is set.
            MacrofilterVariant macrofilterVariant = macrofilter.FindVariant(MacrofilterVariantIndex);
            if (macrofilterVariant == null)
                macrofilterVariant = macrofilter.Variants.FirstOrDefault();

            return new ExecutionModelLocation(macrofilterInstance, macrofilterVariant, ExecutorInstanceIndex);
        }

        /// <summary>
        /// Checks whether the other location is in the same macrolocation if instanced instances are considered equivalent (for instance the locations in the inspection macrofilters).
        /// </summary>
        /// <param name="other">Location to be checked against.</param>
        /// <returns>True, if other object is in the same macrofilter as current location.</returns>
        public bool ClassEquals(ExecutionRawLocation other)
        {
            // Ignores MacrofilterInstanceIndex, so a location with index -1, as user breakpoints
            // use, matches any instance of the same macrofilter position.
            return
                string.Equals(MacrofilterName, other.MacrofilterName) &&
                MacrofilterVariantIndex == other.MacrofilterVariantIndex &&
                ExecutorInstanceIndex == other.ExecutorInstanceIndex;
        }

        /// <summary>
        /// Finds <see cref="Program.FilterInstance"/> instance that contains the current location.
        /// </summary>
        /// <param name="model">Model containing the indicated macrofilter.</param>
        /// <returns>Instance of englobing filter.</returns>
        public FilterInstance FindFilterInstance(ProgramModel model)
        {
            // Empty locations return null without touching the model, so a null model throws only
            // for non-empty locations.
            if (!IsEmpty)
                return ToModelLocation(model).GetFilterInstance();
            return null;
        }
    }
}
