using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Snapable target that decides whether a connection may end at a location.
	/// </summary>
	internal interface IConnectable : ISnapable
	{
		/// <summary>
		/// Determines whether this connectable can receive a connection.
		/// </summary>
		/// <param name="location">The location on canvas at which potential connection will be made.</param>
		/// <returns>Returns true if this connectable can receive a connection. Otherwise false.</returns>
		bool CanReceive(Point location);
	}

	/// <summary>
	/// Port end from which a connection may start.
	/// </summary>
	public interface IConnectableOrigin
	{
		/// <summary>
		/// The port this connectable represents.
		/// </summary>
		Program.Port Port { get; }		
		/// <summary>
		/// Represents connector type if implies a role of element.
		/// </summary>
		Program.Linq.PortConnectorType ConnectorType { get; }
		/// <summary>
		/// Determines whether this connectable is source of data (true) or destination (false).
		/// </summary>
		bool IsInput { get; }
		/// <summary>
		/// Finds hot point nearest to the given location.
		/// </summary>
		/// <param name="location">Specifies the location.</param>
		/// <returns>Returns the hot poin which is positioned nearest to specified location.</returns>
		Point GetNearestHotPoint(Point location);
		/// <summary>
		/// Determines whether this connectable can produce a connection.
		/// </summary>
		/// <param name="location">Specifies where connection should start.</param>
		/// <returns>Returns true if connection can be made from this connectable to given location. Otherwise false.</returns>
		bool CanInitConnection(Point location);
	}
}
