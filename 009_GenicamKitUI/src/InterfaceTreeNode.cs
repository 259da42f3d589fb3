/*
 * Tree node that owns an opened interface module and shows its display name, plus an ID and
 * technology text. HasDevices starts false until browsing code sets it. Dispose releases the
 * module and clears the field. DisplayName and DetailsDescription dereference that field, so they
 * must not be read after disposal.
 */
using System.Windows.Forms;

namespace GenicamKit.UI
{
    class InterfaceTreeNode : TreeNode, System.IDisposable, IBrowserTreeNode
    {
        private GenTLInterface module;
        /// <summary>
        /// Is this node evaluated and determined that it has any devices? True or false, instead of (maybe).
        /// </summary>
        public bool HasDevices { get; set; }

        public InterfaceTreeNode(GenTLInterface module)
        {
            HasDevices = false;

            this.module = module;
            this.Text = module.GetDisplayName();
        }

        /// <summary>
        /// Clearing the field makes a second Dispose call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (module != null)
            {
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
                    "        ID: {0}\r\n" +
                    "Technology: {1}", module.GetID(), module.GetTLType());
            }
        }

        /// <summary>
        /// Returns the same object as the typed Module property, seen through the shared browser
        /// interface.
        /// </summary>
        IGenTLModule IBrowserTreeNode.Module
        {
            get
            {
                return module;
            }
        }

        public GenTLInterface Module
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
