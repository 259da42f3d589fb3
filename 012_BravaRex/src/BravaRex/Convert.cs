/*
 * Turns encoded values of several geometry and parameter types into managed objects, from three
 * kinds of source: a raw native pointer, a managed byte array, or a global::Garmetra.Data object.
 * Every pointer overload wraps the address in a BinaryReader whose mode follows deepCopy, makes
 * one Module1 call with that reader, and disposes the reader when that call returns or throws. The
 * byte-array and Data overloads build no reader and pass data and deepCopy unchanged to a Module1
 * helper. List overloads return nothing and add their results to a collection the caller supplies,
 * while single-value overloads return the value. All methods are static and keep no state of their
 * own, so they can be called in any order.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Garmetra;

namespace BravaRex {
    namespace Garmetra {
        public partial class Convert {
            /// <summary>
            /// Reads a rectification transform list straight from native memory and adds the items
            /// to collection. deepCopy chooses BinaryMode.External when true and
            /// BinaryMode.Internal when false. The U1 attribute makes the flag cross the interop
            /// boundary as a single byte, so native callers must pass a one-byte boolean and not a
            /// four-byte one.
            /// </summary>
            public static void ToRectificationTransformList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RectificationTransform> collection) {
                // Int32.MaxValue is passed as the third argument instead of any value taken from
                // the input. An IntPtr carries no length, so nothing in this method knows where
                // the encoded data ends, and the caller must make sure the memory at data holds
                // the complete encoded list.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    // Module1 does the parsing and the adding, and this method only owns the
                    // reader. The using block disposes the reader once the read finishes, and also
                    // when it throws, so a malformed buffer still leaves the reader disposed.
                    Module1.ReadRectificationTransformList(reader, collection);
                }
            }
            /// <summary>
            /// No reader is created in this form. data and deepCopy go unchanged to Module1, so how
            /// the flag affects copying is decided there. Unlike the pointer form, a byte array
            /// carries its own length, and that length is available to the helper.
            /// </summary>
            public static void ToRectificationTransformList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RectificationTransform> collection) {
                Module1.FillRectificationTransformListFromData(data, deepCopy, collection);
            }
            
            /// <summary>
            /// The Data type is written as global::Garmetra.Data because, inside the enclosing
            /// BravaRex.Garmetra namespace, the bare name Garmetra resolves to that nested
            /// namespace first. The global:: prefix reaches the top-level Garmetra namespace
            /// instead. Dropping the prefix would make the compiler look for Data under
            /// BravaRex.Garmetra.
            /// </summary>
            public static void ToRegionList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Region> collection) {
                // The Data and byte-array overloads call the same Module1 method name. C# picks
                // the matching Module1 overload at compile time from the declared type of data.
                Module1.FillRegionsFromData(data, deepCopy, collection);
            }
            public static void ToRegionList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Region> collection) {
                // This method builds a reader over the raw address with its mode taken from
                // deepCopy, makes one read call, and disposes the reader through using. No step
                // here checks or clears collection first. A null or non-empty list is passed on as
                // is, and the outcome is whatever ReadRegionList makes of it.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadRegionList(reader, collection);
                }
            }
            public static void ToRegionList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Region> collection) {
                Module1.FillRegionsFromData(data, deepCopy, collection);
            }
            
            /// <summary>
            /// Single-value pointer overloads return from inside the using block. The Module1 read
            /// runs to completion and produces the value, and the reader is disposed only after
            /// that, before the caller receives the result.
            /// </summary>
            public static RegionProcessingParams ToRegionProcessingParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadRegionProcessingParams(reader);
                }
            }
            
            /// <summary>
            /// This is a pure pass-through, with no reader and no mode choice here. deepCopy
            /// reaches Module1 exactly as received.
            /// </summary>
            public static RegionProcessingParams ToRegionProcessingParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DataToRegionProcessingParams(data, deepCopy);
            }
            public static RegionProcessingParams ToRegionProcessingParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DataToRegionProcessingParams(data, deepCopy);
            }
            
            /// <summary>
            /// The list form fills the caller's collection rather than creating a new list. The
            /// caller therefore chooses the IList implementation and keeps ownership of it.
            /// </summary>
            public static void ToRegionProcessingParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RegionProcessingParams> collection) {
                Module1.FillRegionProcessingParamsFromData(data, deepCopy, collection);
            }
            public static void ToRegionProcessingParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RegionProcessingParams> collection) {
                // As in the other pointer list overloads, the whole encoded list must be present
                // at data. The reader's third argument is Int32.MaxValue, not a size supplied by
                // the caller.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadRegionProcessingParamsList(reader, collection);
                }
            }
            public static void ToRegionProcessingParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RegionProcessingParams> collection) {
                Module1.FillRegionProcessingParamsFromData(data, deepCopy, collection);
            }
            
            public static Ridge1D ToRidge1D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // Here deepCopy only sets the reader's mode and is not passed to ReadRidge1D
                // itself. The byte-array and Data overloads, by contrast, hand the flag straight
                // to Module1.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadRidge1D(reader);
                }
            }
            
            /// <summary>
            /// The same Module1 name, DataToRidge1D, serves both this byte-array form and the Data
            /// form below; only the argument type differs.
            /// </summary>
            public static Ridge1D ToRidge1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DataToRidge1D(data, deepCopy);
            }
            public static Ridge1D ToRidge1D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DataToRidge1D(data, deepCopy);
            }
            
            /// <summary>
            /// With an empty caller list, the items produced by FillRidge1DsFromData end up in it.
            /// With a non-empty list, this method adds no clearing step, so existing entries are
            /// left to Module1.
            /// </summary>
            public static void ToRidge1DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ridge1D> collection) {
                Module1.FillRidge1DsFromData(data, deepCopy, collection);
            }
            /// <summary>
            /// This overload differs from the Data and byte-array list forms only in the source. It
            /// reads through a reader over native memory, and that reader's mode comes from
            /// deepCopy.
            /// </summary>
            public static void ToRidge1DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ridge1D> collection) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadRidge1DList(reader, collection);
                }
            }
            public static void ToRidge1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ridge1D> collection) {
                Module1.FillRidge1DsFromData(data, deepCopy, collection);
            }
            
            /// <summary>
            /// Module1 method names vary between the type groups. The pattern stays the same: every
            /// pointer form passes Module1 a reader, and every byte-array or Data form passes data
            /// and deepCopy.
            /// </summary>
            public static RidgeScanParams ToRidgeScanParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadRidgeScanParams(reader);
                }
            }
            
            /// <summary>
            /// deepCopy is forwarded untouched. In the pointer form it becomes the reader's
            /// BinaryMode instead, so the same flag reaches Module1 by two different routes.
            /// </summary>
            public static RidgeScanParams ToRidgeScanParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.ConvertDataToRidgeScanParams(data, deepCopy);
            }
            public static RidgeScanParams ToRidgeScanParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.ConvertDataToRidgeScanParams(data, deepCopy);
            }
            
            public static void ToRidgeScanParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams> collection) {
                // FillRidgeScanParamsList has both a Data form and a byte-array form. The compiler
                // chooses between them from the declared type of data.
                Module1.FillRidgeScanParamsList(data, deepCopy, collection);
            }
            public static void ToRidgeScanParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams> collection) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadRidgeScanParamsList(reader, collection);
                }
            }
            public static void ToRidgeScanParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams> collection) {
                Module1.FillRidgeScanParamsList(data, deepCopy, collection);
            }
            
            public static RidgeScanParams3D ToRidgeScanParams3D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // The reader setup is written out separately in each pointer overload. A change to
                // the mode choice or the third argument has to be repeated in every one of them,
                // or the overloads will decode the same bytes differently.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadRidgeScanParams3D(reader);
                }
            }
            
            /// <summary>
            /// The byte-array and Data forms of the 3D variant both go to
            /// ConvertDataToRidgeScanParams3D.
            /// </summary>
            public static RidgeScanParams3D ToRidgeScanParams3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.ConvertDataToRidgeScanParams3D(data, deepCopy);
            }
            public static RidgeScanParams3D ToRidgeScanParams3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.ConvertDataToRidgeScanParams3D(data, deepCopy);
            }
            
            public static void ToRidgeScanParams3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams3D> collection) {
                Module1.FillRidgeScanParams3DList(data, deepCopy, collection);
            }
            public static void ToRidgeScanParams3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams3D> collection) {
                // The reader is created per call, so calls on different pointers share no reader.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadRidgeScanParams3DList(reader, collection);
                }
            }
            public static void ToRidgeScanParams3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<RidgeScanParams3D> collection) {
                Module1.FillRidgeScanParams3DList(data, deepCopy, collection);
            }
            
            public static Ring2D ToRing2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // If ReadRing2D throws, the exception leaves this method after the reader has been
                // disposed, and no partial Ring2D is returned.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadRing2D(reader);
                }
            }
            
            public static Ring2D ToRing2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // ConvertDataToRing2D receives deepCopy as a plain bool. No BinaryMode is built on
                // this path.
                return Module1.ConvertDataToRing2D(data, deepCopy);
            }
            public static Ring2D ToRing2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.ConvertDataToRing2D(data, deepCopy);
            }
            
            public static void ToRing2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ring2D> collection) {
                // This list form passes data and deepCopy unchanged to Module1.FillRing2DList.
                Module1.FillRing2DList(data, deepCopy, collection);
            }
            public static void ToRing2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ring2D> collection) {
                // Pointer list form for Ring2D: one reader, one ReadRing2DList call that adds to
                // collection, then disposal.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadRing2DList(reader, collection);
                }
            }
            public static void ToRing2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Ring2D> collection) {
                Module1.FillRing2DList(data, deepCopy, collection);
            }
            
            public static SamplingParams ToSamplingParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // This overload follows the same sequence as the other single-value pointer forms:
                // build the reader, read one SamplingParams, dispose the reader, then return the
                // value.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadSamplingParams(reader);
                }
            }
            
            public static SamplingParams ToSamplingParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // The byte-array form and the Data form below both call
                // Module1.ConvertDataToSamplingParams.
                return Module1.ConvertDataToSamplingParams(data, deepCopy);
            }
            public static SamplingParams ToSamplingParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.ConvertDataToSamplingParams(data, deepCopy);
            }
            
            public static void ToSamplingParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SamplingParams> collection) {
                // FillSamplingParamsList serves both the Data and the byte-array list overloads.
                Module1.FillSamplingParamsList(data, deepCopy, collection);
            }
            public static void ToSamplingParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SamplingParams> collection) {
                // The list is read from native memory; nothing here bounds the read except the
                // Int32.MaxValue argument.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadSamplingParamsList(reader, collection);
                }
            }
            public static void ToSamplingParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SamplingParams> collection) {
                Module1.FillSamplingParamsList(data, deepCopy, collection);
            }
            
            public static Segment2D ToSegment2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // The pointer form uses ReadSegment2D with a reader, while the other two forms use
                // DeserializeGarmetraSegment2D with the raw data.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadSegment2D(reader);
                }
            }
            
            public static Segment2D ToSegment2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegment2D(data, deepCopy);
            }
            public static Segment2D ToSegment2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegment2D(data, deepCopy);
            }
            
            public static void ToSegment2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Segment2D> collection) {
                // ReadBinaryIListOfSegment2D takes the raw data and flag, even though its name
                // starts with Read. The reader-based call for Segment2D lists is ReadSegment2DList
                // in the pointer overload.
                Module1.ReadBinaryIListOfSegment2D(data, deepCopy, collection);
            }
            public static void ToSegment2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Segment2D> collection) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadSegment2DList(reader, collection);
                }
            }
            public static void ToSegment2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Segment2D> collection) {
                Module1.ReadBinaryIListOfSegment2D(data, deepCopy, collection);
            }
            
            public static Segment3D ToSegment3D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // Segment3D follows the same split as Segment2D. The pointer form reads with a
                // reader, and the other forms call DeserializeGarmetraSegment3D.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadSegment3D(reader);
                }
            }
            
            public static Segment3D ToSegment3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegment3D(data, deepCopy);
            }
            public static Segment3D ToSegment3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegment3D(data, deepCopy);
            }
            
            public static void ToSegment3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Segment3D> collection) {
                // The Data and byte-array list forms share ReadBinaryIListOfSegment3D, which takes
                // deepCopy directly.
                Module1.ReadBinaryIListOfSegment3D(data, deepCopy, collection);
            }
            public static void ToSegment3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Segment3D> collection) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadSegment3DList(reader, collection);
                }
            }
            public static void ToSegment3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Segment3D> collection) {
                Module1.ReadBinaryIListOfSegment3D(data, deepCopy, collection);
            }
            
            public static SegmentFittingField ToSegmentFittingField(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // A single SegmentFittingField is read and returned, with the reader disposed once
                // the value has been produced.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadSegmentFittingField(reader);
                }
            }
            
            public static SegmentFittingField ToSegmentFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegmentFittingField(data, deepCopy);
            }
            public static SegmentFittingField ToSegmentFittingField(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegmentFittingField(data, deepCopy);
            }
            
            public static void ToSegmentFittingFieldList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentFittingField> collection) {
                // Items go into the caller's collection; this method returns nothing and reports
                // no count.
                Module1.ReadBinaryIListOfSegmentFittingField(data, deepCopy, collection);
            }
            public static void ToSegmentFittingFieldList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentFittingField> collection) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadSegmentFittingFieldList(reader, collection);
                }
            }
            public static void ToSegmentFittingFieldList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentFittingField> collection) {
                Module1.ReadBinaryIListOfSegmentFittingField(data, deepCopy, collection);
            }
            
            public static SegmentInstancesModelId ToSegmentInstancesModelId(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // deepCopy chooses the BinaryMode for this reader only and has no effect on later
                // calls.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadSegmentInstancesModelId(reader);
                }
            }
            
            public static SegmentInstancesModelId ToSegmentInstancesModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegmentInstancesModelId(data, deepCopy);
            }
            public static SegmentInstancesModelId ToSegmentInstancesModelId(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DeserializeGarmetraSegmentInstancesModelId(data, deepCopy);
            }
            
            public static void ToSegmentInstancesModelIdList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentInstancesModelId> collection) {
                // The Data and byte-array list forms both call FillSegmentInstancesModelIds.
                Module1.FillSegmentInstancesModelIds(data, deepCopy, collection);
            }
            public static void ToSegmentInstancesModelIdList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentInstancesModelId> collection) {
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadSegmentInstancesModelIdList(reader, collection);
                }
            }
            public static void ToSegmentInstancesModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentInstancesModelId> collection) {
                Module1.FillSegmentInstancesModelIds(data, deepCopy, collection);
            }
            
            public static SegmentScanField ToSegmentScanField(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                // This is the pointer form for SegmentScanField. Its sequence is identical to
                // every other single-value pointer overload here.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue)) {
                    return Module1.ReadSegmentScanField(reader);
                }
            }
            
            public static SegmentScanField ToSegmentScanField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DataToSegmentScanField(data, deepCopy);
            }
            public static SegmentScanField ToSegmentScanField(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
                return Module1.DataToSegmentScanField(data, deepCopy);
            }
            
            public static void ToSegmentScanFieldList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentScanField> collection) {
                // This list form passes data and deepCopy to FillSegmentScanFields, and that call
                // adds the items to collection.
                Module1.FillSegmentScanFields(data, deepCopy, collection);
            }
            public static void ToSegmentScanFieldList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentScanField> collection) {
                // The reader is disposed after ReadSegmentScanFieldList returns or throws, so any
                // items it has already added stay in collection either way.
                using(BinaryReader reader = new BinaryReader(data, (deepCopy ? BinaryMode.External : BinaryMode.Internal), Int32.MaxValue))  {
                    Module1.ReadSegmentScanFieldList(reader, collection);
                }
            }
            public static void ToSegmentScanFieldList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<SegmentScanField> collection) {
                // This is the byte-array list form; the Data overload above calls the same Module1
                // method name.
                Module1.FillSegmentScanFields(data, deepCopy, collection);
            }
        }
    }
}
