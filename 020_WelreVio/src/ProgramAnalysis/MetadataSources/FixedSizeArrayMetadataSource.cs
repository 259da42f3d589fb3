/*
 * Metadata source for an array of known fixed size, or for a size carried by an output port.
 * Equality and hashing use only the stored size, so two sources with the same size are
 * interchangeable.
 */
using System.Collections.Generic;
using System.Diagnostics;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
    [DebuggerDisplay("{port.Name} ({GetType().Name, nq})")]
	internal class FixedSizeArrayMetadataSource : SinglePortMetadataSource
	{
		static FixedSizeArrayMetadataSource()
		{
			PortDummies = new Dictionary<int, FakeMetadataSourcePort>();
		}

		public FixedSizeArrayMetadataSource(int arraySize) : base (GetPort(arraySize))
		{
			this.arraySize = arraySize;
		}

		public FixedSizeArrayMetadataSource(OutputPort arraySizeSource) : base(arraySizeSource)
		{
			// Port-based sources store -1, so Equals treats all of them as equal to one another.
			arraySize = -1;
		}

        public int ArraySize
        {
            get { return arraySize; }
        }

		public override int GetHashCode()
		{
			return this.arraySize;
		}

		public override bool Equals(object obj)
		{
			FixedSizeArrayMetadataSource theOtherSource = obj as FixedSizeArrayMetadataSource;
			return theOtherSource != null &&
			       this.arraySize == theOtherSource.arraySize;
		}

		// A dummy has to exist for each possible arraySize.
		private static FakeMetadataSourcePort GetPort(int arraySize)
		{
			// Reuses the cached fake port, so every source of one size wraps the same port object.
			// A new port is created and stored only on the first request for that size.
			FakeMetadataSourcePort port;
			if (!PortDummies.TryGetValue(arraySize, out port))
			{
				port = new FakeMetadataSourcePort(arraySize);
				PortDummies.Add(arraySize, port);
			}
			return port;
		}

		private static readonly Dictionary<int, FakeMetadataSourcePort> PortDummies;
		readonly int arraySize;
	}
}
