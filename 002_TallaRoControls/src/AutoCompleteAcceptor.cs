/*
 * Declares four enumeration values, Tab, Enter, DoubleClick and Click, numbered zero to three.
 */
namespace TallaRo.Controls
{
	public enum AutoCompleteAcceptor
	{
		Tab,
		Enter,
		DoubleClick,
		Click
	}
}
