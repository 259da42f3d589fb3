/*
 * Draws one image row in the calibration list and adds two icons over the base path-changing view.
 * A warning icon shows the element's error message when the element is invalid. A status icon
 * reports whether a calibration board was found, was not found or has not been looked for yet.
 * UpdateContents lays out the link label, thumbnail and both icons for the small or large view
 * mode, then refreshes the icons from the element's current flags.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	internal sealed class CalibrationViewItem : ElementsPresenterControl.ViewElement_ChangePath
	{
		/// <summary>
		/// Taken from the parent presenter with as, so it is null when that parent is not an
		/// ElementsPresenter_Calibration.
		/// </summary>
		private readonly ElementsPresenter_Calibration presenterController;

		private readonly PictureBox pictureBox = new PictureBox();

		private readonly PictureBox pictureBox2 = new PictureBox();

		private readonly ToolTip tip = new ToolTip();

		public CalibrationViewItem(ElementsPresenterControl.ElementsPresenter parentPresenter, ElementsPresenterControl.ViewModeType viewMode)
			: base(parentPresenter, viewMode)
		{
			presenterController = parentPresenter.parent as ElementsPresenter_Calibration;
			tip.SetToolTip(linkLabel, Translator.Tr("Click here to modify image path."));
			// One pixel smaller than the 34-pixel slot that UpdateContents reserves at the
			// bottom-right, so at scale 1 a 33x33 box sits inside a 34x34 corner.
			pictureBox.Size = new Size(HighDPIHelper.Rescale(34) - 1, HighDPIHelper.Rescale(34) - 1);
			pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox.BackColor = Color.Transparent;
			pictureBox2.Size = new Size(HighDPIHelper.Rescale(16) - 1, HighDPIHelper.Rescale(16) - 1);
			pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox2.Image = Resources.warning_16px;
			pictureBox2.BackColor = Color.Transparent;
			base.Controls.Add(pictureBox);
			base.Controls.Add(pictureBox2);
		}

		protected override void UpdateContents()
		{
			base.UpdateContents();
			// A hard cast: any element that is not a CalibrationElement throws
			// InvalidCastException here.
			CalibrationElement calibrationElement = (CalibrationElement)(object)element;
			pictureBox.Left = Width - HighDPIHelper.Rescale(34);
			pictureBox.Top = Height - HighDPIHelper.Rescale(34);
			if (viewMode == ElementsPresenterControl.ViewModeType.Small)
			{
				// In small mode the label spans the width less the status icon and an 8-pixel
				// margin, and the thumbnail takes the rest of the height above it.
				linkLabel.Size = new Size(Width - HighDPIHelper.Rescale(8) - pictureBox.Width, HighDPIHelper.Rescale(21));
				thumbnailPictureBox.Size = new Size(Width, Height - linkLabel.Height);
				pictureBox2.Top = 5;
				pictureBox2.Left = 5;
			}
			else
			{
				linkLabel.Size = new Size(Width - pictureBox.Width - thumbnailPictureBox.Right - HighDPIHelper.Rescale(4), HighDPIHelper.Rescale(21));
				thumbnailPictureBox.Size = HighDPIHelper.Rescale(new Size(56, 46));
				pictureBox2.Top = Height - HighDPIHelper.Rescale(16) - 5;
				pictureBox2.Left = 5;
			}
			tip.SetToolTip(pictureBox2, calibrationElement.ErrorMessage);
			pictureBox2.Visible = calibrationElement.Invalid;
			// Images outside the calibration set get no status icon, and the earlier icon is
			// cleared so that an old status does not stay on screen.
			if (!calibrationElement.InCalibrationSet)
			{
				pictureBox.Image = null;
				return;
			}
			Bitmap image = Resources.board_unknown;
			string text = Translator.Tr("This image have not been scanned for calibration boards.");
			// New elements keep the unknown icon; only elements that are not new report found or
			// not found.
			if (!calibrationElement.IsNew)
			{
				if (calibrationElement.BoardFound)
				{
					image = Resources.board_found;
					text = Translator.Tr("Calibration board was found on this image.");
				}
				else
				{
					image = Resources.board_notfound;
					text = Translator.Tr("Calibration board was not found on this image.");
				}
			}
			pictureBox.Image = image;
			tip.SetToolTip(pictureBox, text);
		}
	}
}
