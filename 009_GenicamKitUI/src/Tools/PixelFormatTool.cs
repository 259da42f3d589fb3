using System;
using System.Drawing;
using System.Windows.Forms;

using ZENLEVIO.Common;

namespace GenicamKit.UI.Tools
{
    /// <summary>
    /// Lets the user pick a pixel format: the entries of the device's PixelFormat feature, or the
    /// common GenICam pixel format names when no device node set is given.
    /// </summary>
    public class PixelFormatTool : Form
    {
        /// <summary>
        /// Common names of the GenICam Pixel Format Naming Convention.
        /// </summary>
        private static readonly string[] standardFormats =
        {
            "Mono8", "Mono10", "Mono10Packed", "Mono12", "Mono12Packed", "Mono16",
            "BayerGR8", "BayerRG8", "BayerGB8", "BayerBG8",
            "BayerGR10", "BayerRG10", "BayerGB10", "BayerBG10",
            "BayerGR12", "BayerRG12", "BayerGB12", "BayerBG12",
            "RGB8", "BGR8", "RGBa8", "BGRa8", "YUV411_8_UYYVYY", "YUV422_8_UYVY", "YUV422_8", "YUV8_UYV"
        };

        private ListBox listFormats;
        private Button btOk;
        private Button btCancel;

        public PixelFormatTool()
        {
            listFormats = new ListBox { Location = new Point(12, 12), Size = new Size(260, 264), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, IntegralHeight = false };
            btOk = new Button { Location = new Point(116, 286), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.OK };
            btCancel = new Button { Location = new Point(197, 286), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            listFormats.SelectedIndexChanged += (sender, e) => btOk.Enabled = listFormats.SelectedItem != null;
            listFormats.DoubleClick += (sender, e) => { if (listFormats.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            Controls.AddRange(new Control[] { listFormats, btOk, btCancel });
            AcceptButton = btOk;
            CancelButton = btCancel;
            ClientSize = new Size(284, 321);
            MinimizeBox = false;
            MaximizeBox = false;
            btOk.Enabled = false;

            Text = Translator.Tr("Pixel formats");
            btOk.Text = Translator.Tr("Select");
            btCancel.Text = Translator.Tr("Cancel");
        }

        /// <summary>
        /// Node set of the device whose PixelFormat entries are listed; null lists the common names.
        /// </summary>
        public GenNodeSet DeviceNodeSet { get; set; }

        public string SelectedFormat { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            listFormats.Items.Clear();
            if (DeviceNodeSet != null)
            {
                EnumerationNode pixelFormat = DeviceNodeSet.GetNode("PixelFormat") as EnumerationNode;
                if (pixelFormat != null)
                {
                    foreach (EnumerationNode.Entry entry in pixelFormat.GetAvailableEntries())
                    {
                        listFormats.Items.Add(entry.Name);
                    }
                }
            }
            else
            {
                listFormats.Items.AddRange(standardFormats);
            }
            listFormats.SelectedItem = SelectedFormat;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                SelectedFormat = (string)listFormats.SelectedItem;
            }
            base.OnFormClosing(e);
        }
    }
}
