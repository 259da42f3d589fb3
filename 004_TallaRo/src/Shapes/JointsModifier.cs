using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Studio;
using TallaRo.Data.Dialogs;

namespace TallaRo.Shapes
{
	/// <summary>
	/// Lets user to modify shape of IJointsContainer object by moving its joints or deleting/adding some.
	/// </summary>
	internal class JointsModifier : ShapeModifier
	{
		#region Fields

		List<int> selectedControllers;
		/// <summary>
		/// Shared by every JointsModifier, so switching mode on one editor switches it on all of
		/// them. The buttons of the other instances are not refreshed here, so their checked state
		/// can lag behind until their own Mode setter runs.
		/// </summary>
		static JointModificationMode mode;

		ToolStripButton moveButton;
		ToolStripButton removeButton;
		ToolStripButton addButton;

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether moving controllers is allowed.
		/// </summary>
		public bool AllowMoving { get; set; } = true;
		#endregion


		#region Constructors

        /// <summary>
		/// Initializes a new instance of <see cref="JointsModifier"/> class.
		/// </summary>
        public JointsModifier(IDisplay display, ShapesManager shapesManager) : base(display, shapesManager) 
		{
			// Holds indices into JointsShape.Joints, not points. It is cleared whenever the shape
			// changes because those indices stop meaning anything then.
			selectedControllers = new List<int>();

			moveButton = new ToolStripButton("MoveButton", TallaRo.Data.Dialogs.Properties.Resources.movePoint);
			// The initial checked state comes from the shared static mode, so a new modifier shows
			// whatever mode the last one left behind.
			moveButton.Checked = Mode == JointModificationMode.Move;
			moveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			moveButton.Click += delegate { Mode = JointModificationMode.Move; };
			moveButton.ToolTipText = Translator.Tr("Enables moving selected points.");
			moveButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
			moveButton.Tag = "JointsModifier";

			removeButton = new ToolStripButton("RemoveButton", TallaRo.Data.Dialogs.Properties.Resources.removePoint);
			removeButton.Checked = Mode == JointModificationMode.Delete;
			removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			removeButton.Click += delegate { Mode = JointModificationMode.Delete; };
			removeButton.ToolTipText = Translator.Tr("Enables deleting clicked points.");
			removeButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
			removeButton.Tag = "JointsModifier";

			addButton = new ToolStripButton("addButton", TallaRo.Data.Dialogs.Properties.Resources.addPoint);
			addButton.Checked = Mode == JointModificationMode.Add;
			addButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			addButton.Click += delegate { Mode = JointModificationMode.Add; };
			addButton.ToolTipText = Translator.Tr("Enables adding points.");
			addButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
			addButton.Tag = "JointsModifier";
		}

		#endregion


		#region Overridden properties

        /// <summary>
        /// Gets a copy of the collection of current locations (in shape space) of controllers.
        /// </summary>
        public override PointF[] Controllers
        {
            get
            {
                // With no joint shape this returns an empty array rather than null, so callers can
                // enumerate the result without checking.
                if (JointsShape == null) return new PointF[0];
                return JointsShape.Joints.ToArray();
            }
        }
		#endregion

		#region Methods

		/// <summary>
		/// Gets current shape, converted to <see cref="IJointsContainer"/> type.
		/// </summary>
		IJointsContainer JointsShape
		{
			get { return Shape as IJointsContainer; }
		}


		/// <summary>
		/// Gets a mode of current joint modifying.
		/// </summary>
		/// <remarks>Mode is a static property, unifying all <see cref="JointsModifier"/> objects in one window.
		/// Example of a mode is removing joints - clicking on a joint removes it.</remarks>
		JointModificationMode Mode
		{
			get { return mode; }
			set
			{
				if (mode != value)
				{
					mode = value;
					// This runs only on a real change, which keeps the three buttons from being
					// rewritten when the same mode button is clicked again.
					OnModeChanged();
				}
			}
		}


		/// <summary>
		/// In moving mode, adds a joint on the location of receiver or removes the joint located there.
		/// </summary>
		public override void MouseDoubleClick(MouseEventArgs e)
		{
			if (JointsShape == null) return;
			if (!JointsShape.IsExpandable) return;

			if (Mode == JointModificationMode.Move)
			{
				// Each double click is opened as one undo step. When the shape is destroyed, the
				// closing suspend is skipped, because there is no shape left to record.
				ShapesManager.ResumeUndoChanges(true);
				var transaction = true;
                var point = Display.ViewToShapeSpace(e.Location);
				// Double-clicking empty space on the shape adds a joint. Double-clicking an
				// existing joint removes it, unless that would drop the count to MinimumJointCount
				// or below, in which case the whole shape goes.
				if (GetControllerIndexAtLocation(point) == -1)
				{
					JointsShape.InsertJoint(point);
				}
				else if (JointsShape.JointCount > JointsShape.MinimumJointCount)
				{
					JointsShape.RemoveJoint(point);
				}
				else
				{
                    //that case means removing the whole shape
					OnShapeDestroyed();
					transaction = false;
				}
				if (transaction)
					ShapesManager.SuspendUndoChanges();
			}
		}


		/// <summary>
		/// Adds new joint on the location of <paramref name="viewPoint"/>, if modifier is in adding mode,
		/// or removes the joint there, if modifier is in deleting mode.
		/// Returns true if the click was handled, otherwise - false.
		/// </summary>
		/// <param name="viewPoint">Click point in view space.</param>
		public override bool Click(System.Drawing.Point viewPoint)
		{
			if (Mode != JointModificationMode.Move && JointsShape != null && JointsShape.IsExpandable)
			{
                var point = Display.ViewToShapeSpace(viewPoint);
				
				// Clicks outside the shape are reported as unhandled (false), so the caller can
				// treat them as a selection or a click on another shape.
				if (Shape.ContainsPoint(point))
				{
					ShapesManager.ResumeUndoChanges(true);
					if (Mode == JointModificationMode.Add)
					{
						JointsShape.InsertJoint(point);						
					}
					else if (Mode == JointModificationMode.Delete && GetControllerIndexAtLocation(point) != -1)
					{
						if (JointsShape.JointCount > JointsShape.MinimumJointCount)
						{
							JointsShape.RemoveJoint(point);
						}
						else
						{
                            //that case means removing the whole shape
							OnShapeDestroyed();
						}						
					}
					ShapesManager.SuspendUndoChanges();
					return true;
				}
			}
            return false;
		}


		/// <summary>
		/// Selects controllers from the rect specified.
		/// If pressed ctrl, adds it's controllers to current selection.
		/// Returns true if at least one controller is selected, otherwise - false.
		/// </summary>
		public override bool Select(RectangleF selectionRect)
		{
			// Without Ctrl held, the earlier selection is dropped even when the rectangle turns
			// out to catch nothing.
			if ((Control.ModifierKeys & Keys.Control) == 0)
			{
				selectedControllers.Clear();
			}

			// A shape with a single joint is never box-selected, which matches PaintControllers
			// drawing no handles for it.
			if (JointsShape == null || JointsShape.JointCount <= 1)
				return false;

			var result = false;
			var actives = -1;
			for (int index = 0; index < JointsShape.Joints.Count; index++)
			{
				if (selectionRect.Contains(JointsShape.Joints[index]))
				{
					result = true;
					if (!selectedControllers.Contains(index))
						selectedControllers.Add(index);
					if (actives == -1)
						actives = index;
				}
			}
			// The lowest selected index becomes the current controller. SetCurrentController
			// measures its drag delta from this joint. When nothing is hit, the index becomes -1.
			CurrentControllerIndex = actives;

			return result;
		}


		/// <summary>
		/// Moves all joints of the shape the distance determined by <paramref name="offset"/>.
		/// </summary>
		public override PointF Move(PointF offset)
		{
			return Move(Shape, offset);
		}

        public override PointF Move(IShape shape, PointF offset)
        {
			if (!AllowMoving) return PointF.Empty;

			var jointsShape = shape as IJointsContainer;
			if(jointsShape == null && shape is ICompoundShape)
            {
				// For a compound shape, only the first inner shape is moved. The change events are
				// still suspended on the outer shape.
				jointsShape = (shape as ICompoundShape).InnerShapes.First() as IJointsContainer;
            }
			var currentOffset = offset;
			if (jointsShape != null)
			{
                shape.SuspendChangeEvents();
				for (var i = 0; i < jointsShape.JointCount; i++)
				{
					// Only the offset returned for the last joint is passed back. Each joint is
					// moved by the original offset, not by the offset returned for the previous
					// joint.
					currentOffset = jointsShape.MoveJoint(i, offset);
				}
				shape.ResumeChangeEvents(true);
			}				

			return currentOffset;
		}

		/// <summary>
		/// Returns current controller's state.
		/// </summary>
		public override ControllerState GetControllerState(int index)
		{
			if (selectedControllers.Contains(index))
				return ControllerState.Selected;

			return ControllerState.Default;
		}


		/// <summary>
		/// Moves selected controllers to point <paramref name="value"/>. Supports
		/// snap-to-angle movements if ctrl key is pressed.
		/// </summary>
		public override void SetCurrentController(PointF value)
		{
			if (JointsShape == null || Mode != JointModificationMode.Move || !AllowMoving) return;

			// Angle snapping applies only while Ctrl alone is held and exactly one joint is
			// selected.
			if (Control.ModifierKeys == Keys.Control && JointsShape.JointCount > 1 && selectedControllers.Count == 1)
			{
				// Neighbours wrap around, so with 5 joints index 0 has previous index 4 and next
				// index 1.
				var previousIndex = CurrentControllerIndex == 0 ? JointsShape.JointCount - 1 : CurrentControllerIndex - 1;
				var nextIndex = (CurrentControllerIndex + 1) % JointsShape.JointCount;
				// An interior joint, or any joint of a cyclic shape, snaps against both of its
				// neighbours. An end joint of an open shape snaps against its single neighbour
				// instead.
				if (JointsShape.JointCount > 2 && (JointsShape.IsCyclic || CurrentControllerIndex > 0 && CurrentControllerIndex < JointsShape.JointCount - 1))
				{
						value = Geometry.SnapAngles(JointsShape.GetJoint(previousIndex), JointsShape.GetJoint(nextIndex), value,
							Display.PointNeighbourhood * 5f);
				}
				else
				{
					if (CurrentControllerIndex == 0)
						value = Geometry.SnapToAngle(JointsShape.GetJoint(1), value);
					else
						value = Geometry.SnapToAngle(JointsShape.GetJoint(JointsShape.JointCount - 2), value);
				}
			}

			Shape.SuspendChangeEvents();
			// The delta is taken from the current controller and applied to every selected joint,
			// so a multi-selection moves rigidly. For example, dragging the current joint from
			// (10,10) to (15,12) moves each selected joint by (5,2).
			var delta = new PointF(value.X - JointsShape.Joints[CurrentControllerIndex].X,
				value.Y - JointsShape.Joints[CurrentControllerIndex].Y);

			for (int i = 0; i < selectedControllers.Count; i++)
			{
				JointsShape.MoveJoint(selectedControllers[i], delta);
			}
			Shape.ResumeChangeEvents(true);
		}


		public override bool SupportsShape(IShape shape)
		{
			return shape is IJointsContainer;
		}


		/// <summary>
		/// Clears selected controllers while changing area.
		/// </summary>
		protected override void OnShapeChanged()
		{
			selectedControllers.Clear();

			// A null shape is accepted, so the modifier can be detached. Any other shape that is
			// not an IJointsContainer throws.
			if (Shape == null || SupportsShape(Shape))
			{
				base.OnShapeChanged();

				removeButton.Enabled = addButton.Enabled = JointsShape != null && JointsShape.IsExpandable;
				moveButton.Enabled = JointsShape != null;
				
				// If a shape that is not expandable is attached while Add or Delete is active, the
				// editor falls back to Move. Otherwise it would stay in a mode whose button is
				// disabled.
				if ((removeButton.Checked && !removeButton.Enabled) ||
					(addButton.Checked && !addButton.Enabled))
				{
					removeButton.Checked = addButton.Checked = false;
					moveButton.Checked = true;
					Mode = JointModificationMode.Move;
				}
			}
			else
				throw new NotSupportedException("The shape is not supported by this modifier. Must implement IJointsContainer interface");
		}

		protected override void OnCurrentControllerIndexChanged()
		{
			if (!selectedControllers.Contains(CurrentControllerIndex))
			{
				// Ctrl-clicking adds the joint to the selection, while a plain click replaces the
				// selection. An index of -1 always clears it.
				if ((Control.ModifierKeys & Keys.Control) == 0 || CurrentControllerIndex == -1)
				{
					selectedControllers.Clear();
				}
				if (CurrentControllerIndex != -1)
				{
					selectedControllers.Add(CurrentControllerIndex);
				}
			}
			base.OnCurrentControllerIndexChanged();
		}


		/// <summary>
		/// Called when <see cref="Mode"/> property value is changed.
		/// </summary>
		void OnModeChanged()
		{
			moveButton.Checked = (Mode == JointModificationMode.Move);
			removeButton.Checked = Mode == JointModificationMode.Delete;
			addButton.Checked = Mode == JointModificationMode.Add;
		}


		/// <summary>
		/// Returns a value indicating whether the point in shape space belongs to the shape.
		/// For JointsModifier counts the whole shape.
		/// </summary>
		public override bool ContainsPoint(PointF location)
		{
			// Any point inside an expandable shape counts as part of the modifier, so add and
			// delete clicks reach Click.
			if (JointsShape != null && JointsShape.IsExpandable && Shape.ContainsPoint(location))
				return true;
			return base.ContainsPoint(location);
		}		


		/// <summary>
		/// Gets cursor appropriate for a <paramref name="location"/> given in the shape space.
		/// </summary>
		public override System.Windows.Forms.Cursor GetCursorAt(PointF location)
		{
			if (ContainsPoint(location))
			{
				switch (Mode)
				{
					case JointModificationMode.Move:
						if (GetControllerIndexAtLocation(location) == -1)
							return System.Windows.Forms.Cursors.SizeAll;						
						return TallaRo.Studio.Cursors.Hand;						
					case JointModificationMode.Add:
						return System.Windows.Forms.Cursors.Cross;						                        
					case JointModificationMode.Delete:
						if (GetControllerIndexAtLocation(location) == -1)
							return System.Windows.Forms.Cursors.No;						
						return TallaRo.Studio.Cursors.Hand;						                        
				}
			}
			return base.GetCursorAt(location);
		}


		protected override void PaintControllers(PaintEventArgs e)
		{
			if (JointsShape != null && JointsShape.JointCount > 1)
				base.PaintControllers(e);
		}


		#endregion


		public override IEnumerable<ToolStripItem> GetToolStripItems()
		{
			yield return addButton;
			yield return removeButton;
			yield return moveButton;
		}


		public override IList<ToolStripItem> GetContextMenuItems(PointF location, out bool allowMerge)
		{
			var result = new List<ToolStripItem>();
			allowMerge = true;
			if (Shape == null) return result;

			int hoveredControllerIndex = GetControllerIndexAtLocation(location);

			if (hoveredControllerIndex != -1)
			{
				if (JointsShape.IsExpandable)
				{
					var tsiRemovePoint = new ToolStripMenuItem(selectedControllers.Count > 1 ? Translator.Tr("Remove Selected Points") : Translator.Tr("Remove Point"));
					tsiRemovePoint.Click += new EventHandler((s, e) =>
					{
						Shape.SuspendChangeEvents();
						List<int> indices = new List<int>();
						// The selection takes precedence over the hovered joint. Indices are
						// sorted and removed from highest to lowest, so each removal leaves the
						// remaining lower indices valid.
						if (selectedControllers.Count > 0)
						{
							indices.AddRange(selectedControllers);
							indices.Sort();
						}
						else
						{
							indices.Add(hoveredControllerIndex);
						}
						// If removing the chosen joints would leave fewer than MinimumJointCount,
						// the whole shape is destroyed instead. The shape can then be null, which
						// is why line 465 checks it.
						if (JointsShape.JointCount - indices.Count >= JointsShape.MinimumJointCount)
						{
							for (int i = indices.Count - 1; i >= 0; i--)
							{
								JointsShape.RemoveJoint(JointsShape.GetJoint(indices[i]));
							}
						}
						else
							OnShapeDestroyed();
						if (Shape != null)
							Shape.ResumeChangeEvents(true);
						CurrentControllerIndex = -1;
					});
						
					// Point-specific menu items stop the base menu from being merged in.
					allowMerge = false;
					result.Add(tsiRemovePoint);
				}

				if (JointsShape.IsExpandable)
				{
					var tsiPointProperties = new PropertiesToolStripItem(new RoundedPointF(JointsShape.GetJoint(hoveredControllerIndex)));
					tsiPointProperties.Tag = "PointProperties";
					tsiPointProperties.PropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler((s, e) =>
					{
						// hoveredControllerIndex is captured when the menu is built, so an edit
						// applies to that index even if joints change afterwards.
						JointsShape.SetJoint(hoveredControllerIndex, (RoundedPointF)(s as PropertyGrid).SelectedObject);
					});

					allowMerge = false;
					result.Add(tsiPointProperties);
				}
			}

			if (allowMerge)
			{
				bool baseAllowMerge;
				result.AddRange(base.GetContextMenuItems(location, out baseAllowMerge));
			}

			return result;
		}

		struct RoundedPointF
		{
			public RoundedPointF(float x, float y)
			{
				this.x = x;
				this.y = y;
			}

            public RoundedPointF(PointF point)
            {
                x = point.X;
                y = point.Y;
            }

			private float x;
			/// <summary>
			/// FloatConverter controls how X and Y are shown and parsed in the property grid.
			/// </summary>
			[TypeConverter(typeof(FloatConverter))]
			public float X
			{
				get { return x; }
				set { x = value; }
			}

			private float y;
			[TypeConverter(typeof(FloatConverter))]
			public float Y
			{
				get { return y; }
				set { y = value; }
			}


			public static implicit operator RoundedPointF(PointF p)
			{
				return new RoundedPointF(p.X, p.Y);
			}

			public static implicit operator PointF(RoundedPointF p)
			{
				return new PointF(p.X, p.Y);
			}
		}
    }
}
