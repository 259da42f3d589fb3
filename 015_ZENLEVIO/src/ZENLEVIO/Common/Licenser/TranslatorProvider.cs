/*
 * Passes text through the OnTranslate delegate when one is set, and otherwise returns it
 * unchanged.
 */
namespace ZENLEVIO.Common.Licenser
{
	public class TranslatorProvider
	{
		public static TranslateDelegate OnTranslate;

		public static string Tr(string msg)
		{
			if (OnTranslate != null) {
				return OnTranslate(msg);
			}
			return msg;
		}
	}
}
