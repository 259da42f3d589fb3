using System;

namespace TallaRo.Controls
{
    /// <summary>
    /// Names the index of the list item an event is about.
    /// </summary>
    public class ItemIndexEventArgs : EventArgs
    {
        public int Index { get; }

        public ItemIndexEventArgs(int index)
        {
            Index = index;
        }
    }
}
