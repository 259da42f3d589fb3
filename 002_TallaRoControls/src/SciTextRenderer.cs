/*
 * Measures and renders text offscreen through one shared AutoTextBox, which is used as a Scintilla
 * control and is created once in the static constructor. Each public call reconfigures that
 * control's text, default style, size and line padding inside a SuspendLayout/ResumeLayout pair.
 * It then either reads a measured size back from the control or draws the control into the
 * caller's bitmap. Settings left by one call stay on the shared instance until a later call
 * overwrites them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ScintillaNET;

namespace TallaRo.Controls
{
	public static class SciTextRenderer
	{
		/// <summary>
		/// The one control reused by every measure and render call; its settings persist between
		/// calls.
		/// </summary>
		private static readonly AutoTextBox control;

		static SciTextRenderer()
		{
			control = new AutoTextBox();
		}

		/// <summary>
		/// Width is the longest line's pixel width in style 32 plus the sum of all margin widths,
		/// capped at the control width, then plus 3. Height is the total of wrapped display rows
		/// times the first line's height, so lines wrapping to 1, 2 and 1 rows at 15 pixels give
		/// 60. Returns Size.Empty when there are no lines.
		/// </summary>
		private static Size GetSize(Scintilla contextControl)
		{
			var result = Size.Empty;

			if (contextControl.Lines.Any())
			{
				var marginWidth = contextControl.Margins.Select(margin => margin.Width).Sum();

				// Picks the longest line by character count with line endings trimmed, then
				// measures that line's untrimmed text in pixels.
				var longestLine = contextControl.Lines
					.OrderByDescending(l => l.Text.TrimEnd('\r', '\n').Length)
					.First();

				result.Width = Math.Min(contextControl.Width, contextControl.TextWidth(32, longestLine.Text) + marginWidth) + 3;

				result.Height = contextControl.Lines.Select(line => line.WrapCount).DefaultIfEmpty().Sum()
					* contextControl.Lines.FirstOrDefault().Height;
			}

			return result;
		}

		public static Size MeasureText(string text, Font font, Size suggestedSize, Padding linePadding, IIntellisense intellisense = null)
		{
			return MeasureText(control, text, font, suggestedSize, linePadding, intellisense);
		}

		/// <summary>
		/// Padding maps to extra ascent, extra descent and the width of margin 2; the optional
		/// intellisense styles the control last, and GetSize reads the size only after layout
		/// resumes.
		/// </summary>
		private static Size MeasureText(AutoTextBox contextControl, string text, Font font, Size suggestedSize, Padding linePadding, IIntellisense intellisense)
		{
			contextControl.SuspendLayout();

			try
			{
				contextControl.Text = text;
				// Style 32 is Scintilla's default style, and StyleClearAll copies it to every
				// other style, so the font must be set before that call.
				contextControl.StyleResetDefault();
				contextControl.Styles[32].Font = font.Name;
				contextControl.Styles[32].SizeF = font.SizeInPoints;
				contextControl.StyleClearAll();
				contextControl.ExtraAscent = linePadding.Top;
				contextControl.ExtraDescent = linePadding.Bottom;
				contextControl.Margins[2].Width = linePadding.Left;

				var size = suggestedSize;
				// A zero or int.MaxValue width counts as no limit, so 800 pixels, rescaled by
				// HighDPIHelper, keeps wrapping and the width cap finite.
				if (suggestedSize.Width == 0 || suggestedSize.Width == int.MaxValue)
				{
					size.Width = HighDPIHelper.Rescale(800);
				}

				contextControl.Size = size;

				intellisense?.Style(contextControl);
			}
			finally
			{
				contextControl.ResumeLayout(true);
				contextControl.DirectMessage(15, IntPtr.Zero, IntPtr.Zero);
			}

			return GetSize(contextControl);
		}

		public static void RenderText(Bitmap bitmap, IIntellisense intellisense, string text, Font font, Rectangle targetBounds, Padding linePadding, PaintEventHandler customPaint)
		{
			RenderText(bitmap, control, intellisense, text, font, targetBounds, linePadding, customPaint);
		}

		public static void RenderText(Bitmap bitmap, Color foreColor, Color backColor, string text, Font font, Rectangle targetBounds, Padding linePadding, PaintEventHandler customPaint)
		{
			RenderText(bitmap, control, foreColor, backColor, text, font, targetBounds, linePadding, customPaint);
		}

		/// <summary>
		/// Colors come from the intellisense's highlight colors and Verify receives it, so
		/// intellisense must not be null here.
		/// </summary>
		private static void RenderText(Bitmap bitmap, AutoTextBox contextControl, IIntellisense intellisense, string text, Font font, Rectangle targetBounds, Padding linePadding, PaintEventHandler customPaint)
		{
			contextControl.SuspendLayout();

			try
			{
				contextControl.Text = text;
				contextControl.StyleResetDefault();

                contextControl.SetHighlightColors(intellisense.GetHighlightColors());

                contextControl.Styles[32].Font = font.Name;
				contextControl.Styles[32].Italic = font.Italic;
				contextControl.Styles[32].SizeF = font.SizeInPoints;
				contextControl.StyleClearAll();

				contextControl.Size = targetBounds.Size;
				contextControl.Verify(intellisense);

				contextControl.ExtraAscent = linePadding.Top;
				contextControl.ExtraDescent = linePadding.Bottom;
				contextControl.Margins[2].Width = linePadding.Left;
			}
			finally
			{
				contextControl.ResumeLayout(true);
			}

			RenderText(bitmap, contextControl, targetBounds, customPaint);
		}

		private static void RenderText(Bitmap bitmap, AutoTextBox contextControl, Color foreColor, Color backColor, string text, Font font, 
            Rectangle targetBounds, Padding linePadding, PaintEventHandler customPaint)
		{
			contextControl.SuspendLayout();

			try
			{
				contextControl.Text = text;
				contextControl.StyleResetDefault();
				contextControl.Styles[32].Font = font.Name;
				contextControl.Styles[32].Italic = font.Italic;
				contextControl.Styles[32].SizeF = font.SizeInPoints;
				contextControl.Styles[32].ForeColor = foreColor;
				contextControl.Styles[32].BackColor = backColor;
				contextControl.StyleClearAll();

				contextControl.Size = targetBounds.Size;
				// Clears any intellisense the shared control may still hold from an earlier call.
				contextControl.Intellisense = null;

				contextControl.ExtraAscent = linePadding.Top;
				contextControl.ExtraDescent = linePadding.Bottom;
				contextControl.Margins[2].Width = linePadding.Left;
			}
			finally
			{
				contextControl.ResumeLayout(true);
			}

			RenderText(bitmap, contextControl, targetBounds, customPaint);
		}

		/// <summary>
		/// The custom painter receives the control as sender and a Graphics spanning the whole
		/// bitmap, so it draws in bitmap coordinates, not coordinates relative to targetBounds.
		/// </summary>
		private static void RenderText(Bitmap bitmap, AutoTextBox contextControl, Rectangle targetBounds, PaintEventHandler customPaint)
		{
			contextControl.DrawToBitmap(bitmap, targetBounds);

			if (customPaint != null)
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					var paintEventArgs = new PaintEventArgs(graphics, new Rectangle(Point.Empty, bitmap.Size));

					customPaint(contextControl, paintEventArgs);
				}
			}
		}
	}
}
