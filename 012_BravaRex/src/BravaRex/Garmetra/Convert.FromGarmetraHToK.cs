/*
 * Turns serialized binary data into BravaRex objects: hashes, heatmaps, histograms, histogram
 * extrema, Hough circles, images, image formats, local extrema verifications, coordinate
 * transforms, intensity threshold parameters, intervals and KNN models. Most types have a
 * single-object form and a list form. Each form takes its input as a raw pointer, a byte array or
 * a Data value. Pointer forms open a BinaryReader here and pass it to a Module1 read method. Byte
 * array and Data forms hand the input and the deepCopy flag straight to a Module1 helper. These
 * methods keep no state between calls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Garmetra;

namespace BravaRex.Garmetra
{
	public partial class Convert
	{
		/// <summary>
		/// The pointer form of the hash list conversion. It returns nothing and writes the decoded
		/// hashes into the caller's collection, so the caller picks the concrete list type and
		/// keeps ownership of it.
		/// </summary>
		public static void ToHashList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Hash> collection)
		{
			// The pointer overloads pass int.MaxValue as the size limit, so no buffer length comes
			// with the pointer. The caller must make sure the memory behind it holds a complete
			// serialized hash list. The mode is chosen from deepCopy: false maps to
			// BinaryMode.Internal and true maps to BinaryMode.External. Every pointer overload below
			// uses this same mapping, so if one changes, change them all.
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				// ReadHashList runs while the reader is open. The using block disposes the reader
				// as soon as the call ends, including when reading throws partway through the
				// list.
				Module1.ReadHashList(reader, collection);
			}
		}
		/// <summary>
		/// No BinaryReader is built on this path. The deepCopy flag goes to
		/// Module1.CopyDataIntoHashes unchanged, so this class does not choose the BinaryMode here.
		/// </summary>
		public static void ToHashList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Hash> collection)
		{
			Module1.CopyDataIntoHashes(data, deepCopy, collection);
		}
		/// <summary>
		/// The single-object pointer form has the same shape as the list forms, but it returns the
		/// value it reads instead of filling a collection.
		/// </summary>
		public static Heatmap ToHeatmap(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Declared outside the using block so the object can be returned after the reader is
			// disposed. In C#, a return inside the block would also dispose before returning; this
			// form only puts the disposal before the return in the source.
			Heatmap result;
			// deepCopy is marshaled as UnmanagedType.U1, a one-byte boolean, on every overload in
			// this class. Native callers must pass a single byte, with zero meaning false.
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadHeatmap(reader);
			}
			return result;
		}
		/// <summary>
		/// The byte array and Data forms call the same helper name, ReadHeatmapFromData. C# picks
		/// the matching Module1 overload from the static type of data.
		/// </summary>
		public static Heatmap ToHeatmap(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ReadHeatmapFromData(data, deepCopy);
		}
		/// <summary>
		/// For any type, all three input forms are meant to decode the same serialized layout. A
		/// change to the format has to keep the pointer reader and the FromData helper in
		/// agreement.
		/// </summary>
		public static Heatmap ToHeatmap(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ReadHeatmapFromData(data, deepCopy);
		}
		/// <summary>
		/// The list forms for Data and byte arrays share CopyDataIntoHeatmaps. Only the pointer
		/// list form goes through ReadHeatmapList with a reader it creates itself.
		/// </summary>
		public static void ToHeatmapList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Heatmap> collection)
		{
			Module1.CopyDataIntoHeatmaps(data, deepCopy, collection);
		}
		public static void ToHeatmapList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Heatmap> collection)
		{
			// This reader is made exactly as the one in ToHeatmap. The only difference is that
			// ReadHeatmapList reads a whole list from it instead of one heatmap.
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadHeatmapList(reader, collection);
			}
		}
		public static void ToHeatmapList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Heatmap> collection)
		{
			Module1.CopyDataIntoHeatmaps(data, deepCopy, collection);
		}
		/// <summary>
		/// The histogram conversions repeat the heatmap pattern. Each gets one pointer form with a
		/// local reader and two forms that delegate to a Module1 helper.
		/// </summary>
		public static Histogram ToHistogram(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			Histogram result;
			// The reader lives only for this call, so every conversion from a pointer starts a new
			// read at the given address.
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadHistogram(reader);
			}
			return result;
		}
		public static Histogram ToHistogram(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ReadHistogramFromData(data, deepCopy);
		}
		public static Histogram ToHistogram(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ReadHistogramFromData(data, deepCopy);
		}
		/// <summary>
		/// The Data overload is listed before the IntPtr one here. Overload choice depends on
		/// argument types, not on the order of declaration.
		/// </summary>
		public static void ToHistogramList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Histogram> collection)
		{
			Module1.CopyDataIntoHistograms(data, deepCopy, collection);
		}
		public static void ToHistogramList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Histogram> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadHistogramList(reader, collection);
			}
		}
		public static void ToHistogramList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Histogram> collection)
		{
			Module1.CopyDataIntoHistograms(data, deepCopy, collection);
		}
		/// <summary>
		/// Module1 names histogram extremum helpers in the singular, such as ReadHistogramExtremum,
		/// while the list helpers use the plural CopyDataIntoHistogramExtrema.
		/// </summary>
		public static HistogramExtremum ToHistogramExtremum(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			HistogramExtremum result;
			// The mode is chosen again from deepCopy for each call. Two calls with different flags
			// on the same pointer get readers in different modes.
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadHistogramExtremum(reader);
			}
			return result;
		}
		public static HistogramExtremum ToHistogramExtremum(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ReadHistogramExtremumFromData(data, deepCopy);
		}
		public static HistogramExtremum ToHistogramExtremum(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ReadHistogramExtremumFromData(data, deepCopy);
		}
		/// <summary>
		/// The caller supplies the target collection. With a read-only IList, any failure comes
		/// from Module1 when it tries to add items.
		/// </summary>
		public static void ToHistogramExtremumList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HistogramExtremum> collection)
		{
			Module1.CopyDataIntoHistogramExtrema(data, deepCopy, collection);
		}
		public static void ToHistogramExtremumList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HistogramExtremum> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadHistogramExtremumList(reader, collection);
			}
		}
		public static void ToHistogramExtremumList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HistogramExtremum> collection)
		{
			Module1.CopyDataIntoHistogramExtrema(data, deepCopy, collection);
		}
		/// <summary>
		/// The Hough circle conversions follow the same three-way split. Their byte array and Data
		/// helpers are named Deserialize instead of ReadFromData, so names cannot be assumed across
		/// types.
		/// </summary>
		public static HoughCircle ToHoughCircle(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			HoughCircle result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadHoughCircle(reader);
			}
			return result;
		}
		/// <summary>
		/// Both non-pointer forms route to DeserializeHoughCircle, which picks its Module1 overload
		/// from the argument type.
		/// </summary>
		public static HoughCircle ToHoughCircle(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeHoughCircle(data, deepCopy);
		}
		public static HoughCircle ToHoughCircle(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeHoughCircle(data, deepCopy);
		}
		/// <summary>
		/// The Hough circle list helpers for Data and byte arrays share the name
		/// DeserializeHoughCircles. The pointer form instead uses ReadHoughCircleList.
		/// </summary>
		public static void ToHoughCircleList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HoughCircle> collection)
		{
			Module1.DeserializeHoughCircles(data, deepCopy, collection);
		}
		public static void ToHoughCircleList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HoughCircle> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadHoughCircleList(reader, collection);
			}
		}
		public static void ToHoughCircleList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<HoughCircle> collection)
		{
			Module1.DeserializeHoughCircles(data, deepCopy, collection);
		}
		/// <summary>
		/// Image lists have no single-object conversion in this class. All three forms fill a
		/// collection typed with the fully qualified BravaRex.Image, which fixes which Image type
		/// is meant even though the Garmetra namespace is also imported.
		/// </summary>
		public static void ToImageList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Image> collection)
		{
			Module1.DeserializeImages(data, deepCopy, collection);
		}
		public static void ToImageList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Image> collection)
		{
			// ReadImageList receives a reader bounded by int.MaxValue. How many images it reads
			// and where it stops is therefore set by the serialized data, not by this method.
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadImageList(reader, collection);
			}
		}
		public static void ToImageList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Image> collection)
		{
			Module1.DeserializeImages(data, deepCopy, collection);
		}
		/// <summary>
		/// The image format conversions use DeserializeImageFormat for byte arrays and Data, and
		/// ReadImageFormat for the pointer path.
		/// </summary>
		public static ImageFormat ToImageFormat(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			ImageFormat result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadImageFormat(reader);
			}
			return result;
		}
		public static ImageFormat ToImageFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeImageFormat(data, deepCopy);
		}
		public static ImageFormat ToImageFormat(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeImageFormat(data, deepCopy);
		}
		/// <summary>
		/// DeserializeImageFormats fills the collection for both non-pointer inputs. The two
		/// overloads differ only in the type of data.
		/// </summary>
		public static void ToImageFormatList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageFormat> collection)
		{
			Module1.DeserializeImageFormats(data, deepCopy, collection);
		}
		public static void ToImageFormatList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageFormat> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadImageFormatList(reader, collection);
			}
		}
		public static void ToImageFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageFormat> collection)
		{
			Module1.DeserializeImageFormats(data, deepCopy, collection);
		}
		/// <summary>
		/// Local extrema verification objects are converted with the same pattern. The Module1
		/// methods use the full type name in both the Read and Deserialize forms.
		/// </summary>
		public static ImageLocalExtremaVerification ToImageLocalExtremaVerification(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			ImageLocalExtremaVerification result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadImageLocalExtremaVerification(reader);
			}
			return result;
		}
		public static ImageLocalExtremaVerification ToImageLocalExtremaVerification(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeImageLocalExtremaVerification(data, deepCopy);
		}
		public static ImageLocalExtremaVerification ToImageLocalExtremaVerification(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.DeserializeImageLocalExtremaVerification(data, deepCopy);
		}
		public static void ToImageLocalExtremaVerificationList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocalExtremaVerification> collection)
		{
			Module1.DeserializeImageLocalExtremaVerifications(data, deepCopy, collection);
		}
		/// <summary>
		/// The reader created here is disposed once ReadImageLocalExtremaVerificationList returns
		/// or throws. The caller's collection may already hold items added before a failure.
		/// </summary>
		public static void ToImageLocalExtremaVerificationList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocalExtremaVerification> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadImageLocalExtremaVerificationList(reader, collection);
			}
		}
		public static void ToImageLocalExtremaVerificationList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocalExtremaVerification> collection)
		{
			Module1.DeserializeImageLocalExtremaVerifications(data, deepCopy, collection);
		}
		/// <summary>
		/// The location coordinate transform helpers are named CopyDataToCoordinateTransform,
		/// without the word Location, while the pointer path uses
		/// ReadImageLocationCoordinateTransform.
		/// </summary>
		public static ImageLocationCoordinateTransform ToImageLocationCoordinateTransform(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			ImageLocationCoordinateTransform result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadImageLocationCoordinateTransform(reader);
			}
			return result;
		}
		public static ImageLocationCoordinateTransform ToImageLocationCoordinateTransform(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.CopyDataToCoordinateTransform(data, deepCopy);
		}
		public static ImageLocationCoordinateTransform ToImageLocationCoordinateTransform(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.CopyDataToCoordinateTransform(data, deepCopy);
		}
		/// <summary>
		/// The list forms go through CopyDataToCoordinateTransformList, again without Location in
		/// the name. When adding a type, look up the exact Module1 method rather than deriving it
		/// from the pattern.
		/// </summary>
		public static void ToImageLocationCoordinateTransformList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocationCoordinateTransform> collection)
		{
			Module1.CopyDataToCoordinateTransformList(data, deepCopy, collection);
		}
		public static void ToImageLocationCoordinateTransformList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocationCoordinateTransform> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadImageLocationCoordinateTransformList(reader, collection);
			}
		}
		public static void ToImageLocationCoordinateTransformList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageLocationCoordinateTransform> collection)
		{
			Module1.CopyDataToCoordinateTransformList(data, deepCopy, collection);
		}
		/// <summary>
		/// The value coordinate transform helpers use CopyDataToValueCoordinateTransform, which
		/// keeps Value but drops Image from the name.
		/// </summary>
		public static ImageValueCoordinateTransform ToImageValueCoordinateTransform(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			ImageValueCoordinateTransform result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadImageValueCoordinateTransform(reader);
			}
			return result;
		}
		public static ImageValueCoordinateTransform ToImageValueCoordinateTransform(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.CopyDataToValueCoordinateTransform(data, deepCopy);
		}
		public static ImageValueCoordinateTransform ToImageValueCoordinateTransform(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.CopyDataToValueCoordinateTransform(data, deepCopy);
		}
		public static void ToImageValueCoordinateTransformList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageValueCoordinateTransform> collection)
		{
			Module1.CopyDataToValueCoordinateTransformList(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list form uses the full name ReadImageValueCoordinateTransformList. The byte
		/// array and Data list forms both use CopyDataToValueCoordinateTransformList.
		/// </summary>
		public static void ToImageValueCoordinateTransformList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageValueCoordinateTransform> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadImageValueCoordinateTransformList(reader, collection);
			}
		}
		public static void ToImageValueCoordinateTransformList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ImageValueCoordinateTransform> collection)
		{
			Module1.CopyDataToValueCoordinateTransformList(data, deepCopy, collection);
		}
		/// <summary>
		/// The intensity threshold parameters conversions keep the full type name in every Module1
		/// helper: CopyDataToIntensityThresholdParams and its List variant.
		/// </summary>
		public static IntensityThresholdParams ToIntensityThresholdParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			IntensityThresholdParams result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadIntensityThresholdParams(reader);
			}
			return result;
		}
		public static IntensityThresholdParams ToIntensityThresholdParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.CopyDataToIntensityThresholdParams(data, deepCopy);
		}
		public static IntensityThresholdParams ToIntensityThresholdParams(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.CopyDataToIntensityThresholdParams(data, deepCopy);
		}
		public static void ToIntensityThresholdParamsList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<IntensityThresholdParams> collection)
		{
			Module1.CopyDataToIntensityThresholdParamsList(data, deepCopy, collection);
		}
		/// <summary>
		/// As with every pointer overload, the memory at data is read in place through the reader.
		/// This method does not copy it into a managed buffer first.
		/// </summary>
		public static void ToIntensityThresholdParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<IntensityThresholdParams> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadIntensityThresholdParamsList(reader, collection);
			}
		}
		public static void ToIntensityThresholdParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<IntensityThresholdParams> collection)
		{
			Module1.CopyDataToIntensityThresholdParamsList(data, deepCopy, collection);
		}
		/// <summary>
		/// The interval conversions use ConvertDataToInterval for byte arrays and Data, and
		/// ReadInterval for pointers.
		/// </summary>
		public static Interval ToInterval(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			Interval result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadInterval(reader);
			}
			return result;
		}
		public static Interval ToInterval(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToInterval(data, deepCopy);
		}
		public static Interval ToInterval(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToInterval(data, deepCopy);
		}
		public static void ToIntervalList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Interval> collection)
		{
			Module1.ConvertDataToIntervals(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list form calls ReadIntervals, a plural name instead of the ReadXList form
		/// used by most other types in this class.
		/// </summary>
		public static void ToIntervalList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Interval> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadIntervals(reader, collection);
			}
		}
		public static void ToIntervalList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Interval> collection)
		{
			Module1.ConvertDataToIntervals(data, deepCopy, collection);
		}
		/// <summary>
		/// The KNN model conversions use the type's casing KNNModel in the public methods, but
		/// Module1 spells its helpers ConvertDataToKnnModel and ReadKNNModel with mixed casing.
		/// </summary>
		public static KNNModel ToKNNModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			KNNModel result;
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				result = Module1.ReadKNNModel(reader);
			}
			return result;
		}
		public static KNNModel ToKNNModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToKnnModel(data, deepCopy);
		}
		public static KNNModel ToKNNModel(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return Module1.ConvertDataToKnnModel(data, deepCopy);
		}
		public static void ToKNNModelList(Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<KNNModel> collection)
		{
			Module1.ConvertDataToKnnModels(data, deepCopy, collection);
		}
		/// <summary>
		/// The pointer list form calls ReadKnnModels, a plural name like ReadIntervals, and the
		/// reader is disposed when that call finishes.
		/// </summary>
		public static void ToKNNModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<KNNModel> collection)
		{
			using (BinaryReader reader = new BinaryReader(data, (!deepCopy) ? BinaryMode.Internal : BinaryMode.External, int.MaxValue))
			{
				Module1.ReadKnnModels(reader, collection);
			}
		}
		/// <summary>
		/// The byte array list form shares ConvertDataToKnnModels with the Data list form and
		/// passes deepCopy through unchanged.
		/// </summary>
		public static void ToKNNModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<KNNModel> collection)
		{
			Module1.ConvertDataToKnnModels(data, deepCopy, collection);
		}
	}
}
