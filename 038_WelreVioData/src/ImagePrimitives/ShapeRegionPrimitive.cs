/*
 * Wraps a tagged union of shapes: the first 32 bits select a member, and the data after them loads
 * into a child primitive of the matching kind. The child is kept while the selected member stays
 * the same and is replaced when it changes. Info, details, index location, bounding box, hit
 * testing and drawing all forward to the child.
 */
using System;
using TallaRo.Data.Visualization;
using Garmetra;

namespace WelreVio.Data.ImagePrimitives
{
    internal class ShapeRegionPrimitive : BasePrimitive
    {
        private BasePrimitive shapePrimitive;
        /// <summary>
        /// Index of the union member the child was created for. It is -1 before any load, so the
        /// first load always creates a child.
        /// </summary>
        private int currentType = -1;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* pointer)
        {
            if (type.Name != "ShapeRegion")
            {
                return false;
            }
            // The union tag is read as a 32-bit integer from the start of the data; the member's
            // data starts 4 bytes later.
            int num = *(int*)pointer;
            UnionType asUnionType = type.GetRootType().asUnionType();
            if (currentType != num || shapePrimitive == null)
            {
                // The old child is disposed before it is replaced.
                shapePrimitive?.Dispose();
                shapePrimitive = CreateShapePrimitive(asUnionType, num);
                currentType = num;
            }
            ZENLEVIO.Common.PortStreamRef streamInfo = ZENLEVIO.Common.PortStreamRef.FromStream(asUnionType.GetType(currentType), new IntPtr(pointer + 4));
            return shapePrimitive.SetData(streamInfo);
        }

        /// <summary>
        /// Maps the member's type name to a filled shape or region primitive. A null union, an
        /// index out of range or a name not listed here throws InvalidOperationException.
        /// </summary>
        private static BasePrimitive CreateShapePrimitive(UnionType type, int index)
        {
            if (type != null && index >= 0 && index < type.TypeCount)
            {
                switch (type.GetTypeName(index))
                {
                    case "Rectangle2D":
                        return new FilledRectanglePrimitive();
                    case "Circle2D":
                        return new FilledCirclePrimitive();
                    case "Path":
                        return new FilledPathPrimitive();
                    case "Region":
                        return new RegionPrimitive();
                    case "Ring2D":
                        return new Ring2DPrimitive();
                    case "Ellipse2D":
                        return new Ellipse2DPrimitive();
                }
            }
            throw new InvalidOperationException("Invalid ShapeRegion union type state.");
        }

        public override PrimitiveMode Mode => PrimitiveMode.ImageLike;

        public override string GetInfo() => shapePrimitive == null ? string.Empty : shapePrimitive.GetInfo();

        /// <summary>
        /// Null when no child exists.
        /// </summary>
        protected override string GetDetails() => shapePrimitive?.GetExtendedInfo();

        public override System.Drawing.Point GetIndexLocation(PreviewTransform t, System.Drawing.RectangleF clip) => shapePrimitive?.GetIndexLocation(t, clip) ?? System.Drawing.Point.Empty;

        protected override System.Drawing.RectangleF ComputeBoundingBox()
        {
            return shapePrimitive == null ? System.Drawing.RectangleF.Empty : shapePrimitive.GetBoundingBox();
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData || shapePrimitive == null)
                return false;
            return shapePrimitive.HitTest(x, y, tolerance);
        }

        protected override void Draw(System.Drawing.Graphics g, ColorSource color, PreviewTransform t)
        {
            if (shapePrimitive != null)
            {
                shapePrimitive.DrawPrimitive(g, color, t);
            }
        }
    }
}
