namespace WelreVio.Program
{
	/// <summary>
	/// Which pin of a macrofilter an instanced port is, if any.
	/// </summary>
	public enum InstancedPortType
	{
		Other,
		MacroPinInput,
		MacroPinRegister,
		MacroPinEnd
	}
}
