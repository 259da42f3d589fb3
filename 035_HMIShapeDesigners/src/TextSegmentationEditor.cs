/*
 * Declares an editor control for a text segmentation model that takes a region of interest and its
 * coordinate system through two input ports. FillAdditionalResources passes the CloneDepth results
 * of both to the plugin, captioned "inRoi" and "inRoiAlignment". It also renames the base class's
 * background image resource to "inImage". Unlike the other editors here, Value returns the stored
 * model even when that model is default.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
    /// <summary>
	/// TextSegmentation control designer class.
	/// </summary>
    [ToolboxBitmap(typeof(TextSegmentationEditor), "SegmentCharacters_16.png")]
	[HMIToolbox("Advanced Editors")]
	[Description("Allows to edit text segmentation model")]
	class TextSegmentationEditor : ButtonDesignerWithPluginConfiguration<GarmetraTextSegmentation>
	{
		/// <summary>
		/// Never null, because it is set in the constructor and replaced by an empty rectangle
		/// whenever null is written.
		/// </summary>
		GarmetraRectangle2D roi;
		/// <summary>
		/// Starts as a default coordinate system; FillAdditionalResources reads it without a check.
		/// </summary>
		GarmetraCoordinateSystem2D roiAlignment;

       public TextSegmentationEditor()
            : base("TextSegmentation", "TextSegmentation Editor", "SegmentCharacters_16.png")
         {
			 roi=new GarmetraRectangle2D();
			 roiAlignment=new GarmetraCoordinateSystem2D();
         }

		[Browsable(false)]
		[HMIBrowsable(false)]
		[GarmetraType("Rectangle2D",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.In)]
		public GarmetraRectangle2D Roi
		    {
				    get
					 {
						 return roi;
					  }
				  set
				   {
					  if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
					  roi=value!=null?value:new GarmetraRectangle2D();
				    }
		    }

		[Browsable(false)]
		[HMIBrowsable(false)]
		[GarmetraType("CoordinateSystem2D",IsNillable = true)]
        [HMIPortProperty(HMIPortDirection.In)]
		public GarmetraCoordinateSystem2D RoiAlignment
		    {
				    get
					 {
						 return roiAlignment;
					  }
				  set
				   {
					  if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
					  roiAlignment=value!=null?value:new GarmetraCoordinateSystem2D();
				    }
		    }
		protected override void FillAdditionalResources(List<WelreVio.Data.IDataResource> resources)
		{
			// The base runs first so that its background image resource, if it adds one, already
			// exists for the lookup below.
			base.FillAdditionalResources(resources);
			WelreVio.Data.Rectangle2DCollectionResource regions=new WelreVio.Data.Rectangle2DCollectionResource();
            // The plugin receives the single ROI wrapped in a list typed "Rectangle2D".
            regions.Rectangles = new Garmetra.List(new Garmetra.TypeRef("Rectangle2D"));
			regions.Rectangles.asList().Add(roi.GarmetraValue.CloneDepth());
			regions.Caption="inRoi";
			resources.Add(regions);
			WelreVio.Data.CoordinateSystemResource resource=new WelreVio.Data.CoordinateSystemResource();
			resource.Transform=roiAlignment.GarmetraValue.CloneDepth().asStruct();
			resource.Caption="inRoiAlignment";
			resources.Add(resource);
			// Edge src input is not connected in DetectLines
			WelreVio.Data.IDataResource image=resources.FirstOrDefault(i=>i is WelreVio.Data.BackgroundImageResource);
			// Only the first background image resource is renamed. If there is none,
			// FirstOrDefault returns null and nothing changes.
			if(image!=null)image.Identifier="inImage";
		}

        /// <summary>
        /// Value property.
        /// </summary>
		[HMIStatePort()]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[GarmetraType("TextSegmentation",IsNillable = false)]
        [HMIPortProperty(HMIPortDirection.Out)]
		public GarmetraTextSegmentation Value
		{
			get
			{
				// Returns base.Value as it is, whether default or not, in line with IsNillable =
				// false on this port.
				return base.Value;
			}
			set
			{
				if (IsEditorOpened) return; // show property should be disabled during editing BoxEditor
				base.Value = value!=null?value:new GarmetraTextSegmentation();
			}
		}
	}
}
