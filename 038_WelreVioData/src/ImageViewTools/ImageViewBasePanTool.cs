/*
 * Shared base for image view tools that drag the view with the left or middle button and zoom with
 * the wheel. A press records the position and sets the panning flag. Each move then shifts the
 * view by the offset since the last event. A release applies a final move before clearing the
 * flag, while losing the mouse clears it without moving.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using WelreVio.Data.Properties;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImageViewTools
{
    abstract class ImageViewBasePanTool : DataViewToolBase, ITranslatableControl
    {
        #region ITool member

        bool isMoving;

        public bool IsMoving
        {
            get { return isMoving; }
        }

        public override void MouseDown(IDataView sender, MouseEventArgs e)
        {
            // Presses on views other than ImageView never start panning.
            if (!(sender is ImageView)) return;
            if (e.Button == MouseButtons.Middle || e.Button == MouseButtons.Left)
            {
                Cursor = TallaRo.Studio.Cursors.ClosedHand;
                isMoving = true;
                previousMousePos = e.Location;
            }
        }

        public override void MouseMove(IDataView sender, MouseEventArgs e)
        {
            if (isMoving)
            {
                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
                {
                    var imageView = sender as ImageView;
                    if (imageView != null && !imageView.IsDataEmpty)
                        imageView.MoveView(e.X - previousMousePos.X, e.Y - previousMousePos.Y);

                    previousMousePos = e.Location;
                }
            }
        }

        public override void MouseUp(IDataView sender, MouseEventArgs e)
        {
            if (isMoving)
            {
                // Applying the release position as a last move keeps the view in step with where
                // the button came up.
                MouseMove(sender, e);
                isMoving = false;
            }
        }

        public override void MouseLost(IDataView sender, EventArgs e)
        {
            isMoving = false;
        }

        public override void MouseWheel(IDataView sender, MouseEventArgs e)
        {
            var imageView = sender as ImageView;
            if (imageView != null)
            {
                if (imageView.ClientRectangle.Contains(e.Location) && !imageView.IsDataEmpty)
                {
                    // A positive delta zooms in around the cursor; zero or a negative delta zooms
                    // out.
                    imageView.Zoom(e.Location, e.Delta > 0 ? ZoomDirection.In : ZoomDirection.Out);
                    ((HandledMouseEventArgs)e).Handled = true;
                }
            }
        }

        #endregion

        #region Member variables

        Point previousMousePos = Point.Empty;
        #endregion

        #region ITranslatableControl member

        public abstract void Retranslate();

        #endregion

        protected ImageViewBasePanTool()
        {
            Translator.RegisterTranslation(this);
            // Retranslate is abstract, so this runs the derived override before the derived
            // constructor body. Overrides must not rely on fields set there.
            Retranslate();
        }
    }        
}
