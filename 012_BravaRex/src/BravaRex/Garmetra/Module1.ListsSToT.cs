/*
 * Serializes lists of Garmetra types to and from a binary stream, each list stored as a 32-bit
 * element count followed by its elements in index order. Each Write method emits the count, then
 * passes every element to Serializer.Write through a pointer taken from the writer's NativeWriter.
 * The matching Read method reads that count and trims the caller's list from the end down to it.
 * It then reads the remaining entries again in place and appends any further ones through that
 * type's single-element Read helper. Readers change the list they are given rather than returning
 * a new one, so a reader and its writer must agree on element type and order, because only the
 * count marks where a list ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using Size = BravaRex.Size;

// The Garmetra list readers and writers belong to the one global Module1 the Convert classes call.
  internal static partial class Module1
  {
    #region other collections

    /// <summary>
    /// Writes the count before any element so a reader knows how many entries follow before it
    /// touches element data. Elements then go out from index 0 upward, which is the order the
    /// readers fill slots in.
    /// </summary>
    internal static unsafe void WriteTelecentricCameraModelList(BinaryWriter writer, IList<TelecentricCameraModel> collection)
    {
      // Writers do not check their argument. A null collection fails on this Count access with
      // NullReferenceException, while the readers throw ArgumentNullException before reading
      // anything.
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        TelecentricCameraModel element = collection[i];
        // ToPointer is evaluated on every pass, so each element is written through the native
        // pointer as it stands at that moment rather than one captured before the loop.
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Makes the caller's list match a stored list of n elements. For example, a list of 5 with n =
    /// 3 loses indices 4 and 3, and then indices 0 to 2 are read again in place. A list of 2 with n
    /// = 4 has indices 0 and 1 read in place, and two elements read by
    /// ReadTelecentricCameraBasicParams are appended.
    /// </summary>
    internal static unsafe void ReadTelecentricCameraBasicParamsList(BinaryReader reader, IList<TelecentricCameraBasicParams> collection)
    {
      // The list is updated in place, so one must be supplied. The throw happens before ReadI32,
      // which leaves the stream untouched.
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      // Removing from the end keeps the indices of the surviving entries. The Count > 0 test ends
      // the loop once the list is empty, so a negative n leaves an empty list and the for loop
      // below reads nothing.
      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          // A null slot is replaced by a fresh instance, so Serializer.Read always gets an object
          // as its starting value.
          TelecentricCameraBasicParams element = collection[i] ?? new TelecentricCameraBasicParams();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          // Writing the element back is required because Read takes it by ref and may hand back a
          // different instance from the one it was given.
          collection[i] = element;
        }
        else
        {
          // This branch runs only once i has reached the list's current length, so each Add lands
          // exactly at index i and the list stays contiguous.
          collection.Add(ReadTelecentricCameraBasicParams(reader));
        }
      }
    }

    /// <summary>
    /// Produces the layout ReadTelecentricCameraBasicParamsList expects: the count, then each
    /// element in index order.
    /// </summary>
    internal static unsafe void WriteTelecentricCameraBasicParamsList(BinaryWriter writer, IList<TelecentricCameraBasicParams> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        TelecentricCameraBasicParams element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Same trim-then-fill scheme, but Serializer.Read receives the SvmModel by value, so an
    /// existing model can only be filled through the object itself.
    /// </summary>
    internal static unsafe void ReadSvmModelList(BinaryReader reader, IList<SvmModel> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          // The assignment back to collection[i] below changes the list only when this slot was
          // null and a new SvmModel had to be created; otherwise it stores the same reference
          // again.
          SvmModel element = collection[i] ?? new SvmModel();
          Serializer.Read(reader.NativeReader.ToPointer(), element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadSvmModel(reader));
        }
      }
    }

    /// <summary>
    /// Counterpart of ReadSvmModelList, with the count first and the models after it in index
    /// order.
    /// </summary>
    internal static unsafe void WriteSvmModelList(BinaryWriter writer, IList<SvmModel> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SvmModel element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Follows the by-ref scheme: a null slot gets a new SurfaceStripe1D, the element is passed by
    /// ref, and the result is stored back.
    /// </summary>
    internal static unsafe void ReadSurfaceStripe1DList(BinaryReader reader, IList<SurfaceStripe1D> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceStripe1D element = collection[i] ?? new SurfaceStripe1D();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadSurfaceStripe1D(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and then each SurfaceStripe1D in the layout ReadSurfaceStripe1DList
    /// consumes.
    /// </summary>
    internal static unsafe void WriteSurfaceStripe1DList(BinaryWriter writer, IList<SurfaceStripe1D> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceStripe1D element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Kept slots are read with an out argument, so the value already at collection[i] is not an
    /// input to Serializer.Read. Each kept slot ends up holding only what was read, and unlike the
    /// by-ref readers there is no null substitution.
    /// </summary>
    internal static unsafe void ReadSurfaceRidge1DList(BinaryReader reader, IList<SurfaceRidge1D> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceRidge1D element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          // The value read exists only in the local until this store, and this store is what
          // replaces the old entry.
          collection[i] = element;
        }
        else
        {
          // New trailing elements come from ReadSurfaceRidge1D and are appended in order.
          SurfaceRidge1D element = ReadSurfaceRidge1D(reader);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each SurfaceRidge1D for ReadSurfaceRidge1DList.
    /// </summary>
    internal static unsafe void WriteSurfaceRidge1DList(BinaryWriter writer, IList<SurfaceRidge1D> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceRidge1D element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the out-argument scheme, so each kept slot is fully replaced by the value read for it.
    /// </summary>
    internal static unsafe void ReadSurfaceLocalExtremaVerificationList(BinaryReader reader, IList<SurfaceLocalExtremaVerification> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceLocalExtremaVerification element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          collection[i] = element;
        }
        else
        {
          // Entries past the old length are produced by the single-element reader and appended.
          SurfaceLocalExtremaVerification element = ReadSurfaceLocalExtremaVerification(reader);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each SurfaceLocalExtremaVerification in index order.
    /// </summary>
    internal static unsafe void WriteSurfaceLocalExtremaVerificationList(BinaryWriter writer, IList<SurfaceLocalExtremaVerification> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceLocalExtremaVerification element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the by-ref scheme, with a null slot replaced by a new SurfaceFormat before reading.
    /// </summary>
    internal static unsafe void ReadSurfaceFormatList(BinaryReader reader, IList<SurfaceFormat> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceFormat element = collection[i] ?? new SurfaceFormat();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadSurfaceFormat(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each SurfaceFormat for ReadSurfaceFormatList.
    /// </summary>
    internal static unsafe void WriteSurfaceFormatList(BinaryWriter writer, IList<SurfaceFormat> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceFormat element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the out-argument scheme, so each kept SurfaceExtremum slot receives only the value read
    /// for it.
    /// </summary>
    internal static unsafe void ReadSurfaceExtremumList(BinaryReader reader, IList<SurfaceExtremum> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceExtremum element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          collection[i] = element;
        }
        else
        {
          SurfaceExtremum element = ReadSurfaceExtremum(reader);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each SurfaceExtremum in index order.
    /// </summary>
    internal static unsafe void WriteSurfaceExtremumList(BinaryWriter writer, IList<SurfaceExtremum> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceExtremum element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the out-argument scheme: the stored count sets the list length, kept slots are
    /// overwritten and extra ones are appended.
    /// </summary>
    internal static unsafe void ReadSurfaceEdge1DList(BinaryReader reader, IList<SurfaceEdge1D> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceEdge1D element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          collection[i] = element;
        }
        else
        {
          SurfaceEdge1D element = ReadSurfaceEdge1D(reader);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each SurfaceEdge1D for ReadSurfaceEdge1DList.
    /// </summary>
    internal static unsafe void WriteSurfaceEdge1DList(BinaryWriter writer, IList<SurfaceEdge1D> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceEdge1D element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the by-ref scheme. A null slot starts from a new SurfaceCoordinatesFormat, and the
    /// result is stored back because Read may replace it.
    /// </summary>
    internal static unsafe void ReadSurfaceCoordinatesFormatList(BinaryReader reader, IList<SurfaceCoordinatesFormat> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SurfaceCoordinatesFormat element = collection[i] ?? new SurfaceCoordinatesFormat();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadSurfaceCoordinatesFormat(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each SurfaceCoordinatesFormat in index order.
    /// </summary>
    internal static unsafe void WriteSurfaceCoordinatesFormatList(BinaryWriter writer, IList<SurfaceCoordinatesFormat> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SurfaceCoordinatesFormat element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Like ReadSvmModelList, passes the Surface by value, so an existing Surface object is kept in
    /// its slot and filled through that object.
    /// </summary>
    internal static unsafe void ReadSurfaceList(BinaryReader reader, IList<Surface> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          Surface element = collection[i] ?? new Surface();
          Serializer.Read(reader.NativeReader.ToPointer(), element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadSurface(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each Surface for ReadSurfaceList.
    /// </summary>
    internal static unsafe void WriteSurfaceList(BinaryWriter writer, IList<Surface> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        Surface element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the by-ref scheme for StripeScanParams3D, with null substitution before reading.
    /// </summary>
    internal static unsafe void ReadStripeScanParams3DList(BinaryReader reader, IList<StripeScanParams3D> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          StripeScanParams3D element = collection[i] ?? new StripeScanParams3D();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadStripeScanParams3D(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each StripeScanParams3D in index order.
    /// </summary>
    internal static unsafe void WriteStripeScanParams3DList(BinaryWriter writer, IList<StripeScanParams3D> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        StripeScanParams3D element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the by-ref scheme for StripeScanParams. Entries past the old length come from
    /// ReadStripeScanParams.
    /// </summary>
    internal static unsafe void ReadStripeScanParamsList(BinaryReader reader, IList<StripeScanParams> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          StripeScanParams element = collection[i] ?? new StripeScanParams();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadStripeScanParams(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each StripeScanParams for ReadStripeScanParamsList.
    /// </summary>
    internal static unsafe void WriteStripeScanParamsList(BinaryWriter writer, IList<StripeScanParams> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        StripeScanParams element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the by-ref scheme for Stripe1D. Trimming happens first, so only indices below min(old
    /// length, n) are read in place.
    /// </summary>
    internal static unsafe void ReadStripe1DList(BinaryReader reader, IList<Stripe1D> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          Stripe1D element = collection[i] ?? new Stripe1D();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadStripe1D(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each Stripe1D in index order.
    /// </summary>
    internal static unsafe void WriteStripe1DList(BinaryWriter writer, IList<Stripe1D> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        Stripe1D element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the out-argument scheme, so a kept StringLabel slot is replaced by the value read,
    /// whatever it held before.
    /// </summary>
    internal static unsafe void ReadStringLabelList(BinaryReader reader, IList<StringLabel> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          StringLabel element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          collection[i] = element;
        }
        else
        {
          StringLabel element = ReadStringLabel(reader);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each StringLabel for ReadStringLabelList.
    /// </summary>
    internal static unsafe void WriteStringLabelList(BinaryWriter writer, IList<StringLabel> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        StringLabel element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Strings have no single-element helper here, so both kept and appended entries are read by
    /// Serializer.Read through a ref argument.
    /// </summary>
    internal static unsafe void ReadStringList(BinaryReader reader, IList<string> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          // A null entry starts as string.Empty, so Read always begins from a non-null string for
          // kept slots.
          string element = collection[i] ?? string.Empty;
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          // Appended entries start from null rather than string.Empty, so kept and new slots give
          // Read different starting values.
          string element = null;
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each string in index order for ReadStringList.
    /// </summary>
    internal static unsafe void WriteStringList(BinaryWriter writer, IList<string> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        string element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the out-argument scheme, so each kept Sphere3D slot is overwritten with the value read.
    /// </summary>
    internal static unsafe void ReadSphere3DList(BinaryReader reader, IList<Sphere3D> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          Sphere3D element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          collection[i] = element;
        }
        else
        {
          Sphere3D element = ReadSphere3D(reader);
          collection.Add(element);
        }
      }
    }

    /// <summary>
    /// Writes the count and each Sphere3D in index order.
    /// </summary>
    internal static unsafe void WriteSphere3DList(BinaryWriter writer, IList<Sphere3D> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        Sphere3D element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Passes the SpatialMap by value, as ReadSurfaceList does, so an existing map object stays in
    /// its slot and only a null slot gets a new instance.
    /// </summary>
    internal static unsafe void ReadSpatialMapList(BinaryReader reader, IList<SpatialMap> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          SpatialMap element = collection[i] ?? new SpatialMap();
          Serializer.Read(reader.NativeReader.ToPointer(), element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadSpatialMap(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each SpatialMap for ReadSpatialMapList.
    /// </summary>
    internal static unsafe void WriteSpatialMapList(BinaryWriter writer, IList<SpatialMap> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        SpatialMap element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Size here is BravaRex.Size through the using alias, not System.Drawing.Size, which is also
    /// imported. Reading uses the out-argument scheme.
    /// </summary>
    internal static unsafe void ReadSizeList(BinaryReader reader, IList<Size> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          Size element = collection[i];
          Serializer.Read(reader.NativeReader.ToPointer(), out element);
          collection[i] = element;
        }
        else
        {
          // New trailing elements come from ReadSize.
          collection.Add(ReadSize(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each BravaRex.Size in index order.
    /// </summary>
    internal static unsafe void WriteSizeList(BinaryWriter writer, IList<Size> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        Size element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Uses the by-ref scheme, with a null slot replaced by a new ShapeRegionDeprecated before
    /// reading.
    /// </summary>
    internal static unsafe void ReadShapeRegionDeprecatedList(BinaryReader reader, IList<ShapeRegionDeprecated> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          ShapeRegionDeprecated element = collection[i] ?? new ShapeRegionDeprecated();
          Serializer.Read(reader.NativeReader.ToPointer(), ref element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadShapeRegionDeprecated(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each ShapeRegionDeprecated for ReadShapeRegionDeprecatedList.
    /// </summary>
    internal static unsafe void WriteShapeRegionDeprecatedList(BinaryWriter writer, IList<ShapeRegionDeprecated> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        ShapeRegionDeprecated element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    /// <summary>
    /// Passes the ShapeRegion by value, so an existing region is filled through the object itself
    /// and a null slot receives a new ShapeRegion.
    /// </summary>
    internal static unsafe void ReadShapeRegionList(BinaryReader reader, IList<ShapeRegion> collection)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      int n = reader.ReadI32();

      while (collection.Count > n && collection.Count > 0)
      {
        collection.RemoveAt(collection.Count - 1);
      }

      for (int i = 0; i < n; i++)
      {
        if (i < collection.Count)
        {
          ShapeRegion element = collection[i] ?? new ShapeRegion();
          Serializer.Read(reader.NativeReader.ToPointer(), element);
          collection[i] = element;
        }
        else
        {
          collection.Add(ReadShapeRegion(reader));
        }
      }
    }

    /// <summary>
    /// Writes the count and each ShapeRegion in the layout ReadShapeRegionList reads back.
    /// </summary>
    internal static unsafe void WriteShapeRegionList(BinaryWriter writer, IList<ShapeRegion> collection)
    {
      writer.WriteI32(collection.Count);

      for (int i = 0; i < collection.Count; i++)
      {
        ShapeRegion element = collection[i];
        Serializer.Write(writer.NativeWriter.ToPointer(), element);
      }
    }

    #endregion
  }
