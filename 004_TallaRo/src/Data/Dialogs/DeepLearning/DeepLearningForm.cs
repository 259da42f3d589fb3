/*
 * Acts as the view of a deep-learning training editor. SetConfig builds one samples editor per
 * training mode and docks it. FillPlugin then calls SetupEditor, which forwards that editor's
 * events, and events from the elements presenter wired in the constructor, to the form's own
 * public events, and loads classes, filters and the property grid. The controller pushes images,
 * regions, ROIs, statistics and service status back through the public methods, and gets dialogs
 * from the Create* factory methods. SetConfig must run before FillPlugin and before any method
 * that touches samplesEditor. The shared updateCount batches drawing suspension, and the
 * grid-search dialog is built once and reused.
 */
using Garmetra;
using BravaRex;
using ZENLEVIO.Controls;
using ZENLEVIO.Controls.PropertyType;
using ZENLEVIO.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using Newtonsoft.Json;
using WelreVio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Windows.Parameters;
using System.Diagnostics;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public partial class DeepLearningForm : Form, IDeepLearningPluginView
    {
        /// <summary>
        /// Maps digit keys to class indexes for ProcessCmdKey. D1 gives index 0 and D9 gives index
        /// 8, while D0 comes last and gives index 9, so pressing 0 targets the tenth class.
        /// </summary>
        private static readonly Keys[] numberKeys =
        {
            Keys.D1,
            Keys.D2,
            Keys.D3,
            Keys.D4,
            Keys.D5,
            Keys.D6,
            Keys.D7,
            Keys.D8,
            Keys.D9,
            Keys.D0
        };

        /// <summary>
        /// Copied from the config's Mode in SetConfig. Every mode branch in SetupEditor,
        /// UpdatePatchSize and ProcessCmdKey assumes it matches the concrete type of samplesEditor
        /// created alongside it.
        /// </summary>
        private TrainingMode editorMode;
        /// <summary>
        /// Created in SetConfig and docked into samplesEditorPanel. Most methods dereference it
        /// without a null check, so SetConfig must have run first; ShowAlgorithmSpecificSettings is
        /// the only caller that uses a null-conditional.
        /// </summary>
        private ISamplesEditor samplesEditor;
        /// <summary>
        /// Added to the components container, so it is disposed with the form. It works as a
        /// one-shot 100 ms delay: the Tick handler stops it before refreshing, and ThumbnailUpdated
        /// ignores calls while it is running, so a burst of calls produces one delayed refresh.
        /// </summary>
        private System.Windows.Forms.Timer defferedThumbnailsUpdate;
        /// <summary>
        /// Nesting depth of BeginShowElement/EndShowElement pairs. Drawing is resumed only when
        /// this returns to zero.
        /// </summary>
        private int updateCount = 0;
        /// <summary>
        /// Null until the first AutomaticTrainingShowWindow, which builds it once and reuses it
        /// afterwards. ReportAutomaticTrainingProblem, CancelAutomaticTraining and
        /// AutomaticTrainingFinished dereference it directly, so they assume it already exists.
        /// </summary>
        private GridSearchForm_DL gridSearchDialog;
        /// <summary>
        /// Holds the last list given to SetAssociatedRois. The AssociatedShapeSelected handler
        /// looks up the selected shape in it to find the owning element.
        /// </summary>
        private List<AssociatedRoi> associatedRois;
        /// <summary>
        /// Extra tooltip text for the service status. It is assigned only in the
        /// InvalidProtocolVersion case, and UpdateServiceLabelTooltip places it ahead of the GPU
        /// details.
        /// </summary>
        private string currentStatusLabel = null;
        /// <summary>
        /// Multi-line service and GPU description built by ParseWelcomeMessage. It is null when no
        /// usable welcome message was received, and it becomes the second part of the status
        /// tooltip.
        /// </summary>
        private string additionalGpuData = null;
        /// <summary>
        /// Short suffix that UpdateStatusLabel appends to the "online" label. An empty value adds
        /// nothing.
        /// </summary>
        private string additionalCardName = null;
        
        /// <summary>
        /// Full path of the HTML report for the current grid-search iteration. IterationStarted
        /// computes it and AutomaticTrainingFinished hands it to the dialog.
        /// </summary>
        private string automaticTrainingReportsPath = null;
        /// <summary>
        /// Model directory for the current grid-search iteration. It is set in IterationStarted,
        /// passed to the controller there, and reported back to the dialog in
        /// AutomaticTrainingFinished.
        /// </summary>
        private string automaticTrainingModelsPath = null;

        /// <summary>       
        /// Return the object which manage the data (model) and which this form is in charge to show visually.
        /// </summary>
        public DeepLearningController Controller { get; set; }

        /// <summary>
        /// A model which will by prepared to train.
        /// </summary>
        public TrainingConfig Config { get; set; }

        /// <summary>
        /// Exposes the form itself as a Control, so interface callers can use it as the owner of
        /// dialogs and message boxes.
        /// </summary>
        public Control Form
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the grid-search dialog only while it exists, is not disposed and is visible;
        /// otherwise it returns this form. Callers therefore get whichever window is currently on
        /// top.
        /// </summary>
        public Control CurrentTopForm
        {
            get
            {
                if (gridSearchDialog != null && !gridSearchDialog.IsDisposed && gridSearchDialog.Visible)
                {
                    return gridSearchDialog;
                }

                return Form;
            }
        }

        /// <summary>
        /// Last status received through UpdateServiceStatus. UpdateStatusLabel reads it, so
        /// ParseWelcomeMessage can rebuild the label without a new status.
        /// </summary>
        private ServerStatus serviceStatus;

        public ISelectionManagerReadOnly SelectionManager { get; set; }

        /// <summary>
        /// The value returned by the handler replaces DialogResult in FormClosing. With several
        /// subscribers, only the last handler's return value is kept, as with any multicast Func
        /// delegate.
        /// </summary>
        public event Func<FormClosingEventArgs, DialogResult, DialogResult> BeforeWindowClosed;

        public event Action<List<AdditionalFilter>> AdditionalFilterRequested;
        public event Action<List<AdditionalFilter>> AdditionalFilterChanged;

        public event Action<TrainingObjectData> NewInstanceCreated;

        public event Action DefaultThresholdRequested;
        public event Func<string> SaveTrainingReportRequested;
        public event Action<int> HeatmapChangeRequested;

        public event Action CurrentInstanceSplitRequested;
        public event Action NextElementSelectionRequested;
        public event Action PreviousElementSelectionRequested;
        public event Action DebugRequested;
        public event Action<Rectangle2D?> AddNewRoiRequested;
        public event Action RawHeatmapRequested;
        public event Action<TrainingElement> AssociatedRoiSelected;

        public event Action RemoveCurrentElementRequested;
        public event Action<string> ImportDataFromZillinRequested;
        public event Action ExportDataToZillinRequested;
        public event Action<bool> AutoMarkingRequested;
        public event Action<IElement> ChangePathRequested;
        public event Action<List<IElement>> TransformPathsRequested;
        public event Action OpenVersionDetailsRequested;
        public event Action<string> ChangeModelPathRequested;
        public event Action ChangeMultipleImagesPathsRequested;

        public event Action<PathsSizePair> TemplateEdgesRequested;

        /// <summary>
        /// Shared by every tooltip the form sets and disposed explicitly in Dispose, because it is
        /// not added to the components container.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();

        #region Events of Editor

        #region Global Editor's Events (this editor is used by any mode)

        /// <summary>
        /// Starting these events with an empty delegate lets the form invoke them directly, as with
        /// ImportMaskRequested(), without checking for null. Events declared without an initializer
        /// are invoked with ?. instead.
        /// </summary>
        public event Action ImportMaskRequested = delegate { };
        public event Action ExportMaskRequested = delegate { };
        public event Action CurrentElementImportPointsRequested = delegate { };
        public event Action<ExportSelectionType> ExportPointsRequested = delegate { };
        public event Action RegionViewModeChanged = delegate { };
        public event Action<TrainingObjectData, TrainingObject> ObjectUpdateRequested = delegate { };

        public event Action<List<IElement>> RemoveElementsRequested = delegate { };

        #endregion

        #region Unsupervised Editor's Events

        public event Action<BravaRex.Region> MarkedRegionChangeRequested = delegate { };

        #endregion

        #region Classification Editor's Events

        public event Action SolveSelectedElementsRequested = delegate { };

        public event Action SolveAllElementsRequested = delegate { };

        #endregion

        public event Action TrainingStartRequested = delegate { };

        public event Action TrainingContinueRequested = delegate { };

        public event Action ModelDetailsRequested = delegate { };

        public event Action<RoiShape> RoiSetToAllRequested = delegate { };

        public event Action<RoiShape> RoiChangeRequested = delegate { };

        public event Action<DialogResult> WindowClosed = delegate { };

        #endregion

        public event Action<IElement, bool> SelectElementRequested = delegate { };
        public event Action<HashSet<IElement>> SelectMultipleElementsRequested = delegate { };
        public event Action OpenAddImagesAndMasksDialogRequested = delegate { };
        public event Action<List<TrainingElement>> ExportImagesAndMasksRequested = delegate { };

        public event Action<List<TrainingElement>, TrainingClass> ElementClassChangeRequested = delegate { };
        public event Action<List<TrainingElement>, TypeOfSet> ElementTypeOfSetChangeRequested = delegate { };
        public event Action<string, object> ConfigPropertyChanged = delegate { };
        public event Action<TrainingClass> OpenAddImageDialogRequested = delegate { };
        public event Action ImportDataFromFilesRequested = delegate {  };

        public event Action<List<string>> AddImagesDragAndDropRequested = delegate { };
        public event Action<Func<IElement, bool>> ChangeFilterRequested = delegate { };

        public event Action<TrainingObject> SelectedObjectChanged = delegate { };
        public event Action<TrainingObjectData> AddNewObjectRequested = delegate { };
        public event Action<TrainingObject> RemoveSelectedObjectRequested = delegate { };
        public event Action<TrainingClass> SetCurrentObjectClassRequested = delegate { };
        public event Action<AlgorithmSpecificSettings> AlgorithmSettingsUpdateRequested = delegate { };

        public event Action RedrawingThumbnailsRequested = delegate { };
        public event Action<TrainingElement> FirstVisibleElementChanged = delegate { };

        #region Form's setup

        /// <summary>
        /// InitializeComponent must come first because every following step reads or changes
        /// designer-created controls. The constructor then applies DPI scaling and translations,
        /// and forwards presenter events to the form's events. Editor-specific wiring waits for
        /// SetConfig and FillPlugin, because the samples editor does not exist yet.
        /// </summary>
        public DeepLearningForm()
        {
            InitializeComponent();

            helpIcon.Cursor = Studio.Cursors.Hand;

            // Replaces the designer's splitter distance with 315 scaled for the current DPI.
            rightSplitContainer.SplitterDistance = HighDPIHelper.Rescale(315);

            // Scaled copies of the button images. Dispose releases them, because they are not
            // owned by the designer's resources.
            trainButton.Image = HighDPIHelper.ScaleImage(Properties.Resources.training_start_small);
            resumeButton.Image = HighDPIHelper.ScaleImage(Properties.Resources.training_resume_small);

            // Hides the Tip column and sets the value column to 160 pixels scaled for DPI.
            modelProperties.HideColumn(ColumnName.Tip);
            modelProperties.SetColumnWidth(ColumnName.Value, HighDPIHelper.Rescale(160));
            modelProperties.PropertyValueChanged += ModelProperties_PropertyValueChanged;
            modelProperties.RequestStringTranslation += RequestStringTranslation;

            // Runs after InitializeComponent so translated texts overwrite the designer's English
            // defaults.
            Retranslate();

            // F1 (HelpRequested) and the title-bar help button open the same help page as the help
            // icon.
            HelpRequested += (sender, args) => OpenHelp();
            HelpButtonClicked += (s, e) => OpenHelp();

            elementsPresenterControl.RemoveElementsRequested += (elements) => RemoveElementsRequested?.Invoke(elements);

            elementsPresenterControl.SelectElementRequested += (element, selected) =>
            {
                SelectElementRequested.Invoke(element, selected);
            };

            elementsPresenterControl.SelectMultipleElementsRequested += (elementsToSelect) =>
            {
                SelectMultipleElementsRequested.Invoke(elementsToSelect);
            };

            elementsPresenterControl.ElementClassChangeRequested += (elements, newClass) =>
            {
                ElementClassChangeRequested?.Invoke(elements, newClass);
            };

            elementsPresenterControl.ElementTypeOfSetChangeRequested += (elements, newSet) =>
            {
                ElementTypeOfSetChangeRequested?.Invoke(elements, newSet);
            };

            elementsPresenterControl.OpenAddImageDialogRequested += () =>
            {
                OnOpenAddImageDialogRequested(null);
            };

            elementsPresenterControl.OpenAddImagesDialogAndMarkRequested += (newClass) =>
            {
                OnOpenAddImageDialogRequested(newClass);
            };

            elementsPresenterControl.OpenAddImagesAndMasksDialogRequested += () =>
            {
                OpenAddImagesAndMasksDialogRequested.Invoke();
            };

            elementsPresenterControl.ExportImagesAndMasksRequested += (elements) =>
            {
                ExportImagesAndMasksRequested.Invoke(elements);
            };

            // Routes this presenter command to the import path with a null file name.
            // Drag-and-drop instead passes the dropped file.
            elementsPresenterControl.ImportDataFromFiles2 += () =>
            {
                ImportDataFromZillinRequested?.Invoke(null);
            };

            elementsPresenterControl.ExportToZillin += () =>
            {
                ExportDataToZillinRequested?.Invoke();
            };

            // Raises the import synchronously and then refreshes the list, so elements added by
            // the handler appear at once.
            elementsPresenterControl.ImportDataFromFiles += () =>
            {
                ImportDataFromFilesRequested.Invoke();
                elementsPresenterControl.UpdateContents();
            };

            elementsPresenterControl.ChangeFilterRequested += (filter) =>
            {
                ChangeFilterRequested.Invoke(filter);
            };

            // A drop of exactly one existing file is checked for being an export file: its name
            // must end in ".json", compared case-insensitively, and its full text must contain
            // "ExportFileSchemeVersion". For example, one "set.JSON" file with that text goes to
            // the import event and stops there. Two JSON files, or a JSON file without that text,
            // fall through and are all added as images.
            elementsPresenterControl.AddImagesDragAndDropRequested += (fileNames) =>
            {
                if (fileNames.Count == 1)
                {
                    string firstFileName = fileNames[0];
                    if (firstFileName.ToLower().EndsWith(".json") && File.Exists(firstFileName) &&
                        File.ReadAllText(firstFileName).Contains("ExportFileSchemeVersion"))
                    {
                        ImportDataFromZillinRequested?.Invoke(firstFileName);
                        return;
                    }
                }

                AddImagesDragAndDropRequested.Invoke(fileNames);
            };

            // Only TrainingElement items are forwarded; any other element type is ignored.
            elementsPresenterControl.FirstVisibleElementChanged += element =>
            {
                if (element is TrainingElement trainingElement)
                {
                    FirstVisibleElementChanged.Invoke(trainingElement);
                }
            };

            // Both filter callbacks refresh the presenter after the handler runs, so a filter
            // change made by the handler shows at once.
            elementsPresenterControl.AdditionalFiltersChanged += list =>
            {
                AdditionalFilterChanged?.Invoke(list);
                elementsPresenterControl.UpdateContents();
            };

            elementsPresenterControl.AdditionalFiltersRequested += list =>
            {
                AdditionalFilterRequested?.Invoke(list);
                elementsPresenterControl.UpdateContents();
            };

            elementsPresenterControl.ChangeImagePathRequested += element =>
            {
                ChangePathRequested.Invoke(element);
            };

            elementsPresenterControl.TransformImagePathsRequested += elements =>
            {
                TransformPathsRequested.Invoke(elements);
            };
            
            elementsPresenterControl.ReplaceMultipleImagesPathsRequested += () =>
            {
                ChangeMultipleImagesPathsRequested?.Invoke();
            };

            // A custom icon from the settings replaces the icon set by the designer.
            if (DLSettings.Instance.UseCustomIcon)
            {
                Icon = DLSettings.Instance.CustomIcon;
            }

            // Stop runs before Updatethumbnails, so the timer fires once per Start however long
            // the refresh takes.
            defferedThumbnailsUpdate = new System.Windows.Forms.Timer(components);
            defferedThumbnailsUpdate.Interval = 100;
            defferedThumbnailsUpdate.Enabled = false;
            defferedThumbnailsUpdate.Tick += (s, o) =>
            {
                defferedThumbnailsUpdate.Stop();
                Updatethumbnails();
            };
            
            // Runs last, after Retranslate.
            InitAccessibleNames();
        }
        
        /// <summary>
        /// Translates the text with its context, then fills the {n} placeholders from parameters.
        /// The result goes back through the ref argument, as the property grid's translation
        /// callback expects.
        /// </summary>
        void RequestStringTranslation(string text, string context, object[] parameters, ref string result)
        {
            result = string.Format(Translator.TrContext(text, context), parameters);
        }
        
        /// <summary>
        /// Sets fixed accessible names that begin with "#". They do not change with the UI
        /// language, unlike the Text values set by Retranslate.
        /// </summary>
        private void InitAccessibleNames()
        {
            this.AccessibleName = "#DeepLearningPlugin_Form";
            okButton.AccessibleName = "#DeepLearningPlugin_OkButton";
            cancelButton.AccessibleName = "#DeepLearningPlugin_CancelButton";
            applyButton.AccessibleName = "#DeepLearningPlugin_ApplyButton";
            samplesEditorPanel.AccessibleName = "#DeepLearningPlugin_EditorPanel";
            startServiceLabel.AccessibleName = "#DeepLearningPlugin_StartServiceButton";
            helpIcon.AccessibleName = "#DeepLearningPlugin_HelpButton";
        }

        /// <summary>
        /// Redraw of the editor and presenter stays suspended for the whole update. The finally
        /// block makes sure EndShowElement still balances the counter if a handler throws. The
        /// config change is raised first, so every later step reads the updated config.
        /// </summary>
        private void ModelProperties_PropertyValueChanged(string name, object value)
        {
            BeginShowElement();
            try
            {
                ConfigPropertyChanged(name, value);
                if (editorMode == TrainingMode.Unsupervised)
                {
                    // In Unsupervised mode, changing the network type or approach can change which
                    // properties apply. The grid and feature-size indicator are refreshed first,
                    // then the Featurewise defaults are enforced.
                    if (name == "NetworkType" || name == "NetworkApproach")
                    {
                        RemovePropertiesAndHideFeatureSizeInUnsupervised();
                        ChangeValueOfDenosingParameters();
                        
                    }
                }

                // In Supervised mode, a network type change refreshes the patch indicator and the
                // property grid.
                if (editorMode == TrainingMode.Supervised && name == "NetworkType")
                {
                    UpdatePatchInSupervised();
                    modelProperties.UpdateSource();
                }
                
                if (editorMode == TrainingMode.Unsupervised2 && name == "NetworkType")
                {
                    modelProperties.UpdateSource();
                }

                // In Unsupervised2 mode, every property change re-reads ModelSize from the facade
                // and writes it into the grid row, if such a row exists. This keeps a derived size
                // shown as current.
                if (editorMode == TrainingMode.Unsupervised2)
                {
                    var cast = (Unsupervised2TrainingConfigFacade) ((Unsupervised2TrainingConfig)Config).GetPropertiesFacade();
                    var sizeProperty = (RValue)modelProperties.GetPropertyByName("ModelSize");
                    if (sizeProperty != null)
                    {
                        modelProperties.SetPropertyData(sizeProperty, new Garmetra.String(cast.ModelSize));
                    }
                }

                // Runs last for every mode, so the patch or translation indicator reflects the
                // final config values.
                UpdatePatchSize();
            }
            finally
            {
                EndShowElement();
            }
        }

        /// <summary>
        /// Applies only to UnsupervisedTrainingConfig; other configs return at once. With the
        /// Featurewise approach, density is forced to Medium and patch size is raised to at least
        /// 64. For example, 32 becomes 64 and 128 stays 128. The grid is then refreshed to show the
        /// forced values.
        /// </summary>
        private void ChangeValueOfDenosingParameters()
        {
            if (!(this.Config is UnsupervisedTrainingConfig config))
            {
                return;
            }

            if (config.NetworkApproach == LocalNetworkApproach.Featurewise)
            {
                config.Density = LocalNetworkDensity.Medium;
                config.PatchSize = Math.Max(64, config.PatchSize);
                modelProperties.UpdateSource();
            }
        }

        private void Updatethumbnails()
        {
            elementsPresenterControl.UpdateContents();
        }

        /// <summary>
        /// Focus goes to the samples editor before the base class raises Shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            samplesEditor.Focus();

            base.OnShown(e);
        }

        protected virtual void OnOpenAddImageDialogRequested(TrainingClass trainingClass)
        {
            OpenAddImageDialogRequested?.Invoke(trainingClass);
        }

        /// <summary>
        /// Called once from FillPlugin; each further call would attach every handler again. The
        /// common editor events are wired first, then the mode-specific interface. Unsupervised
        /// modes check the type and throw InvalidCastException on a mismatch, and the other modes
        /// use direct casts that throw the same exception. samplesEditor must therefore be the type
        /// SetConfig created for editorMode.
        /// </summary>
        private void SetupEditor()
        {
            samplesEditor.SetRoiToAllClicked += SamplesEditorOnSetRoiToAllClicked;
            samplesEditor.SelectionManager = SelectionManager;
            // Forwards the editor's current ROI and then refreshes thumbnails, which may show the
            // ROI.
            samplesEditor.RoiChanged += (s, a) =>
            {
                RoiChangeRequested?.Invoke(samplesEditor.Roi);
                elementsPresenterControl.UpdateContents();
            };

            samplesEditor.GenerateReportClicked += () => SaveReport();

            if (editorMode == TrainingMode.Unsupervised || editorMode == TrainingMode.Unsupervised2)
            {
                if (!(samplesEditor is IAnomalyDetectionEditor editor))
                {
                    throw new InvalidCastException();
                }

                editor.LabelAsBadClicked += LabelAsBadClicked;
                editor.LabelAsGoodClicked += LabelAsGoodClicked;
                editor.LabelAsGoodAndGoNextRequested += LabelAsGodAndGoNextRequested;
                editor.LabelAsBadAndGoNextRequested += LabelAsBadAndGoNextRequested;
                editor.ThresholdChangeRequested += ChangeThreshold;
                // Subscribes the delegate the form event holds right now, not a forwarding lambda.
                // Only handlers already attached to DefaultThresholdRequested when SetupEditor
                // runs are reached.
                editor.DefaultThresholdRequested += DefaultThresholdRequested;
            }
            else if (editorMode == TrainingMode.Supervised)
            {
                var editor = (IDetectFeaturesEditor) samplesEditor;

                editor.DisplayModeChanged += (sender, args) => RegionViewModeChanged?.Invoke();

                // Order matters: the edited layer is sent as the marked region first, then
                // thumbnails are redrawn, then the presenter shows them.
                editor.ToolChangeCommitted += () =>
                {
                    MarkedRegionChangeRequested.Invoke(editor.GetCurrentLayer());
                    RedrawingThumbnailsRequested.Invoke();
                    
                    elementsPresenterControl.UpdateContents();
                };


                editor.ImportButtonClicked += importButton_Click;
                editor.ExportButtonClicked += exportButton_Click;
                editor.SelectedClassChanged += SelectedClassChanged;
                editor.ClassesEditorButtonPressed += ClassesEditorPressed;
                editor.HeatmapChangeRequested += (id) => HeatmapChangeRequested?.Invoke(id);
                // Parameter changes build SupervisedAlgorithmSpecificSettings from the editor's
                // Threshold and Tolerance.
                editor.AlgorihmParametersChanged += SupervisedChangeThreshold;
            }
            else if (editorMode == TrainingMode.Classification)
            {
                var editor = (IClassificationEditor) samplesEditor;
                editor.ClassesEditorButtonPressed += ClassesEditorPressed;
                // Like DefaultThresholdRequested, this passes the event's current delegate, so
                // handlers must be attached before SetupEditor runs.
                editor.RemoveCurrentElementRequested += RemoveCurrentElementRequested;
            }
            else if (editorMode == TrainingMode.InstanceSegmentation)
            {
                var editor = (IInstanceSegmentationEditor) samplesEditor;
                editor.ObjectUpdateRequested += (trainingObject, selected) =>
                {
                    ObjectUpdateRequested.Invoke(trainingObject, selected);
                    elementsPresenterControl.UpdateContents();
                };

                // Drawing is suspended while the new instance is handled. The presenter refresh
                // and EndShowElement sit in finally, so they run even if the handler throws.
                editor.NewInstanceCreated += (trainingObject) =>
                {
                    BeginShowElement();
                    try
                    {
                        NewInstanceCreated?.Invoke(trainingObject);
                    }
                    finally
                    {
                        elementsPresenterControl.UpdateContents();
                        EndShowElement();
                    }
                };

                editor.ImportButtonClicked += importButton_Click;
                editor.ExportButtonClicked += exportButton_Click;
                editor.CurrentInstanceSplitRequested += () => CurrentInstanceSplitRequested?.Invoke();
            }
            else if (editorMode == TrainingMode.PointLocalization)
            {
                var editor = (IPointLocalizationEditor) samplesEditor;
                editor.ObjectUpdateRequested += (trainingObject, selected) =>
                {
                    ObjectUpdateRequested.Invoke(trainingObject, selected);
                    elementsPresenterControl.UpdateContents();
                };
                editor.ImportButtonClicked += () => CurrentElementImportPointsRequested();
                // The export selection type from the editor passes through unchanged.
                editor.ExportButtonClicked += onlyActive => ExportPointsRequested(onlyActive);
            }
            else if (editorMode == TrainingMode.RectangleLocalization)
            {
                var editor = (IRectangleLocalizationEditor) samplesEditor;
                editor.ObjectUpdateRequested += (trainingObject, selected) =>
                {
                    ObjectUpdateRequested.Invoke(trainingObject, selected);
                    elementsPresenterControl.UpdateContents();
                };
                editor.TemplateEdgesRequested += p => TemplateEdgesRequested?.Invoke(p);
            }

            // Applies to any editor implementing IEditorWithInstances, on top of its mode branch.
            // The form events are captured here with whatever subscribers they hold at this
            // moment.
            if (samplesEditor is IEditorWithInstances instancesEditor)
            {
                instancesEditor.AddNewObjectRequested += AddNewObjectRequested;
                instancesEditor.SelectedObjectChanged += SelectedObjectChanged;
                instancesEditor.RemoveSelectedObjectRequested += RemoveSelectedObjectRequested;
                instancesEditor.SetCurrentObjectClassRequested += SetCurrentObjectClassRequested;
                instancesEditor.ClassesEditorButtonPressed += ClassesEditorPressed;
                instancesEditor.SelectedClassChanged += SelectedClassChanged;
            }

            samplesEditor.ClassifyClicked += (sender, args) => SolveSelectedElementsRequested();
            samplesEditor.ClassifyAllClicked += (sender, args) => SolveAllElementsRequested();
            samplesEditor.OpenGridSearchClicked += SamplesEditor_OpenGridSearchClicked;

            samplesEditor.AddNewRoiRequested += (r) => AddNewRoiRequested?.Invoke(r);
            // Finds the entry whose Shape equals the selected shape. If none matches (index -1),
            // nothing is raised.
            samplesEditor.AssociatedShapeSelected += shape =>
            {
                var index = associatedRois.FindIndex(ar => ar.Shape == shape);
                if (index != -1)
                {
                    AssociatedRoiSelected?.Invoke(associatedRois[index].Element);
                }
            };

            elementsPresenterControl.Mode = editorMode;

            // Classification shows the element list in details view; other modes keep the
            // presenter's default view.
            if (editorMode == TrainingMode.Classification)
            {
                elementsPresenterControl.SetViewMode(ElementsPresenterControl.ViewModeType.Details);
            }
            
            // The view-element factory is told the mode, so thumbnails are drawn for this training
            // mode.
            var factory = new ElementsPresenterControl_DL.DeepLearningViewElementFactory();
            factory.TrainingMode = editorMode;
            elementsPresenterControl.ViewElementFactory = factory;

            // The grid edits the config's property facade. The Unsupervised2 branch of
            // ModelProperties_PropertyValueChanged casts this facade back to
            // Unsupervised2TrainingConfigFacade.
            modelProperties.DataSource = Config.GetPropertiesFacade();

            samplesEditor.AutoMarkingRequested += advanced =>
                AutoMarkingRequested?.Invoke(advanced);

            modelManagerControl.OpenVersionDetailsRequested += () => OpenVersionDetailsRequested?.Invoke();
        }

        private void SamplesEditor_OpenGridSearchClicked()
        {
            AutomaticTrainingShowWindow();
        }

        /// <summary>
        /// Asks a subscriber to write the report. The returned file is opened with its default
        /// application only when the path is non-empty and the file exists.
        /// </summary>
        private void SaveReport()
        {
            var reportPath = SaveTrainingReportRequested();
            if (!string.IsNullOrEmpty(reportPath) && File.Exists(reportPath))
            {
                Process.Start(reportPath);
            }
        }

        /// <summary>
        /// Only sets DialogResult; for a form shown modally, setting it closes the form.
        /// </summary>
        public void Close(DialogResult result)
        {
            DialogResult = result;
        }

        /// <summary>
        /// Clears the heatmap and forces an immediate repaint with Invalidate and Refresh. It then
        /// switches to the result tab and disables the form and the grid for the duration of
        /// training. The train and resume buttons are disabled first through
        /// UpdateTrainingButtons(false).
        /// </summary>
        public void UpdateFormBeforeTraining()
        {
            UpdateTrainingButtons(false);
            samplesEditor.ClearHeatmap();
            samplesEditor.Invalidate();
            samplesEditor.Refresh();
            samplesEditor.ShowResultTab();
            Enabled = false;
            modelProperties.Enabled = false;
        }

        /// <summary>
        /// Reverses UpdateFormBeforeTraining. Resume is re-enabled only if a resumable model is now
        /// found, and UpdateUiAfterSolving refreshes the element list.
        /// </summary>
        public void UpdateFormAfterTraining()
        {
            UpdateTrainingButtons(true);
            modelProperties.Enabled = true;
            Enabled = true;
            samplesEditor.ShowResultTab();
            UpdateUiAfterSolving();
        }

        /// <summary>
        /// Applies the editor's current ROI to every element and then refreshes thumbnails.
        /// </summary>
        private void SamplesEditorOnSetRoiToAllClicked(object sender1, EventArgs eventArgs1)
        {
            RoiSetToAllRequested?.Invoke(samplesEditor.Roi);
            elementsPresenterControl.UpdateContents();
        }

        private void Retranslate()
        {
            cancelButton.Text = Translator.Tr("Exit Without Saving");
            // "&&" shows a single literal "&" in button text, because a single "&" would mark a
            // keyboard mnemonic.
            okButton.Text = Translator.Tr("Save && Exit");
            applyButton.Text = Translator.Tr("Save");
            trainButton.Text = Translator.Tr("Train");
            resumeButton.Text = Translator.Tr("Resume");
            // The trailing period and ellipsis are appended outside the translated strings.
            serviceStatusLabel.Text = Translator.Tr("Service is offline") + ".";
            parametersLabel.Text = Translator.Tr("Training Parameters");
            imagesLabel.Text = Translator.Tr("Image Set");

            startServiceLabel.Text = Translator.Tr("Start service");
            showModelDetailsLink.Text = Translator.Tr("Show Model Details") + "...";

            toolTip.SetToolTip(changeLocation,
                Translator.Tr(
                    "Switches this program to use a model located in another directory.\r\nYou will be able to get back to the old model later simply by switching back to its directory."));
            toolTip.SetToolTip(showModelDetailsLink, Translator.Tr("Show detailed information about previously trained model."));
            toolTip.SetToolTip(resumeButton,
                Translator.Tr("Resume previously saved training.\nChanging the algorithm parameters may prevent training continuation."));
            Text = Translator.Tr("Deep Learning Editor");

            modelPathLabel.Text = Translator.Tr("Path");
            copyModelPath.Text = Translator.Tr("Copy model path");
            navigateToModelDirectory.Text = Translator.Tr("Open model directory");
        }

        /// <summary>
        /// Copies the anomaly editor's T1 and T2 into a new settings object. It throws
        /// InvalidCastException if the editor is of another kind.
        /// </summary>
        private void ChangeThreshold(object sender1, EventArgs eventArgs1)
        {
            var setting = new UnsupervisedAlgorithmSpecificSettings();
            if (!(samplesEditor is IAnomalyDetectionEditor editor))
            {
                throw new InvalidCastException();
            }

            setting.T1 = editor.T1;
            setting.T2 = editor.T2;

            AlgorithmSettingsUpdateRequested.Invoke(setting);
        }

        private void SupervisedChangeThreshold()
        {
            var setting = new SupervisedAlgorithmSpecificSettings();

            if (!(samplesEditor is IDetectFeaturesEditor editor))
            {
                throw new InvalidCastException();
            }

            setting.Threshold = editor.Threshold;
            setting.Tolerance = editor.Tolerance;

            AlgorithmSettingsUpdateRequested.Invoke(setting);
        }

        /// <summary>
        /// Labels every currently selected element, not just the one shown. The selection is copied
        /// with ToList before the event is raised, so handlers that change it do not affect the
        /// list passed in.
        /// </summary>
        private void LabelCurrentElement(TrainingClass @class)
        {
            ElementClassChangeRequested?.Invoke(Controller.SelectedElements.ToList(), @class);
            elementsPresenterControl.UpdateContents();
        }

        private void LabelAsGoodClicked(object sender1, EventArgs eventArgs1)
        {
            LabelCurrentElement(TrainingClass.TrueClass);
        }

        private void LabelAsBadClicked(object sender1, EventArgs eventArgs1)
        {
            LabelCurrentElement(TrainingClass.FalseClass);
        }

        /// <summary>
        /// The label is applied before moving on, so it goes to the element that was selected when
        /// the command arrived.
        /// </summary>
        private void LabelAsBadAndGoNextRequested()
        {
            LabelCurrentElement(TrainingClass.FalseClass);
            NextElementSelectionRequested?.Invoke();
        }

        private void LabelAsGodAndGoNextRequested()
        {
            LabelCurrentElement(TrainingClass.TrueClass);
            NextElementSelectionRequested?.Invoke();
        }

        public void UpdateUiAfterSolving()
        {
            Enabled = true;
            elementsPresenterControl.UpdateContents();
        }

        public void UpdateUiBeforeSolving()
        {
            Enabled = false;
        }

        public void UpdateServiceStatus(StatusChangedEventArgs args)
        {
            serviceStatus = args.NewStatus;
            UpdateStatusLabel();
        }

        /// <summary>
        /// Shows the "Start service" link by default and hides it only in the Online case. Each
        /// status sets its own text and image. Online also appends the GPU or CPU suffix when one
        /// is known, so "Service is online." can become "Service is online. Using CPU.".
        /// InvalidProtocolVersion stores both protocol versions as tooltip text; Controller and
        /// ServerListener may be null there. The tooltip is rebuilt afterwards.
        /// </summary>
        private void UpdateStatusLabel()
        {
            startServiceLabel.Visible = true;
            toolTip.SetToolTip(serviceStatusLabel, null);
            switch (serviceStatus)
            {
                case ServerStatus.Unknown:
                    serviceStatusLabel.Text = Translator.TrContext("State of the service is unknown", "server status") + ".";
                    serviceStatusImage.Image = Properties.Resources.statusUnknown;
                    break;
                case ServerStatus.Offline:
                    serviceStatusLabel.Text = Translator.Tr("Service is offline") + ".";
                    serviceStatusImage.Image = Properties.Resources.statusMissing;
                    break;
                case ServerStatus.Online:
                    serviceStatusLabel.Text = Translator.Tr("Service is online") + ".";
                    if (!string.IsNullOrEmpty(additionalCardName))
                    {
                        serviceStatusLabel.Text += $" {additionalCardName}";
                    }

                    startServiceLabel.Visible = false;
                    serviceStatusImage.Image = Properties.Resources.statusOk;
                    break;
                case ServerStatus.InvalidProtocolVersion:
                    serviceStatusLabel.Text = Translator.Tr("Invalid service version") + ".";
                    currentStatusLabel = Translator.Tr("Deep Learning Editor protocol version: {0}", ServerCommunication.EditorProtocolVersion) + "\n" +
                                         Translator.Tr("Deep Learning Service protocol version: {0}", Controller?.ServerListener?.ServiceProtocolVersion);
                    serviceStatusImage.Image = Properties.Resources.statusYellow;
                    break;
            }

            UpdateServiceLabelTooltip();
        }

        /// <summary>
        /// Builds the tooltip from the status text and the GPU data. When both exist, a blank line
        /// separates them: the first AppendLine ends the status line and the second adds the empty
        /// line. If neither exists, both tooltips stay cleared.
        /// </summary>
        private void UpdateServiceLabelTooltip()
        {
            toolTip.SetToolTip(serviceStatusLabel, null);
            toolTip.SetToolTip(serviceStatusImage, null);
            var builder = new System.Text.StringBuilder();

            if (!string.IsNullOrEmpty(currentStatusLabel))
            {
                builder.Append(currentStatusLabel);
            }

            if (!string.IsNullOrEmpty(additionalGpuData))
            {
                if (builder.Length > 0)
                {
                    builder.AppendLine();
                    builder.AppendLine();
                }

                builder.AppendLine(additionalGpuData);
            }

            if (builder.Length > 0)
            {
                toolTip.SetToolTip(serviceStatusLabel, builder.ToString());
                toolTip.SetToolTip(serviceStatusImage, builder.ToString());
            }
        }

        /// <summary>
        /// Builds the title as "Deep Learning Editor - &lt;EditorName&gt;[*] - &lt;last folder of
        /// FullLocationDir&gt;". For example, a changed project named "Defects" at C:\models\run1
        /// gives "Deep Learning Editor - Defects* - run1". A location ending in a path separator
        /// yields an empty last part. The Save button is enabled only while there are changes.
        /// </summary>
        public void UpdateProjectChangesIndicator(bool isChanged)
        {
            var title = Translator.Tr("Deep Learning Editor") + " - " + Config.EditorName;
            if (isChanged)
            {
                title += "*";
            }

            title += " - " + System.IO.Path.GetFileNameWithoutExtension(Config.FullLocationDir);

            Text = title;
            UpdateApplyButtonState(isChanged);
        }

        private void UpdateApplyButtonState(bool state)
        {
            applyButton.Enabled = state;
        }
        
        /// <summary>
        /// Both unsupervised modes get the config's computed patch size. An Unsupervised2 config
        /// with the GoldenTemplate network also gets a maximum translation and switches the
        /// indicator to it; otherwise the patch indicator is used. Supervised mode sets only the
        /// patch size. Other modes are left unchanged.
        /// </summary>
        private void UpdatePatchSize()
        {
            if (editorMode == TrainingMode.Unsupervised || editorMode == TrainingMode.Unsupervised2)
            {
                var editor = (IAnomalyDetectionEditor)samplesEditor;
                editor.PatchSize = Config.ComputePatchSize();
                var unsuperv2Config = (Config as Unsupervised2TrainingConfig);
                if (unsuperv2Config != null && unsuperv2Config.NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
                {
                    editor.MaxTranslation = unsuperv2Config.ComputeMaxTranslation();
                    editor.IndicatorMode = IndicatorMode.MaxTranslation;
                }
                else
                {
                    editor.IndicatorMode = IndicatorMode.Patch;
                }

            }
            else if (editorMode == TrainingMode.Supervised)
            {
                ((IDetectFeaturesEditor) samplesEditor).PatchSize = Config.ComputePatchSize();
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal form; FormClosing may still replace the result.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            Controller.Save();
        }

        /// <summary>
        /// The designer gives this button DialogResult.Cancel. The button applies that value before
        /// raising Click, and this handler then overwrites it with Abort, so the button closes with
        /// Abort while Escape closes with Cancel.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
        }

        public void ShowAlgorithmSpecificSettings(AlgorithmSpecificSettings settings)
        {
            samplesEditor?.ShowSpecificSettings(settings);
        }

        /// <summary>
        /// Direct cast: valid only for editors that implement IEditorWithInstances.
        /// </summary>
        public void SelectObject(TrainingObject mask)
        {
            ((IEditorWithInstances)samplesEditor).SelectObject(mask);
        }

        private void SelectedClassChanged(string className)
        {
            Config.ChangeClass(className);
        }

        /// <summary>
        /// Without an owner the form opens maximized, and it does the same if the owner is
        /// maximized. Otherwise it takes the owner's location and size.
        /// </summary>
        private void DeepLearningForm_Load(object sender, EventArgs e)
        {
            if (Owner == null)
            {
                WindowState = FormWindowState.Maximized;
                return;
            }

            if (Owner.WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Maximized;
                return;
            }

            Location = Owner.Location;
            Size = Owner.Size;
        }

        /// <summary>
        /// Reports the final DialogResult, which FormClosing may already have replaced.
        /// </summary>
        private void DeepLearningForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            WindowClosed?.Invoke(DialogResult);
        }

        /// <summary>
        /// Gives the BeforeWindowClosed handler the closing arguments and the current result, and
        /// keeps whatever result it returns.
        /// </summary>
        private void DeepLearningForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (BeforeWindowClosed != null)
            {
                DialogResult = BeforeWindowClosed.Invoke(e, DialogResult);
            }
        }

        #region Training

        private void trainButton_Click(object sender, EventArgs e)
        {
            TrainingStartRequested?.Invoke();
        }

        private void resumeTraining_Click(object sender, EventArgs e)
        {
            TrainingContinueRequested?.Invoke();
        }

        /// <summary>
        /// The train button follows state. Resume is enabled only when the config is resumable, a
        /// model is found and state is true. IsModelFound is not consulted for non-resumable
        /// configs, so for them resume stays disabled whatever state is.
        /// </summary>
        private void UpdateTrainingButtons(bool state)
        {
            trainButton.Enabled = state;
            bool enableResumeButton = false;
            if (Config.IsResumable)
            {
                enableResumeButton = Config.IsModelFound() && state;
            }

            resumeButton.Enabled = enableResumeButton;
        }

        #endregion

        #region Editor Events Handlers

        /// <summary>
        /// Suspends drawing while the class editor runs, so class changes are drawn once after it
        /// returns.
        /// </summary>
        private void ClassesEditorPressed(object sender, EventArgs args)
        {
            BeginShowElement();
            try
            {
                Controller.OpenClassEditor();
            }
            finally
            {
                EndShowElement();
            }
        }

        /// <summary>
        /// The selection type is ignored; the mask export event takes no arguments.
        /// </summary>
        private void exportButton_Click(ExportSelectionType selectionType)
        {
            ExportMaskRequested();
        }

        /// <summary>
        /// Refreshes the list after the import so imported masks appear in the thumbnails.
        /// </summary>
        private void importButton_Click()
        {
            ImportMaskRequested();
            elementsPresenterControl.UpdateContents();
        }

        #endregion

        private void helpIcon_Click(object sender, EventArgs e)
        {
            OpenHelp();
        }

        private static void OpenHelp()
        {
            TallaRoHelp.Show("user_interface/DeepLearningTraining.html");
        }

        private void startServerLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Controller.StartService();
        }

        /// <summary>
        /// Returns quietly for any config that is not an UnsupervisedTrainingConfig, for example an
        /// Unsupervised2 config. It throws if the editor is not an anomaly editor. The feature-size
        /// indicator is shown only for the Local network type.
        /// </summary>
        private void RemovePropertiesAndHideFeatureSizeInUnsupervised()
        {
            if (!(Config is UnsupervisedTrainingConfig config))
            {
                return;
            }

            modelProperties.UpdateSource();

            if (!(samplesEditor is IAnomalyDetectionEditor anomalyDetectionEditor))
            {
                throw new InvalidCastException();
            }

            anomalyDetectionEditor.FeatureSizeIndicatorVisible = config.NetworkType == UnsupervisedNetwork.Local;
        }

        /// <summary>
        /// Returns quietly if either the config or the editor is of a different kind. The patch
        /// indicator is shown only for the DetectFeatures1 network type.
        /// </summary>
        private void UpdatePatchInSupervised()
        {
            if (!(Config is SupervisedTrainingConfig config))
            {
                return;
            }

            modelProperties.UpdateSource();

            if (!(samplesEditor is IDetectFeaturesEditor detectFeaturesEditor))
            {
                return;
            }

            detectFeaturesEditor.PatchSizeIndicatorVisible = config.NetworkType == SupervisedTrainingNetworkType.DetectFeatures1;
        }

        /// <summary>
        /// Needs SetConfig, Controller and SelectionManager to be set first, because SetupEditor
        /// and the presenter setup read them. Class-aware editors receive all classes and select
        /// the first one if any exist. Each config filter becomes a combo item whose predicate
        /// casts the element to TrainingElement. Each foreach iteration has its own filter
        /// variable, so every item tests its own filter.
        /// </summary>
        public void FillPlugin()
        {
            UpdateTrainingButtons(true);
            SetupEditor();
            if (samplesEditor is IClassManager manager)
            {
                manager.AddClasses(Config.Classes);
                if (Config.Classes.Count > 0)
                {
                    manager.SelectClass(0);
                }
            }

            elementsPresenterControl.Classes = Config.Classes;
            elementsPresenterControl.SelectionManager = Controller.SelectionManager;
            List<ElementsPresenterControl.FilterComboBoxItem> itemsForCombobox = new List<ElementsPresenterControl.FilterComboBoxItem>();
            foreach (var filter in Config.Filters)
            {
                itemsForCombobox.Add(new ElementsPresenterControl.FilterComboBoxItem(filter.Name, 
                                     e => filter.Filter((TrainingElement)e)));
            }
            elementsPresenterControl.SetFilters(itemsForCombobox);

            UpdatePatchSize();
            
            if (Config.Mode == TrainingMode.Unsupervised)
            {
                RemovePropertiesAndHideFeatureSizeInUnsupervised();
            }
            
            if (Config.Mode == TrainingMode.Supervised)
            {
                UpdatePatchInSupervised();
            }

            modelPathTextBox.Text = Config.FullLocationDir;
        }

        /// <summary>
        /// Suspends drawing on every call, even nested ones. Only the matching EndShowElement that
        /// brings updateCount back to zero resumes it.
        /// </summary>
        public void BeginShowElement()
        {
            WinTools.SuspendDrawing(samplesEditor as Control);
            WinTools.SuspendDrawing(elementsPresenterControl);
            updateCount++;
        }

        /// <summary>
        /// Example: Begin, Begin, End leaves the count at 1 and returns early. The next End reaches
        /// 0, notifies the editor and then resumes drawing on both controls. The editor is notified
        /// while drawing is still suspended.
        /// </summary>
        public void EndShowElement()
        {
            updateCount--;
            if (updateCount != 0)
            {
                return;
            }

            samplesEditor.OnElementShown();
            WinTools.ResumeDrawing(samplesEditor as Control);
            WinTools.ResumeDrawing(elementsPresenterControl);
        }

        /// <summary>
        /// Reloads all classes into a class-aware editor. A classIndex of -1 skips selecting a
        /// class. The editor and list are repainted in every case.
        /// </summary>
        public void UpdateClasses(int classIndex)
        {
            if (samplesEditor is IClassManager manager)
            {
                manager.AddClasses(Config.Classes);
                if (classIndex != -1)
                {
                    manager.SelectClass(classIndex);
                }
            }

            samplesEditor.Invalidate();
            elementsPresenterControl.UpdateContents();
        }

        public IClassesEditor CreateClassEditor(TrainingConfig model)
        {
            return new ClassesEditor(model);
        }

        /// <summary>
        /// Does nothing while the form is hidden or a delayed refresh is pending. A forced call on
        /// the UI thread refreshes immediately. Every call that gets this far then starts the timer
        /// and refreshes the presenter; calls from another thread post both steps with BeginInvoke.
        /// So a forced call on the UI thread refreshes twice now and once more after about 100 ms.
        /// </summary>
        public void ThumbnailUpdated(bool force)
        {
            if (!Visible)
            {
                return;
            }

            if (defferedThumbnailsUpdate.Enabled)
            {
                return;
            }

            if (force && InvokeRequired == false)
            {
                Updatethumbnails();
            }

            if (InvokeRequired == true)
            {
                BeginInvoke((MethodInvoker) (() => defferedThumbnailsUpdate.Start()));
                BeginInvoke((MethodInvoker) (() => elementsPresenterControl.UpdateContents()));
            }
            else
            {
                defferedThumbnailsUpdate.Start();
                elementsPresenterControl.UpdateContents();
            }
        }

        /// <summary>
        /// Picks the editor class for the mode; both unsupervised modes share
        /// AnomalyDetectionEditor. An unknown mode throws before anything is added to the panel.
        /// Additional filters are enabled only for Classification and Supervised, and the title is
        /// reset to the unchanged state.
        /// </summary>
        public void SetConfig(TrainingConfig model)
        {
            Config = model;
            editorMode = model.Mode;
            switch (model.Mode)
            {
                case TrainingMode.RectangleLocalization:
                    samplesEditor = new RectangleLocalizationEditor();
                    break;
                case TrainingMode.PointLocalization:
                    samplesEditor = new PointLocalizationEditor();
                    break;
                case TrainingMode.Supervised:
                    samplesEditor = new DetectFeaturesEditor();
                    break;
                case TrainingMode.Classification:
                    samplesEditor = new ClassificationEditor();
                    break;
                case TrainingMode.Unsupervised:
                    samplesEditor = new AnomalyDetectionEditor();
                    break;
                case TrainingMode.Unsupervised2:
                    samplesEditor = new AnomalyDetectionEditor();
                    break;
                case TrainingMode.InstanceSegmentation:
                    samplesEditor = new InstanceSegmentationEditor();
                    break;
                default:
                    throw new InvalidOperationException();
            }

            Control editorControl = (Control)samplesEditor;
            samplesEditorPanel.Controls.Add(editorControl);
            editorControl.Dock = DockStyle.Fill;

            var filtersVisible = editorMode == TrainingMode.Classification || editorMode == TrainingMode.Supervised;

            elementsPresenterControl.AdditionalFiltersEnabled = filtersVisible;

            UpdateProjectChangesIndicator(false);

        }

        public void OnBeforeElementChanged()
        {
            samplesEditor.OnBeforeElementChanged();
        }

        public void OnConfigParametersChanged()
        {
            modelProperties.UpdateSource();
        }

        public void OnElementChanged()
        {
            samplesEditor.OnElementChanged();
            elementsPresenterControl.UpdateContents();
        }

        private void showModelDetailsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ModelDetailsRequested();
        }

        public IModelsComparerForm CreateModelComparerForm()
        {
            return new ModelsComparerForm();
        }

        public IMultiplePathSelectorWindow CreateMultiplePathSelectorWindow()
        {
            return new MultiplePathSelectorWindow();
        }

        public void ShowGeneralStatistics(GeneralStatistics statistics)
        {
            samplesEditor.UpdateGeneralStatistics(statistics);
            elementsPresenterControl.UpdateContents();
        }

        public void ShowImage(BravaRex.Image image)
        {
            samplesEditor.SetBackground(image);
        }

        public void ShowPreprocessedImage(BravaRex.Image image)
        {
            samplesEditor.SetPreprocessedImage(image);
        }

        /// <summary>
        /// Disposes the editor's previous ROI and stores a clone, so the editor and the caller each
        /// own their copy. roi must not be null.
        /// </summary>
        public void SetRoi(RoiShape roi)
        {
            samplesEditor.Roi?.Dispose();
            samplesEditor.Roi = (RoiShape)roi.Clone();
        }

        /// <summary>
        /// A null argument clears the trained ROI after disposing the old one.
        /// </summary>
        public void SetTrainedRoi(RoiShape trainedRoi)
        {
            samplesEditor.TrainedRoi?.Dispose();
            if (trainedRoi != null)
            {
                samplesEditor.TrainedRoi = (RoiShape)trainedRoi.Clone();
            }
            else
            {
                samplesEditor.TrainedRoi = null;
            }
        }

        public void SetHeatmap(BravaRex.Image heatmap)
        {
            samplesEditor.SetHeatmapLayer(heatmap);
        }

        /// <summary>
        /// The raw heatmap replaces the background image rather than going into the heatmap layer.
        /// </summary>
        public void SetRawHeatmap(BravaRex.Image heatmap)
        {
            samplesEditor.SetBackground(heatmap);
        }

        /// <summary>
        /// The active region becomes the editable layer, in its class colour if it has a class;
        /// with no active region all layers are cleared first. Every other region is imported as a
        /// layer in its class colour at alpha 150 of 255, so it looks semi-transparent. Those
        /// regions must have a non-null Class. Example: three regions, one active, give one active
        /// layer and two background layers.
        /// </summary>
        public void ShowRegionLayers(List<MarkedRegion> elementRegions, MarkedRegion activeRegion)
        {
            if (activeRegion?.Class != null)
            {
                samplesEditor.LayerColor = activeRegion.Class.AsColor;
            }

            if (activeRegion != null)
            {
                samplesEditor.ImportActiveLayer(activeRegion.Region);
            }
            else
            {
                samplesEditor.ClearLayers();
            }

            var regs = elementRegions.Where(r => r != activeRegion).ToList();

            samplesEditor.ImportLayers(
                regs.Select(r => r.Region).ToArray(),
                regs.Select(r => Color.FromArgb(150, r.Class.AsColor)).ToArray());

            samplesEditor.Invalidate();
        }

        /// <summary>
        /// Same as the active-region part of ShowRegionLayers, but no other regions are drawn.
        /// </summary>
        public void SetRegion(MarkedRegion activeRegion)
        {
            if (activeRegion?.Class != null)
            {
                samplesEditor.LayerColor = activeRegion.Class.AsColor;
            }

            if (activeRegion != null)
            {
                samplesEditor.ImportActiveLayer(activeRegion.Region);
            }
            else
            {
                samplesEditor.ClearLayers();
            }
            
            samplesEditor.Invalidate();
        }

        public void ShowElementStatistics(ElementStatistics elementStatistics)
        {
            samplesEditor.ShowElementStatistics(elementStatistics);
        }

        public IOpenFileDialog CreateOpenFileDialog()
        {
            return new OpenFileDialogEx();
        }

        public ISaveFileDialog CreateSaveFileDialog()
        {
            return new SaveFileDialogEx();
        }

        public IFolderBrowserDialog CreateFolderBrowserDialog()
        {
            return new FolderBrowserDialogEx();
        }

        public IImagesWithMasksSelectorDialog CreateImagesWithMasksSelectorDialog()
        {
            return new ImagesWithMasksSelector();
        }

        public ITrainingProgressForm CreateTrainingProgressForm(ScoreType scoreType, int? epochCount, bool resume,
            bool automaticMode)
        {
            return new TrainingProgressForm(scoreType, epochCount, resume, automaticMode);
        }

        public DialogResult ShowMessageBox(MessageBoxParameters parameters)
        {
            return ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
        }

        public ILocationCreator CreateLocationSelector(TrainingMode trainingMode, string startDirectory,
            string selectedPath)
        {
            return new ModelLocationCreator(trainingMode, startDirectory, selectedPath);
        }

        public IWaitForm CreateWaitForm(string title, string header, string message)
        {
            WaitForm waitForm = new WaitForm(title, header, message, null);
            // The wait form prefers the screen that currently shows this form.
            waitForm.SetPreferredScreen(Screen.FromControl(this));
            return waitForm;
        }

        public IProgressbarDialog CreateProgressBarWindow(string title, string message, string cancelingText, bool marque)
        {
            return new ProgressbarDialog(title, message, cancelingText, marque, "");
        }

        /// <summary>
        /// Walks down through ActiveControl of nested container controls to the innermost focused
        /// control. It returns the argument if that is not a container, and null if a container has
        /// no active control.
        /// </summary>
        public static Control FindFocusedControl(Control control)
        {
            var container = control as IContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }

            return control;
        }

        /// <summary>
        /// Escape, PageDown and PageUp are handled and stop here. The Alt+F2, Alt+F3, Alt+F8 and
        /// Alt+F9 shortcuts run their action but still fall through to the base class. keyData is
        /// compared exactly, so a digit with a modifier, or Alt+F8 compared with plain F8, never
        /// matches.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                return true;
            }

            if (keyData == Keys.PageDown)
            {
                NextElementSelectionRequested?.Invoke();
                return true;
            }
            
            if (keyData == Keys.PageUp)
            {
                PreviousElementSelectionRequested?.Invoke();
                return true;
            }

            if (keyData == (Keys.F2 | Keys.Alt))
            {
                AutomaticTrainingShowWindow();
            }

            if (keyData == (Keys.F3 | Keys.Alt))
            {
                SaveReport();
            }
            
            if (keyData == (Keys.F8 | Keys.Alt))
            {
                DebugRequested?.Invoke();
            }
            
            if (keyData == (Keys.F9 | Keys.Alt))
            {
                RawHeatmapRequested?.Invoke();
            }
            
            // default here is Keys.None.
            if (keyData != default)
            {
                var keyIndex = -1;
                for (int i = 0; i < numberKeys.Length; i++)
                {
                    if (keyData == numberKeys[i])
                    {
                        keyIndex = i;
                        break;
                    }
                }
                
                // Digits typed into a TextBox or ComboBox stay as text input and are not treated
                // as class shortcuts.
                var focusedControl = FindFocusedControl(this);
                if (focusedControl is TextBox)
                {
                    keyIndex = -1;
                }

                if (focusedControl is ComboBox)
                {
                    keyIndex = -1;
                }

                if (keyIndex != -1)
                {
                    // These modes relabel the selected elements. Example: with 3 classes, key 4
                    // (index 3) is not handled here and goes to the base class. Other modes ask
                    // the editor to select the class, and the key is reported handled even if the
                    // editor cannot select classes.
                    if (editorMode == TrainingMode.Classification || editorMode == TrainingMode.Unsupervised || editorMode == TrainingMode.Unsupervised2)
                    {
                        if (keyIndex < Config.Classes.Count)
                        {
                            List<TrainingElement> elements = Controller.SelectedElements.ToList();
                            ElementClassChangeRequested?.Invoke(elements, Config.Classes[keyIndex]);
                            return true;
                        }
                    }
                    else
                    {
                        (samplesEditor as IEditorWithClassSelection)?.TrySelectClass(keyIndex);
                        return true;
                    }
                }
            }

            // Ctrl+S saves but is still passed on to the base class.
            if (keyData == (Keys.S | Keys.Control))
            {
                Controller.Save();
            }

            // The F8 and F9 auto-marking keys work only when VersionInformation.IsTrunk is true;
            // F9 requests the advanced variant.
            if (VersionInformation.IsTrunk)
            {
                if (keyData == Keys.F8)
                {
                    AutoMarkingRequested?.Invoke(false);
                }

                if (keyData == Keys.F9)
                {
                    AutoMarkingRequested?.Invoke(true);
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Sets the dialog's mode, and Unsupervised2 gets no end conditions. The empty model is
        /// used only during Init and disposed right after. A stored configuration string restores
        /// earlier settings. The dialog is reused, so its FormClosed handler stores the
        /// configuration every time the dialog closes.
        /// </summary>
        private void InitAutomaticSearchWindow()
        {
            gridSearchDialog = new GridSearchForm_DL();
            gridSearchDialog.Mode = editorMode;
            if (editorMode == TrainingMode.Unsupervised2)
            {
                gridSearchDialog.HasEndConditions = false;
            }
            using (var model = Controller.GetEmptyModel())
            {
                gridSearchDialog.Init(SynchronizationContext.Current, model);
            }

            var configData = Controller.GetAutomaticTrainingConfig();
            if (!string.IsNullOrEmpty(configData))
            {
                gridSearchDialog.DeserializeFromString(configData);
            }

            gridSearchDialog.IterationStarted += IterationStarted;
            gridSearchDialog.IterationFinished += (() => Controller.DisableAutomaticTraining());
            gridSearchDialog.BeforeTrainingStarted += () => Controller.BeforeTrainingStarted();

            gridSearchDialog.FormClosed += (s, args) =>
            {
                Controller.StoreAutomaticConfig(gridSearchDialog.SerializeToString());
            };

            // Fills the dialog parameter object from the current property facade; the object must
            // be a DLBaseParameter.
            gridSearchDialog.ImportDataRequested += o => 
                ((DLBaseParameter) o).ImportFromFacade(modelProperties.DataSource as PropertyFacade, true);
            gridSearchDialog.OpenReportRequested += path =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    Process.Start(path);
                }
            };
            // An empty path does nothing. With unsaved changes the user is asked first: Cancel
            // aborts, Yes or OK saves, and No clears the modified flag. The dialog is then closed
            // and the controller is asked to switch to the chosen model path.
            gridSearchDialog.OpenModelRequested += path =>
            {
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                if (Controller.IsProjectChanged)
                {
                    var result = ShowMessageBox(new MessageBoxParameters()
                    {
                        Header = Translator.Tr("Do you want to save changes?"),
                        Message = Translator.Tr("Some settings of the Deep Learning model were changed."),
                        CustomYesText = Translator.Tr("&Save"),
                        CustomNoText = Translator.Tr("Do&n't save"),
                        Buttons = MessageBoxButtons.YesNoCancel,
                        Icon = MessageBoxIcon.Warning
                    });
                    
                   
                    if (result == DialogResult.Cancel)
                    {
                        return; // Do nothing when user presses Cancel.
                    }
                    else if (result == DialogResult.Yes || result == DialogResult.OK)
                    {
                        Controller.Save(); // User chooses to save.
                    }
                    else
                    {
                        Controller.ClearProjectModifiedFlag();
                    }
                }

                gridSearchDialog.Close();
                ChangeModelPathRequested?.Invoke(path);
            };
        }

        /// <summary>
        /// Runs at the start of each grid-search iteration. The report and model folders get names
        /// made unique by CreateUniqueName inside the chosen directory. The controller is prepared,
        /// then the iteration's parameters are written into the property facade before training
        /// starts. Example: model name "m5" in directory D gives a report at &lt;unique m5_report
        /// folder&gt;\m5.html.
        /// </summary>
        private void IterationStarted()
        {
            bool storeReports = gridSearchDialog.StoreReports;
            bool storeModels = gridSearchDialog.StoreModels;
            
            string modelName = Controller.CreateNewModelName();
            
            DirectoryInfo dir = new DirectoryInfo(gridSearchDialog.Directory);
            string automaticTrainingReportDirPath = dir.CreateUniqueName(modelName + "_report");
            automaticTrainingModelsPath = dir.CreateUniqueName(modelName);
            
            Controller.InitAutomaticTraining(storeModels, storeReports, automaticTrainingModelsPath, automaticTrainingReportDirPath);
            
            gridSearchDialog.ApplyParameters(modelProperties.DataSource as PropertyFacade);
            automaticTrainingReportsPath = System.IO.Path.Combine(automaticTrainingReportDirPath, modelName + ".html");
            modelProperties.UpdateSource();
            TrainingStartRequested?.Invoke();
        }

        /// <summary>
        /// Score, report and model path reach the dialog only when the iteration saved a new model.
        /// The dialog is then told whether the run was cancelled by the user or finished.
        /// </summary>
        public void AutomaticTrainingFinished(float? overallScore, float? testSetScore, bool userCancelled, bool newModelSaved)
        {
            if (newModelSaved)
            {
                gridSearchDialog.SetScore(overallScore);
                gridSearchDialog.SetScoreForTestSet(testSetScore);
                gridSearchDialog.SetReportFile(automaticTrainingReportsPath);
                gridSearchDialog.SetModelPath(automaticTrainingModelsPath);
            }

            if (userCancelled)
            {
                gridSearchDialog.ReportCancel(true);
            }
            else
            {
                gridSearchDialog.ReportFinish();
            }
        }
        
        /// <summary>
        /// Returns if the dialog is already visible. It builds the dialog on first use and restores
        /// the last target directory only if that directory still exists. The dialog is shown
        /// modally, and its directory is saved to the settings after it closes.
        /// </summary>
        private void AutomaticTrainingShowWindow()
        {
            if (gridSearchDialog?.Visible ?? false)
            {
                return;
            }

            
            if (gridSearchDialog == null)
            {
                InitAutomaticSearchWindow();
            }

            string prevDir = DLSettings.Instance.AutomaticTrainingTarget;
            if (!string.IsNullOrEmpty(prevDir) && Directory.Exists(prevDir))
            {
                gridSearchDialog.Directory = prevDir;
            }
            
            gridSearchDialog.ShowDialog();

            DLSettings.Instance.AutomaticTrainingTarget = gridSearchDialog.Directory;
        }

        public void ReportAutomaticTrainingProblem(string problem)
        {
            gridSearchDialog.ReportProblem(problem);
        }

        public void CancelAutomaticTraining(bool userCanceled)
        {
            gridSearchDialog.ReportCancel(userCanceled);
        }

        /// <summary>
        /// Sets the controller flag and then closes the form without changing DialogResult.
        /// </summary>
        private void ChangeLocation_Click(object sender, EventArgs e)
        {
            Controller.ChangeLocationRequested = true;
            Close();
        }

        public IModelSelectorWindow CreateModelVersionSelector()
        {
            return new ModelSelectorWindow();
        }

        public void ShowMissingImagesNotification(bool anyImageIsMissing)
        {
            elementsPresenterControl.MissingImagePanelVisible = anyImageIsMissing;
        }

        public void ClearAnnotations()
        {
            samplesEditor.ClearAnnotations();
        }

        public void ClearAdditionalFilters()
        {
            elementsPresenterControl.ClearAdditionalFilters(false);
        }

        /// <summary>
        /// Option names are matched exactly and their Value is cast to bool. Each option can only
        /// switch its feature on; absent or false options leave the form as it is.
        /// </summary>
        public void InitCustomOptions(List<CustomAttribute> options)
        {
            if (options.Any(o => o.Name == "AlwaysOnTop" && (bool) o.Value))
            {
                TopMost = true;
            }

            if (options.Any(o => o.Name == "DisableChangingLocation" && (bool) o.Value))
            {
                changeLocation.Visible = false;
                modelPathTextBox.Visible = false;
                modelPathLabel.Visible = false;
            }
        }

        public void SetAssociatedRois(List<AssociatedRoi> list)
        {
            associatedRois = list;
            samplesEditor.ShowAssociatedRois(list);
        }

        public IZillinImportDialog CreateZillinImportDialog()
        {
            return new ZillinImportWindow();
        }
        
        public IZillinExportDialog CreateZillinExportDialog()
        {
            return new ZillinExporterForms();
        }

        /// <summary>
        /// Without current options, the selector starts with Open 0 and Threshold 128. OK returns
        /// new options taken from the selector; any other result returns null. The selector is
        /// disposed in both cases.
        /// </summary>
        public AutoMarkingOptions RequestAutoMarkThreshold(string imagePath, BravaRex.Image heatmap, AutoMarkingOptions currentOptions)
        {
            using (AutoMarkThresholdSelector selector = new AutoMarkThresholdSelector())
            {
                selector.Heatmap = heatmap;
                selector.BackgroundPath = imagePath;
                if (currentOptions != null)
                {
                    selector.Open = currentOptions.Open;
                    selector.Threshold = currentOptions.Threshold;
                }
                else
                {
                    selector.Open = 0;
                    selector.Threshold = 128;
                }
                
                if (selector.ShowDialog(this) == DialogResult.OK)
                {
                    return new AutoMarkingOptions()
                    {
                        Threshold = selector.Threshold,
                        Open = selector.Open
                    };
                }
            }

            return null;
        }

        public void OnNewElementsAdded(List<TrainingElement> elements)
        {
            samplesEditor.OnNewElementsAdded(elements);
        }

        public int? GetVisibleHeatmapIndex()
        {
            return samplesEditor.GetVisibleHeatmapIndex();
        }

        /// <summary>
        /// Clipboard failures are caught and shown as an error message instead of propagating.
        /// </summary>
        private void copyModelPath_Click(object sender, EventArgs e)
        {
            try
            {
                Clipboard.SetText(Controller.GetModelPath());
            }
            catch (Exception ex)
            {
                ShowMessageBox(
                    new MessageBoxParameters()
                    {
                        Header = Translator.Tr("Clipboard operation failed"),
                       Message = ex.Message,
                       Icon = MessageBoxIcon.Error
                    });
            }
        }
        
        private void navigateToModelDirectory_Click(object sender, EventArgs e)
        {
            NavigateToFile(Controller.GetModelPath());
        }

        public void NavigateToFile(string path)
        {
            ExplorerHelper.NavigateTo(path); 
        }

        public IImagePathSelector CreateImagePathSelector(string path)
        {
            return new ImagePathSelector() {Path = path};
        }

        /// <summary>
        /// A null message or one without Major clears the GPU data and rebuilds the label; the card
        /// name is left unchanged. Otherwise the tooltip text gets the version as
        /// "BranchMajor.BranchMinor Revision" and the mode. The used GPU is taken when UsedGpuIndex
        /// parses and is below Gpus.Count; "1" with two GPUs picks the second. Otherwise a "cpu"
        /// mode, in any case, gives the CPU suffix, and anything else gives an empty suffix. Any
        /// exception leaves additionalGpuData null without refreshing the label.
        /// </summary>
        public void ParseWelcomeMessage(WelcomeMessage welcomeMessage)
        {
            try
            {
                if (welcomeMessage == null || !welcomeMessage.Major.HasValue)
                {
                    additionalGpuData = null;
                    UpdateStatusLabel(); // Force reload of tooltip
                    return;
                }

                var builder = new System.Text.StringBuilder();
                builder.AppendLine(Translator.Tr("Service version: {0}",
                    string.Format("{0}.{1} {2}", welcomeMessage.BranchMajor, welcomeMessage.BranchMinor,
                        welcomeMessage.Revision)));
                builder.AppendLine(Translator.Tr("Mode: {0}", welcomeMessage.Mode));
                if (!string.IsNullOrEmpty(welcomeMessage.UsedGpuIndex) &&
                    int.TryParse(welcomeMessage.UsedGpuIndex, out int usedGpuIndex) &&
                    usedGpuIndex < welcomeMessage.Gpus.Count)
                {
                    var gpu = welcomeMessage.Gpus[usedGpuIndex];
                    builder.AppendLine(Translator.Tr("Used GPU: {0}", $"{gpu.Name}"));
                    additionalCardName = Translator.Tr("Using {0}.", $"{gpu.Name}");
                }
                else if (welcomeMessage.Mode.Equals("cpu", StringComparison.InvariantCultureIgnoreCase))
                {
                    additionalCardName = Translator.Tr("Using CPU.");
                }
                else
                {
                    additionalCardName = "";
                }

                additionalGpuData = builder.ToString();
                UpdateStatusLabel(); // Force reload of tooltip
            }
            catch
            {
                // ignored
                additionalGpuData = null;
            }
        }

        /// <summary>
        /// The current version is the first entry marked IsCurrent, or "None". The size is the sum
        /// of all sizes: 100, 0 and 250 give 350.
        /// </summary>
        public void UpdateModelsList(List<ModelDescription> modelsList)
        {
            ModelDescription current = modelsList.FirstOrDefault(ml => ml.IsCurrent);
            string strCurrent = Translator.Tr("None");

            if (current != null)
            {
                strCurrent = Translator.Tr("Version {0}", current.Version);
            }

            long modelsSize = modelsList.Where(ml => ml.Size != 0).Sum(ml => ml.Size);
            modelManagerControl.UpdateLabels(strCurrent, new FileSize(modelsSize));
        }

        /// <summary>
        /// Returns the calling thread's context, which is the Windows Forms context when called on
        /// the UI thread.
        /// </summary>
        public SynchronizationContext GetSynchronizationContext()
        {
            return SynchronizationContext.Current;
        }

        /// <summary>
        /// The components container disposes the timer and context menu. The scaled button images,
        /// the tooltip and the reused grid-search dialog are disposed here, because no container
        /// owns them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            trainButton?.Image?.Dispose();
            resumeButton?.Image?.Dispose();
            toolTip?.Dispose();
            gridSearchDialog?.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region IDeepLearningPluginView.ShowDialog methods

        /// <summary>
        /// Explicit interface members map the view's ShowDialog and Close onto the Form versions; a
        /// plain Close() inside the class still calls Form.Close.
        /// </summary>
        DialogResult IDeepLearningPluginView.ShowDialog(IWin32Window owner) => ShowDialog(owner);

        void IDeepLearningPluginView.Close() => base.Close();

        #endregion
    }
}
