using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace HMI.VirtualKeyboard
{
    /// <summary>
    /// Provides methods to control the keyboard input.
    /// </summary>
    static class InputManager
    {
        #region dll imports

        /// <summary>
        /// Sequential layout must match the native INPUT structure for keyboard input.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct INPUT
        {
            public uint type;
            public KEYBDINPUT ki;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct KEYBDINPUT
        {
            public ushort wVk;        // virtual-Key code (Keys)
            public ushort wScan;      // hardware scan code (scancode)
            public uint dwFlags;      // a KEYEVENTF_* flag set
            public uint time;         // this member does not used here (must be zero)

            /// <summary>
            /// Pointer-sized, so the field offsets are right in both 32- and 64-bit processes.
            /// </summary>
            public nuint dwExtraInfo;
            public uint dummy1;       // these members presence needed because the next structure
            public uint dummy2;       // (HARDWAREINPUT) contains longs. Not used in x32, causes error in x64 
        }

        [DllImport("User32.dll")]
        private static extern uint SendInput(
            uint nInputs,                 // number of elements in the array pointed to by pInputs
            ref INPUT pInput,             // array of INPUT structures
            int cbSize);                  // size, in bytes, of an INPUT structure

        const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
        const uint KEYEVENTF_KEYUP = 0x0002;
        const uint KEYEVENTF_SCANCODE = 0x0008;

        [DllImport("User32.dll")]
        static extern bool GetKeyboardState([MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpKeyState);

        [DllImport("User32.dll", EntryPoint = "GetKeyState")]
        static extern short NativeGetKeyState(int nVirtKey);
        #endregion

        #region private helper methods
        /// <summary>
        /// True only when SendInput reports exactly one event inserted.
        /// </summary>
        private static bool SendKeyInput(Keys key, int scanCode, uint flags)
        {
            INPUT input = new INPUT();
            input.type = 1;							// INPUT_KEYBOARD = 1
            // Masking with 0xFF drops modifier flags such as Keys.Shift from the Keys value.
            input.ki.wVk = (ushort)(key & (Keys)0xFF);   // key without modifier flags
            input.ki.wScan = (ushort)(scanCode & 0xFFFF);
            // Callers pass only 0 or KEYEVENTF_KEYUP. KEYEVENTF_SCANCODE is never set, so wVk
            // identifies the key and wScan is supplementary.
            input.ki.dwFlags = flags;
            input.ki.time = 0;
            input.ki.dummy1 = input.ki.dummy2 = 0;
            input.ki.dwExtraInfo = UIntPtr.Zero;

            // Example: 0xE035 sets KEYEVENTF_EXTENDEDKEY; 0x35 does not.
            if ((scanCode & 0xFF00) != 0) // MS suggesting to set this additional flag when scanCode is extended (size > byte)
                input.ki.dwFlags |= KEYEVENTF_EXTENDEDKEY;

            // cbSize must equal the native INPUT size, which the padding fields above make
            // Marshal.SizeOf report.
            uint iResult = InputManager.SendInput(1, ref input, Marshal.SizeOf(input));
            return iResult == 1;
        }
        #endregion


        /// <summary>
        /// Sends "key down" keyboard input.
        /// </summary>
        /// <param name="key">Specifies the virtual key.</param>
        /// <param name="scanCode">Specifies the scancode of the key.</param>
        /// <returns>Returns true on success or false on failure.</returns>
        public static bool SendKeyDown(Keys key, int scanCode)
        {
            return SendKeyInput(key, scanCode, 0);
        }

        /// <summary>
        /// Sends "key up" keyboard input.
        /// </summary>
         /// <param name="key">Specifies the virtual key.</param>
        /// <param name="scanCode">Specifies the scancode of the key.</param>
        /// <returns>Returns true on success or false on failure.</returns>
        public static bool SendKeyUp(Keys key, int scanCode)
        {
            return SendKeyInput(key, scanCode, KEYEVENTF_KEYUP);
        }

        /// <summary>
        /// Gets current keyboard states of 256 virtual keys.
        /// </summary>
        /// <param name="keys"></param>
        public static void GetKeysState(byte[] keys)
        {
            // Same 256-entry requirement as InputLocale.KeyToUnicode.
            if (keys == null || keys.Length != 256)
                throw new ArgumentException("Invalid keys state array.");

            GetKeyboardState(keys);
        }

        /// <summary>
        /// Gets the current key state for a specified key.
        /// </summary>
        /// <param name="key">The virtual key to check.</param>
        /// <returns>
        /// <para>The high-order bit is set if the key is down,</para>
        /// <para>the low-order bit is set if the key is toggled.</para>
        /// </returns>
        public static int GetKeyState(Keys key)
        {
            // Negative (high bit set) when the key is down. Low bit set when the key is toggled.
            return NativeGetKeyState((int)key);
        }
    }
}
