/*
 * Declares a toolbox control under "Shape Array Editors" for a Line2D array. The generic base does
 * all the work, given the element type name "Line2D", a window title and the straight path icon.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(Line2DArrayEditor), "CreateStraightPath_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Line2D.")]
    class Line2DArrayEditor : ButtonDesignerWithAligment<GarmetraLine2DArray>
    {
        public Line2DArrayEditor()
            : base("Line2D", "Line2DArray Editor", "CreateStraightPath_16.png")
        {
        }
    }
}
