/*
 * Runs the class editor dialog by reacting to view actions and passing edits to the model. Each
 * change goes to the model as a call such as AddClass, RenameClass or ModifyClass, and the list is
 * then rebuilt from model.Config.Classes with UpdateComboBox. Selection lives only in the view's
 * SelectedClassIndex, which is taken as an index into both the list and Config.Classes. So the
 * list must be rebuilt after every model change to keep the two in step. The button states are
 * recomputed after each action.
 */
using System;
using System.Drawing;
using System.Linq;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class ClassesEditorController: IClassesEditorController
    {
        readonly IClassesEditorView view;
        readonly IClassesEditorModel model;

        public ClassesEditorController(IClassesEditorView view, IClassesEditorModel model)
        {
            this.view = view;
            this.model = model;
        }

        /// <summary>
        /// Rebuilds the list from scratch, one colored entry per class in Config order, inside a
        /// Begin/EndUpdate pair so the view redraws once. When preserveSelection is true, the index
        /// captured before Clear is put back afterwards.
        /// </summary>
        private void UpdateComboBox(bool preserveSelection = false)
        {
            view.ClassesListBeginUpdate();

            int selectedIndex = view.SelectedClassIndex;
            view.ClassesList.Clear();

            foreach (var trainingClass in model.Config.Classes)
            {
                var item = new ListBoxWithColors.ColorTextPair(trainingClass.AsColor, trainingClass.Name);
                view.ClassesList.Add(item);
            }

            if (preserveSelection)
                view.SelectedClassIndex = selectedIndex;

            view.ClassesListEndUpdate();
        }

        public void Initialize()
        {
            UpdateComboBox();

            // With an empty list the list stays in its current enabled state and nothing is
            // selected.
            if (view.ClassesList.Count != 0) 
            {
                view.ClassesListEnabled = true;

                // Initialize default value
                var item = view.ClassesList.OfType<ListBoxWithColors.ColorTextPair>().FirstOrDefault(it => it.Text == model.Config.CurrentClass.Name);
                // If no entry's text matches the current class name, the selection becomes -1.
                view.SelectedClassIndex = item == null ? -1 : view.ClassesList.IndexOf(item);
            }

            UpdateRemoveButtonState();
        }

        /// <summary>
        /// Each failing check shows its own warning and stops at the first failure. A name is
        /// accepted only if it passes IsClassNameValid, is non-empty and matches no existing class
        /// name exactly, case included.
        /// </summary>
        private bool ValidateName(string text)
        {
            if (!TrainingClass.IsClassNameValid(text))
            {
                view.ShowMessageBox(Translator.Tr("Invalid characters in name"), Translator.Tr("Class name can only contain alphanumeric characters."), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            if(string.IsNullOrEmpty(text))
            {
                view.ShowMessageBox(Translator.Tr("Name is empty"), Translator.Tr("Class name cannot be empty"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            if (model.Config.Classes.Any(c => c.Name == text))
            {
                view.ShowMessageBox(Translator.Tr("Name already in use"), Translator.Tr("Select different one."), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the model refuses more classes. Otherwise it picks a color and a
        /// unique default name, asks the user to confirm or change the name, then adds the class
        /// and selects it.
        /// </summary>
        public void NewClass()
        {
            if (!model.CanAddNewClass)
                return;
            
            var newClass = new TrainingClass();

            // find least frequently used suggested color for new class
            int[] counts = new int[TrainingClass.SuggestedColors.Length];
            foreach (var trainingClass in model.Config.Classes)
            {
                for (int i = 0; i < counts.Length; i++)
                    if (trainingClass.AsColor == TrainingClass.SuggestedColors[i])
                    {
                        counts[i]++;
                        break;
                    };
            }

            int minIndex = 0;
            int min = counts[0];

            // On a tie the lowest index wins. For example, counts [2,1,0] pick index 2, and counts
            // [1,0,0] pick index 1.
            for (int i = 1; i < counts.Length; i++)
            {
                if (min > counts[i])
                {
                    minIndex = i;
                    min = counts[i];
                }
            }

            var newColor = TrainingClass.SuggestedColors[minIndex];

            newClass.Color = new Pixel(newColor.R, newColor.G, newColor.B, 255f);

            // generate default name
            string suffix = "";
            int num = 1;
            // Tries "NewClass", then "NewClass_1", "NewClass_2" and so on. If "NewClass" and
            // "NewClass_1" exist, the loop stops with suffix "_2".
            while(model.Config.Classes.Any(c => c.Name == "NewClass" + suffix))
            {
                suffix = "_" + num;
                num++;
            }
            newClass.Name = "NewClass" + suffix;

            // show dialog to allow user to rename name
            using (var inputBox = view.CreateInputBox())
            {
                inputBox.Text = Translator.Tr("Creating new class");
                inputBox.EditedText = newClass.Name;
                inputBox.Label = Translator.Tr("Enter a new class name");
                // Shows the dialog again until the name passes ValidateName. Cancelling at any
                // point returns without adding anything.
                do
                {
                    if (inputBox.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                } while (!ValidateName(inputBox.EditedText));
                
                newClass.Name = inputBox.EditedText;
                view.ClassesListInvalidate();
            }

            model.AddClass(newClass);
            UpdateRemoveButtonState();
            UpdateComboBox();

            // Selects the last entry, so the new class is expected at the end of Config.Classes
            // once the ClassAdded handlers have run.
            view.SelectedClassIndex = view.ClassesList.Count - 1;
            view.ClassesListEnabled = true;
            UpdateTools();
        }

        public void RemoveClass()
        {
            // At least one class must remain, so removal is refused when one or no class is left.
            if (model.Config.Classes.Count <= 1)
                return;

            int oldIndex = view.SelectedClassIndex;
            if (oldIndex == -1)
                return;
            
            var targetClass = model.Config.Classes[oldIndex];

            if(view.ShowMessageBox(new MessageBoxParameters()
            {
                Header = Translator.Tr("Are you sure to remove class?"),
                Message = Translator.Tr("Class \"{0}\" will be removed.", targetClass.Name),
                Buttons = System.Windows.Forms.MessageBoxButtons.OKCancel,
                Icon = System.Windows.Forms.MessageBoxIcon.Warning,
                CustomOKText = Translator.Tr("&Remove")
            }) == System.Windows.Forms.DialogResult.Cancel)
                return;

            model.RemoveClass(targetClass);

            UpdateComboBox();
            UpdateRemoveButtonState();

            // Keeps the same position where possible, otherwise clamps to the new last entry. For
            // example, removing index 3 from four classes selects index 2. An empty list yields -1
            // and disables the list.
            view.SelectedClassIndex = Math.Min(oldIndex, view.ClassesList.Count - 1);
            if (view.SelectedClassIndex == -1)
                view.ClassesListEnabled = false;
            UpdateTools();
            model.NeedsThumbnailRepaint = true;
        }

        public void SelectionChanged()
        {
            UpdateTools();
        }

        public void ChangeClassColor()
        {
            using (var colorDialog = view.CreateColorDialog())
            {
                colorDialog.Color = model.Config.Classes[view.SelectedClassIndex].AsColor;
                if (colorDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                var color = colorDialog.Color;

                // Pure black or pure white is replaced by the nearest non-extreme gray, so a class
                // color is never exactly either.
                if (color == Color.Black)
                    color = Color.FromArgb(1, 1, 1);

                if (color == Color.White)
                    color = Color.FromArgb(254, 254, 254);

                model.ModifyClass(model.Config.Classes[view.SelectedClassIndex], color);
                view.ClassesListInvalidate();
            }

            // The list is rebuilt so the new swatch shows, with the current selection kept.
            UpdateComboBox(true);
            model.NeedsThumbnailRepaint = true;
        }

        public void RenameClass()
        {
            if (view.SelectedClassIndex == -1) return;
            using (var inputBox = view.CreateInputBox())
            {
                inputBox.Text = Translator.Tr("Editing class name");
                inputBox.EditedText = model.Config.Classes[view.SelectedClassIndex].Name;
                inputBox.Label = Translator.Tr("Enter a new class name");
                do
                {
                    if (inputBox.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                } while (!ValidateName(inputBox.EditedText));

                // The view is refreshed only after a valid name is confirmed. Cancelling leaves
                // the model untouched.
                model.RenameClass(model.Config.Classes[view.SelectedClassIndex], inputBox.EditedText);
                view.ClassesListInvalidate();
            }

            UpdateComboBox(true);
        }

        /// <summary>
        /// Removal is enabled only while more than one class exists, which matches the guard in
        /// RemoveClass.
        /// </summary>
        private void UpdateRemoveButtonState()
        {
            view.RemoveButtonEnabled = model.Config.Classes.Count > 1;
        }

        private void UpdateTools()
        {
            bool enabled = view.ClassesList.Count > 0 && view.SelectedClassIndex != -1;
            view.RenameButtonEnable = enabled;
            view.ChangeColorButtonEnabled = enabled;
        }
    }
}
