internal partial class Module1
{
    /// <summary>
    /// Writes the list as a 32-bit count followed by every element in index order, each handed to
    /// the shared serializer through the writer's native handle. The count goes first so a reader
    /// knows how many elements follow before it reads any of them. The method is `unsafe` because
    /// that handle is turned into a raw pointer for each call.
    /// </summary>
    internal static unsafe void WriteEllipse2DList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Ellipse2D> collection)
    {
        // The count prefix is what the list readers in this class read back first; they use it to
        // decide how many elements to trim, overwrite and append.
        writer.WriteI32(collection.Count);
        int c_ = 0;
        // The guard skips the do-while when the list is empty, so an empty list writes only a zero
        // count; without it the body would index element 0 of an empty list.
        if (c_ < collection.Count) {
            do {
                global::BravaRex.Ellipse2D item_ = collection[c_];
                // The native handle is fetched again for every element and converted with
                // ToPointer only for this one serializer call; no pointer is kept between
                // iterations.
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                // Count is read again on each pass, so a three-element list writes indices 0, 1
                // and 2 and stops when the counter reaches 3.
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a count-prefixed list into a list the caller already owns, keeping the same IList
    /// instance. Surplus trailing elements are removed, elements that already exist are overwritten
    /// from the stream, and any still missing are built by ReadEdgeScanParams3D and appended. On
    /// success Count equals the stored count, or zero when that count is negative.
    /// </summary>
    internal static unsafe void ReadEdgeScanParams3DList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.EdgeScanParams3D> collection)
    {
        global::BravaRex.EdgeScanParams3D tmp_;

        // The null check runs before the count is read, so a null list throws without consuming
        // anything from the reader.
        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // This is the count prefix written by WriteEdgeScanParams3DList, and it drives both the
        // trimming and the number of elements consumed.
        int len = reader.ReadI32();
        // Elements are removed only from the end, so the leading ones keep their positions for
        // in-place overwriting. Example: Count 5 and len 3 removes index 4, then index 3, and
        // stops at Count 3.
        if (collection.Count > len) {
            // When len is negative, Count can never fall to len, so this loop runs until the list
            // is empty and the read loop below does nothing.
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                // Breaking as soon as Count reaches len leaves exactly len elements; a len of 0
                // runs until the list is empty.
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        // With a len of 0 or less the body never runs, so no element is read from the stream.
        if (c < len) {
            do {
                // Indices below the current Count reuse a slot; the rest are appended. Example:
                // Count 2 and len 4 overwrites indices 0 and 1, then adds indices 2 and 3.
                if (c < collection.Count) {
                    global::BravaRex.EdgeScanParams3D edgeScanParams3D = collection[c];
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // The serializer supplies the element through the out argument, reading it
                    // from the reader's native handle as a raw pointer.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), out edgeScanParams3D);
                    // An IList indexer cannot be passed as out or ref, so the value lands in a
                    // local and must be stored back here; without this line the old element would
                    // stay in the list.
                    collection[c] = edgeScanParams3D;
                } else {
                    // Past the existing elements there is no slot to reuse, so the single-item
                    // reader builds the value from the same reader. Appending keeps list order
                    // equal to stream order.
                    tmp_ = ReadEdgeScanParams3D(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Mirror of ReadEdgeScanParams3DList: a count, then each element through the serializer. An
    /// empty list produces only the zero count.
    /// </summary>
    internal static unsafe void WriteEdgeScanParams3DList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.EdgeScanParams3D> collection)
    {
        // The reader uses this count to trim or grow its target list, so it must precede the
        // elements.
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.EdgeScanParams3D item_ = collection[c_];
                // The handle is taken fresh from the writer for each element and used only as a
                // pointer for this call.
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Same trim, overwrite and append scheme as ReadEdgeScanParams3DList, applied to
    /// EdgeScanParams. Existing slots are replaced with values the serializer returns through an
    /// out argument, and elements beyond the current Count come from ReadEdgeScanParams.
    /// </summary>
    internal static unsafe void ReadEdgeScanParamsList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.EdgeScanParams> collection)
    {
        global::BravaRex.EdgeScanParams tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteEdgeScanParamsList comes first in the stream; everything after
        // it depends on this number.
        int len = reader.ReadI32();
        // Example: a list of 4 with a stored count of 1 drops indices 3, 2 and 1, keeping only
        // index 0 for overwriting.
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.EdgeScanParams edgeScanParams = collection[c];
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // The out value replaces the element; it is read into a local because list
                    // slots cannot be passed by reference.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), out edgeScanParams);
                    // Storing back is what actually updates the list.
                    collection[c] = edgeScanParams;
                } else {
                    // Used only once c has passed the existing elements, so appends always happen
                    // at the end in stream order.
                    tmp_ = ReadEdgeScanParams(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count, then each EdgeScanParams through the serializer, in the layout
    /// ReadEdgeScanParamsList expects.
    /// </summary>
    internal static unsafe void WriteEdgeScanParamsList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.EdgeScanParams> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.EdgeScanParams item_ = collection[c_];
                // Each iteration gets the native handle again and converts it to a pointer just
                // for this write.
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a count-prefixed EdgeModel2 list using the same trimming rules as the value readers
    /// above. An existing element is handed to the serializer as an instance to fill, not through
    /// out. A null slot inside the kept range is first given a fresh EdgeModel2, so the serializer
    /// always has something to read into.
    /// </summary>
    internal static unsafe void ReadEdgeModel2List(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.EdgeModel2> collection)
    {
        global::BravaRex.EdgeModel2 edgeModel2;
        global::BravaRex.EdgeModel2 tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix written by WriteEdgeModel2List.
        int len = reader.ReadI32();
        // Example: Count 3 and len 3 removes nothing and every element is overwritten in place;
        // Count 6 and len 3 removes indices 5, 4 and 3.
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.EdgeModel2 edgeModel2_ = collection[c];
                    // A null entry would leave nothing to fill, so a default instance takes its
                    // place before reading.
                    if (edgeModel2_ == null) {
                        edgeModel2 = new global::BravaRex.EdgeModel2();
                    } else {
                        edgeModel2 = edgeModel2_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // The instance is passed without ref or out, so the serializer cannot swap it
                    // for another object. The list keeps the object it already had, or the one
                    // created above for a null slot.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), edgeModel2);
                    // This matters only for a null slot, where it puts the newly created instance
                    // into the list; otherwise it stores the same reference again.
                    collection[c] = edgeModel2;
                } else {
                    // New elements beyond the current Count are built entirely by ReadEdgeModel2
                    // and appended in stream order.
                    tmp_ = ReadEdgeModel2(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes a count followed by each EdgeModel2 through the serializer; it is the counterpart of
    /// ReadEdgeModel2List.
    /// </summary>
    internal static unsafe void WriteEdgeModel2List(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.EdgeModel2> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.EdgeModel2 item_ = collection[c_];
                // The handle is read from the writer on every pass and passed as a raw pointer.
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Same scheme as ReadEdgeModel2List for EdgeModel. The list is trimmed from the end to the
    /// stored count, kept elements are filled in place with null slots replaced first, and missing
    /// elements are appended through ReadEdgeModel.
    /// </summary>
    internal static unsafe void ReadEdgeModelList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.EdgeModel> collection)
    {
        global::BravaRex.EdgeModel edgeModel;
        global::BravaRex.EdgeModel tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The stored count from WriteEdgeModelList; a negative value ends with an empty list.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.EdgeModel edgeModel_ = collection[c];
                    // A fresh default EdgeModel stands in for a null entry so the in-place read
                    // has a target.
                    if (edgeModel_ == null) {
                        edgeModel = new global::BravaRex.EdgeModel();
                    } else {
                        edgeModel = edgeModel_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // The instance is passed by value, so the same object stays referenced by the
                    // list after the read.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), edgeModel);
                    // Stores the new instance for a formerly null slot; for an existing instance
                    // it stores the same reference again.
                    collection[c] = edgeModel;
                } else {
                    tmp_ = ReadEdgeModel(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and then each EdgeModel, matching what ReadEdgeModelList consumes.
    /// </summary>
    internal static unsafe void WriteEdgeModelList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.EdgeModel> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.EdgeModel item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads an EdgeGoldenTemplate list into an existing list: trim from the end to the stored
    /// count, fill kept instances in place with a new one for any null slot, then append elements
    /// read by ReadEdgeGoldenTemplate until the count is reached.
    /// </summary>
    internal static unsafe void ReadEdgeGoldenTemplateList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.EdgeGoldenTemplate> collection)
    {
        global::BravaRex.EdgeGoldenTemplate edgeGoldenTemplate;
        global::BravaRex.EdgeGoldenTemplate tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteEdgeGoldenTemplateList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            // Example: Count 2 and len 0 removes both elements, and the read loop then does
            // nothing.
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.EdgeGoldenTemplate edgeGoldenTemplate_ = collection[c];
                    // A null slot is replaced by a default instance, because the serializer call
                    // below fills an object and cannot create one.
                    if (edgeGoldenTemplate_ == null) {
                        edgeGoldenTemplate = new global::BravaRex.EdgeGoldenTemplate();
                    } else {
                        edgeGoldenTemplate = edgeGoldenTemplate_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), edgeGoldenTemplate);
                    // Puts the newly created instance into the list when the slot was null;
                    // otherwise the same reference is stored again.
                    collection[c] = edgeGoldenTemplate;
                } else {
                    // Appended elements come from the single-item reader, which takes the managed
                    // reader rather than the native pointer.
                    tmp_ = ReadEdgeGoldenTemplate(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then each EdgeGoldenTemplate through the serializer on the native handle.
    /// </summary>
    internal static unsafe void WriteEdgeGoldenTemplateList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.EdgeGoldenTemplate> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.EdgeGoldenTemplate item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads an Edge1D list like ReadEdgeScanParams3DList. Slots are trimmed from the end, kept
    /// indices receive values through an out argument, and indices past the current Count are
    /// filled by ReadEdge1D and appended.
    /// </summary>
    internal static unsafe void ReadEdge1DList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.Edge1D> collection)
    {
        global::BravaRex.Edge1D tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteEdge1DList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    // The current element is fetched only to declare the local; the serializer
                    // supplies the replacement through out.
                    global::BravaRex.Edge1D edge1D = collection[c];
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), out edge1D);
                    // Without this write-back the list would keep the old value, since the out
                    // argument targets the local.
                    collection[c] = edge1D;
                } else {
                    // Example: Count 0 and len 2 skips trimming and reads both elements here,
                    // appending them at indices 0 and 1.
                    tmp_ = ReadEdge1D(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count, then each Edge1D, in the layout ReadEdge1DList expects.
    /// </summary>
    internal static unsafe void WriteEdge1DList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.Edge1D> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.Edge1D item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DynamicThresholdParams list with the usual trimming to the stored count. A kept
    /// element, or a new default instance when the slot is null, is passed to the serializer by
    /// ref, so the serializer can either fill it or hand back a different value. Elements past the
    /// current Count come from ReadDynamicThresholdParams.
    /// </summary>
    internal static unsafe void ReadDynamicThresholdParamsList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DynamicThresholdParams> collection)
    {
        global::BravaRex.DynamicThresholdParams tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteDynamicThresholdParamsList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.DynamicThresholdParams target;
                    // A null slot gets a default instance so the serializer receives a non-null
                    // value by ref.
                    if (tmp_ == null) {
                        target = new global::BravaRex.DynamicThresholdParams();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.DynamicThresholdParams dynamicThresholdParams = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // Passing by ref lets the serializer see the existing value and also replace
                    // it; whatever it leaves in the local is what the list receives next.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref dynamicThresholdParams);
                    // Needed both for a null slot and for the case where the serializer replaced
                    // the value through ref.
                    collection[c] = dynamicThresholdParams;
                } else {
                    // Here the variable holds an element built by the single-item reader, not a
                    // list element, and it is appended in stream order.
                    tmp_ = ReadDynamicThresholdParams(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each DynamicThresholdParams through the serializer.
    /// </summary>
    internal static unsafe void WriteDynamicThresholdParamsList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DynamicThresholdParams> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DynamicThresholdParams item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DrawingStyle list by the same ref-based scheme as ReadDynamicThresholdParamsList.
    /// The list is trimmed to the stored count, kept or newly created elements go to the serializer
    /// by ref, and missing ones are appended from ReadDrawingStyle.
    /// </summary>
    internal static unsafe void ReadDrawingStyleList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DrawingStyle> collection)
    {
        global::BravaRex.DrawingStyle tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteDrawingStyleList.
        int len = reader.ReadI32();
        // Example: Count 7 and len 4 removes indices 6, 5 and 4; indices 0 to 3 are then read by
        // ref.
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.DrawingStyle target;
                    // A null slot is given a default DrawingStyle before the by-ref read.
                    if (tmp_ == null) {
                        target = new global::BravaRex.DrawingStyle();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.DrawingStyle drawingStyle = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref drawingStyle);
                    // Stores the value that came back through ref, whether it is the original, a
                    // replacement or the new default instance.
                    collection[c] = drawingStyle;
                } else {
                    tmp_ = ReadDrawingStyle(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then every DrawingStyle, mirroring ReadDrawingStyleList.
    /// </summary>
    internal static unsafe void WriteDrawingStyleList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DrawingStyle> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DrawingStyle item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DetectFeaturesModelId list with the ref-based in-place scheme. It trims to the
    /// stored count, reads each kept slot by ref with a default instance for null, and appends the
    /// rest from ReadDetectFeaturesModelId.
    /// </summary>
    internal static unsafe void ReadDetectFeaturesModelIdList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DetectFeaturesModelId> collection)
    {
        global::BravaRex.DetectFeaturesModelId tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteDetectFeaturesModelIdList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.DetectFeaturesModelId target;
                    // Null slots are replaced with a default instance so the by-ref read has a
                    // value to work on.
                    if (tmp_ == null) {
                        target = new global::BravaRex.DetectFeaturesModelId();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.DetectFeaturesModelId detectFeaturesModelId = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // The serializer may leave this local pointing at a different value, which is
                    // why it is stored back on the next line.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref detectFeaturesModelId);
                    collection[c] = detectFeaturesModelId;
                } else {
                    // Example: Count 1 and len 3 reads index 0 in place, then appends indices 1
                    // and 2 built here.
                    tmp_ = ReadDetectFeaturesModelId(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each DetectFeaturesModelId through the serializer.
    /// </summary>
    internal static unsafe void WriteDetectFeaturesModelIdList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DetectFeaturesModelId> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DetectFeaturesModelId item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DetectAnomalies2ModelId list by trimming to the stored count, reading kept slots by
    /// ref with a default instance for null, and appending the remainder from
    /// ReadDetectAnomalies2ModelId.
    /// </summary>
    internal static unsafe void ReadDetectAnomalies2ModelIdList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DetectAnomalies2ModelId> collection)
    {
        global::BravaRex.DetectAnomalies2ModelId tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteDetectAnomalies2ModelIdList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.DetectAnomalies2ModelId target;
                    // A default instance stands in for a null entry before the by-ref read.
                    if (tmp_ == null) {
                        target = new global::BravaRex.DetectAnomalies2ModelId();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.DetectAnomalies2ModelId detectAnomalies2ModelId = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref detectAnomalies2ModelId);
                    // Stores whatever value the serializer left behind through ref.
                    collection[c] = detectAnomalies2ModelId;
                } else {
                    tmp_ = ReadDetectAnomalies2ModelId(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then each DetectAnomalies2ModelId, as ReadDetectAnomalies2ModelIdList reads
    /// them.
    /// </summary>
    internal static unsafe void WriteDetectAnomalies2ModelIdList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DetectAnomalies2ModelId> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DetectAnomalies2ModelId item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DetectAnomalies1ModelId list in the same way: trim from the end, read kept slots by
    /// ref with a default for null, and append the rest from ReadDetectAnomalies1ModelId.
    /// </summary>
    internal static unsafe void ReadDetectAnomalies1ModelIdList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DetectAnomalies1ModelId> collection)
    {
        global::BravaRex.DetectAnomalies1ModelId tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteDetectAnomalies1ModelIdList; a negative value leaves the list
        // empty.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.DetectAnomalies1ModelId target;
                    // A null slot receives a default instance before reading.
                    if (tmp_ == null) {
                        target = new global::BravaRex.DetectAnomalies1ModelId();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.DetectAnomalies1ModelId detectAnomalies1ModelId = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref detectAnomalies1ModelId);
                    // Stores the value returned through ref.
                    collection[c] = detectAnomalies1ModelId;
                } else {
                    tmp_ = ReadDetectAnomalies1ModelId(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each DetectAnomalies1ModelId through the serializer.
    /// </summary>
    internal static unsafe void WriteDetectAnomalies1ModelIdList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DetectAnomalies1ModelId> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DetectAnomalies1ModelId item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DataMatrixDetectionParams list by the fill-in-place scheme used for EdgeModel2. It
    /// trims to the stored count, passes each kept instance by value with a new one for a null
    /// slot, and appends the rest from ReadDataMatrixDetectionParams.
    /// </summary>
    internal static unsafe void ReadDataMatrixDetectionParamsList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DataMatrixDetectionParams> collection)
    {
        global::BravaRex.DataMatrixDetectionParams dataMatrixDetectionParams;
        global::BravaRex.DataMatrixDetectionParams tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteDataMatrixDetectionParamsList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.DataMatrixDetectionParams dataMatrixDetectionParams_ = collection[c];
                    // A null entry is replaced by a default instance so there is an object for the
                    // serializer to fill.
                    if (dataMatrixDetectionParams_ == null) {
                        dataMatrixDetectionParams = new global::BravaRex.DataMatrixDetectionParams();
                    } else {
                        dataMatrixDetectionParams = dataMatrixDetectionParams_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // Passed by value, so the serializer works on this instance and cannot
                    // substitute another.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), dataMatrixDetectionParams);
                    // Puts the new instance into the list when the slot was null; otherwise the
                    // same reference is stored again.
                    collection[c] = dataMatrixDetectionParams;
                } else {
                    tmp_ = ReadDataMatrixDetectionParams(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then each DataMatrixDetectionParams.
    /// </summary>
    internal static unsafe void WriteDataMatrixDetectionParamsList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DataMatrixDetectionParams> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DataMatrixDetectionParams item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DataMatrixCodeParams list with the same fill-in-place scheme. It trims to the stored
    /// count, fills kept instances with a new one for null slots, and appends missing elements from
    /// ReadDataMatrixCodeParams.
    /// </summary>
    internal static unsafe void ReadDataMatrixCodeParamsList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DataMatrixCodeParams> collection)
    {
        global::BravaRex.DataMatrixCodeParams dataMatrixCodeParams;
        global::BravaRex.DataMatrixCodeParams tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteDataMatrixCodeParamsList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.DataMatrixCodeParams dataMatrixCodeParams_ = collection[c];
                    // A null slot gets a default instance before the fill.
                    if (dataMatrixCodeParams_ == null) {
                        dataMatrixCodeParams = new global::BravaRex.DataMatrixCodeParams();
                    } else {
                        dataMatrixCodeParams = dataMatrixCodeParams_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), dataMatrixCodeParams);
                    // Matters for a formerly null slot, where it stores the new instance.
                    collection[c] = dataMatrixCodeParams;
                } else {
                    tmp_ = ReadDataMatrixCodeParams(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each DataMatrixCodeParams through the serializer.
    /// </summary>
    internal static unsafe void WriteDataMatrixCodeParamsList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DataMatrixCodeParams> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DataMatrixCodeParams item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DataMatrix list with the ref-based scheme. It trims to the stored count, reads kept
    /// slots by ref with a default instance for null, and appends the rest from ReadDataMatrix.
    /// </summary>
    internal static unsafe void ReadDataMatrixList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DataMatrix> collection)
    {
        global::BravaRex.DataMatrix tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteDataMatrixList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.DataMatrix target;
                    // A null slot is replaced by a default DataMatrix before the by-ref read.
                    if (tmp_ == null) {
                        target = new global::BravaRex.DataMatrix();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.DataMatrix dataMatrix2 = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref dataMatrix2);
                    // Stores the value the serializer returned through ref.
                    collection[c] = dataMatrix2;
                } else {
                    tmp_ = ReadDataMatrix(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then each DataMatrix, mirroring ReadDataMatrixList.
    /// </summary>
    internal static unsafe void WriteDataMatrixList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DataMatrix> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DataMatrix item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a DataCode list with the fill-in-place scheme. It trims from the end, fills kept
    /// instances with a new one for null, and appends missing elements from ReadDataCode.
    /// </summary>
    internal static unsafe void ReadDataCodeList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.DataCode> collection)
    {
        global::BravaRex.DataCode dataCode;
        global::BravaRex.DataCode tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteDataCodeList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.DataCode dataCode_ = collection[c];
                    // A default instance replaces a null entry so the serializer has an object to
                    // fill.
                    if (dataCode_ == null) {
                        dataCode = new global::BravaRex.DataCode();
                    } else {
                        dataCode = dataCode_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), dataCode);
                    // Stores the new instance for a null slot; otherwise the same reference is
                    // stored again.
                    collection[c] = dataCode;
                } else {
                    tmp_ = ReadDataCode(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each DataCode through the serializer.
    /// </summary>
    internal static unsafe void WriteDataCodeList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.DataCode> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.DataCode item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a CoordinateSystem2D list with the out-based scheme. It trims to the stored count,
    /// replaces kept slots with values the serializer supplies through out, and appends the
    /// remainder from ReadCoordinateSystem2D.
    /// </summary>
    internal static unsafe void ReadCoordinateSystem2DList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.CoordinateSystem2D> collection)
    {
        global::BravaRex.CoordinateSystem2D tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteCoordinateSystem2DList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.CoordinateSystem2D coordinateSystem2D = collection[c];
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    // The serializer supplies the whole element through out; the prior slot value
                    // is only used to declare the local.
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), out coordinateSystem2D);
                    // The write-back is what actually replaces the element, since the out argument
                    // targets the local.
                    collection[c] = coordinateSystem2D;
                } else {
                    tmp_ = ReadCoordinateSystem2D(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then each CoordinateSystem2D through the serializer.
    /// </summary>
    internal static unsafe void WriteCoordinateSystem2DList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.CoordinateSystem2D> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.CoordinateSystem2D item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a ConfusionTable list with the fill-in-place scheme. It trims from the end, fills kept
    /// instances with a new one for null slots, and appends the rest from ReadConfusionTable.
    /// </summary>
    internal static unsafe void ReadConfusionTableList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ConfusionTable> collection)
    {
        global::BravaRex.ConfusionTable confusionTable;
        global::BravaRex.ConfusionTable tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteConfusionTableList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.ConfusionTable confusionTable_ = collection[c];
                    // A null entry gets a default instance before the fill.
                    if (confusionTable_ == null) {
                        confusionTable = new global::BravaRex.ConfusionTable();
                    } else {
                        confusionTable = confusionTable_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), confusionTable);
                    // Stores the new instance when the slot was null.
                    collection[c] = confusionTable;
                } else {
                    tmp_ = ReadConfusionTable(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each ConfusionTable.
    /// </summary>
    internal static unsafe void WriteConfusionTableList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.ConfusionTable> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.ConfusionTable item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a COMModelFull list with the fill-in-place scheme. It trims to the stored count, fills
    /// kept instances with a new one for null, and appends missing elements from ReadCOMModelFull.
    /// </summary>
    internal static unsafe void ReadCOMModelFullList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.COMModelFull> collection)
    {
        global::BravaRex.COMModelFull cOMModelFull;
        global::BravaRex.COMModelFull tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count written by WriteCOMModelFullList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.COMModelFull cOMModelFull_ = collection[c];
                    // A default instance stands in for a null slot.
                    if (cOMModelFull_ == null) {
                        cOMModelFull = new global::BravaRex.COMModelFull();
                    } else {
                        cOMModelFull = cOMModelFull_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), cOMModelFull);
                    // Stores the new instance for a formerly null slot; otherwise the same
                    // reference is stored again.
                    collection[c] = cOMModelFull;
                } else {
                    tmp_ = ReadCOMModelFull(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Count first, then each COMModelFull through the serializer.
    /// </summary>
    internal static unsafe void WriteCOMModelFullList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.COMModelFull> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.COMModelFull item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a COMModel list with the fill-in-place scheme. It trims from the end, fills kept
    /// instances with a new one for null, and appends the rest from ReadCOMModel.
    /// </summary>
    internal static unsafe void ReadCOMModelList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.COMModel> collection)
    {
        global::BravaRex.COMModel cOMModel;
        global::BravaRex.COMModel tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count prefix from WriteCOMModelList.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    global::BravaRex.COMModel cOMModel_ = collection[c];
                    // A null entry is replaced by a default instance before reading.
                    if (cOMModel_ == null) {
                        cOMModel = new global::BravaRex.COMModel();
                    } else {
                        cOMModel = cOMModel_;
                    }
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), cOMModel);
                    // Stores the new instance when the slot was null.
                    collection[c] = cOMModel;
                } else {
                    tmp_ = ReadCOMModel(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
    /// <summary>
    /// Writes the count and each COMModel in the layout ReadCOMModelList expects.
    /// </summary>
    internal static unsafe void WriteCOMModelList(BravaRex.Garmetra.BinaryWriter writer, global::System.Collections.Generic.IList<global::BravaRex.COMModel> collection)
    {
        writer.WriteI32(collection.Count);
        int c_ = 0;
        if (c_ < collection.Count) {
            do {
                global::BravaRex.COMModel item_ = collection[c_];
                global::System.IntPtr nativeWriter = writer.NativeWriter;
                global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), item_);
                c_ = c_ + 1;
            } while (c_ < collection.Count);
        }
    }
    /// <summary>
    /// Reads a ColorThresholdParams list with the ref-based scheme. It trims to the stored count,
    /// reads kept slots by ref with a default instance for null, and appends missing elements from
    /// ReadColorThresholdParams.
    /// </summary>
    internal static unsafe void ReadColorThresholdParamsList(BravaRex.Garmetra.BinaryReader reader, global::System.Collections.Generic.IList<global::BravaRex.ColorThresholdParams> collection)
    {
        global::BravaRex.ColorThresholdParams tmp_;

        if (collection == null) {
            throw new global::System.ArgumentNullException("collection");
        }
        // The count read here must precede the elements in the stream, as the other list readers
        // expect.
        int len = reader.ReadI32();
        if (collection.Count > len) {
            while (collection.Count > 0) {
                collection.RemoveAt(collection.Count - 1);
                if (collection.Count <= len) {
                    break;
                }
            }
        }
        int c = 0;
        if (c < len) {
            do {
                if (c < collection.Count) {
                    tmp_ = collection[c];
                    global::BravaRex.ColorThresholdParams target;
                    // A null slot gets a default instance so the by-ref read has a value.
                    if (tmp_ == null) {
                        target = new global::BravaRex.ColorThresholdParams();
                    } else {
                        target = tmp_;
                    }
                    global::BravaRex.ColorThresholdParams colorThresholdParams = target;
                    global::System.IntPtr nativeReader = reader.NativeReader;
                    global::BravaRex.Serialization.Serializer.Read(nativeReader.ToPointer(), ref colorThresholdParams);
                    // Stores whatever value came back through ref, whether it is the original, a
                    // replacement or the new default.
                    collection[c] = colorThresholdParams;
                } else {
                    // Example: Count 0 and len 1 skips trimming and appends the single element
                    // built here.
                    tmp_ = ReadColorThresholdParams(reader);
                    collection.Add(tmp_);
                }
                c = c + 1;
            } while (c < len);
        }
    }
}
