/*
 * Declares a toolbox control under "Shape Array Editors" for an ArcFittingField array. Its
 * behaviour comes entirely from the generic base, which gets the element type name
 * "ArcFittingField", a window title and the arc icon.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(ArcFittingFieldArrayEditor), "CreateArc_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of ArcFittingField.")]
    class ArcFittingFieldArrayEditor : ButtonDesignerWithAligment<GarmetraArcFittingFieldArray>
    {
        public ArcFittingFieldArrayEditor()
            : base("ArcFittingField", "ArcFittingFieldArray Editor", "CreateArc_16.png")
        {
        }
    }
}
