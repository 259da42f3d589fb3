using System;
using System.Windows.Forms;
using System.Drawing;

namespace HMI.VirtualKeyboard
{
  /// <summary>
  /// Class of a key of the virtual keyboard.
  /// </summary>
  enum KeyClass : int
  {
    Unknown,
    CharacterKey,
    FunctionKey,
    NumPadKey,
    ShiftKey,
    ToggleShiftKey,
    SettingsKey,
  }
  /// <summary>
  /// Font types used for drawing key caption.
  /// </summary>
  enum KeyFontType
  {
    Character,
    Function,
    SmallFunction
  }
  /// <summary>
  /// Shift state flags of the keyboard.
  /// </summary>
  [Flags]
  enum KeyShifts
  {
    None = 0,
    Shift = 1, 
    Alt = 2,
    Caps = 4,
    /// <summary>
    /// Count is 8, its own bit, so Shift | Alt | Caps is 7 and never overlaps it.
    /// </summary>
    Count = 8
  }


}
