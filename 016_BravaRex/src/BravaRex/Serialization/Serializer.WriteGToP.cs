/*
 * Gives Serializer a set of static Write overloads that pass a value to a NativeModule write
 * routine, chosen by the value's static type. Most types get three entry points. A public Stream
 * form always passes true as deepCopy. A hidden Stream form forwards the caller's deepCopy
 * unchanged. A hidden form takes an untyped pointer and reinterprets it as a
 * NativeAtl.BinaryWriter pointer. No state is held here and each body is a single forwarding call,
 * so byte layout, buffering and error behaviour all come from NativeModule and the target passed
 * in.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using BravaRex;

namespace BravaRex.Serialization
{
    public partial class Serializer
    {
        /// <summary>
        /// EditorBrowsable(Never) hides this overload from IntelliSense in other assemblies but
        /// leaves it callable. Because the parameter is void*, callers need an unsafe context,
        /// which keeps this pointer path apart from the Stream overloads used in ordinary code.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, PathFittingField value)
        {
            // Casting from void* is not checked by the runtime. The pointer must address a live
            // NativeAtl.BinaryWriter for the whole call, and it is passed straight through. Unlike
            // the Stream forms, this path has no deepCopy argument.
            NativeModule.WritePathFittingField((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the overload ordinary callers reach for a Path. It takes no flag and always
        /// supplies deepCopy = true, so Write(s, p) behaves exactly like Write(s, p, true).
        /// </summary>
        public static  void Write(Stream stream, Path value)
        {
            // The literal true is the only thing that separates this method from the hidden
            // three-argument overload below. Changing it alters what every plain Write(stream,
            // Path) call sends to NativeModule.
            NativeModule.WritePath(stream, value, true);
        }
        /// <summary>
        /// MarshalAs(UnmanagedType.U1) declares the flag as a one-byte unsigned value wherever it
        /// is marshaled. A normal managed call passes the bool as is.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Path value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // deepCopy is handed on untouched. Both true and false reach WritePath, and this
            // method makes no choice of its own.
            NativeModule.WritePath(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Path value)
        {
            // This is the pointer counterpart for Path. The same unchecked cast applies, so a
            // pointer to any other object type is reinterpreted without error at this level.
            NativeModule.WritePath((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default entry for OutputSurfaceFormat. Like the other public Stream
        /// overloads, it fixes deepCopy to true before delegating.
        /// </summary>
        public static  void Write(Stream stream, OutputSurfaceFormat value)
        {
            NativeModule.WriteOutputSurfaceFormat(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OutputSurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards the caller's deepCopy for OutputSurfaceFormat. It is the only Stream
            // route that can send false to WriteOutputSurfaceFormat.
            NativeModule.WriteOutputSurfaceFormat(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OutputSurfaceFormat value)
        {
            // The writer pointer is cast once and forwarded. Its lifetime and validity are the
            // caller's responsibility throughout the native write.
            NativeModule.WriteOutputSurfaceFormat((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This public OrganicModel overload gives the stream to NativeModule along with the value.
        /// Any position handling, flushing or disposal of the stream happens there or in the
        /// caller, not here.
        /// </summary>
        public static  void Write(Stream stream, OrganicModel value)
        {
            NativeModule.WriteOrganicModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OrganicModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The hidden OrganicModel variant lets internal callers choose deepCopy. Both values
            // are passed through unchanged.
            NativeModule.WriteOrganicModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OrganicModel value)
        {
            // This is the pointer variant for OrganicModel. It only reinterprets and forwards, so
            // a null pointer reaches WriteOrganicModel as a null NativeAtl.BinaryWriter pointer.
            NativeModule.WriteOrganicModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public OcrSvmModel entry point, with deepCopy fixed to true.
        /// </summary>
        public static  void Write(Stream stream, OcrSvmModel value)
        {
            NativeModule.WriteOcrSvmModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OcrSvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards an explicit deepCopy for OcrSvmModel without changing it.
            NativeModule.WriteOcrSvmModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OcrSvmModel value)
        {
            NativeModule.WriteOcrSvmModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// OcrResult follows the same three-way pattern. This public form is equivalent to calling
        /// the hidden overload with true.
        /// </summary>
        public static  void Write(Stream stream, OcrResult value)
        {
            NativeModule.WriteOcrResult(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OcrResult value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The caller-chosen flag passes straight to WriteOcrResult.
            NativeModule.WriteOcrResult(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OcrResult value)
        {
            NativeModule.WriteOcrResult((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default OcrModel write. Overload resolution on the static type of value
        /// picks this method, so a variable of another declared type binds to that type's overload
        /// even if the object could be converted.
        /// </summary>
        public static  void Write(Stream stream, OcrModel value)
        {
            NativeModule.WriteOcrModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OcrModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // For OcrModel, the explicit deepCopy overload forwards the flag as given.
            NativeModule.WriteOcrModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OcrModel value)
        {
            // This pointer form targets WriteOcrModel. The cast adds no checks, as in every
            // pointer overload here.
            NativeModule.WriteOcrModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public OcrMlpModel writer, fixed to deepCopy = true.
        /// </summary>
        public static  void Write(Stream stream, OcrMlpModel value)
        {
            NativeModule.WriteOcrMlpModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OcrMlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for OcrMlpModel.
            NativeModule.WriteOcrMlpModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OcrMlpModel value)
        {
            NativeModule.WriteOcrMlpModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default OcrDeployHint write. Like the others, it differs from the hidden
        /// form only in the constant flag.
        /// </summary>
        public static  void Write(Stream stream, OcrDeployHint value)
        {
            NativeModule.WriteOcrDeployHint(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OcrDeployHint value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The caller's deepCopy reaches WriteOcrDeployHint unchanged.
            NativeModule.WriteOcrDeployHint(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OcrDeployHint value)
        {
            NativeModule.WriteOcrDeployHint((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public OcrCandidate overload.
        /// </summary>
        public static  void Write(Stream stream, OcrCandidate value)
        {
            NativeModule.WriteOcrCandidate(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, OcrCandidate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This is the explicit-flag OcrCandidate overload, a direct pass-through.
            NativeModule.WriteOcrCandidate(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, OcrCandidate value)
        {
            // This pointer path serves OcrCandidate, with the same precondition that the pointer
            // is a valid NativeAtl.BinaryWriter.
            NativeModule.WriteOcrCandidate((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default Object2D write with deepCopy = true.
        /// </summary>
        public static  void Write(Stream stream, Object2D value)
        {
            NativeModule.WriteObject2D(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Object2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards the caller's deepCopy for Object2D.
            NativeModule.WriteObject2D(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Object2D value)
        {
            NativeModule.WriteObject2D((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public MlpModel entry.
        /// </summary>
        public static  void Write(Stream stream, MlpModel value)
        {
            NativeModule.WriteMlpModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, MlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This is the explicit deepCopy variant for MlpModel.
            NativeModule.WriteMlpModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, MlpModel value)
        {
            NativeModule.WriteMlpModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default Matrix write. Its signature mirrors every other type here, so adding
        /// a new type means adding three matching overloads that call the matching NativeModule
        /// routine.
        /// </summary>
        public static  void Write(Stream stream, Matrix value)
        {
            NativeModule.WriteMatrix(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Matrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The flag reaches WriteMatrix unchanged.
            NativeModule.WriteMatrix(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Matrix value)
        {
            NativeModule.WriteMatrix((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This overload writes a long. An argument whose static type is long binds here rather
        /// than to the float overload, because long converts implicitly to float but not the
        /// reverse, which makes long the better match. For example, Write(s, 5L) calls WriteLong.
        /// </summary>
        public static  void Write(Stream stream, long value)
        {
            // Even for a plain long, the default path passes deepCopy = true, keeping the call
            // shape the same as for the object types.
            NativeModule.WriteLong(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, long value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            NativeModule.WriteLong(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, long value)
        {
            // This is the pointer path for a long value. No stream and no flag are involved.
            NativeModule.WriteLong((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default Location write.
        /// </summary>
        public static  void Write(Stream stream, Location value)
        {
            NativeModule.WriteLocation(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Location value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards the caller's deepCopy for Location.
            NativeModule.WriteLocation(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Location value)
        {
            NativeModule.WriteLocation((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public LocatePointsModelId overload.
        /// </summary>
        public static  void Write(Stream stream, LocatePointsModelId value)
        {
            NativeModule.WriteLocatePointsModelId(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LocatePointsModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This is the explicit-flag variant, passed through unchanged.
            NativeModule.WriteLocatePointsModelId(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LocatePointsModelId value)
        {
            NativeModule.WriteLocatePointsModelId((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public LocateObjectsModelId overload.
        /// </summary>
        public static  void Write(Stream stream, LocateObjectsModelId value)
        {
            NativeModule.WriteLocateObjectsModelId(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LocateObjectsModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The hidden variant forwards deepCopy as given.
            NativeModule.WriteLocateObjectsModelId(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LocateObjectsModelId value)
        {
            NativeModule.WriteLocateObjectsModelId((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default LocalBlindness write.
        /// </summary>
        public static  void Write(Stream stream, LocalBlindness value)
        {
            NativeModule.WriteLocalBlindness(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LocalBlindness value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards the caller's deepCopy for LocalBlindness.
            NativeModule.WriteLocalBlindness(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LocalBlindness value)
        {
            NativeModule.WriteLocalBlindness((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public LineScanCameraModel entry.
        /// </summary>
        public static  void Write(Stream stream, LineScanCameraModel value)
        {
            NativeModule.WriteLineScanCameraModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LineScanCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for LineScanCameraModel.
            NativeModule.WriteLineScanCameraModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LineScanCameraModel value)
        {
            NativeModule.WriteLineScanCameraModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public LineScanCameraBasicParams entry.
        /// </summary>
        public static  void Write(Stream stream, LineScanCameraBasicParams value)
        {
            NativeModule.WriteLineScanCameraBasicParams(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LineScanCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for LineScanCameraBasicParams.
            NativeModule.WriteLineScanCameraBasicParams(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LineScanCameraBasicParams value)
        {
            NativeModule.WriteLineScanCameraBasicParams((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default LinearFunction write.
        /// </summary>
        public static  void Write(Stream stream, LinearFunction value)
        {
            NativeModule.WriteLinearFunction(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LinearFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The flag passes through unchanged for LinearFunction.
            NativeModule.WriteLinearFunction(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LinearFunction value)
        {
            NativeModule.WriteLinearFunction((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public Line3D overload.
        /// </summary>
        public static  void Write(Stream stream, Line3D value)
        {
            NativeModule.WriteLine3D(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Line3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Line3D.
            NativeModule.WriteLine3D(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Line3D value)
        {
            NativeModule.WriteLine3D((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public Line2D overload. Line2D and Line3D have separate methods, and the
        /// argument's declared type selects between them.
        /// </summary>
        public static  void Write(Stream stream, Line2D value)
        {
            NativeModule.WriteLine2D(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Line2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Line2D.
            NativeModule.WriteLine2D(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Line2D value)
        {
            NativeModule.WriteLine2D((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default LensDistortion write.
        /// </summary>
        public static  void Write(Stream stream, LensDistortion value)
        {
            NativeModule.WriteLensDistortion(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LensDistortion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The caller's flag is passed to WriteLensDistortion unchanged.
            NativeModule.WriteLensDistortion(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LensDistortion value)
        {
            NativeModule.WriteLensDistortion((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public LabeledPoint2D overload.
        /// </summary>
        public static  void Write(Stream stream, LabeledPoint2D value)
        {
            NativeModule.WriteLabeledPoint2D(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, LabeledPoint2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for LabeledPoint2D.
            NativeModule.WriteLabeledPoint2D(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, LabeledPoint2D value)
        {
            NativeModule.WriteLabeledPoint2D((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default KNNModel write.
        /// </summary>
        public static  void Write(Stream stream, KNNModel value)
        {
            NativeModule.WriteKNNModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, KNNModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for KNNModel.
            NativeModule.WriteKNNModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, KNNModel value)
        {
            NativeModule.WriteKNNModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public Interval overload.
        /// </summary>
        public static  void Write(Stream stream, Interval value)
        {
            NativeModule.WriteInterval(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Interval value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Interval.
            NativeModule.WriteInterval(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Interval value)
        {
            NativeModule.WriteInterval((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default IntensityThresholdParams write.
        /// </summary>
        public static  void Write(Stream stream, IntensityThresholdParams value)
        {
            NativeModule.WriteIntensityThresholdParams(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, IntensityThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for IntensityThresholdParams.
            NativeModule.WriteIntensityThresholdParams(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, IntensityThresholdParams value)
        {
            NativeModule.WriteIntensityThresholdParams((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This overload writes an int. An integer literal such as Write(s, 5) binds here as an
        /// exact match. A short or byte argument also lands here, because int is a better
        /// conversion target than long or float; for example, Write(s, (short)3) calls WriteInt.
        /// </summary>
        public static  void Write(Stream stream, int value)
        {
            // As with long, the default int write supplies deepCopy = true.
            NativeModule.WriteInt(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, int value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            NativeModule.WriteInt(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, int value)
        {
            // This is the pointer path for an int value.
            NativeModule.WriteInt((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default ImageValueCoordinateTransform write.
        /// </summary>
        public static  void Write(Stream stream, ImageValueCoordinateTransform value)
        {
            NativeModule.WriteImageValueCoordinateTransform(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, ImageValueCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for ImageValueCoordinateTransform.
            NativeModule.WriteImageValueCoordinateTransform(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, ImageValueCoordinateTransform value)
        {
            NativeModule.WriteImageValueCoordinateTransform((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public ImageLocationCoordinateTransform overload.
        /// </summary>
        public static  void Write(Stream stream, ImageLocationCoordinateTransform value)
        {
            NativeModule.WriteImageLocationCoordinateTransform(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, ImageLocationCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for ImageLocationCoordinateTransform.
            NativeModule.WriteImageLocationCoordinateTransform(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, ImageLocationCoordinateTransform value)
        {
            NativeModule.WriteImageLocationCoordinateTransform((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default ImageLocalExtremaVerification write.
        /// </summary>
        public static  void Write(Stream stream, ImageLocalExtremaVerification value)
        {
            NativeModule.WriteImageLocalExtremaVerification(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, ImageLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for ImageLocalExtremaVerification.
            NativeModule.WriteImageLocalExtremaVerification(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, ImageLocalExtremaVerification value)
        {
            NativeModule.WriteImageLocalExtremaVerification((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public ImageFormat overload.
        /// </summary>
        public static  void Write(Stream stream, ImageFormat value)
        {
            NativeModule.WriteImageFormat(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, ImageFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for ImageFormat.
            NativeModule.WriteImageFormat(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, ImageFormat value)
        {
            NativeModule.WriteImageFormat((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default Image write, with deepCopy fixed to true. Callers that need a
        /// different flag must use the hidden three-argument overload.
        /// </summary>
        public static  void Write(Stream stream, Image value)
        {
            NativeModule.WriteImage(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Image value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // The caller's deepCopy passes to WriteImage unchanged.
            NativeModule.WriteImage(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Image value)
        {
            // This is the pointer path for Image, with an unchecked cast to
            // NativeAtl.BinaryWriter*.
            NativeModule.WriteImage((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public HoughCircle overload.
        /// </summary>
        public static  void Write(Stream stream, HoughCircle value)
        {
            NativeModule.WriteHoughCircle(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, HoughCircle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for HoughCircle.
            NativeModule.WriteHoughCircle(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, HoughCircle value)
        {
            NativeModule.WriteHoughCircle((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default HistogramExtremum write.
        /// </summary>
        public static  void Write(Stream stream, HistogramExtremum value)
        {
            NativeModule.WriteHistogramExtremum(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, HistogramExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for HistogramExtremum.
            NativeModule.WriteHistogramExtremum(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, HistogramExtremum value)
        {
            NativeModule.WriteHistogramExtremum((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public Histogram overload. It is distinct from HistogramExtremum and
        /// resolved by declared type.
        /// </summary>
        public static  void Write(Stream stream, Histogram value)
        {
            NativeModule.WriteHistogram(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Histogram value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Histogram.
            NativeModule.WriteHistogram(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Histogram value)
        {
            NativeModule.WriteHistogram((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default Heatmap write.
        /// </summary>
        public static  void Write(Stream stream, Heatmap value)
        {
            NativeModule.WriteHeatmap(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Heatmap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Heatmap.
            NativeModule.WriteHeatmap(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Heatmap value)
        {
            NativeModule.WriteHeatmap((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public Hash overload.
        /// </summary>
        public static  void Write(Stream stream, Hash value)
        {
            NativeModule.WriteHash(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Hash value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Hash.
            NativeModule.WriteHash(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Hash value)
        {
            NativeModule.WriteHash((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default GrayModel write.
        /// </summary>
        public static  void Write(Stream stream, GrayModel value)
        {
            NativeModule.WriteGrayModel(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, GrayModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for GrayModel.
            NativeModule.WriteGrayModel(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, GrayModel value)
        {
            NativeModule.WriteGrayModel((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public GrayGoldenTemplate overload.
        /// </summary>
        public static  void Write(Stream stream, GrayGoldenTemplate value)
        {
            NativeModule.WriteGrayGoldenTemplate(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, GrayGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for GrayGoldenTemplate.
            NativeModule.WriteGrayGoldenTemplate(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, GrayGoldenTemplate value)
        {
            NativeModule.WriteGrayGoldenTemplate((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default GoProfile write.
        /// </summary>
        public static  void Write(Stream stream, GoProfile value)
        {
            NativeModule.WriteGoProfile(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, GoProfile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for GoProfile.
            NativeModule.WriteGoProfile(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, GoProfile value)
        {
            NativeModule.WriteGoProfile((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public GoPointPlot overload.
        /// </summary>
        public static  void Write(Stream stream, GoPointPlot value)
        {
            NativeModule.WriteGoPointPlot(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, GoPointPlot value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for GoPointPlot.
            NativeModule.WriteGoPointPlot(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, GoPointPlot value)
        {
            NativeModule.WriteGoPointPlot((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the default GoldenTemplate2Model write.
        /// </summary>
        public static  void Write(Stream stream, GoldenTemplate2Model value)
        {
            NativeModule.WriteGoldenTemplate2Model(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, GoldenTemplate2Model value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for GoldenTemplate2Model.
            NativeModule.WriteGoldenTemplate2Model(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, GoldenTemplate2Model value)
        {
            NativeModule.WriteGoldenTemplate2Model((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This is the public Gap1D overload.
        /// </summary>
        public static  void Write(Stream stream, Gap1D value)
        {
            NativeModule.WriteGap1D(stream, value, true);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static  void Write(Stream stream, Gap1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {
            // This forwards deepCopy for Gap1D.
            NativeModule.WriteGap1D(stream, value, deepCopy);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe  void Write(void* writer, Gap1D value)
        {
            // This is the pointer path for Gap1D, with the same unchecked cast as every pointer
            // overload.
            NativeModule.WriteGap1D((NativeAtl.BinaryWriter*)writer, value);
        }
        /// <summary>
        /// This overload writes a float with deepCopy = true. An int or long argument does not
        /// reach it, because the int and long overloads above are better matches. Only an argument
        /// whose static type is float, such as Write(s, 1.5f), selects WriteFloat.
        /// </summary>
        public static  void Write(Stream stream, float value)
        {
            NativeModule.WriteFloat(stream, value, true);
        }
    }

}
