/*
 * Declares the two-way contract between DeepLearningController and its window. The view raises the
 * events below when the user acts, for example starting training, changing classes or importing
 * data. The controller answers through the methods, which push images, regions, heatmaps,
 * statistics and server status back into the view. The Create methods return dialogs as interfaces
 * rather than concrete forms.
 */
using System;
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using ZENLEVIO.Forms;
using System.Windows.Forms;
using System.Threading;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IDeepLearningPluginView : IDisposable
    {
        #region Events

        event Action<List<IElement>> RemoveElementsRequested;
        event Action<DialogResult> WindowClosed;
        /// <summary>
        /// Handlers get the closing args and the proposed result, and they return the result to
        /// use. With several subscribers, only the last handler's return value reaches the code
        /// that raised the event.
        /// </summary>
        event Func<FormClosingEventArgs, DialogResult, DialogResult> BeforeWindowClosed;
        event Action<BravaRex.Region> MarkedRegionChangeRequested;
        /// <summary>
        /// Passes the name of the changed property and its new value boxed as object, so handlers
        /// must cast the value.
        /// </summary>
        event Action<string, object> ConfigPropertyChanged; 
        event Action SolveAllElementsRequested;
        event Action SolveSelectedElementsRequested;
        event Action TrainingStartRequested;
        event Action TrainingContinueRequested;
        event Action ModelDetailsRequested;
        event Action<RoiShape> RoiSetToAllRequested;
        event Action<RoiShape> RoiChangeRequested;
        event Action<AlgorithmSpecificSettings> AlgorithmSettingsUpdateRequested;
        event Action<IElement, bool> SelectElementRequested;
        event Action<HashSet<IElement>> SelectMultipleElementsRequested;
        event Action<List<TrainingElement>, TrainingClass> ElementClassChangeRequested;
        event Action<List<TrainingElement>, TypeOfSet> ElementTypeOfSetChangeRequested;
        event Action ImportMaskRequested;
        event Action ExportMaskRequested;
        event Action CurrentElementImportPointsRequested;
        event Action ImportDataFromFilesRequested;
        event Action<string> ImportDataFromZillinRequested;
        event Action ExportDataToZillinRequested;
        event Action<ExportSelectionType> ExportPointsRequested;
        event Action RegionViewModeChanged;
        event Action<TrainingClass> OpenAddImageDialogRequested;
        event Action OpenAddImagesAndMasksDialogRequested;
        event Action<List<TrainingElement>> ExportImagesAndMasksRequested;
        event Action<List<string>> AddImagesDragAndDropRequested;
        /// <summary>
        /// Carries a predicate over elements rather than fixed criteria, so any test on an element
        /// can serve as the filter.
        /// </summary>
        event Action<Func<IElement, bool>> ChangeFilterRequested;
        event Action<TrainingObject> SelectedObjectChanged;
        event Action<TrainingObjectData> AddNewObjectRequested;
        event Action<TrainingObject> RemoveSelectedObjectRequested;
        event Action<TrainingClass> SetCurrentObjectClassRequested;
        event Action<TrainingObjectData, TrainingObject> ObjectUpdateRequested;
        event Action RedrawingThumbnailsRequested;
        event Action<TrainingElement> FirstVisibleElementChanged;
        event Action<TrainingObjectData> NewInstanceCreated;
        event Action DefaultThresholdRequested;
        /// <summary>
        /// This is a Func event, so the code that raises it gets a string back from the handler.
        /// With several subscribers, only the last result is kept.
        /// </summary>
        event Func<string> SaveTrainingReportRequested;
        event Action CurrentInstanceSplitRequested;
        event Action NextElementSelectionRequested;
        event Action PreviousElementSelectionRequested;
        event Action DebugRequested;
        event Action RawHeatmapRequested;
        event Action<int> HeatmapChangeRequested;
        event Action<BravaRex.Rectangle2D?> AddNewRoiRequested;
        event Action<TrainingElement> AssociatedRoiSelected;
        event Action RemoveCurrentElementRequested;
        event Action<bool> AutoMarkingRequested;
        event Action<List<AdditionalFilter>> AdditionalFilterRequested;
        event Action<List<AdditionalFilter>> AdditionalFilterChanged;
        event Action<IElement> ChangePathRequested;
        event Action<List<IElement>> TransformPathsRequested;
        event Action OpenVersionDetailsRequested;
        event Action<string> ChangeModelPathRequested;
        event Action ChangeMultipleImagesPathsRequested;
        event Action<PathsSizePair> TemplateEdgesRequested;

        #endregion

        /// <summary>
        /// The view keeps a reference back to the controller it reports to. The property is
        /// settable, so the link can be made after construction.
        /// </summary>
        DeepLearningController Controller { get; set; }
        DialogResult ShowDialog(IWin32Window owner);
        DialogResult ShowMessageBox(MessageBoxParameters parameters);
        /// <summary>
        /// Many of the interfaces returned by these factory methods extend IDisposable, so callers
        /// can scope those dialogs with using.
        /// </summary>
        ILocationCreator CreateLocationSelector(TrainingMode trainingMode, string startDirectory, string selectedPath);
        IProgressbarDialog CreateProgressBarWindow(string title, string message, string cancelingText, bool marque);
        IOpenFileDialog CreateOpenFileDialog();
        ISaveFileDialog CreateSaveFileDialog();
        IFolderBrowserDialog CreateFolderBrowserDialog();
        IImagesWithMasksSelectorDialog CreateImagesWithMasksSelectorDialog();
        IWaitForm CreateWaitForm(string title, string header, string message);
        /// <summary>
        /// epochs may be null when the form is created.
        /// </summary>
        ITrainingProgressForm CreateTrainingProgressForm(ScoreType scoreType, int? epochs, bool resume, bool automaticTraining);
        IModelsComparerForm CreateModelComparerForm();
        IMultiplePathSelectorWindow CreateMultiplePathSelectorWindow();

        void ShowGeneralStatistics(GeneralStatistics statistics);
        void OnElementChanged();

        void ShowImage(BravaRex.Image image);
        void ShowPreprocessedImage(BravaRex.Image tmp);
        void SetRoi(RoiShape getRoi);
        void SetTrainedRoi(TallaRo.Data.RoiShape getRoi);
        void SetHeatmap(BravaRex.Image heatmap);
        void SetRawHeatmap(BravaRex.Image heatmap);
        void ShowRegionLayers(List<MarkedRegion> elementRegions, MarkedRegion activeRegion);
        void SetRegion(MarkedRegion activeRegion);
        void ShowElementStatistics(ElementStatistics elementStatistics);
        void UpdateProjectChangesIndicator(bool isChanged);
        /// <summary>
        /// Members of the args may be null, so an implementation has to test each one before
        /// applying it.
        /// </summary>
        void UpdateServiceStatus(StatusChangedEventArgs args);
        /// <summary>
        /// Before and After hooks come in pairs around training and around solving, and each Before
        /// call expects its matching After call.
        /// </summary>
        void UpdateFormBeforeTraining();
        void UpdateFormAfterTraining();
        void UpdateUiAfterSolving();
        void UpdateUiBeforeSolving();
        void Close(DialogResult dialogResult);
        void Close();
        Control Form { get; }
        Control CurrentTopForm { get; }

        ISelectionManagerReadOnly SelectionManager { get; set; }
        void ShowAlgorithmSpecificSettings(AlgorithmSpecificSettings algorithmSpecificSettings);
        void SelectObject(TrainingObject o);
        void FillPlugin();
        /// <summary>
        /// BeginShowElement and EndShowElement bracket the display of one element.
        /// </summary>
        void BeginShowElement();
        void EndShowElement();
        void UpdateClasses(int currentClass);
        IClassesEditor CreateClassEditor(TrainingConfig model);
        void ThumbnailUpdated(bool force);
        void SetConfig(TrainingConfig model);
        /// <summary>
        /// OnBeforeElementChanged and OnElementChanged mark the two sides of a switch of the
        /// current element.
        /// </summary>
        void OnBeforeElementChanged();
        void OnConfigParametersChanged();
        /// <summary>
        /// Either score may be null. userCanceled and graceful describe how the automatic run
        /// ended.
        /// </summary>
        void AutomaticTrainingFinished(float? overallScore, float? testsetScore, bool userCanceled, bool graceful);
        void InitCustomOptions(List<CustomAttribute> options);
        void SetAssociatedRois(List<AssociatedRoi> list);
        IZillinImportDialog CreateZillinImportDialog();
        IZillinExportDialog CreateZillinExportDialog();
        /// <summary>
        /// Returns the auto-marking options chosen for this image and heatmap, starting from
        /// currentOptions.
        /// </summary>
        AutoMarkingOptions RequestAutoMarkThreshold(string fullPath, BravaRex.Image heatmap, AutoMarkingOptions currentOptions);
        void OnNewElementsAdded(List<TrainingElement> elements);
        /// <summary>
        /// The result is nullable, so callers must handle the case where there is no index.
        /// </summary>
        int? GetVisibleHeatmapIndex();
        void ReportAutomaticTrainingProblem(string errorMessage);
        void CancelAutomaticTraining(bool userCanceled);
        void NavigateToFile(string path);
        IImagePathSelector CreateImagePathSelector(string path);
        void ParseWelcomeMessage(WelcomeMessage welcomeMessage);
        void UpdateModelsList(List<ModelDescription> getModelsList);
        /// <summary>
        /// Returns a SynchronizationContext, which is the type IServerCommunication.Start accepts.
        /// </summary>
        SynchronizationContext GetSynchronizationContext();
        IModelSelectorWindow CreateModelVersionSelector();
        void ShowMissingImagesNotification(bool anyImageIsMissing);
        void ClearAnnotations();
        void ClearAdditionalFilters();
    }
}
