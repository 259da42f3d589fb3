using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BravaRex.Serialization
{
	/// <summary>
	/// The native writes and reads the serializer calls by their own names.
	/// </summary>
	public partial class Serializer
	{
		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Write(System.IO.Stream p0, BravaRex.AnnotatedPoint2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Write(NativeAtl.BinaryWriter* p0, BravaRex.AnnotatedPoint2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Write(System.IO.Stream p0, BravaRex.Anchor3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Write(NativeAtl.BinaryWriter* p0, BravaRex.Anchor3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.WeaverModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.WeaverModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.WeaverModelId p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.WeaverModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.Vector3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.Vector3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.Vector3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Vector3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.Vector2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.Vector2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.Vector2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Vector2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.ValueLimits_f64 p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.ValueLimits_f64 p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.ValueLimits_f64 p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.ValueLimits_f64 p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.ValueLimits p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.ValueLimits p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.ValueLimits p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.ValueLimits p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TextThresholdingMethod p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TextThresholdingMethod p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TextThresholdingMethod p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.TextThresholdingMethod p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TextSegmentationMethod p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TextSegmentationMethod p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TextSegmentationMethod p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.TextSegmentationMethod p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TextSegmentation p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TextSegmentation p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TextSegmentation p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.TextSegmentation p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TexemModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TexemModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TexemModel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.TexemModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TensorFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TensorFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TensorFormat p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.TensorFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.Tensor p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.Tensor p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.Tensor p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Tensor p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TelecentricCameraModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TelecentricCameraModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TelecentricCameraModel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.TelecentricCameraModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.TelecentricCameraBasicParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.TelecentricCameraBasicParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.TelecentricCameraBasicParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.TelecentricCameraBasicParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.SvmModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.SvmModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.SvmModel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.SvmModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.SurfaceStripe1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.SurfaceStripe1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.SurfaceStripe1D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.SurfaceStripe1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.SurfaceRidge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.SurfaceRidge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.SurfaceRidge1D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.SurfaceRidge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.SurfaceLocalExtremaVerification p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.SurfaceLocalExtremaVerification p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.SurfaceLocalExtremaVerification p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.SurfaceLocalExtremaVerification p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.SurfaceFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.SurfaceFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.SurfaceFormat p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.SurfaceFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.SurfaceExtremum p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.SurfaceExtremum p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.SurfaceExtremum p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.SurfaceExtremum p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.SurfaceEdge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.SurfaceEdge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.SurfaceEdge1D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.SurfaceEdge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.SurfaceCoordinatesFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.SurfaceCoordinatesFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.SurfaceCoordinatesFormat p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.SurfaceCoordinatesFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.Surface p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.Surface p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.Surface p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Surface p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.StripeScanParams3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.StripeScanParams3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.StripeScanParams3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.StripeScanParams3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.StripeScanParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.StripeScanParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.StripeScanParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.StripeScanParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, ref BravaRex.Stripe1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, ref BravaRex.Stripe1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.Stripe1D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.Stripe1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IO.Stream p0, out BravaRex.StringLabel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(byte[] p0, out BravaRex.StringLabel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.StringLabel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.StringLabel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgv(System.IO.Stream p0, ref string p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgv(byte[] p0, ref string p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgv(System.IntPtr p0, ref string p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void asf(NativeAtl.BinaryReader* p0, ref string p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgu(System.IO.Stream p0, ref BravaRex.Sphere3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgu(byte[] p0, ref BravaRex.Sphere3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgu(System.IntPtr p0, ref BravaRex.Sphere3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgu(NativeAtl.BinaryReader* p0, ref BravaRex.Sphere3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgs(System.IO.Stream p0, ref BravaRex.SpatialMap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgs(byte[] p0, ref BravaRex.SpatialMap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgs(System.IntPtr p0, ref BravaRex.SpatialMap p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgt(NativeAtl.BinaryReader* p0, BravaRex.SpatialMap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgr(System.IO.Stream p0, ref BravaRex.Size p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgr(byte[] p0, ref BravaRex.Size p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgr(System.IntPtr p0, ref BravaRex.Size p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgr(NativeAtl.BinaryReader* p0, ref BravaRex.Size p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgp(System.IO.Stream p0, ref BravaRex.ShapeRegionDeprecated p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgp(byte[] p0, ref BravaRex.ShapeRegionDeprecated p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgp(System.IntPtr p0, ref BravaRex.ShapeRegionDeprecated p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgq(NativeAtl.BinaryReader* p0, ref BravaRex.ShapeRegionDeprecated p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgn(System.IO.Stream p0, ref BravaRex.ShapeRegion p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgn(byte[] p0, ref BravaRex.ShapeRegion p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgn(System.IntPtr p0, ref BravaRex.ShapeRegion p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgo(NativeAtl.BinaryReader* p0, BravaRex.ShapeRegion p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgm(System.IO.Stream p0, ref BravaRex.SegmentScanField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgm(byte[] p0, ref BravaRex.SegmentScanField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgm(System.IntPtr p0, ref BravaRex.SegmentScanField p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgm(NativeAtl.BinaryReader* p0, ref BravaRex.SegmentScanField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgk(System.IO.Stream p0, ref BravaRex.SegmentInstancesModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgk(byte[] p0, ref BravaRex.SegmentInstancesModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgk(System.IntPtr p0, ref BravaRex.SegmentInstancesModelId p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgl(NativeAtl.BinaryReader* p0, ref BravaRex.SegmentInstancesModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgj(System.IO.Stream p0, ref BravaRex.SegmentFittingField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgj(byte[] p0, ref BravaRex.SegmentFittingField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgj(System.IntPtr p0, ref BravaRex.SegmentFittingField p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgj(NativeAtl.BinaryReader* p0, ref BravaRex.SegmentFittingField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgh(System.IO.Stream p0, ref BravaRex.Segment3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgh(byte[] p0, ref BravaRex.Segment3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgh(System.IntPtr p0, ref BravaRex.Segment3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgi(NativeAtl.BinaryReader* p0, ref BravaRex.Segment3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgg(System.IO.Stream p0, ref BravaRex.Segment2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgg(byte[] p0, ref BravaRex.Segment2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgg(System.IntPtr p0, ref BravaRex.Segment2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgg(NativeAtl.BinaryReader* p0, ref BravaRex.Segment2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgf(System.IO.Stream p0, ref BravaRex.SamplingParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgf(byte[] p0, ref BravaRex.SamplingParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgf(System.IntPtr p0, ref BravaRex.SamplingParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgf(NativeAtl.BinaryReader* p0, ref BravaRex.SamplingParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bge(System.IO.Stream p0, ref BravaRex.Ring2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bge(byte[] p0, ref BravaRex.Ring2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bge(System.IntPtr p0, ref BravaRex.Ring2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bge(NativeAtl.BinaryReader* p0, ref BravaRex.Ring2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgc(System.IO.Stream p0, ref BravaRex.RidgeScanParams3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgc(byte[] p0, ref BravaRex.RidgeScanParams3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgc(System.IntPtr p0, ref BravaRex.RidgeScanParams3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgd(NativeAtl.BinaryReader* p0, ref BravaRex.RidgeScanParams3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bga(System.IO.Stream p0, ref BravaRex.RidgeScanParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bga(byte[] p0, ref BravaRex.RidgeScanParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bga(System.IntPtr p0, ref BravaRex.RidgeScanParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bgb(NativeAtl.BinaryReader* p0, ref BravaRex.RidgeScanParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfz(System.IO.Stream p0, ref BravaRex.Ridge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfz(byte[] p0, ref BravaRex.Ridge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfz(System.IntPtr p0, ref BravaRex.Ridge1D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfz(NativeAtl.BinaryReader* p0, ref BravaRex.Ridge1D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfy(System.IO.Stream p0, ref BravaRex.RegionProcessingParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfy(byte[] p0, ref BravaRex.RegionProcessingParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfy(System.IntPtr p0, ref BravaRex.RegionProcessingParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfy(NativeAtl.BinaryReader* p0, ref BravaRex.RegionProcessingParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfw(System.IO.Stream p0, ref BravaRex.Region p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfw(byte[] p0, ref BravaRex.Region p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfw(System.IntPtr p0, ref BravaRex.Region p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfx(NativeAtl.BinaryReader* p0, BravaRex.Region p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfu(System.IO.Stream p0, ref BravaRex.RectificationTransform p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfu(byte[] p0, ref BravaRex.RectificationTransform p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfu(System.IntPtr p0, ref BravaRex.RectificationTransform p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfv(NativeAtl.BinaryReader* p0, BravaRex.RectificationTransform p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfs(System.IO.Stream p0, ref BravaRex.RectificationMap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfs(byte[] p0, ref BravaRex.RectificationMap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfs(System.IntPtr p0, ref BravaRex.RectificationMap p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bft(NativeAtl.BinaryReader* p0, BravaRex.RectificationMap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfr(System.IO.Stream p0, ref BravaRex.Rectangle2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfr(byte[] p0, ref BravaRex.Rectangle2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfr(System.IntPtr p0, ref BravaRex.Rectangle2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfr(NativeAtl.BinaryReader* p0, ref BravaRex.Rectangle2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfp(System.IO.Stream p0, ref BravaRex.ReadCharactersModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfp(byte[] p0, ref BravaRex.ReadCharactersModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfp(System.IntPtr p0, ref BravaRex.ReadCharactersModelId p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfq(NativeAtl.BinaryReader* p0, ref BravaRex.ReadCharactersModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfo(System.IO.Stream p0, ref BravaRex.Range p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfo(byte[] p0, ref BravaRex.Range p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfo(System.IntPtr p0, ref BravaRex.Range p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfo(NativeAtl.BinaryReader* p0, ref BravaRex.Range p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfn(System.IO.Stream p0, ref BravaRex.QuadraticFunction p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfn(byte[] p0, ref BravaRex.QuadraticFunction p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfn(System.IntPtr p0, ref BravaRex.QuadraticFunction p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfn(NativeAtl.BinaryReader* p0, ref BravaRex.QuadraticFunction p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfl(System.IO.Stream p0, ref BravaRex.QRCode p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfl(byte[] p0, ref BravaRex.QRCode p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfl(System.IntPtr p0, ref BravaRex.QRCode p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfm(NativeAtl.BinaryReader* p0, BravaRex.QRCode p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfk(System.IO.Stream p0, ref BravaRex.ProfileStripe p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfk(byte[] p0, ref BravaRex.ProfileStripe p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfk(System.IntPtr p0, ref BravaRex.ProfileStripe p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfk(NativeAtl.BinaryReader* p0, ref BravaRex.ProfileStripe p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfj(System.IO.Stream p0, ref BravaRex.ProfileSection p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfj(byte[] p0, ref BravaRex.ProfileSection p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfj(System.IntPtr p0, ref BravaRex.ProfileSection p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfj(NativeAtl.BinaryReader* p0, ref BravaRex.ProfileSection p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfi(System.IO.Stream p0, ref BravaRex.ProfileRidge p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfi(byte[] p0, ref BravaRex.ProfileRidge p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfi(System.IntPtr p0, ref BravaRex.ProfileRidge p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfi(NativeAtl.BinaryReader* p0, ref BravaRex.ProfileRidge p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfh(System.IO.Stream p0, ref BravaRex.ProfileEdge p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void bfh(byte[] p0, ref BravaRex.ProfileEdge p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.Location p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Location p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.LocatePointsModelId p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.LocatePointsModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.LocateObjectsModelId p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.LocateObjectsModelId p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.LocalBlindness p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.LocalBlindness p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.LineScanCameraModel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.LineScanCameraModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.LineScanCameraBasicParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.LineScanCameraBasicParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.LinearFunction p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.LinearFunction p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.Line3D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.Line3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.Line2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Line2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.LensDistortion p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.LensDistortion p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.LabeledPoint2D p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.LabeledPoint2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.KNNModel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.KNNModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.Interval p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Interval p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.IntensityThresholdParams p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.IntensityThresholdParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.ImageValueCoordinateTransform p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.ImageValueCoordinateTransform p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.ImageLocationCoordinateTransform p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.ImageLocationCoordinateTransform p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.ImageLocalExtremaVerification p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.ImageLocalExtremaVerification p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.ImageFormat p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.ImageFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Image p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, ref BravaRex.HoughCircle p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.HoughCircle p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.HistogramExtremum p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.HistogramExtremum p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.Histogram p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Histogram p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.Heatmap p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Heatmap p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, out BravaRex.Hash p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Hash p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.GrayModel p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.GrayModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.GrayGoldenTemplate p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.GrayGoldenTemplate p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.GoProfile p1, [MarshalAs(UnmanagedType.U1)] bool p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.GoProfile p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.ProfileEdge p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Profile p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.Position3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.PointCloudCoordinateTransform p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Point3DGrid p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Point3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Point2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Plane3D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.Pixel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.PinholeCameraModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.PinholeCameraBasicParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.PDF417DetectionParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.PDF417CodeParams p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.PDF417Code p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.PCAModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.PathFittingField p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Path p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.OutputSurfaceFormat p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.OrganicModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.OcrSvmModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.OcrResult p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.OcrModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.OcrMlpModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.OcrDeployHint p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, out BravaRex.OcrCandidate p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, ref BravaRex.Object2D p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.MlpModel p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(NativeAtl.BinaryReader* p0, BravaRex.Matrix p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern unsafe void Serializer_Read(System.IntPtr p0, BravaRex.Image p1, [MarshalAs(UnmanagedType.U1)] bool p2);
	}
}
