/*
 * Declares the delegate that handles executor pause events with ExecutorPausedEventArgs.
 */
using System;

namespace WelreVio.Execution
{
	public delegate void ExecutorPausedEventHandler(Object sender, ExecutorPausedEventArgs e);
}
