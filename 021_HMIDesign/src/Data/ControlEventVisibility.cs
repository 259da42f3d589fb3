/*
 * Holds one visibility override for a control event; HMIControl keeps such entries only while
 * Visible differs from the event's default.
 */
using System.ComponentModel;

namespace HMI.Design.Data
{
    internal class ControlEventVisibility
    {
        private EventDescriptor ev;

        public bool Visible { get; set; }

        public ControlEventVisibility(EventDescriptor ev)
        {
            this.ev = ev;
            Visible = true;
        }

        public EventDescriptor Event
        {
            get { return ev; }
        }
    }
}
