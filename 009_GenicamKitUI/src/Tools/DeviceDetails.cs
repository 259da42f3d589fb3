/*
 * Shows a dialog listing a GigE device descriptor's fields and, when the device's subnet state is
 * valid and it can be opened, its capabilities and optionally live streaming counters. On the
 * first OnShown, UpdateData clears the list; LoadData then fills the Device and Local Network
 * Interface groups from the descriptor, and LoadDeviceCapabilitiesData opens the device to query
 * it. The opened device is kept only if it reports statistics support; in that case the stat rows
 * are created and a 2 s timer refreshes them through UpdateStreamingStatistics. Dispose releases
 * the timer and device, and the Copy menu item puts all groups on the clipboard as aligned text.
 */
using System;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace GenicamKit.UI.Tools
{
	/// <summary>
	/// Displays information and statistics about GigE device.
	/// </summary>
	class DeviceDetails : Form
	{
		#region Fields

		System.ComponentModel.IContainer components;
		Button btClose;
		ListView listView;
		ContextMenuStrip listContextMenu;
		ToolStripMenuItem menuItemCopy;

		GevDeviceDescriptor desc;
		/// <summary>
		/// Stays open only while streaming statistics are shown; otherwise it is disposed as soon
		/// as the capabilities have been read.
		/// </summary>
		GevDevice device;
		/// <summary>
		/// Ensures the data is loaded only on the first Shown event.
		/// </summary>
		bool dataLoaded;

		// open device only
		ListViewItem statValidFrames;
		/// <summary>
		/// This and the other stat rows stay null unless the device supports statistics;
		/// UpdateStreamingStatistics checks two of them before writing.
		/// </summary>
		ListViewItem statLostFrames;
		ListViewItem statDroppedFrames;
		ListViewItem statDamagedFrames;
		ListViewItem statQueuedFrames;
		ListViewItem statResendRequests;
		ListViewItem statResendPackets;
		ListViewItem statLostPackets;
		ListViewItem statDroppedPackets;
		ListViewItem statErrorPackets;
		ListViewItem statReconnections;
		ListViewItem statLastPacketError;
		ListViewItem statLastFrameError;
		/// <summary>
		/// Created on the first successful statistics load and disposed and nulled in Dispose.
		/// </summary>
		Timer updateTimer;

		#endregion // Fields

		public DeviceDetails(GevDeviceDescriptor desc)
		{
			InitializeComponent();

			// Splits the usable list width 30/70 between name and value; for example, a 488 px
			// list and a 17 px scrollbar give 467, so 140 and 326 px.
			int listWidth = listView.Width - 4 - SystemInformation.VerticalScrollBarWidth;
			listView.Columns[0].Width = (int)(listWidth * 0.3);
			listView.Columns[1].Width = (int)(listWidth * 0.7);
			
			Text = Translator.Tr("GigE Vision Device Details");
			btClose.Text = Translator.Tr("Close");
			menuItemCopy.Text = Translator.Tr("Copy");

			// LoadData does nothing when this is null, leaving the list empty.
			this.desc = desc;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Both objects exist only after statistics were loaded, so each is checked for
				// null.
				if (updateTimer != null)
				{
					updateTimer.Dispose();
					updateTimer = null;
				}
				if (device != null)
				{
					device.Dispose();
					device = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if (!dataLoaded)
			{
				dataLoaded = true;
				// Runs after the form is shown, so the window appears before the possibly slow
				// device query.
				UpdateData();
			}
		}



		#region Details

		void UpdateData()
		{
			Enabled = false;
			Cursor = Cursors.WaitCursor;
			// Forces a repaint in the disabled, wait-cursor state before the blocking load starts.
			Update();
			listView.BeginUpdate();
			// Items and groups are both cleared, so a reload starts from an empty list.
			listView.Items.Clear();
			listView.Groups.Clear();

			try
			{
				// The finally block re-enables the form even if loading throws; only GenException
				// is handled inside the loading code.
				LoadData();
			}
			finally
			{
				listView.EndUpdate();
				Enabled = true;
				Cursor = DefaultCursor;
			}
		}

		ListViewItem AddProperty(ListViewGroup group, string name, string value)
		{
			// The item is returned so callers can later rewrite its value column via SubItems[1].
			var item = new ListViewItem();
			item.Text = name;
			item.SubItems.Add(value);
			item.Group = group;
			listView.Items.Add(item);
			return item;
		}

		string GetIPConfigurationText(GevIpModes mode)
		{
			// The Static bit wins whatever other bits are set. Otherwise only exact combinations
			// match, so DHCP alone yields an empty string.
			if ((mode & GevIpModes.Static) != 0)
			{
				return Translator.Tr("Static IP");
			}
			if (mode == (GevIpModes.DHCP | GevIpModes.LLA))
			{
				return "DHCP + LLA"; // no translation
			}
			if (mode == GevIpModes.LLA)
			{
				return "LLA"; // no translation
			}
			return string.Empty;
		}

		string GetDeviceClassName(GevDeviceClass devClass)
		{
			switch (devClass)
			{
				case GevDeviceClass.Transmitter: return Translator.Tr("Transmitter");
				case GevDeviceClass.Receiver: return Translator.Tr("Receiver");
				case GevDeviceClass.Transceiver: return Translator.Tr("Transceiver");
				case GevDeviceClass.Peripheral: return Translator.Tr("Peripheral");
				default: return Translator.Tr("Unknown");
			}
		}

		string GetSubnetStateText(GevDeviceSubnetState state)
		{
			switch (state)
			{
				case GevDeviceSubnetState.Unknown: return Translator.Tr("Unknown");
				case GevDeviceSubnetState.Valid: return Translator.Tr("OK");
				case GevDeviceSubnetState.Invalid: return Translator.Tr("IP is in different subnet");
				default: return Translator.Tr("Unknown");
			}
		}

		/// <summary>
		/// Integer division truncates at each step, e.g. 1 500 000 gives "1 Mb/s"; anything from
		/// 10^12 up stays in Gb/s with a count of 1000 or more.
		/// </summary>
		string GetSpeedText(ulong speed)
		{
			if (speed < 1000)
			{
				return string.Format("{0} b/s", speed);
			}

			speed /= 1000;
			if (speed < 1000)
			{
				return string.Format("{0} kb/s", speed);
			}

			speed /= 1000;
			if (speed < 1000)
			{
				return string.Format("{0} Mb/s", speed);
			}

			speed /= 1000;
			return string.Format("{0} Gb/s", speed);
		}

		/// <summary>
		/// Moves up a unit only while the value divides exactly by 1000, e.g. 125 000 000 gives
		/// "125 MHz" but 1 500 000 gives "1500 kHz".
		/// </summary>
		string GetFrqText(ulong frq)
		{
			if (frq < 1000 || (frq % 1000) != 0)
			{
				return string.Format("{0} Hz", frq);
			}

			frq /= 1000;
			if (frq < 1000 || (frq % 1000) != 0)
			{
				return string.Format("{0} kHz", frq);
			}

			frq /= 1000;
			if (frq < 1000 || (frq % 1000) != 0)
			{
				return string.Format("{0} MHz", frq);
			}

			frq /= 1000;
			return string.Format("{0} GHz", frq);
		}

		string GetYesNoName(int value)
		{
			// Negative device-info values are shown as not available.
			if (value < 0)
			{
				return "N/A";
			}
			if (value == 0)
			{
				return Translator.Tr("No");
			}
			return Translator.Tr("Yes");
		}

		string GetEndianessName(int value)
		{
			if (value < 0)
			{
				return "N/A";
			}
			if (value == 0)
			{
				return "Little Endian"; // no translation
			}
			return "Big Endian"; // no translation
		}

		void UpdateStreamingStatistics()
		{
			// The timer may tick when no device is open or before the rows exist, so those cases
			// return without querying.
			if (device == null || !device.IsOpened || statValidFrames == null || statReconnections == null)
			{
				return;
			}

			GevDeviceStreamStatistics stat;
			device.GetDeviceStatistics(out stat);

			statValidFrames.SubItems[1].Text = stat.ReceivedFrames.ToString();
			statLostFrames.SubItems[1].Text = stat.LostFrames.ToString();
			statDroppedFrames.SubItems[1].Text = stat.DroppedFrames.ToString();
			statDamagedFrames.SubItems[1].Text = stat.BadFrames.ToString();
			statQueuedFrames.SubItems[1].Text = stat.CurrentInputQueueSize.ToString();
			statResendRequests.SubItems[1].Text = stat.PacketResends.ToString();
			statResendPackets.SubItems[1].Text = stat.ResendPackets.ToString();
			statLostPackets.SubItems[1].Text = stat.LostPackets.ToString();
			statDroppedPackets.SubItems[1].Text = stat.DroppedPackets.ToString();
			statErrorPackets.SubItems[1].Text = stat.ErrorPackets.ToString();
			statReconnections.SubItems[1].Text = stat.Reconnections.ToString();
			// A null error string is shown as "-".
			statLastPacketError.SubItems[1].Text = stat.LastPacketError ?? "-";
			statLastFrameError.SubItems[1].Text = stat.LastFrameError ?? "-";
		}

		void UpdateTimer_Tick(object sender, EventArgs e)
		{
			UpdateStreamingStatistics();
		}

		void LoadDeviceCapabilitiesData(ListViewItem linkSpeedItem)
		{
			// Outside the subnet, only descriptor data is listed and Link Speed stays "N/A".
			if (desc.SubnetState != GevDeviceSubnetState.Valid)
			{
				// we can't open the device outside of our subnet
				return;
			}

			string capUserId;
			string capFtraverse;
			string capPresend;
			string capMessage;
			string capEvent;
			string capEndianess;
			string schemaVer;
			string tickFrq;
			string hbTimeout;
			string linkSpeed;
			string discoveryDelay;
			bool supportsStatistics = false;

			try
			{
				// A device already opened by an earlier load is reused; the service is disposed
				// once the device has been opened.
				if (device == null)
				{
					using (var service = GevService.CreateService())
					{
						device = service.OpenDevice(desc.IpAddress);
					}
				}

				// get capabilities
				capUserId = GetYesNoName(device.GetDeviceInfo(GevDeviceInfoType.SupportsUserDifinedName));
				capFtraverse = GetYesNoName(device.GetDeviceInfo(GevDeviceInfoType.SupportsStreamFirewallTraversal));
				capPresend = GetYesNoName(device.GetDeviceInfo(GevDeviceInfoType.SupportsPacketResend));
				capMessage = GetYesNoName(device.GetDeviceInfo(GevDeviceInfoType.SupportsMessageChannel));
				capEvent = GetYesNoName(device.GetDeviceInfo(GevDeviceInfoType.SupportsEventDelivery));
				capEndianess = GetEndianessName(device.GetDeviceInfo(GevDeviceInfoType.IsBigEndian));

				// The value is scaled as Mb/s, e.g. 1000 becomes 1 000 000 000 and displays as "1
				// Gb/s"; the widening to ulong happens before the multiply, so the product cannot
				// overflow uint.
				uint tmp32 = (uint)device.GetDeviceInfo(GevDeviceInfoType.CurrentLinkSpeed);
				if (tmp32 > 0)
				{
					linkSpeed = GetSpeedText((ulong)tmp32 * 1000000);
				}
				else
				{
					linkSpeed = "N/A";
				}
				
				uint tmpLo = (uint)device.GetDeviceInfo(GevDeviceInfoType.TimestampFrequencyLo);
				uint tmpHi = (uint)device.GetDeviceInfo(GevDeviceInfoType.TimestampFrequencyHi);
				// Joins two 32-bit halves, e.g. hi 0 and lo 125 000 000 give 125 MHz.
				ulong tmp64 = ((ulong)tmpHi << 32) | tmpLo;
				if (tmp64 > 0)
				{
					tickFrq = GetFrqText(tmp64);
				}
				else
				{
					tickFrq = "N/A";
				}

				schemaVer = string.Format("{0}.{1}", device.GetDeviceInfo(GevDeviceInfoType.GenApiSchemaVersionMajor), device.GetDeviceInfo(GevDeviceInfoType.GenApiSchemaVersionMinor));

				uint hbTimeoutMs = (uint)device.GetDeviceInfo(GevDeviceInfoType.HeartbeatTimeout);
				hbTimeout = string.Format("{0} ms", hbTimeoutMs);

				uint discoveryDelayMs = (uint)device.GetDeviceInfo(GevDeviceInfoType.DiscoveryDelay);
				discoveryDelay = string.Format("{0} ms", discoveryDelayMs);

				// Without statistics support there is nothing to poll, so the device is closed
				// immediately.
				supportsStatistics = device.GetDeviceInfo(GevDeviceInfoType.StatisticsControl) > 0;
				if (!supportsStatistics)
				{
					device.Dispose();
					device = null;
				}
			}
			catch (GenException)
			{
				// Any GenException during the queries closes the device and returns before any
				// capability group is added, leaving Link Speed at "N/A".
				if (device != null)
				{
					device.Dispose();
					device = null;
				}
				return;
			}

			// Rewrites the placeholder row already created in the Device group.
			linkSpeedItem.SubItems[1].Text = linkSpeed;

			// device capabilities
			var groupCaps = new ListViewGroup(Translator.Tr("Device Capabilities"));
			listView.Groups.Add(groupCaps);

			AddProperty(groupCaps, Translator.Tr("GigEVision Version"), desc.SpecVersion);
			AddProperty(groupCaps, Translator.Tr("GenAPI Schema Version"), schemaVer);
			AddProperty(groupCaps, Translator.Tr("Supports User Defined ID"), capUserId);
			AddProperty(groupCaps, Translator.Tr("Supports Firewall Traversal"), capFtraverse);
			AddProperty(groupCaps, Translator.Tr("Supports Packet Resend"), capPresend);
			AddProperty(groupCaps, Translator.Tr("Supports Message Channel"), capMessage);
			AddProperty(groupCaps, Translator.Tr("Supports Event Delivery"), capEvent);
			AddProperty(groupCaps, Translator.Tr("Endianness"), capEndianess);
			AddProperty(groupCaps, Translator.Tr("Timestamp Tick Frequency"), tickFrq);
			AddProperty(groupCaps, Translator.Tr("Heartbeat Timeout"), hbTimeout);
			AddProperty(groupCaps, Translator.Tr("Discovery Delay"), discoveryDelay);

			// device statistics

			if (supportsStatistics)
			{
				var groupStat = new ListViewGroup(Translator.Tr("Streaming Statistics"));
				listView.Groups.Add(groupStat);

				statValidFrames = AddProperty(groupStat, Translator.Tr("Valid Frames"), string.Empty);
				statLostFrames = AddProperty(groupStat, Translator.Tr("Lost Frames"), string.Empty);
				statDroppedFrames = AddProperty(groupStat, Translator.Tr("Dropped Frames"), string.Empty);
				statDamagedFrames = AddProperty(groupStat, Translator.Tr("Damaged Frames"), string.Empty);
				statQueuedFrames = AddProperty(groupStat, Translator.Tr("Queued Frames"), string.Empty);
				statResendRequests = AddProperty(groupStat, Translator.Tr("Resend Requests"), string.Empty);
				statResendPackets = AddProperty(groupStat, Translator.Tr("Resend Packets"), string.Empty);
				statLostPackets = AddProperty(groupStat, Translator.Tr("Lost Packets"), string.Empty);
				statDroppedPackets = AddProperty(groupStat, Translator.Tr("Dropped Packets"), string.Empty);
				statErrorPackets = AddProperty(groupStat, Translator.Tr("Error Packets"), string.Empty);
				statReconnections = AddProperty(groupStat, Translator.Tr("Reconnections"), string.Empty);
				statLastPacketError = AddProperty(groupStat, Translator.Tr("Last Packet Error"), string.Empty);
				statLastFrameError = AddProperty(groupStat, Translator.Tr("Last Frame Error"), string.Empty);

				// Fills the rows at once, so they are not blank until the first timer tick.
				UpdateStreamingStatistics();

				// Keeps a single timer even if the data is loaded again.
				if (updateTimer == null)
				{
					updateTimer = new Timer();
					updateTimer.Interval = 2000;
					updateTimer.Tick += UpdateTimer_Tick;
					updateTimer.Start();
				}
			}
		}

		void LoadData()
		{
			if (desc == null)
			{
				return;
			}

			// device properties
			var groupDevice = new ListViewGroup(Translator.Tr("Device"));
			var groupIface = new ListViewGroup(Translator.Tr("Local Network Interface"));
			listView.Groups.Add(groupDevice);
			listView.Groups.Add(groupIface);

			AddProperty(groupDevice, Translator.Tr("Device Class"), GetDeviceClassName(desc.DeviceClass));
			AddProperty(groupDevice, Translator.Tr("Manufacturer Name"), desc.ManufacturerName);
			AddProperty(groupDevice, Translator.Tr("Device Model Name"), desc.DeviceName);
			AddProperty(groupDevice, Translator.Tr("Device Version"), desc.DeviceVersion);
			AddProperty(groupDevice, Translator.Tr("Serial Number"), desc.SerialNumber);
			AddProperty(groupDevice, Translator.Tr("User Defined ID"), desc.UserId);
			AddProperty(groupDevice, Translator.Tr("MAC Address"), desc.MacAddress);
			AddProperty(groupDevice, Translator.Tr("IP Address"), desc.IpAddress);
			AddProperty(groupDevice, Translator.Tr("Subnet Mask"), desc.SubnetMask);
			AddProperty(groupDevice, Translator.Tr("Default Gateway"), desc.DefaultGateway);
			// "N/A" stays unless LoadDeviceCapabilitiesData reads a non-zero link speed.
			ListViewItem linkSpeedItem = AddProperty(groupDevice, Translator.Tr("Link Speed"), "N/A");
			AddProperty(groupDevice, Translator.Tr("IP Configuration"), GetIPConfigurationText(desc.CurrentIpConfig));
			AddProperty(groupDevice, Translator.Tr("Subnet State"), GetSubnetStateText(desc.SubnetState));

			// host interface properties
			AddProperty(groupIface, Translator.Tr("Interface Name"), desc.LocalInterfaceDescription);
			AddProperty(groupIface, Translator.Tr("Local IP Address"), desc.LocalIpAddress);
			AddProperty(groupIface, Translator.Tr("Local Subnet Mask"), desc.LocalSubnetMask);
			AddProperty(groupIface, Translator.Tr("Local Link Speed"), GetSpeedText(desc.LocalInterfaceSpeed));
			AddProperty(groupIface, Translator.Tr("Max. Packet Size"), string.Format("{0} B", desc.LocalInterfaceMTU));

			// properties available only if device is opened
			LoadDeviceCapabilitiesData(linkSpeedItem);
		}

		void menuItemCopy_Click(object sender, EventArgs e)
		{
			// calculate the longest field
			int maxLength = 0;
			// Width is taken over items in all groups, so every value column lines up; the extra 3
			// covers the colon and spacing.
			foreach (ListViewItem item in listView.Items)
			{
				maxLength = Math.Max(maxLength, item.Text.Length);
			}
			maxLength += 3;

			var text = new System.Text.StringBuilder();
			foreach (ListViewGroup group in listView.Groups)
			{
				text.Append("---- ").Append(group.Header).Append(" --");
				// Pads the header line with 80 minus the header length dashes, e.g. 74 for
				// "Device".
				for (int i = group.Header.Length; i < 80; ++i)
				{
					text.Append('-');
				}
				text.AppendLine();

				foreach (ListViewItem item in group.Items)
				{
					text.Append(' ').Append(item.Text).Append(':');
					// Pads each name to the common width; with maxLength 25, a 12-character name
					// gets 13 spaces after its colon.
					for (int i = item.Text.Length; i < maxLength; ++i)
					{
						text.Append(' ');
					}

					text.Append(item.SubItems[1].Text);
					text.AppendLine();
				}

				text.AppendLine();
			}

			try
			{
				// WM_RENDERFORMAT, WM_RENDERALLFORMATS stop working if exception is thrown within the window message handler
				Clipboard.SetText(text.ToString());
			}
			catch (Exception exc)
			{
				// Any clipboard failure is reported in a message box instead of leaving the
				// handler.
				MessageBox.Show(exc.Message, Translator.Tr("Clipboard operation failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion // Details

		#region Controls

		private void btClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btClose = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			System.Windows.Forms.ColumnHeader columnName;
			System.Windows.Forms.ColumnHeader columnValue;
			this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
			columnName = new System.Windows.Forms.ColumnHeader();
			columnValue = new System.Windows.Forms.ColumnHeader();
			this.listContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// columnName
			// 
			columnName.Text = "";
			columnName.Width = 150;
			// 
			// columnValue
			// 
			columnValue.Text = "";
			columnValue.Width = 150;
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.Location = new System.Drawing.Point(410, 454);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(90, 26);
			this.btClose.TabIndex = 1;
			this.btClose.Text = "#";
			this.btClose.UseVisualStyleBackColor = true;
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listView.AutoArrange = false;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnName,
            columnValue});
			this.listView.ContextMenuStrip = this.listContextMenu;
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.LabelWrap = false;
			this.listView.Location = new System.Drawing.Point(12, 12);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(488, 436);
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			// 
			// listContextMenu
			// 
			this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCopy});
			this.listContextMenu.Name = "listContextMenu";
			this.listContextMenu.Size = new System.Drawing.Size(137, 28);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Name = "menuItemCopy";
			this.menuItemCopy.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C);
			this.menuItemCopy.Size = new System.Drawing.Size(136, 24);
			this.menuItemCopy.Text = "#";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// DeviceDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(512, 492);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.btClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceDetails";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "#";
			this.listContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion // Controls
	}
}
