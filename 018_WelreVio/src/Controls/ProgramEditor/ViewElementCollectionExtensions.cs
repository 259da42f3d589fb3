using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Extension methods for <see cref="IProgramElementsContainer"/> and 
	/// <see cref="IProgramViewElement"/>.
	/// </summary>
	public static class ViewElementCollectionExtensions
	{
		/// <summary>
		/// Gets all <see cref="IProgramViewElement"/> and type <c>T</c> 
		/// which contained in this container.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="container">This container.</param>
		/// <returns>Collection of the items of type <c>T</c> from this container.</returns>
		public static IEnumerable<T> ElementsOfType<T>(this IEnumerable<IProgramElementsContainer> container)
		{
			return container.SelectMany(c => c.Elements).OfType<T>(); 
		}

		/// <summary>
		/// Skips leading items which lie entirely above given <paramref name="y"/> coordinate.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="elements">Elements to skip.</param>
		/// <param name="y">Vertical threshold.</param>
		/// <returns>Collection of remaining elements.</returns>
		public static IEnumerable<T> SkipAbove<T>(this IEnumerable<T> elements, int y) where T : IProgramViewElement
		{
			// Skips leading elements whose bottom edge is above y. Because SkipWhile stops at the
			// first element that fails the test, this assumes the elements are ordered from top to
			// bottom.
			return elements.SkipWhile(e => e.Location.Y + e.Size.Height < y);
		}

		/// <summary>
		/// Takes first items which are above given <paramref name="y"/> coordinate.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="elements">Elements to iterate.</param>
		/// <param name="y">Vertical threshold.</param>
		/// <returns>Collection of elements above threshold.</returns>
		public static IEnumerable<T> IgnoreBelow<T>(this IEnumerable<T> elements, int y) where T : IProgramViewElement
		{
			// Stops at the first element whose top edge is at or below y. Elements after that
			// point are dropped even if some of them lie higher, so the input must be ordered from
			// top to bottom.
			return elements.TakeWhile(e => e.Location.Y < y);
		}
	}
}
