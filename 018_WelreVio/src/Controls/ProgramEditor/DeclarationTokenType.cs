/*
 * Token kinds for declaration text, with Unknown as zero and paired bracket, parenthesis and brace
 * kinds.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public enum DeclarationTokenType
	{
		Unknown = 0,
		Literal = 1,
		Operator = 2,
		LBracket = 3,
		RBracket = 4,
		LParenthese = 5,
		RParenthese = 6,
		LBrace = 7,
		RBrace = 8,
		StringConstant = 9,
		Comment = 10
	}
}
