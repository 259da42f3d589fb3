/*
 * Outcome of one parameter-set run. None is the default value, and ResetStatistics restores it.
 */
namespace TallaRo.GridSearch
{
    public enum Status
    {
        None,
        Ok,
        Fail
    }
}
