/*
 * A training object for instance segmentation: ObjectMask holds its shape as a RoiShape plus a
 * bounding rectangle and score, and ObjectMaskData carries a Region used to create or update one.
 * FileName is excluded from XML, so it is not saved with the config and must be assigned again
 * before deploy.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using BravaRex;
using BravaRexKit;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [DebuggerDisplay("Class: {Class} Score: {Score} BoundingRectangle: {BoundingRectangle}")]
    public class ObjectMask : TrainingObject
    {
        public RoiShape Mask { get; set; }

        public Rectangle2D BoundingRectangle { get; set; }

        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>
        /// Clones the mask shape but shares Class and Parent; FileName is not copied.
        /// </summary>
        public override TrainingObject Clone()
        {
            return new ObjectMask()
            {
                Mask = (RoiShape)Mask.Clone(),
                BoundingRectangle = BoundingRectangle,
                Class = Class,
                Score = Score,
                Parent = Parent
            };
        }

        /// <summary>
        /// Parent must be set, since its element is read first. Mask data gives a copy of its
        /// region, so the caller may dispose the data; any other data gives an image-sized region.
        /// </summary>
        public override void InitFromTrainingObjectData(TrainingObjectData data)
        {
            var element = Parent.Element;

            Mask = new RoiShape(RoiShape.Type.Region);
            if (data is ObjectMaskData maskData)
            {
                Mask.Set(new Region(maskData.Region));
            }
            else
            {
                Mask.Set(new Region(element.ImageSize.Width, element.ImageSize.Height));
            }
        }

        /// <summary>
        /// Disposes only the mask; ObjectMaskData disposes its own Region.
        /// </summary>
        public override void Dispose()
        {
            Mask?.Dispose();
        }

        internal override bool ContainsPoint(float x, float y)
        {
            var containsPoint = false;
            AVL.TestPointInRegion(new Point2D(x, y), Mask.Region, out containsPoint);
            return containsPoint;
        }
    }


    public class ObjectMaskData : TrainingObjectData
    {
        public Region Region { get; set; }

        public ObjectMaskData()
        {
            //empty constructor is needed implement serialization
        }

        public ObjectMaskData(Region region)
        {
            Region = region;
        }

        public override void Dispose()
        {
            Region?.Dispose();
        }
    }
}
