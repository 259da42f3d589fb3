/*
 * Connects the Windows Forms designer's undo machinery to the change service of a ProgramModel, so
 * designer edits join that model's undo history. The constructor hooks the designer host's
 * transaction events and passes them on as BeginTransaction/EndTransaction calls. Nothing is
 * passed on until SetParentProgram supplies the model. Each primary undo unit is an HMIUndoUnit
 * that records the names of the components it touched. When the designer closes a unit,
 * AddUndoUnit wraps it in an HMIUndoAction and pushes it to the model's undo engine, or discards
 * it when that engine is missing or inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Diagnostics;
using WelreVio.Program;

namespace HMI.Design
{
    internal class HMIUndoToDramevanProxy : UndoEngine
    {
        public HMIUndoToDramevanProxy(IServiceProvider serviceProvider)
        : base(serviceProvider)
        {
            // Every forwarding member checks this field for null, so the engine stays inert until
            // SetParentProgram is called.
            parentProgram = null;

            // The provider must supply an IDesignerHost; the cast result is used without a null
            // check.
            IDesignerHost host = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));
            host.TransactionOpening += new EventHandler(designerHost_TransactionOpening);
            host.TransactionClosed += new DesignerTransactionCloseEventHandler(designerHost_TransactionClosed);
        }

        public bool IsActive
        {
            get
            {
                // False both before a program is attached and while the program's change service
                // reports its undo engine inactive.
                return parentProgram != null && parentProgram.ChangeService.IsUndoEngineActive;
            }
        }

        private void designerHost_TransactionOpening(object sender, EventArgs e)
        {
            if (parentProgram != null)
            {
                // Designer transactions are mirrored one to one, so nested designer transactions
                // produce nested Begin/End calls on the change service.
                parentProgram.ChangeService.BeginTransaction();
            }
        }

        private void designerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            if (parentProgram != null)
            {
                parentProgram.ChangeService.EndTransaction();
            }
        }

        public void SetParentProgram(ProgramModel parentProgram)
        {
            // Only one program may be attached; in release builds a second call simply replaces
            // the first without the assertion.
            Debug.Assert(this.parentProgram == null,
                    "UNDO: some UndoEngine was still associated with the project.");

            this.parentProgram = parentProgram;
        }

        protected override UndoUnit CreateUndoUnit(string name, bool primary)
        {
            // Only primary units get the HMIUndoUnit type; any other unit that reaches AddUndoUnit
            // fails the type test there and is discarded.
            if (primary)
                return new HMIUndoUnit(this, name);

            return base.CreateUndoUnit(name, primary);
        }

        protected override void AddUndoUnit(UndoUnit unit)
        {
            HMIUndoUnit undoUnit = unit as HMIUndoUnit;
            // A unit is dropped, not queued, when it is not an HMIUndoUnit, when no program is
            // attached, or when the program's undo engine is inactive.
            if (undoUnit == null || parentProgram == null ||
                    !parentProgram.ChangeService.IsUndoEngineActive)
            {
                DiscardUndoUnit(unit);
                return;
            }

            parentProgram.ChangeService.UndoEngine.AddUndoAction(new HMIUndoAction(undoUnit));
        }

        public void AddUndoAction(WelreVio.UndoEngine.UndoAction undoAction)
        {
            // Lets other code add actions to the same history; the action is silently ignored
            // under the same conditions that discard designer units.
            if (parentProgram != null && parentProgram.ChangeService.IsUndoEngineActive)
            {
                parentProgram.ChangeService.UndoEngine.AddUndoAction(undoAction);
            }
        }

        public void Suspend()
        {
            // Setting Enabled to false stops the base engine from recording units; the external
            // engine is suspended too, so Suspend and Resume should be paired.
            this.Enabled = false;
            if (parentProgram != null && parentProgram.ChangeService.UndoEngine != null)
            {
                parentProgram.ChangeService.UndoEngine.Suspend();
            }
        }

        public void Resume()
        {
            this.Enabled = true;
            if (parentProgram != null && parentProgram.ChangeService.UndoEngine != null)
            {
                parentProgram.ChangeService.UndoEngine.Resume();
            }
        }
        
        protected class HMIUndoUnit : UndoEngine.UndoUnit
        {
            public HMIUndoUnit(UndoEngine engine, string name)
            : base(engine, name)
            {
            }

            /// <summary>
            /// Prefers the site name and falls back to Control.Name; unsited non-controls yield
            /// null and are not tracked.
            /// </summary>
            private string GetName(IComponent component)
            {
                if (component == null)
                    return null;

                if (component.Site != null)
                    return component.Site.Name;

                if (component is Control)
                    return ((Control)component).Name;

                return null;
            }

            private void AddAffectedComponent(IComponent component)
            {
                String name = GetName(component);
                // Unnamed components are skipped and repeated names are stored once, so the list
                // holds distinct names in first-seen order.
                if (String.IsNullOrEmpty(name))
                    return;

                if (!affectedComponents.Contains(name))
                    affectedComponents.Add(name);
            }

            public override void ComponentAdded(ComponentEventArgs e)
            {
                base.ComponentAdded(e);

                AddAffectedComponent(e.Component);
            }

            public override void ComponentChanged(ComponentChangedEventArgs e)
            {
                base.ComponentChanged(e);

                // A change to a container's Controls collection does not mark the container
                // itself; only components reported through the other events, or changes to other
                // members, are recorded.
                if (e.Member == null || e.Member.Name != "Controls")
                    AddAffectedComponent(e.Component as IComponent);
            }

            public override void ComponentRemoved(ComponentEventArgs e)
            {
                base.ComponentRemoved(e);

                AddAffectedComponent(e.Component);
            }

            /// <summary>
            /// Matches recorded names against the components currently in the container, excluding
            /// the root. If the unit recorded "button1" and "label2" and only button1 still exists,
            /// the list holds just button1. With no match it holds only the root, and without a
            /// host it is empty.
            /// </summary>
            internal object GetAffectedObject()
            {
                ArrayList result = new ArrayList();

                IDesignerHost host = GetService(typeof(IDesignerHost))
                        as IDesignerHost;

                if (host != null)
                {
                    foreach (IComponent component in host.Container.Components)
                    {
                        if ((component != host.RootComponent) &&
                                affectedComponents.Contains(GetName(component)))
                        {
                            result.Add(component);
                        }
                    }

                    if (result.Count == 0)
                        result.Add(host.RootComponent);
                }

                return result;
            }

            private List<String> affectedComponents = new List<string>();
        }

        protected class HMIUndoAction : WelreVio.UndoEngine.UndoAction
        {
            public HMIUndoAction(HMIUndoUnit undoUnit)
            {
                if (undoUnit == null)
                    throw new ArgumentNullException("undoUnit");

                this.undoUnit = undoUnit;
            }

            public override string Name
            {
                get
                {
                    return undoUnit.Name;
                }
            }

            public override object Undo()
            {
                undoUnit.Undo();
                // The returned list tells the caller which components the undo touched.
                return undoUnit.GetAffectedObject();
            }

            public override object Redo()
            {
                // UndoEngine.UndoUnit.Undo reverses the unit's current state each time it runs, so
                // the same call performs the redo.
                undoUnit.Undo();
                return undoUnit.GetAffectedObject();
            }

            private HMIUndoUnit undoUnit;
        }

        private WelreVio.Program.ProgramModel parentProgram;
    }
}
