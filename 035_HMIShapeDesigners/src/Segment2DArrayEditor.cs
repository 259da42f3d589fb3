using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Toolbox entry for segment arrays, using the alignment-aware designer base.
    /// </summary>
    [ToolboxBitmap(typeof(Segment2DArrayEditor), "CreateSegment_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Segment2D.")]
    class Segment2DArrayEditor : ButtonDesignerWithAligment<GarmetraSegment2DArray>
    {
        public Segment2DArrayEditor()
            : base("Segment2D", "Segment 2DArray Editor", "CreateSegment_16.png")
        {
        }
    }
}
