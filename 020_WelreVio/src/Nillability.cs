/*
 * Three nillability kinds with fixed numeric values, None being zero.
 */
namespace WelreVio
{
    public enum Nillability
    {
        None = 0,
        Conditional = 1,
        Optional = 2
    }
}
