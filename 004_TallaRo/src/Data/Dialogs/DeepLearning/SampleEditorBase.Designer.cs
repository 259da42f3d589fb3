using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class SampleEditorBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Made in PrepareToolStrips, not by the designer; it holds the canvas, left panel and
        /// toolstrips.
        /// </summary>
        protected ToolStripContainer toolsContainer;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // These members are disposed outside the disposing check, so they also run when called
            // from a finalizer.
            rectangle?.Dispose();
            ellipse?.Dispose();
            heatmapLayer?.Dispose();
            canvas?.Dispose();
            regionLayer?.Dispose();
            currentBackground?.Dispose();
            resultsFont?.Dispose();
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.classificationPanel = new System.Windows.Forms.Panel();
            this.headerStrip = new WelreVio.Controls.ToolStrip();
            this.resultsLabel = new System.Windows.Forms.ToolStripLabel();
            this.classificationPanel.SuspendLayout();
            this.headerStrip.SuspendLayout();
            // 
            // canvas
            // 
            this.canvas.DrawBackgroundGrid = true;
            this.canvas.DrawRegionFrame = false;
            this.canvas.DrawBackgroundFrame = false;
            this.canvas.CoordinateSystemVisible = false;
            // 
            // classificationPanel
            // 
            this.classificationPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.classificationPanel.Location = new System.Drawing.Point(550, 0);
            this.classificationPanel.Name = "classificationPanel";
            this.classificationPanel.Size = new System.Drawing.Size(250, 570);
            this.classificationPanel.TabIndex = 3;
            // 
            // headerStrip
            // 
            this.headerStrip.AutoSize = false;
            this.headerStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resultsLabel});
            this.headerStrip.Location = new System.Drawing.Point(0, 0);
            this.headerStrip.Name = "headerStrip";
            this.headerStrip.Size = new System.Drawing.Size(236, 40);
            this.headerStrip.TabIndex = 2;
            this.headerStrip.Text = "toolStrip1";
            // 
            // resultsLabel
            // 
            this.resultsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.resultsLabel.Name = "resultsTitle";
            this.resultsLabel.Size = new System.Drawing.Size(86, 37);
            this.resultsLabel.Text = "Results Analysis";
            // 
            // SampleEditorBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.classificationPanel);
            this.Controls.SetChildIndex(this.classificationPanel, 0);
            this.headerStrip.ResumeLayout(false);
            this.headerStrip.PerformLayout();
            this.classificationPanel.ResumeLayout(false);
            this.classificationPanel.PerformLayout();

        }


        #endregion
        /// <summary>
        /// Docked right; PrepareToolStrips changes its child index so the fill container docks
        /// around it.
        /// </summary>
        protected Panel classificationPanel;
        protected ClassSelectorPanel classSelector;
        protected WelreVio.Controls.ToolStrip headerStrip;
        protected ToolStripLabel resultsLabel;
    }
}
