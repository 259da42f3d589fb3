/*
 * Maps each supported C# type, and an IList of it, to one Module1 helper that returns a
 * global::Garmetra.Data. Each overload passes the caller's value and deepCopy flag through
 * untouched and adds a literal tag. The tag is the type's own name for a single item and that name
 * with "Array" appended for a list, so Ridge1D gives "Ridge1D" and IList<Ridge1D> gives
 * "Ridge1DArray". The compiler picks the overload from the argument's declared type, so there is
 * no runtime dispatch, no shared state and no required call order.
 */
using System;

namespace BravaRex.Garmetra {
    /// <summary>
    /// Static facade that turns each supported item, or a list of such items, into a
    /// global::Garmetra.Data. Every overload only forwards to one Module1 helper with a fixed tag
    /// string, so the conversion itself lives in Module1 and this class holds just the mapping from
    /// C# type to helper and tag.
    /// </summary>
    public partial class Convert {
        /// <summary>
        /// The return type is spelled global::Garmetra.Data because, inside namespace
        /// BravaRex.Garmetra, a bare Garmetra.Data is looked up through the enclosing namespaces
        /// first and would resolve to BravaRex.Garmetra.Data. RidgeScanParams is the only type here
        /// without an IList overload, so passing a list of them to ToGarmetra does not compile.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(RidgeScanParams value, bool deepCopy) {
            // Nothing is checked or caught at this level, and every other overload in the class is
            // built the same way. Whatever the helper does with a null value or bad input is
            // exactly what the caller gets, and any exception it throws reaches the caller
            // unchanged.
            return Module1.RidgeScanParamsToData(value, deepCopy, "RidgeScanParams");
        }
        /// <summary>
        /// Arrays implement IList&lt;T&gt;, so both Ridge1D[] and List&lt;Ridge1D&gt; bind here. An
        /// IEnumerable&lt;Ridge1D&gt; or IReadOnlyList&lt;Ridge1D&gt; has no implicit conversion to
        /// IList&lt;T&gt; and must be materialised first, for example with ToList(). IList&lt;T&gt;
        /// is invariant, so the element type must be exactly Ridge1D.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Ridge1D> value, bool deepCopy) {
            // The list tag is the single-item tag plus "Array": "Ridge1D" becomes "Ridge1DArray".
            // Every list overload below keeps this pairing, so renaming a type means changing both
            // of its literals together.
            return Module1.Ridge1DListToData(value, deepCopy, "Ridge1DArray");
        }
        /// <summary>
        /// A bare null literal as the first argument matches several of these overloads at once,
        /// because all the IList parameters accept null, so the call is ambiguous and does not
        /// compile. A typed null variable instead selects the overload of its declared type and
        /// hands null on to that helper.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(Ridge1D value, bool deepCopy) {
            return Module1.Ridge1DToData(value, deepCopy, "Ridge1D");
        }
        /// <summary>
        /// Overload choice happens at compile time. A RegionProcessingParams list held in a
        /// variable typed object or IEnumerable never reaches this method, even though its runtime
        /// type would fit.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<RegionProcessingParams> value, bool deepCopy) {
            return Module1.RegionProcessingParamsListToData(value, deepCopy, "RegionProcessingParamsArray");
        }
        /// <summary>
        /// deepCopy is only forwarded. Whether the returned Data shares storage with value is
        /// decided inside the helper, not by anything in this class.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(RegionProcessingParams value, bool deepCopy) {
            return Module1.RegionProcessingParamsToData(value, deepCopy, "RegionProcessingParams");
        }
        /// <summary>
        /// Region and RegionProcessingParams are separate overloads with separate helpers and tags.
        /// A shared name prefix plays no part in which method runs.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Region> value, bool deepCopy) {
            return Module1.RegionListToData(value, deepCopy, "RegionArray");
        }
        public static global::Garmetra.Data ToGarmetra(Region value, bool deepCopy) {
            return Module1.RegionToData(value, deepCopy, "Region");
        }
        /// <summary>
        /// Helper names follow no single pattern across the class: compare
        /// RectificationTransformListToData, ToDataFromRectificationMapList and RangesToData. Find
        /// the helper a type uses by reading its call, not by deriving it from the type name.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<RectificationTransform> value, bool deepCopy) {
            return Module1.RectificationTransformListToData(value, deepCopy, "RectificationTransformArray");
        }
        public static global::Garmetra.Data ToGarmetra(RectificationTransform value, bool deepCopy) {
            return Module1.RectificationTransformToData(value, deepCopy, "RectificationTransform");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<RectificationMap> value, bool deepCopy) {
            // The RectificationMap pair uses the ToDataFrom… naming while the
            // RectificationTransform pair above uses …ToData. The tags still follow the usual
            // type-name rule.
            return Module1.ToDataFromRectificationMapList(value, deepCopy, "RectificationMapArray");
        }
        public static global::Garmetra.Data ToGarmetra(RectificationMap value, bool deepCopy) {
            return Module1.ToDataFromRectificationMap(value, deepCopy, "RectificationMap");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Rectangle2D> value, bool deepCopy) {
            // The list tag is "Rectangle2DArray", keeping the "2D" suffix exactly as it appears in
            // the type name.
            return Module1.ToDataFromRectangle2DList(value, deepCopy, "Rectangle2DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Rectangle2D value, bool deepCopy) {
            return Module1.ToDataFromRectangle2D(value, deepCopy, "Rectangle2D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<ReadCharactersModelId> value, bool deepCopy) {
            // The helper name drops the "Read" prefix, but the tag keeps the full C# type name,
            // giving "ReadCharactersModelIdArray". Tags follow the type name, not the helper name.
            return Module1.ToDataFromCharactersModelIdList(value, deepCopy, "ReadCharactersModelIdArray");
        }
        public static global::Garmetra.Data ToGarmetra(ReadCharactersModelId value, bool deepCopy) {
            return Module1.ToDataFromCharactersModelId(value, deepCopy, "ReadCharactersModelId");
        }
        /// <summary>
        /// using System can bring System.Range into scope. C# searches the enclosing namespaces
        /// before using directives, though, so a Range declared in BravaRex.Garmetra or BravaRex is
        /// the one that binds here and in the single-item overload below.
        /// </summary>
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Range> value, bool deepCopy) {
            return Module1.RangesToData(value, deepCopy, "RangeArray");
        }
        public static global::Garmetra.Data ToGarmetra(Range value, bool deepCopy) {
            return Module1.RangeToData(value, deepCopy, "Range");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<QuadraticFunction> value, bool deepCopy) {
            // QuadraticFunction and LinearFunction each have their own pair of overloads. A list
            // containing a mix of the two cannot be typed as IList of either, so it has no
            // overload here.
            return Module1.QuadraticFunctionsToData(value, deepCopy, "QuadraticFunctionArray");
        }
        public static global::Garmetra.Data ToGarmetra(QuadraticFunction value, bool deepCopy) {
            return Module1.QuadraticFunctionToData(value, deepCopy, "QuadraticFunction");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<QRCode> value, bool deepCopy) {
            // The tag copies the type's casing exactly: "QRCode", then "QRCodeArray".
            return Module1.QRCodesToData(value, deepCopy, "QRCodeArray");
        }
        public static global::Garmetra.Data ToGarmetra(QRCode value, bool deepCopy) {
            return Module1.QRCodeToData(value, deepCopy, "QRCode");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<ProfileStripe> value, bool deepCopy) {
            // The Profile-prefixed types (ProfileStripe, ProfileSection, ProfileRidge and
            // ProfileEdge) each get their own helper and tag. Profile itself is a further,
            // separate pair further down.
            return Module1.ProfileStripesToData(value, deepCopy, "ProfileStripeArray");
        }
        public static global::Garmetra.Data ToGarmetra(ProfileStripe value, bool deepCopy) {
            return Module1.ProfileStripeToData(value, deepCopy, "ProfileStripe");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<ProfileSection> value, bool deepCopy) {
            return Module1.ProfileSectionsToData(value, deepCopy, "ProfileSectionArray");
        }
        public static global::Garmetra.Data ToGarmetra(ProfileSection value, bool deepCopy) {
            return Module1.ProfileSectionToData(value, deepCopy, "ProfileSection");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<ProfileRidge> value, bool deepCopy) {
            return Module1.ProfileRidgesToData(value, deepCopy, "ProfileRidgeArray");
        }
        public static global::Garmetra.Data ToGarmetra(ProfileRidge value, bool deepCopy) {
            return Module1.ProfileRidgeToData(value, deepCopy, "ProfileRidge");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<ProfileEdge> value, bool deepCopy) {
            return Module1.ProfileEdgesToData(value, deepCopy, "ProfileEdgeArray");
        }
        public static global::Garmetra.Data ToGarmetra(ProfileEdge value, bool deepCopy) {
            return Module1.ProfileEdgeToData(value, deepCopy, "ProfileEdge");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Profile> value, bool deepCopy) {
            // The tag "ProfileArray" is distinct from the tags of the prefixed types above. No
            // overload here groups the Profile family under a single tag.
            return Module1.ProfilesToData(value, deepCopy, "ProfileArray");
        }
        public static global::Garmetra.Data ToGarmetra(Profile value, bool deepCopy) {
            return Module1.ProfileToData(value, deepCopy, "Profile");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Position3D> value, bool deepCopy) {
            // Position3D is separate from Point3D and Point3DGrid. Each of the three maps to its
            // own helper with its own tag.
            return Module1.Position3DsToData(value, deepCopy, "Position3DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Position3D value, bool deepCopy) {
            return Module1.Position3DToData(value, deepCopy, "Position3D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PointCloudCoordinateTransform> value, bool deepCopy) {
            // The helper names drop the "PointCloud" prefix, but both tags keep the full type
            // name: "PointCloudCoordinateTransform" and "PointCloudCoordinateTransformArray".
            return Module1.CoordinateTransformsToData(value, deepCopy, "PointCloudCoordinateTransformArray");
        }
        public static global::Garmetra.Data ToGarmetra(PointCloudCoordinateTransform value, bool deepCopy) {
            return Module1.CoordinateTransformToData(value, deepCopy, "PointCloudCoordinateTransform");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Point3DGrid> value, bool deepCopy) {
            // Point3DGrid binds here only when the argument's declared type is Point3DGrid or a
            // list of it. A Point3D list goes to the ConvertPoint3DListToData overload below
            // instead.
            return Module1.Point3DGridsToData(value, deepCopy, "Point3DGridArray");
        }
        public static global::Garmetra.Data ToGarmetra(Point3DGrid value, bool deepCopy) {
            return Module1.Point3DGridToData(value, deepCopy, "Point3DGrid");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Point3D> value, bool deepCopy) {
            // The Point3D and Point2D overloads use a Convert… prefix for their helpers. The tags
            // still follow the type-name rule: "Point3DArray" and "Point2DArray".
            return Module1.ConvertPoint3DListToData(value, deepCopy, "Point3DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Point3D value, bool deepCopy) {
            return Module1.ConvertPoint3DToData(value, deepCopy, "Point3D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Point2D> value, bool deepCopy) {
            return Module1.ConvertPoint2DListToData(value, deepCopy, "Point2DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Point2D value, bool deepCopy) {
            return Module1.ConvertPoint2DToData(value, deepCopy, "Point2D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Plane3D> value, bool deepCopy) {
            return Module1.ConvertPlane3DListToData(value, deepCopy, "Plane3DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Plane3D value, bool deepCopy) {
            return Module1.ConvertPlane3DToData(value, deepCopy, "Plane3D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Pixel> value, bool deepCopy) {
            // Pixel, Point2D and LabeledPoint2D are three distinct overloads. Passing one where
            // another is expected does not compile unless an implicit conversion between them
            // exists.
            return Module1.ConvertPixelListToData(value, deepCopy, "PixelArray");
        }
        public static global::Garmetra.Data ToGarmetra(Pixel value, bool deepCopy) {
            return Module1.ConvertPixelToData(value, deepCopy, "Pixel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PinholeCameraModel> value, bool deepCopy) {
            // Both camera-model pairs here use Serialize…-named helpers. Their tags carry the full
            // type names, PinholeCameraModel and PinholeCameraBasicParams, each with "Array"
            // appended for lists.
            return Module1.SerializePinholeCameraModelListToData(value, deepCopy, "PinholeCameraModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(PinholeCameraModel value, bool deepCopy) {
            return Module1.SerializePinholeCameraModelToData(value, deepCopy, "PinholeCameraModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PinholeCameraBasicParams> value, bool deepCopy) {
            return Module1.SerializeBasicCameraParamsListToData(value, deepCopy, "PinholeCameraBasicParamsArray");
        }
        public static global::Garmetra.Data ToGarmetra(PinholeCameraBasicParams value, bool deepCopy) {
            return Module1.SerializeBasicCameraParamsToData(value, deepCopy, "PinholeCameraBasicParams");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PDF417DetectionParams> value, bool deepCopy) {
            // The helper name has no PDF417 prefix, but the tag keeps it:
            // "PDF417DetectionParamsArray".
            return Module1.SerializeDetectionParamsListToData(value, deepCopy, "PDF417DetectionParamsArray");
        }
        public static global::Garmetra.Data ToGarmetra(PDF417DetectionParams value, bool deepCopy) {
            return Module1.SerializeDetectionParamsToData(value, deepCopy, "PDF417DetectionParams");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PDF417CodeParams> value, bool deepCopy) {
            // PDF417CodeParams and PDF417Code are separate pairs with separate helpers. Only the
            // "Params" suffix tells the two tags apart.
            return Module1.ConvertPdf417CodeParamsListToData(value, deepCopy, "PDF417CodeParamsArray");
        }
        public static global::Garmetra.Data ToGarmetra(PDF417CodeParams value, bool deepCopy) {
            return Module1.ConvertPdf417CodeParamsToData(value, deepCopy, "PDF417CodeParams");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PDF417Code> value, bool deepCopy) {
            return Module1.ConvertPdf417CodesToData(value, deepCopy, "PDF417CodeArray");
        }
        public static global::Garmetra.Data ToGarmetra(PDF417Code value, bool deepCopy) {
            return Module1.ConvertPdf417CodeToData(value, deepCopy, "PDF417Code");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PCAModel> value, bool deepCopy) {
            // The helper is spelled with "Pca", but the tag keeps the type's "PCA" casing:
            // "PCAModelArray".
            return Module1.ConvertPcaModelsToData(value, deepCopy, "PCAModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(PCAModel value, bool deepCopy) {
            return Module1.ConvertPcaModelToData(value, deepCopy, "PCAModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<PathFittingField> value, bool deepCopy) {
            // PathFittingField and Path are separate overloads. A PathFittingField list never
            // lands in the Path list overload.
            return Module1.ConvertPathFittingFieldsToData(value, deepCopy, "PathFittingFieldArray");
        }
        public static global::Garmetra.Data ToGarmetra(PathFittingField value, bool deepCopy) {
            return Module1.ConvertPathFittingFieldToData(value, deepCopy, "PathFittingField");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Path> value, bool deepCopy) {
            // Only System is imported, not System.IO, so Path here cannot bind to System.IO.Path.
            return Module1.PathListToData(value, deepCopy, "PathArray");
        }
        public static global::Garmetra.Data ToGarmetra(Path value, bool deepCopy) {
            return Module1.PathToData(value, deepCopy, "Path");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OutputSurfaceFormat> value, bool deepCopy) {
            // OutputSurfaceFormat follows the same single/list pattern with tags
            // "OutputSurfaceFormat" and "OutputSurfaceFormatArray".
            return Module1.OutputSurfaceFormatListToData(value, deepCopy, "OutputSurfaceFormatArray");
        }
        public static global::Garmetra.Data ToGarmetra(OutputSurfaceFormat value, bool deepCopy) {
            return Module1.OutputSurfaceFormatToData(value, deepCopy, "OutputSurfaceFormat");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OrganicModel> value, bool deepCopy) {
            // OrganicModel has its own helper pair, unrelated to the OCR and MLP model overloads
            // below.
            return Module1.OrganicModelListToData(value, deepCopy, "OrganicModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(OrganicModel value, bool deepCopy) {
            return Module1.OrganicModelToData(value, deepCopy, "OrganicModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OcrSvmModel> value, bool deepCopy) {
            // The list and single OcrSvmModel overloads call differently named helpers,
            // RoundTripOcrModelList and ConvertOcrSvmModelToData. Changing either one leaves the
            // other overload untouched.
            return Module1.RoundTripOcrModelList(value, deepCopy, "OcrSvmModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(OcrSvmModel value, bool deepCopy) {
            return Module1.ConvertOcrSvmModelToData(value, deepCopy, "OcrSvmModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OcrResult> value, bool deepCopy) {
            // OcrResult, OcrCandidate and OcrDeployHint each have their own pair. A list must be
            // typed with exactly one of these element types to bind.
            return Module1.ConvertOcrResultsToData(value, deepCopy, "OcrResultArray");
        }
        public static global::Garmetra.Data ToGarmetra(OcrResult value, bool deepCopy) {
            return Module1.ConvertOcrResultToData(value, deepCopy, "OcrResult");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OcrModel> value, bool deepCopy) {
            // OcrModel, OcrMlpModel and OcrSvmModel are distinct overloads carrying distinct tags.
            // A value typed as one of them never gets another's tag.
            return Module1.ConvertOcrModelsToData(value, deepCopy, "OcrModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(OcrModel value, bool deepCopy) {
            return Module1.ConvertOcrModelToData(value, deepCopy, "OcrModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OcrMlpModel> value, bool deepCopy) {
            return Module1.ConvertMlpModelsToData(value, deepCopy, "OcrMlpModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(OcrMlpModel value, bool deepCopy) {
            // This calls the same helper name as the MlpModel overload below. The compiler picks
            // the Module1 method by the argument's type, so the two calls stay separate and carry
            // different tags, "OcrMlpModel" and "MlpModel".
            return Module1.ConvertMlpModelToData(value, deepCopy, "OcrMlpModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OcrDeployHint> value, bool deepCopy) {
            return Module1.ConvertOcrDeployHintListToData(value, deepCopy, "OcrDeployHintArray");
        }
        public static global::Garmetra.Data ToGarmetra(OcrDeployHint value, bool deepCopy) {
            return Module1.ConvertOcrDeployHintToData(value, deepCopy, "OcrDeployHint");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<OcrCandidate> value, bool deepCopy) {
            return Module1.ConvertOcrCandidateListToData(value, deepCopy, "OcrCandidateArray");
        }
        public static global::Garmetra.Data ToGarmetra(OcrCandidate value, bool deepCopy) {
            return Module1.ConvertOcrCandidateToData(value, deepCopy, "OcrCandidate");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Object2D> value, bool deepCopy) {
            // Object2D lists are tagged "Object2DArray", and the single-item overload below tags
            // them "Object2D".
            return Module1.ConvertObject2DListToData(value, deepCopy, "Object2DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Object2D value, bool deepCopy) {
            return Module1.ConvertObject2DToData(value, deepCopy, "Object2D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<MlpModel> value, bool deepCopy) {
            return Module1.ConvertMlpModelListToData(value, deepCopy, "MlpModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(MlpModel value, bool deepCopy) {
            // This is the same helper name as the OcrMlpModel overload above, reached here with an
            // MlpModel argument and the plain "MlpModel" tag.
            return Module1.ConvertMlpModelToData(value, deepCopy, "MlpModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Matrix> value, bool deepCopy) {
            // Matrix gets "MatrixArray" for a list and "Matrix" for a single item, following the
            // same pairing as every other type.
            return Module1.ConvertMatricesToData(value, deepCopy, "MatrixArray");
        }
        public static global::Garmetra.Data ToGarmetra(Matrix value, bool deepCopy) {
            return Module1.ConvertMatrixToData(value, deepCopy, "Matrix");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Location> value, bool deepCopy) {
            // Location and the LocatePoints and LocateObjects model identifiers that follow are
            // separate types, each with its own pair of overloads.
            return Module1.ConvertLocationsToData(value, deepCopy, "LocationArray");
        }
        public static global::Garmetra.Data ToGarmetra(Location value, bool deepCopy) {
            return Module1.ConvertLocationToData(value, deepCopy, "Location");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LocatePointsModelId> value, bool deepCopy) {
            // Both LocatePointsModelId helpers are Convert…-named, while the LocateObjectsModelId
            // pair below uses …ToData names. The tags follow the type-name rule either way.
            return Module1.ConvertLocatePointsModelsToData(value, deepCopy, "LocatePointsModelIdArray");
        }
        public static global::Garmetra.Data ToGarmetra(LocatePointsModelId value, bool deepCopy) {
            return Module1.ConvertLocatePointsModelToData(value, deepCopy, "LocatePointsModelId");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LocateObjectsModelId> value, bool deepCopy) {
            return Module1.LocateObjectsModelIdListToData(value, deepCopy, "LocateObjectsModelIdArray");
        }
        public static global::Garmetra.Data ToGarmetra(LocateObjectsModelId value, bool deepCopy) {
            return Module1.LocateObjectsModelIdToData(value, deepCopy, "LocateObjectsModelId");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LocalBlindness> value, bool deepCopy) {
            // LocalBlindness lists get "LocalBlindnessArray", and a single LocalBlindness gets
            // "LocalBlindness".
            return Module1.LocalBlindnessListToData(value, deepCopy, "LocalBlindnessArray");
        }
        public static global::Garmetra.Data ToGarmetra(LocalBlindness value, bool deepCopy) {
            return Module1.LocalBlindnessToData(value, deepCopy, "LocalBlindness");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LineScanCameraModel> value, bool deepCopy) {
            // The LineScanCameraModel and LineScanCameraBasicParams pairs mirror the
            // pinhole-camera pairs above but call their own helpers, not the Serialize… ones.
            return Module1.LineScanCameraModelListToData(value, deepCopy, "LineScanCameraModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(LineScanCameraModel value, bool deepCopy) {
            return Module1.LineScanCameraModelToData(value, deepCopy, "LineScanCameraModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LineScanCameraBasicParams> value, bool deepCopy) {
            return Module1.LineScanCameraBasicParamsListToData(value, deepCopy, "LineScanCameraBasicParamsArray");
        }
        public static global::Garmetra.Data ToGarmetra(LineScanCameraBasicParams value, bool deepCopy) {
            return Module1.LineScanCameraBasicParamsToData(value, deepCopy, "LineScanCameraBasicParams");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LinearFunction> value, bool deepCopy) {
            // A LinearFunction never reaches the QuadraticFunction helpers, because the two pairs
            // are told apart purely by parameter type.
            return Module1.LinearFunctionListToData(value, deepCopy, "LinearFunctionArray");
        }
        public static global::Garmetra.Data ToGarmetra(LinearFunction value, bool deepCopy) {
            return Module1.LinearFunctionToData(value, deepCopy, "LinearFunction");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Line3D> value, bool deepCopy) {
            // Line3D and Line2D each have a pair. A list typed as IList<Line2D> cannot bind to the
            // Line3D overload, because IList<T> is invariant.
            return Module1.Line3DListToData(value, deepCopy, "Line3DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Line3D value, bool deepCopy) {
            return Module1.Line3DToData(value, deepCopy, "Line3D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Line2D> value, bool deepCopy) {
            return Module1.Line2DListToData(value, deepCopy, "Line2DArray");
        }
        public static global::Garmetra.Data ToGarmetra(Line2D value, bool deepCopy) {
            return Module1.Line2DToData(value, deepCopy, "Line2D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LensDistortion> value, bool deepCopy) {
            // LensDistortion follows the standard pairing, with tags "LensDistortionArray" and
            // "LensDistortion".
            return Module1.LensDistortionListToData(value, deepCopy, "LensDistortionArray");
        }
        public static global::Garmetra.Data ToGarmetra(LensDistortion value, bool deepCopy) {
            return Module1.LensDistortionToData(value, deepCopy, "LensDistortion");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<LabeledPoint2D> value, bool deepCopy) {
            // The list helper is named LabeledPoints2DToData, with the plural in the middle. The
            // tag is still the type name plus "Array": "LabeledPoint2DArray".
            return Module1.LabeledPoints2DToData(value, deepCopy, "LabeledPoint2DArray");
        }
        public static global::Garmetra.Data ToGarmetra(LabeledPoint2D value, bool deepCopy) {
            return Module1.LabeledPoint2DToData(value, deepCopy, "LabeledPoint2D");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<KNNModel> value, bool deepCopy) {
            // The helper is spelled with "Knn", but the tag keeps the type's "KNN" casing.
            return Module1.KnnModelsToData(value, deepCopy, "KNNModelArray");
        }
        public static global::Garmetra.Data ToGarmetra(KNNModel value, bool deepCopy) {
            return Module1.KnnModelToData(value, deepCopy, "KNNModel");
        }
        public static global::Garmetra.Data ToGarmetra(System.Collections.Generic.IList<Interval> value, bool deepCopy) {
            // Interval is separate from Range above. Each has its own helper and tag, so the
            // choice between them is made only by the argument's declared type.
            return Module1.IntervalsToData(value, deepCopy, "IntervalArray");
        }
        public static global::Garmetra.Data ToGarmetra(Interval value, bool deepCopy) {
            // The single-item tag is exactly "Interval", matching the type name just as every
            // other single-item overload in this class does.
            return Module1.IntervalToData(value, deepCopy, "Interval");
        }
    }
}
