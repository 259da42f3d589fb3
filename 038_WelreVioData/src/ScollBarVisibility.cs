/*
 * Scroll bar visibility choices: automatic or always hidden.
 */
namespace WelreVio.Data
{
    public enum ScollBarVisibility
    {
        Auto = 0,
        AlwaysHide = 1
    }
}
