/*
 * Turns serialized input into geometry, camera, PDF417 and PCA model objects by forwarding every
 * call to a helper on Module1. Each target type is reached from up to three input forms: a byte
 * array, a Garmetra.Data value, or a raw IntPtr. Byte-array and Data inputs go straight to a
 * Module1 helper that also receives the deepCopy flag. IntPtr inputs are first wrapped in a
 * BinaryReader whose mode comes from deepCopy, then handed to a reader-based Module1 method. List
 * variants return nothing and deliver their results through the caller's IList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BravaRex.Garmetra
{
    public partial class Convert
    {
        /// <summary>
        /// Passes the bytes and the deepCopy flag to Module1.ReadPcaModel and returns its result
        /// unchanged. The U1 attribute marks the flag as a one-byte boolean, which only matters
        /// when the method is reached through interop marshaling; plain managed callers pass an
        /// ordinary bool.
        /// </summary>
        public static PCAModel ToPCAModel(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ReadPcaModel(data, deepCopy);
        }

        /// <summary>
        /// Calls the same Module1.ReadPcaModel name as the byte-array overload. The compiler picks
        /// the Garmetra.Data overload from the argument's static type, so a caller holding the
        /// value typed as object would not bind here.
        /// </summary>
        public static PCAModel ToPCAModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ReadPcaModel(data, deepCopy);
        }

        /// <summary>
        /// Module1.FillPcaModelsFromData receives the caller's list directly. This wrapper returns
        /// nothing, so the decoded models reach the caller only through that list. Whether existing
        /// entries are kept depends on the helper, not on this method.
        /// </summary>
        public static void ToPCAModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PCAModel> collection)
        {
            global::Module1.FillPcaModelsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Wraps the pointer in a BinaryReader before decoding. A deepCopy of true selects
        /// BinaryMode.External and false selects BinaryMode.Internal, and the third argument is
        /// Int32.MaxValue. For example, deepCopy = false yields new BinaryReader(data,
        /// BinaryMode.Internal, 2147483647), and every pointer overload in this class builds its
        /// reader the same way.
        /// </summary>
        public static void ToPCAModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PCAModel> collection)
        {
            // The using block disposes the reader when ReadPCAModelList returns or throws. The
            // reader therefore lives only for the duration of this call, and Module1 gets it
            // already constructed, never the raw pointer.
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPCAModelList(reader, collection);
            }
        }

        /// <summary>
        /// Byte-array counterpart of the Data list overload; both share the FillPcaModelsFromData
        /// helper name and forward the same deepCopy flag.
        /// </summary>
        public static void ToPCAModelList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PCAModel> collection)
        {
            global::Module1.FillPcaModelsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// The PDF417Code conversions include a pointer overload that returns a single item. It
        /// reads exactly one PDF417Code through the reader-based Module1.ReadPDF417Code, using the
        /// same External/Internal mode mapping as the list overloads.
        /// </summary>
        public static PDF417Code ToPDF417Code(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                // A return inside using still disposes the reader before control leaves the
                // method. ReadPDF417Code has already produced its value by then, so the returned
                // object is what the caller receives after disposal.
                return global::Module1.ReadPDF417Code(reader);
            }
        }

        /// <summary>
        /// Mind the casing: the byte-array and Data routes call ReadPdf417Code, a different Module1
        /// member from the reader-based ReadPDF417Code above. Swapping one for the other changes
        /// which input type is expected.
        /// </summary>
        public static PDF417Code ToPDF417Code(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ReadPdf417Code(data, deepCopy);
        }

        /// <summary>
        /// Garmetra.Data input resolves to the Data overload of ReadPdf417Code and returns its
        /// result as is.
        /// </summary>
        public static PDF417Code ToPDF417Code(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ReadPdf417Code(data, deepCopy);
        }

        /// <summary>
        /// Fills the caller's list through FillPdf417CodesFromData. The plural "Codes"
        /// distinguishes this helper from the single-item ReadPdf417Code.
        /// </summary>
        public static void ToPDF417CodeList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417Code> collection)
        {
            global::Module1.FillPdf417CodesFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer route for a list of codes: ReadPDF417CodeList reads from the reader while the
        /// using block keeps it open.
        /// </summary>
        public static void ToPDF417CodeList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417Code> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPDF417CodeList(reader, collection);
            }
        }

        /// <summary>
        /// Shares FillPdf417CodesFromData with the Data overload, so both list routes for
        /// non-pointer input behave alike for a given deepCopy value.
        /// </summary>
        public static void ToPDF417CodeList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417Code> collection)
        {
            global::Module1.FillPdf417CodesFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Same pattern for PDF417CodeParams. ReadPDF417CodeParams consumes the reader, while the
        /// differently cased ReadPdf417CodeParams handles bytes and Data.
        /// </summary>
        public static PDF417CodeParams ToPDF417CodeParams(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPDF417CodeParams(reader);
            }
        }

        /// <summary>
        /// Returns whatever ReadPdf417CodeParams produces from the byte array. deepCopy is passed
        /// through untouched.
        /// </summary>
        public static PDF417CodeParams ToPDF417CodeParams(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ReadPdf417CodeParams(data, deepCopy);
        }

        /// <summary>
        /// Data overload of the same ReadPdf417CodeParams helper.
        /// </summary>
        public static PDF417CodeParams ToPDF417CodeParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ReadPdf417CodeParams(data, deepCopy);
        }

        /// <summary>
        /// List results for Data input come from FillPdf417CodeParamsFromData writing into the
        /// supplied collection.
        /// </summary>
        public static void ToPDF417CodeParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417CodeParams> collection)
        {
            global::Module1.FillPdf417CodeParamsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// The reader mode follows deepCopy exactly as in the other pointer overloads.
        /// ReadPDF417CodeParamsList then reads the list from that reader.
        /// </summary>
        public static void ToPDF417CodeParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417CodeParams> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPDF417CodeParamsList(reader, collection);
            }
        }

        /// <summary>
        /// Byte-array list route, sharing FillPdf417CodeParamsFromData with the Data overload
        /// above.
        /// </summary>
        public static void ToPDF417CodeParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417CodeParams> collection)
        {
            global::Module1.FillPdf417CodeParamsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// For PDF417DetectionParams, the non-pointer helpers are named DeserializeDetectionParams
        /// and PopulateDetectionParamsList instead of following the Read/Fill naming. Anyone
        /// tracing a type into Module1 must follow these helper names rather than guess them from
        /// the type name.
        /// </summary>
        public static PDF417DetectionParams ToPDF417DetectionParams(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPDF417DetectionParams(reader);
            }
        }

        /// <summary>
        /// Byte input goes to DeserializeDetectionParams together with the deepCopy flag.
        /// </summary>
        public static PDF417DetectionParams ToPDF417DetectionParams(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializeDetectionParams(data, deepCopy);
        }

        /// <summary>
        /// Same DeserializeDetectionParams name, with the Data overload chosen by argument type.
        /// </summary>
        public static PDF417DetectionParams ToPDF417DetectionParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializeDetectionParams(data, deepCopy);
        }

        /// <summary>
        /// PopulateDetectionParamsList writes the results into the caller's collection; nothing is
        /// returned here.
        /// </summary>
        public static void ToPDF417DetectionParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417DetectionParams> collection)
        {
            global::Module1.PopulateDetectionParamsList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer list route: ReadPDF417DetectionParamsList reads from a reader that is disposed
        /// when this block ends.
        /// </summary>
        public static void ToPDF417DetectionParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417DetectionParams> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPDF417DetectionParamsList(reader, collection);
            }
        }

        /// <summary>
        /// Byte-array list route through PopulateDetectionParamsList.
        /// </summary>
        public static void ToPDF417DetectionParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PDF417DetectionParams> collection)
        {
            global::Module1.PopulateDetectionParamsList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pinhole camera basic parameters follow the three-input pattern. The reader path uses
        /// ReadPinholeCameraBasicParams, and the other paths use DeserializeBasicCameraParams and
        /// PopulateBasicCameraParamsList.
        /// </summary>
        public static PinholeCameraBasicParams ToPinholeCameraBasicParams(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPinholeCameraBasicParams(reader);
            }
        }

        /// <summary>
        /// Bytes and deepCopy go to DeserializeBasicCameraParams, and its result is returned
        /// directly.
        /// </summary>
        public static PinholeCameraBasicParams ToPinholeCameraBasicParams(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializeBasicCameraParams(data, deepCopy);
        }

        public static PinholeCameraBasicParams ToPinholeCameraBasicParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializeBasicCameraParams(data, deepCopy);
        }

        /// <summary>
        /// Data list route: PopulateBasicCameraParamsList receives the caller's collection.
        /// </summary>
        public static void ToPinholeCameraBasicParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PinholeCameraBasicParams> collection)
        {
            global::Module1.PopulateBasicCameraParamsList(data, deepCopy, collection);
        }

        /// <summary>
        /// ReadPinholeCameraBasicParamsList runs inside the using block, so the reader stays valid
        /// only while the list is being read.
        /// </summary>
        public static void ToPinholeCameraBasicParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PinholeCameraBasicParams> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPinholeCameraBasicParamsList(reader, collection);
            }
        }

        public static void ToPinholeCameraBasicParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PinholeCameraBasicParams> collection)
        {
            global::Module1.PopulateBasicCameraParamsList(data, deepCopy, collection);
        }

        /// <summary>
        /// PinholeCameraModel uses ReadPinholeCameraModel for pointers and
        /// DeserializePinholeCameraModel for bytes and Data. The model type and the basic-params
        /// type above have separate helpers and should not be interchanged.
        /// </summary>
        public static PinholeCameraModel ToPinholeCameraModel(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPinholeCameraModel(reader);
            }
        }

        public static PinholeCameraModel ToPinholeCameraModel(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializePinholeCameraModel(data, deepCopy);
        }

        public static PinholeCameraModel ToPinholeCameraModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializePinholeCameraModel(data, deepCopy);
        }

        /// <summary>
        /// Both non-pointer list routes share PopulatePinholeCameraModelList.
        /// </summary>
        public static void ToPinholeCameraModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PinholeCameraModel> collection)
        {
            global::Module1.PopulatePinholeCameraModelList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer list of camera models is read by ReadPinholeCameraModelList from the disposable
        /// reader.
        /// </summary>
        public static void ToPinholeCameraModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PinholeCameraModel> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPinholeCameraModelList(reader, collection);
            }
        }

        public static void ToPinholeCameraModelList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PinholeCameraModel> collection)
        {
            global::Module1.PopulatePinholeCameraModelList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pixel conversions: ReadPixel and ReadPixelList consume readers, while DeserializePixel
        /// and PopulatePixelList take bytes or Data with the deepCopy flag.
        /// </summary>
        public static Pixel ToPixel(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPixel(reader);
            }
        }

        public static Pixel ToPixel(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializePixel(data, deepCopy);
        }

        public static Pixel ToPixel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DeserializePixel(data, deepCopy);
        }

        /// <summary>
        /// Data list route: PopulatePixelList receives the caller's collection.
        /// </summary>
        public static void ToPixelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Pixel> collection)
        {
            global::Module1.PopulatePixelList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer list of pixels, read inside a using block with the usual mode mapping.
        /// </summary>
        public static void ToPixelList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Pixel> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPixelList(reader, collection);
            }
        }

        public static void ToPixelList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Pixel> collection)
        {
            global::Module1.PopulatePixelList(data, deepCopy, collection);
        }

        /// <summary>
        /// Plane3D conversions: the reader path calls ReadPlane3D, and the other paths use
        /// ConvertDataToPlane3D and FillPlane3DList.
        /// </summary>
        public static Plane3D ToPlane3D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPlane3D(reader);
            }
        }

        /// <summary>
        /// ConvertDataToPlane3D handles the byte array; the same name also serves the Data overload
        /// below.
        /// </summary>
        public static Plane3D ToPlane3D(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ConvertDataToPlane3D(data, deepCopy);
        }

        public static Plane3D ToPlane3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ConvertDataToPlane3D(data, deepCopy);
        }

        public static void ToPlane3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Plane3D> collection)
        {
            global::Module1.FillPlane3DList(data, deepCopy, collection);
        }

        /// <summary>
        /// ReadPlane3DList reads planes from the pointer-backed reader, which is disposed
        /// afterwards.
        /// </summary>
        public static void ToPlane3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Plane3D> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPlane3DList(reader, collection);
            }
        }

        public static void ToPlane3DList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Plane3D> collection)
        {
            global::Module1.FillPlane3DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Point2D follows the Plane3D naming: ReadPoint2D for readers, ConvertDataToPoint2D and
        /// FillPoint2DList otherwise.
        /// </summary>
        public static Point2D ToPoint2D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPoint2D(reader);
            }
        }

        public static Point2D ToPoint2D(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ConvertDataToPoint2D(data, deepCopy);
        }

        public static Point2D ToPoint2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ConvertDataToPoint2D(data, deepCopy);
        }

        public static void ToPoint2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point2D> collection)
        {
            global::Module1.FillPoint2DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer list of 2D points goes through ReadPoint2DList.
        /// </summary>
        public static void ToPoint2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point2D> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPoint2DList(reader, collection);
            }
        }

        public static void ToPoint2DList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point2D> collection)
        {
            global::Module1.FillPoint2DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Point3D mirrors Point2D, with the helper names differing only in the dimension suffix.
        /// Mixing up the 2D and 3D helpers would still compile only if the result types matched, so
        /// the return type guards against it.
        /// </summary>
        public static Point3D ToPoint3D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPoint3D(reader);
            }
        }

        public static Point3D ToPoint3D(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ConvertDataToPoint3D(data, deepCopy);
        }

        public static Point3D ToPoint3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.ConvertDataToPoint3D(data, deepCopy);
        }

        public static void ToPoint3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point3D> collection)
        {
            global::Module1.FillPoint3DList(data, deepCopy, collection);
        }

        /// <summary>
        /// ReadPoint3DList fills the caller's collection from the reader.
        /// </summary>
        public static void ToPoint3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point3D> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPoint3DList(reader, collection);
            }
        }

        public static void ToPoint3DList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point3D> collection)
        {
            global::Module1.FillPoint3DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Point3DGrid uses ReadPoint3DGrid for pointers, DataToPoint3DGrid for single items from
        /// bytes or Data, and FillPoint3DGridsFromData for lists.
        /// </summary>
        public static Point3DGrid ToPoint3DGrid(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPoint3DGrid(reader);
            }
        }

        public static Point3DGrid ToPoint3DGrid(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DataToPoint3DGrid(data, deepCopy);
        }

        public static Point3DGrid ToPoint3DGrid(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DataToPoint3DGrid(data, deepCopy);
        }

        /// <summary>
        /// Grid lists from Data input are written into the caller's collection by
        /// FillPoint3DGridsFromData.
        /// </summary>
        public static void ToPoint3DGridList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point3DGrid> collection)
        {
            global::Module1.FillPoint3DGridsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer route: ReadPoint3DGridList reads the grids while the reader is open.
        /// </summary>
        public static void ToPoint3DGridList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point3DGrid> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPoint3DGridList(reader, collection);
            }
        }

        public static void ToPoint3DGridList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<Point3DGrid> collection)
        {
            global::Module1.FillPoint3DGridsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// PointCloudCoordinateTransform uses ReadPointCloudCoordinateTransform for pointers, and
        /// DataToCoordinateTransform and FillCoordinateTransformsFromData for bytes and Data.
        /// </summary>
        public static PointCloudCoordinateTransform ToPointCloudCoordinateTransform(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPointCloudCoordinateTransform(reader);
            }
        }

        public static PointCloudCoordinateTransform ToPointCloudCoordinateTransform(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DataToCoordinateTransform(data, deepCopy);
        }

        public static PointCloudCoordinateTransform ToPointCloudCoordinateTransform(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DataToCoordinateTransform(data, deepCopy);
        }

        public static void ToPointCloudCoordinateTransformList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PointCloudCoordinateTransform> collection)
        {
            global::Module1.FillCoordinateTransformsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// The reader built from the pointer is passed to ReadPointCloudCoordinateTransformList and
        /// disposed when the list read ends or throws.
        /// </summary>
        public static void ToPointCloudCoordinateTransformList(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PointCloudCoordinateTransform> collection)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                global::Module1.ReadPointCloudCoordinateTransformList(reader, collection);
            }
        }

        public static void ToPointCloudCoordinateTransformList(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<PointCloudCoordinateTransform> collection)
        {
            global::Module1.FillCoordinateTransformsFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Position3D from a pointer is read by ReadPosition3D, with the same External/Internal
        /// choice driven by deepCopy.
        /// </summary>
        public static Position3D ToPosition3D(IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, Int32.MaxValue))
            {
                return global::Module1.ReadPosition3D(reader);
            }
        }

        /// <summary>
        /// Byte input goes to DataToPosition3D with the deepCopy flag, and its result is returned
        /// unchanged.
        /// </summary>
        public static Position3D ToPosition3D(byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy)
        {
            return global::Module1.DataToPosition3D(data, deepCopy);
        }
    }
}
