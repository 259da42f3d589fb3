/*
 * Handles the requests raised by the Deep Learning editor view and turns them into changes on the
 * shared model, view, selectionManager, filter list and thumbnail loader. The work covers
 * switching to another trained model version, filtering, removing elements, importing and
 * exporting masks, adding ROIs, importing data, closing the window and repairing image paths.
 * ViewOnChangePathRequested and ViewOnChangeMultipleImagesPathsRequested both go through
 * ChangeElementPath. ViewOnModelDetailsRequested gets its XML from GetStoredModelDetails, which
 * waits on a background worker for a service reply. Most handlers that change data call
 * ProgramChanged so the project is marked as modified.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using ThumbnailManager;
using BravaRex;
using Newtonsoft.Json;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public partial class DeepLearningController : IDisposable
	{
		/// <summary>
		/// Any unsaved version must be saved before the lookup. Declining either prompt leaves
		/// everything untouched. Once the save has run, a missing model, model file or config still
		/// ends the switch silently without undoing the save.
		/// </summary>
		private void ViewModelSwitchRequested(string modelName)
		{
			if (model.IsAnyModelVersionUnsaved)
			{
				var parameters = new MessageBoxParameters();
				parameters.Header = Translator.Tr("Save project before switch?");
				parameters.Message = Translator.Tr("Cannot switch to other model version if training results were not saved.");
				parameters.Buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
				parameters.Icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
				if (view.ShowMessageBox(parameters) != DialogResult.Yes) return;

				Save();
			}

			var selectedModel = model.GetModelsList(true)
									 .FirstOrDefault(m => m.Name == modelName);

			if (selectedModel == null) return;
			if (!selectedModel.ModelExists) return;
			if (!selectedModel.ConfigExists) return;

			if (IsProjectChanged)
			{
				var parameters = new MessageBoxParameters()
								 {
									 Header = Translator.Tr("Configuration will be lost"),
									 Message = Translator.Tr("All configuration since last training will be lost. Do you want to continue?"),
									 Buttons = System.Windows.Forms.MessageBoxButtons.YesNo
								 };
				if (view.ShowMessageBox(parameters) != DialogResult.Yes)
					return;

				// The modified flag is cleared only after the user agrees to drop the
				// configuration, so the close prompt does not ask about changes that were
				// deliberately discarded.
				ClearProjectModifiedFlag();

				model.RemoveCopy();
			}

			// A version named "v2" is read from ModelsDir/v2/model and
			// ModelsDir/v2/trained_config.xml.
			var modelPath = Path.Combine(model.ModelsDir, modelName, "model");
			var configPath = Path.Combine(model.ModelsDir, modelName, "trained_config.xml");

			model.ImportModel(modelPath);
			// overwrite is required because the plugin configuration file normally already exists
			// for the current version.
			File.Copy(configPath, model.PluginConfigurationFile, overwrite: true);

			// Only top-level files are deleted; subdirectories of the heatmaps folder are left in
			// place.
			if (Directory.Exists(model.HeatmapsDir))
				foreach (var file in Directory.EnumerateFiles(model.HeatmapsDir))
					File.Delete(file);

			ChangeModelPath(model.LocationDir, true, modelName);
		}

		private void ViewOnChangeFilterRequested(Func<IElement, bool> filter)
		{
			// currentFilter is assigned before SetFilter so the new filter is in place when the
			// selection manager applies FilterElements.
			currentFilter = filter;
			if (filter == null)
			{
				foreach (var additionalFilter in filters)
					additionalFilter.Disable();
				view.ClearAdditionalFilters();
			}

			selectionManager.SetFilter(FilterElements);

			UpdateGeneralStatistics();
		}

		private void ViewOnRegionViewModeChanged()
		{
			// Region layers apply only to Supervised mode, so other modes ignore this change.
			if (CurrentElement != null && model.Mode == TrainingMode.Supervised)
				view.ShowRegionLayers(CurrentElement.Regions, CurrentElement.CurrentMarkedRegion);
		}

		private void ViewOnImportMaskRequested()
		{
			using (var importDialog = view.CreateOpenFileDialog())
			{
				// Join puts ";*" only between entries, so the first type must carry its own "*".
				// For example, entries "*.png" and "bmp" give "Images|*.png;*.bmp".
				importDialog.Filter = string.Format("{0}|" + String.Join(";*", AllowedImageFileTypes), Translator.Tr("Images"));
				if (importDialog.ShowDialog() != DialogResult.OK)
					return;

				// we need to store these variables in case something went wrong and user changed current position
				
				var importedClass = model.CurrentClass;
				var importedElement = CurrentElement;
				
				try
				{
					ImportImageMaskFromFile(importDialog.FileName, importedClass, importedElement);
					if(model.Mode == TrainingMode.InstanceSegmentation)
					{
						(model as InstanceSegmentationTrainingConfig).ShowObjectInEditor(CurrentElement, currentObject); 
						UpdateCurrentElementStatistics();
					}
					else
						view.ShowRegionLayers(importedElement.Regions, importedElement.CurrentMarkedRegion);
					// The thumbnail is refreshed for the stored element in both mode branches.
					model.UpdateThumbnail(importedElement);
				}
				catch (Exception ex)
				{
					ShowMessageBox(Translator.Tr("Could not import mask"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// Runs whether or not the import threw, so a failed import still marks the project
				// as changed.
				ProgramChanged();
			}
		}

		private void ViewOnModelDetailsRequested()
		{
			var xml = GetStoredModelDetails();
			using (var dialog = new ModelDetailsView())
			{
				// GetStoredModelDetails returns null when the service is offline, no model
				// directory is set or the wait was cancelled; that null is passed to the parser
				// unchanged.
				dialog.Model = ServiceDetailsParser.Parse(xml, model);
				dialog.SetData();
				dialog.ShowDialog(view.Form);
			}
		}

		private void View_RemoveCurrentElementRequested()
		{
			// Wrapping the single element in a list sends it through the same confirmation and
			// reselection logic as a multi-element removal.
			if (selectionManager.CurrentElement != null)
				ViewOnRemoveElementsRequested(new List<IElement> { selectionManager.CurrentElement });
		}

		private void ViewOnRemoveElementsRequested(List<IElement> elements)
		{
			var parameters = new MessageBoxParameters();
			parameters.Header = Translator.Tr("Are you sure to remove elements?");
			parameters.Message = Translator.Tr("{0} element(s) will be removed.", elements.Count);
			parameters.Buttons = System.Windows.Forms.MessageBoxButtons.OKCancel;
			parameters.Icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
			parameters.CustomOKText = Translator.Tr("&Remove");
			
			if (ShowMessageBox(parameters) != DialogResult.OK)
				return;

			// Thumbnail loading is paused for the duration of the removal and resumed once a new
			// current element is chosen.
			thumbnailsLoader?.Pause(true);

			// The position is captured before removal so the selection can stay at about the same
			// place in the filtered list.
			var index = FilteredElements.ToList().IndexOf(FirstSelectedElement());

			lock (elementDeletionLock)
			{
				// Only TrainingElement instances are removed; other IElement types in the list are
				// dropped by OfType.
				model.RemoveElements(elements.OfType<TrainingElement>().ToList());
			}

			selectionManager.UpdateFilteredElements(false);

			// Example: with five filtered elements and the last (index 4) removed, four remain and
			// min(3, 4) selects the new last one. If the list becomes empty, or the first selected
			// element was not in it (IndexOf gives -1), ElementAtOrDefault gets -1 and the
			// selection becomes null.
			var newIndex = Math.Min(FilteredElements.Count() - 1, index);
			selectionManager.CurrentElement = FilteredElements.ElementAtOrDefault(newIndex);

			thumbnailsLoader?.Resume();

			UpdateGeneralStatistics();
			UpdateAlgorithmSpecificSettings();
		}

		private DialogResult ViewOnBeforeWindowClosed(FormClosingEventArgs args, DialogResult dialogResult)
		{
			// No prompt is needed when nothing was modified, or when the dialog already ended with
			// OK or Abort.
			if (projectModified == false || dialogResult == DialogResult.OK || dialogResult == DialogResult.Abort)
				return dialogResult;
			
			var result = ShowMessageBox(new MessageBoxParameters()
			{
					Header = Translator.Tr("Do you want to save changes?"),
					Message = Translator.Tr("Some settings of the Deep Learning model were changed."),
					CustomYesText = Translator.Tr("&Save"),
					CustomNoText = Translator.Tr("Do&n't save"),
					Buttons = System.Windows.Forms.MessageBoxButtons.YesNoCancel,
					Icon = System.Windows.Forms.MessageBoxIcon.Exclamation
			});

			switch (result)
			{
				// Cancel keeps the window open and drops any pending request to move the model to
				// a new location.
				case DialogResult.Cancel:
					ChangeLocationRequested = false;
					RequestedNewModelLocation = null;
					args.Cancel = true;
					return DialogResult.None;
				// The three answers map to OK for Yes, None for Cancel, and Cancel for No or any
				// other answer.
				case DialogResult.Yes:
					return DialogResult.OK;
				default:
					return DialogResult.Cancel;
			}
		}

		private void ViewOnWindowClosed(DialogResult result)
		{
			ReleaseThumbnailLoader();
			CloseCommunication();
			// The thumbnail loader and communication are shut down before the model is told how
			// the window closed.
			model.PrepareToClose(result);
		}

		private void ViewOnMarkedRegionChangeRequested(Region region)
		{
			ProgramChanged();
			// The project is marked as changed before the layer is stored for the current element
			// and class.
			SaveChangedLayer(region, CurrentElement, model.CurrentClass);
		}

		private void ViewPreviousElementSelectionRequested()
		{
			var old = selectionManager.CurrentElementIndex;
			// Clamped at 0, so stepping back from the first element keeps it selected.
			selectionManager.SelectElementAt(Math.Max(0, old - 1));
		}

		private void ViewNextElementSelectionRequested()
		{
			var old = selectionManager.CurrentElementIndex;
			// Example: with 10 filtered elements at index 9, min(9, 10) keeps index 9.
			selectionManager.SelectElementAt(Math.Min(selectionManager.FilteredElements.Count() - 1, old + 1));
		}

		private void ViewOnRedrawingThumbnailsRequested()
		{
			UpdateCurrentThumbnail();
		}

		private void ViewOnFirstVisibleElementChanged(TrainingElement element)
		{
			thumbnailsLoader.UpdateFirstVisible(element.FullPath);
		}

		private void ViewOnChangePathRequested(IElement obj)
		{
			var element = (TrainingElement)obj;
			using (var dialog = view.CreateImagePathSelector(element.OriginalImagePath))
			{
				// The selector accepts only images matching the element's width, height and depth
				// as 8-bit data with rows aligned to 16 bytes.
				var imageFormat = new ImageFormat()
								  {
									  Width = element.ImageSize.Width,
									  Height = element.ImageSize.Height,
									  Depth = element.ImageDepth,
									  Type = PlainType.UInt8,
									  PitchAlignment = 16,
								  };

				dialog.AcceptedFormat = imageFormat;
				dialog.WorkingDirectory = model.FullLocationDir;
				if (dialog.ShowDialog(view.Form) != DialogResult.OK)
					return;

				var isDifferent = false;
				// dialog.Path is taken relative to the project directory; Path.Combine returns it
				// unchanged if it is already rooted.
				var imagePath = Path.Combine(model.FullLocationDir, dialog.Path);
				if (!element.IsThisSameImage(imagePath))
				{

					var parameters = new MessageBoxParameters
					{
						Header = Translator.Tr("Use different file?"),
						Message = Translator.Tr("The image is different from the original image loaded. Do you want to continue?"),
						Buttons = MessageBoxButtons.YesNo,
						Icon = MessageBoxIcon.Warning
					};

					if (view.ShowMessageBox(parameters) != DialogResult.Yes)
						return;
					// isDifferent tells ChangeElementPath to recompute the file hash and image
					// size for the replacement file.
					isDifferent = true;
				}

				ChangeElementPath(element, dialog.Path, isDifferent);
			}
		}

		/// <summary>
		/// newPath is stored exactly as given, relative or absolute, but existence is checked on
		/// the combined full path. A missing file ends the call silently without changing the
		/// element.
		/// </summary>
		private void ChangeElementPath(TrainingElement element, string newPath, bool isDifferent)
		{
			var fullPath = Path.Combine(model.FullLocationDir, newPath);
			if (!File.Exists(fullPath))
				return;

			element.OriginalImagePath = newPath;

			if (isDifferent)
			{
				// Hash and size are reloaded only for a different image; for the same image the
				// stored values remain valid.
				var size = ImageHelpers.LoadImageSize(fullPath);

				element.FileHash = FileHelpers.ComputeFileHash(fullPath);
				element.ImageSize = new Size(size.Width, size.Height);
			}

			element.LoadThumbnail();
			model.UpdateThumbnail(element);
			view.ThumbnailUpdated(true);
			ProgramChanged();
			// The editor is refreshed only when the changed element is the one currently shown.
			if (SelectionManager.CurrentElement == element)
				ShowElementInEditor(element);
		}

		private void View_AdditionalFilterChanged(List<AdditionalFilter> list)
		{
			// The controller's list is replaced by the view's list as a whole rather than merged
			// into it.
			filters.Clear();
            filters.AddRange(list);
			UpdateFilteredElements();
		}

		private void View_AdditionalFilterRequested(List<AdditionalFilter> list)
		{
			// The controller's filters are refreshed first, then appended to the caller's list,
			// which acts as the output.
			UpdateFilters();
			list.AddRange(filters);
		}

		private void ViewImportDataFromFilesRequested()
		{
			// The two mode checks exclude each other, so at most one import runs; other modes do
			// nothing. Only the classification import catches and shows its exception.
			if (model.Mode == TrainingMode.PointLocalization)
			{
				var regressionConfig = model as PointLocalizationTrainingConfig;
				if (!SelectCSVFile(out var path))
					return;

				regressionConfig.ImportImagesAndPoints(path);
			}

			if (model.Mode == TrainingMode.Classification)
			{
				var regressionConfig = model as ClassificationTrainingConfig;
				if (!SelectCSVOrIndexFile(out var path))
					return;

				try
				{
					regressionConfig.ImportFromFiles(path);
				}
				catch (Exception exception)
				{
					var parameters = new MessageBoxParameters();
					parameters.Title = Translator.Tr("Deep Learning Editor");
					parameters.Header = Translator.Tr("Unable to import data");
					parameters.Message = exception.Message;
					parameters.Icon = System.Windows.Forms.MessageBoxIcon.Error;

					ShowMessageBox(parameters);
				}
			}
		}

		private void ViewOnExportMaskRequested()
		{
			using (var saveFileDialog = view.CreateSaveFileDialog())
			{
				var imageName = Path.GetFileNameWithoutExtension(CurrentElement.FileName);
				saveFileDialog.Filter = Translator.Tr("Image files") + "|*.bmp;*.jpg;*.png";
				// Default name is <image>_<class>.png.
				saveFileDialog.FileName = imageName + "_" + model.CurrentClass.Name;
				if (model is InstanceSegmentationTrainingConfig iscModel)
				{
					var collectionWithCurrentObject = iscModel.ActualObjects.First(m => m.Element == CurrentElement);
					// In instance segmentation the name holds the object's position in its
					// element's collection, padded to two digits. For example, object 3 of class
					// "Dog" on "cat.jpg" gives "cat_i03_Dog.png". First throws if no collection
					// belongs to the current element.
					saveFileDialog.FileName = string.Format("{0}_i{1:D2}_{2}", imageName, collectionWithCurrentObject.Objects.IndexOf(currentObject), currentObject.Class.Name);
				}
				saveFileDialog.FileName += ".png";
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
					return;

				Region mask;
				if (model.Mode == TrainingMode.Supervised)
					mask = CurrentElement.CurrentMarkedRegion?.Region;
				else
					mask = (currentObject as ObjectMask).Mask.Region;

				if (mask != null)
				{
					ImageHelpers.SaveMask(saveFileDialog.FileName, mask);
				}
				else
				{
					// Without a mask, an empty region the size of the image is saved, so the
					// exported file always has the image's dimensions.
					var size = CurrentElement.ImageSize;
					using (var empty = new Region(size.Width, size.Height))
						ImageHelpers.SaveMask(saveFileDialog.FileName, empty);
				}
			}
		}

		private void ViewAssociatedRoiSelected(TrainingElement element)
		{
			selectionManager.CurrentElement = element;
		}

		private void ViewAddNewRoiRequested(Rectangle2D? rect)
		{
			// A supplied rectangle replaces the element's default ROI in place. The old ROI shape
			// is disposed first because it is overwritten.
			if (rect != null && CurrentElement.Roi.Default && rect != null)
			{
				CurrentElement.Roi?.Dispose();
				CurrentElement.Roi = new RoiShape(rect.Value);
				UpdateCurrentThumbnail();
				ProgramChanged();
				UpdateViewState();
				UpdateCurrentView();
			}
			else
			{
				// Otherwise a new phony element is built from the current one with the rectangle
				// (which may be null) and is then selected.
				var newElement = model.CreatePhonyElement(CurrentElement, rect);
				ProgramChanged();
				UpdateViewState();
				selectionManager.CurrentElement = newElement;
			}
		}

		private void ViewOnChangeMultipleImagesPathsRequested()
		{
			var missingPathElements = model.Elements.Where(e => !e.Valid).ToList();
			if (!missingPathElements.Any())
				return;

			// Invalid elements are grouped by directory; the dialog shows one entry per group in
			// the same order.
			var elementsGroupedByDir = missingPathElements.GroupBy(k => Path.GetDirectoryName(k.FullPath)).ToList();
			using (var directoryDialog = view.CreateMultiplePathSelectorWindow())
			{
				var directories = new List<MultiplePathSelectorWindow.FilenameListPair>();
				
				foreach (var g in elementsGroupedByDir)
				{
					var originalFileNames = g.Select(e => e.FileName).ToArray();
					var pair = new MultiplePathSelectorWindow.FilenameListPair(g.Key, originalFileNames);
					directories.Add(pair);
				}

				directoryDialog.Directories = directories;

				if (directoryDialog.ShowDialog(view.Form) != DialogResult.OK)
					return;

				int countedFilesCount = 0;
				int replacedFilesCount = 0;

				// Paths[index] is matched to elementsGroupedByDir[index], so the dialog must
				// return one path per directory in the order given.
				for (var index = 0; index < directoryDialog.Paths.Count; index++)
				{
					var selectedPath = directoryDialog.Paths[index];
					foreach (var element in elementsGroupedByDir[index])
					{
						var newFullPath = Path.Combine(selectedPath, Path.GetFileName(element.FullPath));
						countedFilesCount++;
						// A file counts as fixed only if it exists in the chosen directory.
						// ChangeElementPath is still called for missing files and returns early
						// for them.
						if (File.Exists(newFullPath))
							replacedFilesCount++;
						ChangeElementPath(element, newFullPath, !element.IsThisSameImage(newFullPath));
					}
				}
				// This call marks the project as changed even when no file was found.
				ProgramChanged();
				view.ShowMissingImagesNotification(model.Elements.Any(e => !e.Valid));

				var params1 = new MessageBoxParameters();
				// Example: three of five images found gives "Fixed 3/5" with the exclamation icon.
				// The icon switches to information only when every image was found.
				params1.Header = Translator.Tr("Fixed {0}/{1} images.", new object[] {replacedFilesCount, countedFilesCount });
				params1.Icon = System.Windows.Forms.MessageBoxIcon.Exclamation;
				if (replacedFilesCount == countedFilesCount)
				{
					params1.Icon = System.Windows.Forms.MessageBoxIcon.Information;
					params1.Message = Translator.Tr("The editor has successfully loaded all images.");
				}
				else if (replacedFilesCount == 0)
					params1.Message = Translator.Tr("The editor was unable to load any image. Please verify the selected paths and try again.");
				else
					params1.Message = Translator.Tr("The editor was unable to load all images. Please verify the selected paths and try again.");

				params1.Buttons = MessageBoxButtons.OK;

				view.ShowMessageBox(params1);
			}
		}

		private void ViewOnTransformPathsRequested(List<IElement> objs)
		{
			var changed = false;
			foreach (var element in objs.OfType<TrainingElement>())
			{
				if (!element.HasExternalImage)
					continue;

				string newPath;
				// Each call flips the path form: rooted paths become relative to the project
				// directory and relative paths become absolute. Elements without an external image
				// are skipped.
				if (element.IsOriginalPathRooted)
				{
					newPath = PathUtility.ToRelative(element.OriginalImagePath, model.FullLocationDir);
				}
				else
				{
					newPath = PathUtility.ToAbsolute(element.OriginalImagePath, model.FullLocationDir);
				}

				if (newPath != element.OriginalImagePath)
				{
					element.OriginalImagePath = newPath;
					changed = true;
				}
			}

			// ProgramChanged runs only if at least one path actually changed.
			if (changed)
				ProgramChanged();
		}

		internal XmlDocument GetStoredModelDetails()
		{
			if(!CheckServiceOnline() || String.IsNullOrEmpty(model.ModelDirectoryName))
				return null;

			using (var dialog = view.CreateProgressBarWindow(Translator.Tr("Deep Learning Editor"), Translator.Tr("Waiting for service..."), Translator.Tr("Canceling..."), marque: true))
			{
				var worker = new BackgroundWorker();
				var cancelEvent = new ManualResetEventSlim();

				dialog.Interval = 100;
				// The dialog polls this handler and closes once the worker has stopped.
				dialog.Finished += (sender, args) => 
				{
					args.Finished = !worker.IsBusy;
				};

				// Cancellation is signalled to the worker at once, but is reported as done only
				// after the worker has stopped.
				dialog.TryCancel += (sender, args) =>
				{
					cancelEvent.Set();
					args.Canceled = !worker.IsBusy;
				};

				worker.DoWork += (sender, args) =>
				{
					if (model.ModelDirectoryName == null)
						return;
					if (!File.Exists(model.VersionedModelFile))
						return;

					// The event is reset before the request is queued, so a signal left over from
					// an earlier request cannot end this wait.
					modelDetailsEvent.Reset();

					ServerListener.AddRequest(new ObtainResultRequest(model.VersionedModelFile));

					// Waiting in 100 ms slices lets the loop see the cancel signal as well as the
					// reply.
					while (!modelDetailsEvent.IsSet && !cancelEvent.IsSet)
						modelDetailsEvent.Wait(100);
				};
				worker.RunWorkerAsync();
				dialog.ShowDialog();
				worker.Dispose();
				if (cancelEvent.IsSet)
					return null;
			}

			// The details come from the shared field that the service reply fills in, not from the
			// worker itself.
			return modelDetailsFromService;
		}

		/// <summary>
		/// Returns one path in SourceImagesDir for each input, in input order, with a random tag
		/// inserted before the extension.
		/// </summary>
		private List<string> MakeUniqueFilenames(IEnumerable<string> fullPaths)
		{
			var newPaths = new List<string>();
			// The directory is listed once; tags created in this call are tracked in usedHashes
			// instead.
			var allFileNames = Directory.EnumerateFileSystemEntries(model.SourceImagesDir).ToList();
			var usedHashes = new HashSet<string>();
			
			foreach (var path in fullPaths)
			{
				var fileName = Path.GetFileName(path);
				var newPath = Path.Combine(model.SourceImagesDir, fileName);
				var extension = Path.GetExtension(newPath);
				
				string generatedHash;
				do
				{
					// The default GUID format begins with 8 hex digits, so the tag is 8 hex
					// characters. It is regenerated until it is unused in this batch and absent
					// from every existing entry path.
					generatedHash = Guid.NewGuid().ToString().Substring(0, 8);
				}
				while (usedHashes.Contains(generatedHash) || allFileNames.Any(l => l.Contains(generatedHash)));
				
				usedHashes.Add(generatedHash);

				// ChangeExtension adds the dot. For example, "cat.png" with tag "1a2b3c4d" becomes
				// "cat.1a2b3c4d.png", and "cat" with no extension becomes "cat.1a2b3c4d".
				newPaths.Add(Path.ChangeExtension(newPath, generatedHash + extension));
			}

			return newPaths;
		}
	}
}
