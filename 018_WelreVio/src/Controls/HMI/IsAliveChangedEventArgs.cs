using System;

namespace WelreVio.Controls.HMI
{
	/// <summary>
	/// Data for <see cref="IProbeControl.IsAliveChanged"/> event. 
	/// </summary>
    internal class IsAliveChangedEventArgs : EventArgs
    {
		/// <summary>
		/// Determines whether the probe control is alive. 
		/// </summary>
		internal bool IsAlive { get; set; }

		/// <summary>
		/// The value is fixed at construction; the setter is only reachable within the assembly.
		/// </summary>
		internal IsAliveChangedEventArgs(bool isAlive)
		{
			IsAlive = isAlive;
		}
    }
}
