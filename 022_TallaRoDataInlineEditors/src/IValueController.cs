/*
 * Contract for inline numeric editors that step, parse, revert, format and write back a value held
 * in data.
 */
namespace TallaRo.Data.InlineEditors
{
    interface IValueController
    {
        bool ChangeValue(int count, int stepLevel);
        bool SetTextualValue(string text);
        void Revert();

        void GetData(Garmetra.Data data);

        string CreateTextualValue(string oldText);

        bool AllowNegative { get; }

        bool AllowDecimal { get; }
    }
}
