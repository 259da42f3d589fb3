/*
 * Draws a ring of eight dots whose colours run from BackColor up to ForeColor, with the gradient
 * rotating while AnimationEnabled is true. Turning animation on resets the phase and starts a 15
 * ms timer whose ticks only invalidate the control. OnPaint then clears to BackColor and calls
 * DrawAnimation, which advances the phase by real elapsed TickCount time rather than by tick
 * count. With animation off, painting only clears the background, and the next tick stops the
 * timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;

namespace GenicamKit.UI
{
	/// <summary>
	/// Displays animated spin wait indicator.
	/// </summary>
	internal class SpinWaitControl : Control
	{
		#region Dots animator
		/// <summary>
		/// DrawAnimation adds elapsed ms × 1.4 / 1000 to a phase measured in whole turns, so 100 ms
		/// advances it by 0.14 turn, a little more than one dot spacing of 0.125.
		/// </summary>
		const double animationSpeed = 1.4; // dots per second
		const int dotsCount = 8;
		/// <summary>
		/// The dot radius is the smaller client dimension times this factor, e.g. 30 × 0.113 ≈ 3.39
		/// px for the default 30×30 size.
		/// </summary>
		const float dotRadiusFactor = 0.113f; // factor of minimal dimension

		bool animationEnabled;
		/// <summary>
		/// Rotation phase in turns, kept in [0, 1) by DrawAnimation and reset to 0 each time
		/// animation is switched on.
		/// </summary>
		double animationPos;
		/// <summary>
		/// TickCount of the previous frame; the difference to the current frame drives the phase,
		/// so rotation speed does not depend on how regularly the timer fires.
		/// </summary>
		long lastAnimationTime;
		Timer animationTimer;
		#endregion // Animator

		public SpinWaitControl()
		{
			Size = new Size(30, 30);

			DoubleBuffered = true;

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ContainerControl, false);
			// Opaque skips background erasing, so OnPaint must clear with BackColor itself.
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			// Dot size and ring radius derive from the client size, so a resize has to repaint
			// everything.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			SetStyle(ControlStyles.UserPaint, true);

			animationTimer = new Timer();
			// The interval only sets how often a repaint is requested; motion speed comes from
			// elapsed time.
			animationTimer.Interval = 15;
			animationTimer.Tick += animationTimer_Tick;
		}

		void animationTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped here as well as in the setter, so a tick already queued after
			// disabling does not keep it running.
			if (!animationEnabled)
			{
				animationTimer.Stop();
			}
			else
			{
				Invalidate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				animationTimer.Stop();
				animationTimer.Tick -= animationTimer_Tick;
				animationTimer.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Public properties

		[DefaultValue(false), Browsable(false)]
		public bool AnimationEnabled
		{
			get { return animationEnabled; }
			set
			{
				// Setting the same value again does nothing, so a running animation keeps its
				// phase.
				if (animationEnabled != value)
				{ // just changed
					animationEnabled = value;
					if (animationEnabled)
					{ // reset animator
						animationPos = 0;
						lastAnimationTime = Environment.TickCount;
					}

					if (animationEnabled)
					{
						animationTimer.Start();
					}
					else
					{
						animationTimer.Stop();
					}

					// Repaints at once, so disabling removes the dots right away.
					Invalidate();
				}
			}
		}

		#endregion // Public properties

		#region Drawing

		void DrawAnimation(Graphics g)
		{
			// update animator
			long timeNow = Environment.TickCount;
			// TickCount is widened to long before subtracting.
			long timeSincePrev = timeNow - lastAnimationTime;
			lastAnimationTime = timeNow;

			if (timeSincePrev > 0)
			{
				// A zero or negative difference skips this step and leaves the phase unchanged.
				// Whole turns are then removed, e.g. 0.9 + 0.14 = 1.04 becomes 0.04.
				animationPos += timeSincePrev * animationSpeed / 1000;
				// wrap it down (if not done yet)
				animationPos -= Math.Truncate(animationPos);
			}

			// dot size, a factor of a control
			Color colorBk = this.BackColor;
			Color colorFrgd = this.ForeColor;

			double x = 0;
			double brushBlend;
			float dotRadius = Math.Min(ClientRectangle.Width, ClientRectangle.Height) *
				dotRadiusFactor;

			float circleCenterX = ClientRectangle.Width * 0.5f;
			float circleCenterY = ClientRectangle.Height * 0.5f;
			// Keeps each dot inside the client area with a 1 px margin; for 30×30 the ring radius
			// is 15 − 3.39 − 1 ≈ 10.61.
			float circleRadius = Math.Min(circleCenterX, circleCenterY) - dotRadius - 1;

			g.CompositingQuality = CompositingQuality.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			for (int i = 0; i < dotsCount; ++i)
			{
				float dotCenterX;
				float dotCenterY;
				int resultR;
				int resultG;
				int resultB;

				// x is the dot's position in turns, stepping by 1/8 (45°) and starting at the
				// right-hand side.
				dotCenterX = (float)(Math.Cos(x * Math.PI * 2) * circleRadius + circleCenterX);
				dotCenterY = (float)(Math.Sin(x * Math.PI * 2) * circleRadius + circleCenterY);

				// calculate dot position on the unit circle
				// calculate dot color
				brushBlend = x - animationPos;
				// wrap it down
				while (brushBlend <= 0)
				{
					// Brings the blend into (0, 1]. For x = 0 and phase 0.3, −0.3 becomes 0.7; a
					// dot exactly at the phase gets 1, which is full ForeColor.
					brushBlend += 1;
				}
				// Squaring makes the fade steeper, e.g. 0.7 becomes 0.49, so only the dots just
				// behind the phase stay bright.
				brushBlend *= brushBlend;
				double oneMinusBlend = 1 - brushBlend;
				// A linear mix per channel: a blend of 0 gives BackColor and 1 gives ForeColor.
				resultR = (int)(oneMinusBlend * colorBk.R + brushBlend * colorFrgd.R);
				resultG = (int)(oneMinusBlend * colorBk.G + brushBlend * colorFrgd.G);
				resultB = (int)(oneMinusBlend * colorBk.B + brushBlend * colorFrgd.B);

				using (var brush = new SolidBrush(Color.FromArgb(resultR, resultG, resultB)))
				{
					g.FillEllipse(brush,
						dotCenterX - dotRadius, dotCenterY - dotRadius, dotRadius * 2, dotRadius * 2);
				}

				x += 1.0 / dotsCount;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Needed because the Opaque style leaves the background unerased.
			e.Graphics.Clear(BackColor);

			if (animationEnabled)
			{
				DrawAnimation(e.Graphics);
			}

			base.OnPaint(e);
		}

		#endregion // Drawing
	}
}
