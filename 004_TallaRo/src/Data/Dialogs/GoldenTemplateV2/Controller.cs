/*
 * Connects the golden-template editor's view to its model. It answers view events for adding,
 * removing, selecting and re-pointing images, shows the current or averaged image, and runs
 * training on a background worker behind a progress window. SetModel and SetView must be called
 * before InitializeView, which builds the SelectionManager over the model, hands it to the view
 * and subscribes to the view's events. A single programChanged flag decides whether closing asks
 * to discard changes; edits, training and a version migration all set it.
 * ApplyBackwardCompatibility is static and works on raw configuration bytes before any model
 * exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using BravaRex;
using BravaRexKit;
using Common;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    internal class Controller : IController, ITrainingEditorBaseController, IDisposable
    {
        #region Initialization

        private IView view;
        private IModel model;
        /// <summary>
        /// Created in InitializeSelectionManager and null until InitializeView runs, so every
        /// request handler depends on that call having happened.
        /// </summary>
        private SelectionManager selectionManager;

        /// <summary>
        /// Set by edits, by training and by MarkChangedAfterBackwardFixing, and never cleared here;
        /// while it is true, ViewOnCancelRequested asks before discarding.
        /// </summary>
        private bool programChanged;

        /// <summary>
        /// Brings serialized configuration XML up to Model.VERSION by rewriting or adding the
        /// /Model/Version element. It returns true and replaces config only when the XML was
        /// altered, so the caller can mark the loaded model as changed. For example, XML with no
        /// Version element gains one, version stays -1, and the re-saved bytes are returned with
        /// true.
        /// </summary>
        internal static bool ApplyBackwardCompatibility(ref byte[] config)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document is parsed without fetching external entities or DTDs.
            xmlDoc.XmlResolver = null;
            using(MemoryStream configStream = new MemoryStream(config))
            {
                try
                {
                    xmlDoc.Load(configStream);
                }
                catch
                {
                    // Any parse failure comes out as one translated ApplicationException instead
                    // of the parser's own exception.
                    throw new ApplicationException(Translator.Tr("Configuration is invalid"));
                }
            }
            bool wasChanged = false;
            int version = -1;
            var versionNode = xmlDoc.SelectSingleNode("/Model/Version/text()");
            if(versionNode != null)
            {
                // If the text is not an integer, TryParse sets version to 0, which differs from
                // VERSION, so the node is rewritten.
                int.TryParse(versionNode.Value, out version);
                // After successful initialization, we should not destroy versioning information.
                if(version != Model.VERSION)
                {
                    versionNode.Value = Model.VERSION.ToString();
                    wasChanged = true;
                }
            }
            else
            {
                xmlDoc.DocumentElement.AddNode("Version", Model.VERSION);
                wasChanged = true;
            }
            // This runs after the node was already rewritten, but the throw leaves config
            // untouched: a saved version 2 against VERSION 1 stops here before any bytes are
            // written back.
            if(version > Model.VERSION)
                throw new ApplicationException(Translator.Tr("Configuration was saved with newer version of editor."));
            if(!wasChanged)
                return false;
            // The altered document is saved again so that the caller deserializes the updated XML.
            using(MemoryStream ms = new MemoryStream())
            {
                xmlDoc.Save(ms);
                config = ms.ToArray();
                return true;
            }
        }

        public void SetModel(IModel newModel)
        {
            this.model = newModel;
        }

        public void SetView(IView newView)
        {
            this.view = newView;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Helper for dialogs that need a title, a header and explicit buttons; the view's window
        /// owns the box.
        /// </summary>
        private DialogResult ShowMessageBox(string title, string header, string message,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var parameters = new MessageBoxParameters {
                Owner = this.view.Window,
                Title = title,
                Header = header,
                Message = message,
                Buttons = buttons,
                Icon = icon,
            };
            return this.view.ShowMessageBox(parameters);
        }

        private void NotifyProgramChanged()
        {
            this.programChanged = true;
        }

        /// <summary>
        /// Shows the full image behind a selected element. The display is cleared when nothing is
        /// selected, when the element is not a golden-template element, or when its file is
        /// missing. The image is disposed as soon as ShowElementSpecificData returns, so the view
        /// has to use or copy it during that call.
        /// </summary>
        private void ShowImage(IElement selectedElement)
        {
            GoldenTemplateV2Element el = selectedElement as GoldenTemplateV2Element;

            if(el == null || el.Invalid)
            {
                view.ShowElementSpecificData(null);
                return;
            }

            using(BravaRex.Image image = new BravaRex.Image())
            {
                BravaRexKit.AVL.LoadImage(el.FullFilePath, false, image);
                view.ShowElementSpecificData(image);
            }
        }

        internal void RestoreDataAfterDeserialization()
        {
            this.model.RestoreDataAfterDeserialization();
        }

        /// <summary>
        /// PluginForm.BeforeShow calls this after thumbnails are restored. The selection manager
        /// must exist before the view gets parameters and a current element. Its change handler is
        /// attached first, so choosing the first filtered element goes through ElementChanged. Each
        /// call subscribes all the view handlers again.
        /// </summary>
        public void InitializeView()
        {
            this.InitializeSelectionManager();
            this.view.SetParameters(this.model.GetParameters());
            if(this.selectionManager.FilteredElements.Any())
            {
                this.selectionManager.CurrentElement = this.selectionManager.FilteredElements.First();
            }
            this.view.RequestRemoveElement += obj => this.RequestRemoveElement(obj);
            this.view.RequestSelectImage += (o, b) => this.RequestSelectImage(o, b);
            this.view.RequestSelectImages += o => this.RequestSelectImages(o);
            this.view.CancelRequested += this.ViewOnCancelRequested;
            this.view.RequestAverageImage += this.ViewOnRequestAverageImage;
            this.view.RequestAddNewImageWithDialog += this.RequestAddNewImagesWithDialog;
            this.view.AddImagesDragAndDropRequested += this.AddImagesDragAndDropRequested;
            this.view.RequestChangeImagePath += ViewOnRequestChangeImagePath;
            this.view.RequestTraining += ViewOnTrainingRequested;
        }

        /// <summary>
        /// Closing goes ahead without asking when nothing changed; otherwise choosing No (return to
        /// editing) sets cancelClosing and keeps the editor open.
        /// </summary>
        private void ViewOnCancelRequested(ref bool cancelClosing)
        {
            cancelClosing = false;
            if(this.programChanged)
            {
                var parameters = new MessageBoxParameters {
                    Title = Translator.Tr("Golden Template Editor"),
                    Header = Translator.Tr("Do you want to discard unsaved changes?"),
                    Message = Translator.Tr("Some changes are not saved and will be lost."),
                    Icon = MessageBoxIcon.Warning,
                    Buttons = MessageBoxButtons.YesNo,
                    CustomYesText = Translator.Tr("&Discard changes"),
                    CustomNoText = Translator.Tr("&Return to editing")
                };

                var result = view.ShowMessageBox(parameters);
                cancelClosing = result == DialogResult.No;
            }
        }

        /// <summary>
        /// Checks the inputs, then trains the model on a background worker. Training needs at least
        /// 3 images in the whole set, not only the filtered ones, and a non-empty object mask drawn
        /// in the view. Either failure shows a warning and leaves trainingSuccess untouched.
        /// </summary>
        private void ViewOnTrainingRequested(ref bool trainingSuccess)
        {
            if(this.selectionManager.AllElementsCount < 3)
            {
                this.view.ShowMessageBox(new MessageBoxParameters {
                    Header = Translator.Tr("Too few images"),
                    Message = Translator.Tr("At least 3 images (5 is recommended) are needed for training."),
                    Icon = MessageBoxIcon.Warning,
                });
                return;
            }
            if(this.view.GetParameters().ObjectMask.Empty)
            {
                this.view.ShowMessageBox(new MessageBoxParameters {
                    Header = Translator.Tr("Empty object mask"),
                    Message = Translator.Tr("Draw object mask before starting training."),
                    Icon = MessageBoxIcon.Warning,
                });
                return;
            }

            using(var progress = view.CreateProgressBarWindow(
                Translator.Tr("Golden Template Editor"),
                Translator.Tr("Training model"),
                Translator.Tr("Canceling..."),
                true))
            {
                var worker = new BackgroundWorker();
                var cancelEvent = new ManualResetEventSlim(false);
                var startEvent = new ManualResetEventSlim(false);

                // The progress window polls every 100 ms and counts as finished once the worker is
                // no longer busy.
                progress.Interval = 100;
                progress.Finished += (sender, args) => args.Finished = !worker.IsBusy;
                // Cancel raises cancelEvent for PerformTraining and asks the processing library to
                // abort the running call; the window closes only if the worker has already
                // stopped.
                progress.TryCancel += (sender, args) =>
                {
                    cancelEvent.Set();
                    args.Canceled = !worker.IsBusy;
                    ProcessHelper.CancelCurrentWork();
                };
                string trainingError = string.Empty;
                bool success = false;
                // Runs off the UI thread. The view's current parameters are copied into the model
                // first, so training uses unsaved edits. An exception is kept as trainingError and
                // also sets cancelEvent, so the outcome reads as failed. startEvent is set when
                // the work ends, whether it succeeded or not.
                worker.DoWork += (sender, args) =>
                {
                    try
                    {
                        BravaRexKit.ProcessHelper.ResetIsCurrentWorkCancelled();
                        this.model.SetParameters(this.view.GetParameters());
                        success = this.model.PerformTraining(cancelEvent);
                    }
                    catch(Exception ex)
                    {
                        trainingError = ex.Message;
                        cancelEvent.Set();
                    }
                    startEvent.Set();
                };

                worker.RunWorkerAsync();
                // If training completes within 200 ms the progress window is never shown;
                // otherwise it runs modally until Finished or a cancel closes it.
                if(!startEvent.Wait(200))
                {
                    progress.ShowDialog();
                    //Wait until thread is finished. Otherwise plugin will
                    //precipitously close, which can be bad.
                    while(worker.IsBusy)
                    {
                    }
                }

                worker.Dispose();
                // A cancel, or a false result with no exception message, shows nothing; only a
                // captured exception message is reported.
                if(cancelEvent.IsSet || !success)
                {
                    if(!string.IsNullOrEmpty(trainingError))
                    {
                        ShowMessageBox(Translator.Tr("Golden Template Editor"),
                            Translator.Tr("Could not train model"),
                            trainingError,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
                // Every training attempt replaces or clears the trained model, so any attempt
                // counts as an unsaved change.
                this.programChanged = true;
                trainingSuccess = success;
            }
        }

        private void InitializeSelectionManager()
        {
            this.selectionManager = new SelectionManager(this.model);
            // CurrentElementChanged drives the image preview through ElementChanged.
            this.selectionManager.CurrentElementChanged += (o) => this.ElementChanged(o);
            this.view.SetSelectionManager(selectionManager);
        }

        private void ElementChanged(IElement element)
        {
            this.ShowImage(element);
        }
        #endregion

        /// <summary>
        /// PluginForm calls this when ApplyBackwardCompatibility rewrote the stored configuration,
        /// so the migrated data counts as unsaved and closing prompts before discarding it.
        /// </summary>
        public void MarkChangedAfterBackwardFixing()
        {
            this.programChanged = true;
        }

        public void RequestSelectImages(HashSet<IElement> selectedElements)
        {
            this.selectionManager.SelectMultipleElements(selectedElements);
        }

        public void RequestSelectImage(IElement selectedElement, bool state)
        {
            this.selectionManager.SelectElement(selectedElement, state);
        }

        /// <summary>
        /// Keeps the selection at the same position. The index of the first selected element in the
        /// filtered list is taken before removal, and afterwards the element at that index, clamped
        /// to the last one, is selected. For example, with five filtered images and the fifth
        /// selected and removed, the new last image (index 3) is selected. Nothing is selected when
        /// the list becomes empty.
        /// </summary>
        private void RequestRemoveElement(List<IElement> obj)
        {
            List<IElement> filteredElements = this.selectionManager.FilteredElements.ToList();
            int itemIndex = filteredElements.IndexOf(this.selectionManager.SelectedElements.First());
            this.model.RemoveElements(obj);
            this.selectionManager.UpdateFilteredElements(true);
            filteredElements = this.selectionManager.FilteredElements.ToList();
            if(filteredElements.Count > 0)
            {
                IElement elementToSelect = filteredElements[Math.Min(filteredElements.Count - 1, itemIndex)];
                this.selectionManager.SelectElement(elementToSelect, true);
            }

            this.view.UpdateImagesList();
            this.NotifyProgramChanged();
        }

        public void RequestAddNewImagesWithDialog()
        {
            // A null result means no files were chosen, and nothing changes.
            string[] paths = this.view.ChooseNewImages();
            if(paths == null)
                return;

            this.RequestAddNewImages(paths);
        }

        private void AddImagesDragAndDropRequested(List<string> obj)
        {
            if(obj == null || !obj.Any())
                return;

            this.RequestAddNewImages(obj.ToArray());
        }

        /// <summary>
        /// ImportElements adds all paths or none. On success the last model element becomes
        /// current; imports are appended, so that is the final imported image. The view's undo
        /// history is also reset. On failure the model is unchanged and its message is shown.
        /// </summary>
        private void RequestAddNewImages(string[] paths)
        {
            if(this.model.ImportElements(paths, out string errorMessage))
            {
                this.selectionManager.UpdateFilteredElements(false);
                this.selectionManager.CurrentElement = this.model.GetElements().Last();
                this.view.UpdateImagesList();
                this.view.ResetUndo();
                this.NotifyProgramChanged();
            }
            else
            {
                ShowMessageBox(Translator.Tr("Golden Template Editor"),
                    Translator.Tr("Could not load images"),
                    errorMessage,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the pixel average of every filtered element whose file exists. With no elements at
        /// all the display is cleared; if elements exist but none is valid, an empty output image
        /// is shown. The loaded images are disposed after the view has been given the result.
        /// </summary>
        private void ViewOnRequestAverageImage()
        {
            if(this.selectionManager.AllElementsCount == 0)
            {
                this.view.ShowElementSpecificData(null);
                return;
            }

            List<Image> images = new List<Image>();
            foreach(var el in this.selectionManager.FilteredElements.OfType<GoldenTemplateV2Element>().Where(i => !i.Invalid))
            {
                Image img = new Image();
                BravaRexKit.AVL.LoadImage(el.FullFilePath, false, img);
                images.Add(img);
            }
            using(var output = new Image())
            {
                if(images.Count > 0)
                {
                    BravaRexKit.AVL.AverageImages_OfArray(images, output);
                }
                this.view.ShowElementSpecificData(output);
            }

            foreach(var im in images)
            {
                im.Dispose();
            }
        }

        /// <summary>
        /// Lets the user point an element at another file. The dialog starts from the current
        /// stored path, the element's image format and the model's working directory. After OK,
        /// LoadThumbnail recomputes FullFilePath, Invalid and the thumbnail, and the thumbnail
        /// cache is saved. The main image is redrawn only if this element is the first selected
        /// one. The cast requires el to be a GoldenTemplateV2Element.
        /// </summary>
        private void ViewOnRequestChangeImagePath(IElement el)
        {
            var e = (GoldenTemplateV2Element)el;
            using(var pickImgWindow = this.view.CreateImagePathSelectorDialog())
            {
                pickImgWindow.Path = e.FilePath;
                pickImgWindow.AcceptedFormat = e.ImageFormat;
                pickImgWindow.WorkingDirectory = this.model.WorkingDirectory;

                if(pickImgWindow.ShowDialog(this.view.Window) != DialogResult.OK)
                    return;

                e.FilePath = pickImgWindow.Path;
                e.LoadThumbnail(this.model.WorkingDirectory);
                this.model.ThumbsManager?.SaveThumbnails();
                if(this.selectionManager.FirstSelectedElement() == e)
                {
                    ShowImage(e);
                }
                this.NotifyProgramChanged();
            }
        }
    }
}
