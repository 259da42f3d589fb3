/*
 * Eight port kinds: instance inputs and outputs, plus macrofilter inputs, outputs, register ends
 * and property ends.
 */
namespace WelreVio.Controls.ProgramEditor
{
	internal enum BlockPortType
	{
		InstanceInput = 0,
		InstanceOutput = 1,
		MacrofilterInput = 2,
		MacrofilterOutput = 3,
		MacrofilterRegisterStart = 4,
		MacrofilterRegisterEnd = 5,
		MacrofilterStartProperty = 6,
		MacrofilterEndProperty = 7
	}
}
