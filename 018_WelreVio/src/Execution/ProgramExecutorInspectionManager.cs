/*
 * Keeps a record per macrofilter name of what needs inspection: preview references from previews
 * and editor canvases, HMI reads and writes, and breakpoint positions. The executor then asks
 * whether a macro or one of its items should be inspected. GetMacro creates a record on demand. A
 * removal drops the record once IsEmpty holds. TryGetMacro caches the last name and record it
 * looked up, so every path that adds or removes records keeps that cache in step. The record state
 * is guarded by stateLock. SetEditorView and RemoveEditorView read and change editorViewMacros
 * before taking the lock.
 */
using System;
using System.Collections.Generic;
using static ZENLEVIO.Common.Executor;


using WelreVio.Controls.ProgramEditor;

namespace WelreVio.Execution
{
    /// <summary>
    /// Manages definition of internal inspection points of a program;
    /// the purpose of inspection points is to obtain the correct update of status of inspected filter instances and HMI variables,
    /// what is needed in all active instances of ProgramExecutor.
    /// </summary>
    internal class ProgramExecutorInspectionManager
    {
        //this manager is accessed from UI thread by the designer as well as from task threads
        //be careful with managing the state!

        readonly object stateLock = new object();
        /// <summary>
        /// Keyed by macrofilter name; RemoveAllBreakpoints can leave a record here that is already
        /// empty until RemoveEmptyInspectionPoints runs.
        /// </summary>
        readonly Dictionary<string, InspectedMacro> inspectedMacrofilters = new Dictionary<string, InspectedMacro>();
        InspectionBreakMode breakMode = InspectionBreakMode.Never;
        /// <summary>
        /// Maps each editor canvas to the macro name it shows; each entry accounts for one
        /// NumPreviewRefs on that macro's record.
        /// </summary>
        readonly Dictionary<ProgramCanvas, string> editorViewMacros = new Dictionary<ProgramCanvas, string>();
        ProgramVisualizationMode visualizationMode;
        /// <summary>
        /// Any inspection query for this macro name answers true.
        /// </summary>
        string currentMacroBreakpoint;
        /// <summary>
        /// With lastMacroName set and this field null, the name is cached as absent.
        /// </summary>
        InspectedMacro lastMacroItem;
        string lastMacroName;

        private struct BreakpointPos
        {
            public int VariantIndex;
            public int InstanceIndex;
        }

        private class InspectedMacro
        {
            /// <summary>
            /// Decrements are guarded, so the count never goes below zero.
            /// </summary>
            public int NumPreviewRefs;
            public bool HasHMIReads;
            public bool HasHMIWrites;
            public List<BreakpointPos> BreakPoints;

            public bool IsEmpty()
            {
                // A null breakpoint list and an empty one both count as empty.
                return NumPreviewRefs <= 0 && !HasHMIReads && !HasHMIWrites && (BreakPoints == null || BreakPoints.Count == 0);
            }

            public bool HasBreakPoint(int variantIndex, int instanceIndex)
            {
                if (BreakPoints != null)
                    foreach (BreakpointPos b in BreakPoints)
                        if (b.VariantIndex == variantIndex && b.InstanceIndex == instanceIndex)
                            return true;
                return false;
            }

            public void AddBreakPoint(int variantIndex, int instanceIndex)
            {
                // Duplicate positions are ignored, so each position appears once; the list is
                // created only when the first breakpoint is added.
                if (!HasBreakPoint(variantIndex, instanceIndex))
                {
                    if (BreakPoints == null)
                        BreakPoints = new List<BreakpointPos>();
                    BreakPoints.Add(new BreakpointPos{VariantIndex = variantIndex, InstanceIndex = instanceIndex});
                }
            }

            public void RemoveBreakPoint(int variantIndex, int instanceIndex)
            {
                if (BreakPoints != null)
                    BreakPoints.RemoveAll(i => i.VariantIndex == variantIndex && i.InstanceIndex == instanceIndex);
            }
        }


        /// <summary>
        /// Misses are cached as null too, so repeated lookups of an unknown name skip the
        /// dictionary. A null or empty name throws.
        /// </summary>
        private InspectedMacro TryGetMacro(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Empty name of macrofilter in program inspection points manager.");

            if (name == lastMacroName)
                return lastMacroItem;

            InspectedMacro result;
            if (!inspectedMacrofilters.TryGetValue(name, out result))
                result = null;
            lastMacroName = name;
            lastMacroItem = result;
            return result;
        }

        private InspectedMacro GetMacro(string name)
        {
            InspectedMacro result = TryGetMacro(name);
            if (result == null)
            {
                result = new InspectedMacro();
                // The key is absent here because TryGetMacro just missed, so Add cannot throw. The
                // cache must be updated: TryGetMacro cached null for this name, and without the
                // update the next GetMacro would miss again and Add the same key a second time,
                // which throws.
                inspectedMacrofilters.Add(name, result);
                if (lastMacroName == name)
                    lastMacroItem = result;
            }
            return result;
        }

        private void RemoveMacro(string name)
        {
            // The name stays cached with a null record, which correctly reads as absent after the
            // removal.
            if (lastMacroName == name)
                lastMacroItem = null;
            inspectedMacrofilters.Remove(name);
        }

        public void SetVisualizationMode(ProgramVisualizationMode mode)
        {
            lock (stateLock)
                visualizationMode = mode;
        }

        public void SetCurrentBreakMode(InspectionBreakMode mode, string macroBreakpoint = null)
        {
            lock (stateLock)
            {
                breakMode = mode;
                currentMacroBreakpoint = macroBreakpoint;
            }
        }

        public void Clear()
        {
            lock (stateLock)
            {
                lastMacroName = null;
                lastMacroItem = null;
                inspectedMacrofilters.Clear();
                editorViewMacros.Clear();
                currentMacroBreakpoint = null;
            }
        }

        public void AddPreviewedMacrofilter(string macrofilterName)
        {
            // Each call adds one reference, and RemovePreviewedMacrofilter takes one away.
            lock (stateLock)
                GetMacro(macrofilterName).NumPreviewRefs++;
        }

        public void RemovePreviewedMacrofilter(string macrofilterName)
        {
            lock (stateLock)
            {
                InspectedMacro macroItem = TryGetMacro(macrofilterName);
                if (macroItem != null)
                {
                    if (macroItem.NumPreviewRefs > 0)
                        macroItem.NumPreviewRefs--;
                    if (macroItem.IsEmpty())
                        RemoveMacro(macrofilterName);
                }
            }
        }

        internal void SetEditorView(ProgramCanvas editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            string newMacro = editor.MacrofilterVariant.ParentMacro.Name;

            string prevMacro;
            if (editorViewMacros.TryGetValue(editor, out prevMacro))
            {
                // The same macro as before leaves the counts unchanged, so repeated calls for one
                // canvas do not add references.
                if (prevMacro == newMacro)
                    return;
                editorViewMacros[editor] = newMacro;
            }
            else
            {
                prevMacro = null;
                editorViewMacros.Add(editor, newMacro);
            }

            lock (stateLock)
            {
                // The reference moves from the old macro to the new one. For example, a canvas
                // that switches from A to B takes A's count from 1 to 0; with no HMI use or
                // breakpoints A is removed, and B's count goes to 1.
                if (prevMacro != null)
                {
                    InspectedMacro prevItem = TryGetMacro(prevMacro);
                    if (prevItem != null)
                    {
                        if (prevItem.NumPreviewRefs > 0)
                            prevItem.NumPreviewRefs--;
                        if (prevItem.IsEmpty())
                            RemoveMacro(prevMacro);
                    }
                }
                GetMacro(newMacro).NumPreviewRefs++;
            }
        }

        public void RemoveEditorView(ProgramCanvas editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            string prevMacro;
            if (!editorViewMacros.TryGetValue(editor, out prevMacro))
                return;
            // The mapping is removed first, so a second call for the same canvas returns early and
            // cannot decrement twice.
            editorViewMacros.Remove(editor);

            lock (stateLock)
            {
                InspectedMacro prevItem = TryGetMacro(prevMacro);
                if (prevItem != null)
                {
                    if (prevItem.NumPreviewRefs > 0)
                        prevItem.NumPreviewRefs--;
                    if (prevItem.IsEmpty())
                        RemoveMacro(prevMacro);
                }
            }
        }

        public void AddHMIReader(string macroName)
        {
            lock (stateLock)
                GetMacro(macroName).HasHMIReads = true;
        }

        public void AddHMIWriter(string macroName)
        {
            lock (stateLock)
                GetMacro(macroName).HasHMIWrites = true;
        }

        public void AddBreakpoint(ExecutionRawLocation location)
        {
            lock (stateLock)
                GetMacro(location.MacrofilterName).AddBreakPoint(location.MacrofilterVariantIndex, location.ExecutorInstanceIndex);
        }

        public void RemoveBreakpoint(ExecutionRawLocation location)
        {
            lock (stateLock)
            {
                InspectedMacro macroItem = TryGetMacro(location.MacrofilterName);
                if (macroItem != null)
                {
                    macroItem.RemoveBreakPoint(location.MacrofilterVariantIndex, location.ExecutorInstanceIndex);
                    if (macroItem.IsEmpty())
                        RemoveMacro(location.MacrofilterName);
                }
            }
        }

        public void RemoveAllBreakpoints()
        {
            // Records are kept even if this empties them; RemoveEmptyInspectionPoints drops them
            // later.
            lock (stateLock)
                foreach (KeyValuePair<string, InspectedMacro> item in inspectedMacrofilters)
                    item.Value.BreakPoints = null;
        }

        public void RemoveEmptyInspectionPoints()
        {
            // take a lock, although only called from within an execution task
            lock (stateLock)
            {
                // Names are collected first because RemoveMacro changes the dictionary, which
                // cannot happen while it is being enumerated.
                List<string> emptyMacros = null;
                foreach (KeyValuePair<string, InspectedMacro> item in inspectedMacrofilters)
                    if (item.Value.IsEmpty())
                    {
                        if (emptyMacros == null)
                            emptyMacros = new List<string>();
                        emptyMacros.Add(item.Key);
                    }
                if (emptyMacros != null)
                    foreach (string name in emptyMacros)
                        RemoveMacro(name);
            }
        }

        /// <summary>
        /// The rules are checked in order, and the first one that matches returns true. Macro-wide
        /// rules come first, then run-status rules, then the macro's own record.
        /// </summary>
        public bool HasMacroItemInspections(string macroName, ItemType itemType, int variantIndex, int instanceIndex, RunProcessStatus status)
        {
            lock (stateLock)
            {
                //breakpointed macro is always inspected
                if (macroName == currentMacroBreakpoint)
                    return true;
                
                //inspect always if breakMode needs information for all instances execution
                if (breakMode == InspectionBreakMode.Never)
                    return true;

                //take care properly in cases when the BreakIteration has been requested
                //(ordinary breakpoints can be skipped)
                if (status.IsAtTaskBreakPoint)
                {
                    // At a task breakpoint, inspection happens unless the view updates once an
                    // iteration and the break mode is not EveryIteration.
                    bool inspect =
                        visualizationMode != ProgramVisualizationMode.UpdateOnceAnIteration ||
                        breakMode == InspectionBreakMode.EveryIteration;
                    if (inspect)
                        return true;
                }

                if (status.IsProgramIterationFinished)
                {
                    bool inspect =
                        visualizationMode != ProgramVisualizationMode.UpdateOnceAnIteration ||
                        breakMode == InspectionBreakMode.EveryProgramIteration;
                    if (inspect)
                        return true;
                }

                // From here on, a macro without a record is never inspected.
                InspectedMacro macroItem = TryGetMacro(macroName);
                if (macroItem == null)
                    return false;

                //inspect HMI read instances
                if (itemType == ItemType.FILTER && macroItem.HasHMIReads)
                    return true;

                //standard breakpoint
                if (macroItem.HasBreakPoint(variantIndex, instanceIndex))
                    return true;

                // At a breakpoint, previewed macros are inspected unless the view updates once an
                // iteration, and macros with HMI writes are always inspected.
                if (status.IsAtBreakPoint)
                {
                    //mri breakpoint -> preview macros are inspected as well as HMI writes
                    bool inspect = (visualizationMode != ProgramVisualizationMode.UpdateOnceAnIteration && macroItem.NumPreviewRefs > 0) || macroItem.HasHMIWrites;
                    if (inspect)
                        return true;
                }
                else if (visualizationMode == ProgramVisualizationMode.UpdateAfterEachFilter && macroItem.NumPreviewRefs > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The per-macro records are not consulted, so this returns true only for the breakpointed
        /// macro or in Never mode.
        /// </summary>
        public bool HasMacroInspections(string macroName)
        {
            lock (stateLock)
            {
                //breakpointed macro is always inspected
                if (macroName == currentMacroBreakpoint)
                    return true;
                
                //inspect always if breakMode needs information for all instances execution
                if (breakMode == InspectionBreakMode.Never)
                    return true;
            }

            return false;
        }
    }
}
