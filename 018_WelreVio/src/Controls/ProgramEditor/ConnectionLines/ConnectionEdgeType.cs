/*
 * Bit flags for a connection edge; Collapsed combines TopCollapsed and BottomCollapsed, so it
 * equals 0xC0.
 */
using System;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
	[Flags]
	public enum ConnectionEdgeType
	{
		Primary = 0x1,
		Secondary = 0x2,
		Cross = 0x4,
		Short = 0x8,
		Complex = 0x10,
		External = 0x20,
		TopCollapsed = 0x40,
		BottomCollapsed = 0x80,
		Collapsed = TopCollapsed | BottomCollapsed,
	}
}
