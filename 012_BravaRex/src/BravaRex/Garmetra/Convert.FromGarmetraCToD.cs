/*
 * Turns serialized data for twelve result types, Circle3D through DataMatrix, into managed
 * objects: either one value is returned, or many are placed into a list the caller supplies. None
 * of these methods decodes bytes itself. Pointer overloads wrap the address in a BinaryReader
 * whose mode comes from deepCopy and pass that reader to a Module1 Read method. Byte-array and
 * Garmetra.Data overloads forward the input and the flag to another Module1 method. None of these
 * methods reads or writes a field, so calls need no set order and each call builds whatever it
 * uses.
 */
using System; // this is needed for the IntPtr class
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BravaRex.Garmetra {
/// <summary>
/// Entry points that turn serialized vision results into managed objects. Each result type gets the
/// same six overloads: a single value or a list, read from a native pointer, a byte array or an
/// Garmetra.Data object. Only the pointer overloads build a reader here. The byte-array and Data
/// overloads pass deepCopy straight to Module1 without changing it.
/// </summary>
public partial class Convert {
    /// <summary>
    /// Deserializes the Circle3D from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized Circle3D</returns>
    public static Circle3D ToCircle3D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        // With deepCopy true this builds new BinaryReader(data, BinaryMode.External,
        // int.MaxValue); with false the mode becomes BinaryMode.Internal and the other arguments
        // stay the same. The last argument is always int.MaxValue because pointer overloads
        // receive no length from the caller. This BinaryReader is not the System.IO one, which is
        // not imported and has no constructor taking an IntPtr and a mode.
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            // Returning from inside the using block still disposes the reader before the Circle3D
            // reaches the caller, and a throw from ReadCircle3D disposes it too. So data has to
            // point at readable serialized bytes until ReadCircle3D returns.
            return global::Module1.ReadCircle3D(reader);
        }
    }

    /// <summary>
    /// No reader is built here. The array and the flag go to ReadCircle3DFromData as they are, and
    /// this method adds no check of its own for a null or empty array.
    /// </summary>
    public static Circle3D ToCircle3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ReadCircle3DFromData(data, deepCopy);
    }

    /// <summary>
    /// The global:: prefix matters: inside namespace BravaRex.Garmetra a bare Garmetra would bind
    /// to BravaRex.Garmetra, so only global:: reaches the top-level Garmetra.Data. The callee has
    /// the same name as in the byte-array overload, and the compiler picks Module1's overload by
    /// the argument's static type.
    /// </summary>
    public static Circle3D ToCircle3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ReadCircle3DFromData(data, deepCopy);
    }

    /// <summary>
    /// List overloads return void and place results into collection, which is passed through
    /// without a null check. This method does not clear it first.
    /// </summary>
    public static void ToCircle3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Circle3D> collection) {
      global::Module1.FillCircle3DList(data, deepCopy, collection);
    }

    /// <summary>
    /// Uses the same reader setup as ToCircle3D(IntPtr, bool), but the reader goes to
    /// ReadCircle3DList, while the byte-array and Data list overloads call FillCircle3DList
    /// instead.
    /// </summary>
    public static void ToCircle3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Circle3D> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadCircle3DList(reader, collection);
      }
    }

    /// <summary>
    /// Makes the same call as the Garmetra.Data list overload. Only the static type of data
    /// differs, and that selects Module1's byte[] overload.
    /// </summary>
    public static void ToCircle3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Circle3D> collection) {
      global::Module1.FillCircle3DList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the CircleFittingField from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized CircleFittingField</returns>
    public static CircleFittingField ToCircleFittingField(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        // Each pointer call builds its own reader, so the mode chosen by one call's deepCopy never
        // carries over to the next call.
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadCircleFittingField(reader);
        }
    }

    /// <summary>
    /// [MarshalAs(UnmanagedType.U1)] means that, when this method is reached through interop,
    /// deepCopy is marshaled as a single byte, 0 for false and any other value for true, rather
    /// than the default wider boolean. Managed callers pass an ordinary bool and are unaffected.
    /// </summary>
    public static CircleFittingField ToCircleFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ReadCircleFittingFieldFromData(data, deepCopy);
    }

    /// <summary>
    /// As with Circle3D, this overload and the byte-array one share one callee name,
    /// ReadCircleFittingFieldFromData, and are told apart only by parameter type.
    /// </summary>
    public static CircleFittingField ToCircleFittingField(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ReadCircleFittingFieldFromData(data, deepCopy);
    }

    /// <summary>
    /// Filled through FillCircleFittingFieldList, the same callee name as the byte-array list
    /// overload. Nothing is returned, so the caller sees results only through collection.
    /// </summary>
    public static void ToCircleFittingFieldList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CircleFittingField> collection) {
      global::Module1.FillCircleFittingFieldList(data, deepCopy, collection);
    }

    /// <summary>
    /// The reader lives only inside the using block, so ReadCircleFittingFieldList must read every
    /// element it needs before the reader is disposed on exit.
    /// </summary>
    public static void ToCircleFittingFieldList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CircleFittingField> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadCircleFittingFieldList(reader, collection);
      }
    }

    public static void ToCircleFittingFieldList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CircleFittingField> collection) {
      global::Module1.FillCircleFittingFieldList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the ClassConfidence from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized ClassConfidence</returns>
    public static ClassConfidence ToClassConfidence(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        // With deepCopy false the reader is built in BinaryMode.Internal. ReadClassConfidence
        // receives only the finished reader, so on this path Module1 never sees the flag itself.
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadClassConfidence(reader);
        }
    }

    /// <summary>
    /// The byte-array path forwards the flag unchanged to ReadClassConfidenceFromData; unlike the
    /// pointer path, the flag is not turned into a BinaryMode here.
    /// </summary>
    public static ClassConfidence ToClassConfidence(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ReadClassConfidenceFromData(data, deepCopy);
    }

    public static ClassConfidence ToClassConfidence(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ReadClassConfidenceFromData(data, deepCopy);
    }

    public static void ToClassConfidenceList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassConfidence> collection) {
      global::Module1.FillClassConfidenceList(data, deepCopy, collection);
    }

    /// <summary>
    /// ReadClassConfidenceList takes only the reader and collection, because deepCopy has already
    /// been spent choosing the reader mode one line above.
    /// </summary>
    public static void ToClassConfidenceList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassConfidence> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadClassConfidenceList(reader, collection);
      }
    }

    public static void ToClassConfidenceList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassConfidence> collection) {
      global::Module1.FillClassConfidenceList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the ClassifiedRectangle from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized ClassifiedRectangle</returns>
    public static ClassifiedRectangle ToClassifiedRectangle(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadClassifiedRectangle(reader);
        }
    }

    /// <summary>
    /// From ClassifiedRectangle through COMModel, the byte-array and Data overloads call Module1
    /// methods named Deserialize… and the list ones call Populate…List rather than …FromData and
    /// Fill…List. The pointer overloads keep the Read… names, so look up Module1 by the exact name
    /// used in each overload.
    /// </summary>
    public static ClassifiedRectangle ToClassifiedRectangle(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeClassifiedRectangle(data, deepCopy);
    }

    public static ClassifiedRectangle ToClassifiedRectangle(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeClassifiedRectangle(data, deepCopy);
    }

    /// <summary>
    /// PopulateClassifiedRectangleList serves both the Data and the byte-array list overloads; the
    /// type of data selects which one runs.
    /// </summary>
    public static void ToClassifiedRectangleList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassifiedRectangle> collection) {
      global::Module1.PopulateClassifiedRectangleList(data, deepCopy, collection);
    }

    /// <summary>
    /// The pointer list overload still calls ReadClassifiedRectangleList, not a Populate method,
    /// since it passes a reader rather than raw data and a flag.
    /// </summary>
    public static void ToClassifiedRectangleList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassifiedRectangle> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadClassifiedRectangleList(reader, collection);
      }
    }

    public static void ToClassifiedRectangleList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassifiedRectangle> collection) {
      global::Module1.PopulateClassifiedRectangleList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the ClassifyObjectModelId from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized ClassifyObjectModelId</returns>
    public static ClassifyObjectModelId ToClassifyObjectModelId(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadClassifyObjectModelId(reader);
        }
    }

    /// <summary>
    /// DeserializeClassifyObjectModelId gets deepCopy exactly as given, so on this path any copying
    /// is driven by the flag itself and not by a reader mode chosen here.
    /// </summary>
    public static ClassifyObjectModelId ToClassifyObjectModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeClassifyObjectModelId(data, deepCopy);
    }

    public static ClassifyObjectModelId ToClassifyObjectModelId(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeClassifyObjectModelId(data, deepCopy);
    }

    /// <summary>
    /// Uses PopulateClassifyObjectModelIdList, which takes raw data plus the flag, in contrast to
    /// the reader-based ReadClassifyObjectModelIdList used by the pointer overload below.
    /// </summary>
    public static void ToClassifyObjectModelIdList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassifyObjectModelId> collection) {
      global::Module1.PopulateClassifyObjectModelIdList(data, deepCopy, collection);
    }

    /// <summary>
    /// The ternary maps true to External and false to Internal, the same mapping as in every other
    /// pointer overload here; changing it in one place would make this type read differently from
    /// the rest.
    /// </summary>
    public static void ToClassifyObjectModelIdList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassifyObjectModelId> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadClassifyObjectModelIdList(reader, collection);
      }
    }

    public static void ToClassifyObjectModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ClassifyObjectModelId> collection) {
      global::Module1.PopulateClassifyObjectModelIdList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the ColorThresholdParams from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized ColorThresholdParams</returns>
    public static ColorThresholdParams ToColorThresholdParams(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadColorThresholdParams(reader);
        }
    }

    /// <summary>
    /// Forwards to DeserializeColorThresholdParams; the Garmetra.Data overload below calls the same
    /// name with a different argument type.
    /// </summary>
    public static ColorThresholdParams ToColorThresholdParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeColorThresholdParams(data, deepCopy);
    }

    public static ColorThresholdParams ToColorThresholdParams(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeColorThresholdParams(data, deepCopy);
    }

    /// <summary>
    /// Results reach the caller only through collection, filled by
    /// PopulateColorThresholdParamsList.
    /// </summary>
    public static void ToColorThresholdParamsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ColorThresholdParams> collection) {
      global::Module1.PopulateColorThresholdParamsList(data, deepCopy, collection);
    }

    /// <summary>
    /// As in each pointer list overload, the reader is disposed when ReadColorThresholdParamsList
    /// returns or throws.
    /// </summary>
    public static void ToColorThresholdParamsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ColorThresholdParams> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadColorThresholdParamsList(reader, collection);
      }
    }

    public static void ToColorThresholdParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ColorThresholdParams> collection) {
      global::Module1.PopulateColorThresholdParamsList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the COMModel from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized COMModel</returns>
    public static COMModel ToCOMModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        // COMModel and COMModelFull are separate types with separate reader methods, ReadCOMModel
        // and ReadCOMModelFull. Each call returns its type directly, so the callee must match the
        // type requested.
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadCOMModel(reader);
        }
    }

    /// <summary>
    /// Calls DeserializeCOMModel, the last type in the Deserialize/Populate naming run.
    /// </summary>
    public static COMModel ToCOMModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeCOMModel(data, deepCopy);
    }

    public static COMModel ToCOMModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DeserializeCOMModel(data, deepCopy);
    }

    /// <summary>
    /// PopulateCOMModelList is shared with the byte-array list overload and is chosen by the type
    /// of data.
    /// </summary>
    public static void ToCOMModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<COMModel> collection) {
      global::Module1.PopulateCOMModelList(data, deepCopy, collection);
    }

    public static void ToCOMModelList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<COMModel> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadCOMModelList(reader, collection);
      }
    }

    public static void ToCOMModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<COMModel> collection) {
      global::Module1.PopulateCOMModelList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the COMModelFull from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized COMModelFull</returns>
    public static COMModelFull ToCOMModelFull(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        // The COMModelFull pointer path uses ReadCOMModelFull, but the byte-array and Data paths
        // switch to DataToFullModel and the list paths to ReadFullModels.
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadCOMModelFull(reader);
        }
    }

    /// <summary>
    /// DataToFullModel has no COM prefix even though it yields a COMModelFull; the byte-array and
    /// Data overloads both resolve to it by argument type.
    /// </summary>
    public static COMModelFull ToCOMModelFull(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DataToFullModel(data, deepCopy);
    }

    public static COMModelFull ToCOMModelFull(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DataToFullModel(data, deepCopy);
    }

    /// <summary>
    /// ReadFullModels takes raw data, the flag and the collection, while ReadCOMModelFullList below
    /// takes a reader and the collection. Both start with Read, but their arguments differ.
    /// </summary>
    public static void ToCOMModelFullList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<COMModelFull> collection) {
      global::Module1.ReadFullModels(data, deepCopy, collection);
    }

    /// <summary>
    /// Builds the reader from deepCopy exactly as the single COMModelFull pointer overload does,
    /// then lets ReadCOMModelFullList fill collection.
    /// </summary>
    public static void ToCOMModelFullList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<COMModelFull> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadCOMModelFullList(reader, collection);
      }
    }

    public static void ToCOMModelFullList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<COMModelFull> collection) {
      global::Module1.ReadFullModels(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the ConfusionTable from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized ConfusionTable</returns>
    public static ConfusionTable ToConfusionTable(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadConfusionTable(reader);
        }
    }

    /// <summary>
    /// Calls DataToConfusionTable, following the same DataTo… naming as COMModelFull.
    /// </summary>
    public static ConfusionTable ToConfusionTable(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DataToConfusionTable(data, deepCopy);
    }

    public static ConfusionTable ToConfusionTable(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DataToConfusionTable(data, deepCopy);
    }

    /// <summary>
    /// ReadConfusionTables, plural, takes data and the flag. The pointer overload below instead
    /// calls ReadConfusionTableList with a reader.
    /// </summary>
    public static void ToConfusionTableList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ConfusionTable> collection) {
      global::Module1.ReadConfusionTables(data, deepCopy, collection);
    }

    public static void ToConfusionTableList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ConfusionTable> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadConfusionTableList(reader, collection);
      }
    }

    public static void ToConfusionTableList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<ConfusionTable> collection) {
      global::Module1.ReadConfusionTables(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the CoordinateSystem2D from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized CoordinateSystem2D</returns>
    public static CoordinateSystem2D ToCoordinateSystem2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        // The pointer path keeps the full type name, ReadCoordinateSystem2D, unlike the byte-array
        // and Data paths below.
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadCoordinateSystem2D(reader);
        }
    }

    public static CoordinateSystem2D ToCoordinateSystem2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      // DataToCoordinateSystem lacks the 2D suffix but is the callee that must produce a
      // CoordinateSystem2D here and in the Data overload.
      return global::Module1.DataToCoordinateSystem(data, deepCopy);
    }

    public static CoordinateSystem2D ToCoordinateSystem2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.DataToCoordinateSystem(data, deepCopy);
    }

    public static void ToCoordinateSystem2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CoordinateSystem2D> collection) {
      // ReadCoordinateSystems fills collection from raw data for both the Data and byte-array list
      // overloads.
      global::Module1.ReadCoordinateSystems(data, deepCopy, collection);
    }

    public static void ToCoordinateSystem2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CoordinateSystem2D> collection)
    {
      // Uses the same reader setup as every pointer list overload; the finished reader and
      // collection go to ReadCoordinateSystem2DList.
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadCoordinateSystem2DList(reader, collection);
      }
    }

    public static void ToCoordinateSystem2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<CoordinateSystem2D> collection) {
      global::Module1.ReadCoordinateSystems(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the DataCode from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized DataCode</returns>
    public static DataCode ToDataCode(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadDataCode(reader);
        }
    }

    public static DataCode ToDataCode(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      // For DataCode and DataMatrix, the byte-array and Data overloads call ConvertDataTo…, and
      // the list ones go back to Fill…List names.
      return global::Module1.ConvertDataToCode(data, deepCopy);
    }

    public static DataCode ToDataCode(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ConvertDataToCode(data, deepCopy);
    }

    public static void ToDataCodeList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DataCode> collection) {
      // FillDataCodeList takes data, the flag and collection; the pointer list overload below
      // passes a reader instead.
      global::Module1.FillDataCodeList(data, deepCopy, collection);
    }

    public static void ToDataCodeList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DataCode> collection)
    {
      // With deepCopy true, the mode is BinaryMode.External, and ReadDataCodeList reads from that
      // reader until it returns.
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadDataCodeList(reader, collection);
      }
    }

    public static void ToDataCodeList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DataCode> collection) {
      global::Module1.FillDataCodeList(data, deepCopy, collection);
    }
    /// <summary>
    /// Deserializes the DataMatrix from the given data
    /// </summary>
    /// <param name="data">memory where to read the data</param>
    /// <param name="deepCopy">flag if the data should be copied deeply</param>
    /// <returns>deserialized DataMatrix</returns>
    public static DataMatrix ToDataMatrix(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
        using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
            return global::Module1.ReadDataMatrix(reader);
        }
    }

    public static DataMatrix ToDataMatrix(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      // Forwards to ConvertDataToMatrix, shared with the Garmetra.Data overload and chosen by
      // argument type.
      return global::Module1.ConvertDataToMatrix(data, deepCopy);
    }

    public static DataMatrix ToDataMatrix(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
      return global::Module1.ConvertDataToMatrix(data, deepCopy);
    }

    public static void ToDataMatrixList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DataMatrix> collection) {
      // FillDataMatrixList serves the Data and byte-array list overloads alike.
      global::Module1.FillDataMatrixList(data, deepCopy, collection);
    }

    public static void ToDataMatrixList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DataMatrix> collection)
    {
      // As in every pointer overload, the reader's mode follows deepCopy, its last argument is
      // int.MaxValue, and the reader is disposed once ReadDataMatrixList returns or throws.
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue)) {
        global::Module1.ReadDataMatrixList(reader, collection);
      }
    }

    public static void ToDataMatrixList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<DataMatrix> collection) {
      global::Module1.FillDataMatrixList(data, deepCopy, collection);
    }
}
}
