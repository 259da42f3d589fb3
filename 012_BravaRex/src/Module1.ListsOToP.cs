/*
 * Reads and writes lists of serialized types in one layout: an Int32 count followed by that many
 * elements in index order. Each reader updates a caller-owned IList in place rather than returning
 * a new list. It drops extra items from the end, refreshes the slots that survive by deserializing
 * into them, and appends new items for positions past the current Count. Each writer emits the
 * count and then every element in the same order, so a list written by WriteXList is read back
 * position by position by ReadXList. Elements go through Serialization.Serializer with raw
 * pointers from NativeReader or NativeWriter, which is why every method is unsafe.
 */
using System;
using System.Collections.Generic;
using BravaRex;
using BravaRex.Garmetra;
using Serialization = BravaRex.Serialization;

internal partial class Module1
{
	/// <summary>
	/// Leaves collection holding exactly the element count read from the stream, in stream order.
	/// Callers that keep a reference to this list object see the update.
	/// </summary>
	internal static unsafe void ReadProfileRidgeList(BinaryReader reader, IList<ProfileRidge> collection)
	{
		// The null check runs before ReadI32, so a null list throws without consuming any bytes
		// from reader.
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		// This count prefix is the one WriteProfileRidgeList emits, and it fixes the final length
		// of the list.
		var newSize = reader.ReadI32();
		// The list is shrunk only when it is longer than the incoming count; a shorter list is
		// grown by the append branch of the loop below.
		if (collection.Count > newSize)
		{
			// Items are removed from the end, so the survivors keep their indices and can be
			// refreshed in place. Example: with Count 5 and newSize 2, three items go (5→4→3→2)
			// and then the loop breaks. A negative newSize never satisfies the break, so the list
			// is emptied and the for loop below runs zero times.
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		// After trimming, slots below Count already exist and the rest do not, so each Add in the
		// else branch lands exactly at index i.
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// ProfileRidge is passed as an out argument, so the callee must supply the whole
				// value itself. The next line stores that fresh value into slot i.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out item);
				collection[i] = item;
			}
			else
			{
				// Positions past the current Count are new; ReadProfileRidge reads the next
				// element from the same reader and Add appends it at index i.
				var item = ReadProfileRidge(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Writes the layout ReadProfileRidgeList expects: an Int32 count followed by each element from
	/// index 0 upward.
	/// </summary>
	internal static unsafe void WriteProfileRidgeList(BinaryWriter writer, IList<ProfileRidge> collection)
	{
		// The prefix and the loop bound both come from Count, so they agree as long as the list is
		// not changed during the call.
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			// No separator or per-element length is written here, so a reader depends on the count
			// and on each element's own encoding to stay aligned.
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Uses the same trim, refresh and append sequence as ReadProfileRidgeList, with ProfileEdge
	/// values refreshed through an out argument.
	/// </summary>
	internal static unsafe void ReadProfileEdgeList(BinaryReader reader, IList<ProfileEdge> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				// This is the same end-first trim; with newSize 0 it removes every item and the
				// break fires once Count reaches 0.
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// The out argument means the serializer produces the new ProfileEdge, and the
				// following line writes it back into slot i.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out item);
				collection[i] = item;
			}
			else
			{
				// ReadProfileEdge reads the next element, which is appended as the list grows.
				var item = ReadProfileEdge(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each ProfileEdge, matching ReadProfileEdgeList.
	/// </summary>
	internal static unsafe void WriteProfileEdgeList(BinaryWriter writer, IList<ProfileEdge> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Profile slots are refreshed by handing the existing instance to the serializer. The argument
	/// is neither ref nor out, so the serializer cannot swap which object sits in the slot.
	/// </summary>
	internal static unsafe void ReadProfileList(BinaryReader reader, IList<Profile> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// A null slot gets a new Profile so the serializer has an instance to read into.
				// The write-back that follows is what stores that new instance; for an existing
				// instance it reassigns the same reference.
				if (item == null)
				{
					item = new Profile();
				}
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				// Positions beyond the current Count are filled from ReadProfile rather than
				// through the in-place path.
				var item = ReadProfile(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Profile in index order.
	/// </summary>
	internal static unsafe void WriteProfileList(BinaryWriter writer, IList<Profile> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Position3D slots are refreshed through a ref argument, so the serializer may both read into
	/// the instance and replace it.
	/// </summary>
	internal static unsafe void ReadPosition3DList(BinaryReader reader, IList<Position3D> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		// item is declared outside the loop, but the refresh branch assigns it before use on every
		// pass and the append branch never reads it, so no value carries between iterations.
		Position3D item = null;
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				item = collection[i];
				if (item == null)
				{
					// A null slot is replaced by a new instance so the ref call starts from a
					// non-null reference.
					item = new Position3D();
				}
				// Because of ref, whatever reference item holds after the call, old or replaced,
				// is what the next line stores in the slot.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref item);
				collection[i] = item;
			}
			else
			{
				// New positions are read with ReadPosition3D and appended directly.
				collection.Add(ReadPosition3D(reader));
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Position3D, as ReadPosition3DList expects.
	/// </summary>
	internal static unsafe void WritePosition3DList(BinaryWriter writer, IList<Position3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PointCloudCoordinateTransform slots are refreshed by passing the existing instance by value,
	/// the same way as Profile.
	/// </summary>
	internal static unsafe void ReadPointCloudCoordinateTransformList(BinaryReader reader, IList<PointCloudCoordinateTransform> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// A null slot gets a new instance before the read, and the write-back stores it.
				if (item == null)
				{
					item = new PointCloudCoordinateTransform();
				}
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				// ReadPointCloudCoordinateTransform supplies appended items.
				var item = ReadPointCloudCoordinateTransform(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count and then each transform in index order.
	/// </summary>
	internal static unsafe void WritePointCloudCoordinateTransformList(BinaryWriter writer, IList<PointCloudCoordinateTransform> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Point3DGrid uses the by-value refresh: existing instances are read into, and null slots are
	/// replaced first.
	/// </summary>
	internal static unsafe void ReadPoint3DGridList(BinaryReader reader, IList<Point3DGrid> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				if (item == null)
				{
					item = new Point3DGrid();
				}
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				// Positions past the trimmed Count are read with ReadPoint3DGrid.
				var item = ReadPoint3DGrid(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Point3DGrid.
	/// </summary>
	internal static unsafe void WritePoint3DGridList(BinaryWriter writer, IList<Point3DGrid> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Point3D is refreshed through an out argument, like ProfileRidge, so no null replacement is
	/// done before the call.
	/// </summary>
	internal static unsafe void ReadPoint3DList(BinaryReader reader, IList<Point3D> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// The serializer must assign item itself; the next line puts the result in slot i.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPoint3D(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Point3D in index order.
	/// </summary>
	internal static unsafe void WritePoint3DList(BinaryWriter writer, IList<Point3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Point2D uses the out-argument refresh.
	/// </summary>
	internal static unsafe void ReadPoint2DList(BinaryReader reader, IList<Point2D> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// The value from the serializer replaces slot i on the next line.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPoint2D(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Point2D.
	/// </summary>
	internal static unsafe void WritePoint2DList(BinaryWriter writer, IList<Point2D> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Plane3D uses the out-argument refresh; with a matching count, every slot is overwritten and
	/// nothing is added or removed.
	/// </summary>
	internal static unsafe void ReadPlane3DList(BinaryReader reader, IList<Plane3D> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// The out value produced here is written back into slot i.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPlane3D(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Plane3D.
	/// </summary>
	internal static unsafe void WritePlane3DList(BinaryWriter writer, IList<Plane3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Pixel uses the out-argument refresh. Example: with Count 1 and newSize 3, slot 0 is
	/// overwritten and two pixels are appended through ReadPixel.
	/// </summary>
	internal static unsafe void ReadPixelList(BinaryReader reader, IList<Pixel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// The serializer supplies a fresh Pixel through out, and the next line stores it.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPixel(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Pixel.
	/// </summary>
	internal static unsafe void WritePixelList(BinaryWriter writer, IList<Pixel> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PinholeCameraModel uses the by-value refresh, and null slots get a new instance first.
	/// </summary>
	internal static unsafe void ReadPinholeCameraModelList(BinaryReader reader, IList<PinholeCameraModel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				if (item == null)
				{
					item = new PinholeCameraModel();
				}
				// The instance is passed by value, so the slot keeps the same object reference
				// after the read.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPinholeCameraModel(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PinholeCameraModel.
	/// </summary>
	internal static unsafe void WritePinholeCameraModelList(BinaryWriter writer, IList<PinholeCameraModel> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PinholeCameraBasicParams uses the ref refresh, like Position3D.
	/// </summary>
	internal static unsafe void ReadPinholeCameraBasicParamsList(BinaryReader reader, IList<PinholeCameraBasicParams> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		PinholeCameraBasicParams item = null;
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				item = collection[i];
				if (item == null)
				{
					item = new PinholeCameraBasicParams();
				}
				// The ref call may replace item, so the following write-back is what keeps slot i
				// current.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref item);
				collection[i] = item;
			}
			else
			{
				collection.Add(ReadPinholeCameraBasicParams(reader));
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PinholeCameraBasicParams.
	/// </summary>
	internal static unsafe void WritePinholeCameraBasicParamsList(BinaryWriter writer, IList<PinholeCameraBasicParams> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PDF417DetectionParams uses the ref refresh, with null slots replaced before the call.
	/// </summary>
	internal static unsafe void ReadPDF417DetectionParamsList(BinaryReader reader, IList<PDF417DetectionParams> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		PDF417DetectionParams item = null;
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				item = collection[i];
				if (item == null)
				{
					item = new PDF417DetectionParams();
				}
				// Whatever reference the serializer leaves in item becomes the new content of slot
				// i.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref item);
				collection[i] = item;
			}
			else
			{
				collection.Add(ReadPDF417DetectionParams(reader));
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PDF417DetectionParams.
	/// </summary>
	internal static unsafe void WritePDF417DetectionParamsList(BinaryWriter writer, IList<PDF417DetectionParams> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PDF417CodeParams uses the ref refresh.
	/// </summary>
	internal static unsafe void ReadPDF417CodeParamsList(BinaryReader reader, IList<PDF417CodeParams> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		PDF417CodeParams item = null;
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				item = collection[i];
				if (item == null)
				{
					item = new PDF417CodeParams();
				}
				// As with the other ref readers, slot i ends up holding the reference that item
				// has after this call.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref item);
				collection[i] = item;
			}
			else
			{
				collection.Add(ReadPDF417CodeParams(reader));
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PDF417CodeParams.
	/// </summary>
	internal static unsafe void WritePDF417CodeParamsList(BinaryWriter writer, IList<PDF417CodeParams> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PDF417Code uses the ref refresh; appended items come from ReadPDF417Code.
	/// </summary>
	internal static unsafe void ReadPDF417CodeList(BinaryReader reader, IList<PDF417Code> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		PDF417Code item = null;
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				item = collection[i];
				if (item == null)
				{
					item = new PDF417Code();
				}
				// A null slot was replaced just above, so the serializer always receives a
				// non-null reference here.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref item);
				collection[i] = item;
			}
			else
			{
				collection.Add(ReadPDF417Code(reader));
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PDF417Code.
	/// </summary>
	internal static unsafe void WritePDF417CodeList(BinaryWriter writer, IList<PDF417Code> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PCAModel uses the by-value refresh, with a new instance for null slots.
	/// </summary>
	internal static unsafe void ReadPCAModelList(BinaryReader reader, IList<PCAModel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				if (item == null)
				{
					item = new PCAModel();
				}
				// The existing PCAModel is read into, and the write-back matters only when a new
				// instance was just created.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPCAModel(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PCAModel.
	/// </summary>
	internal static unsafe void WritePCAModelList(BinaryWriter writer, IList<PCAModel> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// PathFittingField uses the by-value refresh, with a new instance for null slots.
	/// </summary>
	internal static unsafe void ReadPathFittingFieldList(BinaryReader reader, IList<PathFittingField> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				if (item == null)
				{
					item = new PathFittingField();
				}
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				// Positions past the trimmed Count are read by ReadPathFittingField.
				var item = ReadPathFittingField(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each PathFittingField.
	/// </summary>
	internal static unsafe void WritePathFittingFieldList(BinaryWriter writer, IList<PathFittingField> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// Path uses the by-value refresh, with a new instance for null slots.
	/// </summary>
	internal static unsafe void ReadPathList(BinaryReader reader, IList<Path> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				if (item == null)
				{
					item = new Path();
				}
				// The serializer reads into this Path instance, and other references to it see the
				// refreshed data.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				var item = ReadPath(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each Path.
	/// </summary>
	internal static unsafe void WritePathList(BinaryWriter writer, IList<Path> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// OutputSurfaceFormat uses the ref refresh, with item declared outside the loop and assigned
	/// before each use.
	/// </summary>
	internal static unsafe void ReadOutputSurfaceFormatList(BinaryReader reader, IList<OutputSurfaceFormat> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		OutputSurfaceFormat item = null;
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				item = collection[i];
				if (item == null)
				{
					item = new OutputSurfaceFormat();
				}
				// The reference may be replaced by the call, so it is written back on the next
				// line.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref item);
				collection[i] = item;
			}
			else
			{
				collection.Add(ReadOutputSurfaceFormat(reader));
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each OutputSurfaceFormat.
	/// </summary>
	internal static unsafe void WriteOutputSurfaceFormatList(BinaryWriter writer, IList<OutputSurfaceFormat> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// OrganicModel uses the by-value refresh, with a new instance for null slots.
	/// </summary>
	internal static unsafe void ReadOrganicModelList(BinaryReader reader, IList<OrganicModel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				if (item == null)
				{
					item = new OrganicModel();
				}
				// The existing or new OrganicModel is passed to be read into, and the slot is then
				// set to that same instance.
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				var item = ReadOrganicModel(reader);
				collection.Add(item);
			}
		}
	}

	/// <summary>
	/// Emits the count followed by each OrganicModel.
	/// </summary>
	internal static unsafe void WriteOrganicModelList(BinaryWriter writer, IList<OrganicModel> collection)
	{
		writer.WriteI32(collection.Count);
		for (var i = 0; i < collection.Count; i++)
		{
			var value = collection[i];
			Serialization.Serializer.Write(writer.NativeWriter.ToPointer(), value);
		}
	}

	/// <summary>
	/// OcrSvmModel uses the by-value refresh: the list is trimmed to the count, surviving slots are
	/// read into, and the remaining positions are appended.
	/// </summary>
	internal static unsafe void ReadOcrSvmModelList(BinaryReader reader, IList<OcrSvmModel> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException(nameof(collection));
		}
		var newSize = reader.ReadI32();
		if (collection.Count > newSize)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);
				if (collection.Count <= newSize)
				{
					break;
				}
			}
		}
		for (var i = 0; i < newSize; i++)
		{
			if (i < collection.Count)
			{
				var item = collection[i];
				// A null slot gets a new OcrSvmModel so the serializer always has an object to
				// read into.
				if (item == null)
				{
					item = new OcrSvmModel();
				}
				Serialization.Serializer.Read(reader.NativeReader.ToPointer(), item);
				collection[i] = item;
			}
			else
			{
				// New positions are read with ReadOcrSvmModel and appended in stream order.
				var item = ReadOcrSvmModel(reader);
				collection.Add(item);
			}
		}
	}
}
