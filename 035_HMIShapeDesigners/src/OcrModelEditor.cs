/*
 * Declares an editor control for an OCR model. It also takes an array of reference character
 * regions through an input port and passes a CloneDepth of that array to the plugin as a
 * RegionArrayResource. The Value port follows the same pattern as the model editors: a default
 * model reads as null, and writes are ignored while the editor is open.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
    /// <summary>
	/// OcrModel control designer class.
	/// </summary>
    [ToolboxBitmap(typeof(OcrModelEditor), "ReadText_16.png")]
	[HMIToolbox("Advanced Editors")]
	[Description("Allows to edit OCR model")]
	class OcrModelEditor : ButtonDesignerWithPluginConfiguration<GarmetraOcrModel>
	{
		/// <summary>
		/// Never null, because both the constructor and the setter substitute an empty
		/// GarmetraRegionArray.
		/// </summary>
		GarmetraRegionArray referenceCharacters;
       public OcrModelEditor()
            : base("OcrModel", "OcrModel Editor", "ReadText_16.png")
        {
		referenceCharacters=new GarmetraRegionArray();
        }
		[Browsable(false)]
		[HMIBrowsable(false)]
		[GarmetraType("RegionArray",IsNillable = false)]
        [HMIPortProperty(HMIPortDirection.In)]
		public GarmetraRegionArray ReferenceCharacters
		    {
				    get
					 {
						 return referenceCharacters;
					  }
				  set
				   {
					  if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
					  referenceCharacters=value!=null?value:new GarmetraRegionArray();
				    }
		    }
		/// <summary>
		/// Unlike the other overrides in these files, this one adds its own resource before calling
		/// the base, so the reference characters come first in the list.
		/// </summary>
		protected override void FillAdditionalResources(List<WelreVio.Data.IDataResource> resources)
		{
			var referenceCharactersResource=new WelreVio.Data.RegionArrayResource();
            referenceCharactersResource.RegionArray = referenceCharacters.GarmetraValue.CloneDepth().asList();
			resources.Add(referenceCharactersResource);
			base.FillAdditionalResources(resources);
		}

        /// <summary>
        /// Value property.
        /// </summary>
		[HMIStatePort()]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[GarmetraType("OcrModel",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.Out)]
		public GarmetraOcrModel Value
		{
			get
			{
				// A default model reads as null, which fits IsNillable = true on this port.
				return base.Value.IsDefault() ? null : base.Value;
			}
			set
			{
				if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
				base.Value = value ?? new GarmetraOcrModel();
			}
		}
	}
}
