
/*
 * Holds calibration error results: camera model standard deviations, plus the RMS error with its
 * maximum and minimum.
 */
namespace TallaRo.Data.Dialogs.CalibrationV2
{
    public class CalibrationErrors
    {
        public AnyCameraModelTextSerializer CameraModelStdDev { get; set; }
        public float RmsError { get; set; }
        public float RmsErrorMax { get; set; }
        public float RmsErrorMin { get; set; }
    }
}
