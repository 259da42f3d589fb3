/*
 * Commands of the class editor controller: initialize, add, remove, rename, recolor and react to a
 * selection change, all without arguments.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using BravaRex;
using ZENLEVIO.Forms;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IClassesEditorController
    {
        void Initialize();
        void NewClass();
        void RemoveClass();
        void RenameClass();
        void SelectionChanged();
        void ChangeClassColor();
    }
}
