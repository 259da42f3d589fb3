/*
 * Converts lists of image-analysis values to and from a binary stream: a 32-bit element count
 * followed by the elements in index order. Each WriteXList writes collection.Count through
 * writer.WriteI32, then hands each element to Serializer.Write along with a pointer taken from the
 * writer's native writer. Each ReadXList reads that count back and removes trailing entries until
 * the list is no longer than the count. It then refills the surviving slots through
 * Serializer.Read on the reader's native pointer and appends any further elements built by the
 * matching per-type ReadX(reader) method. Readers reuse the caller's list instead of returning a
 * new one, and they depend on the stream having the layout the writers produce.
 */
using System;
using System.Collections.Generic;

using BravaRex.Serialization;

using BravaRex;

using BinaryReader = BravaRex.Garmetra.BinaryReader;
using BinaryWriter = BravaRex.Garmetra.BinaryWriter;

internal unsafe partial class Module1
{
    /// <summary>
    /// Writes the element count and then each Interval from index 0 to Count - 1. An empty list
    /// emits just the count. No null guard precedes collection.Count, so a null list throws
    /// NullReferenceException before anything is written.
    /// </summary>
    internal static void WriteIntervalList(BinaryWriter writer, IList<Interval> collection)
    {
        // Left unassigned until the loop body, so no pointer is ever requested for an empty list.
        void* ptr;

        // Count is read once, so the prefix written next and the loop bound agree as long as the
        // list is not changed during the call.
        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        // The guard plus do-while behaves as an ordinary for loop: with uBound 0 the body never
        // runs.
        if (0 < uBound)
        {
            do
            {
                // The pointer is requested again on every pass rather than once before the loop.
                // Each Serializer.Write call therefore receives whatever the native writer reports
                // at that moment, after the previous element was written.
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Resizes the caller's list to the count read from the stream and fills it, reusing existing
    /// slots. Example: with a list of 5 and a stored count of 2, indexes 4, 3 and 2 are removed and
    /// slots 0 and 1 are overwritten. With a list of 1 and a count of 3, slot 0 is overwritten and
    /// two new items are appended.
    /// </summary>
    internal static void ReadIntensityThresholdParamsList(BinaryReader reader, IList<IntensityThresholdParams> collection)
    {
        void* ptr;

        // The null check comes before the count is read, so a null list throws without consuming
        // anything from the reader.
        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        // Trimming removes from the end, so the surviving elements keep their indexes and are the
        // ones overwritten below.
        if (collection.Count > count)
        {
            // The Count > 0 condition stops the loop once the list is empty. With a negative
            // stored count, every element is removed and the fill loop below does not run, so the
            // list ends up empty.
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                // Indexes below the trimmed Count are refilled in place. Once i reaches Count,
                // every remaining element is appended instead.
                if (i < collection.Count)
                {
                    // Serializer.Read takes this variable as an out argument, so the element
                    // loaded here is not an input to it. The read result replaces slot i two lines
                    // later.
                    IntensityThresholdParams value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Appended elements come from ReadIntensityThresholdParams(reader) rather than
                    // from the native-pointer path used for existing slots.
                    IntensityThresholdParams item = ReadIntensityThresholdParams(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Mirrors ReadIntensityThresholdParamsList: an Int32 count, then one Serializer.Write per
    /// element in index order. This is the layout that reader trims and refills against.
    /// </summary>
    internal static void WriteIntensityThresholdParamsList(BinaryWriter writer, IList<IntensityThresholdParams> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Follows the same trim-then-refill scheme as the other readers. Here the element can be null,
    /// so an existing null slot gets a fresh ImageValueCoordinateTransform before it is filled.
    /// </summary>
    internal static void ReadImageValueCoordinateTransformList(BinaryReader reader, IList<ImageValueCoordinateTransform> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        // If the list is already no longer than the count, nothing is removed. For a count of 3
        // and a list of 3, every slot is refilled and nothing is added.
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    ImageValueCoordinateTransform value = collection[i];
                    // Serializer.Read receives the object itself, not an out or ref variable, so
                    // it needs an existing instance to read into. A null slot is swapped for a new
                    // one first.
                    if (value is null)
                        value = new ImageValueCoordinateTransform();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    // Because value was passed by value, the reference cannot change during the
                    // read. This store-back changes the list only when a new instance was created
                    // above.
                    collection[i] = value;
                }
                else
                {
                    // Elements beyond the existing slots are built by
                    // ReadImageValueCoordinateTransform(reader) and added at the end. For a
                    // non-negative count, Count equals the stored count after the loop.
                    ImageValueCoordinateTransform item = ReadImageValueCoordinateTransform(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the count, then passes each element to Serializer.Write as it stands, including a
    /// null element. No null replacement happens on this side.
    /// </summary>
    internal static void WriteImageValueCoordinateTransformList(BinaryWriter writer, IList<ImageValueCoordinateTransform> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                // A new pointer is taken for each element, in step with the one-call-per-element
                // pattern of the readers.
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Uses the out-parameter form of Serializer.Read. Unlike the ImageValueCoordinateTransform
    /// reader, it creates no instance for an existing slot before reading.
    /// </summary>
    internal static void ReadImageLocationCoordinateTransformList(BinaryReader reader, IList<ImageLocationCoordinateTransform> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        // The stored count is read before the list is touched, and it alone decides the final
        // size.
        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    ImageLocationCoordinateTransform value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // Whatever slot i held before is discarded here, because the out argument is
                    // assigned by Serializer.Read.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // New trailing elements are read through the per-type method with the
                    // BinaryReader, not through the native pointer.
                    ImageLocationCoordinateTransform item = ReadImageLocationCoordinateTransform(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Produces the count-prefixed layout read by ReadImageLocationCoordinateTransformList. A list
    /// of 0 elements yields just the Int32 0.
    /// </summary>
    internal static void WriteImageLocationCoordinateTransformList(BinaryWriter writer, IList<ImageLocationCoordinateTransform> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Example with a list of 2 and a stored count of 4: nothing is trimmed, i = 0 and 1 are
    /// overwritten through Serializer.Read, and i = 2 and 3 each call
    /// ReadImageLocalExtremaVerification(reader) and Add. The list ends with 4 elements.
    /// </summary>
    internal static void ReadImageLocalExtremaVerificationList(BinaryReader reader, IList<ImageLocalExtremaVerification> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                // The size check follows each removal, so for a non-negative count exactly Count -
                // count elements are removed.
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    ImageLocalExtremaVerification value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // The out form makes the reused slot's old contents irrelevant to what is
                    // read. Only its position in the list is kept.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    ImageLocalExtremaVerification item = ReadImageLocalExtremaVerification(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Count first, then elements in index order. The matching reader relies on this order to
    /// decide which slots to overwrite and which to append.
    /// </summary>
    internal static void WriteImageLocalExtremaVerificationList(BinaryWriter writer, IList<ImageLocalExtremaVerification> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Resizes the list to the stored count, overwrites each remaining ImageFormat slot through the
    /// out form of Serializer.Read, and appends the rest through ReadImageFormat(reader).
    /// </summary>
    internal static void ReadImageFormatList(BinaryReader reader, IList<ImageFormat> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    ImageFormat value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // The value loaded from slot i on the line above is replaced by the out
                    // argument, not merged with it.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Reached only when i has passed the trimmed Count, i.e. when the stored count
                    // exceeds the list's original size.
                    ImageFormat item = ReadImageFormat(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// A null list throws at collection.Count before the count is written, so a failed call leaves
    /// nothing in the stream.
    /// </summary>
    internal static void WriteImageFormatList(BinaryWriter writer, IList<ImageFormat> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Refills ImageList slots without replacing non-null Image objects. Serializer.Read takes the
    /// Image by value, so the same reference stays in the slot after reading. A null slot gets a
    /// new Image first.
    /// </summary>
    internal static void ReadImageList(BinaryReader reader, IList<Image> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Image value = collection[i];
                    // Without this, Serializer.Read would receive null for a slot that holds no
                    // Image.
                    if (value is null)
                        value = new Image();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Images past the list's original length are produced by ReadImage(reader) and
                    // appended, so no Image() placeholder is needed for them.
                    Image item = ReadImage(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Emits the Int32 count followed by each Image, the shape ReadImageList expects.
    /// </summary>
    internal static void WriteImageList(BinaryWriter writer, IList<Image> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Unlike most readers here, this one passes the element by ref. Serializer.Read starts from
    /// the existing or freshly created HoughCircle and may leave a different reference in value,
    /// which is why value is written back into slot i.
    /// </summary>
    internal static void ReadHoughCircleList(BinaryReader reader, IList<HoughCircle> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    HoughCircle value = collection[i];
                    // A null slot is replaced before the call so the ref argument never starts out
                    // null.
                    if (value is null)
                        value = new HoughCircle();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, ref value);
                    collection[i] = value;
                }
                else
                {
                    // Extra circles are appended in stream order after the existing slots have
                    // been refilled.
                    HoughCircle item = ReadHoughCircle(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the count, then each HoughCircle through Serializer.Write. The element is passed as
    /// read from the list, with no null handling on this side.
    /// </summary>
    internal static void WriteHoughCircleList(BinaryWriter writer, IList<HoughCircle> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Same trim, overwrite and append steps as the other out-form readers, applied to
    /// HistogramExtremum elements.
    /// </summary>
    internal static void ReadHistogramExtremumList(BinaryReader reader, IList<HistogramExtremum> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                // Stops as soon as the list reaches the stored count. For a count of 0, every
                // element is removed.
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    HistogramExtremum value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // The read result fully replaces slot i. The element fetched just above only
                    // gives value a starting assignment.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Taken once i reaches the list's current Count, so elements are always
                    // appended in order without gaps.
                    HistogramExtremum item = ReadHistogramExtremum(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Count-prefixed write, one Serializer.Write per HistogramExtremum in index order.
    /// </summary>
    internal static void WriteHistogramExtremumList(BinaryWriter writer, IList<HistogramExtremum> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Reuses existing Histogram objects in the list and creates a new one only for a null slot.
    /// Slots beyond the list's length are appended through ReadHistogram(reader).
    /// </summary>
    internal static void ReadHistogramList(BinaryReader reader, IList<Histogram> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Histogram value = collection[i];
                    // Serializer.Read needs an object to read into because it is called with a
                    // plain Histogram argument, not out or ref.
                    if (value is null)
                        value = new Histogram();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // The pointer fetched in the branch above is not used here. Appended items are
                    // read entirely through the BinaryReader overload.
                    Histogram item = ReadHistogram(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the count and then every Histogram, in the order the reader refills them.
    /// </summary>
    internal static void WriteHistogramList(BinaryWriter writer, IList<Histogram> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Heatmap version of the reference-type reader: trim to the stored count, fill existing
    /// objects, replace null slots with new Heatmap instances, and append the remainder.
    /// </summary>
    internal static void ReadHeatmapList(BinaryReader reader, IList<Heatmap> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Heatmap value = collection[i];
                    // Replacing null here is what later makes the store-back to slot i change the
                    // list.
                    if (value is null)
                        value = new Heatmap();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Any Heatmap past the original length is built by ReadHeatmap(reader) and
                    // added, which grows Count by one per pass.
                    Heatmap item = ReadHeatmap(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// A stored count of 0 followed by no elements is written for an empty list, and
    /// ReadHeatmapList then empties the target list.
    /// </summary>
    internal static void WriteHeatmapList(BinaryWriter writer, IList<Heatmap> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Hash elements use the out form of Serializer.Read, so the reused slot contributes only its
    /// index, never its old value.
    /// </summary>
    internal static void ReadHashList(BinaryReader reader, IList<Hash> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                // Checking after each RemoveAt means a list of 3 and a count of 1 removes indexes
                // 2 and 1, then stops.
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Hash value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // The result is stored back on the next line because the out variable is a
                    // local, not the list element.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // New hashes are read through ReadHash(reader) and appended after the
                    // overwritten slots.
                    Hash item = ReadHash(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the count followed by each Hash in index order.
    /// </summary>
    internal static void WriteHashList(BinaryWriter writer, IList<Hash> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Fills a GrayModel list in place: it trims trailing models, reads into existing models,
    /// replaces null slots with a new GrayModel and appends the remainder.
    /// </summary>
    internal static void ReadGrayModelList(BinaryReader reader, IList<GrayModel> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    GrayModel value = collection[i];
                    // The model passed to Serializer.Read is the same object left in the slot, so
                    // no fresh model is created for a non-null slot.
                    if (value is null)
                        value = new GrayModel();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Appended models come from ReadGrayModel(reader) rather than a
                    // default-constructed GrayModel.
                    GrayModel item = ReadGrayModel(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Count then models, the format ReadGrayModelList trims and refills against.
    /// </summary>
    internal static void WriteGrayModelList(BinaryWriter writer, IList<GrayModel> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Same reference-type scheme for GrayGoldenTemplate: the stored count decides the final size
    /// and existing non-null templates are read into rather than replaced.
    /// </summary>
    internal static void ReadGrayGoldenTemplateList(BinaryReader reader, IList<GrayGoldenTemplate> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    GrayGoldenTemplate value = collection[i];
                    // A null slot would otherwise reach Serializer.Read as a null argument.
                    if (value is null)
                        value = new GrayGoldenTemplate();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Called once per element beyond the list's length. Example: a list of 1 with
                    // a stored count of 3 reaches this branch for i = 1 and i = 2.
                    GrayGoldenTemplate item = ReadGrayGoldenTemplate(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the template count, then each template through Serializer.Write.
    /// </summary>
    internal static void WriteGrayGoldenTemplateList(BinaryWriter writer, IList<GrayGoldenTemplate> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// GoProfile list reader: trims, reads into existing profiles, creates one for a null slot, and
    /// appends the rest via ReadGoProfile(reader).
    /// </summary>
    internal static void ReadGoProfileList(BinaryReader reader, IList<GoProfile> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    GoProfile value = collection[i];
                    // Creation happens only for a null slot. A present profile keeps its identity
                    // across the read.
                    if (value is null)
                        value = new GoProfile();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Profiles beyond the original length are appended in stream order.
                    GoProfile item = ReadGoProfile(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the profile count, then each GoProfile in index order.
    /// </summary>
    internal static void WriteGoProfileList(BinaryWriter writer, IList<GoProfile> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// GoPointPlot version: the list is brought to the stored count, existing plots are filled,
    /// null slots are filled with new plots, and extra plots are appended.
    /// </summary>
    internal static void ReadGoPointPlotList(BinaryReader reader, IList<GoPointPlot> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    GoPointPlot value = collection[i];
                    // The new instance gives Serializer.Read an object to fill when the list held
                    // null at this index.
                    if (value is null)
                        value = new GoPointPlot();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Reached once i passes the trimmed Count. The item is read with
                    // ReadGoPointPlot(reader) and added.
                    GoPointPlot item = ReadGoPointPlot(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Count-prefixed write of the plots, as ReadGoPointPlotList expects.
    /// </summary>
    internal static void WriteGoPointPlotList(BinaryWriter writer, IList<GoPointPlot> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// GoldenTemplate2Model list reader with the same trim, in-place fill, null replacement and
    /// append steps as the other reference-type readers.
    /// </summary>
    internal static void ReadGoldenTemplate2ModelList(BinaryReader reader, IList<GoldenTemplate2Model> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    GoldenTemplate2Model value = collection[i];
                    // Needed because Serializer.Read takes the model by value and cannot put a new
                    // object into the slot itself.
                    if (value is null)
                        value = new GoldenTemplate2Model();

                    ptr = reader.NativeReader.ToPointer();
                    Serializer.Read(ptr, value);
                    collection[i] = value;
                }
                else
                {
                    // Extra models are produced by ReadGoldenTemplate2Model(reader) and appended
                    // at the end.
                    GoldenTemplate2Model item = ReadGoldenTemplate2Model(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the model count and then each model, with no null check on the elements.
    /// </summary>
    internal static void WriteGoldenTemplate2ModelList(BinaryWriter writer, IList<GoldenTemplate2Model> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Gap1D elements are read through the out form. The list is trimmed first, so only indexes
    /// below the stored count are overwritten before any appends.
    /// </summary>
    internal static void ReadGap1DList(BinaryReader reader, IList<Gap1D> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Gap1D value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // Assigns value entirely from the stream. The earlier load from slot i does
                    // not influence it.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Gaps past the list's original size are read through ReadGap1D(reader) and
                    // added.
                    Gap1D item = ReadGap1D(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the count, then each Gap1D through Serializer.Write in index order.
    /// </summary>
    internal static void WriteGap1DList(BinaryWriter writer, IList<Gap1D> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Like the HoughCircle reader, this passes each FeatureClass by ref, so Serializer.Read may
    /// leave a different reference than the one taken from the slot. The store-back to slot i keeps
    /// whichever one it leaves.
    /// </summary>
    internal static void ReadFeatureClassList(BinaryReader reader, IList<FeatureClass> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    FeatureClass value = collection[i];
                    // Ensures the ref argument starts from an instance even where the list held
                    // null.
                    if (value is null)
                        value = new FeatureClass();

                    ptr = reader.NativeReader.ToPointer();
                    // Because value is passed by ref, the assignment to slot i after this call can
                    // store a different object than the one read from the list.
                    Serializer.Read(ptr, ref value);
                    collection[i] = value;
                }
                else
                {
                    // Classes beyond the original list length are appended through
                    // ReadFeatureClass(reader).
                    FeatureClass item = ReadFeatureClass(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the class count, then each FeatureClass as it stands in the list.
    /// </summary>
    internal static void WriteFeatureClassList(BinaryWriter writer, IList<FeatureClass> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Extremum2D reader using the out form: trim to the stored count, overwrite existing slots,
    /// then append until the list holds count elements.
    /// </summary>
    internal static void ReadExtremum2DList(BinaryReader reader, IList<Extremum2D> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Extremum2D value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // The overwritten slot's previous value plays no part in the result.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Appends in stream order. For a list of 0 and a count of 2, this branch runs
                    // for both elements.
                    Extremum2D item = ReadExtremum2D(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Writes the count and each Extremum2D in index order.
    /// </summary>
    internal static void WriteExtremum2DList(BinaryWriter writer, IList<Extremum2D> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Extremum1D reader with the same out-form steps as the Extremum2D reader.
    /// </summary>
    internal static void ReadExtremum1DList(BinaryReader reader, IList<Extremum1D> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Extremum1D value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // The out argument replaces the local completely before it is written back to
                    // slot i.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Used for each index at or beyond the trimmed Count. The result is added to
                    // the end of the list.
                    Extremum1D item = ReadExtremum1D(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Count-prefixed write of the Extremum1D elements.
    /// </summary>
    internal static void WriteExtremum1DList(BinaryWriter writer, IList<Extremum1D> collection)
    {
        void* ptr;

        int uBound = collection.Count;
        writer.WriteI32(uBound);
        int i = 0;
        if (0 < uBound)
        {
            do
            {
                ptr = writer.NativeWriter.ToPointer();
                Serializer.Write(ptr, collection[i]);
                ++i;
            } while (i < uBound);
        }
    }

    /// <summary>
    /// Ellipse2D reader: a negative or smaller stored count trims the list from the end, existing
    /// slots are overwritten through the out form, and the remainder is appended via
    /// ReadEllipse2D(reader).
    /// </summary>
    internal static void ReadEllipse2DList(BinaryReader reader, IList<Ellipse2D> collection)
    {
        void* ptr;

        if (collection is null)
            throw new System.ArgumentNullException(nameof(collection));

        int count = reader.ReadI32();
        if (collection.Count > count)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= count)
                    break;
            }
        }

        int i = 0;
        int uBound = count;
        if (0 < uBound)
        {
            do
            {
                if (i < collection.Count)
                {
                    Ellipse2D value = collection[i];
                    ptr = reader.NativeReader.ToPointer();
                    // A fresh pointer is fetched for each overwritten slot. The append branch
                    // below does not use it.
                    Serializer.Read(ptr, out value);
                    collection[i] = value;
                }
                else
                {
                    // Ellipses past the list's original length are read through the BinaryReader
                    // overload and added, bringing Count up to the stored count.
                    Ellipse2D item = ReadEllipse2D(reader);
                    collection.Add(item);
                }
                ++i;
            } while (i < uBound);
        }
    }
}
