using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Toolbox entry for point arrays, built on the alignment-aware designer.
    /// </summary>
    [ToolboxBitmap(typeof(Point2DArrayEditor), "CreatePoint_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Point2D.")]
    class Point2DArrayEditor : ButtonDesignerWithAligment<GarmetraPoint2DArray>
    {
        public Point2DArrayEditor()
            : base("Point2D", "Point2DArray Editor", "CreatePoint_16.png")
        {
        }
    }
}
