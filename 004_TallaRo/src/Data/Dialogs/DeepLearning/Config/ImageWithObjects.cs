/*
 * Pairs an image path, passed to the base element data, with a list of annotated objects, each a
 * training class plus shape data of type T; the rectangle variant fixes T to rectangle data.
 */
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class ImageWithObjects<T> : CommonElementData
    {
        public class ClassObjectsPair<T2>
        {
            public TrainingClass Class { get; set; }

            public T2 Data { get; set; }

            public ClassObjectsPair(TrainingClass @class, T2 data)
            {
                Class = @class;
                Data = data;
            }
        }

        public List<ClassObjectsPair<T>> ObjectsList { get; } = new List<ClassObjectsPair<T>>();

        public void AddObject(T data, TrainingClass @class)
        {
            // Each call appends a new pair, so duplicates are kept and the order of adding is
            // preserved.
            ObjectsList.Add(new ClassObjectsPair<T>(@class, data));
        }

        public ImageWithObjects(string path) : base(path)
        {
        }
    }

    public class ImageWithRectangles : ImageWithObjects<RectangleObjectData>
    {
        public ImageWithRectangles(string path) : base(path)
        {
        }
    }
}
