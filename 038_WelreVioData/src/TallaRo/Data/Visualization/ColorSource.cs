using System;
using System.Collections.Generic;
using System.Drawing;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Controls.ProgramEditor.Linq;
using WelreVio.Program;
using System.Linq;

namespace TallaRo.Data.Visualization
{
	/// <summary>
	/// Sequence of colors used for drawing shapes.
	/// </summary>
	internal class ColorSource : IDisposable
	{
		private static readonly Color[] synchronizedColorTable = DataSourceColorProvider.Palette.Select(c => c.ModifySaturation(0.85)).ToArray();
		private static readonly Color[] optimizedColorTable = new Color[] { Color.FromArgb(24, 168, 254), Color.FromArgb(255, 139, 23), Color.FromArgb(0, 187, 47), Color.FromArgb(194, 106, 242), Color.FromArgb(138, 255, 255), Color.FromArgb(255, 94, 94), Color.FromArgb(242, 214, 13), Color.FromArgb(78, 40, 255), Color.FromArgb(199, 131, 63), Color.FromArgb(102, 255, 167), Color.FromArgb(145, 15, 15), Color.FromArgb(254, 0, 255), Color.FromArgb(0, 191, 168) };

		private int currentIndex;
		private Color currentColor;
		private Pen currentPen;
		private SolidBrush currentBrush;
		private Brush labelBackgroundBrush;
		private bool grayedMode;
		private bool selectedMode;
		private bool showIndices = false;
		private bool hasBackgroundImage;
		private int arrayLevel = 0;

		private readonly float PenWidth = 2.0f * HighDPIHelper.RelativeDPI;
		private readonly float SelectedPenWidth = 3.5f * HighDPIHelper.RelativeDPI;
		private bool coloringEnabled = true;

		private bool synchronizedMode = false;
		//the dictionary stores the color indexes associated to the specified unique program ports.
		private Dictionary<Port, int> pinnedPorts;
		//color indexes to be used by ColorSource, updated when colors are pinned/unpinned.
		private List<int> colorIndexers;
		//colors to be used when the ColorSource is in Optimized or Synchronized mode.
		private Color[] colorTable;

		public ColorSource()
		{
			currentPen = new Pen(Color.White, PenWidth);
			currentPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			currentBrush = new SolidBrush(Color.White);
			labelBackgroundBrush = new SolidBrush(Color.FromArgb(160, 0, 0, 0));
			pinnedPorts = new Dictionary<Port, int>();
			colorTable = SynchronizedMode ? synchronizedColorTable : optimizedColorTable;
			UpdateIndexers();
			Reset();
		}

		//color indexes to use in Synchronized or Optimized mode when all items are drawn.
		private void UpdateIndexers()
		{
			// Unpinned indexes come first and pinned ones last, so sequential drawing uses free
			// colours before any colour reserved for a pinned port. Example: a table of 13 with
			// index 2 pinned gives 0,1,3,...,12,2.
			colorIndexers = Enumerable.Range(0, colorTable.Length).Except(pinnedPorts.Values).Concat(pinnedPorts.Values).ToList();
		}

		#region Pinned colorIndexes
		/// <summary>
		/// Update the dictionary of pinned colors indexes with the new data. In case the port was already associated to a color within the dictionary, it will be overridden.
		/// </summary>
		public void PinColorIndex(Port port, int colorIndex)
		{
			// Pins are kept only in synchronized mode. In optimized mode the call is ignored, and
			// switching modes clears every pin anyway.
			if (SynchronizedMode)
			{
				pinnedPorts[port] = colorIndex;
				UpdateIndexers();
			}
		}

		/// <summary>
		/// Remove the specified port from the dictionary of pinned colors indexes.
		/// </summary>
		public void UnpinColorIndex(Port port)
		{
			pinnedPorts.Remove(port);
			UpdateIndexers();
		}
		/// <summary>
		/// Clear all the pinned colors indexes and return to the standard rendering.
		/// </summary>
		public void UnpinAll()
		{
			pinnedPorts.Clear();
			UpdateIndexers();
		}
		/// <summary>
		/// Get the color index associated to the unique program port if present within the dictionary or otherwise null.
		/// </summary>
		public int? GetPinnedColorIndex(Port port) => pinnedPorts != null && pinnedPorts.ContainsKey(port) ? (int?)pinnedPorts[port] : null;
		#endregion

		#region IDisposable utils
		public void Dispose()
		{
			if (currentPen != null)
			{
				currentPen.Dispose();
				currentPen = null;
			}
			if (currentBrush != null)
			{
				currentBrush.Dispose();
				currentBrush = null;
			}
			if (labelBackgroundBrush != null)
			{
				labelBackgroundBrush.Dispose();
				labelBackgroundBrush = null;
			}
			// Three GDI objects are owned here; after Dispose, Pen and Brush return null.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Utils
		private static Color GetGrayedColor(Color color, float weight)
		{
			float part1 = weight;
			float part2 = 1.0f - weight;
			return Color.FromArgb(
				(int)(color.R * part2 + 90.0f * part1),
				(int)(color.G * part2 + 90.0f * part1),
				(int)(color.B * part2 + 90.0f * part1));
		}

		private static Color GetHighlightColor(Color color)
		{
			// Each channel is lifted by 5 and scaled by 1.4, then capped at 255; for example, 100
			// becomes 147 and 200 becomes 255.
			return Color.FromArgb(
				Math.Min(255, (int)((color.R + 5) * 1.4f)),
				Math.Min(255, (int)((color.G + 5) * 1.4f)),
				Math.Min(255, (int)((color.B + 5) * 1.4f)));
		}

		private static Color GetColorVariant(Color color, bool grayed, bool selected)
		{
			if (selected)
			{
				return GetHighlightColor(color);
			}
			else if (grayed)
			{
				// A weight of 0.4 blends 40% toward grey 90; for example, R=200 gives
				// 200*0.6+36=156.
				return GetGrayedColor(color, 0.4f);
			}
			else
			{
				// Unselected, ungrayed colours are still muted slightly, by a 15% blend toward
				// grey.
				return GetGrayedColor(color, 0.15f);
			}
		}
		#endregion

		#region specific drawing
		public void SetCurrentColor(Color color)
		{
			currentColor = color;
			currentPen.Color = color;
			currentBrush.Color = color;
		}

		private void SetCurrentColor(Color color, bool grayed, bool selected)
		{
			SetCurrentColor(GetColorVariant(color, grayed, selected));
		}
		#endregion

		public void ResetToCurrent()
		{
			// currentIndex is a position in colorIndexers, not a colour index, so it is mapped
			// back through colorIndexers before being handed to Reset.
			int tmpIndex = currentIndex % colorIndexers.Count;

			if (tmpIndex >= 0 && tmpIndex < colorIndexers.Count)
				tmpIndex = colorIndexers[tmpIndex];
			Reset(tmpIndex, false, false, false);
		}

		public void Reset(int index, bool enableColoring, bool grayed, bool selected)
		{
			arrayLevel = 0;
			coloringEnabled = enableColoring;
			// Selection wins over graying, so an item that is both selected and grayed is drawn
			// highlighted.
			this.grayedMode = grayed && (!selected);
			// The pen width changes only when the selection state flips, so the pen is not
			// rewritten on every reset.
			if (this.selectedMode != selected)
			{
				this.selectedMode = selected;
				currentPen.Width = selected ? SelectedPenWidth : PenWidth;
			}
			// A negative index means "no table colour": light blue is used and currentIndex is -1,
			// so CurrentColorIndex must not be read in this state.
			if (index < 0)
			{
				currentIndex = -1;
				SetCurrentColor(Color.LightBlue, grayed, selected);
			}
			else
			{
				// The colour index is turned into its position in colorIndexers. An index that is
				// not found gives -1, which is clamped to position 0.
				currentIndex = Math.Max(0, colorIndexers.IndexOf(index % colorTable.Length));
				SetCurrentColor(colorTable[CurrentColorIndex], grayed, selected);
			}
		}

		public void Reset()
		{
			Reset(colorIndexers.First(), false, false, false);
		}

		public bool IsColoringEnabled
		{
			//as an advanced optimization, we disable coloring whenever a new item of an array is about to be drawn
			//this is true, because most nested drawings are done by controls that do not have its dedicated color anyways.
			get { return coloringEnabled && (arrayLevel <= 0); }
			set { coloringEnabled = value; }
		}

		public int ColorsCount
		{
			get { return colorTable.Length; }
		}

		public bool SynchronizedMode
		{
			get { return synchronizedMode; }
			set
			{
				if (synchronizedMode != value)
				{
					synchronizedMode = value;
					// Pins refer to indexes in the old table, so they are cleared and the current
					// colour is reset whenever the table is swapped.
					colorTable = synchronizedMode ? synchronizedColorTable : optimizedColorTable;
					UnpinAll();
					Reset();
				}
			}
		}

		/// <summary>
		/// Each push must be matched by a pop; while the level is above 0, coloring is reported as
		/// disabled.
		/// </summary>
		public void PushArrayLevel()
		{
			arrayLevel++;
		}

		public void PopArrayLevel()
		{
			arrayLevel--;
		}

		#region color generators

		public void MoveToNextColor()
		{
			currentIndex++;
			// The wrap uses colorTable.Length, which equals colorIndexers.Count because
			// UpdateIndexers always lists every table index exactly once.
			if (currentIndex >= colorTable.Length)
				currentIndex = 0;
			SetCurrentColor(colorTable[CurrentColorIndex], grayedMode, selectedMode);
		}
		/// <summary>
		/// Gets the color object for a given index.
		/// </summary>
		public Color GetColorByIndex(int index, bool grayed = false, bool selected = false)
		{
			// Negative indexes give white. Indexes past the end wrap around the table.
			var color = index < 0 ? Color.White : colorTable[index % colorTable.Length];
			return GetColorVariant(color, grayed, selected);
		}
		#endregion

		public Color Color
		{
			get { return currentColor; }
		}

		public Color ShapeBackgroundColor
		{
			// The fill is made more transparent over a background image (alpha 50 instead of 80).
			get { return Color.FromArgb(hasBackgroundImage ? 50 : 80, currentColor); }
		}

		public Pen Pen
		{
			get { return currentPen; }
		}

		public Brush Brush
		{
			get { return currentBrush; }
		}

		public Brush LabelBackgroundBrush
		{
			get { return labelBackgroundBrush; }
		}

		public bool SelectedMode
		{
			get { return selectedMode; }
		}

		public bool GrayedMode
		{
			get { return grayedMode; }
		}

		public bool ShowIndices
		{
			get { return showIndices; }
			set { showIndices = value; }
		}

		public bool IndicesVisible
		{
			//as another advanced optimization, we disable indices drawing for nested arrays
			get { return showIndices && (arrayLevel <= 1); }
		}

		public bool HasBackgroundImage
		{
			get { return hasBackgroundImage; }
			set { hasBackgroundImage = value; }
		}

		/// <summary>
		/// The modulo keeps out-of-range positions inside colorIndexers; for example, position 15
		/// over 13 entries gives entry 2.
		/// </summary>
		public int CurrentColorIndex { get { return colorIndexers[currentIndex % colorIndexers.Count]; } }
	}
}
