/*
 * Color picker tool for the image view. The left button samples the pixel under the cursor on
 * press and again on every move while it is held. Other buttons fall through to the base pan tool,
 * so the middle button still pans. Only panning changes the cursor, so each end of a pan restores
 * the picker cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using WelreVio.Data.Properties;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace WelreVio.Data.ImageViewTools
{
    class ColorPicker : ImageViewBasePanTool
    {
        Dictionary<IDataView, bool> states;

        #region ITranslatableControl member

        public override void Retranslate()
        {
            Tip = Translator.Tr("Picks the color components from the image pixel.");
        }

        #endregion

        public ColorPicker()
        {
            states = new Dictionary<IDataView, bool>();
            Cursor = global::TallaRo.Studio.Cursors.ColorPicker;
            Retranslate();
        }

        #region ITool member

        public override Image Icon
        {
            get { return Properties.Resources.PickerIcon; }
        }

        public override string Tip { get; set; }

        /// <summary>
        /// Left presses never reach the base class, so a left drag samples colors instead of
        /// panning.
        /// </summary>
        public override void MouseDown(IDataView sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var imageView = sender as ImageView;
                if (imageView != null)
                    imageView.DoColorPick(e.Location);
            }
            else
                base.MouseDown(sender, e);
        }

        public override void MouseMove(IDataView sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Each move with the left button held picks the color again at the new position.
                MouseDown(sender, e);
            }
            else
                base.MouseMove(sender, e);
        }

        public override void MouseUp(IDataView sender, MouseEventArgs e)
        {
            // A left release needs no work because a left press never starts a pan.
            if (e.Button != MouseButtons.Left)
            {
                base.MouseUp(sender, e);
                Cursor = global::TallaRo.Studio.Cursors.ColorPicker;
            }
        }

        /// <summary>
        /// Obsługuje zdarzenia myszy dla ColorPickera
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void MouseLost(IDataView sender, EventArgs e)
        {
            // Restores the picker cursor in case the mouse was lost during a middle-button pan.
            base.MouseLost(sender, e);
            Cursor = global::TallaRo.Studio.Cursors.ColorPicker;
        }

        #endregion
    }
}
