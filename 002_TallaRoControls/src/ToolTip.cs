using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
    /// <summary>
    /// Owner-drawn tool tip showing one piece of content of type <typeparamref name="T"/>, drawn
    /// and measured by the given functions. Publish shows it after a delay, Clear hides it.
    /// </summary>
    public class ToolTip<T> : IDisposable where T : class
    {
        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip { OwnerDraw = true, UseAnimation = false, UseFading = false };
        private readonly Timer delayTimer = new Timer();
        private readonly Action<T, DrawToolTipEventArgs> render;
        private readonly Func<T, Size> measure;
        private T content;
        private Point position;
        private IWin32Window owner;

        public ToolTip(Action<T, DrawToolTipEventArgs> render, Func<T, Size> measure)
        {
            this.render = render;
            this.measure = measure;
            toolTip.Draw += (s, e) =>
            {
                if (content != null)
                    this.render(content, e);
            };
            toolTip.Popup += (s, e) =>
            {
                if (content == null)
                    e.Cancel = true;
                else
                    e.ToolTipSize = this.measure(content);
            };
            delayTimer.Tick += (s, e) =>
            {
                delayTimer.Stop();
                Show();
            };
        }

        /// <summary>
        /// Shows <paramref name="content"/> at <paramref name="position"/> (client coordinates of
        /// <paramref name="owner"/>) once <paramref name="delay"/> has passed; the same content
        /// already shown stays as it is.
        /// </summary>
        public void Publish(T content, Point position, IWin32Window owner, TimeSpan delay)
        {
            if (ReferenceEquals(this.content, content) && this.position == position && ReferenceEquals(this.owner, owner))
                return;

            Clear();
            this.content = content;
            this.position = position;
            this.owner = owner;
            if (delay <= TimeSpan.Zero)
            {
                Show();
            }
            else
            {
                delayTimer.Interval = Math.Max(1, (int)delay.TotalMilliseconds);
                delayTimer.Start();
            }
        }

        private void Show()
        {
            if (content != null && owner != null)
                toolTip.Show(" ", owner, position);
        }

        public void Clear()
        {
            delayTimer.Stop();
            if (owner != null)
                toolTip.Hide(owner);
            content = null;
            owner = null;
        }

        public void Dispose()
        {
            Clear();
            delayTimer.Dispose();
            toolTip.Dispose();
        }
    }
}
