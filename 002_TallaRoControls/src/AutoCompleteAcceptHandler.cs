/*
 * Declares a two-value enumeration, Close and Rebuild, numbered zero and one.
 */
namespace TallaRo.Controls
{
	public enum AutoCompleteAcceptHandler
	{
		Close,
		Rebuild
	}
}
