using Garmetra;
using System;
using String = System.String;

namespace ZENLEVIO.Controls {
    /// <summary>
    /// Sent before a change; setting Cancel asks the sender to drop NewValue.
    /// </summary>
    public class BeforePropertyChangedArgs {
        public String PortName;
        public Garmetra.Struct NewValue;
        public Boolean Cancel;
    }

    /// <summary>
    /// Sent after a change; AffectedPortName names another port touched by the same edit.
    /// </summary>
    public class PropertyChangedArgs {
        public String PortName;
        public Garmetra.Struct Value;
        public Boolean IsHidden;
        public BaseProperty PropertySender;

        /// <summary>
        /// Reason of the change - editor diagram or user, more reasons dependent on when it was changed
        /// </summary>
        public ChangeReason Reason;
        /// <summary>
        /// Name of another affected port
        /// </summary>
        public String AffectedPortName;
    }
}
