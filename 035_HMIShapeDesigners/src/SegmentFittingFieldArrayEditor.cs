using WelreVio.Data;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Segment fitting field arrays use the alignment-aware designer, sharing the segment icon.
    /// </summary>
    [ToolboxBitmap(typeof(SegmentFittingFieldArrayEditor), "CreateSegment_16.png")]
    [HMIToolbox("Shape Array Editors")]
    [Description("Control allows to edit an array of SegmentFittingField.")]
    class SegmentFittingFieldArrayEditor : ButtonDesignerWithAligment<GarmetraSegmentFittingFieldArray>
    {
        public SegmentFittingFieldArrayEditor()
            : base("SegmentFittingField", "SegmentFittingFieldArray Editor", "CreateSegment_16.png")
        {
        }
    }
}
