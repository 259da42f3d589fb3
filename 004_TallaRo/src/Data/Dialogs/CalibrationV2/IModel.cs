/*
 * Defines the calibration dialog's model. It holds the imported image elements of each
 * ImageSetType, finds boards in them, and computes the calibration, transform and spatial map from
 * them. Long operations take a ManualResetEventSlim named as a cancel signal and return a bool.
 * Parameters move to and from the view as a ParametersSet, and ElementsSetChanged signals changes
 * to the element list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using WelreVio.Data;
using ThumbnailManager;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    /// <summary>
    /// Names which image set an import or a view request targets.
    /// </summary>
    public enum ImageSetType
    {
        Calibration,
        Transform,
        SpatialMap
    }

    /// <summary>
    /// Implements IElementsProvider, so it can be passed where the view's SetSelectionManager
    /// expects a provider.
    /// </summary>
    interface IModel : ITrainingEditorBaseModel, IDisposable, IElementsProvider
    {
        /// <summary>
        /// Do not Add elements with this - use <see cref="ImportElements"/> method
        /// </summary>
        ReadOnlyCollection<CalibrationElement> ElementsReadonly { get; }
        ThumbsManager ThumbsManager { get; set; }

        string WorkingDirectory { get; set; }

        bool IsMultigrid { get; }
        
        bool IsOffgridOrigin { get; }
        bool IsManual { get; }

        bool HasTransformPoints(int index);

        bool HasTransformPoints_Multigrid();

        /// <summary>
        /// Import results come back as a bool paired with an out error message.
        /// </summary>
        bool ImportElements(string[] paths, ImageSetType setType, out string errorMessage);

        ElementData GetElementStatistics(CalibrationElement first);

        bool ComputeCalibration(ManualResetEventSlim cancelEvent);

        bool EstimateTransform(ManualResetEventSlim cancelEvent);
        /// <summary>
        /// Transform estimation has three entry points, single-grid, multigrid and manual, and each
        /// takes the same kind of cancel event.
        /// </summary>
        bool EstimateTransformMultigrid(ManualResetEventSlim cancelEvent);
        bool EstimateTransformManual(ManualResetEventSlim cancelEvent);

        bool IsConfigurationValidForCalibration(out string errorMessage);

        bool RestoreDataAfterDeserialization();

        ParametersSet GetParameters();

        void RemoveElements(List<IElement> elements);

        PluginOptions GetSavingOptions(bool programChanged);

        bool ResetCalibration(bool resetGrids = false);

        bool FindCalibrationBoards(ManualResetEventSlim cancel);

        void SetParameters(ParametersSet set);

        GeneralData GetGeneralStatistics();

        void UpdateCoveredRegion();

        event Action ElementsSetChanged;

        /// <summary>
        /// worldPoints is passed by ref, so the implementation can replace the caller's list as
        /// well as fill it; the found grid comes back through out.
        /// </summary>
        bool FindBoardPointsForTransform(IElement element,
            int gridIndex,
            ref List<List<BravaRex.Point2D>> worldPoints,
            out TransformEstimationGrid grid);

        bool FindBoardPointsForTransform_Multigrid(
            ref List<List<BravaRex.Point2D>> worldPoints,
            out List<TransformEstimationGrid> grids);

        /// <summary>
        /// Counterparts of the find methods, storing the grid and world points for one index or for
        /// all grids.
        /// </summary>
        void ReplaceTransformPoints(int index, TransformEstimationGrid grid, List<BravaRex.Point2D> worldPoints);

        void ReplaceTransformPoints_Multigrid(List<TransformEstimationGrid> grids, List<List<BravaRex.Point2D>> worldPoints);

        bool CreateSpatialMap(ManualResetEventSlim cancelEvent);

        bool IsConfigurationValidForTransform(int index, out string error);

        bool IsConfigurationValidForSpatialMap(out string o);

        bool ResetTransform();

        bool ResetSpatialMap();
        /// <summary>
        /// Nullable, so it can report no figure instead of a number.
        /// </summary>
        int? GetRectifyingMapMemoryUsage();
        
        bool IsImageLoaded(string absolutePath);

        float FindDefaultScale(CalibrationElement item);

        void FindImageBounds(CalibrationElement item, float scale, out float top, out float bottom, out float right, out float left);

        bool IsNotificationAboutTooLargeImageNeeded(IElement selectionManagerCurrentElement, out BravaRex.Size size);

        void UnmapSourcePixelsBounds(CalibrationElement element, List<BravaRex.Path> paths);

        void CalculateDefaultOrigin(int index, ref BravaRex.Segment2D segment);

        PluginType PluginType { get; }

        void ChangeElementPath(CalibrationElement element, string path);
    }
}
