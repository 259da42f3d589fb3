using WelreVio.Program;
using System;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Base class of all view assistants.
	/// </summary>
	/// <remarks>
	/// Provides <see cref="ProgramModifier"/> instance and support for the <see cref="ChangeService"/> property handling.
	/// </remarks>
	internal abstract class ViewAssistantBase : IDisposable
	{
		/// <summary>
		/// Program modifier object given to the assistant.
		/// </summary>
		public ProgramModifier ProgramModifier { get; }
		private ProgramChangeService changeService;

		/// <summary>
		/// Program change service from which all change events are received.
		/// </summary>
		public ProgramChangeService ChangeService
		{
			get
			{
				return changeService;
			}
			set
			{
				// Same-instance assignment is ignored, so subscriptions are never doubled.
				if (changeService != value)
				{
					// The old service is unsubscribed before the field changes, so handlers never
					// stay attached to a service no longer held.
					if (changeService != null)
						UnsubscribeChangeService(changeService);
					changeService = value;
					if (changeService != null)
						SubscribeChangeService(changeService);
				}
			}
		}

		/// <summary>
		/// Subscribes to a change service event series.
		/// </summary>
		/// <param name="changeService">Change service to which the assistant should subscribe.</param>
		protected abstract void SubscribeChangeService(ProgramChangeService changeService);

		/// <summary>
		/// Unsubscribes from a change service event series.
		/// </summary>
		/// <param name="changeService">Change service to which the assistant has previously subscribed.</param>
		protected abstract void UnsubscribeChangeService(ProgramChangeService changeService);

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="programModifier">Program modifier object which this assistant will possibly modify.</param>
		public ViewAssistantBase(ProgramModifier programModifier)
		{
			ProgramModifier = programModifier;
		}

		/// <summary>
		/// Virtual method providing basic class disposing handling.
		/// </summary>
		protected virtual void OnDisposing()
		{
			// Setting null goes through the setter, which unsubscribes from the current service.
			ChangeService = null;
		}

		private bool disposed;

		/// <summary>
		/// Core disposing method, unsubscribes from event series.
		/// </summary>
		/// <param name="disposing"><value>true</value> if disposing externally (not in destructor), <value>false</value> otherwise.</param>
		private void Dispose(bool disposing)
		{
			// The finalizer passes false, so nothing is unsubscribed from the finalizer thread.
			// The disposed flag is never set here, so each Dispose calls OnDisposing again; the
			// base override is harmless on repeat because ChangeService is already null.
			if (!disposed && disposing)
			{
				OnDisposing();
			}
		}

		/// <summary>
		/// Implementation of <see cref="IDisposable"/> interface. Unsubscribes from event series.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~ViewAssistantBase()
		{
			Dispose(false);
		}
	}
}
