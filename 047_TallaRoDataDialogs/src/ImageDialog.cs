/*
 * Shows and edits one picture in a modal form, either a static image kept as an Image or an icon
 * kept as its raw file bytes, with PluginType choosing the mode in every branch. Assigning
 * ImageValue or IconValue runs OnValueChanged, which dispatches on PluginType to refresh the info
 * label and the preview box. The load and clear buttons change state only through those property
 * setters, so the display follows automatically. PluginType has to be set before either value is
 * assigned, because the refresh reads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using System.Drawing.Imaging;
using System.Drawing;

namespace TallaRo.Data.Dialogs
{
    public partial class ImageDialog : Form
    {
        /// <summary>
        /// Defaults to StaticImage, the first enum member, so a dialog whose mode is never set
        /// behaves as an image editor.
        /// </summary>
        internal PluginType PluginType            { get; set; }

        private Image imageValue;

        /// <summary>
        /// This is constructor of image dialog.
        /// </summary>
        public ImageDialog()
        {
            InitializeComponent();
            Translate();
            // Starts as Cancel so that only the OK handler reports acceptance to the caller.
            this.DialogResult = DialogResult.Cancel;
            // Shows the empty state once; PluginType still has its default here, so the
            // static-image branch runs and the label reads "No image".
            OnValueChanged();
        }

        private void Translate()
        {

            SuspendLayout();

            btCancel.Text = Translator.Tr("&Cancel");
            lbClearImage.Text = Translator.Tr("Cl&ear");
            
            groupPreview.Text = Translator.TrContext("Preview", "ImageDialog");
            lbClearImage.Text = Translator.TrContext("Cl&ear", "ImageDialog");
            Text = Translator.TrContext("Image", "ImageDialog");
            lbSaveImage.Text = Translator.TrContext("&Save image to file...", "ImageDialog");
            lbLoadImage.Text = Translator.TrContext("&Load from file...", "ImageDialog");
            ResumeLayout();
        }

        /// <summary>
        /// Returns image in dialog.
        /// </summary>
        public Image ImageValue
        {
            get
            {
                return imageValue;
            }
            set
            {
                // Compares references, so assigning the same instance again skips the refresh.
                if (imageValue!=value)
                {
                    imageValue = value;
                    OnValueChanged();
                }
                // Runs even when the value did not change, so Save is enabled for any non-null
                // assignment and disabled for null.
                lbSaveImage.Enabled = value!=null;
            }
        }

        /// <summary>
        /// Holds the icon bytes exactly as read from the file; iconObjectTmp is the Icon parsed
        /// from them and supplies size and preview.
        /// </summary>
        private byte[] iconValue;
        private Icon iconObjectTmp;


        /// <summary>
        /// Returns icon in dialog.
        /// </summary>
        public byte[] IconValue
        {
            get
            {
                return iconValue;
            }
            set
            {
                // Reference comparison on the array, not on its contents.
                if (iconValue != value)
                {
                    if (value == null)
                    {
                        iconObjectTmp = null;
                        iconValue = null;
                    }
                    else
                    {
                        using (var ms = new MemoryStream(value))
                        {
                            // If the bytes are not a valid icon this throws before either field is
                            // written, so the previous icon stays and the load handler's catch
                            // shows the error.
                            iconObjectTmp = new Icon(ms);
                        }
                        iconValue = value;
                    }
                    OnValueChanged();
                }
            }
        }



        /// <summary>
        /// Occurs when a different image is set.
        /// </summary>
        protected void OnValueChanged()
        {
            // Any mode other than StaticImage is handled as an icon.
            if(PluginType==PluginType.StaticImage)
                OnStaticImageChanged();
            else
                OnIconChanged();
        }

        private void OnStaticImageChanged()
        {
            if (imageValue==null)
            {
                lbImageInfo.Text = Translator.TrContext("No image", "ImageDialog");
                picturePreview.Image = null;
                return;
            }
            // For a 640x480 image with a 24-bit pixel format the label reads "640x480" and "24bpp"
            // on two lines.
            lbImageInfo.Text = String.Format("{0}x{1}\n{2}bpp", imageValue.Width, imageValue.Height, Image.GetPixelFormatSize(imageValue.PixelFormat));
            picturePreview.Image = imageValue;
            // Calls the resize handler directly so SizeMode suits the new image at once, without
            // waiting for a real resize.
            picturePreview_Resize(this, EventArgs.Empty);
        }

        private void OnIconChanged()
        {
            // Icon mode hides Save whenever the icon changes.
            lbSaveImage.Visible = false;
            if (iconValue == null)
            {
                lbImageInfo.Text = Translator.TrContext("No icon", "ImageDialog");
                picturePreview.Image = null;
                return;
            }

            // Icons show only their dimensions, with no bit depth.
            lbImageInfo.Text = String.Format("{0}x{1}\n", iconObjectTmp.Width, iconObjectTmp.Height);
            picturePreview.Image = iconObjectTmp.ToBitmap();
            picturePreview_Resize(this, EventArgs.Empty);
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void lbLoadImage_Click(object sender, EventArgs e)
        {
            var openImageDialog = new OpenFileDialog();
            openImageDialog.CheckFileExists = true;
            openImageDialog.Title = Translator.TrContext("Load Image", "ImageDialog");
            if (PluginType == PluginType.StaticImage)
            {
                openImageDialog.Filter = String.Format("{0}|*.png;*.bmp;*.jpg;*.jpeg;*.gif|{1}|*.*", Translator.TrContext("Image files", "FileFilter"), Translator.TrContext("All files", "FileFilter"));
            }
            else
            {
                openImageDialog.Filter = String.Format("{0}|*.ico;|{1}|*.*", Translator.TrContext("Icon files", "FileFilter"), Translator.TrContext("All files", "FileFilter"));
            }

            if(openImageDialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Both branches go through the property setters, so the label and preview
                    // refresh; any read or decode failure lands in the catch and leaves the
                    // earlier value in place.
                    if (PluginType == PluginType.StaticImage)
                        ImageValue = Image.FromFile(openImageDialog.FileName);
                    else
                        IconValue = System.IO.File.ReadAllBytes(openImageDialog.FileName);

                }
                catch(Exception exc)
                {
                    // The message names the file and appends the exception text after a blank
                    // line.
                    String message = String.Format("{0}: \"{1}\".\n\n{2}", Translator.TrContext("Unable to open image file", "ImageDialog"), openImageDialog.FileName, exc.Message);
                    MessageBox.Show(this, message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void lbSaveImage_Click(object sender, EventArgs e)
        {
            var saveImageDialog = new SaveFileDialog
            {
                Title = Translator.TrContext("Save Image", "ImageDialog"),
                AddExtension = true,
                Filter = PluginType == PluginType.StaticImage
                    ? String.Format("{0}|*.png;*.bmp;*.jpg;*.jpeg;*.gif|{1}|*.jpg;*.jpeg|{2}|*.bmp|{3}|*.png|{4}|*.gif|{5}|*.*",
                        Translator.TrContext("Image files", "FileFilter"),
                        Translator.TrContext("JPEG files", "FileFilter"),
                        Translator.TrContext("Bitmap files", "FileFilter"),
                        Translator.TrContext("PNG files", "FileFilter"),
                        Translator.TrContext("GIF files", "FileFilter"),
                        Translator.TrContext("All files", "FileFilter"))
                    : String.Format("{0}|*.ico;|{1}|*.*", Translator.TrContext("Icon files", "FileFilter"), Translator.TrContext("All files", "FileFilter"))
            };

            if(saveImageDialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    if (PluginType == PluginType.StaticImage)
                    {
                        // The format follows the lower-cased extension, so "Photo.JPG" gives
                        // ".jpg" and is written as JPEG.
                        switch(Path.GetExtension(saveImageDialog.FileName).ToLowerInvariant())
                        {
                            case ".jpg":
                            case ".jpeg":
                                ImageValue.Save(saveImageDialog.FileName, ImageFormat.Jpeg);
                                break;
                            case ".png":
                                ImageValue.Save(saveImageDialog.FileName, ImageFormat.Png);
                                break;
                            case ".bmp":
                                ImageValue.Save(saveImageDialog.FileName, ImageFormat.Bmp);
                                break;
                            case ".gif":
                                ImageValue.Save(saveImageDialog.FileName, ImageFormat.Gif);
                                break;
                            default:
                                // Unknown or missing extensions use the overload without a format,
                                // which picks the encoder from the image's own format.
                                ImageValue.Save(saveImageDialog.FileName);
                                break;
                        }
                    }
                    else
                    {
                        // Writes the stored bytes unchanged, so the saved file matches the loaded
                        // one.
                        System.IO.File.WriteAllBytes(saveImageDialog.FileName, IconValue);
                    }
                }
                catch(Exception exc)
                {
                    String message = String.Format("{0}: \"{1}\".\n\n{2}", Translator.TrContext("Unable to save image file", "ImageDialog"), saveImageDialog.FileName, exc.Message);
                    MessageBox.Show(this, message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void lbClearImage_Click(object sender, EventArgs e)
        {
            // Clears both values so the active mode always ends up empty; each setter refreshes
            // only if its value was non-null before.
            IconValue = null;
            ImageValue = null;
        }

        private void picturePreview_Resize(object sender, EventArgs e)
        {
            // In icon mode a bitmap is made from the parsed icon just to read its size; in either
            // mode null leads to CenterImage.
            Image newImage = PluginType == PluginType.StaticImage ? ImageValue : iconObjectTmp?.ToBitmap();
            if (newImage != null)
            {
                // An image larger than the client area in either dimension is zoomed to fit, while
                // a smaller one is centred at natural size; an 800x600 picture in a 319x265 area
                // is zoomed, and a 32x32 icon is centred.
                if (newImage.Width > picturePreview.ClientRectangle.Width || newImage.Height > picturePreview.ClientRectangle.Height)
                {
                    picturePreview.SizeMode = PictureBoxSizeMode.Zoom;
                }
                else
                {
                    picturePreview.SizeMode = PictureBoxSizeMode.CenterImage;
                }
            }
            else
            {
                picturePreview.SizeMode = PictureBoxSizeMode.CenterImage;
            }
        }
    }
}
