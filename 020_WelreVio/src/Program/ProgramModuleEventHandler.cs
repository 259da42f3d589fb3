namespace WelreVio.Program
{
	/// <summary>
	/// Event signature used in all events concerned with ProgramModule instances.
	/// </summary>
	/// <param name="sender">Source object.</param>
	/// <param name="e">Metadata and additional information.</param>
	public delegate void ProgramModuleEventHandler(object sender, ProgramModuleEventArgs e);
}
