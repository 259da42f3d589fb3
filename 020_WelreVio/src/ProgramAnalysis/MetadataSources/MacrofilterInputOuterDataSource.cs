/*
 * Metadata source wrapping a filter instance input, with the wrapped port exposed again as that
 * input type.
 */
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
	internal class MacrofilterInputOuterDataSource : SinglePortMetadataSource
	{
		public MacrofilterInputOuterDataSource(FilterInstanceInput port) : base(port)
		{
		}

		public FilterInstanceInput FilterInstanceInput { get { return Port as FilterInstanceInput; } }
	}
}
