using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
    /// <summary>
    /// GrayModel control designer class.
	/// </summary>
    [ToolboxBitmap(typeof(EdgeModelEditor), "CreateModel_16.png")]
	[HMIToolbox("Advanced Editors")]
    [Description("Control allows to edit a Gray Model.")]
	class GrayModelEditor : ModelEditorBase<GarmetraGrayModel>
	{

        public GrayModelEditor()
            : base("GrayModel", "GrayModel Editor")
        {
        }

        /// <summary>
        /// Value property.
        /// </summary>
		[HMIStatePort()]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[GarmetraType("GrayModel",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.Out)]
		public GarmetraGrayModel Value
		{
			get
			{
				// A default gray model is exposed as null to the output port.
				return base.Value.IsDefault() ? null : base.Value;
			}
			set
			{
				// Writes during editing are dropped so the open editor keeps its model.
				if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
				// Null is stored as a new empty model, keeping the base value non-null.
				base.Value = value ?? new GarmetraGrayModel();
			}
		}
	}
}
