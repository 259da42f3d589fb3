/*
 * Declares a toolbox control under "Shape Array Editors" for an Arc2D array. The generic base does
 * all the work, given the element type name, the window title and the arc icon.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(Arc2DArrayEditor), "CreateArc_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Arc2D.")]
    class Arc2DArrayEditor : ButtonDesignerWithAligment<GarmetraArc2DArray>
    {
        public Arc2DArrayEditor()
            : base("Arc2D", "Arc2DArray Editor", "CreateArc_16.png")
        {
        }
    }
}
