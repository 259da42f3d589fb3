using System;
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// To another controls provide selected port and other informations 
	/// </summary>
	public class PortsEventArgs : EventArgs
	{
		public Port[] Ports { get; private set; }

		/// <summary>
		/// Never assigned by the shown constructor, so it stays false.
		/// </summary>
		public bool Highlight { get; private set; }

		public PortsEventArgs(Port[] ports)
			: base()
		{
			// The array is stored as given, not copied; null is accepted.
			Ports = ports;
		}
	}
	
	/// <summary>
	/// To another controls provide information selected port
	/// </summary>
	public class PortEventArgs : EventArgs
	{
		public Port Port { get; internal set; }
		
		public MacrofilterInstance Instance { get; internal set; }

		internal PortEventArgs(Port port, MacrofilterInstance instance)
			: base()
		{
			Port = port;
			Instance = instance;
		}
	}

	/// <summary>
	/// To another controls provide information selected port
	/// </summary>
	public class PortViewEventArgs : PortEventArgs
	{
		public Type ViewType { get; internal set; }
		
		internal PortViewEventArgs(Port port, MacrofilterInstance instance, Type viewType = null)
			: base(port, instance)
		{
			// Null when no view type is given.
			ViewType = viewType;
		}
	}

	/// <summary>
	/// To another controls provide information about connections on the port
	/// </summary>
	public class PortSelectedEventArgs : EventArgs
	{
		public Port Port { get; internal set; }

		public bool Selected { get; internal set; }

		/// <summary>
		/// Port and Selected start at null and false and are filled through the internal setters.
		/// </summary>
		internal PortSelectedEventArgs()
			: base()
		{
		}
	}

	public class ProgramStopRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Handlers set this to true to refuse the stop; it starts false.
		/// </summary>
		public bool Cancel { get; set; }

		public ProgramStopRequestEventArgs()
			: base()
		{
		}
	}
}
