/*
 * Turns serialized data into Garmetra value types such as data-matrix parameters, anomaly and
 * feature model ids, drawing styles, thresholds, edges, templates, edge models and scan
 * parameters. Most types get overloads for three sources (a raw IntPtr, a byte[] and a Data
 * object), each in a single-value form and a list form. IntPtr overloads wrap the pointer in a
 * BinaryReader and pass it to a Module1 Read method. The byte[] and Data overloads pass the input
 * and the deepCopy flag straight to a Module1 conversion method. The methods keep no state of
 * their own, so calls don't depend on each other or on their order.
 */
namespace BravaRex.Garmetra
{
    using global::Garmetra;
	using System;
	using System.Collections;
	using System.Collections.Generic;
    
	public partial class Convert
	{
		/// <summary>
		/// Reads one DataMatrixCodeParams from unmanaged memory. Because the reader is given no
		/// real length, the pointer must stay valid and point at complete serialized data for the
		/// whole read.
		/// </summary>
		public static DataMatrixCodeParams ToDataMatrixCodeParams(IntPtr data, bool deepCopy)
		{
			// An IntPtr carries no length, so Int32.MaxValue is passed as the reader's size bound;
			// the serialized data itself has to mark where it ends. deepCopy picks BinaryMode.External
			// when true and BinaryMode.Internal when false. Every IntPtr overload below
			// builds its reader the same way.
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDataMatrixCodeParams(reader);
		}
        
		/// <summary>
		/// No reader is built on this path. The array and deepCopy go unchanged to
		/// Module1.ConvertDataToMatrixCodeParams, which gets the array with its real length rather
		/// than the Int32.MaxValue bound the pointer overloads use.
		/// </summary>
		public static DataMatrixCodeParams ToDataMatrixCodeParams(byte[] data, bool deepCopy)
		{
			return global::Module1.ConvertDataToMatrixCodeParams(data, deepCopy);
		}
        
		/// <summary>
		/// The byte[] and Data overloads share one Module1 method name. C# picks the matching
		/// Module1 overload from the static type of the argument, so a Data argument reaches the
		/// Data version.
		/// </summary>
		public static DataMatrixCodeParams ToDataMatrixCodeParams(Data data, bool deepCopy)
		{
			return global::Module1.ConvertDataToMatrixCodeParams(data, deepCopy);
		}
        
		/// <summary>
		/// List forms return void, so results reach the caller only through the collection passed
		/// in. The caller must create that collection before the call and keep a reference to it.
		/// </summary>
		public static void ToDataMatrixCodeParamsList(Data data, bool deepCopy, IList<DataMatrixCodeParams> collection)
		{
			global::Module1.FillMatrixCodeParamsList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// Uses the same reader settings as the single-value pointer overload but calls the list
		/// reader. With Int32.MaxValue as the bound, the serialized data alone decides how many
		/// items are read.
		/// </summary>
		public static void ToDataMatrixCodeParamsList(IntPtr data, bool deepCopy, IList<DataMatrixCodeParams> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDataMatrixCodeParamsList(reader, collection);
		}
        
		/// <summary>
		/// Calls the same FillMatrixCodeParamsList as the Data list form; only the argument type
		/// differs, and overload resolution picks the byte[] version.
		/// </summary>
		public static void ToDataMatrixCodeParamsList(byte[] data, bool deepCopy, IList<DataMatrixCodeParams> collection)
		{
			global::Module1.FillMatrixCodeParamsList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// DataMatrixDetectionParams follows the same three-source pattern.
		/// ToDataMatrixDetectionParams(ptr, true) reads through a BinaryMode.External reader, and
		/// ToDataMatrixDetectionParams(ptr, false) reads through a BinaryMode.Internal one.
		/// </summary>
		public static DataMatrixDetectionParams ToDataMatrixDetectionParams(IntPtr data, bool deepCopy)
		{
			// The using statement disposes the reader after the Read call's value is taken, and
			// also when that call throws. The reader never outlives this method.
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDataMatrixDetectionParams(reader);
		}
        
		public static DataMatrixDetectionParams ToDataMatrixDetectionParams(byte[] data, bool deepCopy)
		{
			return global::Module1.ConvertDataToDetectionParams(data, deepCopy);
		}
        
		public static DataMatrixDetectionParams ToDataMatrixDetectionParams(Data data, bool deepCopy)
		{
			return global::Module1.ConvertDataToDetectionParams(data, deepCopy);
		}
        
		/// <summary>
		/// Detection-parameter lists from a Data object go to FillDetectionParamsList. The byte[]
		/// list form below uses the same method name.
		/// </summary>
		public static void ToDataMatrixDetectionParamsList(Data data, bool deepCopy, IList<DataMatrixDetectionParams> collection)
		{
			global::Module1.FillDetectionParamsList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// The pointer list form differs from the single-value one only in calling
		/// ReadDataMatrixDetectionParamsList with the caller's collection.
		/// </summary>
		public static void ToDataMatrixDetectionParamsList(IntPtr data, bool deepCopy, IList<DataMatrixDetectionParams> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDataMatrixDetectionParamsList(reader, collection);
		}
        
		public static void ToDataMatrixDetectionParamsList(byte[] data, bool deepCopy, IList<DataMatrixDetectionParams> collection)
		{
			global::Module1.FillDetectionParamsList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// Reads a DetectAnomalies1ModelId from memory through ReadDetectAnomalies1ModelId, using
		/// the same mode choice: deepCopy true gives External, false gives Internal.
		/// </summary>
		public static DetectAnomalies1ModelId ToDetectAnomalies1ModelId(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDetectAnomalies1ModelId(reader);
		}
        
		/// <summary>
		/// The byte[] and Data overloads use DataToDetectAnomalies1ModelId, a different Module1
		/// method from the one the pointer overload reads with. A change to one source path doesn't
		/// carry over to the others.
		/// </summary>
		public static DetectAnomalies1ModelId ToDetectAnomalies1ModelId(byte[] data, bool deepCopy)
		{
			return global::Module1.DataToDetectAnomalies1ModelId(data, deepCopy);
		}
        
		public static DetectAnomalies1ModelId ToDetectAnomalies1ModelId(Data data, bool deepCopy)
		{
			return global::Module1.DataToDetectAnomalies1ModelId(data, deepCopy);
		}
        
		/// <summary>
		/// Model-id lists from Data or byte[] go through FillDetectAnomalies1ModelIds. The pointer
		/// list form uses ReadDetectAnomalies1ModelIdList instead.
		/// </summary>
		public static void ToDetectAnomalies1ModelIdList(Data data, bool deepCopy, IList<DetectAnomalies1ModelId> collection)
		{
			global::Module1.FillDetectAnomalies1ModelIds(data, deepCopy, collection);
		}
        
		/// <summary>
		/// The pointer must remain valid until the list read returns, since the reader is bounded
		/// only by Int32.MaxValue.
		/// </summary>
		public static void ToDetectAnomalies1ModelIdList(IntPtr data, bool deepCopy, IList<DetectAnomalies1ModelId> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDetectAnomalies1ModelIdList(reader, collection);
		}
        
		public static void ToDetectAnomalies1ModelIdList(byte[] data, bool deepCopy, IList<DetectAnomalies1ModelId> collection)
		{
			global::Module1.FillDetectAnomalies1ModelIds(data, deepCopy, collection);
		}
        
		/// <summary>
		/// The DetectAnomalies2ModelId overloads parallel the DetectAnomalies1 ones but call their
		/// own Module1 methods. Nothing in these wrappers checks which kind of id the input holds.
		/// </summary>
		public static DetectAnomalies2ModelId ToDetectAnomalies2ModelId(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDetectAnomalies2ModelId(reader);
		}
        
		public static DetectAnomalies2ModelId ToDetectAnomalies2ModelId(byte[] data, bool deepCopy)
		{
			return global::Module1.DataToDetectAnomalies2ModelId(data, deepCopy);
		}
        
		public static DetectAnomalies2ModelId ToDetectAnomalies2ModelId(Data data, bool deepCopy)
		{
			return global::Module1.DataToDetectAnomalies2ModelId(data, deepCopy);
		}
        
		/// <summary>
		/// DetectAnomalies2 lists from Data go to FillDetectAnomalies2ModelIds, the same method the
		/// byte[] list form calls.
		/// </summary>
		public static void ToDetectAnomalies2ModelIdList(Data data, bool deepCopy, IList<DetectAnomalies2ModelId> collection)
		{
			global::Module1.FillDetectAnomalies2ModelIds(data, deepCopy, collection);
		}
        
		public static void ToDetectAnomalies2ModelIdList(IntPtr data, bool deepCopy, IList<DetectAnomalies2ModelId> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDetectAnomalies2ModelIdList(reader, collection);
		}
        
		public static void ToDetectAnomalies2ModelIdList(byte[] data, bool deepCopy, IList<DetectAnomalies2ModelId> collection)
		{
			global::Module1.FillDetectAnomalies2ModelIds(data, deepCopy, collection);
		}
        
		/// <summary>
		/// DetectFeaturesModelId uses ReadDetectFeaturesModelId for pointers,
		/// DataToDetectFeaturesModelId for single values from arrays or Data, and
		/// FillDetectFeaturesModelIds for lists.
		/// </summary>
		public static DetectFeaturesModelId ToDetectFeaturesModelId(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDetectFeaturesModelId(reader);
		}
        
		public static DetectFeaturesModelId ToDetectFeaturesModelId(byte[] data, bool deepCopy)
		{
			return global::Module1.DataToDetectFeaturesModelId(data, deepCopy);
		}
        
		public static DetectFeaturesModelId ToDetectFeaturesModelId(Data data, bool deepCopy)
		{
			return global::Module1.DataToDetectFeaturesModelId(data, deepCopy);
		}
        
		public static void ToDetectFeaturesModelIdList(Data data, bool deepCopy, IList<DetectFeaturesModelId> collection)
		{
			global::Module1.FillDetectFeaturesModelIds(data, deepCopy, collection);
		}
        
		/// <summary>
		/// Same reader construction as every pointer overload; only the Module1 list reader
		/// changes.
		/// </summary>
		public static void ToDetectFeaturesModelIdList(IntPtr data, bool deepCopy, IList<DetectFeaturesModelId> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDetectFeaturesModelIdList(reader, collection);
		}
        
		public static void ToDetectFeaturesModelIdList(byte[] data, bool deepCopy, IList<DetectFeaturesModelId> collection)
		{
			global::Module1.FillDetectFeaturesModelIds(data, deepCopy, collection);
		}
        
		/// <summary>
		/// DrawingStyle keeps the three-source layout. Pointer input reads through
		/// ReadDrawingStyle, while byte[] and Data go through DataToDrawingStyle.
		/// </summary>
		public static DrawingStyle ToDrawingStyle(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDrawingStyle(reader);
		}
        
		public static DrawingStyle ToDrawingStyle(byte[] data, bool deepCopy)
		{
			return global::Module1.DataToDrawingStyle(data, deepCopy);
		}
        
		public static DrawingStyle ToDrawingStyle(Data data, bool deepCopy)
		{
			return global::Module1.DataToDrawingStyle(data, deepCopy);
		}
        
		/// <summary>
		/// The Data and byte[] list forms both call FillDrawingStyles with the caller's collection
		/// and the deepCopy flag unchanged.
		/// </summary>
		public static void ToDrawingStyleList(Data data, bool deepCopy, IList<DrawingStyle> collection)
		{
			global::Module1.FillDrawingStyles(data, deepCopy, collection);
		}
        
		public static void ToDrawingStyleList(IntPtr data, bool deepCopy, IList<DrawingStyle> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDrawingStyleList(reader, collection);
		}
        
		public static void ToDrawingStyleList(byte[] data, bool deepCopy, IList<DrawingStyle> collection)
		{
			global::Module1.FillDrawingStyles(data, deepCopy, collection);
		}
        
		/// <summary>
		/// For DynamicThresholdParams, the array and Data paths go through
		/// DeserializeDynamicThresholdParams rather than a Data-prefixed method name.
		/// </summary>
		public static DynamicThresholdParams ToDynamicThresholdParams(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadDynamicThresholdParams(reader);
		}
        
		public static DynamicThresholdParams ToDynamicThresholdParams(byte[] data, bool deepCopy)
		{
			return global::Module1.DeserializeDynamicThresholdParams(data, deepCopy);
		}
        
		public static DynamicThresholdParams ToDynamicThresholdParams(Data data, bool deepCopy)
		{
			return global::Module1.DeserializeDynamicThresholdParams(data, deepCopy);
		}
        
		/// <summary>
		/// Threshold lists from Data or byte[] go to FillDynamicThresholdParamsList, and pointer
		/// lists go to ReadDynamicThresholdParamsList.
		/// </summary>
		public static void ToDynamicThresholdParamsList(Data data, bool deepCopy, IList<DynamicThresholdParams> collection)
		{
			global::Module1.FillDynamicThresholdParamsList(data, deepCopy, collection);
		}
        
		public static void ToDynamicThresholdParamsList(IntPtr data, bool deepCopy, IList<DynamicThresholdParams> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadDynamicThresholdParamsList(reader, collection);
		}
        
		public static void ToDynamicThresholdParamsList(byte[] data, bool deepCopy, IList<DynamicThresholdParams> collection)
		{
			global::Module1.FillDynamicThresholdParamsList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// Edge1D reads single values with ReadEdge1D from a pointer and with DeserializeEdge1D
		/// from an array or Data.
		/// </summary>
		public static Edge1D ToEdge1D(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadEdge1D(reader);
		}
        
		public static Edge1D ToEdge1D(byte[] data, bool deepCopy)
		{
			return global::Module1.DeserializeEdge1D(data, deepCopy);
		}
        
		public static Edge1D ToEdge1D(Data data, bool deepCopy)
		{
			return global::Module1.DeserializeEdge1D(data, deepCopy);
		}
        
		/// <summary>
		/// Edge1D lists from Data or byte[] go to FillEdge1DList. Results arrive only through the
		/// collection argument.
		/// </summary>
		public static void ToEdge1DList(Data data, bool deepCopy, IList<Edge1D> collection)
		{
			global::Module1.FillEdge1DList(data, deepCopy, collection);
		}
        
		public static void ToEdge1DList(IntPtr data, bool deepCopy, IList<Edge1D> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadEdge1DList(reader, collection);
		}
        
		public static void ToEdge1DList(byte[] data, bool deepCopy, IList<Edge1D> collection)
		{
			global::Module1.FillEdge1DList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// EdgeGoldenTemplate follows the same layout: ReadEdgeGoldenTemplate for pointers and
		/// DeserializeEdgeGoldenTemplate for arrays and Data.
		/// </summary>
		public static EdgeGoldenTemplate ToEdgeGoldenTemplate(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadEdgeGoldenTemplate(reader);
		}
        
		public static EdgeGoldenTemplate ToEdgeGoldenTemplate(byte[] data, bool deepCopy)
		{
			return global::Module1.DeserializeEdgeGoldenTemplate(data, deepCopy);
		}
        
		public static EdgeGoldenTemplate ToEdgeGoldenTemplate(Data data, bool deepCopy)
		{
			return global::Module1.DeserializeEdgeGoldenTemplate(data, deepCopy);
		}
        
		/// <summary>
		/// Template lists use FillEdgeGoldenTemplateList, with overload resolution choosing between
		/// its Data and byte[] versions.
		/// </summary>
		public static void ToEdgeGoldenTemplateList(Data data, bool deepCopy, IList<EdgeGoldenTemplate> collection)
		{
			global::Module1.FillEdgeGoldenTemplateList(data, deepCopy, collection);
		}
        
		public static void ToEdgeGoldenTemplateList(IntPtr data, bool deepCopy, IList<EdgeGoldenTemplate> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadEdgeGoldenTemplateList(reader, collection);
		}
        
		public static void ToEdgeGoldenTemplateList(byte[] data, bool deepCopy, IList<EdgeGoldenTemplate> collection)
		{
			global::Module1.FillEdgeGoldenTemplateList(data, deepCopy, collection);
		}
        
		/// <summary>
		/// The EdgeModel array and Data overloads call DeserializeModel, and its list forms call
		/// DeserializeModelsInto. These Module1 names don't contain the type name, so keep this
		/// pairing in mind when editing.
		/// </summary>
		public static EdgeModel ToEdgeModel(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadEdgeModel(reader);
		}
        
		public static EdgeModel ToEdgeModel(byte[] data, bool deepCopy)
		{
			return global::Module1.DeserializeModel(data, deepCopy);
		}
        
		public static EdgeModel ToEdgeModel(Data data, bool deepCopy)
		{
			return global::Module1.DeserializeModel(data, deepCopy);
		}
        
		/// <summary>
		/// Passes the caller's collection to DeserializeModelsInto, and the same method name serves
		/// the byte[] list form.
		/// </summary>
		public static void ToEdgeModelList(Data data, bool deepCopy, IList<EdgeModel> collection)
		{
			global::Module1.DeserializeModelsInto(data, deepCopy, collection);
		}
        
		public static void ToEdgeModelList(IntPtr data, bool deepCopy, IList<EdgeModel> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadEdgeModelList(reader, collection);
		}
        
		public static void ToEdgeModelList(byte[] data, bool deepCopy, IList<EdgeModel> collection)
		{
			global::Module1.DeserializeModelsInto(data, deepCopy, collection);
		}
        
		/// <summary>
		/// EdgeModel2 uses DeserializeModel2 and DeserializeModels2Into. The 2 suffix is all that
		/// separates them from the EdgeModel converters, so swapping them would route data through
		/// the other type's conversion.
		/// </summary>
		public static EdgeModel2 ToEdgeModel2(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadEdgeModel2(reader);
		}
        
		public static EdgeModel2 ToEdgeModel2(byte[] data, bool deepCopy)
		{
			return global::Module1.DeserializeModel2(data, deepCopy);
		}
        
		public static EdgeModel2 ToEdgeModel2(Data data, bool deepCopy)
		{
			return global::Module1.DeserializeModel2(data, deepCopy);
		}
        
		/// <summary>
		/// EdgeModel2 lists from Data go to DeserializeModels2Into, and the pointer list form uses
		/// ReadEdgeModel2List.
		/// </summary>
		public static void ToEdgeModel2List(Data data, bool deepCopy, IList<EdgeModel2> collection)
		{
			global::Module1.DeserializeModels2Into(data, deepCopy, collection);
		}
        
		public static void ToEdgeModel2List(IntPtr data, bool deepCopy, IList<EdgeModel2> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				global::Module1.ReadEdgeModel2List(reader, collection);
		}
        
		public static void ToEdgeModel2List(byte[] data, bool deepCopy, IList<EdgeModel2> collection)
		{
			global::Module1.DeserializeModels2Into(data, deepCopy, collection);
		}
        
		/// <summary>
		/// EdgeScanParams reads from pointers with ReadEdgeScanParams and converts arrays and Data
		/// with DeserializeScanParams, under the same deepCopy-to-mode mapping.
		/// </summary>
		public static EdgeScanParams ToEdgeScanParams(IntPtr data, bool deepCopy)
		{
			using (BinaryReader reader = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
				return global::Module1.ReadEdgeScanParams(reader);
		}
        
		public static EdgeScanParams ToEdgeScanParams(byte[] data, bool deepCopy)
		{
			return global::Module1.DeserializeScanParams(data, deepCopy);
		}
        
		public static EdgeScanParams ToEdgeScanParams(Data data, bool deepCopy)
		{
			return global::Module1.DeserializeScanParams(data, deepCopy);
		}
        
		/// <summary>
		/// EdgeScanParams lists from Data go to DeserializeScanParamsInto, which receives the
		/// caller's collection and the deepCopy flag unchanged.
		/// </summary>
		public static void ToEdgeScanParamsList(Data data, bool deepCopy, IList<EdgeScanParams> collection)
		{
			global::Module1.DeserializeScanParamsInto(data, deepCopy, collection);
		}
    }
}
