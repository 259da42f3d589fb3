internal partial class Module1
{
    /// <summary>
    /// Converts a Garmetra.Data into Hash items by round-tripping it through a binary buffer. The
    /// data is written with its own type's writer, and the same bytes are read back and passed,
    /// with the caller's list, to ReadHashList. Both arguments are checked for null before any
    /// writer is created, so a null argument throws ArgumentNullException without touching value.
    /// </summary>
    internal static void CopyDataIntoHashes(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.Hash> value)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}
		// deepCopy picks the binary mode: true gives BinaryMode.External and false gives
		// BinaryMode.Internal. The reader below repeats the same expression so bytes are read back
		// in the mode they were written in. Changing one expression without the other would pair
		// mismatched modes.
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// The encoding comes from data.Type, the type carried by the data itself, so this path
			// needs no type name.
			data.Type.WriteDataToBinary(writer, data);
			// The reader is opened over writer.Buffer inside the writer's using block. It is
			// therefore created and disposed before the writer is disposed. Moving it outside that
			// block would read from a writer that has already been disposed.
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				ReadHashList(reader, value);
			}
		}
    }

    /// <summary>
    /// Builds a Garmetra.Data from one Hash. The Hash is serialized straight into the writer's
    /// native side, then read back as data of the type registered under typeName. As in the other
    /// converters here, true selects External and false selects Internal for both the writer and
    /// the reader.
    /// </summary>
    internal unsafe static Garmetra.Data DeserializeHashToData(BravaRex.Hash value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// NativeWriter is cast to a raw pointer for Serializer.Write, which is why the method
			// is marked unsafe. The bytes it writes go into the same writer whose Buffer the
			// reader then consumes.
			System.IntPtr intPtr = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(((void*) intPtr), value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				// typeName decides how the buffer is interpreted, so it must name a type whose
				// layout matches what Serializer.Write produced for a Hash.
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// List counterpart of DeserializeHashToData. WriteHashList writes the whole list into the
    /// managed writer rather than through a native pointer. The resulting buffer is parsed as one
    /// value of the type named by typeName, so that type must describe the layout WriteHashList
    /// emits.
    /// </summary>
    internal static Garmetra.Data DeserializeHashListToData(System.Collections.Generic.IList<BravaRex.Hash> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			WriteHashList(writer, value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Produces bytes for one Hash in the format of the Garmetra type named by typeName, not the
    /// raw Serializer output. It takes two passes: DeserializeHashToData turns the Hash into data,
    /// then a second, fresh writer in the same mode re-encodes that data and its contents are
    /// exported.
    /// </summary>
    internal static byte[] SerializeHashToBytes(BravaRex.Hash value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHashToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// The type is looked up by typeName a second time here. Passing the same name keeps
			// this encode step consistent with the decode done in DeserializeHashToData.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			// ExportData is called while the writer is still inside its using block, so the array
			// is taken before disposal; that array is what the method returns.
			result = writer.ExportData();
		}
		return result;
    }

    /// <summary>
    /// Follows the same two-pass path as SerializeHashToBytes, but the first pass goes through
    /// DeserializeHashListToData. The whole list becomes one data value before it is re-encoded and
    /// exported. For example, with deepCopy false, both passes use Internal mode.
    /// </summary>
    internal static byte[] SerializeHashListToBytes(System.Collections.Generic.IList<BravaRex.Hash> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHashListToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			result = writer.ExportData();
		}
		return result;
    }

    /// <summary>
    /// Reads a single Heatmap out of a Garmetra.Data by writing the data with its own type and
    /// decoding the buffer with ReadHeatmap. Only data is checked for null, since there is no
    /// output list. The result is assigned inside the reader's scope and returned after both the
    /// reader and the writer are disposed.
    /// </summary>
    internal static BravaRex.Heatmap ReadHeatmapFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		BravaRex.Heatmap result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = ReadHeatmap(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Heatmap version of CopyDataIntoHashes. Both arguments are rejected when null before any
    /// buffer is created. The data's bytes are then decoded by ReadHeatmapList into the caller's
    /// list.
    /// </summary>
    internal static void CopyDataIntoHeatmaps(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.Heatmap> value)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				ReadHeatmapList(reader, value);
			}
		}
    }

    /// <summary>
    /// Heatmap version of the single-value path. Serializer.Write fills the writer through its
    /// native pointer, and the type found under typeName decodes the result into a Garmetra.Data.
    /// </summary>
    internal unsafe static Garmetra.Data DeserializeHeatmapToData(BravaRex.Heatmap value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			System.IntPtr intPtr = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(((void*) intPtr), value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Writes the Heatmap list with WriteHeatmapList and parses the buffer as one value of the type
    /// named by typeName. That type's layout has to match what WriteHeatmapList emits.
    /// </summary>
    internal static Garmetra.Data DeserializeHeatmapListToData(System.Collections.Generic.IList<BravaRex.Heatmap> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			WriteHeatmapList(writer, value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Turns one Heatmap into data with DeserializeHeatmapToData, then re-encodes it in a second
    /// writer with the type named by typeName and returns the exported bytes. The deepCopy mode
    /// applies to both passes.
    /// </summary>
    internal static byte[] SerializeHeatmapToBytes(BravaRex.Heatmap value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHeatmapToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			result = writer.ExportData();
		}
		return result;
    }

    /// <summary>
    /// List variant of SerializeHeatmapToBytes. The list becomes a single data value through
    /// DeserializeHeatmapListToData before it is re-encoded and exported.
    /// </summary>
    internal static byte[] SerializeHeatmapListToBytes(System.Collections.Generic.IList<BravaRex.Heatmap> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHeatmapListToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			result = writer.ExportData();
		}
		return result;
    }

    /// <summary>
    /// Decodes one Histogram from data via ReadHistogram after writing the data in its own type's
    /// format. A null data throws before any writer exists.
    /// </summary>
    internal static BravaRex.Histogram ReadHistogramFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		BravaRex.Histogram result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = ReadHistogram(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Fills the caller's Histogram list through ReadHistogramList from the bytes of data, after
    /// checking both arguments for null. Like the other Copy methods, it returns nothing and
    /// reports only through value.
    /// </summary>
    internal static void CopyDataIntoHistograms(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.Histogram> value)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				ReadHistogramList(reader, value);
			}
		}
    }

    /// <summary>
    /// Histogram version of the native-pointer path. Serializer.Write writes the Histogram into the
    /// writer, and the registered type named by typeName reads that buffer back as data.
    /// </summary>
    internal unsafe static Garmetra.Data DeserializeHistogramToData(BravaRex.Histogram value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			System.IntPtr intPtr = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(((void*) intPtr), value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Encodes the Histogram list with WriteHistogramList and decodes the buffer, as the type named
    /// by typeName, into one data value.
    /// </summary>
    internal static Garmetra.Data DeserializeHistogramListToData(System.Collections.Generic.IList<BravaRex.Histogram> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			WriteHistogramList(writer, value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Two-pass conversion of a Histogram to bytes. DeserializeHistogramToData runs first, then a
    /// fresh writer re-encodes with the same type name and mode before ExportData.
    /// </summary>
    internal static byte[] SerializeHistogramToBytes(BravaRex.Histogram value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHistogramToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			result = writer.ExportData();
		}
		return result;
    }

    /// <summary>
    /// List variant of SerializeHistogramToBytes. DeserializeHistogramListToData produces the
    /// intermediate data, which the type named by typeName writes again, so the exported bytes
    /// follow that type's layout.
    /// </summary>
    internal static byte[] SerializeHistogramListToBytes(System.Collections.Generic.IList<BravaRex.Histogram> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHistogramListToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			result = writer.ExportData();
		}
		return result;
    }

    /// <summary>
    /// Reads one HistogramExtremum from data through ReadHistogramExtremum. The round trip writes
    /// with data.Type, so no type name is taken.
    /// </summary>
    internal static BravaRex.HistogramExtremum ReadHistogramExtremumFromData(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		BravaRex.HistogramExtremum result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = ReadHistogramExtremum(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Checks both arguments for null, then decodes the data's bytes with ReadHistogramExtremumList
    /// into the caller's list of extrema.
    /// </summary>
    internal static void CopyDataIntoHistogramExtrema(Garmetra.Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.HistogramExtremum> value)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		if (data == null)
		{
			throw new System.ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			data.Type.WriteDataToBinary(writer, data);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				ReadHistogramExtremumList(reader, value);
			}
		}
    }

    /// <summary>
    /// HistogramExtremum version of the native path. Serializer.Write fills the writer through the
    /// raw pointer, then the type named by typeName reads the buffer back into data.
    /// </summary>
    internal unsafe static Garmetra.Data DeserializeHistogramExtremumToData(BravaRex.HistogramExtremum value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			System.IntPtr intPtr = writer.NativeWriter;
			BravaRex.Serialization.Serializer.Write(((void*) intPtr), value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Encodes the list of extrema with WriteHistogramExtremumList and parses the buffer as the
    /// type named by typeName. The reader uses the same mode as the writer.
    /// </summary>
    internal static Garmetra.Data DeserializeHistogramExtremumListToData(System.Collections.Generic.IList<BravaRex.HistogramExtremum> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		BravaRex.Garmetra.BinaryReader reader = null;
		Garmetra.Data result;
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			WriteHistogramExtremumList(writer, value);
			using (reader = new BravaRex.Garmetra.BinaryReader(writer.Buffer, (deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
			{
				result = Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(reader);
			}
		}
		return result;
    }

    /// <summary>
    /// Converts one HistogramExtremum to bytes in two passes. DeserializeHistogramExtremumToData
    /// builds the data, then the type named by typeName re-encodes it in a new writer with the same
    /// mode.
    /// </summary>
    internal static byte[] SerializeHistogramExtremumToBytes(BravaRex.HistogramExtremum value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
    {
		BravaRex.Garmetra.BinaryWriter writer = null;
		byte[] result;
		Garmetra.Data data = DeserializeHistogramExtremumToData(value, deepCopy, typeName);
		using (writer = new BravaRex.Garmetra.BinaryWriter((deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal)))
		{
			// The exported bytes come from this second writer alone. The first pass's writer is
			// disposed inside DeserializeHistogramExtremumToData before this one is created.
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			result = writer.ExportData();
		}
		return result;
    }
}
