using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Colors;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor;
using TallaRo.Data.Dialogs.DeepLearning.Controls.Shapes;
using TallaRo.Data.Dialogs.DeepLearning.SampleEditor;
using TallaRo.Data.Dialogs.RegionEditor;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using BravaRex;
using BravaRexKit;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal partial class SampleEditorBase : RegionEditor.RegionEditorControl
    {
        #region ROI Tools

        /// <summary>
        /// Dashed rectangle which can be displayed to draw defects rectangles and the
        /// ROI.
        /// </summary>
        private DashedRectangle rectangle;

        /// <summary>
        /// Dashed ellipse which can be displayed to draw defects ellipses and the
        /// ROI.
        /// </summary>
        private DashedEllipse ellipse;

        /// <summary>
        /// Currently selected shape for drawing ROI.
        /// </summary>
        private RoiShape.Type currentRoiType;

        /// <summary>
        /// Tool used to modify shapes.
        /// </summary>
        protected Shapes.NotDeletableModifierTool roiModifierTool;

        /// <summary>
        /// Specifies area, on which <see cref="DrawingTool"/> can draw.
        /// </summary>
        protected RoiShape roi, trainedRoi;

        /// <summary>
        /// UI element: sets the ROI of the selected sample to all samples.
        /// </summary>
        protected ToolStripButton roiSetRoiToAll;

        /// <summary>
        /// UI element: creates a new rectangle roiShape from roi shape of selected sample.
        /// </summary>
        protected ToolStripButton roiRectangleButton;

        /// <summary>
        /// UI element: creates a new ellipse roiShape from roi shape of selected sample.
        /// </summary>
        protected ToolStripButton roiEllipseButton;

        /// <summary>
        /// UI element: Duplicates roi from currently selected sample and paste it to another
        /// sample.
        /// </summary>
        protected ToolStripButton addRoiButton;

        private ToolStripImageSeparator roiSeparator, roiSeparator2, roiSeparator3;
        private ToolStripButton roiResetButton;
        private ToolStripLabel roiShapeLabel;
        private ToolStripLabel roiLabel;

        private Tab currentTab;
        private BravaRex.Image currentBackground;
        private BravaRex.Image preprocessedImage;
        private bool disableRoiNotification;
        private BoundingBoxModifier boundingBoxModifier;
        protected ToolButton roiSelectorButton;
        protected BreadcrumbToolStrip breadcrumbsStrip;
        private ToolStripButton resultClassifyButton;
        private ToolStripButton resultClassifyAllButton;
        private ToolStripImageSeparator resultSeparator;
        private ToolStripLabel resultLabel;

        /// <summary>
        /// Gets or sets the default type of ROI.
        /// </summary>
        public RoiShape.Type DefaultRoiType { get; set; } = RoiShape.Type.Rectangle;

        protected ToolStripButton generateReportButton;
        protected ToolStripItem autoLabelButton;
        protected ToolStripSeparator autoMarkSeparator;
        #endregion

        #region Encapsulation

        /// <summary>
        /// Null is allowed: both properties below then report no elements.
        /// </summary>
        public ISelectionManagerReadOnly SelectionManager { get; set; }

        /// <summary>
        /// Determines whether the <see cref="SelectionManager"/> is not null and if any of
        /// the dataset elements are selected.
        /// </summary>
        protected bool IsAnyElementSelected
        {
            // Reads SelectedElements on each call.
            get { return this.SelectionManager != null && SelectionManager.SelectedElements.Any(); }
        }

        /// <summary>
        /// Determines whether the <see cref="SelectionManager"/> is not null and the
        /// <see cref="ISelectionManagerReadOnly.AllElementsCount"/> is greater than 0.
        /// </summary>
        protected bool IsAnyElementInDataSet
        {
            get
            {
                return this.SelectionManager != null && this.SelectionManager.AllElementsCount > 0;
            }
        }

        /// <summary>
        /// Determines whether the undo and redo buttons are visible.
        /// </summary>
        protected bool UndoToolsVisible
        {
            set { undoButton.Visible = redoButton.Visible = toolStripSeparatorAfterUndoTools.Visible = value; }
        }

        /// <summary>
        /// Determines whether the ROI element tools are enabled.
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        protected bool RoiElementToolsEnabled
        {
            set
            {
                // One value turns all five ROI buttons on or off together.
                roiResetButton.Enabled =
                roiSetRoiToAll.Enabled =
                    roiEllipseButton.Enabled =
                        roiRectangleButton.Enabled =
                            addRoiButton.Enabled = value;
            }
        }

        /// <summary>
        /// Determines whether all elements tools are enabled.
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        protected bool AllElementsToolsEnabled
        {
            set { resultClassifyAllButton.Enabled = value; }
        }

        /// <summary>
        /// Determines whether the pre-processed image view is selected.
        /// </summary>
        public bool IsPreprocessingViewModeSelected
        {
            get { return this.topShowPreprocessing.Checked; }
        }

        private RoiShape.Type CurrentRoiType
        {
            get { return this.currentRoiType; }
            set
            {
                roiEllipseButton.Checked = value == RoiShape.Type.Ellipse;
                // None shows as rectangle, since a None ROI is a full-image rectangle.
                roiRectangleButton.Checked = value == RoiShape.Type.Rectangle || value == RoiShape.Type.None;
                currentRoiType = value;
            }
        }

        [Browsable(false)]
        public bool HideRoiShapeSelector
        {
            set
            {
                // Items are also dropped from the Roi tab group, or ChangeTab would show them
                // again.
                if (value)
                {
                    VisibilityManager.Remove(roiEllipseButton);
                    VisibilityManager.Remove(roiRectangleButton);
                    VisibilityManager.Remove(roiShapeLabel);
                    VisibilityManager.Remove(roiSeparator);
                }
                else
                {
                    VisibilityManager.AddItem(roiEllipseButton, Tab.Roi);
                    VisibilityManager.AddItem(roiRectangleButton, Tab.Roi);
                    VisibilityManager.AddItem(roiShapeLabel, Tab.Roi);
                    VisibilityManager.AddItem(roiSeparator, Tab.Roi);
                }

                roiEllipseButton.Visible = !value;
                roiRectangleButton.Visible = !value;
                roiShapeLabel.Visible = !value;
                roiSeparator.Visible = !value;
            }
        }

        #endregion
    }
}
