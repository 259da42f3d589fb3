/*
 * Declares a toolbox control for a Box array. Like LocationArrayEditor, and unlike the other array
 * editors here, it derives from ButtonDesinger rather than ButtonDesignerWithAligment.
 */
using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    [ToolboxBitmap(typeof(BoxArrayEditor), "CreateBox_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of Box.")]
    class BoxArrayEditor : ButtonDesinger<GarmetraBoxArray>
    {
        public BoxArrayEditor()
            : base("Box", "BoxArray Editor", "CreateBox_16.png")
        {
        }
    }
}
