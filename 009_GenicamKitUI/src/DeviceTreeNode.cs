/*
 * Leaf tree node for one device found while browsing. It holds only the device info, so Module is
 * always null, and DetailsDescription shows a two-line ID and model text.
 */
using System.Windows.Forms;

namespace GenicamKit.UI
{
    class DeviceTreeNode : TreeNode, IBrowserTreeNode
    {
        private GenTLDeviceInfo deviceInfo;

        public DeviceTreeNode(GenTLDeviceInfo deviceInfo)
        {
            this.deviceInfo = deviceInfo;
            this.Text = deviceInfo.DisplayName;
        }

        public string DisplayName
        {
            get
            {
                return deviceInfo.DisplayName;
            }
        }

        public string DetailsDescription
        {
            get
            {
                // The leading spaces right-align "ID:" under "Model:".
                return string.Format("   ID: {0}\r\n" + "Model: {1}", deviceInfo.Id, deviceInfo.Model);
            }
        }

        public IGenTLModule Module
        {
            get
            {
                return null;
            }
        }

        public GenTLDeviceInfo? DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
        }
    }
}
