/*
 * Turns serialized Garmetra values into managed objects, with single-value and list overloads for
 * each type that take a raw pointer, a byte array or a Data value. Pointer overloads open a
 * BinaryReader over the memory, pick its mode from deepCopy, hand the reader to the matching
 * Module1 read method and dispose it once that method returns. Byte-array and Data overloads
 * create no reader here and pass the input and the flag unchanged to a Module1 method whose name
 * both input kinds share. List overloads return nothing, so results reach the caller only through
 * the IList it supplies. The methods here keep no fields of their own, so they can be called in
 * any order.
 */
using Garmetra;
using System;
using System.Collections.Generic;

namespace BravaRex.Garmetra
{
    public partial class Convert
    {
        /// <summary>
        /// Reads one AnyCameraModel from unmanaged memory; the memory at data has to stay readable
        /// until this returns, because the reader built here reads from it during the call.
        /// </summary>
        public static AnyCameraModel ToAnyCameraModel(IntPtr data, bool deepCopy)
        {
            // deepCopy picks the reader mode: true casts 1 to BinaryMode and false casts 0, so
            // ToAnyCameraModel(p, true) builds a reader in mode 1. The third argument is
            // int.MaxValue, the same in every pointer overload of this class.
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                // The return sits inside the using block, so the reader is disposed only after
                // ReadAnyCameraModel has produced its result.
                return Module1.ReadAnyCameraModel(reader);
            }
        }

        /// <summary>
        /// No reader is made here; the array and flag go straight to ConvertDataToCameraModel, and
        /// C# overload resolution picks the version for byte[].
        /// </summary>
        public static AnyCameraModel ToAnyCameraModel(byte[] data, bool deepCopy)
        {
            return Module1.ConvertDataToCameraModel(data, deepCopy);
        }

        /// <summary>
        /// Uses the same Module1 method name as the byte-array overload, so changes to decoding
        /// buffered camera models are made in Module1 for both input kinds.
        /// </summary>
        public static AnyCameraModel ToAnyCameraModel(Data data, bool deepCopy)
        {
            return Module1.ConvertDataToCameraModel(data, deepCopy);
        }

        /// <summary>
        /// Fills the caller's collection rather than returning a new list, so the caller picks the
        /// list type and owns it; nothing in this method clears it before
        /// ReadCameraModelListFromData runs.
        /// </summary>
        public static void ToAnyCameraModelList(Data data, bool deepCopy, IList<AnyCameraModel> collection)
        {
            Module1.ReadCameraModelListFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer version of the list read: the reader is set up as in ToAnyCameraModel(IntPtr,
        /// bool), then the whole list is read through that one reader.
        /// </summary>
        public static void ToAnyCameraModelList(IntPtr data, bool deepCopy, IList<AnyCameraModel> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                // The reader is disposed after ReadAnyCameraModelList returns, so every item is
                // added to collection while the reader is still open.
                Module1.ReadAnyCameraModelList(reader, collection);
            }
        }

        /// <summary>
        /// Shares its Module1 method name with the Data list overload above, so both buffered
        /// inputs follow one path.
        /// </summary>
        public static void ToAnyCameraModelList(byte[] data, bool deepCopy, IList<AnyCameraModel> collection)
        {
            Module1.ReadCameraModelListFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Each pointer overload below repeats this shape: build a reader from data and deepCopy,
        /// call one Module1 Read method, dispose the reader on exit.
        /// </summary>
        public static Arc2D ToArc2D(IntPtr data, bool deepCopy)
        {
            // With deepCopy false the cast yields (BinaryMode)0, with true (BinaryMode)1; no other
            // mode value can be reached through these methods.
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                // If ReadArc2D throws, the reader is still disposed, because using runs Dispose in
                // a finally block.
                return Module1.ReadArc2D(reader);
            }
        }

        /// <summary>
        /// DataToArc2D receives deepCopy as a bool; unlike the pointer path, the flag is not turned
        /// into a BinaryMode here.
        /// </summary>
        public static Arc2D ToArc2D(byte[] data, bool deepCopy)
        {
            return Module1.DataToArc2D(data, deepCopy);
        }

        /// <summary>
        /// Data input takes the same route as the byte array and differs only in which DataToArc2D
        /// overload runs.
        /// </summary>
        public static Arc2D ToArc2D(Data data, bool deepCopy)
        {
            return Module1.DataToArc2D(data, deepCopy);
        }

        /// <summary>
        /// Void result: Arc2D values are delivered only through collection, which the caller
        /// supplies.
        /// </summary>
        public static void ToArc2DList(Data data, bool deepCopy, IList<Arc2D> collection)
        {
            Module1.DataIntoArc2DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Reads an Arc2D list from unmanaged memory through one reader that lives only for this
        /// call.
        /// </summary>
        public static void ToArc2DList(IntPtr data, bool deepCopy, IList<Arc2D> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadArc2DList(reader, collection);
            }
        }

        /// <summary>
        /// The byte array is passed to DataIntoArc2DList without building a reader in this class.
        /// </summary>
        public static void ToArc2DList(byte[] data, bool deepCopy, IList<Arc2D> collection)
        {
            Module1.DataIntoArc2DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Same reader pattern as ToArc2D(IntPtr, bool), ending in ReadArcFittingField.
        /// </summary>
        public static ArcFittingField ToArcFittingField(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                // Dispose runs after the value is read and before it reaches the caller.
                return Module1.ReadArcFittingField(reader);
            }
        }

        /// <summary>
        /// Delegates to DataToArcFittingField with the flag exactly as given.
        /// </summary>
        public static ArcFittingField ToArcFittingField(byte[] data, bool deepCopy)
        {
            return Module1.DataToArcFittingField(data, deepCopy);
        }

        public static ArcFittingField ToArcFittingField(Data data, bool deepCopy)
        {
            return Module1.DataToArcFittingField(data, deepCopy);
        }

        /// <summary>
        /// List form for Data input; items go into collection through DataIntoArcFittingFieldList.
        /// </summary>
        public static void ToArcFittingFieldList(Data data, bool deepCopy, IList<ArcFittingField> collection)
        {
            Module1.DataIntoArcFittingFieldList(data, deepCopy, collection);
        }

        /// <summary>
        /// One reader serves the whole ArcFittingField list, so the read is done in a single pass
        /// over the memory at data.
        /// </summary>
        public static void ToArcFittingFieldList(IntPtr data, bool deepCopy, IList<ArcFittingField> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadArcFittingFieldList(reader, collection);
            }
        }

        public static void ToArcFittingFieldList(byte[] data, bool deepCopy, IList<ArcFittingField> collection)
        {
            Module1.DataIntoArcFittingFieldList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for BarcodeGrades, keeping the same mode mapping: deepCopy true gives
        /// mode 1.
        /// </summary>
        public static BarcodeGrades ToBarcodeGrades(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadBarcodeGrades(reader);
            }
        }

        /// <summary>
        /// DataToBarcodeGrades is shared with the Data overload below; the argument type selects
        /// which one runs.
        /// </summary>
        public static BarcodeGrades ToBarcodeGrades(byte[] data, bool deepCopy)
        {
            return Module1.DataToBarcodeGrades(data, deepCopy);
        }

        public static BarcodeGrades ToBarcodeGrades(Data data, bool deepCopy)
        {
            return Module1.DataToBarcodeGrades(data, deepCopy);
        }

        public static void ToBarcodeGradesList(Data data, bool deepCopy, IList<BarcodeGrades> collection)
        {
            Module1.DataIntoBarcodeGradesList(data, deepCopy, collection);
        }

        /// <summary>
        /// Reads BarcodeGrades items into collection; the reader is gone once this returns, so
        /// nothing may keep using it afterward.
        /// </summary>
        public static void ToBarcodeGradesList(IntPtr data, bool deepCopy, IList<BarcodeGrades> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadBarcodeGradesList(reader, collection);
            }
        }

        public static void ToBarcodeGradesList(byte[] data, bool deepCopy, IList<BarcodeGrades> collection)
        {
            Module1.DataIntoBarcodeGradesList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for BarcodeGradingDiagnostic, read by ReadBarcodeGradingDiagnostic
        /// through a reader scoped to this call.
        /// </summary>
        public static BarcodeGradingDiagnostic ToBarcodeGradingDiagnostic(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadBarcodeGradingDiagnostic(reader);
            }
        }

        /// <summary>
        /// From here on the buffered Module1 names follow no single pattern (CloneDataTo,
        /// CopyDataInto, DataTo, FillCircle2DList), so when adding a type, match the pair by the
        /// type it returns rather than by its name.
        /// </summary>
        public static BarcodeGradingDiagnostic ToBarcodeGradingDiagnostic(byte[] data, bool deepCopy)
        {
            return Module1.CloneDataToDiagnostic(data, deepCopy);
        }

        public static BarcodeGradingDiagnostic ToBarcodeGradingDiagnostic(Data data, bool deepCopy)
        {
            return Module1.CloneDataToDiagnostic(data, deepCopy);
        }

        /// <summary>
        /// Data list input goes to CopyDataIntoDiagnostics, the method the byte-array list overload
        /// also calls.
        /// </summary>
        public static void ToBarcodeGradingDiagnosticList(Data data, bool deepCopy, IList<BarcodeGradingDiagnostic> collection)
        {
            Module1.CopyDataIntoDiagnostics(data, deepCopy, collection);
        }

        /// <summary>
        /// The list is read through one reader; the same deepCopy mapping applies as for a single
        /// diagnostic.
        /// </summary>
        public static void ToBarcodeGradingDiagnosticList(IntPtr data, bool deepCopy, IList<BarcodeGradingDiagnostic> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadBarcodeGradingDiagnosticList(reader, collection);
            }
        }

        public static void ToBarcodeGradingDiagnosticList(byte[] data, bool deepCopy, IList<BarcodeGradingDiagnostic> collection)
        {
            Module1.CopyDataIntoDiagnostics(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for BlobSplittingParams; ReadBlobSplittingParams gets the reader, not
        /// the raw pointer.
        /// </summary>
        public static BlobSplittingParams ToBlobSplittingParams(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadBlobSplittingParams(reader);
            }
        }

        /// <summary>
        /// CloneDataToBlobParams receives the array and the unchanged flag; this method adds no
        /// checks of its own.
        /// </summary>
        public static BlobSplittingParams ToBlobSplittingParams(byte[] data, bool deepCopy)
        {
            return Module1.CloneDataToBlobParams(data, deepCopy);
        }

        public static BlobSplittingParams ToBlobSplittingParams(Data data, bool deepCopy)
        {
            return Module1.CloneDataToBlobParams(data, deepCopy);
        }

        public static void ToBlobSplittingParamsList(Data data, bool deepCopy, IList<BlobSplittingParams> collection)
        {
            Module1.CopyDataIntoBlobParams(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer list overload; collection receives the BlobSplittingParams values read before
        /// the reader is disposed.
        /// </summary>
        public static void ToBlobSplittingParamsList(IntPtr data, bool deepCopy, IList<BlobSplittingParams> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadBlobSplittingParamsList(reader, collection);
            }
        }

        /// <summary>
        /// Byte-array list input shares CopyDataIntoBlobParams with the Data list overload.
        /// </summary>
        public static void ToBlobSplittingParamsList(byte[] data, bool deepCopy, IList<BlobSplittingParams> collection)
        {
            Module1.CopyDataIntoBlobParams(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for Box, read by ReadBox through a reader that is disposed on every
        /// exit path.
        /// </summary>
        public static Box ToBox(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadBox(reader);
            }
        }

        /// <summary>
        /// Buffered Box input goes to CloneDataToBox, used by both the byte[] and Data overloads.
        /// </summary>
        public static Box ToBox(byte[] data, bool deepCopy)
        {
            return Module1.CloneDataToBox(data, deepCopy);
        }

        public static Box ToBox(Data data, bool deepCopy)
        {
            return Module1.CloneDataToBox(data, deepCopy);
        }

        public static void ToBoxList(Data data, bool deepCopy, IList<Box> collection)
        {
            Module1.CopyDataIntoBoxes(data, deepCopy, collection);
        }

        /// <summary>
        /// Reads a Box list; collection is filled while the reader is open and the reader is
        /// disposed after.
        /// </summary>
        public static void ToBoxList(IntPtr data, bool deepCopy, IList<Box> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadBoxList(reader, collection);
            }
        }

        public static void ToBoxList(byte[] data, bool deepCopy, IList<Box> collection)
        {
            Module1.CopyDataIntoBoxes(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for Box3D, kept separate from Box because Module1 reads it with
        /// ReadBox3D.
        /// </summary>
        public static Box3D ToBox3D(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadBox3D(reader);
            }
        }

        /// <summary>
        /// CloneDataToBox3D gets the flag unchanged, as every buffered overload here does.
        /// </summary>
        public static Box3D ToBox3D(byte[] data, bool deepCopy)
        {
            return Module1.CloneDataToBox3D(data, deepCopy);
        }

        public static Box3D ToBox3D(Data data, bool deepCopy)
        {
            return Module1.CloneDataToBox3D(data, deepCopy);
        }

        public static void ToBox3DList(Data data, bool deepCopy, IList<Box3D> collection)
        {
            Module1.CopyDataIntoBox3Ds(data, deepCopy, collection);
        }

        /// <summary>
        /// List read of Box3D values through one reader, with the same mode choice as the single
        /// read.
        /// </summary>
        public static void ToBox3DList(IntPtr data, bool deepCopy, IList<Box3D> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadBox3DList(reader, collection);
            }
        }

        public static void ToBox3DList(byte[] data, bool deepCopy, IList<Box3D> collection)
        {
            Module1.CopyDataIntoBox3Ds(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for ByteBuffer; the mode built from deepCopy is the only input to the
        /// reader besides data and int.MaxValue.
        /// </summary>
        public static ByteBuffer ToByteBuffer(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadByteBuffer(reader);
            }
        }

        /// <summary>
        /// Delegates to DataToByteBuffer, which the Data overload below also calls.
        /// </summary>
        public static ByteBuffer ToByteBuffer(byte[] data, bool deepCopy)
        {
            return Module1.DataToByteBuffer(data, deepCopy);
        }

        public static ByteBuffer ToByteBuffer(Data data, bool deepCopy)
        {
            return Module1.DataToByteBuffer(data, deepCopy);
        }

        public static void ToByteBufferList(Data data, bool deepCopy, IList<ByteBuffer> collection)
        {
            Module1.DataToByteBufferList(data, deepCopy, collection);
        }

        /// <summary>
        /// Reads ByteBuffer items into collection; ReadByteBufferList takes the reader and the
        /// caller's list as its only arguments.
        /// </summary>
        public static void ToByteBufferList(IntPtr data, bool deepCopy, IList<ByteBuffer> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadByteBufferList(reader, collection);
            }
        }

        public static void ToByteBufferList(byte[] data, bool deepCopy, IList<ByteBuffer> collection)
        {
            Module1.DataToByteBufferList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for CharacterFeatures, built on the same reader pattern.
        /// </summary>
        public static CharacterFeatures ToCharacterFeatures(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadCharacterFeatures(reader);
            }
        }

        public static CharacterFeatures ToCharacterFeatures(byte[] data, bool deepCopy)
        {
            return Module1.DataToCharacterFeatures(data, deepCopy);
        }

        public static CharacterFeatures ToCharacterFeatures(Data data, bool deepCopy)
        {
            return Module1.DataToCharacterFeatures(data, deepCopy);
        }

        /// <summary>
        /// Data list input goes to DataToCharacterFeaturesList, which also serves byte arrays.
        /// </summary>
        public static void ToCharacterFeaturesList(Data data, bool deepCopy, IList<CharacterFeatures> collection)
        {
            Module1.DataToCharacterFeaturesList(data, deepCopy, collection);
        }

        public static void ToCharacterFeaturesList(IntPtr data, bool deepCopy, IList<CharacterFeatures> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadCharacterFeaturesList(reader, collection);
            }
        }

        public static void ToCharacterFeaturesList(byte[] data, bool deepCopy, IList<CharacterFeatures> collection)
        {
            Module1.DataToCharacterFeaturesList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for CharacterSample; the reader is disposed before the sample reaches
        /// the caller.
        /// </summary>
        public static CharacterSample ToCharacterSample(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadCharacterSample(reader);
            }
        }

        public static CharacterSample ToCharacterSample(byte[] data, bool deepCopy)
        {
            return Module1.DataToCharacterSample(data, deepCopy);
        }

        public static CharacterSample ToCharacterSample(Data data, bool deepCopy)
        {
            return Module1.DataToCharacterSample(data, deepCopy);
        }

        public static void ToCharacterSampleList(Data data, bool deepCopy, IList<CharacterSample> collection)
        {
            Module1.DataToCharacterSampleList(data, deepCopy, collection);
        }

        /// <summary>
        /// Reads CharacterSample items into collection through one reader scoped to this call.
        /// </summary>
        public static void ToCharacterSampleList(IntPtr data, bool deepCopy, IList<CharacterSample> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadCharacterSampleList(reader, collection);
            }
        }

        public static void ToCharacterSampleList(byte[] data, bool deepCopy, IList<CharacterSample> collection)
        {
            Module1.DataToCharacterSampleList(data, deepCopy, collection);
        }

        /// <summary>
        /// Pointer overload for Circle2D, the last type in this group, with the same mode mapping
        /// as above.
        /// </summary>
        public static Circle2D ToCircle2D(IntPtr data, bool deepCopy)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                return Module1.ReadCircle2D(reader);
            }
        }

        public static Circle2D ToCircle2D(byte[] data, bool deepCopy)
        {
            return Module1.DataToCircle2D(data, deepCopy);
        }

        public static Circle2D ToCircle2D(Data data, bool deepCopy)
        {
            return Module1.DataToCircle2D(data, deepCopy);
        }

        /// <summary>
        /// Circle2D lists from Data use FillCircle2DList, the name the byte-array list overload
        /// also uses.
        /// </summary>
        public static void ToCircle2DList(Data data, bool deepCopy, IList<Circle2D> collection)
        {
            Module1.FillCircle2DList(data, deepCopy, collection);
        }

        /// <summary>
        /// Reads Circle2D items into collection; the using block disposes the reader even if
        /// ReadCircle2DList throws partway.
        /// </summary>
        public static void ToCircle2DList(IntPtr data, bool deepCopy, IList<Circle2D> collection)
        {
            using (var reader = new BinaryReader(data, (BinaryMode)(deepCopy ? 1 : 0), int.MaxValue))
            {
                Module1.ReadCircle2DList(reader, collection);
            }
        }

        /// <summary>
        /// Byte-array list input reaches FillCircle2DList with no reader built here.
        /// </summary>
        public static void ToCircle2DList(byte[] data, bool deepCopy, IList<Circle2D> collection)
        {
            Module1.FillCircle2DList(data, deepCopy, collection);
        }
    }
}
