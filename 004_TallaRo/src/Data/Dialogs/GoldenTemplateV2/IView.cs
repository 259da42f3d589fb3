/*
 * View side of the golden-template editor. It raises request events for a subscriber to handle:
 * selecting, removing and adding images, averaging, drag-and-drop, changing a path, training and
 * cancelling. In return, the subscriber calls into the view to refresh the image list, show
 * messages, create progress and path-selector dialogs, and exchange ParametersSet values.
 */
using TallaRo.Data.Dialogs.TrainingEditorBase;
using BravaRex;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    
    internal interface IView : ITrainingEditorBaseView
    {
        string[] ChooseNewImages();
        void SetSelectionManager(SelectionManager selectionManager);
        void UpdateImagesList();
        void ResetUndo();
        DialogResult ShowMessageBox(ZENLEVIO.Forms.MessageBoxParameters parameters);
        void ShowElementSpecificData(Image image);
        IProgressbarDialog CreateProgressBarWindow(string title, string message, string cancelingText, bool marque);
        IImagePathSelector CreateImagePathSelectorDialog();

        ParametersSet GetParameters();
        
        void SetParameters(ParametersSet viewParameters);

        /// <summary>
        /// This is the owner window for dialogs opened over this view.
        /// </summary>
        IWin32Window Window { get; }

        event Action<HashSet<IElement>> RequestSelectImages;
        event Action<List<IElement>> RequestRemoveElement;
        event Action<IElement, bool> RequestSelectImage;
        event Action RequestAverageImage;
        event Action RequestAddNewImageWithDialog;
        event Action<List<string>> AddImagesDragAndDropRequested;
        event Action<IElement> RequestChangeImagePath;

        event RefAction<bool> RequestTraining;
        event RefAction<bool> CancelRequested;
    }
}
