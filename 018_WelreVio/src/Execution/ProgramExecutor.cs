/*
 * Runs a program model on a native executor and coordinates the main flow, an HMI event pump and
 * optional parallel worker tasks as separate ProgramExecutorThread instances. SetProgram
 * serializes the model, creates one execution unit per entry point and leaves every thread paused;
 * RunAsync then picks a running mode, configures inspections and resumes threads through
 * RunWorkers. Each thread's yield callback passes through ProcessWorkerYield, which ORs reasons
 * into the shared pauseRequest; once no thread is still Running, OnProgramPaused reports the
 * pause, and once all are Stopped, OnProgramEnded reports the end. Live edits are queued per
 * execution unit by EnqueueChangeAction and replayed through StartRerun and the rerun-performed
 * callbacks. SetProgram must succeed before RunAsync, and Reset or Dispose tear the session down.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo;
using ZENLEVIO.Common;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Resources;
using Garmetra;
using HMI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using String = System.String;
using Environment = System.Environment;

namespace WelreVio.Execution
{
    internal class ProgramExecutor : IHMIEventHandler, IDisposable
    {

        /// <summary>
        /// Bit flags, so several reasons can be pending at once, e.g. Warning | Breakpoint = 12.
        /// Yield handlers add bits with |=. OnProgramPaused clears the Error and Breakpoint bits as
        /// it handles them, so the bits left over decide which thread gets focus and whether
        /// Continue may resume.
        /// </summary>
        [Flags]
        private enum PauseReason
        {
            None = 0,
            UserRequest = 1,
            IterationComplete = 2,
            Breakpoint = 4,
            Warning = 8,
            Error = 16
        }

        /// <summary>
        /// Bookkeeping kept by the executor for each thread, separate from the thread's own
        /// IsWorking flag. ReRunning marks a thread replaying queued edits, and
        /// ThreadStateToWorkerState reports it as Running to listeners.
        /// </summary>
        private enum ThreadState
        {
            Stopped,
            Paused,
            Running,
            ReRunning
        }

        /// <summary>
        /// Program execution aux. unit frequently used in multi-worker programs.
        /// </summary>
        private class WorkerTask : IDisposable
        {
            /// <summary>
            /// Back-reference used only to forward this task's thread callbacks, so the executor
            /// can tell which task raised them.
            /// </summary>
            private readonly ProgramExecutor parent;

            /// <summary>
            /// Execution unit id returned by CreateExecutionUnit. It is also the index of this
            /// task's name in the parent's executionUnitStartMacrofilters array.
            /// </summary>
            public readonly int UnitId;
            public readonly string StartMacroName;
            /// <summary>
            /// Built with the parent's notification context and inspection manager, so worker
            /// threads share notifications and inspections with the main and HMI pump threads.
            /// </summary>
            public readonly ProgramExecutorThread Thread;
            /// <summary>
            /// Written by Init and by the parent's yield, stop, rerun, RunWorkers and Cancel paths.
            /// The parent decides whether to resume, pause or count this task as finished by
            /// reading this value.
            /// </summary>
            public ThreadState State;

            /// <summary>
            /// Rejects a null parent and a negative unit id. SetProgram only constructs a task
            /// after CreateExecutionUnit returned a non-negative id, so a negative value never
            /// reaches here from that path. The thread's three events are wired once here and stay
            /// wired until Dispose.
            /// </summary>
            public WorkerTask(int executionUnitId, string startMacroName, ProgramExecutor parent)
            {
                if (parent == null) throw new ArgumentNullException("parent");
                if (executionUnitId < 0) throw new ArgumentException("Invalid unit id for worker task.");
                this.parent = parent;
                this.UnitId = executionUnitId;
                this.StartMacroName = startMacroName;
                this.Thread = new ProgramExecutorThread(parent.notificationContext, parent.inspectionsManager);
                this.Thread.WorkerYield += WorkerYield;
                this.Thread.WorkerStopped += WorkerStopped;
                this.Thread.RerunPerformed += RerunPerformed;
                this.State = ThreadState.Stopped;
            }

            /// <summary>
            /// Binds the thread to its execution unit with no extra handler list (the HMI pump
            /// passes one instead) and moves to Paused. RunWorkers resumes only tasks in Paused, so
            /// a task that never ran Init is never started.
            /// </summary>
            public void Init()
            {
                Thread.Init(this.UnitId, null);
                this.State = ThreadState.Paused;
            }

            public void Dispose()
            {
                if (this.Thread != null)
                    this.Thread.Dispose();
            }

            /// <summary>
            /// Each forwarder passes this task so the parent can update the right State and report
            /// the right start macro name.
            /// </summary>
            private void WorkerYield()
            {
                parent.WorkerTaskYield(this);
            }

            private void WorkerStopped()
            {
                parent.WorkerTaskStopped(this);
            }

            private void RerunPerformed()
            {
                parent.WorkerTaskRerunPerformed(this);
            }
        }

        /// <summary>
        /// Notify context used to synchronize cross-thread events.
        /// </summary>
        private ProgramExecutorThreadNotifications notificationContext;

        /// <summary>
        /// Program inspections manager instance. 
        /// </summary>
        private ProgramExecutorInspectionManager inspectionsManager;

        /// <summary>
        /// Program execution unit of main execution thread (main program flow).
        /// </summary>
        private ProgramExecutorThread mainThread;

        /// <summary>
        /// Current state of the main execution thread.
        /// </summary>
        private ThreadState mainThreadState = ThreadState.Stopped;

        /// <summary>
        /// Program inspections pump thread executor unit (separate HMI-controllable event handlers).
        /// </summary>
        private ProgramExecutorThread hmiPumpThread;

        /// <summary>
        /// Current state of the HMI events pump thread.
        /// </summary>
        private ThreadState hmiPumpThreadState = ThreadState.Stopped;

        /// <summary>
        /// Auxiliary worker tasks running concurrently with main task.
        /// </summary>
        private readonly List<WorkerTask> tasks;

        /// <summary>
        /// Root program instance model (underlying information source).
        /// </summary>
        private ProgramModel program = null;

        /// <summary>
        /// Program start macrofilter (root execution macro) - acting as entry point for main program flow.
        /// </summary>
        private Macrofilter startMacrofilter = null;

        /// <summary>
        /// Current HMI events handler is waiting for processing or is in progress.
        /// Defined together with hmiEventsQueue.
        /// </summary>
        private bool hmiEventActive;

        /// <summary>
        /// Stores HMI event handling macrofilter names mapped onto their execution units
        /// </summary>
        private readonly Dictionary<string, int> hmiHandlers = new Dictionary<string, int>();

        /// <summary>
        /// Stores incoming HMI event request in a FIFO order (executed one by one)
        /// </summary>
        private readonly HMIEventsQueue hmiEventsQueue = new HMIEventsQueue();

        /// <summary>
        /// Start macrofilter names indexed by their assigned execution unit ids.
        /// </summary>
        private string[] executionUnitStartMacrofilters;

        /// <summary>
        /// Port and preview pairs whose preview was not refreshed. They are handed to
        /// SkippedPortsUpdateChanceOccured at the next main-thread yield or main rerun step, then
        /// the set is cleared. SetProgram and Reset also empty it.
        /// </summary>
        private readonly HashSet<PortPreviewPair> nonUpdatedPorts = new HashSet<PortPreviewPair>();

        /// <summary>
        /// Breakpoints in the order they were added. MatchBreakpoint returns the first one whose
        /// Reached test passes, so an earlier entry wins when two match the same location.
        /// </summary>
        private readonly List<ProgramBreakPoint> breakPoints = new List<ProgramBreakPoint>();

        /// <summary>
        /// Interna flag: volatile (multithrading access) retrieval must be thread-safe
        /// </summary>
        private volatile bool isBusy;

        /// <summary>
        /// Thread the user is following. Step modes are tested only against this thread, the call
        /// stack is refreshed from it, and pauses focus it. SetProgram, the constructor and the
        /// fallback paths reset it to mainThread.
        /// </summary>
        private ProgramExecutorThread trackedThread = null;

        /// <summary>
        /// Set by RunAsync and IterateProgram, and by ProcessWorkerYield, which switches it to
        /// PauseAlways after an error. CheckIterationComplete reads it to decide when a step ends.
        /// ProcessHMIEvent starts handlers at once only in Run mode.
        /// </summary>
        private RunningMode currentRunningMode = RunningMode.Run;

        /// <summary>
        /// HMI inspection pseudo-breakpoint (refers to macrofilter currently being executed).
        /// </summary>
        private MacrofilterInstance macroBreakPoint = null;

        /// <summary>
        /// Explicit macrofilter to be iterated (if IterateMacro == currentRunningMode).
        /// </summary>
        private MacrofilterInstance macroToIterate = null;

        /// <summary>
        /// Execution breakpoint defined explicitly by developer.
        /// </summary>
        private ProgramBreakPoint currentBreakPoint;

        /// <summary>
        /// Execution thread matching the current breakpoint.
        /// </summary>
        private ProgramExecutorThread currentBreakPointThread;

        /// <summary>
        /// Stop reason - explicitly set in case when non-user-driven execution termination is expected.
        /// </summary>
        private StopReason pendingStopReason = StopReason.None;

        /// <summary>
        /// Set when program is paused at breakpoint with explicit actions (log message)
        /// to execute command printing, prd rerun and other related actions after program is put into paused state.
        /// </summary>
        private bool delayedBreakPointChecking = false;

        /// <summary>
        /// Flag valid only between SetProgram() and followed Reset().
        /// </summary>
        private bool hasValidProgram = false;

        /// <summary>
        /// Set when a single macrofilter is run while the program defines other worker tasks.
        /// </summary>
        private bool singleWorkerMode;


        /// <summary>
        /// Flag of cancel request processing.
        /// </summary>
        private bool cancelationPending = false;

        /// <summary>
        /// Reasons of the pending pause request.
        /// </summary>
        private PauseReason pauseRequest = PauseReason.None;

        /// <summary>
        /// Exception thrown while handling worker notifications.
        /// </summary>
        private Exception lastHandlingException = null;

        /// <summary>
        /// Started by RunWorkers and StartRerun and restarted at each main yield. Its elapsed time
        /// is added to totalProgramTime at pauses, program end and main rerun steps.
        /// </summary>
        private Clock programStopwatch;

        /// <summary>
        /// Accumulated run time in seconds. GetExecutionStatistics multiplies it by 1000, so 2.5
        /// seconds is reported as 2500 ms. SetProgram and Reset set it back to zero.
        /// </summary>
        private double totalProgramTime;

        public event EventHandler BusyChanged;
        public event ProgramEndedEventHandler ProgramEnded;
        public event ExecutorStepEventHandler Stepped;
        public event MacrofilterEventHandler SteppedOut;
        public event MacrofilterEventHandler SteppedInto;
        public event ProgramExceptionOccuredEventHandler ProgramExceptionOccured;
        public event ExecutorPausedEventHandler ProgramPaused;
        public event MacrofilterEventHandler HMIOutputsSynchronizationPointReached;
        public event MacrofilterEventHandler HMIInputsSynchronizationPointReached;
        public event MacrofilterEventHandler WorkerStateChanged;
        public event MacrofilterEventHandler TrackedWorkerChanged;
        internal event PortsEventHandler SkippedPortsUpdateChanceOccured;
        internal event ItemRerunCompletedEventHandler ItemRerunCompleted;

        /// <summary>
        /// Unset means no active session. SetProgram sets Paused, RunAsync sets Running, StartRerun
        /// sets Rerunning, and OnProgramEnded, Reset and Dispose set Unset again.
        /// </summary>
        public ExecutionState ExecutionState
        {
            get { return state; }
        }

        /// <summary>
        /// True while threads are busy or any session state is set. OnProgramEnded returns early
        /// when this is false, so only the first of several end notifications has any effect.
        /// </summary>
        public bool Active
        {
            get { return this.isBusy || this.state != ExecutionState.Unset; }
        }

        /// <summary>
        /// The setter raises BusyChanged only on a real change, so setting it to false twice
        /// notifies once. RunAsync and StartRerun set it to true; pauses, rerun completion and
        /// program end set it to false.
        /// </summary>
        public bool Busy
        {
            get { return this.isBusy; }
            private set
            {
                if (this.isBusy != value)
                {
                    this.isBusy = value;
                    if (this.BusyChanged != null)
                        this.BusyChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Step out is offered only while paused with a working tracked thread whose current
        /// macrofilter is found and is not a root. An unknown macro name makes FindMacrofilter
        /// return null, which gives false.
        /// </summary>
        public bool CanStepOut
        {
            get
            {
                if (this.state == ExecutionState.Paused && this.trackedThread != null && this.trackedThread.IsWorking)
                {
                    Macrofilter current = program.FindMacrofilter(this.trackedThread.CurrentMacro);
                    return (current != null && !current.IsRoot);
                }
                return false;
            }
        }

        public bool InSingleWorkerMode
        {
            get { return singleWorkerMode; }
        }

        public Macrofilter CurrentStartMacrofilter
        {
            get { return this.startMacrofilter; }
        }

        /// <summary>
        /// Native timings come from the main execution unit only, so worker and HMI units are not
        /// summed in. Without a valid program or main unit those four fields are zero, but
        /// TotalProgramTime is always filled from the managed stopwatch total.
        /// </summary>
        public ProgramExecutionStatistics GetExecutionStatistics()
        {
            ProgramExecutionStatistics result;
            if (hasValidProgram && mainExecutionUnitId >= 0)
            {
                result.TotalNativeTime = ZENLEVIO.Common.Executor.GetTotalNativeTime(mainExecutionUnitId);
                result.TotalItemTime = ZENLEVIO.Common.Executor.GetTotalItemTime(mainExecutionUnitId);
                result.TotalInRunProcessTime = ZENLEVIO.Common.Executor.GetTotalRunProcessTime(mainExecutionUnitId);
                result.TotalExecutorInvokeTime = mainThread.GetTotalExecutorTime();
            }
            else
            {
                result.TotalNativeTime = 0;
                result.TotalItemTime = 0;
                result.TotalInRunProcessTime = 0;
                result.TotalExecutorInvokeTime = 0;
            }
            result.TotalProgramTime = totalProgramTime * 1000; // converstion s => ms
            return result;
        }

        public MacrofilterInstance MacroBreakPoint
        {
            get { return this.macroBreakPoint; }
        }

        public ProgramExecutorInspectionManager ProgramInspections
        {
            get { return this.inspectionsManager; }
        }

        public RunningMode RunningMode
        {
            get { return this.currentRunningMode; }
        }

        public bool CancelationPending
        {
            get { return this.cancelationPending; }
        }

        /// <summary>
        /// Returns an empty string unless a rerun is in progress. The location is taken from the
        /// first rerunning thread in this order: main, HMI pump, then the first rerunning worker in
        /// list order. An empty string is also returned when the location does not resolve to a
        /// filter instance in the current program.
        /// </summary>
        public string GetRerunFilterName()
        {
            if (state != ExecutionState.Rerunning)
                return string.Empty;

            ExecutionRawLocation location = ExecutionRawLocation.Empty;

            if (mainThreadState == ThreadState.ReRunning)
            {
                location = mainThread.LastRerunFilter;
            }
            else if (hmiPumpThreadState == ThreadState.ReRunning)
            {
                location = hmiPumpThread.LastRerunFilter;
            }
            else
            {
                foreach (WorkerTask task in tasks)
                {
                    if (task.State == ThreadState.ReRunning)
                    {
                        location = task.Thread.LastRerunFilter;
                        break;
                    }
                }
            }

            FilterInstance filterInstance = location.FindFilterInstance(this.program);
            if (filterInstance == null)
                return string.Empty;
            else
                return filterInstance.Name;
        }

        /// <summary>
        /// Empty location when no thread is tracked. Otherwise the tracked thread reports its own
        /// current location.
        /// </summary>
        public ExecutionRawLocation GetTrackedWorkerLocation()
        {
            if (this.trackedThread == null)
                return ExecutionRawLocation.Empty;
            else
                return this.trackedThread.GetExecutionLocation();
        }

        /// <summary>
        /// -1 means no main unit exists. GetExecutionStatistics and FindParentExecutionUnit test
        /// for a non-negative value before using it.
        /// </summary>
        private int mainExecutionUnitId = -1;

        private ExecutionState state = ExecutionState.Unset;

        /// <summary>
        /// The timestamp is taken before Executor.Initialize, so only errors logged during
        /// initialization are attached. A result of -2 throws a general exception wrapping those
        /// errors, -1 throws LicenseException, and any other value goes on to the edition check and
        /// thread setup.
        /// </summary>
        public ProgramExecutor(ProgramExecutorThreadNotifications notificationContext)
        {
            DateTime logTimestamp = DateTime.Now;
            this.programStopwatch = new Clock();
            int result = ZENLEVIO.Common.Executor.Initialize();
            if (result == -2)
            {
                string recentError = Log.Instance.GetRecentErrors(logTimestamp);
                Exception innerException = null;
                if (!String.IsNullOrEmpty(recentError))
                    innerException = new Exception(recentError);
                throw new Exception(Translator.Tr("Cannot initialize Executor."), innerException);
            }
            else if (result == -1)
            {
                string recentError = Log.Instance.GetRecentErrors(logTimestamp);
                throw new LicenseException(string.IsNullOrEmpty(recentError) ? Translator.Tr("No valid license found by an executor module.") : Translator.Tr(recentError));
            }
            else
            {
                // Any executor edition other than this constant is refused before any thread is
                // created.
                const int SupportedExecutorEdition = 33;
                if (ZENLEVIO.Common.Executor.GetEdition() != SupportedExecutorEdition)
                    throw new InvalidEditionException("Unsupported executor module");

                // One inspection manager is shared by the main thread, the HMI pump and every
                // worker created later.
                this.inspectionsManager = new ProgramExecutorInspectionManager();

                this.notificationContext = notificationContext;
                // The main and HMI pump threads live for the executor's whole lifetime. SetProgram
                // and Reset only stop, reinitialize or reset them.
                this.mainThread = new ProgramExecutorThread(notificationContext, this.inspectionsManager);
                this.mainThread.WorkerYield += MainWorkerYield;
                this.mainThread.RerunPerformed += MainWorkerRerunPerformed;
                this.mainThread.WorkerStopped += MainWorkerStopped;

                this.hmiPumpThread = new ProgramExecutorThread(notificationContext, this.inspectionsManager);
                this.hmiPumpThread.WorkerYield += HmiPumpWorkerYield;
                this.hmiPumpThread.RerunPerformed += HmiPumpWorkerRerunPerformed;
                this.hmiPumpThread.WorkerStopped += HmiPumpWorkerStopped;
                
                this.tasks = new List<WorkerTask>();
                // Tracking starts on the main flow, so step commands work before any worker is
                // chosen.
                this.trackedThread = this.mainThread;

                // Keeps the inspection visualization mode in step with the setting while a program
                // runs. RunAsync also applies the setting at each start.
                AVSSettings.Instance.Options.ProgramVisualizationChanged += Options_ProgramVisualizationChanged;
            }
        }

        /// <summary>
        /// Tears down the previous session and loads a new one. It returns false after releasing
        /// the native program when any native step fails. On success every thread is initialized
        /// and paused, state is Paused, and hasValidProgram is true. When macroToRun is given it
        /// replaces the program's start macrofilter and no worker tasks are created.
        /// </summary>
        public bool SetProgram(ProgramModel program, Macrofilter macroToRun = null)
        {
            if (program == null)
                throw new ArgumentNullException("program");

            // Threads are stopped before the native program is replaced, so none keeps running
            // against old data.
            this.mainThread.Stop();
            this.mainThreadState = ThreadState.Stopped;

            this.hmiPumpThread.Stop();
            this.hmiPumpThreadState = ThreadState.Stopped;

            foreach (WorkerTask task in tasks)
            {
                task.Thread.Stop();
                task.State = ThreadState.Stopped;
                task.Dispose();
            }
            // Pending notifications are processed while the old tasks are still listed and after
            // their threads were told to stop; only then is the list emptied.
            this.notificationContext.ProcessNotifications();
            this.tasks.Clear();

            program.ResetExecutionState();
            program.ResetMacroInstancesExecutorId();

            // Busy is dropped and the program is marked invalid first, so any early false return
            // leaves RunAsync refusing to start.
            this.Busy = false;
            this.hasValidProgram = false;

            this.lastHandlingException = null;

            this.totalProgramTime = 0;

            this.program = program;
            // An explicit macroToRun becomes the root of the main flow instead of the program's
            // configured start macrofilter.
            this.startMacrofilter = (macroToRun != null ? macroToRun : program.StartMacrofilter);

            this.mainExecutionUnitId = -1;
            this.macroToIterate = null;

            this.delayedBreakPointChecking = false;

            this.hmiEventActive = false;
            this.executionUnitStartMacrofilters = null;

            this.currentBreakPoint = null;
            this.currentBreakPointThread = null;

            this.hmiHandlers.Clear();
            this.hmiEventsQueue.Clear();
            this.nonUpdatedPorts.Clear();

            // The whole model is serialized and handed to the native executor. Either that or
            // InitProcess failing releases the native program and returns false.
            byte[] garmetraData = DataHelper.SerializeGarmetra(program.SaveToGarmetra(null, false));
            if (!ZENLEVIO.Common.Executor.SetProgramData(garmetraData))
            {
                ZENLEVIO.Common.Executor.ReleaseProgram();
                return false;
            }
            if (!ZENLEVIO.Common.Executor.InitProcess())
            {
                ZENLEVIO.Common.Executor.ReleaseProgram();
                return false;
            }

            // assign executor ids
            this.startMacrofilter.StartingInstance.CalculateExecutorId();
            // The main flow gets its execution unit first. A negative id signals failure, and its
            // value also seeds maxExecutionUnitId.
            this.mainExecutionUnitId = ZENLEVIO.Common.Executor.CreateExecutionUnit(this.startMacrofilter.Name);
            if (mainExecutionUnitId < 0)
            {
                ZENLEVIO.Common.Executor.ReleaseProgram();
                return false;
            }
            this.startMacrofilter.StartingInstance.ExecutionUnit = this.mainExecutionUnitId;
            // Tracks the highest unit id so the name lookup array can be sized. Example: main 0,
            // one handler 1 and one worker 2 give an array of length 3.
            int maxExecutionUnitId = this.mainExecutionUnitId;

            // Each event-handler macrofilter with Task structure gets its own event-handling unit
            // and is registered by name. Dictionary.Add throws if two such macrofilters share a
            // name.
            foreach (Macrofilter macro in program.Macrofilters)
            {
                if (macro.UseType == MacroUseType.EventHandler && macro.Structure == MacroStructure.Task)
                {
                    macro.StartingInstance.CalculateExecutorId();
                    int executionUnit = ZENLEVIO.Common.Executor.CreateEventHandlingUnit(macro.Name);
                    if (executionUnit < 0)
                    {
                        ZENLEVIO.Common.Executor.ReleaseProgram();
                        return false;
                    }
                    macro.StartingInstance.ExecutionUnit = executionUnit;
                    hmiHandlers.Add(macro.Name, executionUnit);
                    maxExecutionUnitId = Math.Max(maxExecutionUnitId, executionUnit);
                }
            }

            // Worker tasks are created only for a full program run with the parallel add-on
            // licensed. Each WorkerTask-type, Task-structure macrofilter other than the start one
            // and not disabled gets its own unit.
            if (macroToRun == null)
            {
                if (ZENLEVIO.Common.CLILicenser.IsParallelAddon)
                {
                    foreach (Macrofilter macro in program.AllMacrofilters)
                    {
                        if (macro.UseType == MacroUseType.WorkerTask && macro.Structure == MacroStructure.Task && !ReferenceEquals(macro, startMacrofilter) && !macro.WorkerTaskDisabled)
                        {
                            macro.StartingInstance.CalculateExecutorId();
                            int executionUnit = ZENLEVIO.Common.Executor.CreateExecutionUnit(macro.Name);
                            if (executionUnit < 0)
                            {
                                ZENLEVIO.Common.Executor.ReleaseProgram();
                                return false;
                            }
                            tasks.Add(new WorkerTask(executionUnit, macro.Name, this));
                            macro.StartingInstance.ExecutionUnit = executionUnit;
                            maxExecutionUnitId = Math.Max(maxExecutionUnitId, executionUnit);
                        }
                    }
                }
                this.singleWorkerMode = false;
            }
            else
            {
                // During a single-macro run, workers are not created, and the flag records whether
                // any other WorkerTask macrofilter exists in the program.
                this.singleWorkerMode = program.AllMacrofilters.Any(m => m.UseType == MacroUseType.WorkerTask && !ReferenceEquals(m, macroToRun));
            }

            // create auxiliary array of program start macrofilter names according to their assigned execution unit numbers
            this.executionUnitStartMacrofilters = new string[maxExecutionUnitId + 1];
            this.executionUnitStartMacrofilters[this.mainExecutionUnitId] = startMacrofilter.Name;

            foreach (var kv in this.hmiHandlers)
                this.executionUnitStartMacrofilters[kv.Value] = kv.Key;

            foreach (var task in this.tasks)
                this.executionUnitStartMacrofilters[task.UnitId] = task.StartMacroName;

            // The model is prepared before hasValidProgram becomes true. Only after that are the
            // threads bound to their units.
            program.PrepareForExecution();
            this.hasValidProgram = true;
            
            this.mainThread.Init(this.mainExecutionUnitId, null);
            this.mainThreadState = ThreadState.Paused;

            // The pump is bound to all handler units but left paused. RunHmiEventProcessing starts
            // it only when an event is dequeued. With no handlers it is reset, and its state stays
            // Stopped from the teardown above.
            if (this.hmiHandlers.Count > 0)
            {
                // note that this worker task is left unstarted until event handling is requested by GUI 
                this.hmiPumpThread.Init(-1, this.hmiHandlers.Values.ToArray());
                this.hmiPumpThreadState = ThreadState.Paused;
            }
            else
            {
                this.hmiPumpThread.Reset();
            }

            foreach (var task in this.tasks)
            {
                task.Init();
            }

            // Tracking returns to the main flow for the new program, and listeners are told even
            // if it was already main.
            this.trackedThread = this.mainThread;
            OnTrackedWorkerChanged();

            Log.Instance.WriteMessage(TallaRo.LogLevel.Info, "[" + startMacrofilter.Name + "] " + Translator.Tr("Program initialized."));
            // Paused here means loaded and ready. RunAsync refuses an Unset state, so it depends
            // on this value.
            this.state = ExecutionState.Paused;
            return true;
        }

        /// <summary>
        /// Replaces the whole list and rebuilds the inspection breakpoints from it. Inspection
        /// points left with nothing to do are then dropped.
        /// </summary>
        public void SetBreakPoints(IEnumerable<ProgramBreakPoint> items)
        {
            this.breakPoints.Clear();
            this.breakPoints.AddRange(items);

            inspectionsManager.RemoveAllBreakpoints();
            foreach (var breakPoint in breakPoints)
            {
                inspectionsManager.AddBreakpoint(breakPoint.BreakPointLocation);
            }
            inspectionsManager.RemoveEmptyInspectionPoints();
        }

        /// <summary>
        /// Refuses null and an entry already present according to List.Contains equality. Returns
        /// true only when the breakpoint was added.
        /// </summary>
        public bool AddBreakPoint(ProgramBreakPoint p)
        {
            if (p == null || this.breakPoints.Contains(p))
                return false;
            this.breakPoints.Add(p);

            inspectionsManager.AddBreakpoint(p.BreakPointLocation);
            return true;
        }

        /// <summary>
        /// Returns false for null or an entry that is not listed. The inspection breakpoint is kept
        /// while another listed breakpoint shares the same location class, because several program
        /// breakpoints can map to one inspection point.
        /// </summary>
        public bool RemoveBreakPoint(ProgramBreakPoint p)
        {
            if (p == null)
                return false;

            if (!this.breakPoints.Remove(p))
                return false;

            // The program breakpoint is an aggregate from one or more inspection breakpoints.
            // Since there's no locational identificator for this purpose we need to check existence of item in this column first.
            if (!this.breakPoints.Any(i => i.BreakPointLocation.ClassEquals(p.BreakPointLocation)))
            {
                // If not any more, we may safely remove corresupnding inspection breakpoint
                inspectionsManager.RemoveBreakpoint(p.BreakPointLocation);
            }
            return true;
        }

        /// <summary>
        /// Queued pairs wait for UpdatePostponedPorts, which runs at the next main yield or main
        /// rerun step.
        /// </summary>
        internal void AddNonUpdatedPort(InstancedPort port, DataPreviewDocument document)
        {
            this.nonUpdatedPorts.Add(new PortPreviewPair() { Port = port, Document = document });
        }

        /// <summary>
        /// The live set is passed in the event args and cleared once the handlers return. A handler
        /// that keeps the previews after the call must copy them.
        /// </summary>
        private void UpdatePostponedPorts()
        {
            if (this.nonUpdatedPorts.Count == 0)
                return;

            if (this.SkippedPortsUpdateChanceOccured != null)
                this.SkippedPortsUpdateChanceOccured(this, new PortsEventArgs() { Previews = this.nonUpdatedPorts });
            this.nonUpdatedPorts.Clear();
        }

        /// <summary>
        /// Only STEP and ASSERTION yields can hit a breakpoint; any other status, an empty list or
        /// a null thread returns null. HasMoreIterations is passed so a breakpoint can distinguish
        /// an instance that will iterate again.
        /// </summary>
        private ProgramBreakPoint MatchBreakpoint(ProgramExecutorThread thread)
        {
            if (this.breakPoints.Count == 0 || thread == null)
                return null;

            switch (thread.LastRunResult.Status)
            {
                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_STEP:
                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ASSERTION:
                    ExecutionRawLocation location = thread.GetExecutionLocation();
                    bool activeInstance = thread.HasMoreIterations();
                    // match worker task to breakpoints if any
                    foreach (ProgramBreakPoint br in breakPoints)
                    {
                        if (br.Reached(location, activeInstance))
                        {
                            return br;
                        }
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Asks every thread in Running to pause and returns true only when none was running.
        /// Example: main Running and a worker Paused makes it request a main pause and return
        /// false. When main later yields with the pause pending, its handler marks it Paused and
        /// the repeated call returns true, which triggers OnProgramPaused.
        /// </summary>
        private bool CheckAndRequestAllTasksPaused()
        {
            bool result = false;

            if (mainThreadState == ThreadState.Running)
            {
                this.mainThread.RequestPause();
                result = true;
            }

            if (this.hmiPumpThreadState == ThreadState.Running)
            {
                this.hmiPumpThread.RequestPause();
                result = true;
            }

            for (int i = 0; i < this.tasks.Count; ++i)
            {
                if (this.tasks[i].State == ThreadState.Running)
                {
                    this.tasks[i].Thread.RequestPause();
                    result = true;
                }
            }

            return !result;
        }

        /// <summary>
        /// True only when the main thread, the HMI pump and every worker are all Stopped. The stop
        /// callbacks end the program only at that point.
        /// </summary>
        private bool CheckAllTasksStopped()
        {
            if (mainThreadState != ThreadState.Stopped)
                return false;
            if (this.hmiPumpThreadState != ThreadState.Stopped)
                return false;

            for (int i = 0; i < this.tasks.Count; ++i)
            {
                if (this.tasks[i].State != ThreadState.Stopped)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Interprets one yield of a thread. It returns false when the thread reports PROCESS_END
        /// or an unknown status, meaning its flow has finished. For every other status it returns
        /// true after ORing pause reasons and noting a breakpoint hit. The call stack is refreshed
        /// only for the tracked thread.
        /// </summary>
        private bool ProcessWorkerYield(ProgramExecutorThread thread)
        {
            if (ReferenceEquals(this.trackedThread, thread))
                CallStack.Update(thread.GetExecutionLocation().ToModelLocation(program));

            ZENLEVIO.Common.Executor.RunProcessStatus status = thread.LastRunResult;
            switch (status.Status)
            {
                // A rethrown error was already logged where it first occurred, so only fresh
                // errors are logged and may request an error pause. On the tracked thread a
                // finished iteration switches to PauseAlways, so the next yield also counts as
                // iteration complete.
                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ERROR:

                    if (!status.IsErrorRethrow)
                    {
                        LogExecutionError(thread.LastError);
                        if (AVSSettings.Instance.Options.BreakAfterError)
                            pauseRequest |= PauseReason.Error;
                    }

                    if (ReferenceEquals(thread, this.trackedThread) && CheckIterationComplete(thread, true))
                    {
                        if (currentRunningMode != RunningMode.PauseAlways)
                        {
                            currentRunningMode = RunningMode.PauseAlways;
                            inspectionsManager.SetCurrentBreakMode(InspectionBreakMode.Always, null);
                        }
                    }

                    break;
                // Assertions are always logged. With break-on-assertion on, they request an error
                // pause. Otherwise the error is cleared so the flow continues with the next item,
                // and the step is still reported.
                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ASSERTION:

                    LogExecutionError(thread.LastError);
                    if (ReferenceEquals(thread, this.trackedThread) && CheckIterationComplete(thread))
                        pauseRequest |= PauseReason.IterationComplete;
                    if (AVSSettings.Instance.Options.BreakOnAssertionFailed)
                        pauseRequest |= PauseReason.Error;
                    else
                    {
                        // let program proceed to the next graph item
                        thread.ResetLastError();
                    }
                    OnStep(thread);

                    break;

                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_STEP:

                    if (ReferenceEquals(thread, this.trackedThread) && CheckIterationComplete(thread))
                        pauseRequest |= PauseReason.IterationComplete;

                    OnStep(thread);
                    break;

                // Step-into and step-out notifications concern only the tracked thread; other
                // threads ignore them.
                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_STEP_INTO:

                    // Component Step-Into hit
                    if (!ReferenceEquals(thread, this.trackedThread))
                        break;
                    OnStepInto(thread);
                    break;

                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_STEP_OUT:

                    if (!ReferenceEquals(thread, this.trackedThread))
                        break;
                    OnStepOut(thread);

                    break;

                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_NONE:
                    break;

                // PROCESS_END and any unlisted status skip the warning and breakpoint checks
                // below.
                case ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_END:
                default:
                    return false;
            }

            // Warnings pause only when the matching option is on. OnProgramPaused then decides
            // which thread's warning gets focus.
            if (status.WarningOccured)
            {
                if (AVSSettings.Instance.Options.BreakAfterWarning)
                    pauseRequest |= PauseReason.Warning;
            }

            // The first thread to hit a breakpoint keeps it, unless a later hit has explicit
            // actions and the stored one has none. Example: thread A hits a plain breakpoint and
            // then thread B hits one with a log action, so B's breakpoint and thread are stored.
            ProgramBreakPoint brk = MatchBreakpoint(thread);
            if (brk != null)
            {
                pauseRequest |= PauseReason.Breakpoint;
                if (currentBreakPoint == null || (brk.HasExplicitActions && !currentBreakPoint.HasExplicitActions))
                {
                    currentBreakPoint = brk;
                    currentBreakPointThread = thread;
                }
            }

            return true;
        }

        /// <summary>
        /// Ignored during cancellation. Otherwise it adds the time since the last yield, flushes
        /// postponed ports and interprets the yield. A finished flow cancels the program as an
        /// error or a normal end; with no pause pending the thread keeps running; otherwise main is
        /// marked Paused and the program pauses once no thread is still running. Any exception is
        /// stored and cancels as an execution error.
        /// </summary>
        private void MainWorkerYield()
        {
            if (this.cancelationPending)
                return;

            this.totalProgramTime += this.programStopwatch.Restart();
            try
            {
                UpdatePostponedPorts();

                bool result = ProcessWorkerYield(this.mainThread);
                if (!result)
                {
                    this.Cancel(this.mainThread.FinishedOnError ? StopReason.ExecutionError : StopReason.ProgramEnd);
                    return;
                }

                if (this.pauseRequest == PauseReason.None)
                {
                    mainThread.Run();
                }
                else
                {
                    this.mainThreadState = ThreadState.Paused;
                    OnWorkerStateChanged(this.startMacrofilter.Name);
                    if (CheckAndRequestAllTasksPaused())
                        this.OnProgramPaused();
                }

            }
            catch (Exception ex)
            {
                this.lastHandlingException = ex;
                this.Cancel(StopReason.ExecutionError);
            }
        }

        /// <summary>
        /// Same pattern for the HMI pump. A finished handler clears hmiEventActive. If the user was
        /// following the pump, tracking returns to main, and a UserRequest pause is added when main
        /// is paused or the mode is not Run, so control stops at the main flow. Without a pause the
        /// current event continues, or the next queued event is taken.
        /// </summary>
        private void HmiPumpWorkerYield()
        {
            if (this.cancelationPending)
                return;

            try
            {
                bool result = ProcessWorkerYield(this.hmiPumpThread);
                if (!result)
                {
                    this.hmiEventActive = false;
                    if (this.hmiPumpThread.FinishedOnError)
                    {
                        this.Cancel(StopReason.ExecutionError);
                        return;
                    }
                    
                    // Switch busy state back to main program execution
                    if (ReferenceEquals(this.trackedThread, this.hmiPumpThread))
                    {
                        this.trackedThread = mainThread;
                        OnTrackedWorkerChanged();
                        if (this.mainThreadState == ThreadState.Paused || currentRunningMode != Execution.RunningMode.Run)
                        {
                            if (this.pauseRequest == PauseReason.None)
                                this.pauseRequest = PauseReason.UserRequest;
                        }
                    }
                }

                if (this.pauseRequest == PauseReason.None)
                {
                    if (this.hmiEventActive)
                    {
                        this.hmiPumpThread.Run();
                    }
                    else
                    {
                        // RunHmiEventProcessing returns early unless the pump is in Paused, so the
                        // state is set first to let the next queued event start.
                        this.hmiPumpThreadState = ThreadState.Paused;
                        RunHmiEventProcessing();
                    }
                }
                else
                {
                    this.hmiPumpThreadState = ThreadState.Paused;
                    if (CheckAndRequestAllTasksPaused())
                        this.OnProgramPaused();
                }

            }
            catch (Exception ex)
            {
                this.lastHandlingException = ex;
                this.Cancel(StopReason.ExecutionError);
            }
        }

        /// <summary>
        /// Same pattern for a worker. A finished worker with no error is told to stop;
        /// WorkerTaskStopped later marks it Stopped. If it was tracked, tracking returns to main
        /// and an IterationComplete pause is added when main is paused or the mode is not Run.
        /// </summary>
        private void WorkerTaskYield(WorkerTask task)
        {
            if (this.cancelationPending)
                return;

            try
            {
                bool result = ProcessWorkerYield(task.Thread);
                if (!result)
                {
                    if (task.Thread.FinishedOnError)
                    {
                        this.Cancel(StopReason.ExecutionError);
                        return;
                    }

                    // Switch busy state back to main program execution
                    if (ReferenceEquals(this.trackedThread, task.Thread))
                    {
                        this.trackedThread = mainThread;
                        OnTrackedWorkerChanged();
                        if (this.mainThreadState == ThreadState.Paused || currentRunningMode != Execution.RunningMode.Run)
                        {
                            this.pauseRequest |= PauseReason.IterationComplete;
                        }
                    }

                    task.Thread.RequestStop();
                    return;
                }

                if (this.pauseRequest == PauseReason.None)
                {
                    task.Thread.Run();
                }
                else
                {
                    task.State = ThreadState.Paused;
                    OnWorkerStateChanged(task.StartMacroName);
                    if (CheckAndRequestAllTasksPaused())
                        this.OnProgramPaused();
                }

            }
            catch (Exception ex)
            {
                this.lastHandlingException = ex;
                this.Cancel(StopReason.ExecutionError);
            }
        }

        /// <summary>
        /// The main flow stopping does not end the program while the HMI pump or any worker is
        /// still not Stopped.
        /// </summary>
        private void MainWorkerStopped()
        {
            this.mainThreadState = ThreadState.Stopped;
            OnWorkerStateChanged(this.startMacrofilter.Name);
            if (this.CheckAllTasksStopped())
                this.OnProgramEnded();
        }

        /// <summary>
        /// The pump reports no WorkerStateChanged because GetWorkerState does not list HMI
        /// handlers.
        /// </summary>
        private void HmiPumpWorkerStopped()
        {
            this.hmiPumpThreadState = ThreadState.Stopped;
            if (this.CheckAllTasksStopped())
                this.OnProgramEnded();
        }

        /// <summary>
        /// When other threads remain, a pending pause may have been waiting for this worker alone.
        /// The check is repeated here, but only while running and not cancelling, so the program
        /// pauses once no thread is still running.
        /// </summary>
        private void WorkerTaskStopped(WorkerTask task)
        {
            task.State = ThreadState.Stopped;
            OnWorkerStateChanged(task.StartMacroName);
            if (this.CheckAllTasksStopped())
                this.OnProgramEnded();
            else if (pauseRequest != PauseReason.None && !cancelationPending && state == ExecutionState.Running && this.CheckAndRequestAllTasksPaused())
                this.OnProgramPaused();
        }

        /// <summary>
        /// Resolves a handler name to the unit registered by SetProgram. It throws for a name that
        /// was not registered, including any name before a program is loaded.
        /// </summary>
        public int InitHMIEventHandler(string handlerName)
        {
            int execUnit;
            if (!hmiHandlers.TryGetValue(handlerName, out execUnit))
                throw new InvalidOperationException(String.Format("HMI event handling macrofilter \"{0}\" does not exist.", handlerName));
            return execUnit;
        }

        /// <summary>
        /// Events are dropped with no session, an idle pump or a pending cancellation. Otherwise
        /// they are always queued, and processed at once only in Run mode. In other modes they wait
        /// until RunWorkers or a pump yield calls RunHmiEventProcessing.
        /// </summary>
        public void ProcessHMIEvent(HMIEventItem item)
        {
            if (this.state == ExecutionState.Unset || this.hmiPumpThread == null || !this.hmiPumpThread.IsWorking)
                return; // Ignore event if there's no program and running executor session.
            
            if (this.cancelationPending)
                return; // Ignore event if program cancelation is in progress.

            // Note that the event is queued no matter of program execution state to prevent memory leaks.
            this.hmiEventsQueue.Push(item);
            if (this.currentRunningMode == RunningMode.Run)
                RunHmiEventProcessing();
        }

        /// <summary>
        /// Starts or resumes the pump. It returns without effect unless the program is running, not
        /// cancelling, has no pending pause, and has a working pump in Paused. With no event in
        /// progress it pops the next one and returns when the queue is empty. It rebinds the pump
        /// to that handler's unit and passes the arguments; if either step fails it throws. An
        /// event already in progress is simply resumed.
        /// </summary>
        private void RunHmiEventProcessing()
        {
            // Event handling is suspended if program is already working or paused or if there's a pending pause request.            
            if (this.state != ExecutionState.Running || this.cancelationPending || this.hmiPumpThreadState != ThreadState.Paused || 
                this.pauseRequest != PauseReason.None || hmiPumpThread == null || !hmiPumpThread.IsWorking)
            {
                return;
            }

            if (!this.hmiEventActive)
            {
                // Attempt to switch to another HMI event from pending queue
                HMIEventItem targetEvent = this.hmiEventsQueue.Pop();
                if (targetEvent == null)
                    return; // No more events to process

                // Actual switching of event handling macrofilter and argument passing occurs here.
                if (!hmiPumpThread.ReInit(targetEvent.HandlerId) || !targetEvent.Source.InitExecutionUnit(targetEvent.Args))
                    throw new InvalidOperationException("Unable to setup HMI event handling execution unit.");
                this.hmiEventActive = true;
            }

            this.hmiPumpThread.Run();
            this.hmiPumpThreadState = ThreadState.Running;
        }

        /// <summary>
        /// Marks the session invalid and releases the whole native executor, not only the program.
        /// </summary>
        public void Dispose()
        {
            this.state = ExecutionState.Unset;
            this.hasValidProgram = false;

            ZENLEVIO.Common.Executor.Release();

            mainThread.Dispose();
        }

        /// <summary>
        /// Clears everything tied to the loaded program and releases it natively. Unlike SetProgram
        /// it also removes all breakpoints and inspections, so they must be set again after the
        /// next load. Worker tasks are disposed; the main and HMI pump threads are only reset and
        /// stay usable.
        /// </summary>
        public void Reset()
        {
            this.state = ExecutionState.Unset;
            this.hasValidProgram = false;
            this.singleWorkerMode = false;

            ZENLEVIO.Common.Executor.ReleaseProgram();
            
            this.hmiHandlers.Clear();
            this.hmiEventsQueue.Clear();
            this.nonUpdatedPorts.Clear();
            this.breakPoints.Clear();
            inspectionsManager.Clear();
            
            this.program = null;
            this.startMacrofilter = null;
            this.mainExecutionUnitId = -1;

            this.macroBreakPoint = null;
            this.macroToIterate = null;

            this.currentBreakPoint = null;
            this.currentBreakPointThread = null;

            this.hmiEventActive = false;
            
            this.pauseRequest = PauseReason.None;
            this.pendingStopReason = StopReason.None;

            this.lastHandlingException = null;

            this.totalProgramTime = 0;
            mainThread.Reset();
            hmiPumpThread.Reset();
            foreach (WorkerTask task in tasks)
            {
                task.Dispose();
            }
            tasks.Clear();
        }

        /// <summary>
        /// Chooses the macrofilter instance that marks where the next pause may happen. Run,
        /// IterateProgram and IterateBack, or any mode without a working active thread, use the
        /// start macrofilter's first instance. IterateMacro uses the explicit instance when one is
        /// set. Other modes use the instance whose ExecutorId equals the thread's current instance
        /// index, and StepOut moves to its parent.
        /// </summary>
        private MacrofilterInstance SelectMacrofilterBrakepoint(RunningMode mode, ProgramExecutorThread activeThread)
        {
            if (!hasValidProgram || program == null || startMacrofilter == null)
                return null;

            switch (mode)
            {
                case RunningMode.Run:
                case RunningMode.IterateProgram:
                case RunningMode.IterateBack:
                    return startMacrofilter.FirstInstance();
                default:
                    if (this.state == ExecutionState.Unset || activeThread == null || !activeThread.IsWorking)
                        return startMacrofilter.FirstInstance();
                    break;
            }

            if (mode == RunningMode.IterateMacro && macroToIterate != null)
                return macroToIterate;

            MacrofilterInstance runsUntil = null;

            string parentName = activeThread.CurrentMacro;
            if (!String.IsNullOrEmpty(parentName))
            {
                Macrofilter parent = program.FindMacrofilter(parentName);
                if (parent != null)
                {
                    int macroInstanceIndex = activeThread.CurrentMacroInstance;
                    if (macroInstanceIndex >= 0)
                        runsUntil = parent.Instances.FirstOrDefault(i => i.ExecutorId == macroInstanceIndex);
                }
            }

            if (runsUntil != null && mode == RunningMode.StepOut)
            {
                runsUntil = runsUntil.ParentInstance;
                // Instances inside a locked module are skipped upward unless they are starting
                // instances, so stepping out never stops inside a locked module. If nothing is
                // left, the start macrofilter's starting instance is used.
                while (runsUntil != null && (runsUntil.Macrofilter.ParentModule.IsLocked && !runsUntil.IsStartingInstance))
                    runsUntil = runsUntil.ParentInstance;
            }

            if (runsUntil == null)
                runsUntil = startMacrofilter.StartingInstance;

            return runsUntil;
        }

        /// <summary>
        /// Finds the next item the tracked thread would run, used to detect a step into a locked
        /// macrofilter. Scanning starts after the last executed index, e.g. LastInstanceIndex 4
        /// starts at 5; a result below zero means not executing. Comment blocks, invalid or
        /// disabled items, and diagnostic items when diagnostics mode is off are skipped.
        /// </summary>
        private FilterInstance GetNextExecutionInstance(ProgramExecutorThread thread)
        {
            int executorIndex = thread.LastInstanceIndex + 1;
            if (executorIndex < 0)
                return null; // not executing

            MacrofilterVariant variant;
            Macrofilter macro;

            // find currently executed variant
            if (String.IsNullOrEmpty(thread.CurrentMacro))
            {
                // With no current macro name, the first variant of the start macrofilter is
                // assumed.
                variant = startMacrofilter.Variants[0]; // Executed, but outside Macro enter boundary
                macro = startMacrofilter;
            }
            else
            {
                macro = program.FindMacrofilter(thread.CurrentMacro);
                if (macro == null)
                    return null;
                variant = macro.FindVariant(thread.CurrentMacroVariant);
                if (variant == null)
                    return null;
            }

            // Only indices below the variant's outputs index are scanned, so null is returned once
            // only the outputs remain.
            int maxIndices = ExecutorMapping.GetMacrofilterOutputsIndex(variant);

            while (executorIndex < maxIndices)
            {
                FilterInstance nextInstance = ExecutorMapping.GetInstanceFromIndex(executorIndex++, variant, macro);
                if (nextInstance == null)
                    continue;

                if (nextInstance.FilterType.FilterKind == FilterKind.CommentBlock)
                    continue;

                ConnectionMode mode = nextInstance.InstanceMode;
                if (!mode.IsValid || mode.IsDisabled)
                    continue;

                if (mode.IsDiagnostic && !AVSSettings.Instance.Options.ExecutionInDiagnosticsMode)
                    continue;

                return nextInstance;
            }
            return null;
        }

        /// <summary>
        /// Run mode, or no tracked thread, resumes main, every paused worker and the HMI pump
        /// together. Any stepping mode resumes only the tracked thread, so other workers stay
        /// paused while one is stepped. A tracked worker that is gone or stopped falls back to
        /// main, and tracking moves there.
        /// </summary>
        private void RunWorkers()
        {
            if (this.cancelationPending)
                return;

            this.programStopwatch.Start();
            if (this.currentRunningMode == RunningMode.Run || this.trackedThread == null)
            {
                this.mainThread.Run();
                this.mainThreadState = ThreadState.Running;
                foreach (WorkerTask task in tasks)
                {
                    if (task.State == ThreadState.Paused)
                    {
                        task.Thread.Run();
                        task.State = ThreadState.Running;
                    }
                }
                RunHmiEventProcessing();
                OnWorkerStateChanged(null);
            }
            else if (this.trackedThread == this.mainThread)
            {
                this.mainThread.Run();
                this.mainThreadState = ThreadState.Running;
                OnWorkerStateChanged(this.startMacrofilter.Name);
            }
            else if (this.trackedThread == this.hmiPumpThread)
            {
                RunHmiEventProcessing();
            }
            else
            {
                WorkerTask task = tasks.Find(t => t.Thread == trackedThread);
                if (task != null && task.State != ThreadState.Stopped)
                {
                    task.Thread.Run();
                    task.State = ThreadState.Running;
                    OnWorkerStateChanged(task.StartMacroName);
                }
                else
                {
                    this.trackedThread = mainThread;
                    OnTrackedWorkerChanged();
                    this.mainThread.Run();
                    this.mainThreadState = ThreadState.Running;
                    OnWorkerStateChanged(this.startMacrofilter.Name);
                }
            }
        }

        /// <summary>
        /// Allowed only while paused. Main is matched by the start macrofilter's name. A worker is
        /// chosen only if it is Paused; a matching worker in any other state ends the search with
        /// false. The HMI pump is chosen when a handler is active and paused and its unit's start
        /// name matches. Returns true even when the choice does not change.
        /// </summary>
        public bool SetTrackedWorker(string workerName)
        {
            if (this.state != ExecutionState.Paused)
                return false;

            ProgramExecutorThread newTrackedThread = null;
            if (startMacrofilter.Name == workerName)
            {
                newTrackedThread = mainThread;
            }
            else
            {
                foreach (WorkerTask task in this.tasks)
                {
                    if (task.StartMacroName == workerName)
                    {
                        if (task.State != ThreadState.Paused)
                            break;
                        newTrackedThread = task.Thread;
                        break;
                    }
                }

                if (newTrackedThread == null && this.hmiEventActive && hmiPumpThread.IsWorking && this.hmiPumpThreadState == ThreadState.Paused &&
                    GetThreadStartMacrofilterName(this.hmiPumpThread) == workerName)
                {
                    newTrackedThread = this.hmiPumpThread;
                }
            }

            if (newTrackedThread == null)
                return false;

            if (!ReferenceEquals(newTrackedThread, this.trackedThread) && newTrackedThread != null)
            {
                this.trackedThread = newTrackedThread;
                CallStack.Update(trackedThread.GetExecutionLocation().ToModelLocation(program));
                OnTrackedWorkerChanged();
            }

            return true;
        }

        /// <summary>
        /// Only a non-ghost instance whose starting macrofilter is a root can select a worker. The
        /// name of that root then picks the thread.
        /// </summary>
        public bool SetTrackedWorker(MacrofilterInstance childInstance)
        {
            if (this.state != ExecutionState.Paused || childInstance == null || childInstance.IsGhostInstance)
                return false;

            Macrofilter materializedStartMacrofilter = childInstance.StartingMacrofilter;
            if (materializedStartMacrofilter == null || !materializedStartMacrofilter.IsRoot)
                return false;

            return SetTrackedWorker(materializedStartMacrofilter.Name);
        }

        /// <summary>
        /// Starts or resumes execution in the given mode and returns false when refused. The mode
        /// may first be adjusted for the tracked thread. Inspections and native options are
        /// configured from it, pause and cancel state is cleared, and RunWorkers resumes the
        /// threads.
        /// </summary>
        public bool RunAsync(RunningMode mode)
        {
            // A busy executor or a missing program cancels with an error, logs a fatal message and
            // returns false.
            if (this.Busy || !this.hasValidProgram)
            {
                this.Cancel(StopReason.ExecutionError);
                Log.Instance.WriteMessage(TallaRo.LogLevel.Fatal, Translator.Tr("Couldn't start program."));
                return false;
            }
            
            // Unset means no loaded session. OnProgramEnded sets that state, so after a program
            // ends SetProgram must be called again before running.
            if (this.state == ExecutionState.Unset)
            {
                this.Cancel(StopReason.ExecutionError);
                throw new Exception("Uninitialized executor!");
            }

            if (this.trackedThread == null)
            {
                this.trackedThread = mainThread;
                OnTrackedWorkerChanged();
            }

            // A breakpoint with explicit actions that coincided with another pause is checked
            // again here, before anything runs. If it still matches, the program pauses on it at
            // once and returns without resuming threads.
            if (delayedBreakPointChecking)
            {
                delayedBreakPointChecking = false;
                if (state == ExecutionState.Paused && this.currentBreakPointThread != null)
                {
                    ProgramBreakPoint delayedBreakPoint = MatchBreakpoint(this.currentBreakPointThread);
                    if (delayedBreakPoint != null)
                    {
                        currentBreakPoint = delayedBreakPoint;
                        pauseRequest = PauseReason.Breakpoint;
                        OnProgramPaused();
                        return true;
                    }
                }
            }

            if (trackedThread.IsWorking)
            {
                #region Step Into, Step Over special cases processing (Expert program/Worker Task entry invokation)

                // When locked modules exist: stepping inside a locked macrofilter becomes a step
                // out, and stepping into a next item that is a locked macrofilter becomes a step
                // over. Either way the user does not enter locked content.
                if (mode == RunningMode.StepInto || mode == RunningMode.StepOver)
                {
                    // Expert program entry invokation
                    if (program.Modules.Any(m => m.IsLocked))
                    {
                        Macrofilter macro = program.FindMacrofilter(this.trackedThread.CurrentMacro);
                        if (macro != null && macro.ParentModule.IsLocked)
                            mode = RunningMode.StepOut;
                        else if (mode == RunningMode.StepInto)
                        {
                            FilterInstance instance = GetNextExecutionInstance(trackedThread);
                            Macrofilter nextMacro = instance != null ? instance.FilterType as Macrofilter : null;
                            if (nextMacro != null && nextMacro.ParentModule.IsLocked)
                                mode = RunningMode.StepOver;
                        }
                    }
                }

                // Stepping out of an unknown, root or start macrofilter has no parent to stop in,
                // so it becomes a step over.
                if (mode == RunningMode.StepOut)
                {
                    Macrofilter current = program.FindMacrofilter(this.trackedThread.CurrentMacro);
                    if (current == null || current.IsRoot || current.IsStart)
                        mode = RunningMode.StepOver;
                }

                // A step over whose last item was a plain FILTER is run as a step into.
                // CheckIterationComplete then ends the step on the next active item instead of
                // requiring the same macro instance.
                if (mode == RunningMode.StepOver)
                {
                    if (trackedThread.LastItemType == ZENLEVIO.Common.Executor.ItemType.FILTER)
                        mode = RunningMode.StepInto;
                }
            
                #endregion
            }

            this.currentRunningMode = mode;
            this.macroBreakPoint = SelectMacrofilterBrakepoint(mode, this.trackedThread);

            // Inspection break mode follows the running mode. Run never breaks, program iteration
            // breaks each iteration, a step with a target macro breaks on that macro's iterations,
            // and step into breaks always.
            if (mode == RunningMode.Run)
            {
                inspectionsManager.SetCurrentBreakMode(InspectionBreakMode.Never);
            }
            else if (mode == RunningMode.IterateProgram || mode == RunningMode.IterateBack)
            {
                inspectionsManager.SetCurrentBreakMode(InspectionBreakMode.EveryIteration);
            }
            else if (macroBreakPoint != null && mode != RunningMode.StepInto)
            {
                inspectionsManager.SetCurrentBreakMode(InspectionBreakMode.EveryIteration, macroBreakPoint.MacrofilterClass.Name);
            }
            else
            {
                inspectionsManager.SetCurrentBreakMode(InspectionBreakMode.Always);
            }

            inspectionsManager.SetVisualizationMode(AVSSettings.Instance.Options.ProgramVisualization);

            // Pause, cancel and breakpoint state from the previous run is cleared before the state
            // becomes Running. Otherwise a stale pause reason would stop the first yield.
            this.pendingStopReason = StopReason.None;
            this.currentBreakPoint = null;
            this.currentBreakPointThread = null;
            this.cancelationPending = false;
            this.pauseRequest = PauseReason.None;

            this.state = ExecutionState.Running;
            this.Busy = true;

            // Diagnostics, assertion throwing and visualization data are pushed to the native
            // executor on every start, so option changes take effect on the next run.
            ZENLEVIO.Common.Executor.SetDiagnosticMode(AVSSettings.Instance.Options.ExecutionInDiagnosticsMode);
            ZENLEVIO.Common.Executor.SetAssertionErrorThrowingMode(AVSSettings.Instance.Options.BreakOnAssertionFailed);
            ZENLEVIO.Common.Executor.SetGenerateDataForVisualization(AVSSettings.Instance.Options.ProgramVisualization != ProgramVisualizationMode.DisableVisualization);

            RunWorkers();
            return true;
        }

        /// <summary>
        /// With no session it only arms IterateProgram mode, and only if the mode is Run, and
        /// returns true without running. Otherwise it behaves like RunAsync(IterateProgram).
        /// </summary>
        public bool IterateProgram()
        {
            if (this.state == ExecutionState.Unset)
            {
                // Immediately stop program and set "iterate program" mode without running
                if (this.currentRunningMode == RunningMode.Run)
                {
                    this.currentRunningMode = RunningMode.IterateProgram;
                    this.macroBreakPoint = SelectMacrofilterBrakepoint(RunningMode.IterateProgram, this.trackedThread);
                    inspectionsManager.SetCurrentBreakMode(InspectionBreakMode.EveryIteration);
                }
                return true;
            }
            return RunAsync(RunningMode.IterateProgram);
        }

        /// <summary>
        /// The instance is stored before running so SelectMacrofilterBrakepoint returns it. If it
        /// cannot become the tracked worker, tracking stays on the current thread.
        /// </summary>
        public bool IterateMacroAsync(MacrofilterInstance macro)
        {
            this.macroToIterate = macro;
            SetTrackedWorker(macro);
            return RunAsync(RunningMode.IterateMacro);
        }

        /// <summary>
        /// Blocking stop: it requests a stop on every thread, cancels running filters natively,
        /// joins all threads and processes pending notifications. If no thread accepted the
        /// request, or the executor is still Busy afterwards, every state is forced to Stopped and
        /// the end is reported here. cancelationPending stays true until the next RunAsync, so
        /// later yields are ignored.
        /// </summary>
        public void Cancel(StopReason reason)
        {
            this.pendingStopReason = reason;
            this.cancelationPending = true;

            bool requestStarted = false;

            if (this.mainThread.RequestStop())
                requestStarted = true;
            if (this.hmiPumpThread.RequestStop())
                requestStarted = true;
            foreach (WorkerTask task in tasks)
            {
                if (task.Thread.RequestStop())
                    requestStarted = true;
            }

            ZENLEVIO.Common.Executor.SetFiltersCancellation();

            this.mainThread.Join();
            this.hmiPumpThread.Join();
            foreach (WorkerTask task in this.tasks)
            {
                task.Thread.Join();
            }
            this.notificationContext.ProcessNotifications();
            
            if (!requestStarted || this.Busy)
            {
                this.mainThreadState = ThreadState.Stopped;
                this.hmiPumpThreadState = ThreadState.Stopped;
                foreach (WorkerTask task in this.tasks)
                {
                    task.State = ThreadState.Stopped;
                }
                this.OnProgramEnded();
            }
        }

        /// <summary>
        /// Non-blocking stop. It is ignored without a session or while a cancellation is already
        /// pending. The end is reported later by the stop callbacks once every thread is Stopped.
        /// </summary>
        public void StopAsync(StopReason reason)
        {
            if (this.state == ExecutionState.Unset || this.cancelationPending)
                return;

            this.pendingStopReason = reason;
            this.cancelationPending = true;

            this.mainThread.RequestStop();
            this.hmiPumpThread.RequestStop();
            foreach (WorkerTask task in tasks)
            {
                task.Thread.RequestStop();
            }

            ZENLEVIO.Common.Executor.SetFiltersCancellation();
        }

        /// <summary>
        /// Only a busy executor can be paused. If no thread is in Running, the pause is reported
        /// immediately; otherwise it is reported from the yield that leaves the last thread paused.
        /// </summary>
        public void PauseAsync()
        {
            if (this.Busy)
            {
                this.pauseRequest |= PauseReason.UserRequest;
                if (this.CheckAndRequestAllTasksPaused())
                    this.OnProgramPaused();
            }
        }

        /// <summary>
        /// With no session, forward running is allowed. While paused during reversed enumeration,
        /// it is allowed only at a task breakpoint of the main thread.
        /// </summary>
        public bool IsForwardRunningAllowed()
        {
            if (this.state == ExecutionState.Unset)
                return true;
            if (this.state != ExecutionState.Paused)
                return false;
            if (ZENLEVIO.Common.Executor.IsReversedEnumerationDirection())
                return this.mainThread.LastRunResult.IsAtTaskBreakPoint;
            else
                return true;
        }

        /// <summary>
        /// Reverse enumeration needs a pause on the main thread with its last enumeration
        /// unfinished. It is allowed if enumeration is already reversed; otherwise main must be at
        /// a task breakpoint and program analysis must accept the current macro instance.
        /// </summary>
        public bool IsReverseEnumerationAllowed()
        {
            if (this.state != ExecutionState.Paused)
                return false;
            if (!ReferenceEquals(this.trackedThread, this.mainThread))
                return false;
            if (ZENLEVIO.Common.Executor.IsLastEnumerationFinished(this.mainThread.ExecutionUnitId))
                return false;
            if (ZENLEVIO.Common.Executor.IsReversedEnumerationDirection())
                return true;
            if (!this.mainThread.LastRunResult.IsAtTaskBreakPoint)
                return false;
            return ProgramAnalysis.ProgramMetadataAnalysis.CheckReverseEnumerationAllowed(this.program.FindMacrofilterInstance(this.mainThread.CurrentMacro, this.mainThread.CurrentMacroInstance));
        }

        /// <summary>
        /// Does nothing unless a tracked thread is working.
        /// </summary>
        public void UpdateCallStack()
        {
            if (this.trackedThread != null && this.trackedThread.IsWorking)
                CallStack.Update(this.trackedThread.GetExecutionLocation().ToModelLocation(program));
        }

        private WorkerExecutionState ThreadStateToWorkerState(ThreadState state)
        {
            switch (state)
            {
                case ThreadState.Running:
                case ThreadState.ReRunning: 
                    return WorkerExecutionState.Running;

                case ThreadState.Paused:
                    return WorkerExecutionState.Paused;

                case ThreadState.Stopped:
                    return WorkerExecutionState.Stopped;

                default:
                    return WorkerExecutionState.None;
            }
        }

        /// <summary>
        /// Looks up the start name by the thread's execution unit id. A negative or out-of-range
        /// id, such as the -1 the HMI pump is initialized with, returns null.
        /// </summary>
        private string GetThreadStartMacrofilterName(ProgramExecutorThread thread)
        {
            if (thread == null || this.executionUnitStartMacrofilters == null)
                return null;

            int uid = thread.ExecutionUnitId;
            if (uid >= 0 && uid < this.executionUnitStartMacrofilters.Length)
                return this.executionUnitStartMacrofilters[uid];

            return null;
        }

        public string GetTrackedWorkerName()
        {
            return GetThreadStartMacrofilterName(this.trackedThread);
        }

        /// <summary>
        /// Reports the main flow and worker tasks only. HMI handlers and unknown names give None.
        /// </summary>
        public WorkerExecutionState GetWorkerState(string startMacroName)
        {
            if (startMacroName == startMacrofilter.Name)
            {
                return ThreadStateToWorkerState(mainThreadState);
            }

            if (this.tasks != null)
            {
                foreach (WorkerTask task in this.tasks)
                {
                    if (task.StartMacroName == startMacroName)
                    {
                        return ThreadStateToWorkerState(task.State);
                    }
                }
            }

            return WorkerExecutionState.None;
        }

        public string GetCurrentHMIHandlerName()
        {
            if (!this.hmiEventActive || this.hmiPumpThread == null || !this.hmiPumpThread.IsWorking)
                return null;

            return GetThreadStartMacrofilterName(this.hmiPumpThread);
        }

        /// <summary>
        /// OUTPUTS items signal that outputs are ready, and macro breakpoints signal that inputs
        /// may be set. Any exception from a handler is wrapped with the macro name and origin. It
        /// then propagates through OnStep to the calling yield handler, which cancels the program
        /// as an execution error.
        /// </summary>
        private void SynchronizeHMI(ProgramExecutorThread thread)
        {
            try
            {
                if (thread.LastItemType == ZENLEVIO.Common.Executor.ItemType.OUTPUTS && HMIOutputsSynchronizationPointReached != null)
                    // Outputs are assumed to be ready now
                    HMIOutputsSynchronizationPointReached(this, new MacrofilterEventArgs(thread.CurrentMacro, thread.CurrentMacroVariant, thread.CurrentMacroInstance));
                if (thread.IsAtMacroBreakpoint && HMIInputsSynchronizationPointReached != null)
                    // Inputs are assumed to be set at this point
                    HMIInputsSynchronizationPointReached(this, new MacrofilterEventArgs(thread.CurrentMacro, thread.CurrentMacroVariant, thread.CurrentMacroInstance));
            }
            catch (Exception ex)
            {
                throw new HMISynchronizationException(string.Format(Translator.Tr("Error while synchronizing HMI in {0}: {1} (at {2}.{3})"), thread.CurrentMacro, ex.Message, ex.TargetSite.DeclaringType.Name, ex.TargetSite.Name), ex);
            }
        }

        /// <summary>
        /// UNKNOWN item types never count. In the thread's start macrofilter, a step ends on an
        /// active FILTER item or at the macro breakpoint; in nested macrofilters any active item
        /// ends it.
        /// </summary>
        private bool HasSteppedOverActiveItem(ProgramExecutorThread thread)
        {
            if (thread.LastItemType == ZENLEVIO.Common.Executor.ItemType.UNKNOWN)
                return false;
            if (thread.CurrentMacro == GetThreadStartMacrofilterName(thread))
                return (thread.GetLastItemStatus() == ZENLEVIO.Common.Executor.ItemStatus.ACTIVE && 
                    thread.LastItemType == ZENLEVIO.Common.Executor.ItemType.FILTER) || thread.IsAtMacroBreakpoint;
            else
                return thread.GetLastItemStatus() == ZENLEVIO.Common.Executor.ItemStatus.ACTIVE;
        }

        /// <summary>
        /// Decides whether the tracked thread reached the end of the current step. Example for
        /// StepOver with a target instance of macro M with ExecutorId 3: true only when the thread
        /// is in M instance 3 and has stepped over an active item, or ignoreLastItemState is set
        /// after an error.
        /// </summary>
        private bool CheckIterationComplete(ProgramExecutorThread thread, bool ignoreLastItemState = false)
        {
            switch (currentRunningMode)
            {
                case RunningMode.Run:
                    return false;

                case RunningMode.PauseAlways:
                    return true;

                case RunningMode.IterateMacro:
                    // IterateMacro, StepOut and StepOver compare against macroBreakPoint, which
                    // RunAsync sets through SelectMacrofilterBrakepoint before the threads resume.
                    return thread.IsAtMacroBreakpoint && thread.CurrentMacro == this.macroBreakPoint.MacrofilterClass.Name && 
                        thread.CurrentMacroInstance == this.macroBreakPoint.ExecutorId;

                case RunningMode.IterateProgram:
                    return thread.LastRunResult.IsProgramIterationFinished;

                case RunningMode.IterateBack:
                    return thread.LastRunResult.IsAtTaskBreakPoint;

                case RunningMode.StepOut:
                    return thread.CurrentMacro == this.macroBreakPoint.MacrofilterClass.Name && 
                        thread.CurrentMacroInstance == this.macroBreakPoint.ExecutorId;

                case RunningMode.StepInto:
                    return ignoreLastItemState || HasSteppedOverActiveItem(thread);

                case RunningMode.StepOver:
                    return thread.CurrentMacro == this.macroBreakPoint.MacrofilterClass.Name && 
                        thread.CurrentMacroInstance == this.macroBreakPoint.ExecutorId &&
                        (ignoreLastItemState || HasSteppedOverActiveItem(thread));

                default:
                    return false;
            }
        }

        /// <summary>
        /// HMI synchronization runs before listeners are told, and it runs even with no Stepped
        /// subscriber. The event args mark whether the step came from the main thread.
        /// </summary>
        private void OnStep(ProgramExecutorThread thread)
        {
            SynchronizeHMI(thread);
            if (Stepped != null)
            {
                ZENLEVIO.Common.Executor.RunProcessStatus status = thread.LastRunResult;
                Stepped(this, new ExecutorStepEventArgs(thread.GetExecutionLocation(), status.IsAtTaskBreakPoint,
                    status.IsProgramIterationFinished, status.WarningOccured, ReferenceEquals(thread, this.mainThread)));
            }
        }

        private void OnStepInto(ProgramExecutorThread thread)
        {
            if (SteppedInto != null)
                SteppedInto(this, new MacrofilterEventArgs(thread.CurrentMacro, thread.CurrentMacroVariant, thread.CurrentMacroInstance));
        }

        private void OnStepOut(ProgramExecutorThread thread)
        {
            if (SteppedOut != null)
                SteppedOut(this, new MacrofilterEventArgs(thread.CurrentMacro, thread.CurrentMacroVariant, thread.CurrentMacroInstance));
        }

        /// <summary>
        /// A null name tells listeners that several workers changed together, as after RunWorkers
        /// in Run mode or StartRerun.
        /// </summary>
        private void OnWorkerStateChanged(string startMacroName)
        {
            if (WorkerStateChanged != null)
                WorkerStateChanged(this, new MacrofilterEventArgs(startMacroName, -1, -1));
        }

        private void OnTrackedWorkerChanged()
        {
            if (TrackedWorkerChanged != null)
                TrackedWorkerChanged(this, new MacrofilterEventArgs(GetTrackedWorkerName(), -1, -1));
        }

        /// <summary>
        /// Reports a pause once no thread is still running. Error reasons are handled first, then
        /// breakpoint and warning reasons pick the thread to focus, tracking moves there, the call
        /// stack is refreshed and ProgramPaused is raised. Without errors, breakpoints or warnings,
        /// focus stays on the tracked thread, or on main if none is tracked.
        /// </summary>
        private void OnProgramPaused()
        {
            // analyzing reason
            this.totalProgramTime += this.programStopwatch.Time;
            
            ProgramExecutorThread pauseThread = this.trackedThread;
            uint threadId = 0;
            
            if ((this.pauseRequest & PauseReason.Error) != 0)
            {
                // Error is cleared before asking the user, so only other reasons remain when the
                // Continue check below runs.
                this.pauseRequest &= ~PauseReason.Error;
                ExecutionErrorMessageBoxResult result = ExecutionErrorMessageBoxResult.Default;

                // Each thread with a stored error is reported in turn: main, then the pump, then
                // workers. Assertion errors are cleared after reporting, and Abort cancels at
                // once. Focus moves to each reported thread that has not stopped, so the last such
                // thread wins.
                if (this.mainThread.LastError != null)
                {
                    result = this.OnProgramExceptionOccured(this.mainThread, false);
                    var status = this.mainThread.LastRunResult;
                    if (status.Status == ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ASSERTION)
                        this.mainThread.ResetLastError();
                    if (result == ExecutionErrorMessageBoxResult.Abort)
                    {
                        this.Cancel(StopReason.UserErrorAbort);
                        return;
                    }
                    pauseThread = this.mainThread;
                }

                if (this.hmiPumpThread.LastError != null)
                {
                    result = this.OnProgramExceptionOccured(this.hmiPumpThread, false);
                    var status = this.hmiPumpThread.LastRunResult;
                    if (status.Status == ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ASSERTION)
                        this.hmiPumpThread.ResetLastError();
                    if (result == ExecutionErrorMessageBoxResult.Abort)
                    {
                        this.Cancel(StopReason.UserErrorAbort);
                        return;
                    }
                    if (this.hmiPumpThreadState != ThreadState.Stopped)
                        pauseThread = this.hmiPumpThread;
                }

                foreach (WorkerTask task in this.tasks)
                {
                    if (task.Thread.LastError != null)
                    {
                        result = this.OnProgramExceptionOccured(task.Thread, false);
                        var status = task.Thread.LastRunResult;
                        if (status.Status == ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ASSERTION)
                            task.Thread.ResetLastError();
                        if (result == ExecutionErrorMessageBoxResult.Abort)
                        {
                            this.Cancel(StopReason.UserErrorAbort);
                            return;
                        }
                        if (task.State != ThreadState.Stopped)
                            pauseThread = task.Thread;
                    }
                }

                // Choosing Continue resumes all workers, but only when no other pause reason
                // remains and the state is still Running. Error is the only reason cleared above.
                if (result == ExecutionErrorMessageBoxResult.Continue && this.pauseRequest == PauseReason.None && state == ExecutionState.Running) // ignore non-halting exceptions and proceed
                {
                    RunWorkers();
                    return;
                }
            }

            // From here the pause is final. The executor stops being busy before focus is chosen
            // and listeners are told.
            this.state = ExecutionState.Paused;
            this.Busy = false;

            // A breakpoint takes focus when it is the only remaining reason or comes with a user
            // pause. With other reasons, a breakpoint with explicit actions is deferred to the
            // next RunAsync, and a plain one is dropped.
            if ((this.pauseRequest & PauseReason.Breakpoint) != 0)
            {
                // breakpoints
                if (currentBreakPoint != null && currentBreakPointThread != null)
                {
                    pauseRequest &= ~PauseReason.Breakpoint;
                    if (this.pauseRequest == PauseReason.None || this.pauseRequest == PauseReason.UserRequest)
                    {
                        pauseThread = currentBreakPointThread;
                    }
                    else if (currentBreakPoint.HasExplicitActions)
                    {
                        this.delayedBreakPointChecking = true;
                    }
                    else
                    {
                        currentBreakPoint = null;
                        currentBreakPointThread = null;
                    }
                }
            }
        
            // Warning focus goes to main if its last result warned, otherwise to the HMI pump,
            // otherwise to the first non-stopped worker that warned. Only in this path is a thread
            // id passed with the pause.
            if ((this.pauseRequest & PauseReason.Warning) != 0)
            {
                ZENLEVIO.Common.Executor.RunProcessStatus status = this.mainThread.LastRunResult;
                // focus warning
                if (status.WarningOccured)
                {
                    pauseThread = this.mainThread;
                    threadId = this.mainThread.ThreadId;
                }
                else
                {
                    bool hmiWarning = false;
                    if (this.hmiPumpThreadState != ThreadState.Stopped)
                    {
                        status = this.hmiPumpThread.LastRunResult;
                        if (status.WarningOccured)
                        {
                            pauseThread = this.hmiPumpThread;
                            threadId = this.hmiPumpThread.ThreadId;
                            hmiWarning = true;
                        }
                    }

                    if (!hmiWarning)
                    {
                        foreach (WorkerTask task in this.tasks)
                        {
                            if (task.State != ThreadState.Stopped)
                            {
                                status = task.Thread.LastRunResult;
                                if (status.WarningOccured)
                                {
                                    pauseThread = task.Thread;
                                    threadId = task.Thread.ThreadId;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (pauseThread == null)
                pauseThread = this.mainThread;

            if (!ReferenceEquals(pauseThread, this.trackedThread))
            {
                this.trackedThread = pauseThread;
                OnTrackedWorkerChanged();
            }

            ExecutionRawLocation reason = this.trackedThread.GetExecutionLocation();
            // The breakpoint is reported only when the focused thread is the one that hit it and
            // it was not deferred.
            ProgramBreakPoint currentBreakPointTmp = this.delayedBreakPointChecking ? null : (ReferenceEquals(this.trackedThread, this.currentBreakPointThread) ? this.currentBreakPoint : null);
            
            CallStack.Update(reason.ToModelLocation(this.program));
            if (this.ProgramPaused != null)
                this.ProgramPaused(this, new ExecutorPausedEventArgs(reason, currentBreakPointTmp, threadId));
        }

        /// <summary>
        /// Runs once per session because of the Active guard. It stops native filters, adds the
        /// last elapsed time, sets Unset and logs the stop. Any explicit error stop, any thread
        /// finishing on error or a stored handling exception marks the end as failed; only
        /// UserAbort marks it aborted. Per-thread and handling errors are reported afterwards
        /// unless the user stopped or aborted, and the stored exception is then cleared.
        /// </summary>
        private void OnProgramEnded()
        {
            if (!this.Active)
                return;

            ZENLEVIO.Common.Executor.StopFilters();
            ZENLEVIO.Common.Executor.ProgramExecutionStopped();

            totalProgramTime += programStopwatch.Time;

            this.state = ExecutionState.Unset;
            this.Busy = false;

            Log.Instance.WriteMessage(TallaRo.LogLevel.Info, "[" + startMacrofilter.Name + "] " + Translator.Tr("Program execution stopped."));

            if (this.ProgramEnded != null)
            {
                bool finishedOnError = this.pendingStopReason == StopReason.ExecutionError || this.pendingStopReason == StopReason.UserErrorAbort ||    
                    this.mainThread.FinishedOnError || this.hmiPumpThread.FinishedOnError || this.lastHandlingException != null;

                bool aborted = this.pendingStopReason == StopReason.UserAbort;

                foreach (WorkerTask task in tasks)
                {
                    if (task.Thread.FinishedOnError)
                        finishedOnError = true;
                }

                this.ProgramEnded(this, new ProgramEndedEventArgs(finishedOnError, aborted));
            }

            if (this.pendingStopReason != StopReason.UserStop && this.pendingStopReason != StopReason.UserErrorAbort && this.pendingStopReason != StopReason.UserAbort)
            {
                if (this.mainThread.FinishedOnError)
                    this.OnProgramExceptionOccured(this.mainThread, true);
                if (this.hmiPumpThread.FinishedOnError)
                    this.OnProgramExceptionOccured(this.hmiPumpThread, true);
                foreach (WorkerTask task in tasks)
                {
                    if (task.Thread.FinishedOnError)
                        this.OnProgramExceptionOccured(task.Thread, true);
                }

                if (this.lastHandlingException != null)
                {
                    LogExecutionError(this.lastHandlingException);
                    this.OnProgramExceptionOccured(this.lastHandlingException, true);
                    this.lastHandlingException = null;
                }
            }
        }

        /// <summary>
        /// Null is ignored. Errors with an executor location are mapped onto the model. A filter in
        /// a non-browsable macrofilter logs only its module, other filters log their instance index
        /// and section. Locations in Inputs, Outputs or a block log that element, except variants
        /// labelled as rethrowing error handlers, which log nothing. Other errors log their message
        /// only.
        /// </summary>
        private void LogExecutionError(Exception error)
        {
            if (error == null)
                return;
            ExecutorProcessException procError = error as ExecutorProcessException;
            if (procError != null)
            {
                ExecutionModelLocation exloc = procError.Location.ToModelLocation(program);
                FilterInstance fil = exloc.GetFilterInstance();
                if (fil != null)
                {
                    if (!fil.ParentMacro.IsBrowsable)
                        Log.Instance.WriteMessage(TallaRo.LogLevel.Fatal, Translator.Tr("Error in execution of encrypted module in {0}", fil.ParentModule.Name), new ConsoleSelectionObject(fil.ParentModule, SelectionType.Complex));
                    else
                        Log.Instance.WriteMessage(TallaRo.LogLevel.Fatal, Translator.Tr("Error in execution of instance #{0} in {1}", fil.FindInstanceIndex(), fil.ParentSection.ShortLocationDescription), new ConsoleSelectionObject(fil, SelectionType.Complex));
                }
                else if (exloc.MacrofilterVariant != null)
                {
                    if (!MacrofilterVariant.IsErrorHandlerRethrowing(exloc.MacrofilterVariant.Label))
                    {
                        string msg;
                        ModelElementHost host = exloc.GetElementHost();
                        if (host.Type == ProgramElementType.MacrofilterInputs)
                            msg = string.Format("Error in execution of Inputs in {0}", exloc.MacrofilterVariant.Name);
                        else if (host.Type == ProgramElementType.MacrofilterOutputs)
                            msg = string.Format("Error in execution of Outputs in {0}", exloc.MacrofilterVariant.Name);
                        else
                            msg = string.Format("Error in execution of block {0}", exloc.MacrofilterVariant.Name);
                        Log.Instance.WriteMessage(TallaRo.LogLevel.Fatal, msg, new ConsoleSelectionObject(exloc.MacrofilterVariant, SelectionType.Complex));
                    }
                }
                else
                {
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Fatal, error.Message);
                }
            }
            else
            {
                Log.Instance.WriteMessage(TallaRo.LogLevel.Fatal, error.Message);
            }
        }

        /// <summary>
        /// Returns what a subscriber set in ExecuteAfterError, or Default with none. All
        /// subscribers share one args object, so the last write wins.
        /// </summary>
        private ExecutionErrorMessageBoxResult OnProgramExceptionOccured(Exception exception, bool isProgramEnded, uint threadId = 0)
        {
            if (this.ProgramExceptionOccured != null)
            {
                ProgramExceptionOccuredEventArgs args = new ProgramExceptionOccuredEventArgs(exception, isProgramEnded, threadId);
                this.ProgramExceptionOccured(this, args);
                return args.ExecuteAfterError;
            }
            return ExecutionErrorMessageBoxResult.Default;
        }

        private ExecutionErrorMessageBoxResult OnProgramExceptionOccured(ProgramExecutorThread thread, bool isProgramEnded)
        {
            return OnProgramExceptionOccured(thread.LastError, isProgramEnded, thread.ThreadId);
        }

        private void Options_ProgramVisualizationChanged(object sender, EventArgs e)
        {
            if (this.inspectionsManager!= null)
                this.inspectionsManager.SetVisualizationMode(AVSSettings.Instance.Options.ProgramVisualization);
        }

        /// <summary>
        /// Maps an instance to the execution unit and thread running its starting macrofilter.
        /// Ghost instances, unregistered handlers, stopped workers, unknown use types and a missing
        /// main unit all return null.
        /// </summary>
        private Tuple<int, ProgramExecutorThread> FindParentExecutionUnit(MacrofilterInstance instance)
        {

            if (instance == null || instance.IsGhostInstance)
                return null;

            Macrofilter materialized = instance.StartingMacrofilter;
            if (materialized == null)
                return null;

            if (ReferenceEquals(materialized, startMacrofilter) && mainExecutionUnitId >= 0)
            {
                return Tuple.Create<int, ProgramExecutorThread>(mainExecutionUnitId, mainThread);
            }
            else if (materialized.UseType == MacroUseType.EventHandler)
            {
                int eventHandlerExecutionUnit;
                if (this.hmiHandlers != null && this.hmiHandlers.TryGetValue(materialized.Name, out eventHandlerExecutionUnit) && eventHandlerExecutionUnit >= 0)
                    return Tuple.Create<int, ProgramExecutorThread>(eventHandlerExecutionUnit, hmiPumpThread);
            }
            else if (materialized.UseType == MacroUseType.WorkerTask)
            {
                foreach (WorkerTask task in tasks)
                {
                    if (task.StartMacroName == materialized.Name)
                    {
                        if (task.State == ThreadState.Stopped || task.UnitId < 0)
                            return null;
                        return Tuple.Create<int, ProgramExecutorThread>(task.UnitId, task.Thread);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The edited instance's unit gets an action carrying the instance only while paused or
        /// rerunning. Every other unit that runs the same macrofilter gets one action without it.
        /// Example: macrofilter M used once in main and twice in worker W queues one action on main
        /// and one on W. When paused with any action queued, the rerun starts at once.
        /// </summary>
        private void EnqueueChangeAction(MacrofilterInstance mainInstance, IRerunElementCreator action)
        {
            // Find execution unit of changed filter instance
            var mainThreadData = FindParentExecutionUnit(mainInstance);
            if (mainThreadData != null)
            {
                var isPaused = this.state == ExecutionState.Paused || this.state == ExecutionState.Rerunning;
                mainThreadData.Item2.AddRerunAction(action.Create(mainThreadData.Item1, isPaused ? mainInstance : null));
            }
            
            // Find execution unit of all other filter instances that the changed value affects:
            // all other references to the edited macrofilter
            List<int> instanceExecutionUnits = null;
            foreach (MacrofilterInstance altInstance in mainInstance.MacrofilterClass.Instances)
            {
                if (altInstance == null || altInstance.IsGhostInstance || ReferenceEquals(altInstance, mainInstance))
                    continue;
                var altData = FindParentExecutionUnit(altInstance);
                if (altData == null)
                    continue;
                if (mainThreadData != null && mainThreadData.Item1 == altData.Item1)
                    continue; // filter on main execution thread, which is already enqueued
                if (instanceExecutionUnits == null)
                    instanceExecutionUnits = new List<int>();
                else if (instanceExecutionUnits.Contains(altData.Item1))
                    continue; // Execution unit already contains reference to this filter, add only once
                instanceExecutionUnits.Add(altData.Item1);
                altData.Item2.AddRerunAction(action.Create(altData.Item1, null));
            }

            if (state == ExecutionState.Paused && (mainThreadData != null || instanceExecutionUnits != null))
                this.StartRerun();
        }

        /// <summary>
        /// Argument errors throw. An inactive or cancelling session, or no valid program, returns
        /// false and queues nothing.
        /// </summary>
        public bool EnqueueInputChange(FilterInstanceInput input, MacrofilterInstance macrofilterInstance)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (macrofilterInstance == null)
                throw new ArgumentNullException("macrofilterInstance");
            if (input.ParentMacro != macrofilterInstance.MacrofilterClass)
                throw new ArgumentException("Invalid macrofilter instance specified for input change action.");
            if (this.state == ExecutionState.Unset || this.cancelationPending || !this.hasValidProgram)
                return false;

            this.EnqueueChangeAction(macrofilterInstance, new InputRerunElementCreator(input, AVSSettings.Instance.Options.GlobalRerunEnabled));
            return true;
        }

        public bool EnqueueProperyOutput(FilterInstanceOutput output, MacrofilterInstance macrofilterInstance)
        {
            if (output == null)
                throw new ArgumentNullException("output");
            if (macrofilterInstance == null)
                throw new ArgumentNullException("macrofilterInstance");
            if (output.ParentMacro != macrofilterInstance.MacrofilterClass)
                throw new ArgumentException("Invalid macrofilter instance specified for output property add action.");
            if (this.state == ExecutionState.Unset || this.cancelationPending || !this.hasValidProgram)
                return false;

            // Same checks as input changes, but queues creation of a new output property using the
            // notification context.
            this.EnqueueChangeAction(macrofilterInstance, new NewPropertyRerunElementCreator(output, notificationContext));
            return true;
        }

        /// <summary>
        /// Returns false after cancelling and reporting when the element failed. That covers a
        /// stored rerun error, a native PROCESS_ERROR wrapped with the filter name when its
        /// location resolves, or an exception from an ItemRerunCompleted handler. Returns true
        /// after a successful notification.
        /// </summary>
        private bool OnElementRerunPerformed(BaseRerunableElement element, uint threadId)
        {
            if (element.LastRerunError != null)
            {
                this.Cancel(StopReason.ExecutionError);
                LogExecutionError(element.LastRerunError);
                OnProgramExceptionOccured(element.LastRerunError, true, threadId);
                return false;
            }
            if (element.LastRerunStatus == ZENLEVIO.Common.Executor.ProcessStatus.PROCESS_ERROR)
            {
                Exception e;
                FilterInstance fi = null;
                if (element.LastRerunFilter != null && program != null)
                    fi = element.LastRerunFilter.Location.FindFilterInstance(program);
                if (fi != null)
                    e = new ExecutorProcessException(string.Format("{0} {1}", Translator.Tr("Executor thrown an exception while rerunning filter"), fi.Name), element.LastRerunFilter.Location);
                else
                    e = new Exception("Failed to perform filter rerun operation");

                this.Cancel(StopReason.ExecutionError);
                LogExecutionError(e);
                OnProgramExceptionOccured(e, true, threadId);
                return false;
            }
            try 
            {
                ItemRerunCompleted?.Invoke(this, new ItemRerunCompletedEventArgs(element.ParentMacro, element.LastRerunFilter?.Location ?? ExecutionRawLocation.Empty, 
                    element.LastRerunStatus, element.IsFinished));
            }
            catch (Exception ex)
            {
                var t = new Exception(string.Format("{0} {1}", Translator.Tr("Error while performing program state update after filter rerun."), ex.Message + Environment.NewLine + ex.StackTrace), ex);
                this.Cancel(StopReason.ExecutionError);
                LogExecutionError(t);
                OnProgramExceptionOccured(t, true, threadId);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only a paused, idle executor can rerun. Each thread whose DoRerun starts work becomes
        /// ReRunning, and stopped workers are skipped. If none started, state stays Paused and
        /// false is returned.
        /// </summary>
        private bool StartRerun()
        {
            if (this.Busy || this.state != ExecutionState.Paused)
                return false;

            bool start = false;
            if (this.mainThread.DoRerun())
            {
                this.mainThreadState = ThreadState.ReRunning;
                start = true;
            }
            if (this.hmiPumpThread.DoRerun())
            {
                this.hmiPumpThreadState = ThreadState.ReRunning;
                start = true;
            }

            foreach (WorkerTask task in tasks)
            {
                if (task.State != ThreadState.Stopped && task.Thread.DoRerun())
                {
                    task.State = ThreadState.ReRunning;
                    start = true;
                }
            }

            if (start)
            {
                this.state = ExecutionState.Rerunning;
                this.Busy = true;
                OnWorkerStateChanged(null);
                programStopwatch.Start();
            }

            return start;
        }

        /// <summary>
        /// True once no thread is still ReRunning. The rerun-performed callbacks use it to return
        /// the executor to Paused.
        /// </summary>
        private bool CheckAllTaskRerunFinished()
        {
            if (this.mainThreadState == ThreadState.ReRunning)
                return false;
            if (this.hmiPumpThreadState == ThreadState.ReRunning)
                return false;
            for (int i = 0; i < tasks.Count; i++)
            {
                if (tasks[i].State == ThreadState.ReRunning)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only the main rerun path accounts elapsed time and flushes postponed ports. After each
        /// element it chains to the next queued action; when none is left, main returns to Paused,
        /// and the executor does too once every thread has finished.
        /// </summary>
        private void MainWorkerRerunPerformed()
        {
            totalProgramTime += programStopwatch.Time;
            programStopwatch.Start();
            BaseRerunableElement current = mainThread.CurrentRerunElement;
            if (current != null)
            {
                if (!OnElementRerunPerformed(current, mainThread.ThreadId))
                    return;
                
                UpdatePostponedPorts();
            }
            // Chaining stops once the executor has left Rerunning, for example after a cancel
            // ended the session.
            if (this.state != ExecutionState.Rerunning)
                return;

            if (!mainThread.DoRerun())
            {
                mainThreadState = ThreadState.Paused;
                OnWorkerStateChanged(this.startMacrofilter.Name);
                if (CheckAllTaskRerunFinished())
                {
                    this.state = ExecutionState.Paused;
                    this.Busy = false;
                }
            }
        }

        private void HmiPumpWorkerRerunPerformed()
        {
            BaseRerunableElement current = this.hmiPumpThread.CurrentRerunElement;
            // A failed element has already cancelled the program, so no further rerun is chained.
            if (current != null && !OnElementRerunPerformed(current, this.hmiPumpThread.ThreadId))
                return;
            if (this.state != ExecutionState.Rerunning)
                return;

            if (!this.hmiPumpThread.DoRerun())
            {
                this.hmiPumpThreadState = ThreadState.Paused;
                if (CheckAllTaskRerunFinished())
                {
                    this.state = ExecutionState.Paused;
                    this.Busy = false;
                }
            }
        }

        private void WorkerTaskRerunPerformed(WorkerTask task)
        {
            BaseRerunableElement current = task.Thread.CurrentRerunElement;
            // Worker reruns follow the same chaining as main, without time accounting or port
            // flushing.
            if (current != null && !OnElementRerunPerformed(current, task.Thread.ThreadId))
                return;
            if (this.state != ExecutionState.Rerunning)
                return;

            if (!task.Thread.DoRerun())
            {
                task.State = ThreadState.Paused;
                OnWorkerStateChanged(task.StartMacroName);
                if (CheckAllTaskRerunFinished())
                {
                    this.state = ExecutionState.Paused;
                    this.Busy = false;
                }
            }
        }
    }
}
