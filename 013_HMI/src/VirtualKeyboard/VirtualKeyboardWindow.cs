/*
 * Hosts a VirtualKeyboard control in a top-most tool window that tries to keep input focus in the
 * window being typed into. WndProc records the window that lost activation and, while keyboard
 * input is active, answers mouse activation without activating this window. ActivatePrevWindow
 * gives focus back after mouse actions, after a move or resize ends, after a layout change, and on
 * hide. The RelocateForEdit and RelocateIfObstructing methods place the window above or below an
 * edited area, and FixRectangleOnScreen clamps the result to the screen. A user close only hides
 * the window, so the same instance is reused.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;

namespace HMI.VirtualKeyboard
{
    internal class VirtualKeyboardWindow : Form
    {
        VirtualKeyboard keyboard;

        const int WM_ENABLE = 0x000A;
        const int WM_MOUSEACTIVATE = 0x0021;
        const int WM_ACTIVATE = 0x0006;
        const int WM_EXITSIZEMOVE = 0x0232;
        const int MA_ACTIVATE = 1;
        const int MA_ACTIVATEANDEAT = 2;
        const int MA_NOACTIVATE = 3;
        const int MA_NOACTIVATEANDEAT = 4;
        const int WA_ACTIVE = 1;
        const int WA_CLICKACTIVE = 2;
        const int WA_INACTIVE = 0;

        [DllImport("User32.dll")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        /// <summary>
        /// Holds the handle from WM_ACTIVATE's lParam, which is the window that lost activation. It
        /// is cleared after each use so it is used at most once.
        /// </summary>
        IntPtr prevActivatedWindow = IntPtr.Zero;

        public VirtualKeyboardWindow()
        {
            // A non-selectable form does not pull focus into itself when clicked.
            SetStyle(ControlStyles.Selectable, false);

            keyboard = new VirtualKeyboard();
            keyboard.Dock = DockStyle.Fill;
            keyboard.LayoutSizeChanged += keyboard_LayoutSizeChanged;
            keyboard.CloseButtonPressed += keyboard_CloseButtonPressed;
            keyboard.MouseMove += keyboard_MouseAction;
            keyboard.MouseDown += keyboard_MouseAction;

            Text = string.Empty;
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            TopMost = true;

            Size keyboardSize = HighDPIHelper.Rescale(keyboard.LayoutSize);
            MinimumSize = keyboardSize;
            // The window starts at 1.5 times the rescaled layout size, for example 400x150 becomes
            // a 600x225 client area. The unscaled multiple stays the minimum size.
            ClientSize = new Size(keyboardSize.Width * 3 / 2, keyboardSize.Height * 3 / 2);

            Controls.Add(keyboard);
        }

        public VirtualKeyboard Keyboard
        {
            get
            {
                return keyboard;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // Respects a cancellation already set by base handlers.
            if (e.Cancel)
                return;

            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Closing from the title bar hides the window instead of destroying it. Other
                // close reasons, such as application exit, proceed normally.
                e.Cancel = true;
                HideKeyboard();
            }
        }

        void keyboard_CloseButtonPressed(object sender, EventArgs e)
        {
            HideKeyboard();
        }

        public void HideKeyboard()
        {
            // Releases held and sticky keys so no key or modifier stays logically pressed while
            // the window is hidden.
            keyboard.ReleasePressedKeys();
            keyboard.ReleaseStickyKeys();
            ActivatePrevWindow();
            Hide();
        }

        void keyboard_LayoutSizeChanged(object sender, VirtualKeyboard.LayoutSizeChangedEventArgs e)
        {
            // Scales the current client size by the layout ratio. For example, a client width of
            // 600 with the layout going from 400 to 500 gives 750.
            Size newSize = new Size(ClientSize.Width * e.NewSize.Width / e.PrevSize.Width, ClientSize.Height * e.NewSize.Height / e.PrevSize.Height);
            Screen screen = Screen.FromControl(this);

            Size oldSize = Size;
            Point pos = Location;

            MinimumSize = e.NewSize;
            ClientSize = newSize;

            // Keeps the window centre in place: shrinking the width by 100 moves the left edge 50
            // to the right.
            pos.X += (oldSize.Width - Width) / 2;
            pos.Y += (oldSize.Height - Height) / 2;
            Rectangle rect = new Rectangle(pos, Size);

            Bounds = FixRectangleOnScreen(rect, screen);
            ActivatePrevWindow();
        }

        void keyboard_MouseAction(object sender, MouseEventArgs e)
        {
            ActivatePrevWindow();
        }

        /// <summary>
        /// Focus is handed back only when this window holds focus and the previous window belongs
        /// to this thread, because Control.FromHandle resolves only this process's controls. Every
        /// exit path clears the handle.
        /// </summary>
        private void ActivatePrevWindow()
        {
            if (prevActivatedWindow == IntPtr.Zero)
                return;

            if (!ContainsFocus)
            {
                prevActivatedWindow = IntPtr.Zero;
                return;
            }

            if (InputListener.GetCurrentThreadId() != InputListener.GetWindowThreadProcessId(prevActivatedWindow, IntPtr.Zero))
            {
                prevActivatedWindow = IntPtr.Zero;
                return;
            }

            Control control = Control.FromHandle(prevActivatedWindow);
            if (control != null)
                control.Focus();

            prevActivatedWindow = IntPtr.Zero;
        }

        /// <summary>
        /// First shrinks the rectangle to one pixel under the full screen bounds if it is too
        /// large, then shifts it inward. For example, on a screen spanning 0 to 1920, X 1800 with
        /// width 300 ends at 2100, so X becomes 1620.
        /// </summary>
        private Rectangle FixRectangleOnScreen(Rectangle rect, Screen screen)
        {
            Rectangle r = screen.Bounds;

            if (rect.Width >= r.Width)
                rect.Width = r.Width - 1;
            if (rect.Height >= r.Height)
                rect.Height = r.Height - 1;

            if (rect.X < r.Left)
                rect.X = r.Left;
            else if (rect.Right > r.Right)
                rect.X = r.Right - rect.Width;

            if (rect.Y < r.Top)
                rect.Y = r.Top;
            else if (rect.Bottom > r.Bottom)
                rect.Y = r.Bottom - rect.Height;

            return rect;
        }

        private void FixOnScreenPos(Screen screen)
        {
            Rectangle r0 = Bounds;
            Rectangle r1 = FixRectangleOnScreen(r0, screen);

            // Bounds is assigned only when clamping changed something, which avoids a needless
            // move.
            if (r0 != r1)
                Bounds = r1;
        }

        public void RelocateForEdit(Control control)
        {
            RelocateForEdit(control.RectangleToScreen(control.ClientRectangle));
        }

        public void RelocateForEdit(Rectangle rect)
        {
            Screen screen = Screen.FromRectangle(rect);
            Rectangle workingArea = screen.Bounds;
            Size size = Size;

            int topHeigh = rect.Top - workingArea.Top;
            int bottomHeigh = workingArea.Bottom - rect.Bottom;
            // Centres the window horizontally on the edited rectangle.
            int x = rect.Left - ((size.Width - rect.Width) / 2);
            int y;

            // Picks the side with more room. If the window fits there, it is centred in that gap;
            // otherwise it sits 1 pixel from the rectangle and is clamped. For example, with a
            // screen top of 0, a rectangle top of 700 against 350 pixels below, and a height of
            // 300, y is (700-300)/2 = 200.
            if (topHeigh > bottomHeigh)
            {
                if (topHeigh > size.Height)
                    y = workingArea.Top + (topHeigh - size.Height) / 2;
                else
                    y = rect.Top - size.Height - 1;
            }
            else
            {
                if (bottomHeigh > size.Height)
                    y = rect.Bottom + (bottomHeigh - size.Height) / 2;
                else
                    y = rect.Bottom + 1;
            }

            Rectangle newRect = new Rectangle(x, y, size.Width, size.Height);
            newRect = FixRectangleOnScreen(newRect, screen);

            Bounds = newRect;
        }

        public void RelocateIfObstructing(Rectangle rect)
        {
            if (Visible)
            {
                Rectangle bounds = Bounds;

                if (bounds.IntersectsWith(rect))
                    RelocateForEdit(rect);
            }
        }

        public void RelocateIfObstructing(Control control)
        {
            RelocateIfObstructing(control.RectangleToScreen(control.ClientRectangle));
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEACTIVATE:
                    base.WndProc(ref m);
                    // While keyboard input is active, activating replies become non-activating
                    // ones, so clicking keys leaves focus in the target window. The eat variant
                    // still discards the click.
                    if (keyboard.IsInputActive)
                    {
                        if (m.Result.ToInt32() == MA_ACTIVATE)
                            m.Result = (IntPtr)MA_NOACTIVATE;
                        else if (m.Result.ToInt32() == MA_ACTIVATEANDEAT)
                            m.Result = (IntPtr)MA_NOACTIVATEANDEAT;
                    }
                    break;

                case WM_ACTIVATE:

                    // When this window becomes active, lParam is the window being deactivated.
                    if (m.WParam.ToInt32() == WA_ACTIVE || m.WParam.ToInt32() == WA_CLICKACTIVE)
                        prevActivatedWindow = m.LParam;
                    else
                        prevActivatedWindow = IntPtr.Zero;

                    base.WndProc(ref m);
                    break;

                case WM_EXITSIZEMOVE:
                    base.WndProc(ref m);
                    ActivatePrevWindow();
                    break;

                case WM_ENABLE:
                    // Base handling is skipped. When the window is disabled (wParam 0), it
                    // re-enables itself at once, which keeps it usable when other windows get
                    // disabled.
                    if (m.WParam.ToInt32() == 0)
                    {
                        EnableWindow(Handle, true);
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
