/*
 * Holds two metadata sources, each paired with its context, plus two flags that steer how they are
 * compared. The generic base reaches the sources, contexts, parent instances and macrofilters
 * through those two pairs. MetadataSourcesComparingData takes any source.
 * ParallelMetadataSourceComparingData requires two ParallelMetadataSource values and can strip
 * matching parallel layers from both, yielding comparing data for the inner sources.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
	internal class MetadataSourcesComparingDataGeneric<T> where T : MetadataSource
	{
		public MetadataSourcesComparingDataGeneric(T source1, T source2, MetadataSourceContext source1Context, MetadataSourceContext source2Context, bool searchingOutsideVariantAllowed, bool nilSourcesSynchronizedWithEverything)
			: this(new MetadataSourceWithContext(source1, source1Context), new MetadataSourceWithContext(source2, source2Context), searchingOutsideVariantAllowed, nilSourcesSynchronizedWithEverything) { }

		public MetadataSourcesComparingDataGeneric(MetadataSourceWithContext source1, MetadataSourceWithContext source2, bool searchingOutsideVariantAllowed, bool nilSourcesSynchronizedWithEverything)
		{
			// Both pairs are required, because every derived property reads through them.
			if (source1 == null) throw new System.ArgumentNullException(nameof(source1));
			if (source2 == null) throw new System.ArgumentNullException(nameof(source2));
			this.Source1 = source1;
			this.Source2 = source2;
			this.SearchingOutsideVariantAllowed = searchingOutsideVariantAllowed;
			this.NilSourcesSynchronizedWithEverything = nilSourcesSynchronizedWithEverything;
		}

		public MetadataSourceWithContext Source1 { get; }

		public MetadataSourceWithContext Source2 { get; }

		public MetadataSource Port1ArraySource => Source1.Source;

		public MetadataSource Port2ArraySource => Source2.Source;

		public MetadataSourceContext Source1Context => Source1.Context;

		public MetadataSourceContext Source2Context => Source2.Context;

		public MacrofilterInstance Port1SourceParentInstance => Source1Context.SourceParentInstance;

		public MacrofilterInstance Port2SourceParentInstance => Source2Context.SourceParentInstance;

		public Macrofilter Port1Macrofilter => Source1Context.SourceMacrofilter;
		public Macrofilter Port2Macrofilter => Source2Context.SourceMacrofilter;

		public bool SearchingOutsideVariantAllowed { get; }

		public bool NilSourcesSynchronizedWithEverything { get; }
	}

	internal class MetadataSourcesComparingData : MetadataSourcesComparingDataGeneric<MetadataSource>
	{
		public MetadataSourcesComparingData(MetadataSource source1, MetadataSource source2, MetadataSourceContext source1Context, MetadataSourceContext source2Context, bool searchingOutsideVariantAllowed, bool nilSourcesSynchronizedWithEverything)
			: base(source1, source2, source1Context, source2Context, searchingOutsideVariantAllowed, nilSourcesSynchronizedWithEverything) { }
	}

	internal class ParallelMetadataSourceComparingData : MetadataSourcesComparingDataGeneric<ParallelMetadataSource>
	{
		/// <summary>
		/// The casts throw InvalidCastException unless both sources in comp are
		/// ParallelMetadataSource.
		/// </summary>
		public ParallelMetadataSourceComparingData(MetadataSourcesComparingData comp) : base((ParallelMetadataSource)comp.Port1ArraySource, (ParallelMetadataSource)comp.Port2ArraySource, comp.Source1Context, comp.Source2Context, comp.SearchingOutsideVariantAllowed, comp.NilSourcesSynchronizedWithEverything) { }

		/// <summary>
		/// Keeps the contexts and flags of comp and swaps in inner sources, one layer down per call
		/// in the unwrap loop.
		/// </summary>
		private ParallelMetadataSourceComparingData(ParallelMetadataSourceComparingData comp, ParallelMetadataSource source1, ParallelMetadataSource source2) : base(source1, source2, comp.Source1Context, comp.Source2Context, comp.SearchingOutsideVariantAllowed, comp.NilSourcesSynchronizedWithEverything) { }

		/// <summary>
		/// Hides the base property with a typed view; the cast holds because both constructors
		/// accept only ParallelMetadataSource.
		/// </summary>
		public new ParallelMetadataSource Port1ArraySource => (ParallelMetadataSource)base.Port1ArraySource;

		public new ParallelMetadataSource Port2ArraySource => (ParallelMetadataSource)base.Port2ArraySource;

		internal MetadataSourcesComparingData UnwrapDataSourcesFromParallelism()
		{
			var current = this;

			while (true)
			{
				// Each layer's two flow conditions must match; one mismatch at any depth gives
				// null.
				if (!current.Port1ArraySource.FlowCondition.CompareWithOtherCondition(current.Port2ArraySource.FlowCondition))
				{
					return null;
				}
				// Descending stops once either side's inner source is not parallel.
				if (!(current.Port1ArraySource.OriginalMetadataSource is ParallelMetadataSource) ||
					!(current.Port2ArraySource.OriginalMetadataSource is ParallelMetadataSource))
				{
					break;
				}
				current = new ParallelMetadataSourceComparingData(current,
						(ParallelMetadataSource)current.Port1ArraySource.OriginalMetadataSource,
						(ParallelMetadataSource)current.Port2ArraySource.OriginalMetadataSource);
			}

			// If one side is still parallel, the nesting depths differ and the result is null.
			// Example: source 1 is parallel with condition A around parallel B around X, source 2
			// is parallel A around Y: A matches, Y ends the loop, but source 1's inner B is
			// parallel, so null.
			if (current.Port1ArraySource.OriginalMetadataSource is ParallelMetadataSource ||
				current.Port2ArraySource.OriginalMetadataSource is ParallelMetadataSource)
			{
				return null;
			}

			// Both inner sources are non-parallel, so they are compared as ordinary sources under
			// the original contexts and flags.
			return new MetadataSourcesComparingData(current.Port1ArraySource.OriginalMetadataSource, current.Port2ArraySource.OriginalMetadataSource, current.Source1Context, current.Source2Context, current.SearchingOutsideVariantAllowed, current.NilSourcesSynchronizedWithEverything);
		}
	}
}
