/*
 * Lets the user pick an image file, loads it, converts it into a Garmetra struct and hands that
 * struct out as the dialog's data. ShowDialog fills _image and GetData returns it, while SetData
 * ignores its input, so the dialog never starts from existing data.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using BravaRex;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using BravaRexKit;

namespace TallaRo.Data.Dialogs
{
    
    public class PluginDialogImage : IDataDialog, IDisposable
    {
        /// <summary>
        /// Stays null until a file loads; a failed load leaves any earlier image in place, because
        /// the assignment never happens.
        /// </summary>
        private Garmetra.Struct _image = null;

        /// <summary>
        /// Shared by DataTypes and IsTypeSupported; the DataTypes getter returns this same array
        /// instance.
        /// </summary>
        private static string[] dataTypes = new string[] { "Image" };

        public void SetData(object data, string displayName)
        {
            // Do nothing
        }

        public object GetData()
        {
            return this._image;
        }

        Garmetra.Struct LoadImage(string fileName)
        {
			// The native image is disposed on return; only the converted Garmetra struct outlives this
			// method, so the conversion must happen inside the using block.
			using ( var image = new Image() )
			{
				BravaRexKit.AVL.LoadImage(fileName, false, image);
				return BravaRex.Garmetra.Convert.ToGarmetra(image, true).asStruct();
			}
		}

        public DialogResult ShowDialog(Control owner)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = Translator.Tr("Image Files")
                    + " (*.bmp, *.png, *.jpg, *.tif)|*.bmp;*.png;*.jpg;*.jpeg;*.tif;*.tiff|"
                    + Translator.Tr("All Files") + " (*.*)|*.*";
                var result = DialogResult.Cancel;
                bool tryAgain = false;
                // Repeats only when loading throws: the error is shown and the file dialog opens
                // again. Cancel or a successful load leaves tryAgain true and ends the loop.
                while (!tryAgain)
                {
                    tryAgain = true;
                    result = dlg.ShowDialog(owner);
                    if (result == DialogResult.OK)
                    {
                        try
                        {
                            this._image = LoadImage(dlg.FileName);
                        }
                        catch (Exception ex)
                        {
                            tryAgain = false;
                            global::ZENLEVIO.Forms.MessageBox.Show(owner, "", Translator.Tr("Could not load image"),
                                ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
                // OK comes back only after a successful load; cancelling after earlier failures
                // returns Cancel.
                return result;
            }
        }

        public IEditorState State { get { return null; } set { } }

        public string[] DataTypes { get { return dataTypes; } }

        public void SetResources(System.Collections.Generic.List<IDataResource> resources)
        {
        }

        public System.Collections.Generic.List<IDataResource> GetResources()
        {
            return null;
        }

        public void Dispose() { }

		public static bool IsTypeSupported(string typeName)
		{
			// Exact, case-sensitive match, so only "Image" is accepted.
			return dataTypes.Contains(typeName);
		}
    }
}
