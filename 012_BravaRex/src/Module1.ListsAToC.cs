/*
 * Converts lists of BravaRex data types to and from a binary stream, with one write method and one
 * read method per element type. Each Write...List method emits the element count as a 32-bit
 * integer, then each element in index order through Serializer.Write on the writer's native
 * pointer. Each Read...List method consumes that same layout and reconciles it into a list the
 * caller supplies, rather than building a new list. Reading first trims the list down to the
 * serialized count, then refills the slots that remain and appends any extra elements through the
 * matching single-element Read method. The count must precede the elements, because each reader
 * uses it to decide how many elements to take from the stream.
 */
using System;
using BravaRex.Serialization;

internal partial class Module1
{
	/// <summary>
	/// Writes the count first so a reader can size its target list before any element arrives. For
	/// example, a list of 3 produces one I32 holding 3, followed by three serialized elements.
	/// There is no argument check here, so a null collection fails at the Count access with a
	/// NullReferenceException.
	/// </summary>
	internal static void WriteColorThresholdParamsList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ColorThresholdParams> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.ColorThresholdParams serializable = collection[i];
			// Each element is passed through the native writer pointer, so elements follow the
			// count in index order. The unsafe block is needed only because a raw pointer is
			// passed.
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Reconciles an existing list with the serialized one instead of replacing it. Slots beyond
	/// the stored count are dropped, slots within it are refilled, and missing slots are appended.
	/// For example, a list of 5 with a stored count of 2 ends with 2 refilled entries. A list of 1
	/// with a count of 3 gets slot 0 refilled and two new entries appended.
	/// </summary>
	internal static void ReadClassifyObjectModelIdList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ClassifyObjectModelId> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// This variable is shared across loop iterations, but it is reset from the current slot at
		// the start of each refill, so no earlier element's value carries over.
		global::BravaRex.ClassifyObjectModelId serializable = null;
		// This must be the I32 that WriteClassifyObjectModelIdList writes first. A zero or
		// negative value makes the loop below do nothing, so after the trim the list is empty.
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			// Removes items from the end one at a time and stops once the list is no longer longer
			// than the stored count. The Count > 0 guard ends the loop on an empty list, which is
			// how a negative stored count ends up emptying the list.
			while (collection.Count > 0)
			{
				// Removing the last index avoids shifting the remaining items, so the entries that
				// survive are always the leading ones, matching the order the writer emitted.
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// A null slot is replaced by a new instance, so Serializer.Read always receives an
				// object to fill.
				serializable = collection[i] ?? new global::BravaRex.ClassifyObjectModelId();
				// The local is passed by ref, so Serializer.Read may replace the instance as well
				// as fill it. The element is whatever the local holds afterward.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref serializable); }
				// Storing back is required. It puts a newly created instance into a slot that was
				// null, and it keeps any replacement made through the ref argument.
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Past the end of the existing list, each element is allocated by the
				// single-element reader and appended in stream order.
				collection.Add(ReadClassifyObjectModelId(reader));
			}
		}
	}		
	
	/// <summary>
	/// This is the counterpart of ReadClassifyObjectModelIdList: the count and element order
	/// written here are exactly what that method expects.
	/// </summary>
	internal static void WriteClassifyObjectModelIdList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ClassifyObjectModelId> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.ClassifyObjectModelId serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the same reconcile-in-place scheme as ReadClassifyObjectModelIdList, refilling elements
	/// by ref after a null slot gets a fresh ClassifiedRectangle.
	/// </summary>
	internal static void ReadClassifiedRectangleList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ClassifiedRectangle> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		global::BravaRex.ClassifiedRectangle serializable = null;
		// Example: with 4 items in the list and a stored count of 4, nothing is trimmed or
		// appended, and all four slots are refilled in order.
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				// This is checked after each removal. With Count 5 and num 2, the loop removes
				// indices 4, 3 and 2, then breaks at Count 2.
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				serializable = collection[i] ?? new global::BravaRex.ClassifiedRectangle();
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref serializable); }
				// Without this assignment, a slot that was null would stay null, and a replacement
				// returned through ref would be lost.
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// The appended elements come from ReadClassifiedRectangle, which creates a new
				// instance for each one.
				collection.Add(ReadClassifiedRectangle(reader));
			}
		}
	}		

	/// <summary>
	/// Writes the layout that ReadClassifiedRectangleList reads: an I32 count, then the elements by
	/// index.
	/// </summary>
	internal static void WriteClassifiedRectangleList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ClassifiedRectangle> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.ClassifiedRectangle serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the out form of Serializer.Read, so each element is produced fresh rather than
	/// refilled. There is no null-slot handling because the read never uses the existing slot
	/// value.
	/// </summary>
	internal static void ReadClassConfidenceList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ClassConfidence> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// Because the next call takes an out argument, this starting value cannot affect
				// the result. The language requires Serializer.Read to assign the argument before
				// it returns.
				global::BravaRex.ClassConfidence serializable = collection[i];
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				// The value just read exists only in the local until it is stored here. Dropping
				// this line would leave the old entry in the list unchanged.
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Extra elements beyond the old length come from ReadClassConfidence and are
				// appended in order.
				global::BravaRex.ClassConfidence serializableObject = ReadClassConfidence(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Pairs with ReadClassConfidenceList. An empty list writes just a count of 0, which makes that
	/// reader empty its target list.
	/// </summary>
	internal static void WriteClassConfidenceList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ClassConfidence> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.ClassConfidence serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Follows the out-based scheme of ReadClassConfidenceList: existing slots are overwritten with
	/// freshly read values and never refilled in place.
	/// </summary>
	internal static void ReadCircleFittingFieldList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.CircleFittingField> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// Example: a list of 2 with a stored count of 5 keeps its length while slots 0 and 1 are
		// overwritten, then receives three appended elements.
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				// The loop stops as soon as Count reaches num, so no more items are removed than
				// needed.
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.CircleFittingField serializable = collection[i];
				// The out argument means the slot's previous contents are discarded and not
				// merged.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// New trailing entries are read by ReadCircleFittingField.
				global::BravaRex.CircleFittingField serializableObject = ReadCircleFittingField(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Writes the count and then the elements in the order ReadCircleFittingFieldList consumes
	/// them.
	/// </summary>
	internal static void WriteCircleFittingFieldList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.CircleFittingField> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.CircleFittingField serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the ref-based scheme: a null slot is given a new Circle3D, filled in place, and stored
	/// back, while extra elements are appended.
	/// </summary>
	internal static void ReadCircle3DList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Circle3D> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// This working variable is reused across iterations but reassigned from the slot before
		// each read.
		global::BravaRex.Circle3D serializable = null;
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// The fallback instance exists only to give Serializer.Read a target when the list
				// held null at this index.
				serializable = collection[i] ?? new global::BravaRex.Circle3D();
				// Through ref, the read may swap in a different object, which the next line
				// stores.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Appended elements come from ReadCircle3D, one per index from the old length up
				// to num - 1.
				collection.Add(ReadCircle3D(reader));
			}
		}
	}		
	
	/// <summary>
	/// Produces the count-then-elements layout that ReadCircle3DList expects.
	/// </summary>
	internal static void WriteCircle3DList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Circle3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.Circle3D serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the out-based scheme, so existing entries are overwritten rather than refilled, and
	/// null slots need no special handling.
	/// </summary>
	internal static void ReadCircle2DList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Circle2D> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.Circle2D serializable = collection[i];
				// Whatever the slot held before is replaced by the value Serializer.Read assigns.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Trailing elements are read by ReadCircle2D and appended after the overwritten
				// ones.
				global::BravaRex.Circle2D serializableObject = ReadCircle2D(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Writes an I32 count followed by each Circle2D by index, matching ReadCircle2DList.
	/// </summary>
	internal static void WriteCircle2DList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Circle2D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.Circle2D serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses a third scheme: each element is passed to Serializer.Read by value. The read fills the
	/// existing instance in place and cannot substitute a different object.
	/// </summary>
	internal static void ReadCharacterSampleList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.CharacterSample> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// Example: with a stored count of 0, the trim removes every item and the loop never runs,
		// leaving an empty list.
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// A null slot gets a new CharacterSample so there is an object to fill. A non-null
				// slot keeps the same instance in the list.
				global::BravaRex.CharacterSample serializable = collection[i] ?? new global::BravaRex.CharacterSample();
				// The reference is passed by value, so fields are written into this object and the
				// local still refers to it afterward.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), serializable); }
				// This changes the list only when the slot was null; otherwise it stores back the
				// same instance that was just filled.
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Indices at or past the old length are filled by ReadCharacterSample and
				// appended.
				collection.Add(ReadCharacterSample(reader));
			}
		}
	}		
	
	/// <summary>
	/// Writes the layout that ReadCharacterSampleList reads back, with the count first.
	/// </summary>
	internal static void WriteCharacterSampleList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.CharacterSample> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.CharacterSample serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the ref-based scheme of ReadCircle3DList, so each refilled CharacterFeatures may come
	/// back as a replaced instance.
	/// </summary>
	internal static void ReadCharacterFeaturesList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.CharacterFeatures> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// Declared once and reused, but never read before being reassigned from the current slot.
		global::BravaRex.CharacterFeatures serializable = null;
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// Substitutes a new instance only for a null slot; otherwise the existing object
				// is handed to the read.
				serializable = collection[i] ?? new global::BravaRex.CharacterFeatures();
				// The ref argument lets the read fill or replace the object, and the next line
				// stores the result.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// New entries come from ReadCharacterFeatures, one per missing index.
				collection.Add(ReadCharacterFeatures(reader));
			}
		}
	}		
	
	/// <summary>
	/// Writes the count, then each CharacterFeatures in list order, as ReadCharacterFeaturesList
	/// expects.
	/// </summary>
	internal static void WriteCharacterFeaturesList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.CharacterFeatures> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.CharacterFeatures serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the by-value scheme of ReadCharacterSampleList: existing ByteBuffer objects are filled
	/// in place, and only null slots receive new instances.
	/// </summary>
	internal static void ReadByteBufferList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ByteBuffer> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// Example: a list of 3 with a stored count of 1 is trimmed to one item, which is then
		// refilled. Nothing is appended.
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// The new ByteBuffer is created only when the slot is null, so non-null entries
				// keep their identity across the read.
				global::BravaRex.ByteBuffer serializable = collection[i] ?? new global::BravaRex.ByteBuffer();
				// Fills the object in place; the reference itself is not changed by the call.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Appends elements produced by ReadByteBuffer for indices beyond the trimmed list.
				collection.Add(ReadByteBuffer(reader));
			}
		}
	}		

	/// <summary>
	/// Writes the count, then each ByteBuffer in order, matching ReadByteBufferList.
	/// </summary>
	internal static void WriteByteBufferList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ByteBuffer> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.ByteBuffer serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the ref-based scheme, creating a Box3D for any null slot before refilling it.
	/// </summary>
	internal static void ReadBox3DList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Box3D> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		global::BravaRex.Box3D serializable = null;
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				// Guarantees a non-null target for the read.
				serializable = collection[i] ?? new global::BravaRex.Box3D();
				// The ref argument allows the read to return a different object, which the next
				// line stores.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Elements beyond the previous length come from ReadBox3D.
				collection.Add(ReadBox3D(reader));
			}
		}
	}		
	
	/// <summary>
	/// Writes the I32 count and then the Box3D elements in index order.
	/// </summary>
	internal static void WriteBox3DList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Box3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.Box3D serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the out-based scheme, so each existing Box slot is overwritten with a freshly read
	/// value.
	/// </summary>
	internal static void ReadBoxList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Box> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.Box serializable = collection[i];
				// The out argument discards the starting value copied from the slot.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Trailing elements are read with ReadBox and appended.
				global::BravaRex.Box serializableObject = ReadBox(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Emits the count and then each Box, in the layout ReadBoxList consumes.
	/// </summary>
	internal static void WriteBoxList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Box> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.Box serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the out-based scheme, overwriting existing BlobSplittingParams entries and appending
	/// the rest.
	/// </summary>
	internal static void ReadBlobSplittingParamsList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.BlobSplittingParams> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.BlobSplittingParams serializable = collection[i];
				// Replaces the slot's value; nothing from the old entry survives the read.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Appended elements come from ReadBlobSplittingParams, in stream order.
				global::BravaRex.BlobSplittingParams serializableObject = ReadBlobSplittingParams(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Writes the count, then the elements in order, matching ReadBlobSplittingParamsList.
	/// </summary>
	internal static void WriteBlobSplittingParamsList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.BlobSplittingParams> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.BlobSplittingParams serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the out-based scheme for BarcodeGradingDiagnostic: existing entries are overwritten and
	/// missing ones appended.
	/// </summary>
	internal static void ReadBarcodeGradingDiagnosticList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.BarcodeGradingDiagnostic> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.BarcodeGradingDiagnostic serializable = collection[i];
				// Any earlier contents of the slot are discarded by the out argument.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Extra elements are read by ReadBarcodeGradingDiagnostic.
				global::BravaRex.BarcodeGradingDiagnostic serializableObject = ReadBarcodeGradingDiagnostic(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Writes the count, then each diagnostic by index, as ReadBarcodeGradingDiagnosticList
	/// expects.
	/// </summary>
	internal static void WriteBarcodeGradingDiagnosticList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.BarcodeGradingDiagnostic> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.BarcodeGradingDiagnostic serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the by-value scheme, filling existing BarcodeGrades objects in place and creating new
	/// ones only for null slots.
	/// </summary>
	internal static void ReadBarcodeGradesList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.BarcodeGrades> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		// Although declared outside the loop, this variable is passed by value below, so the read
		// cannot change which object it refers to.
		global::BravaRex.BarcodeGrades serializable = null;
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				serializable = collection[i] ?? new global::BravaRex.BarcodeGrades();
				// Writes into the object in place; the following assignment matters only when the
				// slot was null.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Missing elements are created and read by ReadBarcodeGrades, then appended.
				collection.Add(ReadBarcodeGrades(reader));
			}
		}
	}		
	
	/// <summary>
	/// Writes the count, then each BarcodeGrades, in the layout ReadBarcodeGradesList reads.
	/// </summary>
	internal static void WriteBarcodeGradesList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.BarcodeGrades> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.BarcodeGrades serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the ref-based scheme: null slots get a new ArcFittingField, and each refilled element
	/// is stored back.
	/// </summary>
	internal static void ReadArcFittingFieldList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ArcFittingField> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		global::BravaRex.ArcFittingField serializable = null;
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				serializable = collection[i] ?? new global::BravaRex.ArcFittingField();
				// The read receives the local by ref and may fill or replace it before the store
				// below.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// New trailing entries come from ReadArcFittingField.
				collection.Add(ReadArcFittingField(reader));
			}
		}
	}		
	
	/// <summary>
	/// Writes the count, then each element, matching ReadArcFittingFieldList.
	/// </summary>
	internal static void WriteArcFittingFieldList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ArcFittingField> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.ArcFittingField serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the out-based scheme, overwriting Arc2D entries and appending those past the old
	/// length.
	/// </summary>
	internal static void ReadArc2DList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Arc2D> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.Arc2D serializable = collection[i];
				// The slot's previous value plays no part in the result of this out read.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Extra elements are read by ReadArc2D.
				global::BravaRex.Arc2D serializableObject = ReadArc2D(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Emits the count, then the arcs in index order.
	/// </summary>
	internal static void WriteArc2DList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Arc2D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.Arc2D serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the by-value scheme, filling existing AnyCameraModel instances in place.
	/// </summary>
	internal static void ReadAnyCameraModelList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.AnyCameraModel> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		global::BravaRex.AnyCameraModel serializable = null;
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				serializable = collection[i] ?? new global::BravaRex.AnyCameraModel();
				// Fills the object without changing the reference, so a non-null slot keeps the
				// same instance.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Missing entries come from ReadAnyCameraModel, which fills a fresh instance.
				collection.Add(ReadAnyCameraModel(reader));
			}
		}
	}		
	
	/// <summary>
	/// Writes the count, then each AnyCameraModel, as ReadAnyCameraModelList expects.
	/// </summary>
	internal static void WriteAnyCameraModelList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.AnyCameraModel> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.AnyCameraModel serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}		
	
	/// <summary>
	/// Uses the out-based scheme, overwriting AnnotatedPoint2D entries and appending the rest.
	/// </summary>
	internal static void ReadAnnotatedPoint2DList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.AnnotatedPoint2D> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.AnnotatedPoint2D serializable = collection[i];
				// The out read replaces whatever the slot held.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Trailing elements are produced by ReadAnnotatedPoint2D.
				global::BravaRex.AnnotatedPoint2D serializableObject = ReadAnnotatedPoint2D(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Writes the count, then each point in order.
	/// </summary>
	internal static void WriteAnnotatedPoint2DList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.AnnotatedPoint2D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.AnnotatedPoint2D serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// Uses the out-based scheme, overwriting Anchor3D entries and appending new ones through
	/// ReadAnchor3D.
	/// </summary>
	internal static void ReadAnchor3DList(global::BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Anchor3D> collection)
	{
		if (collection == null) throw new ArgumentNullException("collection");
		int num = reader.ReadI32();
		
		// Remove any trailing entries not in serialized array
		if (collection.Count > num)
		{
			while (collection.Count > 0)
			{
				collection.RemoveAt(collection.Count - 1);    
				if (collection.Count <= num) break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			// Preexisting entry: read inline and update collection
			if (i < collection.Count)
			{
				global::BravaRex.Anchor3D serializable = collection[i];
				// The old slot value is discarded by the out argument.
				unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out serializable); }
				collection[i] = serializable;
			}
			// New entry: read and add to collection
			else
			{
				// Calls ReadAnchor3D for each index from the old length up to num - 1.
				global::BravaRex.Anchor3D serializableObject = ReadAnchor3D(reader);
				collection.Add(serializableObject);
			}
		}
	}		

	/// <summary>
	/// Writes the count, then each Anchor3D, matching ReadAnchor3DList.
	/// </summary>
	internal static void WriteAnchor3DList(global::BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Anchor3D> collection)
	{
		writer.WriteI32(collection.Count);
		for (int i = 0; i < collection.Count; i++)
		{
			global::BravaRex.Anchor3D serializable = collection[i];
			unsafe { Serializer.Write(writer.NativeWriter.ToPointer(), serializable); }
		}
	}
	
	/// <summary>
	/// This is the single-element reader that ReadAnchor3DList uses for appended entries. The out
	/// argument overwrites the instance created here, so the return value is exactly what
	/// Serializer.Read produced.
	/// </summary>
	internal static global::BravaRex.Anchor3D ReadAnchor3D(global::BravaRex.Garmetra.BinaryReader reader)
	{
		global::BravaRex.Anchor3D deserializedItem = new global::BravaRex.Anchor3D();
		unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out deserializedItem); }
		return deserializedItem;
	}

	/// <summary>
	/// Returns a freshly read AnnotatedPoint2D. As in ReadAnchor3D, the initial instance is
	/// overwritten by the out argument.
	/// </summary>
	internal static global::BravaRex.AnnotatedPoint2D ReadAnnotatedPoint2D(global::BravaRex.Garmetra.BinaryReader reader)
	{
		global::BravaRex.AnnotatedPoint2D deserializedItem = new global::BravaRex.AnnotatedPoint2D();
		unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out deserializedItem); }
		return deserializedItem;
	}

	/// <summary>
	/// Fills a freshly created AnyCameraModel in place, passing it by value, and returns that same
	/// instance for ReadAnyCameraModelList to append.
	/// </summary>
	internal static global::BravaRex.AnyCameraModel ReadAnyCameraModel(global::BravaRex.Garmetra.BinaryReader reader)
	{
		global::BravaRex.AnyCameraModel deserializedItem = new global::BravaRex.AnyCameraModel();
		unsafe { Serializer.Read(reader.NativeReader.ToPointer(), deserializedItem); }
		return deserializedItem;
	}

	/// <summary>
	/// Reads one Arc2D through the out form, so the constructed value is replaced by the read
	/// result.
	/// </summary>
	internal static global::BravaRex.Arc2D ReadArc2D(global::BravaRex.Garmetra.BinaryReader reader)
	{
		global::BravaRex.Arc2D deserializedItem = new global::BravaRex.Arc2D();
		unsafe { Serializer.Read(reader.NativeReader.ToPointer(), out deserializedItem); }
		return deserializedItem;
	}

	/// <summary>
	/// Passes the new ArcFittingField by ref, so the returned object may be the one created here or
	/// a replacement assigned by Serializer.Read.
	/// </summary>
	internal static global::BravaRex.ArcFittingField ReadArcFittingField(global::BravaRex.Garmetra.BinaryReader reader)
	{
		global::BravaRex.ArcFittingField deserializedItem = new global::BravaRex.ArcFittingField();
		unsafe { Serializer.Read(reader.NativeReader.ToPointer(), ref deserializedItem); }
		return deserializedItem;
	}

	/// <summary>
	/// Creates a BarcodeGrades, fills it in place through a by-value argument, and returns it for
	/// appending by ReadBarcodeGradesList.
	/// </summary>
	internal static global::BravaRex.BarcodeGrades ReadBarcodeGrades(global::BravaRex.Garmetra.BinaryReader reader)
	{
		global::BravaRex.BarcodeGrades deserializedItem = new global::BravaRex.BarcodeGrades();
		unsafe { Serializer.Read(reader.NativeReader.ToPointer(), deserializedItem); }
		return deserializedItem;
	}
}
