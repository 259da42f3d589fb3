using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Represents a program view element tha can contain other program view elements
	/// </summary>
	public interface IProgramElementsContainer : IProgramViewElement
	{
		/// <summary>
		/// Holds the child view elements of this container. Because it is itself an
		/// IProgramViewElement, containers can nest.
		/// </summary>
		IEnumerable<IProgramViewElement> Elements { get; }

		/// <summary>
		/// When snap is true, a point near an element may count as a hit even if it lies outside
		/// it.
		/// </summary>
		IProgramViewElement GetElementInLocation(Point location, Boolean snap);
	}
}
