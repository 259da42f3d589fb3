using System;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Timer that repaints its presenter control at a given frame rate.
    /// </summary>
    class Animator : Timer
    {
        public Control Presenter { get; }

        public int Fps
        {
            // Integer division, so an Interval of 30 ms reads back as 33 fps, not 33.3.
            get { return 1000 / Interval; }
            // Zero throws DivideByZeroException; values above 1000 give an Interval of 0, which
            // Timer rejects.
            set { Interval = 1000 / value; }
        }

        public Animator(Control presenter)
        {
            this.Presenter = presenter;
        }

        protected override void OnTick(EventArgs e)
        {
            Presenter.Invalidate();
            base.OnTick(e);
        }
    }
}
