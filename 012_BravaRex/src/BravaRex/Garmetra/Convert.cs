/*
 * Converts between the program's vision types and Garmetra data, in both directions. Reading goes
 * through ToImage, ToRegion and ToAnchor3D overloads that take a native pointer, a byte array or a
 * Garmetra.Data value. The pointer overloads wrap the memory in a BinaryReader and pass it to a
 * Module1 reader, while the others pass straight to a Module1 deserializer. ToBitmap builds on
 * ToImage to turn data into a System.Drawing bitmap, optionally scaled. Writing goes through
 * ToGarmetra overloads, mostly in pairs of a list form and a single-value form, each passing the
 * value, the deepCopy flag and a fixed type name to Module1.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections.Generic;
using Garmetra;
				
namespace BravaRex.Garmetra {
public partial class Convert {
 /// <summary>
 /// Returns null when the data yields no image or an invalid one, and otherwise a bitmap at the
 /// image's own size. The intermediate image is disposed in the finally block on every path,
 /// including after CreateBitmap returns, so the caller receives only the Bitmap.
 /// </summary>
 public static Bitmap ToBitmap(global::Garmetra.Data data) {
  var image = ToImage (data);
  try {
   if(image == null || !image.Valid) {
    return null;
   }
   return image.CreateBitmap ();
  } finally {
   // The null check is needed because ToImage returns null for null or nil data, and the finally
   // block still runs in that case.
   if(image != null) {
    ((System.IDisposable) (image)).Dispose ();
   }
  }
 }
 /// <summary>
 /// Scales so the longer side equals length and the shorter side keeps the image's aspect ratio,
 /// then asks the image for a bitmap of that size, passing highScalingQuality through unchanged.
 /// Null and invalid images give null, as in the unscaled overload, and the image is disposed the
 /// same way.
 /// </summary>
 public static Bitmap ToBitmap(global::Garmetra.Data data, int length, [MarshalAs(UnmanagedType.U1)] bool highScalingQuality) {
  var image = ToImage (data);
  try {
   if(image == null || !image.Valid) {
    return null;
   }
   int width = image.Width;
   int height = image.Height;
   // Example: a 640x480 image with length 200 takes this branch, giving height = 480 / 640 * 200 =
   // 150 and width 200. A square image goes to the else branch, where width = 1 * length, so both
   // sides become length.
   if(width > height) {
    height = (int)((double)(float)height / (double)(float)width * length);
    width = length;
   } else {
    // The cast to int truncates, so a 300x1000 image with length 128 gives width (int)38.4 = 38
    // and height 128.
    width = (int)((double)(float)width / (double)(float)height * length);
    height = length;
   }
   // The Max calls keep each side at least 1: a 1000x1 image scaled to length 100 computes height
   // 0.1, truncated to 0, which becomes 1.
   return image.CreateBitmap (System.Math.Max (width, 1), System.Math.Max (height, 1), highScalingQuality);
  } finally {
   if(image != null) {
    ((System.IDisposable) (image)).Dispose ();
   }
  }
 }
 /// <summary>
 /// Reads an image from native memory. deepCopy selects BinaryMode.External, otherwise Internal,
 /// and the reader is disposed in the finally block whether or not ReadImage throws.
 /// </summary>
 public static Image ToImage(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  // Int32.MaxValue is passed as the third constructor argument. The same construction appears in
  // every pointer overload here, so a change to the mode mapping belongs in all of them.
  BinaryReader binaryReader = new BinaryReader (data, deepCopy ? BinaryMode.External : BinaryMode.Internal, System.Int32.MaxValue);
  try {
   return Module1.ReadImage (binaryReader);
  } finally {
   binaryReader.Dispose ();
  }
 }
 /// <summary>
 /// The byte-array and Data forms that take a deepCopy flag both go through
 /// Module1.DeserializeImage. The single-argument ToImage(Data) below reads the fields itself
 /// instead.
 /// </summary>
 public static Image ToImage(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.DeserializeImage (data, deepCopy);
 }
 public static Image ToImage(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.DeserializeImage (data, deepCopy);
 }
 /// <summary>
 /// Converts data by its TypeName. Null or nil data gives null, an Image record is rebuilt from its
 /// fields, a Region record is drawn into a new image, and any other type name throws
 /// ArgumentException.
 /// </summary>
 public static Image ToImage(global::Garmetra.Data data) {
  if(((data!=null) && !(data.IsNil))) {
   if(data.TypeName == "Image") {
    // Passes Width, Height, Pitch, the Type enum's selected value cast to PlainType, Depth, and
    // both the Data blob's Data and Pointer to the Image constructor. Each field is looked up
    // through a fresh asStruct call.
    return new Image (data.asStruct ()["Width"].asInt ().Value, data.asStruct ()["Height"].asInt ().Value, data.asStruct ()["Pitch"].asInt ().Value, (PlainType) (data.asStruct ()["Type"].asEnum ().Selected), data.asStruct ()["Depth"].asInt ().Value, data.asStruct ()["Data"].asBlob ().Data, data.asStruct ()["Data"].asBlob ().Pointer);
   }else   if(data.TypeName == "Region") {
    // The region is read with deepCopy true and disposed in the finally block once the image has
    // been drawn from it, so only the image leaves this method.
    Region r = ToRegion (data, true);
    try {
     return ToImage (r);
    } finally {
     if(r != null) {
      ((System.IDisposable) (r)).Dispose ();
     }
    }
   }else {
    throw new System.ArgumentException ("Data couldn\'t be converted to an Image.");
   }
  }else {
   return null;
  }
 }
 /// <summary>
 /// A new image of the region's frame with the region's pixels set, drawn by the native library.
 /// </summary>
 public static Image ToImage(Region region) {
  // An empty image is created here and handed to the native call as the destination. The region is
  // not disposed here, so the caller keeps ownership of it.
  var image = new Image ();
  BravaRexKit.AVL.RegionToImage (region, image);
  return image;
 }
 /// <summary>
 /// Uses the same reader pattern as the pointer form of ToImage: deepCopy selects External or
 /// Internal mode, and the reader is disposed after ReadRegion even if that call throws.
 /// </summary>
 public static Region ToRegion(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  BinaryReader binaryReader = new BinaryReader (data, deepCopy ? BinaryMode.External : BinaryMode.Internal, System.Int32.MaxValue);
  try {
   return Module1.ReadRegion (binaryReader);
  } finally {
   binaryReader.Dispose ();
  }
 }
 /// <summary>
 /// Byte-array and Data inputs both go to Module1.DataToRegion with the caller's deepCopy flag.
 /// ToImage(Data) uses the Data form with deepCopy true for Region records.
 /// </summary>
 public static Region ToRegion(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.DataToRegion (data, deepCopy);
 }
 public static Region ToRegion(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.DataToRegion (data, deepCopy);
 }
 /// <summary>
 /// Pointer form of the Anchor3D reader, with the same BinaryReader setup and disposal as ToImage
 /// and ToRegion.
 /// </summary>
 public static Anchor3D ToAnchor3D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  BinaryReader binaryReader = new BinaryReader (data, deepCopy ? BinaryMode.External : BinaryMode.Internal, System.Int32.MaxValue);
  try {
   return Module1.ReadAnchor3D (binaryReader);
  } finally {
   binaryReader.Dispose ();
  }
 }
 /// <summary>
 /// Both non-pointer forms forward to ConvertDataToAnchor3D with the caller's deepCopy flag.
 /// </summary>
 public static Anchor3D ToAnchor3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertDataToAnchor3D (data, deepCopy);
 }
 public static Anchor3D ToAnchor3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertDataToAnchor3D (data, deepCopy);
 }
 /// <summary>
 /// The list readers return void and pass the caller's collection to Module1, so any result reaches
 /// the caller only through that collection, which must exist before the call. The Data and
 /// byte-array forms share ReadAnchor3DListFromData.
 /// </summary>
 public static void ToAnchor3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Anchor3D> collection) {
  Module1.ReadAnchor3DListFromData (data, deepCopy, collection);
 }
 /// <summary>
 /// Pointer form: wraps the memory in a BinaryReader as elsewhere and disposes it after
 /// ReadAnchor3DList, whether or not that call throws.
 /// </summary>
 public static void ToAnchor3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Anchor3D> collection) {
  BinaryReader binaryReader = new BinaryReader (data, deepCopy ? BinaryMode.External : BinaryMode.Internal, System.Int32.MaxValue);
  try {
   Module1.ReadAnchor3DList (binaryReader, collection);
  } finally {
   binaryReader.Dispose ();
  }
 }
 public static void ToAnchor3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Anchor3D> collection) {
  Module1.ReadAnchor3DListFromData (data, deepCopy, collection);
 }
 /// <summary>
 /// Every ToGarmetra overload passes the type name to record in the data. Single values use the type's
 /// own name and lists use that name followed by "Array". ToImage dispatches on TypeName, so these
 /// strings must stay in step with whatever reads the data back.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<WeaverModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WeaverModelIdListToData (value, deepCopy, "WeaverModelIdArray");
 }
 public static global::Garmetra.Data ToGarmetra(WeaverModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WeaverModelIdToData (value, deepCopy, "WeaverModelId");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Vector3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Vector3DListToData (value, deepCopy, "Vector3DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Vector3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Vector3DToData (value, deepCopy, "Vector3D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Vector2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Vector2DListToData (value, deepCopy, "Vector2DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Vector2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Vector2DToData (value, deepCopy, "Vector2D");
 }
 /// <summary>
 /// The recorded name keeps the type's underscore, so the list form writes ValueLimits_f64Array
 /// while the helper name drops it as ValueLimitsF64.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<ValueLimits_f64> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ValueLimitsF64ListToData (value, deepCopy, "ValueLimits_f64Array");
 }
 public static global::Garmetra.Data ToGarmetra(ValueLimits_f64 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ValueLimitsF64ToData (value, deepCopy, "ValueLimits_f64");
 }
 public static global::Garmetra.Data ToGarmetra(IList<ValueLimits> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ValueLimitsListToData (value, deepCopy, "ValueLimitsArray");
 }
 public static global::Garmetra.Data ToGarmetra(ValueLimits value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ValueLimitsToData (value, deepCopy, "ValueLimits");
 }
 /// <summary>
 /// The Text and Texem helpers are named Wrap...AsData rather than ...ToData, but they take the
 /// same value, deepCopy and type-name arguments as the rest.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<TextThresholdingMethod> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTextThresholdingMethodsAsData (value, deepCopy, "TextThresholdingMethodArray");
 }
 public static global::Garmetra.Data ToGarmetra(TextThresholdingMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTextThresholdingMethodAsData (value, deepCopy, "TextThresholdingMethod");
 }
 public static global::Garmetra.Data ToGarmetra(IList<TextSegmentationMethod> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTextSegmentationMethodsAsData (value, deepCopy, "TextSegmentationMethodArray");
 }
 public static global::Garmetra.Data ToGarmetra(TextSegmentationMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTextSegmentationMethodAsData (value, deepCopy, "TextSegmentationMethod");
 }
 public static global::Garmetra.Data ToGarmetra(IList<TextSegmentation> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTextSegmentationsAsData (value, deepCopy, "TextSegmentationArray");
 }
 public static global::Garmetra.Data ToGarmetra(TextSegmentation value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTextSegmentationAsData (value, deepCopy, "TextSegmentation");
 }
 public static global::Garmetra.Data ToGarmetra(IList<TexemModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTexemModelsAsData (value, deepCopy, "TexemModelArray");
 }
 public static global::Garmetra.Data ToGarmetra(TexemModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.WrapTexemModelAsData (value, deepCopy, "TexemModel");
 }
 public static global::Garmetra.Data ToGarmetra(IList<TensorFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.TensorFormatListToData (value, deepCopy, "TensorFormatArray");
 }
 public static global::Garmetra.Data ToGarmetra(TensorFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.TensorFormatToData (value, deepCopy, "TensorFormat");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Tensor> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.TensorListToData (value, deepCopy, "TensorArray");
 }
 public static global::Garmetra.Data ToGarmetra(Tensor value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.TensorToData (value, deepCopy, "Tensor");
 }
 /// <summary>
 /// Both telecentric camera model forms call CameraModelListToData and CameraModelToData, whose
 /// names omit Telecentric. The recorded type names still carry the full TelecentricCameraModel
 /// name.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<TelecentricCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.CameraModelListToData (value, deepCopy, "TelecentricCameraModelArray");
 }
 public static global::Garmetra.Data ToGarmetra(TelecentricCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.CameraModelToData (value, deepCopy, "TelecentricCameraModel");
 }
 public static global::Garmetra.Data ToGarmetra(IList<TelecentricCameraBasicParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.BasicParamsListToData (value, deepCopy, "TelecentricCameraBasicParamsArray");
 }
 public static global::Garmetra.Data ToGarmetra(TelecentricCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeTelecentricCameraBasicParamsToData (value, deepCopy, "TelecentricCameraBasicParams");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SvmModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeSvmModelListToData (value, deepCopy, "SvmModelArray");
 }
 public static global::Garmetra.Data ToGarmetra(SvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeSvmModelToData (value, deepCopy, "SvmModel");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceStripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeSurfaceStripe1DListToData (value, deepCopy, "SurfaceStripe1DArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceStripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeSurfaceStripe1DToData (value, deepCopy, "SurfaceStripe1D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceRidge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeSurfaceRidge1DListToData (value, deepCopy, "SurfaceRidge1DArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceRidge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeSurfaceRidge1DToData (value, deepCopy, "SurfaceRidge1D");
 }
 /// <summary>
 /// The Surface helpers in this stretch drop the Surface prefix from their method names, as in
 /// VerificationToData, FormatToData, ExtremumToData and EdgeToData, while the recorded names keep
 /// it.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.VerificationListToData (value, deepCopy, "SurfaceLocalExtremaVerificationArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.VerificationToData (value, deepCopy, "SurfaceLocalExtremaVerification");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.FormatListToData (value, deepCopy, "SurfaceFormatArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.FormatToData (value, deepCopy, "SurfaceFormat");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ExtremumListToData (value, deepCopy, "SurfaceExtremumArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ExtremumToData (value, deepCopy, "SurfaceExtremum");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceEdge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.EdgeListToData (value, deepCopy, "SurfaceEdge1DArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceEdge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.EdgeToData (value, deepCopy, "SurfaceEdge1D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SurfaceCoordinatesFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertSurfaceCoordinatesFormatListToData (value, deepCopy, "SurfaceCoordinatesFormatArray");
 }
 public static global::Garmetra.Data ToGarmetra(SurfaceCoordinatesFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertSurfaceCoordinatesFormatToData (value, deepCopy, "SurfaceCoordinatesFormat");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Surface> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertSurfaceListToData (value, deepCopy, "SurfaceArray");
 }
 public static global::Garmetra.Data ToGarmetra(Surface value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertSurfaceToData (value, deepCopy, "Surface");
 }
 /// <summary>
 /// The helper names drop Stripe, but the recorded names keep the full StripeScanParams3D, so they
 /// are distinct from the ridge parameters below.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<StripeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertScanParams3DListToData (value, deepCopy, "StripeScanParams3DArray");
 }
 public static global::Garmetra.Data ToGarmetra(StripeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ConvertScanParams3DToData (value, deepCopy, "StripeScanParams3D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<StripeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.StripeScanParamsListToData (value, deepCopy, "StripeScanParamsArray");
 }
 public static global::Garmetra.Data ToGarmetra(StripeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.StripeScanParamsToData (value, deepCopy, "StripeScanParams");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Stripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Stripe1DListToData (value, deepCopy, "Stripe1DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Stripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Stripe1DToData (value, deepCopy, "Stripe1D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<StringLabel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.StringLabelListToData (value, deepCopy, "StringLabelArray");
 }
 public static global::Garmetra.Data ToGarmetra(StringLabel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.StringLabelToData (value, deepCopy, "StringLabel");
 }
 /// <summary>
 /// For strings the recorded names are String and StringArray, spelled as the type name and not as
 /// the C# keyword string.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<string> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.StringListToData (value, deepCopy, "StringArray");
 }
 public static global::Garmetra.Data ToGarmetra(string value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.StringToData (value, deepCopy, "String");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Sphere3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Sphere3DListToData (value, deepCopy, "Sphere3DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Sphere3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Sphere3DToData (value, deepCopy, "Sphere3D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SpatialMap> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SpatialMapListToData (value, deepCopy, "SpatialMapArray");
 }
 public static global::Garmetra.Data ToGarmetra(SpatialMap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SpatialMapToData (value, deepCopy, "SpatialMap");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Size> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SizeListToData (value, deepCopy, "SizeArray");
 }
 public static global::Garmetra.Data ToGarmetra(Size value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SizeToData (value, deepCopy, "Size");
 }
 /// <summary>
 /// Deprecated and current shape regions are written under separate names, ShapeRegionDeprecated
 /// and ShapeRegion, so a reader can tell one record from the other.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<ShapeRegionDeprecated> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.DeprecatedShapeRegionListToData (value, deepCopy, "ShapeRegionDeprecatedArray");
 }
 public static global::Garmetra.Data ToGarmetra(ShapeRegionDeprecated value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.DeprecatedShapeRegionToData (value, deepCopy, "ShapeRegionDeprecated");
 }
 public static global::Garmetra.Data ToGarmetra(IList<ShapeRegion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ShapeRegionListToData (value, deepCopy, "ShapeRegionArray");
 }
 public static global::Garmetra.Data ToGarmetra(ShapeRegion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.ShapeRegionToData (value, deepCopy, "ShapeRegion");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SegmentScanField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SegmentScanFieldListToData (value, deepCopy, "SegmentScanFieldArray");
 }
 public static global::Garmetra.Data ToGarmetra(SegmentScanField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SegmentScanFieldToData (value, deepCopy, "SegmentScanField");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SegmentInstancesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SegmentInstancesModelIdListToData (value, deepCopy, "SegmentInstancesModelIdArray");
 }
 public static global::Garmetra.Data ToGarmetra(SegmentInstancesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SegmentInstancesModelIdToData (value, deepCopy, "SegmentInstancesModelId");
 }
 /// <summary>
 /// The segment field and Segment2D/Segment3D overloads use SerializeGarmetra... helpers, again
 /// with the plain type name and the Array suffix for lists.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<SegmentFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeGarmetraIListOfSegmentFittingField (value, deepCopy, "SegmentFittingFieldArray");
 }
 public static global::Garmetra.Data ToGarmetra(SegmentFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeGarmetraSegmentFittingField (value, deepCopy, "SegmentFittingField");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Segment3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeGarmetraIListOfSegment3D (value, deepCopy, "Segment3DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Segment3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeGarmetraSegment3D (value, deepCopy, "Segment3D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Segment2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeGarmetraIListOfSegment2D (value, deepCopy, "Segment2DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Segment2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SerializeGarmetraSegment2D (value, deepCopy, "Segment2D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<SamplingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  // The list form calls the generically named SerializeGarmetra, so the IList<SamplingParams>
  // argument decides which Module1 method binds. The recorded name is still SamplingParamsArray.
  return Module1.SerializeGarmetra (value, deepCopy, "SamplingParamsArray");
 }
 public static global::Garmetra.Data ToGarmetra(SamplingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.SamplingParamsToData (value, deepCopy, "SamplingParams");
 }
 public static global::Garmetra.Data ToGarmetra(IList<Ring2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Ring2DListToData (value, deepCopy, "Ring2DArray");
 }
 public static global::Garmetra.Data ToGarmetra(Ring2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.Ring2DToData (value, deepCopy, "Ring2D");
 }
 public static global::Garmetra.Data ToGarmetra(IList<RidgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.RidgeScanParams3DListToData (value, deepCopy, "RidgeScanParams3DArray");
 }
 public static global::Garmetra.Data ToGarmetra(RidgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.RidgeScanParams3DToData (value, deepCopy, "RidgeScanParams3D");
 }
 /// <summary>
 /// Recorded as RidgeScanParamsArray, distinct from RidgeScanParams3DArray above, so readers can
 /// tell the two parameter types apart.
 /// </summary>
 public static global::Garmetra.Data ToGarmetra(IList<RidgeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
  return Module1.RidgeScanParamsListToData (value, deepCopy, "RidgeScanParamsArray");
 }
}
}
