/*
 * Two origins, Begin at zero and End at one.
 */
namespace WelreVio.Controls.ProgramEditor
{
	internal enum BlockSeekOrigin
	{
		Begin = 0,
		End = 1
	}
}
