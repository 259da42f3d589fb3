/*
 * Turns serialized Garmetra payloads into managed BravaRex objects, one type at a time, as one
 * part of the partial Convert class. Overloads that take a Garmetra.Data or a byte array pass
 * their arguments unchanged to a Module1 helper. Overloads that take an IntPtr open a BinaryReader
 * over the pointer themselves, choose its mode from deepCopy, and hand the reader to a Module1
 * Read method inside a using block. List overloads return nothing and deliver their results only
 * through the IList the caller passes in. The class keeps no state between calls. With deepCopy
 * false, the caller must still keep the source memory alive, as noted in the first pointer
 * overload.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Garmetra;

namespace BravaRex.Garmetra
{
	public partial class Convert
	{
		/// <summary>
		/// Each supported type has up to five entry points: a single item or a list, read from an
		/// Garmetra.Data object, a byte array or a raw native pointer. The Data and byte-array overloads
		/// forward to Module1 helpers, and the pointer overloads build their own reader. deepCopy
		/// is marshalled as a one-byte value (UnmanagedType.U1), so native callers must pass a
		/// single byte, not a 4-byte BOOL.
		/// </summary>
		public static SurfaceEdge1D ToSurfaceEdge1D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DeserializeSurfaceEdge1D(data, deepCopy);
		
		/// <summary>
		/// The Data overload here and the byte-array overload further down both call
		/// PopulateSurfaceEdge1DList. C# picks which Module1 overload runs from the declared type
		/// of data, so the two entry points differ only in that argument type.
		/// </summary>
		public static void ToSurfaceEdge1DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceEdge1D> collection) => global::Module1.PopulateSurfaceEdge1DList(data, deepCopy, collection);
		
		/// <summary>
		/// This pointer list overload builds its reader here rather than in Module1. The mode
		/// choice and the int.MaxValue argument therefore live in this method. It returns void, so
		/// the caller reaches whatever the read produces only through collection.
		/// </summary>
		public static void ToSurfaceEdge1DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceEdge1D> collection)
		{
			// deepCopy picks between BinaryMode.External and BinaryMode.Internal. With false,
			// the reader is not asked to copy, so keep the memory behind data valid for as long as
			// the results are used. The using block disposes the reader even when the read throws.
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				// The reader arrives already open, and disposing it stays this method's job. That
				// is why the call sits inside the using block rather than after it.
				global::Module1.ReadSurfaceEdge1DList(reader, collection);
			}
		}
		
		/// <summary>
		/// The call has the same shape as the Data overload above. Because the argument is a
		/// byte[], overload resolution binds it to the byte-array form of
		/// PopulateSurfaceEdge1DList.
		/// </summary>
		public static void ToSurfaceEdge1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceEdge1D> collection) => global::Module1.PopulateSurfaceEdge1DList(data, deepCopy, collection);

		/// <summary>
		/// In this single-item pointer overload, the return inside the using block evaluates
		/// ReadSurfaceExtremum first and disposes the reader afterwards. The caller gets the object
		/// only after the read has finished. Trace: ToSurfaceExtremum(p, true) opens the reader in
		/// BinaryMode.External, reads one SurfaceExtremum, disposes the reader and returns the
		/// result.
		/// </summary>
		public static SurfaceExtremum ToSurfaceExtremum(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// deepCopy maps to the mode the same way as in the SurfaceEdge1D list reader: true
			// gives External and false gives Internal. Every other pointer overload in this class
			// repeats the same line.
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadSurfaceExtremum(reader);
			}
		}
		
		/// <summary>
		/// The byte-array and Data overloads for SurfaceExtremum share the helper name
		/// DataToExtremum. The compiler chooses between the two Module1 overloads from the
		/// argument's declared type.
		/// </summary>
		public static SurfaceExtremum ToSurfaceExtremum(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToExtremum(data, deepCopy);

		public static SurfaceExtremum ToSurfaceExtremum(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToExtremum(data, deepCopy);
		
		/// <summary>
		/// DataToExtremumList also serves the byte-array list overload below. A change to its
		/// parameter list therefore affects both entry points at once.
		/// </summary>
		public static void ToSurfaceExtremumList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceExtremum> collection) => global::Module1.DataToExtremumList(data, deepCopy, collection);
		
		/// <summary>
		/// This method follows the SurfaceEdge1D pointer list pattern: open a reader over data, let
		/// ReadSurfaceExtremumList fill collection, then dispose. If the read throws, the exception
		/// passes to the caller after disposal, and collection may hold whatever the helper had
		/// added by then.
		/// </summary>
		public static void ToSurfaceExtremumList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceExtremum> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadSurfaceExtremumList(reader, collection);
			}
		}
		
		public static void ToSurfaceExtremumList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceExtremum> collection) => global::Module1.DataToExtremumList(data, deepCopy, collection);

		/// <summary>
		/// Helper names change from type to type. SurfaceFormat uses DataToFormat, while
		/// SurfaceRidge1D and several later types use ConvertDataTo... and ReadDataInto...List.
		/// When adding a type, look up the matching Module1 names instead of copying a neighbouring
		/// block.
		/// </summary>
		public static SurfaceFormat ToSurfaceFormat(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadSurfaceFormat(reader);
			}
		}
		
		/// <summary>
		/// The byte-array and Data overloads both go to DataToFormat. This method adds no checks of
		/// its own before the call.
		/// </summary>
		public static SurfaceFormat ToSurfaceFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToFormat(data, deepCopy);

		public static SurfaceFormat ToSurfaceFormat(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToFormat(data, deepCopy);
		
		/// <summary>
		/// The SurfaceFormat list helper is DataToFormatList, which the byte-array list overload
		/// below reuses.
		/// </summary>
		public static void ToSurfaceFormatList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceFormat> collection) => global::Module1.DataToFormatList(data, deepCopy, collection);
		
		/// <summary>
		/// The pointer list reader for SurfaceFormat is built exactly as in the other pointer
		/// overloads. Only the Module1 Read method differs.
		/// </summary>
		public static void ToSurfaceFormatList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceFormat> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadSurfaceFormatList(reader, collection);
			}
		}
		
		public static void ToSurfaceFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceFormat> collection) => global::Module1.DataToFormatList(data, deepCopy, collection);

		/// <summary>
		/// This is a single-item pointer read for SurfaceLocalExtremaVerification. With deepCopy
		/// false the reader uses BinaryMode.Internal, so the same memory-lifetime rule applies to
		/// the returned object.
		/// </summary>
		public static SurfaceLocalExtremaVerification ToSurfaceLocalExtremaVerification(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadSurfaceLocalExtremaVerification(reader);
			}
		}
		
		/// <summary>
		/// The byte-array and Data overloads for this type share DataToVerification.
		/// </summary>
		public static SurfaceLocalExtremaVerification ToSurfaceLocalExtremaVerification(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToVerification(data, deepCopy);

		public static SurfaceLocalExtremaVerification ToSurfaceLocalExtremaVerification(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToVerification(data, deepCopy);
		
		/// <summary>
		/// The list counterpart is DataToVerificationList, which the byte-array list overload at
		/// the end of this group also calls.
		/// </summary>
		public static void ToSurfaceLocalExtremaVerificationList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceLocalExtremaVerification> collection) => global::Module1.DataToVerificationList(data, deepCopy, collection);
		
		/// <summary>
		/// Here a reader is opened over the native pointer and
		/// ReadSurfaceLocalExtremaVerificationList fills collection from it.
		/// </summary>
		public static void ToSurfaceLocalExtremaVerificationList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceLocalExtremaVerification> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadSurfaceLocalExtremaVerificationList(reader, collection);
			}
		}
		
		public static void ToSurfaceLocalExtremaVerificationList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceLocalExtremaVerification> collection) => global::Module1.DataToVerificationList(data, deepCopy, collection);

		/// <summary>
		/// The single-item pointer overload for SurfaceRidge1D reads one value with
		/// ReadSurfaceRidge1D and disposes the reader before the value reaches the caller.
		/// </summary>
		public static SurfaceRidge1D ToSurfaceRidge1D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadSurfaceRidge1D(reader);
			}
		}
		
		/// <summary>
		/// From SurfaceRidge1D on, several types use the ConvertDataTo... prefix for their
		/// single-item helpers. Both the byte-array and Data overloads here call
		/// ConvertDataToSurfaceRidge1D.
		/// </summary>
		public static SurfaceRidge1D ToSurfaceRidge1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToSurfaceRidge1D(data, deepCopy);

		public static SurfaceRidge1D ToSurfaceRidge1D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToSurfaceRidge1D(data, deepCopy);
		
		/// <summary>
		/// The list helper for this type is ReadDataIntoSurfaceRidge1DList, which the byte-array
		/// list overload shares.
		/// </summary>
		public static void ToSurfaceRidge1DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceRidge1D> collection) => global::Module1.ReadDataIntoSurfaceRidge1DList(data, deepCopy, collection);
		
		/// <summary>
		/// The pointer list overload for SurfaceRidge1D uses the usual reader setup, and disposal
		/// runs even if ReadSurfaceRidge1DList throws.
		/// </summary>
		public static void ToSurfaceRidge1DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceRidge1D> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadSurfaceRidge1DList(reader, collection);
			}
		}
		
		public static void ToSurfaceRidge1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceRidge1D> collection) => global::Module1.ReadDataIntoSurfaceRidge1DList(data, deepCopy, collection);

		/// <summary>
		/// This SurfaceStripe1D single-item pointer overload differs from the SurfaceRidge1D one
		/// only in its type and the Read method it calls.
		/// </summary>
		public static SurfaceStripe1D ToSurfaceStripe1D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadSurfaceStripe1D(reader);
			}
		}
		
		/// <summary>
		/// ConvertDataToSurfaceStripe1D serves both the byte-array and Data overloads.
		/// </summary>
		public static SurfaceStripe1D ToSurfaceStripe1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToSurfaceStripe1D(data, deepCopy);

		public static SurfaceStripe1D ToSurfaceStripe1D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToSurfaceStripe1D(data, deepCopy);
		
		/// <summary>
		/// ReadDataIntoSurfaceStripe1DList fills collection for both the Data and byte-array list
		/// forms.
		/// </summary>
		public static void ToSurfaceStripe1DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceStripe1D> collection) => global::Module1.ReadDataIntoSurfaceStripe1DList(data, deepCopy, collection);
		
		public static void ToSurfaceStripe1DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceStripe1D> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadSurfaceStripe1DList(reader, collection);
			}
		}
		
		public static void ToSurfaceStripe1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SurfaceStripe1D> collection) => global::Module1.ReadDataIntoSurfaceStripe1DList(data, deepCopy, collection);

		/// <summary>
		/// The single-item pointer read for SvmModel returns the value produced by ReadSvmModel
		/// after the reader has been disposed.
		/// </summary>
		public static SvmModel ToSvmModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadSvmModel(reader);
			}
		}
		
		/// <summary>
		/// The SvmModel helper pair is ConvertDataToSvmModel for single items and
		/// ReadDataIntoSvmModelList for lists.
		/// </summary>
		public static SvmModel ToSvmModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToSvmModel(data, deepCopy);

		public static SvmModel ToSvmModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToSvmModel(data, deepCopy);
		
		public static void ToSvmModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SvmModel> collection) => global::Module1.ReadDataIntoSvmModelList(data, deepCopy, collection);
		
		/// <summary>
		/// The pointer list overload for SvmModel hands the caller's collection straight to
		/// ReadSvmModelList, with no wrapper or intermediate list.
		/// </summary>
		public static void ToSvmModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SvmModel> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadSvmModelList(reader, collection);
			}
		}
		
		public static void ToSvmModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SvmModel> collection) => global::Module1.ReadDataIntoSvmModelList(data, deepCopy, collection);

		/// <summary>
		/// This pointer overload opens its reader the same way for TelecentricCameraBasicParams.
		/// </summary>
		public static TelecentricCameraBasicParams ToTelecentricCameraBasicParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadTelecentricCameraBasicParams(reader);
			}
		}
		
		/// <summary>
		/// The byte-array and Data overloads use ConvertDataToTelecentricCameraBasicParams. The
		/// list forms use ReadDataIntoTelecentricCameraBasicParamsList.
		/// </summary>
		public static TelecentricCameraBasicParams ToTelecentricCameraBasicParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToTelecentricCameraBasicParams(data, deepCopy);

		public static TelecentricCameraBasicParams ToTelecentricCameraBasicParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.ConvertDataToTelecentricCameraBasicParams(data, deepCopy);
		
		public static void ToTelecentricCameraBasicParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TelecentricCameraBasicParams> collection) => global::Module1.ReadDataIntoTelecentricCameraBasicParamsList(data, deepCopy, collection);
		
		public static void ToTelecentricCameraBasicParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TelecentricCameraBasicParams> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadTelecentricCameraBasicParamsList(reader, collection);
			}
		}
		
		public static void ToTelecentricCameraBasicParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TelecentricCameraBasicParams> collection) => global::Module1.ReadDataIntoTelecentricCameraBasicParamsList(data, deepCopy, collection);

		/// <summary>
		/// This pointer overload reads a single TelecentricCameraModel with
		/// ReadTelecentricCameraModel.
		/// </summary>
		public static TelecentricCameraModel ToTelecentricCameraModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadTelecentricCameraModel(reader);
			}
		}
		
		/// <summary>
		/// Here the naming switches back to the shorter style: DataToCameraModel and
		/// DataToCameraModelList, without the full type name.
		/// </summary>
		public static TelecentricCameraModel ToTelecentricCameraModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToCameraModel(data, deepCopy);

		public static TelecentricCameraModel ToTelecentricCameraModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToCameraModel(data, deepCopy);
		
		public static void ToTelecentricCameraModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TelecentricCameraModel> collection) => global::Module1.DataToCameraModelList(data, deepCopy, collection);
		
		/// <summary>
		/// The pointer list overload for TelecentricCameraModel has the same structure as the
		/// others: reader, ReadTelecentricCameraModelList, then dispose.
		/// </summary>
		public static void ToTelecentricCameraModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TelecentricCameraModel> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadTelecentricCameraModelList(reader, collection);
			}
		}
		
		public static void ToTelecentricCameraModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TelecentricCameraModel> collection) => global::Module1.DataToCameraModelList(data, deepCopy, collection);

		/// <summary>
		/// In this single-item pointer overload for Tensor, the object returned by ReadTensor is
		/// still subject to the memory-lifetime rule when deepCopy is false.
		/// </summary>
		public static Tensor ToTensor(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadTensor(reader);
			}
		}
		
		/// <summary>
		/// The Tensor helpers are DataToTensor and DataToTensorList, each shared by a byte-array
		/// and a Data overload.
		/// </summary>
		public static Tensor ToTensor(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToTensor(data, deepCopy);

		public static Tensor ToTensor(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToTensor(data, deepCopy);
		
		public static void ToTensorList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Tensor> collection) => global::Module1.DataToTensorList(data, deepCopy, collection);
		
		public static void ToTensorList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Tensor> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadTensorList(reader, collection);
			}
		}
		
		public static void ToTensorList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Tensor> collection) => global::Module1.DataToTensorList(data, deepCopy, collection);

		/// <summary>
		/// This TensorFormat pointer overload follows the Tensor one and differs only in its
		/// Module1 Read method.
		/// </summary>
		public static TensorFormat ToTensorFormat(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadTensorFormat(reader);
			}
		}
		
		/// <summary>
		/// The byte-array and Data overloads for TensorFormat both call DataToTensorFormat. The
		/// list forms call DataToTensorFormatList.
		/// </summary>
		public static TensorFormat ToTensorFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToTensorFormat(data, deepCopy);

		public static TensorFormat ToTensorFormat(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToTensorFormat(data, deepCopy);
		
		public static void ToTensorFormatList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TensorFormat> collection) => global::Module1.DataToTensorFormatList(data, deepCopy, collection);
		
		public static void ToTensorFormatList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TensorFormat> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadTensorFormatList(reader, collection);
			}
		}
		
		public static void ToTensorFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TensorFormat> collection) => global::Module1.DataToTensorFormatList(data, deepCopy, collection);

		/// <summary>
		/// This pointer overload reads a single TexemModel with ReadTexemModel.
		/// </summary>
		public static TexemModel ToTexemModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadTexemModel(reader);
			}
		}
		
		/// <summary>
		/// TexemModel single items go through DataToTexemModel. Its list helper breaks the pattern
		/// again and is named ReadTexemModelsFromData.
		/// </summary>
		public static TexemModel ToTexemModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToTexemModel(data, deepCopy);

		public static TexemModel ToTexemModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) => global::Module1.DataToTexemModel(data, deepCopy);
		
		/// <summary>
		/// Both TexemModel list overloads that take a Data or byte-array argument call
		/// ReadTexemModelsFromData, not a ...List helper.
		/// </summary>
		public static void ToTexemModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TexemModel> collection) => global::Module1.ReadTexemModelsFromData(data, deepCopy, collection);
		
		/// <summary>
		/// The TexemModel pointer list overload still uses ReadTexemModelList with the locally
		/// built reader.
		/// </summary>
		public static void ToTexemModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TexemModel> collection)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				global::Module1.ReadTexemModelList(reader, collection);
			}
		}
		
		public static void ToTexemModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TexemModel> collection) => global::Module1.ReadTexemModelsFromData(data, deepCopy, collection);

		/// <summary>
		/// This reads a single TextSegmentation from native memory with the usual reader setup. The
		/// reader is disposed once ReadTextSegmentation returns or throws.
		/// </summary>
		public static TextSegmentation ToTextSegmentation(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return global::Module1.ReadTextSegmentation(reader);
			}
		}
	}
}
