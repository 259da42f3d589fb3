/*
 * Five drawing states numbered from 1: Normal, Hot, Pressed, Ambiguous and Similar.
 */
namespace WelreVio.Controls.ProgramEditor
{
	internal enum ComboBoxState
	{
		Normal = 1,
		Hot = 2,
		Pressed = 3,
		Ambiguous = 4,
		Similar = 5
	}
}
