using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using BravaRex;

namespace BravaRexKit
{
	/// <summary>
	/// The functions of the native vision library that the studio calls, with the managed types
	/// of their arguments. Where one native import of Module1 fits the arguments, the function
	/// converts them and calls it; the others are declared entry points of the library, which is
	/// a host that does not run here.
	/// </summary>
	public static class AVL
	{
		private static unsafe selriren.Region* RegionRef(Region region)
		{
			if (region == null)
			{
				throw new ArgumentNullException("region");
			}
			return region.GetNativeRef();
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void AddHistograms_OfArray(List<Histogram> p0, Histogram p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void AddToImage(Image p0, float p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void AlignPath(Path p0, CoordinateSystem2D p1, [MarshalAs(UnmanagedType.U1)] bool p2, Path p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void AverageChannels(Image p0, Image p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void AverageImages_OfArray(List<Image> p0, Image p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void BlendImages(Image p0, Image p1, float p2, float p3, Image p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void BucketFill_Internal(Image p0, Location p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CalibrateCamera_Pinhole(IList<IList<AnnotatedPoint2D>> p0, int p1, int p2, LensDistortionModelType p3, float p4, float? p5, PinholeCameraModel p6, PinholeCameraModel p7, out float p8, List<float> p9, List<List<Segment2D>> p10);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CalibrateCamera_Telecentric(IList<IList<AnnotatedPoint2D>> p0, float p1, int p2, int p3, LensDistortionModelType p4, float p5, TelecentricCameraModel p6, TelecentricCameraModel p7, out float p8, List<float> p9, List<List<Segment2D>> p10);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CalibrateWorldPlane_Manual(Point2D[] p0, Point2D[] p1, AnyCameraModel p2, float p3, RectificationTransform p4, out float p5, out float p6, List<Segment2D> p7);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CalibrateWorldPlane_Multigrid(List<IList<AnnotatedPoint2D>> p0, IList<IList<AnnotatedPoint2D>> p1, AnyCameraModel p2, float? p3, float p4, [MarshalAs(UnmanagedType.U1)] bool p5, RectificationTransform p6, List<List<AnnotatedPoint2D>> p7, NullableValue<float> p8, NullableValue<float> p9, NullableValue<float> p10, List<float> p11, List<List<Segment2D>> p12, List<float> p13, List<Vector2D> p14);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CalibrateWorldPlane_OffgridOrigin(List<AnnotatedPoint2D> p0, AnyCameraModel p1, float p2, float p3, Point2D? p4, Point2D? p5, RectificationTransform p6, out float p7, out float p8, List<Segment2D> p9);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ColorizeImage(ColorizeImageState p0, Image p1, ColorPalette p2, [MarshalAs(UnmanagedType.U1)] bool p3, int? p4, int? p5, Image p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ColorizeImage(ColorizeImageState p0, Image p1, NullableRef<Region> p2, ColorPalette p3, [MarshalAs(UnmanagedType.U1)] bool p4, int? p5, int? p6, Image p7);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ControlEdgeModelLimits(int? p0);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ConvertPixelType(Image p0, PlainType p1, int p2, Image p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ConvertToMultichannel(Image p0, int p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ConvertToMultichannel(Image p0, NullableRef<Region> p1, int p2, Image p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CorrectGamma(Image p0, float p1, Image p2);

		public static unsafe void CreateBoxRegion(Box inBox, int inFrameWidth, int inFrameHeight, Region outRegion)
		{
			selriren.Box box;
			inBox.Marshal(&box);
			Module1.ahk(&box, inFrameWidth, inFrameHeight, RegionRef(outRegion));
			GC.KeepAlive(outRegion);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateCharacterVariants(Region p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3, [MarshalAs(UnmanagedType.U1)] bool p4, [MarshalAs(UnmanagedType.U1)] bool p5, [MarshalAs(UnmanagedType.U1)] bool p6, [MarshalAs(UnmanagedType.U1)] bool p7, List<Region> p8);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateCoordinateSystemFromRectangle(Rectangle2D p0, Anchor2D p1, int p2, int p3, int p4, out CoordinateSystem2D p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateEdgeModel1(Image p0, Region p1, Rectangle2D? p2, int p3, int? p4, float p5, float p6, float p7, float p8, float p9, float p10, float p11, float p12, float p13, float p14, SafeNullableRef<EdgeModel> p15, out Point2D? p16, SafeNullableRef<SafeList<Path>> p17, SafeNullableRef<SafeList<Image>> p18);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateEdgeModel2(Image p0, Region p1, Rectangle2D? p2, int p3, int? p4, float p5, float p6, float p7, float p8, float p9, float p10, float p11, float p12, float p13, float p14, SafeNullableRef<EdgeModel2> p15, out Point2D? p16, SafeNullableRef<SafeList<Path>> p17, SafeNullableRef<SafeList<Image>> p18);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateEllipseRegion(Rectangle2D p0, int p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateGoldenTemplate2(List<Image> p0, Region p1, int p2, int p3, int p4, int p5, int p6, float p7, GoldenTemplate2Model p8);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateGoldenTemplate_Edges(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, CoordinateSystem2D p3, float p4, float p5, float p6, float p7, EdgeGoldenTemplate p8);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateGoldenTemplate_Edges(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, CoordinateSystem2D p3, float p4, float p5, float p6, float p7, EdgeGoldenTemplate p8, Image p9, Region p10, Region p11);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateGoldenTemplate_Intensity(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, CoordinateSystem2D p3, float p4, int p5, GrayGoldenTemplate p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateGoldenTemplate_Intensity(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, CoordinateSystem2D p3, float p4, int p5, GrayGoldenTemplate p6, Image p7, Region p8, Region p9);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateGrayModel(Image p0, Region p1, Rectangle2D? p2, int p3, int? p4, float p5, float p6, float p7, float p8, float p9, float p10, GrayModel p11, ref Point2D p12, SafeList<Image> p13);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateHistogram(float[] source, float[] weights, float xOrigin, float xIntv, int xN, [MarshalAs(UnmanagedType.U1)] bool logarithm, Histogram result);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreatePointGraph(List<Point2D> p0, int p1, int p2, List<List<int>> p3, List<List<float>> p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreatePolygonRegion(Path p0, int p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreatePolygonRegion_Bresenham(Path p0, int p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateRectangleRegion(Rectangle2D p0, int p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateRectangleRegion(Rectangle2D p0, CoordinateSystem2D? p1, int p2, int p3, Region p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateRectificationMap_PixelUnits(ImageFormat p0, Point2D? p1, int? p2, int? p3, float? p4, [MarshalAs(UnmanagedType.U1)] bool p5, InterpolationMethod p6, RectificationTransform p7, RectificationMap p8);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateRectificationMap_WorldUnits(ImageFormat p0, float p1, float p2, float p3, float p4, float p5, [MarshalAs(UnmanagedType.U1)] bool p6, InterpolationMethod p7, RectificationTransform p8, RectificationMap p9);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateScanMap(ImageFormat p0, Path p1, CoordinateSystem2D? p2, int p3, SamplingParams p4, ScanMap p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateSegmentRegion(Segment2D p0, int p1, int p2, int p3, [MarshalAs(UnmanagedType.U1)] bool p4, Region p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CreateShapeRegionRegion(ShapeRegion p0, int p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CropHistogram(Histogram p0, int p1, int p2, Histogram p3);

		public static unsafe void CropImage(Image source, Box crop, Pixel padding, Image result)
		{
			selriren.Box box;
			crop.Marshal(&box);
			selriren.Pixel pixel;
			padding.Marshal(&pixel);
			Module1.agm(Module1.GetImageNativeRef(source), &box, &pixel, Module1.GetImageNativeRef(result));
			GC.KeepAlive(source);
			GC.KeepAlive(result);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CropImageToRectangle(Image p0, Rectangle2D p1, CropScaleMode p2, InterpolationMethod p3, float p4, Pixel p5, Image p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CropImageToRectangle(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, CropScaleMode p3, InterpolationMethod p4, float p5, Pixel p6, Image p7);

		public static unsafe void CropRegion(Region inRegion, Box inBox, Region outRegion)
		{
			selriren.Box box;
			inBox.Marshal(&box);
			Module1.agk(RegionRef(inRegion), &box, RegionRef(outRegion));
			GC.KeepAlive(inRegion);
			GC.KeepAlive(outRegion);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_CalculateDA7ModelSize_Internal(int p0, int p1, int p2, List<int> p3, int p4, int p5, out float p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_CalculateThresholds(string path, bool[] labels, float[] scores);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ClearImageOutsideRoi_Internal(Image source, Region frameRegion, Pixel padding, Image result);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_DetermineHeatmapThresholds_Internal(float p0, float p1, float p2, out float p3, out float p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ObtainHeatmapStats_Internal(Image p0, Region p1, out float p2, out float p3, out float p4, out int p5, Histogram p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ObtainHeatmap_Internal(Image relevantImg, Image reconstructedImage, [MarshalAs(UnmanagedType.U1)] bool open, [MarshalAs(UnmanagedType.U1)] bool blur, float? threshold, Image result);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_PreprocessImage_Internal(Image p0, NullableRef<Region> p1, string p2, Image p3, int p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_PreprocessTrainingImage_Internal(Image p0, [MarshalAs(UnmanagedType.U1)] bool p1, int p2, float p3, Image p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_Preprocess_Internal(Image p0, string p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_Preprocessing_UncropImageToRectangle(Image p0, int p1, int p2, Rectangle2D p3, Image p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ReadThresholds(string path, out float t1, out float t2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_RenderHeatmap_Internal(Image p0, Image p1, Region p2, int p3, int? p4, [MarshalAs(UnmanagedType.U1)] bool p5, [MarshalAs(UnmanagedType.U1)] bool p6, int p7, int p8, float p9, Image p10);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ScoreHeatmap2_Internal(Image p0, Region p1, out float p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ScoreHeatmap3_Internal(Image heatmap, Region roi, float? heatmapTrainingThreshold, float? heatmapTrainingThresholdSigma, out float score);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_ScoreHeatmap_Internal(Image heatmap, Region roi, int size, out float score);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_Score_DF(List<Image> p0, int p1, SafeList<Region> p2, Region p3, int p4, ConfusionTable p5, Histogram p6, Histogram p7, List<Histogram> p8);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DL_UpdateHeatmapValues_Internal(Histogram p0, [MarshalAs(UnmanagedType.U1)] bool p1, float p2, float p3, float p4, ref float p5, ref float p6, ref float p7);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DetectCalibrationGrid_Chessboard(Image p0, Region p1, Size p2, [MarshalAs(UnmanagedType.U1)] bool p3, List<AnnotatedPoint2D> p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DetectCalibrationGrid_Circles(Image p0, Region p1, float p2, float p3, Polarity p4, List<AnnotatedPoint2D> p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DilateRegion(Region p0, KernelShape p1, int p2, Region p3);

		public static unsafe void DischargeAVLImageMemoryPools()
		{
			Module1.DischargeSELRIRENImageMemoryPools();
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DivideImage(Image p0, float p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DrawPath(Image p0, Path p1, Pixel p2, DrawingStyle p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DrawRectangle(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, Pixel p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DrawRectangle(Image p0, Rectangle2D p1, CoordinateSystem2D? p2, Pixel p3, DrawingStyle p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DrawRegion(Image p0, Region p1, Pixel p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void DrawRegion(Image p0, Region p1, Pixel p2, float p3);

		public static unsafe void EdgeModel2ByteSize(EdgeModel2 inModel, ref long outSize)
		{
			long size;
			Module1.afj(inModel.GetNativeRef(), &size);
			outSize = size;
			GC.KeepAlive(inModel);
		}

		public static unsafe void EdgeModelByteSize(EdgeModel inModel, ref long outSize)
		{
			long size;
			Module1.afi(inModel.GetNativeRef(), &size);
			outSize = size;
			GC.KeepAlive(inModel);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void EllipseBoundingRectangle_FixedAngle(Ellipse2D p0, float p1, out Rectangle2D p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void EmptyImage(int p0, int p1, Pixel p2, int p3, PlainType p4, Image p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void FillRegionHoles(Region p0, RegionConnectivity p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void FindBestCornerPoint_Internal(Image p0, int p1, Point2D p2, ref Point2D p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void FindEdges_Simple_Internal(Image p0, int p1, int p2, int p3, SafeList<Path> p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void FindMatchingRegions_IoU(IList<Region> p0, List<int> p1, IList<Region> p2, List<int> p3, double p4, List<int?> p5, List<NullableRef<Region>> p6, List<double?> p7);

		public static unsafe int GetParallelComputingThreadsCount()
		{
			return Module1.GetParallelComputingThreadsCount();
		}

		public static unsafe void GrayModelByteSize(GrayModel inModel, ref long outSize)
		{
			long size;
			Module1.aey(Module1.GetGrayModelNativeRef(inModel), &size);
			outSize = size;
			GC.KeepAlive(inModel);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void HistogramMaximum(Histogram p0, HistogramInterpolationMethod p1, out int p2, out float p3, out double p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void HistogramMinimum(Histogram p0, HistogramInterpolationMethod p1, out int p2, out float p3, out double p4);

		public static unsafe void HistogramSum(Histogram inHistogram, ref double outSum)
		{
			double sum;
			Module1.aeu(Module1.GetHistogramNativeRef(inHistogram), &sum);
			outSum = sum;
			GC.KeepAlive(inHistogram);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ImagePointsToWorldPlane(IList<Point2D> p0, RectificationTransform p1, IList<Point2D> p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ImageProfileAlongPath(ScanMapState p0, Image p1, Path p2, int p3, SamplingParams p4, int p5, AccumulationMode p6, Profile p7, Path p8);

		public static unsafe void LineThroughPoints(Point2D inPoint1, Point2D inPoint2, ref Line2D outLine)
		{
			selriren.Point2D point1, point2;
			inPoint1.Marshal(&point1);
			inPoint2.Marshal(&point2);
			selriren.Line2D line;
			Module1.aeo(&point1, &point2, &line);
			outLine = new Line2D(&line);
		}

		/// <summary>
		/// Reads the image file at the path into outImage; ignoreOrientation skips the file's
		/// orientation tag.
		/// </summary>
		public static unsafe void LoadImage(string inFile, bool inIgnoreOrientation, Image outImage)
		{
			selriren.Image* image = Module1.GetImageNativeRef(outImage);
			IntPtr path = Marshal.StringToHGlobalAnsi(inFile);
			atl.String file;
			Module1.xh(&file, (sbyte*)path.ToPointer());
			try
			{
				Module1.aen(&file, inIgnoreOrientation, image);
			}
			finally
			{
				Module1.xc(&file);
				Marshal.FreeHGlobal(path);
			}
			GC.KeepAlive(outImage);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void LoadImageFormat(string p0, [MarshalAs(UnmanagedType.U1)] bool p1, ref ImageFormat p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void LoadImageFromArray(byte[] p0, [MarshalAs(UnmanagedType.U1)] bool p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void MergeChannels(Image p0, Image p1, Image p2, Image p3, Image p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void MultiplyImage(Image p0, float p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void NegateImage(Image p0, Image p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void NormalizeImage(Image p0, float p1, float p2, float p3, float p4, float? p5, float? p6, Image p7, out float p8, out float p9);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void NormalizeImage(Image p0, NullableRef<Region> p1, float p2, float p3, float p4, float p5, float? p6, float? p7, Image p8, out float p9, out float p10);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void OpenRegion(Region p0, KernelShape p1, int p2, Region p3);

		public static unsafe void PathBoundingBox(Path inPath, ref Box outBoundingBox)
		{
			selriren.Box box;
			Module1.aed(Module1.GetPathNativeRef(inPath), &box);
			outBoundingBox = new Box(&box);
			GC.KeepAlive(inPath);
		}

		public static unsafe void PinholeCameraModelToAnyCameraModel(PinholeCameraModel inCameraModel, AnyCameraModel outCameraModel)
		{
			Module1.aeb(inCameraModel.GetNativeRef(), outCameraModel.GetNativeRef());
			GC.KeepAlive(inCameraModel);
			GC.KeepAlive(outCameraModel);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void PointToRectangleDistance(Point2D p0, Rectangle2D p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3, out float p4, out Segment2D p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ReadText(Region[] p0, OcrModel p1, int p2, out string p3, List<NullableRef<string>> p4, List<float> p5, [MarshalAs(UnmanagedType.U1)] out bool p6);

		public static unsafe void RectangleBoundingBox(Rectangle2D inRectangle, out Box outBoundingBox)
		{
			selriren.Rectangle2D rectangle;
			inRectangle.Marshal(&rectangle);
			selriren.Box box;
			Module1.ady(&rectangle, &box);
			outBoundingBox = new Box(&box);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RectangleCharacteristicPoint(Rectangle2D p0, Anchor2D p1, out Point2D p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RectangleCharacteristicPoints(Rectangle2D p0, NullableValue<Point2D> p1, NullableValue<Point2D> p2, NullableValue<Point2D> p3, NullableValue<Point2D> p4, NullableValue<Point2D> p5, NullableValue<Point2D> p6, NullableValue<Point2D> p7, NullableValue<Point2D> p8, NullableValue<Point2D> p9, IList<Point2D> p10);

		public static unsafe void RectangleCorners(Rectangle2D inRectangle, out Point2D outTopLeft, out Point2D outTopRight, out Point2D outBottomRight, out Point2D outBottomLeft)
		{
			selriren.Rectangle2D rectangle;
			inRectangle.Marshal(&rectangle);
			selriren.Point2D topLeft, topRight, bottomRight, bottomLeft;
			Module1.adv(&rectangle, &topLeft, &topRight, &bottomRight, &bottomLeft);
			outTopLeft = new Point2D(&topLeft);
			outTopRight = new Point2D(&topRight);
			outBottomRight = new Point2D(&bottomRight);
			outBottomLeft = new Point2D(&bottomLeft);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ReducePath(Path p0, float p1, Path p2);

		public static unsafe void RegionArea(Region inRegion, out int outArea)
		{
			int area;
			Module1.adt(RegionRef(inRegion), &area);
			outArea = area;
			GC.KeepAlive(inRegion);
		}

		public static unsafe void RegionBoundingBox(Region inRegion, out Box outBoundingBox)
		{
			selriren.Box box;
			Module1.ads(RegionRef(inRegion), &box);
			outBoundingBox = new Box(&box);
			GC.KeepAlive(inRegion);
		}

		public static unsafe void RegionComplement(Region inRegion, Region outRegion)
		{
			Module1.adr(RegionRef(inRegion), RegionRef(outRegion));
			GC.KeepAlive(inRegion);
			GC.KeepAlive(outRegion);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionContours(Region p0, RegionContourMode p1, RegionConnectivity p2, IList<Path> p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionDifference(Region p0, Region p1, Region p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionHoles(Region p0, RegionConnectivity p1, int p2, IList<Region> p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionIntersection(Region p0, Region p1, Region p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionMassCenter(Region p0, ref Point2D p1, ref int p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionSimilarity(Size p0, Region p1, Region p2, out float p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionSymmetricDifference_OfArray(List<Region> p0, Region p1);

		public static unsafe void RegionToImage(Region inRegion, Image outImage)
		{
			Module1.adi(RegionRef(inRegion), Module1.GetImageNativeRef(outImage));
			GC.KeepAlive(inRegion);
			GC.KeepAlive(outImage);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionUnion(Region p0, Region p1, Region p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RegionUnion_OfArray(IList<Region> p0, Region p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RemapImage(Image p0, SpatialMap p1, Image p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void RescaleRectangle(Rectangle2D p0, Point2D p1, float p2, [MarshalAs(UnmanagedType.U1)] bool p3, out Rectangle2D p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ResizeImage(Image p0, int p1, int p2, ResizeMethod p3, Image p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ResizeRegion(Region p0, int p1, int p2, Region p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SaveImage(Image p0, string p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SaveImage(Image p0, ImageFileFormat? p1, string p2, [MarshalAs(UnmanagedType.U1)] bool p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SaveImageToArray(Image p0, ImageFileFormat p1, IList<byte> p2);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SaveImageToJpeg(Image p0, string p1, int p2, [MarshalAs(UnmanagedType.U1)] bool p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ScanMultipleStripes(Image p0, ScanMap p1, StripeScanParams p2, int p3, int p4, int? p5, List<Stripe1D> p6, List<Gap1D> p7, Profile p8, Profile p9);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SegmentOrientation(Segment2D p0, AngleRange p1, out float p2);

		public static unsafe void SelectChannel(Image inImage, int inIndex, Image outMonoImage)
		{
			Module1.afn(Module1.GetImageNativeRef(inImage), inIndex, Module1.GetImageNativeRef(outMonoImage));
			GC.KeepAlive(inImage);
			GC.KeepAlive(outMonoImage);
		}

		public static unsafe void SetParallelComputing(bool inEnabled, int inMaximumThreadsCount)
		{
			Module1.SetParallelComputing(inEnabled, inMaximumThreadsCount);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SmoothImage_Gauss(Image p0, float p1, float p2, Image p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SmoothImage_Gauss(Image p0, NullableRef<Region> p1, float p2, float? p3, float p4, Image p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SplitChannels(Image p0, Image p1, Image p2, Image p3, Image p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SplitRegionIntoBlobs(Region p0, RegionConnectivity p1, int p2, [MarshalAs(UnmanagedType.U1)] bool p3, IList<Region> p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SurfaceToImage(Surface p0, Image p1);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void SurfaceValidPointsRegion(Surface p0, Region p1, Region p2);

		public static unsafe void TableOfConfusion_Basic(long truePositive, long trueNegative, long falsePositive, long falseNegative, ConfusionTable result)
		{
			Module1.ace(truePositive, trueNegative, falsePositive, falseNegative, result.GetNativeRef());
			GC.KeepAlive(result);
		}

		public static unsafe void TableOfConfusion_Histograms(Histogram inPositives, Histogram inNegatives, float inThreshold, ConfusionTable outTable)
		{
			Module1.acd(Module1.GetHistogramNativeRef(inPositives), Module1.GetHistogramNativeRef(inNegatives), inThreshold, outTable.GetNativeRef());
			GC.KeepAlive(inPositives);
			GC.KeepAlive(inNegatives);
			GC.KeepAlive(outTable);
		}

		public static unsafe void TelecentricCameraModelToAnyCameraModel(TelecentricCameraModel inCameraModel, AnyCameraModel outCameraModel)
		{
			Module1.acb(inCameraModel.GetNativeRef(), outCameraModel.GetNativeRef());
			GC.KeepAlive(inCameraModel);
			GC.KeepAlive(outCameraModel);
		}

		public static unsafe void TestPointInRectangle(Point2D inPoint, Rectangle2D inRectangle, out bool outIsContained)
		{
			selriren.Point2D point;
			inPoint.Marshal(&point);
			selriren.Rectangle2D rectangle;
			inRectangle.Marshal(&rectangle);
			bool contained;
			Module1.aca(&point, &rectangle, &contained);
			outIsContained = contained;
		}

		public static unsafe void TestPointInRegion(Point2D inPoint, Region inRegion, out bool outIsContained)
		{
			selriren.Point2D point;
			inPoint.Marshal(&point);
			bool contained;
			Module1.abz(&point, RegionRef(inRegion), &contained);
			outIsContained = contained;
			GC.KeepAlive(inRegion);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ThresholdToRegion(Image p0, float p1, float? p2, float p3, Region p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void ThresholdToRegion(Image p0, NullableRef<Region> p1, float p2, float? p3, float p4, Region p5);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void TrainOcr_MLP(CharacterSample[] p0, Size p1, float? p2, int? p3, CharacterFeatures p4, float p5, float p6, int p7, int? p8, OcrModel p9, out float p10, Profile p11, SafeList<Image> p12);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void TrainOcr_SVM(CharacterSample[] p0, Size p1, float? p2, float? p3, float p4, float p5, [MarshalAs(UnmanagedType.U1)] bool p6, int? p7, int? p8, CharacterFeatures p9, OcrModel p10, out float p11, SafeList<Image> p12);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void TranslateRegion(Region p0, int p1, int p2, [MarshalAs(UnmanagedType.U1)] bool p3, int p4, int p5, Region p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void TrimLine(Line2D p0, Box p1, out Segment2D? p2);

		public static unsafe void UncropImage(Image source, Box crop, int fullWidth, int fullHeight, Image result)
		{
			selriren.Box box;
			crop.Marshal(&box);
			Module1.abr(Module1.GetImageNativeRef(source), &box, fullWidth, fullHeight, Module1.GetImageNativeRef(result));
			GC.KeepAlive(source);
			GC.KeepAlive(result);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void UnmapImageBox_Pixels_Internal(Size p0, RectificationTransform p1, Point2D p2, List<Path> p3);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void UnmapImageBox_Pixels_Internal(Size p0, RectificationTransform p1, Point2D p2, float p3, List<Path> p4);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void UnmapImageBox_WorldUnits_Internal(Size p0, float p1, float p2, float p3, float p4, RectificationTransform p5, List<Path> p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void VisualizeHeatmap(Image p0, Heatmap p1, ColorPalette p2, float? p3, [MarshalAs(UnmanagedType.U1)] bool p4, [MarshalAs(UnmanagedType.U1)] bool p5, Image p6);

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void VisualizeHeatmapABGR_Internal(Heatmap p0, ColorPalette p1, float? p2, [MarshalAs(UnmanagedType.U1)] bool p3, int p4, Image p5);

		public static unsafe void VisualizeSpatialMap(SpatialMap inSpatialMap, Image outImage)
		{
			Module1.abl(Module1.GetSpatialMapNativeRef(inSpatialMap), Module1.GetImageNativeRef(outImage));
			GC.KeepAlive(inSpatialMap);
			GC.KeepAlive(outImage);
		}

		[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void WorldPlanePointsToImage(List<Point2D> p0, RectificationTransform p1, List<Point2D> p2);
	}
}
