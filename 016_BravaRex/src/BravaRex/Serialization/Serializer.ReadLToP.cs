/*
 * Deserializes values of many types from a binary form, mostly by handing the bytes to a native
 * reader. Stream overloads drain the rest of the stream into a byte array with ReadToEnd and pass
 * it to the byte-array overload. Byte-array and IntPtr overloads wrap their data in a
 * NativeAtl.BinaryReader, and the void* overloads cast that reader back and call the type-specific
 * Serializer_Read. On a normal return each reader is deleted as soon as the type read finishes, so
 * none outlives the call that made it. Some types come back through out or ref parameters and
 * others are filled inside an instance the caller supplies, while long is decoded in managed code
 * with BitConverter.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;

namespace BravaRex.Serialization
{
	public partial class Serializer
	{
		/// <summary>
		/// EditorBrowsableState.Never keeps this out of IntelliSense. Its only job is to supply
		/// deepCopy = true, which is the same default every two-argument IntPtr overload in this
		/// file uses.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out ProfileEdge value)
		{
			Read(data, out value, true);
		}

		/// <summary>
		/// The flag is marshalled as a one-byte boolean. It is passed with the raw pointer, cast to
		/// void*, to BinaryReader.next, which decides how the source memory is used; this method
		/// only manages the reader's lifetime.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out ProfileEdge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			// delete must come after the type read, because Read works through this reader;
			// releasing it first would leave the read using freed memory.
			reader->delete();
		}

		/// <summary>
		/// reader must be a pointer made by NativeAtl.BinaryReader.next, as the overloads above
		/// pass it, because it is cast back to that type without a check.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out ProfileEdge value)
		{
			// The out value starts as a default-constructed ProfileEdge, and Serializer_Read then
			// writes the decoded result through its own out parameter.
			value = new ProfileEdge();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		/// <summary>
		/// Reading starts at the stream's current position, not at zero. The whole remainder is
		/// loaded into memory before any parsing, so on success the stream is left at its end.
		/// </summary>
		public static void Read(Stream stream, Profile value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		/// <summary>
		/// Reads the stream from its position to its end. Read is repeated until the buffer is
		/// full, and the buffer is then parsed from offset 0.
		/// </summary>
		private static byte[] ReadToEnd(Stream stream)
		{
			// The buffer size comes from Length minus Position, so the stream must report both; a
			// non-seekable stream throws NotSupportedException here. For example, Length 100 at
			// Position 40 gives 60 bytes, and an empty remainder gives a zero-length array that
			// skips the loop.
			byte[] data = new byte[stream.Length - stream.Position];
			int total = 0;
			while (total < data.Length)
			{
				// Stream.Read may return fewer bytes than asked, so each pass requests only what
				// is left and writes it at offset total. Reads of 25, 25 and 10 into the 60-byte
				// buffer move total to 25, 50 and 60, which ends the loop.
				int count = stream.Read(data, total, data.Length - total);
				// A return of zero or less before the buffer is full means the stream ran out
				// sooner than its Length said, for example 0 at total 50 of 60. Throwing here
				// stops a partly empty buffer from being parsed.
				if (count <= 0)
					throw new EndOfStreamException();
				total += count;
			}
			return data;
		}

		/// <summary>
		/// Byte-array overloads create the reader from the managed array with no deepCopy argument,
		/// unlike the IntPtr overloads, and they delete it once the type read returns.
		/// </summary>
		public unsafe static void Read(byte[] data, Profile value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, Profile value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, Profile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		/// <summary>
		/// Profile is filled in the instance the caller passed, and no new object is created at any
		/// level, so the caller decides which instance receives the data.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, Profile value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// With ref plus In and Out, the caller's current Position3D goes into the read and the
		/// decoded one comes back in the same variable. The variable must therefore already be
		/// assigned, unlike with the out overloads.
		/// </summary>
		public static void Read(Stream stream, [In][Out]ref Position3D value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref Position3D value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref Position3D value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref Position3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref Position3D value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		/// <summary>
		/// PointCloudCoordinateTransform follows the same route as Profile. The caller's instance
		/// passes unchanged through the stream, byte-array and reader overloads and is written only
		/// by Serializer_Read.
		/// </summary>
		public static void Read(Stream stream, PointCloudCoordinateTransform value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, PointCloudCoordinateTransform value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, PointCloudCoordinateTransform value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, PointCloudCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, PointCloudCoordinateTransform value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// Point3DGrid, like the other instance-filled types, has no out or ref form. The reference
		/// is handed down to Serializer_Read as it is, with no null check at any level here.
		/// </summary>
		public static void Read(Stream stream, Point3DGrid value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, Point3DGrid value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, Point3DGrid value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, Point3DGrid value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, Point3DGrid value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// An out parameter needs no prior value. The result comes only from the bytes, never from
		/// what the caller held before the call.
		/// </summary>
		public static void Read(Stream stream, out Point3D value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, out value);
		}

		public unsafe static void Read(byte[] data, out Point3D value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Point3D value)
		{
			Read(data, out value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out Point3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out Point3D value)
		{
			value = new Point3D();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		public static void Read(Stream stream, out Point2D value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, out value);
		}

		public unsafe static void Read(byte[] data, out Point2D value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Point2D value)
		{
			Read(data, out value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out Point2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			reader->delete();
		}

		/// <summary>
		/// As with the other out types, initialization happens only at this reader level, so the
		/// byte-array and IntPtr levels above simply forward the out parameter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out Point2D value)
		{
			value = new Point2D();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		public static void Read(Stream stream, out Plane3D value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, out value);
		}

		public unsafe static void Read(byte[] data, out Plane3D value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Plane3D value)
		{
			Read(data, out value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out Plane3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out Plane3D value)
		{
			value = new Plane3D();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		public static void Read(Stream stream, out Pixel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, out value);
		}

		public unsafe static void Read(byte[] data, out Pixel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out Pixel value)
		{
			Read(data, out value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out Pixel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out Pixel value)
		{
			value = new Pixel();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		public static void Read(Stream stream, PinholeCameraModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, PinholeCameraModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, PinholeCameraModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, PinholeCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, PinholeCameraModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// Ref overloads pass the caller's variable by reference through every level, so
		/// PinholeCameraBasicParams is not copied between the stream entry point and
		/// Serializer_Read.
		/// </summary>
		public static void Read(Stream stream, [In][Out]ref PinholeCameraBasicParams value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref PinholeCameraBasicParams value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref PinholeCameraBasicParams value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref PinholeCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref PinholeCameraBasicParams value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		public static void Read(Stream stream, [In][Out]ref PDF417DetectionParams value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref PDF417DetectionParams value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref PDF417DetectionParams value)
		{
			Read(data, ref value, true);
		}

		/// <summary>
		/// deepCopy is forwarded unchanged here; only the two-argument IntPtr overload chooses true
		/// on the caller's behalf.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref PDF417DetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref PDF417DetectionParams value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		public static void Read(Stream stream, [In][Out]ref PDF417CodeParams value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref PDF417CodeParams value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref PDF417CodeParams value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref PDF417CodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref PDF417CodeParams value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		public static void Read(Stream stream, [In][Out]ref PDF417Code value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref PDF417Code value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref PDF417Code value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref PDF417Code value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref PDF417Code value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		/// <summary>
		/// Any exception from ReadToEnd, such as EndOfStreamException, is raised before a reader is
		/// created, so in that case there is nothing native to release.
		/// </summary>
		public static void Read(Stream stream, PCAModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, PCAModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, PCAModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, PCAModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, PCAModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		public static void Read(Stream stream, PathFittingField value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, PathFittingField value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, PathFittingField value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, PathFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, PathFittingField value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		public static void Read(Stream stream, Path value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, Path value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, Path value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, Path value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, Path value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		public static void Read(Stream stream, [In][Out]ref OutputSurfaceFormat value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref OutputSurfaceFormat value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref OutputSurfaceFormat value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref OutputSurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref OutputSurfaceFormat value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		public static void Read(Stream stream, OrganicModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, OrganicModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, OrganicModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, OrganicModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, OrganicModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		public static void Read(Stream stream, OcrSvmModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, OcrSvmModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, OcrSvmModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, OcrSvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, OcrSvmModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// In and Out are marshalling hints. Within these managed calls the ref alone gives the
		/// two-way behaviour, and the decoded OcrResult is written back into the caller's variable.
		/// </summary>
		public static void Read(Stream stream, [In][Out]ref OcrResult value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref OcrResult value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref OcrResult value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref OcrResult value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref OcrResult value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		public static void Read(Stream stream, OcrModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, OcrModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, OcrModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, OcrModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, OcrModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		public static void Read(Stream stream, OcrMlpModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, OcrMlpModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, OcrMlpModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, OcrMlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, OcrMlpModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		public static void Read(Stream stream, out OcrDeployHint value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, out value);
		}

		public unsafe static void Read(byte[] data, out OcrDeployHint value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out OcrDeployHint value)
		{
			Read(data, out value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out OcrDeployHint value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out OcrDeployHint value)
		{
			// Constructing the value first gives the out variable a defined state before the
			// native call writes it.
			value = new OcrDeployHint();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		public static void Read(Stream stream, out OcrCandidate value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, out value);
		}

		public unsafe static void Read(byte[] data, out OcrCandidate value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out OcrCandidate value)
		{
			Read(data, out value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, out OcrCandidate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, out value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, out OcrCandidate value)
		{
			value = new OcrCandidate();
			Serializer_Read((NativeAtl.BinaryReader*)reader, out value);
		}

		public static void Read(Stream stream, [In][Out]ref Object2D value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, ref value);
		}

		public unsafe static void Read(byte[] data, [In][Out]ref Object2D value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, [In][Out]ref Object2D value)
		{
			Read(data, ref value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, [In][Out]ref Object2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, ref value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, [In][Out]ref Object2D value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, ref value);
		}

		public static void Read(Stream stream, MlpModel value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, MlpModel value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, MlpModel value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, MlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, MlpModel value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// Matrix goes through the byte and reader path like the model types above; only long,
		/// below, is decoded without a native reader.
		/// </summary>
		public static void Read(Stream stream, Matrix value)
		{
			byte[] data = ReadToEnd(stream);

			Read(data, value);
		}

		public unsafe static void Read(byte[] data, Matrix value)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next(data);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, Matrix value)
		{
			Read(data, value, true);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(IntPtr data, Matrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			NativeAtl.BinaryReader* reader = NativeAtl.BinaryReader.next((void*)data, deepCopy);
			Read(reader, value);
			reader->delete();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe static void Read(void* reader, Matrix value)
		{
			Serializer_Read((NativeAtl.BinaryReader*)reader, value);
		}

		/// <summary>
		/// long bypasses the native reader. The stream's remaining bytes are gathered, and only the
		/// first eight are decoded; any later bytes are ignored.
		/// </summary>
		public static void Read(Stream stream, out long value)
		{
			byte[] data = ReadToEnd(stream);

			// BitConverter uses the machine's byte order, so on a little-endian machine the bytes
			// 01 00 00 00 00 00 00 00 read as 1. Fewer than eight bytes make ToInt64 throw an
			// ArgumentException, or its out-of-range subtype when the array is empty.
			value = BitConverter.ToInt64(data, 0);
		}

		/// <summary>
		/// This decodes straight from the caller's array at offset 0 with no reader, the same way
		/// as the stream overload. A null array throws ArgumentNullException from BitConverter.
		/// </summary>
		public static void Read(byte[] data, out long value)
		{
			value = BitConverter.ToInt64(data, 0);
		}

		/// <summary>
		/// Like the other IntPtr overloads, this forwards with deepCopy set to true.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Read(IntPtr data, out long value)
		{
			Read(data, out value, true);
		}
	}
}
