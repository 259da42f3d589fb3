/*
 * Delegate for a reached rerun assertion, passing FilterInstanceRerurnEventArgs.
 */
using System;

namespace WelreVio.Execution
{
    public delegate void RerunAssertionReached(Object sender, FilterInstanceRerurnEventArgs e);
}
