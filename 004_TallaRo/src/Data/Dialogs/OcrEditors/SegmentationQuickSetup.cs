/*
 * A modal dialog with three two-way choices, shown as pairs of image toggle buttons: text color,
 * background type and text continuity. A choice never toggles by itself, because AutoCheck is off.
 * The shared click handler checks the clicked box, and each pair's change handler unchecks its
 * partner, so one side of each pair stays selected. OK returns Yes and Cancel returns No, and the
 * caller then reads TextSegmentation. That property builds a new setup each time from the default
 * data plus the current choices. The help button and F1 open the segmentation help page.
 */
using TallaRo.Data;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio;

namespace TallaRo.Data.Dialogs.OcrEditors
{
	using Garmetra;

	internal class SegmentationQuickSetup : Form
	{
		private IContainer components;
		private Button okbutton;
		private Button cancelbutton;
		private Label label1;
		private Label label4;
		private Panel panel1;
		private Label label2;
		private Label label6;
		private Label label5;
		private Label label3;
		private Panel panel2;
		private Label label8;
		private Label label9;
		private CheckBox nuniform;
		private CheckBox uniform;
		private Panel panel3;
		private Label label7;
		private Label label11;
		private CheckBox ncontinous;
		private CheckBox continous;
		private ToolTip toolTip1;
		private Label label10;
		private CheckBox white;
		private CheckBox black;

		public SegmentationQuickSetup()
		{
			InitializeComponent();
			Retranslate();
			ConfigureHelp();
		}

		public BravaRex.TextSegmentation TextSegmentation
		{
			get
			{
				// Every read starts from new default data, so repeated reads give separate
				// objects, and only the fields set below differ from the defaults.
				var environment = Garmetra.Type.Env.GetType("TextSegmentation").NewData();
				BravaRex.TextSegmentation result = BravaRex.Garmetra.Convert.ToTextSegmentation(environment, true);

				if (uniform.Checked)
					result.Extraction.Algorithm = BravaRex.ThresholdingAlgorithm.Simple;
				else
					result.Extraction.Algorithm = BravaRex.ThresholdingAlgorithm.Dynamic;

				// White text sets only the lower bounds (MinValue 128, MinDynamic 10) and leaves
				// the upper bounds null; black text does the reverse with 128 and -10.
				if (white.Checked) {
					result.Extraction.MinValue = 128;
					result.Extraction.MaxValue = null;
					result.Extraction.MinDynamic = 10;
					result.Extraction.MaxDynamic = null;
					result.Extraction.BlackText = false;
				} else {
					result.Extraction.MinValue = null;
					result.Extraction.MaxValue = 128;
					result.Extraction.MinDynamic = null;
					result.Extraction.MaxDynamic = -10;
					result.Extraction.BlackText = true;
				}

				result.Segmentation.Sorting = BravaRex.CharacterSortingOrder.LeftToRight;

				// Continuous text keeps whatever algorithm the defaults hold; only noncontinuous
				// text is switched to projection analysis.
				if (!continous.Checked)
					result.Segmentation.Algorithm = BravaRex.SegmentationAlgorithm.ProjectionAnalysis;

				return result;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// The OK path returns Yes, not OK, so a caller must test for Yes.
			this.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			// Gives No; closing with the title bar box leaves Cancel instead, so a caller that
			// tests for Yes treats both as a refusal.
			this.DialogResult = System.Windows.Forms.DialogResult.No;
			this.Close();
		}

		private void group1_CheckStateChanged(object sender, EventArgs e)
		{
			// Setting the partner raises its own change event, which writes back the value this
			// box already has, so the exchange stops after one round. For example, checking white
			// unchecks black, and black's handler then sets white to true again with no further
			// change.
			if (sender == black) white.Checked = !black.Checked;
			if (sender == white) black.Checked = !white.Checked;
		}

		private void group2_CheckedChanged(object sender, EventArgs e)
		{
			if (sender == nuniform) uniform.Checked = !nuniform.Checked;
			if (sender == uniform) nuniform.Checked = !uniform.Checked;
		}

		private void group3_CheckStateChanged(object sender, EventArgs e)
		{
			if (sender == ncontinous) continous.Checked = !ncontinous.Checked;
			if (sender == continous) ncontinous.Checked = !continous.Checked;
		}

		private void Retranslate()
		{
			okbutton.Text = Translator.Tr("OK");
			cancelbutton.Text = Translator.Tr("Cancel");
			label1.Text = Translator.Tr("This window allows you to perform a quick selection of most common segmentation methods.");
			label4.Text = "3. " + Translator.Tr("Select font type");
			label2.Text = "1. " + Translator.Tr("Select text color");
			label6.Text = Translator.Tr("White text");
			label5.Text = Translator.Tr("Black text");
			label3.Text = "2. " + Translator.Tr("Select background type");
			label8.Text = Translator.Tr("Non-uniform");
			label9.Text = Translator.Tr("Uniform");
			label7.Text = Translator.Tr("Noncontinuous");
			label11.Text = Translator.Tr("Continuous");
			label10.Text = Translator.Tr("More advanced options are available in the next configuration step.");

			this.Text = Translator.Tr("Text segmentation quick setup");
			toolTip1.SetToolTip(this.white, Translator.Tr("Select this option when text is much brighter than background."));
			toolTip1.SetToolTip(this.black, Translator.Tr("Select this option when text is much darker than background."));
			toolTip1.SetToolTip(this.nuniform, Translator.Tr("Select this option when background has various colors. For example due to different light conditions."));
			toolTip1.SetToolTip(this.uniform, Translator.Tr("Select this option when background is free of color variations."));
			toolTip1.SetToolTip(this.ncontinous, Translator.Tr("Select this option for text made of dots or made of damaged characters."));
			toolTip1.SetToolTip(this.continous, Translator.Tr("Select this option when text contains only continuous letters."));
		}

		private void ConfigureHelp()
		{
			this.HelpButtonClicked += new CancelEventHandler(SegmentationQuickSetup_Clicked);
			this.HelpRequested += new HelpEventHandler(SegmentationQuickSetup_HelpRequested);
		}

		static private void OpenHelp()
		{
			TallaRoHelp.Show(@"user_interface/ConfiguringTextSegmentation.html");
		}

		void SegmentationQuickSetup_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			OpenHelp();
		}

		void SegmentationQuickSetup_Clicked(object sender, CancelEventArgs e)
		{
			OpenHelp();
			// Cancelling stops the default help button behavior after the page has been opened.
			e.Cancel = true;
		}

		private void ncontinous_Click(object sender, EventArgs e)
		{
			// Shared by all six toggles. It only ever checks the clicked box, so clicking a box
			// that is already selected keeps it selected.
			var elem = sender as CheckBox;
			if (elem != null)
				elem.Checked = true;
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
		/// The preselected options are black text, uniform background and continuous text.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SegmentationQuickSetup));
			this.okbutton = new Button();
			this.cancelbutton = new Button();
			this.label1 = new Label();
			this.label4 = new Label();
			this.panel1 = new Panel();
			this.label2 = new Label();
			this.label6 = new Label();
			this.label5 = new Label();
			this.label3 = new Label();
			this.panel2 = new Panel();
			this.label8 = new Label();
			this.label9 = new Label();
			this.nuniform = new CheckBox();
			this.uniform = new CheckBox();
			this.panel3 = new Panel();
			this.label7 = new Label();
			this.label11 = new Label();
			this.ncontinous = new CheckBox();
			this.continous = new CheckBox();
			this.label10 = new Label();
			this.toolTip1 = new ToolTip(this.components);
			this.black = new CheckBox();
			this.white = new CheckBox();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			//
			// okbutton
			//
			this.okbutton.Location = new Point(259, 429);
			this.okbutton.Margin = new Padding(2, 2, 2, 2);
			this.okbutton.Name = "okbutton";
			this.okbutton.Size = new Size(94, 24);
			this.okbutton.TabIndex = 0;
			this.okbutton.Text = "OK";
			this.okbutton.UseVisualStyleBackColor = true;
			this.okbutton.Click += new EventHandler(this.button1_Click);
			//
			// cancelbutton
			//
			this.cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelbutton.Location = new Point(357, 429);
			this.cancelbutton.Margin = new Padding(2, 2, 2, 2);
			this.cancelbutton.Name = "cancelbutton";
			this.cancelbutton.Size = new Size(94, 24);
			this.cancelbutton.TabIndex = 1;
			this.cancelbutton.Text = "Cancel";
			this.cancelbutton.UseVisualStyleBackColor = true;
			this.cancelbutton.Click += new EventHandler(this.button2_Click);
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(10, 18);
			this.label1.Margin = new Padding(2, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(443, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "This window allows you to perform a quick selection of most common segmentation methods.\r\n";
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new Point(4, 6);
			this.label4.Margin = new Padding(2, 0, 2, 0);
			this.label4.Name = "label4";
			this.label4.Size = new Size(93, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "3. Select font type";
			//
			// panel1
			//
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.white);
			this.panel1.Controls.Add(this.black);
			this.panel1.Location = new Point(12, 49);
			this.panel1.Margin = new Padding(2, 2, 2, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(439, 115);
			this.panel1.TabIndex = 6;
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new Point(4, 6);
			this.label2.Margin = new Padding(2, 0, 2, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(95, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "1. Select text color";
			//
			// label6
			//
			this.label6.Location = new Point(233, 86);
			this.label6.Margin = new Padding(2, 0, 2, 0);
			this.label6.Name = "label6";
			this.label6.Size = new Size(127, 22);
			this.label6.TabIndex = 3;
			this.label6.Text = "White text";
			this.label6.TextAlign = ContentAlignment.MiddleCenter;
			//
			// label5
			//
			this.label5.Location = new Point(79, 86);
			this.label5.Margin = new Padding(2, 0, 2, 0);
			this.label5.Name = "label5";
			this.label5.Size = new Size(127, 22);
			this.label5.TabIndex = 2;
			this.label5.Text = "Black text";
			this.label5.TextAlign = ContentAlignment.MiddleCenter;
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new Point(4, 6);
			this.label3.Margin = new Padding(2, 0, 2, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(132, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "2. Select background type";
			//
			// panel2
			//
			this.panel2.Controls.Add(this.label8);
			this.panel2.Controls.Add(this.label3);
			this.panel2.Controls.Add(this.label9);
			this.panel2.Controls.Add(this.nuniform);
			this.panel2.Controls.Add(this.uniform);
			this.panel2.Location = new Point(12, 164);
			this.panel2.Margin = new Padding(2, 2, 2, 2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(439, 115);
			this.panel2.TabIndex = 8;
			//
			// label8
			//
			this.label8.Location = new Point(233, 86);
			this.label8.Margin = new Padding(2, 0, 2, 0);
			this.label8.Name = "label8";
			this.label8.Size = new Size(127, 22);
			this.label8.TabIndex = 3;
			this.label8.Text = "Non-uniform";
			this.label8.TextAlign = ContentAlignment.MiddleCenter;
			//
			// label9
			//
			this.label9.Location = new Point(81, 86);
			this.label9.Margin = new Padding(2, 0, 2, 0);
			this.label9.Name = "label9";
			this.label9.Size = new Size(124, 22);
			this.label9.TabIndex = 2;
			this.label9.Text = "Uniform";
			this.label9.TextAlign = ContentAlignment.MiddleCenter;
			//
			// nuniform
			//
			this.nuniform.Appearance = Appearance.Button;
			this.nuniform.AutoCheck = false;
			this.nuniform.BackgroundImage = Properties.Resources.non_uniform_back;
			this.nuniform.BackgroundImageLayout = ImageLayout.Zoom;
			this.nuniform.Location = new Point(233, 28);
			this.nuniform.Margin = new Padding(2, 2, 2, 2);
			this.nuniform.Name = "nuniform";
			this.nuniform.Size = new Size(127, 55);
			this.nuniform.TabIndex = 1;
			this.nuniform.Tag = "XC";
			this.nuniform.UseVisualStyleBackColor = false;
			this.nuniform.CheckedChanged += new EventHandler(this.group2_CheckedChanged);
			this.nuniform.Click += new EventHandler(this.ncontinous_Click);
			//
			// uniform
			//
			this.uniform.Appearance = Appearance.Button;
			this.uniform.AutoCheck = false;
			this.uniform.Checked = true;
			this.uniform.CheckState = CheckState.Checked;
			this.uniform.BackgroundImage = Properties.Resources.uniform_back;
			this.uniform.BackgroundImageLayout = ImageLayout.Zoom;
			this.uniform.Location = new Point(79, 28);
			this.uniform.Margin = new Padding(2, 2, 2, 2);
			this.uniform.Name = "uniform";
			this.uniform.Size = new Size(127, 55);
			this.uniform.TabIndex = 0;
			this.uniform.Tag = "XC";
			this.uniform.UseVisualStyleBackColor = false;
			this.uniform.CheckedChanged += new EventHandler(this.group2_CheckedChanged);
			this.uniform.Click += new EventHandler(this.ncontinous_Click);
			//
			// panel3
			//
			this.panel3.Controls.Add(this.label7);
			this.panel3.Controls.Add(this.label11);
			this.panel3.Controls.Add(this.ncontinous);
			this.panel3.Controls.Add(this.label4);
			this.panel3.Controls.Add(this.continous);
			this.panel3.Location = new Point(12, 280);
			this.panel3.Margin = new Padding(2, 2, 2, 2);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(439, 115);
			this.panel3.TabIndex = 9;
			//
			// label7
			//
			this.label7.Location = new Point(233, 86);
			this.label7.Margin = new Padding(2, 0, 2, 0);
			this.label7.Name = "label7";
			this.label7.Size = new Size(127, 22);
			this.label7.TabIndex = 3;
			this.label7.Text = "Noncontinuous";
			this.label7.TextAlign = ContentAlignment.MiddleCenter;
			//
			// label11
			//
			this.label11.Location = new Point(79, 86);
			this.label11.Margin = new Padding(2, 0, 2, 0);
			this.label11.Name = "label11";
			this.label11.Size = new Size(127, 22);
			this.label11.TabIndex = 2;
			this.label11.Text = "Continuous";
			this.label11.TextAlign = ContentAlignment.MiddleCenter;
			//
			// ncontinous
			//
			this.ncontinous.Appearance = Appearance.Button;
			this.ncontinous.AutoCheck = false;
			this.ncontinous.BackgroundImage = Properties.Resources.non_continous;
			this.ncontinous.BackgroundImageLayout = ImageLayout.Zoom;
			this.ncontinous.Location = new Point(233, 28);
			this.ncontinous.Margin = new Padding(2, 2, 2, 2);
			this.ncontinous.Name = "ncontinous";
			this.ncontinous.Size = new Size(127, 55);
			this.ncontinous.TabIndex = 1;
			this.ncontinous.Tag = "XC";
			this.ncontinous.UseVisualStyleBackColor = false;
			this.ncontinous.CheckStateChanged += new EventHandler(this.group3_CheckStateChanged);
			this.ncontinous.Click += new EventHandler(this.ncontinous_Click);
			//
			// continous
			//
			this.continous.Appearance = Appearance.Button;
			this.continous.AutoCheck = false;
			this.continous.Checked = true;
			this.continous.CheckState = CheckState.Checked;
			this.continous.BackgroundImage = Properties.Resources.continous;
			this.continous.BackgroundImageLayout = ImageLayout.Zoom;
			this.continous.Location = new Point(79, 28);
			this.continous.Margin = new Padding(2, 2, 2, 2);
			this.continous.Name = "continous";
			this.continous.Size = new Size(127, 55);
			this.continous.TabIndex = 0;
			this.continous.Tag = "XC";
			this.continous.UseVisualStyleBackColor = false;
			this.continous.CheckStateChanged += new EventHandler(this.group3_CheckStateChanged);
			this.continous.Click += new EventHandler(this.ncontinous_Click);
			//
			// label10
			//
			this.label10.AutoSize = true;
			this.label10.Location = new Point(10, 405);
			this.label10.Margin = new Padding(2, 0, 2, 0);
			this.label10.Name = "label10";
			this.label10.Size = new Size(327, 13);
			this.label10.TabIndex = 10;
			this.label10.Text = "More advanced options are available in the  next configuration step.";
			//
			// black
			//
			this.black.Appearance = Appearance.Button;
			this.black.AutoCheck = false;
			this.black.Checked = true;
			this.black.CheckState = CheckState.Checked;
			this.black.BackgroundImage = (Image)resources.GetObject("white.Image");
			this.black.BackgroundImageLayout = ImageLayout.Zoom;
			this.black.Location = new Point(79, 28);
			this.black.Margin = new Padding(2);
			this.black.Name = "black";
			this.black.Size = new Size(127, 55);
			this.black.TabIndex = 0;
			this.black.Tag = "XC";
			this.black.UseVisualStyleBackColor = false;
			this.black.CheckStateChanged += new EventHandler(this.group1_CheckStateChanged);
			this.black.Click += new EventHandler(this.ncontinous_Click);
			//
			// white
			//
			this.white.Appearance = Appearance.Button;
			this.white.AutoCheck = false;
			this.white.BackgroundImage = (Image)resources.GetObject("black.Image");
			this.white.BackgroundImageLayout = ImageLayout.Zoom;
			this.white.Location = new Point(233, 28);
			this.white.Margin = new Padding(2);
			this.white.Name = "white";
			this.white.Size = new Size(127, 55);
			this.white.TabIndex = 1;
			this.white.Tag = "XC";
			this.white.UseVisualStyleBackColor = false;
			this.white.CheckStateChanged += new EventHandler(this.group1_CheckStateChanged);
			this.white.Click += new EventHandler(this.ncontinous_Click);
			//
			// SegmentationQuickSetup
			//
			this.AcceptButton = this.okbutton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelbutton;
			this.ClientSize = new Size(466, 461);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelbutton);
			this.Controls.Add(this.okbutton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Margin = new Padding(2, 2, 2, 2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SegmentationQuickSetup";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Text segmentation quick setup";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
