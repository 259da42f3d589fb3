using System;
using System.Collections.Generic;

namespace HMI
{
	/// <summary>
	/// Makes it possible to store custom services in a run-time HMI.
	/// </summary>
	public sealed class HMIServiceContainer:IServiceProvider
	{
		readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		/// <summary>
		/// Constructs an empty <b>HMIServiceContainer</b>.
		/// </summary>
		public HMIServiceContainer()
		{
			// The container registers itself as IServiceProvider, so that type cannot be added
			// again without first removing it.
			this.AddService(typeof(IServiceProvider), this);
		}

		/// <summary>
		/// Adds a service.
		/// </summary>
		/// <param name="type"><see cref="Type"/> object that describes the service type.</param>
		/// <param name="service">An object that implements the given interface or is derived from a given class.</param>
		public void AddService(Type type, object service)
		{
			// Dictionary.Add throws on a duplicate type. Call RemoveService before replacing a
			// service.
			this.services.Add(type, service);
		}

		/// <summary>
		/// Removes the service with the given <paramref name="type"/>.
		/// </summary>
		/// <param name="type"><see cref="Type"/> object that represents the type of service to delete.</param>
		public void RemoveService(Type type)
		{
			// Removing a type that is not registered does nothing.
			this.services.Remove(type);
		}

		/// <summary>
		/// Gets a service object of the given description type.
		/// </summary>
		/// <param name="serviceType"><see cref="Type"/> object that represents the type of service object to get.</param>
		/// <returns>A service object of the type specified by description type, or <b>null</b> if no such service exists.</returns>
		public object GetService(Type serviceType)
		{
			object t;
			if (!this.services.TryGetValue(serviceType, out t))
				return null;

			return t;
		}
	}
}
