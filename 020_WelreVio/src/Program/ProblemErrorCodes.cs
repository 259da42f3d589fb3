namespace WelreVio.Program
{
	/// <summary>
	/// Codes of program problem kinds.
	/// </summary>
	public enum ProblemErrorCodes
	{
		None,
		PluginInputNotConnected_Error
	}
}
