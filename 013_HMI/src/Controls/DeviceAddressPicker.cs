/*
 * Abstract base for device pickers that redeclares the inherited Enabled so it can carry browsable
 * and output/event port attributes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using HMI;

namespace HMI.Controls
{
	internal abstract class DeviceAddressPicker : BaseFilesystemPicker
	{
		[Browsable(true), HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Output | HMIPortDirection.Event)]
		public new bool Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}
    }
}
