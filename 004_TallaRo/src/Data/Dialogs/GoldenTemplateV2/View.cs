/*
 * Implements the golden template editor dialog. User actions from the image list, buttons and form
 * closing are forwarded as events to the controller, while the controller pushes parameters,
 * images and titles back through the interface methods. A region editor holds the object mask and
 * a property grid holds the configuration, and GetParameters reads both back together. OK asks the
 * controller to train through a ref flag and closes only on success. Cancelling asks listeners
 * whether to keep the form open.
 */
using System;
using System.Collections.Generic;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using WelreVio.Dialogs;
using ZENLEVIO.Forms;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.GoldenTemplateV2.Controls;
using TallaRo.Data.Dialogs.RegionEditor;
using ZENLEVIO.Controls;
using BravaRexKit;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    internal partial class View : Form, IView, ITrainingEditorBaseView
    {
        ITrainingEditorBaseController controller;
        SelectionManager selectionManager;

        /// <summary>
        /// Primary mask layer of the region editor; recreated whenever InitRegionEditorControl
        /// runs, and its visibility follows regionVisibleCheckBox.
        /// </summary>
        RegionShape maskRegion;

        public IWin32Window Window => this;

        /// <summary>
        /// These four events have no empty default handler, so they must be subscribed before the
        /// forwarding lambdas in SetSelectionManager fire.
        /// </summary>
        public event Action<HashSet<IElement>> RequestSelectImages;
        public event Action<List<IElement>> RequestRemoveElement;
        public event Action<IElement, bool> RequestSelectImage;
        public event Action RequestAddNewImageWithDialog;
        /// <summary>
        /// The empty default delegates let these events be raised without null checks.
        /// </summary>
        public event Action RequestAverageImage = delegate { };
        public event Action<List<string>> AddImagesDragAndDropRequested = delegate { };
        public event Action<IElement> RequestChangeImagePath = delegate { };

        public event RefAction<bool> RequestTraining = delegate { };
        /// <summary>
        /// Optional; View_FormClosing checks it for null before raising it.
        /// </summary>
        public event RefAction<bool> CancelRequested;

        /// <summary>
        /// Controls must exist before their texts are set and before the region editor gets its
        /// mask layer.
        /// </summary>
        public View()
        {
            InitializeComponent();
            Retranslate();
            InitRegionEditorControl();
        }

        public void Retranslate()
        {
            regionVisibleCheckBox.Text = Translator.Tr("Show object mask on image");
            averageButton.Text = Translator.Tr("Show average of all images");
            usertipLabel.Text = Translator.Tr("Select object mask (part of image that will be analysed):");
            usertip2Label.Text = Translator.Tr("Add at least 3 images:");
            usertip3Label.Text = Translator.Tr("Set parameters:");
        }

        /// <summary>
        /// Loading errors are ignored by this view.
        /// </summary>
        public void AddLoadingError(string s)
        {
        }

        public new void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// The cast requires that the grid's DataSource is a GoldenTemplateV2Configuration, as set
        /// by SetParameters. Any other type throws InvalidCastException.
        /// </summary>
        public ParametersSet GetParameters()
        {
            GoldenTemplateV2Configuration prop = (GoldenTemplateV2Configuration)propertiesControl.DataSource;
            return new ParametersSet() { ObjectMask = regionEditorControl.ExportPrimaryLayer(), Properties = prop };
        }

        public void SetController(ITrainingEditorBaseController controller)
        {
            this.controller = controller;
        }

        public void SetParameters(ParametersSet p)
        {
            // The properties are assigned also when the mask import raises the out-of-range error.
            try
            {
                regionEditorControl.ImportPrimaryLayer(p.ObjectMask);
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // layer id lookup asserted, but everything else went ok
            }
            propertiesControl.DataSource = p.Properties;
        }

        /// <summary>
        /// Each call adds another set of forwarding handlers, so calling it twice would forward
        /// every presenter request twice.
        /// </summary>
        public void SetSelectionManager(SelectionManager selectionManager)
        {
            this.selectionManager = selectionManager;
            elementsPresenter.SelectionManager = selectionManager;
            elementsPresenter.ChangeFilterRequested += (o) => selectionManager.SetFilter(o);
            elementsPresenter.SelectMultipleElementsRequested += (o) => RequestSelectImages(o);
            elementsPresenter.SelectElementRequested += (o, b) => RequestSelectImage(o, b);
            elementsPresenter.OpenAddImageDialogRequested += () => RequestAddNewImageWithDialog();
            elementsPresenter.ChangeImagePathRequested += (el) => RequestChangeImagePath(el);
            elementsPresenter.RemoveElementsRequested += (o) => RequestRemoveElement(o);
            elementsPresenter.AddImagesDragAndDropRequested += (o) => AddImagesDragAndDropRequested(o);
            // An empty filter list leaves the presenter with no filter choices.
            elementsPresenter.SetFilters(new List<ElementsPresenterControl.FilterComboBoxItem>());
            elementsPresenter.UpdateContents();
        }

        public void SetTitle(string titleName)
        {
            this.Text = Translator.Tr("Golden Template Editor") + " - " + titleName;
        }

        public IImagePathSelector CreateImagePathSelectorDialog()
        {
            return new ImagePathSelector();
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// The controller reports success through the ref flag. Only true sets DialogResult to OK,
        /// which closes the modal form; otherwise the dialog stays open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            bool trainingOk = false;
            this.RequestTraining(ref trainingOk);

            if (trainingOk)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void View_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Covers the Cancel button and closing through the window frame, since a modal form
            // closed that way also gets DialogResult Cancel.
            if (DialogResult == DialogResult.Cancel)
            {
                bool cancelClosing = false;
                if (this.CancelRequested != null)
                {
                    this.CancelRequested(ref cancelClosing);
                }
                // Any handler that sets the flag to true keeps the form open.
                e.Cancel = cancelClosing;
            }
        }

        public DialogResult ShowMessageBox(MessageBoxParameters parameters)
        {
            return ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
        }

        protected override void OnHelpRequested(HelpEventArgs helpEvent)
        {
            // Marking the request handled keeps it from being passed on to parent controls.
            helpEvent.Handled = RequestHelp();
            base.OnHelpRequested(helpEvent);
        }

        private void helpIcon_Click(object sender, System.EventArgs args)
        {
            RequestHelp();
        }

        private bool RequestHelp()
        {
            WelreVio.TallaRoHelp.Show("user_interface/PreparingGoldenTemplateModel2.html");
            return true;
        }

        void InitRegionEditorControl()
        {
            // Starts each mask as a new 100 by 100 RegionShape, both at construction and after all
            // layers are removed.
            this.maskRegion = new RegionShape(100, 100);
            this.regionEditorControl.AddPrimaryLayer(this.maskRegion);
            this.regionEditorControl.InitializeTools();
            this.regionEditorControl.CoordinateSystemVisible = false;
            this.regionEditorControl.ShowGrid = false;
            this.regionEditorControl.AdjustCanvasDefault();
        }

        public string[] ChooseNewImages()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.CheckFileExists = true;
                ofd.Multiselect = true;
                // Two filter entries: common image formats, including the jpeg and tiff spellings,
                // and all files.
                ofd.Filter = String.Format("{0} (*.bmp, *.png, *.jpg, *.tif)|*.bmp;*.png;*.jpg;*.jpeg;*.tif;*.tiff|{1} (*.*)|*.*", Translator.Tr("Image Files"), Translator.Tr("All Files"));
                // Returns null when the user cancels, so callers must tell null apart from a list
                // of chosen files.
                if (ofd.ShowDialog() != DialogResult.OK)
                    return null;
                return ofd.FileNames;
            }
        }
        public void UpdateImagesList()
        {
            elementsPresenter.UpdateContents();
            // Once no images remain, the editor gets a fresh mask layer and its undo history is
            // cleared, so undo cannot bring back a mask from before the reset.
            if (elementsPresenter.SelectionManager.AllElementsCount == 0)
            {
                regionEditorControl.RemoveAllLayers();
                InitRegionEditorControl();
                ResetUndo();
            }
        }

        public void ResetUndo()
        {
            regionEditorControl.ResetUndo();
        }

        public void ShowElementSpecificData(BravaRex.Image image)
        {
            regionEditorControl.SetBackground(image, false, true);
            // Refreshes the list after changing the background, which can also reset the mask when
            // the list is empty.
            UpdateImagesList();
        }

        public IProgressbarDialog CreateProgressBarWindow(string title, string message, string cancelingText, bool marque)
        {
            return new ProgressbarDialog(title, message, cancelingText, marque, "");
        }


        private void AverageButton_Click(object sender, EventArgs e)
        {
            RequestAverageImage();
        }

        private void regionVisibleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Redraws the canvas so the changed mask visibility shows at once.
            maskRegion.Visible = regionVisibleCheckBox.Checked;
            regionEditorControl.InvalidateCanvas();
        }
    }
}
