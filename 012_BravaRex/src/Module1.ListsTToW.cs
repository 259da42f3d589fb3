/*
 * Converts values and lists between typed objects, the generic Data form and byte arrays by
 * round-tripping them through an in-memory BinaryWriter and BinaryReader. The ToData methods
 * serialize a value, or a list prefixed with an Int32 count, into a writer. They then read the
 * writer's buffer back through the type that Env returns for typeName. The ToBytes methods first
 * build that Data and then write it again with the same type before exporting the bytes. The
 * DataTo methods go the other way: the Data's own type writes it, and a typed reader fills the
 * result. In every method, deepCopy true selects BinaryMode 1 for both writer and reader, and
 * false selects 0.
 */
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using Garmetra;
using static Garmetra.Type;
using System;
using System.Collections.Generic;

internal partial class Module1
{
	/// <summary>
	/// The value goes straight into the native writer through Serializer.Write. The buffer is then
	/// parsed by the type named typeName, so that type must read the same layout Serializer writes
	/// for a Vector3D.
	/// </summary>
	internal static unsafe Data Vector3DToData(Vector3D value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// The bool maps to a BinaryMode value: false gives 0 and true gives 1. The reader below
		// repeats the same mapping, so both sides of the round trip use one mode.
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		// The reader is created and used inside this using block, so the writer is disposed only
		// after ReadDataFromBinary has finished with its buffer.
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			// The reader wraps binaryWriter.Buffer, which is the bytes just written, so nothing is
			// copied out of the writer first.
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (BinaryMode)readerModeValue))
			{
				return Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}

	/// <summary>
	/// Uses WriteVector3DList, so the buffer holds an Int32 count followed by that many elements.
	/// The type named typeName must read that list layout.
	/// </summary>
	internal static Data Vector3DListToData(IList<Vector3D> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			// The writer is passed as a managed object here rather than as a native pointer,
			// because the list helper writes the count and then fetches NativeWriter for each
			// element.
			WriteVector3DList(binaryWriter, value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (BinaryMode)readerModeValue))
			{
				return Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}

	/// <summary>
	/// Works in two passes. The value is first turned into Data with the registered type, and that
	/// Data is then written by the same type. The exported bytes are therefore the type's encoding
	/// of the Data, not the raw Serializer output.
	/// </summary>
	internal static byte[] Vector3DToBytes(Vector3D value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = Vector3DToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			// A fresh writer is used for this pass because the one inside Vector3DToData has
			// already been disposed by the time that call returns.
			Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// The list counterpart of Vector3DToBytes: Vector3DListToData builds the Data, and this method
	/// re-encodes it with the same type.
	/// </summary>
	internal static byte[] Vector3DListToBytes(IList<Vector3D> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = Vector3DListToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// The Data's own Type serializes it, whatever that type is, and ReadWeaverModelId then parses
	/// the buffer. The stored layout must match what that reader expects.
	/// </summary>
	internal static WeaverModelId DataToWeaverModelId(Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy)
	{
		// Checked up front because data.Type is dereferenced below.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (BinaryMode)readerModeValue))
			{
				return ReadWeaverModelId(binaryReader);
			}
		}
	}

	/// <summary>
	/// Fills a list the caller supplies instead of returning a new one. ReadWeaverModelIdList
	/// expects the buffer to begin with an Int32 element count.
	/// </summary>
	internal static void DataToWeaverModelIdList(Data data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, IList<WeaverModelId> value)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Checked here as well as in ReadWeaverModelIdList, so a null list is rejected before any
		// serialization work is done.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (BinaryMode)readerModeValue))
			{
				ReadWeaverModelIdList(binaryReader, value);
			}
		}
	}

	/// <summary>
	/// The same shape as Vector3DToData, applied to a WeaverModelId. Serializer.Write encodes it
	/// directly into the native writer before the named type parses it.
	/// </summary>
	internal static unsafe Data WeaverModelIdToData(WeaverModelId value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			IntPtr nativeWriter = binaryWriter.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (BinaryMode)readerModeValue))
			{
				return Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}

	/// <summary>
	/// Writes the Int32 count and then each element through WriteWeaverModelIdList, and reads the
	/// result back as the type named typeName.
	/// </summary>
	internal static Data WeaverModelIdListToData(IList<WeaverModelId> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			WriteWeaverModelIdList(binaryWriter, value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			using (BinaryReader binaryReader = new BinaryReader(binaryWriter.Buffer, (BinaryMode)readerModeValue))
			{
				return Env.GetType(typeName).ReadDataFromBinary(binaryReader);
			}
		}
	}

	/// <summary>
	/// Builds Data first and then re-encodes it with the same registered type, as Vector3DToBytes
	/// does.
	/// </summary>
	internal static byte[] WeaverModelIdToBytes(WeaverModelId value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = WeaverModelIdToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// The list version of WeaverModelIdToBytes. Both passes use the same typeName and the same
	/// BinaryMode.
	/// </summary>
	internal static byte[] WeaverModelIdListToBytes(IList<WeaverModelId> value, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Data data = WeaverModelIdListToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		using (BinaryWriter binaryWriter = new BinaryWriter((BinaryMode)writerModeValue))
		{
			Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			return binaryWriter.ExportData();
		}
	}

	/// <summary>
	/// Makes the collection end up with exactly the number of elements the stream declares, reusing
	/// existing slots where it can. For example, with 5 items and a count of 3, indices 4 and 3 are
	/// removed and slots 0 to 2 are read again. With 1 item and a count of 3, slot 0 is overwritten
	/// and two items are appended.
	/// </summary>
	internal static unsafe void ReadWeaverModelIdList(BinaryReader reader, IList<WeaverModelId> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		// Trimming removes items from the end, one at a time. The Count > 0 guard ends the loop
		// when the declared count is negative, which leaves the list empty; the for loop below
		// then runs zero times. A count of 0 also empties the list, through the break.
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				WeaverModelId weaverModelId = collection[i];
				// A null slot is replaced with a new instance so that Serializer.Read has an
				// object to fill.
				if (weaverModelId == null)
				{
					weaverModelId = new WeaverModelId();
				}
				IntPtr nativeReader = reader.NativeReader;
				// The element is passed by ref, so the read may hand back a different instance.
				// Storing it back at index i keeps the list pointing at whatever the read
				// produced.
				Serializer.Read(nativeReader.ToPointer(), ref weaverModelId);
				collection[i] = weaverModelId;
			}
			else
			{
				// Appended items are created by ReadWeaverModelId, which reads one element from the same
				// reader, so the stream position stays in step with the count.
				collection.Add(ReadWeaverModelId(reader));
			}
		}
	}

	/// <summary>
	/// Writes the Int32 count first, then each element in index order. This matches the order
	/// ReadWeaverModelIdList consumes. NativeWriter is fetched again for each element.
	/// </summary>
	internal static unsafe void WriteWeaverModelIdList(BinaryWriter writer, IList<WeaverModelId> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			WeaverModelId value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Uses the same trim, reuse and append steps as the other list readers. Elements are read with
	/// out, though, so the existing value at a slot is discarded rather than filled, and no null
	/// check is needed.
	/// </summary>
	internal static unsafe void ReadVector3DList(BinaryReader reader, IList<Vector3D> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				Vector3D vector3D = collection[i];
				IntPtr nativeReader = reader.NativeReader;
				// An out argument must be assigned by the callee, so the value copied from
				// collection[i] above plays no part in the result.
				Serializer.Read(nativeReader.ToPointer(), out vector3D);
				collection[i] = vector3D;
			}
			else
			{
				collection.Add(ReadVector3D(reader));
			}
		}
	}

	/// <summary>
	/// Writes the count and then each Vector3D through Serializer.Write. ReadVector3DList consumes
	/// exactly this layout.
	/// </summary>
	internal static unsafe void WriteVector3DList(BinaryWriter writer, IList<Vector3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			Vector3D value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// The same algorithm as ReadVector3DList, applied to Vector2D. Slots that are kept are
	/// overwritten through out, and missing slots are filled by ReadVector2D.
	/// </summary>
	internal static unsafe void ReadVector2DList(BinaryReader reader, IList<Vector2D> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				Vector2D vector2D = collection[i];
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), out vector2D);
				collection[i] = vector2D;
			}
			else
			{
				collection.Add(ReadVector2D(reader));
			}
		}
	}

	/// <summary>
	/// Writes the Int32 count followed by each Vector2D in index order.
	/// </summary>
	internal static unsafe void WriteVector2DList(BinaryWriter writer, IList<Vector2D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			Vector2D value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Trims to the declared count, overwrites the remaining slots through an out read, and appends
	/// any extra elements through ReadValueLimits_f64.
	/// </summary>
	internal static unsafe void ReadValueLimitsF64List(BinaryReader reader, IList<ValueLimits_f64> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				ValueLimits_f64 valueLimits_f = collection[i];
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), out valueLimits_f);
				collection[i] = valueLimits_f;
			}
			else
			{
				collection.Add(ReadValueLimits_f64(reader));
			}
		}
	}

	/// <summary>
	/// Writes the count followed by each ValueLimits_f64. The element order matches the reader's
	/// index order.
	/// </summary>
	internal static unsafe void WriteValueLimitsF64List(BinaryWriter writer, IList<ValueLimits_f64> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			ValueLimits_f64 value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Keeps the count in step with the stream in the same way as the other readers. Existing slots
	/// are overwritten through out, and new ones come from ReadValueLimits.
	/// </summary>
	internal static unsafe void ReadValueLimitsList(BinaryReader reader, IList<ValueLimits> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				ValueLimits valueLimits = collection[i];
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), out valueLimits);
				collection[i] = valueLimits;
			}
			else
			{
				collection.Add(ReadValueLimits(reader));
			}
		}
	}

	/// <summary>
	/// Writes the count and then each ValueLimits through the native writer.
	/// </summary>
	internal static unsafe void WriteValueLimitsList(BinaryWriter writer, IList<ValueLimits> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			ValueLimits value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Here the element is passed by value, not through ref or out, so Serializer.Read fills the
	/// existing object in place. A null slot first gets a new instance, and assigning it back
	/// stores that new object in the list.
	/// </summary>
	internal static unsafe void ReadTextThresholdingMethodList(BinaryReader reader, IList<TextThresholdingMethod> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				TextThresholdingMethod textThresholdingMethod = collection[i];
				if (textThresholdingMethod == null)
				{
					textThresholdingMethod = new TextThresholdingMethod();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), textThresholdingMethod);
				collection[i] = textThresholdingMethod;
			}
			else
			{
				collection.Add(ReadTextThresholdingMethod(reader));
			}
		}
	}

	/// <summary>
	/// Writes the Int32 count and then each TextThresholdingMethod in order.
	/// </summary>
	internal static unsafe void WriteTextThresholdingMethodList(BinaryWriter writer, IList<TextThresholdingMethod> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			TextThresholdingMethod value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Reads into existing TextSegmentationMethod objects in place, creating one for any null slot.
	/// Elements beyond the current count come from ReadTextSegmentationMethod.
	/// </summary>
	internal static unsafe void ReadTextSegmentationMethodList(BinaryReader reader, IList<TextSegmentationMethod> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				TextSegmentationMethod textSegmentationMethod = collection[i];
				if (textSegmentationMethod == null)
				{
					textSegmentationMethod = new TextSegmentationMethod();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), textSegmentationMethod);
				collection[i] = textSegmentationMethod;
			}
			else
			{
				collection.Add(ReadTextSegmentationMethod(reader));
			}
		}
	}

	/// <summary>
	/// Writes the count and then each element, matching ReadTextSegmentationMethodList.
	/// </summary>
	internal static unsafe void WriteTextSegmentationMethodList(BinaryWriter writer, IList<TextSegmentationMethod> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			TextSegmentationMethod value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Trims the list to the stream's count, refills the objects that remain in place (substituting
	/// new ones for nulls), and appends the rest through ReadTextSegmentation.
	/// </summary>
	internal static unsafe void ReadTextSegmentationList(BinaryReader reader, IList<TextSegmentation> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				TextSegmentation textSegmentation = collection[i];
				if (textSegmentation == null)
				{
					textSegmentation = new TextSegmentation();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), textSegmentation);
				collection[i] = textSegmentation;
			}
			else
			{
				collection.Add(ReadTextSegmentation(reader));
			}
		}
	}

	/// <summary>
	/// Writes the Int32 count followed by each TextSegmentation.
	/// </summary>
	internal static unsafe void WriteTextSegmentationList(BinaryWriter writer, IList<TextSegmentation> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			TextSegmentation value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Follows the in-place pattern: the list is trimmed from the end, each kept slot is filled by
	/// Serializer.Read, and missing slots are appended by ReadTexemModel.
	/// </summary>
	internal static unsafe void ReadTexemModelList(BinaryReader reader, IList<TexemModel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				TexemModel texemModel = collection[i];
				if (texemModel == null)
				{
					texemModel = new TexemModel();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), texemModel);
				collection[i] = texemModel;
			}
			else
			{
				collection.Add(ReadTexemModel(reader));
			}
		}
	}

	/// <summary>
	/// Writes the count, then each TexemModel in index order.
	/// </summary>
	internal static unsafe void WriteTexemModelList(BinaryWriter writer, IList<TexemModel> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			TexemModel value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Existing TensorFormat objects are refilled rather than replaced unless a slot is null. The
	/// final count always equals the Int32 read first, or zero when that value is negative.
	/// </summary>
	internal static unsafe void ReadTensorFormatList(BinaryReader reader, IList<TensorFormat> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				TensorFormat tensorFormat = collection[i];
				if (tensorFormat == null)
				{
					tensorFormat = new TensorFormat();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), tensorFormat);
				collection[i] = tensorFormat;
			}
			else
			{
				collection.Add(ReadTensorFormat(reader));
			}
		}
	}

	/// <summary>
	/// Writes the count and then each TensorFormat through a freshly fetched NativeWriter pointer.
	/// </summary>
	internal static unsafe void WriteTensorFormatList(BinaryWriter writer, IList<TensorFormat> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			TensorFormat value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Reuses Tensor instances already in the list, creating one only for a null slot. Extra
	/// elements come from ReadTensor, which reads from the same reader.
	/// </summary>
	internal static unsafe void ReadTensorList(BinaryReader reader, IList<Tensor> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				Tensor tensor = collection[i];
				if (tensor == null)
				{
					tensor = new Tensor();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), tensor);
				collection[i] = tensor;
			}
			else
			{
				collection.Add(ReadTensor(reader));
			}
		}
	}

	/// <summary>
	/// Writes the Int32 count followed by each Tensor in order.
	/// </summary>
	internal static unsafe void WriteTensorList(BinaryWriter writer, IList<Tensor> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			Tensor value = collection[i];
			IntPtr nativeWriter = writer.NativeWriter;
			Serializer.Write(nativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Uses the same trim, refill and append steps as the other reference-type readers, this time
	/// for TelecentricCameraModel elements.
	/// </summary>
	internal static unsafe void ReadTelecentricCameraModelList(BinaryReader reader, IList<TelecentricCameraModel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		int num = reader.ReadI32();
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= num)
				{
					break;
				}
			}
		}
		for (int i = 0; i < num; i++)
		{
			if (i < collection.Count)
			{
				TelecentricCameraModel telecentricCameraModel = collection[i];
				if (telecentricCameraModel == null)
				{
					telecentricCameraModel = new TelecentricCameraModel();
				}
				IntPtr nativeReader = reader.NativeReader;
				Serializer.Read(nativeReader.ToPointer(), telecentricCameraModel);
				collection[i] = telecentricCameraModel;
			}
			else
			{
				collection.Add(ReadTelecentricCameraModel(reader));
			}
		}
	}
}
