using TallaRo.Data.Dialogs.Tools;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Controls;
using TallaRo.Studio;
using WelreVio;
using WelreVio.Data;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    partial class OcrTrainerForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (ocrModel != null && !ocrModel.IsDisposed)
            {
                ocrModel.Dispose();
            }
            if (variationToolbox != null && !variationToolbox.IsDisposed)
            {
                variationToolbox.Dispose();
            }
            if (config != null)
            {
                config.Dispose();
            }
            if (characterSelector != null)
            {
                characterSelector.Dispose();
            }
            if (disposing && selectedPen != null)
            {
                selectedPen.Dispose();
            }
            backgroundSelector.Dispose();
            if (previewCanvas.Image != null)
            {
                previewCanvas.Image.Dispose();
            }
            if (processedRegions != null)
            {
                foreach (var region in processedRegions)
                {
                    region.Dispose();
                }
            }
            if (contextMenu != null)
            {
                contextMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OcrTrainerForm));
            this.tabs = new System.Windows.Forms.TabControl();
            this.mainTab = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.addSamplesAndTrainButton = new System.Windows.Forms.Button();
            this.labelWithOrder = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.advancedTab = new System.Windows.Forms.TabPage();
            this.trainingBox = new System.Windows.Forms.GroupBox();
            this.accuracyValueLabel = new System.Windows.Forms.Label();
            this.trainingScore = new System.Windows.Forms.Label();
            this.buttonArtificialCreator = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.trainButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.preserveRatio = new System.Windows.Forms.CheckBox();
            this.normAutoDetect = new System.Windows.Forms.CheckBox();
            this.normHeight = new System.Windows.Forms.NumericUpDown();
            this.normLabel2 = new System.Windows.Forms.Label();
            this.normLabel1 = new System.Windows.Forms.Label();
            this.normWidth = new System.Windows.Forms.NumericUpDown();
            this.panel4 = new System.Windows.Forms.Panel();
            this.generateFontsButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.classifierSelector = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.testTab = new System.Windows.Forms.TabPage();
            this.label22 = new System.Windows.Forms.Label();
            this.button6 = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.dictionaryTab = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.button9 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.backgroundSelector = new BackgroundSelector();
            this.textInput = new MonitoredMaskedTextBox();
            this.previewCanvas = new ViewPanel();
            this.classifierParameters = new SerializingPropertiesControl();
            this.characterSelector = new CharacterSelector();
            this.testCanvas = new ViewPanel();
            this.zoomPreviewToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.panPreviewToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.zoomTestToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.panTestToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
            this.tabs.SuspendLayout();
            this.mainTab.SuspendLayout();
            this.advancedTab.SuspendLayout();
            this.trainingBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.normHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.normWidth)).BeginInit();
            this.panel4.SuspendLayout();
            this.testTab.SuspendLayout();
            this.dictionaryTab.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabs
            // 
            this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabs.Controls.Add(this.mainTab);
            this.tabs.Controls.Add(this.advancedTab);
            this.tabs.Controls.Add(this.testTab);
            this.tabs.Controls.Add(this.dictionaryTab);
            this.tabs.Location = new System.Drawing.Point(12, 12);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new System.Drawing.Size(800, 538);
            this.tabs.TabIndex = 0;
            // 
            // mainTab
            // 
            this.mainTab.Controls.Add(this.label7);
            this.mainTab.Controls.Add(this.backgroundSelector);
            this.mainTab.Controls.Add(this.addSamplesAndTrainButton);
            this.mainTab.Controls.Add(this.textInput);
            this.mainTab.Controls.Add(this.labelWithOrder);
            this.mainTab.Controls.Add(this.label2);
            this.mainTab.Controls.Add(this.previewCanvas);
            this.mainTab.Location = new System.Drawing.Point(4, 22);
            this.mainTab.Name = "mainTab";
            this.mainTab.Padding = new System.Windows.Forms.Padding(3);
            this.mainTab.Size = new System.Drawing.Size(792, 512);
            this.mainTab.TabIndex = 0;
            this.mainTab.Text = "Preview";
            this.mainTab.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label7.Location = new System.Drawing.Point(6, 10);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(116, 16);
            this.label7.TabIndex = 27;
            this.label7.Text = "Available regions:";
            // 
            // addSamplesAndTrainButton
            // 
            this.addSamplesAndTrainButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.addSamplesAndTrainButton.Location = new System.Drawing.Point(630, 474);
            this.addSamplesAndTrainButton.Name = "addSamplesAndTrainButton";
            this.addSamplesAndTrainButton.Size = new System.Drawing.Size(143, 23);
            this.addSamplesAndTrainButton.TabIndex = 25;
            this.addSamplesAndTrainButton.Text = "Add Samples and Train";
            this.addSamplesAndTrainButton.UseVisualStyleBackColor = true;
            this.addSamplesAndTrainButton.Click += new System.EventHandler(this.addSamplesAndTrainButton_Click);
            // 
            // labelWithOrder
            // 
            this.labelWithOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelWithOrder.AutoSize = true;
            this.labelWithOrder.Location = new System.Drawing.Point(6, 481);
            this.labelWithOrder.Name = "labelWithOrder";
            this.labelWithOrder.Size = new System.Drawing.Size(97, 13);
            this.labelWithOrder.TabIndex = 23;
            this.labelWithOrder.Text = "Type in visible text:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label2.Location = new System.Drawing.Point(6, 109);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 16);
            this.label2.TabIndex = 22;
            this.label2.Text = "Preview image:";
            // 
            // advancedTab
            // 
            this.advancedTab.Controls.Add(this.trainingBox);
            this.advancedTab.Controls.Add(this.buttonArtificialCreator);
            this.advancedTab.Controls.Add(this.button3);
            this.advancedTab.Controls.Add(this.trainButton);
            this.advancedTab.Controls.Add(this.groupBox1);
            this.advancedTab.Controls.Add(this.panel4);
            this.advancedTab.Controls.Add(this.generateFontsButton);
            this.advancedTab.Controls.Add(this.label8);
            this.advancedTab.Controls.Add(this.classifierSelector);
            this.advancedTab.Controls.Add(this.label6);
            this.advancedTab.Controls.Add(this.characterSelector);
            this.advancedTab.Location = new System.Drawing.Point(4, 22);
            this.advancedTab.Name = "advancedTab";
            this.advancedTab.Padding = new System.Windows.Forms.Padding(3);
            this.advancedTab.Size = new System.Drawing.Size(792, 512);
            this.advancedTab.TabIndex = 1;
            this.advancedTab.Text = "Details";
            this.advancedTab.UseVisualStyleBackColor = true;
            // 
            // trainingBox
            // 
            this.trainingBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.trainingBox.Controls.Add(this.accuracyValueLabel);
            this.trainingBox.Controls.Add(this.trainingScore);
            this.trainingBox.Location = new System.Drawing.Point(569, 292);
            this.trainingBox.Name = "trainingBox";
            this.trainingBox.Size = new System.Drawing.Size(214, 68);
            this.trainingBox.TabIndex = 42;
            this.trainingBox.TabStop = false;
            this.trainingBox.Text = "Training";
            // 
            // accuracyValueLabel
            // 
            this.accuracyValueLabel.Location = new System.Drawing.Point(135, 32);
            this.accuracyValueLabel.Name = "accuracyValueLabel";
            this.accuracyValueLabel.Size = new System.Drawing.Size(45, 13);
            this.accuracyValueLabel.TabIndex = 1;
            this.accuracyValueLabel.Text = "0%";
            this.accuracyValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // trainingScore
            // 
            this.trainingScore.Location = new System.Drawing.Point(18, 32);
            this.trainingScore.Name = "trainingScore";
            this.trainingScore.Size = new System.Drawing.Size(127, 13);
            this.trainingScore.TabIndex = 0;
            this.trainingScore.Text = "Accuracy:";
            this.trainingScore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonArtificialCreator
            // 
            this.buttonArtificialCreator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonArtificialCreator.Location = new System.Drawing.Point(165, 467);
            this.buttonArtificialCreator.Name = "buttonArtificialCreator";
            this.buttonArtificialCreator.Size = new System.Drawing.Size(115, 23);
            this.buttonArtificialCreator.TabIndex = 40;
            this.buttonArtificialCreator.Text = "Create Samples..";
            this.buttonArtificialCreator.UseVisualStyleBackColor = true;
            this.buttonArtificialCreator.Click += new System.EventHandler(this.buttonArtificialCreator_Click);
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button3.Location = new System.Drawing.Point(286, 467);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(35, 23);
            this.button3.TabIndex = 39;
            this.button3.Text = "...";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // trainButton
            // 
            this.trainButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.trainButton.Location = new System.Drawing.Point(457, 467);
            this.trainButton.Name = "trainButton";
            this.trainButton.Size = new System.Drawing.Size(106, 23);
            this.trainButton.TabIndex = 38;
            this.trainButton.Text = "Train";
            this.trainButton.UseVisualStyleBackColor = true;
            this.trainButton.Click += new System.EventHandler(this.trainButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.preserveRatio);
            this.groupBox1.Controls.Add(this.normAutoDetect);
            this.groupBox1.Controls.Add(this.normHeight);
            this.groupBox1.Controls.Add(this.normLabel2);
            this.groupBox1.Controls.Add(this.normLabel1);
            this.groupBox1.Controls.Add(this.normWidth);
            this.groupBox1.Location = new System.Drawing.Point(569, 366);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(214, 143);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Normalization size:";
            // 
            // preserveRatio
            // 
            this.preserveRatio.AutoSize = true;
            this.preserveRatio.Location = new System.Drawing.Point(19, 105);
            this.preserveRatio.Name = "preserveRatio";
            this.preserveRatio.Size = new System.Drawing.Size(126, 17);
            this.preserveRatio.TabIndex = 5;
            this.preserveRatio.Text = "Preserve aspect ratio";
            this.preserveRatio.UseVisualStyleBackColor = true;
            this.preserveRatio.CheckedChanged += new System.EventHandler(this.preserveRatio_CheckedChanged);
            // 
            // normAutoDetect
            // 
            this.normAutoDetect.AutoSize = true;
            this.normAutoDetect.Location = new System.Drawing.Point(18, 20);
            this.normAutoDetect.Margin = new System.Windows.Forms.Padding(2);
            this.normAutoDetect.Name = "normAutoDetect";
            this.normAutoDetect.Size = new System.Drawing.Size(78, 17);
            this.normAutoDetect.TabIndex = 4;
            this.normAutoDetect.Text = "Autodetect";
            this.normAutoDetect.UseVisualStyleBackColor = true;
            this.normAutoDetect.CheckedChanged += new System.EventHandler(this.normAutoDetect_CheckedChanged);
            // 
            // normHeight
            // 
            this.normHeight.Enabled = false;
            this.normHeight.Location = new System.Drawing.Point(125, 73);
            this.normHeight.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.normHeight.Name = "normHeight";
            this.normHeight.Size = new System.Drawing.Size(83, 20);
            this.normHeight.TabIndex = 3;
            this.normHeight.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.normHeight.ValueChanged += new System.EventHandler(this.normWidth_ValueChanged);
            // 
            // normLabel2
            // 
            this.normLabel2.AutoSize = true;
            this.normLabel2.Enabled = false;
            this.normLabel2.Location = new System.Drawing.Point(16, 76);
            this.normLabel2.Name = "normLabel2";
            this.normLabel2.Size = new System.Drawing.Size(41, 13);
            this.normLabel2.TabIndex = 2;
            this.normLabel2.Text = "Height:";
            // 
            // normLabel1
            // 
            this.normLabel1.AutoSize = true;
            this.normLabel1.Enabled = false;
            this.normLabel1.Location = new System.Drawing.Point(16, 47);
            this.normLabel1.Name = "normLabel1";
            this.normLabel1.Size = new System.Drawing.Size(38, 13);
            this.normLabel1.TabIndex = 1;
            this.normLabel1.Text = "Width:";
            // 
            // normWidth
            // 
            this.normWidth.Enabled = false;
            this.normWidth.Location = new System.Drawing.Point(125, 47);
            this.normWidth.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.normWidth.Name = "normWidth";
            this.normWidth.Size = new System.Drawing.Size(83, 20);
            this.normWidth.TabIndex = 0;
            this.normWidth.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.normWidth.ValueChanged += new System.EventHandler(this.normWidth_ValueChanged);
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.classifierParameters);
            this.panel4.Location = new System.Drawing.Point(569, 60);
            this.panel4.MaximumSize = new System.Drawing.Size(500, 450);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(215, 226);
            this.panel4.TabIndex = 18;
            // 
            // generateFontsButton
            // 
            this.generateFontsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.generateFontsButton.Location = new System.Drawing.Point(7, 467);
            this.generateFontsButton.Name = "generateFontsButton";
            this.generateFontsButton.Size = new System.Drawing.Size(152, 23);
            this.generateFontsButton.TabIndex = 6;
            this.generateFontsButton.Text = "Open Variation Toolbox...";
            this.generateFontsButton.UseVisualStyleBackColor = true;
            this.generateFontsButton.Click += new System.EventHandler(this.generateFontsButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 14);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(97, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "Character samples:";
            // 
            // classifierSelector
            // 
            this.classifierSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.classifierSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.classifierSelector.FormattingEnabled = true;
            this.classifierSelector.Items.AddRange(new object[] {
            "SVM",
            "MLP"});
            this.classifierSelector.Location = new System.Drawing.Point(569, 33);
            this.classifierSelector.Name = "classifierSelector";
            this.classifierSelector.Size = new System.Drawing.Size(216, 21);
            this.classifierSelector.TabIndex = 1;
            this.classifierSelector.SelectedIndexChanged += new System.EventHandler(this.classifierSelector_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(566, 17);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(83, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Select classifier:";
            // 
            // testTab
            // 
            this.testTab.Controls.Add(this.label22);
            this.testTab.Controls.Add(this.button6);
            this.testTab.Controls.Add(this.textBox2);
            this.testTab.Controls.Add(this.label13);
            this.testTab.Controls.Add(this.button5);
            this.testTab.Controls.Add(this.label12);
            this.testTab.Controls.Add(this.label11);
            this.testTab.Controls.Add(this.listView1);
            this.testTab.Controls.Add(this.testCanvas);
            this.testTab.Location = new System.Drawing.Point(4, 22);
            this.testTab.Name = "testTab";
            this.testTab.Padding = new System.Windows.Forms.Padding(3);
            this.testTab.Size = new System.Drawing.Size(792, 512);
            this.testTab.TabIndex = 2;
            this.testTab.Text = "Test";
            this.testTab.UseVisualStyleBackColor = true;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(22, 54);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(130, 26);
            this.label22.TabIndex = 30;
            this.label22.Text = "or drag an image from the \r\nselector above.";
            // 
            // button6
            // 
            this.button6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button6.Location = new System.Drawing.Point(654, 464);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(112, 23);
            this.button6.TabIndex = 29;
            this.button6.Text = "Test all images";
            this.button6.UseVisualStyleBackColor = true;
            // 
            // textBox2
            // 
            this.textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox2.Location = new System.Drawing.Point(170, 466);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(478, 20);
            this.textBox2.TabIndex = 28;
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(167, 447);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(148, 13);
            this.label13.TabIndex = 27;
            this.label13.Text = "3. Type here text on an image";
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(9, 19);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(143, 23);
            this.button5.TabIndex = 26;
            this.button5.Text = "1. Add image from file";
            this.button5.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(167, 19);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(130, 13);
            this.label12.TabIndex = 25;
            this.label12.Text = "2. Mark text ona an image";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 94);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(64, 13);
            this.label11.TabIndex = 24;
            this.label11.Text = "Test images";
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listView1.Location = new System.Drawing.Point(7, 110);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(149, 376);
            this.listView1.TabIndex = 23;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // dictionaryTab
            // 
            this.dictionaryTab.Controls.Add(this.groupBox3);
            this.dictionaryTab.Controls.Add(this.groupBox2);
            this.dictionaryTab.Location = new System.Drawing.Point(4, 22);
            this.dictionaryTab.Name = "dictionaryTab";
            this.dictionaryTab.Padding = new System.Windows.Forms.Padding(3);
            this.dictionaryTab.Size = new System.Drawing.Size(792, 512);
            this.dictionaryTab.TabIndex = 3;
            this.dictionaryTab.Text = "Dictionary/Format";
            this.dictionaryTab.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label21);
            this.groupBox3.Controls.Add(this.label20);
            this.groupBox3.Controls.Add(this.checkBox2);
            this.groupBox3.Controls.Add(this.textBox5);
            this.groupBox3.Location = new System.Drawing.Point(448, 21);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(332, 170);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Format configuration:";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(14, 122);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(228, 26);
            this.label21.TabIndex = 14;
            this.label21.Text = "This function w preffer entered characters over\r\ntext read from image.\r\n";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(14, 71);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(117, 13);
            this.label20.TabIndex = 13;
            this.label20.Text = "Enter output text format";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(17, 33);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(128, 17);
            this.checkBox2.TabIndex = 9;
            this.checkBox2.Text = "Use a specific format:";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(17, 92);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(271, 20);
            this.textBox5.TabIndex = 8;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label19);
            this.groupBox2.Controls.Add(this.label18);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.numericUpDown3);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.textBox4);
            this.groupBox2.Controls.Add(this.button9);
            this.groupBox2.Controls.Add(this.button8);
            this.groupBox2.Controls.Add(this.button7);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.textBox3);
            this.groupBox2.Controls.Add(this.listBox1);
            this.groupBox2.Controls.Add(this.checkBox1);
            this.groupBox2.Location = new System.Drawing.Point(19, 21);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(412, 431);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Dictionary configuration: ";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(36, 354);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(222, 26);
            this.label19.TabIndex = 13;
            this.label19.Text = "Found text will be accepted only if recognition\r\n rate is greater than value below";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(36, 62);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(274, 13);
            this.label18.TabIndex = 12;
            this.label18.Text = "This function reduce found text to one from the list below";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(360, 394);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(15, 13);
            this.label17.TabIndex = 11;
            this.label17.Text = "%";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(36, 399);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(93, 13);
            this.label16.TabIndex = 10;
            this.label16.Text = "Acceptance level:";
            // 
            // numericUpDown3
            // 
            this.numericUpDown3.Location = new System.Drawing.Point(158, 392);
            this.numericUpDown3.Name = "numericUpDown3";
            this.numericUpDown3.Size = new System.Drawing.Size(196, 20);
            this.numericUpDown3.TabIndex = 9;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(36, 99);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(30, 13);
            this.label15.TabIndex = 8;
            this.label15.Text = "Find:";
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(73, 96);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(313, 20);
            this.textBox4.TabIndex = 7;
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(158, 313);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(111, 23);
            this.button9.TabIndex = 6;
            this.button9.Text = "Save to file";
            this.button9.UseVisualStyleBackColor = true;
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(275, 313);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(111, 23);
            this.button8.TabIndex = 5;
            this.button8.Text = "Load from file";
            this.button8.UseVisualStyleBackColor = true;
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(311, 284);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(75, 23);
            this.button7.TabIndex = 4;
            this.button7.Text = "Add";
            this.button7.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(36, 289);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(31, 13);
            this.label14.TabIndex = 3;
            this.label14.Text = "Text:";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(73, 286);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(232, 20);
            this.textBox3.TabIndex = 2;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(39, 122);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(347, 147);
            this.listBox1.TabIndex = 1;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(21, 33);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(93, 17);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Use dictionary";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(714, 556);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(94, 24);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new System.Drawing.Point(610, 556);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(94, 24);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox1.BackgroundImage = global::TallaRo.Data.Dialogs.Properties.Resources.help_16px;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(16, 557);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 27;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.Click += new System.EventHandler(this.helpPicture_Click);
            // 
            // backgroundSelector
            // 
            this.backgroundSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.backgroundSelector.BackColor = System.Drawing.SystemColors.Window;
            this.backgroundSelector.Location = new System.Drawing.Point(9, 29);
            this.backgroundSelector.Name = "backgroundSelector";
            this.backgroundSelector.Size = new System.Drawing.Size(777, 71);
            this.backgroundSelector.TabIndex = 26;
            this.backgroundSelector.Text = "backgroundSelector1";
            this.backgroundSelector.SelectedBackgroundChanged += new System.EventHandler(this.backgroundSelector_SelectedBackgroundChanged);
            // 
            // textInput
            // 
            this.textInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textInput.Location = new System.Drawing.Point(141, 473);
            this.textInput.Name = "textInput";
            this.textInput.PromptChar = '•';
            this.textInput.Size = new System.Drawing.Size(482, 26);
            this.textInput.TabIndex = 24;
            // 
            // previewCanvas
            // 
            this.previewCanvas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.previewCanvas.BackColor = System.Drawing.Color.Black;
            this.previewCanvas.CoordinateSystemVisible = false;
            this.previewCanvas.GridEnabled = true;
            this.previewCanvas.Location = new System.Drawing.Point(9, 128);
            this.previewCanvas.Name = "previewCanvas";
            this.previewCanvas.Scale = 1F;
            this.previewCanvas.Size = new System.Drawing.Size(777, 329);
            this.previewCanvas.TabIndex = 21;
            this.previewCanvas.Tag = "XC";
            // 
            // classifierParameters
            // 
            this.classifierParameters.AllowDrop = true;
            this.classifierParameters.BackColor = System.Drawing.SystemColors.Window;
            this.classifierParameters.ContextMenuDisabled = false;
            this.classifierParameters.DetailedTypeInfoInHelp = false;
            this.classifierParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.classifierParameters.DrawBorder = false;
            this.classifierParameters.HeaderVisible = false;
            this.classifierParameters.HelpButtonVisible = false;
            this.classifierParameters.HidingDisabled = true;
            this.classifierParameters.HighlightOddRows = false;
            this.classifierParameters.ImageProvider = null;
            this.classifierParameters.Location = new System.Drawing.Point(0, 0);
            this.classifierParameters.Margin = new System.Windows.Forms.Padding(4);
            this.classifierParameters.Name = "classifierParameters";
            this.classifierParameters.Rerun = ZENLEVIO.Controls.PropertiesControl.RerunState.Inactive;
            this.classifierParameters.ScrollbarValue = 0;
            this.classifierParameters.SimpleTooltips = false;
            this.classifierParameters.Size = new System.Drawing.Size(213, 224);
            this.classifierParameters.TabIndex = 17;
            // 
            // characterSelector
            // 
            this.characterSelector.AllowDrop = true;
            this.characterSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.characterSelector.BackColor = System.Drawing.Color.Silver;
            this.characterSelector.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.characterSelector.Location = new System.Drawing.Point(7, 33);
            this.characterSelector.Name = "characterSelector";
            this.characterSelector.SelectedItems = ((System.Collections.Generic.IList<int>)(resources.GetObject("characterSelector.SelectedItems")));
            this.characterSelector.ShowSimilarity = false;
            this.characterSelector.Size = new System.Drawing.Size(556, 428);
            this.characterSelector.TabIndex = 2;
            // 
            // testCanvas
            // 
            this.testCanvas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.testCanvas.BackColor = System.Drawing.Color.Black;
            this.testCanvas.CoordinateSystemVisible = false;
            this.testCanvas.GridEnabled = true;
            this.testCanvas.Location = new System.Drawing.Point(170, 35);
            this.testCanvas.Name = "testCanvas";
            this.testCanvas.Scale = 1F;
            this.testCanvas.Size = new System.Drawing.Size(602, 390);
            this.testCanvas.TabIndex = 22;
            this.testCanvas.Tag = "XC";
            // 
            // zoomPreviewToolButton
            // 
            this.zoomPreviewToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.zoomPreviewToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.view_zoom;
            this.zoomPreviewToolButton.Location = new System.Drawing.Point(7, 47);
            this.zoomPreviewToolButton.Name = "zoomPreviewToolButton";
            this.zoomPreviewToolButton.Size = new System.Drawing.Size(29, 29);
            this.zoomPreviewToolButton.TabIndex = 2;
            this.zoomPreviewToolButton.TipLabel = null;
            this.zoomPreviewToolButton.Tool = null;
            this.zoomPreviewToolButton.UseVisualStyleBackColor = true;
            // 
            // panPreviewToolButton
            // 
            this.panPreviewToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.panPreviewToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.openedHand;
            this.panPreviewToolButton.Location = new System.Drawing.Point(7, 12);
            this.panPreviewToolButton.Name = "panPreviewToolButton";
            this.panPreviewToolButton.Size = new System.Drawing.Size(29, 29);
            this.panPreviewToolButton.TabIndex = 1;
            this.panPreviewToolButton.TipLabel = null;
            this.panPreviewToolButton.Tool = null;
            this.panPreviewToolButton.UseVisualStyleBackColor = true;
            // 
            // zoomTestToolButton
            // 
            this.zoomTestToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.zoomTestToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.view_zoom;
            this.zoomTestToolButton.Location = new System.Drawing.Point(14, 46);
            this.zoomTestToolButton.Name = "zoomTestToolButton";
            this.zoomTestToolButton.Size = new System.Drawing.Size(29, 29);
            this.zoomTestToolButton.TabIndex = 4;
            this.zoomTestToolButton.TipLabel = null;
            this.zoomTestToolButton.Tool = null;
            this.zoomTestToolButton.UseVisualStyleBackColor = true;
            // 
            // panTestToolButton
            // 
            this.panTestToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.panTestToolButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.openedHand;
            this.panTestToolButton.Location = new System.Drawing.Point(14, 11);
            this.panTestToolButton.Name = "panTestToolButton";
            this.panTestToolButton.Size = new System.Drawing.Size(29, 29);
            this.panTestToolButton.TabIndex = 3;
            this.panTestToolButton.TipLabel = null;
            this.panTestToolButton.Tool = null;
            this.panTestToolButton.UseVisualStyleBackColor = true;
            // 
            // OcrTrainerForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(824, 592);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tabs);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(750, 400);
            this.Name = "OcrTrainerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "OcrTrainer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OcrTrainerForm_FormClosing);
            this.tabs.ResumeLayout(false);
            this.mainTab.ResumeLayout(false);
            this.mainTab.PerformLayout();
            this.advancedTab.ResumeLayout(false);
            this.advancedTab.PerformLayout();
            this.trainingBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.normHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.normWidth)).EndInit();
            this.panel4.ResumeLayout(false);
            this.testTab.ResumeLayout(false);
            this.testTab.PerformLayout();
            this.dictionaryTab.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage mainTab;
        private System.Windows.Forms.TabPage advancedTab;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TabPage testTab;
        private System.Windows.Forms.Button addSamplesAndTrainButton;
        private MonitoredMaskedTextBox textInput;
        private System.Windows.Forms.Label labelWithOrder;
        private ViewPanel previewCanvas;
        private TallaRo.Data.Dialogs.Tools.ToolButton zoomPreviewToolButton;
        private TallaRo.Data.Dialogs.Tools.ToolButton panPreviewToolButton;
        private System.Windows.Forms.Button generateFontsButton;
        private System.Windows.Forms.Label label8;
        private CharacterSelector characterSelector;
        private System.Windows.Forms.ComboBox classifierSelector;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown normHeight;
        private System.Windows.Forms.Label normLabel2;
        private System.Windows.Forms.Label normLabel1;
        private System.Windows.Forms.NumericUpDown normWidth;
        private System.Windows.Forms.Panel panel4;
        private SerializingPropertiesControl classifierParameters;
        private System.Windows.Forms.ListView listView1;
        private ViewPanel testCanvas;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage dictionaryTab;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown numericUpDown3;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Label label22;
        private TallaRo.Data.Dialogs.Tools.ToolButton zoomTestToolButton;
        private TallaRo.Data.Dialogs.Tools.ToolButton panTestToolButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button trainButton;
        private System.Windows.Forms.CheckBox normAutoDetect;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label7;
        private BackgroundSelector backgroundSelector;
        private System.Windows.Forms.Button buttonArtificialCreator;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox preserveRatio;
        private System.Windows.Forms.GroupBox trainingBox;
        private System.Windows.Forms.Label accuracyValueLabel;
        private System.Windows.Forms.Label trainingScore;
    }
}
