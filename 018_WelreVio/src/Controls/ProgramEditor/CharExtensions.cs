/*
 * Classifies a character as one of the six round, square or curly bracket characters.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public static class CharExtensions
	{
		public static bool IsBracket(this char c)
		{
			switch (c)
			{
				case '[':
				case ']':
				case '{':
				case '}':
				case '(':
				case ')':
					return true;
				default:
					return false;
			}
		}
	}
}
