/*
 * Contract for a list of training classes that can be cleared, filled and selected by index,
 * reporting the selected class as a string.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Properties;
using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IClassManager
    {
        event Action<string> SelectedClassChanged;
        void ClearClasses(bool invalidate);
        void SelectClass(int no);
        void AddClasses(IEnumerable<TrainingClass> classes);
    }
}
