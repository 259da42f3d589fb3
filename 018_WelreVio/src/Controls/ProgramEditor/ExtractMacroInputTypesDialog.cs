/*
 * A modal dialog that lets the user pick how far to simplify port types when a macrofilter is
 * extracted, and previews the resulting input and output types. LoadMappings must be called before
 * the dialog is shown. It stores the descriptor, shows only the option panels whose transform is
 * available, draws a picture for each one, and checks every available option. The option radio
 * buttons have AutoCheck off, so the click handlers set the checks themselves. Each deeper option
 * also checks the shallower ones, in the order conditional, array, item. GetSelectedOption reduces
 * those checks to one transform, which both the preview and the caller read.
 */
using TallaRo.Controls;
using WelreVio.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    public class ExtractMacroInputTypesDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each value's integer is used as a column index into the arrow strip image, so the order
        /// must match the strip: Conditional picks column 0 and ConditionalArrayConditional picks
        /// column 4.
        /// </summary>
        private enum ArrowType
        {
            Conditional,
            Array,
            ConditionalArray,
            ArrayConditional,
            ConditionalArrayConditional
        }
            
        /// <summary>
        /// Set by LoadMappings. UpdateInputsList reads it, so any handler that refreshes the
        /// preview needs LoadMappings to have run first.
        /// </summary>
        private Program.MacroExtractDescriptor desc;
        /// <summary>
        /// These three flags mirror bits of the descriptor's AvailableTransforms. Every check test
        /// is gated by them, so a hidden panel's checked state never counts.
        /// </summary>
        private bool hasConditional = false;
        private bool hasArray = false;
        private bool hasItem = false;

        private IContainer components;
        private Button btCancel;
        private Button btOk;
        private Label lbBrief;
        private FlowLayoutPanel optionsPanel;
        private Panel panelConditionalMode;
        private Panel panelArrayMode;
        private Panel panelItemMode;
        private PictureBox pictureBox1;
        private Panel panelClear;
        private GroupBox groupInfo;
        private Label lbInputsPrompt;
        private Label lbInputTypes;
        private Label lbInputNames;
        private Label lbOutputsPrompt;
        private Label lbOutputTypes;
        private Label lbOutputNames;
        private RadioButton radioClear;
        private RadioButton radioConditionalMode;
        private RadioButton radioArrayMode;
        private RadioButton radioItemMode;
        private Panel panelInfo;
        
        public ExtractMacroInputTypesDialog()
        {
            InitializeComponent();
            // Replaces the designer's "#" placeholder texts with translated strings.
            this.Text = Translator.Tr("Extract Macrofilter");
            lbBrief.Text = Translator.Tr("The extracted macrofilter can be simplified by moving conditional and array execution out of the extracted filters and applying them to the newly created macrofilter instances. The order of filter execution may be changed, but without affecting the final results.\r\n\r\nPlease, select transformations to be applied to the types of the macrofilter ports:");
            radioClear.Text = Translator.Tr("Do not simplify execution modes");
            radioConditionalMode.Text = Translator.Tr("Simplify conditional execution");
            radioArrayMode.Text = Translator.Tr("Simplify array execution");
            radioItemMode.Text = Translator.Tr("Simplify conditional execution of array items");
            lbInputsPrompt.Text = Translator.Tr("Resulting macrofilter inputs:");
            lbOutputsPrompt.Text = Translator.Tr("Resulting macrofilter outputs:");
            btOk.Text = Translator.Tr("OK");
            btCancel.Text = Translator.Tr("Cancel");
        }

        public void LoadMappings(Program.MacroExtractDescriptor macroDescriptor)
        {
            desc = macroDescriptor;
            var transforms = macroDescriptor.AvailableTransforms;
            hasConditional = (transforms & Program.MacroExtractDescriptor.TransformType.DropConditional) != 0;
            hasArray = (transforms & Program.MacroExtractDescriptor.TransformType.DropArray) != 0;
            hasItem = (transforms & Program.MacroExtractDescriptor.TransformType.DropItem) != 0;
            if (hasConditional)
                radioConditionalMode.Image = CreateHelperImage(ArrowType.Conditional);
            if (hasArray)
                radioArrayMode.Image = CreateHelperImage(hasConditional ? ArrowType.ConditionalArray : ArrowType.Array);
            if (hasItem)
                radioItemMode.Image = CreateHelperImage(hasConditional ? ArrowType.ConditionalArrayConditional : ArrowType.ArrayConditional);
            panelConditionalMode.Visible = hasConditional;
            panelArrayMode.Visible = hasArray;
            panelItemMode.Visible = hasItem;

            // Checking every available option makes the deepest one the default, because
            // GetSelectedOption tests the deepest option first.
            radioConditionalMode.Checked = hasConditional;
            radioArrayMode.Checked = hasArray;
            radioItemMode.Checked = hasItem;

            // Runs after the checks are set, so the clear option ends up checked only when nothing
            // else is.
            UpdateRadioClear();
            UpdateInputsList();
        }

        /// <summary>
        /// Builds a DPI-scaled copy of the blank picture and stamps the same 10x12 arrow cell at
        /// five fixed spots. The cell's x offset in the strip is 10 times the enum value, so
        /// ConditionalArray (2) reads pixels 20 to 29. The placements are in unscaled pixels and
        /// are rescaled together with the blank.
        /// </summary>
        private Image CreateHelperImage(ArrowType arrowType)
        {
            var blank = Properties.Resources.extract_macro_blank;
            var arrows = Properties.Resources.extract_macro_arrows;
            var arrowPlacements = new Point[] { new Point(21, 9), new Point(21, 33), new Point(21, 60), new Point(94, 0), new Point(94, 66) };
            var arrowSize = new Size(10, 12);
            var arrowNum = (int)arrowType;
            var arrowRect = new Rectangle(new Point(arrowSize.Width * arrowNum, 0), arrowSize);
            var image = new Bitmap(blank, HighDPIHelper.Rescale(blank.Size));
            using (var g = Graphics.FromImage(image))
            {
                // Clears to transparent, then stretches the blank over the full rescaled bitmap
                // before the arrows are drawn on top.
                g.Clear(Color.Transparent);
                g.DrawImage(blank, new Rectangle(Point.Empty, image.Size), new Rectangle(Point.Empty, blank.Size), GraphicsUnit.Pixel);
                foreach (var pos in arrowPlacements)
                {
                    g.DrawImage(arrows, HighDPIHelper.Rescale(new Rectangle(pos, arrowSize)), arrowRect, GraphicsUnit.Pixel);
                }
                g.Flush();
            }
            return image;
        }
        
        /// <summary>
        /// Priority order is item, then array, then conditional, and each is counted only if
        /// available. When nothing counts the result is NoChange.
        /// </summary>
        public Program.MacroExtractDescriptor.TransformType GetSelectedOption()
        {
            if (hasItem && radioItemMode.Checked)
                return Program.MacroExtractDescriptor.TransformType.DropItem;

            if (hasArray && radioArrayMode.Checked)
                return Program.MacroExtractDescriptor.TransformType.DropArray;

            if (hasConditional && radioConditionalMode.Checked)
                return Program.MacroExtractDescriptor.TransformType.DropConditional;

            return Program.MacroExtractDescriptor.TransformType.NoChange;
        }

        /// <summary>
        /// Fills the name and type labels as parallel multi-line strings so that line n of each
        /// column describes the same port. It then lays out the columns next to each other, with
        /// the outputs block placed below the inputs block.
        /// </summary>
        private void UpdateInputsList()
        {
            var names = new System.Text.StringBuilder();
            var types = new System.Text.StringBuilder();

            var option = GetSelectedOption();
            foreach (var map in desc.Inputs)
            {
                // A line break is added before every entry except the first, so there is no
                // trailing blank line. An empty port list leaves the label empty.
                if (names.Length > 0)
                {
                    names.AppendLine();
                    types.AppendLine();
                }

                names.AppendFormat("{0}:", map.Name);
                types.Append(map.GetTransformedType(option).GetTypeName());
            }
            lbInputNames.Text = names.ToString();
            lbInputTypes.Text = types.ToString();
            // The labels are AutoSize, so their Bottom and Right already reflect the new text. The
            // types column starts 6 px right of the names column.
            lbInputNames.Top = lbInputsPrompt.Bottom + 8;
            lbInputTypes.Left = lbInputNames.Right + 6;
            lbInputTypes.Top = lbInputNames.Top;


            names.Clear();
            types.Clear();

            foreach (var map in desc.Outputs)
            {
                if (names.Length > 0)
                {
                    names.AppendLine();
                    types.AppendLine();
                }

                names.AppendFormat("{0}:", map.Name);
                // Output types come from the descriptor rather than from the map and are appended
                // as objects, unlike inputs, which use GetTypeName.
                types.Append(desc.GetTransformedOutputType(map, option));
            }
            lbOutputNames.Text = names.ToString();
            lbOutputTypes.Text = types.ToString();
            // Anchored to the inputs list's new bottom, so the outputs block moves down as the
            // inputs list grows.
            lbOutputsPrompt.Top = lbInputNames.Bottom + 28;
            lbOutputNames.Top = lbOutputsPrompt.Bottom + 8;
            lbOutputTypes.Left = lbOutputNames.Right + 6;
            lbOutputTypes.Top = lbOutputNames.Top;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Shared by all four options. It paints the parent panel in highlight colors while checked
        /// and in window colors otherwise. Because deeper options keep the shallower ones checked,
        /// several panels can be highlighted at once.
        /// </summary>
        void radioOption_CheckedChanged(object sender, EventArgs e)
        {
            var b = sender as RadioButton;
            if (b == null)
                return;
            var p = b.Parent as Panel;
            if (p == null)
                return;
            if (b.Checked)
            {
                p.BackColor = SystemColors.Highlight;
                p.ForeColor = SystemColors.HighlightText;
            }
            else
            {
                p.BackColor = SystemColors.Window;
                p.ForeColor = SystemColors.WindowText;
            }
        }

        private void radioClear_Click(object sender, EventArgs e)
        {
            // AutoCheck is off, so every button, including this one, must be set explicitly.
            radioConditionalMode.Checked = false;
            radioArrayMode.Checked = false;
            radioItemMode.Checked = false;
            radioClear.Checked = true;

            UpdateInputsList();
        }

        private void UpdateRadioClear()
        {
            // Checked exactly when no available option is checked.
            radioClear.Checked = !((hasConditional && radioConditionalMode.Checked) || (hasArray && radioArrayMode.Checked) || (hasItem && radioItemMode.Checked));
        }

        private void radioConditionalMode_Click(object sender, EventArgs e)
        {
            // Checks conditional and unchecks the deeper options.
            if (hasConditional)
                radioConditionalMode.Checked = true;
            radioArrayMode.Checked = false;
            radioItemMode.Checked = false;
            UpdateRadioClear();

            UpdateInputsList();
        }

        private void radioArrayMode_Click(object sender, EventArgs e)
        {
            // Checks conditional and array and unchecks item.
            if (hasConditional)
                radioConditionalMode.Checked = true;
            if (hasArray)
                radioArrayMode.Checked = true;
            radioItemMode.Checked = false;
            UpdateRadioClear();

            UpdateInputsList();
        }

        private void radioItemMode_Click(object sender, EventArgs e)
        {
            // Item checks all three available options.
            if (hasConditional)
                radioConditionalMode.Checked = true;
            if (hasArray)
                radioArrayMode.Checked = true;
            if (hasItem)
                radioItemMode.Checked = true;
            UpdateRadioClear();

            UpdateInputsList();
        }


        private void btCancel_Click(object sender, EventArgs e)
        {
            // The caller reads DialogResult after Close to decide whether to apply
            // GetSelectedOption.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Every option button has AutoCheck off and is wired to both the shared
        /// CheckedChanged handler and its own Click handler. The "#" texts are placeholders that
        /// the constructor overwrites.
        /// </summary>
        private void InitializeComponent()
        {
            btCancel = new Button();
            btOk = new Button();
            lbBrief = new Label();
            optionsPanel = new FlowLayoutPanel();
            panelClear = new Panel();
            radioClear = new RadioButton();
            panelConditionalMode = new Panel();
            radioConditionalMode = new RadioButton();
            panelArrayMode = new Panel();
            radioArrayMode = new RadioButton();
            panelItemMode = new Panel();
            radioItemMode = new RadioButton();
            pictureBox1 = new PictureBox();
            groupInfo = new GroupBox();
            lbInputTypes = new Label();
            lbInputNames = new Label();
            lbInputsPrompt = new Label();
            lbOutputTypes = new Label();
            lbOutputNames = new Label();
            lbOutputsPrompt = new Label();
            panelInfo = new Panel();
            optionsPanel.SuspendLayout();
            panelClear.SuspendLayout();
            panelConditionalMode.SuspendLayout();
            panelArrayMode.SuspendLayout();
            panelItemMode.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            groupInfo.SuspendLayout();
            panelInfo.SuspendLayout();
            SuspendLayout();

            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.Location = new Point(564, 514);
            btCancel.Margin = new Padding(3, 2, 3, 2);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(120, 28);
            btCancel.TabIndex = 1;
            btCancel.Text = "#";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += btCancel_Click;

            btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOk.Location = new Point(439, 514);
            btOk.Margin = new Padding(3, 2, 3, 2);
            btOk.Name = "btOk";
            btOk.Size = new Size(120, 28);
            btOk.TabIndex = 0;
            btOk.Text = "#";
            btOk.UseVisualStyleBackColor = true;
            btOk.Click += btOk_Click;

            lbBrief.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbBrief.Location = new Point(85, 11);
            lbBrief.Name = "lbBrief";
            lbBrief.Size = new Size(599, 102);
            lbBrief.TabIndex = 2;
            lbBrief.Text = "#";
            lbBrief.TextAlign = ContentAlignment.MiddleLeft;

            optionsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            optionsPanel.BackColor = SystemColors.Window;
            optionsPanel.BorderStyle = BorderStyle.Fixed3D;
            optionsPanel.Controls.Add(panelClear);
            optionsPanel.Controls.Add(panelConditionalMode);
            optionsPanel.Controls.Add(panelArrayMode);
            optionsPanel.Controls.Add(panelItemMode);
            optionsPanel.ForeColor = SystemColors.WindowText;
            optionsPanel.Location = new Point(9, 119);
            optionsPanel.Margin = new Padding(3, 2, 3, 2);
            optionsPanel.Name = "optionsPanel";
            optionsPanel.Size = new Size(365, 389);
            optionsPanel.TabIndex = 1;

            panelClear.BorderStyle = BorderStyle.FixedSingle;
            panelClear.Controls.Add(radioClear);
            panelClear.Location = new Point(3, 2);
            panelClear.Margin = new Padding(3, 2, 3, 2);
            panelClear.Name = "panelClear";
            panelClear.Size = new Size(354, 35);
            panelClear.TabIndex = 0;

            radioClear.AutoCheck = false;
            radioClear.Dock = DockStyle.Fill;
            radioClear.Location = new Point(0, 0);
            radioClear.Margin = new Padding(3, 2, 3, 2);
            radioClear.Name = "radioClear";
            radioClear.Padding = new Padding(5, 0, 3, 0);
            radioClear.Size = new Size(352, 33);
            radioClear.TabIndex = 0;
            radioClear.TabStop = true;
            radioClear.Text = "#";
            radioClear.UseVisualStyleBackColor = true;
            radioClear.CheckedChanged += radioOption_CheckedChanged;
            radioClear.Click += radioClear_Click;

            panelConditionalMode.BorderStyle = BorderStyle.FixedSingle;
            panelConditionalMode.Controls.Add(radioConditionalMode);
            panelConditionalMode.Location = new Point(3, 41);
            panelConditionalMode.Margin = new Padding(3, 2, 3, 2);
            panelConditionalMode.Name = "panelConditionalMode";
            panelConditionalMode.Size = new Size(354, 108);
            panelConditionalMode.TabIndex = 1;
            panelConditionalMode.Visible = false;

            radioConditionalMode.AutoCheck = false;
            radioConditionalMode.Dock = DockStyle.Fill;
            radioConditionalMode.ImageAlign = ContentAlignment.MiddleRight;
            radioConditionalMode.Location = new Point(0, 0);
            radioConditionalMode.Margin = new Padding(3, 2, 3, 2);
            radioConditionalMode.Name = "radioConditionalMode";
            radioConditionalMode.Padding = new Padding(5, 0, 5, 0);
            radioConditionalMode.Size = new Size(352, 106);
            radioConditionalMode.TabIndex = 0;
            radioConditionalMode.TabStop = true;
            radioConditionalMode.Text = "#";
            radioConditionalMode.TextImageRelation = TextImageRelation.TextBeforeImage;
            radioConditionalMode.UseVisualStyleBackColor = true;
            radioConditionalMode.CheckedChanged += radioOption_CheckedChanged;
            radioConditionalMode.Click += radioConditionalMode_Click;

            panelArrayMode.BorderStyle = BorderStyle.FixedSingle;
            panelArrayMode.Controls.Add(radioArrayMode);
            panelArrayMode.Location = new Point(3, 153);
            panelArrayMode.Margin = new Padding(3, 2, 3, 2);
            panelArrayMode.Name = "panelArrayMode";
            panelArrayMode.Size = new Size(354, 108);
            panelArrayMode.TabIndex = 2;

            radioArrayMode.AutoCheck = false;
            radioArrayMode.Dock = DockStyle.Fill;
            radioArrayMode.ImageAlign = ContentAlignment.MiddleRight;
            radioArrayMode.Location = new Point(0, 0);
            radioArrayMode.Margin = new Padding(3, 2, 3, 2);
            radioArrayMode.Name = "radioArrayMode";
            radioArrayMode.Padding = new Padding(5, 0, 5, 0);
            radioArrayMode.Size = new Size(352, 106);
            radioArrayMode.TabIndex = 0;
            radioArrayMode.TabStop = true;
            radioArrayMode.Text = "#";
            radioArrayMode.TextImageRelation = TextImageRelation.TextBeforeImage;
            radioArrayMode.UseVisualStyleBackColor = true;
            radioArrayMode.CheckedChanged += radioOption_CheckedChanged;
            radioArrayMode.Click += radioArrayMode_Click;

            panelItemMode.BorderStyle = BorderStyle.FixedSingle;
            panelItemMode.Controls.Add(radioItemMode);
            panelItemMode.Location = new Point(3, 265);
            panelItemMode.Margin = new Padding(3, 2, 3, 2);
            panelItemMode.Name = "panelItemMode";
            panelItemMode.Size = new Size(354, 108);
            panelItemMode.TabIndex = 3;

            radioItemMode.AutoCheck = false;
            radioItemMode.Dock = DockStyle.Fill;
            radioItemMode.ImageAlign = ContentAlignment.MiddleRight;
            radioItemMode.Location = new Point(0, 0);
            radioItemMode.Margin = new Padding(3, 2, 3, 2);
            radioItemMode.Name = "radioItemMode";
            radioItemMode.Padding = new Padding(5, 0, 5, 0);
            radioItemMode.Size = new Size(352, 106);
            radioItemMode.TabIndex = 0;
            radioItemMode.TabStop = true;
            radioItemMode.Text = "#";
            radioItemMode.TextImageRelation = TextImageRelation.TextBeforeImage;
            radioItemMode.UseVisualStyleBackColor = true;
            radioItemMode.CheckedChanged += radioOption_CheckedChanged;
            radioItemMode.Click += radioItemMode_Click;

            pictureBox1.Image = Properties.Resources.info_48px;
            pictureBox1.Location = new Point(9, 11);
            pictureBox1.Margin = new Padding(3, 2, 3, 2);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(68, 88);
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox1.Padding = new Padding(10, 20, 10, 20);
            pictureBox1.TabIndex = 5;
            pictureBox1.TabStop = false;

            groupInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupInfo.Controls.Add(panelInfo);
            groupInfo.Location = new Point(381, 110);
            groupInfo.Margin = new Padding(3, 2, 3, 2);
            groupInfo.Name = "groupInfo";
            groupInfo.Padding = new Padding(3, 2, 3, 2);
            groupInfo.Size = new Size(303, 400);
            groupInfo.TabIndex = 4;
            groupInfo.TabStop = false;

            lbInputTypes.AutoSize = true;
            lbInputTypes.Location = new Point(87, 48);
            lbInputTypes.Name = "lbINputTypes";
            lbInputTypes.Size = new Size(16, 17);
            lbInputTypes.TabIndex = 2;
            lbInputTypes.Text = "#";

            lbInputNames.AutoSize = true;
            lbInputNames.Location = new Point(13, 48);
            lbInputNames.Name = "lbInputNames";
            lbInputNames.Size = new Size(16, 17);
            lbInputNames.TabIndex = 1;
            lbInputNames.Text = "#";

            lbInputsPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbInputsPrompt.Location = new Point(6, 6);
            lbInputsPrompt.Name = "lbInputsPrompt";
            lbInputsPrompt.Size = new Size(285, 27);
            lbInputsPrompt.TabIndex = 0;
            lbInputsPrompt.Text = "#";
            lbInputsPrompt.TextAlign = ContentAlignment.BottomLeft;

            lbOutputTypes.AutoSize = true;
            lbOutputTypes.Location = new Point(87, 118);
            lbOutputTypes.Name = "lbOutputTypes";
            lbOutputTypes.Size = new Size(16, 17);
            lbOutputTypes.TabIndex = 5;
            lbOutputTypes.Text = "#";

            lbOutputNames.AutoSize = true;
            lbOutputNames.Location = new Point(13, 118);
            lbOutputNames.Name = "lbOutputNames";
            lbOutputNames.Size = new Size(16, 17);
            lbOutputNames.TabIndex = 4;
            lbOutputNames.Text = "#";

            lbOutputsPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbOutputsPrompt.Location = new Point(6, 84);
            lbOutputsPrompt.Name = "lbOutputsPrompt";
            lbOutputsPrompt.Size = new Size(285, 27);
            lbOutputsPrompt.TabIndex = 3;
            lbOutputsPrompt.Text = "#";
            lbOutputsPrompt.TextAlign = ContentAlignment.BottomLeft;

            panelInfo.AutoScroll = true;
            panelInfo.Controls.Add(lbInputsPrompt);
            panelInfo.Controls.Add(lbInputTypes);
            panelInfo.Controls.Add(lbOutputsPrompt);
            panelInfo.Controls.Add(lbInputNames);
            panelInfo.Controls.Add(lbOutputNames);
            panelInfo.Controls.Add(lbOutputTypes);
            panelInfo.Dock = DockStyle.Fill;
            panelInfo.Location = new Point(3, 17);
            panelInfo.Name = "panelInfo";
            panelInfo.Size = new Size(297, 381);
            panelInfo.TabIndex = 0;

            AcceptButton = btOk;
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new Size(699, 556);
            Controls.Add(lbBrief);
            Controls.Add(groupInfo);
            Controls.Add(pictureBox1);
            Controls.Add(optionsPanel);
            Controls.Add(btOk);
            Controls.Add(btCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(3, 2, 3, 2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExtractMacroInputTypesDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Extract Macrofilter";
            optionsPanel.ResumeLayout(false);
            panelClear.ResumeLayout(false);
            panelConditionalMode.ResumeLayout(false);
            panelArrayMode.ResumeLayout(false);
            panelItemMode.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            groupInfo.ResumeLayout(false);
            panelInfo.ResumeLayout(false);
            panelInfo.PerformLayout();
            ResumeLayout(false);
        }
    }
}
