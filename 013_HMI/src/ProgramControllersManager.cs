/*
 * Passes start, iterate and stop requests to a program control provider and turns reported program
 * state into events for HMI components. Every state report raises ProgramStateChanged. Started or
 * Stopped is raised only when the executing flag changes, and that flag is reset to not started
 * when the application loads or closes.
 */
using System;
using HMI.Data;

namespace HMI
{
    public class ProgramControllersManager : IProgramControlService
    {
        private IHMIProgramControlProvider controlProvider;
        private bool programStarted;
        
        public ProgramControllersManager(IHMIProgramControlProvider controlProvider)
        {
            if (controlProvider == null)
                throw new ArgumentNullException("controlProvider"); 

            this.controlProvider = controlProvider;
        }

        /// <summary>
        /// For example, two reports in a row with isExecuting true raise ProgramStateChanged twice
        /// but Started only once. A later report with false raises Stopped.
        /// </summary>
        public void OnProgramStateChanged(bool isExecuting, bool canStart, bool canIterate, bool canStop)
        {
            if (this.ProgramStateChanged != null)
                this.ProgramStateChanged(this, new ProgramStateChangedEventArgs(isExecuting, canStart, canIterate, canStop));
            if (isExecuting != this.programStarted)
            {
                this.OnProgramEvent(isExecuting ? ProgramEventType.Started : ProgramEventType.Stopped);
                this.programStarted = isExecuting;
            }
        }

        private void OnProgramEvent(ProgramEventType eventType)
        {
            if (this.ProgramEvent != null)
                this.ProgramEvent(this, new ProgramEventArgs(eventType));
        }

        /// <summary>
        /// Resetting the flag here means the first report that the program is executing after a
        /// load raises Started again, even if the program was running before.
        /// </summary>
        public void OnApplicationLoaded()
        {
            this.programStarted = false;
            this.OnProgramEvent(ProgramEventType.BeforeLoad);
        }

        public void OnApplicationClosing()
        {
            this.programStarted = false;
            this.OnProgramEvent(ProgramEventType.BeforeClose);
        }

        public event HMI.ProgramStateChangedEventHandler ProgramStateChanged;
        public event HMI.ProgramEventHandler ProgramEvent;

        public void StartProgram()
        {
            controlProvider.StartProgram();
        }

        public void IterateProgram()
        {
            controlProvider.IterateProgram();
        }

        public void StopProgram()
        {
            controlProvider.StopProgram();
        }
    }
}
