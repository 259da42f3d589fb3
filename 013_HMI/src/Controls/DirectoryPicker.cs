/*
 * Directory picker built on the shared picker base. The button opens a folder browser seeded with
 * the current path. The chosen path is trimmed, with an empty result turned into null, then
 * stored, shown and announced through DirectoryChanged. The Directory property does the same for
 * paths set from code, but raises the event only on an actual change. The path is also exposed as
 * a boolean source (true when a path is set) and as a string source. Both interfaces' ValueChanged
 * events are aliases of DirectoryChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using HMI;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(FolderBrowserDialog))]
	[HMITranslatedDescription("Selects a single directory in a local file system by its path.")]
	public class DirectoryPicker : BaseFilesystemPicker, IBooleanSourceControl, IValueSourceControl
	{
		string path;
		TallaRo.FolderBrowserDialog folderDialog;

		[HMIPortProperty(HMIPortDirection.Output)]
		[Category("Property Changed")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		public event EventHandler DirectoryChanged;

		protected override void OnBrowseClick()
		{
			// Lazily create dialog.
			if (folderDialog == null)
			{
				folderDialog = new TallaRo.FolderBrowserDialog();
			}
			// Seeds the dialog with the absolute form of the path, or with an empty string when
			// there is no usable path.
			folderDialog.SelectedPath = TryGetFullPath(path);
			if (folderDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
			{
				// Confirming the dialog always stores the path and raises the event, even when the
				// same directory is picked again.
				path = folderDialog.SelectedPath.Trim();
				if (path == string.Empty)
				{
					path = null;
				}
				PathText = path;
				OnDirectoryChanged();
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Data")]
		[DefaultValue(null)]
		[GarmetraType("Directory", IsNillable = true)]
		[HMIPortProperty(HMIPortDirection.Get)]
		[HMIStatePort()]
		[HMITranslatedDescription("Path to a directory selected in the control.")]
		public string Directory
		{
			get
			{
				return path;
			}
			set
			{
				if (value != null)
				{
					value = value.Trim();
				}
				// Values are compared after trimming, so setting " C:\x " when "C:\x" is stored
				// raises nothing. An empty string stays empty here instead of becoming null, and
				// the boolean value still reports false for it.
				if (path != value)
				{
					path = value;
					PathText = path;
					OnDirectoryChanged();
				}
			}
		}

		void OnDirectoryChanged()
		{
			if (DirectoryChanged != null)
			{
				DirectoryChanged(this, EventArgs.Empty);
			}
		}

		event EventHandler IBooleanSourceControl.ValueChanged
		{
			add
			{
				// Handlers go straight onto DirectoryChanged, so one subscription through either
				// interface receives every directory change.
				DirectoryChanged += value;
			}
			remove
			{
				DirectoryChanged -= value;
			}
		}

		event EventHandler IValueSourceControl.ValueChanged
		{
			add
			{
				DirectoryChanged += value;
			}
			remove
			{
				DirectoryChanged -= value;
			}
		}

		bool IBooleanSourceControl.GetValue()
		{
			return !string.IsNullOrEmpty(path);
		}

		string IValueSourceControl.GetValue()
		{
			return path ?? string.Empty;
		}
	}
}
