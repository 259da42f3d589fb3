/*
 * Contract for attribute constraints checked by BaseParameter.IsPropertyValid.
 */
namespace TallaRo.GridSearch
{
    public interface IValueConstraint
    {
        bool IsValid(object value, string name, ref string errorMessage);
    }
}
