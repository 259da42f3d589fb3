/*
 * Contract for a port of a repository item, exposing its name, property, tip, data type, validity
 * and default hidden state, plus a separate access enum.
 */
using WelreVio.Program;

namespace WelreVio.Repository
{
    public interface IRepoPort
    {
        string Name { get; }
        PortPropertyName Property { get; }
        string Tip { get; }
        PinDataType Type { get; }
        bool IsValid { get; }
        PortDefaultHiddenState DefaultHiddenState { get; }
        /// <summary>
        /// Returns the port that corresponds to this one within another repository item.
        /// </summary>
        IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem);
    }

    public enum MacroAccess
    {
        Private,
        Public
    }
}
