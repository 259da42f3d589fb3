/*
 * An enumerator that also exposes its total size, its current index and an int-returning relative
 * Move.
 */
using System.Collections.Generic;

namespace TallaRo.Controls
{
	public interface IFixedSizeEnumerator<out T> : IEnumerator<T>
	{
		int Size { get; }
		int CurrentIndex { get; }
		int Move(int offset);
	}
}
