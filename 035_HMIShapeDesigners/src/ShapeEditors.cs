using System.ComponentModel;
using System.Drawing;
using HMI;
using HMI.ShapeDesigners;

namespace WelreVio.Imaging.ShapeEditors
{
	// Editors of single shapes, listed by HmiControlsProvider beside the array and model editors
	// and made like them: the type edited, the editor window's title and the toolbox icon.

	[ToolboxBitmap(typeof(Circle2DEditor), "CreateCircle_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Circle2D.")]
	public class Circle2DEditor : ButtonDesignerWithAligment<GarmetraCircle2D>
	{
		public Circle2DEditor()
			: base("Circle2D", "Circle2D Editor", "CreateCircle_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(RegionEditor), "CreatePolygonRegion_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Region.")]
	public class RegionEditor : ButtonDesinger<GarmetraRegion>
	{
		public RegionEditor()
			: base("Region", "Region Editor", "CreatePolygonRegion_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(ShapeRegionEditor), "CreatePolygonRegion_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a ShapeRegion.")]
	public class ShapeRegionEditor : ButtonDesignerWithAligment<GarmetraShapeRegion>
	{
		public ShapeRegionEditor()
			: base("ShapeRegion", "ShapeRegion Editor", "CreatePolygonRegion_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(Segment2DEditor), "CreateSegment_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Segment2D.")]
	public class Segment2DEditor : ButtonDesignerWithAligment<GarmetraSegment2D>
	{
		public Segment2DEditor()
			: base("Segment2D", "Segment2D Editor", "CreateSegment_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(Arc2DEditor), "CreateArc_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Arc2D.")]
	public class Arc2DEditor : ButtonDesignerWithAligment<GarmetraArc2D>
	{
		public Arc2DEditor()
			: base("Arc2D", "Arc2D Editor", "CreateArc_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(Point2DEditor), "CreatePoint_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Point2D.")]
	public class Point2DEditor : ButtonDesignerWithAligment<GarmetraPoint2D>
	{
		public Point2DEditor()
			: base("Point2D", "Point2D Editor", "CreatePoint_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(BoxEditor), "CreateBox_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Box.")]
	public class BoxEditor : ButtonDesinger<GarmetraBox>
	{
		public BoxEditor()
			: base("Box", "Box Editor", "CreateBox_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(Rectangle2DEditor), "CreateRectangle_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Rectangle2D.")]
	public class Rectangle2DEditor : ButtonDesignerWithAligment<GarmetraRectangle2D>
	{
		public Rectangle2DEditor()
			: base("Rectangle2D", "Rectangle2D Editor", "CreateRectangle_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(PathEditor), "Path_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Path.")]
	public class PathEditor : ButtonDesignerWithAligment<GarmetraPath>
	{
		public PathEditor()
			: base("Path", "Path Editor", "Path_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(Line2DEditor), "CreateStraightPath_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Line2D.")]
	public class Line2DEditor : ButtonDesignerWithAligment<GarmetraLine2D>
	{
		public Line2DEditor()
			: base("Line2D", "Line2D Editor", "CreateStraightPath_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(LocationEditor), "CreatePoint_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a Location.")]
	public class LocationEditor : ButtonDesinger<GarmetraLocation>
	{
		public LocationEditor()
			: base("Location", "Location Editor", "CreatePoint_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(CircleFittingFieldEditor), "CreateCircle_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a CircleFittingField.")]
	public class CircleFittingFieldEditor : ButtonDesignerWithAligment<GarmetraCircleFittingField>
	{
		public CircleFittingFieldEditor()
			: base("CircleFittingField", "CircleFittingField Editor", "CreateCircle_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(ArcFittingFieldEditor), "CreateArc_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a ArcFittingField.")]
	public class ArcFittingFieldEditor : ButtonDesignerWithAligment<GarmetraArcFittingField>
	{
		public ArcFittingFieldEditor()
			: base("ArcFittingField", "ArcFittingField Editor", "CreateArc_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(SegmentFittingFieldEditor), "CreateSegment_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a SegmentFittingField.")]
	public class SegmentFittingFieldEditor : ButtonDesignerWithAligment<GarmetraSegmentFittingField>
	{
		public SegmentFittingFieldEditor()
			: base("SegmentFittingField", "SegmentFittingField Editor", "CreateSegment_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(SegmentScanFieldEditor), "CreateSegment_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a SegmentScanField.")]
	public class SegmentScanFieldEditor : ButtonDesignerWithAligment<GarmetraSegmentScanField>
	{
		public SegmentScanFieldEditor()
			: base("SegmentScanField", "SegmentScanField Editor", "CreateSegment_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(PathFittingFieldEditor), "Path_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a PathFittingField.")]
	public class PathFittingFieldEditor : ButtonDesignerWithAligment<GarmetraPathFittingField>
	{
		public PathFittingFieldEditor()
			: base("PathFittingField", "PathFittingField Editor", "Path_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(ShapeRegionDeprecatedEditor), "CreatePolygonRegion_16.png")]
	[HMIToolbox("Shape Editors")]
	[Description("Control allows to edit a ShapeRegionDeprecated.")]
	public class ShapeRegionDeprecatedEditor : ButtonDesignerWithAligment<GarmetraShapeRegionDeprecated>
	{
		public ShapeRegionDeprecatedEditor()
			: base("ShapeRegionDeprecated", "ShapeRegionDeprecated Editor", "CreatePolygonRegion_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(ColorPicker), "ColorPicker_16.png")]
	[HMIToolbox("Advanced Editors")]
	[Description("Control allows to pick a color.")]
	public class ColorPicker : ButtonDesinger<GarmetraPixel>
	{
		public ColorPicker()
			: base("Pixel", "Pixel Editor", "ColorPicker_16.png")
		{
		}
	}

	[ToolboxBitmap(typeof(MatrixEditor), "Matrix_16.png")]
	[HMIToolbox("Advanced Editors")]
	[Description("Control allows to edit a Matrix.")]
	public class MatrixEditor : ButtonDesinger<GarmetraMatrix>
	{
		public MatrixEditor()
			: base("Matrix", "Matrix Editor", "Matrix_16.png")
		{
		}
	}

}
