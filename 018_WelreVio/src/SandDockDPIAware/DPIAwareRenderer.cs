/*
 * Exposes the title bar and document strip rectangles that a renderer uses.
 */
using System.Drawing;

namespace WelreVio.SandDockDPIAware
{
    internal interface DPIAwareRenderer
    {
        Rectangle TitleBar { get; }
        Rectangle DocumentStrip { get; }
    }
}
