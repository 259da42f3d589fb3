/*
 * Renders a list of profile rows as a stacked pseudo-3D bitmap and paints it scaled into the
 * control. Each input entry holds one or more channels; ComputeData reduces them to one value per
 * column, optionally negates, then draws every row one pixel lower than the previous with column
 * heights and colours taken from the values. Each property setter that sees a new value, and every
 * call to SetData or SetConvexityFactor, rebuilds the bitmap and then invalidates. OnPaint fits
 * the cached bitmap bottom-aligned and horizontally centred, or shows a placeholder text when
 * there is none. computingDataInProgress lets a synchronous repaint during the rebuild show a
 * rendering notice.
 */
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Data
{
	internal class Profile2DVisualizationControl : Control
	{
		/// <summary>
		/// For each column, keeps the value of the last row in list order whose peak, rowOffset -
		/// value * param1 / 200, lies above screenY; rowOffset starts at param1 and grows by one
		/// per row. An empty list throws at monoData[0].
		/// </summary>
		private class ScreenVisualizationSingleRow
		{
			private float[] data;

			public float[] Data
			{
				get
				{
					return data;
				}
			}

			public ScreenVisualizationSingleRow(List<float[]> monoData, int screenY, int param1)
			{
				int columnCount = monoData[0].Length;
				data = new float[columnCount];
				for (int i = 0; i < columnCount; i++)
				{
					float visibleValue = 0f;
					int rowOffset = param1;
					foreach (float[] item in monoData)
					{
						float value = item[i];
						if ((float)(rowOffset - value * param1 / 200f) < screenY)
						{
							visibleValue = value;
						}
						rowOffset++;
					}
					data[i] = visibleValue;
				}
			}
		}

		private List<float[][]> originalData;

		/// <summary>
		/// Extra bitmap rows above the first baseline; a level of 255 rises this many pixels.
		/// </summary>
		private int convexityFactor = 180;

		/// <summary>
		/// Index into fillingRatios; indices past the table give ratio 0.
		/// </summary>
		private int transparency = 3;

		/// <summary>
		/// Weight of the existing pixel when blending fill pixels below a column top; the last
		/// entry also switches to drawing only the top pixel.
		/// </summary>
		private int[] fillingRatios = new int[7]
		{
			0,
			2,
			6,
			20,
			100,
			300,
			4200
		};

		private bool useColorsFromImage;

		private bool useNegatedImage;

		private int selectedChannel;

		private bool computingDataInProgress;

		private Bitmap bmp;

		public int ConvexityFactor
		{
			get
			{
				return convexityFactor;
			}
		}

		public bool UseNegatedImage
		{
			get
			{
				return useNegatedImage;
			}
			set
			{
				if (useNegatedImage != value)
				{
					useNegatedImage = value;
					ComputeData();
					Invalidate();
				}
			}
		}

		public bool UseColorsFromImage
		{
			get
			{
				return useColorsFromImage;
			}
			set
			{
				if (useColorsFromImage != value)
				{
					useColorsFromImage = value;
					ComputeData();
					Invalidate();
				}
			}
		}

		public int SelectedChannel
		{
			get
			{
				return selectedChannel;
			}
			set
			{
				if (selectedChannel != value)
				{
					selectedChannel = value;
					ComputeData();
					Invalidate();
				}
			}
		}

		public int Transparency
		{
			get
			{
				return transparency;
			}
			set
			{
				if (transparency != value)
				{
					transparency = value;
					ComputeData();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Rebuilds even when the factor is unchanged.
		/// </summary>
		public void SetConvexityFactor(int factor, bool forceFullTransparency)
		{
			convexityFactor = factor;
			ComputeData(forceFullTransparency);
			Invalidate();
		}

		public Profile2DVisualizationControl()
		{
			Init();
			base.DoubleBuffered = true;
		}

		private void Init()
		{
			base.Font = new Font(base.Font.FontFamily, 32f, FontStyle.Bold);
		}

		public void SetData(List<float[][]> data, bool forceFullTransparency)
		{
			originalData = data;
			ComputeData(forceFullTransparency);
			Invalidate();
		}

		/// <summary>
		/// Both OnPaint branches fill the clip rectangle themselves, so no separate background pass
		/// is needed.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			if (bmp == null)
			{
				using (Brush brush = new SolidBrush(SystemColors.Window))
				{
					graphics.FillRectangle(brush, e.ClipRectangle);
				}
				TextRenderer.DrawText(graphics, Translator.Tr("No profile loaded"), base.Font, base.ClientRectangle, SystemColors.WindowText, TextFormatFlags.NoPrefix);
			}
			else
			{
				using (Brush brush = new SolidBrush(Color.Black))
				{
					graphics.FillRectangle(brush, e.ClipRectangle);
				}
				// E.g. client 800x600, bitmap 400x380: min(2, 1.58) gives about 631x600, drawn at
				// x 84, flush with the bottom.
				double scaleX = ClientRectangle.Width / (double)bmp.Width;
				double scaleY = ClientRectangle.Height / (double)bmp.Height;
				double scaleFactor = Math.Min(scaleX, scaleY);
				int width = (int)(bmp.Width * scaleFactor);
				int height = (int)(bmp.Height * scaleFactor);
				try
				{
					graphics.DrawImage(bmp, (base.ClientRectangle.Width - width) / 2, base.ClientRectangle.Height - height, width, height);
				}
				catch (OutOfMemoryException)
				{
					// An OutOfMemoryException from the draw is reported as text instead of
					// propagating.
					TextRenderer.DrawText(graphics, Translator.Tr("Error. Image too big."), base.Font, base.ClientRectangle, Color.White, TextFormatFlags.NoPrefix);
				}
				if (computingDataInProgress)
				{
					TextRenderer.DrawText(graphics, Translator.Tr("Rendering profile..."), base.Font, base.ClientRectangle, Color.White, TextFormatFlags.NoPrefix);
				}
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// The fitted size depends on the client size, so every layout pass repaints.
			Invalidate();
		}

		private void ComputeData(bool forceFullTransparency = false)
		{
			int red = 0;
			int green = 0;
			int blue = 0;
			try
			{
				computingDataInProgress = true;
				// Paints synchronously with the old bitmap still present, so the rendering notice
				// appears before it is disposed.
				Refresh();
				bmp?.Dispose();
				bmp = null;
				// Null or empty input leaves bmp null, which OnPaint shows as the placeholder
				// text.
				if (originalData == null || !originalData.Any() || originalData.Any((float[][] d) => d == null || !d.Any()))
				{
					return;
				}
				List<float[]> list = new List<float[]>(originalData.Count);
				foreach (float[][] channels in originalData)
				{
					float[] array;
					// selectedChannel is 1-based; 0 or out of range averages all channels, e.g.
					// [10,20] and [30,40] give [20,30].
					if (channels.Length == 1)
					{
						array = channels[0];
					}
					else if (selectedChannel <= 0 || selectedChannel > channels.Length)
					{
						array = new float[channels[0].Length];
						foreach (float[] channel in channels)
						{
							for (int j = 0; j < array.Length; j++)
							{
								array[j] += channel[j];
							}
						}
						for (int k = 0; k < array.Length; k++)
						{
							array[k] /= channels.Length;
						}
					}
					else
					{
						array = channels[selectedChannel - 1];
					}
					list.Add(array);
				}
				if (!list.Any() || list.Where((float[] d) => !d.Any()).Any())
				{
					return;
				}
				// Non-negative values become 255 - v (55 gives 200); negatives become -1 so they
				// stay marked empty.
				if (useNegatedImage)
				{
					List<float[]> negatedList = new List<float[]>(list.Count);
					foreach (float[] item in list)
					{
						float[] negatedRow = new float[item.Length];
						for (int l = 0; l < item.Length; l++)
						{
							if (item[l] >= 0f)
							{
								negatedRow[l] = 255f - item[l];
							}
							else
							{
								negatedRow[l] = -1f;
							}
						}
						negatedList.Add(negatedRow);
					}
					list = negatedList;
				}
				// Width is the longest row; height leaves convexityFactor pixels above row 0,
				// whose baseline is convexityFactor, and each later row's baseline is one lower.
				bmp = new Bitmap(list.Max((float[] r) => r.Length), list.Count + convexityFactor, PixelFormat.Format24bppRgb);
				int baseline = convexityFactor;
				int fillingRatio = 0;
				if (transparency < fillingRatios.Length)
				{
					fillingRatio = fillingRatios[transparency];
				}
				int fillingDivisor = fillingRatio + 1;
				// When true, each column gets only its top pixel and no fill below.
				bool topOnly = forceFullTransparency || fillingRatio == fillingRatios.Last();
				BitmapData bitmapData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);
				try
				{
					unsafe
					{
						byte* ptr = (byte*)(void*)bitmapData.Scan0;
						int stride = bitmapData.Stride;
						int rowIndex = 0;
						foreach (float[] row in list)
						{
							int column = 0;
							foreach (float value in row)
							{
								// Negative values mark empty columns: the column advances without
								// touching the bitmap.
								bool isEmpty = value < 0f;
								if (isEmpty)
								{
									column++;
								}
								else
								{
									byte redByte = 0;
									byte greenByte = 0;
									byte blueByte = 0;
									int level = 0;
									if (!isEmpty)
									{
										level = (int)value;
										if (level > 255)
										{
											level = 255;
										}
										redByte = (byte)level;
										greenByte = (byte)level;
										blueByte = (byte)level;
										if (!useColorsFromImage)
										{
											// Hue ramp from 300 at level 0 (moved to 298) down to
											// 0 at level 255.
											float h = 300f - level * 300f / 255f;
											if (h == 300f)
											{
												h -= 2f;
											}
											if (h < 0f)
											{
												h += 360f;
											}
											ComplexColor.HSVToRGB(h, 1f, 1f, ref red, ref green, ref blue);
											redByte = (byte)red;
											greenByte = (byte)green;
											blueByte = (byte)blue;
										}
										else if (originalData[0].Length == 3)
										{
											// Colours from the image apply only when the first
											// entry has exactly three channels; otherwise the grey
											// level chosen above remains.
											redByte = (byte)originalData[rowIndex][0][column];
											greenByte = (byte)originalData[rowIndex][1][column];
											blueByte = (byte)originalData[rowIndex][2][column];
										}
									}
									int top = baseline;
									if (!isEmpty)
									{
										// E.g. factor 180, level 128: 23040 / 255 = 90 pixels
										// above the baseline, clamped at the bitmap top.
										top = baseline - level * convexityFactor / 255;
										if (top < 0)
										{
											top = 0;
										}
									}
									// The top pixel gets the colour; pixels below blend it with
									// what earlier rows left there, e.g. ratio 2, existing 90,
									// colour 255 gives (255 + 180) / 3 = 145.
									for (int y = top; y <= baseline; y++)
									{
										// Three bytes per pixel, stored blue, green, red in this
										// format.
										int offset = column * 3 + y * stride;
										if (y == top)
										{
											ptr[offset] = blueByte;
											ptr[offset + 1] = greenByte;
											ptr[offset + 2] = redByte;
										}
										else
										{
											ptr[offset] = (byte)((blueByte + ptr[offset] * fillingRatio) / fillingDivisor);
											ptr[offset + 1] = (byte)((greenByte + ptr[offset + 1] * fillingRatio) / fillingDivisor);
											ptr[offset + 2] = (byte)((redByte + ptr[offset + 2] * fillingRatio) / fillingDivisor);
										}
										if (topOnly)
										{
											break;
										}
									}
									column++;
								}
							}
							// The next row is drawn one pixel lower and paints over the rows
							// before it.
							baseline++;
							rowIndex++;
						}
					}
				}
				finally
				{
					// Unlocks even when drawing throws.
					bmp.UnlockBits(bitmapData);
				}
			}
			finally
			{
				// Runs on the early returns too, so the rendering notice never stays after
				// ComputeData exits.
				computingDataInProgress = false;
			}
		}
	}
}
