/*
 * Wraps one loaded project so callers can check whether it needs an update, run the update and
 * optionally write a report. The constructor subscribes to the global log and then loads the
 * project; a failed load leaves the project null. The state properties and Update then treat a
 * null project as not loaded, or as corrupted. Update delegates to the project and hands its data
 * transfers to GenerateLog, which writes "<name>.update.log" into the output directory.
 * TestProjectVersion classifies a project file without creating an updater.
 */
using TallaRo;
using WelreVio.Repository;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

// The update program (036 Program.cs) is built as its own exe and subscribes to the update progress.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WelreVio.BackwardCompatibility")]

namespace WelreVio.BackwardCompatibility
{
	public class ProgramUpdater
	{
		private AVSProject project;

		/// <summary>
		/// Forwards handlers to the loaded project; when loading failed, added handlers are dropped
		/// and never raised.
		/// </summary>
		internal event ProgressChangedEventHandler UpdateProgressChanged
		{
			add
			{
				if (project != null)
				{
					project.UpdateProgressChanged += value;
				}
			}
			remove
			{
				if (project != null)
				{
					project.UpdateProgressChanged -= value;
				}
			}
		}

		public bool IsUpdateNeeded
		{
			get { return project != null && project.RequiresUpdate; }
		}

		public bool IsCorrupted
		{
			get { return project == null || project.IsCorrupted; }
		}

		public bool IsLoaded
		{
			get { return project != null; }
		}

		List<string> logMessages;
		/// <param name="outputDirectory">If not null, updated program will be saved in this directory, otherwise it will be saved in project's directory.</param>
		public ProgramUpdater(string projectPath, IRepository repository, string outputDirectory)
		{
			this.logMessages = new List<string>();

			// Subscribes before the load below, so matching warnings raised during loading are
			// collected too; only warnings starting with "In version" are kept, for the log's
			// closing section.
			Log.Instance.ItemAdded += (sender, item) =>
			{
				if (item.LogItem.Level == LogLevel.Warning && item.LogItem.Message != null && item.LogItem.Message.StartsWith("In version", StringComparison.InvariantCultureIgnoreCase))
				{
					this.logMessages.Add(item.LogItem.Message);
				}
			};

			try
			{
				project = AVSProject.GetAVSProject(projectPath, repository, outputDirectory);
			}
			catch
			{
				project = null;
			}
		}

		public static ProjectCondition TestProjectVersion(string path)
		{
			// Loads without a repository or output directory; load exceptions are not caught here
			// and reach the caller.
			AVSProject loadedProject = AVSProject.GetAVSProject(path, null, null);

			// Lite edition cannot be converted to PRO,
			// Some filters used in lite may not be available in the PRO edition.
			foreach (string edition in new string[] { "Lite" })
			{
				// Compares case-insensitively, so "LITE" also throws InvalidEditionException
				// instead of returning a condition.
				if (loadedProject.Edition.ToLower() == edition.ToLower())
				{
					throw new InvalidEditionException(Translator.Tr("This project was created in {0} edition, it cannot be loaded in the current edition.", edition));
				}
			}

			try
			{
				if (Directory.Exists(loadedProject.OutputDirectory))
				{
					// Without the recursive flag Directory.Delete removes only an empty directory;
					// a non-empty one throws and the result is Unknown.
					Directory.Delete(loadedProject.OutputDirectory);
				}
			}
			catch
			{
				return ProjectCondition.Unknown;
			}

			// Checked before RequiresUpdate, so a newer project is reported as FromFuture whatever
			// its update flags say.
			if (loadedProject.IsFromFuture)
			{
				return ProjectCondition.FromFuture;
			}

			if (loadedProject.RequiresUpdate)
			{
				if (loadedProject.CanBeUpdated)
				{
					return ProjectCondition.Updatable;
				}

				if (loadedProject.HasAnyOutdatedDataFiles)
				{
					return ProjectCondition.OutdatedDataFiles;
				}

				return ProjectCondition.Incompatible;
			}

			return ProjectCondition.UpToDate;
		}

		public bool Update(bool generateLog)
		{
			if (IsCorrupted)
			{
				throw new UpgradeException("Cannot update corrupted project.");
			}

			Dictionary<AVData, string> transfers;
			// GenerateLog below runs whether or not the update succeeded, so failures are logged
			// too.
			bool updated = project.Update(out transfers);

			if (generateLog)
			{
				GenerateLog(updated, transfers);
			}

			return updated;
		}

		private void GenerateLog(bool updateResult, Dictionary<AVData, string> transfers)
		{
			if (project != null)
			{
				string[] files;
				try
				{
					// Listed before the log file is opened. A listing failure gives an empty
					// array, which also leaves out the transfers section.
					files = Directory.GetFiles(project.OutputDirectory, "*.*", SearchOption.TopDirectoryOnly);
				}
				catch
				{
					files = new string[0];
				}
				using (StreamWriter writer = new StreamWriter(Path.Combine(project.OutputDirectory, string.Format("{0}.update.log", project.Name))))
				{
					writer.WriteLine(string.Format("Update log generated at {0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString()));
					writer.WriteLine(string.Format("Project name: {0}", project.Name));
					writer.WriteLine(string.Format("Project version: {0}", project.Version));
					writer.WriteLine(string.Format("Update result: {0}", updateResult ? "SUCCEEDED" : "FAILED"));
					writer.WriteLine();
					writer.WriteLine("Project files before update:");
					writer.WriteLine("--------------------------------------------------------------------------------");
					// Each column is right-aligned in 30 characters; longer names push the next
					// column along instead of being cut.
					writer.WriteLine(string.Format("{0,30}{1,30}", "File", "Type"));
					writer.WriteLine("--------------------------------------------------------------------------------");
					writer.WriteLine(string.Format("{0,30}{1,30}", Path.GetFileName(project.ProjectFilePath), "Project File"));
					foreach (ProjectFile file in project.GetProjectFiles())
					{
						writer.WriteLine(string.Format("{0,30}{1,30}", file.RelativePath, file.Caption));
					}
					writer.WriteLine("--------------------------------------------------------------------------------");

					if (transfers != null && transfers.Count > 0 && files.Length > 0)
					{
						writer.WriteLine();
						writer.WriteLine();
						writer.WriteLine();
						writer.WriteLine("Data transfers:");

						foreach (var transfer in transfers)
						{
							writer.WriteLine(string.Format("{0,30} ({1})\t->\t{2,30} ({3})",
															Path.GetFileName(transfer.Key.Path), transfer.Key.DataType,
															Path.GetFileName(files.FirstOrDefault(f => f.Contains(transfer.Value))), transfer.Key.HolderDataType));
						}
						writer.WriteLine("--------------------------------------------------------------------------------");
					}

					if (this.logMessages.Count > 0)
					{
						writer.WriteLine();
						writer.WriteLine();
						foreach (var message in this.logMessages)
						{
							writer.WriteLine(message);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null, not an empty list, when no project was loaded.
		/// </summary>
		public IList<string> GetProjectFiles()
		{
			if (project == null)
			{
				return null;
			}

			List<string> files = new List<string>();
			foreach (ProjectFile file in project.GetProjectFiles())
			{
				files.Add(file.RelativePath);
			}

			return files;
		}
	}
}
