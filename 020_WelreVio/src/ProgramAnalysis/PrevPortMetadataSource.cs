using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis
{
	/// <summary>
	/// Metadata source which represents source containing metadata of previous 
	/// register that a macrofilter or a filter uses in one of its register variants.
	/// </summary>
	[DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
	internal class PrevPortMetadataSource : SinglePortMetadataSource
	{
		/// <summary>
		/// Registered variant's start port.
		/// </summary>
		private readonly RegisterVariantStartPort registerVariantStartPort;

		/// <summary>
		/// The start port is passed to the base before the null check runs, so the base constructor
		/// sees it even when it is null.
		/// </summary>
		public PrevPortMetadataSource(RegisterVariantStartPort registerVariantStartPort,
		                              MetadataSource innerMetadataSource)
			: base(registerVariantStartPort)
		{
			if (registerVariantStartPort == null)
				throw new System.ArgumentNullException("registerVariantStartPort");
			this.registerVariantStartPort = registerVariantStartPort;
			InnerMetadataSource = innerMetadataSource;
		}

		/// <summary>
		/// Registered variant's start port.
		/// </summary>
		public RegisterVariantStartPort RegisterVariantStartPort { get { return registerVariantStartPort; } }

		/// <summary>
		/// Source of metadata at the input of previous register.
		/// </summary>
		public MetadataSource InnerMetadataSource { get; set; }

		// overridden methods

		internal override bool IsAmbiguous { get { return false; } }

		/// <summary>
		/// The port is taken from the inner source when one exists, so the start port stands only
		/// when nothing feeds the previous register.
		/// </summary>
		internal override Port Port { get { return InnerMetadataSource == null ? registerVariantStartPort : InnerMetadataSource.Port; } }

		internal override IEnumerable<Port> AllPorts
		{
			get
			{
				if (InnerMetadataSource != null)
					return InnerMetadataSource.AllPorts;
				// With no inner source, the start port is the only port this source covers.
				return new Port[] { registerVariantStartPort };
			}
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.Append("PREV REGISTER PORT SOURCE. ");
			if (InnerMetadataSource != null)
			{
				builder.Append("INNER SOURCE: " + InnerMetadataSource);
			}
			else
			{
				builder.Append("PREV PORT: " + registerVariantStartPort.FullLocationDescription);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Equality depends only on the resolved Port, so two sources of different kinds that end
		/// at the same port compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			// ReSharper disable once CanBeReplacedWithTryCastAndCheckForNull
			if (obj is SinglePortMetadataSource || obj is MergingMetadataSource)
			{
				var source = (MetadataSource)obj;
				return ReferenceEquals(Port, source.Port);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes on the same Port as Equals so that equal sources land in one bucket; Port
			// must not be null here.
			return Port.GetHashCode();
		}

		internal override
            bool HasSourceInMacrofilterVariantInput(Macrofilter macrofilter)
        {
            // With no inner source there is nothing upstream, so this answers false.
            return (InnerMetadataSource != null && InnerMetadataSource.HasSourceInMacrofilterVariantInput(macrofilter));
        }
    }
}
