namespace WelreVio.Program
{
	/// <summary>
	/// Event signature used in all events concerned with (output) ports.
	/// </summary>
	/// <param name="sender">Source object.</param>
	/// <param name="e">Metadata and additional information.</param>
	public delegate void PortOutputPropertyEventHandler(object sender, InstanceOutputEventArgs e);
}
