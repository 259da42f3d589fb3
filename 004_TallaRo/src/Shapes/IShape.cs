using TallaRo.Data;
using WelreVio.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TallaRo.Shapes
{
	#region Helper enums
	/// <summary>
	/// Required is 3, so it includes the Supported bit. A test for Supported with HasFlag is also
	/// true for Required.
	/// </summary>
	[Flags]
	public enum RatioConstraint { NotSupported = 0, Supported = 1, Required = 3 }

	/// <summary>
	/// Describes a state of the shape changed notification (this is the same as the iAPI)
	/// </summary>
	public enum ShapeCommand { Add, Remove, Change }

	/// <summary>
	/// Describes the type of the shape changed event
	/// </summary>
	[Flags]
	public enum ShapeSetChange { None = 0, Added = 1, Removed = 2, Replaced = 4 }

	/// <summary>
	/// Flags that can be combined. The Selected, Frozen and Hidden properties read and set the
	/// matching bits of State.
	/// </summary>
	[Flags]
	public enum ShapeState { None = 0, Hidden = 1, Selected = 2, Frozen = 4, Invalid = 8, Loaded = 16, Reference = 32, Hovered = 64, Modified = 128, Mapped = 256 }
	#endregion

	/// <summary>
	/// A drawable, editable shape. It is painted in image coordinates through Display and saved as
	/// Garmetra.Data.
	/// </summary>
	public interface IShape
	{
		event EventHandler SelectedChanged;
		event EventHandler HiddenChanged;
		event EventHandler FrozenChanged;
		/// <summary>
		/// Changed can be held back with SuspendChangeEvents.
		/// </summary>
		event EventHandler Changed;

		bool IsEmpty { get; }
		IDisplay Display { get; }
		ShapeState State { get; set; }
		bool Selected { get; set; }
		bool Frozen { get; set; }
		bool Hidden { get; set; }
		bool Valid { get; }
		string Name { get; }
		bool CanSnapToAngle { get; }

		void Paint(PaintEventArgs e);
		void Paint(PaintEventArgs e, Pen pen);
		/// <summary>
		/// The overloads that take a coordinate system paint the shape relative to that system.
		/// </summary>
		void Paint(PaintEventArgs e, CoordinateSystemResource system);
		void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system);

		/// <summary>
		/// Suspend and Resume come in pairs. Passing true to Resume raises the events that were
		/// held back while suspended; passing false drops them.
		/// </summary>
		void SuspendChangeEvents();
		void ResumeChangeEvents(bool emitPendingEvents);

		bool ContainsPoint(PointF location);
		/// <summary>
		/// Distance from the point to the shape. It is used to pick the nearest shape.
		/// </summary>
		float GetPointDistance(PointF location);

		bool IsInRect(RectangleF viewRect);
		RectangleF GetBoundingBox();

		/// <summary>
		/// Maps the points in the collection.
		/// </summary>
		void Unmap(ICollection<PointF> points);

		/// <summary>
		/// Import and Export save the shape as Garmetra.Data.
		/// </summary>
		void Import(Garmetra.Data data);
		Garmetra.Data Export();
	}

	#region Helper enums
	/// <summary>
	/// Describes the joint modification mode for the <see cref="PolylineShape"/> and <see cref="PolygonShape"/>
	/// </summary>
	internal enum JointModificationMode { Move, Delete, Add }

	/// <summary>
	/// Describes the mode for creating an arc
	/// </summary>
	internal enum ArcMode { Bend, Circle }
	#endregion
}
