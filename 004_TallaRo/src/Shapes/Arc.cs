/*
 * Models an editable circular arc as a center, radius, start angle and signed sweep in degrees,
 * held in one BravaRex.Arc2D value that each setter replaces and follows with OnChanged. The two
 * anchors are the arc's end points: they are recomputed from the geometry after every change,
 * except while Unmap has them locked, where they keep the user's input points and the center and
 * angles are derived from those points. Painting, hit testing and the IAxisShape members read the
 * stored geometry, and Import and Export carry the same five values through a Garmetra struct.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using TallaRo.Controls;
using TallaRo.Data;

namespace TallaRo.Shapes {
    using WelreVio.Data;

    [Browsable(true)]
    internal class Arc : Shape, IAxisShape, IFittingShapeAxis {
        /// <summary>
        /// Radii above this are flagged Invalid by the Radius setter and are painted as a straight
        /// dashed line between the anchors instead of an arc.
        /// </summary>
        private const int MaximalDisplayableRadius = 50000;

        /// <summary>
        /// Setters never mutate this value; they build a new Arc2D from the old fields plus the
        /// changed one.
        /// </summary>
        private BravaRex.Arc2D arc;
        /// <summary>
        /// End points: index 0 sits at StartAngle and index 1 at EndAngle when computed by
        /// UpdateAnchors. Allocated in the constructor, so it is never null afterwards.
        /// </summary>
        private PointF[] anchors;
        /// <summary>
        /// While true, UpdateAnchors leaves the anchors untouched; only Unmap sets it.
        /// </summary>
        private bool areAnchorsLocked;
        private bool isSnappedToFullAngle;

        [Browsable(false)]
        public override string Name {
            get {
                return "Arc";
            }
        }

        [Browsable(false)]
        public override bool CanSnapToAngle {
            get { return Mode == ArcMode.Circle; }
        }

        [Browsable(false)]
        public override bool IsEmpty {
            // Empty means a zero radius whose two end points coincide.
            get { return Radius == 0 && anchors != null && anchors[0] == anchors[1]; }
        }

        private bool IsDisplayable {
            // True for an infinite, NaN or zero radius; Paint draws a real arc only when this is
            // false.
            get { return float.IsInfinity(Radius) || float.IsNaN(Radius) || Radius == 0; }
        }

        [Browsable(true)]
        [TypeConverter(typeof(PointFConverter))]
        public PointF Center {
            get {
                return new PointF(arc.Center.X, arc.Center.Y);
            }
            set {
                if (value.X != arc.Center.X || value.Y != arc.Center.Y) {
                    arc = new BravaRex.Arc2D(value.X, value.Y, arc.Radius, arc.StartAngle, arc.SweepAngle);
                    OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float Radius {
            get {
                return arc.Radius;
            }
            set {
                // An unchanged value returns before validation and raises no change event.
                if (Radius != value) {
                    if (value < 0) {
                        throw new ArgumentException("Value out of range");
                    }
                    // Oversized radii are flagged rather than rejected; the PositiveInfinity that
                    // Unmap stores for straight input also lands here.
                    if (value > MaximalDisplayableRadius) {
                        State |= ShapeState.Invalid;
                    } else {
                        State &= ~ShapeState.Invalid;
                    }
                    arc = new BravaRex.Arc2D(arc.X, arc.Y, value, arc.StartAngle, arc.SweepAngle);
                    OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float StartAngle {
            get {
                return arc.StartAngle;
            }
            set {
                if (StartAngle != value) {
                    if (value < 0f || value >= 360f) {
                        throw new ArgumentException("Value out of range");
                    }
                    arc = new BravaRex.Arc2D(arc.X, arc.Y, arc.Radius, value, arc.SweepAngle);
                    OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float SweepAngle {
            get {
                return arc.SweepAngle;
            }
            set {
                if (SweepAngle != value) {
                    // Sweep is signed, so the two signs run in opposite directions, and magnitudes
                    // up to a full 360 are allowed.
                    if (value < -360f || value > 360f) {
                        throw new ArgumentException("Value out of range");
                    }
                    arc = new BravaRex.Arc2D(arc.X, arc.Y, arc.Radius, arc.StartAngle, value);
                    OnChanged();
                }
            }
        }

        [Browsable(false)]
        public float EndAngle {
            get {
                // Wraps start plus sweep into [0, 360): start 350, sweep 30 gives 380 % 360 = 20;
                // start 10, sweep -30 gives -20 + 360 = 340. Start below 360 and sweep within ±360
                // mean one correction suffices.
                float result = StartAngle + SweepAngle;
                if (result < 0) {
                    result += 360f;
                } else {
                    result %= 360f;
                }
                return result;
            }
        }

        [Browsable(false)]
        internal PointF[] Anchors {
            get { return anchors; }
        }

        /// <summary>
        /// Static, so the mode applies to every Arc at once and decides how Unmap reads its input
        /// points.
        /// </summary>
        public static ArcMode Mode { get; set; }

        [Browsable(false)]
        public bool IsSnappedToFullAngle {
            get { return isSnappedToFullAngle; }
            set { isSnappedToFullAngle = value; }
        }

        public Arc(IDisplay display)
            : base(display) {
            anchors = new PointF[2];
        }

        public override RectangleF GetBoundingBox() {
            // Angle halfway along the sweep, wrapped like EndAngle, so the box covers the arc's
            // middle as well as its ends.
            float midAngle = StartAngle + SweepAngle * 0.5f;
            if (midAngle < 0) {
                midAngle += 360f;
            } else {
                midAngle %= 360f;
            }
            PointF mid = new PointF((float)(Center.X + Radius * Math.Cos(midAngle * Math.PI / 180d)),
                (float)(Center.Y + Radius * Math.Sin(midAngle * Math.PI / 180d)));
            PointF[] points = new[] { anchors[0], mid, anchors[1] };

            return RectangleF.FromLTRB(
                points.Min(p => p.X),
                points.Min(p => p.Y),
                points.Max(p => p.X),
                points.Max(p => p.Y));
        }

        public override bool IsInRect(RectangleF viewRect) {
            // The arc counts as inside only when both anchors, mapped to view coordinates, lie in
            // the rectangle.
            return Display.ShapeSpaceToView(anchors).All(a => viewRect.Contains(a));
        }

        /// <summary>
        /// Works in radians: the arc is recast as a range starting at the end from which it runs in
        /// the positive direction (StartAngle for a positive sweep, StartAngle + SweepAngle for a
        /// negative one) and spanning |SweepAngle|, and a 0.001 tolerance on both sides accepts
        /// angles at the anchors.
        /// </summary>
        private bool ContainsAngle(double angle) {
            angle = Geometry.NormalizeAngle(angle);
            double offset = Geometry.NormalizeAngle(((SweepAngle > 0 ? StartAngle : StartAngle + SweepAngle) / 180f) * Math.PI);
            angle = Geometry.NormalizeAngle(angle - offset);
            double sweep = Geometry.ReduceAngle(Math.Abs((SweepAngle / 180f) * Math.PI));
            return angle >= -0.001f && angle <= sweep + 0.001f;
        }

        public override float GetPointDistance(PointF location) {
            // A finite, non-empty arc gives radial distance only where the point's direction falls
            // inside the sweep, otherwise PositiveInfinity so it never hits; an empty or
            // infinite-radius arc is measured as the segment between its anchors.
            if (!IsEmpty && !float.IsInfinity(Radius)) {
                float distToCircle = Geometry.PointToPointDistance(location, Center);

                if (ContainsAngle(Geometry.FindAngle(Center, location))) {
                    return Math.Abs(distToCircle - Radius);
                }
            } else {
                return Geometry.PointToSegmentDistance(anchors[0], anchors[1], location);
            }
            return float.PositiveInfinity;
        }

        private void DrawArc(Graphics g, Pen pen, PointF tcenter, float tradius, float startAngle, float sweepAngle) {

            // Sweeps of one degree or less are not drawn, and exceptions from DrawArc are
            // discarded so painting carries on.
            if (Math.Abs(sweepAngle) > 1) {
                try {
                    g.DrawArc(pen, tcenter.X - tradius, tcenter.Y - tradius, tradius + tradius, tradius + tradius, startAngle, sweepAngle);
                } catch (Exception) {
                }
            }
        }

        public override void Paint(PaintEventArgs e, CoordinateSystemResource system) {
            // Shadow pen first, so the shape stroke lands on top of its shadow.
            Paint(e, Display.ShadowPen, system);
            Paint(e, Display.ShapePen, system);
        }

        public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system) {
            if (Hidden) {
                return;
            }

            BeginPaint(e);

            PointF tcenter = (PointF)Display.ShapeSpaceToView(Center, system);
            // Radius in view units: shape radius times the display and coordinate-system scales,
            // divided by AdditionalAverageScale.
            float tradius = Radius * Display.Scale * system.Scale / Display.AdditionalAverageScale;

            // Real arcs need a finite, nonzero radius below MaximalDisplayableRadius; everything
            // else, including Invalid oversized radii, falls to the straight connector below.
            if (!IsDisplayable && Radius < MaximalDisplayableRadius) {
                if (!float.IsInfinity(tradius) && !float.IsNaN(tradius)) {

                    // This inner BeginPaint/EndPaint pair brackets the rotation by the coordinate
                    // system angle about the arc's view center.
                    BeginPaint(e);
                    e.Graphics.TranslateTransform(tcenter.X, tcenter.Y);
                    e.Graphics.RotateTransform(Display.CoordinateSystem.Angle);
                    e.Graphics.TranslateTransform(-tcenter.X, -tcenter.Y);

                    try {
                        // Dashed remainder of the circle: sweeping SweepAngle - 360 from
                        // StartAngle covers what the arc leaves out, e.g. start 30 and sweep 90
                        // give -270. Skipped when the sweep is within one degree of 360.
                        if (Math.Abs(SweepAngle - 360f) > 1) {
                            e.Graphics.DrawArc(Display.DashedPen, tcenter.X - tradius, tcenter.Y - tradius, tradius + tradius, tradius + tradius, StartAngle, -360f + SweepAngle);
                        }
                    } catch (Exception) {
                    }
                    DrawArc(e.Graphics, pen, tcenter, tradius, StartAngle, SweepAngle);

                    EndPaint(e);

                    if (isSnappedToFullAngle) {
                        // Full-angle snap marker: a 10 by 10 square centred on the start anchor.
                        PointF startPoint = (PointF)Display.ShapeSpaceToView(anchors[0], system);
                        e.Graphics.FillRectangle(Brushes.AliceBlue, startPoint.X - 5, startPoint.Y - 5, 10, 10);
                    }
                }
            } else {
                PointF[] displayableAnchors = Display.ShapeSpaceToView(anchors, system);
                using (Pen connectorPen = new Pen(Color.Red, 5 * HighDPIHelper.RelativeDPI) { DashStyle = DashStyle.Dash }) {
                    e.Graphics.DrawLine(connectorPen, displayableAnchors[0], displayableAnchors[1]);
                }
            }
            EndPaint(e);
        }

        protected override void OnChanged() {
            // Setters call this override directly, so anchors follow every edit unless locked, and
            // they are updated before the base notification runs.
            UpdateAnchors();
            base.OnChanged();
        }

        public override string ToString() {
            return arc.ToString();
        }

        /// <summary>
        /// Fewer than two points leave the arc unchanged.
        /// </summary>
        public override void Unmap(ICollection<PointF> points) {
            if (points.Count < 2) {
                return;
            }

            // Locking first stops each setter below, which reaches UpdateAnchors through
            // OnChanged, from overwriting the input points with half-updated geometry.
            LockAnchors();
            SuspendChangeEvents();

            switch (Mode) {
                // With exactly three points the middle one sets the bulge; otherwise the midpoint
                // of the ends is used, which lies on the chord and so always takes the straight
                // branch below.
                case ArcMode.Bend: {
                        PointF p1 = points.ElementAt(0);
                        PointF p2;
                        PointF mid;
                        if (points.Count == 3) {
                            mid = points.ElementAt(1);
                            p2 = points.ElementAt(2);
                        } else {
                            p2 = points.ElementAt(1);
                            mid = new PointF((p1.X + p2.X) / 2f, (p1.Y + p2.Y) / 2f);
                        }
                        anchors[0] = p1;
                        anchors[1] = p2;

                        // Points within 2 units of the chord count as straight. Otherwise the
                        // center is the circumcenter: for p1 (0,0), mid (1,1), p2 (2,0), z1 is 4
                        // and D is -4, so cx is 1, and as y3 equals y1 the second formula gives cy
                        // 0, center (1,0), radius 1.
                        if (Geometry.PointToLineDistance(p1, p2, mid) > 2f) {
                            float x1 = p1.X;
                            float y1 = p1.Y;
                            float x2 = mid.X;
                            float y2 = mid.Y;
                            float x3 = p2.X;
                            float y3 = p2.Y;
                            float z1 = (x3 - x1) * (x3 + x1) + (y3 - y1) * (y3 + y1);
                            float D = 2 * ((x2 - x1) * (y3 - y1) - (y1 - y2) * (x1 - x3));
                            float cx = ((y1 - y2) * z1 + (y3 - y1) * ((x2 - x1) * (x2 + x1) + (y2 - y1) * (y2 + y1))) / D;
                            float cy;
                            if (y3 != y1) {
                                cy = (z1 + 2 * cx * (x1 - x3)) / (2 * (y3 - y1));
                            } else {
                                cy = ((x2 - x1) * (x2 + x1) + (y2 - y1) * (y2 + y1) + 2 * cx * (x1 - x2)) / (2 * (y2 - y1));
                            }

                            Radius = (float)Math.Sqrt((x1 - cx) * (x1 - cx) + (y1 - cy) * (y1 - cy));
                            // A tiny or zero D makes the radius infinite or NaN; that is stored as
                            // an infinite, zero-sweep Invalid arc.
                            if (float.IsInfinity(Radius) || float.IsNaN(Radius)) {
                                Radius = float.PositiveInfinity;
                                SweepAngle = 0;
                                StartAngle = 0;
                                State |= ShapeState.Invalid;
                            } else {
                                Center = new PointF(cx, cy);
                                // Index -1 overrides no angle, so all three come from the points;
                                // this branch is only reached with exactly three.
                                UpdateAngles(-1, 0f, points);
                                State &= ~ShapeState.Invalid;
                            }
                        } else {
                            // No circle exists, so the anchors alone describe the segment that
                            // GetPointDistance and Paint use.
                            Center = PointF.Empty;
                            Radius = float.PositiveInfinity;
                            State |= ShapeState.Invalid;
                        }
                    }
                    break;
                // First point is the center, the second fixes radius and start angle, an optional
                // third sets the sweep; FindAngle's radians become degrees.
                case ArcMode.Circle: {
                        Center = points.First();
                        Radius = Geometry.PointToPointDistance(points.ElementAt(1), Center);
                        StartAngle = (float)(Geometry.FindAngle(Center, points.ElementAt(1)) / Math.PI * 180.0);
                        if (points.Count == 3) {
                            SweepAngle = AdjustSweepAngle((float)(Geometry.FindAngle(Center, points.Last()) / Math.PI * 180.0) - StartAngle);
                        } else {
                            SweepAngle = 0;
                        }
                    }
                    break;
            }

            // Events resume before unlocking, so any notification raised here still sees the
            // locked input points.
            ResumeChangeEvents(true);
            UnlockAnchors();
        }

        /// <summary>
        /// If a newly measured sweep flips sign by a jump of more than 350 degrees, it is moved by
        /// 360 to keep the old direction: current 355 and raw -8 differ by 363, so raw becomes 352;
        /// current 30 and raw -20 stay as they are.
        /// </summary>
        internal float AdjustSweepAngle(float rawSweepAngle) {
            float size = SweepAngle;
            if (Math.Sign(size) != Math.Sign(rawSweepAngle)) {
                if (Math.Abs(rawSweepAngle - size) > 350f) {
                    if (Math.Sign(rawSweepAngle) < 0) {
                        rawSweepAngle = rawSweepAngle + 360f;
                    } else {
                        rawSweepAngle = rawSweepAngle - 360f;
                    }
                }
            }
            return rawSweepAngle;
        }

        /// <summary>
        /// StartAngle comes from point 0 and the signed sweep from points 0 to 2, with point 1
        /// choosing direction; index lets one angle be supplied instead. Start 0, mid 90, end 180
        /// give sweep 180; start 0, mid 270, end 180 give 180 - 360 = -180.
        /// </summary>
        internal void UpdateAngles(int index, float angle, ICollection<PointF> points) {
            float[] angles = new float[3];
            for (int i = 0; i < 3; i++) {
                if (i == index) {
                    angles[i] = angle;
                } else {
                    angles[i] = (float)(Geometry.FindAngle(Center, points.ElementAt(i)) / Math.PI * 180.0);
                }
            }

            StartAngle = angles[0];

            // Runs downward so angles[0] is zeroed last; going upward would zero it first and
            // leave the others unshifted.
            for (int i = 2; i >= 0; i--) {
                angles[i] -= angles[0];
                if (angles[i] < 0) {
                    angles[i] += 360.0f;
                }
            }
            if (angles[1] > angles[2]) {
                SweepAngle = angles[2] - 360.0f;
            } else {
                SweepAngle = angles[2];
            }
        }

        private void LockAnchors() {
            areAnchorsLocked = true;
        }

        private void UnlockAnchors() {
            areAnchorsLocked = false;
        }

        private void UpdateAnchors() {
            // Skipped for an infinite radius, so the anchors keep the last points set, such as
            // Unmap's straight segment.
            if (!areAnchorsLocked && !float.IsInfinity(Radius)) {
                anchors[0] = new PointF((float)(Center.X + Radius * Math.Cos(StartAngle * Math.PI / 180.0)), (float)(Center.Y + Radius * Math.Sin(StartAngle * Math.PI / 180.0)));
                anchors[1] = new PointF((float)(Center.X + Radius * Math.Cos(EndAngle * Math.PI / 180.0)), (float)(Center.Y + Radius * Math.Sin(EndAngle * Math.PI / 180.0)));
            }
        }

        /// <summary>
        /// Values pass through the setters, so a negative radius or out-of-range angles in the data
        /// throw.
        /// </summary>
        public override void Import(Garmetra.Data data) {
            Garmetra.Struct structData = data.asStruct();
            SuspendChangeEvents();
            Center = new PointF(
                structData["Center"].asStruct()["X"].asReal().Value,
                structData["Center"].asStruct()["Y"].asReal().Value);
            Radius = structData["Radius"].asReal().Value;
            StartAngle = structData["StartAngle"].asReal().Value;
            SweepAngle = structData["SweepAngle"].asReal().Value;
            // Recomputes the end points once all four values are in place.
            UpdateAnchors();
            ResumeChangeEvents(true);
        }

        public override Garmetra.Data Export() {
            var structData = Garmetra.Type.Env.NewData("Arc2D").asStruct();
            structData["Center"].asStruct()["X"].asReal().Value = Center.X;
            structData["Center"].asStruct()["Y"].asReal().Value = Center.Y;
            structData["Radius"].asReal().Value = Radius;
            structData["StartAngle"].asReal().Value = StartAngle;
            structData["SweepAngle"].asReal().Value = SweepAngle;
            return structData;
        }

        float IAxisShape.Length {
            // |sweep| in radians times radius: 90 degrees at radius 2 gives π.
            get { return (float)(Math.Abs(SweepAngle) / 180f * Math.PI) * Radius; }
        }

        IEnumerable<PointF> IAxisShape.TangentPoints {
            get {
                var axis = (IAxisShape)this;
                if (axis.Length == 0) {
                    yield break;
                }
                yield return axis.GetPointAt(0);
                // One point per 45 degrees, truncated; the loop yields indices 1 to count - 2, so
                // a 180 sweep (count 4) adds points at L/4 and L/2 between start and end, and a 90
                // sweep adds none.
                int tangentPointCount = (int)Math.Abs(SweepAngle / 45.0f);
                for (int i = 1; i < tangentPointCount - 1; i++) {
                    yield return axis.GetPointAt(i * axis.Length / tangentPointCount);
                }

                yield return axis.GetPointAt(axis.Length);
            }
        }

        IEnumerable<AxisSegment> IAxisShape.Segments {
            get {
                yield return new AxisSegment(((IAxisShape)this).GetPointAt(((IAxisShape)this).Length / 2), ((IAxisShape)this).Length / 2, ((IAxisShape)this).Length);
            }
        }

        float IAxisShape.PointToAxisDistance(PointF point) {
            // Unlike GetPointDistance, this measures to the full circle and ignores the sweep.
            if (!IsEmpty && !float.IsInfinity(Radius)) {
                float distToCircle = Geometry.PointToPointDistance(point, Center);

                return Math.Abs(distToCircle - Radius);
            }
            return float.PositiveInfinity;
        }

        float IAxisShape.GetPerpendicularLineAngleAtPoint(PointF point) {
            return (float)Geometry.FindAngle(Center, point);
        }

        /// <summary>
        /// Distances within 0.001 of zero or 0.01 of the length snap to the exact start or end
        /// angle so the result matches the anchors; otherwise the angle advances distance / radius
        /// radians in the sweep's direction. Angles outside the sweep, such as distances past
        /// either end, return PointF.Empty.
        /// </summary>
        PointF IAxisShape.GetPointAt(float distance) {
            float a;
            if (Math.Abs(distance) < 0.001f) {
                a = (float)(((StartAngle / 180f) * Math.PI));
            } else if (Math.Abs(distance - ((IAxisShape)this).Length) < 0.010000001f) {
                a = (float)(((EndAngle / 180f) * Math.PI));
            } else {
                a = (float)((StartAngle / 180f) * Math.PI) + Math.Sign(SweepAngle) * distance / Radius;
            }
            if (ContainsAngle(a)) {
                return new PointF((float)(Center.X + Radius * Math.Cos(a)), (float)(Center.Y + Radius * Math.Sin(a)));
            }
            return PointF.Empty;
        }

        PointF IAxisShape.GetPointOnAxisProjection(PointF projectingPoint) {
            // A point at the center has no direction, so a fixed point offset by the radius on
            // both axes is returned.
            if (Geometry.PointToPointDistanceM(projectingPoint, Center) < 0.010000001f) {
                return new PointF(Center.X + Radius, Center.Y + Radius);
            }

            double angle = Geometry.FindAngle(Center, projectingPoint);
            // Projects radially onto the circle; directions outside the sweep return PointF.Empty.
            if (ContainsAngle(angle))
                return new PointF((float)(Center.X + Radius * Math.Cos(angle)), (float)(Center.Y + Radius * Math.Sin(angle)));
            return PointF.Empty;
        }

        public float? GetMaxFittingWidth() {
            // 1.9 times the radius, that is 95 percent of the diameter.
            return Radius * 1.9f;
        }
    }
}
