/*
 * A modal color picker with three tabs: named colors, system colors and a custom color panel.
 * Clicks in either list and edits in the custom panel only change the pending currentColor. OK
 * copies it into value, while Cancel leaves value as it was last set through the Value property.
 * Reset brings back the color passed to the constructor, as a pending pick. setColorInDialog keeps
 * the tab, the list selections and the custom panel showing one color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// This is our own replacement for <see cref="ColorDialog"/>.
    /// </summary>
    public class ColorEditDialog : Form
    {
        /// <summary>
        /// Changed only by the Value setter and btOk_Click.
        /// </summary>
        private Color value = Color.Empty; // what we return to the client
        /// <summary>
        /// Updated by list clicks, the custom panel and Reset. It reaches value only through OK.
        /// </summary>
        private Color currentColor = Color.Empty; // the value shown in controls, may be not yet evaluated/accepted

        private CustomColorPanel customColorPanel;
        /// <summary>
        /// With the default constructor this is Color.Empty, so Reset clears both list selections
        /// and shows the predefined tab.
        /// </summary>
        private Color initialColor;

        private IContainer components = null;
        private Button btCancel;
        private Button btOk;
        private TabControl tabControl;
        private TabPage tabPageSystemColor;
        private TabPage tabPagePredefinedColor;
        private TabPage tabPageCustomColor;
        private ColorListBox listSystemColors;
        private ColorListBox listPredefinedColors;
        private Button btReset;
        private PictureBox systemWarningPictureBox;
        private Label systemWarningLabel;

        /// <summary>
        /// Default constructor of the dialog does not enable to reset color to custom value specified when opening the dialog
        /// </summary>
        public ColorEditDialog() : this(Color.Empty)
        {
        }

        public ColorEditDialog(Color initialColor)
        {
            InitializeComponent();
            systemWarningLabel.Text = ZENLEVIO.Common.Translator.Tr("These colors are dependent on system settings and selected skin");

            customColorPanel = new CustomColorPanel();
            customColorPanel.Dock = DockStyle.Fill;
            customColorPanel.ColorChanged += customColorPanel_ColorChanged;
            tabPageCustomColor.Controls.Add(customColorPanel);

            // Both lists are read by reflection from the public static Color properties of each
            // type.
            var systemColors = getStaticColorProperties(typeof(SystemColors));
            var predefinedColors = getStaticColorProperties(typeof(Color));

            // Because reflection returns names in unpredictable order we sort it alphabetically.
            systemColors.Sort((a, b) => a.Name.CompareTo(b.Name));
            // We don't want Transparent/Black/White to be sorted together with other predefined colors at the beginning
            // of the list so we remove it and add in a different way further below. 
            predefinedColors.Remove(Color.Transparent);
            // Remove uses Color equality, which also compares the name. An unnamed color with the
            // same ARGB as Black would therefore not be removed.
            predefinedColors.Remove(Color.Black);
            predefinedColors.Remove(Color.White);

            // Sort this list to make it look nicer.
            predefinedColors.Sort(new ColorComparer());

            // The system list keeps the alphabetical order set above.
            foreach (Color colorItem in systemColors)
            {
                listSystemColors.Items.Add(colorItem);
            }

            // Add these 3 colors at the beginning, they are most popular predefined colors.
            listPredefinedColors.Items.Add(Color.Transparent);
            listPredefinedColors.Items.Add(Color.Black);
            listPredefinedColors.Items.Add(Color.White);

            // Add rest of predefined colors.
            foreach (Color colorItem in predefinedColors)
            {
                listPredefinedColors.Items.Add(colorItem);
            }

            // This must run after both lists are filled, so the Contains lookups in
            // setColorInDialog can find the item. The setter stores value and currentColor, then
            // initialColor receives the same argument.
            this.initialColor = Value = initialColor;
        }

        /// <summary>
        /// Zwraca listę kolorów całego typu po jego odczytaniu w drodze refleksji.
        /// </summary>
        private List<Color> getStaticColorProperties(Type type)
        {
            var result = new List<Color>();

            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Static);
            foreach (PropertyInfo propertyInfo in properties)
            {
                // Indexed properties are skipped because GetValue(null, null) cannot supply their
                // arguments.
                if (propertyInfo.GetIndexParameters().Length == 0)
                {
                    // A null target works because only static properties were requested.
                    object value = propertyInfo.GetValue(null, null);
                    if (value is Color)
                        result.Add((Color)value);
                }
            }

            return result;
        }

        /// <summary>
        /// This method sets <paramref name="color"/> as current color in all controls needed. 
        /// </summary>
        private void setColorInDialog(Color color)
        {
            // The panel always gets the color, so opening the Custom tab shows whatever is
            // selected in either list.
            customColorPanel.Value = color;

            // not selecting highlights (border) the last selected element
            // which makes confusion about which color is selected.
            if (color.IsEmpty)
            {
                listSystemColors.SelectedIndex = -1;
                listPredefinedColors.SelectedIndex = -1;
                tabControl.SelectedTab = tabPagePredefinedColor;
            }
            else if (color.IsSystemColor && listSystemColors.Items.Contains(color))
            {
                // SelectedItem and Contains rely on Color equality, so the system list matches
                // only the system color itself, not an equal ARGB value.
                listSystemColors.SelectedItem = color;
                listPredefinedColors.SelectedIndex = -1;
                tabControl.SelectedTab = tabPageSystemColor;
            }
            else if (color.IsNamedColor && listPredefinedColors.Items.Contains(color))
            {
                listSystemColors.SelectedIndex = -1;
                listPredefinedColors.SelectedItem = color;
                tabControl.SelectedTab = tabPagePredefinedColor;
            }
            else
            {
                // Unnamed colors, and named ones absent from the lists such as an ARGB of
                // 10,20,30, are shown only in the custom panel.
                tabControl.SelectedTab = tabPageCustomColor;
            }
        }

        /// <summary>
        /// Currently selected color the dialog.
        /// </summary>
        public Color Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                this.currentColor = value;
                // Setting Value drops any pick that was not yet accepted, because currentColor is
                // overwritten as well.
                setColorInDialog(value);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // value is left untouched, so the caller reads the color it last set.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // Double-clicking either list also lands here. The Click that comes before it has
            // already stored the item in currentColor.
            value = currentColor;
            DialogResult = DialogResult.OK;
            Close();
        }        

        private void listColors_Click(object sender, EventArgs e)
        {
            var list = sender as ListBox;

            // Clicks on empty list space, where SelectedIndex is -1, and non-Color items are
            // ignored.
            if ((list == null) || (list.SelectedIndex < 0) || !(list.SelectedItem is Color))
                return;

            currentColor = (Color)list.SelectedItem;
            setColorInDialog(currentColor);
        }        

        private void customColorPanel_ColorChanged(object sender, EventArgs e)
        {
            currentColor = customColorPanel.Value;

            // Both list highlights are cleared so neither list appears to own a custom color. The
            // checks skip assignments when nothing is selected.
            if (listSystemColors.SelectedIndex >= 0) listSystemColors.SelectedIndex = -1;
            if (listPredefinedColors.SelectedIndex >= 0) listPredefinedColors.SelectedIndex = -1;
        }

        private void btReset_Click(object sender, EventArgs e)
        {
            // This only restores the pending color; value changes when OK is pressed.
            currentColor = initialColor;
            setColorInDialog(initialColor);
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
        /// btCancel both carries DialogResult.Cancel and is the form's CancelButton, so Esc closes
        /// with Cancel. btOk has no DialogResult and depends on its click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.btCancel = new Button();
            this.btOk = new Button();
            this.tabControl = new TabControl();
            this.tabPagePredefinedColor = new TabPage();
            this.listPredefinedColors = new ColorListBox();
            this.tabPageSystemColor = new TabPage();
            this.systemWarningLabel = new Label();
            this.systemWarningPictureBox = new PictureBox();
            this.listSystemColors = new ColorListBox();
            this.tabPageCustomColor = new TabPage();
            this.btReset = new Button();
            this.tabControl.SuspendLayout();
            this.tabPagePredefinedColor.SuspendLayout();
            this.tabPageSystemColor.SuspendLayout();
            ((ISupportInitialize)(this.systemWarningPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(532, 399);
            this.btCancel.Margin = new Padding(4);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(100, 28);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // btOk
            // 
            this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOk.Location = new Point(424, 399);
            this.btOk.Margin = new Padding(4);
            this.btOk.Name = "btOk";
            this.btOk.Size = new Size(100, 28);
            this.btOk.TabIndex = 1;
            this.btOk.Text = "&OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new EventHandler(this.btOk_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl.Controls.Add(this.tabPagePredefinedColor);
            this.tabControl.Controls.Add(this.tabPageSystemColor);
            this.tabControl.Controls.Add(this.tabPageCustomColor);
            this.tabControl.Location = new Point(13, 13);
            this.tabControl.Margin = new Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(619, 378);
            this.tabControl.TabIndex = 0;
            // 
            // tabPagePredefinedColor
            // 
            this.tabPagePredefinedColor.Controls.Add(this.listPredefinedColors);
            this.tabPagePredefinedColor.Location = new Point(4, 25);
            this.tabPagePredefinedColor.Margin = new Padding(4);
            this.tabPagePredefinedColor.Name = "tabPagePredefinedColor";
            this.tabPagePredefinedColor.Padding = new Padding(4);
            this.tabPagePredefinedColor.Size = new Size(611, 349);
            this.tabPagePredefinedColor.TabIndex = 0;
            this.tabPagePredefinedColor.Text = "Predefined color";
            // 
            // listPredefinedColors
            // 
            this.listPredefinedColors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listPredefinedColors.FormattingEnabled = true;
            this.listPredefinedColors.ItemHeight = 18;
            this.listPredefinedColors.Location = new Point(8, 7);
            this.listPredefinedColors.Margin = new Padding(4);
            this.listPredefinedColors.Name = "listPredefinedColors";
            this.listPredefinedColors.Size = new Size(595, 328);
            this.listPredefinedColors.TabIndex = 0;
            this.listPredefinedColors.Click += new EventHandler(this.listColors_Click);
            this.listPredefinedColors.DoubleClick += new EventHandler(this.btOk_Click);
            // 
            // tabPageSystemColor
            // 
            this.tabPageSystemColor.Controls.Add(this.systemWarningLabel);
            this.tabPageSystemColor.Controls.Add(this.systemWarningPictureBox);
            this.tabPageSystemColor.Controls.Add(this.listSystemColors);
            this.tabPageSystemColor.Location = new Point(4, 25);
            this.tabPageSystemColor.Margin = new Padding(4);
            this.tabPageSystemColor.Name = "tabPageSystemColor";
            this.tabPageSystemColor.Padding = new Padding(4);
            this.tabPageSystemColor.Size = new Size(611, 349);
            this.tabPageSystemColor.TabIndex = 1;
            this.tabPageSystemColor.Text = "System dependent color";
            // 
            // systemWarningLabel
            // 
            this.systemWarningLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.systemWarningLabel.AutoEllipsis = true;
            this.systemWarningLabel.Location = new Point(46, 320);
            this.systemWarningLabel.Name = "systemWarningLabel";
            this.systemWarningLabel.Size = new Size(558, 24);
            this.systemWarningLabel.TabIndex = 5;
            this.systemWarningLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // systemWarningPictureBox
            // 
            this.systemWarningPictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.systemWarningPictureBox.BackgroundImage = Properties.Resources.warning_transparent;
            this.systemWarningPictureBox.BackgroundImageLayout = ImageLayout.Stretch;
            this.systemWarningPictureBox.Location = new Point(8, 318);
            this.systemWarningPictureBox.Margin = new Padding(4);
            this.systemWarningPictureBox.Name = "systemWarningPictureBox";
            this.systemWarningPictureBox.Size = new Size(31, 28);
            this.systemWarningPictureBox.TabIndex = 4;
            this.systemWarningPictureBox.TabStop = false;
            // 
            // listSystemColors
            // 
            this.listSystemColors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listSystemColors.FormattingEnabled = true;
            this.listSystemColors.ItemHeight = 18;
            this.listSystemColors.Location = new Point(8, 7);
            this.listSystemColors.Margin = new Padding(4);
            this.listSystemColors.Name = "listSystemColors";
            this.listSystemColors.Size = new Size(595, 310);
            this.listSystemColors.TabIndex = 0;
            this.listSystemColors.Click += new EventHandler(this.listColors_Click);
            this.listSystemColors.DoubleClick += new EventHandler(this.btOk_Click);
            // 
            // tabPageCustomColor
            // 
            this.tabPageCustomColor.Location = new Point(4, 25);
            this.tabPageCustomColor.Margin = new Padding(4);
            this.tabPageCustomColor.Name = "tabPageCustomColor";
            this.tabPageCustomColor.Padding = new Padding(4);
            this.tabPageCustomColor.Size = new Size(611, 349);
            this.tabPageCustomColor.TabIndex = 2;
            this.tabPageCustomColor.Text = "Custom color";
            // 
            // btReset
            // 
            this.btReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btReset.Location = new Point(13, 399);
            this.btReset.Margin = new Padding(4);
            this.btReset.Name = "btReset";
            this.btReset.Size = new Size(147, 28);
            this.btReset.TabIndex = 3;
            this.btReset.TabStop = false;
            this.btReset.Text = "Reset to default";
            this.btReset.UseVisualStyleBackColor = true;
            this.btReset.Click += new EventHandler(this.btReset_Click);
            // 
            // ColorEditDialog
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(645, 440);
            this.Controls.Add(this.btReset);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(461, 359);
            this.Name = "ColorEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Color editor";
            this.tabControl.ResumeLayout(false);
            this.tabPagePredefinedColor.ResumeLayout(false);
            this.tabPageSystemColor.ResumeLayout(false);
            ((ISupportInitialize)(this.systemWarningPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
