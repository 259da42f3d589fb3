using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	/// <summary>
	/// Describes a directory structure with a configuration and a bunch of files
	/// This specific implementation is specific for DeepLearning Editor
	/// Some things may not be applicable for general use
	/// </summary>
	public abstract class DirectoryBasedConfig
	{
		[XmlIgnore]
		public static object FileLocker = new object();

		#region Properties

		[XmlIgnore]
		public string LocationDir { get; set; }

		[XmlIgnore]
		public string WorkingDir { get; set; }

		[XmlIgnore]
		public bool UpdateModificationTimeWhenRestoring { get; set; }

		[XmlIgnore]
		public string FullLocationDir => Path.GetFullPath(Path.Combine(WorkingDir ?? "", LocationDir));

		public const string PluginConfigurationFileName = "pluginconfig.xml";

		public string PluginConfigurationFile => Path.Combine(FullLocationDir, PluginConfigurationFileName);

		#endregion

		private static string BackupFilePath(string filePath)
		{
			// "a.xml" becomes "a.xml.bak", so stripping the last extension in OriginalFilePath
			// gives the original path back.
			return Path.ChangeExtension(filePath, Path.GetExtension(filePath) + ".bak");
		}

		private static string OriginalFilePath(string backupFilePath)
		{
			return Path.Combine(Path.GetDirectoryName(backupFilePath), Path.GetFileNameWithoutExtension(backupFilePath));
		}

		/// <summary>
		/// Creates a backup copy of a file
		/// </summary>
		/// <param name="filePath">a file to backup</param>
		public void CreateBackupCopy(string filePath)
		{
			lock (FileLocker)
				File.Copy(filePath, BackupFilePath(filePath), true);
		}

		/// <summary>
		/// Keeps only the first saved version: if a backup already exists, the current file is just
		/// deleted so the older backup survives for restoring.
		/// </summary>
		public void PreservePreviousFile(string filePath)
		{
			lock (FileLocker)
			{
				if (File.Exists(BackupFilePath(filePath)))
				{
					File.Delete(filePath);
				}
				else
				{
					if (File.Exists(filePath))
						File.Move(filePath, BackupFilePath(filePath));
				}
			}
		}

		/// <summary>
		/// Restores a previously created backup copy of a file.
		/// </summary>
		/// <param name="filePath">a file to restore</param>
		private void RestoreFromBackup(string filePath)
		{
			lock (FileLocker)
			{
				// The edited file is replaced by its backup; the backup is moved, so it no longer
				// exists afterwards.
				File.Delete(filePath);
				File.Move(BackupFilePath(filePath), filePath);
				if (UpdateModificationTimeWhenRestoring)
					File.SetLastWriteTime(filePath, DateTime.Now);
			}
		}

		[XmlIgnore]
		public IReadOnlyCollection<string> OriginalFileList => originalFileList.AsReadOnly();

		[XmlIgnore]
		private List<string> originalFileList;

		/// <summary>
		/// Creates a snapshot of target directory structure.
		/// </summary>
		private void CreateModelDirectorySnapshot()
		{
			originalFileList = Directory.EnumerateFiles(FullLocationDir, "*", SearchOption.AllDirectories).ToList();
		}

		/// <summary>
		/// Gets a list of files added to target directory after snapshot.
		/// </summary>
		/// <returns>A list of files added after snapshot.</returns>
		private List<string> GetAddedFiles()
		{
			var files = Directory.EnumerateFiles(FullLocationDir, "*", SearchOption.AllDirectories);
			// Before any snapshot there is nothing to compare against, so no file counts as added.
			return originalFileList == null ? new List<string>() : files.Except(originalFileList).ToList();
		}

		/// <summary>
		/// Restores a model configuration and backup copies after something has wrong when working on a model.
		/// Prepares a model directory for normal work.
		/// It restores all backup copies, removes all added files, removes empty directories and creates a snapshot of a directory.
		/// </summary>
		public virtual bool PrepareToOpen(bool reopening)
		{
			// Leftover .bak files mean the last session ended without closing properly, so its
			// state is rolled back before the snapshot is taken.
			if (Directory.EnumerateFiles(FullLocationDir, "*.bak", SearchOption.AllDirectories).Any())
				RestoreCopy();

			// create a snapshot of directory structure
			CreateModelDirectorySnapshot();

			bool hasChanges = false;
			// Cleanup runs only on first opening; each step runs even if an earlier one reported
			// changes.
			if (!reopening)
			{
				hasChanges |= CleanUnusedFiles();
				hasChanges |= CleanMissingFiles();
				hasChanges |= ValidateElementsBeforeOpen();
			}

			return hasChanges;
		}

		protected virtual bool ValidateElementsBeforeOpen()
		{
			return false;
		}

		/// <summary>
		/// Removes all backup copies.
		/// </summary>
		internal void RemoveCopy()
		{
			try
			{
				foreach (string file in Directory.EnumerateFiles(FullLocationDir, "*.bak", SearchOption.AllDirectories))
					File.Delete(file);
			}
			catch (Exception e)
			{
				this.ShowMessageBox(Translator.Tr("Could not remove file"), Translator.Tr("Application was unable to remove backup copy. It will be removed before next opening of this application.") + Environment.NewLine + e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Restores all backup copies, removes all files added to directory, remove unnecessary directories
		/// </summary>
		private void RestoreCopy()
		{
			// Backups are restored before added files are deleted, since restored files were in
			// the snapshot and are not treated as added.
			foreach (string file in Directory.EnumerateFiles(FullLocationDir, "*.bak", SearchOption.AllDirectories))
				RestoreFromBackup(OriginalFilePath(file));

			foreach (string file in GetAddedFiles())
				File.Delete(file);

			var modelsDirPath = Path.Combine(FullLocationDir, "models");

			if (!Directory.Exists(modelsDirPath))
				return;

			foreach (var modelDirPath in Directory.EnumerateDirectories(modelsDirPath))
			{
				// Only empty model folders directly under "models" are removed; nested empty
				// folders remain.
				if (!Directory.EnumerateFiles(modelDirPath).Any() && !Directory.EnumerateDirectories(modelDirPath).Any())
					Directory.Delete(modelDirPath);
			}
		}

		protected abstract IEnumerable<string> WhitelistedFiles();

		protected abstract DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon);

		protected abstract DialogResult ShowMessageBox(MessageBoxParameters parameters);

		protected abstract void SaveXmlConfiguration();

		/// <summary>
		/// Removes unused files and reports them to user
		/// </summary>
		private bool CleanUnusedFiles()
		{
			bool hasChanges = false;
			var unusedFileList = Directory.EnumerateFiles(FullLocationDir, "*", SearchOption.AllDirectories).Except(WhitelistedFiles()).ToList();

			if (unusedFileList.Any())
			{
				// Size is shown in whole megabytes, rounded down, so files under 1 MB in total
				// show as 0.
				int size = (int)(unusedFileList.Select(f => new FileInfo(f).Length).Sum() / 1024 / 1024);
				var filesString = String.Join(Environment.NewLine, unusedFileList);

				MessageBoxParameters parameters = new MessageBoxParameters();
				parameters.Header = Translator.Tr("Do you want to remove unused files?");
				parameters.Message = Translator.Tr("Unused files were found in directory. Usually these files are a result of unexpected closing of Deep Learning Editor and can be safely removed.") + Environment.NewLine +
										Translator.Tr("Files to be removed:") + " " + Translator.Tr("(total {0} MB in {1} files)", size, unusedFileList.Count) + Environment.NewLine +
										Environment.NewLine +
										filesString;
				parameters.Buttons = MessageBoxButtons.YesNo;
				parameters.Icon = MessageBoxIcon.Exclamation;
				parameters.CustomYesText = Translator.Tr("&Remove");
				parameters.CustomNoText = Translator.Tr("&Keep");
				DialogResult r = this.ShowMessageBox(parameters);
				if (r == DialogResult.Yes)
				{
					foreach (var file in unusedFileList)
						this.PreservePreviousFile(file);
					hasChanges = true;
				}
			}

			return hasChanges;
		}

		protected virtual bool CleanMissingFiles()
		{
			return false;
		}

		/// <summary>
		/// Prepares to close a dl editor
		/// </summary>
		/// <param name="result">DialogResult.OK - simply saves changes and removes backup copies.
		/// DialogResult.Cancel and DialogResult.Abort - restores previous version of a model configuration.</param>
		internal virtual void PrepareToClose(DialogResult result)
		{
			if (result == DialogResult.OK)
			{
				SaveXmlConfiguration();
			}
			else if (result == DialogResult.Cancel || result == DialogResult.Abort)
			{
				RestoreCopy();
			}

			// Backups are removed after either outcome; after OK this makes the saved state final.
			RemoveCopy();
		}
	}
}
