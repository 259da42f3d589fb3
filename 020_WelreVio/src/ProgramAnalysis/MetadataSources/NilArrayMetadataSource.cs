/*
 * Metadata source for a nil array. Every instance wraps one shared fake port and reports nil data.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
	internal class NilArrayMetadataSource : SinglePortMetadataSource
	{
		private static readonly Port FakeNilPort = new FakeMetadataSourcePort(-1);

        public NilArrayMetadataSource() : base(FakeNilPort)
		{
		}

		internal override bool IsProvidingNilData
		{
			get { return true; }
		}
	}
}
