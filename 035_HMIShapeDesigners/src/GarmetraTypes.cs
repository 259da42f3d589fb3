using System;
using HMI.Data;

namespace WelreVio.Imaging
{
	/// <summary>
	/// A Garmetra value of one named type, held by a shape or model editor control. A new
	/// instance holds the type's default value; IsDefault tells whether it still does.
	/// </summary>
	public abstract class BasicGarmetraType
	{
		private readonly string typeName;
		private Garmetra.Data value;

		protected BasicGarmetraType(string typeName)
		{
			this.typeName = typeName;
		}

		public Garmetra.Data GarmetraValue
		{
			get
			{
				if (value == null)
					value = Garmetra.Type.Env.NewData(typeName);
				return value;
			}
			set { this.value = value; }
		}

		public bool IsDefault()
		{
			return value == null || value.Equals(Garmetra.Type.Env.NewData(typeName));
		}
	}

	public class GarmetraImage : BasicGarmetraType { public GarmetraImage() : base("Image") { } }
	public class GarmetraPixel : BasicGarmetraType { public GarmetraPixel() : base("Pixel") { } }
	public class GarmetraEdgeModel : BasicGarmetraType { public GarmetraEdgeModel() : base("EdgeModel") { } }
	public class GarmetraEdgeModel2 : BasicGarmetraType { public GarmetraEdgeModel2() : base("EdgeModel2") { } }
	public class GarmetraGrayModel : BasicGarmetraType { public GarmetraGrayModel() : base("GrayModel") { } }
	public class GarmetraTextSegmentation : BasicGarmetraType { public GarmetraTextSegmentation() : base("TextSegmentation") { } }
	public class GarmetraOcrModel : BasicGarmetraType { public GarmetraOcrModel() : base("OcrModel") { } }
	public class GarmetraEdgeGoldenTemplate : BasicGarmetraType { public GarmetraEdgeGoldenTemplate() : base("EdgeGoldenTemplate") { } }
	public class GarmetraGrayGoldenTemplate : BasicGarmetraType { public GarmetraGrayGoldenTemplate() : base("GrayGoldenTemplate") { } }
	public class GarmetraCircle2D : BasicGarmetraType { public GarmetraCircle2D() : base("Circle2D") { } }
	public class GarmetraRegion : BasicGarmetraType { public GarmetraRegion() : base("Region") { } }
	public class GarmetraShapeRegion : BasicGarmetraType { public GarmetraShapeRegion() : base("ShapeRegion") { } }
	public class GarmetraRegionArray : BasicGarmetraType { public GarmetraRegionArray() : base("RegionArray") { } }
	public class GarmetraSegment2D : BasicGarmetraType { public GarmetraSegment2D() : base("Segment2D") { } }
	public class GarmetraArc2D : BasicGarmetraType { public GarmetraArc2D() : base("Arc2D") { } }
	public class GarmetraPoint2D : BasicGarmetraType { public GarmetraPoint2D() : base("Point2D") { } }
	public class GarmetraBox : BasicGarmetraType { public GarmetraBox() : base("Box") { } }
	public class GarmetraRectangle2D : BasicGarmetraType { public GarmetraRectangle2D() : base("Rectangle2D") { } }
	public class GarmetraPath : BasicGarmetraType { public GarmetraPath() : base("Path") { } }
	public class GarmetraLine2D : BasicGarmetraType { public GarmetraLine2D() : base("Line2D") { } }
	public class GarmetraLocation : BasicGarmetraType { public GarmetraLocation() : base("Location") { } }
	public class GarmetraCoordinateSystem2D : BasicGarmetraType { public GarmetraCoordinateSystem2D() : base("CoordinateSystem2D") { } }
	public class GarmetraCircleFittingField : BasicGarmetraType { public GarmetraCircleFittingField() : base("CircleFittingField") { } }
	public class GarmetraArcFittingField : BasicGarmetraType { public GarmetraArcFittingField() : base("ArcFittingField") { } }
	public class GarmetraSegmentFittingField : BasicGarmetraType { public GarmetraSegmentFittingField() : base("SegmentFittingField") { } }
	public class GarmetraSegmentScanField : BasicGarmetraType { public GarmetraSegmentScanField() : base("SegmentScanField") { } }
	public class GarmetraPathFittingField : BasicGarmetraType { public GarmetraPathFittingField() : base("PathFittingField") { } }
	public class GarmetraShapeRegionDeprecated : BasicGarmetraType { public GarmetraShapeRegionDeprecated() : base("ShapeRegionDeprecated") { } }
	public class GarmetraMatrix : BasicGarmetraType { public GarmetraMatrix() : base("Matrix") { } }
	public class GarmetraClassifyObjectModelDirectory : BasicGarmetraType { public GarmetraClassifyObjectModelDirectory() : base("ClassifyObjectModelDirectory") { } }
	public class GarmetraDetectAnomalies1ModelDirectory : BasicGarmetraType { public GarmetraDetectAnomalies1ModelDirectory() : base("DetectAnomalies1ModelDirectory") { } }
	public class GarmetraDetectAnomalies2ModelDirectory : BasicGarmetraType { public GarmetraDetectAnomalies2ModelDirectory() : base("DetectAnomalies2ModelDirectory") { } }
	public class GarmetraDetectFeaturesModelDirectory : BasicGarmetraType { public GarmetraDetectFeaturesModelDirectory() : base("DetectFeaturesModelDirectory") { } }
	public class GarmetraSegmentInstancesModelDirectory : BasicGarmetraType { public GarmetraSegmentInstancesModelDirectory() : base("SegmentInstancesModelDirectory") { } }

	/// <summary>
	/// Converter between a BasicGarmetraType wrapper and Garmetra data of its type name. A value
	/// from the program is taken only when it differs from the one held.
	/// </summary>
	public class BasicGarmetraConverter : IGarmetraConverter
	{
		private readonly System.Type wrapperType;
		private readonly string typeName;

		public BasicGarmetraConverter(System.Type wrapperType, string typeName)
		{
			this.wrapperType = wrapperType;
			this.typeName = typeName;
		}

		public System.Type GetConverterType()
		{
			return wrapperType;
		}

		public string GetTypeName()
		{
			return typeName;
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(type.Name == typeName);
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return ConversionModeHelper.FromBool(type.Name == typeName);
		}

		public virtual bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			if (sourceData.TypeName != typeName)
				throw new BadGarmetraConversionException(this, sourceData);
			var wrapper = destinationData as BasicGarmetraType;
			if (wrapper != null && wrapper.GarmetraValue.Equals(sourceData))
				return false;
			wrapper = (BasicGarmetraType)Activator.CreateInstance(wrapperType);
			wrapper.GarmetraValue = sourceData.Clone();
			destinationData = wrapper;
			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			if (destinationData.TypeName != typeName)
				throw new BadGarmetraConversionException(this, destinationData);
			destinationData.AssignFrom(((BasicGarmetraType)sourceData).GarmetraValue);
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			return ((BasicGarmetraType)data).GarmetraValue.Clone();
		}
	}

	/// <summary>
	/// Converter for large values (images, models, regions, paths): every value from the program is
	/// copied into a new wrapper without comparing it to the one held.
	/// </summary>
	public class CopyingGarmetraConverter : BasicGarmetraConverter
	{
		public CopyingGarmetraConverter(System.Type wrapperType, string typeName)
			: base(wrapperType, typeName)
		{
		}

		public override bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			if (sourceData.TypeName != GetTypeName())
				throw new BadGarmetraConversionException(this, sourceData);
			var wrapper = (BasicGarmetraType)Activator.CreateInstance(GetConverterType());
			wrapper.GarmetraValue = sourceData.CloneDepth();
			destinationData = wrapper;
			return true;
		}
	}
}

namespace HMI.ShapeDesigners
{
	using WelreVio.Imaging;

	// Arrays of shapes, edited by the shape array editors.
	public class GarmetraCircle2DArray : BasicGarmetraType { public GarmetraCircle2DArray() : base("Circle2DArray") { } }
	public class GarmetraSegment2DArray : BasicGarmetraType { public GarmetraSegment2DArray() : base("Segment2DArray") { } }
	public class GarmetraArc2DArray : BasicGarmetraType { public GarmetraArc2DArray() : base("Arc2DArray") { } }
	public class GarmetraPoint2DArray : BasicGarmetraType { public GarmetraPoint2DArray() : base("Point2DArray") { } }
	public class GarmetraBoxArray : BasicGarmetraType { public GarmetraBoxArray() : base("BoxArray") { } }
	public class GarmetraRectangle2DArray : BasicGarmetraType { public GarmetraRectangle2DArray() : base("Rectangle2DArray") { } }
	public class GarmetraPathArray : BasicGarmetraType { public GarmetraPathArray() : base("PathArray") { } }
	public class GarmetraLine2DArray : BasicGarmetraType { public GarmetraLine2DArray() : base("Line2DArray") { } }
	public class GarmetraLocationArray : BasicGarmetraType { public GarmetraLocationArray() : base("LocationArray") { } }
	public class GarmetraCircleFittingFieldArray : BasicGarmetraType { public GarmetraCircleFittingFieldArray() : base("CircleFittingFieldArray") { } }
	public class GarmetraArcFittingFieldArray : BasicGarmetraType { public GarmetraArcFittingFieldArray() : base("ArcFittingFieldArray") { } }
	public class GarmetraSegmentFittingFieldArray : BasicGarmetraType { public GarmetraSegmentFittingFieldArray() : base("SegmentFittingFieldArray") { } }
	public class GarmetraPathFittingFieldArray : BasicGarmetraType { public GarmetraPathFittingFieldArray() : base("PathFittingFieldArray") { } }
	public class GarmetraShapeRegionDeprecatedArray : BasicGarmetraType { public GarmetraShapeRegionDeprecatedArray() : base("ShapeRegionDeprecatedArray") { } }
}
