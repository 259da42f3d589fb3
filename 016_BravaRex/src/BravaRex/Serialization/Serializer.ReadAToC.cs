#pragma warning disable 1591

using System;
using System.IO;
using System.Runtime.InteropServices;

using System.ComponentModel;

namespace BravaRex.Serialization
{
	/// <summary>
	/// Class containing methods to manage the serialization.
	/// </summary>
	public partial class Serializer
	{
		#region Read ColorThresholdParams
		
		/// <summary>
		/// Reads an element.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="value">Value.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ColorThresholdParams value)
		{
			// The single-pointer overload always deep-copies, so the result never refers back into
			// the caller's native buffer.
			Module1.azx(data, ref value, true);
		}
		
		/// <summary>
		/// Reads an element.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="value">Value.</param>
		/// <param name="deepCopy">Deep Copy.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ColorThresholdParams value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			// With deepCopy false the value may share memory with the native buffer, so that
			// buffer must outlive the value.
			Module1.azx(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads an element.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		/// <param name="value">Value.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref ColorThresholdParams value)
		{
			// The pointer is reinterpreted without any check; it must point to a live native
			// binary reader positioned at a ColorThresholdParams.
			Module1.azy((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read ClassifyObjectModelId
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, [In, Out] ref ClassifyObjectModelId value)
		{
			// The value is passed by ref, so fields not set by the read keep whatever the caller
			// put in them.
			Module1.azv(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, [In, Out] ref ClassifyObjectModelId value)
		{
			Module1.azv(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ClassifyObjectModelId value)
		{
			// Passing true here makes this overload equivalent to the deepCopy overload with
			// deepCopy set to true.
			Module1.azv(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ClassifyObjectModelId value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			// A shallow read can leave the value tied to the native memory at data; free that
			// memory only after the value is no longer used.
			Module1.azv(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref ClassifyObjectModelId value)
		{
			// The reader variant goes through a different helper than the stream, array and
			// pointer variants, so a change to one path does not carry over to the other.
			Module1.azw((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read ClassifiedRectangle
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, [In, Out] ref ClassifiedRectangle value)
		{
			// Both the stream and the byte array forms go through the same overloaded helper, so
			// they are expected to accept the same encoded layout.
			Module1.azt(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, [In, Out] ref ClassifiedRectangle value)
		{
			Module1.azt(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ClassifiedRectangle value)
		{
			Module1.azt(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ClassifiedRectangle value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.azt(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref ClassifiedRectangle value)
		{
			// The void pointer is cast to a native reader without validation; a wrong pointer
			// corrupts memory rather than throwing.
			Module1.azu((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read ClassConfidence
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out ClassConfidence value)
		{
			// An out parameter must be assigned before it can be passed by ref, so the value
			// starts as default and is then filled in.
			value = default(ClassConfidence);
			Module1.azs(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out ClassConfidence value)
		{
			value = default(ClassConfidence);
			Module1.azs(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out ClassConfidence value)
		{
			value = default(ClassConfidence);
			Module1.azs(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out ClassConfidence value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(ClassConfidence);
			Module1.azs(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out ClassConfidence value)
		{
			value = default(ClassConfidence);
			// The reader form reuses the same helper name as the other forms, unlike the ref-based
			// types that use a separate reader helper.
			Module1.azs((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read CircleFittingField
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out CircleFittingField value)
		{
			// The value starts at default, so any field the read does not set ends up zeroed
			// rather than keeping old contents.
			value = default(CircleFittingField);
			Module1.azr(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out CircleFittingField value)
		{
			value = default(CircleFittingField);
			Module1.azr(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out CircleFittingField value)
		{
			value = default(CircleFittingField);
			Module1.azr(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out CircleFittingField value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(CircleFittingField);
			Module1.azr(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out CircleFittingField value)
		{
			value = default(CircleFittingField);
			Module1.azr((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read Circle3D
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, [In, Out] ref Circle3D value)
		{
			// Unlike the out-based readers, this one does not reset the value first, so the
			// caller's existing contents go in as input.
			Module1.azp(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, [In, Out] ref Circle3D value)
		{
			Module1.azp(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref Circle3D value)
		{
			Module1.azp(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref Circle3D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.azp(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref Circle3D value)
		{
			Module1.azq((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read Circle2D
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out Circle2D value)
		{
			// Reset to default first because the out parameter must be definitely assigned before
			// being passed by ref.
			value = default(Circle2D);
			Module1.azo(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out Circle2D value)
		{
			value = default(Circle2D);
			Module1.azo(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Circle2D value)
		{
			value = default(Circle2D);
			Module1.azo(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Circle2D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(Circle2D);
			Module1.azo(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out Circle2D value)
		{
			value = default(Circle2D);
			Module1.azo((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read CharacterSample
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, CharacterSample value)
		{
			// The value is a parameter passed by ref to the helper; if the helper replaces the
			// reference, the caller does not see the new object, only changes made to the existing
			// one.
			Module1.azm(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, CharacterSample value)
		{
			Module1.azm(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, CharacterSample value)
		{
			Module1.azm(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, CharacterSample value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.azm(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, CharacterSample value)
		{
			// The reader form passes the object itself rather than by ref, so it can only fill in
			// the instance the caller supplied.
			Module1.azn((NativeAtl.BinaryReader*)reader, value);
		}
		#endregion
		
		#region Read CharacterFeatures
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, [In, Out] ref CharacterFeatures value)
		{
			// Existing field values go in as input because the value is not cleared first.
			Module1.azk(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, [In, Out] ref CharacterFeatures value)
		{
			Module1.azk(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref CharacterFeatures value)
		{
			Module1.azk(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref CharacterFeatures value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.azk(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref CharacterFeatures value)
		{
			Module1.azl((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read ByteBuffer
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, ByteBuffer value)
		{
			// Reassigning value inside the helper would not reach the caller; the caller must pass
			// an instance that the read fills in place.
			Module1.azi(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, ByteBuffer value)
		{
			Module1.azi(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, ByteBuffer value)
		{
			Module1.azi(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, ByteBuffer value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.azi(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, ByteBuffer value)
		{
			// The object is filled in place, so the caller must supply a non-null instance.
			Module1.azj((NativeAtl.BinaryReader*)reader, value);
		}
		#endregion
		
		#region Read Box3D
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, [In, Out] ref Box3D value)
		{
			// Existing contents of the value are passed in unchanged because the struct is not
			// reset first.
			Module1.azg(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, [In, Out] ref Box3D value)
		{
			Module1.azg(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref Box3D value)
		{
			Module1.azg(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref Box3D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.azg(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref Box3D value)
		{
			Module1.azh((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read Box
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out Box value)
		{
			// Starting from default means a read that sets nothing yields an all-default Box.
			value = default(Box);
			Module1.azf(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out Box value)
		{
			value = default(Box);
			Module1.azf(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Box value)
		{
			value = default(Box);
			Module1.azf(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Box value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(Box);
			Module1.azf(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out Box value)
		{
			value = default(Box);
			Module1.azf((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read bool
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out global::System.Boolean value)
		{
			// False is the starting value, so it is what remains if the helper does not assign the
			// flag.
			value = false;
			Module1.aze(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out global::System.Boolean value)
		{
			value = false;
			Module1.aze(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out global::System.Boolean value)
		{
			value = false;
			Module1.aze(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out global::System.Boolean value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = false;
			Module1.aze(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out global::System.Boolean value)
		{
			value = false;
			// The flag is assigned false before the reader form runs, so it is defined even when
			// nothing is read.
			Module1.aze((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read BlobSplittingParams
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out BlobSplittingParams value)
		{
			// Default assignment is needed before passing the out parameter by ref.
			value = default(BlobSplittingParams);
			Module1.azd(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out BlobSplittingParams value)
		{
			value = default(BlobSplittingParams);
			Module1.azd(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out BlobSplittingParams value)
		{
			value = default(BlobSplittingParams);
			Module1.azd(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out BlobSplittingParams value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(BlobSplittingParams);
			Module1.azd(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out BlobSplittingParams value)
		{
			value = default(BlobSplittingParams);
			Module1.azd((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read BarcodeGradingDiagnostic
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out BarcodeGradingDiagnostic value)
		{
			// Default assignment is needed before passing the out parameter by ref; fields that
			// are not read stay at their defaults.
			value = default(BarcodeGradingDiagnostic);
			Module1.azc(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out BarcodeGradingDiagnostic value)
		{
			value = default(BarcodeGradingDiagnostic);
			Module1.azc(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out BarcodeGradingDiagnostic value)
		{
			value = default(BarcodeGradingDiagnostic);
			Module1.azc(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out BarcodeGradingDiagnostic value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(BarcodeGradingDiagnostic);
			Module1.azc(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out BarcodeGradingDiagnostic value)
		{
			value = default(BarcodeGradingDiagnostic);
			Module1.azc((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read BarcodeGrades
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, BarcodeGrades value)
		{
			// The grades object is filled in place; replacing it inside the helper would not reach
			// the caller.
			Module1.aza(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, BarcodeGrades value)
		{
			Module1.aza(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, BarcodeGrades value)
		{
			Module1.aza(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, BarcodeGrades value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.aza(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, BarcodeGrades value)
		{
			// The caller must supply a non-null instance for the reader to fill.
			Module1.azb((NativeAtl.BinaryReader*)reader, value);
		}
		#endregion
		
		#region Read ArcFittingField
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, [In, Out] ref ArcFittingField value)
		{
			// Not reset first, so any fields the read leaves untouched keep the caller's values.
			Module1.ayy(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, [In, Out] ref ArcFittingField value)
		{
			Module1.ayy(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ArcFittingField value)
		{
			Module1.ayy(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In, Out] ref ArcFittingField value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.ayy(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, [In, Out] ref ArcFittingField value)
		{
			Module1.ayz((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read Arc2D
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out Arc2D value)
		{
			// Default assignment is needed before passing the out parameter by ref.
			value = default(Arc2D);
			Module1.ayx(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out Arc2D value)
		{
			value = default(Arc2D);
			Module1.ayx(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Arc2D value)
		{
			value = default(Arc2D);
			Module1.ayx(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Arc2D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(Arc2D);
			Module1.ayx(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out Arc2D value)
		{
			value = default(Arc2D);
			Module1.ayx((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read AnyCameraModel
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, AnyCameraModel value)
		{
			// The camera model is filled in place; a replaced instance would not reach the caller.
			Module1.ayv(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, AnyCameraModel value)
		{
			Module1.ayv(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, AnyCameraModel value)
		{
			Module1.ayv(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, AnyCameraModel value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			Module1.ayv(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, AnyCameraModel value)
		{
			// The caller must supply a non-null instance for the reader to fill.
			Module1.ayw((NativeAtl.BinaryReader*)reader, value);
		}
		#endregion
		
		#region Read AnnotatedPoint2D
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out AnnotatedPoint2D value)
		{
			// Default assignment is needed before passing the out parameter by ref.
			value = default(AnnotatedPoint2D);
			Module1.ayu(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out AnnotatedPoint2D value)
		{
			value = default(AnnotatedPoint2D);
			Module1.ayu(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out AnnotatedPoint2D value)
		{
			value = default(AnnotatedPoint2D);
			Module1.ayu(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out AnnotatedPoint2D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(AnnotatedPoint2D);
			Module1.ayu(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out AnnotatedPoint2D value)
		{
			value = default(AnnotatedPoint2D);
			Module1.ayu((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
		
		#region Read Anchor3D
		
		/// <summary>
		/// Reads a variable from a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Stream stream, out Anchor3D value)
		{
			// Default assignment is needed before passing the out parameter by ref.
			value = default(Anchor3D);
			Module1.ayt(stream, ref value);
		}
		
		/// <summary>
		/// Reads a variable from a memory buffer.
		/// </summary>
		/// <param name="data">Byte array to read from.</param>
		/// <param name="value">Variable that was read.</param>
		public static void Read(Byte[] data, out Anchor3D value)
		{
			value = default(Anchor3D);
			Module1.ayt(data, ref value);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (always deep-copies of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Anchor3D value)
		{
			value = default(Anchor3D);
			Module1.ayt(data, ref value, true);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged memory buffer (deep or shallow copy of the data).
		/// </summary>
		/// <param name="data">Pointer to the memory buffer.</param>
		/// <param name="value">Variable that was read.</param>
		/// <param name="deepCopy">Set to true to deep-copy the data to the returned variable.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Anchor3D value, [MarshalAs(UnmanagedType.U1)] Boolean deepCopy)
		{
			value = default(Anchor3D);
			Module1.ayt(data, ref value, deepCopy);
		}
		
		/// <summary>
		/// Reads a variable from an unmanaged binary reader.
		/// </summary>
		/// <param name="reader">Pointer to the reader.</param>
		/// <param name="value">Variable that was read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static unsafe void Read(void* reader, out Anchor3D value)
		{
			value = default(Anchor3D);
			Module1.ayt((NativeAtl.BinaryReader*)reader, ref value);
		}
		#endregion
	}
}
