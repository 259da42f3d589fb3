/*
 * Delegate signature for hideable-port events, carrying HideablePortEventArgs with the sender.
 */
namespace WelreVio.Program
{
	public delegate void HideablePortEventHandler(object sender, HideablePortEventArgs e);
}
