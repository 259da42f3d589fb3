/*
 * A handler returns one string through its out parameter, given no cell position.
 */
namespace WelreVio.Controls
{
    public delegate void GetEmptyValueHandler(object sender, out string value);
}
