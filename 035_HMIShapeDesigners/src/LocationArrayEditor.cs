/*
 * Declares a toolbox control for a Location array. Like BoxArrayEditor, it derives from
 * ButtonDesinger rather than ButtonDesignerWithAligment, and it reuses the point icon.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(LocationArrayEditor), "CreatePoint_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Location.")]
    class LocationArrayEditor : ButtonDesinger<GarmetraLocationArray>
    {
        public LocationArrayEditor()
            : base("Location", "LocationArray Editor", "CreatePoint_16.png")
        {
        }
    }
}
