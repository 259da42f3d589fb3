/*
 * Handlers of this signature receive a cell and value and may set IsValid.
 */
namespace WelreVio.Controls
{
    public delegate void ValidationNeededHandler(
        object sender,
        ValidationNeededEventArgs args
    );
}
