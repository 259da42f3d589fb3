using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace HMI.VirtualKeyboard
{
    /// <summary>
    /// Represents an input locale to perform translating operations.
    /// </summary>
    sealed class InputLocale
    {
        #region MapVirtualKeyEx options const
        const UInt32 MAPVK_VK_TO_VSC = 0x00;
        const UInt32 MAPVK_VSC_TO_VK = 0x01;
        const UInt32 MAPVK_VK_TO_CHAR = 0x02;

        const UInt32 MAPVK_VSC_TO_VK_EX = 0x03;
        const UInt32 MAPVK_VK_TO_VSC_EX = 0x04;
        #endregion

        /// <summary>
        /// Layout handle captured at construction. Later changes of the input layout are not
        /// followed.
        /// </summary>
        nint m_hKl;
        /// <summary>
        /// One reused 256-byte state buffer. Calls on the same instance must not run concurrently.
        /// </summary>
        byte[] tmpStates;

        #region dll imports
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        static extern nint
          GetKeyboardLayout(uint idThread);

        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "MapVirtualKeyExW")]
        static extern uint
          MapVirtualKeyEx(uint uCode, uint uMapType, nint dwhkl);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        static extern int
          ToUnicodeEx(uint wVirtKey, uint wScanCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeConst = 256)] byte[] lpKeysState,
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 4)] short[] pwszBuff, int cchBuff, uint wFlags, nint dwhkl);
        #endregion

        InputLocale(nint hKl)
        {
            m_hKl = hKl;
        }

        /// <summary>
        /// Gets a current <see cref="InputLocale"/>.
        /// </summary>
        /// <returns>current input locale</returns>
        public static InputLocale GetCurrentLocale()
        {
            // Thread id 0 means the layout of the calling thread.
            return new InputLocale(GetKeyboardLayout(0));
        }
        
        /// <summary>
        /// Converts scancode to virtual key using current input locale.
        /// </summary>
        /// <param name="scanCode">scanCode to convert</param>
        /// <returns>Associated virtual key</returns>
        public Keys ScancodeToVKey(int scanCode)
        {
            // Keypad scan codes are mapped directly, so the keypad digits come back whatever the
            // layout maps these codes to.
            switch (scanCode)
            {
                case 82: return Keys.NumPad0;
                case 83: return Keys.Decimal;
                case 79: return Keys.NumPad1;
                case 80: return Keys.NumPad2;
                case 81: return Keys.NumPad3;
                case 75: return Keys.NumPad4;
                case 76: return Keys.NumPad5;
                case 77: return Keys.NumPad6;
                case 71: return Keys.NumPad7;
                case 72: return Keys.NumPad8;
                case 73: return Keys.NumPad9;
            }

            uint vk = MapVirtualKeyEx((uint)scanCode, MAPVK_VSC_TO_VK_EX, m_hKl);
            // Results above 255 become 0 (no key), keeping the value within the 256-entry
            // key-state range.
            if (vk > 255)
                vk = 0;

            return (Keys)vk;
        }

        /// <summary>
        /// Converts virtual key to scan code using current input locale.
        /// </summary>
        /// <param name="vKey">The virtual key to convert</param>
        /// <returns>Associated scancode</returns>
        public int VKeyToScancode(Keys vKey)
        {
            // MapVirtualKeyEx returns 0 when the layout has no scan code for the key.
            return (int)MapVirtualKeyEx((uint)vKey, MAPVK_VK_TO_VSC, m_hKl);
        }

        /// <summary>
        /// Does all necessary actions to flush deadkey buffer
        /// </summary>
        public void FlushDeadkeyBuffer()
        {
            // ToUnicodeEx keeps dead-key state between calls. Translating Space twice consumes any
            // pending dead key so later translations start clean.
            int scanCode = VKeyToScancode(Keys.Space);
            KeyToUnicode(Keys.Space, scanCode, KeyShifts.None);
            KeyToUnicode(Keys.Space, scanCode, KeyShifts.None);
        }

        /// <summary>
        /// Keys count as equal only if they give the same character for every KeyShifts value from
        /// 0 through 7.
        /// </summary>
        bool AreVKeysEqualChars(Keys key1, Keys key2)
        {
            int scanCode1 = VKeyToScancode(key1);
            int scanCode2 = VKeyToScancode(key2);

            for (int i = 0; i < 8; i++)
            {
                char c1 = KeyToUnicode(key1, scanCode1, (KeyShifts)i);
                char c2 = KeyToUnicode(key2, scanCode2, (KeyShifts)i);

                if (c1 != c2)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks "OEM 102" key presence.
        /// </summary>        
        /// <remarks>
        /// <para>By MSDN from MapVirtualKeyEx:</para>
        /// <para>"The extended virtual keys consist of the ENTER key on the numeric keypad</para>
        /// <para>and the divide (/) key on the numeric keypad. For more information,</para>
        /// <para>see the Virtual-Key Codes section."</para>
        /// </remarks>
        public bool CheckOem102Presense()
        {
            FlushDeadkeyBuffer();

            Keys oem102Key = ScancodeToVKey(0x56);

            // Any mapping other than OemBackslash for this scan code means the key is reported as
            // present.
            if (oem102Key != Keys.OemBackslash)
                return true;

            // If OemBackslash gives the same characters as another OEM key in all shift states, it
            // is treated as a duplicate and the key as absent.
            return 
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.OemSemicolon) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.OemQuestion) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.Oemtilde) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.OemOpenBrackets) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.OemPipe) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.OemCloseBrackets) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.OemQuotes) &&
                !AreVKeysEqualChars(Keys.OemBackslash, Keys.Oem8);
        }

        /// <summary>
        /// Tranlates specified virtual key code and keyboard state to the Unicode value.
        /// </summary>
        /// <param name="key">An virtual key.</param>
        /// <param name="scanCode">A hardware scan code of the key.</param>
        /// <param name="keysState">An array of keyboard states. Call the HMI.VirtualKeyboard.InputManager.GetKeysState function to retrieve this information.</param>
        /// <returns></returns>
        /// <remarks>
        /// If is cannot translate the specified virtual-key code, the return value is the null character.
        /// </remarks>
        public char KeyToUnicode(Keys key, int scanCode, byte[] keysState)
        {
            if (keysState == null || keysState.Length != 256)
                throw new ArgumentException("Invalid keys state array.");

            // Room for two UTF-16 units, but only the first is returned.
            short[] result = new short[2];
            int itemsCount = ToUnicodeEx((uint)key, (uint)scanCode, keysState, result, result.Length, 0, m_hKl);

            // A negative count means a dead key was stored. The second call returns the dead key's
            // own character and clears the stored state.
            if (itemsCount < 0)
                itemsCount = ToUnicodeEx((uint)key, (uint)scanCode, keysState, result, result.Length, 0, m_hKl); // last to flush dead key buffer

            return (itemsCount <= 0) ? '\0' : (char)result[0];
        }

        /// <summary>
        /// Tranlates specified virtual key code and keys' states (see <see cref="HMI.VirtualKeyboard.KeyShifts"/>) to the Unicode value.
        /// </summary>
        /// <param name="key">An virtual key.</param>
        /// <param name="scanCode">A hardware scan code of the key.</param>
        /// <param name="shifts">An <see cref="HMI.VirtualKeyboard.KeyShifts"/> object that defines CapsLock, Shift and Alt keys states.</param>
        /// <returns></returns>
        /// <remarks>
        /// If is cannot translate the specified virtual-key code, the return value is the null character.
        /// </remarks>
        public char KeyToUnicode(Keys key, int scanCode, KeyShifts shifts)
        {
            if (tmpStates == null)
            {
                tmpStates = new byte[256];
                Array.Clear(tmpStates, 0, 256);
            }

            // 0x80 is the high "key down" bit. For CapsLock, 0x01 is the low "toggled" bit.
            tmpStates[(int)Keys.ShiftKey] = ((shifts & KeyShifts.Shift) != 0) ? (byte)0x80 : (byte)0;
            // Alt is expressed as Ctrl and Alt both down, the state Windows uses for AltGr
            // characters. Only these four entries are ever written; all others stay zero.
            tmpStates[(int)Keys.ControlKey] = tmpStates[(int)Keys.Menu] = ((shifts & KeyShifts.Alt) != 0) ? (byte)0x80 : (byte)0;
            tmpStates[(int)Keys.CapsLock] = ((shifts & KeyShifts.Caps) != 0) ? (byte)0x01 : (byte)0;

            return KeyToUnicode(key, scanCode, tmpStates);
        }


    }
}
