/*
 * Picks the ports shown in an automatic image preview for the selected macrofilter variant and
 * instance. Callers set the selection through SetMacroSelection and pass program change
 * notifications in. Most notifications only set requiresUpdate, and OnProgramChanged turns a
 * pending update, or a change that affects the selected macro, into InvalidateLayouts and
 * OnSelectionChanged. CreatePreviewLayouts builds a single image PreviewLayout: it finds a first
 * image port, gathers image-view ports from the related instances, removes redundant ports and
 * sorts them, then places the first image port in front.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using WelreVio.Program;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio
{
	sealed class MacroAutoPreviewCreator : AutoPreviewCreator
	{
		MacrofilterVariant selectedVariant;
		/// <summary>
		/// Stays null when no instance or a ghost instance was given.
		/// </summary>
		MacrofilterInstance selectedInstance;
		/// <summary>
		/// Set by change notifications, consumed by OnProgramChanged and reset by ClearSelection.
		/// </summary>
		bool requiresUpdate;

        public override bool IsSelectionEmpty
        {
            get
            {
                return selectedVariant == null;
            }
        }

		/// <summary>
		/// A null variant clears the selection. A ghost instance is treated as no instance. Layouts
		/// are invalidated and listeners told only when the variant or instance actually differs.
		/// </summary>
		public void SetMacroSelection(MacrofilterVariant variant, MacrofilterInstance instance)
        {
            if (variant == null)
            {
                if (ClearSelection())
                    OnSelectionChanged(false);
                return;
            }

            if (instance != null && instance.IsGhostInstance)
                instance = null;

            bool changed = false;

            if (selectedVariant != variant)
            {
                selectedVariant = variant;
                changed = true;
            }

            if (selectedInstance != instance)
            {
                selectedInstance = instance;
                changed = true;
            }

            if (changed)
            {
                InvalidateLayouts();
                OnSelectionChanged(false);
            }
        }

        /// <summary>
        /// Returns false when there is nothing to clear (no variant and no pending update), so
        /// callers skip a redundant OnSelectionChanged.
        /// </summary>
        bool ClearSelection()
        {
            if (selectedVariant == null && !requiresUpdate)
                return false;
            selectedVariant = null;
            selectedInstance = null;
            ClearLayouts();
            requiresUpdate = false;
            return true;
        }

		public override void Clear()
		{
            if (ClearSelection())
                OnSelectionChanged(true);
            base.Clear();
		}

        public void InstanceChanged(FilterInstance instance)
        {
            // Instances in a section flagged IsInitialize, or in another variant, never trigger a
            // rebuild.
            if (!instance.ParentSection.IsInitialize && instance.ParentVariant == selectedVariant)
                requiresUpdate = true;
        }

        public void PortTypeChanged(Port port)
        {
            if (LayoutsContainsPort(port))
                requiresUpdate = true;
        }

        public void RemoveViewsOfPort(Port port)
        {
            // Port view flags are removed in every case; a rebuild is marked only when a current
            // layout shows the port.
            RemovePortViewFlags(port);
            if (LayoutsContainsPort(port))
                requiresUpdate = true;
        }

        public void RemoveViewsOfFilterInstance(FilterInstance instance)
        {
            if (!instance.ParentSection.IsInitialize && instance.ParentVariant == selectedVariant)
                requiresUpdate = true;
        }

        public void RemoveViewsOfMacrofilterInstance(MacrofilterInstance instance)
        {
            // Only the removal of the selected instance clears the whole selection, and the
            // notification passes true.
            if (selectedVariant != null && selectedInstance == instance)
            {
                ClearSelection();
                OnSelectionChanged(true);
            }
        }

        public void OnProgramChanged(ProgramChangeEventArgs e)
        {
            // A pending update, or a change that lists the selected macro among the affected ones,
            // triggers the rebuild; requiresUpdate is passed to OnSelectionChanged before it is
            // reset.
            if (requiresUpdate || (selectedVariant != null && e.AffectedMacrofilters.Contains(selectedVariant.ParentMacro)))
            {
                InvalidateLayouts();
                OnSelectionChanged(requiresUpdate);
                requiresUpdate = false;
            }
        }

        private static bool IsImageLikePort(Port port, bool region)
        {
            return region ? IsRegionPort(port) : IsImagePort(port);
        }

        /// <summary>
        /// Disabled instances are never used; diagnostic ones (marked, or with a valid diagnostic
        /// mode) count only when diagnostics-mode execution is enabled.
        /// </summary>
        private static bool IsInstanceValid(FilterInstance instance)
        {
            if (instance.IsEffectivelyDisabled)
                return false;
            if ((instance.IsMarkedAsDiagnostic || (instance.InstanceMode.IsValid && instance.InstanceMode.IsDiagnostic)) &&
                !AVSSettings.Instance.Options.ExecutionInDiagnosticsMode)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the first connected, non-diagnostic image or region output, in instance order,
        /// that feeds a filter instance input in the Process section.
        /// </summary>
        OutputPort FindSourceImage(MacrofilterVariantSection section, bool region)
        {
            // Searching output of acquistion image maker
            foreach (var instance in section.Instances)
            {
                if (!IsInstanceValid(instance))
                    continue;
                if (instance.IsMarkedAsDiagnostic)
                    continue;
                foreach (var output in instance.Outputs)
                {
                    if (!output.IsConnected || !IsImageLikePort(output, region) || output.IsDiagnostic)
                        continue;

                    foreach (var connection in output.Connections)
                    {
                        if (connection.DestinationPort is FilterInstanceInput && connection.DestinationPort.ParentSectionType == MacrofilterVariantSectionType.Process)
                            return output;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a macro input that is image-like, connected, and has at least one connection
        /// into this variant.
        /// </summary>
        OutputPort FindMacroInputSourceImage(MacrofilterVariant variant, bool region)
        {
            foreach (var input in variant.ParentMacro.Inputs)
            {
                if (input.Port.IsConnected && IsImageLikePort(input.Port, region))
                {
                    if (input.Port.Connections.Any((Connection con) => con.DestinationPort.ParentMacroVariant == variant))
                        return input.Port;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the instances from last to first and returns the first visible, non-diagnostic
        /// image-like output, that is, the last image the section produces; no connection is
        /// required.
        /// </summary>
        OutputPort FindLastImage(MacrofilterVariantSection section, bool region)
        {
            List<FilterInstance> instances = section.Instances;
            for (int i = instances.Count - 1; i >= 0; --i)
            {
                if (!IsInstanceValid(instances[i]))
                    continue;
                foreach (var output in instances[i].Outputs)
                {
                    if (IsImageLikePort(output, region) && !output.IsHidden && !output.IsDiagnostic)
                        return output;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds each filter whose input receives this port within the same variant; the Contains
        /// check makes the list double as a visited set.
        /// </summary>
        static void PushPortOnStack(List<FilterInstance> stack, OutputPort port, MacrofilterVariant variant)
        {
            if (!port.IsConnected)
                return;
            foreach (var connection in port.Connections)
            {
                var input = connection.DestinationPort as FilterInstanceInput;
                if (input != null && input.ParentMacroVariant == variant && !stack.Contains(input.ParentFilter))
                    stack.Add(input.ParentFilter);
            }
        }

        bool IsImageViewPrimitivePort(Port port)
        {
            // Rejects invalid or generic ports and arrays deeper than two levels before asking
            // ImageView how well it supports the port.
            if (!port.IsValid || !port.DataType.IsValid || port.DataType.IsGeneric || port.DataType.ArrayRank > 2)
                return false;
            Data.PortSupportType portSubtype = Data.ImageView.GetPortSupportLevel(port);
            return portSubtype == Data.PortSupportType.Secondary || portSubtype == Data.PortSupportType.Main;
        }

        protected override void CreatePreviewLayouts()
        {
            if (selectedVariant == null)
            {
                ClearLayouts();
                return;
            }

            PreviewLayout prLayout = new PreviewLayout(PreviewType.Image, 0);
            OutputPort firstImagePort = null;

            // Search order for the first image: for Task macros with acquisition instances, an
            // acquisition output feeding processing (image, then region), then a macro input
            // (image, then region).
            if (selectedVariant.ParentMacro.Structure == MacroStructure.Task && selectedVariant.SectionAcquisition.Instances.Count > 0)
            {
                firstImagePort = FindSourceImage(selectedVariant.SectionAcquisition, false);
                if (firstImagePort == null)
                    firstImagePort = FindSourceImage(selectedVariant.SectionAcquisition, true);
            }
            if (firstImagePort == null)
            {
                firstImagePort = FindMacroInputSourceImage(selectedVariant, false) ?? FindMacroInputSourceImage(selectedVariant, true);
            }

            // With no source found, the preview falls back to the last acquisition image and to
            // every processing instance; the first plain image output also becomes the first port
            // if still none.
            if (firstImagePort == null)
            {
                if (selectedVariant.ParentMacro.Structure == MacroStructure.Task && selectedVariant.SectionAcquisition.Instances.Count > 0)
                    firstImagePort = FindLastImage(selectedVariant.SectionAcquisition, false) ?? FindLastImage(selectedVariant.SectionAcquisition, true);
                foreach (var instance in selectedVariant.SectionProcessing.Instances)
                {
                    if (!IsInstanceValid(instance))
                        continue;

                    List<FilterInstanceInput> inputs;
                    List<OutputPort> outputs;
                    GetInstancePreviewablePorts(instance, out inputs, out outputs);

                    foreach (var input in inputs)
                    {
                        if (IsImageViewPrimitivePort(input))
                            prLayout.Ports.Add(input);
                    }

                    foreach (var output in outputs)
                    {
                        if (IsImageViewPrimitivePort(output))
                            prLayout.Ports.Add(output);
                        else if (firstImagePort == null && IsImagePort(output))
                            firstImagePort = output;
                    }
                }
            }
            else
            {
                // With a source found, only instances reachable through connections from that port
                // are gathered.
                List<FilterInstance> backwards = new List<FilterInstance>();

                PushPortOnStack(backwards, firstImagePort, selectedVariant);    // Add instance connected to the firstImagePort (one level)
                // The list grows while it is scanned; because filters are never added twice, the
                // loop ends. Invalid instances stay in the list but their outputs are not
                // followed.
                for (int i = 0; i < backwards.Count; i++)                       // Add instances *backwards* (whole graph)
                {
                    if (!IsInstanceValid(backwards[i]))
                        continue;
                    foreach (var output in backwards[i].Outputs)
                        PushPortOnStack(backwards, output, selectedVariant);
                }

                // Ports are added in the reverse of discovery order.
                for (int i = backwards.Count - 1; i >= 0; i--)                  // Add their preview ports
                {
                    if (!IsInstanceValid(backwards[i]))
                        continue;

                    List<FilterInstanceInput> inputs;
                    List<OutputPort> outputs;
                    GetInstancePreviewablePorts(backwards[i], out inputs, out outputs);

                    foreach (var input in inputs)
                    {
                        if (IsImageViewPrimitivePort(input))
                            prLayout.Ports.Add(input);
                    }

                    foreach (var output in outputs)
                    {
                        if (IsImageViewPrimitivePort(output))
                            prLayout.Ports.Add(output);
                    }
                }
            }

            // Redundant ports are removed and the rest sorted before the first image port is
            // inserted, so that port stays at index 0.
            RemoveRedundantPorts(prLayout.Ports);
            SortImageLayoutPrimitives(prLayout.Ports);

            if (firstImagePort != null)
                prLayout.Ports.Insert(0, firstImagePort);
            
            // The instance may be null when the selection has no instance.
            prLayout.SetMacrofilterInstance(selectedInstance);
            SetNewLayouts(prLayout);
        }
    }
}
