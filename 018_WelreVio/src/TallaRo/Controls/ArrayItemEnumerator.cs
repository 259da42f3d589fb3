/*
 * Walks the slots of an array whose length is fixed at construction, keeping only an index and
 * making a new "[i]" output property each time Current is read. The property uses the element type
 * for both type arguments and belongs to the array-extensions family. Reset and the constructor
 * both put the index at -1, before the first slot.
 */
using System.Collections;
using System.Collections.Generic;

namespace TallaRo.Controls
{
	public class ArrayItemEnumerator : IFixedSizeEnumerator<WelreVio.ProgramAnalysis.OutputProperty>
	{
		private readonly WelreVio.PinDataType elementType;

		public ArrayItemEnumerator(int size, string propertyName, WelreVio.PinDataType elementType)
		{
			CurrentIndex = -1;
			Size = size;
			this.elementType = elementType;
			PropertyName = propertyName;
		}

		public WelreVio.ProgramAnalysis.OutputProperty Current
		{
			get
			{
				return WelreVio.ProgramAnalysis.OutputProperty.CreateCustomProperty(string.Format("[{0}]", CurrentIndex),
					elementType,
					elementType,
					WelreVio.ProgramAnalysis.OutputPropertyFamily.ArrayExtensions);
			}
		}

		public int CurrentIndex { get; private set; }
		/// <summary>
		/// Moves by offset but clamps at the last slot and returns the distance actually moved. For
		/// example, with Size 5 and index 1, Move(10) sets the index to 4 and returns 3.
		/// </summary>
		public int Move(int offset)
		{
			int tmp = CurrentIndex;
			CurrentIndex += offset;
			if (CurrentIndex < Size) return offset;
			CurrentIndex = Size - 1;
			return CurrentIndex - tmp;
		}

		public int Size { get; }

		object IEnumerator.Current { get { return Current; } }
		public string PropertyName { get; }
		public void Dispose()
		{
			return;
		}

		public bool MoveNext()
		{
			int current = CurrentIndex + 1;
			CurrentIndex = current;
			return current < Size;
		}

		public void Reset()
		{
			CurrentIndex = -1;
		}
	}
}
