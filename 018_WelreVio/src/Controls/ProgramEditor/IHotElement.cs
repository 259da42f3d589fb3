using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Provides a canvas element for "hot" behavior.
	/// </summary>
	public interface IHotElement
	{
		/// <summary>
		/// Retrieves the area occupied by the element.
		/// </summary>
		Rectangle Bounds { get; }
		/// <summary>
		/// Determines whether the pointer hovers over the element.
		/// </summary>
		bool IsHot { get; set; }
		/// <summary>
		/// Determines whether the element is visible.
		/// </summary>
		bool Visible { get; set; }
		/// <summary>
		/// Determines whether the element can be hidden.
		/// </summary>
		bool CanHide { get; set; }
		/// <summary>
		/// Retrieves the cursor used by this element.
		/// </summary>
		Cursor Cursor { get; }
		/// <summary>
		/// Paints this element.
		/// </summary>
		/// <param name="args">Specifies the paint arguments.</param>
		void Paint(PaintEventArgs args);
		/// <summary>
		/// Determines whether this element is positioned at specified location.
		/// </summary>
		/// <param name="location">Specifies the location.</param>
		/// <returns>Returns true if specified location is inside a virtual rectangle occupied by the element. Otherwise false.</returns>
		bool ContainsPoint(Point location);
		/// <summary>
		/// A text which can be displayed as tool tip of the element.
		/// </summary>
		string Text { get; }
		/// <summary>
		/// Retrieves the Z-index of this hot element.
		/// </summary>
		int ZIndex { get; set; }
	}

	/// <summary>
	/// Looks up hot elements by position; the lookup returns null when nothing is at the point.
	/// </summary>
	internal interface IHotElementContainer
	{
		/// <summary>
		/// Retrieves a hot element in this context positioned at specified location.
		/// </summary>
		/// <param name="location">Specifies the location of the element.</param>
		/// <returns>Returns hot element in this context positioned at specified location. If there is not such an element, null is returned.</returns>
		IHotElement GetHotElement(Point location);
		/// <summary>
		/// Retrieves all hot elements in this container.
		/// </summary>
		System.Collections.Generic.IEnumerable<IHotElement> HotElements { get; }
	}
}
