/*
 * Class editor model over a TrainingConfig. Its four mutating methods are mirrored by four events
 * of the same kinds, and CanAddNewClass tells whether another class may be added.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using ZENLEVIO.Forms;
using System;
using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IClassesEditorModel
    {
        TrainingConfig Config { get; }
        /// <summary>
        /// Settable here but read-only on IClassesEditor.
        /// </summary>
        bool NeedsThumbnailRepaint { get; set; }
        bool CanAddNewClass { get; }

        event Action<TrainingClass> ClassRemoved;

        event Action<TrainingClass, string> ClassRenamed;
        event Action<TrainingClass> ClassAdded;
        event Action<TrainingClass, Color> ClassModified;

        void RemoveClass(TrainingClass classToRemove);
        void RenameClass(TrainingClass toRename, string newName);
        void AddClass(TrainingClass newClass);
        void ModifyClass(TrainingClass configClass, Color color);
    }
}
