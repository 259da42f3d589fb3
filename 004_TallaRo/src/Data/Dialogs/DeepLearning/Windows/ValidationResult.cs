/*
 * Holds one settable boolean outcome, shared by reference as a class instance.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    public class ValidationResult
    {
        public bool Value { get; set; }
    }
}
