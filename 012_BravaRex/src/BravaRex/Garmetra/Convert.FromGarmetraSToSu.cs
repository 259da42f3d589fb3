/*
 * Rebuilds values of several geometry, scan-parameter and text types from serialized input
 * supplied as a raw IntPtr, a byte array or a Data object. Every type gets the same set of entry
 * points. Most pointer overloads wrap the pointer in a short-lived BinaryReader and hand it to a
 * Module1 Read method. The byte[] and Data overloads go straight to one Module1 method per type
 * that accepts either input. Single-value methods return their result, while the List variants
 * return nothing and pass results through a caller-supplied IList, and deepCopy is threaded
 * unchanged into every path.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Garmetra;

#pragma warning disable 108, 1591

namespace BravaRex.Garmetra
{
	public partial class Convert
	{
		/// <summary>
		/// Reads one ShapeRegion straight from unmanaged memory. The U1 marshalling makes deepCopy
		/// cross an interop boundary as a single byte, the size of a one-byte native bool, rather
		/// than the default four-byte form.
		/// </summary>
		public static ShapeRegion ToShapeRegion(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			// The flag picks the reader mode: deepCopy true gives BinaryMode.External and false
			// gives BinaryMode.Internal. An IntPtr carries no length, so the constant int.MaxValue
			// is supplied instead of a real size. The using block disposes the reader whether the
			// read returns or throws.
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				// Returning inside the using is fine: the value is read first, then the reader is
				// disposed before control leaves the method.
				return Module1.ReadShapeRegion(reader);
			}
		}
		/// <summary>
		/// Byte-array input builds no reader here; the array and deepCopy go to
		/// Module1.DataToShapeRegion as they are, so any reader setup for this path happens inside
		/// that call.
		/// </summary>
		public static ShapeRegion ToShapeRegion (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToShapeRegion(data, deepCopy);
		}		
		/// <summary>
		/// Same Module1 method name as the byte[] overload. Overload resolution on Module1 picks
		/// the Data version from the argument's static type, so swapping the parameter type
		/// silently changes which routine runs.
		/// </summary>
		public static ShapeRegion ToShapeRegion(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToShapeRegion(data, deepCopy);
		}
		/// <summary>
		/// The decoded ShapeRegion values reach the caller only through collection, so the caller
		/// must create the list before calling. The single-value overloads above return instead.
		/// </summary>
		public static void ToShapeRegionList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<ShapeRegion> collection)
		{
			Module1.FillShapeRegions(data, deepCopy, collection);
		}
		/// <summary>
		/// Pointer form of the list read. It uses the same External/Internal choice and
		/// int.MaxValue bound as the single read, but calls ReadShapeRegionList with the caller's
		/// collection inside the disposed-on-exit reader.
		/// </summary>
		public static void ToShapeRegionList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<ShapeRegion> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadShapeRegionList(reader, collection);
			}
		}
		public static void ToShapeRegionList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<ShapeRegion> collection)
		{
			Module1.FillShapeRegions(data, deepCopy, collection);
		}
		/// <summary>
		/// ShapeRegionDeprecated mirrors the ShapeRegion trio but uses its own Module1 routines, so
		/// the two types' encodings are read by separate code and a change to one leaves the other
		/// alone.
		/// </summary>
		public static ShapeRegionDeprecated ToShapeRegionDeprecated(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadShapeRegionDeprecated(reader);
			}
		}
		public static ShapeRegionDeprecated ToShapeRegionDeprecated (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToShapeRegionDeprecated(data, deepCopy);
		}		
		public static ShapeRegionDeprecated ToShapeRegionDeprecated(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToShapeRegionDeprecated(data, deepCopy);
		}
		/// <summary>
		/// FillDeprecatedShapeRegions serves both the Data and the byte[] list forms. Only the
		/// pointer list form below goes through ReadShapeRegionDeprecatedList.
		/// </summary>
		public static void ToShapeRegionDeprecatedList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<ShapeRegionDeprecated> collection)
		{
			Module1.FillDeprecatedShapeRegions(data, deepCopy, collection);
		}
		public static void ToShapeRegionDeprecatedList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<ShapeRegionDeprecated> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadShapeRegionDeprecatedList(reader, collection);
			}
		}
		public static void ToShapeRegionDeprecatedList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<ShapeRegionDeprecated> collection)
		{
			Module1.FillDeprecatedShapeRegions(data, deepCopy, collection);
		}
		/// <summary>
		/// Size follows the same pattern. Its byte[] and Data entry is named DeserializeSize rather
		/// than DataTo…, so the Module1 naming varies per type while the call shape stays
		/// identical.
		/// </summary>
		public static Size ToSize(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadSize(reader);
			}
		}
		public static Size ToSize (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSize(data, deepCopy);
		}		
		public static Size ToSize(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSize(data, deepCopy);
		}
		/// <summary>
		/// DeserializeSizeList handles both Data and byte[] list input; results are delivered
		/// through collection, with nothing returned.
		/// </summary>
		public static void ToSizeList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Size> collection)
		{
			Module1.DeserializeSizeList(data, deepCopy, collection);
		}
		/// <summary>
		/// Same reader construction as every other pointer overload that builds one. A change to
		/// the mode choice or bound has to be repeated in each of these copies to keep them
		/// consistent.
		/// </summary>
		public static void ToSizeList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Size> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadSizeList(reader, collection);
			}
		}
		public static void ToSizeList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Size> collection)
		{
			Module1.DeserializeSizeList(data, deepCopy, collection);
		}
		/// <summary>
		/// SpatialMap read from a pointer. deepCopy true reads in BinaryMode.External mode and
		/// false in BinaryMode.Internal, exactly as for the other types.
		/// </summary>
		public static SpatialMap ToSpatialMap(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadSpatialMap(reader);
			}
		}
		public static SpatialMap ToSpatialMap (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSpatialMap(data, deepCopy);
		}		
		public static SpatialMap ToSpatialMap(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSpatialMap(data, deepCopy);
		}
		/// <summary>
		/// List form for Data input. Like its byte[] twin it shares DeserializeSpatialMapList,
		/// whose overload is chosen by the static type of data.
		/// </summary>
		public static void ToSpatialMapList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<SpatialMap> collection)
		{
			Module1.DeserializeSpatialMapList(data, deepCopy, collection);
		}
		public static void ToSpatialMapList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<SpatialMap> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadSpatialMapList(reader, collection);
			}
		}
		public static void ToSpatialMapList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<SpatialMap> collection)
		{
			Module1.DeserializeSpatialMapList(data, deepCopy, collection);
		}
		/// <summary>
		/// Sphere3D read from a pointer through ReadSphere3D on a reader scoped to this call.
		/// </summary>
		public static Sphere3D ToSphere3D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadSphere3D(reader);
			}
		}
		public static Sphere3D ToSphere3D (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSphere3D(data, deepCopy);
		}		
		public static Sphere3D ToSphere3D(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSphere3D(data, deepCopy);
		}
		/// <summary>
		/// Data and byte[] list inputs both route to DeserializeSphere3DList, while the IntPtr list
		/// input goes through ReadSphere3DList.
		/// </summary>
		public static void ToSphere3DList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Sphere3D> collection)
		{
			Module1.DeserializeSphere3DList(data, deepCopy, collection);
		}
		public static void ToSphere3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Sphere3D> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadSphere3DList(reader, collection);
			}
		}
		public static void ToSphere3DList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Sphere3D> collection)
		{
			Module1.DeserializeSphere3DList(data, deepCopy, collection);
		}
		/// <summary>
		/// The one pointer overload here that builds no BinaryReader. DeserializeStringFromPointer
		/// receives the pointer, deepCopy and the int.MaxValue bound itself, so no BinaryMode
		/// choice is made in this method. Being static with two parameters, it overloads rather
		/// than overrides object.ToString().
		/// </summary>
		public static string ToString(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeStringFromPointer(data, deepCopy, int.MaxValue);
		}
		/// <summary>
		/// Byte-array string read through Module1.DeserializeString, which also serves the Data
		/// overload below.
		/// </summary>
		public static string ToString (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeString(data, deepCopy);
		}		
		public static string ToString(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeString(data, deepCopy);
		}
		public static void ToStringList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<string> collection)
		{
			Module1.FillStringListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// Unlike ToString(IntPtr), the pointer list form of strings does build a reader here and
		/// lets ReadStringList fill collection from it.
		/// </summary>
		public static void ToStringList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<string> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadStringList(reader, collection);
			}
		}
		/// <summary>
		/// Byte-array list input shares FillStringListFromData with the Data overload above.
		/// </summary>
		public static void ToStringList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<string> collection)
		{
			Module1.FillStringListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// StringLabel read from a pointer through ReadStringLabel. The reader is disposed as soon
		/// as the label is returned.
		/// </summary>
		public static StringLabel ToStringLabel(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadStringLabel(reader);
			}
		}
		public static StringLabel ToStringLabel (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToStringLabel(data, deepCopy);
		}		
		public static StringLabel ToStringLabel(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToStringLabel(data, deepCopy);
		}
		/// <summary>
		/// FillStringLabelListFromData takes the Data and byte[] list forms, and
		/// ReadStringLabelList the pointer form.
		/// </summary>
		public static void ToStringLabelList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StringLabel> collection)
		{
			Module1.FillStringLabelListFromData(data, deepCopy, collection);
		}
		public static void ToStringLabelList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StringLabel> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadStringLabelList(reader, collection);
			}
		}
		public static void ToStringLabelList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StringLabel> collection)
		{
			Module1.FillStringLabelListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// Stripe1D read from a pointer. It follows the same External/Internal choice and
		/// int.MaxValue bound as every reader-based overload.
		/// </summary>
		public static Stripe1D ToStripe1D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadStripe1D(reader);
			}
		}
		public static Stripe1D ToStripe1D (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToStripe1D(data, deepCopy);
		}		
		public static Stripe1D ToStripe1D(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToStripe1D(data, deepCopy);
		}
		/// <summary>
		/// Data and byte[] list inputs share FillStripe1DListFromData, with results placed in
		/// collection.
		/// </summary>
		public static void ToStripe1DList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Stripe1D> collection)
		{
			Module1.FillStripe1DListFromData(data, deepCopy, collection);
		}
		public static void ToStripe1DList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Stripe1D> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadStripe1DList(reader, collection);
			}
		}
		public static void ToStripe1DList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Stripe1D> collection)
		{
			Module1.FillStripe1DListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// StripeScanParams read from a pointer through ReadStripeScanParams.
		/// </summary>
		public static StripeScanParams ToStripeScanParams(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadStripeScanParams(reader);
			}
		}
		public static StripeScanParams ToStripeScanParams (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToStripeScanParams(data, deepCopy);
		}		
		public static StripeScanParams ToStripeScanParams(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DataToStripeScanParams(data, deepCopy);
		}
		/// <summary>
		/// FillStripeScanParamsListFromData handles both non-pointer list inputs for this type.
		/// </summary>
		public static void ToStripeScanParamsList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StripeScanParams> collection)
		{
			Module1.FillStripeScanParamsListFromData(data, deepCopy, collection);
		}
		public static void ToStripeScanParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StripeScanParams> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadStripeScanParamsList(reader, collection);
			}
		}
		public static void ToStripeScanParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StripeScanParams> collection)
		{
			Module1.FillStripeScanParamsListFromData(data, deepCopy, collection);
		}
		/// <summary>
		/// StripeScanParams3D uses Module1 names without the Stripe prefix for its non-pointer
		/// paths: DeserializeScanParams3D for single values and PopulateScanParams3DList for lists.
		/// Only the pointer paths keep the full type name.
		/// </summary>
		public static StripeScanParams3D ToStripeScanParams3D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadStripeScanParams3D(reader);
			}
		}
		public static StripeScanParams3D ToStripeScanParams3D (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeScanParams3D(data, deepCopy);
		}		
		public static StripeScanParams3D ToStripeScanParams3D(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeScanParams3D(data, deepCopy);
		}
		public static void ToStripeScanParams3DList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StripeScanParams3D> collection)
		{
			Module1.PopulateScanParams3DList(data, deepCopy, collection);
		}
		/// <summary>
		/// Pointer list form. ReadStripeScanParams3DList fills the caller's collection from a
		/// reader scoped to this call.
		/// </summary>
		public static void ToStripeScanParams3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StripeScanParams3D> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadStripeScanParams3DList(reader, collection);
			}
		}
		public static void ToStripeScanParams3DList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<StripeScanParams3D> collection)
		{
			Module1.PopulateScanParams3DList(data, deepCopy, collection);
		}
		/// <summary>
		/// Surface read from a pointer through ReadSurface. The byte[] and Data forms below use
		/// DeserializeSurface instead.
		/// </summary>
		public static Surface ToSurface(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadSurface(reader);
			}
		}
		public static Surface ToSurface (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSurface(data, deepCopy);
		}		
		public static Surface ToSurface(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSurface(data, deepCopy);
		}
		/// <summary>
		/// PopulateSurfaceList takes both Data and byte[] list input and delivers results through
		/// collection.
		/// </summary>
		public static void ToSurfaceList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Surface> collection)
		{
			Module1.PopulateSurfaceList(data, deepCopy, collection);
		}
		public static void ToSurfaceList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Surface> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadSurfaceList(reader, collection);
			}
		}
		public static void ToSurfaceList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Surface> collection)
		{
			Module1.PopulateSurfaceList(data, deepCopy, collection);
		}
		/// <summary>
		/// SurfaceCoordinatesFormat read from a pointer. deepCopy true gives BinaryMode.External
		/// and false gives BinaryMode.Internal, as elsewhere.
		/// </summary>
		public static SurfaceCoordinatesFormat ToSurfaceCoordinatesFormat(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadSurfaceCoordinatesFormat(reader);
			}
		}
		public static SurfaceCoordinatesFormat ToSurfaceCoordinatesFormat (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSurfaceCoordinatesFormat(data, deepCopy);
		}		
		public static SurfaceCoordinatesFormat ToSurfaceCoordinatesFormat(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSurfaceCoordinatesFormat(data, deepCopy);
		}
		/// <summary>
		/// Data and byte[] list inputs share PopulateSurfaceCoordinatesFormatList. The pointer list
		/// form uses ReadSurfaceCoordinatesFormatList.
		/// </summary>
		public static void ToSurfaceCoordinatesFormatList(Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<SurfaceCoordinatesFormat> collection)
		{
			Module1.PopulateSurfaceCoordinatesFormatList(data, deepCopy, collection);
		}
		public static void ToSurfaceCoordinatesFormatList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<SurfaceCoordinatesFormat> collection)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				Module1.ReadSurfaceCoordinatesFormatList(reader, collection);
			}
		}
		public static void ToSurfaceCoordinatesFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<SurfaceCoordinatesFormat> collection)
		{
			Module1.PopulateSurfaceCoordinatesFormatList(data, deepCopy, collection);
		}
		/// <summary>
		/// SurfaceEdge1D read from a pointer through ReadSurfaceEdge1D, on a reader disposed when
		/// the call returns or throws.
		/// </summary>
		public static SurfaceEdge1D ToSurfaceEdge1D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			using(var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
			{
				return Module1.ReadSurfaceEdge1D(reader);
			}
		}
		/// <summary>
		/// Byte-array read of a single SurfaceEdge1D through DeserializeSurfaceEdge1D, passing
		/// deepCopy on unchanged like the other byte[] overloads.
		/// </summary>
		public static SurfaceEdge1D ToSurfaceEdge1D (byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
		{
			return Module1.DeserializeSurfaceEdge1D(data, deepCopy);
		}		
	}
}
