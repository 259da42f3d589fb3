using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace ZENLEVIO.Controls
{
    /// <summary>
    ///     Helper class with static methods to work with <see cref="ComboBox"/>.
    /// </summary>
    internal static class ComboBoxTools
    {
        /// <summary>
        ///     Moves the drop-down list of the combo box to the left so that it fits into the working area of the screen.
        /// </summary>
        /// <param name="ComboBox">Adjustable <see cref="ComboBox"/>.</param>
        /// <param name="width"> Width of ComboBox.</param>
        public static void AdjustComboBoxPosition(ComboBox ComboBox, int width)
        {
            // Deferred with BeginInvoke so that it runs after the drop-down list window has been
            // shown and has its final position.
            ComboBox.BeginInvoke(new Action(delegate
            {
                Screen screen = Screen.FromPoint(ComboBox.PointToScreen(System.Drawing.Point.Empty));

                Win32Wrappers.COMBOBOXINFO info = new Win32Wrappers.COMBOBOXINFO();
                // The structure size must be set before the message is sent, or the call fails.
                info.cbSize = Marshal.SizeOf(info);

                Win32Wrappers.SendMessageCb(ComboBox.Handle, 0x164, IntPtr.Zero, ref info);

                Win32Wrappers.RECT listRect = new Win32Wrappers.RECT();

                Win32Wrappers.GetWindowRect(info.hwndList, ref listRect);

                // Moves the list only when it runs past the right edge of the working area. Its
                // width stays the same, so it ends exactly at that edge.
                if (screen.WorkingArea.Right < listRect.Right)
                {
                    int x = screen.WorkingArea.Right - (listRect.Right - listRect.Left);

                    Win32Wrappers.SetWindowPos(
                        info.hwndList, IntPtr.Zero,
                        x, listRect.Top, 0, 0,
                        0x0001 | 0x0004
                        );
                }
            }));
        }

        /// <summary>
        ///     Computes the width of combo box items.
        /// </summary>
        /// <param name="combo">Combo box</param>
        /// <param name="startWidth">Minimal width</param>
        /// <returns>The maximum width among list items</returns>
        public static float ComputeDropDownWidth(ComboBox combo, float startWidth)
        {
            float width = startWidth;

            using (System.Drawing.Graphics g = combo.CreateGraphics())
            {
                foreach (object item in combo.Items)
                {
                    // Items are measured in their translated form, because that is the form shown
                    // on screen.
                    string text = Translator.Tr(item.ToString());

                    // The result never drops below startWidth.
                    width = System.Math.Max(g.MeasureString(text, combo.Font).Width, width);
                }
            }

            return width;
        }
    }
}
