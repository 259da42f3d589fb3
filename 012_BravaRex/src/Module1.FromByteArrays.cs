using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// The byte-array forms of the Garmetra conversions the Convert classes call. The bytes are what
// the matching ...ToBytes wrote (the model type's binary encoding), so they are read straight
// from a reader over the array with the same reader the Garmetra.Data form uses.
internal partial class Module1
{
    internal static unsafe void FillRegionProcessingParamsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.RegionProcessingParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRegionProcessingParamsList(reader, value);
    }

    internal static unsafe BravaRex.Ridge1D DataToRidge1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRidge1D(reader);
    }

    internal static unsafe void FillRidge1DsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Ridge1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRidge1DList(reader, value);
    }

    internal static unsafe BravaRex.RidgeScanParams ConvertDataToRidgeScanParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRidgeScanParams(reader);
    }

    internal static unsafe void FillRidgeScanParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.RidgeScanParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRidgeScanParamsList(reader, value);
    }

    internal static unsafe BravaRex.RidgeScanParams3D ConvertDataToRidgeScanParams3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRidgeScanParams3D(reader);
    }

    internal static unsafe void FillRidgeScanParams3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.RidgeScanParams3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRidgeScanParams3DList(reader, value);
    }

    internal static unsafe BravaRex.Ring2D ConvertDataToRing2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRing2D(reader);
    }

    internal static unsafe void FillRing2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Ring2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRing2DList(reader, value);
    }

    internal static unsafe BravaRex.SamplingParams ConvertDataToSamplingParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSamplingParams(reader);
    }

    internal static unsafe void FillSamplingParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SamplingParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSamplingParamsList(reader, value);
    }

    internal static unsafe BravaRex.Segment2D DeserializeGarmetraSegment2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSegment2D(reader);
    }

    internal static unsafe void ReadBinaryIListOfSegment2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Segment2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSegment2DList(reader, value);
    }

    internal static unsafe BravaRex.Segment3D DeserializeGarmetraSegment3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSegment3D(reader);
    }

    internal static unsafe void ReadBinaryIListOfSegment3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Segment3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSegment3DList(reader, value);
    }

    internal static unsafe BravaRex.SegmentFittingField DeserializeGarmetraSegmentFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSegmentFittingField(reader);
    }

    internal static unsafe void ReadBinaryIListOfSegmentFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SegmentFittingField> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSegmentFittingFieldList(reader, value);
    }

    internal static unsafe void FillRectificationTransformListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.RectificationTransform> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRectificationTransformList(reader, value);
    }

    internal static unsafe BravaRex.SegmentInstancesModelId DeserializeGarmetraSegmentInstancesModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSegmentInstancesModelId(reader);
    }

    internal static unsafe void FillSegmentInstancesModelIds(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SegmentInstancesModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSegmentInstancesModelIdList(reader, value);
    }

    internal static unsafe BravaRex.SegmentScanField DataToSegmentScanField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSegmentScanField(reader);
    }

    internal static unsafe void FillSegmentScanFields(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SegmentScanField> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSegmentScanFieldList(reader, value);
    }

    internal static unsafe void FillRegionsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Region> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRegionList(reader, value);
    }

    internal static unsafe BravaRex.RegionProcessingParams DataToRegionProcessingParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRegionProcessingParams(reader);
    }

    internal static unsafe BravaRex.Histogram ReadHistogramFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadHistogram(reader);
    }

    internal static unsafe void CopyDataIntoHistograms(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Histogram> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadHistogramList(reader, value);
    }

    internal static unsafe BravaRex.HistogramExtremum ReadHistogramExtremumFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadHistogramExtremum(reader);
    }

    internal static unsafe void CopyDataIntoHistogramExtrema(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.HistogramExtremum> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadHistogramExtremumList(reader, value);
    }

    internal static unsafe BravaRex.HoughCircle DeserializeHoughCircle(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadHoughCircle(reader);
    }

    internal static unsafe void DeserializeHoughCircles(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.HoughCircle> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadHoughCircleList(reader, value);
    }

    internal static unsafe void DeserializeImages(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Image> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadImageList(reader, value);
    }

    internal static unsafe BravaRex.ImageFormat DeserializeImageFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadImageFormat(reader);
    }

    internal static unsafe void DeserializeImageFormats(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ImageFormat> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadImageFormatList(reader, value);
    }

    internal static unsafe BravaRex.ImageLocalExtremaVerification DeserializeImageLocalExtremaVerification(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadImageLocalExtremaVerification(reader);
    }

    internal static unsafe void DeserializeImageLocalExtremaVerifications(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ImageLocalExtremaVerification> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadImageLocalExtremaVerificationList(reader, value);
    }

    internal static unsafe BravaRex.ImageLocationCoordinateTransform CopyDataToCoordinateTransform(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadImageLocationCoordinateTransform(reader);
    }

    internal static unsafe void CopyDataToCoordinateTransformList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ImageLocationCoordinateTransform> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadImageLocationCoordinateTransformList(reader, value);
    }

    internal static unsafe BravaRex.ImageValueCoordinateTransform CopyDataToValueCoordinateTransform(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadImageValueCoordinateTransform(reader);
    }

    internal static unsafe void CopyDataIntoHashes(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Hash> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadHashList(reader, value);
    }

    internal static unsafe void CopyDataToValueCoordinateTransformList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ImageValueCoordinateTransform> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadImageValueCoordinateTransformList(reader, value);
    }

    internal static unsafe BravaRex.IntensityThresholdParams CopyDataToIntensityThresholdParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadIntensityThresholdParams(reader);
    }

    internal static unsafe void CopyDataToIntensityThresholdParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.IntensityThresholdParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadIntensityThresholdParamsList(reader, value);
    }

    internal static unsafe BravaRex.Interval ConvertDataToInterval(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadInterval(reader);
    }

    internal static unsafe void ConvertDataToIntervals(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Interval> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadIntervals(reader, value);
    }

    internal static unsafe BravaRex.KNNModel ConvertDataToKnnModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadKNNModel(reader);
    }

    internal static unsafe void ConvertDataToKnnModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.KNNModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadKnnModels(reader, value);
    }

    internal static unsafe BravaRex.Heatmap ReadHeatmapFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadHeatmap(reader);
    }

    internal static unsafe void CopyDataIntoHeatmaps(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Heatmap> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadHeatmapList(reader, value);
    }

    internal static unsafe void ConvertDataToLensDistortions(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LensDistortion> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLensDistortions(reader, value);
    }

    internal static unsafe BravaRex.Line2D DataToLine2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLine2D(reader);
    }

    internal static unsafe void DataToLine2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Line2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLine2Ds(reader, value);
    }

    internal static unsafe BravaRex.Line3D DataToLine3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLine3D(reader);
    }

    internal static unsafe void DataToLine3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Line3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLine3Ds(reader, value);
    }

    internal static unsafe BravaRex.LinearFunction DataToLinearFunction(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLinearFunction(reader);
    }

    internal static unsafe void DataToLinearFunctionList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LinearFunction> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLinearFunctions(reader, value);
    }

    internal static unsafe BravaRex.LineScanCameraBasicParams DataToLineScanCameraParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLineScanCameraBasicParams(reader);
    }

    internal static unsafe void LineScanCameraBasicParamsListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LineScanCameraBasicParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLineScanCameraBasicParamsList(reader, value);
    }

    internal static unsafe BravaRex.LineScanCameraModel LineScanCameraModelFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLineScanCameraModel(reader);
    }

    internal static unsafe void LineScanCameraModelListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LineScanCameraModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLineScanCameraModels(reader, value);
    }

    internal static unsafe BravaRex.LabeledPoint2D ConvertDataToLabeledPoint2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLabeledPoint2D(reader);
    }

    internal static unsafe BravaRex.LocalBlindness LocalBlindnessFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLocalBlindness(reader);
    }

    internal static unsafe void LocalBlindnessListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LocalBlindness> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLocalBlindnesses(reader, value);
    }

    internal static unsafe BravaRex.LocateObjectsModelId LocateObjectsModelIdFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLocateObjectsModelId(reader);
    }

    internal static unsafe void LocateObjectsModelIdListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LocateObjectsModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLocateObjectsModelIds(reader, value);
    }

    internal static unsafe BravaRex.LocatePointsModelId DeserializeLocatePointsModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLocatePointsModelId(reader);
    }

    internal static unsafe void DeserializeLocatePointsModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LocatePointsModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLocatePointsModelIds(reader, value);
    }

    internal static unsafe BravaRex.Location DeserializeLocation(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLocation(reader);
    }

    internal static unsafe void DeserializeLocations(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Location> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLocations(reader, value);
    }

    internal static unsafe BravaRex.Matrix DeserializeMatrix(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadMatrix(reader);
    }

    internal static unsafe void DeserializeMatrices(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Matrix> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadMatrices(reader, value);
    }

    internal static unsafe void ConvertDataToLabeledPoints2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.LabeledPoint2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadLabeledPoint2Ds(reader, value);
    }

    internal static unsafe BravaRex.LensDistortion ConvertDataToLensDistortion(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadLensDistortion(reader);
    }

    internal static unsafe void ReadDataIntoObject2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Object2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadObject2DList(reader, value);
    }

    internal static unsafe BravaRex.OcrCandidate ConvertDataToOcrCandidate(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOcrCandidate(reader);
    }

    internal static unsafe void ReadDataIntoOcrCandidateList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrCandidate> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOcrCandidates(reader, value);
    }

    internal static unsafe BravaRex.OcrDeployHint ConvertDataToOcrDeployHint(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOcrDeployHint(reader);
    }

    internal static unsafe void ReadDataIntoOcrDeployHintList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrDeployHint> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOcrDeployHints(reader, value);
    }

    internal static unsafe BravaRex.OcrMlpModel ConvertDataToMlpModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOcrMlpModel(reader);
    }

    internal static unsafe BravaRex.MlpModel DeserializeMlpModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadMlpModel(reader);
    }

    internal static unsafe void FillMlpModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrMlpModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOcrMlpModels(reader, value);
    }

    internal static unsafe BravaRex.OcrModel ConvertDataToOcrModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOcrModel(reader);
    }

    internal static unsafe void FillOcrModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOcrModels(reader, value);
    }

    internal static unsafe BravaRex.OcrResult ConvertDataToOcrResult(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOcrResult(reader);
    }

    internal static unsafe void FillOcrResults(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrResult> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOcrResults(reader, value);
    }

    internal static unsafe BravaRex.OcrSvmModel ConvertDataToOcrSvmModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOcrSvmModel(reader);
    }

    internal static unsafe void FillOcrSvmModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrSvmModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOcrSvmModelList(reader, value);
    }

    internal static unsafe BravaRex.OrganicModel DeserializeOrganicModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOrganicModel(reader);
    }

    internal static unsafe void FillOrganicModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OrganicModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOrganicModelList(reader, value);
    }

    internal static unsafe BravaRex.OutputSurfaceFormat DeserializeOutputSurfaceFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadOutputSurfaceFormat(reader);
    }

    internal static unsafe void FillOutputSurfaceFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OutputSurfaceFormat> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadOutputSurfaceFormatList(reader, value);
    }

    internal static unsafe BravaRex.Path DeserializePath(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPath(reader);
    }

    internal static unsafe void FillPathList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Path> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPathList(reader, value);
    }

    internal static unsafe BravaRex.PathFittingField DeserializePathFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPathFittingField(reader);
    }

    internal static unsafe void DeserializeMlpModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.MlpModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadMlpModels(reader, value);
    }

    internal static unsafe BravaRex.Object2D ConvertDataToObject2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadObject2D(reader);
    }

    internal static unsafe BravaRex.PDF417DetectionParams DeserializeDetectionParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPDF417DetectionParams(reader);
    }

    internal static unsafe void PopulateDetectionParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PDF417DetectionParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPDF417DetectionParamsList(reader, value);
    }

    internal static unsafe BravaRex.PinholeCameraBasicParams DeserializeBasicCameraParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPinholeCameraBasicParams(reader);
    }

    internal static unsafe void PopulateBasicCameraParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PinholeCameraBasicParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPinholeCameraBasicParamsList(reader, value);
    }

    internal static unsafe BravaRex.PinholeCameraModel DeserializePinholeCameraModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPinholeCameraModel(reader);
    }

    internal static unsafe void PopulatePinholeCameraModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PinholeCameraModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPinholeCameraModelList(reader, value);
    }

    internal static unsafe BravaRex.Pixel DeserializePixel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPixel(reader);
    }

    internal static unsafe void PopulatePixelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Pixel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPixelList(reader, value);
    }

    internal static unsafe BravaRex.Plane3D ConvertDataToPlane3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPlane3D(reader);
    }

    internal static unsafe void FillPlane3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Plane3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPlane3DList(reader, value);
    }

    internal static unsafe BravaRex.Point2D ConvertDataToPoint2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPoint2D(reader);
    }

    internal static unsafe void FillPoint2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Point2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPoint2DList(reader, value);
    }

    internal static unsafe BravaRex.Point3D ConvertDataToPoint3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPoint3D(reader);
    }

    internal static unsafe void FillPoint3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Point3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPoint3DList(reader, value);
    }

    internal static unsafe BravaRex.Point3DGrid DataToPoint3DGrid(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPoint3DGrid(reader);
    }

    internal static unsafe void FillPoint3DGridsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Point3DGrid> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPoint3DGridList(reader, value);
    }

    internal static unsafe BravaRex.PointCloudCoordinateTransform DataToCoordinateTransform(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPointCloudCoordinateTransform(reader);
    }

    internal static unsafe void FillCoordinateTransformsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PointCloudCoordinateTransform> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPointCloudCoordinateTransformList(reader, value);
    }

    internal static unsafe BravaRex.Position3D DataToPosition3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPosition3D(reader);
    }

    internal static unsafe void DataToProfileRidges(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ProfileRidge> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadProfileRidgeList(reader, value);
    }

    internal static unsafe BravaRex.ProfileSection DataToProfileSection(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadProfileSection(reader);
    }

    internal static unsafe void DataToProfileSections(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ProfileSection> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadProfileSectionList(reader, value);
    }

    internal static unsafe BravaRex.ProfileStripe DataToProfileStripe(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadProfileStripe(reader);
    }

    internal static unsafe void FillProfileStripes(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ProfileStripe> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadProfileStripeList(reader, value);
    }

    internal static unsafe BravaRex.QRCode DataToQRCode(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadQRCode(reader);
    }

    internal static unsafe void FillQRCodes(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.QRCode> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadQRCodeList(reader, value);
    }

    internal static unsafe BravaRex.QuadraticFunction DataToQuadraticFunction(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadQuadraticFunction(reader);
    }

    internal static unsafe void FillQuadraticFunctions(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.QuadraticFunction> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadQuadraticFunctionList(reader, value);
    }

    internal static unsafe BravaRex.Range DataToRange(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRange(reader);
    }

    internal static unsafe void FillRanges(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Range> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRangeList(reader, value);
    }

    internal static unsafe BravaRex.ReadCharactersModelId ReadCharactersModelIdFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadReadCharactersModelId(reader);
    }

    internal static unsafe void FillCharactersModelIdListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ReadCharactersModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadReadCharactersModelIdList(reader, value);
    }

    internal static unsafe BravaRex.Rectangle2D ReadRectangle2DFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRectangle2D(reader);
    }

    internal static unsafe void FillRectangle2DListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Rectangle2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRectangle2DList(reader, value);
    }

    internal static unsafe BravaRex.RectificationMap ReadRectificationMapFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRectificationMap(reader);
    }

    internal static unsafe void FillRectificationMapListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.RectificationMap> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadRectificationMapList(reader, value);
    }

    internal static unsafe BravaRex.RectificationTransform ReadRectificationTransformFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRectificationTransform(reader);
    }

    internal static unsafe void FillPosition3DsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Position3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPosition3DList(reader, value);
    }

    internal static unsafe BravaRex.Profile DataToProfile(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadProfile(reader);
    }

    internal static unsafe void FillProfilesFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Profile> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadProfileList(reader, value);
    }

    internal static unsafe BravaRex.ProfileEdge DataToProfileEdge(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadProfileEdge(reader);
    }

    internal static unsafe void DataToProfileEdges(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ProfileEdge> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadProfileEdgeList(reader, value);
    }

    internal static unsafe BravaRex.ProfileRidge DataToProfileRidge(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadProfileRidge(reader);
    }

    internal static unsafe BravaRex.Size DeserializeSize(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSize(reader);
    }

    internal static unsafe void DeserializeSizeList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Size> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSizeList(reader, value);
    }

    internal static unsafe BravaRex.SpatialMap DeserializeSpatialMap(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSpatialMap(reader);
    }

    internal static unsafe void DeserializeSpatialMapList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SpatialMap> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSpatialMapList(reader, value);
    }

    internal static unsafe BravaRex.Sphere3D DeserializeSphere3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSphere3D(reader);
    }

    internal static unsafe void DeserializeSphere3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Sphere3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSphere3DList(reader, value);
    }

    internal static unsafe void FillStringListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<string> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadStringList(reader, value);
    }

    internal static unsafe BravaRex.StringLabel DataToStringLabel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadStringLabel(reader);
    }

    internal static unsafe void FillStringLabelListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.StringLabel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadStringLabelList(reader, value);
    }

    internal static unsafe BravaRex.Stripe1D DataToStripe1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadStripe1D(reader);
    }

    internal static unsafe void FillStripe1DListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Stripe1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadStripe1DList(reader, value);
    }

    internal static unsafe BravaRex.StripeScanParams DataToStripeScanParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadStripeScanParams(reader);
    }

    internal static unsafe void FillStripeScanParamsListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.StripeScanParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadStripeScanParamsList(reader, value);
    }

    internal static unsafe BravaRex.StripeScanParams3D DeserializeScanParams3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadStripeScanParams3D(reader);
    }

    internal static unsafe BravaRex.ShapeRegion DataToShapeRegion(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadShapeRegion(reader);
    }

    internal static unsafe void PopulateScanParams3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.StripeScanParams3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadStripeScanParams3DList(reader, value);
    }

    internal static unsafe BravaRex.Surface DeserializeSurface(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurface(reader);
    }

    internal static unsafe void PopulateSurfaceList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Surface> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceCoordinatesFormat DeserializeSurfaceCoordinatesFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceCoordinatesFormat(reader);
    }

    internal static unsafe void PopulateSurfaceCoordinatesFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceCoordinatesFormat> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceCoordinatesFormatList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceEdge1D DeserializeSurfaceEdge1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceEdge1D(reader);
    }

    internal static unsafe void FillShapeRegions(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ShapeRegion> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadShapeRegionList(reader, value);
    }

    internal static unsafe BravaRex.ShapeRegionDeprecated DataToShapeRegionDeprecated(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadShapeRegionDeprecated(reader);
    }

    internal static unsafe void FillDeprecatedShapeRegions(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ShapeRegionDeprecated> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadShapeRegionDeprecatedList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceFormat DataToFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceFormat(reader);
    }

    internal static unsafe void DataToFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceFormat> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceFormatList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceLocalExtremaVerification DataToVerification(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceLocalExtremaVerification(reader);
    }

    internal static unsafe void DataToVerificationList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceLocalExtremaVerification> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceLocalExtremaVerificationList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceRidge1D ConvertDataToSurfaceRidge1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceRidge1D(reader);
    }

    internal static unsafe void ReadDataIntoSurfaceRidge1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceRidge1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceRidge1DList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceStripe1D ConvertDataToSurfaceStripe1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceStripe1D(reader);
    }

    internal static unsafe void ReadDataIntoSurfaceStripe1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceStripe1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceStripe1DList(reader, value);
    }

    internal static unsafe BravaRex.SvmModel ConvertDataToSvmModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSvmModel(reader);
    }

    internal static unsafe void ReadDataIntoSvmModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SvmModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSvmModelList(reader, value);
    }

    internal static unsafe BravaRex.TelecentricCameraBasicParams ConvertDataToTelecentricCameraBasicParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTelecentricCameraBasicParams(reader);
    }

    internal static unsafe void ReadDataIntoTelecentricCameraBasicParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TelecentricCameraBasicParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTelecentricCameraBasicParamsList(reader, value);
    }

    internal static unsafe BravaRex.TelecentricCameraModel DataToCameraModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTelecentricCameraModel(reader);
    }

    internal static unsafe void DataToCameraModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TelecentricCameraModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTelecentricCameraModelList(reader, value);
    }

    internal static unsafe BravaRex.Tensor DataToTensor(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTensor(reader);
    }

    internal static unsafe void DataToTensorList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Tensor> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTensorList(reader, value);
    }

    internal static unsafe BravaRex.TensorFormat DataToTensorFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTensorFormat(reader);
    }

    internal static unsafe void DataToTensorFormatList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TensorFormat> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTensorFormatList(reader, value);
    }

    internal static unsafe BravaRex.TexemModel DataToTexemModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTexemModel(reader);
    }

    internal static unsafe void ReadTexemModelsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TexemModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTexemModelList(reader, value);
    }

    internal static unsafe void PopulateSurfaceEdge1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceEdge1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceEdge1DList(reader, value);
    }

    internal static unsafe BravaRex.SurfaceExtremum DataToExtremum(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadSurfaceExtremum(reader);
    }

    internal static unsafe void DataToExtremumList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.SurfaceExtremum> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadSurfaceExtremumList(reader, value);
    }

    internal static unsafe BravaRex.TextSegmentationMethod ReadTextSegmentationMethod(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTextSegmentationMethod(reader);
    }

    internal static unsafe void ReadTextSegmentationMethods(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TextSegmentationMethod> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTextSegmentationMethodList(reader, value);
    }

    internal static unsafe BravaRex.TextThresholdingMethod ReadTextThresholdingMethod(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTextThresholdingMethod(reader);
    }

    internal static unsafe BravaRex.TextSegmentation ReadTextSegmentation(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadTextSegmentation(reader);
    }

    internal static unsafe void ReadTextThresholdingMethods(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TextThresholdingMethod> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTextThresholdingMethodList(reader, value);
    }

    internal static unsafe BravaRex.ValueLimits DataToValueLimits(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadValueLimits(reader);
    }

    internal static unsafe void FillValueLimitsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ValueLimits> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadValueLimitsList(reader, value);
    }

    internal static unsafe BravaRex.ValueLimits_f64 DataToValueLimitsF64(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadValueLimits_f64(reader);
    }

    internal static unsafe void FillValueLimitsF64FromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ValueLimits_f64> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadValueLimitsF64List(reader, value);
    }

    internal static unsafe BravaRex.Vector2D DataToVector2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadVector2D(reader);
    }

    internal static unsafe void FillVector2DFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Vector2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadVector2DList(reader, value);
    }

    internal static unsafe BravaRex.Vector3D DataToVector3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadVector3D(reader);
    }

    internal static unsafe void FillVector3DFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Vector3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadVector3DList(reader, value);
    }

    internal static unsafe BravaRex.WeaverModelId DataToWeaverModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadWeaverModelId(reader);
    }

    internal static unsafe void DataToWeaverModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.WeaverModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadWeaverModelIdList(reader, value);
    }

    internal static unsafe void ReadTextSegmentations(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.TextSegmentation> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadTextSegmentationList(reader, value);
    }

    internal static unsafe BravaRex.AnnotatedPoint2D ConvertDataToAnnotatedPoint2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadAnnotatedPoint2D(reader);
    }

    internal static unsafe void ReadAnnotatedPoint2DListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.AnnotatedPoint2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadAnnotatedPoint2DList(reader, value);
    }

    internal static unsafe void DataIntoArc2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Arc2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadArc2DList(reader, value);
    }

    internal static unsafe BravaRex.ArcFittingField DataToArcFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadArcFittingField(reader);
    }

    internal static unsafe void DataIntoArcFittingFieldList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ArcFittingField> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadArcFittingFieldList(reader, value);
    }

    internal static unsafe BravaRex.BarcodeGrades DataToBarcodeGrades(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadBarcodeGrades(reader);
    }

    internal static unsafe void DataIntoBarcodeGradesList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.BarcodeGrades> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadBarcodeGradesList(reader, value);
    }

    internal static unsafe BravaRex.BarcodeGradingDiagnostic CloneDataToDiagnostic(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadBarcodeGradingDiagnostic(reader);
    }

    internal static unsafe void CopyDataIntoDiagnostics(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.BarcodeGradingDiagnostic> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadBarcodeGradingDiagnosticList(reader, value);
    }

    internal static unsafe BravaRex.BlobSplittingParams CloneDataToBlobParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadBlobSplittingParams(reader);
    }

    internal static unsafe void CopyDataIntoBlobParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.BlobSplittingParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadBlobSplittingParamsList(reader, value);
    }

    internal static unsafe BravaRex.Box CloneDataToBox(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadBox(reader);
    }

    internal static unsafe void CopyDataIntoBoxes(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Box> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadBoxList(reader, value);
    }

    internal static unsafe BravaRex.AnyCameraModel ConvertDataToCameraModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadAnyCameraModel(reader);
    }

    internal static unsafe BravaRex.Box3D CloneDataToBox3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadBox3D(reader);
    }

    internal static unsafe void CopyDataIntoBox3Ds(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Box3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadBox3DList(reader, value);
    }

    internal static unsafe BravaRex.ByteBuffer DataToByteBuffer(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadByteBuffer(reader);
    }

    internal static unsafe void DataToByteBufferList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ByteBuffer> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadByteBufferList(reader, value);
    }

    internal static unsafe BravaRex.CharacterFeatures DataToCharacterFeatures(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCharacterFeatures(reader);
    }

    internal static unsafe void DataToCharacterFeaturesList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.CharacterFeatures> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCharacterFeaturesList(reader, value);
    }

    internal static unsafe BravaRex.CharacterSample DataToCharacterSample(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCharacterSample(reader);
    }

    internal static unsafe void DataToCharacterSampleList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.CharacterSample> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCharacterSampleList(reader, value);
    }

    internal static unsafe BravaRex.Circle2D DataToCircle2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCircle2D(reader);
    }

    internal static unsafe void FillCircle2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Circle2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCircle2DList(reader, value);
    }

    internal static unsafe void ReadCameraModelListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.AnyCameraModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadAnyCameraModelList(reader, value);
    }

    internal static unsafe BravaRex.Arc2D DataToArc2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadArc2D(reader);
    }

    internal static unsafe void FillCircleFittingFieldList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.CircleFittingField> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCircleFittingFieldList(reader, value);
    }

    internal static unsafe BravaRex.ClassConfidence ReadClassConfidenceFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadClassConfidence(reader);
    }

    internal static unsafe void FillClassConfidenceList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ClassConfidence> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadClassConfidenceList(reader, value);
    }

    internal static unsafe BravaRex.ClassifiedRectangle DeserializeClassifiedRectangle(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadClassifiedRectangle(reader);
    }

    internal static unsafe void PopulateClassifiedRectangleList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ClassifiedRectangle> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadClassifiedRectangleList(reader, value);
    }

    internal static unsafe BravaRex.ClassifyObjectModelId DeserializeClassifyObjectModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadClassifyObjectModelId(reader);
    }

    internal static unsafe void PopulateClassifyObjectModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ClassifyObjectModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadClassifyObjectModelIdList(reader, value);
    }

    internal static unsafe BravaRex.ColorThresholdParams DeserializeColorThresholdParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadColorThresholdParams(reader);
    }

    internal static unsafe void PopulateColorThresholdParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ColorThresholdParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadColorThresholdParamsList(reader, value);
    }

    internal static unsafe BravaRex.COMModel DeserializeCOMModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCOMModel(reader);
    }

    internal static unsafe void PopulateCOMModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.COMModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCOMModelList(reader, value);
    }

    internal static unsafe BravaRex.COMModelFull DataToFullModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCOMModelFull(reader);
    }

    internal static unsafe void ReadFullModels(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.COMModelFull> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCOMModelFullList(reader, value);
    }

    internal static unsafe BravaRex.ConfusionTable DataToConfusionTable(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadConfusionTable(reader);
    }

    internal static unsafe void ReadConfusionTables(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.ConfusionTable> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadConfusionTableList(reader, value);
    }

    internal static unsafe BravaRex.Circle3D ReadCircle3DFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCircle3D(reader);
    }

    internal static unsafe BravaRex.CoordinateSystem2D DataToCoordinateSystem(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCoordinateSystem2D(reader);
    }

    internal static unsafe void ReadCoordinateSystems(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.CoordinateSystem2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCoordinateSystem2DList(reader, value);
    }

    internal static unsafe void FillCircle3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Circle3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadCircle3DList(reader, value);
    }

    internal static unsafe BravaRex.CircleFittingField ReadCircleFittingFieldFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadCircleFittingField(reader);
    }

    internal static unsafe BravaRex.DetectAnomalies1ModelId DataToDetectAnomalies1ModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDetectAnomalies1ModelId(reader);
    }

    internal static unsafe void FillDetectAnomalies1ModelIds(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DetectAnomalies1ModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDetectAnomalies1ModelIdList(reader, value);
    }

    internal static unsafe BravaRex.DetectAnomalies2ModelId DataToDetectAnomalies2ModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDetectAnomalies2ModelId(reader);
    }

    internal static unsafe void FillDetectAnomalies2ModelIds(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DetectAnomalies2ModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDetectAnomalies2ModelIdList(reader, value);
    }

    internal static unsafe BravaRex.DetectFeaturesModelId DataToDetectFeaturesModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDetectFeaturesModelId(reader);
    }

    internal static unsafe void FillDetectFeaturesModelIds(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DetectFeaturesModelId> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDetectFeaturesModelIdList(reader, value);
    }

    internal static unsafe BravaRex.DrawingStyle DataToDrawingStyle(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDrawingStyle(reader);
    }

    internal static unsafe void FillDrawingStyles(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DrawingStyle> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDrawingStyleList(reader, value);
    }

    internal static unsafe BravaRex.DynamicThresholdParams DeserializeDynamicThresholdParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDynamicThresholdParams(reader);
    }

    internal static unsafe void FillDynamicThresholdParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DynamicThresholdParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDynamicThresholdParamsList(reader, value);
    }

    internal static unsafe BravaRex.Edge1D DeserializeEdge1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEdge1D(reader);
    }

    internal static unsafe void FillEdge1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Edge1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEdge1DList(reader, value);
    }

    internal static unsafe BravaRex.EdgeGoldenTemplate DeserializeEdgeGoldenTemplate(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEdgeGoldenTemplate(reader);
    }

    internal static unsafe void FillEdgeGoldenTemplateList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.EdgeGoldenTemplate> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEdgeGoldenTemplateList(reader, value);
    }

    internal static unsafe BravaRex.Ellipse2D DataToEllipse2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEllipse2D(reader);
    }

    internal static unsafe void DataToEllipse2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Ellipse2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEllipse2DList(reader, value);
    }

    internal static unsafe BravaRex.Extremum1D DataToExtremum1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadExtremum1D(reader);
    }

    internal static unsafe void DataToExtremum1DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Extremum1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadExtremum1DList(reader, value);
    }

    internal static unsafe BravaRex.Extremum2D DataToExtremum2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadExtremum2D(reader);
    }

    internal static unsafe void DataToExtremum2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Extremum2D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadExtremum2DList(reader, value);
    }

    internal static unsafe BravaRex.FeatureClass DataToFeatureClass(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadFeatureClass(reader);
    }

    internal static unsafe void FillFeatureClasses(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.FeatureClass> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadFeatureClassList(reader, value);
    }

    internal static unsafe BravaRex.Gap1D DataToGap1D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadGap1D(reader);
    }

    internal static unsafe void FillGap1Ds(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Gap1D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadGap1DList(reader, value);
    }

    internal static unsafe BravaRex.GoldenTemplate2Model DataToGoldenTemplate2Model(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadGoldenTemplate2Model(reader);
    }

    internal static unsafe void FillGoldenTemplate2Models(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GoldenTemplate2Model> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadGoldenTemplate2ModelList(reader, value);
    }

    internal static unsafe BravaRex.GoPointPlot DataToGoPointPlot(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadGoPointPlot(reader);
    }

    internal static unsafe void FillGoPointPlots(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GoPointPlot> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadGoPointPlotList(reader, value);
    }

    internal static unsafe BravaRex.GoProfile DataToProfile2(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadGoProfile(reader);
    }

    internal static unsafe void DataToProfileList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GoProfile> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadGoProfileList(reader, value);
    }

    internal static unsafe BravaRex.GrayGoldenTemplate DataToTemplate(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadGrayGoldenTemplate(reader);
    }

    internal static unsafe void DataToTemplateList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GrayGoldenTemplate> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadGrayGoldenTemplateList(reader, value);
    }

    internal static unsafe BravaRex.GrayModel DataToModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadGrayModel(reader);
    }

    internal static unsafe void DataToModelList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.GrayModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadGrayModelList(reader, value);
    }

    internal static unsafe BravaRex.Hash DataToHash(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadHash(reader);
    }

    internal static unsafe BravaRex.Region DataToRegion(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadRegion(reader);
    }

    internal static unsafe BravaRex.Anchor3D ConvertDataToAnchor3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadAnchor3D(reader);
    }

    internal static unsafe void ReadAnchor3DListFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Anchor3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadAnchor3DList(reader, value);
    }

    internal static unsafe BravaRex.Image DeserializeImage(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadImage(reader);
    }

    internal static unsafe void FillPathFittingFieldsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PathFittingField> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPathFittingFieldList(reader, value);
    }

    internal static unsafe BravaRex.PDF417CodeParams ReadPdf417CodeParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPDF417CodeParams(reader);
    }

    internal static unsafe void FillPdf417CodeParamsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PDF417CodeParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPDF417CodeParamsList(reader, value);
    }

    internal static unsafe BravaRex.PCAModel ReadPcaModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPCAModel(reader);
    }

    internal static unsafe void FillPcaModelsFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PCAModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPCAModelList(reader, value);
    }

    internal static unsafe BravaRex.PDF417Code ReadPdf417Code(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadPDF417Code(reader);
    }

    internal static unsafe void FillPdf417CodesFromData(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PDF417Code> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadPDF417CodeList(reader, value);
    }

    internal static unsafe BravaRex.DataCode ConvertDataToCode(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDataCode(reader);
    }

    internal static unsafe void FillDataCodeList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataCode> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDataCodeList(reader, value);
    }

    internal static unsafe BravaRex.DataMatrix ConvertDataToMatrix(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDataMatrix(reader);
    }

    internal static unsafe void FillDataMatrixList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataMatrix> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDataMatrixList(reader, value);
    }

    internal static unsafe void FillDetectionParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataMatrixDetectionParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDataMatrixDetectionParamsList(reader, value);
    }

    internal static unsafe BravaRex.DataMatrixCodeParams ConvertDataToMatrixCodeParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDataMatrixCodeParams(reader);
    }

    internal static unsafe BravaRex.EdgeModel DeserializeModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEdgeModel(reader);
    }

    internal static unsafe void DeserializeModelsInto(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.EdgeModel> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEdgeModelList(reader, value);
    }

    internal static unsafe BravaRex.EdgeModel2 DeserializeModel2(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEdgeModel2(reader);
    }

    internal static unsafe void DeserializeModels2Into(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.EdgeModel2> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEdgeModel2List(reader, value);
    }

    internal static unsafe BravaRex.EdgeScanParams DeserializeScanParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEdgeScanParams(reader);
    }

    internal static unsafe void FillMatrixCodeParamsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.DataMatrixCodeParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadDataMatrixCodeParamsList(reader, value);
    }

    internal static unsafe BravaRex.DataMatrixDetectionParams ConvertDataToDetectionParams(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadDataMatrixDetectionParams(reader);
    }

    internal static unsafe void DeserializeScanParamsInto(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.EdgeScanParams> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEdgeScanParamsList(reader, value);
    }

    internal static unsafe BravaRex.EdgeScanParams3D DeserializeScanParams3D2(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            return ReadEdgeScanParams3D(reader);
    }

    internal static unsafe void DeserializeScanParams3DInto(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.EdgeScanParams3D> value)
    {
        fixed (byte* bytes = data)
        using (var reader = new BravaRex.Garmetra.BinaryReader(new IntPtr(bytes), deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal, data.Length))
            ReadEdgeScanParams3DList(reader, value);
    }

    internal static unsafe string DeserializeString(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
    {
        fixed (byte* bytes = data)
            return DeserializeStringFromPointer(new IntPtr(bytes), deepCopy, data.Length);
    }
}
