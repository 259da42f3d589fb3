/*
 * Holds a list of classified rectangles, each shown as a rectangle plus a text label with its
 * class name and score. LoadData rebuilds two lists in step, so rectangles[i] and labels[i] always
 * come from the same item, and Draw relies on that pairing. Bounding box, hit test and drawing
 * delegate to the nested primitives. Drawing gives every class name its own color.
 */
namespace WelreVio.Data.ImagePrimitives
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using TallaRo;
    using TallaRo.Data.Visualization;
    using BravaRex;

    internal class ClassifiedRectangleArrayPrimitive : BasePrimitive
    {
        private readonly List<ClassifiedRectanglePrimitive> rectangles = new List<ClassifiedRectanglePrimitive>();
        private readonly List<ClassifiedRectanglePrimitiveLabel> labels = new List<ClassifiedRectanglePrimitiveLabel>();

        private class ClassifiedRectanglePrimitive : RectanglePrimitive
        {
            /// <summary>
            /// Built directly from a decoded item rather than through LoadData, so it sets the
            /// rectangle and clears HasNoData itself to become drawable and hit-testable.
            /// </summary>
            public ClassifiedRectanglePrimitive(ClassifiedRectangle classifiedRectangle)
            {
                this.ClassifiedRectangle = classifiedRectangle;
                this.SetRectangle(classifiedRectangle.Rectangle);
                this.HasNoData = false;
            }

            public ClassifiedRectangle ClassifiedRectangle { get; }
        }

        private class ClassifiedRectanglePrimitiveLabel : StringLabelPrimitive
        {
            private readonly ClassifiedRectangle classifiedRectangle;

            public ClassifiedRectanglePrimitiveLabel(ClassifiedRectangle classifiedRectangle)
            {
                this.classifiedRectangle = classifiedRectangle;

                Rectangle2D rectangle = classifiedRectangle.Rectangle;
                // The label has the class name on one line and, below it, the score as a
                // percentage with one decimal; a score of 0.873 shows as "87.3%".
                string annotation = $"{classifiedRectangle.ClassName}{Environment.NewLine}{classifiedRectangle.Score * 100:F1}%";
                // Anchors the label at the rectangle's X and Y.
                this.SetLabel(annotation, rectangle.X, rectangle.Y);
                this.HasNoData = false;
            }
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            // Returns false for any other type name, or when the root type is not a list.
            if (type.Name != "ClassifiedRectangleArray" ||
                type.GetRootType().Kind != Garmetra.TypeKind.LIST)
            {
                return false;
            }

            var classifiedRectTab = new List<ClassifiedRectangle>();

            BravaRex.Garmetra.Convert.ToClassifiedRectangleList(new IntPtr(data), true, classifiedRectTab);

            // Both lists are cleared after the conversion call, so reloading replaces the previous
            // items rather than appending to them.
            this.rectangles.Clear();
            this.labels.Clear();

            foreach (var classifiedRect in classifiedRectTab)
            {
                var rectanglePrimitive = new ClassifiedRectanglePrimitive(classifiedRect);
                this.rectangles.Add(rectanglePrimitive);

                ClassifiedRectanglePrimitiveLabel labelPrimitive = new ClassifiedRectanglePrimitiveLabel(classifiedRect);
                this.labels.Add(labelPrimitive);
            }

            return true;
        }

        protected override RectangleF ComputeBoundingBox()
        {
            RectangleF boundingBox = RectangleF.Empty;

            // Starts the union from the first label's box when there is one; with no labels it
            // starts from Empty.
            if (this.labels.Any())
            {
                boundingBox = this.labels[0].GetBoundingBox();
            }

            foreach (var label in this.labels)
            {
                boundingBox = Geometry.UnionRect(boundingBox, label.GetBoundingBox());
            }

            foreach (var rectangle in this.rectangles)
            {
                boundingBox = Geometry.UnionRect(boundingBox, rectangle.GetBoundingBox());
            }

            return boundingBox;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            RectangleF boundingBox = this.ComputeBoundingBox();
            // Uses the top-left corner of the combined box of all rectangles and labels.
            return t.Transform(boundingBox.Location);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            // Hits when any rectangle or any label is hit.
            return this.rectangles.Any(r => r.HitTest(x, y, tolerance)) || this.labels.Any(l => l.HitTest(x, y, tolerance));
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            var rects = new List<Tuple<ClassifiedRectanglePrimitive, ClassifiedRectanglePrimitiveLabel>>();

            for (int i = 0; i < this.rectangles.Count; i++)
            {
                rects.Add(Tuple.Create(this.rectangles[i], this.labels[i]));
            }

            // GroupBy keeps groups in the order each class first appears and keeps item order
            // within a group. With classes A, B, A, the two A items are drawn in the first color
            // and B in the next.
            var groupByClass = rects.GroupBy(r => r.Item1.ClassifiedRectangle.ClassName);

            foreach (var group in groupByClass)
            {
                foreach (var obj in group)
                {
                    obj.Item1.DrawPrimitive(g, color, t);
                    obj.Item2.DrawPrimitive(g, color, t);
                }

                // Advances the color once per class, after all of that class's rectangles and
                // labels have been drawn with the same color.
                color.MoveToNextColor();
            }
        }
    }
}
