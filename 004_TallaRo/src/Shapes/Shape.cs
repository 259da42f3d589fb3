/*
 * A shape base class keeps selection, frozen, hidden, validity and other flags in one bit field,
 * raises an event when any of the selected, frozen or hidden flags flips, and can hold back its
 * Changed event while batched edits run. ShapeConfigurator turns mouse and key input into a list
 * of controller points in shape space. After each add, move or removal it recomputes the status
 * text and unmaps the points onto its shape. RegularPathConfigurator overrides that unmapping to
 * turn two controllers into the vertices of a regular polygon on a Path. ShapeConfiguratorTool
 * exposes a configurator as a tool and gets a fresh, hidden shape from a factory on activation and
 * after every cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Garmetra;

using GraphicsMatrix = System.Drawing.Drawing2D.Matrix;
using GraphicsState = System.Drawing.Drawing2D.GraphicsState;
using System.ComponentModel;
using TallaRo.Data;
using TallaRo.Data.Dialogs.Tools;
using WelreVio.Data;
using Dialogs = TallaRo.Data.Dialogs;

namespace TallaRo.Shapes
{
	#region Shape

	/// <summary>
	/// Abstract base: derived shapes supply name, emptiness, point distance, bounding box,
	/// unmapping, import/export and drawing. Display is stored unchecked and is read by
	/// ContainsPoint, the parameterless Paint overloads and BeginPaint, so it must be non-null
	/// before those run.
	/// </summary>
	public abstract class Shape : IShape
	{
		#region Properties

		#region Public

		#region IShapeProperties

        [Browsable(false)]
        public abstract string Name
        { get; }

        [Browsable(false)]
        public abstract bool CanSnapToAngle
        { get; }

        [Browsable(false)]
        public abstract bool IsEmpty
        { get; }

		[Browsable(false)]
		public bool Selected
		{
			get { return (state & ShapeState.Selected) > 0; }
			// Writes the private field directly rather than going through State, so only
			// SelectedChanged fires here and OnStateChanged does not; setting the current value
			// again does nothing.
			set
			{
				if (value != Selected)
				{
					if (value) state |= ShapeState.Selected;
					else state &= ~ShapeState.Selected;
					OnSelectedChanged();
				}
			}
		}

		[Browsable(false)]
		public bool Frozen
		{
			get { return (state & ShapeState.Frozen) > 0; }
			// Like Selected, this bypasses State, so OnStateChanged is not raised.
			set
			{
				if (value != Frozen)
				{
					if (value) state |= ShapeState.Frozen;
					else state &= ~ShapeState.Frozen;
					OnFrozenChanged();
				}
			}
		}

		[Browsable(false)]
		public bool Hidden
		{
			get { return (state & ShapeState.Hidden) > 0; }
			// Like Selected, this bypasses State, so OnStateChanged is not raised.
			set
			{
				if (value != Hidden)
				{
					if (value) state |= ShapeState.Hidden;
					else state &= ~ShapeState.Hidden;
					OnHiddenChanged();
				}
			}
		}
		
		[Browsable(false)]
		public virtual bool Valid
		{
			// True when the Invalid bit is clear; the setter goes through the virtual State
			// property, so overrides of State and OnStateChanged do run.
			get { return (State & ShapeState.Invalid) == 0; }
			protected set
			{
				if (value) State &= ~ShapeState.Invalid;
				else State |= ShapeState.Invalid;
			}
		}
		
        [Browsable(false)]
        public IDisplay Display
        { get; private set; }

		#endregion

		#endregion

		#region Private

        [Browsable(false)]
        public virtual ShapeState State
        {
            get { return state; }
            // Each flag is compared before the new value is stored, so only flags that actually
            // flip raise their own event, and OnStateChanged fires once for any difference.
            // Example: Selected|Hidden changed to Selected|Frozen raises FrozenChanged, then
            // HiddenChanged, then OnStateChanged, but no SelectedChanged.
            set
            {
                if (state != value)
                {
                    bool isSelectedChanged = ((state & ShapeState.Selected) != (value & ShapeState.Selected));
                    bool isFrozenChanged = ((state & ShapeState.Frozen) != (value & ShapeState.Frozen));
                    bool isHiddenChanged = ((state & ShapeState.Hidden) != (value & ShapeState.Hidden));
                    // Stored before any handler runs, so handlers read the new state.
                    state = value;
                    if (isSelectedChanged)
                        OnSelectedChanged();
                    if (isFrozenChanged)
                        OnFrozenChanged();
                    if (isHiddenChanged)
                        OnHiddenChanged();
                    OnStateChanged();
                }
            }
        }

        #endregion

        #region Protected

        protected bool CanEmitChangeEvents
        {
            // True when no SuspendChangeEvents call is outstanding.
            get { return changeEventsCounter <= 0; }
        }

        protected Color CurrentColor
        {
            get
            {
                // The checks form a priority order: frozen beats invalid, invalid beats hovered,
                // then selected, then modified. A frozen and selected shape gets gray at alpha
                // 128, not the selection colour.
                if ((state & ShapeState.Frozen) > 0)
                    return Color.FromArgb(128, Color.Gray);
                else if ((state & ShapeState.Invalid) > 0)
                    return Color.AliceBlue;
                else if ((state & ShapeState.Hovered) > 0)
                    return Color.Maroon;
                else if ((state & ShapeState.Selected) > 0)
                    return Color.NavajoWhite;
                else if ((state & ShapeState.Modified) > 0)
                    return Color.ForestGreen;
                else
                    return Color.CornflowerBlue;
            }
        }

        #endregion

		#endregion

		#region Methods

		#region Public

		public Shape(IDisplay display)
		{
            this.Display = display;
			graphicsStates = new Stack<GraphicsState>();
		}

		public abstract float GetPointDistance(PointF location);

        public virtual bool IsInRect(RectangleF viewRect)
        { return false; }

        /// <summary>
        /// Strictly less than the display's neighbourhood radius; a distance exactly equal to it
        /// does not count.
        /// </summary>
        public virtual bool ContainsPoint(PointF location)
        { return GetPointDistance(location) < Display.PointNeighbourhood; }

		public abstract RectangleF GetBoundingBox();

		public abstract void Unmap(ICollection<PointF> points);

		#region IAMRObject Members

		public abstract void Import(Garmetra.Data data);

		public abstract Garmetra.Data Export();

		#endregion

        #region Paint

        /// <summary>
        /// The overloads chain toward the two-argument forms, filling in the display's coordinate
        /// system; both of those are empty here, so a shape that draws anything must override them.
        /// </summary>
        public virtual void Paint(PaintEventArgs e)
        {
            Paint(e, Display.CoordinateSystem);
        }

        public virtual void Paint(PaintEventArgs e, Pen pen)
        {
            Paint(e, pen, Display.CoordinateSystem);
        }

        public virtual void Paint(PaintEventArgs e, CoordinateSystemResource system)
        {
        }

        public virtual void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
        {
        }

        #endregion

		#endregion

		#region Protected
		#region Events

		protected virtual void OnSelectedChanged()
		{
            if (SelectedChanged != null)
                SelectedChanged(this, EventArgs.Empty);
		}

		protected virtual void OnHiddenChanged()
		{
            if (HiddenChanged != null)
                HiddenChanged(this, EventArgs.Empty);
		}

        protected virtual void OnFrozenChanged()
        {
            if (FrozenChanged != null)
                FrozenChanged(this, EventArgs.Empty);
        }

		protected virtual void OnStateChanged()
		{
			
		}

		protected virtual void OnChanged()
		{
            // While suspended, the event is only recorded as pending, so any number of changes
            // inside a suspended block collapse into at most one Changed on resume.
            if (CanEmitChangeEvents)
            {
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
                hasPendingChangeEvent = false;
            }
            else
                hasPendingChangeEvent = true;
		}

        /// <summary>
        /// Calls nest; each one must be matched by a ResumeChangeEvents before events flow again.
        /// </summary>
        public void SuspendChangeEvents()
        {
            ++changeEventsCounter;
        }

        public void ResumeChangeEvents(bool emitPendingEvents)
        {
            // Clamping to zero keeps an unmatched resume from leaving the counter negative.
            // Example: a stray resume would give -1; without the clamp a following Suspend would
            // bring it back only to 0 and change events would still be emitted.
            if (--changeEventsCounter <= 0)
            {
                changeEventsCounter = 0;
                // OnChanged runs after the counter reaches zero, so it actually emits. The pending
                // flag is cleared whether or not it emitted, so resuming with false discards the
                // held change.
                if (hasPendingChangeEvent & emitPendingEvents)
                    OnChanged();
                hasPendingChangeEvent = false;
            }
        }

		#endregion
		
		#region Paint

		protected virtual void BeginPaint(PaintEventArgs e)
		{
			// Saved states are stacked so nested Begin/End pairs restore in reverse order.
			graphicsStates.Push(e.Graphics.Save());

			e.Graphics.ResetTransform();

            // The pen belongs to the display and is shared, so each shape sets its colour at the
            // start of its own paint.
            Display.ShapePen.Color = CurrentColor;
		}

		protected virtual void EndPaint(PaintEventArgs e)
		{
			// Pops only when something was pushed, so an EndPaint without a matching BeginPaint
			// leaves the graphics untouched.
			if (graphicsStates.Count > 0)
				e.Graphics.Restore(graphicsStates.Pop());
		}

		#endregion

		#endregion
		#endregion
        #region IShapeProperties
        #region Changed

        public event EventHandler SelectedChanged;

        public event EventHandler HiddenChanged;

        public event EventHandler FrozenChanged;

        public event EventHandler Changed;

        #endregion
        #endregion



        #region Fields
		
		/// <summary>
		/// Bit field behind Selected, Frozen, Hidden, Valid, State and CurrentColor.
		/// </summary>
		private ShapeState state;

        /// <summary>
        /// Nesting depth of SuspendChangeEvents; change events flow while it is zero or below.
        /// </summary>
        private int changeEventsCounter;

        /// <summary>
        /// Set when OnChanged was called during suspension.
        /// </summary>
        private bool hasPendingChangeEvent;

        private Stack<GraphicsState> graphicsStates;

		#endregion
	}

	#endregion


	#region RegularPathConfigurator
	
	/// <summary>
	/// Uses exactly two controllers (the base is built with minimum and maximum 2) to place
	/// EdgeCount vertices of a regular polygon into a Path. The edge count can be edited from a
	/// tool-strip numeric box only when the allowed range has more than one value.
	/// </summary>
	class RegularPathConfigurator : ShapeConfigurator
	{
		#region Properties
		#region Public
		#endregion
		#region Private
		
		private readonly int MaximumEdgeCount;
		private readonly int MinimumEdgeCount;

		private ToolStripLabel edgeCountLabel;
		private ToolStripControlHost edgeCountNumericUpDownHost;
        private NumericUpDown edgeCountNumericUpDown;


		public override bool CanSnapToAngle
		{
		    get { return false; }
		}

		/// <summary>
		/// Null when the configured shape is not a Path, in which case TryUnmapShape does nothing.
		/// </summary>
		public Path Path
		{ get { return Shape as Path; } }

		private IJointsContainer JointsContainer
		{ get { return Path; } }

        private PointF CenterPoint
        {
            // Midpoint of the two controllers; Width and Height below use absolute differences, so
            // drag direction does not matter. Example: (0,0) and (10,4) give centre (5,2), width
            // 10, height 4. All three need at least two controllers.
            get { return new PointF((Controllers[0].X + Controllers[1].X) / 2f, (Controllers[0].Y + Controllers[1].Y) / 2f); }
        }

        private float Width
        {
            get { return Math.Abs(Controllers[1].X - Controllers[0].X); }
        }

        private float Height
        {
            get { return Math.Abs(Controllers[1].Y - Controllers[0].Y); }
        }

        #endregion
		#endregion

		public int EdgeCount
		{
			get { return edgeCount; }
			set
			{
				// Ignored while edge-count changes are disabled. The comparison runs before
				// clamping, so with range 3..48 setting 60 stores 48 and setting 1 stores 3, and
				// setting 60 while already at 48 still runs OnEdgeCountChanged.
				if ((EnableEdgeCountChange) && (value != edgeCount))
				{
					edgeCount = Math.Max(MinimumEdgeCount, Math.Min(MaximumEdgeCount, value));
					OnEdgeCountChanged();
				}
			}
		}

		public bool EnableEdgeCountChange
		{
			get;
			set;
		}

        public RegularPathConfigurator(IDisplay display)
            : this(display, 3, 48)
		{
		}
		
		/// <summary>
		/// Throws when the bounds are reversed or the minimum is below 3. With equal bounds the
		/// numeric box is never created, which is why OnEdgeCountChanged tests it for null; the
		/// count starts at the maximum.
		/// </summary>
		public RegularPathConfigurator(IDisplay display, int minimumEdgeCount, int maximumEdgeCount) : base(display, 2, 2)
		{
			if (minimumEdgeCount > maximumEdgeCount)
				throw new ArgumentOutOfRangeException("minimumEdgeCount", "maximumEdgeCount cannot be less than minimumEdgeCount.");
			if (minimumEdgeCount < 3)
				throw new ArgumentOutOfRangeException("minimumEdgeCount", "minimumEdgeCount cannot be less than 3.");

			MinimumEdgeCount = minimumEdgeCount;
			MaximumEdgeCount = maximumEdgeCount;
			EnableEdgeCountChange = (minimumEdgeCount != maximumEdgeCount);
			
			edgeCount = MaximumEdgeCount;

			if (EnableEdgeCountChange)
			{
                edgeCountLabel = new ToolStripLabel(Dialogs.Translator.Tr("Edge count"));
                edgeCountNumericUpDown = new NumericUpDown();
                edgeCountNumericUpDown.Minimum = MinimumEdgeCount;
                edgeCountNumericUpDown.Maximum = MaximumEdgeCount;
                // Value is set before ValueChanged is subscribed, so this initial assignment does
                // not call back into EdgeCount.
                edgeCountNumericUpDown.Value = EdgeCount;
                edgeCountNumericUpDown.ValueChanged += edgeCountNumericUpDown_ValueChanged;

                // The host width scales with the font: at 8.25 points it is (int)82.5 = 82 pixels.
                edgeCountNumericUpDownHost = new ToolStripControlHost(edgeCountNumericUpDown) { AutoSize = false, Width = (int)(edgeCountNumericUpDown.Font.SizeInPoints * 10) };
			}

            // Allocates the vertex buffer before any unmapping can run.
            ResizeShapePoints();
		}

		/// <summary>
		/// Yields the label and the hosted box only when edge-count changes are enabled; otherwise
		/// the sequence is empty.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<ToolStripItem> GetToolStripItems()
		{
			if (EnableEdgeCountChange)
			{
				yield return edgeCountLabel;
				yield return edgeCountNumericUpDownHost;
			}
			yield break;
		}

        /// <summary>
        /// Replaces the base behaviour of passing controllers straight to the shape. Modifier keys
        /// are compared for exact equality: Shift centres the polygon between the controllers with
        /// equal radii, Control uses the first controller as the centre with separate x and y
        /// radii, Control+Shift uses it as the centre with equal radii, and any other combination
        /// centres it with separate radii.
        /// </summary>
        protected override void TryUnmapShape(List<PointF> controllers)
        {
            if (Path == null || Controllers == null || Controllers.Count < 2)
                return;

            // The Path's change events are held while its points are replaced; the finally block
            // resumes them with one pending Changed even if Unmap throws.
            Path.SuspendChangeEvents();
            try
            {
                PointF location;
                float circumradius;
                float shorterRadius;

                if (Control.ModifierKeys == Keys.Shift)
                {
                    location = CenterPoint;
                    if (EdgeCount > 4)
                    {
                        // With more than four edges the radius is half the distance between the
                        // controllers, so the circle passes through both.
                        circumradius = shorterRadius = Geometry.PointToPointDistance(Controllers[0], Controllers[1]) / 2;
                    }
                    else
                    {
                        // For three or four edges the longer side is divided by √2: a 10×6 drag
                        // gives radius 10/1.414 ≈ 7.07.
                        circumradius = shorterRadius = Math.Max(Width, Height) / (float)Math.Sqrt(2);
                    }
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    location = Controllers[0];
                    // Controller 0 is the centre here; a 10×4 offset gives radii 14.14 and 5.66.
                    circumradius = Width * (float)Math.Sqrt(2);
                    shorterRadius = Height * (float)Math.Sqrt(2);
                }
                else if (Control.ModifierKeys == (Keys.Control | Keys.Shift))
                {
                    location = Controllers[0];
                    if (EdgeCount > 4)
                    {
                        // The radius is the full distance from the centre controller to the second
                        // one.
                        circumradius = shorterRadius = Geometry.PointToPointDistance(Controllers[0], Controllers[1]);
                    }
                    else
                    {
                        circumradius = shorterRadius = Math.Max(Width, Height) * (float)Math.Sqrt(2);
                    }
                }
                else
                {
                    location = CenterPoint;
                    // The radii are half the box sides times √2. With four edges on a 10×4 box
                    // they are 7.07 and 2.83, and the first vertex at angle 5π/4 lands at centre
                    // plus (-5,-2), a corner of the box, so the square fills the dragged
                    // rectangle.
                    circumradius = (Width / 2.0f) * (float)Math.Sqrt(2);
                    shorterRadius = (Height / 2.0f) * (float)Math.Sqrt(2);
                }

                float startAngle;
                // Angle between neighbouring vertices: six edges give π/3.
                float delta = (float)(2 * Math.PI) / EdgeCount;

                // Three edges start at 3π/2, giving vertices at π/6, 5π/6 and 3π/2, so one edge
                // runs parallel to the x axis. Four edges start at 3π/4, giving vertices on the
                // diagonals and edges parallel to the axes. Other counts start at 0.
                switch(EdgeCount)
                {
                    case 3:
                        startAngle = 3.0f * (float)(Math.PI / 2);
                        break;

                    case 4:
                        startAngle = 1.5f * (float)(Math.PI / 2);
                        break;

                    default:
                        startAngle = 0.0f;
                        break;
                }
                    
                for (int i = 0; i < EdgeCount; i++)
                {
                    // The angle is advanced before use, so the first vertex sits at startAngle +
                    // delta and the last at startAngle + 2π.
                    startAngle += delta;
                    // shapePoints always has exactly EdgeCount entries, because ResizeShapePoints
                    // runs in the constructor and on every edge-count change.
                    shapePoints[i] = new PointF(
                        (float)(Math.Cos(startAngle) * circumradius + location.X),
                        (float)(Math.Sin(startAngle) * shorterRadius + location.Y));
                }

                Path.Unmap(shapePoints);
            }
            finally
            {
                Path.ResumeChangeEvents(true);
            }
		}

		#region Methods

		#region Public

		#endregion

		#region Private

		private void ResizeShapePoints()
		{
			// Reallocates only when the length differs, so repeated calls with the same count keep
			// the buffer.
			if ((shapePoints == null) || (shapePoints.Length != EdgeCount))
				shapePoints = new PointF[EdgeCount];
		}

		#endregion

		#region Controls' Eventhandlers

		private void edgeCountNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			// The write-back in OnEdgeCountChanged assigns the value just read here, and the
			// EdgeCount setter ignores equal values, so the round trip ends.
			EdgeCount = (int)edgeCountNumericUpDown.Value;
		}

		#endregion

		#region Events

		/// <summary>
		/// Syncs the box, resizes the vertex buffer, then calls the base OnChanged, which refreshes
		/// the status and re-runs TryUnmapShape so the Path takes on the new count.
		/// </summary>
		private void OnEdgeCountChanged()
		{
			if (edgeCountNumericUpDown != null)
			{
                edgeCountNumericUpDown.Value = edgeCount;
			}

			ResizeShapePoints();
			OnChanged();
		}

		#endregion


		#endregion

		private PointF[] shapePoints;

		private int edgeCount;
	}
	
	#endregion
	#region ShapeConfigurator

	/// <summary>
	/// Collects controller points; the last one is the live point that MouseMove drags. Every add,
	/// move or removal goes through OnChanged, which refreshes the status, unmaps the points onto
	/// the shape and raises Changed.
	/// </summary>
	public class ShapeConfigurator
	{
		#region Properties

		#region Public

		#region Events

		public event EventHandler Changed;

		public event EventHandler Finished;

		public event EventHandler Cancelled;

		public event EventHandler StatusChanged;

		public event EventHandler ShapeChanged;

		#endregion
		public string Status
		{
			get { return status; }
			set
			{
				if (status != value)
				{
					status = value;
					OnStatusChanged();
				}
			}
		}

		public virtual IShape Shape
		{
			get { return shape; }
			set
			{
				// Assigning a different shape clears the controllers through OnShapeChanged and
				// Reset, so each new shape starts with no points; assigning the same instance does
				// nothing.
				if (shape != value)
				{
					shape = value;
					OnShapeChanged();
				}
			}
		}

		public virtual bool CanSnapToAngle
		{
			get { return true; }
		}

		#endregion
		#region Internal

		internal IDisplay Display
		{ get { return display; } }
		
		internal int MaxControllerCount
		{ get { return maxControllerCount; } }

		internal int MinControllerCount
		{ get { return minControllerCount; } }

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		internal virtual List<PointF> Controllers
		{ get { return controllers; } }

        #endregion

		#region Protected

        protected int CurrentContollerId
        {
            // Index of the live point; -1 while no controller exists.
            get { return controllers.Count - 1; }
        }

        protected virtual bool IsConfigurationComplete
        { get { return (CurrentContollerId + 1 == maxControllerCount); } }

        protected bool IsConfigurationStarted
        { get { return (CurrentContollerId != -1); } }

		#endregion

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Throws on a null display or a minimum above the maximum.
		/// </summary>
		public ShapeConfigurator(IDisplay display, int minControllerCount, int maxControllerCount)
        {
            if (display == null)
                throw new ArgumentNullException("display");
            if (minControllerCount > maxControllerCount)
                throw new ArgumentException("minControllerCount cannot be larger than maxControllerCount.");

            this.controllers = new List<PointF>();

			this.display = display;
			this.maxControllerCount = maxControllerCount;
			this.minControllerCount = minControllerCount;
		}

		#region Events

		protected virtual void OnStatusChanged()
		{
            if (StatusChanged != null)
                StatusChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The status is refreshed first, then the points are unmapped, then the shape is unhidden
		/// once a controller exists. ShapeConfiguratorTool.Reset hides each new shape, so it
		/// appears with the first point.
		/// </summary>
		protected virtual void OnChanged()
		{
			UpdateStatus();

			if (Shape != null)
			{
				TryUnmapShape(Controllers);

				if (CurrentContollerId >= 0)
				{
					Shape.Hidden = false;
				}
			}

            if (Changed != null)
                Changed(this, EventArgs.Empty);
		}

		protected virtual void OnFinished()
		{
            // Unmaps once more so the shape holds the final controllers before Finished listeners
            // see it.
            TryUnmapShape(Controllers);

            if (Finished != null)
                Finished(this, EventArgs.Empty);
		}

		protected virtual void OnCancelled()
		{
            if (Cancelled != null)
                Cancelled(this, EventArgs.Empty);
		}

		protected virtual void OnShapeChanged()
		{
			// Reset runs before ShapeChanged fires, so listeners already see an empty controller
			// list.
			Reset();

            if (ShapeChanged != null)
                ShapeChanged(this, EventArgs.Empty);
		}

        protected virtual void TryUnmapShape(List<PointF> controllers)
        {
            if (Shape != null)
                Shape.Unmap(controllers);
        }

		#endregion

		private PointF SnapControllerValue(PointF value, int index)
		{
			// Snaps relative to the controller before the given index; index 0 or an empty list
			// returns the point unchanged. RegularPathConfigurator reports false here, so its
			// points never snap.
			if ((CanSnapToAngle) && (index > 0) && (controllers.Count > 0))
				return Geometry.SnapToAngle(controllers[index - 1], value);
			else
				return value;
		}

		protected void AddController(PointF value)
		{
            // Snaps using the index the new point is about to get; only Control alone counts, not
            // Control with other modifiers.
            if (Control.ModifierKeys == Keys.Control)
				value = SnapControllerValue(value, CurrentContollerId + 1);
			controllers.Add(value);
			OnChanged();
		}

		protected void SetController(PointF value)
		{
			// Also requires the shape to allow snapping. Overwrites the live point, so at least
			// one controller must exist; MouseMove checks this before calling.
			if ((shape != null) && (shape.CanSnapToAngle) && (Control.ModifierKeys == Keys.Control))
				value = SnapControllerValue(value, CurrentContollerId);

			controllers[CurrentContollerId] = value;
			OnChanged();
		}
		
		protected void RemoveController()
		{
            // Removes the controller before the live point, so the live point stays last: [A,B,C]
            // becomes [A,C]. With exactly one controller nothing happens; with none, Cancelled is
            // raised.
            if (CurrentContollerId > 0)
            {
                controllers.RemoveAt(CurrentContollerId - 1);
                OnChanged();
            }

            if (CurrentContollerId == -1)
                OnCancelled();
		}

		public virtual void Reset()
		{
			// Only clears points and refreshes status; no Changed event is raised and the shape is
			// left as is.
			if (controllers.Count > 0)
				controllers.Clear();

			UpdateStatus();
		}

		private void UpdateStatus()
		{
			Status = GetCurrentStatus();
		}

		protected virtual string GetCurrentStatus()
		{
            // Before any point the text asks for a click when the shape needs only one controller
            // and a drag otherwise; once started, shapes with at most three controllers are
            // finished by releasing the button, others by double-click.
            if (CurrentContollerId == -1)
            {
            	if( maxControllerCount == 1 )
				{
				    return string.Format( "{0} {1}", Dialogs.Translator.Tr( "Click to create a new" ), Shape != null ? Shape.Name : Dialogs.Translator.Tr( "Shape" ) );
				}
                return string.Format("{0} {1}", Dialogs.Translator.Tr("Drag to start creating a new"), Shape != null ? Shape.Name : Dialogs.Translator.Tr("Shape"));
            }
            else
            {
                if (maxControllerCount <= 3)
                {
                    return Dialogs.Translator.Tr("Release LMB to finish. Press Esc to cancel.");
                }

                return Dialogs.Translator.Tr("Double-click to finish. Press Esc to cancel.");
			}
		}

		protected virtual void TryToFinish(bool requireMaxControllerCount)
		{
		    // Cancels when there are more controllers than allowed or the shape reports itself
		    // empty; otherwise finishes when the count equals the maximum, or, when the maximum is
		    // not required, when it reaches the minimum. Example: min 2, max 5, three points:
		    // Return finishes, mouse-up does not.
		    if (CurrentContollerId + 1 > maxControllerCount || (shape != null && shape.IsEmpty))
		    {
		        OnCancelled();
		        return;
		    }
            if (IsConfigurationComplete || (requireMaxControllerCount == false && CurrentContollerId + 1 >= minControllerCount))
            {
                OnFinished();
            }
		}
		#region MouseEventHandlers

		/// <summary>
		/// Both checks run on the same press: the first adds controller 0 and the second
		/// immediately adds a live copy at the same spot for multi-point shapes. Later presses,
		/// with two or more points, add nothing here.
		/// </summary>
		public virtual bool MouseDown(MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Left)
            {
                PointF location = display.ViewToShapeSpace(e.Location);

                if (CurrentContollerId == -1)
                    AddController(location);

                if ((CurrentContollerId == 0) && (maxControllerCount > 1))
                    AddController(location);

				return true;
            }
            else if (e.Button == MouseButtons.Right)
            {
                RemoveController();
				return true;
            }

            return false;
		}


		public virtual bool MouseDoubleClick(MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Left)
            {
                // When the count lies strictly between minimum and maximum, one controller is
                // dropped before finishing without requiring the maximum.
                if ((CurrentContollerId + 1 < maxControllerCount) && (CurrentContollerId + 1 > minControllerCount))
                    RemoveController();

                TryToFinish(false);

				return true;
            }

            return false;
		}

		public virtual bool MouseWheel(MouseEventArgs e)
		{
            return false;
		}

		public virtual bool MouseUp(MouseEventArgs e)
		{
            // A point is added only if the shape is not full, at least two points exist, and the
            // release lies beyond the neighbourhood radius from the point before the live one.
            // Example: a two-controller shape already has two points after MouseDown, so nothing
            // is added and TryToFinish completes the drag.
            if (e.Button == MouseButtons.Left)
            {
                PointF location = display.ViewToShapeSpace(e.Location);

                if ((CurrentContollerId + 1 < maxControllerCount) && (CurrentContollerId > 0) &&
                    (Geometry.PointToPointDistance(location, controllers[CurrentContollerId - 1]) > display.PointNeighbourhood))
                {
                    AddController(location);
                }

                TryToFinish(requireMaxControllerCount: true);

                return true;
            }

            return false;
		}

		public virtual bool MouseMove(MouseEventArgs e)
		{
            // Moves the live point with the left button held or with no button, so the live point
            // of a multi-click shape follows the cursor between clicks.
            if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.None))
            {
                if (CurrentContollerId >= 0)
                {
                    SetController(display.ViewToShapeSpace(e.Location));
                    return true;
                }
			}

            return false;
		}

        #endregion

        #region KeybaordEventHandlers

        public virtual bool KeyDown(KeyEventArgs e)
		{
			// Backspace removes a point and Return finishes with the minimum. Escape reports
			// handled only once a configuration has started, but raises Cancelled in either case.
			switch (e.KeyData)
			{
			case Keys.Back :
                RemoveController();
				e.Handled = true;
			    break;

			case Keys.Return :
				TryToFinish(false);
                e.Handled = true;
			    break;

			case Keys.Escape :
				e.Handled = IsConfigurationStarted;
				OnCancelled();
			    break;
			}
            return e.Handled;
		}

		public virtual void KeyUp(KeyEventArgs e)
		{
		}

		#endregion


		#region Drawing
        /// <summary>
        /// Drawing is left entirely to the shape.
        /// </summary>
        public virtual void Paint(PaintEventArgs e)
		{
            if (Shape != null)
                Shape.Paint(e);
		}

		#endregion

		public virtual IEnumerable<ToolStripItem> GetToolStripItems()
		{
			yield break;
		}

		#endregion

		#endregion

		#region Fields
		#region Private

        private readonly List<PointF> controllers;

		private IShape shape;

        #endregion
		#region Protected
		#region Readonly

        protected readonly IDisplay display;


        private readonly int maxControllerCount;

        private readonly int minControllerCount;

        #endregion
        private string status;

		#endregion

		#endregion
	}
	#endregion
	#region ShapeConfiguratorTool

	/// <summary>
	/// Exposes a ShapeConfigurator through the tool interface: input and painting are forwarded,
	/// and the factory supplies a new shape on activation and after each cancel.
	/// </summary>
	public class ShapeConfiguratorTool : ITool, IDisposable
	{
        #region Changed
        public event EventHandler Activated;

        public event EventHandler Deactivated;

        public event EventHandler StatusChanged;

        public event EventHandler CursorChanged;

        public event EventHandler ControlSetChanged;

        public event EventHandler Finished;

        public event EventHandler ToolStripItemsChanged;
        #endregion
		#region Properties
		#region Public

		#region ITool
		public Cursor Cursor
        {
			get { return Cursors.Cross; }
		}
        public Cursor DefaultCursor
        {
			get { return Cursors.Cross; }
        }

		public string Status
		{
            get { return configurator.Status; }
		}

		public string Description
		{
			get { return description; }
		}
		public IList<Control> Controls
		{
			get { return null; }
        }

        public IEnumerable<ToolStripItem> ToolStripItems
        { get { return Configurator.GetToolStripItems(); } }
		#endregion

        public IShape Shape
        {
            get { return configurator == null ? null : configurator.Shape; }
        }

        public ShapeConfigurator Configurator
        {
            get { return configurator; }
        }
		#endregion

		#endregion

		#region Methods

		#region Public

        public ShapeConfiguratorTool(Func<IShape> shapeCreator, IDisplay display, string description, int minControllerCount, int maxControllerCount)
            : this(shapeCreator, new ShapeConfigurator(display, minControllerCount, maxControllerCount), description)
        {
        }

        public ShapeConfiguratorTool(Func<IShape> shapeCreator, ShapeConfigurator configurator, string description)
		{
            this.shapeCreator = shapeCreator;
            this.configurator = configurator;

            // The configurator is not null-checked, so a null one fails here.
            this.configurator.Finished += configurator_Finished;
            this.configurator.StatusChanged += configurator_StatusChanged;
            this.configurator.Cancelled += configurator_Cancelled;

            this.description = description;
		}

		#region ITool
        public void ResetToolTip()
        { }

        public string GetControlTip(System.ComponentModel.Component control)
        { return string.Empty; }

		#region ToolEventHandlers

		#region Mouse

        public bool OnMouseDown(MouseEventArgs e)
        {
            return (configurator != null) && configurator.MouseDown(e);
        }

        public bool OnMouseMove(MouseEventArgs e)
        {
            return (configurator != null) && configurator.MouseMove(e);
        }

        public bool OnMouseUp(MouseEventArgs e)
        {
            return (configurator != null) && configurator.MouseUp(e);
        }

        public bool OnMouseDoubleClick(MouseEventArgs e)
        {
            return (configurator != null) && configurator.MouseDoubleClick(e);
        }

        public bool OnMouseWheel(MouseEventArgs e)
        {
            return (configurator != null) && configurator.MouseWheel(e);
        }
		#endregion

		#region Keyboard
        public void OnKeyDown(KeyEventArgs e)
        {
            if (configurator != null)
                configurator.KeyDown(e);
        }

		public void OnKeyUp(KeyEventArgs e)
		{
			if (configurator != null)
                configurator.KeyUp(e);
		}
		#endregion
		#endregion

		#region Drawing
        public void Draw(Graphics graphics)
        {
            // Wraps the graphics in paint arguments whose rectangle is the rounded clip bounds.
            if (configurator != null)
                configurator.Paint(new PaintEventArgs(graphics, System.Drawing.Rectangle.Round(graphics.ClipBounds)));
		}

		#endregion

		public IEnumerable<ToolStripItem> GetContextMenuItems(System.Drawing.Point location)
		{
			yield break;
		}

        public void Reset()
        {
            // Assigning the shape also resets the configurator's points. The factory must not
            // return null, because the next line reads from it; the shape stays hidden until its
            // first controller exists.
            configurator.Shape = shapeCreator();
            configurator.Shape.Hidden = true;
        }
		
        public virtual void Activate()
		{
            Reset();
			OnActivated();
		}
		
        public void Deactivate()
		{
			// Dropping the shape also clears the configurator's controllers through its
			// ShapeChanged handling.
			configurator.Shape = null;
			OnDeactivated();
		}
		#endregion
		
		#region IDisposable Members

		public void Dispose()
		{

		}

		#endregion

		#region Events

        private void OnStatusChanged(EventArgs args)
        {
            if (StatusChanged != null)
                StatusChanged(this, args);
        }

		protected virtual void OnActivated()
		{
            if (Activated != null)
                Activated(this, EventArgs.Empty);
		}

		protected virtual void OnDeactivated()
		{
            if (Deactivated != null)
                Deactivated(this, EventArgs.Empty);
		}

		protected virtual void OnCursorChanged()
		{
            if (CursorChanged != null)
                CursorChanged(this, EventArgs.Empty);
		}

		protected virtual void OnCursorChanged(object sender)
		{
            if (CursorChanged != null)
                CursorChanged(sender, EventArgs.Empty);
		}

		protected virtual void OnControlSetChanged()
		{
            if (ControlSetChanged != null)
                ControlSetChanged(this, EventArgs.Empty);
		}

        protected virtual void OnToolStripItemsChanged()
        {
            if (ToolStripItemsChanged != null)
                ToolStripItemsChanged(this, EventArgs.Empty);
        }

		protected virtual void OnFinished()
		{
            if(Finished != null)
                Finished(this, EventArgs.Empty);
		}

		#endregion

		#region Configurator event handlers

        void configurator_Finished(object sender, EventArgs e)
        {
			// Only forwards; unlike cancellation, no new shape is created here.
			OnFinished();
		}

        void configurator_StatusChanged(object sender, EventArgs e)
        {
            OnStatusChanged(e);
        }

        void configurator_Cancelled(object sender, EventArgs e)
        {
            // Cancelling discards the current shape and its points by getting a new one from the
            // factory.
            Reset();
        }

        #endregion
        #endregion
        #endregion

        #region Fields

        /// <summary>
        /// Owned by the tool for its whole life; the three handlers subscribed in the constructor
        /// are never removed.
        /// </summary>
        private readonly ShapeConfigurator configurator;

        private readonly Func<IShape> shapeCreator;

        private readonly string description;
        #endregion
    }
	#endregion
}
