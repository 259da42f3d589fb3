/*
 * Turns values of many types, either one value or an IList of them, into byte arrays by forwarding
 * each call to a matching helper on the global Module1 type. Every overload passes the value and
 * the deepCopy flag through unchanged and adds a fixed tag string. The tag is the element type's
 * name for one value, and that name plus "Array" for a list. No method here reads or writes shared
 * state, so the overloads can be called in any order. The compiler picks the overload from the
 * argument's static type, so a List<T> or a T[] goes to the IList<T> version.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BravaRex.Garmetra
{
  public partial class Convert
  {
    /// <summary>
    /// Each type has a pair of overloads, one for a single value and one for a list. If a caller
    /// passes a bare null literal, it matches every reference-typed overload and the call is
    /// ambiguous, so it needs a cast. The MarshalAs(U1) attribute on deepCopy matters only when
    /// this method is reached through interop marshalling, where the bool crosses as one byte.
    /// Ordinary managed calls are unaffected.
    /// </summary>
    public static byte[] ToBytes(IList<QuadraticFunction> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The global:: qualifier resolves Module1 from the global namespace, so no type named
      // Module1 under BravaRex or BravaRex.Garmetra can capture this call. The tag
      // "QuadraticFunctionArray" is the type name plus the Array suffix that every list overload
      // here uses.
      return global::Module1.QuadraticFunctionsToBytes(value, deepCopy, "QuadraticFunctionArray");
    }

    /// <summary>
    /// A single value gets the bare type name as its tag. For example, ToBytes(f, false) becomes
    /// QuadraticFunctionToBytes(f, false, "QuadraticFunction").
    /// </summary>
    public static byte[] ToBytes(QuadraticFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The helper's byte array is returned as is, with no null check or wrapping. Whatever it
      // returns or throws reaches the caller unchanged.
      return global::Module1.QuadraticFunctionToBytes(value, deepCopy, "QuadraticFunction");
    }

    /// <summary>
    /// The caller's list reference is handed straight on. No snapshot is taken here, so the helper
    /// works on the caller's list itself.
    /// </summary>
    public static byte[] ToBytes(IList<QRCode> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The tag is a string literal, not nameof(QRCode). Renaming the QRCode type would leave
      // "QRCodeArray" as it is, so the literal has to be kept in step by hand.
      return global::Module1.QRCodesToBytes(value, deepCopy, "QRCodeArray");
    }

    /// <summary>
    /// The compiler picks this overload when the argument's static type is QRCode rather than an
    /// IList of QRCode.
    /// </summary>
    public static byte[] ToBytes(QRCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.QRCodeToBytes(value, deepCopy, "QRCode");
    }

    /// <summary>
    /// A variable typed only as IEnumerable&lt;ProfileStripe&gt; matches neither of these two
    /// overloads. It must first become a list or an array.
    /// </summary>
    public static byte[] ToBytes(IList<ProfileStripe> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // deepCopy is never read in this class. Its whole effect lies in ProfileStripesToBytes and
      // the other Module1 helpers.
      return global::Module1.ProfileStripesToBytes(value, deepCopy, "ProfileStripeArray");
    }

    /// <summary>
    /// Like every single-value overload, the tag matches the parameter type's name exactly,
    /// including its case.
    /// </summary>
    public static byte[] ToBytes(ProfileStripe value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ProfileStripeToBytes(value, deepCopy, "ProfileStripe");
    }

    /// <summary>
    /// Arrays implement IList&lt;T&gt;, so a ProfileSection[] argument binds here and not to the
    /// single-value overload.
    /// </summary>
    public static byte[] ToBytes(IList<ProfileSection> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The tag for this call is "ProfileSectionArray".
      return global::Module1.ProfileSectionsToBytes(value, deepCopy, "ProfileSectionArray");
    }

    /// <summary>
    /// deepCopy has no default value, so every caller has to choose true or false explicitly.
    /// </summary>
    public static byte[] ToBytes(ProfileSection value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ProfileSectionToBytes(value, deepCopy, "ProfileSection");
    }

    /// <summary>
    /// Helper names for lists vary across this class (plural, List, Serialize, Convert, Copy
    /// prefixes). Callers do not need to know them, because every entry point is called ToBytes.
    /// </summary>
    public static byte[] ToBytes(IList<ProfileRidge> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ProfileRidgesToBytes(value, deepCopy, "ProfileRidgeArray");
    }

    /// <summary>
    /// The single-value tag is "ProfileRidge", which is "ProfileRidgeArray" without its suffix.
    /// </summary>
    public static byte[] ToBytes(ProfileRidge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ProfileRidgeToBytes(value, deepCopy, "ProfileRidge");
    }

    /// <summary>
    /// When a new type is added, the pattern kept here needs both overloads, a Module1 helper for
    /// each, and the Name / NameArray tag pair.
    /// </summary>
    public static byte[] ToBytes(IList<ProfileEdge> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ProfileEdgesToBytes(value, deepCopy, "ProfileEdgeArray");
    }

    public static byte[] ToBytes(ProfileEdge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The value is passed through untouched; no validation happens before the helper runs.
      return global::Module1.ProfileEdgeToBytes(value, deepCopy, "ProfileEdge");
    }

    /// <summary>
    /// Convert is partial, so ToBytes overloads declared in other parts of the class take part in
    /// overload resolution together with these.
    /// </summary>
    public static byte[] ToBytes(IList<Profile> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The tag is "ProfileArray", built from the element type name Profile.
      return global::Module1.ProfilesToBytes(value, deepCopy, "ProfileArray");
    }

    /// <summary>
    /// The single-value tag is "Profile".
    /// </summary>
    public static byte[] ToBytes(Profile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ProfileToBytes(value, deepCopy, "Profile");
    }

    /// <summary>
    /// Position3D lists go to Position3DsToBytes with the tag "Position3DArray".
    /// </summary>
    public static byte[] ToBytes(IList<Position3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Position3DsToBytes(value, deepCopy, "Position3DArray");
    }

    /// <summary>
    /// This overload is chosen when the argument's static type is Position3D rather than a list of
    /// them.
    /// </summary>
    public static byte[] ToBytes(Position3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Position3DToBytes(value, deepCopy, "Position3D");
    }

    /// <summary>
    /// The helper name drops the PointCloud prefix, but the tag keeps the full type name:
    /// "PointCloudCoordinateTransformArray".
    /// </summary>
    public static byte[] ToBytes(IList<PointCloudCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CoordinateTransformsToBytes(value, deepCopy, "PointCloudCoordinateTransformArray");
    }

    /// <summary>
    /// The tag here is "PointCloudCoordinateTransform", following the same rule as the list
    /// overload above.
    /// </summary>
    public static byte[] ToBytes(PointCloudCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CoordinateTransformToBytes(value, deepCopy, "PointCloudCoordinateTransform");
    }

    /// <summary>
    /// The tag is "Point3DGridArray".
    /// </summary>
    public static byte[] ToBytes(IList<Point3DGrid> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Point3DGridsToBytes(value, deepCopy, "Point3DGridArray");
    }

    /// <summary>
    /// The single-value tag is "Point3DGrid".
    /// </summary>
    public static byte[] ToBytes(Point3DGrid value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Point3DGridToBytes(value, deepCopy, "Point3DGrid");
    }

    /// <summary>
    /// The helper uses List in its name while the tag still uses the Array suffix, "Point3DArray".
    /// </summary>
    public static byte[] ToBytes(IList<Point3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Point3DListToBytes(value, deepCopy, "Point3DArray");
    }

    /// <summary>
    /// The single-value tag is "Point3D".
    /// </summary>
    public static byte[] ToBytes(Point3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Point3DToBytes(value, deepCopy, "Point3D");
    }

    /// <summary>
    /// For example, ToBytes(new List&lt;Point2D&gt; { p }, true) becomes Point2DListToBytes(list,
    /// true, "Point2DArray").
    /// </summary>
    public static byte[] ToBytes(IList<Point2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Point2DListToBytes(value, deepCopy, "Point2DArray");
    }

    /// <summary>
    /// The single-value tag is "Point2D".
    /// </summary>
    public static byte[] ToBytes(Point2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Point2DToBytes(value, deepCopy, "Point2D");
    }

    /// <summary>
    /// The tag is "Plane3DArray".
    /// </summary>
    public static byte[] ToBytes(IList<Plane3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Plane3DListToBytes(value, deepCopy, "Plane3DArray");
    }

    public static byte[] ToBytes(Plane3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Plane3DToBytes(value, deepCopy, "Plane3D");
    }

    /// <summary>
    /// The tag is "PixelArray".
    /// </summary>
    public static byte[] ToBytes(IList<Pixel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.PixelListToBytes(value, deepCopy, "PixelArray");
    }

    public static byte[] ToBytes(Pixel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.PixelToBytes(value, deepCopy, "Pixel");
    }

    /// <summary>
    /// From this pair onward many helpers use a Serialize prefix. The forwarding and tagging are
    /// the same as in the earlier overloads.
    /// </summary>
    public static byte[] ToBytes(IList<PinholeCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // The tag is "PinholeCameraModelArray".
      return global::Module1.SerializePinholeCameraModelList(value, deepCopy, "PinholeCameraModelArray");
    }

    public static byte[] ToBytes(PinholeCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePinholeCameraModel(value, deepCopy, "PinholeCameraModel");
    }

    /// <summary>
    /// The helper name shortens the type name, but the tag keeps it whole:
    /// "PinholeCameraBasicParamsArray".
    /// </summary>
    public static byte[] ToBytes(IList<PinholeCameraBasicParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeBasicCameraParamsList(value, deepCopy, "PinholeCameraBasicParamsArray");
    }

    public static byte[] ToBytes(PinholeCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeBasicCameraParams(value, deepCopy, "PinholeCameraBasicParams");
    }

    /// <summary>
    /// The tag is "PDF417DetectionParamsArray", written in the same capitalisation as the type
    /// name.
    /// </summary>
    public static byte[] ToBytes(IList<PDF417DetectionParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeDetectionParamsList(value, deepCopy, "PDF417DetectionParamsArray");
    }

    public static byte[] ToBytes(PDF417DetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeDetectionParams(value, deepCopy, "PDF417DetectionParams");
    }

    /// <summary>
    /// The tag is "PDF417CodeParamsArray".
    /// </summary>
    public static byte[] ToBytes(IList<PDF417CodeParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeCodeParamsList(value, deepCopy, "PDF417CodeParamsArray");
    }

    public static byte[] ToBytes(PDF417CodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeCodeParams(value, deepCopy, "PDF417CodeParams");
    }

    /// <summary>
    /// The tag keeps the upper-case PDF417 of the type name even though the helper is spelled
    /// Pdf417.
    /// </summary>
    public static byte[] ToBytes(IList<PDF417Code> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePdf417Codes(value, deepCopy, "PDF417CodeArray");
    }

    public static byte[] ToBytes(PDF417Code value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePdf417Code(value, deepCopy, "PDF417Code");
    }

    /// <summary>
    /// Likewise the tag keeps the upper-case PCA of the type name: "PCAModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<PCAModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePcaModels(value, deepCopy, "PCAModelArray");
    }

    public static byte[] ToBytes(PCAModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePcaModel(value, deepCopy, "PCAModel");
    }

    /// <summary>
    /// The tag is "PathFittingFieldArray".
    /// </summary>
    public static byte[] ToBytes(IList<PathFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePathFittingFields(value, deepCopy, "PathFittingFieldArray");
    }

    public static byte[] ToBytes(PathFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePathFittingField(value, deepCopy, "PathFittingField");
    }

    /// <summary>
    /// The tag is "PathArray"; Path here is whatever type that name binds to in this namespace.
    /// </summary>
    public static byte[] ToBytes(IList<Path> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePathList(value, deepCopy, "PathArray");
    }

    public static byte[] ToBytes(Path value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializePath(value, deepCopy, "Path");
    }

    /// <summary>
    /// The tag is "OutputSurfaceFormatArray".
    /// </summary>
    public static byte[] ToBytes(IList<OutputSurfaceFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOutputSurfaceFormatList(value, deepCopy, "OutputSurfaceFormatArray");
    }

    public static byte[] ToBytes(OutputSurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOutputSurfaceFormat(value, deepCopy, "OutputSurfaceFormat");
    }

    /// <summary>
    /// The tag is "OrganicModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<OrganicModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOrganicModelList(value, deepCopy, "OrganicModelArray");
    }

    public static byte[] ToBytes(OrganicModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOrganicModel(value, deepCopy, "OrganicModel");
    }

    /// <summary>
    /// The tag is "OcrSvmModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<OcrSvmModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOcrModelList(value, deepCopy, "OcrSvmModelArray");
    }

    /// <summary>
    /// The single-value tag is "OcrSvmModel".
    /// </summary>
    public static byte[] ToBytes(OcrSvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOcrModel(value, deepCopy, "OcrSvmModel");
    }

    /// <summary>
    /// The tag is "OcrResultArray".
    /// </summary>
    public static byte[] ToBytes(IList<OcrResult> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOcrResults(value, deepCopy, "OcrResultArray");
    }

    public static byte[] ToBytes(OcrResult value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOcrResult(value, deepCopy, "OcrResult");
    }

    /// <summary>
    /// The tag is "OcrModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<OcrModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOcrModels(value, deepCopy, "OcrModelArray");
    }

    /// <summary>
    /// The single-value tag is "OcrModel".
    /// </summary>
    public static byte[] ToBytes(OcrModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeOcrModel(value, deepCopy, "OcrModel");
    }

    /// <summary>
    /// The tag is "OcrMlpModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<OcrMlpModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeMlpModels(value, deepCopy, "OcrMlpModelArray");
    }

    public static byte[] ToBytes(OcrMlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeMlpModel(value, deepCopy, "OcrMlpModel");
    }

    /// <summary>
    /// Helpers from here on use a Convert prefix. They still receive the value, deepCopy and the
    /// tag in that order.
    /// </summary>
    public static byte[] ToBytes(IList<OcrDeployHint> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertOcrDeployHintListToBytes(value, deepCopy, "OcrDeployHintArray");
    }

    public static byte[] ToBytes(OcrDeployHint value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertOcrDeployHintToBytes(value, deepCopy, "OcrDeployHint");
    }

    /// <summary>
    /// The tag is "OcrCandidateArray".
    /// </summary>
    public static byte[] ToBytes(IList<OcrCandidate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertOcrCandidateListToBytes(value, deepCopy, "OcrCandidateArray");
    }

    public static byte[] ToBytes(OcrCandidate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertOcrCandidateToBytes(value, deepCopy, "OcrCandidate");
    }

    /// <summary>
    /// The tag is "Object2DArray".
    /// </summary>
    public static byte[] ToBytes(IList<Object2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertObject2DListToBytes(value, deepCopy, "Object2DArray");
    }

    public static byte[] ToBytes(Object2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertObject2DToBytes(value, deepCopy, "Object2D");
    }

    /// <summary>
    /// The tag is "MlpModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<MlpModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertMlpModelListToBytes(value, deepCopy, "MlpModelArray");
    }

    public static byte[] ToBytes(MlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.ConvertMlpModelToBytes(value, deepCopy, "MlpModel");
    }

    /// <summary>
    /// The tag is "MatrixArray".
    /// </summary>
    public static byte[] ToBytes(IList<Matrix> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeMatrices(value, deepCopy, "MatrixArray");
    }

    public static byte[] ToBytes(Matrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeMatrix(value, deepCopy, "Matrix");
    }

    /// <summary>
    /// The tag is "LocationArray".
    /// </summary>
    public static byte[] ToBytes(IList<Location> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeLocations(value, deepCopy, "LocationArray");
    }

    public static byte[] ToBytes(Location value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeLocation(value, deepCopy, "Location");
    }

    /// <summary>
    /// The tag is "LocatePointsModelIdArray".
    /// </summary>
    public static byte[] ToBytes(IList<LocatePointsModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeLocatePointsModels(value, deepCopy, "LocatePointsModelIdArray");
    }

    public static byte[] ToBytes(LocatePointsModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeLocatePointsModel(value, deepCopy, "LocatePointsModelId");
    }

    /// <summary>
    /// The tag is "LocateObjectsModelIdArray".
    /// </summary>
    public static byte[] ToBytes(IList<LocateObjectsModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeLocateObjectsModels(value, deepCopy, "LocateObjectsModelIdArray");
    }

    public static byte[] ToBytes(LocateObjectsModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeLocateObjectsModel(value, deepCopy, "LocateObjectsModelId");
    }

    /// <summary>
    /// The tag is "LocalBlindnessArray".
    /// </summary>
    public static byte[] ToBytes(IList<LocalBlindness> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LocalBlindnessListToBytes(value, deepCopy, "LocalBlindnessArray");
    }

    public static byte[] ToBytes(LocalBlindness value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LocalBlindnessToBytes(value, deepCopy, "LocalBlindness");
    }

    /// <summary>
    /// The tag is "LineScanCameraModelArray".
    /// </summary>
    public static byte[] ToBytes(IList<LineScanCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LineScanCameraModelListToBytes(value, deepCopy, "LineScanCameraModelArray");
    }

    public static byte[] ToBytes(LineScanCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LineScanCameraModelToBytes(value, deepCopy, "LineScanCameraModel");
    }

    /// <summary>
    /// The tag is "LineScanCameraBasicParamsArray".
    /// </summary>
    public static byte[] ToBytes(IList<LineScanCameraBasicParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LineScanCameraBasicParamsListToBytes(value, deepCopy, "LineScanCameraBasicParamsArray");
    }

    public static byte[] ToBytes(LineScanCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LineScanCameraBasicParamsToBytes(value, deepCopy, "LineScanCameraBasicParams");
    }

    /// <summary>
    /// The tag is "LinearFunctionArray".
    /// </summary>
    public static byte[] ToBytes(IList<LinearFunction> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LinearFunctionListToBytes(value, deepCopy, "LinearFunctionArray");
    }

    public static byte[] ToBytes(LinearFunction value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LinearFunctionToBytes(value, deepCopy, "LinearFunction");
    }

    /// <summary>
    /// The tag is "Line3DArray".
    /// </summary>
    public static byte[] ToBytes(IList<Line3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Line3DListToBytes(value, deepCopy, "Line3DArray");
    }

    public static byte[] ToBytes(Line3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Line3DToBytes(value, deepCopy, "Line3D");
    }

    /// <summary>
    /// The tag is "Line2DArray".
    /// </summary>
    public static byte[] ToBytes(IList<Line2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Line2DListToBytes(value, deepCopy, "Line2DArray");
    }

    public static byte[] ToBytes(Line2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.Line2DToBytes(value, deepCopy, "Line2D");
    }

    /// <summary>
    /// The tag is "LensDistortionArray".
    /// </summary>
    public static byte[] ToBytes(IList<LensDistortion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LensDistortionListToBytes(value, deepCopy, "LensDistortionArray");
    }

    public static byte[] ToBytes(LensDistortion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LensDistortionToBytes(value, deepCopy, "LensDistortion");
    }

    /// <summary>
    /// The helper name uses Points2D, while the tag follows the type name exactly:
    /// "LabeledPoint2DArray".
    /// </summary>
    public static byte[] ToBytes(IList<LabeledPoint2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LabeledPoints2DToBytes(value, deepCopy, "LabeledPoint2DArray");
    }

    public static byte[] ToBytes(LabeledPoint2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.LabeledPoint2DToBytes(value, deepCopy, "LabeledPoint2D");
    }

    /// <summary>
    /// The tag keeps the upper-case KNN of the type name even though the helper is spelled Knn.
    /// </summary>
    public static byte[] ToBytes(IList<KNNModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.KnnModelsToBytes(value, deepCopy, "KNNModelArray");
    }

    public static byte[] ToBytes(KNNModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.KnnModelToBytes(value, deepCopy, "KNNModel");
    }

    /// <summary>
    /// The tag is "IntervalArray".
    /// </summary>
    public static byte[] ToBytes(IList<Interval> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.IntervalsToBytes(value, deepCopy, "IntervalArray");
    }

    public static byte[] ToBytes(Interval value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.IntervalToBytes(value, deepCopy, "Interval");
    }

    /// <summary>
    /// The Copy prefix on this and the following helpers is only part of their names. What actually
    /// gets passed is the same value, the deepCopy flag and the tag.
    /// </summary>
    public static byte[] ToBytes(IList<IntensityThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyIntensityThresholdParamsListToBytes(value, deepCopy, "IntensityThresholdParamsArray");
    }

    public static byte[] ToBytes(IntensityThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyIntensityThresholdParamsToBytes(value, deepCopy, "IntensityThresholdParams");
    }

    /// <summary>
    /// The tag is "ImageValueCoordinateTransformArray".
    /// </summary>
    public static byte[] ToBytes(IList<ImageValueCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyValueCoordinateTransformListToBytes(value, deepCopy, "ImageValueCoordinateTransformArray");
    }

    public static byte[] ToBytes(ImageValueCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyValueCoordinateTransformToBytes(value, deepCopy, "ImageValueCoordinateTransform");
    }

    /// <summary>
    /// The tag is "ImageLocationCoordinateTransformArray".
    /// </summary>
    public static byte[] ToBytes(IList<ImageLocationCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyCoordinateTransformListToBytes(value, deepCopy, "ImageLocationCoordinateTransformArray");
    }

    public static byte[] ToBytes(ImageLocationCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyCoordinateTransformToBytes(value, deepCopy, "ImageLocationCoordinateTransform");
    }

    /// <summary>
    /// The tag is "ImageLocalExtremaVerificationArray".
    /// </summary>
    public static byte[] ToBytes(IList<ImageLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyLocalExtremaListToBytes(value, deepCopy, "ImageLocalExtremaVerificationArray");
    }

    public static byte[] ToBytes(ImageLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.CopyLocalExtremaToBytes(value, deepCopy, "ImageLocalExtremaVerification");
    }

    /// <summary>
    /// The tag is "ImageFormatArray".
    /// </summary>
    public static byte[] ToBytes(IList<ImageFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeImageFormats(value, deepCopy, "ImageFormatArray");
    }

    public static byte[] ToBytes(ImageFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeImageFormat(value, deepCopy, "ImageFormat");
    }

    /// <summary>
    /// The tag is "ImageArray".
    /// </summary>
    public static byte[] ToBytes(IList<Image> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeImages(value, deepCopy, "ImageArray");
    }

    public static byte[] ToBytes(Image value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeImage(value, deepCopy, "Image");
    }

    /// <summary>
    /// The tag is "HoughCircleArray".
    /// </summary>
    public static byte[] ToBytes(IList<HoughCircle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHoughCircles(value, deepCopy, "HoughCircleArray");
    }

    public static byte[] ToBytes(HoughCircle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHoughCircle(value, deepCopy, "HoughCircle");
    }

    /// <summary>
    /// The helper uses the plural Extrema, while the tag follows the type name:
    /// "HistogramExtremumArray".
    /// </summary>
    public static byte[] ToBytes(IList<HistogramExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHistogramExtrema(value, deepCopy, "HistogramExtremumArray");
    }

    public static byte[] ToBytes(HistogramExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHistogramExtremumToBytes(value, deepCopy, "HistogramExtremum");
    }

    /// <summary>
    /// The tag is "HistogramArray".
    /// </summary>
    public static byte[] ToBytes(IList<Histogram> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHistogramListToBytes(value, deepCopy, "HistogramArray");
    }

    public static byte[] ToBytes(Histogram value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHistogramToBytes(value, deepCopy, "Histogram");
    }

    /// <summary>
    /// The tag is "HeatmapArray".
    /// </summary>
    public static byte[] ToBytes(IList<Heatmap> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      return global::Module1.SerializeHeatmapListToBytes(value, deepCopy, "HeatmapArray");
    }

    /// <summary>
    /// This is the last pair in this file; its single-value tag is "Heatmap".
    /// </summary>
    public static byte[] ToBytes(Heatmap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
      // As in every other overload, the result comes straight from the helper, and no state is
      // kept between calls.
      return global::Module1.SerializeHeatmapToBytes(value, deepCopy, "Heatmap");
    }
  }
}
