namespace WelreVio.Controls.ProgramEditor
{
	using System;
	using System.Diagnostics;
	using System.Linq;
	using WelreVio.Program;
	using WelreVio.Repository;
	using ZENLEVIO.Common;

	/// <summary>
	/// Union type of macrofilter, variant or instance.
	/// </summary>
	[DebuggerDisplay("{" + nameof(DebugDisplay) + "}")]
	public struct FilterContainer : IEquatable<FilterContainer>
	{
		/// <summary>
		/// Gets a <see cref="FilterContainer"/> holding all nulls.
		/// </summary>
		public static FilterContainer Empty { get; } = new FilterContainer();

		/// <summary>
		/// Gets the macrofilter.
		/// </summary>
		public Macrofilter Macrofilter { get; }

		/// <summary>
		/// Gets the variant for the <see cref="Macrofilter"/>.
		/// </summary>
		public MacrofilterVariant MacrofilterVariant { get; }

		/// <summary>
		/// Gets the macrofilter instance pointing at variant <see cref="MacrofilterVariant"/>.
		/// </summary>
		public MacrofilterInstance MacrofilterInstance { get; }

		/// <summary>
		/// Gets a value indicating whether the item is empty.
		/// </summary>
		public bool IsEmpty
		{
			// Empty when either the macrofilter or the instance is missing; a missing variant
			// alone does not make it empty.
			get { return (this.Macrofilter == null) || (this.MacrofilterInstance == null); }
		}

		/// <summary>
		/// Gets the name of this filter container: either
		/// <see cref="Program.Macrofilter.Name"/> or
		/// <see cref="Program.MacrofilterVariant.Name"/>.
		/// </summary>
		public string Name
		{
			get
			{
				switch (this.Kind)
				{
					case FilterContainerKind.Macrofilter:
						return this.Macrofilter.Name;

					case FilterContainerKind.Variant:
						return this.MacrofilterVariant.Name;

					default:
						// Invalid (empty) containers yield an empty name rather than throwing.
						return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the caption to be displayed in application.
		/// Returns empty string if <see cref="IsEmpty"/> is true.
		/// </summary>
		public string Caption
		{
			get
			{
				if (this.IsEmpty)
					return string.Empty;

				// A negative ItemIndex omits the numeric prefix; an index of 3 gives a caption
				// like "3. Name" or "3. Name(Label)" for a variant.
				string id = (this.MacrofilterInstance.ItemIndex < 0 ? string.Empty : $"{this.MacrofilterInstance.ItemIndex}. ");
				string variant = this.Kind == FilterContainerKind.Variant ? $"({this.MacrofilterVariant.Label})" : string.Empty;
				return $"{id}{this.Macrofilter.Name}{variant}";
			}
		}

		/// <summary>
		/// Gets the kind of macrofilter (variant or macrofilter).
		/// </summary>
		public FilterContainerKind Kind
		{
			get
			{
				if (this.IsEmpty == true)
					return FilterContainerKind.Invalid;
				// A variant counts as its own kind only when the macrofilter is a variant
				// collection or the variant itself has macro structure; otherwise the container
				// acts as the plain macrofilter.
				if (this.MacrofilterVariant != null && (this.Macrofilter.Structure == MacroStructure.VariantStep
														|| this.MacrofilterVariant.Structure == VariantStructure.ErrorHandler))
				{
					return FilterContainerKind.Variant;
				}
				return FilterContainerKind.Macrofilter;
			}
		}

		private string DebugDisplay
		{
			get { return this.IsEmpty ? "Empty" : this.Caption; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterContainer"/> struct.
		/// </summary>
		/// <param name="variant">Macrofilter variant. Cannot be null.</param>
		/// <param name="instance">Macrofilter instance. Cannot be null.</param>
		public FilterContainer(MacrofilterVariant variant, MacrofilterInstance instance)
		{
			this.MacrofilterVariant = variant ?? throw new ArgumentNullException(nameof(variant));
			this.MacrofilterInstance = instance ?? throw new ArgumentNullException(nameof(instance));
			// Variant and instance must belong to the same macrofilter, otherwise Macrofilter
			// would disagree with the instance.
			if (variant.ParentMacro != instance.MacrofilterClass)
				throw new ArgumentException("Macrofilter class mismatch in variant and instance.");
			this.Macrofilter = variant.ParentMacro;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterContainer"/> struct for the variant
		/// that holds <paramref name="filter"/>.
		/// </summary>
		/// <param name="filter">Filter instance. Cannot be null.</param>
		/// <param name="instance">Macrofilter instance. Cannot be null.</param>
		public FilterContainer(FilterInstance filter, MacrofilterInstance instance)
			: this(filter.ParentVariant, instance)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterContainer"/> struct.
		/// When specified only instance value is determined.
		/// </summary>
		/// <param name="instance">Macrofilter instance. Cannot be null.</param>
		public FilterContainer(MacrofilterInstance instance)
		{
			this.MacrofilterInstance = instance ?? throw new ArgumentNullException(nameof(instance));
			this.Macrofilter = instance.MacrofilterClass;
			// Variant collections leave the variant null here, so Kind reports Macrofilter until a
			// variant is chosen.
			if (this.Macrofilter.Structure == MacroStructure.VariantStep)
			{
				this.MacrofilterVariant = null;
			}
			else
			{
				// Falls back to the first variant, and ends up null when the macrofilter has no
				// variants at all.
				this.MacrofilterVariant = this.Macrofilter.HasDefaultVariant
					? this.Macrofilter.DefaultVariant
					: this.Macrofilter.Variants.FirstOrDefault();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterContainer"/> struct.
		/// </summary>
		/// <param name="macrofilter">Macrofilter. Cannot be null.</param>
		/// <param name="variantIndex">Variant index for specified macrofilter.</param>
		/// <param name="instanceExecutorId">Instance executor id for the variant.</param>
		public FilterContainer(Macrofilter macrofilter, int variantIndex, int instanceExecutorId)
		{
			if (macrofilter == null)
				throw new ArgumentNullException(nameof(macrofilter));

			var variants = macrofilter.Variants;
			this.Macrofilter = macrofilter;
			// ElementAtOrDefault turns an out-of-range or negative index into null, which the
			// check below reports as out of range.
			this.MacrofilterVariant = variants.ElementAtOrDefault(variantIndex);
			if (this.MacrofilterVariant == null)
				throw new ArgumentOutOfRangeException(nameof(variantIndex),
					$"Cannot extract variant of index {variantIndex}");
			// The first instance with a matching executor id wins if several share it.
			this.MacrofilterInstance = macrofilter.Instances
				.FirstOrDefault(instance => instance.ExecutorId == instanceExecutorId);
			if (this.MacrofilterInstance == null)
				throw new ArgumentException($"Couldn't find macrofilter instance with executor id '{instanceExecutorId}'.");
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		///   Whether two <see cref="FilterContainer"/>’s are equal or not.
		///   For each element relies on referential equality.
		/// </returns>
		public bool Equals(FilterContainer other)
		{
			// Reference comparison of all three parts; two Empty values are equal.
			return (this.Macrofilter == other.Macrofilter)
				&& (this.MacrofilterVariant == other.MacrofilterVariant)
				&& (this.MacrofilterInstance == other.MacrofilterInstance);
		}

		/// <summary>
		/// Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="other">Object to check.</param>
		/// <returns><see langword="True"/> if equal, otherwise <see langword="false"/>.</returns>
		public override bool Equals(object other)
		{
			return other is FilterContainer left && Equals(left);
		}

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="lhs">Left hand side.</param>
		/// <param name="rhs">Right hand side.</param>
		/// <returns>Whether each operand are equal in <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
		public static bool operator ==(FilterContainer lhs, FilterContainer rhs)
		{
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="lhs">Left hand side.</param>
		/// <param name="rhs">Right hand side.</param>
		/// <returns>Not each operands are equal in <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
		public static bool operator !=(FilterContainer lhs, FilterContainer rhs)
		{
			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// Returns a hash code for this <see cref="FilterContainer"/> object.
		/// Checks only for the macrofilter hash code, since variant and instance are
		/// always bound to the macrofilter anyway.
		/// </summary>
		/// <returns>
		///   Hash code of the macrofilter or 0 if <see cref="Macrofilter"/>
		///   hasn't been set.
		/// </returns>
		public override int GetHashCode()
		{
			// Only the macrofilter is hashed, so containers differing by variant or instance
			// collide but stay consistent with Equals.
			return this.Macrofilter?.GetHashCode() ?? 0;
		}

		/// <summary>
		/// Functional equivalent of <see cref="object.ToString()"/>.
		/// </summary>
		/// <returns>
		/// The name of <see cref="FilterContainer"/>.
		/// </returns>
		public override string ToString()
		{
			return nameof(FilterContainer);
		}

		/// <summary>
		/// Performs explicit conversion from <see cref="FilterContainer"/> to <see cref="ProgramViewSource"/>.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		/// The result of the conversion. If specified instance of <see cref="FilterContainer"/> cannot be resembled
		/// as <see cref="ProgramViewSource"/>, then returns <see cref="ProgramViewSource.Empty"/>.
		/// </returns>
		public static explicit operator ProgramViewSource(FilterContainer item)
		{
			ProgramViewSource viewSource = ProgramViewSource.Empty;
			switch (item.Kind)
			{
				case FilterContainerKind.Macrofilter:
					// A macrofilter with no variants cannot be shown and converts to the empty
					// view source.
					if (item.Macrofilter.Variants.Any() &&
						TryNavigateToDefaultVariant(item.Macrofilter, item.MacrofilterInstance, out var container))
					{
						viewSource = new ProgramViewSource(container.MacrofilterVariant, container.MacrofilterInstance);
					}
					break;

				case FilterContainerKind.Variant:
					viewSource = new ProgramViewSource(item.MacrofilterVariant, item.MacrofilterInstance);
					break;
			}
			return viewSource;
		}
		/// <summary>
		/// Performs explicit conversion from <see cref="ProgramViewSource"/> to <see cref="FilterContainer"/>.
		/// </summary>
		/// <param name="viewSource">The view source.</param>
		/// <returns>The result of the conversion.</returns>
		public static explicit operator FilterContainer(ProgramViewSource viewSource)
		{
			// The same variant rule as Kind, so a container converted to a view source and back
			// keeps its variant.
			if (viewSource.MacrofilterVariant != null && (viewSource.MacrofilterVariant.Structure == VariantStructure.ErrorHandler
														|| viewSource.MacrofilterVariant.ParentMacro.Structure == MacroStructure.VariantStep))
			{
				return new FilterContainer(viewSource.MacrofilterVariant, viewSource.MacrofilterInstance);
			}
			return !viewSource.IsEmpty ? new FilterContainer(viewSource.MacrofilterInstance) : FilterContainer.Empty;
		}
		/// <summary>
		/// Tries to get default variant for a macrofilter.
		/// </summary>
		/// <param name="macro">The macro.</param>
		/// <param name="macrofilterInstance">The instance in context of which variant is being resolved.</param>
		/// <param name="container">The container, holding resolved variant.</param>
		/// <returns>Whether variant can be resolved. If <see langword="false"/>,
		/// <paramref name="container"/> must be <see cref="Empty"/>.</returns>
		/// <remarks>Overall logic of default variant for VariantCollection depends on
		/// last variant access from within scripts. If script contains variant refered
		/// by LastVariantIndex, then LastVariantIndex-th variant is considered default.
		/// If not, a variant marked as default is considered default, or the first
		/// variant, if none marked as such. For other structures the first variant
		/// is considered default.
		/// </remarks>
		public static bool TryNavigateToDefaultVariant(Macrofilter macro, MacrofilterInstance macrofilterInstance, out FilterContainer container)
		{
			container = FilterContainer.Empty;
			MacrofilterVariant variant = null;
			if (macro.Structure == MacroStructure.VariantStep)
			{
				// For variant collections the variant last used by this instance is preferred; an
				// index with no matching variant falls back to the default, then the first
				// variant.
				int defaultIndex = Executor.GetLastVariantIndex(macro.Name, macrofilterInstance.ExecutorId);
				variant = macro.Variants.ElementAtOrDefault(defaultIndex);
				if (variant == null)
				{
					if (macro.HasDefaultVariant)
					{
						variant = macro.DefaultVariant;
					}
					else
					{
						variant = macro.Variants.FirstOrDefault();
					}
				}
			}
			else
			{
				variant = macro.Variants.FirstOrDefault();
			}
			// Only a macrofilter without variants reaches this point with no variant.
			if (variant == null)
				return false;

			container = new FilterContainer(variant, macrofilterInstance);
			return true;
		}

		/// <summary>
		/// Trying to navigate from within current container. Current container
		/// considered parent, specified filter child that uses a macrofilter.
		/// Macrofilter of the <paramref name="filter"/> and desired variant
		/// considered as inputs for overall algorithm.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="variant">The variant.</param>
		/// <param name="container">Result of the navigation.</param>
		public bool TryNavigateInto(FilterInstance filter, MacrofilterVariant variant, out FilterContainer container)
		{
			container = FilterContainer.Empty;
			if (this.IsEmpty == true)
				return false;

			// Check if instance resembles a macrofilter, and if does so
			// check if the internal macrofilter allows browsing. If does so,
			// trying to locate internal matching instance, and if the instance
			// cannot be found for any reason, browsing cannot be done.
			if (filter == null)
				return false;

			// The filter must be a step inside this container's own macrofilter, or the instance
			// lookup below would be meaningless.
			if (this.Macrofilter != filter.ParentMacro)
				return false;

			if (filter.ParentMacro.IsBrowsable == false)
				return false;

			if (filter.FilterType.FilterKind != FilterKind.MacroFilter)
				return false;

			if (!(filter.FilterType is Macrofilter macro) || !macro.IsBrowsable || macro.Variants.Any() == false)
				return false;

			// Instances are checked for consistency first so the lookup below finds the current
			// nested instance.
			macro.ParentProgram.CheckAllMacrofilterInstancesConsistency();
			if (!(this.MacrofilterInstance.GetFilterStaticItem(filter, false) is MacrofilterInstance instance))
				return false;

			if (variant != null && variant.ParentMacro == macro)
			{
				container = new FilterContainer(variant, instance);
				return true;
			}

			return TryNavigateToDefaultVariant(macro, instance, out container);
		}
	}
}
