using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Flags which define possible activation method for hot element.
	/// </summary>
	[Flags]
	public enum HotElementActivationMethod
	{
		/// <summary>
		/// Activation by single click.
		/// </summary>
		Click = 1,
		/// <summary>
		/// Activation by double click.
		/// </summary>
		DoubleClick = 2,
		/// <summary>
		/// Programatic activation.
		/// </summary>
		Programatic = 4,
		/// <summary>
		/// Activate on hover.
		/// </summary>
		Hover = 8,
		/// <summary>
		/// Any of activation methods.
		/// </summary>
		Any = 0xFF,
		/// <summary>
		/// Activation by drag over.
		/// </summary>
		DragOver = 0x100,
	}

	/// <summary>
	/// Provides a hot element which can be activated and can take control over the application.
	/// </summary>
	public interface IHotActionElement : IHotElement
	{
		/// <summary>
		/// Determines whether this hot action can be triggered by one of specified methods. 
		/// </summary>
		/// <param name="location">If some method used the pointer is specified, a valid physical location is passed. Otherwise null is passed.</param>
		/// <param name="method">Specifies possible methods of activation.</param>
		/// <returns>Returns true if this element can be activated by one of specified methods. Otherwise false.</returns>
		bool CanActivate(Point? location, HotElementActivationMethod method);
		/// <summary>
		/// Activates the hot element controlling by given controller.
		/// </summary>
		/// <param name="location">A location of method which caused the activation. If no method was used, null is passed.</param>
		/// <param name="controller">The view controller to activate and control the element with.</param>
		/// <param name="method">Specifies the method causing the activation.</param>
		void Activate(Point? location, IViewController controller, HotElementActivationMethod method);
	}
}
