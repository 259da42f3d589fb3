/*
 * Handlers of this signature receive the range corners and its value through their arguments.
 */
namespace WelreVio.Controls
{
    public delegate void SelectedCellsValueChangedHandler(
        object sender,
        RangeSelectionChangedEventArgs args
    );
}
