/*
 * Extends the shared elements presenter into the calibration dialog's image list. It installs
 * three filters, each showing the elements of one set: calibration, world transform or spatial
 * map. It uses CalibrationFactory so each row is a CalibrationViewItem, and it hides the second
 * tool strip and the count label. An extra toolbar button opens a selector over Images and raises
 * AddImageFromProgramRequested with the chosen image. SelectFilter lets the caller switch the
 * filter to match the active breadcrumb tab.
 */
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Properties;
using WelreVio.Data;
using BravaRex;
using ElementsPresenterControl;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    internal class ElementsPresenter_Calibration : ElementsPresenterControl.ElementsPresenterControl
    {
        public FilterComboBoxItem SpatialMapFilter { get; }

        public FilterComboBoxItem WorldTransformFilter { get; }

        public FilterComboBoxItem CalibrationFilter { get; }

        /// <summary>
        /// Handed to the selector form on each button click, so it should be set before the user
        /// can click.
        /// </summary>
        public List<BackgroundImageResource> Images { get; set; }

        /// <summary>
        /// Receives an image that is disposed as soon as all handlers return, so a handler has to
        /// copy whatever it keeps.
        /// </summary>
        public event Action<BravaRex.Image> AddImageFromProgramRequested;

        public ElementsPresenter_Calibration()
        {
            ToolStripButton addImagesFromProgramButton = new ToolStripButton();
            addImagesFromProgramButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            addImagesFromProgramButton.Image = Resources.loadImageFromProgram;
            addImagesFromProgramButton.Name = "loadImageFromProgram";
            addImagesFromProgramButton.Size = new System.Drawing.Size(32, 32);
            addImagesFromProgramButton.Click += addImagesFromProgramButton_Click;
            addImagesFromProgramButton.ToolTipText = Translator.Tr("Export and load image from program");
            addImagesFromProgramButton.Visible = true;

            elementsPresenter.Dock = DockStyle.Fill;
            // Each predicate hard-casts to CalibrationElement, so an element of any other type
            // throws when filtered.
            CalibrationFilter = new FilterComboBoxItem(Translator.Tr("Camera Calibration"), (IElement element) => ((CalibrationElement)element).InCalibrationSet);
            WorldTransformFilter = new FilterComboBoxItem(Translator.Tr("World to Image Transform"), (IElement element) => ((CalibrationElement)element).InTransformSet);
            SpatialMapFilter = new FilterComboBoxItem(Translator.Tr("Rect. Map Generation"), (IElement element) => ((CalibrationElement)element).InSpatialMapSet);
            SetFilters(new FilterComboBoxItem[]
            {
                CalibrationFilter,
                WorldTransformFilter,
                SpatialMapFilter
            });
            ViewElementFactory = new CalibrationFactory();
            toolStrip2.Visible = false;
            countLabel.Visible = false;
            // Index 1 puts the button after the first existing item; Insert throws if the tool
            // strip has no items yet.
            toolStrip.Items.Insert(1, addImagesFromProgramButton);
        }
        private void addImagesFromProgramButton_Click(object sender, EventArgs e)
        {
            ProgramImageSelectorForm programImageSelectorForm = new ProgramImageSelectorForm();
            programImageSelectorForm.SetImages(Images);
            // Cancel or close ends here, before any image is built.
            if (programImageSelectorForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The using block disposes the image right after the event returns, and also when no
            // handler is attached.
            using (BravaRex.Image selectedImage = new BravaRex.Image(programImageSelectorForm.SelectedImage))
            {
                AddImageFromProgramRequested?.Invoke(selectedImage);
            }
        }
        public void SelectFilter(BreadcrumbsMenu.CurrentTabType breadcrumbsCurrentTab)
        {
            switch (breadcrumbsCurrentTab)
            {
                case BreadcrumbsMenu.CurrentTabType.Calibration:
                    SelectFilter(CalibrationFilter);
                    break;
                case BreadcrumbsMenu.CurrentTabType.WorldTransform:
                    SelectFilter(WorldTransformFilter);
                    break;
                case BreadcrumbsMenu.CurrentTabType.SpatialMapGeneration:
                    SelectFilter(SpatialMapFilter);
                    break;
                default:
                    // Any other tab value throws instead of leaving the current filter in place.
                    throw new ArgumentOutOfRangeException("breadcrumbsCurrentTab", breadcrumbsCurrentTab, null);
            }
        }
    }
}
