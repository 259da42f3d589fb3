namespace WelreVio
{
    /// <summary>
    /// Information about application version and available features.
    /// </summary>
    public static class VersionInformation
    {
        /// <summary>
        /// Name of major product.
        /// </summary>
        public const string ProductProfessional = "WelreVio 5.1 Professional";

        /// <summary>
        /// Name of Lite.
        /// </summary>
        public const string ProductLite = "WelreVio 5.1 Lite";

        /// <summary>
        /// Name of OpenCV edition.
        /// </summary>
        public const string ProductOpenCV = "WelreVio 5.1 for OpenCV";

        /// <summary>
        /// Name of Executor edition.
        /// </summary>
        public const string ProductExecutor = "WelreVio 5.1 Runtime";

        /// <summary>
        /// Name of Smart edition.
        /// </summary>
        public const string ProductSmart = "WelreVio 5.1 SMART";

        /// <summary>
        /// Name of Deep Learning edition.
        /// </summary>
        public const string ProductDeepLearning = "TallaRo Deep Learning 5.1";

        /// <summary>
        /// Edition name.
        /// </summary>
        public const string Edition = "OpenCV";

        /// <summary>
        /// DRAMEVAN executor root path environment variable (set by installer).
        /// </summary>
        public const string ExecutorPath = "DRAMEVAN_RUNTIME_PATH5_1";

        /// <summary>
        /// Gets the major minor version number of the application.
        /// </summary>
        public const string MajorMinor = "5.1";

        /// <summary>
        /// Gets a value indicating whether this instance should be shown as a trunk version.
        /// </summary>
        public const bool IsTrunk = false;

        /// <summary>
        /// Gets a value indicating whether this instance should be shown as a stable version.
        /// </summary>
        public const bool IsStable = true;
    }
}
