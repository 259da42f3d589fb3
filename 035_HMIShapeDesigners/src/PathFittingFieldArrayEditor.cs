using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Path fitting field arrays use the alignment-aware designer, sharing the path icon.
    /// </summary>
    [ToolboxBitmap(typeof(PathFittingFieldArrayEditor), "Path_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of PathFittingField.")]
    class PathFittingFieldArrayEditor : ButtonDesignerWithAligment<GarmetraPathFittingFieldArray>
    {
        public PathFittingFieldArrayEditor()
            : base("PathFittingField", "PathFittingFieldArray Editor", "Path_16.png")
        {
        }
    }
}
