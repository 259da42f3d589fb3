/*
 * Event data for an action on a row's port. The port name is copied from the row's Name when the
 * object is built, and a listener can set Handled.
 */
using System;

namespace ZENLEVIO.Controls {
    public class PortActionArgs : EventArgs {
        public BaseProperty Property {
            get;
        }
        public string PortName {
            get;
        }
        public bool Handled {
            get;
            set;
        }
        public PortActionArgs(PropertyType.RowPresenter property) {
            Property = property;
            PortName = property.Name;
        }
    }
}
