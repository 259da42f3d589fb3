/*
 * Editing handles for one shape. The modifier holds the edited Shape, exposes its controller
 * points and tracks which controller is current. It takes mouse input, moves, rectangle selection
 * and painting from the host. It raises events when the shape or the current controller changes,
 * or when the shape is destroyed.
 */
using TallaRo.Data;
using WelreVio.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Shapes
{
	#region Helper enums
	/// <summary>
	/// This is the per-controller state that GetControllerState returns for an index into
	/// Controllers.
	/// </summary>
	public enum ControllerState { Default, Unavailable, Selected }
	#endregion

	public interface IShapeModifier
	{
		event EventHandler ShapeChanged;
		event EventHandler CurrentControllerIndexChanged;
		event EventHandler ShapeDestroyed;
		event EventHandler PropertyContextMenuValueChanged;

		IShape Shape { get; set; }
		int CurrentControllerIndex { get; set; }
		bool SupportsShape(IShape shape);
		IDisplay Display { get; }
		ShapesManager ShapesManager { get; }

		bool ContainsPoint(PointF location);
		Cursor GetCursorAt(PointF location);

		ControllerState GetControllerState(int index);
		int GetControllerIndexAtLocation(PointF location);
		void SetCurrentController(PointF value);

		PointF Move(PointF offset);
		/// <summary>
		/// This overload names the shape to move explicitly instead of using the held Shape.
		/// </summary>
		PointF Move(IShape shape, PointF offset);

		bool Select(RectangleF selectionRect);

		bool Click(System.Drawing.Point point);
		void MouseMove(MouseEventArgs e);
		void MouseDown(MouseEventArgs e);
		void MouseUp(MouseEventArgs e);
		void MouseDoubleClick(MouseEventArgs e);

		void Paint(PaintEventArgs e);

		IList<ToolStripItem> GetContextMenuItems(PointF location, out bool allowMerge);
		IEnumerable<ToolStripItem> GetToolStripItems();
		PointF[] Controllers { get; }
	}
}
