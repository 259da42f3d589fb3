/*
 * Batches change notifications: between BeginTransaction and the matching EndTransaction,
 * NotifyEvent only marks an event as pending. When the outermost transaction ends, Event fires
 * once, however many notifications arrived. Transactions nest through a counter, and DismissEvents
 * drops a pending notification.
 */
using System;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    public class EventHandlerService
    {
        public event Action Event;
        private int suspendCounter = 0;
        private bool pendingEvent = false;
        public void BeginTransaction()
        {
            this.suspendCounter++;
        }

        public void NotifyEvent()
        {
            if (this.suspendCounter > 0)
            {
                this.pendingEvent = true;
                return;
            }
            this.Event?.Invoke();
        }

        public void EndTransaction()
        {
            this.suspendCounter -= 1;
            // Calling EndTransaction more often than BeginTransaction throws.
            if (this.suspendCounter < 0)
                throw new Exception();
            if (this.pendingEvent && this.suspendCounter == 0)
            {
                this.Event?.Invoke();
                this.pendingEvent = false;
            }
        }

        public void DismissEvents()
        {
            this.pendingEvent = false;
        }
    }
}
