/*
 * Element statistics type for classification that adds nothing to ElementConfigStatistics.
 */
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class ClassificationElementConfigStatistics : ElementConfigStatistics
    {
    }
}
