/*
 * A training object for one labelled point. It copies its location from LocationObjectData and
 * counts a position as hitting it when that position is less than 2 pixels away.
 */
using BravaRex;
using System;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// This class is used for serialization, so it must have default constructor and
    /// serializable properties and fields.
    /// </summary>
    public class LocationObject : TrainingObject
    {
        public Location Point { get; set; }

        public override TrainingObject Clone()
        {
            return new LocationObject { Point = Point, Class = Class, Score = Score, Parent = Parent };
        }

        public override void InitFromTrainingObjectData(TrainingObjectData data)
        {
            // Data of any other type leaves Point as it was.
            if (data is LocationObjectData loc)
                this.Point = loc.Location;
        }

        public bool IsTooNear(Location position)
        {
            double d = Math.Sqrt((position.X - Point.X) * (position.X - Point.X)
                + (position.Y - Point.Y) * (position.Y - Point.Y));
            // Euclidean distance test. Against a point at (10,10), position (11,11) gives about
            // 1.414 and returns true, while (12,10) gives exactly 2 and returns false.
            return (float)d < 2;
        }

        internal override bool ContainsPoint(float x, float y)
        {
            // The int casts truncate toward zero before the distance test, so 3.9 becomes 3.
            return IsTooNear(new Location((int)x, (int)y));
        }
    }
}
