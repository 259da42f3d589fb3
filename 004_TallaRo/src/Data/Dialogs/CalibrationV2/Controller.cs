/*
 * Mediates between a calibration editor view and its model: the view raises events that are wired
 * up at the end of InitializeView, and each handler reads the on-screen parameters into the model
 * before running a step. The slow steps are finding calibration boards, computing the camera
 * model, estimating the world transform and building the rectification map. Each runs on a
 * BackgroundWorker behind a progress window through AsyncJob, which returns true, false, or null
 * when cancelled or failed with an exception. Results form a chain of calibration, then transform,
 * then spatial map, so a change to an earlier stage resets every later one. The ProgramChanged
 * flag feeds the saving options and the discard prompt. SetModel and SetView must run before
 * InitializeView, which creates the selection manager that most handlers use. The static
 * ApplyBackwardCompability upgrades serialized XML configuration step by step to version 7.
 */
using TallaRo.Data.Dialogs.TrainingEditorBase;
using WelreVio.Data;
using BravaRex.Garmetra;
using BravaRex;
using Common;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    /// <summary>
    /// Holds no state of its own beyond the view, model and selection manager, so every handler
    /// works by reading from and writing to those three objects.
    /// </summary>
    internal class Controller : IController, ITrainingEditorBaseController, IDisposable
    {
        private IView view;
        private IModel model;
        /// <summary>
        /// Created in InitializeSelectionManager, so any handler that touches it is only usable
        /// after InitializeView has run.
        /// </summary>
        private SelectionManager selectionManager;
        /// <summary>
        /// Becomes true near the end of InitializeView, just before the view events are attached;
        /// until then ParametersChanged returns without doing anything.
        /// </summary>
        private bool viewInitialized;

        /// <summary>
        /// Set to true by every editing path in this class and read by GetSavingOptions and by the
        /// discard prompt on close; nothing in this class sets it back to false.
        /// </summary>
        public bool ProgramChanged { get; set; }

        /// <summary>
        /// Only stores the reference; the model must be set before InitializeView, which builds the
        /// selection manager from it.
        /// </summary>
        public void SetModel(IModel newModel)
        {
            model = newModel;
        }

        /// <summary>
        /// Only stores the reference; SetResources, InitializeView and every message box use it, so
        /// it must be set first.
        /// </summary>
        public void SetView(IView newView)
        {
            view = newView;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Passes the program's background images straight to the view, so SetView must already
        /// have been called.
        /// </summary>
        public void SetResources(List<BackgroundImageResource> images)
        {
            view.SetImagesFromProgram(images);
        }

        /// <summary>
        /// Handler for model.ElementsSetChanged, attached in InitializeSelectionManager. The
        /// filtered list is rebuilt before the image list is redrawn so the view shows the current
        /// elements.
        /// </summary>
        private void ElementsAdded()
        {
            selectionManager.UpdateFilteredElements(true);
            view.UpdateImagesList();
        }

        /// <summary>
        /// Returns how many files were added: 0 when the chooser returns null or the import fails.
        /// For example, picking three files that import without error returns 3.
        /// </summary>
        public int RequestAddNewImagesWithDialog(ImageSetType setType)
        {
            var paths = view.ChooseNewImages();

            if (paths == null)
                return 0;
            if (!RequestAddNewImages(setType, paths))
                return 0;

            return paths.Length;
        }

        /// <summary>
        /// Imports the files into the given set. On success the last element in the model's list
        /// becomes current, the results that depend on that set are cleared, and the program is
        /// marked changed. On failure the model's error text is shown in a message box. The image
        /// list is refreshed in both cases.
        /// </summary>
        public bool RequestAddNewImages(ImageSetType setType, string[] paths)
        {
            string exception;
            bool retBool;
            if (model.ImportElements(paths, setType, out exception))
            {
                // Last() is taken after the import has succeeded, so the list holds at least the
                // imported entries at this point.
                selectionManager.CurrentElement = model.ElementsReadonly.Last();

                ResetResultsByChangeInSet(setType);
                NotifyProgramChanged();
                retBool = true;
            }
            else
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                                   Translator.Tr("Unable to load images"),
                                   exception,
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
                retBool = false;
            }
            view.UpdateImagesList();
            return retBool;
        }

        /// <summary>
        /// Applies the dependency chain: a calibration change clears calibration, transform and
        /// spatial map; a transform change clears transform and spatial map; a spatial map change
        /// clears only the map. Any other set value leaves every result as it is.
        /// </summary>
        private void ResetResultsByChangeInSet(ImageSetType setType)
        {
            switch (setType)
            {
                case ImageSetType.Calibration:
                    ResetCalibration();
                    ResetTransform();
                    ResetSpatialMap();
                    break;
                case ImageSetType.Transform:
                    ResetTransform();
                    ResetSpatialMap();
                    break;
                case ImageSetType.SpatialMap:
                    ResetSpatialMap();
                    break;
            }
        }

        /// <summary>
        /// Installs a predicate that accepts every element, then rebuilds the filtered list so the
        /// view shows all of them again.
        /// </summary>
        public void ClearFilter()
        {
            selectionManager.SetFilter(p => true);
            selectionManager.UpdateFilteredElements(true);
        }

        /// <summary>
        /// Forwards the whole selection to the selection manager; the set type argument plays no
        /// part in the result.
        /// </summary>
        public void RequestSelectImages(HashSet<IElement> selectedElements, ImageSetType type)
        {
            selectionManager.SelectMultipleElements(selectedElements);
        }

        /// <summary>
        /// Selects or deselects one element through the selection manager; the set type argument
        /// plays no part in the result.
        /// </summary>
        public void RequestSelectImage(IElement selectedElement, bool state, ImageSetType type)
        {
            selectionManager.SelectElement(selectedElement, state);
        }

        /// <summary>
        /// Removes the given elements, keeps the selection near its old position and clears the
        /// results of the earliest stage the removed elements belonged to, together with every
        /// later stage.
        /// </summary>
        public void RequestRemoveElement(List<IElement> obj, ImageSetType type)
        {
            List<IElement> filtered = selectionManager.FilteredElements.ToList();
            // The position of the first selected element is read before removal, because
            // afterwards that element may no longer be in the list.
            int selectedIndex = filtered.IndexOf(selectionManager.SelectedElements.First());
            model.RemoveElements(obj);

            // The filtered list is rebuilt before a new selection is picked, so the index refers
            // to what remains.
            selectionManager.UpdateFilteredElements(true);
            filtered = selectionManager.FilteredElements.ToList();
            if (filtered.Count > 0)
            {
                // Clamps the old position to the new end of the list. For example, if index 4 was
                // selected and three elements remain, the element at index 2 is selected.
                IElement newSelection = filtered[Math.Min(filtered.Count - 1, selectedIndex)];
                selectionManager.SelectElement(newSelection, true);
            }

            view.UpdateImagesList();

            // Only CalibrationElement entries carry the set flags, so any other element type has
            // no effect on which results are cleared.
            List<CalibrationElement> converted = obj.OfType<CalibrationElement>().ToList();
            bool cal = converted.Any(c => c.InCalibrationSet);
            bool transform = converted.Any(c => c.InTransformSet);
            bool spatialMap = converted.Any(c => c.InSpatialMapSet);

            // The checks run from the earliest stage down: one removed calibration image clears
            // all three results, even if other removed images were in the transform or spatial map
            // sets.
            if (cal)
            {
                ResetCalibration();
                ResetTransform();
                ResetSpatialMap();
            }
            else if (transform)
            {
                ResetTransform();
                ResetSpatialMap();
            }
            else if (spatialMap)
            {
                ResetSpatialMap();
            }

            NotifyProgramChanged();
        }

        /// <summary>
        /// Clears results as ParametersChanged does, then refreshes the general statistics so the
        /// view reflects the cleared model.
        /// </summary>
        public void ModelReset(ImageSetType type)
        {
            ParametersChanged(type);
            UpdateGeneralStatistics();
        }

        /// <summary>
        /// Clears the results that depend on the changed parameter group and marks the program
        /// changed. Calls made before InitializeView has finished return at once, so they clear
        /// nothing and leave ProgramChanged untouched.
        /// </summary>
        public void ParametersChanged(ImageSetType type)
        {
            if (!viewInitialized)
            {
                return;
            }

            // The three checks are independent ifs, but a type matches only one of them; for
            // calibration the spatial map is cleared before the transform here.
            if (type == ImageSetType.Calibration)
            {
                ResetCalibration();
                ResetSpatialMap();
                ResetTransform();
            }

            if (type == ImageSetType.Transform)
            {
                ResetTransform();
                ResetSpatialMap();
            }

            if (type == ImageSetType.SpatialMap)
            {
                ResetSpatialMap();
            }

            NotifyProgramChanged();
        }

        /// <summary>
        /// Builds the rectification map. The steps are: sync parameters, check that valid spatial
        /// map images exist, check the model configuration, optionally confirm a large output, then
        /// run the job. It returns true only when the job itself returns true.
        /// </summary>
        public bool RequestSpatialMapCreation()
        {
            UpdateParameters();

            if (!AreImagesValid(ImageSetType.SpatialMap))
            {
                return false;
            }

            string exceptionMessage;

            if (!model.IsConfigurationValidForSpatialMap(out exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("Could not create rectification map"),
                           exceptionMessage,
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);

                return false;
            }

            // The size warning is only considered when an element is current; the reported output
            // size comes back from the model, and the input size is read from that element's image
            // format.
            if (selectionManager.CurrentElement != null &&
                model.IsNotificationAboutTooLargeImageNeeded(selectionManager.CurrentElement, out Size outputImageSize))
            {
                var currentImage = selectionManager.CurrentElement as CalibrationElement;
                // Choosing No aborts before any computation, leaving the existing map and
                // ProgramChanged as they were.
                if (ShowMessageBox(Translator.Tr("Calibration Editor"),
                        Translator.Tr("Are you sure to create such large rectification map?"),
                        Translator.Tr("The output rectification map size ({0}x{1} in pixels) " +
                                            "is much bigger than the input image ({2}x{3} in pixels).",
                                            outputImageSize.Width,
                                            outputImageSize.Height,
                                            currentImage.ImageFormat.Width,
                                            currentImage.ImageFormat.Height),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // The job receives AsyncJob's cancel event; the second callback runs when the user
            // presses cancel in the progress window.
            bool? result = AsyncJob
                    (Translator.Tr("Calibration Editor"),
                    Translator.Tr("Computing a rectification map."),
                    cancel =>
                    {
                        // Clears the toolkit's work-cancelled state before the computation starts;
                        // the cancel callback below sets it through CancelCurrentWork.
                        BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                        return model.CreateSpatialMap(cancel);
                    },
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.CancelCurrentWork();
                    },
                    out exceptionMessage);
            // AsyncJob also returns null when the job threw, so the message text, not the result,
            // decides whether an error is shown.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("Could not create rectification map"),
                           exceptionMessage,
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
            }

            // ProgramChanged is set whether the job succeeded, failed or was cancelled, since the
            // model's map state may have changed in any of those cases.
            ProgramChanged = true;
            UpdateSavingState();
            UpdateCurrentElement();

            // A null result, from cancellation or an exception, counts as failure for the caller.
            return result == true;
        }

        /// <summary>
        /// Only acts when the current element is a CalibrationElement; parameters are synced first
        /// so the model clips with the values now on screen.
        /// </summary>
        private void RequestUnmapSourcePixels(List<BravaRex.Path> paths)
        {
            if (!(selectionManager.CurrentElement is CalibrationElement element))
                return;

            UpdateParameters();
            model.UnmapSourcePixelsBounds(element, paths);
        }

        /// <summary>
        /// Computes the camera model. It syncs parameters, checks images and configuration, finds
        /// the boards, then runs the computation. On success the transform and spatial map are
        /// cleared because they were built on the previous camera model. On failure those later
        /// results are left untouched.
        /// </summary>
        public bool RequestCalibration()
        {
            UpdateParameters();

            if (!AreImagesValid(ImageSetType.Calibration))
            {
                return false;
            }

            string exceptionMessage;

            if (!model.IsConfigurationValidForCalibration(out exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("Could not compute camera parameters"),
                           exceptionMessage,
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);

                return false;
            }

            // Board detection runs its own progress job and error dialogs; its false result has
            // already been reported to the user, so this method only stops.
            if (!RequestFindBoardsForCalibration())
            {
                return false;
            }

            bool? result = AsyncJob
                    (Translator.Tr("Calibration Editor"),
                    Translator.Tr("Computing camera model"),
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                        return model.ComputeCalibration(cancel);
                    },
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.CancelCurrentWork();
                    },
                    out exceptionMessage);
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("Could not compute camera parameters"),
                           exceptionMessage,
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
            }

            // Both false and null stop here, before any later result is cleared or the view is
            // refreshed.
            if (result != true)
            {
                return false;
            }

            ProgramChanged = true;
            ResetSpatialMap();
            ResetTransform();
            UpdateSavingState();
            UpdateCurrentElement();
            UpdateGeneralStatistics();
            view.UpdateImagesList();
            return true;
        }

        /// <summary>
        /// Detects calibration boards in the calibration images and returns whether any were found.
        /// The image check comes before UpdateParameters here, so an empty set warns without
        /// touching the model's parameters.
        /// </summary>
        public bool RequestFindBoardsForCalibration()
        {
            if (!AreImagesValid(ImageSetType.Calibration))
            {
                return false;
            }

            UpdateParameters();
            // Earlier calibration results are cleared before the search, so stale board positions
            // cannot mix with new ones.
            model.ResetCalibration(false);

            string exceptionMessage;
            bool? FindOk = AsyncJob
                (Translator.Tr("Calibration Editor"),
                Translator.Tr("Finding calibration boards"),
                cancel =>
                {
                    BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                    return model.FindCalibrationBoards(cancel);
                },
                cancel =>
                {
                    BravaRexKit.ProcessHelper.CancelCurrentWork();
                },
                out exceptionMessage);

            // Outcomes are checked in order: an exception message reports the error and returns
            // false, false reports that no boards were found, and true marks the program changed.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                               Translator.Tr("Could not find calibration boards"),
                               exceptionMessage,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);

                return false;
            }
            else if (FindOk == false)
            {
                ShowNoCalibrationBoardsError();
                return false;
            }
            else if (FindOk == true)
            {
                ProgramChanged = true;
                NotifyProgramChanged();
            }

            // Reached for both found and cancelled searches, so the element data, statistics and
            // image list show whatever the model now holds.
            RequestElementData(false);
            UpdateGeneralStatistics();
            view.UpdateImagesList();

            // A cancelled search (null) refreshes the view but does not count as found.
            return FindOk == true;
        }

        /// <summary>
        /// Finds board points for the world transform. A boardIndex of -1 searches every transform
        /// image as a multigrid; any other value searches one board on the current element. It
        /// returns true when points were stored and false on invalid images, an error, no boards or
        /// cancellation. It returns null when existing points were found and the user declined to
        /// replace them. With askForReplace false, existing points are overwritten without a
        /// prompt.
        /// </summary>
        private bool? RequestFindBoardsForTransform(int boardIndex = -1, bool askForReplace = true)
        {
            UpdateParameters();

            if (!AreImagesValid(ImageSetType.Transform))
            {
                return false;
            }

            bool isBoardIndexDefault = boardIndex == -1;

            TransformEstimationGrid grid = new TransformEstimationGrid(); //single
            List<TransformEstimationGrid> grids = new List<TransformEstimationGrid>();//MultiGrid
            // Filled by the model; in the single-board case only its first list is used, paired
            // with the one returned grid.
            var worldPoints = new List<List<Point2D>>();

            string exceptionMessage;
            bool? FindOk;
            if (isBoardIndexDefault)
            {
                FindOk = AsyncJob
                            (Translator.Tr("Calibration Editor"),
                            Translator.Tr("Finding calibration boards"),
                            cancel =>
                            {
                                BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                                return model.FindBoardPointsForTransform_Multigrid(ref worldPoints, out grids);
                            },
                            cancel =>
                            {
                                BravaRexKit.ProcessHelper.CancelCurrentWork();
                            },
                            out exceptionMessage);
            }
            else
            {
                FindOk = AsyncJob
                            (Translator.Tr("Calibration Editor"),
                            Translator.Tr("Finding calibration boards"),
                            cancel =>
                            {
                                BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                                return model.FindBoardPointsForTransform(selectionManager.CurrentElement, boardIndex, ref worldPoints, out grid);
                            },
                            cancel =>
                            {
                                BravaRexKit.ProcessHelper.CancelCurrentWork();
                            },
                            out exceptionMessage);
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                               Translator.Tr("Could not find calibration boards"),
                               exceptionMessage,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);
            }
            else if (FindOk == false)
            {
                ShowNoCalibrationBoardsError();
            }

            // Cancellation also ends here with false, after any error or no-boards message has
            // been shown.
            if (FindOk != true)
            {
                return false;
            }

            if (isBoardIndexDefault == false)
            {
                //single grid
                if (!model.HasTransformPoints(boardIndex))
                {
                    model.ReplaceTransformPoints(boardIndex, grid, worldPoints[0]);
                }
                else
                {
                    // askForReplace is checked first, so the prompt only appears when the caller
                    // allows it; declining leaves the stored points as they were.
                    if (askForReplace && !view.AskForReplacingPoints())
                    {
                        return null;
                    }
                    else
                    {
                        model.ReplaceTransformPoints(boardIndex, grid, worldPoints[0]);
                    }
                }
            }
            else
            {
                //multigrid
                if (!model.HasTransformPoints_Multigrid())
                {
                    model.ReplaceTransformPoints_Multigrid(grids, worldPoints);
                }
                else
                {
                    if (askForReplace && !view.AskForReplacingPoints())
                    {
                        return null;
                    }
                    else
                    {
                        model.ReplaceTransformPoints_Multigrid(grids, worldPoints);
                    }
                }
            }
            // Statistics are refreshed and the program marked changed only after points have
            // actually been replaced.
            UpdateGeneralStatistics();
            NotifyProgramChanged();
            return true;
        }

        /// <summary>
        /// Estimates the world-to-image transform. The estimator depends on the model's mode: the
        /// off-grid origin estimator is checked first, then multigrid, and otherwise the manual
        /// estimator is used. An exception message returns false without marking the program
        /// changed. Any other failure or cancellation clears the transform and the map, while
        /// success clears only the map, which was built on the old transform.
        /// </summary>
        public bool RequestTransformEstimation()
        {
            UpdateParameters();

            if (!AreImagesValid(ImageSetType.Transform))
            {
                return false;
            }

            string exceptionMessage;

            if (!model.IsConfigurationValidForTransform(0, out exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("Could not compute world to image transform"),
                           exceptionMessage,
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);

                return false;
            }

            bool? optionalResult;
            // The mode checks are ordered, so a model reporting both off-grid origin and multigrid
            // uses the off-grid estimator.
            if (model.IsOffgridOrigin)
            {
                optionalResult = AsyncJob
                    (Translator.Tr("Calibration Editor"),
                    Translator.Tr("Computing world transform"),
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                        return model.EstimateTransform(cancel);
                    },
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.CancelCurrentWork();
                    },
                    out exceptionMessage);
            }
            else if (model.IsMultigrid)
            {
                optionalResult = AsyncJob
                    (Translator.Tr("Calibration Editor"),
                    Translator.Tr("Computing world transform"),
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                        return model.EstimateTransformMultigrid(cancel);
                    },
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.CancelCurrentWork();
                    },
                    out exceptionMessage);
            }
            else
            {
                optionalResult = AsyncJob
                    (Translator.Tr("Calibration Editor"),
                    Translator.Tr("Computing world transform"),
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                        return model.EstimateTransformManual(cancel);
                    },
                    cancel =>
                    {
                        BravaRexKit.ProcessHelper.CancelCurrentWork();
                    },
                    out exceptionMessage);
            }

            // An error returns before ProgramChanged is set and before any result is cleared,
            // leaving the model's previous transform on screen.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("Could not compute world to image transform"),
                           exceptionMessage,
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
                return false;
            }

            ProgramChanged = true;

            // A false or null result clears the transform as well, so no partial estimate is left
            // behind.
            if (optionalResult != true)
            {
                ResetSpatialMap();
                ResetTransform();
                UpdateSavingState();
                UpdateCurrentElement();

                return false;
            }

            ResetSpatialMap();
            UpdateSavingState();
            UpdateCurrentElement();
            return true;
        }

        /// <summary>
        /// Fills default rectification map parameters for the view from the most recently selected
        /// element. When nothing is selected, data is set to null; otherwise a missing data object
        /// is created. The element is cast to CalibrationElement, so any other element type throws
        /// an InvalidCastException.
        /// </summary>
        private void ViewOnDefaultParametersRequested(ref SpatialMapDefaultParameters data)
        {
            if (selectionManager.LastSelectedElement() == null)
            {
                data = null;
                return;
            }
            if (data == null)
            {
                data = new SpatialMapDefaultParameters();
            }

            var element = (CalibrationElement)selectionManager.LastSelectedElement();

            // Integer halves of the image size give the default centre; for example, a 1281x960
            // image gives (640, 480).
            Point2D defaultCenterPoint = new Point2D(element.ImageFormat.Width / 2, element.ImageFormat.Height / 2);
            float scale = model.FindDefaultScale(element);

            data.CenterPoint = defaultCenterPoint;
            data.Scale = scale;
            data.Width = element.ImageFormat.Width;
            data.Height = element.ImageFormat.Height;

            // Bounds are computed with the same scale just placed in data, so the suggested size
            // and the bounds agree.
            model.FindImageBounds(element, scale, out float top, out float bottom, out float right, out float left);
            data.Top = top;
            data.Bottom = bottom;
            data.Left = left;
            data.Right = right;
        }

        /// <summary>
        /// Saves an image handed over from the program to a path the user picks, then imports it
        /// into the given set. The path prompt repeats while the chosen file is already loaded.
        /// Cancelling the prompt, a path error or a save error returns false.
        /// </summary>
        private bool ViewOnRequestImportElementFromProgram(Image newImage, ImageSetType setType)
        {
            bool good = true;
            string path = string.Empty;
            do
            {
                // The flag is reset at the top of each pass, so only the duplicate check in this
                // pass can force another prompt.
                good = true;
                if (!view.AskForNewImageDirectory(out path))
                {
                    return false;
                }

                try
                {
                    // The full path is only used for the duplicate check; the path as entered is
                    // used for saving and importing.
                    string fullPath = System.IO.Path.GetFullPath(path);
                    if (model.IsImageLoaded(fullPath))
                    {
                        ShowMessageBox(Translator.Tr("Calibration Editor"),
                               Translator.Tr("Image path is already used"),
                               Translator.Tr("Select different path."),
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Warning);
                        good = false;
                    }
                }
                catch (Exception e)
                {
                    ShowMessageBox(Translator.Tr("Calibration Editor"),
                               Translator.Tr("Could not load image"),
                               e.Message,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);
                    return false;
                }
            } while (!good);

            try
            {
                // A failure here, for example an unwritable folder, is reported and nothing is
                // imported.
                newImage.Save(path);
            }
            catch (Exception e)
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                               Translator.Tr("Could not load image"),
                               e.Message,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);
                return false;
            }

            // From here on, the result and all follow-up work come from RequestAddNewImages,
            // including selecting the new element and clearing dependent results.
            return RequestAddNewImages(setType, new string[] { path });
        }

        /// <summary>
        /// Points an element at a new file, saves thumbnails when the model has a thumbnail
        /// manager, and clears the results that depend on that element's set. The element is
        /// redrawn only if it is the first selected one.
        /// </summary>
        private void ViewOnElementPathChangeRequested(CalibrationElement element, string path)
        {
            model.ChangeElementPath(element, path);
            model.ThumbsManager?.SaveThumbnails();
            ResetResultsByChangeInSet(element.Set);
            if (selectionManager.FirstSelectedElement() == element)
            {
                ShowImage(element);
            }
            UpdateGeneralStatistics();
            NotifyProgramChanged();
        }

        /// <summary>
        /// Warns before using images whose estimated map memory exceeds 600 and lets the user
        /// cancel. A null estimate compares as false in a lifted int? comparison, so no warning is
        /// shown.
        /// </summary>
        private void ViewOnModelSizeNotificationRequested(ref bool cancel)
        {
            cancel = false;
            int? estimatedSize = model.GetRectifyingMapMemoryUsage();
            if (estimatedSize > 600)
            {
                MessageBoxParameters parameters = new MessageBoxParameters();
                parameters.Title = Translator.Tr("Calibration Editor");
                parameters.Header = Translator.Tr("Are you sure to use such large images?");
                parameters.Message = Translator.Tr("Using too large images for calibration may result in program instability.");
                parameters.Buttons = MessageBoxButtons.OKCancel;
                parameters.Icon = MessageBoxIcon.Warning;
                parameters.CustomOKText = Translator.Tr("C&ontinue");
                DialogResult result = view.ShowMessageBox(parameters);

                // OK is labelled Continue, so only the Cancel button sets cancel to true.
                cancel = (result == DialogResult.Cancel);
            }
        }

        /// <summary>
        /// Asks before closing with unsaved changes; with ProgramChanged false the window closes
        /// without a prompt. Discard maps to OK, and Return to editing maps to Cancel, which keeps
        /// the window open.
        /// </summary>
        private void ViewOnCancelRequested(ref bool cancelClosing)
        {
            cancelClosing = false;
            if (!ProgramChanged)
            {
                return;
            }
            MessageBoxParameters parameters = new MessageBoxParameters();
            parameters.Title = Translator.Tr("Calibration Editor");
            parameters.Header = Translator.Tr("Are you sure to discard unsaved changes?");
            parameters.Message = Translator.Tr("Some changes are not saved and will be lost.");
            parameters.Icon = MessageBoxIcon.Warning;
            parameters.Buttons = MessageBoxButtons.OKCancel;
            parameters.CustomOKText = Translator.Tr("&Discard");
            parameters.CustomCancelText = Translator.Tr("&Return to editing");

            DialogResult result = view.ShowMessageBox(parameters);

            cancelClosing = (result == DialogResult.Cancel);
        }

        /// <summary>
        /// Shared by the calibration and transform board searches so both show the same text when
        /// detection returns false.
        /// </summary>
        private void ShowNoCalibrationBoardsError()
        {
            ShowMessageBox(Translator.Tr("Calibration Editor"),
                           Translator.Tr("No calibration boards found"),
                           Translator.Tr("Please review the detection parameters and try again."),
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
        }

        /// <summary>
        /// Editing the transform point list invalidates the computed transform. This calls the
        /// model directly rather than the controller's ResetTransform, so the transform view is not
        /// reset here and the element data is not reloaded.
        /// </summary>
        private void WorldTransformPointListChanged()
        {
            UpdateParameters();
            model.ResetTransform();
            NotifyProgramChanged();
        }

        /// <summary>
        /// Shows statistics for the current element, if any. The statistics object is disposed as
        /// soon as ShowElementSpecificData returns, so the view has to take what it needs during
        /// that call. The cast assumes the current element is a CalibrationElement.
        /// </summary>
        private void RequestElementData(bool elementChanged)
        {
            if (selectionManager.CurrentElement != null)
            {
                CalibrationElement element = (CalibrationElement)selectionManager.CurrentElement;
                using (var data = model.GetElementStatistics(element))
                {
                    view.ShowElementSpecificData(data, elementChanged);
                }
            }
        }

        /// <summary>
        /// Reports whether the set has usable images and shows a warning when it does not. noImages
        /// tests each element's Set value, while the validity checks use the InCalibrationSet,
        /// InTransformSet and InSpatialMapSet flags. For example, three transform images that are
        /// all Invalid give a valid count of 0, which is below 1, so the warning appears and false
        /// is returned.
        /// </summary>
        private bool AreImagesValid(ImageSetType set)
        {
            bool noImages = model.ElementsReadonly.All(e => e.Set != set);
            bool noValidImages = false;

            switch (set)
            {
                case ImageSetType.Calibration:
                    // All on an empty sequence is true, so a calibration set whose flags match no
                    // element also counts as having no valid images.
                    noValidImages = !noImages && model.ElementsReadonly.Where(e => e.InCalibrationSet).All(e => e.Invalid);
                    break;
                case ImageSetType.Transform:
                    noValidImages = !noImages && model.ElementsReadonly.Where(e => e.InTransformSet).Count(e => !e.Invalid) < 1;
                    break;
                case ImageSetType.SpatialMap:
                    noValidImages = !noImages && model.ElementsReadonly.Where(e => e.InSpatialMapSet).Count(e => !e.Invalid) < 1;
                    break;
            }
            if (noImages || noValidImages)
            {
                ShowMessageBox(Translator.Tr("Calibration Editor"),
                               Translator.Tr("No valid images found"),
                               Translator.Tr("To finish requested action valid images must be present."),
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The view is reset in every case; element data and statistics are reloaded only when the
        /// model reports that it actually cleared a spatial map.
        /// </summary>
        private void ResetSpatialMap()
        {
            view.ResetView(ImageSetType.SpatialMap);
            if (!model.ResetSpatialMap())
            {
                return;
            }

            UpdateCurrentElement();
        }

        /// <summary>
        /// Same pattern as ResetSpatialMap: the view is always reset, and the element is refreshed
        /// only when the model cleared a transform.
        /// </summary>
        private void ResetTransform()
        {
            view.ResetView(ImageSetType.Transform);
            if (!model.ResetTransform())
            {
                return;
            }

            UpdateCurrentElement();
        }

        /// <summary>
        /// Same pattern again, passing true to the model's reset, unlike the board search, which
        /// passes false.
        /// </summary>
        private void ResetCalibration()
        {
            view.ResetView(ImageSetType.Calibration);
            if (!model.ResetCalibration(true))
            {
                return;
            }
            UpdateCurrentElement();
        }

        /// <summary>
        /// Every edit path ends here so the flag and the view's saving options stay in step.
        /// </summary>
        private void NotifyProgramChanged()
        {
            ProgramChanged = true;
            UpdateSavingState();
        }

        /// <summary>
        /// A CalibrationElement gets its statistics loaded with elementChanged true; any other
        /// value, including null, clears the element panel.
        /// </summary>
        private void ShowImage(IElement selectedElement)
        {
            if (selectedElement is CalibrationElement)
            {
                RequestElementData(true);
            }
            else
            {
                view.ShowElementSpecificData(null, true);
            }
        }

        /// <summary>
        /// Pushes the current saving options to the view, so it must run after any change to
        /// ProgramChanged.
        /// </summary>
        private void UpdateSavingState()
        {
            view.UpdateSavingState(GetSavingOptions());
        }

        /// <summary>
        /// Lets the model build the options, telling it whether unsaved edits exist.
        /// </summary>
        public PluginOptions GetSavingOptions()
        {
            return model.GetSavingOptions(ProgramChanged);
        }

        /// <summary>
        /// Reloads the current element with elementChanged false, then the general statistics,
        /// after a result changed without the selection changing.
        /// </summary>
        private void UpdateCurrentElement()
        {
            RequestElementData(false);
            UpdateGeneralStatistics();
        }

        private void UpdateGeneralStatistics()
        {
            view.ShowGeneralStatistics(model.GetGeneralStatistics());
        }

        /// <summary>
        /// A new ParametersSet is passed by ref so the view can fill or replace it; every
        /// computation calls this first so the model works with the values shown on screen.
        /// </summary>
        private void UpdateParameters()
        {
            ParametersSet parameters = new ParametersSet();
            view.GetParameters(ref parameters);
            model.SetParameters(parameters);
        }

        /// <summary>
        /// Prepares the view and then wires its events. The selection manager is created first
        /// because the view and the first-element selection below use it. Mode, saving state and
        /// parameters are pushed to the view before any handler is attached, so events raised by
        /// those calls do not reach this controller.
        /// </summary>
        public void InitializeView()
        {
            InitializeSelectionManager();

            view.InitializeBeforeShow();
            view.SetMode(model.PluginType);
            UpdateSavingState();
            view.SetParameters(model.GetParameters());
            // The covered region is updated before the general statistics, which are read from the
            // model right after.
            model.UpdateCoveredRegion();
            UpdateGeneralStatistics();

            if (selectionManager.FilteredElements.Any())
            {
                selectionManager.CurrentElement = selectionManager.FilteredElements.First();
            }

            // Set after the initial parameters are in place, so ParametersChanged starts clearing
            // results only from here on.
            viewInitialized = true;

            view.RequestCalibration += RequestCalibration;
            view.RequestFindBoards += RequestFindBoardsForCalibration;
            view.RequestRemoveElement += RequestRemoveElement;
            view.RequestSelectImage += RequestSelectImage;
            view.RequestSelectImages += RequestSelectImages;
            view.ParametersChanged += ParametersChanged;
            view.RequestModelReset += ModelReset;
            view.RequestAddNewImageWithDialog += RequestAddNewImagesWithDialog;
            view.RequestAddNewImage += RequestAddNewImages;
            view.RequestGeneralData += UpdateGeneralStatistics;
            view.PointListChanged += WorldTransformPointListChanged;
            view.RequestTransformEstimation += RequestTransformEstimation;
            // Adapts the single-board event to the private method; the bool? result is discarded
            // because the view event has no return path for it.
            view.RequestFindBoardsForTransform += (int id, bool ask) => RequestFindBoardsForTransform(id, ask);
            // The multigrid event reuses the same method with -1, which selects the search over
            // all transform images.
            view.RequestFindBoardsForTransform_Multigrid += (bool ask) => RequestFindBoardsForTransform(-1, ask);
            view.RequestSpatialMapCreation += RequestSpatialMapCreation;
            view.CancelRequested += ViewOnCancelRequested;
            view.ModelSizeNotificationRequested += ViewOnModelSizeNotificationRequested;
            view.ElementPathChangeRequested += ViewOnElementPathChangeRequested;
            view.RequestImportElementFromProgram += ViewOnRequestImportElementFromProgram;
            view.DefaultParametersRequested += ViewOnDefaultParametersRequested;
            view.RequestUnmapSourcePixels += RequestUnmapSourcePixels;
            view.RequestCalculateDefaultOrigin += ViewOnRequestCalculateDefaultOrigin;
            view.InverseAxisChanged += ViewOnInverseAxisChanged;
            view.BoardThicknessChanged += ViewBoardThicknessChanged;
        }

        /// <summary>
        /// Needs both model and view already set: the manager is built from the model, and the view
        /// receives it together with the model.
        /// </summary>
        private void InitializeSelectionManager()
        {
            selectionManager = new SelectionManager(model);
            // A change of current element redraws the element panel through ElementChanged and
            // ShowImage.
            selectionManager.CurrentElementChanged += ElementChanged;
            model.ElementsSetChanged += ElementsAdded;
            view.SetSelectionManager(selectionManager, model);
        }

        private void ElementChanged(IElement element)
        {
            ShowImage(element);
        }

        /// <summary>
        /// Restores model data after loading a saved program, reporting any images that could not
        /// be loaded to the view. It returns at once when there are no elements. Restoration runs
        /// on a worker thread; if it finishes within the 100 wait the progress window is never
        /// shown, otherwise a modal window stays up until the worker is no longer busy. Cancel is
        /// disabled in this window, so the restore cannot be interrupted.
        /// </summary>
        public void RestoreDataAfterDeserialization()
        {
            if (!model.ElementsReadonly.Any())
            {
                return;
            }

            using (var window = view.CreateProgressBarWindow(Translator.Tr("Calibration Editor"),
                                                                Translator.Tr("Loading settings"),
                                                                null,
                                                                true))
            {
                BackgroundWorker worker = new BackgroundWorker();
                ManualResetEventSlim startEvent = new ManualResetEventSlim(false);
                window.CancelDisabled = true;
                window.Interval = 20;


                window.Finished += (sender, args) =>
                {
                    // The window polls this handler and closes once the worker reports it is not
                    // busy.
                    args.Finished = !worker.IsBusy;
                };

                worker.DoWork += delegate
                {
                    if (!model.RestoreDataAfterDeserialization())
                    {
                        view.AddLoadingError(Translator.Tr("Application was unable to load some images. Please review images' paths."));
                    }
                    // Signalled after the restore and any error report, so a successful wait means
                    // the work is complete.
                    startEvent.Set();
                };

                worker.RunWorkerAsync();
                if (!startEvent.Wait(100))
                {
                    window.ShowDialog();
                }
                worker.Dispose();
            }
        }

        public void MarkChangedAfterBackwardFixing()
        {
            ProgramChanged = true;
        }

        /// <summary>
        /// Runs a job on a BackgroundWorker with a progress window and returns true or false from
        /// the job, or null when the cancel event was set. The cancel event is set both by the user
        /// cancelling and by an exception in the job. For example, if the job throws with the
        /// message "x", exceptionMessage is "x" and the result is null, which is why callers test
        /// the message before the result.
        /// </summary>
        private bool? AsyncJob(string title, string jobDesc, Func<ManualResetEventSlim, bool> job, Action<CancelEventHandlerArgs> cancel, out string exceptionMessage)
        {
            using (var window = view.CreateProgressBarWindow(title, jobDesc, Translator.Tr("Canceling..."), true))
            {
                BackgroundWorker worker = new BackgroundWorker();
                // Passed to the job as its cancellation signal; TryCancel and the exception
                // handler both set it.
                ManualResetEventSlim cancelEvent = new ManualResetEventSlim(false);
                ManualResetEventSlim startEvent = new ManualResetEventSlim(false);

                // Polling interval of the progress window; each tick asks Finished whether the
                // worker is still busy.
                window.Interval = 100;

                window.Finished += (sender, args) =>
                {
                    args.Finished = !worker.IsBusy;
                };

                // The cancel event is set before the callback runs, and args.Canceled reports true
                // only when the worker has already stopped.
                window.TryCancel += (sender, args) =>
                {
                    cancelEvent.Set();
                    args.Canceled = !worker.IsBusy;
                    cancel?.Invoke(args);
                };
                string tmpExceptionMessage = string.Empty;
                bool success = false;
                worker.DoWork += delegate
                {
                    try
                    {
                        // Runs on the worker thread; success and tmpExceptionMessage are read by
                        // the calling thread only after the worker has stopped.
                        success = job((cancelEvent));
                    }
                    catch (Exception ex)
                    {
                        tmpExceptionMessage = ex.Message;
                        cancelEvent.Set();
                        success = false;
                    }
                    // Set on both paths, so a short wait below returns true whenever the job
                    // ended, whether normally or with an exception.
                    startEvent.Set();
                };

                worker.RunWorkerAsync();
                // Jobs that finish within 200 skip the window entirely; otherwise the window runs
                // modally, and after it closes the caller waits until the worker has stopped
                // before reading any result.
                if (!startEvent.Wait(200))
                {
                    window.ShowDialog();
                    while (worker.IsBusy) ;
                }
                worker.Dispose();

                exceptionMessage = tmpExceptionMessage;

                // Checked after the worker has finished, so a cancel pressed during the job turns
                // even a true result into null.
                if (cancelEvent.IsSet)
                {
                    return null;
                }
                return success;
            }
        }

        /// <summary>
        /// Every dialog from this controller is owned by the editor window through view.Window and
        /// is shown by the view.
        /// </summary>
        private DialogResult ShowMessageBox(string title, string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var parameters = new MessageBoxParameters()
            {
                Owner = view.Window,
                Title = title,
                Header = header,
                Message = message,
                Buttons = buttons,
                Icon = icon
            };
            return view.ShowMessageBox(parameters);
        }

        /// <summary>
        /// Upgrades serialized configuration XML to version 7 in place. A missing Version node
        /// counts as -1, and every block whose threshold is above the stored version runs in order.
        /// For example, a file at version 4 runs the blocks for versions below 5, 6 and 7. It
        /// returns false without touching config when no block runs, which happens for version 7
        /// and above. Otherwise it writes Version 7 and replaces config with the re-saved document.
        /// Unparsable XML raises ApplicationException, and a non-numeric Version makes int.Parse
        /// throw.
        /// </summary>
        internal static bool ApplyBackwardCompability(ref byte[] config)
        {
            XmlDocument xmlDoc = new XmlDocument();
            using (var f = new MemoryStream(config))
            {
                try
                {
                    xmlDoc.Load(f);
                }
                catch
                {
                    throw new ApplicationException(Translator.Tr("Configuration is invalid"));
                }
            }

            bool anyChanges = false;
            int xmlCalibrationVersion = -1;
            string versionString = XmlExtensions.GetNodeValue_OrNull(xmlDoc, "/Model/Version");
            if (versionString != null)
                xmlCalibrationVersion = int.Parse(versionString);

            // Unversioned files get an xsi:type of PixelsOutputConfiguration on the generator
            // parameters. World-unit centre points and output sizes are converted to pixels using
            // the stored world transform. anyChanges is set only when the parameters node exists.
            if (xmlCalibrationVersion == -1)
            {
                // update SpatialMapGenerator
                XmlNode generatorsParameters = xmlDoc.SelectSingleNode("/Model/SpatialMapGenerator/Parameters");
                XmlAttribute parametersAttributes = xmlDoc.CreateAttribute("xsi:type");
                parametersAttributes.Value = "PixelsOutputConfiguration";

                XmlExtensions.DeserializeNode(xmlDoc, "/Model/TransformEstimation/Result",
                                              typeof(RectificationTransformTextSerializer), out object result);

                RectificationTransformTextSerializer transform = result as RectificationTransformTextSerializer;

                if (generatorsParameters?.Attributes != null)
                {
                    generatorsParameters.Attributes.Append(parametersAttributes);

                    string centerUnits = XmlExtensions.GetNodeValue_OrNull(generatorsParameters, "./CenterPointUnit");
                    string sizeUnits = XmlExtensions.GetNodeValue_OrNull(generatorsParameters, "./OutputSizeUnit");

                    // update center point
                    if (centerUnits != "Pixels")
                    {
                        // Without a stored transform the centre point is left in its original
                        // units.
                        if (transform?.Value != null)
                        {
                            XmlExtensions.DeserializeNode(generatorsParameters, "./CenterPoint", typeof(Point2D), out object centerPoint);
                            if (centerPoint != null)
                            {
                                Point2D input = (Point2D)centerPoint;
                                List<Point2D> output = new List<Point2D>();
                                // Maps the single world-plane centre point into image coordinates;
                                // the first output point replaces the stored centre.
                                BravaRexKit.AVL.WorldPlanePointsToImage(new List<Point2D> { input }, transform.Value, output);

                                XmlExtensions.SerializeTo(generatorsParameters, "./CenterPoint", typeof(Point2D), output[0]);
                            }
                        }
                    }

                    // update size
                    if (sizeUnits != "Pixels")
                    {
                        if (transform?.Value != null)
                        {
                            XmlExtensions.GetNodeValue(generatorsParameters, "./OutputHeight", out int height);
                            XmlExtensions.GetNodeValue(generatorsParameters, "./OutputWidth", out int width);
                            XmlExtensions.GetNodeValue(generatorsParameters, "./WorldScale", out float scale);

                            // Sizes are scaled by WorldScale and truncated by the cast; for
                            // example, a height of 100 with a scale of 2.5 becomes 250, and 3 with
                            // 0.5 becomes 1.
                            XmlExtensions.SetNodeValue(generatorsParameters, "./OutputHeight", (int)(height * scale));
                            XmlExtensions.SetNodeValue(generatorsParameters, "./OutputWidth", (int)(width * scale));
                        }
                    }

                    // dispose rectification transform if exists
                    transform?.Dispose();

                    anyChanges = true;
                }
            }

            // Versions below 2 rename CircleBoardDetector to CirclesDetector in both the
            // calibration and transform detectors. Where a WorldSquareSize exists, its text is
            // copied into a new CircleRadius element.
            if (xmlCalibrationVersion < 2)
            {
                // update PointsDetector types 
                XmlNode detector = xmlDoc.SelectSingleNode("/Model/CameraCalibration/PointsDetector");
                XmlAttribute detectorAttribute = detector.Attributes["xsi:type"];
                if (detectorAttribute.Value == "CircleBoardDetector")
                {
                    detectorAttribute.Value = "CirclesDetector";

                    XmlNode squareSize = xmlDoc.SelectSingleNode("/Model/CameraCalibration/PointsDetector/WorldSquareSize");
                    if (squareSize != null)
                    {
                        XmlElement circleSize = xmlDoc.CreateElement("CircleRadius");
                        circleSize.InnerText = squareSize.InnerText;
                        detector.AppendChild(circleSize);
                    }
                }

                detector = xmlDoc.SelectSingleNode("/Model/TransformEstimation/PointsDetector");
                detectorAttribute = detector.Attributes["xsi:type"];
                if (detectorAttribute.Value == "CircleBoardDetector")
                {
                    detectorAttribute.Value = "CirclesDetector";
                    XmlNode squareSize = xmlDoc.SelectSingleNode("/Model/TransformEstimation/PointsDetector/WorldSquareSize");
                    if (squareSize != null)
                    {
                        XmlElement circleSize = xmlDoc.CreateElement("CircleRadius");
                        circleSize.InnerText = squareSize.InnerText;
                        detector.AppendChild(circleSize);
                    }
                }

                anyChanges = true;
            }

            // Versions below 3 get an empty Mode element under TransformEstimation. It is set to
            // Manual when Origin or WorldAxisX is marked xsi:nil, and to OffgridOrigin otherwise.
            if (xmlCalibrationVersion < 3)
            {
                XmlNode transformEstimation = xmlDoc.SelectSingleNode("/Model/TransformEstimation");
                if (transformEstimation != null)
                {
                    transformEstimation.AppendChild(xmlDoc.CreateNode(XmlNodeType.Element, "Mode", null));
                }

                XmlAttribute originNull = transformEstimation.SelectSingleNode("./Origin").Attributes["xsi:nil"];
                XmlAttribute axisXNull = transformEstimation.SelectSingleNode("./WorldAxisX").Attributes["xsi:nil"];
                if (originNull != null || axisXNull != null)
                {
                    XmlExtensions.SetNodeValue(transformEstimation, "./Mode", TransformEstimationMode.Manual);
                }
                else
                {
                    XmlExtensions.SetNodeValue(transformEstimation, "./Mode", TransformEstimationMode.OffgridOrigin);
                }

                anyChanges = true;
            }

            // Versions below 4 pair each image point with the world point at the same index into a
            // single transform grid, so three image points and three world points become one grid
            // of three. The old flat error segment list is wrapped as the only entry of a list of
            // lists.
            if (xmlCalibrationVersion < 4)
            {
                // update TransformEstimation -> add grids, update errors, change Segment for Errors/Segments
                XmlExtensions.DeserializeNode(xmlDoc, "/Model/TransformEstimation/ImagePoints", typeof(Point2D[]), out object imagePoints);
                XmlExtensions.DeserializeNode(xmlDoc, "/Model/TransformEstimation/WorldPoints", typeof(Point2D[]), out object worldPoints);

                if (imagePoints != null && worldPoints != null)
                {
                    Point2D[] imgPts = (Point2D[])imagePoints;
                    Point2D[] wPts = (Point2D[])worldPoints;

                    List<TransformEstimationPoint> points = new List<TransformEstimationPoint>();
                    points.AddRange(imgPts.Select((ip, i) => new TransformEstimationPoint(ip, wPts[i])));

                    List<TransformEstimationGrid> grids = new List<TransformEstimationGrid>
                    {
                        new TransformEstimationGrid(points.ToArray())
                    };

                    XmlNode transformEstimationNode = xmlDoc.SelectSingleNode("/Model/TransformEstimation");
                    transformEstimationNode?.AppendChild(xmlDoc.CreateNode(XmlNodeType.Element, "Grids", null));
                    XmlExtensions.SerializeTo(transformEstimationNode, "./Grids", typeof(List<TransformEstimationGrid>), grids);
                }

                XmlExtensions.DeserializeNode(xmlDoc, "/Model/TransformEstimation/Errors/Segments", typeof(List<Segment2D>), out object errors);
                if (errors != null)
                {
                    List<Segment2D> errorsOld = (List<Segment2D>)errors;
                    List<List<Segment2D>> errorsNew = new List<List<Segment2D>>
                    {
                        errorsOld
                    };

                    XmlExtensions.SerializeTo(xmlDoc.SelectSingleNode("/Model/TransformEstimation/Errors"), "./Segments",
                        typeof(List<List<Segment2D>>), errorsNew);
                }

                anyChanges = true;
            }

            // Versions below 5 map the detector type CircleBoardGridDetector to CirclesDetector in
            // both detector nodes.
            if (xmlCalibrationVersion < 5)
            {
                //update enum name 
                XmlAttribute detectorAttribute = xmlDoc.SelectSingleNode("/Model/CameraCalibration/PointsDetector").Attributes["xsi:type"];
                if (detectorAttribute.Value == "CircleBoardGridDetector")
                {
                    detectorAttribute.Value = "CirclesDetector";
                }
                detectorAttribute = xmlDoc.SelectSingleNode("/Model/TransformEstimation/PointsDetector").Attributes["xsi:type"];
                if (detectorAttribute.Value == "CircleBoardGridDetector")
                {
                    detectorAttribute.Value = "CirclesDetector";
                }

                anyChanges = true;
            }

            // Versions below 6 handle grids differently by mode. In any non-manual mode each grid
            // is resized to the image size of the first element in the transform set, keeping its
            // origin and angle, and gets that element's index as ElementID only in LabeledGrid
            // mode. When no element is in the transform set, all grids are dropped. In Manual mode
            // the grids are written back unchanged.
            if (xmlCalibrationVersion < 6)
            {
                //update bunding rectangle and element id
                XmlExtensions.DeserializeNode(xmlDoc, "/Model/TransformEstimation/Grids", typeof(List<TransformEstimationGrid>), out object grids);
                List<TransformEstimationGrid> gridsList = (List<TransformEstimationGrid>)grids;
                XmlNode transformEstimationNode = xmlDoc.SelectSingleNode("/Model/TransformEstimation");

                if (grids != null && gridsList.Any())
                {
                    XmlExtensions.DeserializeNode(xmlDoc, "/Model/Elements", typeof(List<CalibrationElement>), out object elements);
                    List<CalibrationElement> elementsList = (List<CalibrationElement>)elements;

                    XmlExtensions.DeserializeNode(transformEstimationNode, "./Mode", typeof(TransformEstimationMode), out object mode);
                    TransformEstimationMode xmlMode = (TransformEstimationMode)mode;
                    if (xmlMode != TransformEstimationMode.Manual)
                    {
                        int index = elementsList.FindIndex(el => el.InTransformSet);
                        if (index != -1)
                        {
                            CalibrationElement element = elementsList[index];
                            foreach (TransformEstimationGrid grid in gridsList)
                            {
                                // A grid without a rectangle takes a fixed default, whose origin
                                // and angle are kept while its size is replaced on the next line.
                                Rectangle2D boundingRectangle = grid.BoundingRectangle ?? new Rectangle2D(0, 0, 0, 400f, 400f);

                                grid.BoundingRectangle = new Rectangle2D(boundingRectangle.Origin, boundingRectangle.Angle,
                                    element.ImageFormat.Width, element.ImageFormat.Height);

                                grid.ElementID = (xmlMode == TransformEstimationMode.LabeledGrid) ? index : null;
                            }
                        }
                        else
                        {
                            gridsList.Clear();
                        }
                    }

                    XmlExtensions.SerializeTo(transformEstimationNode, "./Grids", typeof(List<TransformEstimationGrid>), gridsList);
                }
                anyChanges = true;
            }

            // Versions below 7 build CalculatedWorldPoints with one list per grid. Each list takes
            // the grid's CalculatedWorldPoint values, or its WorldPoint values when none exist. A
            // grid with neither still adds an empty list, so list positions stay aligned with grid
            // positions.
            if (xmlCalibrationVersion < 7)
            {
                //look for TransformEstimationGrids in the document grid-wise, calculate CalculatedWorldPoints from them, serialize and save for future loads.
                XmlNodeList worldPointsNodes = xmlDoc.SelectNodes("/Model/TransformEstimation/Grids/TransformEstimationGrid");
                if (worldPointsNodes != null && worldPointsNodes.Count > 0)
                {
                    List<List<Point2D>> pointList = new List<List<Point2D>>();
                    for (int i = 0; i < worldPointsNodes.Count; i++)
                    {
                        var singleGridNode = worldPointsNodes[i];
                        List<Point2D> singleGridPointList = new List<Point2D>();

                        var WorldPointNodes = singleGridNode.SelectNodes("TransformPoints/TransformEstimationPoint/CalculatedWorldPoint");

                        if (WorldPointNodes != null && WorldPointNodes.Count > 0)
                        {
                            for (int j = 0; j < WorldPointNodes.Count; j++)
                            {
                                XmlExtensions.DeserializeNode(WorldPointNodes[j], ".", typeof(Point2D), out object point);
                                singleGridPointList.Add((Point2D)point);
                            }
                        }
                        else
                        {
                            var WorldPointsNew = singleGridNode.SelectNodes("TransformPoints/TransformEstimationPoint/WorldPoint");
                            if (WorldPointsNew != null && WorldPointsNew.Count > 0)
                            {
                                for (int j = 0; j < WorldPointsNew.Count; j++)
                                {
                                    XmlExtensions.DeserializeNode(WorldPointsNew[j], ".", typeof(Point2D), out object point);
                                    singleGridPointList.Add((Point2D)point);
                                }
                            }
                        }
                        pointList.Add(singleGridPointList);
                    }
                    XmlNode transformEstimationNode = xmlDoc.SelectSingleNode("/Model/TransformEstimation");
                    transformEstimationNode?.AppendChild(xmlDoc.CreateNode(XmlNodeType.Element, "CalculatedWorldPoints", null));
                    XmlExtensions.SerializeTo(transformEstimationNode, "CalculatedWorldPoints", typeof(List<List<Point2D>>), pointList);
                }
                anyChanges = true;
            }

            if (!anyChanges)
            {
                return false;
            }

            //Update Model version
            XmlExtensions.SerializeTo(xmlDoc, "/Model/Version", typeof(int?), 7);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                xmlDoc.Save(memoryStream);
                config = memoryStream.ToArray();
                return true;
            }
        }

        /// <summary>
        /// Passes the segment through to the model, which computes the default origin for the grid
        /// at the given index and writes it back through ref.
        /// </summary>
        private void ViewOnRequestCalculateDefaultOrigin(int index, ref Segment2D segment)
        {
            model.CalculateDefaultOrigin(index, ref segment);
        }

        /// <summary>
        /// Inverting an axis invalidates the transform in the model and marks the program changed;
        /// the spatial map is not cleared here.
        /// </summary>
        public void ViewOnInverseAxisChanged()
        {
            model.ResetTransform();
            NotifyProgramChanged();
        }

        /// <summary>
        /// A new board thickness invalidates the computed transform in the same way, clearing it in
        /// the model and marking the program changed.
        /// </summary>
        private void ViewBoardThicknessChanged()
        {
            model.ResetTransform();
            NotifyProgramChanged();
        }
    }
}
