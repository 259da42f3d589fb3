/*
 * A tool window where the user picks which image changes to apply to the selected character
 * samples and then asks the owner to make variants from them. When the generate button is clicked,
 * the six check box states are packed into a GeneratingParameters object and passed to the
 * delegate the owner stored in OnGenerateRequest. The owner must also set GenerationEnabled, or
 * the click shows a warning instead. A close by the user hides the form rather than ending it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Forms;


namespace TallaRo.Data.Dialogs.OcrEditors
{
    internal class FontVariationForm : Form
    {
        private IContainer components = null;
        private Button generateButton;
        private Button closeButton;
        private GroupBox groupBox1;
        private CheckBox skewing;
        private CheckBox rotation;
        private CheckBox erosion;
        private CheckBox dilation;
        private Label label1;
        private CheckBox thin;
        private CheckBox thick;

        public FontVariationForm()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the texts of the controls
            // that method creates.
            Retranslate();
        }

        #region Data Structures
        internal class GeneratingParameters
        {
            public bool Rotation;
            public bool Dilation;
            public bool Erosion;
            public bool Skew;
            public bool Thicken;
            public bool Thin;

            public GeneratingParameters()
            {

            }
        }

        /// <summary>
        /// The sender is the form itself, and the parameters are read from the check boxes at the
        /// moment of the click.
        /// </summary>
        internal delegate void GenerateReguestEventHandler(Object sender, GeneratingParameters parameters);
        #endregion

        /// <summary>
        /// A plain delegate field rather than an event, so assigning it replaces any earlier
        /// handler.
        /// </summary>
        public GenerateReguestEventHandler OnGenerateRequest = null;

        /// <summary>
        /// Starts false, so clicks only show the warning until the owner turns generation on.
        /// </summary>
        private bool generationEnabled = false;

        public bool GenerationEnabled
        {
            get { return generationEnabled; }
            set { generationEnabled = value; }
        }

        #region Event Handlers

		private void generateButton_Click(object sender, EventArgs e)
        {
            // With no handler set, the click is ignored silently, and this check runs even before
            // the enabled check.
            if (OnGenerateRequest == null)
                return;

            if (!generationEnabled)
            {
                ZENLEVIO.Forms.MessageBox.Show(
				    this, "", 
				    Translator.Tr("No character sample selected"), 
					"", 
				    MessageBoxButtons.OK, 
				    MessageBoxIcon.Warning);
                return;
            }

            // Each click builds a new object, so a handler that keeps it is not affected when the
            // check boxes change later.
            GeneratingParameters parameters = new GeneratingParameters();
            parameters.Dilation = dilation.Checked;
            parameters.Erosion = erosion.Checked;
            parameters.Rotation = rotation.Checked;
            parameters.Skew = skewing.Checked;
            parameters.Thin = thin.Checked;
            parameters.Thicken = thick.Checked;
            OnGenerateRequest(this, parameters);
        }
        #endregion

        private void Retranslate()
        {
            generateButton.Text = Translator.Tr("Create Variants");
            closeButton.Text = Translator.Tr("Close");

            groupBox1.Text = Translator.Tr("Font variations");
            skewing.Text = Translator.Tr("Skewing");
            rotation.Text = Translator.Tr("Rotation");
            erosion.Text = Translator.Tr("Erosion");
            dilation.Text = Translator.Tr("Dilation");
            label1.Text = Translator.Tr("Select modification which should be applied to selected samples.");
            Text = Translator.Tr("Variation Toolbox");
            thick.Text = Translator.Tr("Thickening");
            thin.Text = Translator.Tr("Thinning");
        }

        /// <summary>
        /// A close by the user only hides the form so it can be shown again with the same choices. The owner
        /// has to dispose it.
        /// </summary>
        private void FontVariationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes for other reasons, such as shutting down the application, go ahead normally.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            Hide();
            e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dilation, erosion and rotation start checked, so a first request with no changes asks
        /// for those three.
        /// </summary>
        private void InitializeComponent()
        {
            this.generateButton = new Button();
            this.closeButton = new Button();
            this.groupBox1 = new GroupBox();
            this.thin = new CheckBox();
            this.thick = new CheckBox();
            this.skewing = new CheckBox();
            this.rotation = new CheckBox();
            this.erosion = new CheckBox();
            this.dilation = new CheckBox();
            this.label1 = new Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // generateButton
            //
            this.generateButton.Location = new Point(13, 180);
            this.generateButton.Name = "generateButton";
            this.generateButton.Size = new Size(109, 23);
            this.generateButton.TabIndex = 0;
            this.generateButton.Text = "Create Variants";
            this.generateButton.UseVisualStyleBackColor = true;
            this.generateButton.Click += new EventHandler(this.generateButton_Click);
            //
            // closeButton
            //
            this.closeButton.Location = new Point(133, 180);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(109, 23);
            this.closeButton.TabIndex = 0;
            this.closeButton.UseVisualStyleBackColor = true;
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.thin);
            this.groupBox1.Controls.Add(this.thick);
            this.groupBox1.Controls.Add(this.skewing);
            this.groupBox1.Controls.Add(this.rotation);
            this.groupBox1.Controls.Add(this.erosion);
            this.groupBox1.Controls.Add(this.dilation);
            this.groupBox1.Location = new Point(13, 48);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(232, 126);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Font variations";
            //
            // thin
            //
            this.thin.AutoSize = true;
            this.thin.Location = new Point(139, 93);
            this.thin.Name = "thin";
            this.thin.Size = new Size(61, 17);
            this.thin.TabIndex = 5;
            this.thin.Text = "Thinning";
            this.thin.UseVisualStyleBackColor = true;
            //
            // thick
            //
            this.thick.AutoSize = true;
            this.thick.Location = new Point(23, 93);
            this.thick.Name = "thick";
            this.thick.Size = new Size(79, 17);
            this.thick.TabIndex = 4;
            this.thick.Text = "Thickening";
            this.thick.UseVisualStyleBackColor = true;
            //
            // skewing
            //
            this.skewing.AutoSize = true;
            this.skewing.Location = new Point(140, 61);
            this.skewing.Name = "skewing";
            this.skewing.Size = new Size(67, 17);
            this.skewing.TabIndex = 3;
            this.skewing.Text = "Skewing";
            this.skewing.UseVisualStyleBackColor = true;
            //
            // rotation
            //
            this.rotation.AutoSize = true;
            this.rotation.Checked = true;
            this.rotation.CheckState = CheckState.Checked;
            this.rotation.Location = new Point(140, 28);
            this.rotation.Name = "rotation";
            this.rotation.Size = new Size(66, 17);
            this.rotation.TabIndex = 2;
            this.rotation.Text = "Rotation";
            this.rotation.UseVisualStyleBackColor = true;
            //
            // erosion
            //
            this.erosion.AutoSize = true;
            this.erosion.Checked = true;
            this.erosion.CheckState = CheckState.Checked;
            this.erosion.Location = new Point(24, 61);
            this.erosion.Name = "erosion";
            this.erosion.Size = new Size(61, 17);
            this.erosion.TabIndex = 1;
            this.erosion.Text = "Erosion";
            this.erosion.UseVisualStyleBackColor = true;
            //
            // dilation
            //
            this.dilation.AutoSize = true;
            this.dilation.Checked = true;
            this.dilation.CheckState = CheckState.Checked;
            this.dilation.Location = new Point(24, 28);
            this.dilation.Name = "dilation";
            this.dilation.Size = new Size(61, 17);
            this.dilation.TabIndex = 0;
            this.dilation.Text = "Dilation";
            this.dilation.UseVisualStyleBackColor = true;
            //
            // label1
            //
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(232, 35);
            this.label1.TabIndex = 5;
            this.label1.Text = "Select  modification which should be applied to selected samples.";
            //
            // FontVariationForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(260, 215);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.generateButton);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FontVariationForm";
            this.Text = "Variation Toolbox";
            this.FormClosing += new FormClosingEventHandler(this.FontVariationForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
