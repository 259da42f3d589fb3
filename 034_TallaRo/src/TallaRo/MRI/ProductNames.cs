/*
 * Constant strings for the Professional and Runtime product names and for the SDK and executor
 * path keys.
 */
namespace TallaRo.MRI
{
    internal static class ProductNames
    {
        public const string ProductProfessional = "WelreVio 5.1 Professional";
        public const string ProductExecutor = "WelreVio 5.1 Runtime";
        public const string ProfessionalSDK = "AVS_PROFESSIONAL_SDK5_1";
        public const string ExecutorPath = "AVS_RUNTIME_PATH5_1";
    };
}
