/*
 * Lists the 40 HMI control types this assembly offers: the single-shape editors, their array
 * editors, the model and template editors, then a color picker and a matrix editor. A fresh list
 * is built on each call and returned as a new array, in the order the types were added.
 */
using WelreVio.Imaging.ShapeEditors;
using System;
using System.Collections.Generic;

namespace HMI.ShapeDesigners
{
	/// <summary>
	/// Provides HMI Controls from assembly.
	/// </summary>
	public class HmiControlsProvider : IUserHMIControlsProvider
	{
		#region IUserHMIControlsProvider Members

		#pragma warning disable 1591 //disable warning not commented code
		public Type[] GetCustomControlTypes()
		{
			List<Type> types = new List<Type>();

			// The single-shape editors come first, in the same relative order as their array
			// editors below. Region, ShapeRegion and SegmentScanField have no array editor in this
			// list.
			types.Add(typeof(Circle2DEditor));
			types.Add(typeof(RegionEditor));
			types.Add(typeof(ShapeRegionEditor));
			types.Add(typeof(Segment2DEditor));
			types.Add(typeof(Arc2DEditor));
			types.Add(typeof(Point2DEditor));
			types.Add(typeof(BoxEditor));
			types.Add(typeof(Rectangle2DEditor));
			types.Add(typeof(PathEditor));
			types.Add(typeof(Line2DEditor));
			types.Add(typeof(LocationEditor));
			types.Add(typeof(CircleFittingFieldEditor));
			types.Add(typeof(ArcFittingFieldEditor));
			types.Add(typeof(SegmentFittingFieldEditor));
			types.Add(typeof(SegmentScanFieldEditor));
			types.Add(typeof(PathFittingFieldEditor));
			types.Add(typeof(ShapeRegionDeprecatedEditor));
			types.Add(typeof(Circle2DArrayEditor));
			types.Add(typeof(Segment2DArrayEditor));
			types.Add(typeof(Arc2DArrayEditor));
			types.Add(typeof(Point2DArrayEditor));
			types.Add(typeof(BoxArrayEditor));
			types.Add(typeof(Rectangle2DArrayEditor));
			types.Add(typeof(PathArrayEditor));
			types.Add(typeof(Line2DArrayEditor));
			types.Add(typeof(LocationArrayEditor));
			types.Add(typeof(CircleFittingFieldArrayEditor));
			types.Add(typeof(ArcFittingFieldArrayEditor));
			types.Add(typeof(SegmentFittingFieldArrayEditor));
			types.Add(typeof(PathFittingFieldArrayEditor));
			types.Add(typeof(ShapeRegionDeprecatedArrayEditor));
			// A new editor class must be added here to be returned, along with a converter in
			// GeometricShapesProvidier for any type name its ports declare.
			types.Add(typeof(EdgeModelEditor));
            types.Add(typeof(EdgeModel2Editor));
            types.Add(typeof(GrayModelEditor));
			types.Add(typeof(TextSegmentationEditor));
			types.Add(typeof(OcrModelEditor));
			types.Add(typeof(GoldenTemplateEdgesEditor));
			types.Add(typeof(GoldenTemplateIntensityEditor));
			types.Add(typeof(ColorPicker));
			types.Add(typeof(MatrixEditor));
			return types.ToArray();
		}
		#pragma warning restore 1591
		#endregion
	}
}
