/*
 * Tree node that owns an opened GenTL system module and shows its display name. Its
 * DetailsDescription lists ID, version, library path and vendor on three lines. HasDevices starts
 * false until browsing code decides. Dispose releases the module once and clears the field, so the
 * text properties must not be read afterwards.
 */
using System.Windows.Forms;

namespace GenicamKit.UI
{
    class SystemTreeNode : TreeNode, System.IDisposable, IBrowserTreeNode
    {
        private GenTLSystem module;
        /// <summary>
        /// Is this node evaluated and determined that it has any devices? True or false, instead of (maybe).
        /// </summary>
        public bool HasDevices { get; set; }

        public SystemTreeNode(GenTLSystem module)
        {
            HasDevices = false;

            this.module = module;
            this.Text = module.GetDisplayName();
        }

        public void Dispose()
        {
            if (module != null)
            {
                // Unused interfaces are closed first, while the system module is still alive to
                // close them. Disposing the system comes last.
                module.CloseUnusedInterfaces();
                module.Dispose();
                module = null;
            }
        }

        public string DisplayName
        {
            get
            {
                return module.GetDisplayName();
            }
        }

        public string DetailsDescription
        {
            get
            {
                return string.Format(
                    "     ID: {0}    Version: {1}\r\n" +
                    "Library: {2}\r\n" +
                    " Vendor: {3}", module.GetID(), module.GetVersion(), module.GetPathName(), module.GetVendor());
            }
        }

        /// <summary>
        /// Returns the same object as the typed Module property, for code that works through
        /// IBrowserTreeNode.
        /// </summary>
        IGenTLModule IBrowserTreeNode.Module
        {
            get
            {
                return module;
            }
        }

        public GenTLSystem Module
        {
            get
            {
                return module;
            }
        }

        public GenTLDeviceInfo? DeviceInfo
        {
            get
            {
                return null;
            }
        }
    }
}
