/*
 * Pointer tool for the image view that selects and navigates to primitives with the left button
 * and still pans the view. A left press on a primitive selects it and holds back the pan until the
 * mouse moves more than 5 pixels. The press is then replayed at its original point so the base pan
 * tool takes over. A press elsewhere, or with the middle button, pans at once.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using WelreVio.Data.Properties;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImageViewTools
{
    class ArrowTool : ImageViewBasePanTool
    {
        /// <summary>
        /// True between a left press that selected a primitive and either crossing the drag
        /// threshold or releasing the button; while it is set, the base pan has not started.
        /// </summary>
        bool delayedMove;
        Point delayedStartMousePos = Point.Empty;

        #region ITranslatableControl member

        public override void Retranslate()
        {
            Tip = Translator.Tr("Moves the current image view");
        }

        #endregion

        public ArrowTool()
        {
            Cursor = Cursors.Arrow;
            Retranslate();
        }

        #region ITool member

        public override Image Icon
        {
            get { return Properties.Resources.Pointer; }
        }

        public override string Tip { get; set; }

        #endregion

        /// <summary>
        /// A left double-click navigates to the primitive under the cursor; other buttons go to the
        /// base tool.
        /// </summary>
        public override void MouseDoubleClick(IDataView sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var imageView = sender as ImageView;
                if (imageView != null)
                    imageView.NavigateToPrimitiveAt(e.Location);
            }
            else
                base.MouseDoubleClick(sender, e);
        }

        public override void MouseDown(IDataView sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var imageView = sender as ImageView;
                if (imageView != null && imageView.SelectPrimitiveAt(e.Location))
                {
                    delayedStartMousePos = e.Location;
                    delayedMove = true;
                    return;
                }
            }
            base.MouseDown(sender, e);
        }

        public override void MouseMove(IDataView sender, MouseEventArgs e)
        {
            if ((e.Button != MouseButtons.Left) && (e.Button != MouseButtons.Middle))
                return;

            // Example: press at (100,100), then move to (104,103): the offsets are 4 and 3, so
            // nothing pans. At (106,100) the X offset of 6 exceeds 5, so the press is replayed at
            // (100,100) and the base move pans by 6, 0.
            if ((delayedMove) && (e.Button == MouseButtons.Left))
            {
                if ((Math.Abs(e.X - delayedStartMousePos.X) > 5) || (Math.Abs(e.Y - delayedStartMousePos.Y) > 5))
                {
                    delayedMove = false;
                    base.MouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, delayedStartMousePos.X, delayedStartMousePos.Y, 0));
                }
                else
                    return;
            }
            base.MouseMove(sender, e);
        }


        public override void MouseUp(IDataView sender, MouseEventArgs e)
        {
            // A release before the threshold ends the click as a plain selection; no pan started,
            // so the base has nothing to finish.
            if ((delayedMove) && (e.Button == MouseButtons.Left))
            {
                delayedMove = false;
                return;
            }

            base.MouseUp(sender, e);
            // The base press switched to the closed-hand cursor, so the arrow is put back.
            Cursor = Cursors.Arrow;
        }

        public override void MouseLost(IDataView sender, EventArgs e)
        {
            base.MouseLost(sender, e);
            // Clearing the flag keeps a lost press from starting a pan on a later move.
            delayedMove = false;
            Cursor = Cursors.Arrow;
        }    }
}
