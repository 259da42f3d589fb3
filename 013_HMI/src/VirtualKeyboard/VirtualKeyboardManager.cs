/*
 * Attaches an on-screen keyboard window to editable WinForms controls and decides when to show it.
 * SubscribeChildControls walks a control tree and hooks focus and mouse events on controls judged
 * editable by an attribute or by their type. It records those controls so UnsubscribeAll and
 * Dispose can unhook them later. A click that starts and ends on the same hooked control, or a
 * focus change, routes to Show, which picks the numeric-only layout, places and shows the window,
 * then focuses the control. A suspend counter read by every handler mutes these triggers, and Show
 * raises it around its own Focus call so the resulting GotFocus does not re-enter Show.
 */
using System; 
using System.Drawing; 
using System.Windows.Forms; 
using System.ComponentModel; 
using System.Collections.Generic; 
using System.Diagnostics.CodeAnalysis; 

namespace HMI.VirtualKeyboard
{
    internal class VirtualKeyboardManager : IDisposable
    {
        private VirtualKeyboardWindow keyboard;
        private List<Control> subscribedControls;
        private ICollection<Control> hiddenControls;
        private Form parentWindow;
        /// <summary>
        /// Control that received the last MouseDown while not suspended; MouseUp shows the keyboard
        /// only when it is released on this same control, and both MouseUp and Suspend clear it.
        /// </summary>
        private Control mouseDownControl;
        /// <summary>
        /// Depth of Suspend calls not yet matched by Resume; the event handlers act only while it
        /// is zero.
        /// </summary>
        private int suspendCounter;
        private bool enabled;

        public bool EnableNumPadOnlyKeyboard { get; set; }

        public bool ShowOnFocus { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")] 
        public VirtualKeyboardManager(int sizeFactor, ICollection<Control> hiddenControls)
        {
            keyboard = new VirtualKeyboardWindow();
            subscribedControls = new List<Control>();
            parentWindow = null;
            mouseDownControl = null;
            suspendCounter = 0;
            enabled = true;

            keyboard.StartPosition = FormStartPosition.Manual;
            keyboard.ShowInTaskbar = false;

            // The factor is a percentage clamped to 75..500 before scaling, and the multiply comes
            // before the integer divide. For example, 600 becomes 500 and turns a 400x200 window
            // into 2000x1000, while 50 becomes 75 and gives 300x150.
            if (sizeFactor != 100)
            {
                sizeFactor = Math.Max(75, Math.Min(500, sizeFactor));

                keyboard.Size = new Size(
                    keyboard.Width * sizeFactor / 100, 
                    keyboard.Height * sizeFactor / 100
                    );
            }

            this.hiddenControls = hiddenControls;
        }

        public void Dispose()
        {
            parentWindow = null;
            mouseDownControl = null;

            if (keyboard != null)
            {
                keyboard.Dispose();
                keyboard = null;
            }

            // UnsubscribeAll walks this list, so it must run before the field is set to null.
            if (subscribedControls != null) 
            {
                UnsubscribeAll();
                subscribedControls = null;
            }
        }

        public Form ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        public bool KeyboardVisible
        {
            get { return (keyboard != null && keyboard.Visible); }
        }

        public bool Enabled
        {
            get { return enabled; }
            // Disabling also hides the window, but enabling does not show it.
            set
            {
                enabled = value;
                if (!enabled)
                    Hide();
            }
        }

        /// <summary>
        /// An attribute value other than Automatic wins over the type rules. NumericUpDown is
        /// tested before UpDownBase because it derives from it and would otherwise get the full
        /// keyboard. An Automatic result marks a container whose children SubscribeChildControls
        /// examines.
        /// </summary>
        private VirtualKeyboardControlVisibility GetControlVisibilityType(Control control)
        {
            VirtualKeyboardVisibilityAttribute visibility =
                TypeDescriptor.GetAttributes(control)[typeof(VirtualKeyboardVisibilityAttribute)] as VirtualKeyboardVisibilityAttribute;

            if (visibility != null && visibility.Visibility != VirtualKeyboardControlVisibility.Automatic)
                return visibility.Visibility;

            if (control is TextBoxBase)
            {
                return VirtualKeyboardControlVisibility.Show;
            }
            else if (control is ComboBox)
            {
                if (((ComboBox)control).DropDownStyle != ComboBoxStyle.DropDownList)                       
                    return VirtualKeyboardControlVisibility.Show;

                return VirtualKeyboardControlVisibility.DoNotShow;
            }
            else if (control is NumericUpDown) 
            {
                return VirtualKeyboardControlVisibility.ShowForNumPadOnly;
            }
            else if (control is UpDownBase)
            {
                return VirtualKeyboardControlVisibility.Show;
            }

            return VirtualKeyboardControlVisibility.Automatic;
        }

        /// <summary>
        /// Disabled controls are never editable. Text boxes and up-down controls are editable only
        /// when not read-only, and any other enabled control counts as editable.
        /// </summary>
        private bool ControlCanEdit(Control control)
        {
            if (!control.Enabled)
                return false;

            TextBoxBase textBox = control as TextBoxBase;
            if (textBox != null)
                return (!textBox.ReadOnly);
            else
            {
                UpDownBase updown = control as UpDownBase;
                return (updown == null || !updown.ReadOnly);
            }
        }

        private void SubscribeControl(Control control)
        {
            // these events bring up the virtual keyboard
            control.GotFocus += control_GotFocus;
            control.MouseDown += control_MouseDown;
            control.MouseUp += control_MouseUp;
        }

        private void UnsubscribeControl(Control control)
        {
            // these events bring up the virtual keyboard
            control.GotFocus -= control_GotFocus;
            control.MouseDown -= control_MouseDown;
            control.MouseUp -= control_MouseUp;
        }

        public void SubscribeChildControls(Control control)
        {
            if (control == null)
                return;

            // Controls already subscribed or listed in hiddenControls are skipped along with their
            // children. Show-type controls are hooked without descending into them, DoNotShow
            // controls are skipped with their subtree, and Automatic ones are searched
            // recursively. Calling this again after controls are added hooks only the new ones,
            // because the Contains check prevents a control from being subscribed twice.
            foreach (Control subControl in control.Controls)
            {
                if (!subscribedControls.Contains(subControl))
                {
                    if(hiddenControls == null || !hiddenControls.Contains(subControl))
                    {
                        VirtualKeyboardControlVisibility visibility = GetControlVisibilityType(subControl);

                        if (visibility == VirtualKeyboardControlVisibility.Show
                            || visibility == VirtualKeyboardControlVisibility.ShowForNumPadOnly)
                        {
                            SubscribeControl(subControl);
                            subscribedControls.Add(subControl);
                        }
                        else if (visibility != VirtualKeyboardControlVisibility.DoNotShow)
                        {
                            if (subControl.Controls.Count > 0)
                                SubscribeChildControls(subControl);
                        }
                    }
                }
            }
        }

        public void UnsubscribeAll()
        {
            // Detaches the three handlers from each recorded control and empties the list, so a
            // later SubscribeChildControls can hook them again.
            foreach (Control control in subscribedControls)
            {
                UnsubscribeControl(control);
            }
            subscribedControls.Clear();
        }

        public void Show(Control control, VirtualKeyboardType type, bool relocate)
        {
            if (!enabled || control == null || !ControlCanEdit(control))
                return;

            // With Automatic, the numeric pad appears only when EnableNumPadOnlyKeyboard is set
            // and the control resolves to ShowForNumPadOnly, as a NumericUpDown does. Otherwise it
            // appears only for an explicit Numeric type with the flag set.
            if (type == VirtualKeyboardType.Automatic)
                keyboard.Keyboard.ShowNumPadOnlyKeyboard = EnableNumPadOnlyKeyboard
                    && GetControlVisibilityType(control) == VirtualKeyboardControlVisibility.ShowForNumPadOnly;
            else
                keyboard.Keyboard.ShowNumPadOnlyKeyboard =
                    (type == VirtualKeyboardType.Numeric && EnableNumPadOnlyKeyboard);

            // A hidden window is positioned for the control and then shown, owned by parentWindow.
            // An already visible window moves only when relocate is true.
            if (!keyboard.Visible)
            {
                keyboard.RelocateForEdit(control);
                keyboard.Show(parentWindow);
            }
            else if (relocate)
                keyboard.RelocateIfObstructing(control);

            // Focusing a hooked control raises its GotFocus, which would call Show again.
            // Suspending around the call mutes that handler, and finally restores the counter even
            // if Focus throws.
            if (!control.Focused)
            {
                Suspend();
                try
                {
                    control.Focus();
                }
                finally
                {
                    Resume();
                }
            }
        }

        public void Show(Rectangle rect, VirtualKeyboardType type, bool relocate)
        {
            // With no control there is nothing to check for editability or to focus, and an empty
            // rectangle gives nothing to place the window against.
            if (!enabled || rect.IsEmpty)
                return;

            keyboard.Keyboard.ShowNumPadOnlyKeyboard =
                    (type == VirtualKeyboardType.Numeric && EnableNumPadOnlyKeyboard);

            if (!keyboard.Visible)
            {
                keyboard.RelocateForEdit(rect);
                keyboard.Show(parentWindow);
            }
            else
            {
                if (relocate)
                    keyboard.RelocateIfObstructing(rect);
            }
        }

        public void Show(VirtualKeyboardType type)
        {
            if (!enabled)
                return;

            keyboard.Keyboard.ShowNumPadOnlyKeyboard =
                    (type == VirtualKeyboardType.Numeric && EnableNumPadOnlyKeyboard);

            // No positioning happens here, so the window appears wherever it was last placed.
            if (!keyboard.Visible)
                keyboard.Show(parentWindow);
        }

        public void Hide()
        {
            if (keyboard.Visible)
                keyboard.HideKeyboard();
        }

        /* Suspend the keyboard for a while */
        public void Suspend()
        {
            ++suspendCounter;
            mouseDownControl = null;
        }

        /* Resume the keyboard */
        public void Resume()
        {
            // The counter never drops below zero, so an unmatched Resume cannot offset a later
            // Suspend.
            if (suspendCounter > 0)
                --suspendCounter;
        }

        private void control_MouseDown(object sender, MouseEventArgs e)
        {
            if (suspendCounter > 0)
                return;

            mouseDownControl = sender as Control;
        }

        private void control_MouseUp(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            // The keyboard opens only if the press began on this control and the release point
            // lies inside its client area, so dragging off the control before releasing shows
            // nothing. The recorded control is cleared in every case.
            if (suspendCounter <= 0 && control != null && control == mouseDownControl)
            {
                if (control.ClientRectangle.Contains(e.Location))
                    Show(control, VirtualKeyboardType.Automatic, false);
            }
            mouseDownControl = null;
        }

        private void control_GotFocus(object sender, EventArgs e)
        {
            if (suspendCounter > 0)
                return;

            Control control = sender as Control;

            if (control == null)
                return;

            // Shows the keyboard on focus when ShowOnFocus is set and the control is visible and
            // enabled. It also shows whenever the window is already up, so tabbing between fields
            // keeps it open and switches to the numeric layout as needed.
            if ((ShowOnFocus
                && control.Visible && control.Enabled) || keyboard.Visible)
            {
                Show(control, VirtualKeyboardType.Automatic, false);
            }
        }
    }
}
