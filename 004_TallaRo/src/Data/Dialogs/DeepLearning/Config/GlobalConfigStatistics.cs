/*
 * Base type for statistics over the whole training set. XmlInclude registers the derived kinds so
 * XmlSerializer can handle them through this base type. Clear is an empty virtual hook.
 */
using System.Xml.Serialization;
using TallaRo.Data;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [XmlInclude(typeof(SupervisedGlobalConfigStatistics))]
    [XmlInclude(typeof(ClassificationGlobalConfigStatistics))]
    [XmlInclude(typeof(UnsupervisedGlobalConfigStatistics))]
    [XmlInclude(typeof(Unsupervised2GlobalConfigStatistics))]
    [XmlInclude(typeof(InstanceSegmentationConfigStatistics))]
    [XmlInclude(typeof(PointLocalizationGlobalConfigStatistics))]
    public class GlobalConfigStatistics
    {
        public virtual void Clear()
        {
        }
    }
}
