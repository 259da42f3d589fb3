/*
 * Shows previews of program data in a dockable document that holds at most one data view, to which
 * ports and global parameters dropped onto it are added. A drop either adds the port to the
 * current view, replaces the view with one of another type, or offers a context menu of candidate
 * view types. Port add and remove events from the embedded view are forwarded to the parent panel
 * and keep the document title current. Port type changes and filter instance changes are only
 * recorded when reported, and OnProgramChanged later applies them by retyping ports, rebuilding
 * the view or refreshing it. Closing a docked document removes one port, or the whole view,
 * instead of closing the window.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using WelreVio.Properties;
using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using TD.SandDock;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{

    internal class ManualDataPreviewDocument : DataPreviewDocument, ITranslatableControl
    {
        /// <summary>
        /// Original ports whose data type changed since the last OnProgramChanged. Entries are
        /// added only while a view is shown, and the list is emptied when OnProgramChanged
        /// processes it.
        /// </summary>
        List<Port> pendingPortTypeChanges = new List<Port>();
        /// <summary>
        /// Title shown while no view is embedded. Retranslate sets it, so it follows the current
        /// language.
        /// </summary>
        string emptyText;
        /// <summary>
        /// Button captured on drag enter. By the time of the drop the button has been released, so
        /// the drop event's KeyState no longer tells a right-button drag from a left one.
        /// </summary>
        MouseButtons dragMouseButton;

        /// <summary>
        /// Set when a previewed filter instance changes or when port types are applied, and
        /// consumed by OnProgramChanged, which clears it and refreshes. While it is set,
        /// OnInstanceChanged returns at once because a refresh is already pending.
        /// </summary>
        bool updateView;
        /// <summary>
        /// Reentrancy guard. While set, PortRemoved events do not start a nested RemoveView.
        /// Dispose sets it for good so teardown never removes the view again.
        /// </summary>
        bool removingView;

        public ManualDataPreviewDocument(DataPreviewsPanel parentPanel)
            : base(parentPanel)
        {
            // Paired with UnregisterTranslation in Dispose.
            Translator.RegisterTranslation(this);

            // The settings singleton keeps a reference to this handler, so Dispose must detach it
            // or the disposed document would keep receiving notifications.
            AVSSettings.Instance.Options.ProgramVisualizationChanged += OnOptionsOnProgramVisualizationChanged;
        }

        private void OnOptionsOnProgramVisualizationChanged(object sender, EventArgs args)
        {
            // The visualization mode changes the empty-tip text, so the language refresh routine
            // also handles mode changes.
            Retranslate();
        }

        public void Retranslate()
        {
            emptyText = Translator.Tr("Empty View");
            // With visualization disabled no data is shown, so the tip has a single line and an
            // empty second line.
            if (AVSSettings.Instance.Options.ProgramVisualization == ProgramVisualizationMode.DisableVisualization)
            {
                SetEmptyTipText(Translator.Tr("No signal"), string.Empty);
            }
            else
            {
                SetEmptyTipText(Translator.Tr("Drag & drop ports here"), Translator.Tr("to preview data"));
            }
            // Retranslate can run from the settings event or the translator, so the title is only
            // touched while the control is alive.
            if (!this.IsDisposed)
                UpdateDocumentText();
        }

        protected override void Dispose(bool disposing)
        {
            // Both flags are set before the base disposal tears down child controls, so any
            // PortRemoved raised meanwhile neither refreshes nor removes the view.
            updateView = false;
            removingView = true;
            if (disposing)
            {
                Translator.UnregisterTranslation(this);
                AVSSettings.Instance.Options.ProgramVisualizationChanged -= OnOptionsOnProgramVisualizationChanged;
            }
            base.Dispose(disposing);
        }


        protected override void OnDragEnter(DragEventArgs e)
        {
            // WinForms KeyState bits are 1 for left, 2 for right and 16 for middle. Left is tested
            // first, so if both left and right are pressed, left wins.
            if ((e.KeyState & 1) == 1)
                dragMouseButton = MouseButtons.Left;
            else if ((e.KeyState & 2) == 2)
                dragMouseButton = MouseButtons.Right;
            else if ((e.KeyState & 16) == 16)
                dragMouseButton = MouseButtons.Middle;
            else
                dragMouseButton = MouseButtons.None;

            // A port is accepted only if it is valid and its data type is not generic. An accepted
            // port gets the Link effect and returns early, so neither the base class nor the
            // parent panel sees that drag.
            if (e.Data.GetDataPresent(typeof(InstancedPort)))
            {
                InstancedPort port = (InstancedPort)e.Data.GetData(typeof(InstancedPort));
                if (port != null && port.IsValid && !port.DataType.IsGeneric)
                {
                    e.Effect = DragDropEffects.Link;
                    SetEmptyTipHighlighted(true);
                    return;
                }
            }
            // Global parameters pass the same checks as ports.
            if (e.Data.GetDataPresent(typeof(GlobalParameterBase)))
            {
                GlobalParameterBase param = (GlobalParameterBase)e.Data.GetData(typeof(GlobalParameterBase));
                if (param != null && param.IsValid && !param.DataType.IsGeneric)
                {
                    e.Effect = DragDropEffects.Link;
                    SetEmptyTipHighlighted(true);
                    return;
                }
            }
            // Anything not accepted here is refused and handed on to the base class and the parent
            // panel for their own handling.
            e.Effect = DragDropEffects.None;

            base.OnDragEnter(e);
            parentPanel.OnChildDragEnter(e);
        }

        /// <summary>
        /// Builds one context menu entry for a candidate view type. With no view the entry is "Show
        /// in" that type. If the candidate is the current view's type, the entry is "Add to Present
        /// View", disabled when the port is already in that view. Otherwise it is "Replace with"
        /// that type. Clicking runs ShowPortInView with the candidate's handler type, then notifies
        /// the panel and focuses the document.
        /// </summary>
        private ToolStripItem GetDragDropContextStripItem(InstancedPort port, DataViewDescription dataDescription)
        {
            bool enabled = true;
            string title;
            if (IsEmpty)
            {
                title = Translator.Tr("Show in {0}");
            }
            else if (dataView.GetType() == dataDescription.HandlerType)
            {
                title = Translator.Tr("Add to Present View");
                enabled = !dataView.ContainsPort(port);
            }
            else
            {
                title = Translator.Tr("Replace with {0}");
            }

            // The "Add to Present View" text has no placeholder, so string.Format leaves it
            // unchanged.
            ToolStripItem item = new ToolStripMenuItem(string.Format(title, dataDescription.Name), null,
                (sender, eventArgs) =>
                {
                    ShowPortInView(port, dataDescription.HandlerType);
                    parentPanel.OnDocumentViewChanged();
                    Focus();
                }) { Enabled = enabled };
            return item;
        }

        private bool IsGeometricType(PinDataType dataType)
        {
            // True when the port's core type name equals one of the listed names.
            return GeometricTypes.Any(type => dataType.GetCoreTypeName() == type);
        }

        /// <summary>
        /// A new array is built on each access. A geometric port dropped on an empty document
        /// always goes through the menu branch of OnDragDrop.
        /// </summary>
        private IEnumerable<string> GeometricTypes
        {
            get
            {
                return new string[]
                {
                    "Point2D", "Edge1D", "Stripe1D", "Segment2D", "Point3D", "Vector2D", "Vector3D",
                    "Circle2D", "Arc2D", "Line2D", "Rectangle2D", "CoordinateSystem2D",
                    "StringLabel", "LabeledPoint2D"
                };
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            InstancedPort port = null;
            if (e.Data.GetDataPresent(typeof(InstancedPort)))
            {
                port = (InstancedPort)e.Data.GetData(typeof(InstancedPort));
            }
            else if (e.Data.GetDataPresent(typeof(GlobalParameterBase)))
            {
                // A global parameter is wrapped as a non-instanced port, so the rest of the drop
                // handles both kinds alike.
                port = InstancedPort.MakeNonInstanced((Port)e.Data.GetData(typeof(GlobalParameterBase)));
            }
            if (port != null)
            {
                // A null viewType marks an empty document, both in the condition below and in the
                // ordering of candidates.
                Type viewType = dataView != null ? dataView.GetType() : null;
                if (dragMouseButton == MouseButtons.Right ||
                    (IsGeometricType(port.DataType) && viewType == null))
                {
                    // Drop with right button or geometric port on empty document - show context menu
                    List<KeyValuePair<int, DataViewDescription>> views = new List<KeyValuePair<int, DataViewDescription>>();
                    // Collects every view type that supports the port at all, keyed by the numeric
                    // support level. The current view's type gets key -1 so that it sorts first,
                    // unless it supports the port only explicitly.
                    foreach (var dataDescription in DataHandlerManager.Instance.GetPossiblePortViews(port.OriginalPort))
                    {
                        PortSupportType supportType = dataDescription.GetPortSupportLevel(port.OriginalPort);
                        if (supportType == PortSupportType.None)
                            continue;
                        int order = (int)supportType;
                        if (dataDescription.HandlerType == viewType &&
                            supportType != PortSupportType.ExplicitOnly)
                        {
                            // Show current view handler type at the beginning
                            order = -1;
                        }
                        views.Add(new KeyValuePair<int, DataViewDescription>(order, dataDescription));
                    }

                    // No view type can show the port, so the drop ends here with nothing added.
                    if (views.Count == 0)
                    {
                        return;
                    }
                    else if (views.Count == 1)
                    {
                        // One possibility - auto process
                        ShowPortInView(port);
                        parentPanel.OnDocumentViewChanged();
                        Focus();
                    }
                    else
                    {
                        // Multiple options - show context menu
                        views.Sort((a, b) => a.Key.CompareTo(b.Key));
                        ContextMenuStrip menu = new ContextMenuStrip();
                        foreach (var kvp in views)
                        {
                            menu.Items.Add(GetDragDropContextStripItem(port, kvp.Value));
                        }
                        // For non-geometric ports the first, preferred entry is shown in bold as
                        // the suggested choice.
                        if (!IsGeometricType(port.DataType))
                        {
                            // Highlight first item if a non-geometric port is dragged
                            menu.Items[0].Font = new Font(menu.Items[0].Font, FontStyle.Bold);
                        }
                        // DragEventArgs coordinates are in screen space, so they are converted to
                        // client coordinates before the menu is shown.
                        menu.Show(this, PointToClient(new Point(e.X, e.Y)));
                    }
                }
                else
                {
                    // Drop with left button - auto process
                    ShowPortInView(port);
                    parentPanel.OnDocumentViewChanged();
                    Focus();
                }
                // Clears the highlight set in OnDragEnter once the drop is handled.
                SetEmptyTipHighlighted(false);
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                // Drops that are neither ports nor parameters are forwarded like unaccepted drag
                // enters.
                base.OnDragDrop(e);
                parentPanel.OnChildDragDrop(e);
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            SetEmptyTipHighlighted(false);
        }

        protected override void OnClosing(DockControlClosingEventArgs e)
        {
            // Closing a docked document that holds a view removes one layer per close request:
            // first the last-added port, then the view once no ports remain. Cancelling keeps the
            // document open. Floating documents, undocking and empty documents close normally.
            if (dataView != null && DockSituation != DockSituation.Floating && !IsUndocking)
            {
                // remove preview instead of closing
                if (dataView.PortCount > 0)
                {
                    // Remove current port layer
                    dataView.RemovePort(dataView.Ports.Last());
                }
                else
                {
                    // Last port has been removed - remove an entire view
                    RemoveView();
                }
                e.Cancel = true;
            }
            else
            {
                base.OnClosing(e);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Undocking also closes the docked instance, so the view is removed only for a real
            // close.
            if (!IsUndocking)
            {
                RemoveView();
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// The title is the name of the first port in dataView.Ports plus the number of the other
        /// ports. For example, three ports with the first named "Image" give "Image (+2)". Text is
        /// assigned only when it differs, to avoid needless updates.
        /// </summary>
        public void UpdateDocumentText()
        {
            if (IsEmpty)
            {
                if (Text != emptyText)
                    Text = emptyText;
                toolTipText = string.Empty;
            }
            else
            {
                string title;
                int portCount = dataView.PortCount;
                InstancedPort lastPort = dataView.Ports.First();
                if (portCount > 1)
                    title = string.Format("{0} (+{1})", lastPort.OriginalPort.Name, portCount - 1);
                else
                    title = lastPort.OriginalPort.Name;

                if (this.Text != title)
                    this.Text = title;
                toolTipText = null;
            }
        }

        /// <summary>
        /// Detaches the current view without resetting controls or refreshing the title. It is used
        /// both by RemoveView and when a view is replaced. The panel is told before Clear while the
        /// view still holds its ports. If Clear raises PortRemoved, the handler still reports each
        /// port but skips RemoveView because the guard is set. The handlers are detached before the
        /// view leaves the document, and finally resets the guard even if a step throws.
        /// </summary>
        private void InternalRemoveView()
        {
            if (removingView || dataView == null)
                return;

            removingView = true;
            try
            {
                parentPanel.OnBeforeDataViewRemoved(this, dataView);
                dataView.Clear();
                dataView.PortAdded -= dataView_PortAdded;
                dataView.PortRemoved -= dataView_PortRemoved;
                RemoveViewFromDocument();
            }
            finally
            {
                removingView = false;
            }
        }

        /// <summary>
        /// Full removal: detach, reset controls, report the type change, notify the panel and
        /// restore the empty title. The guard is repeated here so that none of the follow-up steps
        /// run when nothing was removed.
        /// </summary>
        public void RemoveView()
        {
            if (removingView || dataView == null)
                return;

            InternalRemoveView();
            ResetControls();

            OnDataViewTypeChanged();
            parentPanel.OnDocumentViewChanged();
            UpdateDocumentText();
        }

        public override void CloseDocument()
        {
            RemoveView();
            // RemoveView notifies the panel only when a view existed, so this call ensures the
            // panel hears of a close even for an empty document.
            parentPanel.OnDocumentViewChanged();
            base.CloseDocument();
        }

        /// <summary>
        /// Lazily yields one removal item per previewed port, then a separator and an item that
        /// removes the whole view. An empty document yields nothing.
        /// </summary>
        private IEnumerable<DocumentMenuItem> CreateRemoveMenuItems()
        {
            if (IsEmpty)
                yield break;

            foreach (var port in PreviewedPorts)
            {
                yield return new RemovePreviewMenuItem(this, port);
            }

            yield return new DocumentMenuItem("-");
            yield return new RemoveViewMenuItem(this);
        }

        private IEnumerable<DocumentMenuItem> CreateNavigateMenuItems()
        {
            if (IsEmpty)
                yield break;

            foreach (var port in PreviewedPorts)
            {
                yield return new ShowPortMenuItem(this, port);
            }
        }

        /// <summary>
        /// Builds the three-item window menu for an undocked document. A submenu that would be
        /// empty gets a blank placeholder item and is disabled. The comment item reads "Edit" or
        /// "Add" depending on whether a comment exists.
        /// </summary>
        public override IList<DocumentMenuItem> CreateUndockedWindowMenu()
        {
            DocumentMenuItem removePreview = new DocumentMenuItem(Translator.Tr("Remove Preview"));
            DocumentMenuItem showSource = new DocumentMenuItem(Translator.Tr("Show Preview Source"));
            EditCommentMenuItem editComment = new EditCommentMenuItem(GetComment().Length > 0 ?
                Translator.Tr("Edit Comment") : Translator.Tr("Add Comment"), this);

            removePreview.Items.AddRange(CreateRemoveMenuItems());
            showSource.Items.AddRange(CreateNavigateMenuItems());
            if (removePreview.Items.Count == 0)
            {
                removePreview.Items.Add(new DocumentMenuItem(string.Empty));
                removePreview.Enabled = false;
            }
            if (showSource.Items.Count == 0)
            {
                showSource.Items.Add(new DocumentMenuItem(string.Empty));
                showSource.Enabled = false;
            }
            if (!PreviewedPorts.Any())
                editComment.Enabled = false;

            return new List<DocumentMenuItem>(new[] { removePreview, showSource, editComment });
        }

        public void InitRemovePreviewMenu(ToolStripMenuItem menu)
        {
            // Cleared first so that rebuilding the menu each time it opens does not duplicate
            // entries.
            menu.DropDownItems.Clear();
            List<ToolStripItem> resultItems = new List<ToolStripItem>();
            foreach (var item in CreateRemoveMenuItems())
            {
                resultItems.Add(DocumentToolStripMenuItem.Create(item));
            }
            menu.DropDownItems.AddRange(resultItems.ToArray());
        }

        public void InitNavigatePreviewMenu(ToolStripMenuItem menu)
        {
            menu.DropDownItems.Clear();
            List<ToolStripItem> resultItems = new List<ToolStripItem>();
            foreach (var item in CreateNavigateMenuItems())
            {
                resultItems.Add(DocumentToolStripMenuItem.Create(item));
            }
            menu.DropDownItems.AddRange(resultItems.ToArray());
        }

        public void RemoveViewsOfMacrofilterInstance(MacrofilterInstance instance)
        {
            if (IsEmpty)
                return;

            // Takes a snapshot because RemoveViewsOfPort changes the previewed ports. Walking it
            // backwards removes the later ports first.
            var ports = PreviewedPorts.OfType<InstancedPort>().ToArray();
            for (int i = ports.Length - 1; i > -1; i--)
            {
                if (ports[i].ParentInstance == instance)
                {
                    RemoveViewsOfPort(ports[i]);
                }
            }
        }

        public void OnProgramChanged()
        {
            if (IsEmpty)
                return;

            // Applies buffered type changes. Every view port whose original port was reported is
            // collected, so one original port shown through several instanced ports yields several
            // entries. The buffer is cleared before ChangePortType runs.
            if (pendingPortTypeChanges.Count > 0)
            {
                List<InstancedPort> ports = new List<InstancedPort>();
                foreach (var port in pendingPortTypeChanges)
                {
                    ports.AddRange(dataView.Ports.Where(p => p.OriginalPort == port));
                }
                pendingPortTypeChanges.Clear();

                if (ports.Count > 0)
                {
                    // Forces the refresh below after retyping.
                    updateView = true;
                    ChangePortType(ports);
                }
            }

            if (updateView)
            {
                // Reset before refreshing. dataView is checked again because ChangePortType may
                // have removed the view.
                updateView = false;
                if (dataView != null)
                    UpdateView();
                UpdateDocumentText();
            }
        }

        /// <summary>
        /// Classifies all ports of the current view, not only the changed ones, as supported or
        /// unsupported by the view and stops once both kinds are seen. A view without ports is left
        /// as it is. All supported means retyping in place, none supported means rebuilding with
        /// another view type, and a mix means retyping the supported changed ports and dropping the
        /// others.
        /// </summary>
        private void ChangePortType(ICollection<InstancedPort> ports)
        {
            if (ports == null || ports.Count == 0 || dataView == null)
                return;
            bool isSupported = false;
            bool isUnsupported = false;
            foreach (var port in dataView.Ports)
            {
                if (dataView.IsPortSupported(port))
                {
                    isSupported = true;
                }
                else
                {
                    isUnsupported = true;
                }

                if (isSupported && isUnsupported)
                    break;
            }

            if (!isSupported && !isUnsupported)
                return;

            if (!isUnsupported)
            {
                // All ports are supported by current view
                dataView.SuspendUpdate();
                try
                {
                    foreach (var port in ports)
                    {
                        dataView.UpdatePortType(port);
                    }
                }
                finally
                {
                    dataView.ResumeUpdate();
                }
            }
            else if (!isSupported)
            {
                // All ports are unsupported - rebuild view
                var ps = dataView.Ports.ToList();

                // Scores each candidate view type over all ports by summing 10 minus the support
                // level, and the highest total wins. For example, with two ports whose levels in
                // view A are 1 and 2 (9 + 8 = 17) and a view B that supports only the first port
                // at level 1 (9), view A is chosen.
                Dictionary<DataViewDescription, int> countDictionary = new Dictionary<DataViewDescription, int>();
                foreach (var p in ps)
                {
                    foreach (var dataDescription in DataHandlerManager.Instance.GetPossiblePortViews(p.OriginalPort))
                    {
                        int order = 10 - (int)dataDescription.GetPortSupportLevel(p.OriginalPort);
                        if (countDictionary.ContainsKey(dataDescription))
                            countDictionary[dataDescription] += order;
                        else
                            countDictionary[dataDescription] = order;
                    }
                }

                // No view type can show any of the ports, so the whole view is removed.
                if (countDictionary.Count == 0)
                {
                    RemoveView();
                    return;
                }
                var countList = countDictionary.ToList();
                // Negating the comparison sorts the totals in descending order, so the best score
                // is at index 0.
                countList.Sort((p1, p2) => -p1.Value.CompareTo(p2.Value));

                DataViewDescription viewDescription = countList[0].Key;

                InternalRemoveView();
                IDataView newView = DataHandlerManager.Instance.CreateDataView(viewDescription.HandlerType);
                newView.SuspendUpdate();
                try
                {
                    EmbedView(newView);

                    // Re-adds only the snapshot ports that the view now in dataView supports. The
                    // others are dropped.
                    foreach (var p in ps)
                    {
                        if (dataView.IsPortSupported(p))
                            dataView.AddPort(p);
                    }
                    ((Control)dataView).PerformLayout();
                }
                finally
                {
                    newView.ResumeUpdate();
                }

                OnDataViewTypeChanged();
            }
            else
            {
                // Some of ports are supported, some are not
                dataView.SuspendPortEvents();
                dataView.SuspendUpdate();
                try
                {
                    foreach (var port in ports)
                    {
                        if (dataView.IsPortSupported(port))
                        {
                            dataView.UpdatePortType(port);
                        }
                        else
                        {
                            dataView.RemovePort(port);
                        }
                    }
                }
                finally
                {
                    dataView.ResumeUpdate();
                    dataView.ResumePortEvents(false);
                }
            }

        }

        /// <summary>
        /// Flags a pending refresh if any previewed port is an input or an output of the changed
        /// filter instance. It stops at the first match, and OnProgramChanged performs the refresh.
        /// </summary>
        public void OnInstanceChanged(FilterInstance instance)
        {
            if (IsEmpty || updateView)
                return;

            foreach (var port in dataView.Ports)
            {
                var originalPort = port.OriginalPort;
                var input = originalPort as FilterInstanceInput;
                if (input != null)
                {
                    if (input.ParentFilter != instance)
                        continue;
                    updateView = true;
                    return;
                }
                var output = originalPort as FilterInstanceOutput;
                if (output != null)
                {
                    if (output.ParentFilter == instance)
                    {
                        updateView = true;
                        return;
                    }
                }

            }
        }

        public void OnPortTypeChanged(Port port)
        {
            // Only recorded here. Duplicates are not filtered out.
            if (!IsEmpty)
                pendingPortTypeChanges.Add(port);
        }

        /// <summary>
        /// Names are applied at once rather than buffered, and the title is rebuilt only if a
        /// previewed port matched.
        /// </summary>
        public void OnPortNameChanged(Port port)
        {
            if (IsEmpty)
                return;

            bool update = false;

            foreach (var p in PreviewedPorts)
            {
                if (p.OriginalPort == port)
                {
                    dataView.UpdatePortName(p);
                    update = true;
                }
            }

            if (update)
                UpdateDocumentText();
        }

        /// <summary>
        /// Interactive entry point: a port that no view can show produces a warning box. Otherwise
        /// the port is shown, with an optional confirmation if the view is replaced.
        /// </summary>
        public void ShowPortInView(InstancedPort port, Type viewType = null)
        {
            if (port == null) return;

            if (!DataHandlerManager.Instance.IsPortViewable(port.OriginalPort))
            {
                MessageBox.Show(TopLevelControl, string.Empty, Translator.Tr("Data type not supported: ") + port.DataType.GetTypeName(),
                        string.Format(Translator.Tr("Data type of port '{0}' is not supported and data cannot be previewed."),
                                      port.FullLocationDescription),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            InternalShowPortInView(port, viewType);
        }

        /// <summary>
        /// Non-interactive variant that reports success. An existing view forces its own type, so a
        /// viewType argument is ignored when a view exists. With no view, the port is checked
        /// against the requested type, or against any type if none is given.
        /// </summary>
        internal bool AppendPortToView(InstancedPort port, Type viewType = null)
        {
            if (port == null)
                return false;

            if (dataView != null)
            {
                if (!dataView.IsPortSupported(port))
                {
                    return false;
                }
                viewType = dataView.GetType();
            }
            else if (viewType != null)
            {
                if (!DataHandlerManager.Instance.IsPortViewableByViewType(port.OriginalPort, viewType))
                {
                    return false;
                }
            }
            else if (!DataHandlerManager.Instance.IsPortViewable(port.OriginalPort))
            {
                return false;
            }

            InternalShowPortInView(port, viewType);

            return true;
        }

        private void InternalShowPortInView(InstancedPort port, Type viewType)
        {
            // Only the current view is checked, and only when no other type was requested. A port
            // that the view supports only explicitly is added when that type was asked for.
            // Without a request it counts as unsupported, so a new view is built for it.
            PortSupportType supportType = PortSupportType.None;
            if (dataView != null)
            {
                if (viewType == null || viewType == dataView.GetType())
                {
                    supportType = dataView.GetViewPortSupportLevel(port);
                    if (supportType == PortSupportType.ExplicitOnly && viewType == null)
                    {
                        // Add new view only if a port is partially supported by other view types
                        supportType = PortSupportType.None;
                    }
                }
            }
            if (supportType != PortSupportType.None)
            {
                dataView.AddPort(port);
            }
            else
            {
                if (dataView != null)
                {
                    // Asks before discarding a non-empty view while the warning is enabled.
                    // Ticking the checkbox turns the warning off for good. Cancel returns before
                    // anything is detached.
                    if (AVSSettings.Instance.Options.DisabledDialogsSettings.WarningOnReplacingPreview && dataView.PortCount > 0)
                    {
                        var newParams = new MessageBoxParameters()
                        {
                            Header = Translator.Tr("Do you want to replace this preview?"),
                            Message = Translator.Tr("The object you are about to insert requires a different preview type. Existing objects will be removed."),
                            CheckboxText = Translator.Tr("Do not show this warning again"),
                            Buttons = MessageBoxButtons.OKCancel,
                            Icon = MessageBoxIcon.Warning,
                            CustomOKText = Translator.Tr("&Replace")
                        };

                        var result = MessageBox.ShowCustom(newParams);
                        if (newParams.CheckboxChecked) AVSSettings.Instance.Options.DisabledDialogsSettings.WarningOnReplacingPreview = false;

                        if (result == DialogResult.Cancel) return;
                    }
                    InternalRemoveView();
                }

                // The view type is taken from the request, or chosen from the port when none is
                // given. If creation yields null, the document is left without a view and the type
                // change is still reported.
                var newView = viewType != null ? DataHandlerManager.Instance.CreateDataView(viewType)
                        : DataHandlerManager.Instance.CreateDataView(port.OriginalPort);
                if (newView != null)
                {
                    EmbedView(newView);
                    dataView.AddPort(port);
                }
                OnDataViewTypeChanged();
            }

            // If the port did not end up in the view, the empty view is removed rather than left
            // showing nothing.
            if (dataView != null && dataView.PortCount == 0)
            {
                RemoveView();
            }

            if (dataView != null)
                ((Control)dataView).Select();
        }

        private void EmbedView(IDataView newView)
        {
            // Handlers are attached after embedding so that they bind to the newly embedded view.
            // InternalRemoveView detaches them.
            EmbedViewInDocument(newView);

            dataView.PortAdded += dataView_PortAdded;
            dataView.PortRemoved += dataView_PortRemoved;
        }

        private void dataView_PortRemoved(object sender, PortRemovedEventArgs e)
        {
            // The panel hears of every removal, even during InternalRemoveView. Only when no
            // removal is in progress does an emptied view trigger RemoveView, or else the panel
            // and the title are refreshed.
            parentPanel.OnPreviewRemoved(e.Port);
            if (!removingView)
            {
                if (dataView.IsEmpty)
                {
                    RemoveView();
                }
                else
                {
                    parentPanel.OnDocumentViewChanged();
                    UpdateDocumentText();
                }
            }
        }

        private void dataView_PortAdded(object sender, PortModifiedEventArgs e)
        {
            // Forwards the sending view and whether the data was updated, then refreshes the
            // title, which may change to the "(+n)" form.
            parentPanel.OnPreviewAdded(sender, e.Port, e.IsDataUpdated);
            UpdateDocumentText();
        }

        internal void ShowSourcePort(InstancedPort port)
        {
            // Navigation to the source is done by the panel, which also receives this document.
            parentPanel.OnDataViewShowSourcePortRequested(this, port);
        }

        public override IDataPreviewDocumentDescriptor CreateDescriptor()
        {
            return new ManualDataPreviewDocumentDescriptor(View);
        }
    }
}
