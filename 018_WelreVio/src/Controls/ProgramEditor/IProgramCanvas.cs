/*
 * Describes the program editor's drawing surface. It hands out its WinForms control, settings,
 * icons, visible frame and current program view. It converts points between program, control and
 * screen coordinates, and it manages tooltips, context menus, scrolling and repainting. It also
 * holds the editor services and the current inline edit session, and it offers editing of filters
 * and filter inputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor.Dialogs;
using ITooltipProvider = WelreVio.Toolbox.ITooltipProvider;
using Point = System.Drawing.Point;
using Program = WelreVio.Program;
using Rectangle = System.Drawing.Rectangle;
using LayoutPadding = System.Windows.Forms.Padding;

namespace WelreVio.Controls.ProgramEditor
{
	public interface IProgramCanvas
	{
		event Action ViewSourceChanged;
		event EventHandler FrameChanged;
		event EventHandler ViewChanged;

		/// <summary>
		/// Gives access to the underlying WinForms control, for calls that need the native control
		/// rather than this interface.
		/// </summary>
		Control GetControl();
		
		ProgramEditorSettings Settings { get; }
		IconProvider IconProvider { get; }
		Rectangle Frame { get; }
		IProgramView View { get; }
		
		/// <summary>
		/// Translates program coordinates to control coordinates 
		/// </summary>
		Point ProgramToControl(Point location);

		/// <summary>
		/// Translates program rectangle to absolute coordinates
		/// </summary>
		Rectangle RectangleToScreen(Rectangle bounds, bool respectScrollPosition);

		/// <summary>
		/// Translates control coordinates to program coordinates 
		/// </summary>
		Point ControlToProgram(Point location);

		/// <summary>
		/// Translates screen coordinates to program coordinates 
		/// </summary>
		Point ScreenToProgram(Point screenLocation);

		LayoutPadding Padding { get; set; }

		Cursor Cursor { get; set; }

		void SetToolTipElement(IToolTipProvider element, Point location, bool delay);
		void ClearToolTip();

		/// <summary>
		/// The location is given in program coordinates, not control coordinates. The created
		/// ContextMenuStrip is returned to the caller.
		/// </summary>
		ContextMenuStrip ShowToolStrip(IEnumerable<ToolStripItem> items, Point programLocation, bool center);
		void ScrollToSelection(bool showFull);
		void ScrollToRectangle(Rectangle rect);

		void Invalidate(Rectangle rect);
		void Invalidate();

		#region Editor services management

		IEnumerable<IProgramEditorService> Services { get; }

		IInlineValueService<T, C> GetInlineEditorService<T, C>() where C : Control;
		IEditorSession CurrentSession { get; }
		/// <summary>
		/// Opens an inline editor whose control is of type C. Bounds and font are supplied as
		/// functions rather than values, and initControl lets the caller configure the new control.
		/// </summary>
		IValueSession<T> BeginEditSession<T, C>(Func<Rectangle> bounds, Func<System.Drawing.Font> font, Action<C> initControl) where C : Control;
		/// <summary>
		/// Ends the current edit session with the given close reason and request arguments, and
		/// returns a Boolean result.
		/// </summary>
		bool EndEditSession(InlineEditorCloseReason reason, EventArgs requestArgs);

		void AddEditorService(IProgramEditorService service);

		#endregion
		
		#region Element editors

		/// <summary>
		/// Each CanEdit check pairs with the EditFilterInput or EditFilter method below it.
		/// </summary>
		bool CanEditFilterInput(Program.FilterInstanceInput input);
		bool CanEditFilter(Program.FilterInstance filterInstance);

		void EditFilterInput(Program.FilterInstanceInput input);
		void EditFilter(Program.FilterInstance filterInstance);

		#endregion
	}
}
