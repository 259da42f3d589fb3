/*
 * Holds product and version constants as compile-time strings; GeneralVersion also forms part of
 * the product name the settings class builds for its directory.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public static class VersionInformation
    {
        /// <summary>
        /// Can only be changed inside this class, and stays false here.
        /// </summary>
        public static bool IsTrunk { get; private set; } = false;
        public const string ProductProfessional = "TallaRo Studio 5.1 Professional";
        public const string ProductExecutor = "TallaRo Studio 5.1 Runtime";
        public const string ProductSmart = "TallaRo Studio 5.1 SMART";
        public const string ProductDeepLearning = "TallaRo Deep Learning 5.1";
        public const string ProductDeepLearningStandalone = "TallaRo Deep Learning Editor 5.1";
        public const string GeneralVersion = "5.1";
        public const string FullVersion = "5.1.11.93581";
        public const string Major = "5";
        public const string Minor = "1";
    }
}
