/*
 * Converts lists of BravaRex objects to and from a binary stream, each list stored as an Int32
 * element count followed by its elements in index order. Writers emit the count, then pass each
 * element to Serializer.Write with the raw pointer from the writer's NativeWriter. Readers take
 * the count, trim the caller's list from the end, then refill it in place: existing slots are
 * reused and any shortfall is appended through the matching single-element Read method. Readers
 * hand elements to Serializer.Read in one of three ways: by ref, by value into a reused or fresh
 * instance, or through an out parameter. A reader must run at the stream position where its
 * writer's output begins, and elements are consumed in the same order they were written.
 */
using System;
using System.Collections.Generic;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;

internal partial class Module1
{
    /// <summary>
    /// Writes the Int32 count first so a reader knows how many elements follow, then passes the
    /// elements to Serializer.Write in index order. An empty list produces only the zero count,
    /// because the 0 &lt; Count guard keeps the do-while from touching index 0.
    /// </summary>
    internal static unsafe void WriteOcrSvmModels(BinaryWriter writer, IList<OcrSvmModel> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                OcrSvmModel item = collection[index];
                // The pointer is taken from writer.NativeWriter on every pass rather than cached
                // before the loop.
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Reads a count-prefixed list into the caller's list in place, so the list object keeps its
    /// identity while its contents are replaced. For a count of zero or more, the list ends with
    /// exactly count items. The null check runs before ReadI32, so a null list throws without
    /// consuming any bytes from the stream.
    /// </summary>
    internal static unsafe void ReadOcrResults(BinaryReader reader, IList<OcrResult> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index, count;
        OcrResult item = null;
        count = reader.ReadI32();
        // Trims from the end. For example, with 5 items and count 2 it removes indices 4, 3 and 2,
        // then Count 2 <= 2 breaks. A count of 0 empties the list; a negative count also empties
        // it, since the break never fires and the while loop stops at Count 0.
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        // After trimming, Count <= count, so slots 0..Count-1 are overwritten and the rest are
        // appended. For example, 2 existing items and count 4 reuse indices 0 and 1 and append
        // elements for 2 and 3.
        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    var existing = collection[index];
                    // A null slot gets a fresh OcrResult, so Serializer.Read always receives an
                    // instance.
                    var target = existing == null ? new OcrResult() : existing;
                    item = target;
                    // Because item is passed by ref, Serializer.Read may fill the given instance
                    // or replace it, and the assignment below stores whichever object item holds
                    // afterwards.
                    Serializer.Read(reader.NativeReader.ToPointer(), ref item);
                    collection[index] = item;
                }
                else
                {
                    // Past the existing slots, the element comes from ReadOcrResult(reader), and
                    // Add grows the list by one so its Count keeps pace with index.
                    collection.Add(ReadOcrResult(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Produces the count-then-elements layout that ReadOcrResults takes apart. The loop condition
    /// rereads collection.Count on each pass.
    /// </summary>
    internal static unsafe void WriteOcrResults(BinaryWriter writer, IList<OcrResult> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                OcrResult item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Uses the same trim-then-refill scheme as the other readers, but Serializer.Read receives the
    /// target by value. The call can therefore only populate the OcrModel it is handed; it cannot
    /// change which object the slot holds.
    /// </summary>
    internal static unsafe void ReadOcrModels(BinaryReader reader, IList<OcrModel> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    OcrModel target;
                    OcrModel existing = collection[index];
                    // A null slot is replaced by a new OcrModel. Writing target back at index is
                    // what stores that new instance in the list; for a non-null slot it reassigns
                    // the same reference.
                    if (existing == null)
                    {
                        target = new OcrModel();
                    }
                    else
                    {
                        target = existing;
                    }

                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    // Indices at or beyond the trimmed Count are filled by ReadOcrModel(reader)
                    // and appended in order.
                    collection.Add(ReadOcrModel(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the count, then each OcrModel in index order, matching the order in which
    /// ReadOcrModels assigns slots.
    /// </summary>
    internal static unsafe void WriteOcrModels(BinaryWriter writer, IList<OcrModel> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                OcrModel item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Refills the list with OcrMlpModel elements, reusing existing instances by populating them
    /// through a by-value Serializer.Read call.
    /// </summary>
    internal static unsafe void ReadOcrMlpModels(BinaryReader reader, IList<OcrMlpModel> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        // A list that already has exactly count items skips trimming entirely; for example, 3
        // items and count 3 makes the condition false.
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    OcrMlpModel target;
                    OcrMlpModel existing = collection[index];
                    if (existing == null)
                    {
                        // A fresh instance stands in for a null slot so the by-value read has
                        // something to populate.
                        target = new OcrMlpModel();
                    }
                    else
                    {
                        target = existing;
                    }

                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    // New elements come from ReadOcrMlpModel(reader) once index passes the items
                    // kept after trimming.
                    collection.Add(ReadOcrMlpModel(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Emits the count and then every OcrMlpModel; a zero count is the whole output for an empty
    /// list.
    /// </summary>
    internal static unsafe void WriteOcrMlpModels(BinaryWriter writer, IList<OcrMlpModel> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                OcrMlpModel item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Reads OcrDeployHint elements through an out parameter. The value fetched from the slot is
    /// not passed into Serializer.Read, so the existing element has no effect on the result, and
    /// null slots need no replacement.
    /// </summary>
    internal static unsafe void ReadOcrDeployHints(BinaryReader reader, IList<OcrDeployHint> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                OcrDeployHint item;
                if (index < collection.Count)
                {
                    OcrDeployHint current = collection[index];
                    // With out, current is assigned by Serializer.Read, and the store that follows
                    // is the only way the decoded value reaches the list.
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    collection[index] = current;
                }
                else
                {
                    // Beyond the reused range, ReadOcrDeployHint(reader) yields the element, which
                    // is then appended.
                    item = ReadOcrDeployHint(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the count, then each OcrDeployHint in index order via the native writer pointer.
    /// </summary>
    internal static unsafe void WriteOcrDeployHints(BinaryWriter writer, IList<OcrDeployHint> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                OcrDeployHint item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Fills OcrCandidate elements using the out form of Serializer.Read, so each element is
    /// determined wholly by the stream rather than by what the slot held before.
    /// </summary>
    internal static unsafe void ReadOcrCandidates(BinaryReader reader, IList<OcrCandidate> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        // For example, 4 candidates and count 1 leave only index 0 after three removals; index 0
        // is then overwritten by the read below.
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                OcrCandidate item;
                if (index < collection.Count)
                {
                    OcrCandidate current = collection[index];
                    // The prior contents of current are ignored by the out call; its result
                    // replaces the slot in the assignment below.
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    collection[index] = current;
                }
                else
                {
                    // Elements the list does not yet have come from ReadOcrCandidate(reader).
                    item = ReadOcrCandidate(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Count first, then each OcrCandidate; ReadOcrCandidates relies on this order to know how many
    /// reads to perform.
    /// </summary>
    internal static unsafe void WriteOcrCandidates(BinaryWriter writer, IList<OcrCandidate> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                OcrCandidate item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Refills an Object2D list in place. Existing or freshly created instances are passed by ref,
    /// so the serializer may either reuse or substitute the object.
    /// </summary>
    internal static unsafe void ReadObject2DList(BinaryReader reader, IList<Object2D> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index, count;
        Object2D item = null;
        count = reader.ReadI32();
        // Shrinking happens before any element is read, so the refill loop never touches slots
        // that are about to be dropped.
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    var existing = collection[index];
                    // A null slot is given a new Object2D; a non-null slot reuses its instance.
                    var target = existing == null ? new Object2D() : existing;
                    item = target;
                    Serializer.Read(reader.NativeReader.ToPointer(), ref item);
                    // The slot receives whatever item references after the ref call, which may
                    // differ from target.
                    collection[index] = item;
                }
                else
                {
                    collection.Add(ReadObject2D(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the Object2D count, then the elements in index order.
    /// </summary>
    internal static unsafe void WriteObject2DList(BinaryWriter writer, IList<Object2D> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                Object2D item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Uses the by-value pattern for MlpModel: existing instances are populated in place, and null
    /// slots are swapped for new ones.
    /// </summary>
    internal static unsafe void ReadMlpModels(BinaryReader reader, IList<MlpModel> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    MlpModel target;
                    MlpModel existing = collection[index];
                    if (existing == null)
                    {
                        // The new MlpModel exists only in target until the write-back below places
                        // it in the list.
                        target = new MlpModel();
                    }
                    else
                    {
                        target = existing;
                    }

                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    // Appends via ReadMlpModel(reader) for indices the trimmed list does not
                    // cover.
                    collection.Add(ReadMlpModel(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Emits the MlpModel count, followed by each model through Serializer.Write.
    /// </summary>
    internal static unsafe void WriteMlpModels(BinaryWriter writer, IList<MlpModel> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                MlpModel item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Refills a Matrix list. For example, with [m0, null] and count 3, m0 is populated in place,
    /// the null slot becomes a new Matrix, and a third Matrix is appended from ReadMatrix(reader).
    /// </summary>
    internal static unsafe void ReadMatrices(BinaryReader reader, IList<Matrix> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    Matrix target;
                    Matrix existing = collection[index];
                    if (existing == null)
                    {
                        target = new Matrix();
                    }
                    else
                    {
                        target = existing;
                    }

                    // The by-value call cannot swap in a different Matrix, so after the write-back
                    // the slot holds target.
                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    collection.Add(ReadMatrix(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the Matrix count, then every matrix in index order.
    /// </summary>
    internal static unsafe void WriteMatrices(BinaryWriter writer, IList<Matrix> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                Matrix item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Decodes Location elements with the out overload. The old slot value is fetched but not used
    /// by the read, since an out argument is unassigned on entry.
    /// </summary>
    internal static unsafe void ReadLocations(BinaryReader reader, IList<Location> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                Location item;
                if (index < collection.Count)
                {
                    Location current = collection[index];
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    // Storing current back is required; without this assignment the list would
                    // keep its previous Location.
                    collection[index] = current;
                }
                else
                {
                    // When index reaches the list's Count, ReadLocation(reader) provides the
                    // element to append.
                    item = ReadLocation(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Count, then each Location in index order, forming the layout ReadLocations consumes.
    /// </summary>
    internal static unsafe void WriteLocations(BinaryWriter writer, IList<Location> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                Location item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Refills LocatePointsModelId elements with the by-ref pattern; item is initialised to null
    /// only to satisfy definite assignment, since it is overwritten before each use.
    /// </summary>
    internal static unsafe void ReadLocatePointsModelIds(BinaryReader reader, IList<LocatePointsModelId> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index, count;
        LocatePointsModelId item = null;
        count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    var existing = collection[index];
                    // A missing instance is created so the ref argument is never null going into
                    // Serializer.Read.
                    var target = existing == null ? new LocatePointsModelId() : existing;
                    item = target;
                    Serializer.Read(reader.NativeReader.ToPointer(), ref item);
                    collection[index] = item;
                }
                else
                {
                    // Extra elements are read by ReadLocatePointsModelId(reader) and appended.
                    collection.Add(ReadLocatePointsModelId(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LocatePointsModelId count and then each id object.
    /// </summary>
    internal static unsafe void WriteLocatePointsModelIds(BinaryWriter writer, IList<LocatePointsModelId> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LocatePointsModelId item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Uses the by-ref refill for LocateObjectsModelId: trim to count, overwrite kept slots, append
    /// the rest.
    /// </summary>
    internal static unsafe void ReadLocateObjectsModelIds(BinaryReader reader, IList<LocateObjectsModelId> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index, count;
        LocateObjectsModelId item = null;
        count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                // The check comes after each removal, so the loop removes exactly Count - count
                // items when count is non-negative.
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    var existing = collection[index];
                    var target = existing == null ? new LocateObjectsModelId() : existing;
                    item = target;
                    // After this call, item may refer to a different object than the one in the
                    // slot; the assignment below keeps the list in step.
                    Serializer.Read(reader.NativeReader.ToPointer(), ref item);
                    collection[index] = item;
                }
                else
                {
                    collection.Add(ReadLocateObjectsModelId(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LocateObjectsModelId count, then each element via the native writer.
    /// </summary>
    internal static unsafe void WriteLocateObjectsModelIds(BinaryWriter writer, IList<LocateObjectsModelId> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LocateObjectsModelId item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Reads LocalBlindness elements through the out parameter form, so each slot's value comes
    /// entirely from the stream.
    /// </summary>
    internal static unsafe void ReadLocalBlindnesses(BinaryReader reader, IList<LocalBlindness> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                LocalBlindness item;
                if (index < collection.Count)
                {
                    LocalBlindness current = collection[index];
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    // This write-back is the only way the decoded LocalBlindness reaches the list.
                    collection[index] = current;
                }
                else
                {
                    // The appended element comes from ReadLocalBlindness(reader).
                    item = ReadLocalBlindness(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Emits the LocalBlindness count, then each entry in index order.
    /// </summary>
    internal static unsafe void WriteLocalBlindnesses(BinaryWriter writer, IList<LocalBlindness> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LocalBlindness item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Populates LineScanCameraModel instances in place through a by-value read, creating one only
    /// where the slot is null.
    /// </summary>
    internal static unsafe void ReadLineScanCameraModels(BinaryReader reader, IList<LineScanCameraModel> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        // For example, 6 models and count 0: all six are removed from the end and the refill loop
        // is skipped, leaving an empty list.
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    LineScanCameraModel target;
                    LineScanCameraModel existing = collection[index];
                    if (existing == null)
                    {
                        target = new LineScanCameraModel();
                    }
                    else
                    {
                        target = existing;
                    }

                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    // ReadLineScanCameraModel(reader) supplies models beyond the existing ones.
                    collection.Add(ReadLineScanCameraModel(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LineScanCameraModel count, then each model through Serializer.Write.
    /// </summary>
    internal static unsafe void WriteLineScanCameraModels(BinaryWriter writer, IList<LineScanCameraModel> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LineScanCameraModel item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Uses the by-ref refill for LineScanCameraBasicParams, so reused slots may end up holding a
    /// replacement object.
    /// </summary>
    internal static unsafe void ReadLineScanCameraBasicParamsList(BinaryReader reader, IList<LineScanCameraBasicParams> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index, count;
        LineScanCameraBasicParams item = null;
        count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    var existing = collection[index];
                    // The conditional chooses between a fresh LineScanCameraBasicParams and the
                    // existing one, so the ref argument always starts non-null.
                    var target = existing == null ? new LineScanCameraBasicParams() : existing;
                    item = target;
                    Serializer.Read(reader.NativeReader.ToPointer(), ref item);
                    collection[index] = item;
                }
                else
                {
                    // Appended elements come from ReadLineScanCameraBasicParams(reader).
                    collection.Add(ReadLineScanCameraBasicParams(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LineScanCameraBasicParams count, then the elements.
    /// </summary>
    internal static unsafe void WriteLineScanCameraBasicParamsList(BinaryWriter writer, IList<LineScanCameraBasicParams> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LineScanCameraBasicParams item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Decodes LinearFunction elements via the out overload; the current slot value has no effect
    /// on what is read.
    /// </summary>
    internal static unsafe void ReadLinearFunctions(BinaryReader reader, IList<LinearFunction> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                LinearFunction item;
                if (index < collection.Count)
                {
                    LinearFunction current = collection[index];
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    // Without this store, the slot would keep its old value, because the decoded
                    // value exists only in the local.
                    collection[index] = current;
                }
                else
                {
                    // ReadLinearFunction(reader) produces each element that is added past the
                    // reused range.
                    item = ReadLinearFunction(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LinearFunction count, then each function in index order.
    /// </summary>
    internal static unsafe void WriteLinearFunctions(BinaryWriter writer, IList<LinearFunction> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LinearFunction item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Refills a Line3D list with the by-ref pattern; null slots get a new Line3D first.
    /// </summary>
    internal static unsafe void ReadLine3Ds(BinaryReader reader, IList<Line3D> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index, count;
        Line3D item = null;
        count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                // Because the check follows each RemoveAt, a list already at or below count is
                // never entered here, thanks to the outer if.
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    var existing = collection[index];
                    var target = existing == null ? new Line3D() : existing;
                    item = target;
                    // The ref call may return a different Line3D, and the next line stores it.
                    Serializer.Read(reader.NativeReader.ToPointer(), ref item);
                    collection[index] = item;
                }
                else
                {
                    // Line3D elements beyond the trimmed list come from ReadLine3D(reader).
                    collection.Add(ReadLine3D(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Emits the Line3D count, followed by each line via the native writer pointer.
    /// </summary>
    internal static unsafe void WriteLine3Ds(BinaryWriter writer, IList<Line3D> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                Line3D item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Reads Line2D values through out parameters; the fetched slot value is ignored by the read
    /// and then overwritten.
    /// </summary>
    internal static unsafe void ReadLine2Ds(BinaryReader reader, IList<Line2D> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                Line2D item;
                if (index < collection.Count)
                {
                    Line2D current = collection[index];
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    // The decoded Line2D reaches the list only through this assignment.
                    collection[index] = current;
                }
                else
                {
                    // ReadLine2D(reader) yields each appended element.
                    item = ReadLine2D(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the Line2D count, then each line in index order.
    /// </summary>
    internal static unsafe void WriteLine2Ds(BinaryWriter writer, IList<Line2D> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                Line2D item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Populates LensDistortion instances in place through a by-value read; a null slot is replaced
    /// by a new instance, which the write-back stores.
    /// </summary>
    internal static unsafe void ReadLensDistortions(BinaryReader reader, IList<LensDistortion> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    LensDistortion target;
                    LensDistortion existing = collection[index];
                    if (existing == null)
                    {
                        target = new LensDistortion();
                    }
                    else
                    {
                        target = existing;
                    }

                    // Only the members of target can change here; the slot's reference is settled
                    // by the assignment below.
                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    // Distortions past the existing items come from ReadLensDistortion(reader).
                    collection.Add(ReadLensDistortion(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LensDistortion count, then each distortion.
    /// </summary>
    internal static unsafe void WriteLensDistortions(BinaryWriter writer, IList<LensDistortion> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LensDistortion item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Decodes LabeledPoint2D elements with the out overload, so reused slots are simply
    /// overwritten with freshly read values.
    /// </summary>
    internal static unsafe void ReadLabeledPoint2Ds(BinaryReader reader, IList<LabeledPoint2D> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                LabeledPoint2D item;
                if (index < collection.Count)
                {
                    LabeledPoint2D current = collection[index];
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    // Storing current back is what updates the list; the out call alone leaves the
                    // slot unchanged.
                    collection[index] = current;
                }
                else
                {
                    // ReadLabeledPoint2D(reader) supplies each element that is added beyond the
                    // reused slots.
                    item = ReadLabeledPoint2D(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the LabeledPoint2D count, then each point in index order.
    /// </summary>
    internal static unsafe void WriteLabeledPoint2Ds(BinaryWriter writer, IList<LabeledPoint2D> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                LabeledPoint2D item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Refills KNNModel elements with the by-value pattern, populating existing models in place and
    /// creating new ones for null slots.
    /// </summary>
    internal static unsafe void ReadKnnModels(BinaryReader reader, IList<KNNModel> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                if (index < collection.Count)
                {
                    KNNModel target;
                    KNNModel existing = collection[index];
                    if (existing == null)
                    {
                        target = new KNNModel();
                    }
                    else
                    {
                        target = existing;
                    }

                    // The serializer fills target's contents; the write-back below matters only
                    // when target was newly created.
                    Serializer.Read(reader.NativeReader.ToPointer(), target);
                    collection[index] = target;
                }
                else
                {
                    // ReadKNNModel(reader) provides models for indices past the trimmed list.
                    collection.Add(ReadKNNModel(reader));
                }

                index = index + 1;
            }
            while (index < count);
        }
    }

    /// <summary>
    /// Writes the KNNModel count, then each model through Serializer.Write in index order.
    /// </summary>
    internal static unsafe void WriteKnnModels(BinaryWriter writer, IList<KNNModel> collection)
    {
        writer.WriteI32(collection.Count);
        int index = 0;
        if (0 < collection.Count)
        {
            do
            {
                KNNModel item = collection[index];
                Serializer.Write(writer.NativeWriter.ToPointer(), item);
                index = index + 1;
            }
            while (index < collection.Count);
        }
    }

    /// <summary>
    /// Reads an Int32 count, then Interval values into the caller's list using the out overload. It
    /// trims surplus items from the end first, and a zero or negative count leaves the list empty.
    /// </summary>
    internal static unsafe void ReadIntervals(BinaryReader reader, IList<Interval> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        int index;
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                {
                    break;
                }
            }
        }

        index = 0;
        if (0 < count)
        {
            do
            {
                Interval item;
                if (index < collection.Count)
                {
                    Interval current = collection[index];
                    // The out call ignores the previous Interval in current and supplies a new
                    // value for the slot.
                    Serializer.Read(reader.NativeReader.ToPointer(), out current);
                    collection[index] = current;
                }
                else
                {
                    // Once the existing slots are used up, ReadInterval(reader) yields each
                    // remaining Interval to append.
                    item = ReadInterval(reader);
                    collection.Add(item);
                }

                index = index + 1;
            }
            while (index < count);
        }
    }
}
