/*
 * Shows an indeterminate progress animation: a disabled-at-start Animator timer drives ticks that
 * advance a ProgressWaveAnimator and repaint, and painting fills black before the wave draws over
 * it. The timer runs while the control is enabled and stops when it is disabled or hidden.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    class ExecutionProgressBar : System.Windows.Forms.Control
    {
        private ProgressWaveAnimator progressAnimator;

        private Animator animator;

        public ExecutionProgressBar()
        {
            this.progressAnimator = new ProgressWaveAnimator
            {
                BackgroundColor = Color.Black,
                WaveColor = Color.White
            };
            // 20 fps gives an interval of 1000 / 20 = 50 ms.
            this.animator = new Animator(this)
            {
                Fps = 20,
                Enabled = false
            };
            this.animator.Tick += Animator_Tick;
            // Double buffering reduces flicker from repainting every tick.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        private void Animator_Tick(object sender, EventArgs e)
        {
            progressAnimator.Frame();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Wave length is two thirds of the width, e.g. 300 px gives 200 px; the wave bounds
            // keep their location and take the control's size.
            this.progressAnimator.WaveLength = 2 * this.Width / 3;
            this.progressAnimator.Bounds = new Rectangle(this.progressAnimator.Bounds.Location, this.Size);
            base.OnLayout(levent);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                animator.Start();
            }
            else
            {
                animator.Stop();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Showing the control again does not restart the timer; only Enabled changing to true
            // does.
            if (!Visible)
            {
                animator.Stop();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(Brushes.Black, ClientRectangle);
            this.progressAnimator.Paint(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The null-conditional call lets Dispose run more than once.
            this.animator?.Dispose();
            this.animator = null;
            base.Dispose(disposing);
        }
    }
}
