using System;
using System.Drawing;
using System.Windows.Forms;
using BravaRex;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Old school implementation of image path selector (before advanced file drop).
    /// Also allows to specify new image path. Shows preview.
    /// </summary>
    public partial class ImagePathSelector : Form, IImagePathSelector
    {
        /// <summary>
        /// File path to the image.
        /// </summary>
        public string Path
        {
            get => fileSelector.FileName;
            set => fileSelector.FileName = value;
        }

        /// <summary>
        /// If set, accepts only a specific image format.
        /// </summary>
        public ImageFormat? AcceptedFormat { get; set; }

        public string WorkingDirectory
        {
            get => fileSelector.RootDirectory;
            set => fileSelector.RootDirectory = value;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ImagePathSelector()
        {
            InitializeComponent();

            fileSelector.Filter = string.Format(@"{0} (*.png;*.jpg;*.tiff;*.bmp)|*.png;*.bmp;*.jpg;*.jpeg;*.tiff;*.tif|{1} (*.*)|*.*",
                Translator.Tr("Images"), Translator.Tr("All Files"));
            this.Retranslate();
            
        }

        /// <summary>
        /// Retranslates the ImagePathSelector dialog box.
        /// </summary>
        private void Retranslate()
        {
            titleLabel.Text = Translator.Tr("Select new image path") + @":";
            cancelButton.Text = Translator.Tr(@"Cancel");
            this.Text = Translator.Tr("Path selector");
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // A relative path is resolved against WorkingDirectory when one is set; Path.Combine
            // keeps Path as is if it is already absolute.
            string tmpPath = Path;
            if (!string.IsNullOrEmpty(WorkingDirectory))
                tmpPath = System.IO.Path.Combine(WorkingDirectory, Path);

            // check if selected path exists
            if (!System.IO.File.Exists(tmpPath))
            {
                ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                {
                    Header = Translator.Tr("File not found"),
                    Icon = MessageBoxIcon.Error,
                    Buttons = MessageBoxButtons.OK
                });
                return;
            }

            // check if selected file is proper image file
            ImageFormat imgFormat = new ImageFormat();
            try
            {
                // Reads only the image's format, not the pixels; unreadable or non-image files
                // throw and are reported by the catch below.
                BravaRexKit.AVL.LoadImageFormat(tmpPath, false, ref imgFormat);
                // check if accepted format was specified
                if (AcceptedFormat != null)
                {
                    // Rejects images whose format differs from AcceptedFormat and keeps the dialog
                    // open so the user can choose again.
                    if (AcceptedFormat.Value != imgFormat)
                    {
                        ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                        {
                            Header = Translator.Tr("Invalid image format"),
                            Message =
                                Translator.Tr("Selected image ({0}) has different format than rest of the set ({1}).",
                                    imgFormat, AcceptedFormat),
                            Icon = MessageBoxIcon.Warning,
                            Buttons = MessageBoxButtons.OK
                        });
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                {
                    Header = Translator.Tr("Could not load image"),
                    Message = ex.Message,
                    Icon = MessageBoxIcon.Error,
                    Buttons = MessageBoxButtons.OK
                });
                return;
            }

            // Set only after every check passes; each failure path returns early and the dialog
            // stays open.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Simple wrapper over default method. The reason here is to implement interface.
        /// </summary>
        /// <param name="window">Parent window.</param>
        /// <returns>DialogResult value.</returns>
        DialogResult IImagePathSelector.ShowDialog(IWin32Window window)
        {
            return ShowDialog(window);
        }
    }
}
