using WelreVio.Program;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Visual end of a port on the canvas, the point through which connection lines pass.
	/// </summary>
	public interface IPortConnector : IProgramViewElement
	{
		/// <summary>
		/// The port represented by this input connector.
		/// </summary>
		Port Port { get; }
		/// <summary>
		/// True if connected port is input, otherwise false.
		/// </summary>
		bool IsInput { get; }
		/// <summary>
		/// The physical location of somewhere in connector that connection lines could pass through.
		/// </summary>
		Point HotPoint { get; }
		/// <summary>
		/// Represents connector type.
		/// </summary>
		Program.Linq.PortConnectorType ConnectorType { get; }
		/// <summary>
		/// A value indicating whether this input is selected.
		/// </summary>
		bool Selected { get; set; }
		/// <summary>
		/// Determines whether this connector has the given port.
		/// </summary>
		bool Contains(Port port);
		/// <summary>
		/// True if any of connection lines is connected to the input, otherxise false.
		/// </summary>
		bool IsConnected { get; }
	}
}
