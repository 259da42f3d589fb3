using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Toolbox entry for rectangle arrays, using the alignment-aware designer base.
    /// </summary>
    [ToolboxBitmap(typeof(Rectangle2DArrayEditor), "CreateRectangle_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Rectangle2D.")]
    class Rectangle2DArrayEditor : ButtonDesignerWithAligment<GarmetraRectangle2DArray>
    {
        public Rectangle2DArrayEditor()
            : base("Rectangle2D", "Rectangle2DArray Editor", "CreateRectangle_16.png")
        {
        }
    }
}
