/*
 * File picker built on the shared picker base. The button opens an OpenFileDialog configured with
 * the filter, the initial directory and the current file. The chosen file is trimmed, with an
 * empty result turned into null, then stored, shown and announced through FileChanged. The File
 * property does the same for paths set from code, raising the event only on an actual change. The
 * path is also exposed as a boolean source (true when set) and as a string source, whose
 * ValueChanged events both alias FileChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(OpenFileDialog))]
	[HMITranslatedDescription("Selects a single file in a local file system by its path.")]
	public class FilePicker : BaseFilesystemPicker, IBooleanSourceControl, IValueSourceControl
	{
		string path;
		string filter = string.Empty;
		string initialDirectory = string.Empty;
		OpenFileDialog fileDialog;

		[HMIPortProperty(HMIPortDirection.Event)]
		[Category("Property Changed")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		public event EventHandler FileChanged;

		protected override void OnBrowseClick()
		{
			// Lazily create dialog.
			if (fileDialog == null)
			{
				fileDialog = new OpenFileDialog();
			}
			// The filter and starting location are reapplied on every open, so the latest property
			// values are used.
			fileDialog.Filter = filter;
			fileDialog.InitialDirectory = TryGetFullPath(initialDirectory);
			// Pre-fills the dialog with the absolute form of the current file, or with an empty
			// string when there is none or it cannot be resolved.
			fileDialog.FileName = TryGetFullPath(path);
			if (fileDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
			{
				// Confirming always stores the file and raises FileChanged, even when the same
				// file is chosen again.
				path = fileDialog.FileName.Trim();
				if (path == string.Empty)
				{
					path = null;
				}
				PathText = path;
				OnFileChanged();
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue("")]
		[HMITranslatedDescription("Specifies the file name filter string, which determines the choices that appear in the file types box in the dialog box, specified as list separated by vertical lines with two elements per file type (e.g. \"Text files|*.txt|All files|*.*\").")]
		public string Filter
		{
			get
			{
				return filter;
			}
			set
			{
				// Lazily create dialog.
				if (fileDialog == null)
				{
					fileDialog = new OpenFileDialog();
				}
				// The dialog's setter checks the string first. A malformed filter throws here
				// before filter is assigned, so the previous filter stays. The stored value is
				// what the dialog reports back.
				fileDialog.Filter = value;
				filter = fileDialog.Filter;
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue("")]
		[HMITranslatedDescription("Specifies the directory path that the file dialog box will start file browse when activated.")]
		[GarmetraType("Directory")]
		public string InitialDirectory
		{
			get
			{
				return initialDirectory;
			}
			set
			{
				// Null is stored as empty and the value is trimmed. Whether the directory exists
				// is not checked here.
				initialDirectory = (value ?? string.Empty).Trim();
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Data")]
		[GarmetraType("File", IsNillable = true)]
		[DefaultValue(null)]
		[HMIPortProperty(HMIPortDirection.Get)]
		[HMIStatePort()]
		[HMITranslatedDescription("Path to a file selected in the control.")]
		public string File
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
				// Compared after trimming, so padding alone never raises FileChanged.
				if (path != value)
				{
					path = value;
					PathText = path;
					OnFileChanged();
				}
			}
		}

		void OnFileChanged()
		{
			if (FileChanged != null)
			{
				FileChanged(this, EventArgs.Empty);
			}
		}

		event EventHandler IBooleanSourceControl.ValueChanged
		{
			add
			{
				// Handlers go straight onto FileChanged, so subscribers through either interface
				// receive every file change.
				FileChanged += value;
			}
			remove
			{
				FileChanged -= value;
			}
		}

		event EventHandler IValueSourceControl.ValueChanged
		{
			add
			{
				FileChanged += value;
			}
			remove
			{
				FileChanged -= value;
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
