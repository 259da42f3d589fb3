/*
 * Gives the class editor access to a TrainingConfig and turns each edit request into an event. The
 * methods change nothing themselves; subscribers to ClassAdded, ClassRemoved, ClassRenamed and
 * ClassModified apply the change. With no subscriber, a request does nothing.
 * NeedsThumbnailRepaint is a flag that callers set and read, and the model itself never sets it.
 */
using System.Drawing;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class ClassesEditorModel : IClassesEditorModel
    {
        public TrainingConfig Config { get; }

        public event System.Action<TrainingClass> ClassRemoved;

        public event System.Action<TrainingClass, string> ClassRenamed;
        
        public event System.Action<TrainingClass> ClassAdded;

        public event System.Action<TrainingClass, Color> ClassModified;

        public bool NeedsThumbnailRepaint { get; set; }

        /// <summary>
        /// Forwards directly to the config, so the limit is decided there.
        /// </summary>
        public bool CanAddNewClass { get { return Config.CanAddNewClass; } }

        public ClassesEditorModel(TrainingConfig config)
        {
            Config = config;
        }

        public void RemoveClass(TrainingClass classToRemove)
        {
            ClassRemoved?.Invoke(classToRemove);
        }

        public void RenameClass(TrainingClass toRename, string newName)
        {
            ClassRenamed?.Invoke(toRename, newName);
        }
        
        public void AddClass(TrainingClass newClass)
        {
            ClassAdded?.Invoke(newClass);
        }

        // we cannot use TrainingClass.Color because it can be silently converted to default/bright colors
        // by deep learning parameters estimator
        public void ModifyClass(TrainingClass configClass, Color color)
        {
            ClassModified?.Invoke(configClass, color);
        }
    }
}
