/*
 * Delegate signature for port events, carrying PortEventArgs alongside the sender.
 */
namespace WelreVio.Program
{
	public delegate void PortEventHandler(object sender, PortEventArgs e);
}
