/*
 * Base type for per-element training statistics, carrying an optional score. The XmlInclude list
 * lets XmlSerializer write and read the listed derived kinds through this base type. Clear is
 * empty here for subclasses to override.
 */
using System.Xml.Serialization;
using TallaRo.Data;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [XmlInclude(typeof(SupervisedElementConfigStatistics))]
    [XmlInclude(typeof(ClassificationElementConfigStatistics))]
    [XmlInclude(typeof(UnsupervisedElementConfigStatistics))]
    [XmlInclude(typeof(Unsupervised2ElementConfigStatistics))]
    [XmlInclude(typeof(InstanceSegmentationConfigStatistics))]
    [XmlInclude(typeof(PointLocalizationElementConfigStatistics))]
    [XmlInclude(typeof(RectangleLocalizationElementConfigStatistics))]
    public class ElementConfigStatistics
    {
        public float? Score { get; set; }

        public virtual void Clear()
        {
        }
    }
}
