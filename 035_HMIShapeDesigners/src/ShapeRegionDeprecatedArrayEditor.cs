using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Array editor for the ShapeRegionDeprecated type, built on the alignment-aware designer.
    /// </summary>
    [ToolboxBitmap(typeof(ShapeRegionDeprecatedArrayEditor), "CreatePolygonRegion_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of ShapeRegion.")]
    class ShapeRegionDeprecatedArrayEditor : ButtonDesignerWithAligment<GarmetraShapeRegionDeprecatedArray>
    {
        public ShapeRegionDeprecatedArrayEditor()
            : base("ShapeRegionDeprecated", "ShapeRegionDeprecatedArray Editor", "CreatePolygonRegion_16.png")
        {
        }
    }
}
