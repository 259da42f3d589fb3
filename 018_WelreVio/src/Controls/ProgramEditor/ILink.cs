namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Provides representation of link between two ports.
	/// </summary>
	internal interface ILink
	{
		/// <summary>
		/// Retrieves the source connector of this link.
		/// </summary>
		IOutputConnector SourcePortConnector { get; }
	}
}
