/*
 * Shared editor contract for sample images. It holds the current and trained ROI, the layer color
 * and a read-only selection manager. It raises classify, ROI, auto-marking, grid search and report
 * requests, and it takes the background, preprocessed image, heatmap and region layers from its
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface ISamplesEditor
    {
        #region selection manager
        ISelectionManagerReadOnly SelectionManager { get; set; }
        #endregion selection manager
        #region common samples parameters

        RoiShape Roi { get; set; }
        RoiShape TrainedRoi { get; set; }
        System.Drawing.Color LayerColor { get; set; }
        event EventHandler ClassifyAllClicked;
        event EventHandler ClassifyClicked;
        event EventHandler RoiChanged;
        event EventHandler SetRoiToAllClicked;
        event Action<bool> AutoMarkingRequested;
        event Action OpenGridSearchClicked;
        event Action<BravaRex.Rectangle2D?> AddNewRoiRequested;
        event Action<RoiShape> AssociatedShapeSelected;
        event Action GenerateReportClicked;

        #endregion common samples parameters

        void ClearHeatmap();
        void ClearLayers();
        void ImportActiveLayer(BravaRex.Region activeRegion);
        /// <summary>
        /// Region layers arrive together with a separate array of colors for drawing them.
        /// </summary>
        void ImportLayers(IEnumerable<BravaRex.Region> regions, System.Drawing.Color[] colors);
        void SetBackground(BravaRex.Image image);
        void SetPreprocessedImage(BravaRex.Image image);
        void SetHeatmapLayer(BravaRex.Image bitmap);

        void ShowElementStatistics(ElementStatistics elementStatistics);
        void ShowSpecificSettings(AlgorithmSpecificSettings settings);
        void UpdateGeneralStatistics(GeneralStatistics statistics);
        void OnElementChanged();

        void Invalidate();
        void Refresh();
        void ShowResultTab();

        /// <summary>
        /// OnBeforeElementChanged and OnElementChanged mark the two sides of a switch of the
        /// current element, and OnElementShown follows the display.
        /// </summary>
        void OnBeforeElementChanged();

        void OnElementShown();

        bool Focus();

        void ShowAssociatedRois(IEnumerable<AssociatedRoi> rois);

        void OnNewElementsAdded(List<TrainingElement> elements);

        /// <summary>
        /// The result is nullable, so callers must handle a missing index. The view interface
        /// declares the same member, so the view can forward this call.
        /// </summary>
        int? GetVisibleHeatmapIndex();
        void ClearAnnotations();
    }
}
