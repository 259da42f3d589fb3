/*
 * Declares a model editor control for an EdgeModel2 value, built on ModelEditorBase. It only adds
 * a Value output port, which reports a default model as null and ignores writes while the editor
 * window is open.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
    /// <summary>
	/// EdgeModel2 control designer class.
	/// </summary>
    [ToolboxBitmap(typeof(EdgeModelEditor), "CreateModel_16.png")]
    [HMIToolbox("Advanced Editors")]
    [Description("Control allows to edit an Edge Model 2.")]
	class EdgeModel2Editor : ModelEditorBase<GarmetraEdgeModel2>
    {

        public EdgeModel2Editor()
            : base("EdgeModel2", "EdgeModel2 Editor")
        {
        }

        /// <summary>
        /// Value property.
        /// </summary>
        [HMIStatePort()]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[GarmetraType("EdgeModel2",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.Out)]
        public GarmetraEdgeModel2 Value
		{
			get
			{
				// A default model reads as null, which fits IsNillable = true on this port.
				return base.Value.IsDefault() ? null : base.Value;
			}
			set
			{
		if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
                // Null is replaced by a new instance, so this setter never passes null to
                // base.Value.
                base.Value = value ?? new GarmetraEdgeModel2();
			}
		}
	}
}
