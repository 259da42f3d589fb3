/*
 * Draws a rectangle read from serialized data as an outline on the preview, and counts hits only
 * near its border. LoadData fills the box field, which the bounding box, index location, details
 * text, hit test and drawing all read. The bounding box, hit test and drawing return early while
 * HasNoData is set.
 */
using System;
using System.Drawing;
using TallaRo.Data.Visualization;

namespace WelreVio.Data.ImagePrimitives
{
    internal class BoxPrimitive : BasePrimitive
    {
        private Rectangle box;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Box")
            {
                return false;
            }

            var r = new Garmetra.Reader(data);

            // C# evaluates arguments left to right, so the four integers are read as X, Y, Width
            // and Height in stream order.
            this.box = new Rectangle(r.ReadI32(), r.ReadI32(), r.ReadI32(), r.ReadI32());
            return true;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return new Point(t.TransformX(this.box.Location.X), t.TransformY(this.box.Location.Y));
        }

        protected override string GetDetails()
        {
            return string.Format("X:{0}; Y:{1}; Width:{2}; Height:{3}", this.box.Left, this.box.Top, this.box.Width,
                this.box.Height);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (this.HasNoData)
            {
                return RectangleF.Empty;
            }

            return this.box;
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (this.HasNoData)
            {
                return false;
            }

            // Rejects points more than tolerance outside the box. For box (10,10,20,20) and
            // tolerance 2, any x below 8 or above 32 fails here.
            if (x < this.box.X - tolerance || y < this.box.Y - tolerance || x > this.box.Right + tolerance ||
                y > this.box.Bottom + tolerance)
            {
                // point outside tolerance area
                return false;
            }

            // With the same box the inner rectangle spans 12 to 28. A point such as (20,20) lies
            // inside it and misses, while (11,20) falls in the 4-unit band around the edge and
            // hits.
            if (x >= this.box.X + tolerance && y >= this.box.Y + tolerance && x <= this.box.Right - tolerance &&
                y <= this.box.Bottom - tolerance)
            {
                // point is inside the box but not between inner or outer rectangles
                return false;
            }

            return true;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (this.HasNoData)
            {
                return;
            }

            // Keeps the transformed edges within plus or minus MaxScreenValue, even when the box
            // is heavily zoomed.
            int left = Math.Max(-MaxScreenValue, t.TransformX(this.box.X));
            int top = Math.Max(-MaxScreenValue, t.TransformY(this.box.Y));
            // GDI+ draws an outline one pixel wider and taller than the rectangle, so subtracting
            // 1 from right and bottom keeps the outline inside the transformed area.
            int right = Math.Min(MaxScreenValue, t.TransformX(this.box.Right) - 1);
            int bottom = Math.Min(MaxScreenValue, t.TransformY(this.box.Bottom) - 1);
            var rect = Rectangle.FromLTRB(left, top, right, bottom);
            g.DrawRectangle(color.Pen, rect);
        }
    }
}
