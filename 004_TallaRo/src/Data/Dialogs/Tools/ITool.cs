/*
 * Contract for interactive editing tools on an image canvas. A host forwards mouse and keyboard
 * input to the tool, paints it through Draw, and merges its controls, tool strip items and context
 * menu items into the UI. The host listens to the change events to know when to refresh them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.Tools
{
	#region Helper delegate
	internal delegate void EditingToolChanged(ITool tool);

	internal delegate PointF Screen2Image(Point screenPoint);
	#endregion

	public enum ToolStatus { Init, Creating, Modifying, Default, Clear, Error }

	/// <summary>
	/// Because this is a flags enum, Horizontal | Vertical (3) means both axes. None is its own bit
	/// (4) rather than 0, so test it with HasFlag, not against zero.
	/// </summary>
	[Flags]
	internal enum SizingDirection { Horizontal = 1, Vertical = 2, None = 4 }

	public interface ITool : IDisposable
	{
		event EventHandler Activated;

		event EventHandler Deactivated;

		event EventHandler CursorChanged;

		event EventHandler ControlSetChanged;

		event EventHandler StatusChanged;

		event EventHandler ToolStripItemsChanged;

		string Status { get; }

		string Description { get; }

		Cursor Cursor { get; }

		Cursor DefaultCursor { get; }

		void ResetToolTip();

		IList<Control> Controls { get; }

		IEnumerable<ToolStripItem> ToolStripItems { get; }

		string GetControlTip(System.ComponentModel.Component control);

		bool OnMouseDown(MouseEventArgs e);

		bool OnMouseMove(MouseEventArgs e);

		bool OnMouseUp(MouseEventArgs e);

		bool OnMouseDoubleClick(MouseEventArgs e);

		bool OnMouseWheel(MouseEventArgs e);

		void OnKeyDown(KeyEventArgs e);

		void OnKeyUp(KeyEventArgs e);

		void Draw(Graphics graphics);

		IEnumerable<ToolStripItem> GetContextMenuItems(Point location);

		void Reset();

		void Activate();

		void Deactivate();
	}
}
