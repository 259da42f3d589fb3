/*
 * Custom-painted progress control with two modes: a determinate bar sized from Value between
 * Minimum and Maximum, and a marquee segment moved by a 50 ms timer. Setting any of the three
 * values clamps them and repaints, and switching Marquee starts or stops the timer. OnPaint clears
 * the background and draws a sunken border. It then takes the bar rectangle from the current
 * mode's helper and draws it with the visual-style renderer when supported, or as a filled
 * highlight otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls {
    internal class StoppableProgressBar : Control
    {
        private int value;
        private int minimum;
        private int maximum;

        private int marqueePosition;
        private readonly Timer marqueeTimer;
        private bool marquee;

        [System.ComponentModel.Browsable(false)]
        public bool Marquee
        {
            get
            {
                return marquee;
            }
            set
            {
                marquee = value;
                if (value)
                {
                    marqueeTimer.Start();
                }
                else
                {
                    marqueeTimer.Stop();
                    // Resetting the position makes the next marquee start from the left edge.
                    marqueePosition = 0;
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int Value
        {
            private get
            {
                return value;
            }
            set
            {
                this.value = value;
                UpdateValues();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int Minimum
        {
            private get
            {
                return minimum;
            }
            set
            {
                minimum = value;
                UpdateValues();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                maximum = value;
                UpdateValues();
            }
        }


        public StoppableProgressBar()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);

            marqueeTimer = new Timer
            {
                Interval = 50
            };
            marqueeTimer.Tick += (sender, args) =>
            {
                // The position runs from 0 to 99 and then wraps.
                marqueePosition = (marqueePosition + 1)%100;
                Invalidate();
            };
            SizeChanged += (sender, args) =>
            {
                Invalidate();
                // Calling Update after Invalidate repaints at once instead of waiting for the next
                // paint message.
                Update();
            };
        }

        /// <summary>
        /// Keeps Minimum &lt;= Value &lt;= Maximum. A Minimum set above Maximum is pulled down to
        /// Maximum: Minimum 50 with Maximum 10 leaves both at 10.
        /// </summary>
        private void UpdateValues()
        {
            minimum = Math.Min(minimum, maximum);
            maximum = Math.Max(minimum, maximum);
            value = Math.Max(minimum, Math.Min(maximum, value));

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.Clear(SystemColors.Control);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.SunkenOuter);

            bool shouldReturn;
            Rectangle rect;
            if (marquee)
            {
                shouldReturn = DrawMarque(e, out rect);
            }
            else
            {
                shouldReturn = DrawProgressBar(e, out rect);
            }

            // True means there is nothing to draw beyond the cleared background and border.
            if (shouldReturn)
            {
                return;
            }

            if (ProgressBarRenderer.IsSupported)
            {
                ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rect);
                ProgressBarRenderer.DrawHorizontalChunks(e.Graphics, rect);
            }
            else
            {
                // Fallback rendering
                ControlPaint.DrawBorder3D(e.Graphics, rect);
                e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
            }
        }

        private bool DrawProgressBar(PaintEventArgs e, out Rectangle rect)
        {
            rect = new Rectangle();
            // An empty range would divide by zero, so no bar is drawn.
            if (minimum == maximum)
            {
                return true;
            }

            float factor = Maximum - Minimum;
            // Example: Minimum 0, Maximum 200, Value 50 and Width 400 give 100 pixels, drawn as a
            // 98-pixel bar inset one pixel from the border.
            int progress = (int)((Width / factor) * (Value - Minimum));
            rect = new Rectangle(1, 1, progress - 2, Height - 2);
            return false;
        }

        private bool DrawMarque(PaintEventArgs e, out Rectangle marqueeRect)
        {
            marqueeRect = new Rectangle();
            // The width is split into 80 steps while the position runs to 99. The segment, up to
            // 16 steps long and ending at the position, therefore slides past the right edge and
            // is clipped. Example with Width 400 and step 5: position 50 gives x 170 and width 80,
            // and position 90 gives x 370 clipped to width 30. Position 0 and positions 96 and
            // above give no segment.
            float step = Width / 80f;

            int marStartPos = Math.Max(marqueePosition - 16, 0);
            int marEndPos = Math.Min(marqueePosition, 100);

            int progressMarVal = (int)(marStartPos * step);
            if (progressMarVal > Width)
            {
                progressMarVal = Width;
            }

            int progressMarSize = (int)((marEndPos - marStartPos) * step);
            if (progressMarVal + progressMarSize > Width)
            {
                progressMarSize = Width - progressMarVal;
            }

            if (progressMarSize <= 0)
            {
                return true;
            }

            marqueeRect = new Rectangle(progressMarVal, 1, progressMarSize, Height - 2);
            return false;
        }
    }
}
