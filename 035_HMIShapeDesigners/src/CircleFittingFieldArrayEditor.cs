/*
 * Declares a toolbox control under "Shape Array Editors" for a CircleFittingField array. Its
 * behaviour comes entirely from the generic base, which receives the element type name
 * "CircleFittingField", a window title and the circle icon.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(CircleFittingFieldArrayEditor), "CreateCircle_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of CircleFittingField.")]
    class CircleFittingFieldArrayEditor : ButtonDesignerWithAligment<GarmetraCircleFittingFieldArray>
    {
        public CircleFittingFieldArrayEditor()
            : base("CircleFittingField", "CircleFittingFieldArray Editor", "CreateCircle_16.png")
        {
        }
    }
}
