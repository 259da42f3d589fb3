/*
 * Turns serialized Garmetra values into managed objects for twelve types, from LabeledPoint2D
 * through Matrix, each with six static overloads on the partial Convert class. Each type has a
 * single-value form and a list form, and each form accepts a native pointer, a byte array or a
 * Data value. The pointer overloads run the read themselves. They open a BinaryReader over the
 * address, choose BinaryMode.External when deepCopy is true and BinaryMode.Internal when it is
 * false, pass the reader to the matching Module1 Read method, and dispose the reader in a finally
 * block. The byte-array and Data overloads pass the input and the flag straight to one Module1
 * method name per type and shape. List forms return nothing and put their results into the
 * collection the caller supplies.
 */
using System;
using Garmetra;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace BravaRex.Garmetra
{
	public partial class Convert
	{
		/// <summary>
		/// Builds a reader over native memory at the given address and parses one LabeledPoint2D
		/// from it. When deepCopy is true the reader is created in BinaryMode.External, otherwise in
		/// BinaryMode.Internal, so a caller passing false should keep the memory alive and unchanged
		/// for as long as the result is used.
		/// </summary>
		public static LabeledPoint2D ToLabeledPoint2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The reader exists only for this call. Every pointer overload in the class passes the
			// same third argument, int.MaxValue, so the reader setup is identical across all of
			// them.
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			// The try/finally disposes the reader whether ReadLabeledPoint2D returns normally or
			// throws, and an exception from the parse still propagates to the caller.
			try
			{
				return Module1.ReadLabeledPoint2D(Binary);
			}
			finally
			{
				// The return value in the try block is evaluated before the finally runs, so the
				// parsed object is complete before the reader is disposed.
				Binary.Dispose();
			}
		}
		/// <summary>
		/// Byte-array input skips the reader setup used by the pointer overload.
		/// ConvertDataToLabeledPoint2D receives the array and the deepCopy flag as given, and how
		/// that method applies the flag is decided there.
		/// </summary>
		public static LabeledPoint2D ToLabeledPoint2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToLabeledPoint2D(data, deepCopy);
		}
		/// <summary>
		/// This calls the same Module1 name as the byte-array overload. The compiler picks the Data
		/// overload by argument type, so both non-pointer inputs go through one converter family.
		/// </summary>
		public static LabeledPoint2D ToLabeledPoint2D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToLabeledPoint2D(data, deepCopy);
		}
		/// <summary>
		/// Results go into the collection argument rather than a return value, so the caller must
		/// create the list before calling.
		/// </summary>
		public static void ToLabeledPoint2DList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LabeledPoint2D> collection)
		{
			Module1.ConvertDataToLabeledPoints2D(data, deepCopy, collection);
		}
		/// <summary>
		/// This is the pointer version of the list read. The ternary maps the flag the same way as
		/// in the single-value overload, so deepCopy=false gives BinaryMode.Internal.
		/// </summary>
		public static void ToLabeledPoint2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LabeledPoint2D> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				// ReadLabeledPoint2Ds reads the whole sequence through this one reader, so every
				// item it adds comes from the memory at data during this call.
				Module1.ReadLabeledPoint2Ds(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// This byte-array list form calls ConvertDataToLabeledPoints2D, the same method as the
		/// Data list form, just as the single-value overloads pair up.
		/// </summary>
		public static void ToLabeledPoint2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LabeledPoint2D> collection)
		{
			Module1.ConvertDataToLabeledPoints2D(data, deepCopy, collection);
		}
		/// <summary>
		/// LensDistortion repeats the LabeledPoint2D pattern, and only the Module1 Read method
		/// differs. A change to the reader setup has to be copied into all twenty-four pointer
		/// overloads in this class, twelve single-value and twelve list.
		/// </summary>
		public static LensDistortion ToLensDistortion(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLensDistortion(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// Both non-pointer single-value overloads go to ConvertDataToLensDistortion, and the flag
		/// is passed through unchanged.
		/// </summary>
		public static LensDistortion ToLensDistortion(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToLensDistortion(data, deepCopy);
		}
		public static LensDistortion ToLensDistortion(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToLensDistortion(data, deepCopy);
		}
		/// <summary>
		/// The collection argument is the only output of this Data list form.
		/// </summary>
		public static void ToLensDistortionList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LensDistortion> collection)
		{
			Module1.ConvertDataToLensDistortions(data, deepCopy, collection);
		}
		/// <summary>
		/// If ReadLensDistortions throws partway, the finally still disposes the reader. What the
		/// collection holds after such a failure depends on ReadLensDistortions, not on this
		/// wrapper.
		/// </summary>
		public static void ToLensDistortionList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LensDistortion> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLensDistortions(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLensDistortionList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LensDistortion> collection)
		{
			Module1.ConvertDataToLensDistortions(data, deepCopy, collection);
		}
		/// <summary>
		/// Line2D from a pointer uses the same reader lifecycle as the overloads above, reading
		/// through ReadLine2D.
		/// </summary>
		public static Line2D ToLine2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLine2D(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// The Module1 names change style here, DataToLine2D instead of ConvertDataTo…, but the
		/// wrapper still passes the input and flag unchanged.
		/// </summary>
		public static Line2D ToLine2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLine2D(data, deepCopy);
		}
		public static Line2D ToLine2D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLine2D(data, deepCopy);
		}
		/// <summary>
		/// DataToLine2DList serves both the Data and byte-array list inputs for Line2D.
		/// </summary>
		public static void ToLine2DList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line2D> collection)
		{
			Module1.DataToLine2DList(data, deepCopy, collection);
		}
		/// <summary>
		/// ReadLine2Ds fills the collection while the reader is open, and the reader is disposed
		/// only after that call returns or throws.
		/// </summary>
		public static void ToLine2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line2D> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLine2Ds(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLine2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line2D> collection)
		{
			Module1.DataToLine2DList(data, deepCopy, collection);
		}
		/// <summary>
		/// Line3D from a pointer reads through ReadLine3D with the same mode choice and disposal.
		/// </summary>
		public static Line3D ToLine3D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLine3D(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static Line3D ToLine3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLine3D(data, deepCopy);
		}
		public static Line3D ToLine3D(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLine3D(data, deepCopy);
		}
		/// <summary>
		/// This forwards to DataToLine3DList, which the byte-array list overload below also uses.
		/// </summary>
		public static void ToLine3DList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line3D> collection)
		{
			Module1.DataToLine3DList(data, deepCopy, collection);
		}
		/// <summary>
		/// This is the pointer list read for Line3D through ReadLine3Ds.
		/// </summary>
		public static void ToLine3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line3D> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLine3Ds(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLine3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line3D> collection)
		{
			Module1.DataToLine3DList(data, deepCopy, collection);
		}
		/// <summary>
		/// LinearFunction from a pointer reads through ReadLinearFunction.
		/// </summary>
		public static LinearFunction ToLinearFunction(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLinearFunction(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static LinearFunction ToLinearFunction(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLinearFunction(data, deepCopy);
		}
		public static LinearFunction ToLinearFunction(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLinearFunction(data, deepCopy);
		}
		/// <summary>
		/// Both LinearFunction list inputs other than the pointer go to DataToLinearFunctionList.
		/// </summary>
		public static void ToLinearFunctionList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LinearFunction> collection)
		{
			Module1.DataToLinearFunctionList(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list form for LinearFunction fills the collection through
		/// ReadLinearFunctions.
		/// </summary>
		public static void ToLinearFunctionList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LinearFunction> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLinearFunctions(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLinearFunctionList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LinearFunction> collection)
		{
			Module1.DataToLinearFunctionList(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer path calls ReadLineScanCameraBasicParams, while the non-pointer overloads
		/// call DataToLineScanCameraParams. The Module1 names on the two paths do not line up
		/// one-for-one, so check each name when editing.
		/// </summary>
		public static LineScanCameraBasicParams ToLineScanCameraBasicParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLineScanCameraBasicParams(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// The byte-array and Data overloads share DataToLineScanCameraParams.
		/// </summary>
		public static LineScanCameraBasicParams ToLineScanCameraBasicParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLineScanCameraParams(data, deepCopy);
		}
		public static LineScanCameraBasicParams ToLineScanCameraBasicParams(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DataToLineScanCameraParams(data, deepCopy);
		}
		/// <summary>
		/// The list naming switches to the …ListFromData form: both non-pointer list overloads call
		/// LineScanCameraBasicParamsListFromData.
		/// </summary>
		public static void ToLineScanCameraBasicParamsList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LineScanCameraBasicParams> collection)
		{
			Module1.LineScanCameraBasicParamsListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// This pointer list form reads through ReadLineScanCameraBasicParamsList, not a plural
		/// Read name like the other types.
		/// </summary>
		public static void ToLineScanCameraBasicParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LineScanCameraBasicParams> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLineScanCameraBasicParamsList(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLineScanCameraBasicParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LineScanCameraBasicParams> collection)
		{
			Module1.LineScanCameraBasicParamsListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// LineScanCameraModel from a pointer reads through ReadLineScanCameraModel.
		/// </summary>
		public static LineScanCameraModel ToLineScanCameraModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLineScanCameraModel(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// The byte-array and Data inputs both go to LineScanCameraModelFromData.
		/// </summary>
		public static LineScanCameraModel ToLineScanCameraModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.LineScanCameraModelFromData(data, deepCopy);
		}
		public static LineScanCameraModel ToLineScanCameraModel(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.LineScanCameraModelFromData(data, deepCopy);
		}
		/// <summary>
		/// LineScanCameraModelListFromData serves both non-pointer list inputs.
		/// </summary>
		public static void ToLineScanCameraModelList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LineScanCameraModel> collection)
		{
			Module1.LineScanCameraModelListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list read goes through ReadLineScanCameraModels inside the same try/finally.
		/// </summary>
		public static void ToLineScanCameraModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LineScanCameraModel> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLineScanCameraModels(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLineScanCameraModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LineScanCameraModel> collection)
		{
			Module1.LineScanCameraModelListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// LocalBlindness from a pointer reads through ReadLocalBlindness.
		/// </summary>
		public static LocalBlindness ToLocalBlindness(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLocalBlindness(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// This byte-array form goes to LocalBlindnessFromData, as does the Data form below.
		/// </summary>
		public static LocalBlindness ToLocalBlindness(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.LocalBlindnessFromData(data, deepCopy);
		}
		public static LocalBlindness ToLocalBlindness(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.LocalBlindnessFromData(data, deepCopy);
		}
		/// <summary>
		/// The Data list form forwards to LocalBlindnessListFromData.
		/// </summary>
		public static void ToLocalBlindnessList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocalBlindness> collection)
		{
			Module1.LocalBlindnessListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// ReadLocalBlindnesses fills the collection from the one reader opened here.
		/// </summary>
		public static void ToLocalBlindnessList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocalBlindness> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLocalBlindnesses(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLocalBlindnessList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocalBlindness> collection)
		{
			Module1.LocalBlindnessListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// LocateObjectsModelId from a pointer reads through ReadLocateObjectsModelId.
		/// </summary>
		public static LocateObjectsModelId ToLocateObjectsModelId(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLocateObjectsModelId(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// The byte-array and Data overloads share LocateObjectsModelIdFromData.
		/// </summary>
		public static LocateObjectsModelId ToLocateObjectsModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.LocateObjectsModelIdFromData(data, deepCopy);
		}
		public static LocateObjectsModelId ToLocateObjectsModelId(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.LocateObjectsModelIdFromData(data, deepCopy);
		}
		/// <summary>
		/// Both non-pointer list inputs go to LocateObjectsModelIdListFromData.
		/// </summary>
		public static void ToLocateObjectsModelIdList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocateObjectsModelId> collection)
		{
			Module1.LocateObjectsModelIdListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list form reads through ReadLocateObjectsModelIds.
		/// </summary>
		public static void ToLocateObjectsModelIdList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocateObjectsModelId> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLocateObjectsModelIds(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLocateObjectsModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocateObjectsModelId> collection)
		{
			Module1.LocateObjectsModelIdListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// LocatePointsModelId from a pointer reads through ReadLocatePointsModelId.
		/// </summary>
		public static LocatePointsModelId ToLocatePointsModelId(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLocatePointsModelId(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// The non-pointer overloads switch to Deserialize… naming, and the single value goes
		/// through DeserializeLocatePointsModel.
		/// </summary>
		public static LocatePointsModelId ToLocatePointsModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeLocatePointsModel(data, deepCopy);
		}
		public static LocatePointsModelId ToLocatePointsModelId(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeLocatePointsModel(data, deepCopy);
		}
		/// <summary>
		/// The list forms call DeserializeLocatePointsModels, with no Id in the name, unlike the
		/// pointer list reader.
		/// </summary>
		public static void ToLocatePointsModelIdList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocatePointsModelId> collection)
		{
			Module1.DeserializeLocatePointsModels(data, deepCopy, collection);
		}
		/// <summary>
		/// This is the pointer list read through ReadLocatePointsModelIds.
		/// </summary>
		public static void ToLocatePointsModelIdList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocatePointsModelId> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLocatePointsModelIds(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLocatePointsModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LocatePointsModelId> collection)
		{
			Module1.DeserializeLocatePointsModels(data, deepCopy, collection);
		}
		/// <summary>
		/// Location from a pointer reads through ReadLocation.
		/// </summary>
		public static Location ToLocation(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadLocation(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// The byte-array and Data inputs both go to DeserializeLocation.
		/// </summary>
		public static Location ToLocation(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeLocation(data, deepCopy);
		}
		public static Location ToLocation(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeLocation(data, deepCopy);
		}
		/// <summary>
		/// DeserializeLocations serves both non-pointer list inputs.
		/// </summary>
		public static void ToLocationList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Location> collection)
		{
			Module1.DeserializeLocations(data, deepCopy, collection);
		}
		/// <summary>
		/// ReadLocations fills the collection while the reader is open.
		/// </summary>
		public static void ToLocationList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Location> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadLocations(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		public static void ToLocationList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Location> collection)
		{
			Module1.DeserializeLocations(data, deepCopy, collection);
		}
		/// <summary>
		/// Matrix from a pointer reads through ReadMatrix.
		/// </summary>
		public static Matrix ToMatrix(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				return Module1.ReadMatrix(Binary);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// Both non-pointer single-value inputs go to DeserializeMatrix.
		/// </summary>
		public static Matrix ToMatrix(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeMatrix(data, deepCopy);
		}
		public static Matrix ToMatrix(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeMatrix(data, deepCopy);
		}
		/// <summary>
		/// The Data list form forwards to DeserializeMatrices.
		/// </summary>
		public static void ToMatrixList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Matrix> collection)
		{
			Module1.DeserializeMatrices(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list form reads through ReadMatrices, and the reader is disposed in the
		/// finally as in every pointer overload above.
		/// </summary>
		public static void ToMatrixList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Matrix> collection)
		{
			var Binary = new BinaryReader(data, (deepCopy) ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
			try
			{
				Module1.ReadMatrices(Binary, collection);
			}
			finally
			{
				Binary.Dispose();
			}
		}
		/// <summary>
		/// This byte-array list form uses DeserializeMatrices, the same method as the Data list
		/// form.
		/// </summary>
		public static void ToMatrixList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Matrix> collection)
		{
			Module1.DeserializeMatrices(data, deepCopy, collection);
		}
	}
}
