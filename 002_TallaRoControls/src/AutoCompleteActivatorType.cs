/*
 * Declares a flags enumeration whose ContextChanger value, 3, combines the Deactivator and
 * Activator bits.
 */
using System;

namespace TallaRo.Controls
{
	[Flags]
	public enum AutoCompleteActivatorType
	{
		None = 0,
		Deactivator = 1,
		Activator = 2,
		ContextChanger = 3
	}
}
