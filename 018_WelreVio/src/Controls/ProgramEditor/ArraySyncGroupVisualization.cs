using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Represents visualization data for a single array synchronization group of ports.
	/// </summary>
	public class ArraySyncGroupVisualization
	{
		/// <summary>
		/// Palette of sixteen colours; groups beyond that reuse colours cyclically.
		/// </summary>
		private static Color[] Colors = {
			Color.DodgerBlue, Color.Orange,
			Color.Black, Color.ForestGreen,
			Color.Salmon, Color.Gray,
			Color.Turquoise, Color.LightSkyBlue,
			Color.BlueViolet, Color.DarkBlue,
			Color.GreenYellow, Color.Moccasin,
			Color.Red,  Color.DarkGreen,
			Color.Brown, Color.Yellow
		};

		/// <summary>
		/// Gets the color of synchronization group.
		/// </summary>
		public Color Color { get; }

		/// <summary>
		/// Ports of the synchronization group.
		/// </summary>
		public Port[] Ports { get; }

		/// <summary>
		/// Array synchronization problem found in the group.
		/// Equal to null if there is no problem.
		/// </summary>
		public InputsArraySynchronization Problem { get; }

		/// <summary>
		/// Index of <see cref="Color"/>.
		/// </summary>
		public int ColorIndex { get; }

		/// <summary>
		/// Wraps the index so any non-negative group index maps to a colour. Example: index 17
		/// gives Colors[1], Orange, the same as index 1.
		/// </summary>
		private static Color GetColor(int colorIndex)
		{
			// A negative index gives a negative remainder and throws IndexOutOfRangeException.
			return Colors[colorIndex % Colors.Length];
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ArraySyncGroupVisualization"/>.
		/// </summary>
		/// <param name="colorIndex">Index of synchronization group color.</param>
		/// <param name="portsSet">Ports of the synchronization group.</param>
		/// <param name="problem">Problem found in the group.</param>
		/// <exception cref="ArgumentNullException"><paramref name="portsSet"/> is <see langword="null"/>.</exception>
		public ArraySyncGroupVisualization(int colorIndex, IEnumerable<Port> portsSet, InputsArraySynchronization problem)
		{
			if (portsSet == null)
				throw new ArgumentNullException(nameof(portsSet));
			this.Color = GetColor(colorIndex);
            // Copies the sequence so later changes to the source collection do not alter the
            // group.
            this.Ports = portsSet.ToArray();
			this.Problem = problem;
			// The raw index is kept, not the wrapped one, so groups 1 and 17 share a colour but
			// keep distinct indices.
			this.ColorIndex = colorIndex;
		}
	}
}
