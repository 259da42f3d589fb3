/*
 * Shows a row where the user picks the active training class, either as a strip of buttons or,
 * above 25 classes, as a drop-down list. AddClasses fills both widgets from the same sequence, so
 * index i means the same class in each. Selection by index, by the combo box or by the button
 * strip each ends in a ClassChanged event that carries the class name and color. The pencil button
 * only raises ClassesEditorButtonPressed.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Properties;
using ClassSelectorControlWinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public class ClassSelectorPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel classPanel;
        /// <summary>
        /// Button-strip selector; its SelectedOption holds the current class that CanSelectClass,
        /// SelectClassByIndex and GetSelectedColor read.
        /// </summary>
        private ClassSelectorControl classSelector;
        private System.Windows.Forms.Panel classEditorPanel;
        private System.Windows.Forms.Button classEditorButton;
        private System.Windows.Forms.Panel classComboPanel;
        /// <summary>
        /// Drop-down used when there are more than 25 classes; its item order matches
        /// classSelector.PossibleOptions.
        /// </summary>
        private ClassesComboBox classesComboBox;
        private System.Windows.Forms.Label classLabel;
        private System.Windows.Forms.ToolTip toolTip1;

        public event EventHandler ClassesEditorButtonPressed;
        public event Action<string, Color> ClassChanged;

        public ClassSelectorPanel()
        {
            InitializeComponent();
            classSelector.ButtonsSize = new System.Drawing.Size(120, 24);
            // Hidden until AddClasses decides which of the two selectors to show.
            classComboPanel.Visible = false;
            // Replaces the designer's fixed English texts with translated ones.
            Retranslate();
        }

        private void Retranslate()
        {
            classLabel.Text = Translator.Tr("Class") + ":";
            toolTip1.SetToolTip(classEditorButton, Translator.Tr("Add/remove classes") + "...");
        }

        private void classEditorButton_Click(object sender, EventArgs e)
        {
            ClassesEditorButtonPressed?.Invoke(this, EventArgs.Empty);
        }


        private void classesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the selector in step with the combo box, since the selector holds the selection.
            var index = classesComboBox.SelectedIndex;
            // Pushes the option only when it differs, so a change started in SelectClassByIndex,
            // which has already set the selector, is not applied twice.
            if (index >= 0 && index < classSelector.PossibleOptions.Count && classSelector.PossibleOptions[index] != classSelector.SelectedOption)
            {
                classSelector.SelectedOption = classSelector.PossibleOptions[index];
            }
            // The event is raised even when the selector was already on this item, so subscribers
            // hear about every combo box change.
            var ci = (ClassComboBoxItem)classesComboBox.SelectedItem;
            ClassChanged?.Invoke(ci.Name, ci.Color);
        }

        private void classSelector_OptionChanged(ClassSelectorItem obj)
        {
            ClassChanged?.Invoke(obj.ItemName, obj.ItemColor);
        }

        public void AddClasses(IEnumerable<TrainingClass> classesToAdd)
        {
            var classesComboBoxItems = new List<ClassComboBoxItem>();
            var classSelectorItems = new List<ClassSelectorItem>();

            // The 1-based counter becomes the shortcut digit: classes 1 to 9 get keys 1 to 9, the
            // tenth gets 0 and later ones none, so 12 classes get 1..9, 0, null, null.
            int counter = 1;
            foreach (var cls in classesToAdd)
            {
                classesComboBoxItems.Add(new ClassComboBoxItem(cls.Name, cls.AsColor));
                int? pressedKey = counter;
                if (counter == 10)
                {
                    pressedKey = 0;
                }
                if (counter > 10)
                {
                    pressedKey = null;
                }
                var newItem = new ClassSelectorItem(cls.Name, cls.AsColor, pressedKey);
                classSelectorItems.Add(newItem);
                counter++;
            }

            // Above 25 classes the combo box replaces the button strip (26 shows the combo, 25
            // keeps the buttons); both are filled either way so index-based selection works on
            // each.
            if (classSelectorItems.Count > 25)
            {
                classComboPanel.Visible = true;
                this.classSelector.Visible = false;
            }
            else
            {
                classComboPanel.Visible = false;
                this.classSelector.Visible = true;
            }

            classSelector.PossibleOptions = classSelectorItems;

            // BeginUpdate/EndUpdate batch the clear and refill so the list repaints once.
            classesComboBox.BeginUpdate();
            classesComboBox.Items.Clear();
            classesComboBox.Items.AddRange(classesComboBoxItems.Cast<object>().ToArray());
            classesComboBox.EndUpdate();
        }

        /// <summary>
        /// Metoda autoryzuje zmianę klasy inputów przez skrót
        /// klawiszowy.
        /// </summary>
        /// <param name="index">Numer nowej klasy.</param>
        /// <returns>Zwraca prawdę jeśli można wykonać zmianę.</returns>
        internal bool CanSelectClass(int index)
        {
            // Index is zero-based; out-of-range values and the already selected class are both
            // refused, so with 3 classes, indices 3 and -1 give false.
            if (classSelector.PossibleOptions.Count <= index || index < 0)
            {
                return false;
            }
            if (classSelector.PossibleOptions[index] == classSelector.SelectedOption)
            {
                return false;
            }
            return true;
        }

        internal void SelectClassByIndex(int index)
        {
            if (classSelector.PossibleOptions.Count <= index || index < 0)
            {
                return;
            }
            var newSelectedItem = classSelector.PossibleOptions[index];
            if (newSelectedItem == classSelector.SelectedOption)
            {
                return;
            }

            // Setting the combo index afterwards raises its SelectedIndexChanged, which finds the
            // selector already matching and only raises ClassChanged.
            classSelector.SelectedOption = newSelectedItem;

            classesComboBox.SelectedIndex = index;
        }

        internal Color GetSelectedColor()
        {
            // Reads the color from the button strip even when the combo box is the visible one;
            // the combo handler keeps the two in step.
            return classSelector.SelectedOption.ItemColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: left-docked controls stack in reverse order of adding, so the label
        /// sits leftmost, then the editor button, then the combo panel, and the selector fills the
        /// rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.classPanel = new System.Windows.Forms.Panel();
            this.classSelector = new ClassSelectorControl();
            this.classComboPanel = new System.Windows.Forms.Panel();
            this.classesComboBox = new ClassesComboBox();
            this.classEditorPanel = new System.Windows.Forms.Panel();
            this.classEditorButton = new System.Windows.Forms.Button();
            this.classLabel = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.classPanel.SuspendLayout();
            this.classComboPanel.SuspendLayout();
            this.classEditorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // classPanel
            // 
            this.classPanel.Controls.Add(this.classSelector);
            this.classPanel.Controls.Add(this.classComboPanel);
            this.classPanel.Controls.Add(this.classEditorPanel);
            this.classPanel.Controls.Add(this.classLabel);
            this.classPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.classPanel.Location = new System.Drawing.Point(0, 0);
            this.classPanel.Name = "classPanel";
            this.classPanel.Size = new System.Drawing.Size(503, 33);
            this.classPanel.TabIndex = 0;
            // 
            // classSelector
            // 
            this.classSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.classSelector.Location = new System.Drawing.Point(233, 0);
            this.classSelector.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.classSelector.Name = "classSelector";
            this.classSelector.Size = new System.Drawing.Size(270, 33);
            this.classSelector.TabIndex = 0;
            this.classSelector.Text = "classSelectorControl1";
            this.classSelector.OptionChanged += new System.Action<ClassSelectorItem>(this.classSelector_OptionChanged);
            // 
            // classComboPanel
            // 
            this.classComboPanel.Controls.Add(this.classesComboBox);
            this.classComboPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.classComboPanel.Location = new System.Drawing.Point(73, 0);
            this.classComboPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.classComboPanel.Name = "classComboPanel";
            this.classComboPanel.Size = new System.Drawing.Size(160, 33);
            this.classComboPanel.TabIndex = 4;
            // 
            // classesComboBox
            // 
            this.classesComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.classesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.classesComboBox.FormattingEnabled = true;
            this.classesComboBox.Location = new System.Drawing.Point(5, 3);
            this.classesComboBox.Name = "classesComboBox";
            this.classesComboBox.Size = new System.Drawing.Size(150, 21);
            this.classesComboBox.TabIndex = 0;
            this.classesComboBox.SelectedIndexChanged += new System.EventHandler(this.classesComboBox_SelectedIndexChanged);
            // 
            // classEditorPanel
            // 
            this.classEditorPanel.Controls.Add(this.classEditorButton);
            this.classEditorPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.classEditorPanel.Location = new System.Drawing.Point(45, 0);
            this.classEditorPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.classEditorPanel.Name = "classEditorPanel";
            this.classEditorPanel.Size = new System.Drawing.Size(28, 33);
            this.classEditorPanel.TabIndex = 3;
            // 
            // classEditorButton
            // 
            this.classEditorButton.BackgroundImage = Resources.draw;
            this.classEditorButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.classEditorButton.Location = new System.Drawing.Point(2, 2);
            this.classEditorButton.Margin = new System.Windows.Forms.Padding(10, 10, 10, 10);
            this.classEditorButton.Name = "classEditorButton";
            this.classEditorButton.Padding = new System.Windows.Forms.Padding(10, 10, 10, 10);
            this.classEditorButton.Size = new System.Drawing.Size(24, 24);
            this.classEditorButton.TabIndex = 3;
            this.toolTip1.SetToolTip(this.classEditorButton, "Add/remove classes..");
            this.classEditorButton.UseVisualStyleBackColor = true;
            this.classEditorButton.Click += new System.EventHandler(this.classEditorButton_Click);
            // 
            // classLabel
            // 
            this.classLabel.AutoSize = true;
            this.classLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.classLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.classLabel.Location = new System.Drawing.Point(0, 0);
            this.classLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.classLabel.Name = "classLabel";
            this.classLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.classLabel.Size = new System.Drawing.Size(45, 22);
            this.classLabel.TabIndex = 1;
            this.classLabel.Text = "Class:";
            this.classLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ClassSelectorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.classPanel);
            this.Name = "ClassSelectorPanel";
            this.Size = new System.Drawing.Size(503, 37);
            this.classPanel.ResumeLayout(false);
            this.classPanel.PerformLayout();
            this.classComboPanel.ResumeLayout(false);
            this.classEditorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
