using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio {
    /// <summary>
    /// Combo box specially profiled for choosing fork data sources
    /// </summary>
    public class ForkComboBox: Control {
        private ForkDropDown dropDown;
        /// <summary>
        /// DateTime.Now.Ticks at the last closure of the drop-down; 0 until the first close, which
        /// lets the first open pass the 20 ms check.
        /// </summary>
        private long dropDownClosureTime;

        /// <summary>
        /// Message sent when the source is changed
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Text shown when no port is selected.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultText {
            get;
            set;
        }
        /// <summary>
        /// Descriptive string of the currently selected item
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Text {
            get {
                // With nothing selected, DefaultText is shown, which may be null if it was never
                // set.
                if (dropDown.SelectedPort != null) {
                    // Same "name : type" form the drop-down uses for its entries, so the closed
                    // control matches the chosen row.
                    return String.Format("{0} : {1}", dropDown.SelectedPort.Name, dropDown.SelectedPort.DataType.GetTypeName());
                }
                else {
                    return DefaultText;
                }
            }
        }
        /// <summary>
        /// The data source for this instance
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Program.IForkablePort SelectedPort {
            get {
                return dropDown.SelectedPort;
            }
            set {
                dropDown.SelectedPort = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ForkComboBox() {
            //Make it double buffered for smooth drawing without flickering
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable | ControlStyles.UserPaint, true);
            //Instantiate the drop-down
            dropDown = new ForkDropDown();
            //Attach listeners
            dropDown.IsOpenChanged += new EventHandler(dropDown_IsOpenChanged);
            dropDown.RadioListBox.SelectionChanged += new EventHandler(RadioListBox_SelectionChanged);
        }

        /// <summary>
        /// Popultes the drop-down list with fork-able ports from the specified macro-filter.
        /// The port currently assigned to this control's data field is selected.
        /// </summary>
        /// <param name="macrofilter">The macro-filter instance, which ports will be fork-able data sources.</param>
        public void PopulatePortsList(Program.Macrofilter macrofilter){
            //Check input
            if (macrofilter == null) {
                // A null macro-filter empties the list and clears the selection; layout still runs
                // so the drop-down size matches the empty list.
                dropDown.PopulateRadioList(null, null);
                PerformLayout();
                return;
            }
            //Populate the drop-down, selecting the currently set port
            IEnumerable<Program.IForkablePort> inputs = macrofilter.Inputs;
            IEnumerable<Program.IForkablePort> registers = macrofilter.Registers;
            // Inputs come before registers. Fork is preselected, and it must be one of these ports
            // or no entry is marked.
            dropDown.PopulateRadioList(inputs.Concat(registers), macrofilter.Fork);
            PerformLayout();
        }

        /// <summary>
        /// Popultes the drop-down list with fork-able ports from the specified list.
        /// The indicated port is selected.
        /// </summary>
        /// <param name="ports">The macro-filter ports</param>
        /// <param name="selectedPort">The selected port</param>
        public void PopulatePortsList(IEnumerable<Program.IForkablePort> ports, Program.IForkablePort selectedPort) {
            dropDown.PopulateRadioList(ports, selectedPort);
            PerformLayout();
        }
        #region event listeners
        private void RadioListBox_SelectionChanged(object sender, EventArgs e) {
            Invalidate();
            // Raised on every selection change in the list, whether it came from a click, a key or
            // the wheel.
            if(SelectedItemChanged != null){
                SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        private void dropDown_IsOpenChanged(object sender, EventArgs e){
            Invalidate();
            // Only closing is timed; opening needs no stamp because TryOpenDropDown alone compares
            // against the closure time.
            if(!dropDown.IsOpened){
                dropDownClosureTime = DateTime.Now.Ticks;
            }
        }
        #endregion

        /// <summary>
        /// Open the drop down list if approprite. Avoid reopening it just after a
        /// double click on the control which dropDown is open.
        /// </summary>
        private void TryOpenDropDown() {
            // A mouse-down that closes the open drop-down reaches this control too, so without
            // this gap the same click would reopen the list at once. Reopening is refused for 20
            // ms after closure; DateTime ticks are 100 ns, so 200,000 ticks give 20 ms.
            if ((DateTime.Now.Ticks - dropDownClosureTime) / TimeSpan.TicksPerMillisecond > 20) {
                dropDown.Show(this, 0, ClientRectangle.Height);
                dropDown.RadioListBox.Focus();
            }
        }
        #region events
        /// <summary>
        /// On click, open or close the drop down list
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            Focus();
            // Mouse-down toggles the list: a click while open closes it, a click while closed
            // tries to open it below the control.
            if (dropDown.IsOpened) {
                dropDown.Close();
            }
            else {
                TryOpenDropDown();
            }
        }
        /// <summary>
        /// Assert the drop-down list is the width of the control regardless of its width.
        /// Note that the drop-down list can be wider than the control.
        /// </summary>
        /// <param name="levent">The arguments pointing at the resized layout</param>
        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            // The combo box width is passed as the drop-down's minimum width, so the drop-down is
            // resized with every layout pass.
            dropDown.ResetSize(Width);
        }
        /// <summary>
        /// On focus gained, redraw
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            Invalidate();
        }
        /// <summary>
        /// On focus lost, redraw
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);
            Invalidate();
        }
        /// <summary>
        /// Paint the control. Use general utility methods. It takes care of native styles.
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            //Text area
            var textBounds = new Rectangle(ClientRectangle.Left + SystemInformation.Border3DSize.Width,
                                           ClientRectangle.Top,
                                           ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width,
                                           ClientRectangle.Height);
            Rectangle buttonBounds;
            //Draw control as specified by OS
            if (ComboBoxRenderer.IsSupported) {
                buttonBounds = Rectangle.FromLTRB(textBounds.Right, ClientRectangle.Top,
                                                  ClientRectangle.Right,
                                                  ClientRectangle.Bottom);
                // The drawn state checks Disabled first, then an open drop-down (Pressed), then
                // focus (Hot); Normal applies when none of these holds.
                ComboBoxState state = !Enabled ? ComboBoxState.Disabled :
                                        dropDown.IsOpened ? ComboBoxState.Pressed :
                                            Focused ? ComboBoxState.Hot
                                            : ComboBoxState.Normal;
                ComboBoxRenderer.DrawTextBox(e.Graphics, textBounds, Text, Font,
                                             TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter, state);
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, buttonBounds, state);
                var bounds = Rectangle.FromLTRB(textBounds.Left, ClientRectangle.Top, buttonBounds.Right, ClientRectangle.Bottom);
                ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Flat);
            }
            else {
                //Fallback plan if NSL drawing is not supported
                buttonBounds = Rectangle.FromLTRB(textBounds.Right, ClientRectangle.Top + SystemInformation.Border3DSize.Height,
                                                  ClientRectangle.Right - SystemInformation.Border3DSize.Width,
                                                  ClientRectangle.Bottom - SystemInformation.Border3DSize.Height);
                //Background
                e.Graphics.FillRectangle(SystemBrushes.Window, ClientRectangle);
                //Draw the highlight color if in focus
                if (Focused) {
                    // Inset by 1 px horizontally and 3 px vertically so the focus fill stays
                    // inside the sunken border.
                    var bounds = textBounds;
                    bounds.Inflate(-1, -3);
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                }
                //Draw the text
                TextRenderer.DrawText(e.Graphics, Text, Font, textBounds,
                                          !Enabled ? SystemColors.GrayText :
                                          Focused ? SystemColors.HighlightText : this.ForeColor,
                                          Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                ControlPaint.DrawComboButton(e.Graphics, buttonBounds,
                                             !Enabled ? ButtonState.Inactive :
                                             dropDown.IsOpened ? ButtonState.Pushed :
                                             ButtonState.Normal);
                //Draw 3D border
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            }
        }
        /// <summary>
        /// Change selected item on appropriate key
        /// </summary>
        /// <param name="msg">The key message</param>
        /// <param name="keyData">The key data</param>
        /// <returns>Weather the process was intercepted (non zero) or not (zero)</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // 0x100 is WM_KEYDOWN; other messages, such as key-up, go to the base handler
            // unchanged.
            if (msg.Msg == 0x100) {
                // Navigation keys are swallowed and move the selection directly, so the value
                // changes even while the list is closed. Any other key falls through to the base
                // handler.
                switch (keyData) {
                    case Keys.Next:
                    case Keys.Down:
                    case Keys.End:
                    case Keys.Up:
                    case Keys.Home:
                    case Keys.PageUp:
                        dropDown.RadioListBox.MoveSelection(keyData);
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Move selection through items on mouse wheel movement, if drop-down is closed.
        /// Do nothing otherwise.
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            if (!dropDown.IsOpened) {
                // A positive delta (wheel away from the user) moves the selection up, any other
                // value moves it down, one step per wheel message regardless of delta size. While
                // the list is open the wheel is left to the list itself.
                dropDown.RadioListBox.MoveSelection(e.Delta > 0 ? Keys.Up : Keys.Down);
            }
        }
        #endregion
    }

    /// <summary>
    /// Drop-down list for the fork combo box. Contains a radio list box filled with ports.
    /// </summary>
    class ForkDropDown: ToolStripDropDown {
        /// <summary>
        /// A message sent upon opening or closing
        /// </summary>
        internal event EventHandler IsOpenChanged;
        private bool isOpened;

        internal bool IsOpened {
            get {
                return isOpened;
            }
            set {
                // The event fires only on a real change, so repeated open or close callbacks do
                // not trigger extra redraws.
                if (isOpened != value) {
                    isOpened = value;
                    OnIsOpenedChanged();
                }
            }
        }
        /// <summary>
        /// Get the radio list box inside
        /// </summary>
        internal WelreVio.Controls.RadioListBox RadioListBox {
            get {
                // The host is always Items[0], added in the constructor; nothing else is added to
                // Items here, so this cast chain relies on that order.
                return (Items[0] as ToolStripControlHost).Control as WelreVio.Controls.RadioListBox;
            }
        }

        internal Program.IForkablePort SelectedPort {
            get {
                return RadioListBox.SelectedObject as Program.IForkablePort;
            }
            set {
                RadioListBox.SelectedObject = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal ForkDropDown() {
            Padding = new Padding(1, 0, 1, 0);
            Margin = new Padding(0, 0, 0, 0);
            // The list box is wrapped in a ToolStripControlHost because a ToolStripDropDown can
            // only hold ToolStrip items.
            Items.Add(new ToolStripControlHost(
                new WelreVio.Controls.RadioListBox() {
                    HotItems = true,
                    BackColor = SystemColors.Window,
                    Font = this.Font
                }) { Margin = new Padding(0, 0, 0, 1) });
            // Handlers are attached after the host is added, since the RadioListBox property reads
            // it back from Items[0].
            RadioListBox.ItemClicked += RadioListBox_ItemClicked;
            RadioListBox.PaintItem += RadioListBox_PaintItem;
            RadioListBox.ItemWidthNeeded += RadioListBox_ItemWidthNeeded;
        }

        /// <summary>
        /// React on calculating the needed width for an item.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">The event arguments. Bear the item index, object and its width reference to pass out the calculated width.</param>
        private void RadioListBox_ItemWidthNeeded(object sender, WelreVio.Controls.RadioListBox.ListItemWidthEventArgs e) {
            var port = e.Tag as Program.IForkablePort;
            if (port != null) {
                // The 20 px added after DPI scaling reserves the left strip where the fork marker
                // is drawn. It matches the text offset in RadioListBox_PaintItem, so measured and
                // painted widths agree.
                e.Width =
                    TextRenderer.MeasureText(String.Format("{0} : {1}", port.Name, port.DataType.GetTypeName()),
                                             RadioListBox.Font, Size.Empty, TextFormatFlags.NoPrefix).Width
                                                 + TallaRo.Controls.HighDPIHelper.Rescale(20);
            }
        }

        /// <summary>
        /// React on an item click. Close the drop-down if the item is clickable.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">The event arguments bearing the item object reference and its index</param>
        private void RadioListBox_ItemClicked(object sender, WelreVio.Controls.RadioListBox.ListItemEventArgs e) {
            // Clicks on disabled entries, ports whose data type cannot be forked, leave the list
            // open so the user can pick again.
            if (e.Enabled) {
                Close(ToolStripDropDownCloseReason.ItemClicked);
            }
        }
        
        /// <summary>
        /// React on item paint. Paint all items, which tags are ports, without any additional effects.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">The event arguments bearing item object, graphics. item index, hot flag and item bounds</param>
        private void RadioListBox_PaintItem(object sender, WelreVio.Controls.RadioListBox.PaintRadioItemEventArgs e) {
            //Check if the tag is a port
            var port = e.Tag as Program.IForkablePort;
            // Entries whose tag is not a port, such as category headers, are drawn by the list
            // box's default code.
            if (port == null) {
                //If not handled, due to the lack of assigned port, fall back to the default drawing mode
                e.Handled = false;
                return;
            }
            //Draw the content
            var text = String.Format(
                "{0} : {1}", 
                port.Name,
                port.DataType.GetTypeName());
            // The text starts 20 scaled px from the left, leaving room for the 16 px marker drawn
            // at x+3.
            var textBounds = new Rectangle(
               e.Bounds.Left + TallaRo.Controls.HighDPIHelper.Rescale(20),
               e.Bounds.Top,
               e.Bounds.Width - TallaRo.Controls.HighDPIHelper.Rescale(20),
               e.Bounds.Height);
            Color textColor;
            //Check if the port's data type is valid for forking.
            //If so, highlight it in hot mode, if enabled and the mouse hovers over it.
            if (e.Hot) {
                if (e.Enabled) {
                    e.Graphics.FillRectangle(SystemBrushes.HotTrack, e.Bounds);
                    textColor = SystemColors.HighlightText;
                }
                else {
                    // Alpha 50 of 255 gives a faint highlight, so a hovered entry that cannot be
                    // picked still looks different from an enabled one.
                    using (Brush brush = new SolidBrush(Color.FromArgb(50, SystemColors.Highlight))) {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                    textColor = SystemColors.GrayText;
                }
            }
            else {
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                textColor = SystemColors.ControlText;
            }
            // Disabled entries always get grey text; this overrides the colour picked above for
            // the hot and normal cases.
            if (!e.Enabled) {
                textColor = SystemColors.GrayText;
            }
            //Draw the text
            TextRenderer.DrawText(e.Graphics, text, RadioListBox.Font, textBounds, textColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
            //If the item is selected, draw the special marker image
            if (e.Selected) {
                e.Graphics.DrawImage(WelreVio.Resources.ProgramEditor.fork,
                                          new Rectangle(e.Bounds.Left + TallaRo.Controls.HighDPIHelper.Rescale(3), e.Bounds.Top + e.Bounds.Height / 2 - TallaRo.Controls.HighDPIHelper.Rescale(8),
                                                        TallaRo.Controls.HighDPIHelper.Rescale(16),
                                                        TallaRo.Controls.HighDPIHelper.Rescale(16)));
            }
            // Marks the item as fully drawn, so the list box skips its own rendering of it.
            e.Handled = true;
        }

        /// <summary>
        /// Fill the drop-down with ports descriptions classified under category names and select the specified port.
        /// </summary>
        /// <param name="ports">The list of fork-able ports</param>
        /// <param name="selectedPort">Destination port</param>
        public void PopulateRadioList(IEnumerable<Program.IForkablePort> ports, Program.IForkablePort selectedPort) {
            // Updates are suspended so the clear and every AddItem trigger a single refresh; the
            // finally makes sure they resume even if a call throws.
            RadioListBox.SuspendItemsUpdate();
            try{
                RadioListBox.Clear();
                if (ports != null) {
                    // Inputs are added before registers whatever their order in the sequence, so
                    // each category stays together. Ports of any other type are skipped.
                    foreach (var input in ports.OfType<Program.MacrofilterInput>()) {
                        RadioListBox.AddItem(
                            input,
                            Translator.Tr("Inputs"),
                            DataHelper.IsForkDataTypeValid(input.DataType, input.ParentMacro),
                            (object o) => (o as Program.MacrofilterInput).Name);
                    }
                    foreach (var register in ports.OfType<Program.MacrofilterRegister>()) {
                        RadioListBox.AddItem(
                            register,
                            Translator.Tr("Registers"),
                            DataHelper.IsForkDataTypeValid(register.DataType, register.ParentMacro),
                            (object o) => (o as Program.MacrofilterRegister).Name);
                    }
                    // The selection is set only when ports were given; with null the list stays
                    // empty and nothing is selected.
                    RadioListBox.SelectedObject = selectedPort;
                }
            } finally {
                RadioListBox.ResumeItemsUpdate();
            }
        }

        /// <summary>
        /// Resize the drop-down to distribute list items equally. Resize neither above the desired minimum nor beyond
        /// given maximum. Set the radio list's size accordingly.
        /// </summary>
        /// <param name="minimumWidth">Desired width</param>
        internal void ResetSize(int minimumWidth) {
            var size = RadioListBox.PreferredSize;
            // The list is never narrower than the combo box, but it may be wider when item text
            // needs more room.
            size.Width = Math.Max(minimumWidth, size.Width);
            // Height is capped at 150 scaled px, so long lists need scrolling rather than a taller
            // drop-down.
            size.Height = Math.Min(TallaRo.Controls.HighDPIHelper.Rescale(150), size.Height);
            RadioListBox.Size = size;
        }

        protected override void OnOpened(EventArgs e) {
            base.OnOpened(e);
            IsOpened = true;
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e) {
            base.OnClosed(e);
            IsOpened = false;
        }

        protected void OnIsOpenedChanged() {
            if (IsOpenChanged != null) {
                IsOpenChanged(this, EventArgs.Empty);
            }
        }
    }
}
