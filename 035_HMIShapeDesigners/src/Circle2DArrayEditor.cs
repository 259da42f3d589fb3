/*
 * Declares a toolbox control under "Shape Array Editors" for a Circle2D array. The generic base
 * does all the editing, given the element type name "Circle2D", a window title and the circle
 * icon.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(Circle2DArrayEditor), "CreateCircle_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Circle2D.")]
    class Circle2DArrayEditor : ButtonDesignerWithAligment<GarmetraCircle2DArray>
    {
        public Circle2DArrayEditor()
            : base("Circle2D", "Circle2DArray Editor", "CreateCircle_16.png")
        {
        }
    }
}
