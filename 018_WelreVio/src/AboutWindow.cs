/*
 * Builds an About dialog whose controls are created in InitializeComponent and then resized,
 * filled and relabelled by the constructor. The constructor sizes the tab control and the bottom
 * panel from the splash control's base size passed through HighDPIHelper.Rescale, fills the
 * used-libraries list from the static table, and adds one addon row when a registry path is found.
 * Callers then push data through Version, PluginFiles, AddFilter, PopulateHMIControlsInfo and
 * AppendFilesList. Files are only queued and are read when the Application Files tab is selected.
 * The files, filters, plugins and libraries lists share one image list; filter images are cached
 * so each instance is added once.
 */
using TallaRo;
using TallaRo.Controls;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static ZENLEVIO.Common.Translator;

namespace WelreVio {
	/// <summary>About window showing version info, application files, filters, plugins, HMI controls, used libraries and addons.</summary>
	public partial class AboutWindow : Form {
		/// <summary>List of libraries used in the application/filters</summary>
		public static readonly string[][] UsedLibraries = new[] {
			new[]{"Boost library", "1.74.0"},
			new[]{"BoringSSL library", "??"},
			new[]{"Ceres Solver library", "1.14.0"},
			new[]{"CadLib library", "2.1"},
			new[]{"CLI11 library", "1.9.0"},
			new[]{"CryptoPP library", "8.4.0"},
            new[]{"libcurl library", "7.69.1"},
            new[]{"Eigen library", "3.3.7"},
            new[]{"FlatBuffers library", "1.12.0"},
            new[]{"fmt library", "7.1.3"},
			new[]{"JSON for Modern C++ library", "3.7.3"},
			new[]{"\"libc++\" LLVM C++ Standard Library", "10.0.0"},
			new[]{"\"libc++abi\" LLVM C++ Standard Library Support", "10.0.0"},
		    new[]{"libexif C EXIF library", "0.6.21"},
            new[]{"libiconv library", "1.16"},
            new[]{"libjpeg library", "9.2"},
		    new[]{"libpng library", "1.6.37"},
			new[]{"LIBSVM library", "3.24"},
            new[]{"LibTIFF library", "4.1.0"},
			new[]{"OpenCL", "1.2"},
			new[]{"OpenCV library", "4.5.1"},
            new[]{"OpenMP support library", "10.0.0"},
			new[]{"pugixml library", "1.7.0"},
			new[]{"rang library", "3.1.0"},
            new[]{"serial-port by Terraneo Federico", "1.02"},
			new[]{"simpleini library", "4.17"},
            new[]{"zlib library", "1.2.11"},
			new[]{"ZXing C++ library", "??"},
			new[]{"RapidXml library", "1.13"},
			new[]{"CodeMeter", "7.0"},
			new[]{"Point Grey camera SDK", "??"},
			new[]{"Basler camera SDK", "??"},
			new[]{"XIMEA camera SDK", "??"},
			new[]{"Islander theme", "??"},
			new[]{"vswhere", "2.6.7"},
			new[]{"FFmpeg", "??"},
			new[]{"Turbo colormap", "??"},
			new[]{"jQuery", "??"},
			new[]{"MathJax", "2.2"},
			new[]{"ScintillaNET Control", "3.6.3"},
			new[]{"NewtonsoftJson", "12.0.3"},
			new[]{"HowardHinnant/date library", "97246a6"},
			new[]{"Tensorflow", "1.14.0"},
			new[]{"Python", "3.6"},
			new[]{"Keras", "2.2.4"},
			new[]{"cx_freeze", "5.0.2"},
			new[]{"NumPy", "1.16.2+mkl"},
			new[]{"SciPy", "1.3.1"},
			new[]{"Pillow", "??"},
			new[]{"matterport/Mask_RCNN", "??"},
			new[]{"HDF5 (Hierarchical Data Format 5) Software Library and Utilities", " 1.10.4"},
			new[]{"h5py", "3.1.0"},
			new[]{"NVIDIA CUDA Toolkit", "??"},
			new[]{"NVIDIA cuDNN Library", "??"},
			new[]{"INTEL Deep Neural Network Library (DNNL)", "1.6.3"},
			new[]{"CUB", "1.8.0"},
			new[]{"Microsoft .NET Framework", "4.6.2"},
			new[]{"Microsoft Visual C++ 2015-2019 Redistributable", "14.28.29325"},
			new[]{"Intel(R) C++ Redistributables", "2020.4.311"},
			new[]{"classification_models", "0.1"},
			new[]{"albumentations", "0.4.5"},
			new[]{"efficientnet", "1.0.0"},
			new[]{"PyCryptodome", "3.7.3"},
			new[]{"scikit-learn", "0.21.3"},
			new[]{"opencv-python", "4.5.1"},
			new[]{"x86cpu", "0.4" },
			new[]{"Font Roboto Mono", ""},
			new[]{"Fonts Noto Sans, Noto Sans SC, Noto Sans KR, Noto Sans TC, Noto Sans JP", ""},
		};

		/// <summary>Constructor</summary>
		public AboutWindow() {
			// Must run first: every control resized or filled below is created here, and the
			// designer sizes it sets are then overwritten.
			InitializeComponent();
			splash.Size = HighDPIHelper.Rescale(splash.BaseSplashSize);
			// Width is the rescaled splash width plus the horizontal margin; height also adds
			// ItemSize.Height so the tab headers sit above a page as tall as the splash.
			documentContainer1.Size = new Size(HighDPIHelper.Rescale(splash.BaseSplashSize.Width) + documentContainer1.Margin.Horizontal,
				HighDPIHelper.Rescale(splash.BaseSplashSize.Height) + documentContainer1.Margin.Vertical + documentContainer1.ItemSize.Height);
			// The button panel starts right at the tab control's bottom edge, and the client area
			// at 526 is sized to cover both, replacing the designer's fixed client size.
			clientPanel1.Location = new Point(0, documentContainer1.Height);
			clientPanel1.Size = new Size(documentContainer1.Width, HighDPIHelper.Rescale(40));
			ClientSize = new Size(documentContainer1.Width, documentContainer1.Height + clientPanel1.Height);

			// splash:
			var editionType = SplashControl.EditionType.Studio;
			// studio general info tab:
			splash.SetVersionInfo("Studio", "5.1", editionType);
      
			// After clearing, the keyed images "library", "exec" and "plugin" take indices 0, 1
			// and 2, so filter images added later by addFilterImage start at index 3.
			imageList.Images.Clear();
			imageList.Images.Add("library", WelreVio.Properties.Resources.library);
			imageList.Images.Add("exec", WelreVio.Properties.Resources.exe);
			imageList.Images.Add("plugin", WelreVio.Properties.Resources.plugin);
			imageList.ImageSize = HighDPIHelper.Rescale(new Size(16, 16));

			// Designer widths are unscaled, so each column width is passed through
			// HighDPIHelper.Rescale here.
			columnHeaderTitle.Width = HighDPIHelper.Rescale(280);
			columnHeaderFileVersion.Width = HighDPIHelper.Rescale(100);
			columnHeaderAssemblyVersion.Width = HighDPIHelper.Rescale(140);
			columnHeader5.Width = HighDPIHelper.Rescale(260);
			columnHeader6.Width = HighDPIHelper.Rescale(100);
			columnHeader1.Width = HighDPIHelper.Rescale(260);
			columnHeader2.Width = HighDPIHelper.Rescale(100);
			columnHeader7.Width = HighDPIHelper.Rescale(260);
			columnHeader8.Width = HighDPIHelper.Rescale(100);
			columnHeader3.Width = HighDPIHelper.Rescale(260);
			columnHeader9.Width = HighDPIHelper.Rescale(260);
			columnHeader10.Width = HighDPIHelper.Rescale(100);
			columnHeader11.Width = HighDPIHelper.Rescale(260);
			columnHeader12.Width = HighDPIHelper.Rescale(100);
			columnHeader13.Width = HighDPIHelper.Rescale(260);
			columnHeader14.Width = HighDPIHelper.Rescale(100);

			// The General Info tab is shown first, which keeps the Application Files tab, and the
			// file reading it triggers, from loading at startup.
			documentContainer1.SelectedTab = tabbedDocument1;

			// used libraries tab:
			foreach (var library in UsedLibraries)
				librariesListView.Items.Add(new ListViewItem(library));

			// addons tab:
			if (!string.IsNullOrEmpty(DeepLearningLocator.GetPathFromRegistry())) {
				// Stays empty when the filters file is missing or reading it throws; the empty
				// catch lets the dialog still open and the row still be added.
				string addonVersion = "";
				try {
					var filtersPath = DeepLearningLocator.GetDeepLearningFiltersPath();
					if (File.Exists(filtersPath)) {
						var info = System.Diagnostics.FileVersionInfo.GetVersionInfo(filtersPath);
						if (info != null)
							addonVersion = info.FileVersion;
					}
				}
				catch
				{ }
				// Two cells, matching the Addon Name and Version columns of addonsListView.
				var row = new[] { Tr("Deep Learning Addon"), addonVersion };
				addonsListView.Items.Add(new ListViewItem(row));
			}

			// Runs after all other setup and overwrites the designer's captions, including the
			// window title and the Used libraries tab caption.
			Retranslate();
		}

		/// <summary>Program version to be displayed in the versionTextBox</summary>
		public string Version {
			set {
				// Write-only; a value of "5.1.2" is shown as the Tr("Version") text followed by ":
				// 5.1.2".
				versionTextBox.Text = Tr("Version") + ": " + value;
			}
		}

		/// <summary>
		/// Initializes files list tab using the provided sequence.
		/// </summary>
		/// <param name="files">Full paths of files shodul appear on the files list.</param>
		public void AppendFilesList(IEnumerable<string> files) {
			// Only queues the paths; nothing is read until the Application Files tab is selected.
			// Repeated calls accumulate, and a path queued twice is listed twice.
			filesToBeListed.AddRange(files);
		}

		/// <summary>
		/// Initializes files list tab using the provided sequence.
		/// </summary>
		/// <param name="files">Full paths of files shodul appear on the files list.</param>
		void AppendFilesListImpl(IEnumerable<string> files) {
			// Shows a wait cursor while version data is read; 635 restores it. Every per-file
			// exception is caught, so control always reaches the restore.
			Cursor = Cursors.WaitCursor;
			var items = new List<ListViewItem>();
			// Loaded assemblies are taken once, so each file is compared against the same set.
			var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var filePath in files) {
				string fileTitle = Path.GetFileName(filePath);
				string fileVersion = String.Empty;
				string assemblyVersion = String.Empty;
				try {
					// Throws when the file cannot be read; the outer catch then skips that file
					// and it gets no row.
					System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);
					if (info != null)
						fileVersion = info.FileVersion;
					Assembly assembly = null;
					// Linear search for a loaded assembly whose Location equals the path, ignoring
					// case. Dynamic assemblies are skipped because they have no location, and the
					// inner catch keeps one failing assembly from ending the search.
					for(int a = 0; a < loadedAssemblies.Length; a++) {
						try {
							if (!loadedAssemblies[a].IsDynamic) 
								if (String.Equals(filePath, loadedAssemblies[a].Location, StringComparison.CurrentCultureIgnoreCase)) {
									assembly = loadedAssemblies[a];
									break;
								}
						} catch (Exception)
						{ }
					}
					// When the file is not loaded in this process, the Loaded Assembly Version
					// cell stays empty.
					if (assembly != null)
                      assemblyVersion = assembly.GetName().Version.ToString();
					// Every file row uses the "library" image, whatever the file type.
					var item = new ListViewItem(fileTitle, "library");
					item.SubItems.Add(fileVersion);
					item.SubItems.Add(assemblyVersion);
					items.Add(item);
				} 
				catch (Exception)
				{ }
			}
			// Rows are added in one AddRange call rather than one Add per file.
			filesListView.Items.AddRange(items.ToArray());
			Cursor = DefaultCursor;
		}

		/// <summary>
		/// Adds plugin files with their versions to the plugins list.
		/// </summary>
		public Dictionary<string,string> PluginFiles {
			set {
				if (value != null) {
					foreach (var filePath in value.Keys) {
						// The dictionary key is shown in the first column and its value becomes
						// the version cell.
						var item = new ListViewItem(filePath, 0);
						var versionSubItem = new ListViewItem.ListViewSubItem(item, value[filePath]);
						item.SubItems.Add(versionSubItem);
						item.ImageKey = "plugin";
						pluginsListView.Items.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Image does not override Equals, so the cache matches by instance: the same Image object
		/// reuses its index, while an equal-looking copy is added again.
		/// </summary>
		Dictionary<Image, int> filterImagesCache = new Dictionary<Image, int>();
		List<string> filesToBeListed = new List<string>();
		/// <summary>
		/// Adds a filter to the filters list.
		/// </summary>
		/// <param name="fullName">Full filter name, eg. ApiNamespace::SubnamspaceName::FilterName</param>
		/// <param name="image">Filter image</param>
		public void AddFilter(string fullName, Image image) {
			var item = new ListViewItem(fullName);
			if (image != null) 
				item.ImageIndex = addFilterImage(image);				
			filtersListView.Items.Add(item);
		}

		/// <summary>
		/// With the three keyed images present, a first image gets index 3 and a second distinct
		/// image gets 4. Passing the first image again returns 3 without adding anything.
		/// </summary>
		private int addFilterImage(Image image) {
			if (filterImagesCache.TryGetValue(image, out var key)) return key;
			var lastIndex = imageList.Images.Count;
			imageList.Images.Add(image);
			filterImagesCache.Add(image, lastIndex);
			return lastIndex;
		}

		/// <summary> 
		/// Populates HMI controls tab (not visible in tool mode) using the provided list of control types.
		/// </summary>
		/// <param name="controlTypes">HMI controls types</param>
		public void PopulateHMIControlsInfo(IEnumerable<Type> controlTypes) {
			// Replaces the placeholder label with a list view built at runtime. This list has its
			// own image list, separate from the shared one, so its indices start at 0.
			tabbedDocumentHMIControls.SuspendLayout();
			lbEmptyHMITab.Visible = false;
			var listView = new DoubleBufferedListView {
				FullRowSelect = true,
				GridLines = true,
				View = View.Details,
				ImeMode = ImeMode.NoControl,
				Dock = DockStyle.Fill
			};
			listView.SuspendLayout();
			listView.Columns.Add(Tr("Control name"), HighDPIHelper.Rescale(220));
			listView.Columns.Add(Tr("Provider module"), HighDPIHelper.Rescale(150));
			listView.Columns.Add(Tr("Version"), HighDPIHelper.Rescale(100));
			listView.ColumnWidthChanged += filesListView_ColumnWidthChanged;
			var imageList = new ImageList();
			listView.SmallImageList = imageList;
			foreach (var type in controlTypes) {
				var item = new ListViewItem(type.Name);
				item.SubItems.Add(type.Module.Name);
				// Version comes from the declaring assembly's name, so all controls in one
				// assembly show the same version.
				item.SubItems.Add(type.Assembly.GetName().Version.ToString());
				// Reads the type's ToolboxBitmapAttribute; types without one get a row with no
				// icon.
				var toolboxAttribute = System.ComponentModel.TypeDescriptor.GetAttributes(type)[typeof(System.Drawing.ToolboxBitmapAttribute)] as System.Drawing.ToolboxBitmapAttribute;
				if (toolboxAttribute != null) {
					imageList.Images.Add(toolboxAttribute.GetImage(type));
					item.ImageIndex = imageList.Images.Count - 1;
				}
				listView.Items.Add(item);
			}
			// Removes the hidden placeholder label, and any list view from an earlier call, before
			// adding the new list.
			tabbedDocumentHMIControls.Controls.Clear();
			tabbedDocumentHMIControls.Controls.Add(listView);
			listView.ResumeLayout();
			tabbedDocumentHMIControls.ResumeLayout();
		}

		/// <summary>
		/// Stretches column 0 to fill the width the other columns leave. Example at scale 1: client
		/// width 632, minus 8 gives 624; minus columns of 100 and 140 leaves 384, which becomes
		/// column 0's width.
		/// </summary>
		private void filesListView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e) {
			var listView = sender as ListView;
			if (listView == null) return;
			var availableWidth = listView.ClientSize.Width;
			availableWidth -= HighDPIHelper.Rescale(8); // account for scrollbar
			for (var i = 1; i < listView.Columns.Count; ++i) {
				availableWidth -= listView.Columns[i].Width;
				// If the other columns already use up the space, column 0 is left unchanged.
				if (availableWidth < 1) {
					break;
				}
			}
			// Setting column 0 raises ColumnWidthChanged again; the inequality test ends that
			// repeat, because the second pass computes the same width.
			if (listView.Columns.Count > 0 && availableWidth > 0 && listView.Columns[0].Width != availableWidth)
				listView.Columns[0].Width = availableWidth;
		}

		void listView_KeyDown(object sender, KeyEventArgs e) {
			var listView = sender as ListView;
			if (listView == null) return;
			// Copies only on Ctrl+C with at least one selected row.
			if (listView.SelectedItems.Count > 0 && (e.KeyCode == Keys.C) && (e.Control)) {
				var content = new List<string>();
				foreach (var item in listView.SelectedItems) {
					foreach (var subItem in ((ListViewItem)item).SubItems) {
						// Empty cells are dropped, and each copied cell is followed by " | ": a
						// row with "a.dll", "1.0" and an empty cell becomes "a.dll | 1.0 | " and
						// then a newline.
						if (!string.IsNullOrEmpty(((ListViewItem.ListViewSubItem)subItem).Text))
							content.Add(((ListViewItem.ListViewSubItem)subItem).Text + " | ");
					}
					content.Add("\n");
				}
				try {
					Clipboard.SetText(string.Concat(content.ToArray()));
				}
				catch (Exception ex) 
				{
					// A clipboard failure is reported in a message box instead of escaping the key
					// handler.
					ZENLEVIO.Forms.MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void AboutWindow_Shown(object sender, EventArgs e) {
      // Puts focus on the read-only version box when the dialog opens.
      versionTextBox.Focus();
		}

		private void DocumentContainer1_SelectedIndexChanged(object sender, EventArgs e) {
			// Fills the files tab on the first visit after files were queued. Clearing the queue
			// keeps later tab switches from listing the same files again.
			if (documentContainer1.SelectedTab == tabbedDocument2 && filesToBeListed.Any()) {
				AppendFilesListImpl(filesToBeListed);
				filesToBeListed.Clear();
			}
		}

		/// <summary>
		/// Each caption is passed through Tr and reassigned, replacing the designer's text.
		/// </summary>
		private void Retranslate() {
			okButton.Text = Tr("OK");
			// File tab:
			columnHeaderTitle.Text = Tr("File Name");
			columnHeaderFileVersion.Text = Tr("File Version");
			columnHeaderAssemblyVersion.Text = Tr("Loaded Assembly Version");

			columnHeader5.Text = Tr("File Name");
			columnHeader6.Text = Tr("Version");

			// Plugins tab:
			columnHeader1.Text = Tr("File Name");
			columnHeader2.Text = Tr("Version");

			columnHeader7.Text = Tr("File Name");
			columnHeader8.Text = Tr("Version");

			// Filters tab:
			columnHeader3.Text = Tr("Filter Name");

			columnHeader9.Text = Tr("File Name");
			columnHeader10.Text = Tr("Version");

			//  Main Window
			tabbedDocument1.Text = Tr("General Info");
			tabbedDocument2.Text = Tr("Application Files");
			tabbedDocument4.Text = Tr("Filters");
			tabbedDocument3.Text = Tr("Plugins");
			tabbedDocumentHMIControls.Text = Tr("HMI Controls");
			lbEmptyHMITab.Text = Tr("HMI subsystem not initialized");
			// Used libs:
			tabbedDocument6.Text = Tr("Used dependencies");
			// Addon:
			tabbedDocument7.Text = Tr("Addons");
			

			// Used libraries and add-ons tabs:
			columnHeader11.Text = Tr("Name");
			columnHeader12.Text = Tr("Version");
            columnHeader13.Text = Tr("Addon Name");
			columnHeader14.Text = Tr("Version");

			// The product name is fixed; only the "About" part goes through Tr.
			Text = "WelreVio " + " - " + Tr("About");
		}
  }
}
