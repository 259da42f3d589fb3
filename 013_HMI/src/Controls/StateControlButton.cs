/*
 * Gives the HMI a button that saves or loads application state to or from a file whose path is
 * resolved against a selectable base directory. The IStateManager arrives through
 * SetHMIServiceProvider and must be set before a click can work. On click, StateControlCommon
 * turns the configured path into a full, extension-bearing file name and keeps it inside the base
 * directory. Save first makes sure the target directory exists, and load first requires an
 * existing file. Every failure is reported in a message box rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using ZENLEVIO.Common;
using System.ComponentModel;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(System.Windows.Forms.Button))]
	[HMITranslatedDescription("Allows to save/load HMI application state to/from predefined file.")]
	class StateControlButton : System.Windows.Forms.Button, IServiceConsumer
	{
		public enum Mode
		{
			Load,
			Save
		}

		// ** Overrides

		protected override Size DefaultSize
		{
			get { return new Size(120, 28); }
		}

		// ** Methods

		public void SetHMIServiceProvider(IServiceProvider provider)
		{
			// Leaves manager null if the provider has no IStateManager; a later click then fails
			// in GetStateFileName and shows that error.
			this.manager = (IStateManager)provider.GetService(typeof(IStateManager));
		}

		// ** Properties

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue(Mode.Load)]
		public Mode ButtonMode
		{
			get { return buttonMode; }
			set { buttonMode = value; }
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue(StateControlRange.Global)]
		[HMIPortProperty(HMIPortDirection.None)]
		[HMITranslatedDescription("Defines if this state control button saves and restores state of all controls in application or only controls in same container.")]
		public StateControlRange ControlRange
		{
			get { return range; }
			set { range = value; }
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue(StateDirectoryLocation.ProjectDir)]
		[HMIPortProperty(HMIPortDirection.None)]
		[HMITranslatedDescription("Selects one of predefined location for base directory holding configuration files.")]
		public StateDirectoryLocation BaseDirectory
		{
			get { return baseDirectory; }
			set { baseDirectory = value; }
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue("")]
		[HMIPortProperty(HMIPortDirection.ReadWrite)]
		[HMITranslatedDescription("Path of configuration file to store/load configuration from, absolute or relative to base directory.")]
		public string FilePath
		{
			get { return filePath; }
			// Null becomes empty and surrounding spaces are dropped, so later checks see the same
			// string that is stored.
			set { filePath = (value ?? string.Empty).Trim(); }
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DefaultValue(false)]
		[HMIPortProperty(HMIPortDirection.None)]
		[HMITranslatedDescription("When set to true allows to create subdirectory (if not existing) for saving configuration file.")]
		public bool CreateSubdirectory
		{
			get { return createSubdirectory; }
			set { createSubdirectory = value; }
		}

		// ** Overrides

		protected override void OnClick(EventArgs e)
		{
			try {
				// A null manager, a blank or escaping path, or a missing base directory throws
				// here, before anything is saved or loaded.
				string fullPath = StateControlCommon.GetStateFileName(manager, baseDirectory, filePath);
				Control container;
				
				// Formula:
				// Load Range Global		-> manager.LoadState(fullPath)
				// Load Range InContainer	-> manager.LoadState(fullPath, Parent)
				// Save Range Global		-> manager.SaveState(fullPath)
				// Save Range InContainer	-> manager.SaveState(fullPath, Parent)

				if (this.range == StateControlRange.InContainer)
					container = this.Parent;
				else
					container = null;

				if (buttonMode == Mode.Save) {
					StateControlCommon.EnsureBaseDirExists(fullPath, createSubdirectory);
					manager.SaveState(fullPath, container);
				}
				else {
					// This early return also skips base.OnClick, so Click subscribers are not
					// raised when the file is missing.
					if (!File.Exists(fullPath)) {
						MessageBox.Show(TopLevelControl, Translator.Tr("Configuration file does not exist."), Translator.Tr("Load failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					manager.LoadState(fullPath, container);
				}
			}
			catch (Exception exc) {
				MessageBox.Show(TopLevelControl, exc.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Runs after a successful action or a reported exception, so Click handlers see the
			// state already saved or loaded.
			base.OnClick(e);
		}

		// ** Fields

		private Mode buttonMode = Mode.Load;
		/// <summary>
		/// These initializers match the DefaultValue attributes above, so a fresh button shows
		/// those values as unchanged.
		/// </summary>
		private StateDirectoryLocation baseDirectory = StateDirectoryLocation.ProjectDir;
		private string filePath = string.Empty;
		private bool createSubdirectory;
		private StateControlRange range;
		private IStateManager manager;
	}

	static class StateControlCommon
	{
		public const string StateFileExtension = ".avhconfig";


		/// <summary>
		/// Example: ProjectDir "C:\proj" with "sub\cfg" gives "C:\proj\sub\cfg.avhconfig", while
		/// "..\cfg" resolves to "C:\cfg" and is rejected. A rooted path is rejected unless the base
		/// is None. ArgumentExceptions are rewrapped with a translated prefix. The
		/// InvalidOperationException for an unavailable base directory passes through unwrapped.
		/// </summary>
		public static string GetStateFileName(IStateManager manager, StateDirectoryLocation baseDirectory, string filePath)
		{
			if (manager == null)
				throw new InvalidOperationException("HMI state manager is not initialized.");

			if (string.IsNullOrWhiteSpace(filePath))
				throw new ArgumentException(Translator.Tr("Empty file path specified."));

			string fullPath;
			try {
				filePath = filePath.Trim();

				if (filePath == "." || filePath == ".." || filePath.IndexOfAny(Path.GetInvalidPathChars())>=0)
					throw new ArgumentException(Translator.Tr("Path contains invalid characters."));

				if (baseDirectory == StateDirectoryLocation.None) {
					if (!Path.IsPathRooted(filePath))
						throw new ArgumentException(Translator.Tr("File path does not provide a full absolute path."));
					fullPath = Path.GetFullPath(filePath);
				}
				else {
					string baseDir = GetDirectory(manager, baseDirectory);
					if (string.IsNullOrWhiteSpace(baseDir))
						throw new InvalidOperationException("Configuration base directory is not available.");

					// The trailing separator makes the StartsWith test below match whole folder
					// names, so "C:\proj" cannot accept "C:\project2\x".
					if (baseDir[baseDir.Length-1] != Path.DirectorySeparatorChar)
						baseDir = baseDir + Path.DirectorySeparatorChar;

					baseDir = Path.GetFullPath(baseDir);
					fullPath = Path.GetFullPath(Path.Combine(baseDir, filePath));

					if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(filePath))
						throw new ArgumentException(Translator.Tr("Resulting file path must remain within base directory."));
				}
			}
			catch (ArgumentException exc) {
				throw new ArgumentException(string.Format("{0} {1}", Translator.Tr("Invalid file path specified."), exc.Message), exc);
			}

			// The comparison ignores case, so "cfg.AVHCONFIG" is kept and "cfg.txt" becomes
			// "cfg.txt.avhconfig".
			if (!string.Equals(Path.GetExtension(fullPath), StateFileExtension, StringComparison.OrdinalIgnoreCase))
				fullPath += StateFileExtension;

			return fullPath;
		}


		public static string GetDirectory(IStateManager manager, StateDirectoryLocation location)
		{
			string directory;
			switch (location) {
			case StateDirectoryLocation.None:
				directory = null;
				break;
			case StateDirectoryLocation.ProjectDir:
				directory = manager.ProjectDirectory;
				break;
			case StateDirectoryLocation.MyDocuments:
				directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				break;
			case StateDirectoryLocation.UserLocalSettings:
				directory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				break;
			default:
				directory = null;
				break;
			}
			// Returns null for None, unknown values, blank paths and folders that do not exist,
			// which GetStateFileName reports as unavailable.
			return string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory) ?
				null : directory;
		}


		/// <summary>
		/// With create false a missing folder throws DirectoryNotFoundException. Otherwise, a
		/// failure to create it is rethrown as IOException carrying the original message.
		/// </summary>
		public static void EnsureDirectoryExists(string dir, bool create)
		{
			if (!Directory.Exists(dir)) {
				if (!create)
					throw new DirectoryNotFoundException(string.Format(Translator.Tr("Configuration base directory \"{0}\" does not exist."), dir));

				try {
					Directory.CreateDirectory(dir);
				}
				catch (Exception exc) {
					throw new IOException(string.Format(Translator.Tr("Unable to create configuration base directory \"{0}\"."), dir) + " " + exc.Message, exc);
				}
			}
		}


		public static void EnsureBaseDirExists(string fileName, bool create)
		{
			// Works on the file's own folder, so subfolders named in FilePath are created only
			// when CreateSubdirectory allows it.
			EnsureDirectoryExists(Path.GetDirectoryName(fileName), create);
		}
	}
}
