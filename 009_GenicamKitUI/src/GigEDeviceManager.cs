/*
 * Finds GigE Vision devices on the network in the background and lets the user inspect them,
 * change their settings, or pick a device, a pixel format or a GenICam parameter for the caller. A
 * BackgroundEnumerator fills the list through DeviceFound and RunWorkerCompleted, and both
 * handlers move back onto the UI thread. The first scan starts when the window is first shown. The
 * PluginMode set through Mode decides which group boxes are visible, what Select does, and whether
 * a dialog opens by itself when the first scan ends. Results go back through CurrentAddress,
 * CurrentPixelFormat and CurrentParameterName together with DialogResult.OK, and the caller may
 * preset those properties to preselect a matching device.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using WelreVio;
using ZENLEVIO.Common;
using GenicamKit.UI.Tools;

namespace GenicamKit.UI
{
  public class GigEDeviceManager : Form
  {
    /// <summary>
    /// Chooses the job of the window. None is only the starting value, so the first SetPluginMode
    /// call always applies its layout and texts.
    /// </summary>
    public enum PluginMode
    {
      None,
      StandAlone,
      DeviceSelect,
      PixelFormatPick,
      ParameterNamePick
    }

    /// <summary>
    /// Form in which SelectDevice writes CurrentAddress. It is kept in lastAddressType so the next
    /// window starts with the same radio button checked.
    /// </summary>
    private enum AddressType
    {
      None,
      Ip,
      Mac,
      SN
    }

    /// <summary>
    /// Static, so the choice is shared by every instance in the process and restored by each
    /// constructor. It stays Ip until a device is selected by MAC or serial number.
    /// </summary>
    private static AddressType lastAddressType = AddressType.Ip;

    /// <summary>
    /// Scan lengths in milliseconds passed to RefreshList. The short one is for the first scan in
    /// the pick modes, where completion may open a dialog by itself. The middle one is for the
    /// first scan otherwise and for rescans after an address change. The long one is for the
    /// Refresh button.
    /// </summary>
    private int shortInitialRefresh = 500; // ms
    private int initialRefreshTime = 1000; // ms
    private int forcedRefreshTime = 4000;  // ms

    /// <summary>
    /// Gates the menu entries and handlers that change device or application settings. It is read
    /// and written through AllowSettingsChange.
    /// </summary>
    private bool allowSettingsChange = true;
    /// <summary>
    /// Both flags start true because the designer layout has both group boxes visible.
    /// ShowBoxVisiblity resizes the form by a box's height only when one of these flags flips, so
    /// they must match the real visibility.
    /// </summary>
    private bool boxFirewallWarningVisible = true;
    private bool boxIdentifyMethodVisible = true;

    /// <summary>
    /// Created once in the constructor and reused for every refresh. RefreshList ignores requests
    /// while it is busy.
    /// </summary>
    private BackgroundEnumerator enumerator = null;

    private PluginMode mode = PluginMode.None;

    /// <summary>
    /// initialEnumerationDone makes only the first OnShown start a scan. initialEnumerationFinished
    /// stays false until that scan completes or the user presses Select. While it is false, a
    /// preselected row takes focus and completion may open a pick dialog.
    /// </summary>
    private bool initialEnumerationDone = false;
    private bool initialEnumerationFinished = false;

    /// <summary>
    /// Non-modal settings tree opened by itemSetup_Click. Its FormClosed handler clears this field
    /// again.
    /// </summary>
    private GenicamTree activeSettingsTree = null;

    private System.ComponentModel.IContainer components = null;
    private ListView listDevices;
    private Label lbListName;
    private Button btRefresh;
    private GroupBox groupIdentifyMethod;
    private RadioButton radioIdentifyBySN;
    private RadioButton radioIdentifyByMac;
    private RadioButton radioIdentifyByIp;
    private Button btCancel;
    private Button btSelect;
    private Label lbEmptyText;
    private Button btTools;
    private GroupBox groupFirewallIssueWarning;
    private ColumnHeader columnDeviceIp;
    private ColumnHeader columnDeviceMac;
    private ColumnHeader columnDeviceSN;
    private ColumnHeader columnUserId;
    private SpinWaitControl waitSpinner;
    private Label lbFirewallWarning;
    private ColumnHeader columnDeviceName;
    private ImageList imageList;

    /// <summary>
    /// Input and output of the pick modes: set them before showing to preselect a device or value,
    /// and read them after DialogResult.OK. An empty CurrentAddress counts as no preset in
    /// enumerator_RunWorkerCompleted.
    /// </summary>
    public string CurrentAddress { get; set; }
    public string CurrentPixelFormat { get; set; }
    public string CurrentParameterName { get; set; }

    public GigEDeviceManager(bool standalone)
    {
      InitializeComponent();
      // ResizeListview columns to match current window size
      {
        int totalWidth = 0;
        // Scales every column by the same factor so that together they fill the list minus a
        // border and a vertical scroll bar. With the designer widths 210+95+110+110+90 = 615, a
        // 698 pixel list and a 17 pixel scroll bar, startWidth is 677 and the first column becomes
        // floor(210 / 615 * 677) = 231. Flooring can leave a few pixels unused but never exceeds
        // the width.
        int startWidth = listDevices.Width - 4 - SystemInformation.VerticalScrollBarWidth;
        for (int columnIdx = 0; columnIdx < listDevices.Columns.Count; ++columnIdx)
          totalWidth += listDevices.Columns[columnIdx].Width;
        for (int columnIdx = 0; columnIdx < listDevices.Columns.Count; ++columnIdx)
        {
          int columnWidth = (int)Math.Floor((listDevices.Columns[columnIdx].Width / (double)totalWidth) * startWidth);
          listDevices.Columns[columnIdx].Width = columnWidth;
        }
      }
      // Becomes image index 0, the warning icon that enumerator_DeviceFound gives to devices whose
      // subnet state is Invalid.
      imageList.Images.Add(Properties.Resources.warning_16px);

      CurrentAddress = String.Empty;
      CurrentPixelFormat = String.Empty;
      CurrentParameterName = String.Empty;

      // Both handlers check InvokeRequired and re-invoke themselves on the UI thread before
      // touching any control.
      enumerator = new BackgroundEnumerator();
      enumerator.DeviceFound += enumerator_DeviceFound;
      enumerator.RunWorkerCompleted += enumerator_RunWorkerCompleted;

      btTools.Image = Tools.Common.CreateDropdownArrowImage();

      TranslateWindow();

      // Runs here because mode starts as None, so the StandAlone layout and texts are applied
      // once. A caller that sets Mode afterwards switches them again.
      SetPluginMode(PluginMode.StandAlone);
      if (standalone)
      {
        // Standalone windows hide the firewall box and the help button. Otherwise the box stays
        // visible only when the UDP check for this executable's path fails.
        ShowFirewallWarning(false);
        HelpButton = false;
      }
      else
      {
        ShowFirewallWarning(!GevService.IsUdpOpen(Application.ExecutablePath));
        HelpButton = true;
      }

      // Restores the identification form used by the last SelectDevice. enumerator_DeviceFound may
      // still override it when a found device matches CurrentAddress.
      switch (lastAddressType)
      {
        case AddressType.Mac:
          radioIdentifyByMac.Checked = true;
          break;
        case AddressType.SN:
          radioIdentifyBySN.Checked = true;
          break;
        default:
          radioIdentifyByIp.Checked = true;
          break;
      }
    }

    private void TranslateWindow()
    {
      // Sets only the texts that never change. The list caption and the Cancel/Close caption
      // depend on the mode and are set in SetPluginMode.
      this.Text = Translator.Tr("GigE Vision Device Manager");
      btRefresh.Text = Translator.Tr("Refresh");
      btTools.Text = Translator.Tr("Tools");
      lbFirewallWarning.Text = Translator.Tr("WARNING: Application will be unable to stream video from device when firewall is activated. Be sure to enable UDP incoming traffic for TallaRo Studio and TallaRo Executor in system firewall.");
      groupIdentifyMethod.Text = Translator.Tr("Identify this device in network by");
      radioIdentifyByIp.Text = Translator.Tr("IP Address");
      radioIdentifyByMac.Text = Translator.Tr("MAC Address");
      radioIdentifyBySN.Text = Translator.Tr("Serial number");
      btSelect.Text = Translator.Tr("Select");
      columnDeviceName.Text = Translator.Tr("Device name");
      columnDeviceIp.Text = Translator.Tr("IP Address");
      columnDeviceMac.Text = Translator.Tr("MAC Address");
      columnDeviceSN.Text = Translator.Tr("Serial number");
      columnUserId.Text = Translator.Tr("User ID");
    }

    /// <summary>
    /// The setter goes through SetPluginMode, so box visibility and texts follow the mode.
    /// </summary>
    public PluginMode Mode
    {
      get { return mode; }
      set { SetPluginMode(value); }
    }

    public bool AllowSettingsChange
    {
      get { return allowSettingsChange; }
      set { allowSettingsChange = value; }
    }

    public void SetPluginMode(PluginMode mode)
    {
      // Setting the same mode again changes nothing.
      if (this.mode == mode)
        return;
      this.mode = mode;
      // The identify box, which chooses the form of CurrentAddress, is shown only in DeviceSelect.
      // StandAlone hides Select and labels the cancel button Close.
      switch (mode)
      {
        case PluginMode.PixelFormatPick:
          lbListName.Text = Translator.Tr("Select device for which search for pixel formats:");
          btSelect.Visible = true;
          btCancel.Text = Translator.Tr("Cancel");
          ShowIdentifyModeBox(false);
          break;
        case PluginMode.ParameterNamePick:
          lbListName.Text = Translator.Tr("Select device for which select parameter:");
          btSelect.Visible = true;
          btCancel.Text = Translator.Tr("Cancel");
          ShowIdentifyModeBox(false);
          break;
        case PluginMode.DeviceSelect:
          lbListName.Text = Translator.Tr("Select source device:");
          btSelect.Visible = true;
          btCancel.Text = Translator.Tr("Cancel");
          ShowIdentifyModeBox(true);
          break;
        default:
          lbListName.Text = Translator.Tr("GigE Vision devices found in network:");
          btSelect.Visible = false;
          btCancel.Text = Translator.Tr("Close");
          ShowIdentifyModeBox(false);
          break;
      }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // The guard keeps later OnShown calls from restarting the scan. The pick modes use the short
      // scan because its completion may open a dialog by itself.
      if (!initialEnumerationDone)
      {
        initialEnumerationDone = true;
        if ((mode == PluginMode.PixelFormatPick) || (mode == PluginMode.ParameterNamePick))
        {
          RefreshList(this.shortInitialRefresh);
        }
        else
        {
          RefreshList(this.initialRefreshTime);
        }
      }
    }

    /// <summary>
    /// Comparing with the stored flag makes a repeated call with the same value a no-op, so the
    /// form is resized only once per real change.
    /// </summary>
    private void ShowFirewallWarning(bool visible)
    {
      if (boxFirewallWarningVisible != visible)
      {
        boxFirewallWarningVisible = visible;
        ShowBoxVisiblity(visible, groupFirewallIssueWarning);
      }
    }

    private void ShowIdentifyModeBox(bool visible)
    {
      if (boxIdentifyMethodVisible != visible)
      {
        boxIdentifyMethodVisible = visible;
        ShowBoxVisiblity(visible, groupIdentifyMethod);
      }
    }

    /// <summary>
    /// Grows or shrinks both MinimumSize and Size by the box height plus its vertical margins. Then
    /// it stacks the visible boxes upward from the Cancel button, and the list takes the rest. With
    /// the designer values, Cancel's top 299 minus its top margin 5 gives 294. The identify box
    /// takes 56+8+3 = 67, leaving 227, and is placed at 235. The firewall box takes 72+4+3 = 79,
    /// leaving 148, and is placed at 152. The list, starting at 41, gets height 107.
    /// </summary>
    private void ShowBoxVisiblity(bool visible, GroupBox box)
    {
      box.Visible = visible;

      var boxHeight = box.Height + box.Margin.Vertical;
      var minSize = visible ? new Size(this.MinimumSize.Width, this.MinimumSize.Height + boxHeight) : new Size(this.MinimumSize.Width, this.MinimumSize.Height - boxHeight);
      var clientSize = visible ? new Size(Size.Width, Size.Height + boxHeight) : new Size(Size.Width, Size.Height - boxHeight);

      this.MinimumSize = minSize;
      this.Size = clientSize;

      // Cancel is anchored to the bottom, so its Top already reflects the size set just above.
      int offset = btCancel.Top - btCancel.Margin.Top;
      if (boxIdentifyMethodVisible)
      {
        offset -= groupIdentifyMethod.Height + groupIdentifyMethod.Margin.Vertical;
        groupIdentifyMethod.Top = offset + groupIdentifyMethod.Margin.Top;
      }
      if (boxFirewallWarningVisible)
      {
        offset -= groupFirewallIssueWarning.Height + groupFirewallIssueWarning.Margin.Vertical;
        groupFirewallIssueWarning.Top = offset + groupFirewallIssueWarning.Margin.Top;
      }
      listDevices.Height = offset - listDevices.Top;
    }

    /// <summary>
    /// Opens the pixel format picker. It is filled from the selected device's node set when a
    /// device is given and opens without error. With null, or after an open error has been
    /// reported, the picker gets no node set. On OK the chosen format becomes CurrentPixelFormat
    /// and this window closes with OK; any other result leaves it open. The finally block disposes
    /// the opened device and the picker on every path.
    /// </summary>
    private void SelectPixelFormat(GevDeviceDescriptor selectedDevice)
    {
      PixelFormatTool pixelFormatDialog = new PixelFormatTool();
      GevDevice device = null;
      try
      {
        if (selectedDevice != null)
        {
          pixelFormatDialog.Text = String.Format(Translator.Tr("{0} {1} pixel formats"),
                                                 selectedDevice.ManufacturerName,
                                                 selectedDevice.DeviceName);
          try
          {
            using (var service = GevService.CreateService())
            {
              device = service.OpenDevice(selectedDevice.IpAddress);
              pixelFormatDialog.DeviceNodeSet = device.NodeSet;
            }
          }
          catch (GenException exc)
          {
            MessageBox.Show(exc.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            device = null;
            pixelFormatDialog.DeviceNodeSet = null;
          }
        }
        // The current value is handed in so the picker can start from it.
        pixelFormatDialog.SelectedFormat = CurrentPixelFormat;
        pixelFormatDialog.ShowInTaskbar = false;

        pixelFormatDialog.StartPosition = FormStartPosition.CenterParent;
        if (pixelFormatDialog.ShowDialog(this) != DialogResult.OK)
          return;
      }
      finally
      {
        if (device != null)
          device.Dispose();
        pixelFormatDialog.Dispose();
      }
      CurrentPixelFormat = pixelFormatDialog.SelectedFormat;
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Stores the address in the form chosen by the radio buttons: the IP string, the MAC string,
    /// or SN: followed by the serial number. It remembers that choice for the next window and
    /// closes with OK. A null device does nothing.
    /// </summary>
    private void SelectDevice(GevDeviceDescriptor selectedDevice)
    {
      if (selectedDevice == null)
        return;

      if (radioIdentifyByMac.Checked)
      {
        CurrentAddress = selectedDevice.MacAddress;
        lastAddressType = AddressType.Mac;
      }
      else if (radioIdentifyBySN.Checked)
      {
        CurrentAddress = String.Format(@"SN:{0}", selectedDevice.SerialNumber);
        lastAddressType = AddressType.SN;
      }
      else
      {
        CurrentAddress = selectedDevice.IpAddress;
        lastAddressType = AddressType.Ip;
      }

      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Opens the device by IP and shows its GenICam tree in selection mode, starting at
    /// CurrentParameterName. On OK the name is stored and the window closes with OK. Cancelling
    /// returns and leaves the window open. Any exception, from opening the device or from the
    /// dialog, is shown in a message box after the cursor is reset.
    /// </summary>
    private void SelectParameter(GevDeviceDescriptor desc)
    {
      if (desc == null)
        return;

      Cursor.Current = Cursor = Cursors.WaitCursor;
      try
      {
        using (var selectionDialog = new GenicamTree())
        {
          selectionDialog.SelectionMode = true;
          selectionDialog.SelectedParameterName = CurrentParameterName;
          using (var service = GevService.CreateService())
          using (var device = service.OpenDevice(desc.IpAddress))
          {
            selectionDialog.GenicamNodeSet = device.NodeSet;
            selectionDialog.Text = String.Format(Translator.Tr("{0} {1} GenICam Parameter Selection"), 
                                                 desc.ManufacturerName,
                                                 desc.DeviceName);
            // The wait cursor covers only opening the device and is cleared before the modal
            // dialog appears.
            Cursor = DefaultCursor;
            selectionDialog.StartPosition = FormStartPosition.CenterParent;
            selectionDialog.ShowInTaskbar = false;
            if (selectionDialog.ShowDialog(this) != DialogResult.OK)
              return;
          }
          CurrentParameterName = selectionDialog.SelectedParameterName;
        }
        DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception exc)
      {
        Cursor = DefaultCursor;
        MessageBox.Show(exc.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Handles the two Shift menu entries built in listDevices_MouseClick, whose Tag of 0 or 1 is
    /// passed to LoadXmlDescription to choose the file. It needs exactly one selected device. It
    /// reads the XML text and name under a wait cursor, and on failure reports the error and stops.
    /// Otherwise it asks where to save, proposing the escaped XML name.
    /// </summary>
    private void SaveDeviceXmlDescription(object sender, EventArgs e)
    {
      MenuItem sourceMenuItem = sender as MenuItem;
      if (sourceMenuItem == null)
        return;
      int? menuTag = sourceMenuItem.Tag as int?;
      if (!menuTag.HasValue)
        return;
      if (listDevices.SelectedItems.Count != 1)
        return;
      if (!(listDevices.SelectedItems[0].Tag is GevDeviceDescriptor))
        return;

      string xmlText;
      string xmlName;
      try
      {
        Cursor = Cursors.WaitCursor;
        GevDeviceDescriptor desc = (GevDeviceDescriptor)listDevices.SelectedItems[0].Tag;
        using (var service = GevService.CreateService())
        using (var device = service.OpenDevice(desc.IpAddress))
          device.LoadXmlDescription(menuTag.Value,
                                    out xmlText,
                                    out xmlName);
      }
      catch (Exception exc)
      {
        Cursor = DefaultCursor;
        MessageBox.Show(this,
                        exc.Message,
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
        return;
      }
      // The cursor is reset on the success path too, before the save dialog opens.
      Cursor = DefaultCursor;
      using (SaveFileDialog saveXmlDialog = new SaveFileDialog())
      {
        saveXmlDialog.Filter = Translator.Tr("XML Files|*.xml|All files|*.*");
        saveXmlDialog.FileName = FileInfo.EscapeFileName(xmlName);
        if (saveXmlDialog.ShowDialog() != DialogResult.OK)
          return;
        using (System.IO.StreamWriter outFile = new System.IO.StreamWriter(saveXmlDialog.FileName))
          outFile.Write(xmlText);
      }
    }

    /// <summary>
    /// Attaches the image list only while at least one row uses an image, and the only image is the
    /// warning at index 0. When no row does, it removes the list and switches View to List and back
    /// to Details. This happens inside BeginUpdate/EndUpdate, so the list lays itself out again
    /// without the images and without flicker.
    /// </summary>
    private void RefreshListImageState()
    {
      bool imagesFound = false;
      foreach (var item in listDevices.Items)
      {
        if (((ListViewItem)item).ImageIndex != -1)
        {
          imagesFound = true;
          break;
        }
      }

      if (imagesFound)
      {
        listDevices.SmallImageList = imageList;
        return;
      }

      if (listDevices.SmallImageList != null)
      {
        listDevices.BeginUpdate();
        try
        {
          listDevices.SmallImageList = null;
          listDevices.View = View.List;
          listDevices.View = View.Details;
        }
        finally
        {
          listDevices.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Starts a background scan lasting enumerationTime milliseconds, unless one is already
    /// running. The list is cleared and Refresh is disabled first. Results arrive through
    /// enumerator_DeviceFound, and enumerator_RunWorkerCompleted re-enables Refresh and stops the
    /// spinner.
    /// </summary>
    private void RefreshList(int enumerationTime)
    {
      if (enumerator.IsBusy)
        return;
      btRefresh.Enabled = false;
      listDevices.Items.Clear();
      lbEmptyText.Text = Translator.Tr("Refreshing...");
      lbEmptyText.Visible = true;
      waitSpinner.AnimationEnabled = true;
      enumerator.EnumerateAsync(enumerationTime);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      if (enumerator != null && enumerator.IsBusy)
      {
        // Prevent hanged window:
        // 1. Request for cancellation of enumerator work
        // 2. Yield the time slice to allow for cancellation to process
        enumerator.CancelAsync();
        Thread.Sleep(0);
      }
      base.OnFormClosing(e);
    }

    /// <summary>
    /// Adds one found device to the list, or updates the existing row with the same IP address.
    /// </summary>
    private void enumerator_DeviceFound(object sender, BackgroundEnumerator.DeviceFoundEventArgs e)
    {
      // Events that arrive after the form is disposed are dropped before any control is touched.
      if (IsDisposed)
        return;

      if (InvokeRequired)
      {
        Invoke(new BackgroundEnumerator.DeviceFoundHandler(enumerator_DeviceFound),
               sender,
               e);
        return;
      }

      // Check if device have already been added to list - sometimes subsequent
      // device broadcasts are received as multiple events.
      foreach (ListViewItem existingItem in listDevices.Items)
      {
        GevDeviceDescriptor desc = existingItem.Tag as GevDeviceDescriptor;
        if (desc != null && desc.IpAddress == e.Description.IpAddress)
        {
          // The stored descriptor is replaced only when the new subnet state is better: Unknown
          // becomes known, or a non-Valid state becomes Valid. For example, a row stored as
          // Invalid and then reported as Valid loses its warning icon. A Valid row later reported
          // as Invalid keeps its descriptor.
          if ((desc.SubnetState == GevDeviceSubnetState.Unknown && e.Description.SubnetState != GevDeviceSubnetState.Unknown) ||
              (desc.SubnetState != GevDeviceSubnetState.Valid && e.Description.SubnetState == GevDeviceSubnetState.Valid))
          {
            existingItem.Tag = e.Description;
            existingItem.ImageIndex = e.Description.SubnetState == GevDeviceSubnetState.Invalid ? 0 : -1;
            RefreshListImageState();
          }
          // A repeated IP never adds a second row, whether or not the row was updated.
          return;
        }
      }

      GevDeviceDescriptor newDevice = e.Description;
      var devItem = new ListViewItem();
      devItem.Text = String.Format(@"{0} {1}", newDevice.ManufacturerName, newDevice.DeviceName);
      // Index 0 is the warning icon; -1 means no image.
      devItem.ImageIndex = newDevice.SubnetState == GevDeviceSubnetState.Invalid ? 0 : -1;
      devItem.SubItems.Add(newDevice.IpAddress);
      devItem.SubItems.Add(newDevice.MacAddress);
      devItem.SubItems.Add(newDevice.SerialNumber);
      devItem.SubItems.Add(newDevice.UserId);
      devItem.Tag = newDevice;
      if (lbEmptyText.Visible)
        lbEmptyText.Visible = false;
      listDevices.Items.Add(devItem);
      RefreshListImageState();
      // Preselects the device that matches CurrentAddress and checks the radio button for the form
      // that matched, testing IP, then MAC, then serial number. The Contains test matches the
      // prefixed form written by SelectDevice: SN:123 contains serial 123.
      if (e.Description.IpAddress == CurrentAddress)
      {
        devItem.Selected = true;
        radioIdentifyByIp.Checked = true;
      }
      else if (e.Description.MacAddress == CurrentAddress)
      {
        devItem.Selected = true;
        radioIdentifyByMac.Checked = true;
      }
      else if (CurrentAddress.Contains(e.Description.SerialNumber))
      {
        devItem.Selected = true;
        radioIdentifyBySN.Checked = true;
      }
      // Focus moves to a preselected row only during the first scan, so later refreshes do not
      // steal focus.
      if (!initialEnumerationFinished && devItem.Selected)
        listDevices.Focus();
    }

    /// <summary>
    /// Runs on the UI thread after each scan. It shows any error, sets the empty-list text and
    /// re-enables Refresh. After the first scan only, and only if it was not cancelled, a pick mode
    /// may open its dialog by itself.
    /// </summary>
    private void enumerator_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (IsDisposed)
        return;

      if (InvokeRequired)
      {
        Invoke(new RunWorkerCompletedEventHandler(enumerator_RunWorkerCompleted),
               sender, 
               e);
        return;
      }
      waitSpinner.AnimationEnabled = false;
      if (e.Error != null)
        MessageBox.Show(e.Error.Message,
                        Translator.Tr("Device enumeration error"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
      if (listDevices.Items.Count == 0)
      {
        lbEmptyText.Text = Translator.Tr("No device found in network");
        lbEmptyText.Visible = true;
      }
      else
      {
        lbEmptyText.Visible = false;
      }
      btRefresh.Enabled = true;
      if (!initialEnumerationFinished)
      {
        initialEnumerationFinished = true;
        if (!e.Cancelled)
        {
          if ((mode == PluginMode.PixelFormatPick) || (mode == PluginMode.ParameterNamePick))
          {
            GevDeviceDescriptor desc = null;
            // A device is picked automatically when one row is already selected, which
            // enumerator_DeviceFound does for a CurrentAddress match. It is also picked when
            // exactly one device was found and no address is preset.
            if (listDevices.Items.Count > 0 && listDevices.SelectedItems.Count == 1)
            {
              desc = listDevices.SelectedItems[0].Tag as GevDeviceDescriptor;
            }
            else if (listDevices.Items.Count == 1 &&
                     String.IsNullOrEmpty(this.CurrentAddress))
            {
              listDevices.Items[0].Selected = true;
              desc = listDevices.Items[0].Tag as GevDeviceDescriptor;
            }
            // A preset address that matches the picked device by neither IP, MAC nor serial number
            // cancels the automatic pick.
            if (desc != null &&
                !String.IsNullOrEmpty(this.CurrentAddress) &&
                desc.IpAddress != this.CurrentAddress &&
                desc.MacAddress != this.CurrentAddress &&
                !this.CurrentAddress.Contains(desc.SerialNumber))
            {
              desc = null;
            }
            if (desc != null)
            {
              if (desc.SubnetState != GevDeviceSubnetState.Valid)
                desc = null; // Do not automatically open devices in not-accessible subnet
            }
            // The pixel format picker opens even when no device was found, and then has no node
            // set. The parameter picker needs a device. When devices were found but none was
            // picked, nothing opens.
            if (mode == PluginMode.PixelFormatPick)
            {
              if (desc != null || listDevices.Items.Count == 0)
              {
                SelectPixelFormat(desc);
              }
            }
            else if (mode == PluginMode.ParameterNamePick)
            {
              if (desc != null)
              {
                SelectParameter(desc);
              }
            }
          }
        }
      }
    }

    private void btCancel_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void btRefresh_Click(object sender, System.EventArgs e)
    {
      RefreshList(forcedRefreshTime);
    }

    /// <summary>
    /// In PixelFormatPick, Select stays enabled without a selection, because SelectPixelFormat
    /// accepts a null device and opens the picker without a node set.
    /// </summary>
    private void listDevices_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      btSelect.Enabled = e.IsSelected || mode == PluginMode.PixelFormatPick;
    }

    /// <summary>
    /// Returns true for the Valid and Unknown states. Only Invalid asks the user, and true then
    /// means they answered Yes.
    /// </summary>
    private bool CheckDeviceSubnetState(GevDeviceDescriptor desc)
    {
      if (desc.SubnetState != GevDeviceSubnetState.Invalid)
        return true;

      var warningMessage = desc.DeviceName +
                           "\r\n\r\n" +
                           Translator.Tr("Selected device has an invalid network configuration. The device address resides in a different subnet than the local computer's network adapter and may be unreachable.") +
                           "\r\n" +
                           Translator.Tr("To access this device, assign a temporary IP address from the local subnet and setup the device's network adapter for current network configuration.") +
                           "\r\n\r\n" +
                           Translator.Tr("Do you want to access this device with current configuration anyway?");

      return MessageBox.Show(this, warningMessage, Translator.Tr("Invalid device configuration"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
    }

    /// <summary>
    /// Checks the subnet of the single selected device, if there is one, then acts according to the
    /// mode; StandAlone does nothing here. Setting initialEnumerationFinished first keeps a scan
    /// that ends later from opening a pick dialog by itself or moving focus.
    /// </summary>
    private void btSelect_Click(object sender, System.EventArgs e)
    {
      GevDeviceDescriptor selectedDevice = listDevices.SelectedItems.Count == 1 ? listDevices.SelectedItems[0].Tag as GevDeviceDescriptor : null;
      if (selectedDevice != null && !CheckDeviceSubnetState(selectedDevice))
        return;

      this.initialEnumerationFinished = true;

      switch (mode)
      {
        case PluginMode.StandAlone:
          break;
        case PluginMode.DeviceSelect:
          SelectDevice(selectedDevice);
          break;
        case PluginMode.PixelFormatPick:
          SelectPixelFormat(selectedDevice);
          break;
        case PluginMode.ParameterNamePick:
          SelectParameter(selectedDevice);
          break;
      }
    }

    /// <summary>
    /// In StandAlone a double click opens the device settings; in the other modes it acts like
    /// Select.
    /// </summary>
    private void listDevices_DoubleClick(object sender, System.EventArgs e)
    {
      if (mode == PluginMode.StandAlone)
        itemSetup_Click(sender, System.EventArgs.Empty);
      else
        btSelect_Click(sender, System.EventArgs.Empty);
    }

    /// <summary>
    /// Builds the Tools menu anew on each click: first the device entries, then, when settings may
    /// be changed, transport settings and the GenICam XML folder. The menu drops down just below
    /// the button.
    /// </summary>
    private void btTools_Click(object sender, System.EventArgs e)
    {
      ContextMenu menu = new ContextMenu();
      AddDeviceContextMenuItems(menu);
      if (allowSettingsChange)
      {
        MenuItem itemSettings = new MenuItem(Translator.Tr("Application Transport Settings..."));
        MenuItem itemGenicamDir = new MenuItem(Translator.Tr("Open GenICam XML Files Directory"));
        itemSettings.Click += new System.EventHandler(itemSettings_Click);
        itemGenicamDir.Click += new System.EventHandler(itemGenicamDir_Click);

        menu.MenuItems.Add(new MenuItem(@"-"));
        menu.MenuItems.Add(itemSettings);
        menu.MenuItems.Add(itemGenicamDir);
      }
      menu.Show(btTools, new Point(4, btTools.Height));
    }

    /// <summary>
    /// Lets the user assign an IP, prefilled from the selected device when exactly one is selected.
    /// The list is scanned again only if the tool reports a changed address.
    /// </summary>
    private void itemForceIp_Click(object sender, System.EventArgs e)
    {
      if (!allowSettingsChange)
        return;
      using (ForceIpTool ipTool = new ForceIpTool())
      {
        if (listDevices.SelectedItems.Count == 1)
        {
          GevDeviceDescriptor desc = listDevices.SelectedItems[0].Tag as GevDeviceDescriptor;
          if (desc != null)
            ipTool.LoadSuggestedValues(desc);
        }
        ipTool.ShowDialog(this);
        if (ipTool.AddressChanged)
          RefreshList(initialRefreshTime);
      }
    }

    /// <summary>
    /// Device entries need exactly one selection and are disabled otherwise. The setting entries,
    /// including the temporary-IP entry that needs no selection, are added only when settings may
    /// be changed.
    /// </summary>
    private void AddDeviceContextMenuItems(ContextMenu menu)
    {
      MenuItem itemDeviceDetails = new MenuItem(Translator.Tr("Device &Details..."));
      MenuItem itemDeviceDiagnostic = new MenuItem(Translator.Tr("Save Device Diagnostic to File..."));
      itemDeviceDetails.Enabled = itemDeviceDiagnostic.Enabled = (listDevices.SelectedItems.Count == 1);
      itemDeviceDetails.Click += new System.EventHandler(itemDetail_Click);
      itemDeviceDiagnostic.Click += new System.EventHandler(itemDiagnostic_Click);
      if (allowSettingsChange)
      {
        MenuItem itemForceIp = new MenuItem(Translator.Tr("Assign Temporary &IP for Unreachable Device..."));
        MenuItem itemSetup = new MenuItem(Translator.Tr("Access Device &Settings..."));
        MenuItem itemNetSetup = new MenuItem(Translator.Tr("Setup Device &Network Interface..."));
        itemSetup.Enabled = itemNetSetup.Enabled = (listDevices.SelectedItems.Count == 1);
        itemForceIp.Click += new System.EventHandler(itemForceIp_Click);
        itemSetup.Click += new System.EventHandler(itemSetup_Click);
        itemNetSetup.Click += new System.EventHandler(itemNetSetup_Click);

        menu.MenuItems.Add(itemSetup);
        menu.MenuItems.Add(itemNetSetup);
        menu.MenuItems.Add(itemDeviceDetails);
        menu.MenuItems.Add(itemDeviceDiagnostic);
        menu.MenuItems.Add(new MenuItem(@"-"));
        menu.MenuItems.Add(itemForceIp);
      }
      else
      {
        menu.MenuItems.Add(itemDeviceDetails);
        menu.MenuItems.Add(itemDeviceDiagnostic);
      }
    }

    /// <summary>
    /// Opens the selected device's settings tree as an owned non-modal window while this window
    /// stays disabled. A tree still open from before is closed and disposed first. The opened
    /// device lives as long as the tree: its FormClosed handler disposes the device, clears
    /// activeSettingsTree and re-enables this window.
    /// </summary>
    private void itemSetup_Click(object sender, System.EventArgs e)
    {
      if (activeSettingsTree != null)
      {
        // This will only happen if settings dialog is not modal
        var tree = activeSettingsTree;
        if (!tree.IsDisposed) tree.Close();
        tree.Dispose();
        activeSettingsTree = null;
      }
      if (!allowSettingsChange)
        return;
      if (listDevices.SelectedItems.Count != 1)
        return;

      GevDeviceDescriptor desc = listDevices.SelectedItems[0].Tag as GevDeviceDescriptor;
      if (desc == null)
        return;

      if (!CheckDeviceSubnetState(desc))
        return;

      try
      {
        Cursor.Current = Cursor = Cursors.WaitCursor;
        Enabled = false;
        this.Update();
        activeSettingsTree = new GenicamTree();
        activeSettingsTree.StartPosition = FormStartPosition.CenterParent;
        activeSettingsTree.ShowInTaskbar = false;
        activeSettingsTree.Text = String.Format(Translator.Tr("{0} {1} GenICam settings"), 
                                                desc.ManufacturerName,
                                                desc.DeviceName);
        GevDevice device = null;

        // Only the service is disposed here. The device is kept for the tree and disposed when the
        // tree closes.
        using (var service = GevService.CreateService())
          device = service.OpenDevice(desc.IpAddress);

        activeSettingsTree.FormClosed += delegate(object _s, FormClosedEventArgs _e)
          {
            if (device != null)
              device.Dispose();
            activeSettingsTree = null;
            Enabled = true;
          };
        activeSettingsTree.GenicamNodeSet = device.NodeSet;
        // Disabled again right before showing, so the list cannot be used while the tree is open.
        Enabled = false;
        Cursor = DefaultCursor;
        activeSettingsTree.Show(this);
      }
      catch (Exception exc)
      {
        Cursor = DefaultCursor;
        Enabled = true;
        MessageBox.Show(exc.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);

        if (activeSettingsTree != null)
        {
          activeSettingsTree.Dispose();
          activeSettingsTree = null;
        }
      }
    }

    /// <summary>
    /// Opens the network setup dialog for the selected device after the subnet check. An error
    /// while filling the dialog is reported, but the dialog is still shown. An OK result starts a
    /// new scan so the list shows the new address.
    /// </summary>
    private void itemNetSetup_Click(object sender, System.EventArgs e)
    {
      if (!allowSettingsChange)
        return;
      if (listDevices.SelectedItems.Count != 1)
        return;

      GevDeviceDescriptor desc = listDevices.SelectedItems[0].Tag as GevDeviceDescriptor;
      if (desc == null)
        return;

      if (!CheckDeviceSubnetState(desc))
        return;

      IpConfigTool dialog = new IpConfigTool();
      try
      {
        dialog.DeviceIpAddress = desc.IpAddress;
        dialog.DeviceMacAddress = desc.MacAddress;
        dialog.Text = String.Format(Translator.Tr("{0} {1} network interface setup"), 
                                    desc.ManufacturerName,
                                    desc.DeviceName);
      }
      catch (Exception exc)
      {
        MessageBox.Show(exc.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      dialog.StartPosition = FormStartPosition.CenterParent;
      dialog.ShowInTaskbar = false;
      dialog.ShowDialog(this);
      if (dialog.DialogResult == DialogResult.OK)
      {
        RefreshList(initialRefreshTime);
      }
    }

    /// <summary>
    /// Shows the descriptor already held by the row; no device is opened.
    /// </summary>
    private void itemDetail_Click(object sender, System.EventArgs e)
    {
      if (listDevices.SelectedItems.Count != 1)
        return;
      GevDeviceDescriptor desc = listDevices.SelectedItems[0].Tag as GevDeviceDescriptor;
      if (desc == null)
        return;
      using (var descriptionForm = new DeviceDetails(desc))
        descriptionForm.ShowDialog(this);

      return;
    }

    /// <summary>
    /// Asks for a zip file name built from the manufacturer and device name. It then saves
    /// diagnostics for the device, identified by its MAC address, while a wait dialog is centered
    /// over this disabled window. The call runs on the UI thread, so Update paints both windows
    /// before it blocks. The finally block closes the wait dialog and re-enables the window on
    /// success or failure, and any error is shown afterwards.
    /// </summary>
    private void itemDiagnostic_Click(object sender, System.EventArgs e)
    {
      if (listDevices.SelectedItems.Count != 1)
        return;
      GevDeviceDescriptor desc = listDevices.SelectedItems[0].Tag as GevDeviceDescriptor;
      if (desc == null)
        return;

      string fileName;
      using (SaveFileDialog saveDialog = new SaveFileDialog())
      {
        saveDialog.Filter = @"Zip archive|*.zip";
        saveDialog.OverwritePrompt = true;
        saveDialog.ValidateNames = true;
        saveDialog.FileName = Tools.Common.TextToSafeFileName(String.Format("{0}_{1}_GigEVision.zip", desc.ManufacturerName, desc.DeviceName));
        if (saveDialog.ShowDialog(this) != DialogResult.OK)
          return;
        fileName = saveDialog.FileName;
      }
      try
      {
        var waitForm = new WaitDialog();
        try
        {
          waitForm.PromptText = Translator.Tr("Gathering device diagnostics...");

          Enabled = false;
          Update();

          waitForm.StartPosition = FormStartPosition.Manual;
          waitForm.Location = new Point(this.Left + (this.Width - waitForm.Width) / 2,
                                        this.Top + (this.Height - waitForm.Height) / 2);
          waitForm.ShowInTaskbar = false;
          waitForm.Show(this);
          waitForm.Update();
          using (var service = GevService.CreateService())
            service.SaveDeviceDiagnostic(fileName, desc.MacAddress);
        }
        finally
        {
          waitForm.Close();
          waitForm.Dispose();
          Enabled = true;
          Focus();
        }
      }
      catch (Exception exc)
      {
        MessageBox.Show(this, String.Format("Unable to perform device diagnostic. {0}", exc.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Opens the XML folder through the shell when the path helper returns a non-empty location;
    /// otherwise it reports the folder as inaccessible.
    /// </summary>
    private void itemGenicamDir_Click(object sender, System.EventArgs e)
    {
      if (!allowSettingsChange)
        return;
      string location = FileInfo.PrepareAndGetGenicamXmlPath();
      if (!String.IsNullOrEmpty(location))
      {
        System.Diagnostics.Process.Start(location);
      }
      else
      {
        MessageBox.Show(Translator.Tr("Directory is inaccessible."), Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Shows the application transport settings as a GenICam tree and saves the global settings
    /// after the tree closes, whatever the dialog result.
    /// </summary>
    private void itemSettings_Click(object sender, System.EventArgs e)
    {
      if (!allowSettingsChange)
        return;
      using (var service = GevService.CreateService())
      {
        using (var nodeSet = service.CreateAppSettingsSet())
        using (var tree = new GenicamTree())
        {
          tree.GenicamNodeSet = nodeSet;
          tree.StartPosition = FormStartPosition.CenterParent;
          tree.ShowInTaskbar = false;
          tree.ShowDialog(this);
        }
        service.SaveGlobalSettings();
      }
    }

    /// <summary>
    /// The right-click menu appears only when exactly one device is selected. Holding Shift adds
    /// the two XML save entries, tagged 0 and 1 for SaveDeviceXmlDescription.
    /// </summary>
    private void listDevices_MouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        if (listDevices.SelectedItems.Count != 1)
          return;
        ContextMenu menu = new ContextMenu();
        AddDeviceContextMenuItems(menu);
        if (ModifierKeys.HasFlag(Keys.Shift))
        {
          menu.MenuItems.Add("-");
          menu.MenuItems.Add("Save XML Description Primary File...", new EventHandler(SaveDeviceXmlDescription)).Tag = 0;
          menu.MenuItems.Add("Save XML Description Secondary File...", new EventHandler(SaveDeviceXmlDescription)).Tag = 1;
        }
        menu.Show(listDevices, e.Location);
      }
    }

    /// <summary>
    /// Help is handled only while the help button is enabled, which the constructor does outside
    /// standalone use. Setting Cancel stops the default help-cursor mode.
    /// </summary>
    private void GigEDeviceManager_HelpButtonClicked(object sender, CancelEventArgs e)
    {
      if (HelpButton)
      {
        TallaRoHelp.Show("technical_issues/gigevision/Index.html");
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Handles F1 the same way; Handled stops the request from going further.
    /// </summary>
    private void GigEDeviceManager_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      if (HelpButton)
      {
        TallaRoHelp.Show("technical_issues/gigevision/Index.html");
        hlpevent.Handled = true;
      }
    }

    /// <summary>
    /// Disposes the designer container, which owns the image list.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.PictureBox pictureFirewallWarning;
      this.columnDeviceName = new System.Windows.Forms.ColumnHeader();
      this.lbFirewallWarning = new System.Windows.Forms.Label();
      this.listDevices = new System.Windows.Forms.ListView();
      this.columnDeviceIp = new System.Windows.Forms.ColumnHeader();
      this.columnDeviceMac = new System.Windows.Forms.ColumnHeader();
      this.columnDeviceSN = new System.Windows.Forms.ColumnHeader();
      this.columnUserId = new System.Windows.Forms.ColumnHeader();
      this.lbListName = new System.Windows.Forms.Label();
      this.btRefresh = new System.Windows.Forms.Button();
      this.groupIdentifyMethod = new System.Windows.Forms.GroupBox();
      this.radioIdentifyBySN = new System.Windows.Forms.RadioButton();
      this.radioIdentifyByMac = new System.Windows.Forms.RadioButton();
      this.radioIdentifyByIp = new System.Windows.Forms.RadioButton();
      this.btCancel = new System.Windows.Forms.Button();
      this.btSelect = new System.Windows.Forms.Button();
      this.lbEmptyText = new System.Windows.Forms.Label();
      this.btTools = new System.Windows.Forms.Button();
      this.groupFirewallIssueWarning = new System.Windows.Forms.GroupBox();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.waitSpinner = new GenicamKit.UI.SpinWaitControl();
      pictureFirewallWarning = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(pictureFirewallWarning)).BeginInit();
      this.groupIdentifyMethod.SuspendLayout();
      this.groupFirewallIssueWarning.SuspendLayout();
      this.SuspendLayout();
      // 
      // pictureFirewallWarning
      // 
      pictureFirewallWarning.Image = GenicamKit.UI.Properties.Resources.warning_transparent;
      pictureFirewallWarning.Location = new System.Drawing.Point(9, 12);
      pictureFirewallWarning.Name = @"pictureFirewallWarning";
      pictureFirewallWarning.Size = new System.Drawing.Size(48, 48);
      pictureFirewallWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      pictureFirewallWarning.TabIndex = 0;
      pictureFirewallWarning.TabStop = false;
      // 
      // columnDeviceName
      // 
      this.columnDeviceName.Text = @"#";
      this.columnDeviceName.Width = 210;
      // 
      // lbFirewallWarning
      // 
      this.lbFirewallWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbFirewallWarning.Location = new System.Drawing.Point(63, 8);
      this.lbFirewallWarning.Name = @"lbFirewallWarning";
      this.lbFirewallWarning.Size = new System.Drawing.Size(630, 57);
      this.lbFirewallWarning.TabIndex = 0;
      this.lbFirewallWarning.Text = @"#";
      this.lbFirewallWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // listDevices
      // 
      this.listDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.listDevices.AutoArrange = false;
      this.listDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.columnDeviceName,
      this.columnDeviceIp,
      this.columnDeviceMac,
      this.columnDeviceSN,
      this.columnUserId});
      this.listDevices.FullRowSelect = true;
      this.listDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listDevices.HideSelection = false;
      this.listDevices.LabelWrap = false;
      this.listDevices.Location = new System.Drawing.Point(12, 41);
      this.listDevices.MultiSelect = false;
      this.listDevices.Name = @"listDevices";
      this.listDevices.ShowGroups = false;
      this.listDevices.Size = new System.Drawing.Size(698, 104);
      this.listDevices.TabIndex = 4;
      this.listDevices.UseCompatibleStateImageBehavior = false;
      this.listDevices.View = System.Windows.Forms.View.Details;
      this.listDevices.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listDevices_ItemSelectionChanged);
      this.listDevices.DoubleClick += new System.EventHandler(this.listDevices_DoubleClick);
      this.listDevices.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listDevices_MouseClick);
      // 
      // columnDeviceIp
      // 
      this.columnDeviceIp.Text = @"#";
      this.columnDeviceIp.Width = 95;
      // 
      // columnDeviceMac
      // 
      this.columnDeviceMac.Text = @"#";
      this.columnDeviceMac.Width = 110;
      // 
      // columnDeviceSN
      // 
      this.columnDeviceSN.Text = @"#";
      this.columnDeviceSN.Width = 110;
      // 
      // columnUserId
      // 
      this.columnUserId.Text = @"#";
      this.columnUserId.Width = 90;
      // 
      // lbListName
      // 
      this.lbListName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbListName.AutoEllipsis = true;
      this.lbListName.Location = new System.Drawing.Point(9, 22);
      this.lbListName.Name = @"lbListName";
      this.lbListName.Size = new System.Drawing.Size(480, 13);
      this.lbListName.TabIndex = 0;
      this.lbListName.Text = @"#";
      this.lbListName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // btRefresh
      // 
      this.btRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btRefresh.Location = new System.Drawing.Point(524, 12);
      this.btRefresh.Name = @"btRefresh";
      this.btRefresh.Size = new System.Drawing.Size(90, 23);
      this.btRefresh.TabIndex = 2;
      this.btRefresh.Text = @"#";
      this.btRefresh.UseVisualStyleBackColor = true;
      this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
      // 
      // groupIdentifyMethod
      // 
      this.groupIdentifyMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupIdentifyMethod.Controls.Add(this.radioIdentifyBySN);
      this.groupIdentifyMethod.Controls.Add(this.radioIdentifyByMac);
      this.groupIdentifyMethod.Controls.Add(this.radioIdentifyByIp);
      this.groupIdentifyMethod.Location = new System.Drawing.Point(11, 235);
      this.groupIdentifyMethod.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
      this.groupIdentifyMethod.Name = @"groupIdentifyMethod";
      this.groupIdentifyMethod.Size = new System.Drawing.Size(699, 56);
      this.groupIdentifyMethod.TabIndex = 7;
      this.groupIdentifyMethod.TabStop = false;
      this.groupIdentifyMethod.Text = @"#";
      // 
      // radioIdentifyBySN
      // 
      this.radioIdentifyBySN.AutoSize = true;
      this.radioIdentifyBySN.Location = new System.Drawing.Point(220, 25);
      this.radioIdentifyBySN.Name = @"radioIdentifyBySN";
      this.radioIdentifyBySN.Size = new System.Drawing.Size(32, 17);
      this.radioIdentifyBySN.TabIndex = 2;
      this.radioIdentifyBySN.Text = @"#";
      this.radioIdentifyBySN.UseVisualStyleBackColor = true;
      // 
      // radioIdentifyByMac
      // 
      this.radioIdentifyByMac.AutoSize = true;
      this.radioIdentifyByMac.Location = new System.Drawing.Point(115, 25);
      this.radioIdentifyByMac.Name = @"radioIdentifyByMac";
      this.radioIdentifyByMac.Size = new System.Drawing.Size(32, 17);
      this.radioIdentifyByMac.TabIndex = 1;
      this.radioIdentifyByMac.Text = @"#";
      this.radioIdentifyByMac.UseVisualStyleBackColor = true;
      // 
      // radioIdentifyByIp
      // 
      this.radioIdentifyByIp.AutoSize = true;
      this.radioIdentifyByIp.Location = new System.Drawing.Point(23, 25);
      this.radioIdentifyByIp.Name = @"radioIdentifyByIp";
      this.radioIdentifyByIp.Size = new System.Drawing.Size(32, 17);
      this.radioIdentifyByIp.TabIndex = 0;
      this.radioIdentifyByIp.Text = @"#";
      this.radioIdentifyByIp.UseVisualStyleBackColor = true;
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(598, 299);
      this.btCancel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
      this.btCancel.Name = @"btCancel";
      this.btCancel.Size = new System.Drawing.Size(112, 26);
      this.btCancel.TabIndex = 9;
      this.btCancel.Text = @"#";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // btSelect
      // 
      this.btSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btSelect.Location = new System.Drawing.Point(480, 299);
      this.btSelect.Name = @"btSelect";
      this.btSelect.Size = new System.Drawing.Size(112, 26);
      this.btSelect.TabIndex = 8;
      this.btSelect.Text = @"#";
      this.btSelect.UseVisualStyleBackColor = true;
      this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
      // 
      // lbEmptyText
      // 
      this.lbEmptyText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbEmptyText.BackColor = System.Drawing.SystemColors.Window;
      this.lbEmptyText.Location = new System.Drawing.Point(18, 73);
      this.lbEmptyText.Name = @"lbEmptyText";
      this.lbEmptyText.Size = new System.Drawing.Size(684, 15);
      this.lbEmptyText.TabIndex = 5;
      this.lbEmptyText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lbEmptyText.Visible = false;
      // 
      // btTools
      // 
      this.btTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btTools.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btTools.Location = new System.Drawing.Point(620, 12);
      this.btTools.Name = @"btTools";
      this.btTools.Size = new System.Drawing.Size(90, 23);
      this.btTools.TabIndex = 3;
      this.btTools.Text = @"#";
      this.btTools.UseVisualStyleBackColor = true;
      this.btTools.Click += new System.EventHandler(this.btTools_Click);
      // 
      // groupFirewallIssueWarning
      // 
      this.groupFirewallIssueWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupFirewallIssueWarning.Controls.Add(this.lbFirewallWarning);
      this.groupFirewallIssueWarning.Controls.Add(pictureFirewallWarning);
      this.groupFirewallIssueWarning.Location = new System.Drawing.Point(11, 152);
      this.groupFirewallIssueWarning.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
      this.groupFirewallIssueWarning.Name = @"groupFirewallIssueWarning";
      this.groupFirewallIssueWarning.Size = new System.Drawing.Size(699, 72);
      this.groupFirewallIssueWarning.TabIndex = 6;
      this.groupFirewallIssueWarning.TabStop = false;
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // waitSpinner
      // 
      this.waitSpinner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.waitSpinner.Location = new System.Drawing.Point(495, 12);
      this.waitSpinner.Name = @"waitSpinner";
      this.waitSpinner.Size = new System.Drawing.Size(23, 23);
      this.waitSpinner.TabIndex = 1;
      // 
      // GigEDeviceManager
      // 
      this.AcceptButton = this.btSelect;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(722, 337);
      this.Controls.Add(this.lbEmptyText);
      this.Controls.Add(this.btSelect);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.groupIdentifyMethod);
      this.Controls.Add(this.btTools);
      this.Controls.Add(this.btRefresh);
      this.Controls.Add(this.lbListName);
      this.Controls.Add(this.listDevices);
      this.Controls.Add(this.groupFirewallIssueWarning);
      this.Controls.Add(this.waitSpinner);
      this.Icon = GenicamKit.UI.Properties.Resources.AvsIcon;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(460, 360);
      this.Name = @"GigEDeviceManager";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = @"#";
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.GigEDeviceManager_HelpButtonClicked);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.GigEDeviceManager_HelpRequested);
      ((System.ComponentModel.ISupportInitialize)(pictureFirewallWarning)).EndInit();
      this.groupIdentifyMethod.ResumeLayout(false);
      this.groupIdentifyMethod.PerformLayout();
      this.groupFirewallIssueWarning.ResumeLayout(false);
      this.groupFirewallIssueWarning.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
