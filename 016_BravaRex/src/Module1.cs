/*
 * Static helpers that connect the managed BravaRex wrapper types with their native counterparts.
 * Assign helpers zero the first word of a native target and then run a copy routine into it.
 * Release and Delete helpers forward to destroy or delete routines, often casting a typed pointer
 * to a shared base such as NativeAtl.String, a path base or a matrix base. Marshal helpers build
 * managed values from native pointers, or write managed values into storage the caller supplies.
 * The remaining members do small calculations: angle folding, palette classification, pointer
 * slots in memory blocks and pools, spatial map getters that return zero when the map is empty,
 * and a reflection lookup of a collection's count property.
 */
using System;
using selriren;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void ReleaseAnyCameraModel(AnyCameraModel* model)
    {
    }

    /// <summary>
    /// Initializes target before assigning, so the set routine writes into a constructed string
    /// rather than raw memory. Returns target so the call can be used as an expression.
    /// </summary>
    internal static unsafe NativeAtl.String* AssignStringFromSbyte(NativeAtl.String* target, sbyte* str)
    {
        InitializeString(target);
        SetStringFromSbyte(target, str);
        return target;
    }

    /// <summary>
    /// Clears the first 8 bytes of target before copying inFittingMap into it, so the copy routine
    /// does not see leftover contents in that word. The copy call takes the source first and the
    /// destination second. AssignCOMModel, AssignEdgeModel, AssignSvmModel and the other Assign
    /// helpers that take a source model or map follow the same two steps.
    /// </summary>
    [SpecialName]
    internal static unsafe FittingMap* AssignFittingMap(FittingMap* target, FittingMap* inFittingMap)
    {
        *(long*)target = 0L;
        CopyFittingMap(inFittingMap, target);
        return target;
    }

    /// <summary>
    /// Forwards to DestructFittingMap, the partner of AssignFittingMap. The pointer itself is not
    /// passed to delete here.
    /// </summary>
    internal static unsafe void ReleaseFittingMap(FittingMap* map)
    {
        DestructFittingMap(map);
    }

    /// <summary>
    /// Same two steps as AssignStringFromSbyte, for a char string: initialize target, then set its
    /// contents.
    /// </summary>
    internal static unsafe NativeAtl.String* AssignStringFromChars(NativeAtl.String* target, char* str)
    {
        InitializeString(target);
        SetStringFromChars(target, str);
        return target;
    }

    /// <summary>
    /// A NativeString is destroyed through the NativeAtl.String destructor, so both are released
    /// with one routine.
    /// </summary>
    internal static unsafe void ReleaseStringAlias(NativeAtl.NativeString* str)
    {
        DestroyString((NativeAtl.String*)str);
    }

    internal static unsafe void SwapPointRuns(PointRun* first, PointRun* second)
    {
    }

    /// <summary>
    /// Delete helpers hand the pointer to delete, unlike the Release helpers, which forward to a
    /// type-specific destroy routine.
    /// </summary>
    internal static unsafe void DeletePointRun(PointRun* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseObjectHandle(NativeAtl.NativeRecordE* handle)
    {
        DestroyObjectHandle(handle);
    }

    /// <summary>
    /// ClassConfidence is destroyed as a NativeAtl.String. The same cast is used below for the
    /// model id, feature class and label types, so each of those is released through the string
    /// destructor.
    /// </summary>
    internal static unsafe void ReleaseClassConfidence(ClassConfidence* confidence)
    {
        DestroyString((NativeAtl.String*)confidence);
    }

    internal static unsafe void ReleaseClassifyObjectModelId(ClassifyObjectModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    internal static unsafe void DeleteBytes(byte* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseWriterBase(NativeAtl.NativeRecordH* writer)
    {
        DestroyWriterBase(writer);
    }

    /// <summary>
    /// Same zero-then-copy steps as AssignFittingMap; here the source is named rhs.
    /// </summary>
    [SpecialName]
    internal static unsafe COMModel* AssignCOMModel(COMModel* target, COMModel* rhs)
    {
        *(long*)target = 0L;
        CopyCOMModel(rhs, target);
        return target;
    }

    [SpecialName]
    internal static unsafe COMModelFull* AssignCOMModelFull(COMModelFull* target, COMModelFull* rhs)
    {
        *(long*)target = 0L;
        CopyCOMModelFull(rhs, target);
        return target;
    }

    /// <summary>
    /// Rewrites the angle in place so it falls between 0 and 360 degrees, by adding or subtracting
    /// whole turns. The turn count is truncated to int and the sum is formed in double before the
    /// final float cast.
    /// </summary>
    internal static unsafe void NormalizeAngleDegrees(float* ioAngle)
    {
        float angle = *ioAngle;
        if (angle < 0f)
        {
            // Dividing by -360 makes turns positive, so ceil counts enough whole turns to lift the
            // angle to zero or above. For -450, turns is 1.25, ceil gives 2, and 2*360 - 450 =
            // 270. For -360 the result is 0.
            float turns = angle / -360f;
            *ioAngle = (float)((int)(double)ceilf(turns) * 360d + angle);
        }
        else
        {
            // Floor counts whole turns to remove. For 725, turns is about 2.01, floor gives 2, and
            // 725 - 720 = 5. Exactly 360 gives 0.
            float turns = angle / 360f;
            *ioAngle = (float)(angle - (int)(double)floorf(turns) * 360d);
        }
    }

    /// <summary>
    /// Builds a managed BravaRex.Point2D from the native value; the bool argument is not read. The
    /// other Marshal…FromNative helpers have this same shape.
    /// </summary>
    internal static unsafe BravaRex.Point2D MarshalPoint2DFromNative(Point2D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.Point2D(value);
    }

    /// <summary>
    /// Has the managed value write itself into storage the caller supplies and returns that same
    /// pointer. The other Marshal…ToNative helpers have this shape, and some add a null check
    /// first.
    /// </summary>
    internal static unsafe Point2D* MarshalPoint2DToNative(Point2D* target, BravaRex.Point2D value)
    {
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// A Path is destroyed through the path base destructor, as PathFittingField is further down.
    /// </summary>
    internal static unsafe void ReleasePath(Path* path)
    {
        DestroyPathBase((NativeAtl.NativeRecordD*)path);
    }

    internal static unsafe void SwapPoint2Ds(Point2D* first, Point2D* second)
    {
    }

    internal static unsafe void DeletePoint2D(Point2D* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleasePathBase(NativeAtl.NativeRecordD* path)
    {
        DestroyPathBase(path);
    }

    internal static unsafe void ReleaseDetectAnomalies1ModelId(DetectAnomalies1ModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    internal static unsafe void ReleaseDetectAnomalies2ModelId(DetectAnomalies2ModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    internal static unsafe void ReleaseDetectFeaturesModelId(DetectFeaturesModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    [SpecialName]
    internal static unsafe EdgeModel* AssignEdgeModel(EdgeModel* target, EdgeModel* inEdgeModel)
    {
        *(long*)target = 0L;
        CopyEdgeModel(inEdgeModel, target);
        return target;
    }

    [SpecialName]
    internal static unsafe EdgeModel2* AssignEdgeModel2(EdgeModel2* target, EdgeModel2* inEdgeModel)
    {
        *(long*)target = 0L;
        CopyEdgeModel2(inEdgeModel, target);
        return target;
    }

    internal static unsafe BravaRex.FileEnumItem MarshalFileEnumItemFromNative(FileEnumItem* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.FileEnumItem(value);
    }

    internal static unsafe void ReleaseFileEnumBase(NativeAtl.NativeRecordC* item)
    {
        DestroyFileEnumBase(item);
    }

    internal static unsafe void DeleteFileEnumItem(FileEnumItem* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseFeatureClass(FeatureClass* featureClass)
    {
        DestroyString((NativeAtl.String*)featureClass);
    }

    /// <summary>
    /// Creates target as a copy of src. Unlike the Assign helpers, target's first word is not
    /// zeroed first, so the create-copy routine receives it as the caller left it.
    /// </summary>
    [SpecialName]
    internal static unsafe GoldenTemplate2Model* ConstructGoldenTemplate2Model(GoldenTemplate2Model* target, GoldenTemplate2Model* src)
    {
        GoldenTemplate2Model_CreateCopy(src, target);
        return target;
    }

    /// <summary>
    /// Creates the native model only when its first 8 bytes are zero. Calling it on a model that
    /// already exists leaves that model unchanged, so repeated calls create it once.
    /// </summary>
    internal static unsafe void EnsureGoldenTemplate2ModelCreated(GoldenTemplate2Model* model)
    {
        if (0L == *(long*)model)
        {
            GoldenTemplate2Model_Create(model);
        }
    }

    /// <summary>
    /// Creates a fresh native model in target without looking at its current contents.
    /// EnsureGoldenTemplate2ModelCreated is the variant that skips creation when the first word is
    /// already set.
    /// </summary>
    internal static unsafe GoldenTemplate2Model* ConstructGoldenTemplate2Model(GoldenTemplate2Model* target)
    {
        GoldenTemplate2Model_Create(target);
        return target;
    }

    internal static unsafe void SwapFloats(float* first, float* second)
    {
    }

    internal static unsafe void DeleteFloats(float* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseValueBuffer(NativeAtl.NativeRecordG2* buffer)
    {
        DestroyValueBuffer(buffer);
    }

    [SpecialName]
    internal static unsafe GrayModel* AssignGrayModel(GrayModel* target, GrayModel* inGrayModel)
    {
        *(long*)target = 0L;
        CopyGrayModel(inGrayModel, target);
        return target;
    }

    /// <summary>
    /// A Heatmap is destroyed as an Image through DestroyImage.
    /// </summary>
    internal static unsafe void ReleaseHeatmap(Heatmap* heatmap)
    {
        DestroyImage((Image*)heatmap);
    }

    /// <summary>
    /// Writes a 64-bit native reference for an optional managed region into target. A null wrapper,
    /// or one without a value, stores 0. A wrapper whose exact runtime type is NullableRegion
    /// already holds a native nullable, so its first word is copied across directly. Any other
    /// wrapper that has a value stores the pointer from the region's GetNativeRef.
    /// </summary>
    internal static unsafe NativeAtl.NativeNullable* AssignNullableRegion(NativeAtl.NativeNullable* target, BravaRex.NullableRef<BravaRex.Region> value)
    {
        if (value == null || !value.HasValue)
        {
            *(long*)target = 0L;
            return target;
        }
        // The check compares exact types, so a subclass of NullableRegion takes the general path
        // through Value instead of the direct copy.
        if (value.GetType() == typeof(BravaRex.NullableRegion))
        {
            NativeAtl.NativeNullable* source = ((object)value as BravaRex.NullableRegion).NativeNullable;
            *(long*)target = *(long*)source;
            return target;
        }
        BravaRex.Region region = value.Value;
        // Here HasValue was true, so a null Value is rejected with an exception instead of being
        // stored as 0.
        if (region == null)
        {
            throw new ArgumentNullException("value");
        }
        *(long*)target = (long)region.GetNativeRef();
        return target;
    }

    /// <summary>
    /// Returns the native pointer behind a managed Region and rejects null with
    /// ArgumentNullException. The GetNative… helpers further down follow the same two steps.
    /// </summary>
    internal static unsafe Region* GetNativeRegion(BravaRex.Region value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// A Histogram is destroyed through the histogram base destructor.
    /// </summary>
    internal static unsafe void ReleaseHistogram(Histogram* histogram)
    {
        DestroyHistogramBase((NativeAtl.NativeRecordF*)histogram);
    }

    internal static unsafe void SwapDoubles(double* first, double* second)
    {
    }

    internal static unsafe void DeleteDoubles(double* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseHistogramBase(NativeAtl.NativeRecordF* histogram)
    {
        DestroyHistogramBase(histogram);
    }

    [SpecialName]
    internal static unsafe KNNModel* AssignKNNModel(KNNModel* target, KNNModel* inKNNModel)
    {
        *(long*)target = 0L;
        CopyKNNModel(inKNNModel, target);
        return target;
    }

    internal static unsafe void DeleteString(NativeAtl.String* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseArrayBase(NativeAtl.NativeRecordB2* array)
    {
        DestroyArrayBase(array);
    }

    /// <summary>
    /// Text base records are released with the string destructor.
    /// </summary>
    internal static unsafe void ReleaseTextBase(NativeAtl.NativeRecord* text)
    {
        DestroyString((NativeAtl.String*)text);
    }

    /// <summary>
    /// Gives the direction of (x, y) in degrees folded into 0 to 180, so a vector and its opposite
    /// get the same angle. atan2 yields -180 to 180, and negative results gain 180. y=-1, x=-1
    /// gives -135 and then 45, the same as y=1, x=1. y=0, x=-1 stays 180.
    /// </summary>
    internal static float ComputeAngleDegrees180(float y, float x)
    {
        // The constant is pi at float precision, widened to double for the conversion to degrees.
        float angle = (float)(atan2f(y, x) * 180d / 3.1415927410125732d);
        float result;
        if (angle < 0f)
        {
            result = (float)(angle + 180d);
        }
        else
        {
            result = angle;
        }
        return result;
    }

    internal static unsafe void ReleaseLocateObjectsModelId(LocateObjectsModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    internal static unsafe void ReleaseLocatePointsModelId(LocatePointsModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    /// <summary>
    /// Matrix, MatrixAlias and the matrix base are all released through DestroyMatrixBase.
    /// </summary>
    internal static unsafe void ReleaseMatrix(Matrix* matrix)
    {
        DestroyMatrixBase((NativeAtl.NativeRecordA2*)matrix);
    }

    internal static unsafe void ReleaseMatrixBase(NativeAtl.NativeRecordA2* matrix)
    {
        DestroyMatrixBase(matrix);
    }

    [SpecialName]
    internal static unsafe MlpModel* AssignMlpModel(MlpModel* target, MlpModel* inMlpModel)
    {
        *(long*)target = 0L;
        CopyMlpModel(inMlpModel, target);
        return target;
    }

    [SpecialName]
    internal static unsafe OcrMlpModel* AssignOcrMlpModel(OcrMlpModel* target, OcrMlpModel* inOcrMlpModel)
    {
        *(long*)target = 0L;
        CopyOcrMlpModel(inOcrMlpModel, target);
        return target;
    }

    internal static unsafe OcrModelType.Type GetOcrModelKind(OcrModel* model)
    {
        return GetOcrModelType(model);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsOcrModelTrained(OcrModel* model)
    {
        return GetOcrModelIsTrained(model);
    }

    [SpecialName]
    internal static unsafe OcrModel* AssignOcrModel(OcrModel* target, OcrModel* inOcrModel)
    {
        *(long*)target = 0L;
        CopyOcrModel(inOcrModel, target);
        return target;
    }

    [SpecialName]
    internal static unsafe OcrSvmModel* AssignOcrSvmModel(OcrSvmModel* target, OcrSvmModel* inOcrSvmModel)
    {
        *(long*)target = 0L;
        CopyOcrSvmModel(inOcrSvmModel, target);
        return target;
    }

    [SpecialName]
    internal static unsafe OrganicModel* AssignOrganicModel(OrganicModel* target, OrganicModel* rhs)
    {
        *(long*)target = 0L;
        CopyOrganicModel(rhs, target);
        return target;
    }

    /// <summary>
    /// PathFittingField is released through the path base destructor, the same as Path.
    /// </summary>
    internal static unsafe void ReleasePathFittingField(PathFittingField* field)
    {
        DestroyPathBase((NativeAtl.NativeRecordD*)field);
    }

    [SpecialName]
    internal static unsafe PixelLut* AssignPixelLut(PixelLut* target, PixelLut* rhs)
    {
        *(long*)target = 0L;
        CopyPixelLut(rhs, target);
        return target;
    }

    internal static unsafe ImageValueCoordinateTransform* GetNativeImageValueTransform(BravaRex.ImageValueCoordinateTransform value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.ImageLocationCoordinateTransform MarshalImageLocationTransformFromNative(ImageLocationCoordinateTransform* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.ImageLocationCoordinateTransform(value);
    }

    internal static unsafe ImageLocationCoordinateTransform* MarshalImageLocationTransformToNative(ImageLocationCoordinateTransform* target, BravaRex.ImageLocationCoordinateTransform value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe void ReleaseReadCharactersModelId(ReadCharactersModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    [SpecialName]
    internal static unsafe SpatialMap* AssignSpatialMap(SpatialMap* target, SpatialMap* inSpatialMap)
    {
        *(long*)target = 0L;
        CopySpatialMap(inSpatialMap, target);
        return target;
    }

    /// <summary>
    /// Forwards to DestructSpatialMap, the partner of AssignSpatialMap above.
    /// </summary>
    internal static unsafe void ReleaseSpatialMap(SpatialMap* map)
    {
        DestructSpatialMap(map);
    }

    internal static unsafe AnyCameraModel* GetNativeCameraModel(BravaRex.AnyCameraModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe Matrix* GetNativeMatrix(BravaRex.Matrix value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Has no body, so releasing an EmptyHandle has no effect.
    /// </summary>
    internal static unsafe void ReleaseEmptyHandle(NativeAtl.EmptyHandle* handle)
    {
    }

    internal static unsafe void ReleaseMatrixAlias(NativeAtl.MatrixAlias* matrix)
    {
        DestroyMatrixBase((NativeAtl.NativeRecordA2*)matrix);
    }

    [SpecialName]
    internal static unsafe ScanMap* AssignScanMap(ScanMap* target, ScanMap* inScanMap)
    {
        *(long*)target = 0L;
        CopyScanMap(inScanMap, target);
        return target;
    }

    /// <summary>
    /// Full-circle direction of (x, y) in degrees, from 0 to 360, so unlike ComputeAngleDegrees180
    /// opposite vectors stay apart. Negative results gain 360: y=-1, x=0 gives -90 and then 270;
    /// y=-1, x=-1 gives -135 and then 225.
    /// </summary>
    internal static float ComputeAngleDegrees360(float y, float x)
    {
        float angle = (float)(atan2f(y, x) * 180d / 3.1415927410125732d);
        float result;
        if (angle < 0f)
        {
            result = (float)(angle + 360d);
        }
        else
        {
            result = angle;
        }
        return result;
    }

    internal static unsafe void ReleaseSegmentInstancesModelId(SegmentInstancesModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    /// <summary>
    /// Treats the first int of the shape as its kind tag. Only when the tag differs is the old
    /// content cleared and the shape reinitialized for newTag. A matching tag leaves the current
    /// content untouched, so repeated calls with the same kind keep existing data.
    /// </summary>
    internal static unsafe void SetShapeRegionKind(ShapeRegion* shape, ShapeRegionType.Type newTag)
    {
        if (*(int*)shape != (int)newTag)
        {
            // Clearing runs first, while the shape still carries its old tag.
            ClearShapeRegion(shape);
            InitializeShapeRegion(shape, newTag);
        }
    }

    internal static unsafe void ReleaseStringLabel(StringLabel* label)
    {
        DestroyString((NativeAtl.String*)label);
    }

    [SpecialName]
    internal static unsafe SvmModel* AssignSvmModel(SvmModel* target, SvmModel* inSvmModel)
    {
        *(long*)target = 0L;
        CopySvmModel(inSvmModel, target);
        return target;
    }

    internal static unsafe void DeleteInts(int* ptr)
    {
        delete(ptr);
    }

    internal static unsafe void ReleaseItemBase(NativeAtl.NativeArrayItem* item)
    {
        DestroyItemBase(item);
    }

    [SpecialName]
    internal static unsafe TexemModel* AssignTexemModel(TexemModel* target, TexemModel* rhs)
    {
        *(long*)target = 0L;
        CopyTexemModel(rhs, target);
        return target;
    }

    internal static unsafe BravaRex.Size MarshalSizeFromNative(Size* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.Size(value);
    }

    internal static unsafe Size* MarshalSizeToNative(Size* target, BravaRex.Size value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe void ReleaseWeaverModelId(WeaverModelId* modelId)
    {
        DestroyString((NativeAtl.String*)modelId);
    }

    /// <summary>
    /// Sorts a System.Drawing palette into three codes. It returns 4 if any entry has an alpha
    /// other than 255, 3 if all entries are opaque but some entry has unequal R, G and B, and 1 if
    /// every entry is an opaque gray. An empty palette returns 1. Alpha wins over color: entries
    /// (255,10,10,10) and (128,0,0,0) give 4.
    /// </summary>
    internal static int ClassifyPaletteKind(System.Drawing.Imaging.ColorPalette palette)
    {
        bool hasAlpha = false;
        bool isGray = true;
        for (int index = 0; index < palette.Entries.Length; index++)
        {
            System.Drawing.Color entry = palette.Entries[index];
            hasAlpha |= entry.A != 255;
            isGray &= entry.R == entry.G && entry.G == entry.B;
            // Once both an alpha entry and a colored entry have been seen, the result is fixed at
            // 4, so the scan stops early.
            if (hasAlpha && !isGray)
            {
                break;
            }
        }
        if (hasAlpha)
        {
            return 4;
        }
        if (!isGray)
        {
            return 3;
        }
        return 1;
    }

    /// <summary>
    /// Takes the pointer held in the first word of the block and nulls that word, so the block no
    /// longer refers to the data after the call.
    /// </summary>
    internal static unsafe byte* DetachBytePtr(std.MemoryBlock* block)
    {
        byte* data = *(byte**)block;
        *(byte**)block = null;
        return data;
    }

    /// <summary>
    /// Reads the same first-word pointer without changing the block.
    /// </summary>
    internal static unsafe byte* GetBytePtr(std.MemoryBlock* block)
    {
        return *(byte**)block;
    }

    /// <summary>
    /// The uint counterpart of DetachBytePtr for a pool: returns the stored pointer and clears it
    /// in the pool.
    /// </summary>
    internal static unsafe uint* DetachUIntPtr(std.MemoryPool* pool)
    {
        uint* data = *(uint**)pool;
        *(uint**)pool = null;
        return data;
    }

    internal static unsafe uint* GetUIntPtr(std.MemoryPool* pool)
    {
        return *(uint**)pool;
    }

    /// <summary>
    /// The offset counts uint elements, not bytes: _Idx 3 gives the stored pointer plus 12 bytes.
    /// The index is not compared with any size.
    /// </summary>
    internal static unsafe uint* GetUIntPtrAt(std.MemoryPool* pool, ulong _Idx)
    {
        return *(uint**)pool + _Idx;
    }

    /// <summary>
    /// Overwrites the stored pointer without freeing the earlier one, and returns pool so calls can
    /// be chained.
    /// </summary>
    internal static unsafe std.MemoryPool* AssignUIntPtr(std.MemoryPool* pool, uint* _Ptr)
    {
        *(uint**)pool = _Ptr;
        return pool;
    }

    /// <summary>
    /// Nulls the stored pointer without freeing it, unlike ReplaceBytePtr.
    /// </summary>
    internal static unsafe std.MemoryBlock* ResetBytePtr(std.MemoryBlock* block)
    {
        *(byte**)block = null;
        return block;
    }

    /// <summary>
    /// Stores the new pointer first and then frees the one it replaced with FreeMemory. A null
    /// previous pointer is skipped, so an empty block can take its first pointer here.
    /// </summary>
    internal static unsafe void ReplaceBytePtr(std.MemoryBlock* block, byte* _Ptr)
    {
        byte* previous = *(byte**)block;
        *(byte**)block = _Ptr;
        if (previous != null)
        {
            FreeMemory(previous);
        }
    }

    /// <summary>
    /// Returns 0 for an empty map instead of calling the native width getter. The other
    /// GetSpatialMap…OrZero helpers do the same for their values.
    /// </summary>
    internal static unsafe int GetSpatialMapWidthOrZero(SpatialMap* map)
    {
        return IsSpatialMapEmpty(map) ? 0 : GetSpatialMapWidth(map);
    }

    internal static unsafe int GetSpatialMapImageWidthOrZero(SpatialMap* map)
    {
        return IsSpatialMapEmpty(map) ? 0 : GetSpatialMapImageWidth(map);
    }

    /// <summary>
    /// For an empty map this returns the default enum value, which is the member with numeric value
    /// 0.
    /// </summary>
    internal static unsafe PlainType.Type GetSpatialMapImageTypeOrZero(SpatialMap* map)
    {
        if (IsSpatialMapEmpty(map))
        {
            return default(PlainType.Type);
        }
        return GetSpatialMapImageType(map);
    }

    internal static unsafe int GetSpatialMapImagePitchOrZero(SpatialMap* map)
    {
        return IsSpatialMapEmpty(map) ? 0 : GetSpatialMapImagePitch(map);
    }

    internal static unsafe int GetSpatialMapImageHeightOrZero(SpatialMap* map)
    {
        return IsSpatialMapEmpty(map) ? 0 : GetSpatialMapImageHeight(map);
    }

    internal static unsafe int GetSpatialMapImageDepthOrZero(SpatialMap* map)
    {
        return IsSpatialMapEmpty(map) ? 0 : GetSpatialMapImageDepth(map);
    }

    /// <summary>
    /// A map counts as empty when its first 8 bytes are zero, meaning no native map is attached, or
    /// when the native test reports empty. Because of the || order, TestSpatialMapEmpty is called
    /// only when the first word is non-zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSpatialMapEmpty(SpatialMap* map)
    {
        return *(long*)map == 0L || TestSpatialMapEmpty(map);
    }

    internal static unsafe int GetSpatialMapHeightOrZero(SpatialMap* map)
    {
        return IsSpatialMapEmpty(map) ? 0 : GetSpatialMapHeight(map);
    }

    /// <summary>
    /// Reads the first int of the native format as its value.
    /// </summary>
    internal static unsafe int GetImageFormatValue(ImageFormat* format)
    {
        return *(int*)format;
    }

    /// <summary>
    /// BinaryWriter is released through the writer base destructor, as ReleaseWriterBase does.
    /// </summary>
    internal static unsafe void ReleaseBinaryWriter(NativeAtl.BinaryWriter* writer)
    {
        DestroyWriterBase((NativeAtl.NativeRecordH*)writer);
    }

    /// <summary>
    /// Finds the public instance int property that gives an element count: Length for arrays,
    /// otherwise Count. When the type implements a generic ICollection&lt;T&gt;, Count is looked up
    /// on that interface, which finds it even when it is implemented explicitly; List&lt;int&gt;
    /// yields ICollection&lt;int&gt;.Count. GetProperty returns null when no such property exists.
    /// </summary>
    internal static System.Reflection.PropertyInfo GetCollectionCountProperty(Type type)
    {
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
        if (type.IsArray)
        {
            // Only a parameterless Length of type int matches, so indexers and other overloads are
            // excluded.
            return type.GetProperty("Length", flags, null, typeof(int), Type.EmptyTypes, null);
        }
        // The lookup is by generic name, so the interface matches whatever its element type. If a
        // type implements ICollection<T> for more than one T, GetInterface throws
        // AmbiguousMatchException.
        Type collectionInterface = type.GetInterface("ICollection`1");
        if (collectionInterface != null)
        {
            type = collectionInterface;
        }
        // For a type without ICollection<T>, such as a non-generic collection, Count is looked up
        // on the type itself.
        return type.GetProperty("Count", flags, null, typeof(int), Type.EmptyTypes, null);
    }

    internal static unsafe BravaRex.WeaverModelId MarshalWeaverModelIdFromNative(WeaverModelId* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.WeaverModelId(value);
    }

    internal static unsafe BravaRex.Vector3D MarshalVector3DFromNative(Vector3D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.Vector3D(value);
    }

    internal static unsafe Vector3D* MarshalVector3DToNative(Vector3D* target, BravaRex.Vector3D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Vector2D MarshalVector2DFromNative(Vector2D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.Vector2D(value);
    }

    internal static unsafe Vector2D* MarshalVector2DToNative(Vector2D* target, BravaRex.Vector2D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.ValueLimits_f64 MarshalValueLimitsF64FromNative(ValueLimits_f64* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.ValueLimits_f64(value);
    }

    internal static unsafe ValueLimits_f64* MarshalValueLimitsF64ToNative(ValueLimits_f64* target, BravaRex.ValueLimits_f64 value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.ValueLimits MarshalValueLimitsFromNative(ValueLimits* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.ValueLimits(value);
    }

    internal static unsafe ValueLimits* MarshalValueLimitsToNative(ValueLimits* target, BravaRex.ValueLimits value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe TextThresholdingMethod* GetNativeTextThresholdingMethod(BravaRex.TextThresholdingMethod value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe TextSegmentationMethod* GetNativeTextSegmentationMethod(BravaRex.TextSegmentationMethod value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe TextSegmentation* GetNativeTextSegmentation(BravaRex.TextSegmentation value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe TexemModel* GetNativeTexemModel(BravaRex.TexemModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe TensorFormat* GetNativeTensorFormat(BravaRex.TensorFormat value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe Tensor* GetNativeTensor(BravaRex.Tensor value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe TelecentricCameraModel* GetNativeTelecentricCameraModel(BravaRex.TelecentricCameraModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.TelecentricCameraBasicParams MarshalTelecentricBasicParamsFromNative(TelecentricCameraBasicParams* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.TelecentricCameraBasicParams(value);
    }

    /// <summary>
    /// A null value is rejected before anything is written to target.
    /// </summary>
    internal static unsafe TelecentricCameraBasicParams* MarshalTelecentricBasicParamsToNative(TelecentricCameraBasicParams* target, BravaRex.TelecentricCameraBasicParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe SvmModel* GetNativeSvmModel(BravaRex.SvmModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.SurfaceStripe1D MarshalSurfaceStripe1DFromNative(SurfaceStripe1D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceStripe1D(value);
    }

    /// <summary>
    /// Same null check as MarshalTelecentricBasicParamsToNative before the value writes itself into
    /// target.
    /// </summary>
    internal static unsafe SurfaceStripe1D* MarshalSurfaceStripe1DToNative(SurfaceStripe1D* target, BravaRex.SurfaceStripe1D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.SurfaceRidge1D MarshalSurfaceRidge1DFromNative(SurfaceRidge1D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceRidge1D(value);
    }

    internal static unsafe SurfaceRidge1D* MarshalSurfaceRidge1DToNative(SurfaceRidge1D* target, BravaRex.SurfaceRidge1D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.SurfaceLocalExtremaVerification MarshalSurfaceLocalExtremaVerificationFromNative(SurfaceLocalExtremaVerification* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceLocalExtremaVerification(value);
    }

    internal static unsafe SurfaceLocalExtremaVerification* MarshalSurfaceLocalExtremaVerificationToNative(SurfaceLocalExtremaVerification* target, BravaRex.SurfaceLocalExtremaVerification value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.SurfaceFormat MarshalSurfaceFormatFromNative(SurfaceFormat* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceFormat(value);
    }

    internal static unsafe SurfaceFormat* MarshalSurfaceFormatToNative(SurfaceFormat* target, BravaRex.SurfaceFormat value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.SurfaceExtremum MarshalSurfaceExtremumFromNative(SurfaceExtremum* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceExtremum(value);
    }

    internal static unsafe SurfaceExtremum* MarshalSurfaceExtremumToNative(SurfaceExtremum* target, BravaRex.SurfaceExtremum value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.SurfaceEdge1D MarshalSurfaceEdge1DFromNative(SurfaceEdge1D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceEdge1D(value);
    }

    internal static unsafe SurfaceEdge1D* MarshalSurfaceEdge1DToNative(SurfaceEdge1D* target, BravaRex.SurfaceEdge1D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.SurfaceCoordinatesFormat MarshalSurfaceCoordinatesFormatFromNative(SurfaceCoordinatesFormat* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.SurfaceCoordinatesFormat(value);
    }

    internal static unsafe SurfaceCoordinatesFormat* MarshalSurfaceCoordinatesFormatToNative(SurfaceCoordinatesFormat* target, BravaRex.SurfaceCoordinatesFormat value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe Surface* GetNativeSurface(BravaRex.Surface value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.StripeScanParams3D MarshalStripeScanParams3DFromNative(StripeScanParams3D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.StripeScanParams3D(value);
    }

    /// <summary>
    /// Rejects null before marshalling, like the other parameter and stripe helpers around it.
    /// </summary>
    internal static unsafe StripeScanParams3D* MarshalStripeScanParams3DToNative(StripeScanParams3D* target, BravaRex.StripeScanParams3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.StripeScanParams MarshalStripeScanParamsFromNative(StripeScanParams* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.StripeScanParams(value);
    }

    internal static unsafe StripeScanParams* MarshalStripeScanParamsToNative(StripeScanParams* target, BravaRex.StripeScanParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Stripe1D MarshalStripe1DFromNative(Stripe1D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.Stripe1D(value);
    }

    internal static unsafe Stripe1D* MarshalStripe1DToNative(Stripe1D* target, BravaRex.Stripe1D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// Wraps a native StringLabel in the managed type; the bool argument is not read.
    /// </summary>
    internal static unsafe BravaRex.StringLabel MarshalStringLabelFromNative(StringLabel* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.StringLabel(value);
    }

    internal static unsafe BravaRex.Sphere3D MarshalSphere3DFromNative(Sphere3D* value, [MarshalAs(UnmanagedType.U1)] bool unused)
    {
        return new BravaRex.Sphere3D(value);
    }

    /// <summary>
    /// Writes the managed sphere into storage the caller provides and returns the same pointer.
    /// </summary>
    internal static unsafe Sphere3D* MarshalSphere3DToNative(Sphere3D* target, BravaRex.Sphere3D value)
    {
        value.Marshal(target);
        return target;
    }
}
