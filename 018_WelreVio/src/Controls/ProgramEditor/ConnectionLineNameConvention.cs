/*
 * Flag set in which Short combines From and To (3) and Full is the separate value 4.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
	[Flags]
	public enum ConnectionLineNameConvention
	{
		None = 0,
		From = 1,
		To = 2,
		Short = From | To,
		Full = 4
	}
}
