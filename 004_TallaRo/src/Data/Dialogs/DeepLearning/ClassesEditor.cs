/*
 * Wraps a model-view-controller classes editor dialog behind one object: it forwards showing and
 * disposing to the view, reads state from the model and view, and re-raises the model's class
 * events as its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class ClassesEditor : IClassesEditor
    {
        private readonly IClassesEditorModel model;
        private readonly IClassesEditorController controller;
        private readonly IClassesEditorView view;

        /// <summary>
        /// Builds the whole triad from a config: the controller needs both the view and the model,
        /// so it is created last, then handed back to the view. Class creation starts disabled when
        /// the model says no new class can be added.
        /// </summary>
        public ClassesEditor(Config.TrainingConfig config)
        {
            model = new ClassesEditorModel(config);
            view = new ClassesEditorView();
            controller = new ClassesEditorController(view, model);

            view.Controller = controller;
            view.ClassCreationDisabled = !model.CanAddNewClass;

            InitEvents();
        }

        /// <summary>
        /// Takes ready-made parts and only hooks up the events; unlike the other constructor, it
        /// does not set the view's controller or the class-creation flag.
        /// </summary>
        public ClassesEditor(IClassesEditorModel model, IClassesEditorController controller, IClassesEditorView view)
        {
            this.model = model;
            this.controller = controller;
            this.view = view;

            InitEvents();
        }
        
        public void Dispose() => view.Dispose();

        public DialogResult ShowDialog(IWin32Window parent) => view.ShowDialog(parent);

        public bool NeedsThumbnailRepaint => model.NeedsThumbnailRepaint;
        public int SelectedClassIndex => view.SelectedClassIndex;

        public event Action<Config.TrainingClass> ClassRemoved;
        public event Action<Config.TrainingClass, string> ClassRenamed;
        public event Action<Config.TrainingClass> ClassAdded;
        public event Action<Config.TrainingClass, Color> ClassModified;

        /// <summary>
        /// Each handler checks for subscribers when the model fires, so listeners attached after
        /// construction still get the events.
        /// </summary>
        private void InitEvents()
        {
            model.ClassRemoved += (@class) => ClassRemoved?.Invoke(@class);
            model.ClassRenamed += (@class, name) => ClassRenamed?.Invoke(@class, name);
            model.ClassAdded += (@class) => ClassAdded?.Invoke(@class);
            model.ClassModified += (@class, color) => ClassModified?.Invoke(@class, color);
        }
    }
}
