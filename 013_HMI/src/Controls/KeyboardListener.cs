/*
 * Listens for keystrokes on the creating thread through a Win32 thread keyboard hook. It reports
 * them both as KeyDown and KeyUp events and as key lists that callers read. Outside design mode,
 * EndInit installs the hook, the Enabled setter installs or removes it at run time, and Dispose
 * removes it. Each hook callback decodes the key transition from the message flags and updates
 * three lists of virtual-key codes: keys held now, keys pressed since the last read, and keys
 * released since the last read. The last two are cleared when read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace HMI.Controls
{
    [HMITranslatedDescription("Listens for keyboard events.")]
    [HMISingletonComponent]
    [ToolboxBitmap(typeof(KeyboardListener), "KeyboardListener.png")]
    public class KeyboardListener : Component, ISupportInitialize
    {
        public KeyboardListener() { }
        /// <summary>
        /// Adding itself to the container lets the container's disposal reach Dispose, which
        /// removes the hook.
        /// </summary>
        public KeyboardListener(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        [HMIBrowsable(true)]
        public event KeyEventHandler KeyDown;
        [HMIBrowsable(true)]
        public event KeyEventHandler KeyUp;

        /// <summary>
        /// Hook type 2 is the Win32 WH_KEYBOARD thread hook, and HC_ACTION 0 is the code for which
        /// the callback carries a keystroke.
        /// </summary>
        private const int WH_KEYBOARD = 2;
        private const int HC_ACTION = 0;

        private enum TransitionState
        {
            Pressed = 0,
            Released = 1
        }

        /// <summary>
        /// Wraps the keystroke flags word that the hook receives as lParam. Its properties read the
        /// bit fields: bits 0-15 hold the repeat count, 16-23 the scan code, 24 the extended-key
        /// flag, 29 Alt held, 30 the previous key state and 31 the transition.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct KeyboardHookStruct
        {
            public int Flags;

            public ushort RepeatCount
            {
                get { return (ushort)(Flags & 0xFFFF); }
            }

            public byte ScanCode
            {
                get { return (byte)((Flags >> 16) & 0xFF); }
            }

            public bool IsExtended
            {
                get { return ((Flags >> 24) & 0x1) == 1; }
            }

            public bool IsAltPressed
            {
                get { return ((Flags >> 29) & 0x1) == 1; }
            }

            /// <summary>
            /// Bit 30 set means the key was already down before this message, as it is for
            /// auto-repeat key-downs.
            /// </summary>
            public TransitionState PreviousTransitionState
            {
                get
                {
                    if (((Flags >> 30) & 0x1) == 1)
                        return TransitionState.Pressed;
                    else
                        return TransitionState.Released;
                }
            }

            /// <summary>
            /// Bit 31 clear means the key is going down and set means it is being released.
            /// HookCallback relies on this bit alone to choose between key-down and key-up.
            /// </summary>
            public TransitionState TransitionState
            {
                get
                {
                    if (((Flags >> 31) & 0x1) == 0)
                        return TransitionState.Pressed;
                    else
                        return TransitionState.Released;
                }
            }
        }

        private delegate int HookHandlerDelegate(int nCode, IntPtr wParam, KeyboardHookStruct lParam);
        /// <summary>
        /// Keeps the delegate passed to SetWindowsHookEx referenced while the hook is installed, so
        /// the garbage collector cannot reclaim it while native code still calls it.
        /// </summary>
        private HookHandlerDelegate hookHandler;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookHandlerDelegate lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, KeyboardHookStruct lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("kernel32.dll")]
        static extern uint GetCurrentThreadId();

        /// <summary>
        /// Non-zero while a hook is installed; IsHooked tests it so that repeated calls to Hook or
        /// Unhook do nothing extra.
        /// </summary>
        private IntPtr hookId = IntPtr.Zero;

        private bool enabled = true;

        /// <summary>
        /// Lists of virtual-key codes. The Contains checks in OnKeyDown and OnKeyUp keep each code
        /// at most once per list, and emptyArray is the shared list returned whenever a list is
        /// empty.
        /// </summary>
        private List<int> keysPressed = new List<int>();
        private List<int> keysDown = new List<int>();
        private List<int> keysUp = new List<int>();
        private List<int> emptyArray = new List<int>();

        /// <summary>
        /// Returns the live internal list rather than a copy, so it changes as keys go down and up
        /// and is not cleared on read.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.OutputValue)]
        [HMITranslatedDescription("Emits array of currently pressed keys.")]
        [GarmetraType("IntegerArray?")]
        public List<int> KeysPressed
        {
            get
            {
                if (this.keysPressed.Count == 0)
                    return this.emptyArray;

                return this.keysPressed;
            }
        }

        /// <summary>
        /// Copies the list, then clears it, so each press is reported to one read. Auto-repeats
        /// before that read add nothing, but a repeat after it adds the held key's code again.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.OutputValue)]
        [HMITranslatedDescription("Emits array of keys that have been recently pressed.")]
        [GarmetraType("IntegerArray?")]
        public List<int> KeysDown
        {
            get
            {
                if (this.keysDown.Count == 0)
                    return this.emptyArray;

                List<int> returnKeys = new List<int>(this.keysDown);
                this.keysDown.Clear();

                return returnKeys;
            }
        }

        /// <summary>
        /// Same copy-and-clear behaviour for released keys.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [HMIPortProperty(HMIPortDirection.OutputValue)]
        [HMITranslatedDescription("Emits array of keys that have been recently released.")]
        [GarmetraType("IntegerArray?")]
        public List<int> KeysUp
        {
            get
            {
                if (this.keysUp.Count == 0)
                    return this.emptyArray;

                List<int> returnKeys = new List<int>(this.keysUp);
                this.keysUp.Clear();

                return returnKeys;
            }
        }

        /// <summary>
        /// Setting the current value again does nothing. Outside design mode a change installs or
        /// removes the hook at once, and a false value set before EndInit makes EndInit's Hook call
        /// do nothing.
        /// </summary>
        [HMIBrowsable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [HMIPortProperty(HMIPortDirection.Bidirectional)]
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;
                    if (!DesignMode)
                    {
                        if (this.enabled)
                            Hook();
                        else
                            Unhook();
                    }
                }
            }
        }

        [HMIBrowsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private bool IsHooked
        {
            get { return this.hookId != IntPtr.Zero; }
        }

        /// <summary>
        /// Does nothing when already hooked or disabled. A zero module handle with
        /// GetCurrentThreadId installs a hook for this thread only, so it receives only keystrokes
        /// bound for this thread's windows.
        /// </summary>
        private void Hook()
        {
            if (!IsHooked && enabled)
            {
                this.hookHandler = HookCallback;
                this.hookId = SetWindowsHookEx(WH_KEYBOARD, hookHandler, IntPtr.Zero, GetCurrentThreadId());
            }
        }

        /// <summary>
        /// Does nothing when no hook is installed, so both Enabled and Dispose can call it freely.
        /// </summary>
        private void Unhook()
        {
            if (IsHooked)
            {
                UnhookWindowsHookEx(this.hookId);
                this.hookId = IntPtr.Zero;
                this.hookHandler = null;
            }
        }

        /// <summary>
        /// Only code HC_ACTION carries a keystroke, and wParam is then the virtual-key code. Every
        /// call, handled or not, is passed on with CallNextHookEx so later hooks in the chain still
        /// see the key.
        /// </summary>
        private int HookCallback(int nCode, IntPtr wParam, KeyboardHookStruct lParam)
        {

            if (nCode == HC_ACTION)
            {
                int iParam = (int)wParam;

                if (lParam.TransitionState == TransitionState.Pressed)
                    OnKeyDown(iParam);
                else
                    OnKeyUp(iParam);
            }

            return CallNextHookEx(this.hookId, nCode, wParam, lParam);
        }

        /// <summary>
        /// Adds the code to the held list and the since-read list without duplicates, but raises
        /// KeyDown on every call, including auto-repeats of a held key.
        /// </summary>
        private void OnKeyDown(int vkCode)
        {
            if (!this.keysPressed.Contains(vkCode))
                this.keysPressed.Add(vkCode);

            if (!this.keysDown.Contains(vkCode))
                this.keysDown.Add(vkCode);

            if (this.KeyDown != null)
                this.KeyDown(this, new KeyEventArgs((Keys)vkCode));
        }

        /// <summary>
        /// Records the release, drops the code from the held list and raises KeyUp. A key pressed
        /// and released between two reads appears in both KeysDown and KeysUp.
        /// </summary>
        private void OnKeyUp(int vkCode)
        {
            if (!this.keysUp.Contains(vkCode))
                this.keysUp.Add(vkCode);

            this.keysPressed.Remove(vkCode);

            if (this.KeyUp != null)
                this.KeyUp(this, new KeyEventArgs((Keys)vkCode));
        }

        /// <summary>
        /// Removes the hook on every Dispose call, whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Unhook();
        }

        public void BeginInit()
        {
        }

        /// <summary>
        /// ISupportInitialize calls this after designer code has set properties, so the hook is
        /// installed with the final Enabled value. BeginInit has no work to do.
        /// </summary>
        public void EndInit()
        {
            if (!DesignMode)
                Hook();
        }
    }
}
