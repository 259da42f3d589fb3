/*
 * Draws a scroll bar itself, using theme parts from GlobalVisualThemesHelper when they are loaded
 * and system colors otherwise. Value ranges from Minimum to Maximum - LargeChange. Painting turns
 * the value into a thumb whose length is LargeChange's share of the range, and dragging turns the
 * thumb position back into Value, raising Scroll at each step. The constructor registers the
 * control as a theme listener and Dispose unregisters it; the parts are loaded only by
 * ThemeChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ZENLEVIO.Common;

namespace WelreVio.Controls
{
	public class ScrollBar : Control, IThemeChangeListener
	{
		private const int minimumPadWidth = 30;
		private const int mouseBreakDistance = 500;

		private int minimum = 0;
		private int maximum = 100;
		private int largeChange = 1;
		private int fullValue;
		private bool vertical;

		private int trackPadWidth;
		private int trackPadPos;
		private int cancelValue;

		private bool padHeld, padHovered;
		private int mouseOffset;

		private ISkinPartRenderer partTrack1, partTrack2, partThumb;

		private readonly Color barHoveredColorBegin = Color.FromArgb(255, 230, 120);
		private readonly Color barHoveredColorEnd = Color.FromArgb(255, 120, 120);

		[Browsable(true)]
		[Category("Property Changed")]
		public event EventHandler ValueChanged;

		[Browsable(true)]
		[Category("Action")]
		public event EventHandler Scroll;

		public ScrollBar()
		{
			this.Tag = "XC";
			TabStop = false;

			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			GlobalVisualThemesHelper.RegisterThemeChangeListener(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				GlobalVisualThemesHelper.UnregisterThemeChangeListener(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Loads the track and thumb parts for the current orientation, or clears them when the
		/// theme is off so that painting falls back to system colors. It invalidates only once a
		/// handle exists.
		/// </summary>
		public  void ThemeChanged()
		{
			if (!GlobalVisualThemesHelper.IsDRAMEVANThemeEnabled)
			{
				partTrack1 = null;
				partTrack2 = null;
				partThumb = null;
			}
			else if (vertical)
			{
				partTrack1 = GlobalVisualThemesHelper.GetThemePart("scrollbar.lowertrackvert");
				partTrack2 = GlobalVisualThemesHelper.GetThemePart("scrollbar.uppertrackvert");
				partThumb = GlobalVisualThemesHelper.GetThemePart("scrollbar.thumbbtnvert");
			}
			else
			{
				partTrack1 = GlobalVisualThemesHelper.GetThemePart("scrollbar.lowertrackhorz");
				partTrack2 = GlobalVisualThemesHelper.GetThemePart("scrollbar.uppertrackhorz");
				partThumb = GlobalVisualThemesHelper.GetThemePart("scrollbar.thumbbtnhorz");
			}
			if (this.IsHandleCreated)
				Invalidate();
		}

		[Browsable(true)]
		[Category("Behaviour")]
		[DefaultValue(0)]
		public int Minimum
		{
			get => minimum;
			set
			{
				if (minimum != value)
				{
					minimum = value;
					// The three range setters keep Maximum - Minimum greater than LargeChange, so
					// the scroll range is at least 1. For example, raising Minimum to 95 with
					// Maximum 100 and LargeChange 10 pushes Maximum to 106.
					if (maximum <= minimum + largeChange)
					{
						maximum = minimum + largeChange + 1;
					}
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[Category("Behaviour")]
		[DefaultValue(100)]
		public int Maximum
		{
			get => maximum;
			set
			{
				if (maximum != value)
				{
					maximum = value;
					// Here Minimum gives way instead: Maximum 5 with LargeChange 10 moves Minimum
					// to -6.
					if (minimum >= maximum - largeChange)
					{
						minimum = maximum - largeChange - 1;
					}
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[Category("Behaviour")]
		[DefaultValue(1)]
		public int LargeChange
		{
			get => largeChange;
			set
			{
				if (largeChange != value)
				{
					largeChange = value;
					if (maximum <= minimum + largeChange)
					{
						maximum = minimum + largeChange + 1;
					}
					Invalidate();
				}
			}
		}

		[Browsable(true)]
		[Category("Behaviour")]
		[DefaultValue(0)]
		public int Value
		{
			get => fullValue;
			set
			{
				// The value is clamped to Minimum through Maximum - LargeChange, so the defaults
				// allow 0 to 99. Update then repaints at once, after the ValueChanged handlers
				// have run.
				int newValue = Math.Max(minimum, Math.Min(maximum - largeChange, value));

				if (fullValue != newValue)
				{
					fullValue = newValue;

					Invalidate();
					if (ValueChanged != null)
						ValueChanged(this, EventArgs.Empty);
					Update();
				}
			}
		}

		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool Vertical
		{
			get => vertical;
			set
			{
				if (vertical != value)
				{
					vertical = value;

					// Theme parts exist per orientation, so parts that are already loaded are
					// fetched again for the new direction.
					if (partThumb != null)
						ThemeChanged();
					else
						Invalidate();
				}
			}
		}

		/// <summary>
		/// Fills the inside with a gradient across the thumb's short side, running from
		/// ControlLightLight to a color for the held, hovered or idle state. It then draws a
		/// one-pixel outline whose four corner pixels use the darker ControlDarkDark brush.
		/// </summary>
		private void DrawFallbackThumb(Graphics g, Rectangle rect)
		{
			Rectangle inner = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);

			Color lhs = SystemColors.ControlLightLight;
			Color rhs;
			if (padHeld)
			{
				rhs = SystemColors.HotTrack;
			}
			else if (padHovered)
			{
				rhs = SystemColors.Highlight;
			}
			else
			{
				rhs = SystemColors.ControlDark;
			}
			LinearGradientMode dir = vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
			using (LinearGradientBrush lgb = new LinearGradientBrush(inner, lhs, rhs, dir))
				g.FillRectangle(lgb, inner);

			Brush cnr = SystemBrushes.ControlDarkDark;
			Pen pen = SystemPens.ControlText;
			g.FillRectangle(cnr, rect.X, rect.Y, 1, 1);
			g.DrawLine(pen, rect.X + 1, rect.Y, rect.Right - 2, rect.Y);
			g.FillRectangle(cnr, rect.Right - 1, rect.Y, 1, 1);
			g.DrawLine(pen, rect.X, rect.Y + 1, rect.X, rect.Bottom - 2);
			g.DrawLine(pen, rect.Right - 1, rect.Y + 1, rect.Right - 1, rect.Bottom - 2);
			g.FillRectangle(cnr, rect.X, rect.Bottom - 1, 1, 1);
			g.DrawLine(pen, rect.X + 1, rect.Bottom - 1, rect.Right - 2, rect.Bottom - 1);
			g.FillRectangle(cnr, rect.Right - 1, rect.Bottom - 1, 1, 1);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle com, thm, sub;
			// not enough space to draw?
			if (ClientRectangle.Width < 3 || ClientRectangle.Height < 3)
			{
				trackPadWidth = 0;

				com = ClientRectangle;
				thm = Rectangle.Empty;
				sub = Rectangle.Empty;
			}
			else
			{
				// need to draw parts of track
				uint scrollRange = (uint)(maximum - minimum - largeChange);
				uint scrollPos = (uint)(fullValue - minimum);

				int scrollBarWidth = vertical ? ClientRectangle.Height : ClientRectangle.Width;
				// The thumb is at least 30 pixels long. Example: 200 pixels with Minimum 0,
				// Maximum 100 and LargeChange 20 gives a range of 80 and a thumb of 200 * 20 / 100
				// = 40 pixels; Value 40 puts it at 160 * 40 / 80 = 80.
				trackPadWidth = Math.Max(minimumPadWidth, (int)Math.Round(scrollBarWidth * (double)largeChange / (largeChange + (double)scrollRange)));
				trackPadPos = (int)Math.Round((scrollBarWidth - trackPadWidth) * (scrollPos / (double)scrollRange));
				if (trackPadPos < 0)
					trackPadPos = 0;
				else if (trackPadPos > (scrollBarWidth - trackPadWidth))
					trackPadPos = scrollBarWidth - trackPadWidth;

				// In that example the lower track spans 0 to 80, the thumb 80 to 120 and the upper
				// track 120 to 201, one pixel past the edge.
				com = GetScrollBarArea(0, trackPadPos);
				thm = GetScrollBarArea(trackPadPos, trackPadWidth);
				sub = GetScrollBarArea(trackPadPos + trackPadWidth, scrollBarWidth - (trackPadPos + trackPadWidth) + 1);
			}

			if (com.Width > 0 && com.Height > 0)
			{
				if (partTrack1 != null)
				{
					partTrack1.DrawBackground(e.Graphics, com, SkinPartState.Normal);
				}
				else
				{
					e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, com);
				}
			}

			if (thm.Width > 0 && thm.Height > 0)
			{
				if (partThumb != null)
				{
					SkinPartState s = SkinPartState.Normal;
					if (padHeld)
						s = SkinPartState.Clicked;
					else if (padHovered)
						s = SkinPartState.Hot;
					partThumb.DrawBackground(e.Graphics, thm, s);
				}
				else
				{
					DrawFallbackThumb(e.Graphics, thm);
				}
			}

			if (sub.Width > 0 && sub.Height > 0)
			{
				if (partTrack2 != null)
				{
					partTrack2.DrawBackground(e.Graphics, sub, SkinPartState.Normal);
				}
				else
				{
					e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, sub);
				}
			}

			base.OnPaint(e);
		}


		private Rectangle GetScrollBarArea(int start, int width)
		{
			if (vertical)
				return new Rectangle(0, start, ClientRectangle.Width, width);
			else
				return new Rectangle(start, 0, width, ClientRectangle.Height);
		}

		/// <summary>
		/// A change triggers a repaint only when the thumb is not held, because a held thumb looks
		/// the same whether or not it is hovered.
		/// </summary>
		private bool PadHovered
		{
			get => padHovered;
			set
			{
				if (padHovered != value)
				{
					padHovered = value;
					if (!padHeld)
						Invalidate();
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				int pos = vertical ? e.Y : e.X;
				// Only a press on the thumb starts a drag. The value to restore on cancel and the
				// grab offset inside the thumb are saved, so the thumb does not jump to the
				// pointer.
				if (pos >= trackPadPos && pos < trackPadPos + trackPadWidth)
				{
					cancelValue = Value;
					mouseOffset = pos - trackPadPos;
					padHeld = true;
					Invalidate();
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (padHeld && e.Button == MouseButtons.Left)
			{
				// The first move applies the release position while the thumb is still held. The
				// second, with the drag over, recomputes hover for the pointer's spot.
				OnMouseMove(e);
				padHeld = false;
				OnMouseMove(e);
				Invalidate();
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			int pos = vertical ? e.Y : e.X;

			if (padHeld)
			{
				// if mouse is moved far away, cancel movement
				if (Math.Abs(vertical ? e.X : e.Y) > mouseBreakDistance)
				{
					Value = cancelValue;
					padHeld = false;
					PadHovered = false;
					if (Scroll != null)
						Scroll(this, EventArgs.Empty);
				}
				else
				{
					SetNewPadPos(pos - mouseOffset);
				}
			}
			else
			{
				// Hover counts only when no button is down and the pointer is over the thumb
				// inside the client area.
				this.PadHovered = e.Button == MouseButtons.None && ClientRectangle.Contains(e.Location) && pos >= trackPadPos && pos < trackPadPos + trackPadWidth;
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			PadHovered = false;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			// Losing capture ends the drag in place, keeping the current value and raising no
			// event.
			if (padHeld && !this.Capture)
			{
				padHeld = false;
				padHovered = false;
				Invalidate();
			}
			base.OnMouseCaptureChanged(e);
		}

		/// <summary>
		/// This reverses the painting math. The thumb start is clamped into the free length and
		/// scaled onto the range: in the paint example, pos 80 gives 80 / 160 = 0.5, and 0.5 * 80 +
		/// 0 = 40. The range is computed as a long so the subtraction cannot overflow int.
		/// </summary>
		private void SetNewPadPos(int pos)
		{
			int totalSize = vertical ? ClientRectangle.Height : ClientRectangle.Width;
			if (trackPadWidth < 1 || totalSize < 1 || trackPadWidth >= totalSize)
				return;

			if (pos < 0)
				pos = 0;
			else if (pos > totalSize - trackPadWidth)
				pos = totalSize - trackPadWidth;

			double relativePos = pos / (double)(totalSize - trackPadWidth);
			long scrollRange = (long)maximum - minimum - largeChange;
			Value = (int)(Math.Round(relativePos * scrollRange) + minimum);

			if (Scroll != null)
				Scroll(this, EventArgs.Empty);
		}
	}
}
