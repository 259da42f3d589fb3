using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElementsPresenterControl;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    /// <summary>
    /// The image list of the deep-learning editor: the common list plus a context menu that sets the
    /// class or the set of the selected images, a second toolbar for import and export, the
    /// additional filters and a bar shown while some images are missing. Like its base it changes
    /// nothing itself: it asks its owner through the events.
    /// </summary>
    public class ElementsPresenterControl_DL : ElementsPresenterControl.ElementsPresenterControl
    {
        private readonly ContextMenuStrip contextMenu = new ContextMenuStrip();
        private readonly ToolStripMenuItem setClassItem = new ToolStripMenuItem(Translator.Tr("Set class"));
        private readonly ToolStripMenuItem setTypeOfSetItem = new ToolStripMenuItem(Translator.Tr("Move to set"));
        private readonly ToolStripDropDownButton addButton = new ToolStripDropDownButton(Translator.Tr("Add"));
        private readonly ToolStripButton filtersButton = new ToolStripButton(Translator.Tr("Filters"));
        private readonly LinkLabel missingImagesLabel = new LinkLabel();
        private readonly List<AdditionalFilter> additionalFilters = new List<AdditionalFilter>();
        private IElement firstVisibleElement;

        public event Action<List<TrainingElement>, TrainingClass> ElementClassChangeRequested;
        public event Action<List<TrainingElement>, TypeOfSet> ElementTypeOfSetChangeRequested;
        public event Action<TrainingClass> OpenAddImagesDialogAndMarkRequested;
        public event Action OpenAddImagesAndMasksDialogRequested;
        public event Action<List<TrainingElement>> ExportImagesAndMasksRequested;
        public event Action ImportDataFromFiles;
        public event Action ImportDataFromFiles2;
        public event Action ExportToZillin;
        public event Action<List<IElement>> TransformImagePathsRequested;
        public event Action ReplaceMultipleImagesPathsRequested;
        public event Action<List<AdditionalFilter>> AdditionalFiltersRequested;
        public event Action<List<AdditionalFilter>> AdditionalFiltersChanged;
        public event Action<IElement> FirstVisibleElementChanged;

        public ElementsPresenterControl_DL()
        {
            addButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            addButton.DropDownOpening += (sender, args) => FillAddMenu();
            var importButton = new ToolStripDropDownButton(Translator.Tr("Import / Export")) { DisplayStyle = ToolStripItemDisplayStyle.Text };
            importButton.DropDownItems.Add(Translator.Tr("Import data from files..."), null, (sender, args) => ImportDataFromFiles?.Invoke());
            importButton.DropDownItems.Add(Translator.Tr("Import data set..."), null, (sender, args) => ImportDataFromFiles2?.Invoke());
            importButton.DropDownItems.Add(Translator.Tr("Export data set..."), null, (sender, args) => ExportToZillin?.Invoke());
            importButton.DropDownItems.Add(Translator.Tr("Export images and masks..."), null, (sender, args) => ExportImagesAndMasksRequested?.Invoke(SelectedTrainingElements()));
            filtersButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            filtersButton.Visible = false;
            filtersButton.Click += (sender, args) =>
            {
                AdditionalFiltersRequested?.Invoke(additionalFilters);
                filtersButton.Checked = additionalFilters.Any(f => f.IsActive);
            };
            toolStrip2.Items.Insert(0, addButton);
            toolStrip2.Items.Insert(1, importButton);
            toolStrip2.Items.Insert(2, filtersButton);

            contextMenu.Opening += (sender, args) => FillContextMenu();
            var changePathsItem = new ToolStripMenuItem(Translator.Tr("Change paths..."));
            changePathsItem.Click += (sender, args) => TransformImagePathsRequested?.Invoke(SelectedElements());
            contextMenu.Items.AddRange(new ToolStripItem[] { setClassItem, setTypeOfSetItem, changePathsItem });
            elementsPresenter.ContextMenuStrip = contextMenu;
            elementsPresenter.Scroll += (sender, args) => UpdateFirstVisibleElement();
            elementsPresenter.MouseWheel += (sender, args) => UpdateFirstVisibleElement();

            missingImagesLabel.Text = Translator.Tr("Some images are missing. Replace their paths...");
            missingImagesLabel.Dock = DockStyle.Top;
            missingImagesLabel.Visible = false;
            missingImagesLabel.LinkClicked += (sender, args) => ReplaceMultipleImagesPathsRequested?.Invoke();
            Controls.Add(missingImagesLabel);
            missingImagesLabel.BringToFront();
            elementsPresenter.BringToFront();
        }

        /// <summary>
        /// The classes offered in the menus; the list is the config's own, read when a menu opens.
        /// </summary>
        public List<TrainingClass> Classes { get; set; } = new List<TrainingClass>();

        /// <summary>
        /// Image-and-mask import is offered only where a sample is marked by a mask.
        /// </summary>
        public TrainingMode Mode { get; set; }

        public bool AdditionalFiltersEnabled
        {
            get { return filtersButton.Visible; }
            set { filtersButton.Visible = value; }
        }

        public bool MissingImagePanelVisible
        {
            get { return missingImagesLabel.Visible; }
            set { missingImagesLabel.Visible = value; }
        }

        /// <summary>
        /// Turns every additional filter off; with notify the owner hears of the change.
        /// </summary>
        public void ClearAdditionalFilters(bool notify)
        {
            foreach (var filter in additionalFilters)
                filter.Disable();
            filtersButton.Checked = false;
            if (notify)
                AdditionalFiltersChanged?.Invoke(additionalFilters);
        }

        private List<IElement> SelectedElements()
        {
            return SelectionManager?.SelectedElements.ToList() ?? new List<IElement>();
        }

        private List<TrainingElement> SelectedTrainingElements()
        {
            return SelectedElements().OfType<TrainingElement>().ToList();
        }

        private bool UsesMasks => Mode == TrainingMode.Supervised || Mode == TrainingMode.InstanceSegmentation;

        private void FillAddMenu()
        {
            addButton.DropDownItems.Clear();
            foreach (var trainingClass in Classes)
            {
                var chosen = trainingClass;
                addButton.DropDownItems.Add(Translator.Tr("Add images as") + " " + chosen.Name, null, (sender, args) => OpenAddImagesDialogAndMarkRequested?.Invoke(chosen));
            }
            if (UsesMasks)
                addButton.DropDownItems.Add(Translator.Tr("Add images and masks..."), null, (sender, args) => OpenAddImagesAndMasksDialogRequested?.Invoke());
        }

        private void FillContextMenu()
        {
            var selected = SelectedTrainingElements();
            setClassItem.DropDownItems.Clear();
            foreach (var trainingClass in Classes)
            {
                var chosen = trainingClass;
                setClassItem.DropDownItems.Add(new ToolStripMenuItem(chosen.Name, null, (sender, args) => ElementClassChangeRequested?.Invoke(selected, chosen))
                {
                    Checked = selected.Count > 0 && selected.All(e => e.ActualClass == chosen)
                });
            }
            setTypeOfSetItem.DropDownItems.Clear();
            foreach (TypeOfSet set in new[] { TypeOfSet.Training, TypeOfSet.Validation, TypeOfSet.Test })
            {
                var chosen = set;
                setTypeOfSetItem.DropDownItems.Add(new ToolStripMenuItem(Translator.Tr(chosen.ToString()), null, (sender, args) => ElementTypeOfSetChangeRequested?.Invoke(selected, chosen))
                {
                    Checked = selected.Count > 0 && selected.All(e => e.TypeOfSet == chosen)
                });
            }
            setClassItem.Enabled = selected.Count > 0 && Classes.Count > 0;
            setTypeOfSetItem.Enabled = selected.Count > 0;
        }

        private void UpdateFirstVisibleElement()
        {
            var first = elementsPresenter.Controls.OfType<ViewElement>()
                .FirstOrDefault(v => v.Bottom > 0)?.Element;
            if (first != null && first != firstVisibleElement)
            {
                firstVisibleElement = first;
                FirstVisibleElementChanged?.Invoke(first);
            }
        }

        /// <summary>
        /// Entries that show, besides the image, its class (in its colour) and its set.
        /// </summary>
        public class DeepLearningViewElementFactory : ViewElementAbstractFactory
        {
            public TrainingMode TrainingMode { get; set; }

            public override ViewElement Create(ElementsPresenter parent, ViewModeType viewMode)
            {
                return new DeepLearningViewElement(parent, viewMode, TrainingMode);
            }
        }

        private class DeepLearningViewElement : ViewElement
        {
            private readonly TrainingMode trainingMode;

            public DeepLearningViewElement(ElementsPresenter parent, ViewModeType viewMode, TrainingMode trainingMode)
                : base(parent, viewMode)
            {
                this.trainingMode = trainingMode;
            }

            protected override void UpdateContents()
            {
                base.UpdateContents();
                if (!(element is TrainingElement trainingElement))
                    return;
                var text = element.FriendlyFileName;
                if (trainingMode == TrainingMode.Classification || trainingMode == TrainingMode.Unsupervised || trainingMode == TrainingMode.Unsupervised2)
                {
                    text += " [" + trainingElement.ActualClass.Name + "]";
                    linkLabel.LinkColor = trainingElement.ActualClass.AsColor;
                }
                if (trainingElement.TypeOfSet != TypeOfSet.NotSet)
                    text += " (" + Translator.Tr(trainingElement.TypeOfSet.ToString()) + ")";
                linkLabel.Text = text;
            }
        }
    }
}
