using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using WelreVio;
using WelreVio.Data;

namespace TallaRo.Shapes
{
	/// <summary>
	/// Represents a rectangle, vertical to base axes.
	/// </summary>
	[Browsable(true)]
	public class Box : Shape, IBoxBoundable
	{
        #region Fields

		/// <summary>
		/// BravaRex.Box is replaced as a whole value on every change. It is never mutated in place.
		/// </summary>
		protected BravaRex.Box box;
		private Brush brush;
		#endregion

        #region Properties
		/// <summary>
		/// Gets string representation of the area.
		/// </summary>
		[Browsable(false)]
		public override string Name { get { return "Box"; } }


		/// <summary>
		/// Gets a value indicating whether receiver supports snap-to-angle moves.
		/// </summary>
		[Browsable(false)]
		public override bool CanSnapToAngle { get { return false; } }


		/// <summary>
		/// Returns a value indicating whether area is too small to be used in vision sequence and should be
		/// removed automatically by vision sequence.
		/// </summary>
		[Browsable(false)]
		public override bool IsEmpty { get { return Width == 0 || Height == 0; } }


		/// <summary>
		/// Gets or sets x-coordinate of the area.
		/// </summary>
		[Browsable(true)]
		public int X
		{
			get { return box.X; }
			set
			{
				if (X != value)
				{
					box = new BravaRex.Box(value, box.Y, box.Width, box.Height);
					OnChanged();
				}
			}
		}



		/// <summary>
		/// Gets or sets y-coordinate of a <see cref="Box"/> object.
		/// </summary>
		[Browsable(true)]
		public int Y
		{
			get { return box.Y; }
			set
			{
				if (Y != value)
				{
					box = new BravaRex.Box(box.X, value, box.Width, box.Height);
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the width of a <see cref="Box"/> object.
		/// </summary>
		[Browsable(true)]
		public int Width
		{
			get { return box.Width; }
			set
			{
				if (Width != value)
				{
					var old = box;
					box = new BravaRex.Box(box.X, box.Y, value, box.Height);

					// If a change handler rejects the new size with Garmetra.Error, the previous box is
					// restored before the error is rethrown, so the shape keeps its last accepted
					// size. X and Y have no such rollback.
					try
					{
						OnChanged();
					}
					catch (Garmetra.Error)
					{
						box = old;
						throw;
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets the height of a <see cref="Box"/> object.
		/// </summary>
		[Browsable(true)]
		public int Height
		{
			get { return box.Height; }
			set
			{
				if (Height != value)
				{
					var old = box;
					box = new BravaRex.Box(box.X, box.Y, box.Width, value);

					try
					{
						OnChanged();
					}
					catch (Garmetra.Error)
					{
						box = old;
						throw;
					}
				}
			}
		}

		public BravaRex.Box BravaRexBox
		{
			get
			{
				return new BravaRex.Box(X, Y, Width, Height);
			}
		}

		/// <summary>
		/// Gets or sets the brush used for filling the area.
		/// </summary>
		[Browsable(false)]
		public Brush Brush
		{
			get { return brush; }
			set { brush = value; }
		}
		#endregion

		#region Constructors
		public Box(IDisplay display)
			: base(display)
		{
			Brush = Display.ShapeBrush;
		}


		/// <summary>
		/// Initializes a new instance of <see cref="Box"/> class with default location and size.
		/// </summary>
		public Box(IDisplay display, Brush brush)
			: base(display)
		{
			Brush = brush;
		}
		#endregion

		#region Methods

		PointF[] GetCorners()
		{
			var boundingBox = GetBoundingBox();
			return new PointF[]
			{
				boundingBox.Location,
                new PointF(boundingBox.Right, boundingBox.Top),
                new PointF(boundingBox.Right, boundingBox.Bottom),
                new PointF(boundingBox.Left, boundingBox.Bottom),
			};
		}
		

		/// <summary>
		/// Returns a value indicating whether receiver is entirely enclosed by <paramref name="viewRect"/>.
		/// </summary>
		public override bool IsInRect(RectangleF viewRect)
		{
			var shapeRect = GetBoundingBox();

			PointF[] viewCorners = GetCorners();
			// The corners come from the padded bounding box, so the view rectangle has to enclose
			// the box plus its neighbourhood margin.
			viewCorners = Display.ShapeSpaceToView(viewCorners);

			for (int i = 0; i < viewCorners.Length; i++)
			{
				if (!viewRect.Contains(viewCorners[i]))
					return false;
			}

			return true;
		}


		/// <summary>
		/// Returns a value containing a rectangle that contains all the points of the area, in shape space.
		/// </summary>
		public override RectangleF GetBoundingBox()
		{
			// An all-zero box gives an empty rectangle. Any other box is padded by
			// PointNeighbourhood on every side. For example, a 10x10 box at (0,0) with a
			// neighbourhood of 3 gives (-3,-3,16,16).
			if (box.Height != 0 || box.Width != 0 || box.X != 0 || box.Y != 0)
			{                                                                                                           
                return new System.Drawing.RectangleF(box.X - Display.PointNeighbourhood,
                    box.Y - Display.PointNeighbourhood, box.Width + Display.PointNeighbourhood * 2, box.Height + Display.PointNeighbourhood * 2);
			}
			return RectangleF.Empty;
		}


		/// <summary>
		/// Gets the distance from the point <paramref name="location"/> to the nearest point of the area.
		/// Returns 0 if <paramref name="location"/> belongs to the area.
		/// </summary>
		public override float GetPointDistance(PointF location)
		{
            var boundingRectangle = GetBoundingBox();

            // Any point within the padded bounding box counts as distance 0.
            if (boundingRectangle.Contains(location))
                return 0;

			var corners = GetCorners();
			var result = float.PositiveInfinity;
			// The corners go clockwise, and (i + 1) % 4 closes the outline with the edge from
			// corner 3 back to corner 0.
			for (int i = 0; i < 4; i++)
				result = Math.Min(result, Geometry.PointToSegmentDistance(corners[i], corners[(i + 1) % 4], location));
			return result;
		}


		/// <summary>
		/// Returns a value indicating whether the point in shape space belongs to the area.
		/// </summary>
		public override bool ContainsPoint(PointF location)
		{
			return GetBoundingBox().Contains(location);
		}


		/// <summary>
		/// Paints area to <paramref name="e"/>.Graphics using performances from the owner display.
		/// </summary>
        public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
		{
            Paint(e, Display.ShadowPen, system);
            Paint(e, Display.ShapePen, system);
		}


        public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
		{
			if (Hidden)
				return;

			BeginPaint(e);

			var viewLocation = Display.ShapeSpaceToView(new PointF(X, Y), system);
			var viewCorner = Display.ShapeSpaceToView(new PointF(X + Width, Y + Height), system);
			var penOffset = (int)(Display.ShapePen.Width * 2);

			// The drawn rectangle is clamped to just beyond the client area by twice the pen
			// width. This keeps GDI coordinates small at high zoom while the clipped edges stay
			// off-screen.
			viewLocation.X = Math.Max(Display.ClientRectangle.Left - penOffset, viewLocation.X);
			viewLocation.Y = Math.Max(Display.ClientRectangle.Top - penOffset, viewLocation.Y);
			viewCorner.X = Math.Min(Display.ClientRectangle.Right + penOffset, viewCorner.X);
			viewCorner.Y = Math.Min(Display.ClientRectangle.Bottom + penOffset, viewCorner.Y);

			var rect = System.Drawing.Rectangle.FromLTRB(viewLocation.X, viewLocation.Y, viewCorner.X, viewCorner.Y);

			if (Brush != null)
				e.Graphics.FillRectangle(Brush, rect);

			e.Graphics.DrawRectangle(pen, rect);

			EndPaint(e);
		}


		public override void Unmap(ICollection<PointF> points)
		{
			SuspendChangeEvents();

			// The extremes of the points are rounded to whole pixels. For example, the points
			// (2.4,7.6) and (9.5,3.1) give location (2,3) and corner (10,8).
			System.Drawing.Point location = new System.Drawing.Point((int)Math.Round(points.Min(p => p.X)), (int)Math.Round(points.Min(p => p.Y)));
			System.Drawing.Point corner = new System.Drawing.Point((int)Math.Round(points.Max(p => p.X)), (int)Math.Round(points.Max(p => p.Y)));

			// The key checks use equality, so Shift alone, Ctrl alone and Shift+Ctrl are separate
			// cases. Any other modifier combination falls through to the standard resize.
			if (Control.ModifierKeys == Keys.Shift)
			{
				// Resize with keeping the square shape.
				var side = Math.Max(Math.Abs(corner.X - location.X), Math.Abs(corner.Y - location.Y));
				var point = System.Drawing.Point.Round(points.First());
				var previousPoint = System.Drawing.Point.Round(points.Last());
				// The square grows away from the first point, toward the side where the last point
				// lies.
				this.X = point.X < previousPoint.X ? location.X : point.X - side;
				this.Y = point.Y < previousPoint.Y ? location.Y : point.Y - side;
				this.Width = side;
				this.Height = side;
			}
			else if (Control.ModifierKeys == Keys.Control)
			{
				// Resize symmetrically.
				var point = System.Drawing.Point.Round(points.First());
				// The first point is the centre. For example, a centre at (10,10) with extents of
				// 3 and 4 gives X=7, Y=6, Width=6, Height=8.
				this.X = point.X - Math.Abs(corner.X - location.X);
				this.Y = point.Y - Math.Abs(corner.Y - location.Y);
				this.Width = 2 * Math.Abs(corner.X - location.X);
				this.Height = 2 * Math.Abs(corner.Y - location.Y);
			}
			else if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
			{
				// Resize symmetrically with keeping the square shape.
				var side = Math.Max(Math.Abs(corner.X - location.X), Math.Abs(corner.Y - location.Y));
				var point = System.Drawing.Point.Round(points.First());
				this.X = point.X - side;
				this.Y = point.Y - side;
				this.Width = side + side;
				this.Height = side + side;
			}
			else
			{
				// Standard resize.
				this.X = location.X;
				this.Y = location.Y;
				this.Width = corner.X - location.X;
				this.Height = corner.Y - location.Y;
			}

			// Change events are held for the whole operation, so listeners see one change instead
			// of four. The setters still run one at a time against the intermediate box.
			ResumeChangeEvents(true);
		}


		public override void Import(Garmetra.Data data)
		{
			var dataStruct = data.asStruct();
			SuspendChangeEvents();
			// The struct fields must be named X, Y, Width and Height and hold integer values, to
			// match Export.
			this.X = dataStruct["X"].asInt().Value;
			this.Y = dataStruct["Y"].asInt().Value;
			this.Width = dataStruct["Width"].asInt().Value;
			this.Height = dataStruct["Height"].asInt().Value;
			ResumeChangeEvents(true);
		}

		public void Import(BravaRex.Box newBox)
		{
			SuspendChangeEvents();
			this.X = newBox.X;
			this.Y = newBox.Y;
			this.Width = newBox.Width;
			this.Height = newBox.Height;
			ResumeChangeEvents(true);
		}


		public override Garmetra.Data Export()
		{
			var data = Garmetra.Type.Env.NewData("Box").asStruct();
			data["X"].asInt().Value = this.X;
			data["Y"].asInt().Value = this.Y;
			data["Width"].asInt().Value = this.Width;
			data["Height"].asInt().Value = this.Height;

			return data;
		}		
		
		
		public override string ToString()
		{
			return box.ToString();
		}

        #endregion

        #region IBoxBoundable members


        float IBoxBoundable.Ratio
        {
            get { return 1; }
        }

        RatioConstraint IBoxBoundable.RatioRelation
        {
            get { return RatioConstraint.NotSupported; }
        }

        bool IBoxBoundable.CanRotate
        {
            get { return false; }
        }

        [Browsable(false)]
        public bool CanBeCropped
        {
            get { return true; }
        }

        BravaRex.Rectangle2D IBoxBoundable.BoundingRectangle
        {
            get
            {
				// The rectangle has an angle of 0 because a Box is always axis-aligned. On set,
				// the angle of the incoming rectangle is ignored.
				return new BravaRex.Rectangle2D(box.X, box.Y, 0, box.Width, box.Height);
			}
            set
            {
                SuspendChangeEvents();
                X = (int)Math.Round(value.Origin.X);
                Y = (int)Math.Round(value.Origin.Y);
                Width = (int)Math.Round(value.Width);
                Height = (int)Math.Round(value.Height);
                ResumeChangeEvents(true);
            }
        }

        void IBoxBoundable.Move(PointF delta)
        {
            SuspendChangeEvents();
            // The delta is rounded per call, so repeated sub-pixel moves such as 0.4 can add up to
            // no movement at all.
            X += (int)Math.Round(delta.X);
            Y += (int)Math.Round(delta.Y);
            ResumeChangeEvents(true);
        }


        #endregion
    }
}
