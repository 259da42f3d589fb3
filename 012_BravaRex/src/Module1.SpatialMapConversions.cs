using System.Runtime.InteropServices;
using BravaRex.Garmetra;

internal partial class Module1 {

  /// <summary>
  /// Saves a um_garmetra.ShapeRegionDeprecated instance to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of um_garmetra.ShapeRegionDeprecated type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeShapeRegion(BravaRex.ShapeRegionDeprecated value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    // The value is first turned into a data record so the type looked up by typeName writes it;
    // the same typeName must reach both calls or the record and its writer will not match.
    var data = DeprecatedShapeRegionToData(value, deepCopy, typeName);
    // Full mode is used when deepCopy is set so the bytes stay readable after the source objects
    // are gone; Quick is used otherwise.
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      // ExportData is called inside the using block, because after disposal the writer's buffer is
      // no longer available.
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Saves a list of um_garmetra.ShapeRegionDeprecated instances to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of um_garmetra.ShapeRegionDeprecated type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeShapeRegionList(System.Collections.Generic.IList<BravaRex.ShapeRegionDeprecated> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    // The list is converted as a whole, so the byte array holds a single list record rather than
    // one record per element.
    var data = DeprecatedShapeRegionListToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Retrieves a um_garmetra.Data instance created by <see cref="SizeToData"/> and returns stored BravaRex.Size instance.
  /// </summary>
  internal static BravaRex.Size DeserializeSize(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy) {
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // The record's own Type writes it, so a record made under any typeName can be read back here
      // without passing that name again.
      data.Type.WriteDataToBinary(writer, data);
      // Both ends must use the same mode; reading Full bytes in Quick mode, or the other way
      // round, would misread the stream.
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        // ReadSize must consume the stream in the layout SizeToData produced through
        // Serializer.Write.
        return ReadSize(reader);
      }
    }
  }


  /// <summary>
  /// Retrieves a um_garmetra.Data instance created by <see cref="SizeListToData"/> and copies values stored in it to the list.
  /// </summary>
  internal static void DeserializeSizeList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, System.Collections.Generic.IList<BravaRex.Size> value) {
    // Both arguments are checked before any buffer is allocated, so a null list fails without
    // doing any work.
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    } else if (value == null) {
      throw new System.ArgumentNullException(nameof(value));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      data.Type.WriteDataToBinary(writer, data);
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        // The values read are copied into the list the caller passes in; the method returns
        // nothing.
        ReadSizeList(reader, value);
      }
    }
  }


  /// <summary>
  /// Saves an BravaRex.Size instance to um_garmetra.Data instance.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.Size type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static Garmetra.Data SizeToData(BravaRex.Size value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      unsafe {
        // NativeWriter hands the writer's native handle to Serializer.Write, which fills the same
        // buffer that the reader then wraps.
        var ptr = writer.NativeWriter;
        // The raw pointer is only valid while the writer is alive, so it must not be kept or used
        // outside this block.
        BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
      }

      // The bytes just written are read back as a generic record of the named type; the layout
      // Serializer.Write produces has to match what that type expects.
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
      }
    }
  }


  /// <summary>
  /// Saves a list of BravaRex.Size instances to um_garmetra.Data instance.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  internal static Garmetra.Data SizeListToData(System.Collections.Generic.IList<BravaRex.Size> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // The list goes through WriteSizeList rather than Serializer.Write, so the list record's
      // layout is whatever that helper writes.
      WriteSizeList(writer, value);

      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
      }
    }
  }


  /// <summary>
  /// Saves an BravaRex.Size instance to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.Size type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeSize(BravaRex.Size value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    // This is a two-step path: value to record, then record to bytes. Each step allocates its own
    // buffer, so the value is copied twice.
    var data = SizeToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Saves a list of BravaRex.Size instances to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.Size type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeSizeList(System.Collections.Generic.IList<BravaRex.Size> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    var data = SizeListToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Retrieves a um_garmetra.Data instance created by <see cref="SpatialMapToData"/> and returns stored BravaRex.SpatialMap instance.
  /// </summary>
  internal static BravaRex.SpatialMap DeserializeSpatialMap(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy) {
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // Written through data.Type, the same way as in DeserializeSize; see the notes there.
      data.Type.WriteDataToBinary(writer, data);
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return ReadSpatialMap(reader);
      }
    }
  }


  /// <summary>
  /// Retrieves a um_garmetra.Data instance created by <see cref="SpatialMapListToData"/> and copies values stored in it to the list.
  /// </summary>
  internal static void DeserializeSpatialMapList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, System.Collections.Generic.IList<BravaRex.SpatialMap> value) {
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    } else if (value == null) {
      throw new System.ArgumentNullException(nameof(value));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      data.Type.WriteDataToBinary(writer, data);
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        ReadSpatialMapList(reader, value);
      }
    }
  }


  /// <summary>
  /// Saves an BravaRex.SpatialMap instance to um_garmetra.Data instance.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.SpatialMap type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static Garmetra.Data SpatialMapToData(BravaRex.SpatialMap value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      unsafe {
        var ptr = writer.NativeWriter;
        // Same pattern as SizeToData: the pointer from NativeWriter must not outlive the writer.
        BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
      }

      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
      }
    }
  }


  /// <summary>
  /// Saves a list of BravaRex.SpatialMap instances to um_garmetra.Data instance.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  internal static Garmetra.Data SpatialMapListToData(System.Collections.Generic.IList<BravaRex.SpatialMap> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // WriteSpatialMapList sets the list layout that ReadSpatialMapList later expects.
      WriteSpatialMapList(writer, value);

      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
      }
    }
  }


  /// <summary>
  /// Saves an BravaRex.SpatialMap instance to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.SpatialMap type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeSpatialMap(BravaRex.SpatialMap value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    var data = SpatialMapToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Saves a list of BravaRex.SpatialMap instances to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.SpatialMap type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeSpatialMapList(System.Collections.Generic.IList<BravaRex.SpatialMap> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    var data = SpatialMapListToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Retrieves a um_garmetra.Data instance created by <see cref="Sphere3DToData"/> and returns stored BravaRex.Sphere3D instance.
  /// </summary>
  internal static BravaRex.Sphere3D DeserializeSphere3D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy) {
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // Written through data.Type, the same way as in DeserializeSize.
      data.Type.WriteDataToBinary(writer, data);
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return ReadSphere3D(reader);
      }
    }
  }


  /// <summary>
  /// Retrieves a um_garmetra.Data instance created by <see cref="Sphere3DListToData"/> and copies values stored in it to the list.
  /// </summary>
  internal static void DeserializeSphere3DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, System.Collections.Generic.IList<BravaRex.Sphere3D> value) {
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    } else if (value == null) {
      throw new System.ArgumentNullException(nameof(value));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      data.Type.WriteDataToBinary(writer, data);
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        ReadSphere3DList(reader, value);
      }
    }
  }


  /// <summary>
  /// Saves an BravaRex.Sphere3D instance to um_garmetra.Data instance.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.Sphere3D type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static Garmetra.Data Sphere3DToData(BravaRex.Sphere3D value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      unsafe {
        var ptr = writer.NativeWriter;
        // Same pattern as SizeToData: the pointer from NativeWriter must not outlive the writer.
        BravaRex.Serialization.Serializer.Write(ptr.ToPointer(), value);
      }

      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
      }
    }
  }


  /// <summary>
  /// Saves a list of BravaRex.Sphere3D instances to um_garmetra.Data instance.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  internal static Garmetra.Data Sphere3DListToData(System.Collections.Generic.IList<BravaRex.Sphere3D> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // WriteSphere3DList sets the list layout that ReadSphere3DList later expects.
      WriteSphere3DList(writer, value);

      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
      }
    }
  }


  /// <summary>
  /// Saves an BravaRex.Sphere3D instance to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.Sphere3D type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeSphere3D(BravaRex.Sphere3D value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    var data = Sphere3DToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  /// <summary>
  /// Saves a list of BravaRex.Sphere3D instances to byte array.
  /// </summary>
  /// <param name="deepCopy">determines whether the saved data can be restored after original data are destroyed</param>
  /// <param name="typeName">abbreviation of BravaRex.Sphere3D type name which is used to specify the actual type of the value object when multiple types are derived from a single base type</param>
  internal static byte[] SerializeSphere3DList(System.Collections.Generic.IList<BravaRex.Sphere3D> value, [MarshalAs(UnmanagedType.U1)]bool deepCopy, string typeName) {
    var data = Sphere3DListToData(value, deepCopy, typeName);
    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
      return writer.ExportData();
    }
  }

  internal static string DeserializeStringFromPointer(nint data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, int size) {
    using (var reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, size)) {
      // The reader wraps unmanaged memory at data and reads at most size bytes from it; the caller
      // must keep that memory valid and at least size bytes long until this method returns.
      string value;
      unsafe {
        // Starts from null so the value left when Read stores nothing is null, not an unassigned
        // local.
        value = null;
        var ptr = reader.NativeReader;
        BravaRex.Serialization.Serializer.Read(ptr.ToPointer(), ref value);
        return value;
      }
    }
  }


  /// <summary>
  /// Returns the string held by a data record, using the same write-then-read round trip as the
  /// other Deserialize methods.
  /// </summary>
  internal static string DeserializeString(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)]bool deepCopy) {
    if (data == null) {
      throw new System.ArgumentNullException(nameof(data));
    }

    using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
      // The record is first written out through its own runtime type, so the bytes that follow
      // match that type's layout rather than one picked by name.
      data.Type.WriteDataToBinary(writer, data);
      // The reader works over the writer's buffer, so it must be created and fully used before the
      // writer is disposed at the end of the outer using block.
      using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal)) {
        string value;
        unsafe {
          value = null;
          var ptr = reader.NativeReader;
          BravaRex.Serialization.Serializer.Read(ptr.ToPointer(), ref value);
          return value;
        }
      }
    }
  }

}
