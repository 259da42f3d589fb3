using Garmetra;
using System;
using String = System.String;

namespace ZENLEVIO.Controls {
    /// <summary>
    /// Raised to restore a nil field; a handler may supply Data and set Handled.
    /// </summary>
    public class RestoreFromNilArgs : EventArgs {
        /// <summary>
        /// Fork type field is it was nil
        /// </summary>
        public BaseProperty Property { get; private set; }

        /// <summary>
        /// Property name and port index
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Default data content of the field
        /// </summary>
        public Data Data { get; set; }

        public bool Handled { get; set; }

        public RestoreFromNilArgs(PropertyType.RValue property) {
            Property = property;
            Name = property.Name;
            // Data starts null so an unhandled restore supplies no content.
            Data = null;
            Handled = false;
        }
    }
}
