/*
 * Shows a borderless tooltip window with an arrow on one side that points at a given point.
 * ArrowHint owns a private ArrowForm and forwards direction and position to it. The form measures
 * its document with ToolTipRenderer and sizes itself around the content, adding padding and arrow
 * width. It keeps Location and PointedLocation in step: setting either one recomputes the other,
 * and each size change moves the window so the arrow tip stays on the same point. Painting fills
 * and outlines the arrow polygon, then draws the document inside the shape rectangle.
 */
using System.Windows.Forms;
using TallaRo.Drawing;
using System.Drawing;
using System;
using System.Collections.Generic;

namespace TallaRo.Controls
{
    internal class ArrowHint : IDisposable
    {
        bool isDisposed;
        readonly ArrowForm form;

        /// <summary>
        /// The form is disposed at most once; a call with disposing false does nothing.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (isDisposed || !disposing) return;

            isDisposed = true;

            // dispose managed resources
            form.Dispose();
        }

        private class ArrowForm : Form
        {
            readonly ToolTipDocument document;
            /// <summary>
            /// Passed unchanged to ToolTipRenderer, both for measuring and for drawing.
            /// </summary>
            readonly KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[] images;
            ArrowDirection? direction;
            Point pointedLocation;

            public int ArrowWidth { get; }

            /// <summary>
            /// When false, the arrow's base spans the whole side it sits on. When true and the side
            /// is wide enough, the base is limited to twice ArrowWidth, centred on the side.
            /// </summary>
            public bool KeepArrowSize { get; set; } = false;

            public ArrowDirection? Direction
            {
                get => direction;
                set
                {
                    // Changing the direction changes which dimension holds the arrow, so the
                    // window is resized and re-anchored only on a real change.
                    if (direction != value)
                    {
                        direction = value;
                        OnDirectionChanged();
                    }
                }
            }

            public Rectangle ShapeRect => Rectangle.FromLTRB(ShapeLeft, ShapeTop, ShapeRight, ShapeBottom);
            /// <summary>
            /// The side that carries the arrow is inset by ArrowWidth; the others are inset by 1
            /// pixel so the outline stays inside the window. Example: Width 200, Direction Right,
            /// ArrowWidth 20 gives ShapeLeft 1 and ShapeRight 180.
            /// </summary>
            public int ShapeTop => Direction == ArrowDirection.Up ? ArrowWidth : 1;
            public int ShapeBottom => Height - (Direction == ArrowDirection.Down ? ArrowWidth : 1);
            public int ShapeLeft => Direction == ArrowDirection.Left ? ArrowWidth : 1;
            public int ShapeRight => Width - (Direction == ArrowDirection.Right ? ArrowWidth : 1);

            public Point PointedLocation
            {
                get => pointedLocation;
                set
                {
                    // This equality check ends the loop with OnLocationChanged. Setting Location
                    // recomputes PointedLocation from it, and GetPointedPosition exactly undoes
                    // GetLocation, so the second pass sees an equal value and stops.
                    if (pointedLocation != value)
                    {
                        pointedLocation = value;
                        Location = GetLocation(value);
                    }
                }
            }

            /// <summary>
            /// Returns where the arrow tip lies for a given top-left corner: the middle of the
            /// arrow's side. With no direction, the corner itself is returned.
            /// </summary>
            Point GetPointedPosition(Point windowLocation)
            {
                if (Direction == ArrowDirection.Left)
                {
                    return new Point(windowLocation.X, windowLocation.Y + Size.Height / 2);
                }
                
                if (Direction == ArrowDirection.Right)
                {
                    return new Point(windowLocation.X + Size.Width, windowLocation.Y + Size.Height / 2);
                }
                
                if (Direction == ArrowDirection.Up)
                {
                    return new Point(windowLocation.X + Size.Width / 2, windowLocation.Y);
                }
                
                if (Direction == ArrowDirection.Down)
                {
                    return new Point(windowLocation.X + Size.Width / 2, windowLocation.Y + Size.Height);
                }

                return windowLocation;
            }

            /// <summary>
            /// Inverse of GetPointedPosition. Example: Direction Down, Size 200x100, tip at
            /// (500,400) gives a window at (400,300).
            /// </summary>
            Point GetLocation(Point pointedLocation)
            {
                if (Direction == ArrowDirection.Left)
                {
                    return new Point(pointedLocation.X, pointedLocation.Y - Size.Height / 2);
                }

                if (Direction == ArrowDirection.Right)
                {
                    return new Point(pointedLocation.X - Size.Width, pointedLocation.Y - Size.Height / 2);
                }

                if (Direction == ArrowDirection.Up)
                {
                    return new Point(pointedLocation.X - Size.Width / 2, pointedLocation.Y);
                }

                if (Direction == ArrowDirection.Down)
                {
                    return new Point(pointedLocation.X - Size.Width / 2, pointedLocation.Y - Size.Height);
                }

                return pointedLocation;
            }

            void OnDirectionChanged()
            {
                // Setting the minimum and maximum to the same size pins the window at the measured
                // size. Moving it afterwards keeps the tip where it was.
                MaximumSize = MinimumSize = Size = GetSize();
                Location = GetLocation(PointedLocation);
            }

            /// <summary>
            /// Keeps PointedLocation in step when Location changes from anywhere else.
            /// </summary>
            protected override void OnLocationChanged(EventArgs e)
            {
                base.OnLocationChanged(e);
                PointedLocation = GetPointedPosition(Location);
            }

            /// <summary>
            /// Measures the document with a DPI-rescaled width limit of 500, then adds padding and
            /// the arrow. Example: content 300x80 with padding 10 gives 320x100, and a Left arrow
            /// of 20 makes it 340x100. With no direction, 2 pixels are added for the 1-pixel border
            /// on each side.
            /// </summary>
            Size GetSize()
            {
                Size size;
                using (var g = CreateGraphics())
                    size = ToolTipRenderer.Measure(g, document, Font, HighDPIHelper.Rescale(500), false, images);

                size.Width += Padding.Horizontal;
                size.Height += Padding.Vertical;
                if (Direction == ArrowDirection.Left || Direction == ArrowDirection.Right)
                    size.Width += ArrowWidth;
                else if (Direction == ArrowDirection.Up || Direction == ArrowDirection.Down)
                    size.Height += ArrowWidth;
                else if (Direction == null)
                {
                    size.Height += 2;
                    size.Width += 2;
                }

                return size;
            }

            public ArrowForm(ToolTipDocument document, Font font, int arrowWidth, int padding, Point pointedPosition,
                ArrowDirection? direction, params KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[] images)
            {
                this.document = document;
                this.images = images;

                AllowDrop = true;

                FormBorderStyle = FormBorderStyle.None;
                // Because BackColor matches TransparencyKey, everything outside the painted
                // polygon, such as the corners beside the arrow, is see-through.
                AllowTransparency = true;
                TransparencyKey = SystemColors.AppWorkspace;
                BackColor = SystemColors.AppWorkspace;
                ShowInTaskbar = false;
                // Manual placement makes the window open at the computed Location instead of a
                // position chosen by the system.
                StartPosition = FormStartPosition.Manual; // important!

                SuspendLayout();

                Font = font;
                Padding = new Padding(padding);
                ArrowWidth = arrowWidth;
                // Font, Padding and ArrowWidth must be set before this, because a change of
                // direction measures the size using all three.
                Direction = direction;

                // Sized again here because a null direction leaves the setter without a change, so
                // it does not size the window.
                MaximumSize = MinimumSize = Size = GetSize();
                // Set after sizing so GetLocation offsets from the final size.
                PointedLocation = pointedPosition;

                ResumeLayout(false);
                PerformLayout();
            }

            /// <summary>
            /// Walks the shape clockwise from its top-left corner and inserts the arrow vertices on
            /// the edge that matches Direction. The tip lies 1 pixel inside the window edge.
            /// Example: Up with a ShapeRect width of 200, ArrowWidth 20 and KeepArrowSize true puts
            /// the base from centre-20 to centre+20.
            /// </summary>
            List<Point> GetArrowShapePoints()
            {
                var points = new List<Point>();
                points.Add(new Point(ShapeLeft, ShapeTop));

                if (Direction == ArrowDirection.Up)
                {
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Width / 2)
                        points.Add(new Point(ShapeLeft + ShapeRect.Width / 2 - ArrowWidth, ShapeTop));
                    points.Add(new Point(ShapeLeft + ShapeRect.Width / 2, 1));
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Width / 2)
                        points.Add(new Point(ShapeLeft + ShapeRect.Width / 2 + ArrowWidth, ShapeTop));
                }

                points.Add(new Point(ShapeRight, ShapeTop));
                if (Direction == ArrowDirection.Right)
                {
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Height / 2)
                        points.Add(new Point(ShapeRight, ShapeTop + ShapeRect.Height / 2 - ArrowWidth));
                    points.Add(new Point(Width - 1, ShapeTop + ShapeRect.Height / 2));
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Height / 2)
                        points.Add(new Point(ShapeRight, ShapeTop + ShapeRect.Height / 2 + ArrowWidth));
                }

                points.Add(new Point(ShapeRight, ShapeBottom));
                if (Direction == ArrowDirection.Down)
                {
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Width / 2)
                        points.Add(new Point(ShapeLeft + ShapeRect.Width / 2 + ArrowWidth, ShapeBottom));
                    points.Add(new Point(ShapeLeft + ShapeRect.Width / 2, Height - 1));
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Width / 2)
                        points.Add(new Point(ShapeLeft + ShapeRect.Width / 2 - ArrowWidth, ShapeBottom));
                }

                points.Add(new Point(ShapeLeft, ShapeBottom));
                if (Direction == ArrowDirection.Left)
                {
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Height / 2)
                        points.Add(new Point(ShapeLeft, ShapeTop + ShapeRect.Height / 2 + ArrowWidth));
                    points.Add(new Point(1, ShapeTop + ShapeRect.Height / 2));
                    if (KeepArrowSize && ArrowWidth < ShapeRect.Height / 2)
                        points.Add(new Point(ShapeLeft, ShapeTop + ShapeRect.Height / 2 - ArrowWidth));
                }

                return points;
            }

            /// <summary>
            /// A size change from any source, such as new content or a new direction, re-anchors
            /// the window on the tip.
            /// </summary>
            protected override void OnSizeChanged(EventArgs e)
            {
                base.OnSizeChanged(e);
                Location = GetLocation(PointedLocation);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                e.Graphics.FillPolygon(Brushes.LightYellow, GetArrowShapePoints().ToArray());
                e.Graphics.DrawPolygon(Pens.Black, GetArrowShapePoints().ToArray());

                // The content area is the shape rectangle shrunk by the padding, keeping one extra
                // pixel in each dimension. Example: width 318 with padding 10 gives 299.
                var contentRect = ShapeRect;
                contentRect.X += Padding.Left;
                contentRect.Y += Padding.Top;
                contentRect.Width -= Padding.Horizontal - 1;
                contentRect.Height -= Padding.Vertical - 1;
                ToolTipRenderer.Draw(e.Graphics, document, Font, contentRect, false, images);
            }
        }

        /// <summary>
        /// Changing this resizes the window and keeps the arrow tip in place.
        /// </summary>
        public ArrowDirection? Direction
        {
            get => form.Direction;
            set => form.Direction = value;
        }

        /// <summary>
        /// The point the arrow tip touches; setting it moves the window.
        /// </summary>
        public Point Position
        {
            get => form.PointedLocation;
            set => form.PointedLocation = value;
        }

        /// <summary>
        /// Exposes the underlying window to callers.
        /// </summary>
        public Form Form => form;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The arrow width of 20 and padding of 10 are rescaled for DPI before the window is built.
        /// </summary>
        public ArrowHint(ToolTipDocument document, Font font, Point initialPosition, ArrowDirection? direction,
            params KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[] images)
        {
            form = new ArrowForm(document, font, HighDPIHelper.Rescale(20), HighDPIHelper.Rescale(10), initialPosition,
                direction, images);
        }

        /// <summary>
        /// Shows the window at the position already computed from the initial point.
        /// </summary>
        public void Show()
        {
            form.Show();
        }
    }
}
