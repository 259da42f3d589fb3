/*
 * Carries a selected range's two corner cells and a string value to event handlers.
 */
using System;
using System.Drawing;

namespace WelreVio.Controls
{
    public class RangeSelectionChangedEventArgs : EventArgs
    {
        public Point TopLeftCell { get; internal set; }
        public Point BottomRightCell { get; internal set; }
        public string Value { get; internal set; }
    }
}
