using System;
using System.Xml.Serialization;
using BravaRex;
using BravaRexKit;
using TallaRo.Data.Dialogs;

namespace TallaRo.Data
{
    /// <summary>
    /// An ellipse region of interest, given by the (possibly rotated) box it is inscribed in.
    /// </summary>
    public class Ellipse
    {
        public Rectangle2D Box { get; set; }

        public Ellipse()
        {
        }

        public Ellipse(Rectangle2D box)
        {
            Box = box;
        }
    }

    /// <summary>
    /// Region of interest of a training image: none (the whole image), a rectangle, an ellipse or a
    /// free region. Setting a shape also sets the type; the shapes of the other types are kept.
    /// </summary>
    public class RoiShape : ICloneable, IDisposable
    {
        public enum Type
        {
            None,
            Rectangle,
            Ellipse,
            Region
        }

        private RegionTextSerializer regionData = new RegionTextSerializer();

        public RoiShape() : this(Type.None)
        {
        }

        public RoiShape(Type type)
        {
            CurrentType = type;
        }

        public RoiShape(Rectangle2D rectangle)
        {
            Set(rectangle);
        }

        public Type CurrentType { get; set; }

        public Rectangle2D Rectangle { get; set; }

        public Ellipse EllipseBox { get; set; } = new Ellipse();

        [XmlElement("Region")]
        public RegionTextSerializer RegionData
        {
            get => regionData;
            set => regionData = value;
        }

        /// <summary>
        /// True while no shape is chosen, so the whole image is the ROI.
        /// </summary>
        [XmlIgnore]
        public bool Default => CurrentType == Type.None;

        /// <summary>
        /// The box the ellipse is inscribed in, as the ellipse shapes import it.
        /// </summary>
        [XmlIgnore]
        public Rectangle2D Ellipse => EllipseBox.Box;

        [XmlIgnore]
        public Region Region => regionData.Value;

        /// <summary>
        /// The ROI's serialized XML content, as older configurations hold it under a Shape node.
        /// </summary>
        [XmlIgnore]
        public string Shape
        {
            get
            {
                var doc = new System.Xml.XmlDocument();
                using (var writer = doc.CreateNavigator().AppendChild())
                    new XmlSerializer(typeof(RoiShape)).Serialize(writer, this);
                return doc.DocumentElement.InnerXml;
            }
        }

        public void Set(Rectangle2D rectangle)
        {
            Rectangle = rectangle;
            CurrentType = Type.Rectangle;
        }

        public void Set(Ellipse ellipse)
        {
            EllipseBox = ellipse;
            CurrentType = Type.Ellipse;
        }

        /// <summary>
        /// Takes over the region: it is disposed with the ROI's next region.
        /// </summary>
        public void Set(Region region)
        {
            if (!ReferenceEquals(regionData.Value, region))
                regionData.Value?.Dispose();
            regionData.Value = region;
            CurrentType = Type.Region;
        }

        /// <summary>
        /// Draws the ROI into output as a region of a width x height frame; with no shape chosen it
        /// is the whole frame.
        /// </summary>
        public void Render(int width, int height, Region output)
        {
            switch (CurrentType)
            {
                case Type.None:
                    AVL.CreateRectangleRegion(new Rectangle2D { Width = width, Height = height }, width, height, output);
                    break;
                case Type.Rectangle:
                    AVL.CreateRectangleRegion(Rectangle, width, height, output);
                    break;
                case Type.Ellipse:
                    AVL.CreateEllipseRegion(EllipseBox.Box, width, height, output);
                    break;
                case Type.Region:
                    using (var empty = new Region())
                    {
                        AVL.CreateRectangleRegion(new Rectangle2D(), width, height, empty);
                        AVL.RegionUnion(Region, empty, output);
                    }
                    break;
            }
        }

        /// <summary>
        /// Frees the region; the other shapes hold no native data.
        /// </summary>
        public void Dispose()
        {
            regionData.Value?.Dispose();
            regionData.Value = null;
        }

        /// <summary>
        /// A copy that shares nothing with this ROI; the region is copied as well.
        /// </summary>
        public object Clone()
        {
            var copy = new RoiShape(CurrentType)
            {
                Rectangle = Rectangle,
                EllipseBox = new Ellipse(EllipseBox.Box)
            };
            if (Region != null)
            {
                var region = new Region();
                using (var empty = new Region())
                {
                    AVL.CreateRectangleRegion(new Rectangle2D(), Region.FrameWidth, Region.FrameHeight, empty);
                    AVL.RegionUnion(Region, empty, region);
                }
                copy.regionData.Value = region;
            }
            return copy;
        }
    }
}
