/*
 * Locator that yields a Port through a single GetPort call.
 */
namespace WelreVio.Program
{
    public interface IUndoPortLocator
    {
        Port GetPort();
    }
}
