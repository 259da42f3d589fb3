using System.Collections.Generic;
using InputPort = WelreVio.Program.InputPort;
using OutputPort = WelreVio.Program.OutputPort;
using Port = WelreVio.Program.Port;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Connector that shows several output ports together.
	/// </summary>
	internal interface IOutputGroupConnector : IOutputConnector
	{
		/// <summary>
		/// The ports displayed in this connector.
		/// </summary>
		IEnumerable<OutputPort> Outputs { get; }
		/// <summary>
		/// Retrieves an output port accessing given input.
		/// </summary>
		/// <param name="input">Specifies the input of which a source output port is searched for.</param>
		/// <returns>Returns an output port used by given input. If there is no such an output port in this connector, null is returned.</returns>
		Port FindOutput(InputPort input);
	}
}
