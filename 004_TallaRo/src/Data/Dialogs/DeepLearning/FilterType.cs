/*
 * Enumerations for the deep learning dialog: filter kinds, with a single Choice value, and class
 * display modes.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using static TallaRo.Data.Dialogs.DeepLearning.DeepLearningController;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public enum FilterType
    {
        Choice
    }

    public enum DisplayModes
    {
        SingleClass,
        AllClasses,
        NoClasses
    }
}
