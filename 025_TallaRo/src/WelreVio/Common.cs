/*
 * Declares a delegate for handlers that take a sender object and a tag string.
 */
namespace WelreVio
{
    public delegate void InvalidTagEventHandler(object o, string tag);
}
