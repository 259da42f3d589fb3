using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BravaRex;
using BravaRex.Garmetra;

/// <summary>Helper functions for converting GARMETRA <see cref="Garmetra.Data"/> to/from C# types.</summary>
internal partial class Module1
{
    #region LensDistortion conversion

    // To binary format

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="LensDistortion"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static Garmetra.Data LensDistortionListToData(IList<LensDistortion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // Every conversion in this class runs the same round trip. Values go into a BinaryWriter,
        // then a BinaryReader is opened over that writer's Buffer and the runtime type parses
        // them. When deepCopy is true both sides use BinaryMode.External; otherwise both use
        // Internal. The writer and reader must always be given the same mode, so the reader
        // reads the buffer the way the writer produced it.
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // The whole list must be written before the reader is created below, because the
            // reader takes writer.Buffer as it stands at that moment.
            WriteLensDistortions(writer, value);

            // The reader is nested inside the writer's using block, so writer.Buffer stays alive
            // for the whole of ReadDataFromBinary and is released only after the data object has
            // been returned.
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The runtime type named by typeName decides how the bytes are parsed. The bytes
                // written above must therefore match that type's layout, and the name must be one
                // the type environment knows.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given <see cref="LensDistortion"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] LensDistortionToBytes(LensDistortion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The value first becomes a data object of type typeName. That object is then written
        // again by the same runtime type, so the returned bytes are in the type's own binary form
        // rather than the raw output of the writer.
        var data = LensDistortionToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // The type is looked up by name a second time here. It is the same name used to build
            // data, so the writer and the type agree on the layout.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            // ExportData is called inside the using block, before the writer is disposed, so the
            // returned array is taken while the buffer is still valid.
            return writer.ExportData();
        }
    }

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="LensDistortion"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] LensDistortionListToBytes(IList<LensDistortion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // This follows the same two-step path as the single-value version: the list becomes a data
        // object, and that object is then serialized by its runtime type.
        var data = LensDistortionListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // WriteDataToBinary must receive the data object built from the same typeName, or the
            // layout it writes would not match the object passed in.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    #endregion

    #region Line2D conversion
    // From binary format

    /// <summary>Creates a C# <see cref="Line2D"/> object from a given GARMETRA <paramref name="data"/> object.</summary>
    /// <param name="data">The GARMETRA data object from what to create a C# object.</param>
    /// <param name="deepCopy">Copies the <see cref="Line2D"/> data to managed memory if <see langword="true"/>.</param>
    /// <returns>The <see cref="Line2D"/> object.</returns>
    internal static Line2D DataToLine2D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // The data's own Type drives serialization below, so a null data object is rejected before
        // any writer is allocated.
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        // The data object is written back to binary so the typed reader can pull a Line2D out of
        // it. deepCopy only chooses the memory mode used for this intermediate buffer.
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // data.Type is used here rather than a type name, so any runtime type whose binary
            // layout ReadLine2D can parse is accepted.
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // ReadLine2D must consume the bytes in the order the runtime type wrote them. A
                // mismatched type shows up only as a wrong read, not as a type check here.
                return ReadLine2D(reader);
            }
        }
    }

    /// <summary>Manages memory for deep copying of a given list as GARMETRA <see cref="IList{T}"/> of <see cref="Line2D"/> into a C# list.</summary>
    /// <param name="data">The GARMETRA data object of type 'IList&lt;Line2D&gt;' from what to create a C# list.</param>
    /// <param name="deepCopy">Copies the <see cref="Line2D"/> data to managed memory if <see langword="true"/>.</param>
    /// <param name="value">The list object is copied to that.</param>
    internal static void DataToLine2DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line2D> value)
    {
        // Both arguments are checked before any buffer is created, so a null argument leaves
        // nothing to dispose.
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        // The caller owns the target list, and ReadLine2Ds fills it. The list must therefore exist
        // before the call.
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // The results go into the caller's list instead of being returned, so the caller
                // keeps control of the list instance.
                ReadLine2Ds(reader, value);
            }
        }
    }

    // To binary format

    /// <summary>Converts a given <see cref="Line2D"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static unsafe Garmetra.Data Line2DToData(Line2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // Single Line2D values skip the typed writer helpers and are serialized straight into the
        // writer's native buffer. This is the reason the method is marked unsafe.
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // NativeWriter gives a raw handle to the writer's memory. It is taken only after the
            // writer exists and must not be used after the using block ends.
            var buffer = writer.NativeWriter;
            // Serializer.Write stores the value at the pointer address. Those bytes must form
            // exactly what the runtime type typeName expects to read back.
            BravaRex.Serialization.Serializer.Write(buffer.ToPointer(), value);

            // The reader sees whatever Serializer.Write placed in writer.Buffer, which makes the
            // write above and this read one ordered pair.
            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="Line2D"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static Garmetra.Data Line2DListToData(IList<Line2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // WriteLine2Ds writes the whole list first, and then the reader below parses it as
            // typeName.
            WriteLine2Ds(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given <see cref="Line2D"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] Line2DToBytes(Line2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // This builds the data object through the pointer-based writer, then re-serializes it with
        // the type's own writer to produce the returned bytes.
        var data = Line2DToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="Line2D"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] Line2DListToBytes(IList<Line2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The list is converted to data first so that the returned bytes come from the runtime
        // type's serializer.
        var data = Line2DListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    #endregion

    #region Line3D conversion
    // From binary format

    /// <summary>Creates a C# <see cref="Line3D"/> object from a given GARMETRA <paramref name="data"/> object.</summary>
    /// <param name="data">The GARMETRA data object from what to create a C# object.</param>
    /// <param name="deepCopy">Copies the <see cref="Line3D"/> data to managed memory if <see langword="true"/>.</param>
    /// <returns>The <see cref="Line3D"/> object.</returns>
    internal static Line3D DataToLine3D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // Null data is rejected because data.Type is dereferenced below.
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // ReadLine3D parses the bytes that data.Type produced, so the two layouts must
                // agree.
                return ReadLine3D(reader);
            }
        }
    }

    /// <summary>Manages memory for deep copying of a given list as GARMETRA <see cref="IList{T}"/> of <see cref="Line3D"/> into a C# list.</summary>
    /// <param name="data">The GARMETRA data object of type 'IList&lt;Line3D&gt;' from what to create a C# list.</param>
    /// <param name="deepCopy">Copies the <see cref="Line3D"/> data to managed memory if <see langword="true"/>.</param>
    /// <param name="value">The list object is copied to that.</param>
    internal static void DataToLine3DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Line3D> value)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        // The target list must be supplied by the caller, and ReadLine3Ds writes into it.
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadLine3Ds(reader, value);
            }
        }
    }

    // To binary format

    /// <summary>Converts a given <see cref="Line3D"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static unsafe Garmetra.Data Line3DToData(Line3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // As in the Line2D path, this takes the writer's raw native memory for a direct write.
            var buffer = writer.NativeWriter;
            // The value is written at the pointer without the typed writer methods, and the layout
            // must match typeName.
            BravaRex.Serialization.Serializer.Write(buffer.ToPointer(), value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given C# <see cref="IList{Line3D}"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static Garmetra.Data Line3DListToData(IList<Line3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // The list must be completely written before the reader below takes the buffer.
            WriteLine3Ds(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given <see cref="Line3D"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] Line3DToBytes(Line3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // This goes through the data object so the result carries the runtime type's binary form.
        var data = Line3DToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="Line3D"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] Line3DListToBytes(IList<Line3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = Line3DListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    #endregion

    #region LinearFunction conversion
    // From binary format

    /// <summary>Creates a C# <see cref="LinearFunction"/> object from a given GARMETRA <paramref name="data"/> object.</summary>
    /// <param name="data">The GARMETRA data object from what to create a C# object.</param>
    /// <param name="deepCopy">Copies the <see cref="LinearFunction"/> data to managed memory if <see langword="true"/>.</param>
    /// <returns>The <see cref="LinearFunction"/> object.</returns>
    internal static LinearFunction DataToLinearFunction(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // data.Type is needed to serialize below, so null is refused first.
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // ReadLinearFunction relies on data.Type having written the fields in the order it
                // reads them.
                return ReadLinearFunction(reader);
            }
        }
    }

    /// <summary>Manages memory for deep copying of a given list as GARMETRA <see cref="IList{T}"/> of <see cref="LinearFunction"/> into a C# list.</summary>
    /// <param name="data">The GARMETRA data object of type 'IList&lt;LinearFunction&gt;' from what to create a C# list.</param>
    /// <param name="deepCopy">Copies the <see cref="LinearFunction"/> data to managed memory if <see langword="true"/>.</param>
    /// <param name="value">The list object is copied to that.</param>
    internal static void DataToLinearFunctionList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<LinearFunction> value)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        // The caller's list receives the parsed items, so it cannot be null.
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                ReadLinearFunctions(reader, value);
            }
        }
    }

    // To binary format

    /// <summary>Converts a given <see cref="LinearFunction"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static unsafe Garmetra.Data LinearFunctionToData(LinearFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // This is a direct write into native writer memory, as in the Line2D and Line3D paths.
            var buffer = writer.NativeWriter;
            // Serializer.Write lays out the LinearFunction at the pointer. The runtime type named
            // typeName has to accept that layout.
            BravaRex.Serialization.Serializer.Write(buffer.ToPointer(), value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="LinearFunction"/> object to an GARMETRA data object.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The new data object of type <paramref name="typeName"/>.</returns>
    internal static Garmetra.Data LinearFunctionListToData(IList<LinearFunction> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            WriteLinearFunctions(writer, value);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
            }
        }
    }

    /// <summary>Converts a given <see cref="LinearFunction"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] LinearFunctionToBytes(LinearFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        // The value is converted to a typed data object first, and its type then produces the
        // exported bytes.
        var data = LinearFunctionToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }

    /// <summary>Converts a given C# <see cref="IList{T}"/> of <see cref="LinearFunction"/> object to an GARMETRA binary array.</summary>
    /// <param name="value">The C# object to convert.</param>
    /// <param name="deepCopy">It is checked, if the data object must be copied in unmanaged memory.</param>
    /// <param name="typeName">The name of the data type to create from binary data.</param>
    /// <returns>The binary form of the new data object of type <paramref name="typeName"/>.</returns>
    internal static byte[] LinearFunctionListToBytes(IList<LinearFunction> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
    {
        var data = LinearFunctionListToData(value, deepCopy, typeName);
        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
            return writer.ExportData();
        }
    }
    #endregion

    #region LineScanCameraBasicParams conversion

    // From binary format

    /// <summary>Creates a C# <see cref="LineScanCameraBasicParams"/> object from a given GARMETRA <paramref name="data"/> object.</summary>
    /// <param name="data">The GARMETRA data object from what to create a C# object.</param>
    /// <param name="deepCopy">Copies the <see cref="LineScanCameraBasicParams"/> data to managed memory if <see langword="true"/>.</param>
    /// <returns>The <see cref="LineScanCameraBasicParams"/> object.</returns>
    internal static LineScanCameraBasicParams DataToLineScanCameraParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        // Null data is rejected before data.Type is used.
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        using (var writer = new BinaryWriter(deepCopy ? BinaryMode.External : BinaryMode.Internal))
        {
            // The runtime type writes its own binary form, and the reader then maps it to
            // LineScanCameraBasicParams.
            data.Type.WriteDataToBinary(writer, data);

            using (var reader = new BinaryReader(writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal))
            {
                // Only the basic parameter set is read here, so the bytes from data.Type must
                // match what ReadLineScanCameraBasicParams expects.
                return ReadLineScanCameraBasicParams(reader);
            }
        }
    }

    #endregion
}
