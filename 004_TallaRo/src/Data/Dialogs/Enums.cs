/*
 * Small enumerations used across the dialogs: color part, commit origin, icon theme, model kind,
 * quality level and zoom direction.
 */
namespace TallaRo.Data.Dialogs
{
    internal enum ColorSwitchPart
    {
        Foreground,
        Background
    }

    public enum CommitSource
    {
        UndoRedo,
        Tool,
        Intermediate,
        FinalEdit
    }

    public enum IconThemeSet
    {
        Light,
        Dark
    }

    internal enum ModelType
    {
        EdgeModel,
        GrayModel,
        EdgeModel2,
        PatModel2D
    }

    public enum QualityMode
    {
        Low,
        High
    }

    public enum ZoomDirection
    {
        In,
        Out
    }
}
