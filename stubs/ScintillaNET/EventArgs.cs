// Stand-in for ScintillaNET: arguments of the editor's events.
using System;

namespace ScintillaNET
{
    public class ModificationEventArgs : EventArgs
    {
        public ModificationEventArgs(int position, string text, int linesAdded)
        {
            Position = position;
            Text = text;
            LinesAdded = linesAdded;
        }

        /// <summary>Start of the inserted or deleted text.</summary>
        public int Position { get; }

        /// <summary>The inserted or deleted text.</summary>
        public string Text { get; }

        /// <summary>Lines added (negative when lines were deleted).</summary>
        public int LinesAdded { get; }
    }

    public class BeforeModificationEventArgs : EventArgs
    {
        public BeforeModificationEventArgs(int position, string text)
        {
            Position = position;
            Text = text;
        }

        public int Position { get; }

        /// <summary>The text about to be inserted or deleted.</summary>
        public string Text { get; }
    }

    public class CharAddedEventArgs : EventArgs
    {
        public CharAddedEventArgs(int ch)
        {
            Char = ch;
        }

        /// <summary>The character typed.</summary>
        public int Char { get; }
    }

    public class UpdateUIEventArgs : EventArgs
    {
        public UpdateUIEventArgs(UpdateChange change)
        {
            Change = change;
        }

        public UpdateChange Change { get; }
    }
}
