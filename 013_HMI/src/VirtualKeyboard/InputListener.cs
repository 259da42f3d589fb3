/*
 * Watches keyboard and window-activation activity on the calling thread by installing two Win32
 * hooks on that thread only. The keyboard hook raises InputSent for each key action, and the
 * call-window-procedure hook reads WM_ACTIVATE and WM_INPUTLANGCHANGE to track whether one of the
 * thread's windows is active and to raise Activated and LayoutChanged. Init must run on the thread
 * whose input is watched, and it removes any earlier hooks first. Cleanup is shared by Init
 * failures, Dispose and the finalizer; it unhooks and resets the tracked state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HMI.VirtualKeyboard
{
    /// <summary>
    /// Wrapper around Win32 keyboard input hooks.
    /// </summary>
    sealed class InputListener : IDisposable
    {
        /// <summary>
        /// Activation states found in the low word of WM_ACTIVATE's wParam; any value other than
        /// active or click-active is treated as deactivation.
        /// </summary>
        const uint WA_INACTIVE = 0;
        const uint WA_ACTIVE = 1;
        const uint WA_CLICKACTIVE = 2;

        /// <summary>
        /// Hook type ids for SetWindowsHookEx; WH_CALLWNDPROC sees each message before the window
        /// procedure handles it.
        /// </summary>
        const int WH_KEYBOARD = 2;
        const int WH_CALLWNDPROC = 4;

        /// <summary>
        /// Callback code meaning the hook has a message to process; other codes are only passed
        /// along.
        /// </summary>
        const int HC_ACTION = 0;

        const uint WM_ACTIVATE = 6;
        const uint WM_SETFOCUS = 7;
        const uint WM_KEYDOWN = 0x100;
        const uint WM_KEYUP = 0x101;
        const uint WM_INPUTLANGCHANGE = 0x51;

        /// <summary>
        /// Occurs when input has been sent to application.
        /// </summary>
        public event EventHandler InputSent;

        /// <summary>
        /// Occurs when input layout was changed.
        /// </summary>
        public event EventHandler LayoutChanged;

        /// <summary>
        /// Occurs when window is activated by user.
        /// </summary>
        public event EventHandler Activated;

        /// <summary>
        /// Handle of this thread's window last seen activated; zero means none, so the next
        /// activation raises Activated.
        /// </summary>
        IntPtr m_activeWindow = IntPtr.Zero;
        IntPtr m_keyboardHook = IntPtr.Zero;
        IntPtr m_msgHook = IntPtr.Zero;
        /// <summary>
        /// Kept in fields so the delegates stay alive while native code holds their function
        /// pointers; a collected delegate would fail when the hook calls it.
        /// </summary>
        HookProcDelegate m_keyboardCalbackDelegate;
        HookProcDelegate m_msgCallbackDelegate;
        uint m_threadId;
        bool m_isInputActive;
        bool m_disposed;

        /// <summary>
        /// Mirrors the native structure that a WH_CALLWNDPROC hook receives through lParam, so the
        /// field order must stay as is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct CWPSTRUCT
        {
            public IntPtr lParam;
            public IntPtr wParam;
            public uint message;
            public IntPtr hWnd;
        }

        /// <summary>
        /// SetLastError lets Init report the failure code through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetWindowsHookExW", SetLastError = true)]
        static extern IntPtr SetWindowsHookEx(int idHook, [MarshalAs(UnmanagedType.FunctionPtr)] HookProcDelegate lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("User32.dll")]
        static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// Returns the id of the thread that created the window; passing IntPtr.Zero skips the
        /// process id output.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);

        [DllImport("Kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        /// <summary>
        /// Indicates whether application input is currently active.
        /// </summary>
        public bool IsInputActive
        {
            get { return m_isInputActive; }
        }

        /// <summary>
        /// Initializes listener.
        /// </summary>
        public void Init()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("InputListener");
            }

            // Removes hooks from an earlier Init so a second call replaces them instead of
            // stacking them.
            Cleanup();

            if(m_keyboardCalbackDelegate == null)
            {
                m_keyboardCalbackDelegate = KeyboardCallbackProc;
            }

            if (m_msgCallbackDelegate == null)
            {
                m_msgCallbackDelegate = MsgCallbackProc;
            }

            // With a zero module handle and this thread id, both hooks are local to the calling
            // thread.
            m_threadId = GetCurrentThreadId();
            m_keyboardHook = SetWindowsHookEx(WH_KEYBOARD, m_keyboardCalbackDelegate, IntPtr.Zero, m_threadId);

            if (m_keyboardHook == IntPtr.Zero)
            {
                Cleanup();

                throw new InvalidOperationException(
                    String.Format("Unable to create keyboard input listener (error 0x{0:X8}).", Marshal.GetLastWin32Error()));
            }

            m_msgHook = SetWindowsHookEx(WH_CALLWNDPROC, m_msgCallbackDelegate, IntPtr.Zero, m_threadId);

            if (m_msgHook == IntPtr.Zero)
            {
                // Also removes the keyboard hook installed above, so a failure leaves no
                // half-installed state.
                Cleanup();

                throw new InvalidOperationException(
                    String.Format("Unable to create keyboard input listener (error 0x{0:X8}).", Marshal.GetLastWin32Error()));
            }

            // Input counts as active right after Init, and the cleared window handle makes the
            // first activation raise Activated.
            m_isInputActive = true;
            m_activeWindow = IntPtr.Zero;
        }

        /// <summary>
        /// Unhooks only handles that are set and zeroes them, so calling it repeatedly does nothing
        /// extra.
        /// </summary>
        void Cleanup()
        {
            m_threadId = 0;
            m_activeWindow = IntPtr.Zero;
            m_isInputActive = false;

            if (m_keyboardHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(m_keyboardHook);
                m_keyboardHook = IntPtr.Zero;
            }

            if (m_msgHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(m_msgHook);
                m_msgHook = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Releases resources held by object.
        /// </summary>
        public void Dispose()
        {
            Cleanup();

            m_disposed = true;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose for safety only.
        /// </summary>
        ~InputListener()
        {
            Cleanup();
        }

        /// <summary>
        /// Indicates whether object has been disposed.
        /// </summary>
        public bool Disposed
        {
            get { return m_disposed; }
        }

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.SysInt)]
        delegate IntPtr HookProcDelegate(int code, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Occurs when any key is pressed or released
        /// </summary>
        IntPtr KeyboardCallbackProc(int code, IntPtr wParam, IntPtr lParam)
        {
            // The next hook runs first and its result is returned unchanged, so listening never
            // alters key handling.
            var res = CallNextHookEx(m_keyboardHook, code, wParam, lParam);
            try
            {
                // Both key down and key up raise InputSent, because wParam is not filtered.
                if (code == HC_ACTION)
                {
                    OnInputSent();
                }
            }
            catch (Exception) { }
            return res;
        }

        unsafe IntPtr MsgCallbackProc(int code, IntPtr wParam, IntPtr lParam)
        {
            var res = CallNextHookEx(m_keyboardHook, code, wParam, lParam);
            try
            {
                if (code == HC_ACTION)
                {
                    // lParam points to the message about to be delivered to a window of this
                    // thread.
                    CWPSTRUCT* msg = (CWPSTRUCT*)lParam;

                    switch (msg->message)
                    {
                        case WM_ACTIVATE:
                            // Only the low word of wParam is meant to hold the activation state.
                            // The high word carries the minimized state and is masked off.
                            var wparam = ((IntPtr)msg->wParam).ToInt64() & 0xFFFF;
                            if (wparam == WA_ACTIVE || wparam == WA_CLICKACTIVE)
                            {
                                m_isInputActive = true;

                                // Activated is raised only on a transition from no active window.
                                // Moving between two of this thread's windows keeps the handle
                                // non-zero and raises nothing.
                                if(m_activeWindow == IntPtr.Zero)
                                {
                                    OnActivated();
                                }

                                m_activeWindow = msg->hWnd;
                            }
                            else
                            {
                                // For a deactivation, lParam names the window gaining activation.
                                // If that window belongs to this thread, input stays active. If it
                                // is zero or owned by another thread, for example a different
                                // application, input becomes inactive and the next activation
                                // raises Activated.
                                m_activeWindow = msg->lParam;

                                if (m_activeWindow != IntPtr.Zero &&
                                    m_threadId != GetWindowThreadProcessId(m_activeWindow, IntPtr.Zero))
                                {
                                    m_activeWindow = IntPtr.Zero;
                                }

                                if (m_activeWindow == IntPtr.Zero)
                                {
                                    m_isInputActive = false;
                                }
                            }
                            break;

                        case WM_INPUTLANGCHANGE:
                            // Raised for every keyboard layout change delivered to this thread's
                            // windows.
                            OnLayoutChanged();
                            break;
                    }
                }
            }
            catch (Exception) { }
            return res;
        }

        /// <summary>
        /// The On* helpers run handlers synchronously inside the hook callback on the hooked thread
        /// and do nothing when there are no subscribers.
        /// </summary>
        void OnInputSent()
        {
            if (InputSent != null)
            {
                InputSent(this, EventArgs.Empty);
            }
        }

        void OnLayoutChanged()
        {
            if (LayoutChanged != null)
            {
                LayoutChanged(this, EventArgs.Empty);
            }
        }

        void OnActivated()
        {
            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }
    }
}
