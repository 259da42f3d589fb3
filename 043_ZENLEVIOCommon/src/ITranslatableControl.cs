/*
 * Contract for objects that refresh their displayed text through Retranslate().
 */
namespace ZENLEVIO.Common
{
    public interface ITranslatableControl
    {
        void Retranslate();
    }
}
