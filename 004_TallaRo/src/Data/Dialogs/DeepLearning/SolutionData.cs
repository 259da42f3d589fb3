/*
 * Declares a callback that fills a SolutionData for a given training element through an out
 * parameter.
 */
using System.Windows.Forms.DataVisualization.Charting;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using Image = BravaRex.Image;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public delegate void RequestElementDataDelegate(TrainingElement element, out SolutionData data);
}
