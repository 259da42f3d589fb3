/*
 * A Windows Forms dialog that serves as the passive view of a class editor. It exposes control
 * state (selection, enabled flags, the list's item collection) as properties and forwards each
 * button click, selection change and double-click to the Controller, which does the actual
 * editing. The Controller property must be assigned before the form is shown, because the Load
 * handler calls Controller.Initialize and every event handler dereferences it. Message boxes, the
 * input box and the color dialog are created here, so the controller works only with interfaces.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class ClassesEditorView : Form, IClassesEditorView
    {
        /// <summary>
        /// Backing flag for ClassCreationDisabled. It is false by default, matching the designer,
        /// where the add button starts enabled and the warning label starts hidden.
        /// </summary>
        private bool classCreationDisabled = false;

        public int SelectedClassIndex
        {
            get { return classesList.SelectedIndex; }
            set { classesList.SelectedIndex = value; }
        }

        public bool RemoveButtonEnabled
        {
            get { return removeButton.Enabled; }
            set { removeButton.Enabled = value; }
        }

        public bool ClassesListEnabled
        {
            get { return classesList.Enabled; }
            set { classesList.Enabled = value; }
        }

        public bool RenameButtonEnable
        {
            get { return renameButton.Enabled; }
            set { renameButton.Enabled = value; }
        }

        public bool ChangeColorButtonEnabled
        {
            get { return changeColorButton.Enabled; }
            set { changeColorButton.Enabled = value; }
        }

        /// <summary>
        /// Returns the list box's live Items collection, so changes made through it show in the
        /// list at once. Wrap bulk changes in ClassesListBeginUpdate and ClassesListEndUpdate to
        /// avoid a redraw per item.
        /// </summary>
        public IList ClassesList => classesList.Items;

        public IWin32Window Form => this;

        public IClassesEditorController Controller { get; set; }

        /// <summary>
        /// Keeps two controls in step with the flag: true disables the add button and shows the
        /// warning label, and false re-enables the button and hides the label.
        /// </summary>
        public bool ClassCreationDisabled
        { 
            get { return classCreationDisabled; }
            set
            {
                classCreationDisabled = value;
                addButton.Enabled = !value;
                warningLabel.Visible = value;
            }
        }

        public IInputTextMessageBox CreateInputBox()
        {
            return new InputTextMessageBox();
        }

        public DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ZENLEVIO.Forms.MessageBox.Show(Form, Translator.Tr("Class Editor"),
                header, message, buttons, icon);
        }

        /// <summary>
        /// Sets the owner and title on the caller's parameters object before showing it, replacing
        /// any values the caller put there.
        /// </summary>
        public DialogResult ShowMessageBox(MessageBoxParameters parameters)
        {
            parameters.Owner = Form;
            parameters.Title = Translator.Tr("Class Editor");
            return ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
        }

        public IColorDialog CreateColorDialog()
        {
            return new ColorDialogEx();
        }

        /// <summary>
        /// Forces the list to repaint, for when an item's look changes while the collection itself
        /// stays the same.
        /// </summary>
        public void ClassesListInvalidate()
        {
            classesList.Invalidate();
        }

        public ClassesEditorView()
        {
            InitializeComponent();
            // Replaces the designer's English captions with translated ones, so caption edits in
            // the designer do not appear at run time.
            Retranslate();
            if (DLSettings.Instance.UseCustomIcon)
                this.Icon = DLSettings.Instance.CustomIcon;
        }

        private void Retranslate()
        {
            classesLabel.Text = Translator.Tr("Classes") + ":";
            renameButton.Text = Translator.Tr("Rename") + "...";
            changeColorButton.Text = Translator.Tr("Change Color") + "...";
            removeButton.Text = Translator.Tr("Remove");
            addButton.Text = Translator.Tr("Add") + "...";
            okButton.Text = Translator.Tr("OK");
            tipLabel.Text = Translator.Tr("Tip: Use keys 0-9 to change between classes.");
            Text = Translator.Tr("Class Editor");
            warningLabel.Text = Translator.Tr("Warning: This configuration does not allow to add more classes.");
        }

        /// <summary>
        /// Initialization waits until Load, so the controller sees a fully built form whose
        /// Controller property is already assigned.
        /// </summary>
        private void ClassesEditor_Load(object sender, System.EventArgs e)
        {
            Controller.Initialize();
        }

        public void ClassesListEndUpdate()
        {
            classesList.EndUpdate();
        }

        public void ClassesListBeginUpdate()
        {
            classesList.BeginUpdate();
        }

        private void new_Click(object sender, System.EventArgs e)
        {
            Controller.NewClass();
        }

        private void remove_Click(object sender, System.EventArgs e)
        {
            Controller.RemoveClass();
        }

        private void elementListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Controller.SelectionChanged();
        }

        private void colorButton_Click(object sender, System.EventArgs e)
        {
            Controller.ChangeClassColor();
        }

        private void renameButton_Click(object sender, System.EventArgs e)
        {
            Controller.RenameClass();
        }

        /// <summary>
        /// Double-clicking an item takes the same controller path as the Rename button.
        /// </summary>
        private void elements_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Controller.RenameClass();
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
        /// Explicit interface implementation, so callers that hold only the interface can open the
        /// form modally over the given owner.
        /// </summary>
        System.Windows.Forms.DialogResult IClassesEditorView.ShowDialog(System.Windows.Forms.IWin32Window parent)
        {
            return this.ShowDialog(parent);
        }
    }
}
