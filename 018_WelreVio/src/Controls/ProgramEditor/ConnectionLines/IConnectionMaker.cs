/*
 * Exposes the start and end elements, a settable probe point and the candidate ports of a
 * connection being drawn. Callers can test a port with CanConnectWith, optionally receiving a
 * message through the out parameter, and ask GetResultingDataType what type a connection would
 * carry. ConnectWith then connects to the port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
	/// <summary>
	/// Interfejs reprezentuje "rysujący się" alias połączenia pomiędzy elementami programowymi.
	/// </summary>
	public interface IConnectionMaker
	{
		ModelElementHost StartElement { get; }
		ModelElementHost EndElement { get; }
		Point ProbeLocation { get; set; }
		IEnumerable<InputPort> Inputs { get; }
		IEnumerable<OutputPort> Outputs { get; }
		OutputPort GetOutput(InputPort input);
		String StartElementName { get; }
		PinDataType StartElementType { get; }
		Boolean IsRootAnOutput { get; }
		Boolean IsRootDiagnostic { get; }
		Boolean IsValid { get; }
		Boolean IsAlreadyConnected { get; }
		Boolean Reconnecting { get; }
		void ConnectWith(Port port);
		Boolean CanConnectWith(Port port);
		Boolean CanConnectWith(Port port, out String message);
		PinDataType GetResultingDataType(Port port);
	}
}
