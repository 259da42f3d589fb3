/*
 * Event data that carries one program connection, set in the constructor and exposed read-only to
 * event handlers.
 */
using System;

using WelreVio;
using Program = WelreVio.Program;

namespace HMI.Design
{
    public class ConnectionEventArgs : EventArgs
    {
		private Program.Connection connection;

		public ConnectionEventArgs(Program.Connection connection)
		{
			this.connection = connection;
		}

		public Program.Connection Connection
		{
			get { return this.connection; }
		}
    }
}
