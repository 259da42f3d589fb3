using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// A DataGrid that is non-flickering.
    /// </summary>
    public class DoubleBufferedDataGridView : DataGridView
    {
        public DoubleBufferedDataGridView()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer together paint through an
            // off-screen buffer.
            DoubleBuffered = true;
            SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// The control is already double buffered, cannot disable it.
        /// </summary>
        protected override bool DoubleBuffered
        {
            get
            {
                return base.DoubleBuffered;
            }
            // Writes are ignored, so no caller can turn buffering off again.
            set
            { }
        }
    }
}
