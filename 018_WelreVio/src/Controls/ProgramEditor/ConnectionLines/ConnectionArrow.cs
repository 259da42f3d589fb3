/*
 * Draws the arrowhead at one end of a connection line and acts as its hit-test target. The
 * constructor fixes the arrow's glyph elements, usually derived from the connection's mode flags.
 * Align then sets the tip location, direction and bounding rectangle, which Paint, ContainsPoint
 * and the IHotElement members all read. Clear empties that rectangle so the arrow neither paints
 * nor accepts hits until it is aligned again. Visibility and the hot state are shared with the
 * parent line: hiding the arrow hides the line, and a hot-state change repaints the line's pen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Properties;
using TallaRo.Studio;
using TallaRo.ProgramEditor.Drawing;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines {
	/// <summary>
	/// Holds the glyph elements fixed at construction; location, direction and bounds are
	/// recomputed by each Align call.
	/// </summary>
	public class ConnectionArrow : IProgramViewElement, IHotElement {
		bool isHot;
		Rectangle boundingRectangle;

		public ArrowElement Elements { get; }
		public Point Location { get; set; }

		public ConnectionLine ParentLine { get; }

		public string Name => $"{ParentLine.Name} - arrow";

		/// <summary>
		/// The size follows the rectangle computed in Align, so assigning to it has no effect.
		/// </summary>
		public Size Size {
			get => boundingRectangle.Size;
			set {
			}
		}
		public Rectangle BoundingRectangle => boundingRectangle;

		public Program.Connection Connection => ParentLine.Connection;

		public ArrowDirection Direction { get; private set; }

		/// <summary>
		/// Widens the hit area by 2 px on every side so a thin arrow is easier to grab. For
		/// example, bounds (95,42,10,8) become (93,40,14,12).
		/// </summary>
		public Rectangle GetActiveRectangle() {
			Rectangle r = boundingRectangle;
			r.Inflate(2, 2);
			return r;
		}

		/// <summary>
		/// Passing nothing, or the zero value of ArrowElement, selects elements from the line; so
		/// an arrow with no elements at all cannot be requested explicitly.
		/// </summary>
		public ConnectionArrow(ConnectionLine parentLine, ArrowElement elements = default(ArrowElement)) {
			this.ParentLine = parentLine;
			if (elements == default(ArrowElement)) {
				// default behavior - just choose elements correctly
				this.Elements = GetLineArrowElements(parentLine);
			} else {
				this.Elements = elements;
			}
		}

		/// <summary>
		/// A destination of ExternalInputsHub always gets the conversion glyph. Otherwise a broken
		/// connection is treated as plain Normal, and the ArrayPure and Conditional bits are masked
		/// off so they never change the glyph. In every listed case Skip adds Ex, InitializeOnly,
		/// Const and Readonly add Star, Const and Readonly add FilledNonMutable, Init and Reinit
		/// add Filled, and Mutable adds Nullability. For example, Mutable|Init|Conditional is
		/// masked to Mutable|Init and yields Filled|Nullability|Normal.
		/// </summary>
		private static ArrowElement GetLineArrowElements(ConnectionLine line) {
			if (line.DestinationPortConnector is WelreVio.Controls.ProgramEditor.ExternalInputsHub) {
				return ArrowElement.Conversion;
			}

			switch (
				(line.Connection.IsBroken
					? Program.ConnectionMode.ModeFlags.Normal
					: line.Connection.Mode.GetFlags())
				& ~(Program.ConnectionMode.ModeFlags.ArrayPure | Program.ConnectionMode.ModeFlags.Conditional)
				) {
				case Program.ConnectionMode.ModeFlags.Normal:
					return ArrowElement.Normal;
				case Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.Normal | ArrowElement.Ex;
				case Program.ConnectionMode.ModeFlags.InitializeOnly:
					return ArrowElement.Star | ArrowElement.Normal;
				case Program.ConnectionMode.ModeFlags.InitializeOnly | Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.Star | ArrowElement.Normal | ArrowElement.Ex;

				case Program.ConnectionMode.ModeFlags.Const:
				case Program.ConnectionMode.ModeFlags.Readonly:
					return ArrowElement.FilledNonMutable | ArrowElement.Star | ArrowElement.Normal;

				case Program.ConnectionMode.ModeFlags.Const | Program.ConnectionMode.ModeFlags.Skip | Program.ConnectionMode.ModeFlags.Init:
				case Program.ConnectionMode.ModeFlags.Const | Program.ConnectionMode.ModeFlags.Skip | Program.ConnectionMode.ModeFlags.Reinit:
				case Program.ConnectionMode.ModeFlags.Readonly | Program.ConnectionMode.ModeFlags.Skip | Program.ConnectionMode.ModeFlags.Init:
				case Program.ConnectionMode.ModeFlags.Readonly | Program.ConnectionMode.ModeFlags.Skip | Program.ConnectionMode.ModeFlags.Reinit:
					return ArrowElement.FilledNonMutable | ArrowElement.Filled | ArrowElement.Star | ArrowElement.Normal | ArrowElement.Ex;

				case Program.ConnectionMode.ModeFlags.Const | Program.ConnectionMode.ModeFlags.Skip:
				case Program.ConnectionMode.ModeFlags.Readonly | Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.FilledNonMutable | ArrowElement.Star | ArrowElement.Normal | ArrowElement.Ex;

				case Program.ConnectionMode.ModeFlags.Mutable:
					return ArrowElement.Nullability | ArrowElement.Normal;
				case Program.ConnectionMode.ModeFlags.Mutable | Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.Nullability | ArrowElement.Normal | ArrowElement.Ex;

				case Program.ConnectionMode.ModeFlags.Mutable | Program.ConnectionMode.ModeFlags.Init:
					return ArrowElement.Filled | ArrowElement.Nullability | ArrowElement.Normal;
				case Program.ConnectionMode.ModeFlags.Mutable | Program.ConnectionMode.ModeFlags.Init | Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.Filled | ArrowElement.Nullability | ArrowElement.Normal | ArrowElement.Ex;

				case Program.ConnectionMode.ModeFlags.Init | Program.ConnectionMode.ModeFlags.Skip:
				case Program.ConnectionMode.ModeFlags.Reinit | Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.Filled | ArrowElement.Normal | ArrowElement.Ex;

				case Program.ConnectionMode.ModeFlags.Const | Program.ConnectionMode.ModeFlags.Init:
				case Program.ConnectionMode.ModeFlags.Const | Program.ConnectionMode.ModeFlags.Reinit:
				case Program.ConnectionMode.ModeFlags.Readonly | Program.ConnectionMode.ModeFlags.Init:
				case Program.ConnectionMode.ModeFlags.Readonly | Program.ConnectionMode.ModeFlags.Reinit:
					return ArrowElement.FilledNonMutable | ArrowElement.Filled | ArrowElement.Star | ArrowElement.Normal;

				case Program.ConnectionMode.ModeFlags.Init:
				case Program.ConnectionMode.ModeFlags.Reinit:
					return ArrowElement.Filled | ArrowElement.Normal;

				case Program.ConnectionMode.ModeFlags.Init | Program.ConnectionMode.ModeFlags.InitializeOnly:
				case Program.ConnectionMode.ModeFlags.Reinit | Program.ConnectionMode.ModeFlags.InitializeOnly:
					return ArrowElement.Filled | ArrowElement.Star | ArrowElement.Normal;

				case Program.ConnectionMode.ModeFlags.Init | Program.ConnectionMode.ModeFlags.InitializeOnly | Program.ConnectionMode.ModeFlags.Skip:
				case Program.ConnectionMode.ModeFlags.Reinit | Program.ConnectionMode.ModeFlags.InitializeOnly | Program.ConnectionMode.ModeFlags.Skip:
					return ArrowElement.Filled | ArrowElement.Star | ArrowElement.Normal | ArrowElement.Ex;

				// Any combination not listed above falls back to the plain arrow.
				default:
					return ArrowElement.Normal;
			}

		}

		public bool ContainsPoint(Point point) {
			return GetActiveRectangle().Contains(point);
		}

		/// <summary>
		/// When the connection is broken and its destination port is invalid, the default cursor is
		/// shown instead of the hand. Otherwise the hand appears closed only while exactly the left
		/// button is held.
		/// </summary>
		public Cursor GetCursor(Point location, MouseButtons buttons) {
			if (this.Connection.IsBroken &&
				!this.Connection.DestinationPort.IsValid) {
				return System.Windows.Forms.Cursors.Default;
			} else {
				if (buttons != MouseButtons.Left) {
					return TallaRo.Studio.Cursors.OpenedHand;
				} else {
					return TallaRo.Studio.Cursors.ClosedHand;
				}
			}
		}

		public void Paint(PaintEventArgs e) {
			Paint(e, ParentLine.CurrentPen);
		}
		/// <summary>
		/// Skips drawing when the arrow has not been aligned or has been cleared, and when it lies
		/// outside the clip. It draws at the same editor scale that Align measures with, so the
		/// drawn glyph matches the hit area.
		/// </summary>
		internal void Paint(PaintEventArgs e, Pen pen) {
			if (boundingRectangle.IsEmpty == false) {
				if (e.Graphics.ClipBounds.IntersectsWith(boundingRectangle)) {
					var oldSmoothingMode = e.Graphics.SmoothingMode;
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

					ArrowRenderer.DrawArrow(e, this.Elements, this.Direction, this.Location, pen.Color, this.ParentLine.Parent.View.Canvas.Settings.ProgramEditorScale, SystemColors.AppWorkspace);

					// Restores the caller's smoothing mode so later drawing on the same Graphics
					// is unaffected.
					e.Graphics.SmoothingMode = oldSmoothingMode;
				}
			}
		}

		/// <summary>
		/// This is the only place the bounds are computed, so it must run before painting or hit
		/// testing. For Down the location is the bottom-centre of the rectangle. For example,
		/// (100,50) with a 10x8 arrow gives (95,42,10,8). For Right the rectangle starts at the
		/// location, and for Left it ends there; both are centred vertically on it.
		/// </summary>
		public void Align(Point location, ArrowDirection direction) {
			Location = location;
			Direction = direction;
			Size arrowSize = Size.Round(ArrowRenderer.MeasureArrow(Elements, direction, ParentLine.Parent.View.Canvas.Settings.ProgramEditorScale));
			switch (direction) {
				case ArrowDirection.Down:
					boundingRectangle = new Rectangle(location.X - arrowSize.Width / 2, location.Y - arrowSize.Height, arrowSize.Width, arrowSize.Height);
					break;
				case ArrowDirection.Right:
					boundingRectangle = new Rectangle(location.X, location.Y - arrowSize.Height / 2, arrowSize.Width, arrowSize.Height);
					break;
				case ArrowDirection.Left:
					boundingRectangle = new Rectangle(location.X - arrowSize.Width, location.Y - arrowSize.Height / 2, arrowSize.Width, arrowSize.Height);
					break;
			}
		}

		public void Clear() {
			boundingRectangle = Rectangle.Empty;
		}

		Rectangle IHotElement.Bounds => BoundingRectangle;
		/// <summary>
		/// Delegates to the parent line, so showing or hiding the arrow shows or hides the whole
		/// connection.
		/// </summary>
		bool IHotElement.Visible { get => ParentLine.Visible; set => ParentLine.Visible = value; }
		bool IHotElement.CanHide { get; set; }
		bool IHotElement.IsHot {
			get => this.isHot;
			set {
				// Acts only on a real change. It then resets the parent's prolonging indicator and
				// rebuilds the line pen, so the highlight follows the hot state.
				if (this.isHot != value) {
					this.isHot = value;
					this.ParentLine.Parent.ProlongingIndicator = Point.Empty;
					this.ParentLine.UpdatePen();
				}
			}
		}
		int IHotElement.ZIndex { get; set; }
		/// <summary>
		/// A fixed hand cursor, independent of the broken-port check in GetCursor.
		/// </summary>
		Cursor IHotElement.Cursor => TallaRo.Studio.Cursors.OpenedHand;
		void IHotElement.Paint(PaintEventArgs args) => Paint(args);
		bool IHotElement.ContainsPoint(Point location) => ContainsPoint(location);
		string IHotElement.Text => Name;
	}
}
