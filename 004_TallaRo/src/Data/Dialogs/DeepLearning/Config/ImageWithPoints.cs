/*
 * Pairs an image path, which is passed to the base element, with the labelled points marked on
 * that image; each point ties a training class to its location data.
 */
using System.Collections.Generic;
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class ImageWithPoints : CommonElementData
    {
        public class ClassPointPair
        {
            public TrainingClass Class { get; set; }

            public LocationObjectData Data { get; set; }

            public ClassPointPair(TrainingClass @class, LocationObjectData data)
            {
                Class = @class;
                this.Data = data;
            }
        }

        public ImageWithPoints(string path) : base(path)
        {
        }

        /// <summary>
        /// Starts as an empty list, so callers can add points without creating one first.
        /// </summary>
        public List<ClassPointPair> PointsList { get; set; } = new List<ClassPointPair>();
    }
}
