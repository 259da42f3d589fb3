/*
 * Runs the training workflow against the deep learning service. PerformTraining checks the service
 * and the training data, deploys the configuration as XML and starts training through
 * ServerListener. The listener's events then drive the progress form, the stop decisions, solving
 * each element and handling errors. OnTrainingFinished stores the new model in a versioned
 * directory and updates the view. It then either reports scores for automatic training or lets the
 * user pick between models. The run state is shared across these handlers: errorLevel moves from
 * NonFatal to TrainingError to Fatal, while cancelReason and stopRequested carry a stop request
 * from the progress form to the service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using BravaRex;
using Common;
using ZENLEVIO.Forms;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public partial class DeepLearningController : IDisposable
	{
		/// <summary>
		/// The cast throws when the model is not a TrainingConfigWithObjects. A null from
		/// AddNewObject means nothing was added, so the view is not refreshed and the project is
		/// not marked modified.
		/// </summary>
		public void CreateNewObject(TrainingObjectData data, TrainingClass @class)
		{
			var c = (TrainingConfigWithObjects)model;
			var newObject = c.AddNewObject(CurrentElement, @class, data);
			if (newObject == null)
				return;

			currentObject = newObject;
			UpdateViewState();
			c.ShowObjectInEditor(CurrentElement, newObject);
			view.SelectObject(newObject);

			ProgramChanged();
		}

		/// <summary>
		/// An element passes only if the optional current filter and every entry in filters accept
		/// it. Checking stops at the first rejection, and with no filters at all every element
		/// passes.
		/// </summary>
		private bool FilterElements(IElement element)
		{
			if (currentFilter != null && !currentFilter(element))
				return false;

			foreach (var f in filters)
			{
				if (!f.Filter(element))
					return false;
			}

			return true;
		}

		/// <summary>
		/// A true result from CheckForInvalidImages blocks the start, just as an offline service
		/// does.
		/// </summary>
		internal bool BeforeTrainingStarted()
		{
			if (!CheckServiceOnline())
				return false;

			if (CheckForInvalidImages(null))
				return false;

			return true;
		}

		public void UpdateCurrentElementStatistics()
		{
			if (CurrentElement == null)
				return;
			view.ShowElementStatistics(model.GetElementStatistics(CurrentElement));
		}

		public void UpdateGeneralStatistics()
		{
			view.ShowGeneralStatistics(model.GetGeneralStatistics());
		}

		/// <summary>
		/// The filtered list is refreshed before the statistics, so the statistics views update
		/// after the element list.
		/// </summary>
		private void UpdateViewState()
		{
			UpdateFilteredElements();
			UpdateGeneralStatistics();
			UpdateCurrentElementStatistics();
		}

		private void SaveChangedLayer(Region region, TrainingElement element, TrainingClass trainingClass)
		{
			if (element == null)
				return;

			// Each training class has at most one marked region per element; the first match for
			// the class is reused.
			var mr = element.Regions.FirstOrDefault(r => r.Class == trainingClass);
			if (mr == null)
			{
				mr = new MarkedRegion();
				mr.Region = new Region(region.FrameWidth, region.FrameWidth, region.ToArray());
				mr.Class = trainingClass;
				element.Regions.Add(mr);
			}
			// Whether found or just created, the entry ends up holding the caller's region
			// instance.
			mr.Region = region;
		}

		private void ShowElementInEditor(TrainingElement element)
		{
			// Elements not in the model, including a null CurrentElement when the list holds no
			// null, are ignored without touching the view.
			if (model.Elements.IndexOf(element) == -1)
				return;
			try
			{
				view.BeginShowElement();
				model.BeforeElementChanged(element);

				var image = manager.LoadImage(element.FullPath, false);

				if (element.Valid)
				{
					// The preprocessed preview is only built for valid elements, and it is
					// disposed once the view has shown it.
					using (var preprocessedImage = model.CreatePreprocessedPreview(image))
						view.ShowPreprocessedImage(preprocessedImage);
				}
				view.ShowImage(image);
				var m = model;
				view.SetRoi(m.GetRoi(element));
				// Without a common ROI, each element has its own trained ROI. With one, only an
				// unsupervised config supplies it, and otherwise no trained ROI is set.
				if (!model.UsesCommonRoi)
					view.SetTrainedRoi(element.TrainedRoi);
				else if (m is UnsupervisedTrainingConfig unsupModel)
					view.SetTrainedRoi(unsupModel.TrainedRoi);

				view.SetAssociatedRois(m.GetAssociatedRois(element));
				view.ShowElementStatistics(m.GetElementStatistics(element));
				model.ShowElementInEditor(element);
			}
			finally
			{
				// EndShowElement runs in finally, so a failed image load still closes the
				// begin/end bracket on the view.
				view.EndShowElement();
			}
		}

		internal void StoreAutomaticResult(bool storeReports, bool storeModels, string modelsPath,
			string reportsPath)
		{
			// If the model export fails, the method returns early, so no report is written either.
			if (storeModels)
			{
				try
				{
					Directory.CreateDirectory(modelsPath);
					model.ExportProject(modelsPath);
				}
				catch
				{
					return;
				}
			}

			if (storeReports)
			{
				try
				{
					// The report is named after the last segment of modelsPath. For example, a
					// models path ending in run7 gives run7.html inside reportsPath.
					var fileName = Path.GetFileName(modelsPath);
					var reportPath = Path.Combine(reportsPath, fileName + ".html");
					Directory.CreateDirectory(reportsPath);
					// The token source is never cancelled, so the report always runs to
					// completion; any failure is swallowed.
					var cts =  new System.Threading.CancellationTokenSource();
					SaveTrainingReport(reportPath, null, cts.Token);
				}
				catch
				{
				}
			}
		}

		internal void InitAutomaticTraining(bool storeModels, bool storeReports, string modelsPath,
			string reportsPath)
		{
			automaticTraining.Enabled = true;
			automaticTraining.StoreModels = storeModels;
			automaticTraining.StoreReports = storeReports;
			automaticTraining.ModelsPath = modelsPath;
			automaticTraining.ReportsPath = reportsPath;
		}

		internal void DisableAutomaticTraining()
		{
			// Replacing the whole state object resets Enabled, IsFinished, both store flags and
			// both paths at once.
			automaticTraining = new AutomaticTrainingState();
		}

		private void ReportAutomaticTrainingProblem(string errorMessage)
		{
			view.ReportAutomaticTrainingProblem(errorMessage);
		}

		private void CancelAutomaticTraining(bool userCanceled)
		{
			view.CancelAutomaticTraining(userCanceled);
		}

		public Image LoadImage(string path)
		{
			return manager.LoadImage(path, true);
		}

		public void ProgramChanged()
		{
			// The modified flag and the view indicator are set together, so callers only need this
			// single call.
			projectModified = true;
			view.UpdateProjectChangesIndicator(true);
		}

		public IProgressbarDialog RequestProgressForm(string title, string msg, string description, bool marque)
		{
			return view.CreateProgressBarWindow(title, msg, description, marque);
		}

		public void UpdateUiAfterSolving()
		{
			if (CurrentElement != null)
			{
				// The heatmap for the current class is disposed right after it is shown.
				using (var image = model.GetHeatmap(CurrentElement, model.CurrentClassIndex))
				{
					ShowHeatmap(image);
				}
			}

			UpdateViewState();
			view.UpdateUiAfterSolving();
		}

		internal int? GetHeatmapIndex()
		{
			return view.GetVisibleHeatmapIndex();
		}

		private void CleanFilesAfterAbort(CloseEventArgs e)
		{
			// When the service saved a model even though training was aborted, the temporary copy
			// made before training is put back.
			if (e.NewModelSaved)
			{
				model.RestoreTrainedModelFromTemporaryCopy();
			}

			PreserveHeatmaps();
			model.ResetAllStatistics();
		}

		private void PreserveHeatmaps()
		{
			if (!Directory.Exists(model.HeatmapsDir))
				return;
			foreach (var f in Directory.EnumerateFiles(model.HeatmapsDir))
			{
				// Existing .bak files are skipped, so backups are not preserved a second time.
				if (f.EndsWith(".bak"))
					continue;
				model.PreservePreviousFile(f);
			}
		}

		private void WriteModelName(string modelName, bool skipCopy = false)
		{
			// The previous selector content is preserved first, unless skipCopy is set or no
			// selector file exists yet.
			if (File.Exists(model.ModelsSelectorFile) && !skipCopy)
			{
				model.PreservePreviousFile(model.ModelsSelectorFile);
			}
			File.WriteAllText(model.ModelsSelectorFile, modelName);
		}

		private void CopyFileIfExists(string source, string destination)
		{
			if (File.Exists(source))
			{
				File.Copy(source, destination, true);
			}
		}

		/// <summary>
		/// The steps run in a fixed order. The directory is named after the run timestamp, then the
		/// config, version index, model and results are written into it. Only then is the selector
		/// pointed at it, so the selector never names an incomplete directory.
		/// </summary>
		private void StoreModelAfterTraining(TrainingStatus status)
		{
			model.SetModelDirectory(status.Name);
			Directory.CreateDirectory(model.VersionedModelDirectory);

			model.ExportConfiguration(model.VersionedModelDirectory, "trained_config.xml");
			StoreVersionIndex(status);
			model.MoveModelToVersionedDirectory();
			ExportResultsToFile();

			WriteModelName(model.ModelDirectoryName);
		}

		private void StoreVersionIndex(TrainingStatus status)
		{
			// The version is one more than the highest existing version, or 1 when there are none.
			// For example, existing versions 1 and 3 give 4.
			int newModelVersion = 1;
			var allModels = model.GetModelsList(true);
			if (allModels.Any())
				newModelVersion = allModels.Max(m => m.Version) + 1;

			new ModelDescription
			{
				Name = model.ModelDirectoryName, 
				SaveDate = status.StartTime,
				GUID = status.GUID,
				Version = newModelVersion
			}
				.SerializeToFile(model.VersionedIndexFile);
			// Model details arrive from the service through PostTrainingModelInformationReceived
			// and may be absent.
			if (status.ModelDetails != null)
				File.WriteAllText(model.VersionedModelDataFile, status.ModelDetails);
		}

		private void PerformTraining(bool continueTraining)
		{
			// This flag is read later in ServerListenerOnTrainingStarted to open the progress form
			// in resume mode.
			resumeTrainingRequested = continueTraining;

			if (!CheckServiceOnline())
			{
				if (automaticTraining.Enabled)
				{
					view.ReportAutomaticTrainingProblem(Translator.Tr("Service is offline"));
					view.AutomaticTrainingFinished(0.0f, 0.0f, false, false);
				}
				return;
			}
			TrainingElement errorElement = null;
			// When a precondition fails on a specific element, that element is selected. The
			// filter is cleared first if the element is currently hidden.
			if (!model.CheckTrainingPreconditions(ref errorElement))
			{
				if (automaticTraining.Enabled)
				{
					view.AutomaticTrainingFinished(0.0f, 0.0f, false, false);
				}
				if (errorElement == null)
					return;

				if (!selectionManager.FilteredElements.Contains(errorElement))
					ViewOnChangeFilterRequested(null);
				selectionManager.CurrentElement = errorElement;

				return;
			}

			currentTrainingStatus = new TrainingStatus();
			currentTrainingStatus.PreviousName = model.ModelDirectoryName;
			// The name is a 16-digit timestamp with hundredths of a second. It later becomes the
			// versioned model directory name, and sorting by it orders models by age.
			currentTrainingStatus.Name = DateTime.Now.ToString("yyyyMMddHHmmssff");
			currentTrainingStatus.StartTime = DateTime.Now;
			currentTrainingStatus.IsContinue = continueTraining;
			currentTrainingStatus.GUID = Guid.Empty;

			view.UpdateFormBeforeTraining();

			XmlDocument document;
			try
			{
				document = model.Deploy();
				// A null document means deployment failed without an exception. The form is
				// restored exactly as in the catch block below.
				if (document == null)
				{
					view.UpdateFormAfterTraining();
					ShowElementInEditor(CurrentElement);

					if (automaticTraining.Enabled)
					{
						view.ReportAutomaticTrainingProblem(Translator.Tr("Unable to start training due to problems in deployment."));
						view.AutomaticTrainingFinished(0.0f, 0.0f, false, false);
					}
					return;
				}

				var xmlels = document.FirstChild as XmlElement;
				// When continuing, the root element gets a ResumeFrom node pointing at the
				// existing model file.
				if (continueTraining)
					xmlels.AddNode("ResumeFrom", model.ModelFile);
			}
			catch (Exception ex)
			{
				if (!automaticTraining.Enabled)
					ShowMessageBox(Translator.Tr("Unable to start training"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				view.UpdateFormAfterTraining();
				ShowElementInEditor(CurrentElement);

				if (automaticTraining.Enabled)
				{
					view.ReportAutomaticTrainingProblem(Translator.Tr("Unable to start training") + " " + ex.Message);
					view.AutomaticTrainingFinished(0.0f, 0.0f, false, false);
				}
				return;
			}

			ProgramChanged();
			// Until the service reports TrainingStarted, errors are treated as NonFatal and shown
			// as plain messages.
			errorLevel = ErrorLevel.NonFatal;
			model.ResetAllStatistics();
			UpdateViewState();

			// Backups are only created when none exist, so the oldest backup survives repeated
			// training runs.
			if (File.Exists(model.ModelsSelectorFile) && !File.Exists(model.ModelsSelectorFileBackup))
			{
				model.CreateBackupCopy(model.ModelsSelectorFile);
			}

			if (model.IsModelFound() && !File.Exists(model.ModelFileBackup))
				model.CreateBackupCopy(model.ModelFile);

			if (File.Exists(model.ModelFileCopy))
				File.Delete(model.ModelFileCopy);

			// The temporary copy is only made for interactive runs; CleanFilesAfterAbort restores
			// it after an abort.
			if (model.IsModelFound() && !automaticTraining.Enabled)
				model.MakeTrainedModelTemporaryCopy();

			ServerListener.StartTraining(model.ModelFile, document);
		}

		/// <summary>
		/// Each condition is checked on its own and can only set ShouldStop to true, never back to
		/// false. The iteration count equals the number of validation scores received.
		/// </summary>
		internal void ProgressForm_CheckStoppingConditions(CheckStoppingEventArgs args)
		{
			if (args.TrainingTime.TotalMinutes >= model.StoppingConditions.MaximumTimeInMinutes)
				args.ShouldStop = true;

			if (model.StoppingConditions.TargetValidationScore.HasValue
			    && model.CompareScores(args.ValidationScores.Last(), model.StoppingConditions.TargetValidationScore.Value) >= 0)
				args.ShouldStop = true;

			if (model.StoppingConditions.MaximumIterationCount.HasValue
			    && args.ValidationScores.Count >= model.StoppingConditions.MaximumIterationCount.Value)
				args.ShouldStop = true;

			if (model.StoppingConditions.MaximumIterationsWithoutImprovement.HasValue)
			{
				// Example with higher-is-better scores [0.5, 0.7, 0.6, 0.65]: the best is 0.7 at
				// index 1, so 4 - 1 - 1 = 2 iterations without improvement. A limit of 2 then
				// stops training. IndexOf finds the first occurrence, so ties count from the
				// earliest best.
				var bestScore = model.HigherScoreIsBetter ? args.ValidationScores.Max() : args.ValidationScores.Min();
				var countFromBestScore = args.ValidationScores.Count - 1 - args.ValidationScores.IndexOf(bestScore);
				if (countFromBestScore >= model.StoppingConditions.MaximumIterationsWithoutImprovement.Value)
					args.ShouldStop = true;
			}
		}

		private void StopRequested(StopReason reason)
		{
			// These flags are only passed to the service on the next progress message, in
			// ServerListenerOnProgressReceived.
			stopRequested = true;
			cancelReason = reason;
		}

		public void StartService()
		{
			if (!CheckServiceInstalled())
				return;

			var watch = new Stopwatch();
			watch.Start();

			ServerStatus status;
			using (var progress = view.CreateProgressBarWindow(Translator.Tr("Starting Deep Learning service"),
				Translator.Tr("Please wait until Deep Learning service is up and running."), "", true))
			{
				serviceHelper.StartService();
				progress.Finished += (s, args) =>
				{
					// The dialog closes once the status is readable and not Offline, or after 120
					// seconds. Because && binds tighter than ||, the timeout alone is enough.
					args.Finished = ServerListener.TryGetStatus(out var derrStatus)
					                && derrStatus != ServerStatus.Offline || watch.Elapsed.TotalSeconds > 120;
				};
				progress.ShowDialog();
			}

			status = GetServiceStatus();
			if (status == ServerStatus.Offline)
			{
				// An offline status only triggers the error message when the full 120-second wait
				// has passed.
				if (watch.Elapsed.TotalSeconds > 120)
				{
					ShowMessageBox(Translator.Tr("Could not connect to Deep Learning Service"),
						Translator.Tr("Please check if Deep Learning Service is installed properly."),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			if (status == ServerStatus.InvalidProtocolVersion)
			{
				ShowInvalidProtocolVersionMessage();
				return;
			}
		}

		public void SetServiceHelper(IServiceHelper helper)
		{
			serviceHelper = helper;
		}

		private void InitServerListener()
		{
			// Each handler subscribed here is removed in ReleaseServer. The view's synchronization
			// context is captured for later Post and Send calls before the listener starts.
			ServerListener.ServerStatusChanged += ServerListenerOnServerStatusChanged;
			ServerListener.Disconnected += ServerListenerOnDisconnected;
			ServerListener.TrainingStarted += ServerListenerOnTrainingStarted;
			ServerListener.TrainingFinished += ServerListenerOnTrainingFinished;
			ServerListener.ProgressReceived += ServerListenerOnProgressReceived;
			ServerListener.ElementSolved += ServerListenerOnElementSolved;
			ServerListener.ErrorOccurred += ServerListenerOnErrorOccurred;
			ServerListener.PostTrainingResolutionFinished += ServerListenerOnPostTrainingResolutionFinished;
			ServerListener.PreviousResultReceived += ServerListenerOnPreviousResultReceived;
			ServerListener.AskForReplaceModelRequested += ServerListenerOnAskForReplaceModelRequested;
			ServerListener.RunSolutionAfterTrainingRequested += ServerListenerOnRunSolutionAfterTrainingRequested;
			ServerListener.AdditionalPostTrainingDataReceived += ServerListenerOnAdditionalPostTrainingDataReceived;
			ServerListener.WelcomeMessageReceived += ServerListenerOnWelcomeMessageReceived;
			ServerListener.PostTrainingModelInformationReceived += ServerListenerPostTrainingModelInformationReceived;
			ServerListener.BeforePostTrainingDataSend += ServerListenerOnBeforePostTrainingDataSend;

			context = view.GetSynchronizationContext();
			ServerListener.Start(context);
		}

		private void ReleaseServer()
		{
			ServerListener.ServerStatusChanged -= ServerListenerOnServerStatusChanged;
			ServerListener.Disconnected -= ServerListenerOnDisconnected;
			ServerListener.TrainingStarted -= ServerListenerOnTrainingStarted;
			ServerListener.TrainingFinished -= ServerListenerOnTrainingFinished;
			ServerListener.ProgressReceived -= ServerListenerOnProgressReceived;
			ServerListener.ElementSolved -= ServerListenerOnElementSolved;
			ServerListener.ErrorOccurred -= ServerListenerOnErrorOccurred;
			ServerListener.PostTrainingResolutionFinished -= ServerListenerOnPostTrainingResolutionFinished;
			ServerListener.PreviousResultReceived -= ServerListenerOnPreviousResultReceived;
			ServerListener.AskForReplaceModelRequested -= ServerListenerOnAskForReplaceModelRequested;
			ServerListener.RunSolutionAfterTrainingRequested -= ServerListenerOnRunSolutionAfterTrainingRequested;
			ServerListener.AdditionalPostTrainingDataReceived -= ServerListenerOnAdditionalPostTrainingDataReceived;
			ServerListener.WelcomeMessageReceived -= ServerListenerOnWelcomeMessageReceived;
			ServerListener.PostTrainingModelInformationReceived -= ServerListenerPostTrainingModelInformationReceived;
			ServerListener.BeforePostTrainingDataSend -= ServerListenerOnBeforePostTrainingDataSend;
		}

		private void ServerListenerOnBeforePostTrainingDataSend(bool terminated)
		{
			// After an abort, heatmap values are not refreshed before post-training data is sent.
			if(cancelReason == StopReason.Abort)
				return;

			model.UpdateHeatmapValues();
		}

		private void ServerListenerPostTrainingModelInformationReceived(string modelInformation)
		{
			currentTrainingStatus.ModelDetails = modelInformation;
		}

		private void ServerListenerOnWelcomeMessageReceived(WelcomeMessage obj)
		{
			welcomeMessage = obj;
			view.ParseWelcomeMessage(obj);
		}

		private void ServerListenerOnPostTrainingResolutionFinished(bool gracefull)
		{
			// The marquee change is posted to the captured context rather than made directly.
			context.Post(d =>
			{
				progressForm?.SetMarque(true);
			}, null);

			try
			{
				model.PostTrainingSolutionFinished();
			}
			catch (Exception e)
			{
				// The failure is reposted to the context and routed through the regular error
				// handler, so it follows the current errorLevel.
				context.Post(d => { ServerListenerOnErrorOccurred( Translator.Tr("Error occurred during computing training scores. {0}", e.Message)); }, null);
			}
		}

		private void ServerListenerOnRunSolutionAfterTrainingRequested(CloseEventArgs args)
		{
			// Before the request is queued, step 1 of the 4 solution steps is announced with 0 of
			// all elements done.
			var solutionSteps = 4;
			var info =
				new ProgressInfo("training_classify", 1, solutionSteps) {Step = new Advancement(0, model.Elements.Count)};
			ServerListener.OnProgressReceived(new ProgressReceivedEventArgs {Progress = info, ResponseNeeded = false});

			model.BeforeSolutionAfterTraining();
			var request = new RunSolutionAfterTrainingRequest(ServerListener, model.Elements.ToList(),
				args.GracefulClosing, solutionSteps, model);
			// The request pulls per-element data through GetSolutionData as it works through the
			// list.
			request.RequestElementData += GetSolutionData;
			ServerListener.AddRequest(request);
		}

		private void ServerListenerOnElementSolved(ElementSolvedEventArgs args)
		{
			model.ElementSolutionFinished(args, imageSaverService);
			model.UpdateAfterSolving(new List<TrainingElement> {args.Element});
			ProgramChanged();
		}

		private void ServerListenerOnProgressReceived(ProgressReceivedEventArgs state)
		{
			// The stop flags are copied into every progress message. When the service waits for an
			// answer, STOP or OK is sent even if no progress form is open.
			state.CancelAfterTraining = stopRequested;
			state.CancelReason = cancelReason;
			if (state.ResponseNeeded)
				ServerListener.Send(stopRequested ? "STOP" : "OK");

			if (progressForm == null || progressForm.IsDisposed)
				return;

			try
			{
				progressForm?.SetProgress(state.Progress);
			}
			catch
			{
				// ignored
			}
		}

		private void ServerListenerOnTrainingStarted()
		{
			// Each run gets a fresh image saver and a fresh progress form. The previous instances
			// are disposed first.
			imageSaverService?.Dispose();
			imageSaverService = new AsyncImageSaver();
			cancelReason = StopReason.None;
			// From here on, errors belong to the running training and are shown on the progress
			// form where possible.
			errorLevel = ErrorLevel.TrainingError;
			stopRequested = false;
			progressForm?.Dispose();
			progressForm = view.CreateTrainingProgressForm(model.ScoreType, model.StoppingConditions.MaximumIterationCount, resumeTrainingRequested, automaticTraining.Enabled);
			progressForm.CheckStoppingConditions += ProgressForm_CheckStoppingConditions;
			progressForm.StopRequested += StopRequested;
			progressForm.Clear();
			progressForm.Start();
			progressForm.Show(view.CurrentTopForm);
			// Clearing the field on close makes the later null and IsDisposed checks skip the
			// form.
			progressForm.Closed += (sender, args) => { progressForm = null; };
		}

		private void ServerListenerOnErrorOccurred(string errorMessage)
		{
			// Only the three listed levels are handled; any other value does nothing.
			switch (errorLevel)
			{
				case ErrorLevel.Fatal:
					FatalErrorOccurred(errorMessage);
					break;

				case ErrorLevel.NonFatal:
				{
					if (!automaticTraining.Enabled)
					{
						ShowMessageBox(new MessageBoxParameters
						{
							Header = Translator.Tr("Error occurred"),
							Message = errorMessage,
							Icon = MessageBoxIcon.Error
						});
					}
					else
					{
						ReportAutomaticTrainingProblem(errorMessage);
					}

					view.UpdateFormAfterTraining();
					break;
				}

				case ErrorLevel.TrainingError:
				{
					if (!automaticTraining.Enabled)
					{
						if (progressForm != null && !progressForm.IsDisposed)
							progressForm.ShowError(errorMessage);
						else
							ShowMessageBox(Translator.Tr("Error occurred"), errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						ReportAutomaticTrainingProblem(errorMessage);
					}

					view.UpdateFormAfterTraining();
					break;
				}
			}
		}

		private void ServerListenerOnAskForReplaceModelRequested(RequestEventArgs args)
		{
			// Without a progress form, no answer is set and the args keep their default.
			if (progressForm == null)
				return;

			// The new model replaces the old one unless training was aborted.
			if (cancelReason == StopReason.Abort)
			{
				args.Answer = false;
			}
			else
			{
				args.Answer = true;
			}
		}

		private void ServerListenerOnPreviousResultReceived(ServerAnswerEventArgs e)
		{
			var scores = new List<float>();
			foreach (XmlNode c in e.Data.OwnerDocument.SelectNodes("/Information/Model/ValidationHistory/Validation/text()"))
			{
				// Validation values are parsed with the invariant culture, so a decimal point is
				// expected whatever the system locale.
				scores.Add(float.Parse(c.Value, CultureInfo.InvariantCulture));
			}

			// A clone of the whole document is stored, and modelDetailsEvent is signaled for
			// whoever waits on it.
			modelDetailsFromService = (XmlDocument) e.Data.OwnerDocument.Clone();
			modelDetailsEvent.Set();

			try
			{
				progressForm?.ParsePreviousResults(scores);
			}
			catch
			{
				// ignored
			}
		}

		private void ServerListenerOnTrainingFinished(CloseEventArgs e)
		{
			// In test mode the handler runs synchronously on the context. Otherwise a thread-pool
			// task makes the blocking Send, so the listener's own call returns at once.
			if (TestMode)
				context.Send(OnTrainingFinished, e);
			else
				Task.Run(() => context.Send(OnTrainingFinished, e));
		}

		private void OnTrainingFinished(CloseEventArgs e)
		{
			try
			{
				// The selector is read before StoreModelAfterTraining overwrites it. This is the
				// model that is offered for comparison later.
				var previousModel = "";
				if (File.Exists(model.ModelsSelectorFile))
				{
					previousModel = File.ReadAllText(model.ModelsSelectorFile);
				}

				// Any error from now on is treated as fatal.
				errorLevel = ErrorLevel.Fatal;

				if (progressForm != null && !progressForm.IsDisposed)
				{
					progressForm.FinishWork(e.GracefulClosing);
				}

				bool isAborted = cancelReason == StopReason.Abort;

				// A model is only stored when the service saved one and the run was not aborted.
				if (e.NewModelSaved && !isAborted)
				{
					try
					{
						model.UpdateAfterTraining();
						StoreModelAfterTraining(currentTrainingStatus);
						model.HeatmapVersion = 1;
					}
					catch (Exception ex)
					{
						ShowMessageBox(Translator.Tr("Could not compute training results"),
							Translator.Tr("Please restart the application.") + "\n\n" + ex.Message,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				view.UpdateFormAfterTraining();
				imageSaverService?.Dispose();
				imageSaverService = null;

				// Abort cleanup runs after the image saver is disposed and before the editor is
				// refreshed.
				if (isAborted)
				{
					CleanFilesAfterAbort(e);
					progressForm?.Close();
				}

				ShowElementInEditor(CurrentElement);
				UpdateViewState();

				if (File.Exists(model.ModelFileCopy))
					File.Delete(model.ModelFileCopy);

				if (automaticTraining.Enabled)
				{
					// When no new model was saved, both scores are reported as 0.
					float? scoreOverall = 0.0f;
					float? scoreTestSet = 0.0f;
					if (e.NewModelSaved)
					{
						// The overall score covers every element; the test score covers only
						// elements in the test set.
						scoreOverall = model.ComputeScore(element => true);
						scoreTestSet = model.ComputeScore(element => element.TypeOfSet == TypeOfSet.Test);
					}

					// The report runs on the thread pool, and IsFinished is set only after the
					// view has been notified.
					Task.Run(() =>
					{
						view.AutomaticTrainingFinished(scoreOverall, scoreTestSet, e.NewModelSaved, isAborted);
						automaticTraining.IsFinished = true;
					});
				}
				else
				{
					if (e.NewModelSaved && !isAborted)
					{
						progressForm?.Close();
						// Names are timestamps, so reverse name order puts the newest model first.
						var models = model.GetModelsList(false).Where(m => m.ModelExists)
							.OrderBy(m => m.Name).Reverse().ToList();
						if (models.Count > 1)
						{
							// The newest model is compared with the previously selected one, or
							// with the second newest when the previous one is not found.
							var modelsToCompare = new List<ModelDescription>
							{
								models.First(),
								models.FirstOrDefault(m => m.Name == previousModel) ?? models[1]
							};
							try
							{
								using (var w = view.CreateModelComparerForm())
								{
									w.SelectorMode = true;
									w.Models = modelsToCompare;
									if (w.ShowDialog(view.Form) == DialogResult.OK)
										StoreSelectedModel(w.SelectedModel);
								}
							}
							catch (Exception ex)
							{
								// If the comparison fails, the newest model stays selected and the
								// user is told why.
								StoreSelectedModel(model.ModelDirectoryName);
								ShowMessageBox(Translator.Tr("Unable to compare models"),
									Translator.Tr("Application cannot compare different models. The latest one was selected.") + "\n\n" + ex.Message,
									MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}

				// The models list is refreshed on every path that does not throw, whether the run
				// was automatic, interactive or aborted.
				view.UpdateModelsList(model.GetModelsList(false));
			}
			catch (Exception ex)
			{
				ShowMessageBox(Translator.Tr("Unknown error occurred"),
					Translator.Tr("Please restart the application.") + "\n\n" + ex.Message,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				view.UpdateFormAfterTraining();
			}
		}
	}
}
