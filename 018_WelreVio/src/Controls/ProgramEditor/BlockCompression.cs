/*
 * Three compression levels, None, Name and Full, with None as the default.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public enum BlockCompression
	{
		None = 0,
		Name = 1,
		Full = 2
	}
}
