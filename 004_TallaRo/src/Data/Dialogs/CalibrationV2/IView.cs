/*
 * Defines the calibration dialog's view as seen by its handlers. Methods push data and statistics
 * into the UI or ask the user questions, and events carry the user's requests back out. Events
 * typed Func return the handler's answer to the view, and RefAction events let the handler write
 * into a value the view passes by ref.
 */
using TallaRo.Data.Dialogs.TrainingEditorBase;
using WelreVio.Data;
using TallaRo.Controls;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using static TallaRo.Data.Dialogs.CalibrationV2.View;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    internal interface IView : ITrainingEditorBaseView
    {
        IWin32Window Window { get; }

        string[] ChooseNewImages();
        void SetSelectionManager(SelectionManager selectionManager, IElementsProvider provider);
        void UpdateImagesList();
        void ShowElementSpecificData(ElementData element, bool elementChanged);
        IProgressbarDialog CreateProgressBarWindow(string title, string message, string cancelingText, bool marque);

        DialogResult ShowMessageBox(MessageBoxParameters parameters);

        void GetParameters(ref ParametersSet ps);
        void SetParameters(ParametersSet viewParameters);
        void SetMode(PluginType modelPluginType);
        void UpdateSavingState(PluginOptions options);
        void InitializeBeforeShow();
        void ShowGeneralStatistics(GeneralData generalData);
        void SetImagesFromProgram(List<BackgroundImageResource> images);

        bool AskForReplacingPoints();
        bool AskForNewImageDirectory(out string path);

        /// <summary>
        /// With several handlers attached to a Func event, the view sees only the last handler's
        /// return value.
        /// </summary>
        event Func<bool> RequestCalibration;
        event Func<bool> RequestFindBoards;
        event Action<ImageSetType> ParametersChanged;
        event Action<ImageSetType> RequestModelReset;

        /// <summary>
        /// The nullable bool result allows a third outcome besides true and false.
        /// </summary>
        event Func<int, bool, bool?> RequestFindBoardsForTransform;
        event Func<bool, bool?> RequestFindBoardsForTransform_Multigrid;
        event Action<HashSet<IElement>, ImageSetType> RequestSelectImages;
        event Action<List<IElement>, ImageSetType> RequestRemoveElement;
        event Action<IElement, bool, ImageSetType> RequestSelectImage;
        event Func<ImageSetType, int> RequestAddNewImageWithDialog;
        event Func<ImageSetType, string[], bool> RequestAddNewImage;
        event Action RequestGeneralData;
        event Func<bool> RequestTransformEstimation;

        event Func<bool> RequestSpatialMapCreation;
        event Action PointListChanged;
        /// <summary>
        /// Handlers answer the view by setting the ref bool.
        /// </summary>
        event RefAction<bool> CancelRequested;
        event RefAction<bool> ModelSizeNotificationRequested;
        event Action<CalibrationElement, string> ElementPathChangeRequested;
        event Func<BravaRex.Image, ImageSetType, bool> RequestImportElementFromProgram;
        event RefAction<SpatialMapDefaultParameters> DefaultParametersRequested;
        event Action<List<BravaRex.Path>> RequestUnmapSourcePixels;
        event RequestCalculateDefaultOriginDelegate RequestCalculateDefaultOrigin;
        event Action InverseAxisChanged;
        event Action BoardThicknessChanged;
        void ResetView(ImageSetType transform);
    }
    /// <summary>
    /// Same shape as IModel.CalculateDefaultOrigin, so a handler can pass the index and segment
    /// straight through.
    /// </summary>
    internal delegate void RequestCalculateDefaultOriginDelegate(int index, ref BravaRex.Segment2D segment);
}
