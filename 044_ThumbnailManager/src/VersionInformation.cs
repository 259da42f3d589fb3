/*
 * Holds constant product name strings and one path key; ProductProfessional forms the last folder
 * of the repository's default cache directory.
 */
namespace ThumbnailManager
{
    static class VersionInformation
    {
        public const string ProductProfessional = "TallaRo Studio 5.1 Professional";
        public const string ProductLite         = "TallaRo Studio 5.1 Lite";
        public const string ProductOpenCV       = "TallaRo Studio 5.1 for OpenCV";
        public const string ProductExecutor     = "TallaRo Studio 5.1 Runtime";
        public const string ProductSmart        = "TallaRo Studio 5.1 SMART";
        public const string ProductDeepLearning = "TallaRo Deep Learning 5.1";

        public const string ExecutorPath = "AVS_RUNTIME_PATH5_1";

    }
}
