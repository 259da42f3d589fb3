/*
 * Metadata source standing for several possible component sources that meet at one common port. It
 * is always ambiguous, and it reports nil data when any component is a nil array source. It counts
 * as synchronized with another source only when every relevant component is, with each comparison
 * going back through the synchronization finder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
	[DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
	internal class MergingMetadataSource : MetadataSource
	{
		public MergingMetadataSource(IEnumerable<MetadataSource> componentSources, Port commonPort) : base()
		{
			if (object.ReferenceEquals(componentSources, null))
			{
				throw new ArgumentNullException("componentSources");
			}
			if (object.ReferenceEquals(commonPort, null))
			{
				throw new ArgumentNullException("commonPort");
			}
			// The components are copied into a new list, so later changes to the passed sequence
			// do not affect this source.
			this.components = componentSources.ToList();
			this.commonPortOfMergingSource = commonPort;
		}

		internal override bool IsAmbiguous
		{
			get { return true; }
		}

		internal override Port Port
		{
			get { return this.commonPortOfMergingSource; }
		}

		internal override IEnumerable<Port> AllPorts
		{
			get
			{
				// The common port comes first, then each component's Port. For a nested merging
				// component, that Port is its own common port.
				yield return this.commonPortOfMergingSource;
				foreach (MetadataSource component in this.components)
				{
					yield return component.Port;
				}
			}
		}

		/// <summary>
		/// Obtains a port which represents a provider of metadata of this source. This property can be applied
		///  on <see cref="MetadataSource">MetadataSource</see> for which
		///  <see cref="MetadataSource.IsAmbiguous">IsAmbiguous</see> returned <value>true</value>.
		/// </summary>
		/// <exception cref="MetadataAnalysisException">Exception thrown when the operation
		///  on this <see cref="MetadataSource">MetadataSource</see> object failed.</exception>
		public Port CommonPort
		{
			get
			{
				// IsAmbiguous is true in this class, so this guard and the one in Components throw
				// only if a subclass overrides it to false.
				if (!IsAmbiguous)
				{
					throw new MetadataAnalysisException(new ApplicationException("CommonPort property of MetadataSource"));
				}
				return this.commonPortOfMergingSource;
			}
		}

		/// <summary>
		/// Returns <code>true</code>, if provided metadata is <see cref="NilArrayMetadataSource">null</see>.
		/// </summary>
		internal override bool IsProvidingNilData
		{
			get { return Components.OfType<NilArrayMetadataSource>().Any(); }
		}

		/// <summary>
		/// A list of possible sources of metadata.
		/// </summary>
		/// <exception cref="MetadataAnalysisException">Thrown when an operation on this
		///  <see cref="MetadataSource">MetadataSource</see> failed.</exception>
		internal IList<MetadataSource> Components
		{
			get
			{
				if (!IsAmbiguous)
				{
					throw new MetadataAnalysisException(new ApplicationException("Components property of MetadataSource"));
				}
				return this.components.AsReadOnly();
			}
		}

		internal override bool HasSourceInMacrofilterVariantInput(Macrofilter macrofilter)
		{
			// True when the common port is a start port of a variant of this macrofilter that is
			// visible outside it. Also true when any component's port is a visible start port, of
			// whatever macrofilter.
			if (this.commonPortOfMergingSource is VariantStartPort && this.commonPortOfMergingSource.ParentMacro == macrofilter &&
			    ((VariantStartPort)this.commonPortOfMergingSource).IsVisibleOutsideMacro)
			{
				return true;
			}
			return
				(this.components.Select(source => source.Port).OfType<VariantStartPort>().Where(vsp => vsp.IsVisibleOutsideMacro).
				 Any());
		}

		public override string ToString()
		{
			return "MERGING: " + string.Join(", ", components.Select(c => "(" + c.ToString() + ")")) + ". COMMON PORT: " + commonPortOfMergingSource.FullLocationDescription;
		}

		public override bool Equals(object obj)
		{
			// Matches any metadata source, not only merging ones, whose Port is the same object as
			// this common port.
			MetadataSource other = obj as MetadataSource;
			return other != null &&
			       object.ReferenceEquals(this.Port, other.Port);
		}

		public override int GetHashCode()
		{
			return commonPortOfMergingSource.GetHashCode();
		}

		internal override ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext, MetadataSourceWithContext otherMetadataSourceWithContext,
			ISynchronizationFinder synchroFinder, bool searchinOutsideVariantAllowed, bool nilSourcesSynchronizedWithEverything)
		{
			foreach (var item in this.Components)
			{
				// Skips components whose port belongs to a macrofilter other than the class of the
				// context's instance. When either the port's macro or the context instance is
				// null, the component is still compared.
				if (item.Port.ParentMacro != null && sourceContext.SourceParentInstance != null && !object.ReferenceEquals(item.Port.ParentMacro, sourceContext.SourceParentInstance.MacrofilterClass))
				{
					continue;//port that is not matching this instance
				}
				ArraysSynchronization synchro = synchroFinder.FindArraySourcesSynchronization(new MetadataSourcesComparingData(item, otherMetadataSourceWithContext.Source, sourceContext, otherMetadataSourceWithContext.Context, searchinOutsideVariantAllowed, false));
				// Returns the first result other than Synchronized without checking further
				// components. If every component matches, or all were skipped, the result is
				// Synchronized.
				if (synchro != ArraysSynchronization.Synchronized)
				{
					return synchro;
				}					
			}
			return ArraysSynchronization.Synchronized;			
		}

		protected readonly List<MetadataSource> components;
		protected readonly Port commonPortOfMergingSource;
	}
}
