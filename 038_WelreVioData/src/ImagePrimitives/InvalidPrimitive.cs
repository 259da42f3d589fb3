/*
 * Represents a primitive that holds only an error message. It accepts no data, has an empty
 * bounding box and index location, reports no hit and draws nothing, while GetInfo returns the
 * message for display.
 */
using System;
using System.Drawing;
using TallaRo.Data.Visualization;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class InvalidPrimitive : BasePrimitive
    {
        public InvalidPrimitive(string message)
        {
            ErrorMessage = message;
        }

        public string ErrorMessage
        {
            get;
            private set;
        }

        public override string GetInfo()
        {
            return ErrorMessage;
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            // Every type is rejected, so loading never changes this primitive.
            return false;
        }

        protected override RectangleF ComputeBoundingBox()
        {
            return Rectangle.Empty;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return Point.Empty;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            return false;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
        }
    }
}
