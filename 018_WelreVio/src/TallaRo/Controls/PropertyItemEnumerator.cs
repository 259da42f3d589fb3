/*
 * Enumerates a list snapshot of output properties while tracking the current index and total size.
 * The source is enumerated twice, once to count it and once to copy it. Move steps forward one
 * item at a time and never goes past the last item.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using WelreVio.ProgramAnalysis;

namespace TallaRo.Controls
{
	public class PropertyItemEnumerator : IFixedSizeEnumerator<OutputProperty>
	{
		private readonly IEnumerator<OutputProperty> enumerator;

		public PropertyItemEnumerator(IEnumerable<OutputProperty> properties)
		{
			Size = properties.Count();
			enumerator = properties.ToList().GetEnumerator();
			CurrentIndex = -1;			
		}

		public int Size { get; }

		public OutputProperty Current
		{
			get
			{
				return enumerator.Current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return enumerator.Current;
			}
		}

		public int CurrentIndex { get; private set; }

		/// <summary>
		/// Returns the number of steps taken. For example, with Size 4 and index 1, Move(5) stops
		/// at index 3 and returns 2.
		/// </summary>
		public int Move(int offset)
		{
			int i = 0;
			for (; i < offset && CurrentIndex < Size - 1; ++i)
				if (!MoveNext())
					return i;
			return i;
		}

		public void Dispose()
		{
			enumerator.Dispose();
		}

		public bool MoveNext()
		{
			if (enumerator.MoveNext())
			{
				int current = CurrentIndex + 1;
				CurrentIndex = current;
				return true;
			}
			else
				return false;
		}

		public void Reset()
		{
			enumerator.Reset();
			CurrentIndex = -1;
		}
	}
}
