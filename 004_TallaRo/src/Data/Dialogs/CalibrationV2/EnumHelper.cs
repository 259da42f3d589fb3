/*
 * Enumerations for calibration settings: lens and camera projection, plugin output kind, board
 * pattern, who made an edit, and how the transform is estimated.
 */
namespace TallaRo.Data.Dialogs.CalibrationV2
{
    public enum LensType
    {
        Pinhole,
        Telecentric
    }

    public enum PluginType
    {
        AnyCameraModel,
        RectificationTransform,
        RectificationMap
    }

    public enum BoardType
    {
        Chessboard,
        Circles
    }

    public enum CameraType
    {
        Pinhole,
        Telecentric
    }

    public enum EditSource
    {
        Automatic,
        User
    }

    public enum TransformEstimationMode
    {
        Manual,
        OffgridOrigin,
        LabeledGrid
    }
}
