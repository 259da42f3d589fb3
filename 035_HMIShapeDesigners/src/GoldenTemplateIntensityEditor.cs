using WelreVio.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Intensity golden template control designer class.
	/// </summary>
    [ToolboxBitmap(typeof(GoldenTemplateIntensityEditor), "CompareGoldenTemplate_Intensity_16.png")]
	[HMIToolbox("Advanced Editors")]
    [Description("Allows to edit Intensity Golden Template")]
	class GoldenTemplateIntensityEditor : ButtonDesignerWithPluginConfiguration<GarmetraGrayGoldenTemplate>
	{
        /// <summary>
        /// Null until Alignment is set; FillAdditionalResources then takes the absolute system.
        /// </summary>
        GarmetraCoordinateSystem2D alignment;

        public GoldenTemplateIntensityEditor()
            : base("GrayGoldenTemplate", "Intensity Golden Template Editor", "CompareGoldenTemplate_Intensity_16.png")
        {
        }

		[HMIStatePort()]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[GarmetraType("GrayGoldenTemplate",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.Out)]
		public GarmetraGrayGoldenTemplate Value
		{
			get
			{
				// A default intensity template is exposed as null.
				return base.Value.IsDefault() ? null : base.Value;
			}
			set
			{
				if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
				// Null is stored as an empty template; writes are ignored while editing.
				base.Value = value ?? new GarmetraGrayGoldenTemplate();
			}
		}

		[Browsable(false)]
		[HMIBrowsable(false)]
        [HMIPortProperty(HMIPortDirection.In)]
		public GarmetraCoordinateSystem2D Alignment
		    {
				    get
					 {
						 return alignment;
					  }
				  set
				   {
					  if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
					  // Null is replaced by a default coordinate system.
					  alignment=value!=null?value:new GarmetraCoordinateSystem2D();
				    }
		    }
        /// <summary>
        /// The absolute system is always added; it is marked default only without an alignment,
        /// otherwise a deep copy captioned inAlignment becomes the default.
        /// </summary>
        protected override void FillAdditionalResources(List<IDataResource> resources)
        {
            base.FillAdditionalResources(resources);
            // Template alignment is not taken into account in Compare Golden Template and Find templates VisionPrograms
            CoordinateSystemResource absoluteCoordinateSystemResource = CoordinateSystemResource.GetAbsoluteSystem();
            resources.Add(absoluteCoordinateSystemResource);
            if (alignment == null || alignment.IsDefault())
            {
                absoluteCoordinateSystemResource.IsDefault = true;
            }
            else
            {
                var resource = new CoordinateSystemResource();
                resource.Transform = alignment.GarmetraValue.CloneDepth().asStruct();
                resource.Caption = "inAlignment";
                resource.IsDefault = true;
                resources.Add(resource);
            }
        }
	}
}
