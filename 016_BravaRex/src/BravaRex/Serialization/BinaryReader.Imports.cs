using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace NativeAtl
{
    /// <summary>
    /// The native reads of the serializer, one import a type.
    /// </summary>
    internal unsafe partial struct BinaryReader
    {
        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern NativeAtl.BinaryReader* next(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern NativeAtl.BinaryReader* next(byte[] p0);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, long* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, long* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Location.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Location.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LocatePointsModelId.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LocatePointsModelId.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LocateObjectsModelId.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LocateObjectsModelId.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LocalBlindness.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LocalBlindness.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LineScanCameraModel.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LineScanCameraModel.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LineScanCameraBasicParams.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LineScanCameraBasicParams.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LinearFunction.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LinearFunction.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Line3D.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Line3D.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Line2D.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Line2D.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LensDistortion.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LensDistortion.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.LabeledPoint2D.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.LabeledPoint2D.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.KNNModel.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.KNNModel.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Interval.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Interval.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.IntensityThresholdParams.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.IntensityThresholdParams.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, int* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, int* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.ImageValueCoordinateTransform.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.ImageValueCoordinateTransform.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.ImageLocationCoordinateTransform.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.ImageLocationCoordinateTransform.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.ImageLocalExtremaVerification.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.ImageLocalExtremaVerification.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.ImageFormat.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.ImageFormat.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Image.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Image.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.HoughCircle.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.HoughCircle.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.HistogramExtremum.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.HistogramExtremum.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Histogram.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Histogram.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Heatmap.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Heatmap.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.Hash.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.Hash.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.GrayModel.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.GrayModel.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.GrayGoldenTemplate.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.GrayGoldenTemplate.Native* p1);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1, BravaRex.GoProfile.Native* p2);

        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void Deserialize(NativeAtl.BinaryReader* p0, BravaRex.GoProfile.Native* p1);
    }
}
