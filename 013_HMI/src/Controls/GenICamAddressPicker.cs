/*
 * Picker that holds a GenTL device address chosen in a device manager dialog. The dialog result is
 * assigned through Address, which validates it, shows the device id as the path text and raises
 * AddressChanged. Both interface ValueChanged events are aliases of AddressChanged; the string
 * value is the device id, and the boolean value tells whether any address is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using HMI;
using GenicamKit.UI;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(DeviceAddressPicker), "GenICam.png")]
	[HMITranslatedDescription("Chooses GenICam GenTL device address.")]
	internal class GenICamAddressPicker : DeviceAddressPicker, IValueSourceControl, IBooleanSourceControl
	{
		private GenTLDeviceAddress? deviceAddress;

		private bool allowSettingsChange = true;
        public GenICamAddressPicker()
        {
        }

        [HMIPortProperty(HMIPortDirection.Event)]
		[Category("Property Changed")]
		[Browsable(true), HMIBrowsable(true)]
		public event EventHandler AddressChanged;

		[Browsable(true), HMIBrowsable(true)]
		[Category("Data")]
		[HMIPortProperty(HMIPortDirection.In | HMIPortDirection.State)]
		[HMIStatePort]
		[HMITranslatedDescription("Address of the device selected in control.")]
		[DefaultValue(null)]
		public GenTLDeviceAddress? Address
		{
			get
			{
				return deviceAddress;
			}
			set
			{
				// Outside design mode, an address with a blank DeviceId, TLType or VendorName
				// counts as no address; in design mode it is kept unchanged.
				if (value != null && (string.IsNullOrWhiteSpace(value.Value.DeviceId) || string.IsNullOrWhiteSpace(value.Value.TLType) || string.IsNullOrWhiteSpace(value.Value.VendorName)))
				{
					if (!DesignMode)
						value = null;
				}

				// Assigning an address equal to the current one raises no event.
				if (deviceAddress == value) return;
				
				deviceAddress = value;

				PathText = deviceAddress?.DeviceId ?? string.Empty;

				OnAddressChanged();
			}
		}

		[Browsable(true), HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue(true)]
		[HMITranslatedDescription("When set to true allows user to change the device and application settings from the device picker dialog level.")]
		public bool AllowSettingsChange
		{
			get { return allowSettingsChange; }
			set { allowSettingsChange = value; }
		}

		private void OnAddressChanged()
		{
			// Handlers receive null as the sender.
			AddressChanged?.Invoke(null, EventArgs.Empty);
		}

		protected override void OnBrowseClick()
		{
			using (GenTLDeviceManager mgr = new GenTLDeviceManager())
			{
				mgr.SetSelectionMode(GenTLDeviceManager.BrowserMode.SelectDevice);
				mgr.AllowSettingsChange = allowSettingsChange;

				if (mgr.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) return;

				// Goes through the Address setter, so the dialog result is validated and announced
				// like any other assignment.
				Address = mgr.SelectedDevice;
			}
		}

        #region IValueSourceControl, IBooleanSourceControl interfaces implementation
        event EventHandler IValueSourceControl.ValueChanged
		{
			add { AddressChanged += value; }
			remove { AddressChanged -= value; }
		}

		event EventHandler IBooleanSourceControl.ValueChanged
		{
			add { AddressChanged += value; }
			remove { AddressChanged -= value; }
		}

		string IValueSourceControl.GetValue()
		{
			return deviceAddress?.DeviceId ?? string.Empty;
		}

		bool IBooleanSourceControl.GetValue()
		{
			return deviceAddress != null;
		}
        #endregion
	}
}
