/*
 * Recolors a control and its whole child tree with one foreground and background color, then
 * adjusts borders by control type: buttons and radio buttons get a flat one-pixel border blended
 * from both colors, panels and labels lose theirs, and tool strip items are colored directly.
 */
using ZENLEVIO.Controls;
using System.Drawing;
using System.Windows.Forms;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs
{
    public static class ThemeFormHelper
    {
        public static void ChangeColors(Control c, Color foreColor, Color backColor)
        {
            // Returning before the recursion means neither a ViewPanel nor any control inside it
            // is recolored.
            if (c is ViewPanel)
            {
                return;
            }
            c.ForeColor = foreColor;
            c.BackColor = backColor;

            // Each channel is the integer midpoint of the two colors, e.g. back R 0 and fore R 255
            // give 127; sums reach at most 510, so results stay within 0 to 255 for FromArgb.
            int avg1 = (backColor.R + foreColor.R) / 2;
            int avg2 = (backColor.G + foreColor.G) / 2;
            int avg3 = (backColor.B + foreColor.B) / 2;

            // Children are recolored depth-first, before this control's type-specific tweaks
            // below.
            foreach (Control child in c.Controls)
            {
                ChangeColors(child, foreColor, backColor);
            }

            if (c is Button b)
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderColor = Color.FromArgb(avg1, avg2, avg3);
                b.FlatAppearance.BorderSize = 1;
            }

            if (c is RadioButton rb)
            {
                rb.FlatStyle = FlatStyle.Flat;
                rb.FlatAppearance.BorderColor = Color.FromArgb(avg1, avg2, avg3);
                rb.FlatAppearance.BorderSize = 1;
            }

            if (c is Panel p)
            {
                p.BorderStyle = BorderStyle.None;
            }

            if (c is Label l)
            {
                l.BorderStyle = BorderStyle.None;
            }

            if (c is PropertiesControl pc)
            {
                pc.ThemeChanged(backColor);
            }

            if (c is ToolStrip ts)
            {
                // Tool strip items are not in Controls, so they are colored here; for split
                // buttons, only their direct drop-down items are covered.
                foreach (ToolStripItem item in ts.Items)
                {
                    item.BackColor = backColor;
                    item.ForeColor = foreColor;
                    
                    if (item is ToolStripSplitButton tssb)
                    {
                        foreach (ToolStripItem it in tssb.DropDownItems)
                        {
                            it.BackColor = backColor;
                            it.ForeColor = foreColor;
                        }
                    }
                }
            }

            if (c is ColorSwitch cs)
            {
                cs.DisableBorder = true;
            }
        }
    }
}
