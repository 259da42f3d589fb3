/*
 * Lists the simpler port types a pin can be reduced to, one bordered panel per option stacked
 * vertically, each holding a radio-style button with a generated helper image and a tooltip.
 * InitType works down from the base type: the type itself, then without its nil layer, then its
 * array item type, then that item without its nil layer, adding a button at each stage unless it
 * is hidden. Each button sits in its own panel, so WinForms does not group them as radio buttons,
 * and SetSelection keeps the choice exclusive by hand. A click raises TypeSelected, and
 * GetSelectedType reads the choice back.
 */
namespace WelreVio.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;


    using System.Drawing.Imaging;
    using WelreVio.Properties;

    using TallaRo.Controls;
    using ZENLEVIO.Common;

    internal class TypeSelector : UserControl
    {
        /// <summary>
        /// Rescaled once, when the class is first used, so panel geometry follows the DPI in effect
        /// at that moment.
        /// </summary>
        private static readonly int ButtonHeight = TallaRo.Controls.HighDPIHelper.Rescale(40);
        private static readonly int ButtonSpacing = TallaRo.Controls.HighDPIHelper.Rescale(3);
        private static readonly int ButtonPadding = TallaRo.Controls.HighDPIHelper.Rescale(8);

        /// <summary>
        /// These are unscaled sizes; CreateHelperImage multiplies both by RelativeDPI when it
        /// allocates the bitmap.
        /// </summary>
        private const int ImageWidth = 70;   // purely based on Resources.select_input_types_box's width
        private const int ImageHeight = 22;  // purely based on Resources.select_input_types_box's height

        /// <summary>
        /// A radio button that remembers the PinDataType it stands for, so the selection can be
        /// mapped back to a type.
        /// </summary>
        private class TypeRadioButton : RadioButton
        {
            private readonly PinDataType dataType;

            public TypeRadioButton(PinDataType dataType)
            {
                this.dataType = dataType;
            }

            /// <summary>
            /// Because base.OnEnter is not called, focusing the button does not raise its Enter
            /// event.
            /// </summary>
            protected override void OnEnter(EventArgs e)
            {
                // disable default behavior
            }

            protected override void OnCheckedChanged(EventArgs e)
            {
                base.OnCheckedChanged(e);

                // Turns TabStop back on after every check change, so each option stays reachable
                // by Tab whatever the base class did to it.
                if (!this.TabStop)
                    this.TabStop = true;
            }

            public PinDataType DataType => this.dataType;
        }

        /// <summary>
        /// Kept in the same order as the panels in Controls, because both are appended together in
        /// AddTypeButton and cleared together in InitType.
        /// </summary>
        private readonly List<TypeRadioButton> buttons = new List<TypeRadioButton>();
        private ToolTip toolTip;
        /// <summary>
        /// The non-ranged base type from the last InitType, returned by GetSelectedType when no
        /// button is checked.
        /// </summary>
        private PinDataType baseType;
        /// <summary>
        /// Compared with == against each button's type in SetDefault; may be null, in which case
        /// the last button becomes the default.
        /// </summary>
        private PinDataType defaultType;

        public event EventHandler TypeSelected;

        public TypeSelector()
        {
            this.toolTip = new ToolTip();
        }

        /// <summary>
        /// Nulling the tooltip after disposal makes a second Dispose call skip it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.toolTip != null)
            {
                this.toolTip.Dispose();
                this.toolTip = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// True before InitType and whenever InitType added no button, for example when
        /// hideNonDefaultSuggestions hid every stage.
        /// </summary>
        public bool IsEmpty => this.buttons.Count == 0;

        /// <summary>
        /// Builds the marker text drawn on the helper image. For instance, a conditional array with
        /// the base's rank whose items may be nil and are not optional gives "?" + "[ ]" + "?" =
        /// "?[ ]?".
        /// </summary>
        private string CreatePortTypePrefix(PinDataType baseType, PinDataType dataType)
        {
            var prefix = string.Empty;
            // Brackets appear only while dataType keeps the base's array rank; once the item type
            // is extracted the rank differs and no brackets are drawn.
            if (dataType.IsArray && baseType.ArrayRank == dataType.ArrayRank)
            {
                if (dataType.IsArrayWithNils)
                    prefix += dataType.GetArrayItemType().IsOptional ? "*" : "?";

                prefix += "[ ]";
            }
            // The outer marker comes after any brackets, and optional wins over conditional.
            if (dataType.IsOptional)
                prefix += "*";
            else if (dataType.IsConditional)
                prefix += "?";
            return prefix;
        }

        /// <summary>
        /// Create a help image that is a concatenation of predefined images, so Type prefixees like optional marker ("*") or colection brackets ("[ ]" ) show in size.
        /// To avoid image blur in high DPI (scaling) configuration the image is drawn with unit pixel.
        /// To avoid lost pixel when the panel is scaled the image size has to be rescaled to higher than image size by scaling ratio. This is why the image size doesn't result in DPI scaling. 
        /// </summary>
        /// <param name="baseType">pin's base type</param>
        /// <param name="dataType">datatype the helper image is created for</param>
        /// <returns>image</returns>
        private Image CreateHelperImage(PinDataType baseType, PinDataType dataType)
        {
            var original = Resources.select_input_types_box;
            // image width used for text x-shift is proportional to DPI settings, hence image size is resiezd to DPI/100 ratio
            var image = new Bitmap((int)(ImageWidth * HighDPIHelper.RelativeDPI), (int)(ImageHeight * HighDPIHelper.RelativeDPI), PixelFormat.Format32bppArgb);
            // The bitmap is returned to the caller and becomes the button's image; only the
            // Graphics is disposed here.
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Transparent);
                graphics.PageUnit = GraphicsUnit.Pixel;
                // The box image is drawn to the right of the arrow scheme, offset by the scheme's
                // width and scaled by RelativeDPI.
                graphics.DrawImage(original, new Rectangle(ConnectionArrowRenderer.ArrowSchemeSize.Width, 0, (int)(original.Width * HighDPIHelper.RelativeDPI), (int)(original.Height * HighDPIHelper.RelativeDPI)));

                // Centers the scheme vertically in logical units before rescaling; with integer
                // division, a scheme 12 high gives (22 - 12) / 2 = 5, then Rescale(5).
                var schemeBounds = new Rectangle(new Point(0, HighDPIHelper.Rescale((ImageHeight - ConnectionArrowRenderer.ArrowSchemeSize.Height) / 2)), ConnectionArrowRenderer.ArrowSchemeSize);
                ConnectionArrowRenderer.DrawScheme(graphics, baseType, dataType, schemeBounds);

                var prefix = CreatePortTypePrefix(baseType, dataType);
                if (!string.IsNullOrEmpty(prefix))
                {
                    // Pixel units with a size multiplied by RelativeDPI make the prefix grow with
                    // DPI exactly as the bitmap does.
                    using (var font = new System.Drawing.Font("Microsoft Sans Serif", 13 * HighDPIHelper.RelativeDPI, FontStyle.Regular, GraphicsUnit.Pixel))
                    using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
                    {
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Center;
                        // NoWrap keeps the prefix on one line and NoClip lets it run past the
                        // layout area instead of being cut.
                        format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
                        // Text starts 3 logical pixels past the scheme, which puts it inside the
                        // box drawn at the scheme's width.
                        var start = (int)((ConnectionArrowRenderer.ArrowSchemeSize.Width + 3) * HighDPIHelper.RelativeDPI);
                        graphics.DrawString(prefix, font, Brushes.Black, start, 9 * HighDPIHelper.RelativeDPI, format);
                    }
                }

                graphics.Flush();
            }

            return image;
        }

        /// <summary>
        /// Stacks panels from the top padding. With ButtonHeight 40 and ButtonSpacing 3 after
        /// rescaling and Padding.Top 4, index 2 gives top 4 + 2 * 43 = 90.
        /// </summary>
        private Rectangle GetPanelBounds(int index)
        {
            var left = this.Padding.Left;
            var top = this.Padding.Top + index * (ButtonHeight + ButtonSpacing);
            var width = this.ClientSize.Width - this.Padding.Horizontal;
            var height = ButtonHeight;
            return new Rectangle(left, top, width, height);
        }

        private void AddTypeButton(PinDataType type, string text, string tip, Image image, bool enabled = true)
        {
            var panel = new Panel();
            panel.SuspendLayout();
            panel.BorderStyle = BorderStyle.FixedSingle;
            // Controls.Count before the add is the new panel's index, so each panel lands below
            // the previous one; this assumes Controls holds only these panels.
            panel.Bounds = this.GetPanelBounds(this.Controls.Count);
            panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel.TabIndex = this.Controls.Count;

            var button = new TypeRadioButton(type);
            button.TabStop = true;
            button.TabIndex = 0;
            button.Enabled = enabled;
            button.BackColor = SystemColors.Window;
            button.ForeColor = SystemColors.WindowText;
            button.AutoSize = false;
            // The button shows the type name, while the text argument becomes the tooltip's first
            // line.
            button.Text = type.GetTypeName();
            button.Padding = new Padding(ButtonPadding, 0, ButtonPadding, 0);
            button.UseVisualStyleBackColor = true;
            button.TextImageRelation = TextImageRelation.TextBeforeImage;
            button.ImageAlign = ContentAlignment.MiddleRight;
            button.Image = image;
            button.Dock = DockStyle.Fill;
            // Click drives selection and the TypeSelected event; CheckedChanged only recolors.
            button.Click += this.button_Click;
            button.CheckedChanged += this.button_CheckedChanged;
            panel.Controls.Add(button);

            this.buttons.Add(button);
            this.Controls.Add(panel);
            panel.ResumeLayout();

            // The tooltip is the text, then a blank line, then the tip when one is given.
            var tipWithName = text;
            if (!string.IsNullOrEmpty(tip))
                tipWithName += "\r\n\r\n" + tip;
            this.toolTip.SetToolTip(button, tipWithName);
        }

        /// <summary>
        /// Ignores buttons not in the list, and writes Checked only where it changes, so
        /// CheckedChanged fires just for buttons whose state flips.
        /// </summary>
        private void SetSelection(TypeRadioButton button)
        {
            int selection = buttons.IndexOf(button);
            if (selection < 0) return;
            for (int i = 0; i < buttons.Count; i++)
            {
                bool state = (i == selection);
                if (buttons[i].Checked != state)
                    buttons[i].Checked = state;
            }
        }

        /// <summary>
        /// The event is raised on every click, including a click on the button that is already
        /// selected.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            var button = sender as TypeRadioButton;
            if (button == null)
                return;

            SetSelection(button);

            if (TypeSelected != null)
                TypeSelected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Swaps to highlight colors when checked and back to window colors when unchecked, so the
        /// panel shows the choice.
        /// </summary>
        private void button_CheckedChanged(object sender, EventArgs e)
        {
            var button = sender as TypeRadioButton;
            if (button == null)
                return;

            if (button.Checked)
            {
                button.BackColor = SystemColors.Highlight;
                button.ForeColor = SystemColors.HighlightText;
            }
            else
            {
                button.BackColor = SystemColors.Window;
                button.ForeColor = SystemColors.WindowText;
            }
        }

        /// <summary>
        /// Re-lays out existing panels for the new padding; the control's height is recalculated
        /// only in InitType.
        /// </summary>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);

            for (int i = 0; i < this.Controls.Count; i++)
                this.Controls[i].Bounds = this.GetPanelBounds(i);
        }

        /// <summary>
        /// Picks the button whose type equals defaultType; otherwise it falls back to the last
        /// button, the most reduced type that was added.
        /// </summary>
        public void SetDefault()
        {
            if (this.IsEmpty)
                return;

            TypeRadioButton button = null;
            if (defaultType != null)
            {
                foreach (var b in this.buttons)
                {
                    if (b.DataType == defaultType)
                    {
                        button = b;
                        break;
                    }
                }
            }
            if (button == null && this.buttons.Count > 0)
                button = this.buttons[this.buttons.Count - 1];

            if (button != null)
                SetSelection(button);
        }

        /// <summary>
        /// Rebuilds the list from scratch. A nillable array of nillable items can give four
        /// options: the base, the non-nil array, the nillable item and the basic item.
        /// </summary>
        public void InitType(PinDataType baseType, PinDataType defaultType, bool hideNonDefaultSuggestions = false, Func<PinDataType, bool> modeFilter = null)
        {
            // always remove <porttype>-current, only the base type is relevant for code refactoring
            baseType = baseType.GetNonRangedType();
            if (defaultType != null)
                defaultType = defaultType.GetNonRangedType();

            this.baseType = baseType;
            this.defaultType = defaultType;
            // Both collections are cleared together so the indexes in buttons keep matching the
            // indexes in Controls.
            this.buttons.Clear();
            this.SuspendLayout();
            this.Controls.Clear();

            var type = baseType;
            //current type should be always suggested since it indicates macrofilter's current mode; default base type (user selected mode setting) shows only when hideNonDefaultSuggestions flag is on
            if (!hideNonDefaultSuggestions || type == defaultType)
                AddTypeButton(type, Translator.Tr("Do not modify port type"), null, this.CreateHelperImage(baseType, type), true);
            // With hideNonDefaultSuggestions set, a stage is shown only if it equals defaultType.
            // The first stage is always enabled; later stages are enabled by modeFilter, or by
            // default when it is null.
            if (type.IsNillable)
            {
                type = type.GetBasicType();
                if (!hideNonDefaultSuggestions || type == defaultType)
                    AddTypeButton(type, Translator.Tr("Extract conditional execution"), baseType.IsArray ?
                Translator.Tr("Macrofilter will be executed conditionally, processing the array as a whole.") :
                Translator.Tr("Macrofilter will be executed conditionally."), this.CreateHelperImage(baseType, type), modeFilter != null ? modeFilter.Invoke(type) : true);
            }
            if (type.IsArray)
            {
                type = type.GetArrayItemType();
                if (!hideNonDefaultSuggestions || type == defaultType)
                    AddTypeButton(type, Translator.Tr("Extract array execution"), baseType.IsNillable ?
                Translator.Tr("Macrofilter will be executed conditionally, separately for each element.") :
                Translator.Tr("Macrofilter will be executed separately for each element."), this.CreateHelperImage(baseType, type), modeFilter != null ? modeFilter.Invoke(type) : true);
                if (type.IsNillable)
                {
                    type = type.GetBasicType();
                    if (!hideNonDefaultSuggestions || type == defaultType)
                        AddTypeButton(type, Translator.Tr("Extract conditional execution of array elements"), baseType.IsNillable ?
                    Translator.Tr("Macrofilter will be executed conditionally, separately for each not-Nil element.") :
                    Translator.Tr("Macrofilter will be executed separately for each not-Nil element."), this.CreateHelperImage(baseType, type), modeFilter != null ? modeFilter.Invoke(type) : true);
                }
            }

            // Sizes the control to end at the last panel's bottom plus bottom padding; with no
            // panels only the vertical padding remains.
            if (this.Controls.Count > 0)
                this.Height = this.Controls[this.Controls.Count - 1].Bottom + this.Padding.Bottom;
            else
                this.Height = this.Padding.Vertical;

            this.ResumeLayout();
            this.PerformLayout();

            // Runs after layout so a button is checked and highlighted as soon as the list is
            // shown.
            this.SetDefault();
        }

        /// <summary>
        /// Scans from the end and returns the first checked button's type, or baseType when none is
        /// checked, such as when the list is empty.
        /// </summary>
        public PinDataType GetSelectedType()
        {
            for (int i = buttons.Count - 1; i >= 0; i--)
                if (buttons[i].Checked)
                    return buttons[i].DataType;
            return baseType;
        }
    }
}
