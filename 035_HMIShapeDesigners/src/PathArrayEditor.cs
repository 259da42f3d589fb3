using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Path arrays use the alignment-aware designer base.
    /// </summary>
    [ToolboxBitmap(typeof(PathArrayEditor), "Path_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Path.")]
    class PathArrayEditor : ButtonDesignerWithAligment<GarmetraPathArray>
    {
        public PathArrayEditor()
            : base("Path", "PathArray Editor", "Path_16.png")
        {
        }
    }
}
