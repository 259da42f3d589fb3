/*
 * Declares a model editor control for an EdgeModel value, built on ModelEditorBase. It only adds a
 * Value output port, which hides default models as null and is frozen while the editor is open.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
    /// <summary>
    /// EdgeModel control designer class.
	/// </summary>
    [ToolboxBitmap(typeof(EdgeModelEditor), "CreateModel_16.png")]
	[HMIToolbox("Advanced Editors")]
    [Description("Control allows to edit an Edge Model.")]
	class EdgeModelEditor : ModelEditorBase<GarmetraEdgeModel>
	{

        public EdgeModelEditor()
            : base("EdgeModel", "EdgeModel Editor")
        {
        }

        /// <summary>
        /// Value property.
        /// </summary>
		[HMIStatePort()]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[GarmetraType("EdgeModel",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.Out)]
		public GarmetraEdgeModel Value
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
				base.Value = value ?? new GarmetraEdgeModel();
			}
		}
	}
}
