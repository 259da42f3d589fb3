/*
 * Plain holder for a rectangle as training object data; the parameterless constructor leaves
 * Rectangle at its default value.
 */
using AVL = BravaRexKit.AVL;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class RectangleObjectData : TrainingObjectData
    {
        public BravaRex.Rectangle2D Rectangle { get; set; }

        public RectangleObjectData()
        {
        }

        public RectangleObjectData(BravaRex.Rectangle2D rectangle)
        {
            Rectangle = rectangle;
        }
    }
}
