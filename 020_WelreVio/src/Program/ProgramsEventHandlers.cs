namespace WelreVio.Program
{
	/// <summary>
	/// Event signature used in all events concerned with ProgramModel instances.
	/// </summary>
	/// <param name="sender">Source object.</param>
	/// <param name="e">Metadata and additional information.</param>
	public delegate void ProgramEventHandler(object sender, ProgramModelEventArgs e);
}
