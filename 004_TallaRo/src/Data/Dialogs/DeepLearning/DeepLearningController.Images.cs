/*
 * Imports images into the training configuration and exports them, each on a named worker thread
 * while the UI thread shows a modal progress dialog. In both, the worker and the dialog share a
 * percent counter, a cancel event and a finished event, and the caller joins the thread before
 * reading the worker's results. The file also handles model events for removed elements and for
 * added, removed or renamed classes. It routes message boxes through the view, runs auto-marking
 * on the selected elements, imports masks and saves HTML training reports. Most paths end by
 * calling ProgramChanged and refreshing statistics or the view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Reports;
using WelreVio;
using BravaRex;
using ZENLEVIO.Forms;
using ThumbnailManager;
using System.ComponentModel;
using System.Drawing;
using TallaRo.GridSearch;
using Newtonsoft.Json;
using System.Xml;
using Image = BravaRex.Image;
using Region = BravaRex.Region;
using Size = System.Drawing.Size;
using Path = System.IO.Path;
using IOException = System.IO.IOException;
using NaturalSortComparer = WelreVio.Controls.NaturalSortComparer;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public partial class DeepLearningController : IDisposable
	{
        /// <summary>
        /// Returns only the elements actually added, including phony copies created for allowed
        /// duplicates. The input sequence is enumerated several times (Count, OrderBy and the final
        /// disposal loop), so it must yield the same items each time.
        /// </summary>
        public List<TrainingElement> AddImages(IEnumerable<IImageWithElementData> imagesWithAssociatedData, bool autoMarkAllowed)
		{
			// When images are copied, the destination directory has to exist before the worker
			// starts writing into it.
			if (model.CopyImagesToConfigDir)
			{
				Directory.CreateDirectory(model.SourceImagesDir);
			}

			// These locals are written by the worker and read only after Join, which makes the
			// worker's writes visible to this thread.
			bool anyElementAdded = false;
			bool anyElementChanged = false;
			List<string> errors = new List<string>();
			List<string> warnings = new List<string>();
			IProgressbarDialog progressBarWindow = null;
			ManualResetEventSlim cancelEvent = new ManualResetEventSlim();
			ManualResetEventSlim finishedEvent = new ManualResetEventSlim();
			int percentDone = 0;

			int pathsCount = imagesWithAssociatedData.Count();
			// A single image shows no dialog, so the caller just blocks at Join until the worker
			// ends.
			if (pathsCount > 1)
			{
				progressBarWindow = RequestProgressForm(Translator.Tr("Deep Learning Editor"), Translator.Tr("Loading images"), "", false);

				progressBarWindow.Progress += (sender) =>
				{
					// The bar shows one step ahead. For example, with 4 images and percentDone 0
					// it shows 25, and with 3 done it shows 100. Math.Min keeps the final count of
					// 4, which gives 125, at 100.
					return Math.Min(100, (percentDone + 1) * 100 / pathsCount);
				};
				// The dialog learns it may close only once the worker has set finishedEvent.
				progressBarWindow.Finished += (object sender, FinishedEventHandlerArgs args) => { args.Finished = finishedEvent.IsSet; };
				// Cancel only raises the flag, so the worker stops after the image it is currently
				// importing.
				progressBarWindow.TryCancel += (object sender, CancelEventHandlerArgs args) => { cancelEvent.Set(); args.Canceled = true; };
			}
			List<TrainingElement> addedElements = new List<TrainingElement>();
			bool copyImages = model.CopyImagesToConfigDir;
			Thread importImagesThread = new Thread(delegate ()
			{
				List<string> newUniqueFilenames = null;
				NaturalSortComparer naturalSortComparer = new NaturalSortComparer(true);
				// Natural ordering puts "img2.png" before "img10.png", and this sorted order is
				// used both for unique names and for import.
				List<IImageWithElementData> imagesWithAssociatedDataSorted =
                	imagesWithAssociatedData.OrderBy(img => Path.GetFileName(img.ImagePath), naturalSortComparer).ToList();

				if (copyImages)
				{
					// The unique names come from the sorted list, so position i in
					// newUniqueFilenames matches the i-th sorted image.
					newUniqueFilenames = MakeUniqueFilenames(imagesWithAssociatedDataSorted.Select(j => j.ImagePath));
				}
				// The thumbnail loader is paused while images are imported. It is resumed again
				// after the loop, including after a cancel.
				thumbnailsLoader.Pause();

                int i = 0;
				foreach (IImageWithElementData imageWithAssociatedData in imagesWithAssociatedDataSorted)
				{
					string imageFileName;
					if (copyImages)
					{
						imageFileName = newUniqueFilenames[i];
					}
					else
					{
						imageFileName = imageWithAssociatedData.ImagePath;
					}
					// i advances before the try, so names stay aligned with images even when an
					// import throws.
					i++;
					try
					{
						TrainingElement trainingElement;
						bool hashCollision;
						model.ImportImage(imageWithAssociatedData.ImagePath, copyImages, imageFileName, out trainingElement, out hashCollision);
						// Element data is imported even when the image is a duplicate. The return
						// value tells whether the existing element changed, and it feeds the
						// "(masks were updated)" note.
						bool elementChanged = model.ImportElementData(trainingElement, imageWithAssociatedData, hashCollision, ref errors, ref warnings, ref anyElementChanged);

						if (hashCollision)
						{
							// With duplicates allowed, a phony element gets its own copy of the
							// data, imported with hashCollision false, and counts as added.
							if (model.DuplicatedImagesAllowed)
                            {
								if (trainingElement != null)
                                {
									TrainingElement phonyElement = model.CreatePhonyElement(trainingElement, null);
									model.ImportElementData(phonyElement, imageWithAssociatedData, false, ref errors, ref warnings,
									    ref anyElementChanged);
									addedElements.Add(phonyElement);
									anyElementAdded = true;
								}
                            }
							else
							{
								string errorMsg = Path.GetFileName(imageWithAssociatedData.ImagePath) + ": " + Translator.Tr("Exactly same image is already loaded");
								if (elementChanged)
								{
									errorMsg += " " + Translator.Tr("(masks were updated)");
								}
								errors.Add(errorMsg);
							}
						}
						else
						{
							// A genuinely new image counts as both added and changed.
							anyElementAdded = true;
							anyElementChanged = true;
							addedElements.Add(trainingElement);
						}
					}
					catch (IOException e)
					{
						errors.Add(Path.GetFileName(imageWithAssociatedData.ImagePath) + ": " + e.Message);
						errors.Add(Translator.Tr("Loading images was stopped due to unrecoverable errors."));
						// An IOException is treated as unrecoverable: the loop stops after this
						// image. Other exceptions only record the message and move on.
						cancelEvent.Set();
					}
					catch (Exception e)
					{
						errors.Add(Path.GetFileName(imageWithAssociatedData.ImagePath) + ": " + e.Message);
					}
					// The check runs after each image, whether it succeeded or failed, so a cancel
					// takes effect between images.
					if (cancelEvent.IsSet)
					{
						break;
					}
					// Interlocked is used because the UI thread reads percentDone in the Progress
					// handler.
					Interlocked.Add(ref percentDone, 1);
				}
				// This runs after the foreach ends, including after a break caused by a cancel.
				thumbnailsLoader.Resume();
				// The event is set last, so the dialog closes only after the thumbnail loader has
				// resumed.
				finishedEvent.Set();
			}){Name = "ImportImagesThread"};
			importImagesThread.Start();
			if (progressBarWindow != null)
			{
				// ShowDialog blocks this thread modally until the dialog sees finishedEvent.
				progressBarWindow.ShowDialog();
			}

			// After Join, addedElements, errors and the flags are final and safe to read.
			importImagesThread.Join();
			if (progressBarWindow != null)
			{
				progressBarWindow.Dispose();
			}
			cancelEvent.Dispose();
			finishedEvent.Dispose();
			
			if (anyElementAdded)
			{
				// The filtered list is refreshed first, so the membership test below sees the new
				// elements.
				selectionManager.UpdateFilteredElements(false);
				// If no added element is in filtered elements, unfilter first.
				if (addedElements.Any(i => !this.FilteredElements.Contains(i)))
				{
					ViewOnChangeFilterRequested(null);
				}
				// Selecting the added elements matters to auto-marking, because AutoMark works on
				// selectionManager.SelectedElements.
				selectionManager.SelectMultipleElements(addedElements);
				if (autoMarkAllowed)
				{
					MaybeAskForAutoLabel();
				}
				model.OnElementsAdded(addedElements);
				view.OnConfigParametersChanged();
			}

			if (anyElementChanged)
			{
				ProgramChanged();
			}

			if (errors.Any())
			{
				// Warnings are folded into the error box. A separate warning box appears only when
				// there are no errors.
				errors.AddRange(warnings);
				ShowMessageBox(
					Translator.Tr("Could not import all images"),
					string.Join(Environment.NewLine, errors),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
			}
			else if (warnings.Any())
			{
				ShowMessageBox(
					Translator.Tr("Warnings occurred while importing images"),
					string.Join(Environment.NewLine, warnings),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
				);
			}

			// Every input item is disposed, including ones skipped after a cancel, so callers must
			// not use them after this call.
			foreach (var imageWithAssociatedData in imagesWithAssociatedData)
			{
				imageWithAssociatedData.Dispose();
			}

			return addedElements;
		}

		/// <summary>
		/// Asks only when a trained model exists, advanced auto-mark options already have defaults
		/// (where used) and the server is online; otherwise it returns silently. A Yes answer runs
		/// AutoMark without the setup step.
		/// </summary>
		private void MaybeAskForAutoLabel()
		{
			if (!model.IsModelFound())
			{
				return;
			}

			if (model.UsesAdvancedAutoMarkOptions && model.DefaultAutoMarkingOptions == null)
			{
				return;
			}

			if (ServerListener.Status != ServerStatus.Online)
			{
				return;
			}

			var trainingClassesNames = model.TrainedClasses.Select(s => s.Name);
			var currentClassesNames = model.Classes.Select(s => s.Name);
			var messageBoxIcon = MessageBoxIcon.Question;
			var messageBoxText = Translator.Tr("Do you want to perform auto marking on newly added images?");
			// SequenceEqual is order-sensitive, so renaming or reordering classes since training
			// triggers the warning. Both unsupervised modes skip this check.
			if (model.Mode != TrainingMode.Unsupervised &&
				model.Mode != TrainingMode.Unsupervised2 &&
				!trainingClassesNames.SequenceEqual(currentClassesNames))
			{
				messageBoxIcon = MessageBoxIcon.Warning;
				messageBoxText += Environment.NewLine;
				messageBoxText += Environment.NewLine;
				messageBoxText += Translator.Tr("Notice: Model configuration has changed since the last training and results of auto marking may be incorrect. Please review results.");
			}

			MessageBoxParameters parameters = new MessageBoxParameters
			{
				Header = Translator.Tr("Auto mark images?"),
				Message = messageBoxText,
				Buttons = MessageBoxButtons.YesNo,
				Icon = messageBoxIcon
			};

			if (ShowMessageBox(parameters) == DialogResult.Yes)
			{
				AutoMark(false);
			}
		}

		/// <summary>
		/// Uses the same thread and dialog handshake as AddImages, but the dialog is always shown.
		/// Nothing is exported if any of the given elements is invalid.
		/// </summary>
		private void ExportImages(List<TrainingElement> elements, string destinationDirectory, bool removeHash)
		{
			if (CheckForInvalidImages(elements))
			{
				return;
			}

			List<string> errors = new List<string>();
			IProgressbarDialog progressBarWindow = null;
			ManualResetEventSlim cancelEvent = new ManualResetEventSlim();
			ManualResetEventSlim finishedEvent = new ManualResetEventSlim();
			int percentDone = 0;
			progressBarWindow = RequestProgressForm(Translator.Tr("Deep Learning Editor"), Translator.Tr("Exporting images"), "", false);
			progressBarWindow.Progress += delegate { return percentDone; };
			progressBarWindow.Finished += (object sender, FinishedEventHandlerArgs args) => { args.Finished = finishedEvent.IsSet; };
			progressBarWindow.TryCancel += (object sender, CancelEventHandlerArgs args) => { cancelEvent.Set(); args.Canceled = true; };

			Thread importImagesThread = new Thread(delegate ()
			{
				for (int i = 0; i < elements.Count; ++i)
				{
					TrainingElement element = elements[i];
					try
					{
						model.ExportElement(destinationDirectory, element, removeHash);
					}
					catch (Exception e)
					{
						// A failed element is only recorded, and the export continues with the
						// next one.
						errors.Add(Path.GetFileName(element.FileName) + ": " + e.Message);
					}
					if (cancelEvent.IsSet)
					{
						break;
					}
					// The value is a direct percentage: with 3 elements it goes 33, 66, 100. An
					// empty list never enters the loop, so there is no division by zero.
					Interlocked.Exchange(ref percentDone, (i + 1) * 100 / elements.Count);
				}
				finishedEvent.Set();
			}){Name = "ExportImagesThread"};

			importImagesThread.Start();
			if (progressBarWindow != null)
			{
				progressBarWindow.ShowDialog();
			}
			importImagesThread.Join();
			if (progressBarWindow != null)
			{
				progressBarWindow.Dispose();
			}
			cancelEvent.Dispose();
			finishedEvent.Dispose();

			if (errors.Any())
			{
				ShowMessageBox(
					Translator.Tr("Could not export all images"),
					string.Join(Environment.NewLine, errors),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
					);
			}
		}

		/// <summary>
		/// Thumbnails are keyed by full path, so each removed element's thumbnail is dropped by
		/// that path before the filter, statistics and view refresh.
		/// </summary>
		private void ModelOnElementsRemoved(List<TrainingElement> elementsRemoved)
		{
			foreach (TrainingElement element in elementsRemoved)
			{
				thumbnailsLoader.Remove(element.FullPath);
			}
			
			ProgramChanged();
			UpdateFilteredElements();
			UpdateGeneralStatistics();
			view.OnConfigParametersChanged();
		}
		
		/// <summary>
		/// The view is notified before and after the editor switches elements, bracketing the
		/// change.
		/// </summary>
		internal void OnCurrentElementChanged(IElement element)
		{
			view.OnBeforeElementChanged();
			ShowElementInEditor(element as TrainingElement);
			view.OnElementChanged();
		}

		/// <summary>
		/// A change of selected class redraws the editor only in supervised mode.
		/// </summary>
		private void ModelOnSelectedClassChanged(TrainingClass trainingClass)
		{
			if (model.Mode == TrainingMode.Supervised)
			{
				ShowElementInEditor(CurrentElement);
			}
		}

		private void ModelOnClassAdded(TrainingClass trainingClass)
		{
			ProgramChanged();
			UpdateCurrentElementStatistics();
			UpdateGeneralStatistics();
		}

		private void ModelOnClassRemoved()
		{
			ProgramChanged();
			UpdateCurrentElementStatistics();
			UpdateGeneralStatistics();
		}

		private void ModelOnClassRenamed()
		{
			ProgramChanged();
			UpdateCurrentElementStatistics();
			UpdateGeneralStatistics();
		}
		
		public DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// This overload picks an owner and title, but the overload it calls sets both again.
			IWin32Window window = view.Form?.Visible ?? false ? view.Form : ownerWindow;
			MessageBoxParameters parameters = new MessageBoxParameters
			{
				Owner = window,
				Title = Translator.Tr("Deep Learning Editor"),
				Header = header,
				Message = message,
				Buttons = buttons,
				Icon = icon
			};
			return ShowMessageBox(parameters);
		}
		
		public DialogResult ShowMessageBox(MessageBoxParameters parameters)
		{
			// Any Owner or Title the caller put in parameters is replaced. The owner is the editor
			// form while it is visible, otherwise ownerWindow.
			parameters.Owner = view.Form?.Visible ?? false ? view.Form : ownerWindow;
			parameters.Title = Translator.Tr("Deep Learning Editor");
			return view.ShowMessageBox(parameters);
		}

		public void UpdateAlgorithmSpecificSettings()
		{
			view.ShowAlgorithmSpecificSettings(model.GetAlgorithmSpecificSettings());
		}

		public void ShowHeatmap(Image heatmap)
		{
			view.SetHeatmap(heatmap);
		}

		public void ShowMarkedRegions(List<MarkedRegion> elementRegions, MarkedRegion currentLayer)
		{
			view.ShowRegionLayers(elementRegions, currentLayer);
		}
        
        public void SetRegion(MarkedRegion currentLayer)
        {
            view.SetRegion(currentLayer);
        }
		
		public TrainingObject GetCurrentObject()
		{
			return currentObject;
		}
		
		/// <summary>
		/// Passing notifyView false updates currentObject without calling back into the view.
		/// </summary>
		public void SelectObject(ObjectMask maskObject, bool notifyView = true)
		{
			currentObject = maskObject;
			if (notifyView)
			{
				view.SelectObject(currentObject);
			}
		}

		public void Save()
		{
			// The project is saved by running the close path with OK, and then it is reopened; the
			// modified flag is cleared in between.
			model.PrepareToClose(DialogResult.OK);
			ClearProjectModifiedFlag();
			model.PrepareToOpen(true);
		}

		public void ClearProjectModifiedFlag()
		{
			projectModified = false;
			view.UpdateProjectChangesIndicator(projectModified);
		}
		
		public void ImportImageMaskFromFile(string maskPath, TrainingClass trainingClass, TrainingElement element)
		{
			Region maskRegion = ImageHelpers.ImportMaskFromFile(maskPath);
			ImportImageMask(trainingClass, element, maskRegion);
		}
		
		public void ImportImageMask(TrainingClass trainingClass, TrainingElement element, Region maskRegion)
		{
			// The mask frame must match the image size exactly, otherwise an ArgumentException
			// with both sizes is thrown.
			if (element.ImageSize != new Size(maskRegion.FrameWidth, maskRegion.FrameHeight))
			{
				throw new ArgumentException(Translator.Tr("Mask size ({0}x{1}) is different from the image size ({2}x{3})", maskRegion.FrameWidth, maskRegion.FrameHeight, element.ImageSize.Width, element.ImageSize.Height));
			}

			if (model.Mode == TrainingMode.Supervised)
			{
				// Create a mask object with a copy of the region
				SaveChangedLayer(new Region(maskRegion), element, trainingClass);
			}
			else if (model.Mode == TrainingMode.InstanceSegmentation)
			{
				// Only supervised and instance segmentation modes accept masks; any other mode
				// throws InvalidOperationException. The caller's maskRegion is only copied here,
				// never disposed.
				var iSegModel = model as InstanceSegmentationTrainingConfig;
				// ReSharper disable once PossibleNullReferenceException
				var data = new ObjectMaskData { Region = new Region(maskRegion) };
				iSegModel.UpdateObject(element, currentObject, data);
				// The temporary copy is disposed once UpdateObject has used it.
				data.Region.Dispose();
			}
			else
			{
				throw new InvalidOperationException();
			}
		}
		
		public void OpenClassEditor()
		{
			// The handlers are attached before ShowDialog, so class changes made in the dialog
			// reach the model while it is open.
			using (IClassesEditor dialog = view.CreateClassEditor(model))
			{
				dialog.ClassRemoved += RemoveClassRequested;
				dialog.ClassRenamed += RenameClassRequested;
				dialog.ClassAdded += AddClassRequested;
				dialog.ClassModified += ClassModifiedRequested;

				dialog.ShowDialog(view.Form);

				view.UpdateClasses(dialog.SelectedClassIndex);

				// All thumbnails are rebuilt only when the dialog reports that a repaint is
				// needed.
				if (dialog.NeedsThumbnailRepaint)
				{
					model.UpdateAllThumbnails();
					view.ThumbnailUpdated(true);
				}
			}
		}

		private void ClassModifiedRequested(TrainingClass @class, Color color)
		{
			ChangeClassColor(@class, color);
		}

		public void ChangeClassColor(TrainingClass @class, Color color)
		{
			model.ChangeClassColor(@class,
				new Pixel(color.R, color.G, color.B, color.A));
			ProgramChanged();

			// Object-based configurations redraw the current object, so the new colour shows at
			// once.
			if (model is TrainingConfigWithObjects config)
			{
				config.ShowObjectInEditor(CurrentElement, currentObject);
				UpdateViewState();
			}
		}
		
		public void AddClassRequested(TrainingClass @class)
		{
			model.AddClass(@class);
		}

		private void RenameClassRequested(TrainingClass @class, string name)
		{
			model.RenameClass(@class, name);
			ModelOnClassRenamed();
		}

		public void RemoveClassRequested(TrainingClass trainingClass)
		{
			//Here special handling for removing class from image with objects becuse we can't remove class that is used by objects. 
			if (model is InstanceSegmentationTrainingConfig iSegModel && currentObject != null)
			{
				var currentObjects = currentObject.Parent.Objects;
				// The index is taken before RemoveClass, because removing the class can take
				// objects out of this list.
				int currentObjectIndex = currentObjects.IndexOf(currentObject);

				model.RemoveClass(trainingClass);

				// If fully erased object's class was removed, its selected, then select other object
				if (currentObject.Class == trainingClass)
				{
					// The object now at the old position is selected, clamped to the last one. For
					// example, old index 3 with 2 objects left selects index 1. An empty list
					// selects null.
					int correctedIndex = Math.Min(currentObjectIndex, currentObjects.Count - 1);
					currentObject = currentObjects.Count > 0 ? currentObjects[correctedIndex] as ObjectMask : null;
				}

				// Then for current image clear mask region and redraw classes to update thumbnails and statistics
				iSegModel.ShowObjectInEditor(CurrentElement, currentObject);
				view.SelectObject(currentObject);
			}
			else
			{
				model.RemoveClass(trainingClass);
			}

			ModelOnClassRemoved();
		}

		// Method added because first selected element is different for supervised mode (with underlying folders) and for other modes (flat list).
		public TrainingElement FirstSelectedElement()
		{
			return selectionManager.FirstSelectedElement() as TrainingElement;
		}

		public TrainingElement LastSelectedElement()
		{
			return selectionManager.LastSelectedElement() as TrainingElement;
		}

		public void UpdateCurrentView()
		{
			if (CurrentElement != null)
			{
				ShowElementInEditor(CurrentElement);
			}
		}

		/// <summary>
		/// Returns quietly when nothing is selected or the server is not working. It shows an error
		/// when no model is trained. Each call disposes the previous image saver and replaces it
		/// with a new one, which is disposed in the finally block even on an early return.
		/// </summary>
		private void AutoMark(bool useSetup)
		{
			if (!selectionManager.SelectedElements.Any())
			{
				return;
			}

			if (!ServerListener.IsWorking)
			{
				return;
			}

			if (!model.IsModelFound())
			{
				var parameters1 = new MessageBoxParameters();
				parameters1.Title = Translator.Tr("Deep Learning Editor");
				parameters1.Header = Translator.Tr("Cannot Perform Automatic Marking");
				parameters1.Message = Translator.Tr("To perform automatic marking model must be trained.");
				parameters1.Icon = MessageBoxIcon.Error;
				view.ShowMessageBox(parameters1);
				return;
			}

			if (!CheckServiceOnline())
			{
				UpdateUiAfterSolving();
				return;
			}
			
			if (imageSaverService != null) imageSaverService.Dispose();
			AsyncImageSaver imageSaver = imageSaverService = new AsyncImageSaver();
			try
			{
				List<TrainingElement> elementsList = selectionManager.SelectedElements.OfType<TrainingElement>().ToList();
				if (elementsList.Count == 0)
                {
					return;
                }

				ViewOnSolveElementsRequested(elementsList);

				AutoMarkingOptions options = null;

				// options stays null when defaults exist and no setup was requested, or when
				// advanced options are not used; AutoMarkElement then receives null.
				if (useSetup || model.DefaultAutoMarkingOptions == null)
				{
					if (model.UsesAdvancedAutoMarkOptions)
					{
						var first = elementsList.First();

						options = new AutoMarkingOptions();

						// The heatmap is taken for class 0, except in supervised mode, which uses
						// the current class.
						var heatmapEvalClassIdx = 0;
						if (model.Mode == TrainingMode.Supervised)
						{
							heatmapEvalClassIdx = model.CurrentClassIndex;
						}

						// The threshold dialog needs the first selected element's heatmap; without
						// it the whole auto-marking is abandoned.
						if (!File.Exists(model.HeatmapLocation(first, heatmapEvalClassIdx)))
						{
							return;
						}

						var rawHeatmap = model.GetRawHeatmap(first, heatmapEvalClassIdx);
						string relevantImagePath = first.FullPath;

						if (rawHeatmap is null)
						{
							return;
						}

						options = view.RequestAutoMarkThreshold(relevantImagePath,
							rawHeatmap, model.DefaultAutoMarkingOptions);

						if (options == null)
						{
							return;
						}

						// The options the user picked become the stored defaults, and the project
						// is marked changed.
						model.DefaultAutoMarkingOptions = options;
						ProgramChanged();
					}
				}

				foreach (var element in elementsList)
				{
					model.AutoMarkElement(element, options);
					model.UpdateThumbnail(element);
				}
			}
			finally
			{
				// ReSharper disable once PossibleNullReferenceException
				imageSaver?.Dispose();
			}

			// These refreshes run only when the marking loop completes; returns inside the try
			// skip them.
			view.ThumbnailUpdated(force: true);
			UpdateCurrentView();
		}

		public TrainingConfig GetEmptyModel()
		{
			// The model's runtime type must have a public parameterless constructor, or Activator
			// throws.
			return (TrainingConfig) Activator.CreateInstance(model.GetType());
		}

		internal void StoreAutomaticConfig(string data)
		{
			// Null or empty data is ignored, and an unchanged value does not mark the project as
			// changed.
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			if (model.AutomaticTrainingConfig == data)
			{
				return;
			}
			model.AutomaticTrainingConfig = data;
			ProgramChanged();

		}

		internal string GetAutomaticTrainingConfig()
		{
			return model.AutomaticTrainingConfig;
		}

		/// <summary>
		/// Returns the chosen file path on success. It returns null when images are invalid, when
		/// the save dialog is cancelled, when the worker throws, or when the report reports
		/// failure.
		/// </summary>
		private string SaveReport()
		{
			if (CheckForInvalidImages())
			{
				return null;
			}

			using (var dialog = view.CreateSaveFileDialog())
			{
				// The default name is the model directory's name plus a 14-digit timestamp, for
				// example "Proj_" followed by the digits, then ".html".
				var defaultName = Path.GetFileName(model.FullLocationDir) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
				dialog.Filter = "HTML|*.html";
				dialog.FileName = defaultName + ".html";
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					var cts = new CancellationTokenSource();
					var success = false;
					
					using (IProgressbarDialog progress =
						view.CreateProgressBarWindow(
							Translator.Tr("Deep Learning Editor"),
							Translator.Tr("Saving report"),
							Translator.Tr("Canceling") + "..",
							false))
					{
						// ReSharper disable once AccessToDisposedClosure
						progress.TryCancel += (s, e) =>
						{
							// Cancel only signals the token; SaveTrainingReport has to observe it
							// for the save to stop.
							cts.Cancel();
						};
						var backgroundWorker = new BackgroundWorker();
						float percentDone = 0;
						try
						{
							backgroundWorker.DoWork += delegate
							{
								success = SaveTrainingReport(dialog.FileName, (p) =>
								{
									percentDone = p;
								}, cts.Token);
							};

							Exception error = null;
							backgroundWorker.RunWorkerCompleted += (sender, e) =>
							{
								if (e.Error != null)
								{
									error = e.Error;
								}
								// Finish closes the progress dialog with OK when the worker
								// ends, whether it succeeded or failed.
								progress.Finish();
							};
							// Clamped to 0..100 and rounded, so 42.6 shows as 43 and 130 shows as
							// 100.
							progress.Progress += (sender) => (int)Math.Round(Math.Max(0 / 100.0, Math.Min(100, percentDone)));

							backgroundWorker.RunWorkerAsync();
							progress.ShowDialog();
							// Spins until the worker is no longer busy before success and error
							// are read.
							do { } while (backgroundWorker.IsBusy);

							if (error != null)
							{
								ShowMessageBox(
									Translator.Tr("Could not save report"),
									error.Message,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error
								);
								return null;
							}

							if (!success)
							{
								return null;
							}
						}
						finally
						{
							// ReSharper disable once PossibleNullReferenceException
							backgroundWorker.Dispose();
						}
					}

					return dialog.FileName;
				}
			}

			return null;
		}

		private bool CheckForInvalidImages(List<TrainingElement> elements = null)
		{
			// A null list means every element in the model is checked. A true result has already
			// shown the error box.
			if ((elements ?? this.model.Elements).Any(e=>!e.Valid))
			{
				// Disallow to continue.
				var parameters1 = new MessageBoxParameters();
				parameters1.Icon = MessageBoxIcon.Error;
				parameters1.Header = Translator.Tr("Missing image files");
				parameters1.Message = Translator.Tr("At least one training image is missing. Validate all images paths.");
				view.ShowMessageBox(parameters1);
				return true;
			}
			return false;
		}

		internal void ReportPreconditionProblem(string header, string text)
		{
			// During automatic training, problems are reported through that channel instead of a
			// modal box.
			if (automaticTraining.Enabled)
			{
				ReportAutomaticTrainingProblem(header + Environment.NewLine + text);
			}
			else
			{
				ShowMessageBox(header, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		internal string GetModelPath()
		{
			return model.FullLocationDir;
		}

		internal bool SaveTrainingReport(string filePath, Action<float> progress, CancellationToken token)
		{
			XmlDocument modelDetails = null;
			// Model details come from the versioned data file when a model directory is set and
			// the file exists, otherwise from the server when it is online; otherwise they stay
			// null.
			if (!string.IsNullOrEmpty(model.ModelDirectoryName) && File.Exists(model.VersionedModelDataFile))
			{
				modelDetails = new XmlDocument();
				modelDetails.Load(model.VersionedModelDataFile);
			}
			else if (ServerListener.Status == ServerStatus.Online)
			{
				modelDetails = GetStoredModelDetails();
			}

			ReportRenderer.AdditionalParameters modelParameters = new ReportRenderer.
				AdditionalParameters()
			{
				// The service version is "-" without a welcome message, otherwise major.minor, for
				// example 2 and 5 give "2.5".
				ServiceVersion = welcomeMessage == null ? 
					"-"
					: (welcomeMessage.BranchMajor + "." + welcomeMessage.BranchMinor)
			};


			return ReportRenderer.SaveReport(
				model,
				filePath,
				progress,
				token,
				modelDetails,
				modelParameters);
		}
	}
}
