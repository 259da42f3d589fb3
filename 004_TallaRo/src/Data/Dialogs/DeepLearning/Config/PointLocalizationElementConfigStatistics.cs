/*
 * Point localization variant of ElementConfigStatistics; it adds nothing beyond an empty
 * constructor.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	public class PointLocalizationElementConfigStatistics : ElementConfigStatistics
	{
		public PointLocalizationElementConfigStatistics()
		{

		}
	}
}
