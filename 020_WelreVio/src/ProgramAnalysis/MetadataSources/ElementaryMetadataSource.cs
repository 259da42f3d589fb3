/*
 * Plain single-port metadata source that adds nothing to its base.
 */
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
	internal class ElementaryMetadataSource : SinglePortMetadataSource
	{
		public ElementaryMetadataSource(Port port) : base(port)
		{
		}
	}
}
