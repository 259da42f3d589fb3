/*
 * Builds fixed, pixel-positioned on-screen keyboard layouts as arrays of Key values, each pairing
 * a scan code with the rectangle the key occupies. Five factory methods each allocate and return a
 * fresh array, with no shared mutable state, so calls can come in any order and callers may edit
 * the result freely. All coordinates derive from the same grid: standard keys are BaseKeyHeight
 * square, placed on a 35-pixel pitch that leaves a 5-pixel gap, rows start at y = 5 + 35 *
 * rowIndex, and the first key of each row sits at x = 5. Wider modifier keys shift the rest of
 * their row by fixed offsets that keep each row flush at a common right edge.
 */
using System.Drawing;

namespace HMI.VirtualKeyboard
{
    /// <summary>
    /// Static holder of layout factories; it keeps no fields beyond the Key type and one constant,
    /// so every method is a pure function of the hard-coded tables below.
    /// </summary>
    internal static class LayoutManager
    {
        /// <summary>
        /// One key cell: the scan code to report and the rectangle to draw and hit-test. As a
        /// struct with public fields, each array slot holds its own copy, so changing an element's
        /// Rect or ScanCode through the array affects only that array. Because each factory builds
        /// a new array per call, such edits never leak into later calls.
        /// </summary>
        public struct Key
        {
            /// <summary>
            /// Takes the rectangle as separate x, y, width and height in pixels relative to the
            /// keyboard's own origin, so the tables can write every coordinate as an arithmetic
            /// expression on the shared grid.
            /// </summary>
            public Key(int scanCode, int x, int y, int width, int height)
            {
                // Stored unchanged; values are either a single byte, a two-byte code whose high
                // byte is 0xE0, or one of the 0xFF01 to 0xFF03 values used by the unlabeled keys.
                ScanCode = scanCode;
                // System.Drawing.Rectangle stores origin plus size, so Right = x + width; for
                // example the ` key at x 5 with width 30 spans 5 to 35, and the next key starts at
                // 40, leaving the 5-pixel gap.
                Rect = new Rectangle(x, y, width, height);
            }

            /// <summary>
            /// Public mutable field; nothing here validates it, so any int is accepted, including
            /// duplicates across keys of one layout.
            /// </summary>
            public int ScanCode;
            /// <summary>
            /// Position and size in layout pixels; the layouts never scale it, so any zoom or
            /// offset has to be applied by whatever draws or hit-tests the rectangle.
            /// </summary>
            public Rectangle Rect;
        }

        /// <summary>
        /// Default side length of an ordinary key, used as both width and height. The 35-pixel
        /// pitch and the fixed offsets in the tables are literal numbers, not derived from this
        /// constant, so changing it alone makes keys overlap (if larger than 35) or widens the gaps
        /// (if smaller) instead of rescaling the keyboard.
        /// </summary>
        public const int BaseKeyHeight = 30;

        /// <summary>
        /// Main block only, five rows and no navigation or number cluster. Every row ends at x =
        /// 535: row 1 ends with Backspace at 460 (width 40, to 500) and then the 0xFF03 key at 505
        /// + 30; row 2 with BackSlash at 475 + 60; row 3 with Enter at 455 + 80; row 4 with
        /// RightShift at 440 + 95; row 5 with the 0xFF01 key at 495 + 40. Widths of the end keys
        /// were chosen to absorb the row's differing leading offsets.
        /// </summary>
        public static Key[] GetStandard101MinimalLayout()
        {
            // Row 5 is laid out by running sums: LCtrl 5..65, LAlt at 70 (width 55, to 125), Space
            // at 130 (width 190, to 320), RAlt at 325 (to 385), Menu at 390 (to 425), RCtrl at 430
            // (to 490), last key at 495 (to 535). Each step adds the previous width plus 5, so
            // widening one key means shifting every later x by the same amount to keep gaps and
            // the 535 edge. Bottom edge is 145 + 30 = 175.
            return new Key[]
            {
                //1st row - { `, 1-0, -, =, Backspace }
                new Key(0x29, 0x5, 0x5, BaseKeyHeight, BaseKeyHeight),      //`
                new Key(0x02, 0x5+35, 0x5, BaseKeyHeight, BaseKeyHeight),   //1
                new Key(0x03, 0x5+35*2, 0x5, BaseKeyHeight, BaseKeyHeight), //2
                new Key(0x04, 0x5+35*3, 0x5, BaseKeyHeight, BaseKeyHeight), //3
                new Key(0x05, 0x5+35*4, 0x5, BaseKeyHeight, BaseKeyHeight), //4
                new Key(0x06, 0x5+35*5, 0x5, BaseKeyHeight, BaseKeyHeight), //5
                new Key(0x07, 0x5+35*6, 0x5, BaseKeyHeight, BaseKeyHeight), //6
                new Key(0x08, 0x5+35*7, 0x5, BaseKeyHeight, BaseKeyHeight), //7
                new Key(0x09, 0x5+35*8, 0x5, BaseKeyHeight, BaseKeyHeight), //8
                new Key(0x0A, 0x5+35*9, 0x5, BaseKeyHeight, BaseKeyHeight), //9
                new Key(0x0B, 0x5+35*10, 0x5, BaseKeyHeight, BaseKeyHeight),    //0
                new Key(0x0C, 0x5+35*11, 0x5, BaseKeyHeight, BaseKeyHeight),    //-
                new Key(0x0D, 0x5+35*12, 0x5, BaseKeyHeight, BaseKeyHeight),    //=
                new Key(0x0E, 0x5+35*13, 0x5, 40, BaseKeyHeight),   //BackSpace
                new Key(0xFF03, 0x5+35*14+10, 0x5, BaseKeyHeight, BaseKeyHeight),

                //2nd row - { Tab, Q-P, [, ], \ }
                new Key(0x0F, 0x5, 0x5+35, 45, BaseKeyHeight),  //Tab
                new Key(0x10, 0x5+50, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Q
                new Key(0x11, 0x5+50+35, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //W
                new Key(0x12, 0x5+50+35*2, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //E
                new Key(0x13, 0x5+50+35*3, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //R
                new Key(0x14, 0x5+50+35*4, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //T
                new Key(0x15, 0x5+50+35*5, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Y
                new Key(0x16, 0x5+50+35*6, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //U
                new Key(0x17, 0x5+50+35*7, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //I
                new Key(0x18, 0x5+50+35*8, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //O
                new Key(0x19, 0x5+50+35*9, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //P
                new Key(0x1A, 0x5+50+35*10, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //[
                new Key(0x1B, 0x5+50+35*11, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //]
                new Key(0x2B, 0x5+50+35*12, 0x5+35, 60, BaseKeyHeight),  //  \      (BackSlash)

                //3rd row - { CapsLock, A-L, ;, ', Enter }
                new Key(0x3A, 0x5, 0x5+35*2, 60, BaseKeyHeight),  //CapsLock
                new Key(0x1E, 0x5+65, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //A
                new Key(0x1F, 0x5+65+35, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //S
                new Key(0x20, 0x5+65+35*2, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //D
                new Key(0x21, 0x5+65+35*3, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //F
                new Key(0x22, 0x5+65+35*4, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //G
                new Key(0x23, 0x5+65+35*5, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //H
                new Key(0x24, 0x5+65+35*6, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //J
                new Key(0x25, 0x5+65+35*7, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //K
                new Key(0x26, 0x5+65+35*8, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //L
                new Key(0x27, 0x5+65+35*9, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //;
                new Key(0x28, 0x5+65+35*10, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //'
                new Key(0x1C, 0x5+65+35*11, 0x5+35*2, 80, BaseKeyHeight),  //ENTER

                //4th row - { LeftShift, Z-M, ,, ., /, RightShift }
                new Key(0x2A, 0x5, 0x5+35*3, 80, BaseKeyHeight),  //LeftShift
                new Key(0x2C, 0x5+85, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Z
                new Key(0x2D, 0x5+85+35, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //X
                new Key(0x2E, 0x5+85+35*2, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //C
                new Key(0x2F, 0x5+85+35*3, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //V
                new Key(0x30, 0x5+85+35*4, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //B
                new Key(0x31, 0x5+85+35*5, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //N
                new Key(0x32, 0x5+85+35*6, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //M
                new Key(0x33, 0x5+85+35*7, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //,
                new Key(0x34, 0x5+85+35*8, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //.
                new Key(0x35, 0x5+85+35*9, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  ///
                new Key(0x36, 0x5+85+35*10, 0x5+35*3, 95, BaseKeyHeight),  //RightShift

                //5th row - { LCtrl, LAlt, Space, RAlt, Menu, RCtrl }
                new Key(0x1D, 0x5, 0x5+35*4, 60, BaseKeyHeight),  //LCTRL
                new Key(0x38, 0x5+65, 0x5+35*4, 55, BaseKeyHeight),  //LALT
                new Key(0x39, 0x5+65+60, 0x5+35*4, 190, BaseKeyHeight),  //SPACE
                new Key(0xE038, 0x5+65+60+195, 0x5+35*4, 60, BaseKeyHeight),  //RALT
                new Key(0xE05D, 0x5+65+60+195+65, 0x5+35*4, 35, BaseKeyHeight),  //Menu
                new Key(0xE01D, 0x5+65+60+195+65+40, 0x5+35*4, 60, BaseKeyHeight),   //RCTRL
                new Key(0xFF01, 0x5+65+60+195+65+40+65, 0x5+35*4, 40, BaseKeyHeight),
            };
        }

        /// <summary>
        /// Full 101 layout: the main block with narrower end keys, plus Insert/Delete/Home/End,
        /// arrow keys and a number pad, all ending at x = 695. Columns line up across rows: Insert,
        /// Delete, Home, End and Right all start at x 520, Up and Down at 485, and the number-pad
        /// columns start at 560, 595, 630 and 665. Example: Num / in row 1 is 5 + 35 * 15 + 30 =
        /// 560, and Num 7 in row 2 is 5 + 50 + 35 * 14 + 15 = 560, so both fall in the same column
        /// despite different formulas.
        /// </summary>
        public static Key[] GetStandard101FullLayout()
        {
            // Two keys span two grid cells, each 65 = 2 * 30 + 5 pixels: Num-Enter at (665, 75) is
            // 65 tall and covers rows 3 and 4, which is why row 4 has no key at x 665; Num 0 at
            // 560 in row 5 is 65 wide and covers the 560 and 595 columns, so Num-Del follows at
            // 630. Backspace, BackSlash, Enter and RightShift are narrower than in the minimal
            // layout so the main block ends by 515, leaving room for the 520 column.
            return new Key[]
            {
                //1st row - { `, 1-0, -, =, Backspace, Insert, Num /, Num *, Num - }
                new Key(0x29, 0x5, 0x5, BaseKeyHeight, BaseKeyHeight),      //`
                new Key(0x02, 0x5+35, 0x5, BaseKeyHeight, BaseKeyHeight),   //1
                new Key(0x03, 0x5+35*2, 0x5, BaseKeyHeight, BaseKeyHeight), //2
                new Key(0x04, 0x5+35*3, 0x5, BaseKeyHeight, BaseKeyHeight), //3
                new Key(0x05, 0x5+35*4, 0x5, BaseKeyHeight, BaseKeyHeight), //4
                new Key(0x06, 0x5+35*5, 0x5, BaseKeyHeight, BaseKeyHeight), //5
                new Key(0x07, 0x5+35*6, 0x5, BaseKeyHeight, BaseKeyHeight), //6
                new Key(0x08, 0x5+35*7, 0x5, BaseKeyHeight, BaseKeyHeight), //7
                new Key(0x09, 0x5+35*8, 0x5, BaseKeyHeight, BaseKeyHeight), //8
                new Key(0x0A, 0x5+35*9, 0x5, BaseKeyHeight, BaseKeyHeight), //9
                new Key(0x0B, 0x5+35*10, 0x5, BaseKeyHeight, BaseKeyHeight),    //0
                new Key(0x0C, 0x5+35*11, 0x5, BaseKeyHeight, BaseKeyHeight),    //-
                new Key(0x0D, 0x5+35*12, 0x5, BaseKeyHeight, BaseKeyHeight),    //=
                new Key(0x0E, 0x5+35*13, 0x5, 55, BaseKeyHeight),    //BackSpace
                new Key(0xE052, 0x5+35*14+25, 0x5, BaseKeyHeight, BaseKeyHeight),    //Insert
                new Key(0xE035, 0x5+35*15+30, 0x5, BaseKeyHeight, BaseKeyHeight),    //Num /
                new Key(0x37, 0x5+35*16+30, 0x5, BaseKeyHeight, BaseKeyHeight),      //Num *
                new Key(0x4A, 0x5+35*17+30, 0x5, BaseKeyHeight, BaseKeyHeight),      //Num -
                new Key(0xFF03, 0x5+35*18+30, 0x5, BaseKeyHeight, BaseKeyHeight),

                //2nd row - { Tab, Q-P, [, ], \, Delete, Num 7-9, Num + }
                new Key(0x0F, 0x5, 0x5+35, 45, BaseKeyHeight),  //Tab
                new Key(0x10, 0x5+50, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Q
                new Key(0x11, 0x5+50+35, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //W
                new Key(0x12, 0x5+50+35*2, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //E
                new Key(0x13, 0x5+50+35*3, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //R
                new Key(0x14, 0x5+50+35*4, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //T
                new Key(0x15, 0x5+50+35*5, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Y
                new Key(0x16, 0x5+50+35*6, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //U
                new Key(0x17, 0x5+50+35*7, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //I
                new Key(0x18, 0x5+50+35*8, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //O
                new Key(0x19, 0x5+50+35*9, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //P
                new Key(0x1A, 0x5+50+35*10, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //[
                new Key(0x1B, 0x5+50+35*11, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //]
                new Key(0x2B, 0x5+50+35*12, 0x5+35, 40, BaseKeyHeight),  //  \      (BackSlash)
                new Key(0xE053, 0x5+50+35*13+10, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Delete
                new Key(0x47, 0x5+50+35*14+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num 7
                new Key(0x48, 0x5+50+35*15+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num 8
                new Key(0x49, 0x5+50+35*16+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num 9
                new Key(0x4E, 0x5+50+35*17+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num +

                //3rd row - { CapsLock, A-L, ;, ', Enter, Home, Num 4-6, Num-Enter }
                new Key(0x3A, 0x5, 0x5+35*2, 60, BaseKeyHeight),  //CapsLock
                new Key(0x1E, 0x5+65, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //A
                new Key(0x1F, 0x5+65+35, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //S
                new Key(0x20, 0x5+65+35*2, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //D
                new Key(0x21, 0x5+65+35*3, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //F
                new Key(0x22, 0x5+65+35*4, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //G
                new Key(0x23, 0x5+65+35*5, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //H
                new Key(0x24, 0x5+65+35*6, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //J
                new Key(0x25, 0x5+65+35*7, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //K
                new Key(0x26, 0x5+65+35*8, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //L
                new Key(0x27, 0x5+65+35*9, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //;
                new Key(0x28, 0x5+65+35*10, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //'
                new Key(0x1C, 0x5+65+35*11, 0x5+35*2, 60, BaseKeyHeight),  //ENTER
                new Key(0xE047, 0x5+65+35*12+30, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),    //Home
                new Key(0x4B, 0x5+65+35*14, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),   //Num 4
                new Key(0x4C, 0x5+65+35*15, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),   //Num 5
                new Key(0x4D, 0x5+65+35*16, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),   //Num 6
                new Key(0xE01C, 0x5+65+35*17, 0x5+35*2, BaseKeyHeight, 65),  //Num-Enter

                //4th row - { LeftShift, Z-M, ,, ., /, RightShift, Up, End, Num 1-3 }
                new Key(0x2A, 0x5, 0x5+35*3, 75, BaseKeyHeight),  //LeftShift
                new Key(0x2C, 0x5+80, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Z
                new Key(0x2D, 0x5+80+35, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //X
                new Key(0x2E, 0x5+80+35*2, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //C
                new Key(0x2F, 0x5+80+35*3, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //V
                new Key(0x30, 0x5+80+35*4, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //B
                new Key(0x31, 0x5+80+35*5, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //N
                new Key(0x32, 0x5+80+35*6, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //M
                new Key(0x33, 0x5+80+35*7, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //,
                new Key(0x34, 0x5+80+35*8, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //.
                new Key(0x35, 0x5+80+35*9, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  ///
                new Key(0x36, 0x5+80+35*10, 0x5+35*3, 45, BaseKeyHeight),  //RightShift
                new Key(0xE048, 0x5+80+35*11+15, 0x5+35*3, BaseKeyHeight, BaseKeyHeight), //Up
                new Key(0xE04F, 0x5+80+35*12+15, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),    //End
                new Key(0x4F, 0x5+80+35*13+20, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Num 1
                new Key(0x50, 0x5+80+35*14+20, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Num 2
                new Key(0x51, 0x5+80+35*15+20, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Num 3

                //5th row - { LCtrl, LAlt, Space, RAlt, Menu, RCtrl, Left, Down, Right, Num 0, Num-Del }
                new Key(0x1D, 0x5, 0x5+35*4, 50, BaseKeyHeight),   //LCTRL
                new Key(0x38, 0x5+55, 0x5+35*4, 45, BaseKeyHeight),   //LALT
                new Key(0x39, 0x5+105, 0x5+35*4, 175, BaseKeyHeight),   //Space
                new Key(0xE038, 0x5+285, 0x5+35*4, 50, BaseKeyHeight),   //RAlt
                new Key(0xE05D, 0x5+340, 0x5+35*4, 35, BaseKeyHeight),   //Menu
                new Key(0xE01D, 0x5+380, 0x5+35*4, 55, BaseKeyHeight),   //RCTRL
                new Key(0xE04B, 0x5+445, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),    //Left
                new Key(0xE050, 0x5+480, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),   //Down
                new Key(0xE04D, 0x5+515, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),   //Right
                new Key(0x52, 0x5+555, 0x5+35*4, 65, BaseKeyHeight),   //Num 0
                new Key(0x53, 0x5+625, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),   //Num-Del
                new Key(0xFF02, 0x5+660, 0x5+35*4, BaseKeyHeight, BaseKeyHeight)
            };
        }

        /// <summary>
        /// Same as GetStandard102MinimalLayout's 101 counterpart except row 4, which adds the extra
        /// 0x56 key beside LeftShift, giving 63 keys against 62. To fit it, LeftShift shrinks to 50
        /// (5..55), the new key takes 60..90, Z starts at 95 instead of 90, and RightShift shrinks
        /// to 90, so it still ends at 445 + 90 = 535 like the other rows.
        /// </summary>
        public static Key[] GetStandard102MinimalLayout()
        {
            // Rows 1, 2, 3 and 5 are identical to the 101 minimal table, so a change to those rows
            // has to be made in both methods to keep the two layouts matching.
            return new Key[]
            {
                //1st row - { `, 1-0, -, =, Backspace }
                new Key(0x29, 0x5, 0x5, BaseKeyHeight, BaseKeyHeight),      //`
                new Key(0x02, 0x5+35, 0x5, BaseKeyHeight, BaseKeyHeight),   //1
                new Key(0x03, 0x5+35*2, 0x5, BaseKeyHeight, BaseKeyHeight), //2
                new Key(0x04, 0x5+35*3, 0x5, BaseKeyHeight, BaseKeyHeight), //3
                new Key(0x05, 0x5+35*4, 0x5, BaseKeyHeight, BaseKeyHeight), //4
                new Key(0x06, 0x5+35*5, 0x5, BaseKeyHeight, BaseKeyHeight), //5
                new Key(0x07, 0x5+35*6, 0x5, BaseKeyHeight, BaseKeyHeight), //6
                new Key(0x08, 0x5+35*7, 0x5, BaseKeyHeight, BaseKeyHeight), //7
                new Key(0x09, 0x5+35*8, 0x5, BaseKeyHeight, BaseKeyHeight), //8
                new Key(0x0A, 0x5+35*9, 0x5, BaseKeyHeight, BaseKeyHeight), //9
                new Key(0x0B, 0x5+35*10, 0x5, BaseKeyHeight, BaseKeyHeight),    //0
                new Key(0x0C, 0x5+35*11, 0x5, BaseKeyHeight, BaseKeyHeight),    //-
                new Key(0x0D, 0x5+35*12, 0x5, BaseKeyHeight, BaseKeyHeight),    //=
                new Key(0x0E, 0x5+35*13, 0x5, 40, BaseKeyHeight),   //BackSpace
                new Key(0xFF03, 0x5+35*14+10, 0x5, BaseKeyHeight, BaseKeyHeight),

                //2nd row - { Tab, Q-P, [, ], \ }
                new Key(0x0F, 0x5, 0x5+35, 45, BaseKeyHeight),  //Tab
                new Key(0x10, 0x5+50, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Q
                new Key(0x11, 0x5+50+35, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //W
                new Key(0x12, 0x5+50+35*2, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //E
                new Key(0x13, 0x5+50+35*3, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //R
                new Key(0x14, 0x5+50+35*4, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //T
                new Key(0x15, 0x5+50+35*5, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Y
                new Key(0x16, 0x5+50+35*6, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //U
                new Key(0x17, 0x5+50+35*7, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //I
                new Key(0x18, 0x5+50+35*8, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //O
                new Key(0x19, 0x5+50+35*9, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //P
                new Key(0x1A, 0x5+50+35*10, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //[
                new Key(0x1B, 0x5+50+35*11, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //]
                new Key(0x2B, 0x5+50+35*12, 0x5+35, 60, BaseKeyHeight),  //  \      (BackSlash)

                //3rd row - { CapsLock, A-L, ;, ', Enter }
                new Key(0x3A, 0x5, 0x5+35*2, 60, BaseKeyHeight),  //CapsLock
                new Key(0x1E, 0x5+65, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //A
                new Key(0x1F, 0x5+65+35, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //S
                new Key(0x20, 0x5+65+35*2, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //D
                new Key(0x21, 0x5+65+35*3, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //F
                new Key(0x22, 0x5+65+35*4, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //G
                new Key(0x23, 0x5+65+35*5, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //H
                new Key(0x24, 0x5+65+35*6, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //J
                new Key(0x25, 0x5+65+35*7, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //K
                new Key(0x26, 0x5+65+35*8, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //L
                new Key(0x27, 0x5+65+35*9, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //;
                new Key(0x28, 0x5+65+35*10, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //'
                new Key(0x1C, 0x5+65+35*11, 0x5+35*2, 80, BaseKeyHeight),  //ENTER

                //4th row - { LeftShift, <, Z-M, ,, ., /, RightShift }
                new Key(0x2A, 0x5, 0x5+35*3, 50, BaseKeyHeight),  //LeftShift
                new Key(0x56, 0x5+55, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //<
                new Key(0x2C, 0x5+90, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Z
                new Key(0x2D, 0x5+90+35, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //X
                new Key(0x2E, 0x5+90+35*2, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //C
                new Key(0x2F, 0x5+90+35*3, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //V
                new Key(0x30, 0x5+90+35*4, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //B
                new Key(0x31, 0x5+90+35*5, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //N
                new Key(0x32, 0x5+90+35*6, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //M
                new Key(0x33, 0x5+90+35*7, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //,
                new Key(0x34, 0x5+90+35*8, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //.
                new Key(0x35, 0x5+90+35*9, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  ///
                new Key(0x36, 0x5+90+35*10, 0x5+35*3, 90, BaseKeyHeight),  //RightShift

                //5th row - { LCtrl, LAlt, Space, RAlt, Menu, RCtrl }
                new Key(0x1D, 0x5, 0x5+35*4, 60, BaseKeyHeight),   //LCTRL
                new Key(0x38, 0x5+65, 0x5+35*4, 55, BaseKeyHeight),   //LALT
                new Key(0x39, 0x5+65+60, 0x5+35*4, 190, BaseKeyHeight),   //SPACE
                new Key(0xE038, 0x5+65+60+195, 0x5+35*4, 60, BaseKeyHeight),   //RALT
                new Key(0xE05D, 0x5+65+60+195+65, 0x5+35*4, 35, BaseKeyHeight),   //Menu
                new Key(0xE01D, 0x5+65+60+195+65+40, 0x5+35*4, 60, BaseKeyHeight),    //RCTRL
                new Key(0xFF01, 0x5+65+60+195+65+40+65, 0x5+35*4, 40, BaseKeyHeight),
            };
        }

        /// <summary>
        /// Full 102 layout: the full 101 layout with the 0x56 key inserted in row 4. LeftShift
        /// drops from 75 to 40 wide (5..45) and the new key takes 50..80, so Z still starts at 85
        /// and every later row-4 key, including RightShift, Up, End and Num 1 to 3, keeps the same
        /// x as in the 101 full table.
        /// </summary>
        public static Key[] GetStandard102FullLayout()
        {
            // Apart from those two row-4 entries, every entry matches GetStandard101FullLayout,
            // including the two-cell Num-Enter and Num 0 keys and the 0xFF02 key at 665 in row 5,
            // so edits to shared rows need repeating there.
            return new Key[]
            {
                //1st row - { `, 1-0, -, =, Backspace, Insert, Num /, Num *, Num - }
                new Key(0x29, 0x5, 0x5, BaseKeyHeight, BaseKeyHeight),      //`
                new Key(0x02, 0x5+35, 0x5, BaseKeyHeight, BaseKeyHeight),   //1
                new Key(0x03, 0x5+35*2, 0x5, BaseKeyHeight, BaseKeyHeight), //2
                new Key(0x04, 0x5+35*3, 0x5, BaseKeyHeight, BaseKeyHeight), //3
                new Key(0x05, 0x5+35*4, 0x5, BaseKeyHeight, BaseKeyHeight), //4
                new Key(0x06, 0x5+35*5, 0x5, BaseKeyHeight, BaseKeyHeight), //5
                new Key(0x07, 0x5+35*6, 0x5, BaseKeyHeight, BaseKeyHeight), //6
                new Key(0x08, 0x5+35*7, 0x5, BaseKeyHeight, BaseKeyHeight), //7
                new Key(0x09, 0x5+35*8, 0x5, BaseKeyHeight, BaseKeyHeight), //8
                new Key(0x0A, 0x5+35*9, 0x5, BaseKeyHeight, BaseKeyHeight), //9
                new Key(0x0B, 0x5+35*10, 0x5, BaseKeyHeight, BaseKeyHeight),    //0
                new Key(0x0C, 0x5+35*11, 0x5, BaseKeyHeight, BaseKeyHeight),    //-
                new Key(0x0D, 0x5+35*12, 0x5, BaseKeyHeight, BaseKeyHeight),    //=
                new Key(0x0E, 0x5+35*13, 0x5, 55, BaseKeyHeight),    //BackSpace
                new Key(0xE052, 0x5+35*14+25, 0x5, BaseKeyHeight, BaseKeyHeight),    //Insert
                new Key(0xE035, 0x5+35*15+30, 0x5, BaseKeyHeight, BaseKeyHeight),    //Num /
                new Key(0x37, 0x5+35*16+30, 0x5, BaseKeyHeight, BaseKeyHeight),      //Num *
                new Key(0x4A, 0x5+35*17+30, 0x5, BaseKeyHeight, BaseKeyHeight),      //Num -
                new Key(0xFF03, 0x5+35*18+30, 0x5, BaseKeyHeight, BaseKeyHeight),

                //2nd row - { Tab, Q-P, [, ], \, Delete, Num 7-9, Num + }
                new Key(0x0F, 0x5, 0x5+35, 45, BaseKeyHeight),  //Tab
                new Key(0x10, 0x5+50, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Q
                new Key(0x11, 0x5+50+35, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //W
                new Key(0x12, 0x5+50+35*2, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //E
                new Key(0x13, 0x5+50+35*3, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //R
                new Key(0x14, 0x5+50+35*4, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //T
                new Key(0x15, 0x5+50+35*5, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Y
                new Key(0x16, 0x5+50+35*6, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //U
                new Key(0x17, 0x5+50+35*7, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //I
                new Key(0x18, 0x5+50+35*8, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //O
                new Key(0x19, 0x5+50+35*9, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //P
                new Key(0x1A, 0x5+50+35*10, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //[
                new Key(0x1B, 0x5+50+35*11, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //]
                new Key(0x2B, 0x5+50+35*12, 0x5+35, 40, BaseKeyHeight),  //  \      (BackSlash)
                new Key(0xE053, 0x5+50+35*13+10, 0x5+35, BaseKeyHeight, BaseKeyHeight),  //Delete
                new Key(0x47, 0x5+50+35*14+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num 7
                new Key(0x48, 0x5+50+35*15+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num 8
                new Key(0x49, 0x5+50+35*16+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num 9
                new Key(0x4E, 0x5+50+35*17+15, 0x5+35, BaseKeyHeight, BaseKeyHeight),    //Num +

                //3rd row - { CapsLock, A-L, ;, ', Enter, Home, Num 4-6, Num-Enter }
                new Key(0x3A, 0x5, 0x5+35*2, 60, BaseKeyHeight),  //CapsLock
                new Key(0x1E, 0x5+65, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //A
                new Key(0x1F, 0x5+65+35, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //S
                new Key(0x20, 0x5+65+35*2, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //D
                new Key(0x21, 0x5+65+35*3, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //F
                new Key(0x22, 0x5+65+35*4, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //G
                new Key(0x23, 0x5+65+35*5, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //H
                new Key(0x24, 0x5+65+35*6, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //J
                new Key(0x25, 0x5+65+35*7, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //K
                new Key(0x26, 0x5+65+35*8, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //L
                new Key(0x27, 0x5+65+35*9, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //;
                new Key(0x28, 0x5+65+35*10, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),  //'
                new Key(0x1C, 0x5+65+35*11, 0x5+35*2, 60, BaseKeyHeight),  //ENTER
                new Key(0xE047, 0x5+65+35*12+30, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),    //Home
                new Key(0x4B, 0x5+65+35*14, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),   //Num 4
                new Key(0x4C, 0x5+65+35*15, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),   //Num 5
                new Key(0x4D, 0x5+65+35*16, 0x5+35*2, BaseKeyHeight, BaseKeyHeight),   //Num 6
                new Key(0xE01C, 0x5+65+35*17, 0x5+35*2, BaseKeyHeight, 65),  //Num-Enter

                //4th row - { LeftShift, <, Z-M, ,, ., /, RightShift, Up, End, Num 1-3 }
                new Key(0x2A, 0x5, 0x5+35*3, 40, BaseKeyHeight),  //LeftShift
                new Key(0x56, 0x5+45, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //<
                new Key(0x2C, 0x5+80, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Z
                new Key(0x2D, 0x5+80+35, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //X
                new Key(0x2E, 0x5+80+35*2, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //C
                new Key(0x2F, 0x5+80+35*3, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //V
                new Key(0x30, 0x5+80+35*4, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //B
                new Key(0x31, 0x5+80+35*5, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //N
                new Key(0x32, 0x5+80+35*6, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //M
                new Key(0x33, 0x5+80+35*7, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //,
                new Key(0x34, 0x5+80+35*8, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //.
                new Key(0x35, 0x5+80+35*9, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  ///
                new Key(0x36, 0x5+80+35*10, 0x5+35*3, 45, BaseKeyHeight),  //RightShift
                new Key(0xE048, 0x5+80+35*11+15, 0x5+35*3, BaseKeyHeight, BaseKeyHeight), //Up
                new Key(0xE04F, 0x5+80+35*12+15, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),    //End
                new Key(0x4F, 0x5+80+35*13+20, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Num 1
                new Key(0x50, 0x5+80+35*14+20, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Num 2
                new Key(0x51, 0x5+80+35*15+20, 0x5+35*3, BaseKeyHeight, BaseKeyHeight),  //Num 3

                //5th row - { LCtrl, LAlt, Space, RAlt, Menu, RCtrl, Left, Down, Right, Num 0, Num-Del }
                new Key(0x1D, 0x5, 0x5+35*4, 50, BaseKeyHeight),   //LCTRL
                new Key(0x38, 0x5+55, 0x5+35*4, 45, BaseKeyHeight),   //LALT
                new Key(0x39, 0x5+105, 0x5+35*4, 175, BaseKeyHeight),   //Space
                new Key(0xE038, 0x5+285, 0x5+35*4, 50, BaseKeyHeight),   //RAlt
                new Key(0xE05D, 0x5+340, 0x5+35*4, 35, BaseKeyHeight),   //Menu
                new Key(0xE01D, 0x5+380, 0x5+35*4, 55, BaseKeyHeight),   //RCTRL
                new Key(0xE04B, 0x5+445, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),    //Left
                new Key(0xE050, 0x5+480, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),   //Down
                new Key(0xE04D, 0x5+515, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),   //Right
                new Key(0x52, 0x5+555, 0x5+35*4, 65, BaseKeyHeight),   //Num 0
                new Key(0x53, 0x5+625, 0x5+35*4, BaseKeyHeight, BaseKeyHeight),   //Num-Del
                new Key(0xFF02, 0x5+660, 0x5+35*4, BaseKeyHeight, BaseKeyHeight)
            };
        }

        /// <summary>
        /// Standalone number pad, four 35-pixel columns at x 5, 40, 75, 110 and rows at y 5, 40,
        /// 75, 110, 145, giving a 140 by 175 pixel footprint. Its coordinates are plain literals
        /// rather than the 0x5 + 35 * n expressions, but follow the same 30-wide, 5-gap grid. The
        /// top row is only 27 pixels tall, so it ends at 32 and leaves an 8-pixel gap above row y
        /// 40.
        /// </summary>
        public static Key[] GetNumPadLayout()
        {
            // Backspace at (75, 5) is 65 wide and covers columns 75 and 110 of the top row. In the
            // last column, Num - at y 40 and Num-Enter at y 110 are each 65 tall and cover two
            // rows, so rows y 75 and y 145 have no key at x 110; Num 0 is 65 wide and covers
            // columns 5 and 40, so Num-Del follows at 75.
            return new Key[]
            {
                new Key(0xFF01, 5, 5, BaseKeyHeight, 27),
                new Key(0xFF03, 40, 5, BaseKeyHeight, 27),
                new Key(0x0E, 75, 5, 65, 27),        //Back Space
                new Key(0x47, 5, 40, BaseKeyHeight, BaseKeyHeight),        //Num 7
                new Key(0x48, 40, 40, BaseKeyHeight, BaseKeyHeight),        //Num 8
                new Key(0x49, 75, 40, BaseKeyHeight, BaseKeyHeight),        //Num 9
                new Key(0x4A, 110, 40, BaseKeyHeight, 65),         //Num -
                new Key(0x4B, 5, 75, BaseKeyHeight, BaseKeyHeight),        //Num 4
                new Key(0x4C, 40, 75, BaseKeyHeight, BaseKeyHeight),        //Num 5
                new Key(0x4D, 75, 75, BaseKeyHeight, BaseKeyHeight),       //Num 6
                new Key(0x4F, 5, 110, BaseKeyHeight, BaseKeyHeight),        //Num 1
                new Key(0x50, 40, 110, BaseKeyHeight, BaseKeyHeight),        //Num 2
                new Key(0x51, 75, 110, BaseKeyHeight, BaseKeyHeight),        //Num 3
                new Key(0xE01C, 110, 110, BaseKeyHeight, 65),     //Num-Enter
                new Key(0x52, 5, 145, 65, BaseKeyHeight),        //Num 0
                new Key(0x53, 75, 145, BaseKeyHeight, BaseKeyHeight)        //Num-Del
            };
        }

    }
}
