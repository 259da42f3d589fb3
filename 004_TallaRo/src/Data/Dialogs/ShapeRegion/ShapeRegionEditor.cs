/*
 * Edits a ShapeRegion value through one of two hosted designers, a region painter and a vector
 * shape designer. Both sit in the same panel, and only the one matching CurrentType is visible.
 * SetData reads the union tag to choose the mode, and GetData and GetResources read back from
 * whichever designer is active. SetResources feeds one resource list to both designers. The header
 * link converts the current content on each switch: region data is kept in lastRegion when going
 * to vector mode, and shapes are rasterized into a region when going back.
 */
using BravaRex;
using ZENLEVIO.Forms;
using TallaRo.Controls;
using WelreVio.Controls;
using WelreVio.Data;
using TallaRo.Data.Dialogs.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.GridSearch;

namespace TallaRo.Data.Dialogs.ShapeRegion
{
    // this class should display a PluginDialogEditRegions if the user wants to edit a region
    // and display a ShapeDesigner if the user wants to edit a shape region
    // Whenever the user attempts to switch between those looping along the path:
    // ShapeRegion -> Region -> ShapeRegion
    // a conversion will be done, and that conversion may fail and the editor
    // won't let the user know that it failed -> bug
    // Consider this example: user has a rectangle ShapeRegion, then switches
    // to the region editor, then a conversion from shape region into region will result in
    // no region being created, because the rectangle is too small.
    //
    // To mitigate the issue somewhat, I am keeping a backup of region if possible,
    // so if the user wants to go back to region after switching to shape region view,
    // the editor will show itself as it was before

    internal class ShapeRegionEditor : UserControl, IDataDialog
    {
        // in order to mitigate the issue where the user switches from shape region to region
        // and back to shape region and back to region, we need to save the region for the
        // next purpose, otherwise we aren't able to restore the region after converting
        // from shape region into region and back
        private BravaRex.Region lastRegion;

        /// <summary>
        /// Caption stored by SetData; used as the dialog title only when the form is first created
        /// in ShowDialog.
        /// </summary>
        private string displayName;

        /// <summary>
        /// Read when the form is first built to decide whether the dialog shows its icon.
        /// </summary>
        private readonly bool hideIcon;

        /// <summary>
        /// Single type name this editor handles, returned by DataTypes and matched by
        /// IsTypeSupported.
        /// </summary>
        private static readonly string[] dataTypes = new[]
        {
            "ShapeRegion"
        };

        /// <summary>
        /// Which designer is shown; Vector means the shape designer.
        /// </summary>
        private enum EditorType
        {
            Region,
            Vector
        }

        /// <summary>
        /// Dialog host built lazily by ShowDialog and reused on every later call.
        /// </summary>
        private Form form;

        /// <summary>
        /// Backing field for CurrentType; assign through the property so the header and designer
        /// visibility stay in step.
        /// </summary>
        private EditorType currentType;

        private IContainer components;
        private ShapeRegionRegionDesigner regionEditor;
        private ShapeRegionShapesDesigner shapeDesigner;
        private Panel headerPanel;
        private WelreVio.Controls.LinkLabel linkLabel;
        private Panel currentEditorPanel;
        private PictureBox editorIcon;

        /// <summary>
        /// Both designers are docked Fill in currentEditorPanel, so the visibility set here alone
        /// decides which one is on screen.
        /// </summary>
        private EditorType CurrentType
        {
            get { return currentType; }
            set
            {
                // The link text and icon name the mode the user can switch to, not the one now
                // active: region mode shows the vector icon.
                switch (value)
                {
                    case EditorType.Region:
                        linkLabel.Text = Translator.Tr("Switch to Vector mode");
                        editorIcon.Image = Resources.vector;
                        break;
                    case EditorType.Vector:
                        linkLabel.Text = Translator.Tr("Switch to Region mode");
                        editorIcon.Image = Resources.region;
                        break;
                }

                currentType = value;
                shapeDesigner.Visible = value == EditorType.Vector;
                regionEditor.Visible = value == EditorType.Region;
            }
        }

        public string[] DataTypes
        {
            get { return dataTypes; }
        }

        public ShapeRegionEditor()
        {
            InitializeComponent();
            // Replaces the text from InitializeComponent so the header matches region mode, which
            // is the default value of currentType.
            linkLabel.Text = Translator.Tr("Switch to Vector mode");
            linkLabel.Padding = new Padding(2);
        }

        public string Message
        {
            // The getter reads the shape designer only; the setter writes both so the message
            // survives a mode switch.
            get { return shapeDesigner.Message; }
            set
            {
                shapeDesigner.Message = value;
                regionEditor.Message = value;
            }
        }

        public bool HideSelectors
        {
            // Same pattern as Message: read from the shape designer, written to both.
            get { return shapeDesigner.HideSelectors; }
            set
            {
                shapeDesigner.HideSelectors = value;
                regionEditor.HideSelectors = value;
            }
        }

        public void SetData(object data, string displayName)
        {
            // Expects a Garmetra union whose tag is a ShapeRegionType; a Region payload is a
            // struct whose first two fields are its width and height.
            var garmetraData = (Garmetra.Data) data;

            this.displayName = displayName;

            var union = garmetraData.asUnion();

            var innerData = union.Value;
            var type = (ShapeRegionType)union.TypeIndex;

            if (type == ShapeRegionType.Region)
            {
                var region = union.Value.asStruct();
                var width = region[0].asInt().Value;
                var height = region[1].asInt().Value;

                // A 0 x 0 region counts as no data: both designers are cleared and the editor
                // opens in vector mode instead of on an empty region.
                if (width == 0 && height == 0)
                {
                    ResetRegionEditor();
                    ResetShapeEditor();

                    CurrentType = EditorType.Vector;

                    return;
                }
            }

            // The unused designer is emptied so a later switch starts from blank content rather
            // than from stale data.
            if (type == ShapeRegionType.Region)
            {
                ResetShapeEditor();
                // The region designer gets only the union payload, while the shape designer below
                // gets the whole union.
                regionEditor.SetData(innerData, "");
                CurrentType = EditorType.Region;
            }
            else
            {
                ResetRegionEditor();
                shapeDesigner.SetData(garmetraData, "");
                CurrentType = EditorType.Vector;
            }
        }

        private void ResetRegionEditor()
        {
            // Loads a freshly created, empty Region value into the region designer.
            regionEditor.SetData(Garmetra.Type.Env.GetType("Region").NewData(), "");
        }

        private void ResetShapeEditor()
        {
            // Loads a ShapeRegion holding a default Rectangle2D into the shape designer; the
            // temporary native object is disposed once converted.
            using (BravaRex.ShapeRegion emptyZone = new BravaRex.ShapeRegion())
            {
                emptyZone.Rectangle = new Rectangle2D();
                shapeDesigner.SetData(BravaRex.Garmetra.Convert.ToGarmetra(emptyZone, false), "");
            }
        }

        /// <summary>
        /// Shows the editor as a dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public DialogResult ShowDialog(Control owner)
        {
            // The tool selection is reset on every show, even when the form is reused.
            regionEditor.SelectDefaultTool();

            if (form == null)
            {
                form = DialogPluginForm.GetDialog(this, displayName);
                form.MaximizeBox = true;
                form.ShowIcon = !hideIcon;
            }
            return form.ShowDialog(owner);
        }

        public object GetData()
        {
            if (CurrentType == EditorType.Region)
            {
                // Wraps the plain region back into a ShapeRegion union tagged Region, mirroring
                // what SetData unwrapped; in vector mode the shape designer already returns the
                // full union.
                return new Garmetra.Union(Garmetra.Type.Env.GetType("ShapeRegion"), (int)ShapeRegionType.Region, (Garmetra.Data)regionEditor.GetData());
            }

            return shapeDesigner.GetData();
        }

        public void SetResources(List<IDataResource> resources)
        {
            // When the EnableChangingEditorMode resource is false, the header, and with it the
            // mode link, is hidden; a missing resource or a null value counts as true.
            var enableChangingEditors = (bool?)resources.OfType<CustomResource>().FirstOrDefault(i => i.Name == "EnableChangingEditorMode")?.Value ?? true;

            headerPanel.Visible = enableChangingEditors;

            // The ClosedPathResource is added to the caller's own list, and that same list
            // instance is passed to both designers.
            resources.Add(new ClosedPathResource(true));
            regionEditor.SetResources(resources);
            shapeDesigner.SetResources(resources);
        }

        public List<IDataResource> GetResources()
        {
            if (CurrentType == EditorType.Region)
            {
                return regionEditor.GetResources();
            }

            return shapeDesigner.GetResources();
        }

        public static bool IsTypeSupported(string typeName)
        {
            // Works without an instance; the match is exact and case-sensitive.
            return dataTypes.Contains(typeName);
        }

        /// <summary>
        /// Converts the active content to the other mode and carries over the background image,
        /// zoom scale and view center so the canvas keeps its position.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (CurrentType == EditorType.Region)
            {
                // Scale and center are captured first so they can be applied to the shape designer
                // after the region designer is reset.
                var scale = regionEditor.EditorScale;
                var pointCenter = regionEditor.EditorCenter;

                // Shape undo history starts fresh each time vector mode is entered.
                shapeDesigner.ResetHistory();

                CurrentType = EditorType.Vector;
                // The previous backup is disposed before it is replaced; this class owns
                // lastRegion and also disposes it in Dispose.
                lastRegion?.Dispose();
                lastRegion = BravaRex.Garmetra.Convert.ToRegion((Garmetra.Data)regionEditor.GetData(), true);

                // The region designer is emptied, while the shape designer keeps whatever shapes
                // it already held, since no region-to-shape conversion happens here.
                ResetRegionEditor();
                shapeDesigner.SelectedBackgroundImage = regionEditor.SelectedBackgroundImage;
                shapeDesigner.EditorScale = scale;
                shapeDesigner.EditorCenter = pointCenter;
            }
            else
            {
                var scale = shapeDesigner.EditorScale;
                var canvasCenter = shapeDesigner.EditorCenter;

                CurrentType = EditorType.Region;

                // The shape designer's union becomes a native ShapeRegion, disposed at the end of
                // this block along with the rasterized region.
                using (var shapeRegion = BravaRex.Garmetra.Convert.ToShapeRegion((Garmetra.Data)shapeDesigner.GetData(), true))
                {
                    using (var newRegion = new BravaRex.Region())
                    {

                        var imageStructResource = shapeDesigner.SelectedBackgroundImage.Image;
                        // Default raster size when no background image is selected; otherwise the
                        // image's Width and Height fields are used, so a 640 x 480 image gives a
                        // 640 x 480 frame.
                        int width = 512;
                        int height = 512;
                        if (imageStructResource != null)
                        {
                            width = imageStructResource["Width"].asInt().Value;
                            height = imageStructResource["Height"].asInt().Value;
                        }
                        // Converts the shapes into newRegion over a width x height frame.
                        BravaRexKit.AVL.CreateShapeRegionRegion(shapeRegion, width, height, newRegion);

                        regionEditor.ResetEditorState();

                        // A non-empty result is loaded with lastRegion as its history; an empty
                        // result falls back to the saved lastRegion with a cleared history; if
                        // neither has content the designer keeps its current content and only the
                        // history is set.
                        if (!newRegion.Empty)
                        {
                            regionEditor.SetData(BravaRex.Garmetra.Convert.ToGarmetra(newRegion, true), "");
                            regionEditor.SetHistory(lastRegion);
                        }
                        else if (lastRegion?.Empty == false)
                        {
                            regionEditor.SetData(BravaRex.Garmetra.Convert.ToGarmetra(lastRegion, true), "");
                            regionEditor.SetHistory(null);
                        }
                        else
                        {
                            regionEditor.SetHistory(lastRegion);
                        }
                    }

                    regionEditor.SelectedBackgroundImage = shapeDesigner.SelectedBackgroundImage;
                    regionEditor.EditorScale = scale;
                    regionEditor.EditorCenter = canvasCenter;
                }
            }
        }
        public IEditorState State { get; set; }

        /// <summary>
        /// Disposes the component container, both hosted designers and the saved lastRegion.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                shapeDesigner?.Dispose();
                regionEditor?.Dispose();
                lastRegion?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.regionEditor = new ShapeRegionRegionDesigner();
            this.shapeDesigner = new ShapeRegionShapesDesigner();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.linkLabel = new WelreVio.Controls.LinkLabel();
            this.currentEditorPanel = new System.Windows.Forms.Panel();
            this.editorIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.editorIcon)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.currentEditorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // regionEditor
            // 
            this.regionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.regionEditor.Name = "regionEditor";
            this.regionEditor.AutoSize = true;
            this.regionEditor.MinimumSize = new System.Drawing.Size(100, 100);
            // 
            // shapeDesigner
            // 
            this.shapeDesigner.CanChooseCoordinateSystem = false;
            this.shapeDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shapeDesigner.Name = "shapeDesigner";
            this.shapeDesigner.MinimumSize = new System.Drawing.Size(100, 100);
            // 
            // linkLabel
            // 
            this.linkLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel.Location = new System.Drawing.Point(0, 0);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Text = "Switch to Region mode";
            this.linkLabel.AutoSize = true;
            this.linkLabel.Size = new System.Drawing.Size(800, 17);
            this.linkLabel.MinimumSize = new System.Drawing.Size(1, 17);
            this.linkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // editorIcon
            // 
            this.editorIcon.Dock = System.Windows.Forms.DockStyle.Right;
            this.editorIcon.Image = Resources.vector;
            this.editorIcon.Location = new System.Drawing.Point(0, 1);
            this.editorIcon.MinimumSize = new System.Drawing.Size(15, 15);
            this.editorIcon.Name = "editorIcon";
            this.editorIcon.Padding = new System.Windows.Forms.Padding(0);
            this.editorIcon.Size = new System.Drawing.Size(15, 15);
            this.editorIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.editorIcon.TabStop = false;
            // 
            // headerPanel
            // 
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(1000, 17);
            this.headerPanel.Padding = new System.Windows.Forms.Padding(0);
            this.headerPanel.Controls.Add(this.editorIcon);
            this.headerPanel.Controls.Add(this.linkLabel);
            // 
            // currentEditorPanel
            // 
            this.currentEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentEditorPanel.Location = new System.Drawing.Point(0, 0);
            this.currentEditorPanel.Name = "currentEditorPanel";
            this.currentEditorPanel.Controls.Add(this.regionEditor);
            this.currentEditorPanel.Controls.Add(this.shapeDesigner);
            // 
            // ShapeRegionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.currentEditorPanel);
            this.Controls.Add(this.headerPanel);
            this.Name = "ShapeRegionEditor";
            this.Size = new System.Drawing.Size(890, 730);
            this.MinimumSize = new System.Drawing.Size(880, 730);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.currentEditorPanel.ResumeLayout(false);
            this.currentEditorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editorIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Region designer subclass that exposes canvas scale, center and background selection,
        /// plus history setup, so the outer editor can carry them across a mode switch.
        /// </summary>
        private class ShapeRegionRegionDesigner : PluginDialogEditRegions
        {
            public float EditorScale
            {
                get { return regionEditorControl.CanvasScale; }
                set { regionEditorControl.CanvasScale = value; }
            }

            public BackgroundImageResource SelectedBackgroundImage
            {
                get { return backgroundSelector.SelectedBackgroundImage; }
                set { backgroundSelector.SelectedBackgroundImage = value; }
            }

            public PointF EditorCenter
            {
                get { return regionEditorControl.CanvasCenter; }
                set { regionEditorControl.CanvasCenter = value; }
            }

            public void SetHistory(BravaRex.Region previousRegion)
            {
                // With no previous region, the current content is pushed as an undoable change and
                // the history is cleared.
                if (previousRegion == null)
                {
                    this.regionEditorControl.PushUndoableChange();
                    this.regionEditorControl.ResetUndo();
                    return;
                }

                // The current layer is exported, the previous region loaded and the history
                // cleared at that point, then the current layer is re-imported over it.
                using (BravaRex.Region backup = regionEditorControl.ExportPrimaryLayer())
                {
                    regionEditorControl.ImportPrimaryLayer(previousRegion);
                    regionEditorControl.ResetUndo();
                    regionEditorControl.ImportPrimaryLayer(backup);
                }
            }
        }

        /// <summary>
        /// Shape designer subclass that exposes canvas scale, center, background selection and an
        /// undo reset to the outer editor.
        /// </summary>
        private class ShapeRegionShapesDesigner : ShapeDesigner
        {
            public float EditorScale
            {
                get { return canvas.Scale; }
                set { canvas.Scale = value; }
            }

            public BackgroundImageResource SelectedBackgroundImage
            {
                get { return backgroundSelector.SelectedBackgroundImage; }
                set { backgroundSelector.SelectedBackgroundImage = value; }
            }

            public PointF EditorCenter
            {
                get { return canvas.Center; }
                set { canvas.Center = value; }
            }

            public void ResetHistory()
            {
                canvas.ResetUndo();
            }
        }
    }
}
