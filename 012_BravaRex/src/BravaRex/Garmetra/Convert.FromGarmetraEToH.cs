using Garmetra;
using System;
using System.Collections.Generic;

namespace BravaRex.Garmetra
{
    public partial class Convert
    {
		#region Conversion and Deep Copy methods for EdgeScanParams

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEdgeScanParamsList(IntPtr data, bool deepCopy, IList<EdgeScanParams> collection)
		{
			// A raw pointer carries no length, so the largest int is passed as the reader's limit.
			// Reads are bounded only by what the serialized list itself describes, so the caller
			// must pass a pointer to a complete serialized block. The flag picks the reader mode:
			// true reads in Copy mode and false in View mode. The using block disposes the reader
			// as soon as the list has been read into the caller's collection.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadEdgeScanParamsList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEdgeScanParamsList(byte[] data, bool deepCopy, IList<EdgeScanParams> collection)
		{
			// The byte array path hands both the buffer and the copy flag to Module1 unchanged.
			// Here the array's own length is available, unlike the pointer overload above.
			Module1.DeserializeScanParamsInto(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for EdgeScanParams3D

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static EdgeScanParams3D ToEdgeScanParams3D(IntPtr data, bool deepCopy)
		{
			// Same pattern as the list overload: Copy mode when deepCopy is true, View mode
			// otherwise, with int.MaxValue as the limit because a pointer has no known size. The
			// value is returned from inside the using block, so the reader is disposed only after
			// ReadEdgeScanParams3D has finished.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadEdgeScanParams3D(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static EdgeScanParams3D ToEdgeScanParams3D(byte[] data, bool deepCopy)
		{
			// The byte array and Data overloads both call DeserializeScanParams3D2, so both
			// sources go through one code path. A change to either signature needs both kept in
			// step.
			return Module1.DeserializeScanParams3D2(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static EdgeScanParams3D ToEdgeScanParams3D(Data data, bool deepCopy)
		{
			return Module1.DeserializeScanParams3D2(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEdgeScanParams3DList(Data data, bool deepCopy, IList<EdgeScanParams3D> collection)
		{
			// Results are written into the collection the caller supplies, not returned. The
			// caller owns that list and must pass one that can be added to.
			Module1.DeserializeScanParams3DInto(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEdgeScanParams3DList(IntPtr data, bool deepCopy, IList<EdgeScanParams3D> collection)
		{
			// The pointer list overload reads through ReadEdgeScanParams3DList on a reader, while
			// the Data and byte array list overloads go through DeserializeScanParams3DInto.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadEdgeScanParams3DList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEdgeScanParams3DList(byte[] data, bool deepCopy, IList<EdgeScanParams3D> collection)
		{
			Module1.DeserializeScanParams3DInto(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for Ellipse2D

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Ellipse2D ToEllipse2D(IntPtr data, bool deepCopy)
		{
			// Every pointer overload in this class repeats this one line: open a reader on the
			// address, choose Copy or View from deepCopy, read one value or a list, then dispose
			// the reader. Keeping the mode choice identical across types keeps the meaning of
			// deepCopy the same for every caller.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadEllipse2D(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Ellipse2D ToEllipse2D(byte[] data, bool deepCopy)
		{
			// Single values from a byte array or a Data object share one Module1 entry point per
			// type. Only the pointer overload builds its own reader here.
			return Module1.DataToEllipse2D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Ellipse2D ToEllipse2D(Data data, bool deepCopy)
		{
			return Module1.DataToEllipse2D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEllipse2DList(Data data, bool deepCopy, IList<Ellipse2D> collection)
		{
			// List conversions append into the given collection through Module1. Whether earlier
			// items in the collection are kept is decided there, not here.
			Module1.DataToEllipse2DList(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEllipse2DList(IntPtr data, bool deepCopy, IList<Ellipse2D> collection)
		{
			// The list reader is given the same unbounded limit. The number of items comes from
			// the serialized data, not from the caller.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadEllipse2DList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToEllipse2DList(byte[] data, bool deepCopy, IList<Ellipse2D> collection)
		{
			Module1.DataToEllipse2DList(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for Extremum1D

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Extremum1D ToExtremum1D(IntPtr data, bool deepCopy)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadExtremum1D(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Extremum1D ToExtremum1D(byte[] data, bool deepCopy)
		{
			return Module1.DataToExtremum1D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Extremum1D ToExtremum1D(Data data, bool deepCopy)
		{
			return Module1.DataToExtremum1D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToExtremum1DList(Data data, bool deepCopy, IList<Extremum1D> collection)
		{
			Module1.DataToExtremum1DList(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToExtremum1DList(IntPtr data, bool deepCopy, IList<Extremum1D> collection)
		{
			// Copy mode when deepCopy is true, View mode when false. The reader is released when
			// the using block exits, after every item has been read.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadExtremum1DList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToExtremum1DList(byte[] data, bool deepCopy, IList<Extremum1D> collection)
		{
			Module1.DataToExtremum1DList(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for Extremum2D

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Extremum2D ToExtremum2D(IntPtr data, bool deepCopy)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadExtremum2D(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Extremum2D ToExtremum2D(byte[] data, bool deepCopy)
		{
			return Module1.DataToExtremum2D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Extremum2D ToExtremum2D(Data data, bool deepCopy)
		{
			return Module1.DataToExtremum2D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToExtremum2DList(Data data, bool deepCopy, IList<Extremum2D> collection)
		{
			Module1.DataToExtremum2DList(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToExtremum2DList(IntPtr data, bool deepCopy, IList<Extremum2D> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadExtremum2DList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToExtremum2DList(byte[] data, bool deepCopy, IList<Extremum2D> collection)
		{
			Module1.DataToExtremum2DList(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for FeatureClass

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static FeatureClass ToFeatureClass(IntPtr data, bool deepCopy)
		{
			// The reader is disposed on return. Any value built in View mode was read while the
			// pointer was still being accessed through this reader.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadFeatureClass(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static FeatureClass ToFeatureClass(byte[] data, bool deepCopy)
		{
			return Module1.DataToFeatureClass(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static FeatureClass ToFeatureClass(Data data, bool deepCopy)
		{
			return Module1.DataToFeatureClass(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToFeatureClassList(Data data, bool deepCopy, IList<FeatureClass> collection)
		{
			// The Data and byte array list overloads both call FillFeatureClasses, so changing how
			// one source fills the collection changes the other as well.
			Module1.FillFeatureClasses(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToFeatureClassList(IntPtr data, bool deepCopy, IList<FeatureClass> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadFeatureClassList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToFeatureClassList(byte[] data, bool deepCopy, IList<FeatureClass> collection)
		{
			Module1.FillFeatureClasses(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for Gap1D

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Gap1D ToGap1D(IntPtr data, bool deepCopy)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadGap1D(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Gap1D ToGap1D(byte[] data, bool deepCopy)
		{
			return Module1.DataToGap1D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Gap1D ToGap1D(Data data, bool deepCopy)
		{
			return Module1.DataToGap1D(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGap1DList(Data data, bool deepCopy, IList<Gap1D> collection)
		{
			// The Data and byte array list overloads both call FillGap1Ds.
			Module1.FillGap1Ds(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGap1DList(IntPtr data, bool deepCopy, IList<Gap1D> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadGap1DList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGap1DList(byte[] data, bool deepCopy, IList<Gap1D> collection)
		{
			Module1.FillGap1Ds(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for GoldenTemplate2Model

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoldenTemplate2Model ToGoldenTemplate2Model(IntPtr data, bool deepCopy)
		{
			// Templates and models are read like every other type. The pointer must address the
			// whole serialized value, since int.MaxValue is passed in place of a real size.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadGoldenTemplate2Model(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoldenTemplate2Model ToGoldenTemplate2Model(byte[] data, bool deepCopy)
		{
			return Module1.DataToGoldenTemplate2Model(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoldenTemplate2Model ToGoldenTemplate2Model(Data data, bool deepCopy)
		{
			return Module1.DataToGoldenTemplate2Model(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoldenTemplate2ModelList(Data data, bool deepCopy, IList<GoldenTemplate2Model> collection)
		{
			// The Data and byte array list overloads both call FillGoldenTemplate2Models.
			Module1.FillGoldenTemplate2Models(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoldenTemplate2ModelList(IntPtr data, bool deepCopy, IList<GoldenTemplate2Model> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadGoldenTemplate2ModelList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoldenTemplate2ModelList(byte[] data, bool deepCopy, IList<GoldenTemplate2Model> collection)
		{
			Module1.FillGoldenTemplate2Models(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for GoPointPlot

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoPointPlot ToGoPointPlot(IntPtr data, bool deepCopy)
		{
			// Point plots use the same Copy or View choice driven by deepCopy.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadGoPointPlot(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoPointPlot ToGoPointPlot(byte[] data, bool deepCopy)
		{
			return Module1.DataToGoPointPlot(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoPointPlot ToGoPointPlot(Data data, bool deepCopy)
		{
			return Module1.DataToGoPointPlot(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoPointPlotList(Data data, bool deepCopy, IList<GoPointPlot> collection)
		{
			// The Data and byte array list overloads both call FillGoPointPlots.
			Module1.FillGoPointPlots(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoPointPlotList(IntPtr data, bool deepCopy, IList<GoPointPlot> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadGoPointPlotList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoPointPlotList(byte[] data, bool deepCopy, IList<GoPointPlot> collection)
		{
			Module1.FillGoPointPlots(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for GoProfile

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoProfile ToGoProfile(IntPtr data, bool deepCopy)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadGoProfile(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoProfile ToGoProfile(byte[] data, bool deepCopy)
		{
			// GoProfile from a byte array is handled by DataToProfile2, which the Data overload
			// also uses.
			return Module1.DataToProfile2(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GoProfile ToGoProfile(Data data, bool deepCopy)
		{
			return Module1.DataToProfile2(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoProfileList(Data data, bool deepCopy, IList<GoProfile> collection)
		{
			// The Data and byte array list overloads both call DataToProfileList.
			Module1.DataToProfileList(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoProfileList(IntPtr data, bool deepCopy, IList<GoProfile> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadGoProfileList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGoProfileList(byte[] data, bool deepCopy, IList<GoProfile> collection)
		{
			Module1.DataToProfileList(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for GrayGoldenTemplate

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GrayGoldenTemplate ToGrayGoldenTemplate(IntPtr data, bool deepCopy)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadGrayGoldenTemplate(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GrayGoldenTemplate ToGrayGoldenTemplate(byte[] data, bool deepCopy)
		{
			// GrayGoldenTemplate from a byte array or a Data object is handled by DataToTemplate.
			return Module1.DataToTemplate(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GrayGoldenTemplate ToGrayGoldenTemplate(Data data, bool deepCopy)
		{
			return Module1.DataToTemplate(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGrayGoldenTemplateList(Data data, bool deepCopy, IList<GrayGoldenTemplate> collection)
		{
			// The Data and byte array list overloads both call DataToTemplateList.
			Module1.DataToTemplateList(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGrayGoldenTemplateList(IntPtr data, bool deepCopy, IList<GrayGoldenTemplate> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadGrayGoldenTemplateList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGrayGoldenTemplateList(byte[] data, bool deepCopy, IList<GrayGoldenTemplate> collection)
		{
			Module1.DataToTemplateList(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for GrayModel

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GrayModel ToGrayModel(IntPtr data, bool deepCopy)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadGrayModel(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GrayModel ToGrayModel(byte[] data, bool deepCopy)
		{
			// GrayModel from a byte array or a Data object is handled by DataToModel.
			return Module1.DataToModel(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static GrayModel ToGrayModel(Data data, bool deepCopy)
		{
			return Module1.DataToModel(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGrayModelList(Data data, bool deepCopy, IList<GrayModel> collection)
		{
			// The Data and byte array list overloads both call DataToModelList.
			Module1.DataToModelList(data, deepCopy, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGrayModelList(IntPtr data, bool deepCopy, IList<GrayModel> collection)
		{
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) Module1.ReadGrayModelList(ms, collection);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToGrayModelList(byte[] data, bool deepCopy, IList<GrayModel> collection)
		{
			Module1.DataToModelList(data, deepCopy, collection);
		}
		#endregion

		#region Conversion and Deep Copy methods for Hash

		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Hash ToHash(IntPtr data, bool deepCopy)
		{
			// A hash is read from a pointer like any other single value. The Copy or View mode
			// still follows deepCopy.
			using (var ms = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) return Module1.ReadHash(ms);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Hash ToHash(byte[] data, bool deepCopy)
		{
			return Module1.DataToHash(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static Hash ToHash(Data data, bool deepCopy)
		{
			return Module1.DataToHash(data, deepCopy);
		}
		/// <summary>
		/// Deep copies memory to local instance.
		/// </summary>
		public static void ToHashList(Data data, bool deepCopy, IList<Hash> collection)
		{
			// Hash lists are filled from a Data object through CopyDataIntoHashes into the
			// caller's collection.
			Module1.CopyDataIntoHashes(data, deepCopy, collection);
		}
        #endregion
	}
}
