/*
 * Runs device discovery on a BackgroundWorker thread. EnumerateAsync passes a time in milliseconds
 * to OnDoWork, which opens a GevService and an enumerator, sends a discovery command, then keeps
 * polling for acknowledgements until that time has passed or cancellation is requested. The
 * command is resent about once per elapsed second. DeviceFound is raised on the worker thread,
 * once for each descriptor received, so UI handlers must marshal back themselves.
 */
using System;
using System.ComponentModel;

namespace GenicamKit.UI
{
    class BackgroundEnumerator : BackgroundWorker
    {
        public BackgroundEnumerator()
        {
            // Without this, CancelAsync throws and CancellationPending is never set, so the loop
            // could only end when the time runs out.
            this.WorkerSupportsCancellation = true;
        }

        public void EnumerateAsync(int time)
        {
            this.RunWorkerAsync(time);
        }

        public delegate void DeviceFoundHandler(object sender, DeviceFoundEventArgs e);
        public event DeviceFoundHandler DeviceFound;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // With no subscriber the worker completes at once, without sending any discovery
            // command.
            if (DeviceFound == null)
                return;

            int howLongMs = (int)e.Argument;
            using (GevService system = GevService.CreateService())
            {
                using (GevEnumerator en = system.CreateEnumerator())
                {
                    en.SendDiscoveryCmd();
                    DateTime started = DateTime.Now;
                    
                    int resendCounter = 1;
                    for (; ; )
                    {
                        if (e.Cancel || this.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        var elapsed = DateTime.Now.Subtract(started);
                        if (elapsed.TotalMilliseconds > howLongMs)
                            break;

                        // Example: with 3500 ms the command is resent after 1000, 2000 and 3000
                        // ms, four sends in total.
                        if (elapsed.TotalMilliseconds > 1000 * resendCounter)
                        {
                            en.SendDiscoveryCmd();
                            ++resendCounter;
                        }

                        GevDeviceDescriptor foundDevice = en.ReceiveDiscoveryAck(100);
                        if (foundDevice != null)
                            DeviceFound(this, new DeviceFoundEventArgs(foundDevice));
                    }
                }
            }
        }

        public class DeviceFoundEventArgs : EventArgs
        {
            GevDeviceDescriptor description;

            internal DeviceFoundEventArgs(GevDeviceDescriptor desc)
            {
                description = desc;
            }

            public GevDeviceDescriptor Description { get { return description; } }
        }
    }
}
