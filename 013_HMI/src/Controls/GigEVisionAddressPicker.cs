/*
 * Picker that holds a GigE Vision device address as a string. At runtime the Address setter turns
 * a blank value into null and trims the rest, updates the shown path text and raises
 * AddressChanged only on a real change. The browse dialog result is trimmed and stored directly
 * rather than through Address. Both interface ValueChanged events are aliases of AddressChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GenicamKit.UI;
using VideoBoxBase;
using HMI;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(DeviceAddressPicker), "GigEVision.png")]
	[HMITranslatedDescription("Chooses GigE Vision device address.")]
	internal class GigEVisionAddressPicker : DeviceAddressPicker, IValueSourceControl, IBooleanSourceControl
	{		        
		private string address;

		private bool allowSettingsChange = true;

		public GigEVisionAddressPicker() : base()
		{
        }

        [HMIPortProperty(HMIPortDirection.Event)]
		[Category("Property Changed")]
		[Browsable(true), HMIBrowsable(true)]
		public event EventHandler AddressChanged;

		[Browsable(true), HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue(true)]
		[HMITranslatedDescription("When set to true allows user to change the device and application settings from the device picker dialog level.")]
		public bool AllowSettingsChange
		{
			get { return allowSettingsChange; }
			set { allowSettingsChange = value; }
		}

		[Browsable(true), HMIBrowsable(true)]
		[Category("Data")]
		[GarmetraType("GevAddress", IsNillable = true)]
		[HMIPortProperty(HMIPortDirection.In | HMIPortDirection.State)]
		[HMIStatePort]
		[HMITranslatedDescription("Address of the device selected in the control.")]
		[DefaultValue(null)]
		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				// In design mode the value is stored exactly as given, with no trimming or null
				// conversion.
				if (!DesignMode)
				{
					if (string.IsNullOrWhiteSpace(value))
						value = null;
					else
						value = value.Trim();
				}

				if (address == value) return;

				address = value;

				PathText = address ?? string.Empty;

				OnAddressChanged();
			}
		}

		private void OnAddressChanged()
		{
			AddressChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnBrowseClick()
		{
			using (GigEDeviceManager mgr = new GigEDeviceManager(true))
			{
				mgr.SetPluginMode(GigEDeviceManager.PluginMode.DeviceSelect);
				mgr.AllowSettingsChange = allowSettingsChange;
				
				if (mgr.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) return;

				// This path bypasses the Address setter, so a blank dialog result is stored as an
				// empty string rather than null; the boolean value reads false in both cases.
				string devAddr = mgr.CurrentAddress.Trim();

				if (address == devAddr) return;

				address = devAddr;

				PathText = address;

				OnAddressChanged();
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
			// Returns null when no address is set.
			return address;
		}

		bool IBooleanSourceControl.GetValue()
		{
			return !string.IsNullOrEmpty(address);
		}
		#endregion
	}
}
