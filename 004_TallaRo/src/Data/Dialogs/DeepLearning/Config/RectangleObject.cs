/*
 * A training object whose shape is a rectangle, filled from rectangle data and hit-tested through
 * the AVL rectangle test.
 */
using BravaRexKit;
using AVL = BravaRexKit.AVL;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class RectangleObject : TrainingObject
    {
        public BravaRex.Rectangle2D Rectangle { get; set; }
     
        public override TrainingObject Clone()
        {
            // Only these four properties are carried over to the copy.
            return new RectangleObject
            {
                Rectangle = Rectangle,
                Class = Class,
                Score = Score,
                Parent = Parent,
            };
        }

        public override void InitFromTrainingObjectData(TrainingObjectData data)
        {
            // Any other data type, or null, leaves the current rectangle unchanged.
            if (data is RectangleObjectData rectangleObjectData)
            {
                Rectangle = rectangleObjectData.Rectangle;
            }
        }

        internal override bool ContainsPoint(float x, float y)
        {
            AVL.TestPointInRectangle(new BravaRex.Point2D(x, y), Rectangle, out bool contains);
            return contains;
        }
    }
}
