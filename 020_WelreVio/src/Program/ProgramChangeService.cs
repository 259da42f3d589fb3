/*
 * Relays edits of the program model to subscribers as events, records undo actions in an optional
 * undo engine, and batches the macrofilters touched by an edit into a single ProgramAffected and
 * ProgramChanged pair. Model code calls the internal On... methods; most of them return at once
 * while suspended, otherwise record an undo action, raise their specific event, and then mark the
 * owning macrofilter or the whole program as affected. Nested BeginTransaction and EndTransaction
 * calls are counted, and the collected macrofilters are flushed only when the outermost
 * transaction ends; outside a transaction each marking flushes at once. Suspend and Resume keep a
 * separate counter and are forwarded to the undo engine. The undo engine's own BeginUndo and
 * EndUndo are mapped onto a transaction, so everything changed while undoing is reported in one
 * batch.
 */
namespace WelreVio.Program
{
    using ZENLEVIO.Common;
    using WelreVio.UndoEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WelreVio.Expressions;
    using WelreVio.Repository;

    /// <summary>
    /// Notifier about all changes made in program model.
    /// Note: In this class there are events without args: ie TransactionBegan, TransactionEnded.
    /// These events are only notifications for GUI. State of the program, eg saved or not, execution
    /// time cannot be changed when receiving this notification.
    /// </summary>
    public class ProgramChangeService
    {
        /// <summary>
        /// Nesting depth of open change transactions. Zero means no transaction, and
        /// IsInTransaction is true for any positive value. BeginTransaction resets it to 1 whenever
        /// it is zero or below. EndTransaction never lets it go below zero.
        /// </summary>
        private int changeTransactionCounter;
        /// <summary>
        /// Nesting depth of Suspend calls. Both Suspend and Resume clamp it at zero, so the count
        /// never goes negative.
        /// </summary>
        private int suspendCounter;
        /// <summary>
        /// Optional. While it is null, no undo actions are recorded and transaction and suspend
        /// calls are not forwarded. It is assigned only through the UndoEngine property, which also
        /// wires up its BeginUndo and EndUndo events.
        /// </summary>
        private UndoEngine undoEngine;
        /// <summary>
        /// The owning model. It is placed in the arguments of every ProgramAffected and
        /// ProgramChanged event raised here.
        /// </summary>
        private ProgramModel parentProgram;
        /// <summary>
        /// Macrofilters touched since the last flush. AddAffectedMacro checks Contains before
        /// adding, so each macrofilter appears at most once. The list is emptied after every flush,
        /// when an outermost transaction begins, and by CancelAllTransactions.
        /// </summary>
        private List<Macrofilter> affectedMacrofilters = new List<Macrofilter>();

        /// <summary>
        /// Only stores the owner. The undo engine is attached later through the UndoEngine
        /// property, so until then no undo actions are recorded.
        /// </summary>
        public ProgramChangeService(ProgramModel parentProgram)
        {
            this.parentProgram = parentProgram;
        }

        #region Transaction events

        /// <summary>
        /// Occurs when transaction on program model's started.
        /// </summary>
        public event Action TransactionBegan;
        
        /// <summary>
        /// Occurs when transaction on program model's ended.
        /// </summary>
        public event Action TransactionEnded;
        
        /// <summary>
        /// Occurs when program state changes.
        /// </summary>
        public event ProgramChangeEventHandler ProgramChanged;
        
        /// <summary>
        /// Occurs after instance of filter has been added to macrofilter.
        /// </summary>
        public event FilterInstanceEventHandler InstanceAdded;

        /// <summary>
        /// Occurs after instance of macrofilter has been added to other macrofilter.
        /// </summary>
        public event MacrofilterInstanceEventHandler MacrofilterInstanceAdded;

        /// <summary>
        /// Occurs when instance of filter's properties have been changed.
        /// </summary>
        public event FilterInstanceEventHandler InstanceChanged;

        /// <summary>
        /// Occurs after filter instance filtr has been changed.
        /// </summary>
        public event FilterInstanceEventHandler FilterTypeChanged;

        /// <summary>
        /// Occurs after switching filter instance IsManuallyDisabled state.
        /// </summary>
        public event FilterInstanceEventHandler FilterInstanceIsManuallyDisabledChanged;

        /// <summary>
        /// Occurs before instance of filter has been removed from macrofilter.
        /// </summary>
        public event FilterInstanceEventHandler BeforeInstanceRemoved;

        /// <summary>
        /// Occurs after instance of filter has been removed from macrofilter.
        /// </summary>
        public event FilterInstanceEventHandler InstanceRemoved;

        /// <summary>
        /// Occurs before instance of macrofilter has been removed from other macrofilter.
        /// </summary>
        public event MacrofilterInstanceEventHandler BeforeMacrofilterInstanceRemoved;

        /// <summary>
        /// Occurs after instance of macrofilter has been removed from other macrofilter.
        /// </summary>
        public event MacrofilterInstanceEventHandler MacrofilterInstanceRemoved;

        /// <summary>
        /// Occurs when some property of specified port has been changed.
        /// </summary>
        public event EventHandler<AttributeEventArgs> FilterInstancePortAttributeChanged;

        /// <summary>
        /// Occurs when some property of specified port has been changed.
        /// </summary>
        public event HideablePortEventHandler PortVisibilityChanged;

        /// <summary>
        /// Occurs when the port type has been changed.
        /// </summary>
        public event PortEventHandler PortTypeChanged;

        /// <summary>
        /// Occurs when the port Name has changed.
        /// </summary>
        public event PortEventHandler PortNameChanged;

        /// <summary>
        /// Occurs before port has been removed.
        /// </summary>
        public event PortEventHandler BeforePortRemoved;
        
        /// <summary>
        /// Occurs when <see cref="FilterInstanceOutput.IsMonitored"/> property changed.
        /// </summary>
        public event EventHandler<InstanceOutputEventArgs> OutputMonitoredChanged;
        
        /// <summary>
        /// Occurs when <see cref="Port.IsChecked"/> property changed.
        /// </summary>
        public event EventHandler<InstanceOutputEventArgs> OutputCheckedChanged;
        
        /// <summary>
        /// Occurs when output property has been added to instance.
        /// </summary>
        public event PortOutputPropertyEventHandler OutputPropertyAdded;
        
        /// <summary>
        /// Occurs when variant end port default data has been changed.
        /// </summary>
        public event VariantEndPortDefaultDataChangedEventHandler VariantEndPortDefaultDataChanged;

        /// <summary>
        /// Occurs when filter input default data has been changed.
        /// </summary>
        public event InstanceInputEventHandler InputDefaultDataChanged;

        /// <summary>
        /// Occurs after connection between two ports has been done.
        /// </summary>
        public event ConnectionEventHandler ConnectionAdded;

        /// <summary>
        /// Occurs before connection between two ports has been removed.
        /// </summary>
        public event ConnectionEventHandler BeforeConnectionRemoved;

        /// <summary>
        /// Occurs after connection between two ports has been removed.
        /// </summary>
        public event EventHandler<RemovedConnectionEventArgs> ConnectionRemoved;

        /// <summary>
        /// Occurs when program structure has been changed.
        /// </summary>
        public event ProgramEventHandler ProgramAffected;

        /// <summary>
        /// Occurs after global parameter has been added.
        /// </summary>
        public event GlobalParameterEventHandler GlobalParameterAdded;

        /// <summary>
        /// Occurs before global parameter value has been changed.
        /// </summary>
        public event GlobalParameterEventHandler BeforeGlobalParameterDefaultDataChanged;

        /// <summary>
        /// Occurs when global parameter value has been changed.
        /// </summary>
        public event GlobalParameterEventHandler GlobalParameterDefaultDataChanged;

        /// <summary>
        /// Occurs when global parameter has been changed.
        /// </summary>
        public event GlobalParameterEventHandler GlobalParameterChanged;

        /// <summary>
        /// Occurs when queue has been added.
        /// </summary>
        public event QueueEventHandler QueueAdded;

        /// <summary>
        /// Occurs when queue name and GUID have been changed.
        /// </summary>
        public event QueueEventHandler QueueChanged;

        /// <summary>
        /// Occurs when ModuleUserType has been added.
        /// </summary>
        public event ModuleUserTypeEventHandler ModuleUserTypeAdded;

        /// <summary>
        /// Occurs when ModuleUserType has been removed.
        /// </summary>
        public event ModuleUserTypeEventHandler ModuleUserTypeRemoved;

        /// <summary>
        /// Occurs before ModuleUserType has been removed.
        /// </summary>
        public event ModuleUserTypeEventHandler BeforeModuleUserTypeRemoved;

        /// <summary>
        /// Occurs when attachment file has been removed.
        /// </summary>
        public event AttachmentEventHandler AttachmentRemoved;

        /// <summary>
        /// Occurs when attachment file has been added.
        /// </summary>
        public event AttachmentEventHandler AttachmentFileAdded;

        /// <summary>
        /// Occurs after a new macrofilter has been added to program.
        /// </summary>
        public event MacrofilterEventHandler MacrofilterAdded;

        /// <summary>
        /// Occurs when a <see cref="Macrofilter.Name"/>, <see cref="Macrofilter.Type"/>
        /// or <see cref="Macrofilter.Layout"/> properties have been changed.
        /// This event is not raised when after rename.
        /// </summary>
        public event MacrofilterEventHandler MacrofilterChanged;

        /// <summary>
        /// Occurs when a macrofilter is extracted from V4D data repository.
        /// </summary>
        public event MacrofilterEventHandler MacrofilterExtracted;

        /// <summary>
        /// Occurs before a macrofilter has been removed from program.
        /// </summary>
        public event MacrofilterEventHandler BeforeMacrofilterRemoved;

        /// <summary>
        /// Occurs after a macrofilter has been removed from program.
        /// </summary>
        public event MacrofilterEventHandler MacrofilterRemoved;

        /// <summary>
        /// Occurs after a macrofilter has been renamed (<see cref="Macrofilter.Name"/> changed).
        /// </summary>
        public event EventHandler<MacrofilterRenamedEventArgs> MacrofilterRenamed;

        /// <summary>
        /// Occurs when a new variant has been added do a macrofilter.
        /// </summary>
        public event MacrofilterVariantEventHandler MacrofilterVariantAdded;

        /// <summary>
        /// Occurs when a variant name has been changed.
        /// </summary>
        public event MacrofilterVariantEventHandler MacrofilterVariantChanged;

        /// <summary>
        /// Occurs when a variant layout has been changed.
        /// </summary>
        public event MacrofilterVariantEventHandler MacrofilterVariantLayoutChanged;

        /// <summary>
        /// Occurs before macrofilter variant removed.
        /// </summary>
        public event MacrofilterVariantEventHandler BeforeMacrofilterVariantRemoved;

        /// <summary>
        /// Occurs after macrofilter variant removed.
        /// </summary>
        public event EventHandler MacrofilterVariantRemoved;

        /// <summary>
        /// Occurs after program module has been added to program model.
        /// </summary>
        public event ProgramModuleEventHandler ProgramModuleAdded;

        /// <summary>
        /// Occurs when program module's <see cref="ProgramModule.Name"/> has been changed. 
        /// </summary>
        public event ProgramModuleEventHandler ProgramModuleChanged;

        /// <summary>
        /// Occurs before program module has been removed from program model.
        /// </summary>
        public event ProgramModuleEventHandler BeforeProgramModuleRemoved;

        /// <summary>
        /// Occurs when program module <see cref="ProgramModule.Password"/> has been changed. 
        /// </summary>
        public event ProgramModuleEventHandler ProgramModulePasswordChanged;

        /// <summary>
        /// Occurs when program module <see cref="ProgramModule.Locked"/> has been changed. 
        /// </summary>
        public event ProgramModuleEventHandler ProgramModuleLockedChanged;

        /// <summary>
        /// Occurs after starting macrofilter has been changed.
        /// </summary>
        public event StartingMacrofilterEventHandler StartMacrofilterChanged;

        /// <summary>
        /// Occurs after new output instance created. Occurs only while loading
        /// program.
        /// </summary>
        public event Action<IRepoOutput> OutputCreated;
        
        /// <summary>
        /// Raised through RaiseEvent by the four label-change handlers, carrying the label source,
        /// its previous label and its current DataSourceLabel.
        /// </summary>
        public event EventHandler<DataSourceLabelChangedEventArgs> LabelChanged;

        /// <summary>
        /// Raised directly by OnExecutionBreakPointChanged, with the previous and the new
        /// breakpoint location.
        /// </summary>
        public event EventHandler<BreakPointEventArgs> BreakpointChanged;
        #endregion

        #region Transactions

        /// <summary>
        /// Indicates if program model is locked in transaction state.
        /// </summary>
        public bool IsInTransaction
        {
            get { return changeTransactionCounter > 0; }
        }

        /// <summary>
        /// Notifies listeners that program change transaction ended.
        /// </summary>
        private void FinishTransaction()
        {
            // ToArray hands handlers a separate array, so clearing the list on the next line does
            // not empty what they received. ProgramChanged and ProgramAffected are raised before
            // TransactionEnded.
            OnProgramChanged(affectedMacrofilters.ToArray());
            affectedMacrofilters.Clear();
            // TransactionEnded is raised even while suspended, because only OnProgramChanged
            // checks IsSuspended. It is not wrapped in try, so an exception from one of its
            // handlers leaves EndTransaction before the undo engine's transaction is ended.
            if (TransactionEnded != null)
                TransactionEnded();
        }

        /// <summary>
        /// Begins program changes transaction.
        /// Programmer have to use this method only if it's more preferable
        /// than members of <see cref="ProgramModelChangeArguments"/>.
        /// </summary>
        public void BeginTransaction(string transactionName)
        {
            // Only the outermost call clears stale entries and raises TransactionBegan. Inner
            // calls just count up. Trace: Begin makes the counter 1 and raises the event; a second
            // Begin makes it 2; End brings it to 1 with no flush; the final End brings it to 0 and
            // flushes.
            if (changeTransactionCounter <= 0)
            {
                affectedMacrofilters.Clear();
                changeTransactionCounter = 1;
                if (TransactionBegan != null)
                    TransactionBegan();
            }
            else
                changeTransactionCounter++;

            // Every call is forwarded to the undo engine, nested or not, so the engine sees the
            // same nesting. The name may be null, as it is from the parameterless overload.
            if (undoEngine != null)
                undoEngine.BeginTransaction(transactionName);
        }

        /// <summary>
        /// Begins program changes transaction.
        /// Programmer have to use this method only if it's more preferable
        /// than members of <see cref="ProgramModelChangeArguments"/>.
        /// </summary>
        public void BeginTransaction()
        {
            // Passes a null name to the undo engine.
            BeginTransaction(null);
        }
        
        /// <summary>
        /// Ends program changes transaction.
        /// </summary>
        public void EndTransaction()
        {
            // An EndTransaction with no open transaction does nothing at all, and in that case
            // nothing is forwarded to the undo engine either.
            if (changeTransactionCounter > 0)
            {
                changeTransactionCounter--;

                // Only the call that brings the counter to zero flushes. The flush runs before the
                // undo engine's EndTransaction, so listeners see the change report while the
                // engine's transaction is still open.
                if (changeTransactionCounter <= 0)
                    FinishTransaction();
                
                if (undoEngine != null)
                    undoEngine.EndTransaction();
            }
        }

        /// <summary>
        /// Cancels all transactions.
        /// Method should be used only when loading program.
        /// </summary>
        internal void CancelAllTransactions()
        {
            // Drops the pending state without raising ProgramChanged or TransactionEnded. The undo
            // engine is not told, so its own transaction nesting is left as it was.
            changeTransactionCounter = 0;
            affectedMacrofilters.Clear();
        }

        /// <summary>
        /// Informs the service that program structure has been changed.
        /// </summary>
        internal void SetProgramAffected()
        {
            // Inside a transaction nothing has to be recorded, because the flush at its end always
            // raises ProgramAffected, even when the affected list is empty. Outside a transaction
            // this raises ProgramAffected, and ProgramChanged with an empty array, at once.
            if (!IsInTransaction)
                OnProgramChanged(new Macrofilter[0]);
        }

        /// <summary>
        /// Collects a macrofilter for the next flush. Outside a transaction it flushes at once, so
        /// each call raises ProgramChanged with just this macrofilter. Inside a transaction the
        /// entry waits for the outermost EndTransaction.
        /// </summary>
        internal void AddAffectedMacro(Macrofilter macro)
        {
            if (!affectedMacrofilters.Contains(macro))
                affectedMacrofilters.Add(macro);
            
            if (!IsInTransaction)
                FinishTransaction();
        }

        /// <summary>
        /// Resolves the port to its parent macrofilter. A port whose ParentMacro is null marks
        /// nothing and triggers no flush.
        /// </summary>
        internal void AddAffectedPort(Port port)
        {
            var macro = port.ParentMacro;
            if (macro != null)
                AddAffectedMacro(macro);
        }

        /// <summary>
        /// Marks both endpoints inside one transaction so that, outside an enclosing transaction,
        /// they produce a single flush. Example: the source is in macrofilter A and the destination
        /// in B, giving one ProgramChanged with [A, B]; if both are in A it gives [A]. The Begin
        /// and End calls here are also forwarded to the undo engine.
        /// </summary>
        internal void AddAffectedConnection(Connection con)
        {
            BeginTransaction();
            try
            {
                AddAffectedPort(con.SourcePort);
                AddAffectedPort(con.DestinationPort);
            }
            finally
            {
                EndTransaction();
            }
        }
        #endregion

        #region Suspending

        /// <summary>
        /// Indicates if generation of notifications is suspended.
        /// </summary>
        public bool IsSuspended
        {
            get { return suspendCounter > 0; }
        }
        
        /// <summary>
        /// Ignores notifications.
        /// </summary>
        public void Suspend()
        {
            // Resets a negative counter before incrementing. Each call, nested or not, is also
            // forwarded to the undo engine's Suspend.
            if (suspendCounter < 0)
                suspendCounter = 0;
            suspendCounter++;

            if (undoEngine != null)
                undoEngine.Suspend();
        }

        /// <summary>
        /// Continues notifications generation. 
        /// </summary>
        public void Resume()
        {
            // An extra Resume leaves the counter at zero rather than negative. It is still
            // forwarded to the undo engine's Resume.
            suspendCounter--;
            if (suspendCounter < 0)
                suspendCounter = 0;

            if (undoEngine != null)
                undoEngine.Resume();
        }

        #endregion

        #region Real Model Methods

        /// <summary>
        /// Public way to mark a macrofilter as changed without raising a specific event. It is
        /// subject to the same flush rules as AddAffectedMacro.
        /// </summary>
        public void MacrofilterAffected(Macrofilter macro)
        {
            AddAffectedMacro(macro);
        }

        /// <summary>
        /// Order: the undo action is recorded, then InstanceAdded is raised, then the macrofilter
        /// reached through ParentSection is marked, then the instance's expression filter type is
        /// resynced, and finally labels are refreshed. The other instance handlers use
        /// instance.ParentMacro instead.
        /// </summary>
        internal void OnInstanceAdded(FilterInstance instance)
        {
            if (IsSuspended)
                return;

            // An undo action is recorded only when an engine is attached and not suspended. The
            // same check guards every AddUndoAction call in this class.
            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new InstanceAddedUndoAction(instance));

            if (InstanceAdded != null)
            {
                try
                {
                    // Handler exceptions are caught and logged at trace level, so a failing
                    // subscriber does not stop the rest of this method.
                    InstanceAdded(this, new FilterInstanceEventArgs { Instance = instance });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            var parentMacro = instance.ParentSection.ParentMacro;
            AddAffectedMacro(parentMacro);

            // When the added instance's filter type is an ExpressionRepoItem, it is resynced with
            // AddInputs.
            if (instance.FilterType is ExpressionRepoItem expressionFilter)
                expressionFilter.ResyncInterface(InterfaceChanges.AddInputs);

            // Only the first output that has a label is passed on. NotifyLabelChanged then resyncs
            // the expression filters that may refer to that label.
            var labelPort = instance.Outputs.Where(o => o.HasLabel).FirstOrDefault();
            if (labelPort != null)
                NotifyLabelChanged(labelPort);
        }

        /// <summary>
        /// No undo action is recorded for a property change; the event is raised and the parent
        /// macrofilter is marked.
        /// </summary>
        internal void OnInstanceChanged(FilterInstance instance)
        {
            if (IsSuspended)
                return;

            if (InstanceChanged != null)
            {
                try
                {
                    InstanceChanged(this, new FilterInstanceEventArgs { Instance = instance });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            var parentMacro = instance.ParentMacro;
            AddAffectedMacro(parentMacro);
        }

        /// <summary>
        /// Besides marking the macrofilter, this refreshes the labels from the first labelled
        /// output, as OnInstanceAdded does, since a new filter type can change the outputs.
        /// </summary>
        internal void OnFilterTypeChanged(FilterInstance filter)
        {
            if (IsSuspended)
                return;

            if (FilterTypeChanged != null)
            {
                try
                {
                    FilterTypeChanged(this, new FilterInstanceEventArgs { Instance = filter });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            var parentMacro = filter.ParentMacro;
            AddAffectedMacro(parentMacro);

            var labelPort = filter.Outputs.Where(o => o.HasLabel).FirstOrDefault();
            if (labelPort != null)
                NotifyLabelChanged(labelPort);
        }

        /// <summary>
        /// Switching IsManuallyDisabled raises its own event and marks the parent macrofilter. No
        /// undo action is recorded here.
        /// </summary>
        internal void OnFilterInstanceIsManuallyDisabledChanged(FilterInstance filter)
        {
            if (IsSuspended)
                return;

            if (FilterInstanceIsManuallyDisabledChanged != null)
            {
                try
                {
                    FilterInstanceIsManuallyDisabledChanged(this, new FilterInstanceEventArgs { Instance = filter });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            var parentMacro = filter.ParentMacro;
            AddAffectedMacro(parentMacro);
        }

        /// <summary>
        /// Handlers run first, and the undo action for the removal is recorded after them. The
        /// parent macrofilter is marked here rather than in OnInstanceRemoved.
        /// </summary>
        internal void OnBeforeInstanceRemove(FilterInstance instance)
        {
            if (IsSuspended)
                return;

            if (BeforeInstanceRemoved != null)
            {
                try
                {
                    BeforeInstanceRemoved(this, new FilterInstanceEventArgs { Instance = instance });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new InstanceRemovedUndoAction(instance));

            var parentMacro = instance.ParentMacro;
            AddAffectedMacro(parentMacro);
        }

        /// <summary>
        /// Only raises InstanceRemoved. The parent macrofilter was already marked by
        /// OnBeforeInstanceRemove.
        /// </summary>
        internal void OnInstanceRemoved(FilterInstance instance)
        {
            if (IsSuspended)
                return;

            if (InstanceRemoved != null)
            {
                try
                {
                    InstanceRemoved(this, new FilterInstanceEventArgs { Instance = instance });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// The macrofilter-instance handlers pass the instance itself as the event argument. They
        /// record no undo action and mark no macrofilter.
        /// </summary>
        internal void OnMacrofilterInstanceAdded(MacrofilterInstance instance)
        {
            if (IsSuspended)
                return;

            if (MacrofilterInstanceAdded != null)
            {
                try
                {
                    MacrofilterInstanceAdded(this, instance);
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Raises BeforeMacrofilterInstanceRemoved with the instance itself as the argument.
        /// Nothing is recorded or marked.
        /// </summary>
        internal void OnBeforeMacrofilterInstanceRemove(MacrofilterInstance instance)
        {
            if (IsSuspended)
                return;

            if (BeforeMacrofilterInstanceRemoved != null)
            {
                try
                {
                    BeforeMacrofilterInstanceRemoved(this, instance);
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Raises MacrofilterInstanceRemoved with the instance itself as the argument. Nothing is
        /// recorded or marked.
        /// </summary>
        internal void OnMacrofilterInstanceRemoved(MacrofilterInstance instance)
        {
            if (IsSuspended)
                return;

            if (MacrofilterInstanceRemoved != null)
            {
                try
                {
                    MacrofilterInstanceRemoved(this, instance);
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }
        
        /// <summary>
        /// ProgramAffected is raised directly, bypassing the affected list and the transaction
        /// counter, so it fires even inside a transaction. It is outside the try block, so an
        /// exception from one of its handlers reaches the caller.
        /// </summary>
        internal void OnVariantEndPortDefaultDataChanged(VariantEndPort endPort)
        {
            if (IsSuspended)
                return;

            if (ProgramAffected != null)
                ProgramAffected(this, new ProgramModelEventArgs { ProgramModel = parentProgram });

            // The specific event follows, with its handler exceptions logged.
            if (VariantEndPortDefaultDataChanged != null)
            {
                try
                {
                    VariantEndPortDefaultDataChanged(this, new VariantEndPortEventArgs { VariantEndPort = endPort });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Same pattern as the variant end port handler: ProgramAffected is raised immediately,
        /// then InputDefaultDataChanged. No macrofilter is marked.
        /// </summary>
        internal void OnInputDefaultDataChanged(FilterInstanceInput port)
        {
            if (IsSuspended)
                return;

            if (ProgramAffected != null)
                ProgramAffected(this, new ProgramModelEventArgs { ProgramModel = parentProgram });

            if (InputDefaultDataChanged != null)
            {
                try
                {
                    InputDefaultDataChanged(this, new InstanceInputEventArgs { InputPort = port });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Only records the undo action. The event itself is raised separately by
        /// OnPortVisibilityChanged.
        /// </summary>
        internal void OnBeforePortVisibilityChanged(IHideablePort port)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new PortVisibilityChangeUndoAction(port));
        }

        /// <summary>
        /// This handler and the next two raise their events without try/catch and without marking
        /// any macrofilter.
        /// </summary>
        internal void OnOutputMonitoredChanged(FilterInstanceOutput output)
        {
            if (IsSuspended)
                return;
            if (OutputMonitoredChanged != null)
                OutputMonitoredChanged(this, new InstanceOutputEventArgs(output));
        }

        /// <summary>
        /// Raises OutputCheckedChanged directly, so an exception from one of its handlers reaches
        /// the caller.
        /// </summary>
        internal void OnOutputCheckedChanged(FilterInstanceOutput output)
        {
            if (IsSuspended)
                return;
            if (OutputCheckedChanged != null)
                OutputCheckedChanged(this, new InstanceOutputEventArgs(output));
        }
        
        /// <summary>
        /// The port and the kind of attribute are packed into AttributeEventArgs. Nothing is marked
        /// affected.
        /// </summary>
        internal void OnFilterInstancePortAttributeChanged(IFilterInstancePort port, AttributeType type)
        {
            if (IsSuspended)
                return;
            if (FilterInstancePortAttributeChanged != null)
                FilterInstancePortAttributeChanged(this, new AttributeEventArgs { Port = port, AttributeType = type });
        }

        /// <summary>
        /// Raises PortVisibilityChanged. The matching undo action was recorded earlier by
        /// OnBeforePortVisibilityChanged.
        /// </summary>
        internal void OnPortVisibilityChanged(IHideablePort port)
        {
            if (IsSuspended)
                return;

            if (PortVisibilityChanged != null)
            {
                try
                {
                    PortVisibilityChanged(this, new HideablePortEventArgs { Port = port });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// A type change marks the port's macrofilter, if it has one, after the event.
        /// </summary>
        internal void OnPortTypeChanged(Port port)
        {
            if (IsSuspended)
                return;

            if (PortTypeChanged != null)
            {
                try
                {
                    PortTypeChanged(this, new PortEventArgs { Port = port });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedPort(port);
        }

        /// <summary>
        /// A name change marks the port's macrofilter, if it has one, after the event.
        /// </summary>
        internal void OnPortNameChanged(Port port)
        {
            if (IsSuspended)
                return;

            if (PortNameChanged != null)
            {
                try
                {
                    PortNameChanged(this, new PortEventArgs { Port = port });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedPort(port);
        }

        /// <summary>
        /// Only forwards the new output to subscribers. Nothing is marked affected and no undo
        /// action is recorded.
        /// </summary>
        internal void OnOutputCreated(IRepoOutput output)
        {
            if (IsSuspended)
                return;

            try
            {
                OutputCreated?.Invoke(output);
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }

        /// <summary>
        /// The undo action stores the previous label. If DataSourceHelper finds no label source for
        /// the port, neither LabelChanged nor the expression resync happens, but the port's
        /// macrofilter is still marked.
        /// </summary>
        internal void OnPortLabelChanged(Port port, string previousLabel)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new PortLabelChangeUndoAction(port, previousLabel));

            var labelSource = DataSourceHelper.GetLabelSource(port);

            if (labelSource != null)
                RaiseEvent(LabelChanged,
                           new DataSourceLabelChangedEventArgs(labelSource, previousLabel, labelSource.DataSourceLabel));

            AddAffectedPort(port);

            if(labelSource != null)
                NotifyLabelChanged(labelSource);
        }

        /// <summary>
        /// A register is its own label source, so LabelChanged and the resync always happen. Order:
        /// undo action, event, marking the macrofilter, resync.
        /// </summary>
        internal void OnRegisterLabelChanged(MacrofilterRegister register, string previousLabel)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new RegisterLabelChangeUndoAction(register, previousLabel));

            RaiseEvent(LabelChanged,
                       new DataSourceLabelChangedEventArgs(register, previousLabel, register.DataSourceLabel));

            AddAffectedMacro(register.ParentMacro);

            NotifyLabelChanged(register);
        }

        /// <summary>
        /// Same sequence as for a register, with the macrofilter input as the label source.
        /// </summary>
        internal void OnMacrofilterInputLabelChanged(MacrofilterInput input, string previousLabel)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new MacrofilterInputLabelChangeUndoAction(input, previousLabel));

            RaiseEvent(LabelChanged,
                       new DataSourceLabelChangedEventArgs(input, previousLabel, input.DataSourceLabel));

            AddAffectedMacro(input.ParentMacro);

            NotifyLabelChanged(input);
        }

        /// <summary>
        /// Same sequence again, for a start port property.
        /// </summary>
        internal void OnMacrofilterStartPortPropertLabelChanged(MacrofilterStartPortProperty property, string previousLabel)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new MacrofilterStartPortPropertLabelChangeUndoAction(property, previousLabel));

            RaiseEvent(LabelChanged,
                       new DataSourceLabelChangedEventArgs(property, previousLabel, property.DataSourceLabel));

            AddAffectedMacro(property.ParentMacro);

            NotifyLabelChanged(property);
        }

        /// <summary>
        /// Resyncs, with ModifyInputs, the expression filters of the instances that could see the
        /// changed label. The first data-source output of the port decides which instances those
        /// are; First throws if GetOutputs returns nothing. Instances of the initialization section
        /// are included when that section exists.
        /// </summary>
        private void NotifyLabelChanged(ILabelablePort port)
        {
            if (port == null)
                throw new ArgumentNullException(nameof(port));

            var output = DataSourceHelper.GetOutputs(port).First();
            IEnumerable<FilterInstance> filterInstances;
            if (output.ParentMacro.SectionInitialization != null)
                filterInstances = output.ParentMacro.SectionInitialization.Instances;
            else
                filterInstances = new FilterInstance[0];

            // With a variant applicable, only that variant's instances are added. For a filter
            // instance output, SkipWhile also drops everything before the owning filter. Example:
            // initialization [I1, I2], variant [F1, F2, F3], label on F2 gives [F2, F3]; label on
            // I2 gives [I2, F1, F2, F3].
            if (PortHelpers.IsParentVariantApplicable(output))
            {
                filterInstances = filterInstances.Concat(output.ParentMacroVariant.Instances);
                if (port is FilterInstanceOutput instanceOutput)
                    filterInstances =
                        filterInstances.SkipWhile(i => !ReferenceEquals(i, instanceOutput.ParentFilter));
            }
            else
            {
                // Without an applicable variant, the instances of every variant of the macrofilter
                // are included.
                filterInstances =
                    filterInstances.Concat(output.ParentMacro.Variants.SelectMany(v => v.Instances));
            }

            // The sequence is built lazily and enumerated only here. Every instance whose
            // FilterType is an ExpressionRepoItem is resynced.
            foreach (var expressionFilter in filterInstances.Select(i => i.FilterType).OfType<ExpressionRepoItem>())
                expressionFilter.ResyncInterface(InterfaceChanges.ModifyInputs);
        }

        /// <summary>
        /// Public. It records the undo action and marks the macrofilter, but raises no event of its
        /// own.
        /// </summary>
        public void OnMacrofilterSectionInitializeVisibleChanged(Macrofilter macro)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new MacrofilterSectionsVisibleChangeUndoAction(macro));
            AddAffectedMacro(macro);
        }

        /// <summary>
        /// After the event, the new output's macrofilter is marked through its port.
        /// </summary>
        internal void OnOutputPropertyAdded(FilterInstanceOutput newOutput)
        {
            if (IsSuspended)
                return;

            if (OutputPropertyAdded != null)
            {
                try
                {
                    OutputPropertyAdded(this, new InstanceOutputEventArgs(newOutput));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
            AddAffectedPort(newOutput);
        }

        /// <summary>
        /// Handlers run first, then the port's macrofilter is marked. No undo action is recorded
        /// for a port removal here.
        /// </summary>
        internal void OnBeforePortRemoved(Port port)
        {
            if (IsSuspended)
                return;

            if (BeforePortRemoved != null)
            {
                try
                {
                    BeforePortRemoved(this, new PortEventArgs { Port = port });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
            AddAffectedPort(port); 
        }

        /// <summary>
        /// Order: undo action, ConnectionAdded, then both endpoint macrofilters marked in one batch
        /// through AddAffectedConnection.
        /// </summary>
        internal void OnConnectionAdded(Connection connection)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new ConnectionAddedUndoAction(connection));

            if (ConnectionAdded != null)
            {
                try
                {
                    ConnectionAdded(this, new ConnectionEventArgs(connection));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
            AddAffectedConnection(connection);
        }

        /// <summary>
        /// Takes the two ports rather than the connection. It marks nothing, because
        /// OnBeforeConnectionRemoved already marked both sides.
        /// </summary>
        internal void OnConnectionRemoved(Port sourcePort, Port destinationPort)
        {
            if (IsSuspended)
                return;

            if (ConnectionRemoved != null)
            {
                try
                {
                    ConnectionRemoved(this, new RemovedConnectionEventArgs(sourcePort, destinationPort));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Handlers run before the undo action is recorded and the endpoints are marked.
        /// </summary>
        internal void OnBeforeConnectionRemoved(Connection connection)
        {
            if (IsSuspended)
                return;

            if (BeforeConnectionRemoved != null)
            {
                try
                {
                    BeforeConnectionRemoved(this, new ConnectionEventArgs(connection));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            // A connection whose IsInternal is set records no undo action when removed.
            // OnConnectionAdded records one without this check.
            if (undoEngine != null && !undoEngine.IsSuspended && !connection.IsInternal)
                undoEngine.AddUndoAction(new ConnectionRemovedUndoAction(connection));
            AddAffectedConnection(connection);
        }

        /// <summary>
        /// Occurs when new connection is made or old is removed on macro port.
        /// </summary>
        /// <param name="connection"></param>
        public void OnConnectionChanged(Connection connection)
        {
            // Public. It only marks both endpoints' macrofilters; no event and no undo action.
            if (IsSuspended)
                return;

            AddAffectedConnection(connection);
        }

        /// <summary>
        /// Attachments belong to the program rather than a macrofilter, so the program is marked
        /// affected instead of a macrofilter.
        /// </summary>
        internal void OnAttachmentRemoved(Attachment document)
        {
            if (IsSuspended)
                return;

            if (AttachmentRemoved != null)
            {
                try
                {
                    AttachmentRemoved(this, new AttachmentEventArgs { Attachment = document });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Like removal: the event is raised, then the program is marked affected.
        /// </summary>
        internal void OnAttachmentAdded(Attachment document)
        {
            if (IsSuspended)
                return;

            if (AttachmentFileAdded != null)
            {
                try
                {
                    AttachmentFileAdded(this, new AttachmentEventArgs { Attachment = document });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Unlike most handlers, this has no IsSuspended check, so GlobalParameterChanged is raised
        /// even while suspended. The flush through SetProgramAffected still checks suspension.
        /// </summary>
        internal void OnGlobalParameterChanged(GlobalParameterPort externalPort)
        {
            if (GlobalParameterChanged != null)
            {
                try
                {
                    GlobalParameterChanged(this, new GlobalParameterEventArgs { GlobalParameter = externalPort });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Records a creation undo action before raising GlobalParameterAdded, then marks the
        /// program affected.
        /// </summary>
        internal void OnGlobalParameterAdded(GlobalParameterPort globalParameter)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new GlobalParameterCreateUndoAction(globalParameter));

            if (GlobalParameterAdded != null)
            {
                try
                {
                    GlobalParameterAdded(this, new GlobalParameterEventArgs { GlobalParameter = globalParameter });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
  
            SetProgramAffected();
        }

        /// <summary>
        /// Only notifies subscribers. No undo action and no affected marking.
        /// </summary>
        internal void OnBeforeGlobalParameterDataChanged(GlobalParameterPort globalParameter)
        {
            if (IsSuspended)
                return;

            if (BeforeGlobalParameterDefaultDataChanged != null)
            {
                try
                {
                    BeforeGlobalParameterDefaultDataChanged(this, new GlobalParameterEventArgs { GlobalParameter = globalParameter });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// ProgramAffected is raised directly, outside any try and regardless of transactions,
        /// before the specific event.
        /// </summary>
        internal void OnGlobalParameterDataChanged(GlobalParameterPort globalParameter)
        {
            if (IsSuspended)
                return;

            if (ProgramAffected != null)
                ProgramAffected(this, new ProgramModelEventArgs { ProgramModel = parentProgram });

            if (GlobalParameterDefaultDataChanged != null)
            {
                try
                {
                    GlobalParameterDefaultDataChanged(this, new GlobalParameterEventArgs{ GlobalParameter = globalParameter });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// Only records the undo action for removing the global parameter; no event is raised.
        /// </summary>
        internal void OnBeforeGlobalParameterRemoved(GlobalParameterPort globalParameter)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new GlobalParameterRemoveUndoAction(globalParameter));
        }

        /// <summary>
        /// Like OnGlobalParameterChanged, this skips the IsSuspended check before raising
        /// QueueChanged.
        /// </summary>
        internal void OnQueueChanged(QueuePort externalPort)
        {
            if (QueueChanged != null)
            {
                try
                {
                    QueueChanged(this, new QueueEventArgs { QueuePort = externalPort });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Only records the undo action for removing the queue.
        /// </summary>
        internal void OnBeforeQueueRemoved(QueuePort queue)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new QueueRemoveUndoAction(queue));
        }

        /// <summary>
        /// Records a creation undo action, raises QueueAdded, then marks the program affected.
        /// </summary>
        internal void OnQueueAdded(QueuePort queuePort)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new QueueCreateUndoAction(queuePort));

            if (QueueAdded != null)
            {
                try
                {
                    QueueAdded(this, new QueueEventArgs { QueuePort = queuePort });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Here the try also covers the null check. The module user type handlers neither record
        /// undo actions nor mark anything affected.
        /// </summary>
        internal void OnBeforeModuleUserTypeRemoved(ModuleUserType userType)
        {
            if (IsSuspended)
                return;

            try
            {
                if (BeforeModuleUserTypeRemoved != null)
                    BeforeModuleUserTypeRemoved(this, new ModuleUserTypeEventArgs { UserType = userType });
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }

        /// <summary>
        /// Raises ModuleUserTypeAdded with its handler exceptions logged.
        /// </summary>
        internal void OnModuleUserTypeAdded(ModuleUserType userType)
        {
            if (IsSuspended)
                return;

            try
            {
                if (ModuleUserTypeAdded != null)
                    ModuleUserTypeAdded(this, new ModuleUserTypeEventArgs { UserType = userType });
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }

        /// <summary>
        /// Raises ModuleUserTypeRemoved with its handler exceptions logged.
        /// </summary>
        internal void OnModuleUserTypeRemoved(ModuleUserType userType)
        {
            if (IsSuspended)
                return;

            try
            {
                if (ModuleUserTypeRemoved != null)
                    ModuleUserTypeRemoved(this, new ModuleUserTypeEventArgs { UserType = userType });
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }

        /// <summary>
        /// Records a creation undo action, raises MacrofilterAdded, then marks the new macrofilter.
        /// </summary>
        internal void OnMacrofilterAdded(Macrofilter macro)
        {
            if (IsSuspended)
                return;

            if (undoEngine != null && !undoEngine.IsSuspended)
                undoEngine.AddUndoAction(new MacrofilterCreateUndoAction(macro));

            if (MacrofilterAdded != null)
            {
                try
                {
                    MacrofilterAdded(this, new MacrofilterEventArgs(macro));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(macro);
        }

        /// <summary>
        /// Raises MacrofilterChanged, then marks the macrofilter.
        /// </summary>
        internal void OnMacrofilterChanged(Macrofilter macro)
        {
            if (IsSuspended)
                return;

            if (MacrofilterChanged != null)
            {
                try
                {
                    MacrofilterChanged(this, new MacrofilterEventArgs(macro));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(macro);
        }

        /// <summary>
        /// Raises MacrofilterExtracted, then marks the macrofilter.
        /// </summary>
        internal void OnMacrofilterExtracted(Macrofilter macro)
        {
            if (IsSuspended)
                return;

            if (MacrofilterExtracted != null)
            {
                try
                {
                    MacrofilterExtracted(this, new MacrofilterEventArgs(macro));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(macro);
        }

        /// <summary>
        /// The macrofilter is marked while it is still being reported as present.
        /// OnMacrofilterRemoved only marks the program.
        /// </summary>
        internal void OnBeforeMacrofilterRemoved(Macrofilter macro)
        {
            if (IsSuspended)
                return;

            if (BeforeMacrofilterRemoved != null)
            {
                try
                {
                    BeforeMacrofilterRemoved(this, new MacrofilterEventArgs(macro));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(macro);
        }

        /// <summary>
        /// The removed macrofilter is not added to the affected list. Outside a transaction this
        /// produces a ProgramChanged with an empty array.
        /// </summary>
        internal void OnMacrofilterRemoved(Macrofilter macro)
        {
            if (IsSuspended)
                return;

            if (MacrofilterRemoved != null)
            {
                try
                {
                    MacrofilterRemoved(this, new MacrofilterEventArgs(macro));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// The event arguments get the previous name and the macrofilter's current Name.
        /// </summary>
        internal void OnMacrofilterRenamed(Macrofilter macro, string previousName)
        {
            if (IsSuspended)
                return;

            try
            {
                MacrofilterRenamed?.Invoke(this, new MacrofilterRenamedEventArgs(previousName, macro.Name));
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }

            AddAffectedMacro(macro);
        }

        /// <summary>
        /// Raises MacrofilterVariantAdded, then marks the variant's parent macrofilter.
        /// </summary>
        internal void OnMacrofilterVariantAdded(MacrofilterVariant variant)
        {
            if (IsSuspended)
                return;

            if (MacrofilterVariantAdded != null)
            {
                try
                {
                    MacrofilterVariantAdded(this, new MacrofilterVariantEventArgs { Variant = variant });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(variant.ParentMacro);
        }

        /// <summary>
        /// Has no variant parameter and raises with EventArgs.Empty. The parent macrofilter was
        /// marked by OnBeforeMacrofilterVariantRemoved.
        /// </summary>
        internal void OnMacrofilterVariantRemoved()
        {
            if (IsSuspended)
                return;

            if (MacrofilterVariantRemoved != null)
            {
                try
                {
                    MacrofilterVariantRemoved(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }
        }

        /// <summary>
        /// A name change of the variant marks its parent macrofilter.
        /// </summary>
        internal void OnMacrofilterVariantChanged(MacrofilterVariant variant)
        {
            if (IsSuspended)
                return;

            if (MacrofilterVariantChanged != null)
            {
                try
                {
                    MacrofilterVariantChanged(this, new MacrofilterVariantEventArgs { Variant = variant });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(variant.ParentMacro);
        }

        /// <summary>
        /// After marking the parent macrofilter, every expression filter used in any of its
        /// variants is resynced with AddInputs and RemoveInputs.
        /// </summary>
        internal void OnMacrofilterVariantLayoutChanged(MacrofilterVariant variant)
        {
            if (IsSuspended)
                return;

            if (MacrofilterVariantLayoutChanged != null)
            {
                try
                {
                    MacrofilterVariantLayoutChanged(this, new MacrofilterVariantEventArgs { Variant = variant });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(variant.ParentMacro);

            // Distinct removes repeated instances, such as ones that reach the sequence through
            // more than one variant's InstancesWithInitialization, so each instance's filter type
            // is taken once.
            foreach (var expressionFilter in variant.ParentMacro.Variants.SelectMany(v => v.InstancesWithInitialization)
                                                    .Distinct().Select(i => i.FilterType)
                                                    .OfType<ExpressionRepoItem>())
                expressionFilter.ResyncInterface(InterfaceChanges.AddInputs | InterfaceChanges.RemoveInputs);
        }

        /// <summary>
        /// Marks the parent macrofilter while the variant is still reachable through the event
        /// argument.
        /// </summary>
        internal void OnBeforeMacrofilterVariantRemoved(MacrofilterVariant variant)
        {
            if (IsSuspended)
                return;

            if (BeforeMacrofilterVariantRemoved != null)
            {
                try
                {
                    BeforeMacrofilterVariantRemoved(this, new MacrofilterVariantEventArgs { Variant = variant });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(variant.ParentMacro);
        }

        /// <summary>
        /// Module handlers mark the whole program rather than a macrofilter.
        /// </summary>
        internal void OnProgramModuleAdded(ProgramModule programModule)
        {
            if (IsSuspended)
                return;

            if (ProgramModuleAdded != null)
            {
                try
                {
                    ProgramModuleAdded(this, new ProgramModuleEventArgs { ProgramModule = programModule });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Raises ProgramModuleChanged, then marks the program affected.
        /// </summary>
        internal void OnProgramModuleChanged(ProgramModule programModule)
        {
            if (IsSuspended)
                return;

            if (ProgramModuleChanged != null)
            {
                try
                {
                    ProgramModuleChanged(this, new ProgramModuleEventArgs { ProgramModule = programModule });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Raises BeforeProgramModuleRemoved, then marks the program affected.
        /// </summary>
        internal void OnBeforeProgramModuleRemoved(ProgramModule programModule)
        {
            if (IsSuspended)
                return;

            if (BeforeProgramModuleRemoved != null)
            {
                try
                {
                    BeforeProgramModuleRemoved(this, new ProgramModuleEventArgs { ProgramModule = programModule });
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            SetProgramAffected();
        }

        /// <summary>
        /// A password change raises its event and marks the program affected.
        /// </summary>
        internal void OnProgramModulePasswordChanged(ProgramModule module)
        {
            if (IsSuspended)
                return;

            try
            {
                if (ProgramModulePasswordChanged != null)
                    ProgramModulePasswordChanged(this, new ProgramModuleEventArgs { ProgramModule = module });
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }

            SetProgramAffected();
        }

        /// <summary>
        /// Unlike a password change, a change of Locked raises the event but does not mark the
        /// program affected.
        /// </summary>
        internal void OnProgramModuleLockedChanged(ProgramModule module)
        {
            if (IsSuspended)
                return;

            try
            {
                if (ProgramModuleLockedChanged != null)
                    ProgramModuleLockedChanged(this, new ProgramModuleEventArgs { ProgramModule = module });
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }

        /// <summary>
        /// asTemporary is passed through unchanged in the event arguments. The new starting
        /// macrofilter is marked afterwards.
        /// </summary>
        internal void OnStartMacrofilterChanged(Macrofilter macro, bool asTemporary = false)
        {
            if (IsSuspended)
                return;

            if (StartMacrofilterChanged != null)
            {
                try
                {
                    StartMacrofilterChanged(this, new StartingMacrofilterEventArgs(macro, asTemporary));
                }
                catch (Exception ex)
                {
                    NotifyHandlerException(ex);
                }
            }

            AddAffectedMacro(macro);
        }

        /// <summary>
        /// Raised without try/catch, without undo recording and without marking anything affected.
        /// </summary>
        internal void OnExecutionBreakPointChanged(ModelElementHost element, ExecutionBreakPointLocation prevValue, ExecutionBreakPointLocation newValue)
        {
            if (IsSuspended)
                return;

            if (BreakpointChanged != null)
                BreakpointChanged(this, new BreakPointEventArgs(element, prevValue, newValue));
        }

        /// <summary>
        /// The parameter hides the field of the same name and is the snapshot built by the caller.
        /// While suspended nothing is raised, yet FinishTransaction still clears the list, so those
        /// macrofilters are not reported later. Both events share one try block, so an exception
        /// from a ProgramAffected handler skips ProgramChanged.
        /// </summary>
        private void OnProgramChanged(Macrofilter[] affectedMacrofilters)
        {
            if (IsSuspended)
                return;

            try
            {
                if (ProgramAffected != null)
                    ProgramAffected(this, new ProgramModelEventArgs { ProgramModel = parentProgram });

                if (ProgramChanged != null)
                    ProgramChanged(this, new ProgramChangeEventArgs
                                            {
                                                AffectedMacrofilters = affectedMacrofilters,
                                                ProgramModel = parentProgram
                                            });
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// The exception is swallowed. Only its message and stack trace are written to the log, at
        /// trace level.
        /// </summary>
        private void NotifyHandlerException(Exception ex)
        {
            var message = string.Format("Program model change service event handler thrown an unhandled exception: {0}\r\n{1}",
                                        ex.Message, ex.StackTrace);
            Log.Instance.WriteMessage(TallaRo.LogLevel.Trace, message, null);
        }

        /// <summary>
        /// Shared helper for EventHandler&lt;T&gt; events. The sender defaults to this service, and
        /// handler exceptions are logged and swallowed.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T args, object sender = null) where T : EventArgs
        {
            try
            {
                if (handler != null)
                    handler(sender ?? this, args);
            }
            catch (Exception ex)
            {
                NotifyHandlerException(ex);
            }
        }

        #endregion

        #region UndoEngine

        /// <summary>
        /// The undo engine whose BeginUndo and EndUndo events are linked to this service's
        /// transactions.
        /// </summary>
        public UndoEngine UndoEngine
        {
            get
            {
                return undoEngine;
            }
            set
            {
                // Assigning the same instance again is a no-op, which avoids subscribing the
                // handlers twice.
                if (ReferenceEquals(value, undoEngine)) 
                    return;

                // The old engine is unhooked first, so its undo runs no longer open transactions
                // here.
                if (undoEngine != null)
                {
                    undoEngine.BeginUndo -= undoEngine_BeginUndo;
                    undoEngine.EndUndo -= undoEngine_EndUndo;
                }
                undoEngine = value;
                if (undoEngine != null)
                {
                    undoEngine.BeginUndo += undoEngine_BeginUndo;
                    undoEngine.EndUndo += undoEngine_EndUndo;
                }
            }
        }

        /// <summary>
        /// The same condition guards each AddUndoAction call in this class.
        /// </summary>
        public bool IsUndoEngineActive
        {
            get { return undoEngine != null && !undoEngine.IsSuspended; }
        }

        /// <summary>
        /// Undo replay is wrapped in a transaction so that all the model changes it makes are
        /// flushed as one ProgramChanged. This BeginTransaction is also forwarded to the undo
        /// engine.
        /// </summary>
        private void undoEngine_BeginUndo(object sender, EventArgs e)
        {
            BeginTransaction();
        }

        /// <summary>
        /// Closes the transaction opened by undoEngine_BeginUndo. The flush happens if this brings
        /// the counter back to zero.
        /// </summary>
        private void undoEngine_EndUndo(object sender, EventArgs e)
        {
            EndTransaction();
        }

        #endregion
    }
}
