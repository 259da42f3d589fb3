/*
 * Color helpers that work in HSV: ColorToHsv converts into HSV, HsvToColor converts back, and the
 * Modify methods change one component in between; Scale multiplies the RGB channels directly.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WelreVio.Controls.ProgramEditor.Linq
{
	public static class ColorExtensions
	{
		/// <summary>
		/// A negative scale returns the color unchanged; otherwise channels are multiplied, capped
		/// at 255 and truncated, with alpha kept, so 0.5 turns (200, 100, 50) into (100, 50, 25).
		/// </summary>
		public static Color Scale(this Color knownColor, float scale)
		{
			if (scale < 0.0f) return knownColor;
			return Color.FromArgb(
				knownColor.A,
				(int)Math.Min(255, scale*knownColor.R),
				(int)Math.Min(255, scale*knownColor.G),
				(int)Math.Min(255, scale*knownColor.B));
		}

		private static void ColorToHsv(Color color, out double hue, out double saturation, out double value)
		{
			int max = Math.Max(color.R, Math.Max(color.G, color.B));
			int min = Math.Min(color.R, Math.Min(color.G, color.B));

			hue = color.GetHue();
			// Black has max 0, so saturation is set to 0 instead of dividing by zero.
			saturation = (max == 0d) ? 0 : 1d - (1d * min / max);
			value = max / 255d;
		}

		public static double GetHsvSaturation(this Color color)
		{
			double hue;
			double saturation;
			double value;
			ColorToHsv(color, out hue, out saturation, out value);
			return saturation;
		}

		public static ColorBlend ModifyHue(this ColorBlend baseColorBlend, double offset)
		{
			// Positions are copied index by index, so the source Positions array must be at least
			// as long as Colors.
			var result = new ColorBlend(baseColorBlend.Colors.Length);
			var positions = baseColorBlend.Positions;
			for (int i = 0; i < baseColorBlend.Colors.Length; i++)
			{
				result.Colors[i] = ModifyHue(baseColorBlend.Colors[i], offset);
				result.Positions[i] = positions[i];
			}
			return result;
		}

		public static Color ModifyHue(this Color baseColor, double offset)
		{
			// The offset is scaled by 255 degrees and wrapped into 0 to 360: hue 200 with offset
			// 0.5 becomes 327.5, and with offset 1 it becomes 455, wrapped to 95.
			if (Math.Abs(offset) > 255d) return baseColor;

			double hue;
			double saturation;
			double value;
			ColorToHsv(baseColor, out hue, out saturation, out value);

			hue += offset*255;
			hue %= 360d;
			if (hue < 0d) hue += 360;

			return Color.FromArgb(baseColor.A, HsvToColor(hue, saturation, value));
		}

		public static Color ModifyValue(this Color baseColor, double scale)
		{
			double hue;
			double saturation;
			double value;
			ColorToHsv(baseColor, out hue, out saturation, out value);

			value *= scale;
			if (value < 0d) value = 0d;
			if (value > 1d) value = 1d;

			// HsvToColor returns alpha 255, so the result is opaque whatever the alpha of
			// baseColor.
			return HsvToColor(hue, saturation, value);
		}

		/// <summary>
		/// Sets saturation to value, clamped to 0..1, instead of scaling it; hue, brightness and
		/// alpha are kept.
		/// </summary>
		public static Color ModifySaturation(this Color baseColor, double value)
		{
			double hue;
			double saturation;
			double blank;
			ColorToHsv(baseColor, out hue, out saturation, out blank);

			if (value < 0d) value = 0d;
			if (value > 1d) value = 1d;

			return Color.FromArgb(baseColor.A, HsvToColor(hue, value, blank));
		}

		/// <summary>
		/// hi picks one of six 60-degree sectors and f gives the position within it;
		/// Convert.ToInt32 rounds halves to even. Hue 90 gives sector 1 and f 0.5, returning (q, v,
		/// p).
		/// </summary>
		private static Color HsvToColor(double hue, double saturation, double value)
		{
			int hi = Convert.ToInt32(Math.Floor(hue/60)) % 6;
			double f = hue/60 - Math.Floor(hue/60);

			value = value*255;
			int v = Convert.ToInt32(value);
			int p = Convert.ToInt32(value*(1 - saturation));
			int q = Convert.ToInt32(value*(1 - f*saturation));
			int t = Convert.ToInt32(value*(1 - (1 - f)*saturation));

			if (hi == 0)
				return Color.FromArgb(255, v, t, p);
			if (hi == 1)
				return Color.FromArgb(255, q, v, p);
			if (hi == 2)
				return Color.FromArgb(255, p, v, t);
			if (hi == 3)
				return Color.FromArgb(255, p, q, v);
			if (hi == 4)
				return Color.FromArgb(255, t, p, v);
			return Color.FromArgb(255, v, p, q);
		}
	}
}
