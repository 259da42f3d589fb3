using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using WelreVio.Data;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio
{
    /// <summary>
    /// Defines basic interface of <see cref="AutoPreviewCreator"/> objects.
    /// </summary>
    /// <seealso cref="AutoPreview"/>
    abstract class AutoPreviewCreator
    {
        #region Public types

        /// <summary>
        /// A handler for the <see cref="SelectionChanged"/> event.
        /// </summary>
        public delegate void SelectionChangedEcentHandler(object sender, SelectionChangedEventArgs e);

        /// <summary>
        /// Provides data for the <see cref="SelectionChanged"/> event.
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Determines whether the auto-preview layout hierarchy should be redrawn.
            /// </summary>
            private bool requiresUpdate;

            /// <summary>
            /// Creates a new object.
            /// </summary>
            /// <param name="requiresUpdate">
            /// Passed to the <see cref="SelectionChangedEventArgs.RequiresUpdate">requiresUpdate</see> property.
            /// </param>
            public SelectionChangedEventArgs(bool requiresUpdate)
            {
                this.requiresUpdate = requiresUpdate;
            }

            /// <summary>
            /// Determines whether the auto-preview layout hierarchy should be redrawn.
            /// </summary>
            /// <remarks>Even if the sender indicates redrawing is not required, it may be necessary to re-check preview
            /// flags for indicated ports when this property is <see langword="true"/>.</remarks>
            public bool RequiresUpdate
            {
                get { return requiresUpdate; }
            }
        }

        public enum PreviewType
        {
            Unspecified = 0, // the preview layout contains ports which should be previewed in standard order

            Image = 1,   // primary image
            AuxImage = 2,   // image 2, 3, 4 or 5
            Primitive3D = 3,
            Text = 4,   // simple text, e.g. int, bool, string or enum
            Profile = 5,
            Histogram = 6,
            HexView = 7,

            // A special type which forces the layout to be displayed with the AdditionalOutputView.
            // The types below are specializations of this type. ViewType defined by Create() method is ignored.
            AdditionalArrayText = 101,
            AdditionalImage = 102,
            AdditionalProfileArray = 103,
            AdditionalHistogramArray = 104,
            AdditionalPrimitiveText = 105,
            AdditionalPrimitiveArrayText = 106,
        };

        /// <summary>
        /// Represents a <i>single</i> level of an auto-preview hierarchy.
        /// </summary>
        /// <remarks>
        /// The instances created by this class are stored by the
        /// <see cref="AutoPreview"/> class which caches them
        /// for later use.
        /// </remarks>
        /// <seealso cref="AutoPreview"/>
        public sealed class PreviewLayout
        {
            private readonly PreviewType previewType;
            private readonly List<Port> ports;

            private MacrofilterInstance macroInstance;

            private int priority;

            public PreviewLayout(PreviewType previewType, int priorityBias = 0)
            {
                this.previewType = previewType;
                this.ports = new List<Port>();

                // Priority groups layouts by type in bands of 10000, with the bias ordering within
                // a band: an Image layout with bias 5 gets 10005 and an AuxImage layout with bias
                // 0 gets 20000. A bias of 10000 or more would cross into the next type's band.
                this.priority = (int)previewType * 10000 + priorityBias;
            }

            public void Add(Port port)
            {
                ports.Add(port);
            }

            public PreviewType PreviewType
            {
                get { return previewType; }
            }

            public int Priority
            {
                get { return priority; }
            }

            public List<Port> Ports
            {
                get { return ports; }
            }

            public IEnumerable<InstancedPort> InstancedPorts
            {
                get
                {
                    // When no macrofilter instance has been set, no instanced ports are yielded,
                    // even if the layout holds ports.
                    if (macroInstance == null)
                        yield break;
                    foreach (Port p in ports)
                        yield return macroInstance.GetInstancePort(p);
                }
            }

            /// <summary>
            /// Determines whether the instance does not contain any preview information.
            /// </summary>
            public bool IsEmpty
            {
                get { return ports.Count == 0; }
            }

            public void SetMacrofilterInstance(MacrofilterInstance macrofilterInstance)
            {
                this.macroInstance = macrofilterInstance;
            }

            /// <summary>
            /// Gets the <see cref="DataView"/>-derived type which is used to display data
            /// for the predefined layout types.
            /// </summary>
            /// <returns>
            /// A proper <see cref="DataView"/>-derived type which can display data which is represented by
            /// the containing ports or <see langword="null"/> when the layout is <see cref="IsEmpty">empty</see>
            /// and there is no way to determine which type of the preview window should be used (should be
            /// handled by the caller).
            /// </returns>
            public Type GetDataViewType()
            {
                if (IsEmpty)
                    return null;

                switch (previewType)
                {
                    case PreviewType.Image:
                    case PreviewType.AuxImage:
                    case PreviewType.AdditionalImage:
                        return typeof(ImageView);

                    case PreviewType.Primitive3D:
                        return typeof(Data.View3D.View3D);

                    case PreviewType.Text:
                    case PreviewType.AdditionalArrayText:
                    case PreviewType.AdditionalPrimitiveText:
                    case PreviewType.AdditionalPrimitiveArrayText:
                        return typeof(TextView);

                    case PreviewType.Histogram:
                    case PreviewType.AdditionalHistogramArray:
                        return typeof(HistogramView);

                    case PreviewType.Profile:
                    case PreviewType.AdditionalProfileArray:
                        return typeof(ProfileView);

                    case PreviewType.HexView:
                        return typeof(HexDataView);

                    default:
                        DataHandlerManager dataManager = DataHandlerManager.Instance;
                        // Unspecified, or any type not listed above, falls back to the view type
                        // of the first port. The IsEmpty check above ensures that port exists.
                        return dataManager.FindDataViewType(ports[0]);
                }
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// A constant value describing the number of preview layouts (i.e. levels of program preview).
        /// </summary>
        public const int PreviewLayoutsCount = 4;

        /// <summary>
        /// Gets an object which represents preview information for the specified
        /// level of the auto-preview hierarchy.
        /// </summary>
        /// <param name="level">
        /// A level of the auto-preview hierarchy. Should be a number from the range <c>[0;</c>
        /// <see cref="PreviewLayoutsCount">PreviewLayoutsCount</see><c>)</c>.
        /// </param>
        /// <returns>
        /// An object which represents preview information for the specified
        /// level of the auto-preview hierarchy. In case <see langword="null"/> is returned
        /// neither the caller nor the callee knows which <see cref="PreviewLayout"/>
        /// instance should be used for the specified level. This does <i>not</i> mean
        /// that the window contains not relevant information, so <see cref="PreviewLayout.IsEmpty"/>
        /// of the returned object is <i>not</i> necessary <see langword="true"/> in this scenario.
        /// </returns>
        /// <remarks>
        /// Layouts are created on demand when they are not valid and cached until
        /// they are cleared or invalidated.
        /// </remarks>
        public PreviewLayout GetLayout(int level)
        {
            // The flag is set before CreatePreviewLayouts runs, so an override that calls
            // ClearLayouts or SetNewLayouts does not recurse into another rebuild through
            // GetLayout.
            if (!isValid)
            {
                isValid = true;
                CreatePreviewLayouts();
            }

            // A level outside the range returns null instead of throwing, the same as a level with
            // no layout.
            if (level < 0 || level >= PreviewLayoutsCount || layouts[level] == null)
                return null;

            return layouts[level];
        }

        /// <summary>
        /// Clears the cached layouts and all port view flags.
        /// </summary>
        public virtual void Clear()
        {
            ClearLayouts();
            portViewFlags.Clear();
        }

        public void SetPortViewFlags(Port port, int level, PortViewFlags flags)
        {
            if (level < 0 || level >= PreviewLayoutsCount)
                return;

            PortViewFlags[] viewsFlags;
            if (!portViewFlags.TryGetValue(port, out viewsFlags))
            {
                // No array is created just to store None, so ports without any flags never become
                // dictionary entries.
                if (flags == PortViewFlags.None)
                    return;

                viewsFlags = new PortViewFlags[PreviewLayoutsCount];
                portViewFlags.Add(port, viewsFlags);
            }

            viewsFlags[level] = flags;
        }

        public PortViewFlags GetPortViewFlags(Port port, int level)
        {
            PortViewFlags[] viewsFlags;
            if (!portViewFlags.TryGetValue(port, out viewsFlags))
                return PortViewFlags.None;

            // Arrays always have PreviewLayoutsCount elements. The range check only guards against
            // an out-of-range level.
            if (level >= 0 && level < viewsFlags.Length)
                return viewsFlags[level];
            return PortViewFlags.None;
        }

        public void RemovePortViewFlags(Port port)
        {
            portViewFlags.Remove(port);
        }

        private bool NeedsSave()
        {
            foreach (KeyValuePair<Port, PortViewFlags[]> pair in portViewFlags)
            {
                if (pair.Key != null && pair.Value != null)
                {
                    // The root element is created only when at least one flag is set, so an empty
                    // preview state is not written as an empty element.
                    if (pair.Value.Any(f => f != PortViewFlags.None))
                    {
                        // Found a real flag.
                        return true;
                    }
                }
            }

            // No preview flags found which have currently valid ports.
            return false;
        }

        public XmlElement SaveToXml(XmlDocument document, string nodeName)
        {
            if (!NeedsSave())
                return null;

            XmlElement root = document.CreateElement(nodeName);

            foreach (KeyValuePair<Port, PortViewFlags[]> pair in portViewFlags)
            {
                Port port = pair.Key;
                PortViewFlags[] viewFlags = pair.Value;

                if (port == null || viewFlags == null)
                    continue;

                for (int i = 0; i < viewFlags.Length; ++i)
                {
                    // Each level with a flag set becomes its own element carrying a ViewLevel
                    // attribute. A port flagged on 3 levels produces 3 sibling elements.
                    if (viewFlags[i] != PortViewFlags.None)
                    {
                        XmlElement viewsNode = DataPreviewSaveHelper.SavePortToXml(root.OwnerDocument, port);
                        if (viewsNode == null)
                            continue;

                        DataPreviewSaveHelper.SavePreviewFlagsToXml(viewsNode, viewFlags[i]);

                        viewsNode.SetAttribute("ViewLevel", i.ToString());
                        root.AppendChild(viewsNode);
                    }
                }
            }

            // Every SavePortToXml call may return null, so an element can still end up with no
            // children even after NeedsSave succeeded.
            if (root.ChildNodes.Count == 0)
                return null;

            return root;
        }

        public void LoadFromXml(XmlNode node, ProgramModel program)
        {
            foreach (XmlNode portNode in node.ChildNodes)
            {
                if (portNode.NodeType != XmlNodeType.Element)
                    continue;

                // Each port element is loaded on its own. A failure on one element, or a missing
                // or unparsable ViewLevel, skips only that element, and an out-of-range level is
                // ignored by SetPortViewFlags.
                try
                {
                    Port port = DataPreviewSaveHelper.LoadPortFromXml(portNode, program);
                    if (port == null)
                        continue;

                    PortViewFlags viewFlags = DataPreviewSaveHelper.LoadPreviewFlagsFromXml(portNode);
                    if (viewFlags == PortViewFlags.None)
                        continue;

                    int viewLevel;
                    XmlAttribute xa = portNode.Attributes["ViewLevel"];
                    if (xa == null || !int.TryParse(xa.Value, out viewLevel))
                        continue;

                    SetPortViewFlags(port, viewLevel, viewFlags);
                }
                catch { }
            }
        }

        #endregion

        private readonly PreviewLayout[] layouts = new PreviewLayout[PreviewLayoutsCount];
        private readonly Dictionary<Port, PortViewFlags[]> portViewFlags = new Dictionary<Port, PortViewFlags[]>();

        public event SelectionChangedEcentHandler SelectionChanged;

        public AutoPreviewCreator()
        {
            // The handler is never unsubscribed here, so the settings object keeps every creator
            // alive for as long as that object lives.
            AVSSettings.Instance.Options.ExecutionInDiagnosticsModeChanged += Options_ExecutionInDiagnosticsModeChanged;
        }

        private bool isValid = false;

        /// <summary>
        /// Obtains information about the preview layouts of the selected item.
        /// This is the main method of the class. It should set the <seealso cref="layouts"/> array.
        /// </summary>
        protected abstract void CreatePreviewLayouts();

        /// <summary>
        /// Determines whether current selection of the object is empty.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> when current selection (represented by a concrete object)
        /// is empty and the instance should be prepared to handle completely different selection;
        /// <see langword="false"/> when current selection is not empty.
        /// </returns>
        public abstract bool IsSelectionEmpty { get; }

        private void Options_ExecutionInDiagnosticsModeChanged(object sender, EventArgs e)
        {
            // Switching diagnostics mode changes which outputs GetInstancePreviewablePorts keeps,
            // so the layouts are rebuilt on the next GetLayout call.
            InvalidateLayouts();
            OnSelectionChanged(false);
        }

        /// <summary>
        /// Clears all cached layouts.
        /// </summary>
        /// <remarks>
        /// This method marks the layouts as valid, so no new layouts are created on demand
        /// until <see cref="InvalidateLayouts"/> is called.
        /// </remarks>
        protected void ClearLayouts()
        {
            // This also sets isValid to true, so GetLayout returns nulls without rebuilding until
            // InvalidateLayouts is called.
            for (int i = 0; i < layouts.Length; ++i)
                layouts[i] = null;

            isValid = true;
        }

        /// <summary>
        /// Clears all layouts and marks the instance to create new ones on demand.
        /// </summary>
        /// <remarks>
        /// This method does nothing when <see cref="isValid"/> is already <see langword="false"/>.
        /// </remarks>
        protected void InvalidateLayouts()
        {
            // The ClearLayouts call inside sets isValid back to true, so it has to be reset to
            // false afterwards.
            if (isValid)
            {
                ClearLayouts();
                isValid = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="SelectionChanged"/> event with specified argument.
        /// </summary>
        /// <param name="requiresUpdate">Determines whether layouts should be cached again.</param>
        protected void OnSelectionChanged(bool requiresUpdate)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new SelectionChangedEventArgs(requiresUpdate));
        }

        /// <summary>
        /// Checks if any of the layouts contains a specified port.
        /// </summary>
        /// <param name="port">The port to search for.</param>
        /// <returns>
        /// <see langword="true"/> when the port is contained by any of the <see cref="PreviewLayout"/>
        /// objects this instance contains; <see langword="false"/> when the port is not contained,
        /// or layouts are not valid.
        /// </returns>
        protected bool LayoutsContainsPort(Port port)
        {
            // Invalid layouts have already been cleared, so the search would find nothing anyway.
            if (!isValid)
                return false;

            for (int i = 0; i < layouts.Length; ++i)
            {
                if (layouts[i] != null && layouts[i].Ports.Contains(port))
                    return true;
            }
            return false;
        }

        protected static bool IsImagePort(Port port)
        {
            return port.DataType.GetCoreTypeName() == "Image";
        }

        protected static bool IsRegionPort(Port port)
        {
            return port.DataType.GetCoreTypeName() == "Region";
        }

        private static bool IsRedundantVirtualPort(Port port, List<Port> ports)
        {
            // An empty Property means the port is not a split part of another port, so there is no
            // base to compare against.
            if (port == null || port.Property.IsEmpty)
                return false;

            FilterInstanceOutput outPort = port as FilterInstanceOutput;
            if (outPort != null)
            {
                // check all parent properties in case of two ore more levels splitting
                PortPropertyName parentProperty = PortPropertyName.Parse(outPort.OutputType.Name);
                // The name is trimmed one part at a time so that a port split over two or more
                // levels is hidden if any of its ancestors is already in the list, not just its
                // direct parent.
                while (parentProperty.Size > 1)
                {
                    parentProperty = parentProperty.TrimEnd(1);
                    FilterInstanceOutput parentPort = outPort.ParentFilter.FindOutput(parentProperty.ToString());
                    if (parentPort != null && ports.Contains(parentPort))
                        return true;
                }
                return false;
            }

            VariantStartPort variantStart = port as VariantStartPort;
            if (variantStart != null)
            {
                Macrofilter parent = variantStart.Parent.ParentMacro;
                PortPropertyName parentProperty = PortPropertyName.Parse(variantStart.Parent.Name);
                while (parentProperty.Size > 1)
                {
                    parentProperty = parentProperty.TrimEnd(1);
                    VariantStartPort parentPort = parent.FindStartPort(parentProperty.ToString());
                    if (parentPort != null && ports.Contains(parentPort))
                        return true;
                }
                return false;
            }

            Port basePort = null;
            FilterInstanceInput inPort = port as FilterInstanceInput;
            if (inPort != null)
            {
                basePort = inPort.ParentFilter.FindInput(inPort.PropertyBaseName);
            }
            else
            {
                MacrofilterVariantEndPortProperty property = port as MacrofilterVariantEndPortProperty;

                if (property != null)
                    basePort = property.BaseVariantPort;
            }

            if (basePort != null && ports.Contains(basePort))
                return true;
            return false;
        }

        protected static void RemoveRedundantPorts(List<Port> ports)
        {
            int i = 0;
            // This is an in-place compaction. Index i is where the next kept port is written and j
            // scans every port. Entries at j and beyond are never overwritten, so the Contains
            // checks still see every original port, including ones that will be dropped.
            for (int j = 0; j < ports.Count; ++j)
            {
                Port port = ports[j];

                if (port == null || !port.IsValid || !port.DataType.IsValid)
                    continue;

                // Don't show input if its known output is going to be displayed.
                InputPort inputPort = port as InputPort;
                if (inputPort != null && inputPort.IsConnected)
                {
                    ConnectionMode mode = inputPort.Connection.Mode;
                    if (mode.IsValid)
                    {
                        if (!mode.IsConversion)
                        {
                            // Don't show this port if its connected to another port and this port is shown.
                            if (ports.Contains(inputPort.Connection.SourcePort))
                                continue;
                        }

                        // Don't show this port if there is an earlier input connected to the same source
                        // with the same port type.
                        var inputs = ports.Take(i).OfType<InputPort>();
                        if (inputs.Any(otherInput => otherInput.IsConnected &&
                                otherInput.Connection.IsValid &&
                                otherInput.Connection.SourcePort == inputPort.Connection.SourcePort &&
                                otherInput.DataType == inputPort.DataType))
                            continue;
                    }
                }

                // Don't show output if some conversion input is going to be displayed.
                OutputPort outputPort = port as OutputPort;
                if (outputPort != null && outputPort.IsConnected)
                {
                    // All() is true for an empty sequence. IsConnected is checked first so that an
                    // output is dropped only when it has at least one connection and every
                    // connection is a valid conversion into a port in the list.
                    bool hasConversion = outputPort.Connections.All(
                        con => con.IsValid && con.Mode.IsConversion && ports.Contains(con.DestinationPort));
                    if (hasConversion)
                        continue;
                }

                if (IsRedundantVirtualPort(port, ports))
                    continue;

                if (i < j)
                    ports[i] = ports[j];
                ++i;
            }

            if (i < ports.Count)
                ports.RemoveRange(i, ports.Count - i);
        }

        protected void SortImageLayoutPrimitives(List<Port> ports)
        {
            List<KeyValuePair<int, Port>> pairs = new List<KeyValuePair<int, Port>>(ports.Count);
            for (int i = 0; i < ports.Count; ++i)
            {
                // establish order of ports
                // 1. all format strings
                // 2. all non-array regions and fields
                // 3. all arrays of regions and fields
                // 4. all lines
                int key = -i;
                Port port = ports[i];
                PinDataType type = port.DataType;
                string coreTypeName = type.GetCoreTypeName();

                if (coreTypeName.EndsWith("Region") || coreTypeName.EndsWith("Field"))
                {
                    if (type.IsArray)
                        key -= 20000;
                    else
                        key -= 30000;
                }
                else if (coreTypeName == "ImageFormat")
                {
                    key -= 40000;
                }
                else if (coreTypeName == "Line2D")
                {
                    key -= 10000;
                }
                else if (coreTypeName == "Point2D" || coreTypeName == "Location")
                {
                    key += 10000; // points are to be displayed under everything
                }

                // In-ports shall be put above the output ports
                if (port is InputPort)
                    key -= 2000;
                // Diagnostic ports shall be higher than normal output ports
                else if (port.IsDiagnostic)
                    key -= 1000;

                pairs.Add(new KeyValuePair<int, Port>(key, port));
            }

            // The keys are unique because of the -i term, so the unstable List.Sort still gives a
            // deterministic order.
            pairs.Sort((a, b) => a.Key.CompareTo(b.Key));

            for (int i = 0; i < ports.Count; ++i)
            {
                ports[i] = pairs[i].Value; 
            }
        }

        protected void GetInstancePreviewablePorts(
            FilterInstance instance, out List<FilterInstanceInput> inputs, out List<OutputPort> outputs)
        {
            inputs = new List<FilterInstanceInput>(instance.Inputs);
            outputs = new List<OutputPort>(instance.Outputs);

            // Internal inputs fed by a labelled source are previewed through that source port.
            // This runs before the internal inputs are removed on the next step.
            outputs.AddRange(
                from input in inputs
                where input.IsInternal && input.IsConnected && DataSourceHelper.HasLabel(input.Connection.SourcePort, out _)
                select input.Connection.SourcePort
            );

            // do not display internal inputs
            inputs.RemoveAll(input => input.IsInternal);

            // In diagnostics execution mode, and for instances that are themselves in diagnostic
            // mode, diagnostic outputs are kept.
            if (!AVSSettings.Instance.Options.ExecutionInDiagnosticsMode)
            {
                if (!instance.InstanceMode.IsDiagnostic)
                {
                    // remove diagnostic ports of normal filters in a normal mode
                    outputs.RemoveAll(o => o.IsDiagnostic);
                }
            }

            // Remove inputs which are redundant when the corresponding alignment input is connected.
            for (int k = 0; k < inputs.Count; ++k)
            {
                FilterInstanceInput input = inputs[k];
                // The suffix "Alignment" is 9 characters. Requiring more than 11 characters leaves
                // a prefix of at least 3 characters, so a very short prefix cannot match many
                // unrelated inputs.
                if (input.Name.Length > 11 && input.Name.EndsWith("Alignment") && input.IsConnected)
                {
                    string inputName = input.Name.Substring(0, input.Name.Length - 9);
                    // This removes the input named exactly as the prefix, or the prefix plus "s"
                    // (for example "inRoi" or "inRois" for "inRoiAlignment"). The alignment input
                    // itself is always kept.
                    inputs.RemoveAll(p => p != input && p.Name.StartsWith(inputName) && (p.Name.Length == inputName.Length
                        || (p.Name.Length == inputName.Length + 1 && p.Name[inputName.Length] == 's')));
                    // RemoveAll can shift the alignment input to a lower index. Resetting k to its
                    // new index keeps the loop from skipping the input that now follows it.
                    k = inputs.IndexOf(input);
                }
            }

            for (int i = 0; i < outputs.Count; ++i)
            {
                OutputPort port = outputs[i];
                string basePropName;
                if (port is FilterInstanceOutput)
                    basePropName = ((FilterInstanceOutput)port).OutputType.GetPropertyBasePortName();
                else
                    basePropName = string.Empty;

                IHideablePort hideablePort = port as IHideablePort;
                
                if (hideablePort != null && hideablePort.IsHidden)
                {
                    // The post-decrement undoes the loop's increment, so the element that moves
                    // into index i after removal is still examined.
                    outputs.RemoveAt(i--);
                }
                else if (basePropName.StartsWith("outAligned") || basePropName.StartsWith("diagAligned"))
                {
                    // Strip "outAligned" (10 characters) or "diagAligned" (11 characters) and
                    // prefix "in". For example, "outAlignedRoi" yields "inRoi", and that input is
                    // hidden because its aligned output is shown.
                    string inputName = "in" + basePropName.Substring(basePropName.StartsWith("diagAligned") ? 11 : 10);
                    inputs.RemoveAll(input => input.PropertyBaseName == inputName);
                }
            }
        }

        protected void SetNewLayouts(List<PreviewLayout> layouts)
        {
            for (int i = 0; i < PreviewLayoutsCount; i++)
            {
                this.layouts[i] = i < layouts.Count ? layouts[i] : null;
            }
        }

        protected void SetNewLayouts(PreviewLayout layouts)
        {
            // Only level 0 is replaced; the other levels keep whatever they held, so callers that
            // need them cleared should clear the layouts first.
            this.layouts[0] = layouts;
        }
    }
}
