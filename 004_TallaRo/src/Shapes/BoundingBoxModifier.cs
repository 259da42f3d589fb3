/*
 * Resizes and rotates shapes that expose a rotatable bounding rectangle (IBoxBoundable) through
 * nine handles: eight on the outline, numbered clockwise from the top-left corner, plus a rotator
 * above the top edge. The box field caches the shape's rectangle and is refreshed in
 * OnShapeChanged and OnCurrentShapeModified. GetControllers and GetCorners derive handle and
 * outline positions from that field. MouseDown must run before a drag because it caches
 * currentCenter, the rotation pivot and the anchor for Ctrl-centred resizing. SetCurrentController
 * turns each dragged point into a new rectangle written back to the shape, and Paint draws the
 * outline, the rotator stem and the handles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using WelreVio.Drawing;
using AVLType = BravaRex.Rectangle2D;


namespace TallaRo.Shapes
{
    public class BoundingBoxModifier : ShapeModifier
    {
        #region Modifier-specific properties

        /// <summary>
        /// Says which box edges a handle moves. Corner handles combine two flags; for example,
        /// TopRight is Top | Right.
        /// </summary>
        [Flags]
        private enum ControllerChangeAbility
        {
            Left = 0x01,
            Top = 0x02,
            Right = 0x04,
            Bottom = 0x08
        }
        /// <summary>
        /// Recomputed from the cached box on every read, so it follows the last rectangle taken
        /// from the shape.
        /// </summary>
        public override System.Drawing.PointF[] Controllers
        {
            get { return GetControllers(); }
        }
        #endregion
        #region Controller indexes

        /// <summary>
        /// Indexes 0–7 run clockwise around the box, so adding 4 modulo 8 gives the opposite
        /// handle. Rotator (8) lies outside that ring and gets no edge flags.
        /// </summary>
        public const int TopLeft = 0;
        public const int Top = 1;
        public const int TopRight = 2;
        public const int Right = 3;
        public const int BottomRight = 4;
        public const int Bottom = 5;
        public const int BottomLeft = 6;
        public const int Left = 7;
        public const int Rotator = 8;

        #endregion

        #region Modifier-specific fields

        // stores the original shape
        private AVLType box; 

        // point used to transform controllers
        private PointF currentCenter;

        /// <summary>
        /// rotateCursorOffset is the rotator's distance above the top edge's midpoint in box-local
        /// units. A rotation drag changes it so the handle tracks the cursor.
        /// rotateCursorOffsetInitial holds the default restored on mouse up.
        /// </summary>
        private float rotateCursorOffset;
        private float rotateCursorOffsetInitial;

        #endregion
        #region Modifier-specific members

        private IBoxBoundable BoxBoundableShape
        {
            get { return Shape as IBoxBoundable; }
        }
        /// <summary>
        /// Aspect ratio is forced when the shape requires it. When the shape only supports it, the
        /// ratio is kept while Shift is held. Without an IBoxBoundable shape it is never kept.
        /// </summary>
        private bool KeepRatio
        {
            get
            {
                if (BoxBoundableShape == null) return false;
                if (BoxBoundableShape.RatioRelation == RatioConstraint.Required) return true;
                if (BoxBoundableShape.RatioRelation.HasFlag(RatioConstraint.Supported) &&
                    ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)) return true;
                return false;
            }
        }
        /// <summary>
        /// While Ctrl is held, resizing is symmetric about currentCenter: the opposite edge moves
        /// by the same amount as the dragged edge.
        /// </summary>
        private bool KeepCentered
        {
            get { return ((Control.ModifierKeys & Keys.Control) == Keys.Control); }
        }

        #endregion
        #region Shape-specific constructors
        /// <summary>
        /// Ordered by 45° sector starting from the horizontal direction. GetCursorAt indexes it
        /// with the sector number modulo 4, so opposite directions share a cursor.
        /// </summary>
        System.Windows.Forms.Cursor[] cursorsStar = { Cursors.SizeWE, Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW };

        /// <summary>
        /// The rotator offset is scaled from Display.PointNeighbourhood, so it is recomputed now
        /// and on every ScaleChanged event.
        /// </summary>
        public BoundingBoxModifier(IDisplay display, ShapesManager shapesManager)
            : base(display, shapesManager)
        {
            UpdateRotateCursorOffset();
            display.ScaleChanged += Display_ScaleChanged;
        }

        /// <summary>
        /// Resets both the live and the default rotator offset to 5 × Display.PointNeighbourhood.
        /// Any offset changed by a rotation in progress is discarded.
        /// </summary>
        private void UpdateRotateCursorOffset()
        {
            rotateCursorOffset= rotateCursorOffsetInitial = 5*Display.PointNeighbourhood;
            
        }

        private void Display_ScaleChanged(object sender, EventArgs e)
        {
            UpdateRotateCursorOffset();
        }
        #endregion
        #region Modifier-specific methods

        /// <summary>
        /// Builds the flags from overlapping index ranges. Index 2 (TopRight) falls in both the 0–2
        /// and 2–4 ranges and gets Top | Right. Index 0 is added to Left explicitly because the
        /// ring wraps from 7 back to 0. Index 8 gets no flags.
        /// </summary>
        private ControllerChangeAbility GetChangeAbility(int controllerIndex)
        {
            var ret = (ControllerChangeAbility)0;
            if ((controllerIndex >= TopLeft) && (controllerIndex <= TopRight)) ret |= ControllerChangeAbility.Top;
            if ((controllerIndex >= TopRight) && (controllerIndex <= BottomRight)) ret |= ControllerChangeAbility.Right;
            if ((controllerIndex >= BottomRight) && (controllerIndex <= BottomLeft)) ret |= ControllerChangeAbility.Bottom;
            if (((controllerIndex >= BottomLeft) && (controllerIndex <= Left)) || (controllerIndex == TopLeft)) ret |= ControllerChangeAbility.Left;
            return ret;
        }
        /// <summary>
        /// Reflects index across the axis through handle mirror by adding twice the clockwise
        /// distance to it. With mirror 1 (Top), index 0 becomes (0 + 1·2) % 8 = 2 (TopRight) and 4
        /// becomes (4 + 5·2) % 8 = 6 (BottomLeft), which swaps left and right. With mirror 3
        /// (Right), index 1 becomes 5, which swaps top and bottom.
        /// </summary>
        private int GetMirroredIndex(int index, int mirror)
        {
            return (index + (mirror - index + 8) % 8 * 2) % 8;
        }
        /// <summary>
        /// Gets the local coordinate-space points of the controllers 
        /// </summary>
        protected System.Drawing.PointF[] GetControllers()
        {
            // The points are first laid out in the box's own frame: TopLeft at (0,0), x along the
            // width and y along the height. The rotator sits rotateCursorOffset above the Top
            // handle, at negative y.
            System.Drawing.PointF[] pts = new System.Drawing.PointF[9];
            using (var transform = new Matrix())
            {
                pts[TopLeft] = System.Drawing.PointF.Empty;
                pts[Top] = new System.Drawing.PointF(box.Width / 2.0f, 0.0f);
                pts[TopRight] = new System.Drawing.PointF(box.Width, 0.0f);
                pts[Right] = new System.Drawing.PointF(box.Width, box.Height / 2.0f);
                pts[BottomRight] = new System.Drawing.PointF(box.Width, box.Height);
                pts[Bottom] = new System.Drawing.PointF(box.Width / 2.0f, box.Height);
                pts[BottomLeft] = new System.Drawing.PointF(0.0f, box.Height);
                pts[Left] = new System.Drawing.PointF(0.0f, box.Height / 2.0f);
                pts[Rotator] = new System.Drawing.PointF(box.Width / 2.0f, -rotateCursorOffset);

                // Matrix operations prepend by default, so the points are rotated by box.Angle in
                // degrees about the local origin first, then moved to box.Origin. The result is in
                // shape space, with box.Origin as the rotated top-left corner.
                transform.Translate(box.Origin.X, box.Origin.Y);
                transform.Rotate(box.Angle);
                transform.TransformPoints(pts);
            }

            return pts;
        }
        #endregion
        #region Overriden base members
        /// <summary>
        /// The rotator is reported unavailable for shapes that cannot rotate. Other handles keep
        /// the base state.
        /// </summary>
        public override ControllerState GetControllerState(int index)
        {
            if (index == Rotator && BoxBoundableShape != null && !BoxBoundableShape.CanRotate) return ControllerState.Unavailable;
            return base.GetControllerState(index);
        }

        public override Cursor GetCursorAt(System.Drawing.PointF location)
        {
            if (BoxBoundableShape == null)
                return base.GetCursorAt(location);

            int index = GetControllerIndexAtLocation(location);
            if (BoxBoundableShape.CanRotate && (index == Rotator))
                return Studio.Cursors.Rotate;
            if (index != -1)
            {
                // Each handle's outward direction is (index − 3) × 45° from the Right handle. The
                // box angle and the display's coordinate-system angle are added, plus a 22.5°
                // offset that centres each direction in its sector. With no rotation, Right gives
                // π/8, which is sector 0, SizeWE. Left gives 9π/8, sector 4, which % 4 folds onto
                // SizeWE as well.
                double angle = Math.PI/8 + ((index - 3)%8)*Math.PI/4 + (BoxBoundableShape.BoundingRectangle.Angle+this.Display.CoordinateSystem.Angle)*Math.PI/180;
                angle = Geometry.NormalizeAngle(angle);
                return cursorsStar[((int)Math.Floor(angle / (Math.PI / 4.0))) % 4];                
            }
            return base.GetCursorAt(location);
        }
        /// <summary>
        /// Called with the dragged point in shape space. It returns without effect when the shape
        /// is not IBoxBoundable and throws when no handle is selected. Resize handles are handled
        /// in a frame centred on the box with its rotation removed; the rotator sets a new angle
        /// about currentCenter. In both cases one new rectangle is written to the shape.
        /// </summary>
        public override void SetCurrentController(System.Drawing.PointF value)
        {
            if (BoxBoundableShape == null) return;

            // sanity check
            if (CurrentControllerIndex < 0) throw new ApplicationException("Cannot change controller. Unknown controller index.");

            // Start from the current box so that any component a branch leaves alone, such as the
            // angle during a resize, is written back unchanged.
            var rect = new AVLType(box.X, box.Y, box.Angle, box.Width, box.Height);
            float x = box.X;
            float y = box.Y;
            float angle = box.Angle;
            float width = box.Width;
            float height = box.Height;

            if (CurrentControllerIndex != Rotator)
            {
                // With Ctrl held, the centre fixed at MouseDown is used so the box cannot drift
                // during the drag. Otherwise the centre of the current box is used.
                PointF center = KeepCentered ? currentCenter : GetBoxCenter(box);

                // get point in local coordinates:
                PointF locationInBoxSpace;
                // Prepended order means the point is first translated by −center, then rotated by
                // −angle. The result is the cursor relative to the box centre, with box edges
                // parallel to the axes.
                using (var transform = new Matrix())
                {
                    transform.Rotate(-box.Angle);
                    transform.Translate(-center.X, -center.Y);

                    var pts = new[] { value };
                    transform.TransformPoints(pts);

                    locationInBoxSpace = pts[0];
                }

                //Get controller-based modifier
                var origin = new PointF(-box.Width / 2.0f, -box.Height / 2.0f);
                // In this frame the top-left corner starts at (−w/2, −h/2). origin and size are
                // edited into the new box, which is still expressed relative to the old centre.
                var size = new SizeF(box.Width, box.Height);
                bool lMirrored = false;
                bool tMirrored = false;
                bool ratioChanged = false;
                // Left edge: the corner's x jumps to the cursor and the width shrinks by the same
                // amount. Example: width 100 (origin.X −50), cursor at x −60 gives diff −10,
                // origin.X −60 and width 110, or 120 when centred.
                if ((GetChangeAbility(CurrentControllerIndex) & ControllerChangeAbility.Left) > 0)
                {
                    float diff = locationInBoxSpace.X - origin.X;
                    origin.X += diff;
                    size.Width -= diff;
                    if (KeepCentered) size.Width -= diff;
                    // Width drives the height through Ratio (width / height). ratioChanged stops
                    // the vertical branch below from overriding this height.
                    if (KeepRatio)
                    {
                        ratioChanged = true;
                        size.Height = size.Width / BoxBoundableShape.Ratio;
                        // For the pure Left handle, the height change is split evenly above and
                        // below. For TopLeft, the full change goes to the top so the bottom edge
                        // stays put. BottomLeft shifts nothing, which keeps the top edge anchored.
                        if (GetChangeAbility(CurrentControllerIndex) == ControllerChangeAbility.Left)
                        {
                            origin.Y += diff / BoxBoundableShape.Ratio / 2;
                        }  
                        else if ((GetChangeAbility(CurrentControllerIndex) & ControllerChangeAbility.Top) > 0)
                        {
                            origin.Y += diff / BoxBoundableShape.Ratio;
                        }
                    }
                }
                else if ((GetChangeAbility(CurrentControllerIndex) & ControllerChangeAbility.Right) > 0)
                {
                    // diff is how far the cursor lies inside the right edge. It is positive when
                    // dragging inward, and the width shrinks by it. The left edge (origin.X) stays
                    // fixed.
                    float diff = origin.X + box.Width - locationInBoxSpace.X;
                    size.Width -= diff;
                    if (KeepCentered) size.Width -= diff;
                    if (KeepRatio)
                    {
                        ratioChanged = true;
                        size.Height = size.Width / BoxBoundableShape.Ratio;
                        if (GetChangeAbility(CurrentControllerIndex) == ControllerChangeAbility.Right)
                        {
                            origin.Y += diff / BoxBoundableShape.Ratio / 2;
                        }
                        else if ((GetChangeAbility(CurrentControllerIndex) & ControllerChangeAbility.Top) > 0)
                        {
                            origin.Y += diff / BoxBoundableShape.Ratio;
                        }
                    }
                }
                // The vertical edges are processed only when the horizontal branch did not already
                // set the height. For corner handles with the ratio kept, the horizontal drag
                // decides the size alone.
                if (!ratioChanged)
                {
                    if ((GetChangeAbility(CurrentControllerIndex) & ControllerChangeAbility.Top) > 0)
                    {
                        // Same scheme as the Left edge, on y. With the ratio kept, the width
                        // follows the height and the change is split evenly to the left and right.
                        float diff = locationInBoxSpace.Y - origin.Y;
                        origin.Y += diff;
                        size.Height -= diff;
                        if (KeepCentered) size.Height -= diff;
                        if (KeepRatio)
                        {
                            size.Width = size.Height * BoxBoundableShape.Ratio;
                            origin.X += diff * BoxBoundableShape.Ratio / 2;
                        }
                    }
                    else if ((GetChangeAbility(CurrentControllerIndex) & ControllerChangeAbility.Bottom) > 0)
                    {
                        // diff is how far the cursor lies above the bottom edge. The top edge
                        // stays fixed and the height shrinks by diff.
                        float diff = origin.Y + box.Height - locationInBoxSpace.Y;
                        size.Height -= diff;
                        if (KeepCentered) size.Height -= diff;
                        if (KeepRatio)
                        {
                            size.Width = size.Height * BoxBoundableShape.Ratio;
                            origin.X += diff * BoxBoundableShape.Ratio / 2;
                        }
                    }
                }

                // mirroring
                if (size.Width < 0)
                {
                    // A negative size means the dragged edge crossed the opposite one. The sign is
                    // flipped and the corner is moved back by the new size. Example: width 100,
                    // origin.X −50, Right dragged to −70 gives diff 120 and width −20. After the
                    // flip the width is 20 and origin.X is −70, so the box spans −70 to −50.
                    lMirrored = true;
                    size.Width = -size.Width;
                    origin.X -= size.Width;
                }
                if (size.Height < 0)
                {
                    tMirrored = true;
                    size.Height = -size.Height;
                    origin.Y -= size.Height;
                }
                width = size.Width;
                height = size.Height;
                
                // A centred resize ignores the per-edge origin shifts and places the box
                // symmetrically about the centre.
                if (KeepCentered)
                {
                    origin.X = -size.Width / 2.0f;
                    origin.Y = -size.Height / 2.0f;
                }

                // this gives us the location in model space - dragged controller's new position:
                using (var transform = new Matrix())
                {
                    // Prepended order rotates the new corner by the box angle, then translates it
                    // by the centre, giving the new Origin in shape space.
                    transform.Translate(center.X, center.Y);
                    transform.Rotate(rect.Angle);
                    var pts = new[] { origin };
                    transform.TransformPoints(pts);
                    x = pts[0].X;
                    y = pts[0].Y;
                }

                // After a flip, the cursor sits over a different handle. Reassigning
                // CurrentControllerIndex (opposite for both axes, left–right or top–bottom mirror
                // otherwise) keeps the rest of the drag working on the correct edges.
                if (lMirrored && tMirrored)
                {
                    CurrentControllerIndex = (CurrentControllerIndex + 4) % 8;
                }
                else if (lMirrored)
                {
                    CurrentControllerIndex = GetMirroredIndex(CurrentControllerIndex, 1);
                }
                else if (tMirrored)
                {
                    CurrentControllerIndex = GetMirroredIndex(CurrentControllerIndex, 3);
                }
            }
            else
            {
                // rotation

                // determine rotation angle and set it for rotation controller only:
                var cursorAngle = Geometry.FindAndSnapAngle(currentCenter, value) + Math.PI / 2.0;
                // The + π/2 accounts for the rotator standing straight above the top edge.
                // baseAngle is the diagonal's angle relative to the width, and corrHyp is the
                // half-diagonal, the distance from the centre to each corner.
                cursorAngle = Geometry.NormalizeAngle(cursorAngle);
                var baseAngle = Math.Atan(box.Height / box.Width);
                var corrAngle = Math.PI - baseAngle - cursorAngle;
                var corrHyp = Math.Sqrt(box.Width * box.Width + box.Height * box.Height) / 2;
                
                // Places the top-left corner half a diagonal from the fixed centre, so the box
                // turns about currentCenter. With cursorAngle 0, corrAngle is π − baseAngle,
                // giving x = cx − w/2 and y = cy − h/2.
                x = currentCenter.X + (float)(corrHyp * Math.Cos(corrAngle));
                y = currentCenter.Y - (float)(corrHyp * Math.Sin(corrAngle));
                angle = (float)(cursorAngle / Math.PI * 180.0);
                // The rotator is moved to the cursor's distance from the centre minus half the
                // height. The handle then stays under the cursor until MouseUp restores the
                // default.
                rotateCursorOffset = (float)(Geometry.PointToPointDistance(value, currentCenter) -
                                             rect.Height/2.0);
            }

            // The shape may reject the new rectangle. An ArgumentOutOfRangeException is ignored,
            // so the shape keeps its previous rectangle.
            try
            {
                BoxBoundableShape.BoundingRectangle = new AVLType(x, y, angle, width, height);
            }
            catch(ArgumentOutOfRangeException)
            {
                //It may happen when too much point on tablet have been recognized
            }

            rect = BoxBoundableShape.BoundingRectangle;
        }
        /// <summary>
        /// Returns the centre of a rotated box from its top-left Origin. A box with width and
        /// height both under 0.001 collapses to its origin. A near-zero height moves half the width
        /// along the angle, and a near-zero width moves half the height along the perpendicular
        /// (−sin, cos), which avoids Atan(h/0). Example: 100×50 at angle 0 with origin (10,20)
        /// gives (60,45).
        /// </summary>
        private PointF GetBoxCenter(AVLType rect)
        {
            if ((Math.Abs(rect.Width) < 0.001f) && (Math.Abs(rect.Height) < 0.001f)) return new PointF(rect.Origin.X, rect.Origin.Y);
            if (Math.Abs(rect.Height) < 0.001f)
            {
                double angle = rect.Angle / 180.0 * Math.PI;
                return new PointF((float) (rect.Origin.X + rect.Width / 2.0f * Math.Cos(angle)),
                                  (float) (rect.Origin.Y + rect.Width / 2.0f * Math.Sin(angle)));
            }
            if (Math.Abs(rect.Width) < 0.001f )
            {
                double angle = rect.Angle/180.0 *Math.PI;
                return new PointF((float) (rect.Origin.X - rect.Height/2.0f *Math.Sin(angle)),
                                  (float) (rect.Origin.Y + rect.Height/2.0f*Math.Cos(angle)));
            }
            

            // General case: the centre lies half a diagonal from the corner, at the diagonal's
            // angle atan(h/w) added to the box angle. It is written with sin and cos swapped
            // against π/2.
            double baseAngle = Math.PI/2 - (rect.Angle/180.0*Math.PI) - Math.Atan(rect.Height/rect.Width);
            double corrHyp = Math.Sqrt(rect.Width*rect.Width + rect.Height*rect.Height)/2.0;
            return new PointF((float) (rect.Origin.X + corrHyp*Math.Sin(baseAngle)),
                              (float) (rect.Origin.Y + corrHyp*Math.Cos(baseAngle)));
        }


        /// <summary>
        /// Caches the centre at the start of each drag, for use as the rotation pivot and the
        /// Ctrl-resize anchor.
        /// </summary>
        public override void MouseDown(MouseEventArgs e)
        {
            base.MouseDown(e);
            currentCenter = GetBoxCenter(box);
        }
        /// <summary>
        /// Puts the rotator back at its default distance once a drag ends.
        /// </summary>
        public override void MouseUp(MouseEventArgs e)
        {
            base.MouseUp(e);
            rotateCursorOffset = rotateCursorOffsetInitial;
        }
        /// <summary>
        /// Returns how far the shape's Origin moved, measured before and after Move. The caller
        /// gets the displacement the shape applied rather than the offset it asked for. Without a
        /// supported shape it returns (0,0).
        /// </summary>
        public override System.Drawing.PointF Move(System.Drawing.PointF offset)
        {
            if (BoxBoundableShape != null)
            {
                var center = BoxBoundableShape.BoundingRectangle.Origin;
                BoxBoundableShape.Move(offset);
                return new System.Drawing.PointF(BoxBoundableShape.BoundingRectangle.Origin.X - center.X,
                                                 BoxBoundableShape.BoundingRectangle.Origin.Y - center.Y);
            }
            return System.Drawing.PointF.Empty;
        }
        /// <summary>
        /// Also accepts a compound shape by moving its first inner shape. It throws
        /// ArgumentException when neither the shape nor that first inner shape (possibly absent) is
        /// IBoxBoundable.
        /// </summary>
        public override System.Drawing.PointF Move(IShape shape, System.Drawing.PointF offset)
        {
            var boundable = shape as IBoxBoundable;
            if (boundable == null && shape is ICompoundShape)
            {
                boundable = ((shape as ICompoundShape).InnerShapes.FirstOrDefault()
                    as IBoxBoundable);
            }
            if (boundable == null) throw new ArgumentException("Unsupported shape");
            var center = boundable.BoundingRectangle.Origin;
            boundable.Move(offset);
            return new System.Drawing.PointF(boundable.BoundingRectangle.Origin.X - center.X,
                                             boundable.BoundingRectangle.Origin.Y - center.Y);
        }
        public override bool SupportsShape(IShape shape)
        {
            return (shape is IBoxBoundable);
        }
        /// <summary>
        /// Rejects non-null shapes that cannot be boxed before the base class sees them. It then
        /// reloads the cached box, or uses an empty rectangle when there is no shape, and resets
        /// the rotator offset.
        /// </summary>
        protected override void OnShapeChanged()
        {
            if ((Shape != null) && (!SupportsShape(Shape)))
                throw new NotSupportedException("The shape is not supported by this modifier. Must implement IBoxBoundable interface");

            base.OnShapeChanged();

            box = BoxBoundableShape == null ? new AVLType() : BoxBoundableShape.BoundingRectangle;
            UpdateRotateCursorOffset();
        }
        /// <summary>
        /// Keeps the cached box in step with the shape after each change. Every handle position and
        /// drag calculation is based on it.
        /// </summary>
        protected override void OnCurrentShapeModified()
        {
            base.OnCurrentShapeModified();
            box = BoxBoundableShape.BoundingRectangle;
        }

        /// <summary>
        /// The four corners in TopLeft, TopRight, BottomRight, BottomLeft order, transformed to
        /// shape space in the same way as GetControllers.
        /// </summary>
        System.Drawing.PointF[] GetCorners()
        {
            //Get corners
            var pts = new System.Drawing.PointF[]
                        {System.Drawing.PointF.Empty, 
                          new System.Drawing.PointF(box.Width, 0.0f), new System.Drawing.PointF(box.Width, box.Height), 
                          new System.Drawing.PointF(0.0f, box.Height)};

            using (var transform = new Matrix())
            {
                transform.Translate(box.Origin.X, box.Origin.Y);
                transform.Rotate(box.Angle);
                transform.TransformPoints(pts);
            }
            return pts;
        }
        /// <summary>
        /// Solves a1 + s·(a2−a1) = b1 + u·(b2−b1) with 2D cross products. d is the cross product of
        /// the two directions; below 1e-6 the segments are treated as parallel and reported as not
        /// crossing. The segments meet when both s and u lie in [0,1], endpoints included.
        /// </summary>
        bool SegmentSegmentIntersection(PointF a1,PointF a2,PointF b1, PointF b2)
        {
            var t = (a1.Y - b1.Y) * (b2.X - b1.X) - (a1.X - b1.X) * (b2.Y - b1.Y);
            var d = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (Math.Abs(d) < 1e-6) return false;
            var s = t/d;
            t = (a1.Y - b1.Y)*(a2.X - a1.X) - (a1.X - b1.X)*(a2.Y - a1.Y);
            var u = t/d;
            return ((s >= 0) && (s <= 1) && (u >= 0) && (u <= 1));
        }
        /// <summary>
        /// Tests the segment against each of the rectangle's four edges. A segment lying wholly
        /// inside the rectangle crosses no edge and yields false.
        /// </summary>
        protected bool SegmentRectangleIntersection(RectangleF rect, PointF a1, PointF a2)
        {
            return SegmentSegmentIntersection(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), a1, a2)
                || SegmentSegmentIntersection(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), a1, a2)
                || SegmentSegmentIntersection(new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom), a1, a2)
                || SegmentSegmentIntersection(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Top), a1, a2);
        }
        /// <summary>
        /// Tests every polygon edge, including the closing edge from the last point back to the
        /// first. Fewer than two points give false.
        /// </summary>
        protected bool RectanglePolygonIntersection(RectangleF rect, PointF[] points)
        {
            if (points.Length < 2) return false;
            if (SegmentRectangleIntersection(rect, points[points.Length - 1], points[0]))
            { 
                return true;
            }
            for (int i = 0; i < points.Length-1; i++)
            {                
                if (SegmentRectangleIntersection(rect, points[i], points[i+1]))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The rotator is drawn as a filled round handle, with the background pen under the face
        /// pen. Every other handle uses the base style.
        /// </summary>
        protected override void PaintController(PaintEventArgs e, System.Drawing.Rectangle rect, System.Drawing.Pen facePen, System.Drawing.Pen backgroundPen, int index)
        {
            if (index == Rotator)
            {

                BeginPaint(e);
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                e.Graphics.FillEllipse(System.Drawing.Brushes.GreenYellow, rect);
                e.Graphics.DrawEllipse(backgroundPen, rect);
                e.Graphics.DrawEllipse(facePen, rect);
                EndPaint(e);
                return;
            }
            base.PaintController(e, rect, facePen, backgroundPen, index);
        }
        /// <summary>
        /// Draws nothing without a shape. Otherwise it draws the dashed outline, then the rotator
        /// stem when rotation is allowed, then all handles.
        /// </summary>
        public override void Paint(PaintEventArgs e)
        {
            if (Shape == null)
                return;

           
            BeginPaint(e);

            var corners = Display.ShapeSpaceToView(GetCorners());
            
            
            // For croppable shapes, the axis-aligned bounds of the view-space corners are clamped
            // to the client area, extended by twice the dashed pen's width so the clamped edges
            // fall just outside view. That rectangle is drawn in place of the rotated outline.
            if (BoxBoundableShape.CanBeCropped)
            {
                var minx = corners[0].X;
                var miny = corners[0].Y;
                var maxx = corners[0].X;
                var maxy = corners[0].Y;
                for (int i = 1; i < 4; i++)
                {
                    minx = Math.Min(minx, corners[i].X);
                    miny = Math.Min(miny, corners[i].Y);
                    maxx = Math.Max(maxx, corners[i].X);
                    maxy = Math.Max(maxy, corners[i].Y);
                }
                minx = Math.Max(Display.ClientRectangle.Left - Display.DashedPen.Width * 2, minx);
                maxx = Math.Min(Display.ClientRectangle.Right + Display.DashedPen.Width * 2, maxx);
                miny = Math.Max(Display.ClientRectangle.Top - Display.DashedPen.Width * 2, miny);
                maxy = Math.Min(Display.ClientRectangle.Bottom + Display.DashedPen.Width * 2, maxy);
                corners[0] = new PointF(minx, miny);
                corners[1] = new PointF(maxx, miny);
                corners[2] = new PointF(maxx, maxy);
                corners[3] = new PointF(minx, maxy);

                e.Graphics.DrawPolygon(Display.DashedPen, corners);
            }
            else
            {            
                var pcorners = corners;
                // Nothing at all is drawn, handles included, if any corner fails
                // GDIHelper.IsPointValid.
                if (pcorners.Any(p => !GDIHelper.IsPointValid(p)))
                    return;

                float minx = pcorners[0].X;
                float miny = pcorners[0].Y;
                float maxx = pcorners[0].X;
                float maxy = pcorners[0].Y;
                for (int i = 1; i < 4; i++)
                {
                    minx = Math.Min(minx, pcorners[i].X);
                    miny = Math.Min(miny, pcorners[i].Y);
                    maxx = Math.Max(maxx, pcorners[i].X);
                    maxy = Math.Max(maxy, pcorners[i].Y);
                }
                // The integer bounds act as a quick reject against the clip rectangle. The polygon
                // is then drawn only if one of its edges crosses the clip rectangle or the clip
                // rectangle holds it whole. A clip area lying entirely inside the box contains no
                // outline and draws nothing.
                var bounds = new System.Drawing.Rectangle((int)minx, (int)miny, (int)(maxx-minx), (int)(maxy-miny));
                if (e.ClipRectangle.IntersectsWith(bounds))
                {
                    if (RectanglePolygonIntersection(e.ClipRectangle, pcorners) || e.ClipRectangle.Contains(bounds))
                    {
                        e.Graphics.DrawPolygon(Display.DashedPen, corners);
                    }
                }       
            }

            // rotation controller line:
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            // The stem joins the rotator to the Top handle. It is drawn twice, shadow pen first,
            // so the shape pen lies on top.
            if (BoxBoundableShape.CanRotate)
            {
                System.Drawing.PointF[] grips = GetControllers();
                e.Graphics.DrawLine(Display.ShadowPen, Display.ShapeSpaceToView(grips[Rotator]), Display.ShapeSpaceToView(grips[Top]));
                e.Graphics.DrawLine(Display.ShapePen, Display.ShapeSpaceToView(grips[Rotator]), Display.ShapeSpaceToView(grips[Top]));
            }
            // paint controllers
            PaintControllers(e);

            EndPaint(e);
        }
        #endregion
    }
}
