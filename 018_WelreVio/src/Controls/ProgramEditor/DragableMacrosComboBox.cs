using TallaRo.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace WelreVio.Controls.ProgramEditor
{
    // Having the panel with the list embedded directly in a `ToolStripDropDown` caused a number of issues either with internal SandDock layout, or with the way that our custom drop-down panel was sized.
    // To help with this, we've basically had to write an entire composite control of our own, from scratch, without relying on any existing drawing/layout facilities (such as `ToolStripManager.Renderer`, or `ToolStripComboBox`).
    // That control was the combination of the `DragableMacrosComboBoxDropDown` `DragableMacrosComboBoxDropDownPanel` classes. See those files for some more thorough explanation of why this design was chosen.
    // The following class is the main entry point to dealing with that stuff. This wrapper control mirrors the public API of the underlying classes, providing an entry point through which most application code can interact w/ all of them.
    internal class DragableMacrosComboBox : Control
    {
        private Size arrowSize; // these store the sizes that the control currently uses to draw
        private Rectangle arrowRectangle; // its separate parts of 'content'
        private Rectangle textBoxFullRectangle;
        private Rectangle textBoxItemRectangle;
        private DragableMacrosComboBoxDropDown dropDown; // our container for the `DragableMacrosComboBoxDropDownPanel`
        private Timer listShowTimer;
        private bool isMouseOverControl;
        private Rectangle? lastUndockedBounds; // stores the last used location and size of the floating window that the drop-down panel may be docked into
        private VisualStyles.ComboBoxState arrowState = VisualStyles.ComboBoxState.Normal;
        public event EventHandler EscapePressed;
        public event UndockMacrosDropDownListRequestEventHandler UndockMacrosDropDownListRequest;
        // We choose these values (corresponding to width in px) because that's the one quantity required to actually layout both a ListView, and the control we use to compute its own preffered size based on sizes of its inner elements.
        public static int MinDropDownListWidth { get { return (int)(250 * HighDPIHelper.RelativeDPI); } }
        public static int MaxDropDownListWidth { get { return (int)(500 * HighDPIHelper.RelativeDPI); } }
        [Browsable(false)]
        public IUndockedProgramEditorPanelBuilder ProgramEditorPanelBuilder
        {
            get { return DropDownListView.ProgramEditorPanelBuilder; }
            set { DropDownListView.ProgramEditorPanelBuilder = value; }
        }
        [Browsable(false)]
        public bool LoadingLocationOfComboForProgram { get; set; }
        [Browsable(false)]
        public DragableMacrosComboBoxDropDownPanel DropDownListView { get; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilterContainer SelectedContainer { get { return selectionService.Current; } }
        [Browsable(false)]
        public Point ListViewAutoScrollPosition
        {
            get { return DropDownListView.ListViewAutoScrollPosition; }
            set { DropDownListView.ListViewAutoScrollPosition = value; }
        }
        [Browsable(false)]
        public int? GetIncrementedIndexOfMacro1Based() { return DropDownListView.GetIncrementedIndexOfMacro1Based(); }
        [Browsable(false)]
        public int? GetDecrementedIndexOfMacro1Based() { return DropDownListView.GetDecrementedIndexOfMacro1Based(); }

        private SingleSelectionService<FilterContainer> selectionService;

        protected override AccessibleObject CreateAccessibilityInstance() { return new DragableMacrosComboBoxAccessibleObject(this); }

        /// <summary>
        /// Exposes the box to screen readers as three children: the text part, the drop-down button
        /// and the list panel. Indexes outside 0..2 return null.
        /// </summary>
        internal class DragableMacrosComboBoxAccessibleObject : Control.ControlAccessibleObject
        {
            List<AccessibleObject> childrenAccessibleObjects;
            DragableMacrosComboBox ctrl;
            internal DragableMacrosComboBoxAccessibleObject(DragableMacrosComboBox ctrl) : base(ctrl)
            {
                this.ctrl = ctrl;
                InitChildrenAccessibleObjects();
            }

           private void InitChildrenAccessibleObjects()
            {
                childrenAccessibleObjects = new List<AccessibleObject>();
                childrenAccessibleObjects.Add(new ComboTextBoxAccessibleObject(ctrl));
                childrenAccessibleObjects.Add(new ComboButtonAccessibleObject(ctrl));
                childrenAccessibleObjects.Add(ctrl.DropDownListView.AccessibilityObject);
            }

            public override int GetChildCount() { return childrenAccessibleObjects.Count; }

            public override AccessibleObject GetChild(int index)
            {
                if (index >= 0 && index < childrenAccessibleObjects.Count) return childrenAccessibleObjects[index];
                return null;
            }

            public override AccessibleRole Role { get { return AccessibleRole.None; } }

            public override AccessibleStates State { get { return AccessibleStates.Focusable | AccessibleStates.HasPopup; } }

            public override string ToString()
            {
                return string.Format("DragableMacrosComboBoxAccessibleObject. Bounds={0}; Name={1}; ParentName={2}", Bounds.ToString(), Name, Parent.Name);
            }

            public override string Name { get { return GetType().Name; } set { } }
        }

        internal class ComboButtonAccessibleObject : Control.ControlAccessibleObject
        {
            DragableMacrosComboBox ctrl;
            internal ComboButtonAccessibleObject(DragableMacrosComboBox ctrl) : base(ctrl) { this.ctrl = ctrl; }

            public override string Value
            {
                // The button's value reports the current arrow state, so a screen reader can tell
                // Normal, Hot and Pressed apart.
                get { return string.Format("{0}", ctrl.arrowState); }
                set { }
            }

            public override string ToString()
            {
                return string.Format("ComboTextBoxAccessibleObject. Value={0}; Bounds={1}; Name={2}; ParentName={3}", Value, Bounds.ToString(), Name, Parent != null ? Parent.Name : "".ToString());
            }

            public override AccessibleRole Role { get { return AccessibleRole.ButtonDropDown; } }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = AccessibleStates.None;
                    if (ctrl.arrowState == VisualStyles.ComboBoxState.Pressed)
                    {
                        state |= AccessibleStates.Pressed;
                    }
                    return state;
                }
            }

            /// <summary>
            /// The accessible bounds are in screen coordinates, as accessibility clients expect.
            /// </summary>
            public override Rectangle Bounds { get { return ctrl.RectangleToScreen(ctrl.arrowRectangle); } }

            public override string Name { get { return GetType().Name; } set { } }
        }

        internal class ComboTextBoxAccessibleObject : Control.ControlAccessibleObject
        {
            DragableMacrosComboBox ctrl;
            internal ComboTextBoxAccessibleObject(DragableMacrosComboBox ctrl) : base(ctrl) { this.ctrl = ctrl; }

            public override string Value
            {
                // The text part reports the same text that the selected item is drawn with.
                get { return NavigationItemRenderer.GetItemText(ctrl.SelectedContainer, NavigationView.Tree, true); }
            }

            public override string ToString()
            {
                return string.Format("ComboTextBoxAccessibleObject. Value={0}; Bounds={1};  Name={2}; ParentName={3}", Value, Bounds.ToString(), Name, Parent != null ? Parent.Name : "");
            }

            public override AccessibleRole Role { get { return AccessibleRole.Text; } }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = AccessibleStates.None;

                    state |= AccessibleStates.Focusable;
                    if (ctrl.Focused) state |= AccessibleStates.Focused;
                    state |= AccessibleStates.ReadOnly;
                    state |= AccessibleStates.Selectable;

                    return state;
                }
            }

            public override Rectangle Bounds { get { return ctrl.RectangleToScreen(ctrl.textBoxItemRectangle); } }

            public override string Name { get { return GetType().Name; } set { } }
        }

        public DragableMacrosComboBox(SingleSelectionService<FilterContainer> selectionService)
        {
            this.selectionService = selectionService;
            selectionService.Changed += SelectionService_Changed;

            LoadingLocationOfComboForProgram = false;

            DropDownListView = new DragableMacrosComboBoxDropDownPanel() { Dock = DockStyle.Fill, Font = this.Font, MinimumSize = new Size(MinDropDownListWidth, 0), MaximumSize = new Size(MaxDropDownListWidth, 0), SelectionService = selectionService };

            // The drop-down is a top-level window so it can extend past the editor's bounds.
            dropDown = new DragableMacrosComboBoxDropDown() { TopLevel = true, AutoSize = true }; // set to auto-size first so that any resizes of our drop-down panel actually have any effect once it's placed into this ToolStripDropDown
            dropDown.Closing += dropDownList_Closing;
            dropDown.Closed += dropDown_Closed;

            listShowTimer = new Timer();

            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();

            // This writes to the base class because the BackColor override ignores all
            // assignments, which pins the background to transparent.
            base.BackColor = Color.Transparent;

            AddEventsListeners();
        }

        void SelectionService_Changed() { Invalidate(); }

        /// <summary>
        /// The font is forwarded so the list draws items in the same font as the box.
        /// </summary>
        public override Font Font { get { return base.Font; } set { base.Font = value; DropDownListView.Font = value; } }

        public override Color BackColor { get { return base.BackColor; } set { } }

        public void Translate()
        {
            DropDownListView.Translate();
        }

        private void AddEventsListeners()
        {
            DropDownListView.VisibleChanged += dropDownListPanel_VisibleChanged;
            DropDownListView.UndockProgramsListRequest += dropDownListPanel_UndockProgramsListRequest;
            DropDownListView.DockProgramsListRequest += dropDownListPanel_DockProgramsListRequest;
            DropDownListView.PreferredSizeChanged += dropDownListPanel_PreferredSizeChanged;
            Layout += DragableComboBox_Layout;
            MouseMove += DragableMacrosComboBox_MouseMove;
            MouseLeave += DragableMacrosComboBox_MouseLeave;
            MouseDown += DragableMacrosComboBox_MouseDown;
            Invalidated += DragableMacrosComboBox_Invalidated;
            GotFocus += DragableMacrosComboBox_GotFocus;
            LostFocus += DragableMacrosComboBox_LostFocus;
            Disposed += DragableMacrosComboBox_Disposed;
        }

        /// <summary>
        /// Unsubscribes every handler added in AddEventsListeners when the control is disposed. The
        /// selection service subscription is not part of this pair.
        /// </summary>
        private void DragableMacrosComboBox_Disposed(object sender, EventArgs e) { RemoveEventsListeners(); }

        private void RemoveEventsListeners()
        {
            DropDownListView.VisibleChanged -= dropDownListPanel_VisibleChanged;
            DropDownListView.UndockProgramsListRequest -= dropDownListPanel_UndockProgramsListRequest;
            DropDownListView.DockProgramsListRequest -= dropDownListPanel_DockProgramsListRequest;
            DropDownListView.PreferredSizeChanged -= dropDownListPanel_PreferredSizeChanged;
            Layout -= DragableComboBox_Layout;
            MouseMove -= DragableMacrosComboBox_MouseMove;
            MouseLeave -= DragableMacrosComboBox_MouseLeave;
            MouseDown -= DragableMacrosComboBox_MouseDown;
            Invalidated -= DragableMacrosComboBox_Invalidated;
            GotFocus -= DragableMacrosComboBox_GotFocus;
            LostFocus -= DragableMacrosComboBox_LostFocus;
            Disposed -= DragableMacrosComboBox_Disposed;
        }

        public void Load(Program.ProgramModel model)
        {
            DropDownListView.LoadModel(model);
        }

        public void Reload()
        {
            DropDownListView.ReloadModel();
        }

        /// <summary>
        /// Before the form or panel that hosts the floating list closes, the list is taken back
        /// into the drop-down and the toggle button is reset. This keeps the panel from being
        /// disposed along with its host.
        /// </summary>
        internal void OnClosingFormOrPanelContainingDropDownList()
        {
            GrabAndDockDropDownListPanel();
            DropDownListView.SetUndockToggleButtonState(false, false);
        }

        /// <summary>
        /// A number below 1 does not select anything and only focuses the box.
        /// </summary>
        internal void TryToSelectMacrofilterNumber(int number1Based)
        {
            if (number1Based >= 1)
            {
                DropDownListView.TryToSelectMacrofilterNumber(number1Based);
            }
            else
            {
                Focus();
            }
        }

        internal void SetDockingState(bool docked)
        {
            DropDownListView.SetDockingState(docked);
        }

        /// <summary>
        /// Recomputes the arrow, full text-box and item rectangles from the client area, keeping a
        /// 1 px border inset. Example: a 200x24 client with an 18 px arrow at 100% DPI gives
        /// arrowRectangle (181,1,18,22), textBoxFullRectangle (1,1,198,22) and textBoxItemRectangle
        /// (1,3,177,18).
        /// </summary>
        private void RecountTextBoxAndArrowsRectangles(bool dropDownListPanelUndocked) // also updates size of arrow button
        {
            // When the list floats in its own window there is no button to open it, so the arrow
            // gets zero width and the item area spans the whole box.
            if (dropDownListPanelUndocked)
            {
                arrowSize = new Size(0, ClientRectangle.Height - 2); // because the drop-down list is not visible, arrow doesn't exist
            }
            else
            {
                arrowSize = new Size(18.Rescale(), ClientRectangle.Height - 2);
            }

            arrowRectangle = new Rectangle(ClientRectangle.X + ClientRectangle.Width - arrowSize.Width - 1, ClientRectangle.Y + 1, arrowSize.Width, arrowSize.Height);
            textBoxFullRectangle = new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, arrowSize.Height + 2 - 2);
            textBoxItemRectangle = new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 3, ClientRectangle.Width - arrowSize.Width - 2 - 3, ClientRectangle.Height - 6);
        }

        /// <summary>
        /// Sizes the list and picks whether it opens above or below the box. It opens above only
        /// when the anchor is in the lowest 30% of the working area, and the list fits both above
        /// the anchor and in the space left below it. Otherwise it opens below and its height is
        /// clipped to leave a 10 px gap. Example: a working area 1000 high, an anchor at Y=800 and
        /// a preferred height of 300 give 800 &gt; 700, but 300 is not less than 1000-800=200, so
        /// the list opens below with a height of min(300, 190) = 190.
        /// </summary>
        private Size GetListSize(Point screenLocation, out ToolStripDropDownDirection suggestedDirection)
        {
            // This must run before GetPreferredSize so that the preferred width is never narrower
            // than the box itself.
            DropDownListView.MinimumSize = new Size(ClientSize.Width, 0); // enlarge the minimum width of the drop-down panel to at least the editor (row) width, for better consistency
            Size size = DropDownListView.GetPreferredSize(Size.Empty);
            // The working area's top and bottom edges are compared with screen Y coordinates.
            Rectangle workingArea = Screen.FromPoint(screenLocation).WorkingArea;
            int screenBottomY = workingArea.Bottom;
            if (screenLocation.Y - workingArea.Top > workingArea.Height * 0.7f && size.Height < screenLocation.Y - workingArea.Top && size.Height < screenBottomY - screenLocation.Y)
            {
                suggestedDirection = ToolStripDropDownDirection.AboveRight;
            }
            else
            {
                suggestedDirection = ToolStripDropDownDirection.BelowRight;
                size.Height = Math.Min(size.Height, screenBottomY - screenLocation.Y - 10);
            }
            return size;
        }

        /// <summary>
        /// Does nothing while the list is undocked or the control has no top-level parent, because
        /// the list is then either shown elsewhere or cannot be positioned on screen yet.
        /// </summary>
        public void ExpandDropDown()
        {
            if (DropDownListView.Undocked || TopLevelControl == null) return;

            arrowState = VisualStyles.ComboBoxState.Pressed;
            Invalidate(arrowRectangle);

            if (!dropDown.Visible)
            {
                // The anchor is expressed in this control's client coordinates, because
                // dropDown.Show(this, ...) takes a point relative to this control. The screen
                // version is used only for sizing.
                Point dropDownLocation = new Point(0, Height + SystemInformation.Border3DSize.Height);
                Point dropDownLocationOnScreen = PointToScreen(dropDownLocation);
                // Layout is suspended while the size and the hosted control are set, so the
                // drop-down lays itself out only once, through the explicit PerformLayout that
                // follows.
                dropDown.SuspendLayout();
                ToolStripDropDownDirection suggestedDirection;
                DropDownListView.Size = GetListSize(dropDownLocationOnScreen, out suggestedDirection);
                dropDown.SetControl(DropDownListView);
                dropDown.ResumeLayout(performLayout: false); // we don't want to lay out it the standard way, because the flow direction should be vertical (which toolstrip's columns aren't, as of .NET Framework 4.8)
                dropDown.PerformLayout();
                // Focus moves into the list after showing it, so the arrow and Return keys are
                // handled by the drop-down's ProcessDialogKey.
                dropDown.Show(this, dropDownLocation, suggestedDirection);
                DropDownListView.Focus();
            }
        }

        /// <summary>
        /// A click on the combo box itself must not close the list here. MouseDown toggles the list
        /// instead, and letting both act would reopen a list that was just closed.
        /// </summary>
        private void dropDownList_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                if (RectangleToScreen(ClientRectangle).Contains(MousePosition))
                {
                    e.Cancel = true;
                    return;
                }
            }

            // While the list is undocked the arrow is not drawn, so its hover state is left alone.
            if (DropDownListView.Undocked) return;

            Rectangle arrowRectangleOnScreen = RectangleToScreen(arrowRectangle);
            // After closing, the arrow shows as hot if the cursor is still over it, so it does not
            // flicker to normal until the next mouse move.
            var newState = arrowRectangleOnScreen.Contains(MousePosition) ? VisualStyles.ComboBoxState.Hot : VisualStyles.ComboBoxState.Normal;
            arrowState = newState;
            Invalidate(arrowRectangle);
        }

        private void dropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            Focus();
        }

        private void CollapseDropDown()
        {
            dropDown.Close();
        }

        private void UndockDropDownAsSandWindow()
        {
            CollapseDropDown();

            if (UndockMacrosDropDownListRequest != null)
            {
                UndockMacrosDropDownListRequest(this, new UndockMacrosDropDownListEventArgs() { InitialBounds = lastUndockedBounds });
            }

            RecountTextBoxAndArrowsRectangles(DropDownListView.Undocked);
            Invalidate();
        }

        /// <summary>
        /// Runs when the panel asks to float. The size limits are cleared first, and the request is
        /// then forwarded with the last floating bounds.
        /// </summary>
        private void dropDownListPanel_UndockProgramsListRequest(object sender, EventArgs e)
        {
            // This prevents ListView from setting its AutoScrollMinSize to some huge value when it is reparented in Sand Dock floating window.
            DropDownListView.MinimumSize = Size.Empty;
            DropDownListView.MaximumSize = Size.Empty;
            UndockDropDownAsSandWindow();
        }

        /// <summary>
        /// Docking back restores the width limits that were cleared when undocking. Closing the
        /// floating SandDock window is what triggers re-hosting the panel in the drop-down.
        /// </summary>
        private void dropDownListPanel_DockProgramsListRequest(object sender, EventArgs e)
        {
            DropDownListView.MinimumSize = new Size(MinDropDownListWidth, 0);
            DropDownListView.MaximumSize = new Size(MaxDropDownListWidth, 0);
            TD.SandDock.DockableWindow dockableWindow = DropDownListView.Parent as TD.SandDock.DockableWindow;
            if (dockableWindow != null) dockableWindow.Close();
        }

        /// <summary>
        /// Saves the floating window's position and size so the next undock reopens it in the same
        /// place. A floating location of (-1, -1) is treated as no stored position.
        /// </summary>
        public void RefreshDropDownListPanelFormLastUndockedBounds()
        {
            if (DropDownListView.Parent is TD.SandDock.DockControl)
            {
                lastUndockedBounds = new Rectangle(((TD.SandDock.DockControl)DropDownListView.Parent).FloatingLocation, ((TD.SandDock.DockControl)DropDownListView.Parent).FloatingSize);
                if (lastUndockedBounds.Value.Location == new Point(-1, -1))
                {
                    lastUndockedBounds = null;
                }
            }
        }

        /// <summary>
        /// The floating bounds are captured first, while the panel still has its SandDock parent.
        /// SetControl then reparents the panel into the drop-down, and the parent check no longer
        /// matches.
        /// </summary>
        private void GrabAndDockDropDownListPanel()
        {
            RefreshDropDownListPanelFormLastUndockedBounds();
            dropDown.SetControl(DropDownListView);
            DropDownListView.SetDockingState(true);
            DropDownListView.OnTopLevelControlChanged();
            RecountTextBoxAndArrowsRectangles(false);
            Invalidate();
        }

        /// <summary>
        /// Keeps the hosted panel sized to its content while it is docked. The drop-down's current
        /// location serves as the anchor.
        /// </summary>
        private void dropDownListPanel_PreferredSizeChanged()
        {
            if (!DropDownListView.Undocked)
            {
                ToolStripDropDownDirection suggestedDirection;
                DropDownListView.Size = GetListSize(dropDown.Location, out suggestedDirection);
            }
        }

        private void dropDownListPanel_VisibleChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void DragableMacrosComboBox_MouseLeave(object sender, EventArgs e)
        {
            if (arrowState == VisualStyles.ComboBoxState.Hot)
            {
                arrowState = VisualStyles.ComboBoxState.Normal;
                Invalidate();
            }
            if (isMouseOverControl)
            {
                isMouseOverControl = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Only a change from Normal to Hot is applied here. A Pressed arrow keeps its state while
        /// the list is open, and MouseLeave resets Hot.
        /// </summary>
        private void DragableMacrosComboBox_MouseMove(object sender, MouseEventArgs e)
        {
            var newState = arrowRectangle.Contains(e.Location) ? VisualStyles.ComboBoxState.Hot : VisualStyles.ComboBoxState.Normal;
            if (arrowState == VisualStyles.ComboBoxState.Normal && newState == VisualStyles.ComboBoxState.Hot)
            {
                arrowState = newState;
                Invalidate();
            }

            bool newIsMouseOverControl = ClientRectangle.Contains(e.Location);
            if (newIsMouseOverControl != isMouseOverControl)
            {
                isMouseOverControl = newIsMouseOverControl;
                Invalidate();
            }
        }

        /// <summary>
        /// Clicking anywhere in the box toggles the list, not only the arrow. When the list is
        /// undocked a click only repaints.
        /// </summary>
        private void DragableMacrosComboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (ClientRectangle.Contains(e.Location))
            {
                if (!DropDownListView.Undocked)
                {
                    if (!dropDown.Visible) ExpandDropDown();
                    else CollapseDropDown();
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The visible panel is repainted together with the box so the selection drawn in both
        /// stays in sync.
        /// </summary>
        private void DragableMacrosComboBox_Invalidated(object sender, InvalidateEventArgs e)
        {
            if (DropDownListView.Visible) DropDownListView.Invalidate(true);
        }

        private void DragableComboBox_Layout(object sender, LayoutEventArgs e)
        {
            RecountTextBoxAndArrowsRectangles(DropDownListView.Undocked);
            Invalidate();
        }

        private void DragableMacrosComboBox_LostFocus(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void DragableMacrosComboBox_GotFocus(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void OnDropDownLostFocus(object sender, EventArgs e)
        {
            if (!RectangleToScreen(ClientRectangle).Contains(MousePosition))
            {
                CollapseDropDown();
            }
        }

        /// <summary>
        /// Only WM_KEYDOWN (0x100) is handled, so key repeats are acted on and key-ups pass
        /// through.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == 0x100)
            {
                switch (keyData)
                {
                    case Keys.Down:
                        DropDownListView.TryToSelectNextMacrofilter();
                        return true;
                    case Keys.Up:
                        DropDownListView.TryToSelectPreviousMacrofilter();
                        return true;
                    case Keys.Escape:
                        // Escape is consumed only when someone listens for it; otherwise it passes
                        // on to the default handling.
                        if (EscapePressed != null)
                        {
                            EscapePressed(this, EventArgs.Empty);
                            return true;
                        }
                        break;
                    case Keys.Return:
                    case Keys.Space:
                        // Return or Space opens a closed list. While the list is open they are
                        // left to the drop-down, which closes on them.
                        if (!dropDown.Visible)
                        {
                            ExpandDropDown();
                            return true;
                        }
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Prepares the panel before the editor is shown. If SandDock still holds the panel while
        /// it counts as docked, a window that is open or docked is reflected by switching the
        /// undock toggle on. A closed window instead releases the panel, so it can later be hosted
        /// in the drop-down.
        /// </summary>
        public void PrepareToShow()
        {
            if (DropDownListView.Parent is TD.SandDock.DockControl && !DropDownListView.Undocked)
            {
                TD.SandDock.DockControl parentDockControl = (TD.SandDock.DockControl)DropDownListView.Parent;
                if (parentDockControl.IsOpen || parentDockControl.DockSituation == TD.SandDock.DockSituation.Docked)
                {
                    DropDownListView.SetUndockToggleButtonState(true, true);
                    return;
                }
                else
                {
                    DropDownListView.Parent = null;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw a rectangle surrounding the borders and textbox part.
            using (Brush backBr = new SolidBrush(SystemColors.Window))
            {
                e.Graphics.FillRectangle(backBr, textBoxFullRectangle);
            }
            // Render a selected item at the one that is currently selected in the drop-down list.
            if (!selectionService.Current.IsEmpty)
            {
                // While the timer runs, the selected item is drawn in its normal state even when
                // the control has focus.
                bool listTimerVisible = listShowTimer.Enabled;
                NavigationItemRenderer.DrawItem(e.Graphics, textBoxItemRectangle, selectionService.Current, NavigationItemState.Default, NavigationView.List, (Focused && !listTimerVisible) ? ComboBoxState.Pressed : ComboBoxState.Normal, false, true, false);
            }
            // Draw the border itself.
            using (Pen borderPen = new Pen(isMouseOverControl || DropDownListView.Visible ? SystemColors.ActiveCaption : SystemColors.InactiveCaption))
            {
                var roundedRectangle = RoundedRectangle.Create(new Rectangle(
                    ClientRectangle.X,
                    ClientRectangle.Y,
                    ClientRectangle.Width - 1,
                    ClientRectangle.Height - 1));
                e.Graphics.DrawPath(borderPen, roundedRectangle);
                roundedRectangle.Dispose();
            }
            // Draw the arrow part, if the drop-down list panel is docked.
            if (!DropDownListView.Undocked)
            {
                // If visual styles are unavailable, the classic combo button is drawn instead. Hot
                // has no classic counterpart, so it maps to Normal.
                if (ComboBoxRenderer.IsSupported)
                {
                    try
                    {
                        ComboBoxRenderer.DrawDropDownButton(e.Graphics, arrowRectangle, arrowState);
                    }
                    // This is a workaround for a weird theme-related issue we don't understand fully. Basically, some part of Windows' theme system just gives up when picking a theme for the combo, and throws an exception. We don't know what part of that theme-setting gives up, nor how to recover from the exception in a way that doesn't hide relevant information to the user that may be needed for debugging. So, we just ignore the highlighted state in this case.
                    catch { }
                }
                else
                {
                    ButtonState comboButtonState = ButtonState.Normal;
                    switch (arrowState)
                    {
                        case VisualStyles.ComboBoxState.Disabled:
                            comboButtonState = ButtonState.Inactive;
                            break;
                        case VisualStyles.ComboBoxState.Normal:
                        case VisualStyles.ComboBoxState.Hot:
                            comboButtonState = ButtonState.Normal;
                            break;
                        case VisualStyles.ComboBoxState.Pressed:
                            comboButtonState = ButtonState.Pushed;
                            break;
                    }
                    ControlPaint.DrawComboButton(e.Graphics, arrowRectangle, comboButtonState);
                }
            }
        }
    }

    // Having the panel with the list embedded directly in a `ToolStripDropDownWithoutActivation` caused a number of issues either with internal SandDock layout, or with the way that our custom drop-down panel was sized.
    // To help with this, we've basically had to write an entire composite control of our own, from scratch, without relying on any existing drawing/layout facilities (such as `ToolStripManager.Renderer`, or `ToolStripComboBox`).
    // That control was the combination of the `DragableMacrosComboBox`, `DragableMacrosComboBoxDropDown` and `DragableMacrosComboBoxDropDownPanel` classes. See those files for some more thorough explanation of why this design was chosen.
    // The following class is the level of abstraction between the `ToolStripDropDown` from .NET FX and the custom control stuff acting as content.
    internal class DragableMacrosComboBoxDropDown : ToolStripDropDown, IMessageFilter
    {
        private DragableMacrosComboBoxDropDownPanel control;
        public DragableMacrosComboBoxDropDown()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            AutoClose = true;
            AutoSize = false;
            BackColor = SystemColors.Window;
            Name = "DragableMacrosComboBoxDropDown";
            Text = "Macrofilter Navigator";
        }

        public void Translate()
        {
            Text = ZENLEVIO.Common.Translator.Tr("Macrofilter Navigator");
        }


        /// <summary>
        /// Keys with Alt held are swallowed so that menu activation does not steal focus from the
        /// open list.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.Alt) == Keys.Alt) return true;

            if ((keyData & Keys.KeyCode) == Keys.Down)
            {
                if (control != null) control.TryToSelectNextMacrofilter();
                return true;
            }
            if ((keyData & Keys.KeyCode) == Keys.Up)
            {
                if (control != null) control.TryToSelectPreviousMacrofilter();
                return true;
            }
            // Return or Space confirms the current item and closes the list with the Keyboard
            // reason.
            if ((keyData & Keys.KeyCode) == Keys.Return || (keyData & Keys.KeyCode) == Keys.Space)
            {
                Close(ToolStripDropDownCloseReason.Keyboard);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // we're overriding this function with an empty implementation to avoid some redundant painting that, for our special purposes, doesn't produce any visible result, except for some tiny glitch when an item is selected and the list is shown for the first time in the program editor (on each power-up)
        }

        /// <summary>
        /// The message filter is registered only while the drop-down has focus and removed on
        /// close. This lets it see clicks anywhere in the application.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Application.AddMessageFilter(this);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Leaving the drop-down closes it with the AppClicked reason. This lets the Closing
            // handler in the box keep it open when the click was on the box.
            Close(ToolStripDropDownCloseReason.AppClicked);
        }

        /// <summary>
        /// The drop-down stays open if focus moved within its parent. It closes only when focus
        /// went outside.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (Parent != null && !Parent.ContainsFocus)
            {
                Close(ToolStripDropDownCloseReason.AppFocusChange);
            }
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// Replaces any hosted item with a fresh host for the panel. Every call adds another
        /// CollapseRequested subscription.
        /// </summary>
        public void SetControl(DragableMacrosComboBoxDropDownPanel control)
        {
            this.control = control;
            control.CollapseRequested += new Action(Close);
            SuspendLayout();
            Items.Clear();
            var hostItem = new ToolStripControlHost(control);
            hostItem.AutoSize = false;
            // The host is not auto-sized, so the panel's own explicit size decides the drop-down's
            // size.
            hostItem.Padding = Padding.Empty; // otherwise, this causes a 4-pixel margin to be applied to the drop-down, even though we tried to make the container dialog completely borderless
            Items.Add(hostItem);
            ResumeLayout();
            // The margin is adjusted only after ResumeLayout because it needs the host's laid-out
            // Bounds. Subtracting those offsets pulls the panel flush to the top-left corner.
            hostItem.Margin = new Padding(hostItem.Margin.Left - hostItem.Bounds.Left, hostItem.Margin.Top - hostItem.Bounds.Top, 0, 0); // removes the vertical gap (default padding, I think) between top border of drop-down, and the panel at it
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Wheel events arrive at the drop-down rather than the hosted list, so they are
            // forwarded to scroll it.
            if (control != null) control.SimulateOnMouseWheel(e);
        }

        public bool PreFilterMessage(ref Message m)
        {
            // 0x201 is WM_LBUTTONDOWN. A left click outside the drop-down's screen rectangle
            // closes it. The method always returns false, so the click is still delivered to its
            // target.
            if (m.Msg == 0x201) // when clicked outside...
            {
                if (!RectangleToScreen(ClientRectangle).Contains(MousePosition))
                {
                    Close(ToolStripDropDownCloseReason.AppClicked); // ... close this drop-down manually even though it may not have focus right now :)
                }
            }
            return false;
        }
    }
}
