using System;
using System.Windows.Forms;
using HMI.Design.Data;
using WelreVio;
using ZENLEVIO.Common;

namespace HMI.Design
{
	#region EventHandler
	/// <summary>
	/// A delegate of the handler of the state changing event
	/// </summary>
	/// <param name="sender">the object which calls this event</param>
	/// <param name="a">event arguments</param>
	public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs a);
	/// <summary>
	/// A delegate of the handler of the inner ports state changing
	/// </summary>
	public delegate void PortsEventHandler(object sender, PortsEventArgs e);
	#endregion
}
