using System.ComponentModel;
using WelreVio;

namespace HMI.Design.Data
{
	/// <summary>
	/// Represents an interface for the control's port managed by <see cref="ControlPortsProvider"/>
	/// </summary>
	interface IControlPort
	{
		/// <summary>
		/// the port name
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// the description which is shown by this port in the connection dialog form
		/// </summary>
		string Tip
		{
			get;
		}

		/// <summary>
		/// user defined name
		/// </summary>
		string UserName
		{
			get;
		}

		/// <summary>
		/// a type of the data used by this port
		/// </summary>
		PinDataType DataType
		{
			get;
		}

		/// <summary>
		/// the component which contains this port
		/// </summary>
		HMIControl ParentControl
		{
			get;
		}

		/// <summary>
		/// the control property which is used by this port
		/// </summary>
		MemberDescriptor ControlProperty
		{
			get;
		}

		/// <summary>
		/// True when the port has a connection.
		/// </summary>
		bool IsConnected
		{
			get;
		}

		/// <summary>
		/// whether this port is user port or not
		/// </summary>
		bool IsUserPort
		{
			get;
		}

		/// <summary>
		/// whether this port is hidden or not
		/// </summary>
		bool IsHidden
		{
			get;
		}

		/// <summary>
		/// sets user defined name for this port
		/// </summary>
		/// <param name="name">name of the port</param>
		void SetUserName(string name);
	}
}
