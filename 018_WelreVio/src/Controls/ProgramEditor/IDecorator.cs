using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// A decorating element for size-aware element.
	/// </summary>
	/// <typeparam name="T">A type of an element to wrap.</typeparam>
	public interface IDecorator<out T>
	{
		/// <summary>
		/// The port visual element to be decorated.
		/// </summary>
		T ParentElement { get; }
		/// <summary>
		/// The minimum size of decorator.
		/// </summary>
		Size MinimumSize { get; }
		/// <summary>
		/// The rectangle occupied by the decorator.
		/// </summary>
		Rectangle Bounds { get; }
		/// <summary>
		/// Draws the decorator.
		/// </summary>
		/// <param name="e">Specifies the paint arguments.</param>
		void Draw(PaintEventArgs e);
	}	
}
