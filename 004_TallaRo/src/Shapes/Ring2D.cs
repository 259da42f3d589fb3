/*
 * Models a ring as a circle axis (InnerCircle) plus a band width. The axis radius is the midpoint
 * of the inner and outer radii, and Width is their difference. Radius setters push new values into
 * the axis and Width while ignoreAxisChange is set, so Axis_Changed does not recompute the radii
 * from a half-updated state. Axis changes made elsewhere, and Width assignments, recompute both
 * radii around the axis radius. Import and Export convert through BravaRex.Ring2D and Garmetra
 * data, and painting strokes the axis with a translucent pen as wide as the band.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Shapes
{
    class Ring2D : FittingShape<Ring2D.InnerCircle>
    {
        private float innerRadius;
        private float outerRadius;

        private bool ignoreAxisChange = false;

        [Browsable(true)]
        [TypeConverter(typeof(PointFConverter))]
        public PointF Center
        {
            get
            {
                return this.Axis.Center;
            }
            set
            {
                this.Axis.Center = value;
            }
        }
        [Browsable(true)]
        public float InnerRadius
        {
            get { return this.innerRadius; }
            set
            {
                // A value above the outer radius is ignored without error; an equal value is
                // accepted and gives zero width.
                if (value > this.outerRadius)
                    return;
                if (this.innerRadius == value)
                    return;
                this.innerRadius = value;
                UpdateInternalAxis();
            }
        }

        [Browsable(true)]
        public float OuterRadius
        {
            get { return this.outerRadius; }
            set
            {
                // A value below the inner radius is ignored without error.
                if (this.innerRadius > value)
                    return;
                if (this.outerRadius == value)
                    return;
                this.outerRadius = value;
                UpdateInternalAxis();
            }
        }

        public Ring2D(TallaRo.Data.IDisplay display)
            : base(display, new InnerCircle(display))
        {
            this.Axis.Changed += Axis_Changed;
        }

        /// <summary>
        /// For example inner 4 and outer 10 give axis radius 7 and Width 6. The flag is reset in
        /// finally, so a throwing setter cannot leave axis changes ignored.
        /// </summary>
        private void UpdateInternalAxis()
        {
            try
            {
                ignoreAxisChange = true;
                this.Axis.Radius = (this.outerRadius + this.innerRadius) / 2;
                Width = (this.outerRadius - this.innerRadius);
            }
            finally
            {
                ignoreAxisChange = false;
            }
        }

        /// <summary>
        /// For example, when the axis radius moves to 8 with Width 6, the radii become 5 and 11, so
        /// the band width is kept.
        /// </summary>
        private void Axis_Changed(object sender, EventArgs e)
        {
            if (ignoreAxisChange)
                return;
            var newWidth = Axis.Radius;
            innerRadius = newWidth - Width / 2;
            outerRadius = newWidth + Width / 2;
        }

        protected override void GetMinimalWidth()
        {
            
        }

        [Browsable(false)]
        public override float Width
        {
            get
            {
                return base.Width;
            }
            // Keeps the axis radius and spreads the radii around it: with radius 7 and width 2
            // they become 6 and 8.
            set
            {
                base.Width = value;
                var newWidth = Axis.Radius;
                innerRadius = newWidth - Width / 2;
                outerRadius = newWidth + Width / 2;
            }
        }

        public override void Import(Garmetra.Data data)
        {
            var ring = BravaRex.Garmetra.Convert.ToRing2D(data, false);
            Import(ring);
        }

        public void Import(BravaRex.Ring2D ring)
        {
            // Sets the fields directly, bypassing the setters' order checks, while change events
            // are suspended. The half-width is doubled back for Width, whose setter recomputes the
            // same radii from the axis radius.
            SuspendChangeEvents();
            var newwidth = (ring.OuterRadius - ring.InnerRadius) / 2;
            innerRadius = ring.InnerRadius;
            outerRadius = ring.OuterRadius;
            Axis.Center = new PointF(ring.X, ring.Y);
            Axis.Radius = (ring.InnerRadius + ring.OuterRadius) / 2;
            Width = 2 * newwidth;
            ResumeChangeEvents(true);
        }

        public override Garmetra.Data Export()
        {
            return BravaRex.Garmetra.Convert.ToGarmetra(
                new BravaRex.Ring2D(new BravaRex.Point2D(Axis.Center.X, Axis.Center.Y), InnerRadius, OuterRadius), true);
        }

        public override void Paint(PaintEventArgs e, Pen pen)
        {
            if (Hidden)
                return;
            if (Axis.Valid)
            {
                BeginPaint(e);

                // Converts the band width to screen pixels through the display and
                // coordinate-system scales, at 50% alpha with round joins.
                using (var pathPen = new Pen(Color.FromArgb(128, CurrentColor), Width * Display.Scale * Display.CoordinateSystem.Scale / Display.AdditionalAverageScale))
                {
                    pathPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    Axis.Paint(e, pathPen);
                }
                EndPaint(e);
            }
            else
            {
                // When the axis is not valid, it is painted with its own default pen instead of
                // the band pen.
                Axis.Paint(e);
            }
        }
        [Browsable(false)]
        public class InnerCircle : Shapes.Circle
        {
            public InnerCircle(TallaRo.Data.IDisplay display)
                : base(display)
            {

            }
        }
    }
}
