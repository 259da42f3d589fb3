/*
 * Measures and draws text with TextRenderer by cutting it into chunks at tabs, carriage returns
 * and line feeds, or after 500 characters when no break comes sooner. MeasureText and DrawText
 * both walk the same EnumerateTextChunks sequence, so their layouts agree: widths add up along a
 * line, and a chunk marked Feeded ends its line. When a monospace character width is given, sizes
 * are computed from character and tab counts instead of being measured.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace WelreVio
{
	/// <summary>
	/// Utility component for string rendering.
	/// </summary>
	internal static class StringRenderer
	{
		/// <summary>
		/// An immutable piece of text with its size. Feeded means a line break follows it. IsEmpty
		/// holds for default(TextChunk).
		/// </summary>
		private struct TextChunk
		{
			private readonly string text;
			public string Text
			{
				get { return text; }
			}

			private readonly Size size;
			public Size Size
			{
				get { return size; }
			}

			private readonly bool feeded;
			public bool Feeded
			{
				get { return feeded; }
			}

			public bool IsEmpty
			{
				get { return String.IsNullOrEmpty(Text) && Size == Size.Empty && !Feeded; }
			}

			public TextChunk(string text, Size size, bool feeded)
			{
				this.text = text;
				this.size = size;
				this.feeded = feeded;
			}

			public override string ToString()
			{
				if (IsEmpty)
					return "Empty";
				else if (Feeded)
					return string.Format("Feeded of size {0}: {1}", Size, Text);
				else
					return string.Format("Not feeded of size {0}: {1}", Size, Text);
			}
		}

		private const int ChunkSize = 500;

		private static readonly char[] LineBreakers = new char[] { '\t', '\r', '\n' };

		private static IEnumerable<TextChunk> EnumerateTextChunks(Graphics graphics, Font font, string text, int? monospaceCharacterWidth)
		{
			for (int chunkStartIndex = 0; chunkStartIndex < text.Length; )
			{
				bool feeded = false;
				// A 1200-character text with no breaks gives windows of 500, 500 and 200
				// characters.
				int actualChunkLength = chunkStartIndex + ChunkSize <= text.Length ? ChunkSize : text.Length - chunkStartIndex;
				int indexesToSkip = 0;
				int tabs = 0;
				// The search for a break stays inside the current window, and the chunk ends just
				// before the break it finds.
				int tabIndex = text.IndexOfAny(LineBreakers, chunkStartIndex, actualChunkLength);
				if (tabIndex != -1)
				{
					actualChunkLength = tabIndex - chunkStartIndex;
					// In monospace mode, a tab starts a run of tabs and carriage returns, ended by
					// at most one line feed, that is consumed in one step. Example: "a\t\t\r\nb"
					// gives chunk "a" with 2 tabs, skips 4 characters, is Feeded, and is 7 widths
					// wide.
					if (monospaceCharacterWidth.HasValue && text[tabIndex] == '\t')
					{
						while (tabIndex < text.Length && LineBreakers.Contains(text[tabIndex]))
						{
							switch (text[tabIndex])
							{
								case '\t':
									indexesToSkip++;
									tabs++;
									break;
								case '\r':
									indexesToSkip++;
									break;
								case '\n':
									indexesToSkip++;
									feeded = true;
									break;
							}
							if (text[tabIndex] == '\n')
								break;
							tabIndex++;
						}
					}
					else if (text[tabIndex] == '\t')
					{
						// Without monospace, a tab that follows text is not skipped. The next pass
						// starts on it and produces a chunk that is just the tab, measured with
						// ExpandTabs.
						if (actualChunkLength == 0)
							indexesToSkip = 1;
					}
					else if (text[tabIndex] == '\r')
					{
						// A lone carriage return ends the chunk and is skipped without ending the
						// line. A CRLF pair is skipped together and does end it.
						actualChunkLength = tabIndex - chunkStartIndex;
						indexesToSkip = 1;
						if (tabIndex + 1 < text.Length && text[tabIndex + 1] == '\n')
						{
							indexesToSkip++;
							feeded = true;
						}
					}
					else if (text[tabIndex] == '\n')
					{
						indexesToSkip = 1;
						feeded = true;
					}
				}
				string chunk;
				if (actualChunkLength > 0 || indexesToSkip > 0)
				{
					// When there is no text before the break, the chunk is the skipped characters
					// themselves, such as "\t" or "\r\n".
					chunk = actualChunkLength > 0 ? text.Substring(chunkStartIndex, actualChunkLength) : text.Substring(chunkStartIndex, indexesToSkip);
					Size measured;
					if (monospaceCharacterWidth.HasValue)
						measured = new Size(monospaceCharacterWidth.Value * chunk.Length + tabs * 3 * monospaceCharacterWidth.Value, font.Height);
					else if (graphics != null)
						measured = TextRenderer.MeasureText(graphics, chunk, font, Size.Empty, TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding | TextFormatFlags.ExpandTabs);
					else
						measured = TextRenderer.MeasureText(chunk, font, Size.Empty, TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding | TextFormatFlags.ExpandTabs);

					yield return new TextChunk(chunk, measured, feeded);
				}
				else if (feeded)
				{
					yield return new TextChunk(string.Empty, new Size(font.Height, font.Height), true);
				}
				
				// Each pass moves forward at least one character, because a break at the window
				// start always sets indexesToSkip, so the loop ends.
				chunkStartIndex += actualChunkLength + indexesToSkip;
			}
		}

		/// <summary>
		/// Widths add up within a line and the line height is its tallest chunk. The result is the
		/// widest line by the sum of line heights. Example with monospace width 7 and font height
		/// 13: "ab\nxyz" gives 21 by 26.
		/// </summary>
		public static Size MeasureText(Graphics graphics, string text, Font font, int? monospaceCharacterWidth)
		{
			var result = Size.Empty;
			var lineSize = Size.Empty;
			foreach (var chunk in EnumerateTextChunks(graphics, font, text, monospaceCharacterWidth))
			{
				lineSize.Width += chunk.Size.Width;
				lineSize.Height = Math.Max(lineSize.Height, chunk.Size.Height);
				if (chunk.Feeded)
				{
					result.Width = Math.Max(result.Width, lineSize.Width);
					result.Height += lineSize.Height;
					lineSize = Size.Empty;
				}
			}
			// An unterminated last line counts for width. Its height is added as well, so
			// text with no line feed has the height of a single line.
			result.Width = Math.Max(result.Width, lineSize.Width);
			result.Height += lineSize.Height;
			return result;
		}

		/// <summary>
		/// Chunks are laid out from the rectangle's top-left corner, and its width is ignored. A
		/// Feeded chunk sends the next chunk back to rect.X, one row lower by that chunk's height.
		/// The graphics object must not be null, since ClipBounds is read.
		/// </summary>
		public static void DrawText(Graphics graphics, string text, Font font, Rectangle rect, Color foreColor, Color backColor, int? monospaceCharacterWidth)
		{
			var chunkRect = new Rectangle(rect.X, rect.Y, 0, rect.Height);
			foreach (var chunk in EnumerateTextChunks(graphics, font, text, monospaceCharacterWidth))
			{
				chunkRect.Width = chunk.Size.Width;
				chunkRect.Height = chunk.Size.Height;
				// Chunks past the right clip edge are not drawn, but later lines restart at the
				// left, so drawing goes on with the following chunks.
				// Chunks wholly left of the clip are skipped but still advance the position.
				if (chunkRect.Left <= graphics.ClipBounds.Right && chunkRect.Right > graphics.ClipBounds.Left)
				{
					TextRenderer.DrawText(graphics, chunk.Text, font, chunkRect, foreColor, backColor,
						TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter |
						TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
				}
				if (chunk.Feeded)
				{
					chunkRect.X = rect.X;
					chunkRect.Y = chunkRect.Bottom;
				}
				else
					chunkRect.X = chunkRect.Right;

			}
		}
	}
}
