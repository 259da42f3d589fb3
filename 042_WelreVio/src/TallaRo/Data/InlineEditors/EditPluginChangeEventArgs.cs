using Garmetra;
using System;
using TallaRo.Data.Dialogs;

namespace TallaRo.Data.InlineEditors
{
    /// <summary>
    /// Provides data for a change reported by an <see cref="IEditPlugin"/>.
    /// </summary>
    public class EditPluginChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are set once in the constructor and only exposed through read-only
        /// properties, so a handler cannot alter the change it receives.
        /// </summary>
        private Garmetra.Data data;
        private EditPluginChangeKind kind;

        /// <summary>
        /// Creates <see cref="EditPluginChangeEventArgs"/> class with specified info.
        /// </summary>
        /// <param name="data">Represents new value of the value that was changed.</param>
        /// <param name="kind">Represents kind of a change.</param>
        public EditPluginChangeEventArgs(Garmetra.Data data, EditPluginChangeKind kind)
        {
            // No null check is made; a null data value is passed on to handlers as is.
            this.data = data;
            this.kind = kind;
        }

        /// <summary>
        /// Represents new value of the value that was changed.
        /// </summary>
        public Garmetra.Data Data { get { return data; } }

        /// <summary>
        /// Represents kind of a change.
        /// </summary>
        public EditPluginChangeKind Kind { get { return kind; } }
    }
}
