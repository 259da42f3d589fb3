/*
 * Statistics types for rectangle localization elements; the element statistics add a list of
 * trained rectangle objects, empty by default.
 */
using System.Collections.Generic;


namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class RectangleLocalizationElementStatistics : ObjectDetectionElementStatistics
    {
        public List<RectangleObject> Trained { get; set; } = new List<RectangleObject>();
       
    }

    public class RectangleLocalizationElementConfigStatistics : ElementConfigStatistics
    {
    }
}
