using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace BravaRex
{
    /// <summary>
    /// Every enum in this file is int-backed with explicit values starting at 0 and rising by one.
    /// The numbers, not the names, are what an int cast or a saved setting carries, so new members
    /// go at the end and existing values are never reordered or reused.
    /// </summary>
    public enum AccumulationMode : int
    {
        /// <summary>
        /// Zero is the default for a field or a fresh variable of this type, so an unset
        /// AccumulationMode behaves as Average.
        /// </summary>
        Average = 0 /* 0x0 */,
        Maximum = 1 /* 0x1 */,
        Minimum = 2 /* 0x2 */,
        Sum = 3 /* 0x3 */,
        Median = 4 /* 0x4 */,
        /// <summary>
        /// Middle is a separate option from Median here, so the two are not interchangeable when
        /// mapping settings.
        /// </summary>
        Middle = 5 /* 0x5 */
    }
    

    public enum ActivationFunction : int
    {
        Sigmoidal = 0 /* 0x0 */,
        Linear = 1 /* 0x1 */,
        Tanh = 2 /* 0x2 */,
        Log = 3 /* 0x3 */,
        ArcTan = 4 /* 0x4 */,
        Gauss = 5 /* 0x5 */,
        Elliot = 6 /* 0x6 */,
        Step = 7 /* 0x7 */,
        FastSigmoidal = 8 /* 0x8 */,
        FastTanh = 9 /* 0x9 */
    }
    

    public enum AdjustmentMetric : int
    {
        PointDistance_LSE = 0 /* 0x0 */,
        PointDistance_Median = 1 /* 0x1 */,
        SegmentDistance = 2 /* 0x2 */
    }
    

    public enum Anchor1D : int
    {
        Lowest = 0 /* 0x0 */,
        Middle = 1 /* 0x1 */,
        Highest = 2 /* 0x2 */
    }
    

    public enum Anchor2D : int
    {
        TopLeft = 0 /* 0x0 */,
        TopCenter = 1 /* 0x1 */,
        TopRight = 2 /* 0x2 */,
        MiddleLeft = 3 /* 0x3 */,
        MiddleCenter = 4 /* 0x4 */,
        MiddleRight = 5 /* 0x5 */,
        BottomLeft = 6 /* 0x6 */,
        BottomCenter = 7 /* 0x7 */,
        BottomRight = 8 /* 0x8 */
    }
    

    public enum AngleMetric : int
    {
        VectorClockwise = 0 /* 0x0 */,
        VectorCounterClockwise = 1 /* 0x1 */,
        PolygonClockwise = 2 /* 0x2 */,
        PolygonCounterClockwise = 3 /* 0x3 */
    }
    

    public enum AngleRange : int
    {
        /// <summary>
        /// Member names cannot start with a digit, hence the leading underscore; _0_90 reads as the
        /// range from 0 to 90.
        /// </summary>
        _0_90 = 0 /* 0x0 */,
        _0_180 = 1 /* 0x1 */,
        _0_360 = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Same members and values as CameraModelType; a cast between the two relies on these numbers
    /// staying equal.
    /// </summary>
    public enum AnyCameraModelType : int
    {
        PinholeCameraModel = 0 /* 0x0 */,
        TelecentricCameraModel = 1 /* 0x1 */,
        LineScanCameraModel = 2 /* 0x2 */
    }
    

    public enum Axis : int
    {
        X = 0 /* 0x0 */,
        Y = 1 /* 0x1 */
    }
    

    /// <summary>
    /// Addon variants sit directly after their base format, so a value range check such as EAN13
    /// through EAN13Addon5 depends on this order.
    /// </summary>
    public enum BarcodeFormat : int
    {
        EAN13 = 0 /* 0x0 */,
        EAN13Addon2 = 1 /* 0x1 */,
        EAN13Addon5 = 2 /* 0x2 */,
        EAN8 = 3 /* 0x3 */,
        EAN8Addon2 = 4 /* 0x4 */,
        EAN8Addon5 = 5 /* 0x5 */,
        UPCA = 6 /* 0x6 */,
        UPCAAddon2 = 7 /* 0x7 */,
        UPCAAddon5 = 8 /* 0x8 */,
        UPCE = 9 /* 0x9 */,
        UPCEAddon2 = 10 /* 0xA */,
        UPCEAddon5 = 11 /* 0xB */,
        CODE128 = 12 /* 0xC */,
        CODE39 = 13 /* 0xD */,
        CODE93 = 14 /* 0xE */,
        Interleaved2of5 = 15 /* 0xF */,
        Pharmacode = 16 /* 0x10 */,
        PharmacodeInversed = 17 /* 0x11 */
    }
    

    /// <summary>
    /// Error_1 maps to 0, so the number in the name is one above the stored value.
    /// </summary>
    public enum BarcodeGradingError : int
    {
        Error_1 = 0 /* 0x0 */,
        Error_2 = 1 /* 0x1 */,
        Error_3 = 2 /* 0x2 */,
        Error_4 = 3 /* 0x3 */,
        Error_5 = 4 /* 0x4 */,
        Error_6 = 5 /* 0x5 */,
        Error_7 = 6 /* 0x6 */
    }
    

    public enum BayerType : int
    {
        GR = 0 /* 0x0 */,
        RG = 1 /* 0x1 */,
        GB = 2 /* 0x2 */,
        BG = 3 /* 0x3 */
    }
    

    public enum BilateralSamplingMethod : int
    {
        Naive = 0 /* 0x0 */,
        Poisson = 1 /* 0x1 */
    }
    

    public enum BlobMergingMethod : int
    {
        Neighbor = 0 /* 0x0 */,
        NeighborVerified = 1 /* 0x1 */,
        MeanLinear = 2 /* 0x2 */,
        MeanSorted = 3 /* 0x3 */
    }
    

    public enum BlobsDifferenceMeasure : int
    {
        Mean = 0 /* 0x0 */,
        Neighbour = 1 /* 0x1 */,
        Bounds = 2 /* 0x2 */
    }
    

    public enum BorderPosition : int
    {
        Internal = 0 /* 0x0 */,
        External = 1 /* 0x1 */,
        Centered = 2 /* 0x2 */
    }
    

    public enum BoundingRectangleFeature : int
    {
        MinimalArea = 0 /* 0x0 */,
        MinimalPerimeter = 1 /* 0x1 */
    }
    

    /// <summary>
    /// Kept numerically identical to AnyCameraModelType; change both together.
    /// </summary>
    public enum CameraModelType : int
    {
        PinholeCameraModel = 0 /* 0x0 */,
        TelecentricCameraModel = 1 /* 0x1 */,
        LineScanCameraModel = 2 /* 0x2 */
    }
    

    public enum CharacterFeaturesType : int
    {
        Pixels = 0 /* 0x0 */,
        NormalizedPixels = 1 /* 0x1 */,
        Convexity = 2 /* 0x2 */,
        Circularity = 3 /* 0x3 */,
        NumberOfHoles = 4 /* 0x4 */,
        AspectRatio = 5 /* 0x5 */,
        Width = 6 /* 0x6 */,
        Height = 7 /* 0x7 */,
        AreaRatio = 8 /* 0x8 */,
        DiameterRatio = 9 /* 0x9 */,
        Elongation = 10 /* 0xA */,
        Orientation = 11 /* 0xB */,
        HorizontalProjection = 12 /* 0xC */,
        VerticalProjection = 13 /* 0xD */,
        HoughCircles = 14 /* 0xE */,
        Zoning4x4 = 15 /* 0xF */,
        Moment_11 = 16 /* 0x10 */,
        Moment_02 = 17 /* 0x11 */,
        Moment_20 = 18 /* 0x12 */
    }
    

    public enum CharacterSortingOrder : int
    {
        /// <summary>
        /// None is 0, so a default-initialized sorting order performs no sorting.
        /// </summary>
        None = 0 /* 0x0 */,
        LeftToRight = 1 /* 0x1 */,
        RightToLeft = 2 /* 0x2 */,
        TopToBottom = 3 /* 0x3 */
    }
    

    public enum CircleFittingMethod : int
    {
        AlgebraicKasa = 0 /* 0x0 */,
        AlgebraicPratt = 1 /* 0x1 */,
        AlgebraicTaubin = 2 /* 0x2 */,
        GeometricLandau = 3 /* 0x3 */
    }
    

    public enum CircularityMeasure : int
    {
        BoundingCirclePreserving = 0 /* 0x0 */,
        PerimeterPreserving = 1 /* 0x1 */,
        RadiusPreserving = 2 /* 0x2 */
    }
    

    public enum ColorPalette : int
    {
        BlackCyanBlueRed = 0 /* 0x0 */,
        BlackGreenYellowRed = 1 /* 0x1 */,
        BlackRedYellowWhite = 2 /* 0x2 */,
        BlackYellowRed = 3 /* 0x3 */,
        BlueGreenRed = 4 /* 0x4 */,
        BlueGreenRedWhite = 5 /* 0x5 */,
        GreenYellowRed = 6 /* 0x6 */,
        Iron = 7 /* 0x7 */,
        YellowRed = 8 /* 0x8 */,
        Viridis = 9 /* 0x9 */,
        Turbo = 10 /* 0xA */,
        Paint = 11 /* 0xB */,
        Inferno = 12 /* 0xC */,
        Hot = 13 /* 0xD */,
        HeatColors = 14 /* 0xE */
    }
    

    public enum CompareMeasure : int
    {
        Value = 0 /* 0x0 */,
        NCC = 1 /* 0x1 */,
        DSSIM = 2 /* 0x2 */
    }
    

    public enum CornerResponseMethod : int
    {
        KanadeTomasi = 0 /* 0x0 */,
        Harris = 1 /* 0x1 */
    }
    

    public enum CorrelationMeasure : int
    {
        NormalizedCrossCorrelation = 0 /* 0x0 */,
        CrossCorrelation = 1 /* 0x1 */
    }
    

    public enum CreateSpatialMapUnit : int
    {
        Pixels = 0 /* 0x0 */,
        WorldUnits = 1 /* 0x1 */
    }
    

    public enum CropScaleMode : int
    {
        InputScale = 0 /* 0x0 */,
        AlignedScale = 1 /* 0x1 */
    }
    

    public enum CrosshairShape : int
    {
        Point = 0 /* 0x0 */,
        RoundFrame = 1 /* 0x1 */,
        SquareFrame = 2 /* 0x2 */
    }
    

    public enum CurvatureMeasure : int
    {
        Gauss = 0 /* 0x0 */,
        Mean = 1 /* 0x1 */
    }
    

    public enum CylinderMappingMode : int
    {
        WithinRectangle = 0 /* 0x0 */,
        CenterColumnOnly = 1 /* 0x1 */
    }
    

    /// <summary>
    /// Shares ECC_200 = 0 with DataMatrixType, but the other members differ, so only the zero value
    /// converts directly between the two.
    /// </summary>
    public enum DataMatrixCodeType : int
    {
        ECC_200 = 0 /* 0x0 */,
        ECC_000_140 = 1 /* 0x1 */
    }
    

    public enum DataMatrixDetectionMethod : int
    {
        QuietZone = 0 /* 0x0 */,
        FinderPattern = 1 /* 0x1 */,
        FinderEdges = 2 /* 0x2 */
    }
    

    public enum DataMatrixDistortionLevel : int
    {
        Low = 0 /* 0x0 */,
        Medium = 1 /* 0x1 */,
        High = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Values increase from the most sensitive option to the most robust, so comparisons such as
    /// "at least Balanced" depend on this order.
    /// </summary>
    public enum DataMatrixFinderTradeoff : int
    {
        ExtraSensitive = 0 /* 0x0 */,
        Sensitive = 1 /* 0x1 */,
        Balanced = 2 /* 0x2 */,
        Robust = 3 /* 0x3 */,
        ExtraRobust = 4 /* 0x4 */
    }
    

    public enum DataMatrixGapSize : int
    {
        Zero = 0 /* 0x0 */,
        Small = 1 /* 0x1 */,
        Medium = 2 /* 0x2 */,
        Large = 3 /* 0x3 */
    }
    

    public enum DataMatrixOutlineStrategy : int
    {
        SuperFast = 0 /* 0x0 */,
        Fast = 1 /* 0x1 */,
        Precise = 2 /* 0x2 */,
        Strict = 3 /* 0x3 */,
        Extended = 4 /* 0x4 */
    }
    

    public enum DataMatrixPyramidStrategy : int
    {
        Fast = 0 /* 0x0 */,
        Precise = 1 /* 0x1 */,
        Strict = 2 /* 0x2 */,
        Extended = 3 /* 0x3 */
    }
    

    /// <summary>
    /// ECC_200 is 0 here while the older ECC levels follow it; the numeric value does not follow
    /// the ECC number in the name.
    /// </summary>
    public enum DataMatrixType : int
    {
        ECC_200 = 0 /* 0x0 */,
        ECC_000 = 1 /* 0x1 */,
        ECC_050 = 2 /* 0x2 */,
        ECC_080 = 3 /* 0x3 */,
        ECC_100 = 4 /* 0x4 */,
        ECC_140 = 5 /* 0x5 */
    }
    

    public enum DataModeFunction : int
    {
        Mean = 0 /* 0x0 */,
        Median = 1 /* 0x1 */,
        Middle = 2 /* 0x2 */
    }
    

    public enum DataPreprocessing : int
    {
        None = 0 /* 0x0 */,
        Normalization = 1 /* 0x1 */,
        PCA = 2 /* 0x2 */
    }
    

    public enum DebayeringMethod : int
    {
        Bilinear = 0 /* 0x0 */,
        HQLinear = 1 /* 0x1 */,
        Gradients = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Severity falls as the value rises here (Error is 0, Trace is 4), the opposite of LogsLevel;
    /// a filter written as "value at most X" keeps messages at X or more severe.
    /// </summary>
    public enum DeepLearningLogLevel : int
    {
        Error = 0 /* 0x0 */,
        Warning = 1 /* 0x1 */,
        Info = 2 /* 0x2 */,
        Debug = 3 /* 0x3 */,
        Trace = 4 /* 0x4 */
    }
    

    public enum DetectedLocationShape : int
    {
        Dot = 0 /* 0x0 */,
        Cross = 1 /* 0x1 */,
        RoundFrame = 2 /* 0x2 */,
        SquareFrame = 3 /* 0x3 */
    }
    

    public enum DeviceType : int
    {
        CPU = 0 /* 0x0 */,
        CUDA = 1 /* 0x1 */
    }
    

    public enum DifferentiationMethod : int
    {
        Forward = 0 /* 0x0 */,
        Backward = 1 /* 0x1 */,
        Central = 2 /* 0x2 */
    }
    

    public enum Dimension : int
    {
        Width = 0 /* 0x0 */,
        Height = 1 /* 0x1 */
    }
    

    public enum DirectionInterpretation : int
    {
        Average = 0 /* 0x0 */,
        Sum = 1 /* 0x1 */,
        Product = 2 /* 0x2 */
    }
    

    public enum DistanceMeasure : int
    {
        MeanError = 0 /* 0x0 */,
        MeanSquaredError = 1 /* 0x1 */
    }
    

    public enum DownsampleRegionMode : int
    {
        Any = 0 /* 0x0 */,
        All = 1 /* 0x1 */
    }
    

    public enum DrawingMode : int
    {
        HighQuality = 0 /* 0x0 */,
        Fast = 1 /* 0x1 */
    }
    

    public enum EdgeFilter : int
    {
        Canny = 0 /* 0x0 */,
        Deriche = 1 /* 0x1 */,
        Lanser = 2 /* 0x2 */
    }
    

    public enum EdgeMaskFilter : int
    {
        Sobel = 0 /* 0x0 */,
        Prewitt = 1 /* 0x1 */,
        Scharr = 2 /* 0x2 */
    }
    

    public enum EdgeNoiseLevel : int
    {
        Low = 0 /* 0x0 */,
        High = 1 /* 0x1 */
    }
    

    public enum EdgePolarityMode : int
    {
        IgnoreGlobally = 0 /* 0x0 */,
        IgnoreLocally = 1 /* 0x1 */,
        MatchWeakly = 2 /* 0x2 */,
        MatchStrictly = 3 /* 0x3 */
    }
    

    public enum EdgeTransition : int
    {
        BrightToDark = 0 /* 0x0 */,
        DarkToBright = 1 /* 0x1 */,
        Any = 2 /* 0x2 */
    }
    

    public enum EquidistanceType : int
    {
        InputPathEquidistance = 0 /* 0x0 */,
        OutputPathEquidistance = 1 /* 0x1 */
    }
    

    public enum ExtremumType : int
    {
        Maximum = 0 /* 0x0 */,
        Minimum = 1 /* 0x1 */,
        Any = 2 /* 0x2 */
    }
    

    public enum FileSortingOrder : int
    {
        Name = 0 /* 0x0 */,
        NameNatural = 1 /* 0x1 */,
        Size = 2 /* 0x2 */,
        Date = 3 /* 0x3 */,
        Path = 4 /* 0x4 */
    }
    

    public enum FitType : int
    {
        FirstFit = 0 /* 0x0 */,
        BestFit = 1 /* 0x1 */
    }
    

    public enum FrequencyDomainOrigin : int
    {
        ImageCenter = 0 /* 0x0 */,
        Standard = 1 /* 0x1 */
    }
    

    public enum GaussKernel : int
    {
        /// <summary>
        /// The underscore allows the leading digit; the default kernel (value 0) is _2x2.
        /// </summary>
        _2x2 = 0 /* 0x0 */,
        _3x3 = 1 /* 0x1 */,
        _5x5 = 2 /* 0x2 */,
        _7x7 = 3 /* 0x3 */,
        _9x9 = 4 /* 0x4 */,
        _11x11 = 5 /* 0x5 */
    }
    

    public enum GradientAngleRange : int
    {
        _0_90 = 0 /* 0x0 */,
        _0_180 = 1 /* 0x1 */
    }
    

    public enum GradientMaskOperator : int
    {
        Sobel = 0 /* 0x0 */,
        Prewitt = 1 /* 0x1 */,
        Scharr = 2 /* 0x2 */,
        Central = 3 /* 0x3 */,
        Forward = 4 /* 0x4 */
    }
    

    public enum GradientOperator : int
    {
        Gauss = 0 /* 0x0 */,
        Deriche = 1 /* 0x1 */,
        Lanser = 2 /* 0x2 */
    }
    

    public enum GradientOrientation : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */
    }
    

    /// <summary>
    /// Each name gives the order in which coordinates are read or written; XYZ is the default at 0.
    /// </summary>
    public enum Grid3DFileFormat : int
    {
        XYZ = 0 /* 0x0 */,
        XZY = 1 /* 0x1 */,
        YXZ = 2 /* 0x2 */,
        YZX = 3 /* 0x3 */,
        ZXY = 4 /* 0x4 */,
        ZYX = 5 /* 0x5 */
    }
    

    public enum HSxColorModel : int
    {
        HSV = 0 /* 0x0 */,
        HSL = 1 /* 0x1 */,
        HSI = 2 /* 0x2 */
    }
    

    public enum HistogramInterpolationMethod : int
    {
        Linear = 0 /* 0x0 */,
        Quadratic3 = 1 /* 0x1 */,
        Quadratic4 = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Contract for an optional value: when HasValue is false, Value has no meaningful content, so
    /// callers should check HasValue first.
    /// </summary>
    public interface INullable<T>
    {
        /// <summary>
        /// The getter's return is marshalled as a one-byte value (UnmanagedType.U1) rather than the
        /// default four-byte Win32 BOOL, so any implementer exposed through interop must keep this
        /// attribute or the flag is read with the wrong width.
        /// </summary>
        bool HasValue { [return: MarshalAs(UnmanagedType.U1)] get; }
        T Value       { get; }
        /// <summary>
        /// Clears the stored value so that HasValue reports false afterwards.
        /// </summary>
        void Reset(); 
        /// <summary>
        /// Stores newValue and marks the instance as holding a value, so HasValue reports true
        /// afterwards.
        /// </summary>
        void Reset (T newValue);
    }

    public enum ImageFileFormat : int
    {
        BMP = 0 /* 0x0 */,
        JPEG = 1 /* 0x1 */,
        PNG = 2 /* 0x2 */,
        TIFF = 3 /* 0x3 */
    }
    

    public enum ImageMomentType : int
    {
        /// <summary>
        /// The two digits after the underscore name the moment order; the values do not follow the
        /// digits, so _02 is 3 and _20 is 5.
        /// </summary>
        _00 = 0 /* 0x0 */,
        _01 = 1 /* 0x1 */,
        _10 = 2 /* 0x2 */,
        _02 = 3 /* 0x3 */,
        _11 = 4 /* 0x4 */,
        _20 = 5 /* 0x5 */
    }
    

    public enum InterpolationMethod : int
    {
        NearestNeighbour = 0 /* 0x0 */,
        Bilinear = 1 /* 0x1 */
    }
    

    public enum JoinDirection : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */
    }
    

    public enum KMeansClusteringMethod : int
    {
        KMeans = 0 /* 0x0 */,
        KMeansPlusPlus = 1 /* 0x1 */
    }
    

    public enum KernelShape : int
    {
        Box = 0 /* 0x0 */,
        Ellipse = 1 /* 0x1 */,
        Cross = 2 /* 0x2 */
    }
    

    public enum LawsFilterSize : int
    {
        _3x3 = 0 /* 0x0 */,
        _5x5 = 1 /* 0x1 */,
        _7x7 = 2 /* 0x2 */
    }
    

    public enum LawsFilterType : int
    {
        Level = 0 /* 0x0 */,
        Edge = 1 /* 0x1 */,
        Wave = 2 /* 0x2 */,
        Spot = 3 /* 0x3 */,
        Ripple = 4 /* 0x4 */,
        Oscillation = 5 /* 0x5 */,
        Undulation = 6 /* 0x6 */
    }
    

    public enum LensDistortionModelType : int
    {
        Divisional = 0 /* 0x0 */,
        Polynomial = 1 /* 0x1 */,
        PolynomialWithThinPrism = 2 /* 0x2 */
    }
    

    public enum LicenseStorage : int
    {
        File = 0 /* 0x0 */,
        Dongle = 1 /* 0x1 */
    }
    

    public enum LineMEstimator : int
    {
        Huber = 0 /* 0x0 */,
        Tukey = 1 /* 0x1 */,
        TheilSen = 2 /* 0x2 */,
        Siegel = 3 /* 0x3 */
    }
    

    public enum LinePeakDetectionMethod : int
    {
        FirstBrightPixel = 0 /* 0x0 */,
        LastBrightPixel = 1 /* 0x1 */,
        MaximalPixel = 2 /* 0x2 */,
        BrightRegionCenter = 3 /* 0x3 */,
        BrightMassCenter = 4 /* 0x4 */
    }
    

    public enum LinearBinaryPatternType : int
    {
        Plain = 0 /* 0x0 */,
        RotationInvariant = 1 /* 0x1 */,
        Uniform = 2 /* 0x2 */,
        UniformRotationInvariant = 3 /* 0x3 */
    }
    

    /// <summary>
    /// Severity rises with the value here (Info is 0, Fatal is 3), the opposite of
    /// DeepLearningLogLevel; do not convert one into the other by casting.
    /// </summary>
    public enum LogsLevel : int
    {
        Info = 0 /* 0x0 */,
        Warning = 1 /* 0x1 */,
        Error = 2 /* 0x2 */,
        Fatal = 3 /* 0x3 */
    }
    

    public enum LuminanceMode : int
    {
        Standard = 0 /* 0x0 */,
        YUV = 1 /* 0x1 */
    }
    

    public enum MEstimator : int
    {
        Huber = 0 /* 0x0 */,
        Tukey = 1 /* 0x1 */
    }
    

    public enum MagnitudeMeasure : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */,
        Average = 2 /* 0x2 */,
        Sum = 3 /* 0x3 */,
        Maximum = 4 /* 0x4 */,
        Hypot = 5 /* 0x5 */
    }
    

    /// <summary>
    /// Arrow, not None, is 0, so a default-initialized marker draws an arrow.
    /// </summary>
    public enum MarkerType : int
    {
        Arrow = 0 /* 0x0 */,
        None = 1 /* 0x1 */,
        TwoArrows = 2 /* 0x2 */,
        Circle = 3 /* 0x3 */,
        Cross = 4 /* 0x4 */,
        Square = 5 /* 0x5 */
    }
    

    public enum MatchingCriterion : int
    {
        Intersection = 0 /* 0x0 */,
        Inclusion = 1 /* 0x1 */
    }
    

    public enum MatrixOperation : int
    {
        Original = 0 /* 0x0 */,
        Binary = 1 /* 0x1 */,
        Scaled = 2 /* 0x2 */,
        SmoothedBinary = 3 /* 0x3 */,
        SmoothedScaled = 4 /* 0x4 */,
        SharpenedBinary = 5 /* 0x5 */,
        SharpenedScaled = 6 /* 0x6 */
    }
    

    public enum MeanKernel : int
    {
        Box3x3 = 0 /* 0x0 */,
        Box5x5 = 1 /* 0x1 */
    }
    

    public enum MeasureObjectMethod : int
    {
        FittedSegmentDistance = 0 /* 0x0 */,
        AverageDistance = 1 /* 0x1 */,
        MedianDistance = 2 /* 0x2 */,
        MinimumDistance = 3 /* 0x3 */,
        MaximumDistance = 4 /* 0x4 */
    }
    

    public enum Metric : int
    {
        Taxi = 0 /* 0x0 */,
        Maximum = 1 /* 0x1 */,
        Euclidean = 2 /* 0x2 */
    }
    

    public enum Metric3D : int
    {
        Taxi = 0 /* 0x0 */,
        Maximum = 1 /* 0x1 */,
        Euclidean = 2 /* 0x2 */,
        Z = 3 /* 0x3 */
    }
    

    public enum MetricUnit : int
    {
        Millimetres = 0 /* 0x0 */,
        Centimetres = 1 /* 0x1 */,
        Decimetres = 2 /* 0x2 */,
        Metres = 3 /* 0x3 */,
        /// <summary>
        /// None is last (4) rather than 0, so a default-initialized unit is Millimetres.
        /// </summary>
        None = 4 /* 0x4 */
    }
    

    public enum MidlevelScale : int
    {
        Oaah = 0 /* 0x0 */,
        Sqrt2 = 1 /* 0x1 */
    }
    

    public enum MirrorDirection : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */,
        Both = 2 /* 0x2 */
    }
    

    public enum MlpPreprocessing : int
    {
        None = 0 /* 0x0 */,
        Normalization = 1 /* 0x1 */
    }
    

    public enum MorphologyKernel : int
    {
        Box3x3 = 0 /* 0x0 */,
        Box5x5 = 1 /* 0x1 */,
        Cross3x3 = 2 /* 0x2 */,
        Cross5x5 = 3 /* 0x3 */,
        Disc5x5 = 4 /* 0x4 */,
        Disc7x7 = 5 /* 0x5 */,
        Disc9x9 = 6 /* 0x6 */
    }
    

    public enum NonMaximaMethod : int
    {
        Interpolated = 0 /* 0x0 */,
        Nearest = 1 /* 0x1 */,
        Double = 2 /* 0x2 */,
        Quadruple = 3 /* 0x3 */
    }
    

    public enum OcrModelType : int
    {
        None = 0 /* 0x0 */,
        MLP = 1 /* 0x1 */,
        SVM = 2 /* 0x2 */
    }
    

    public enum OcrPretrainedModel : int
    {
        Extended = 0 /* 0x0 */,
        Balanced = 1 /* 0x1 */
    }
    

    public enum OverflowControl : int
    {
        KeepLast = 0 /* 0x0 */,
        RemoveLast = 1 /* 0x1 */,
        OverlapLast = 2 /* 0x2 */,
        TrimLast = 3 /* 0x3 */,
        OverlapAll = 4 /* 0x4 */,
        TrimAll = 5 /* 0x5 */
    }
    

    public enum PathDistanceMode : int
    {
        PointToPoint = 0 /* 0x0 */,
        PointToSegment = 1 /* 0x1 */
    }
    

    /// <summary>
    /// Polygon circularity features follow CircularityMeasure order, offset by 9 in this enum.
    /// </summary>
    public enum PathFeature : int
    {
        BoundingBoxBottom = 0 /* 0x0 */,
        BoundingBoxLeft = 1 /* 0x1 */,
        BoundingBoxRight = 2 /* 0x2 */,
        BoundingBoxTop = 3 /* 0x3 */,
        DiameterLength = 4 /* 0x4 */,
        Length = 5 /* 0x5 */,
        MassCenterX = 6 /* 0x6 */,
        MassCenterY = 7 /* 0x7 */,
        PolygonArea = 8 /* 0x8 */,
        PolygonCircularity_BoundingCirclePreserving = 9 /* 0x9 */,
        PolygonCircularity_PerimeterPreserving = 10 /* 0xA */,
        PolygonCircularity_RadiusPreserving = 11 /* 0xB */,
        PolygonConvexity = 12 /* 0xC */,
        PolygonElongation = 13 /* 0xD */,
        PolygonMajorAxisLength = 14 /* 0xE */,
        PolygonMinorAxisLength = 15 /* 0xF */,
        PolygonRectangularity = 16 /* 0x10 */,
        Size = 17 /* 0x11 */
    }
    

    public enum PathFilter : int
    {
        All = 0 /* 0x0 */,
        ClosedOnly = 1 /* 0x1 */,
        OpenOnly = 2 /* 0x2 */
    }
    

    public enum PathJoiningAngleMeasure : int
    {
        InputPathOrientation = 0 /* 0x0 */,
        OutputPathOrientation = 1 /* 0x1 */
    }
    

    public enum PathJoiningMethod : int
    {
        AddBridge = 0 /* 0x0 */,
        UniteEnds = 1 /* 0x1 */
    }
    

    public enum PathOrientationAlignment : int
    {
        EllipticAxes = 0 /* 0x0 */,
        None = 1 /* 0x1 */
    }
    

    public enum PathSegmentationMode : int
    {
        SegmentsAndArcs = 0 /* 0x0 */,
        Segments = 1 /* 0x1 */
    }
    

    public enum PeriodPrecisionMethod : int
    {
        Basic = 0 /* 0x0 */,
        Quadratic4 = 1 /* 0x1 */,
        Flex = 2 /* 0x2 */
    }
    

    public enum PlainType : int
    {
        Int8 = 0 /* 0x0 */,
        UInt8 = 1 /* 0x1 */,
        Int16 = 2 /* 0x2 */,
        UInt16 = 3 /* 0x3 */,
        Int32 = 4 /* 0x4 */,
        Real = 5 /* 0x5 */
    }
    

    public enum PlanarTransformationType : int
    {
        Projective = 0 /* 0x0 */,
        Affine = 1 /* 0x1 */,
        Similarity = 2 /* 0x2 */,
        Euclidean = 3 /* 0x3 */,
        Translation = 4 /* 0x4 */
    }
    

    public enum PlaneType : int
    {
        XY = 0 /* 0x0 */,
        XZ = 1 /* 0x1 */,
        YZ = 2 /* 0x2 */
    }
    

    public enum Point3DFileFormat : int
    {
        STL = 0 /* 0x0 */,
        PLY = 1 /* 0x1 */,
        PCD = 2 /* 0x2 */
    }
    

    public enum Point3DGridType : int
    {
        Equispaced = 0 /* 0x0 */,
        LineByLineX = 1 /* 0x1 */,
        LineByLineY = 2 /* 0x2 */
    }
    

    public enum PointShape : int
    {
        Circle = 0 /* 0x0 */,
        Cross = 1 /* 0x1 */,
        Square = 2 /* 0x2 */
    }
    

    public enum PolarInterpolationMethod : int
    {
        Linear = 0 /* 0x0 */,
        Nearest = 1 /* 0x1 */,
        Cubic = 2 /* 0x2 */,
        Area = 3 /* 0x3 */,
        Lanczos4 = 4 /* 0x4 */
    }
    

    public enum PolarSpaceType : int
    {
        Polar = 0 /* 0x0 */,
        LogPolar = 1 /* 0x1 */
    }
    

    public enum Polarity : int
    {
        Bright = 0 /* 0x0 */,
        Dark = 1 /* 0x1 */,
        Any = 2 /* 0x2 */
    }
    

    public enum PolygonMomentType : int
    {
        /// <summary>
        /// Unlike ImageMomentType, the second-order moments start at 0 here; the same name has a
        /// different value in each enum.
        /// </summary>
        _02 = 0 /* 0x0 */,
        _11 = 1 /* 0x1 */,
        _20 = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Values are grouped in blocks: horizontal 0-3, vertical 4-7, one diagonal 8-10, the other
    /// 11-13, then combined options 14-17. Range checks on these blocks depend on this layout.
    /// </summary>
    public enum ProcessingDirections : int
    {
        Right2Left = 0 /* 0x0 */,
        Left2Right = 1 /* 0x1 */,
        Horizontal = 2 /* 0x2 */,
        HorizontalFast = 3 /* 0x3 */,
        Top2Bottom = 4 /* 0x4 */,
        Bottom2Top = 5 /* 0x5 */,
        Vertical = 6 /* 0x6 */,
        VerticalFast = 7 /* 0x7 */,
        TopRight2BottomLeft = 8 /* 0x8 */,
        BottomLeft2TopRight = 9 /* 0x9 */,
        DiagonalLeft = 10 /* 0xA */,
        TopLeft2BottomRight = 11 /* 0xB */,
        BottomRight2TopLeft = 12 /* 0xC */,
        DiagonalRight = 13 /* 0xD */,
        Orthogonal = 14 /* 0xE */,
        OrthogonalFast = 15 /* 0xF */,
        Diagonal = 16 /* 0x10 */,
        All = 17 /* 0x11 */
    }
    

    /// <summary>
    /// Licensing code and stored license data can refer to these numbers, so members are only ever
    /// appended.
    /// </summary>
    public enum ProductType : int
    {
        SELRIRENProfessional = 0 /* 0x0 */,
        SELRIRENRuntime = 1 /* 0x1 */,
        FoundationBasicRuntime = 2 /* 0x2 */,
        FoundationProRuntime = 3 /* 0x3 */,
        GenICamRuntime = 4 /* 0x4 */,
        CalibrationRuntime = 5 /* 0x5 */,
        BarcodesRuntime = 6 /* 0x6 */,
        DatacodesRuntime = 7 /* 0x7 */,
        OCRRuntime = 8 /* 0x8 */,
        MetrologyBasicRuntime = 9 /* 0x9 */,
        MetrologyProRuntime = 10 /* 0xA */,
        MatchingBasicRuntime = 11 /* 0xB */,
        MatchingProRuntime = 12 /* 0xC */,
        Vision3DLiteRuntime = 13 /* 0xD */,
        Vision3DStandardRuntime = 14 /* 0xE */,
        Vision3DProRuntime = 15 /* 0xF */,
        SpecialRuntime = 16 /* 0x10 */,
        PhotometricRuntime = 17 /* 0x11 */
    }
    

    public enum ProfileInterpolationMethod : int
    {
        Linear = 0 /* 0x0 */,
        Quadratic3 = 1 /* 0x1 */,
        Quadratic4 = 2 /* 0x2 */
    }
    

    public enum ProjectionDirection : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */
    }
    

    public enum ProjectionMode : int
    {
        Average = 0 /* 0x0 */,
        Maximum = 1 /* 0x1 */,
        Minimum = 2 /* 0x2 */,
        Sum = 3 /* 0x3 */,
        Median = 4 /* 0x4 */
    }
    

    public enum RectangleOrientation : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */,
        Any = 2 /* 0x2 */
    }
    

    public enum RectangularRoiMask : int
    {
        Rectangle = 0 /* 0x0 */,
        Ellipse = 1 /* 0x1 */
    }
    

    public enum RegionConnectivity : int
    {
        /// <summary>
        /// EightDirections is 0, so a default connectivity uses eight neighbours.
        /// </summary>
        EightDirections = 0 /* 0x0 */,
        FourDirections = 1 /* 0x1 */
    }
    

    public enum RegionContourMode : int
    {
        PixelCenters = 0 /* 0x0 */,
        PixelEdges = 1 /* 0x1 */
    }
    

    /// <summary>
    /// Circularity is listed once per CircularityMeasure, in the same order as that enum, offset by
    /// 7.
    /// </summary>
    public enum RegionFeature : int
    {
        Area = 0 /* 0x0 */,
        BoundingBoxBottom = 1 /* 0x1 */,
        BoundingBoxHeight = 2 /* 0x2 */,
        BoundingBoxLeft = 3 /* 0x3 */,
        BoundingBoxRight = 4 /* 0x4 */,
        BoundingBoxTop = 5 /* 0x5 */,
        BoundingBoxWidth = 6 /* 0x6 */,
        Circularity_BoundingCirclePreserving = 7 /* 0x7 */,
        Circularity_PerimeterPreserving = 8 /* 0x8 */,
        Circularity_RadiusPreserving = 9 /* 0x9 */,
        Convexity = 10 /* 0xA */,
        DiameterLength = 11 /* 0xB */,
        Elongation = 12 /* 0xC */,
        MassCenterX = 13 /* 0xD */,
        MassCenterY = 14 /* 0xE */,
        MajorAxisLength = 15 /* 0xF */,
        MinorAxisLength = 16 /* 0x10 */,
        /// <summary>
        /// The hole count is split by connectivity into two features rather than taking a
        /// RegionConnectivity argument.
        /// </summary>
        NumberOfHoles_EightDirections = 17 /* 0x11 */,
        NumberOfHoles_FourDirections = 18 /* 0x12 */,
        PerimeterLength = 19 /* 0x13 */,
        Rectangularity = 20 /* 0x14 */
    }
    

    public enum RegionMomentType : int
    {
        /// <summary>
        /// Same values as PolygonMomentType; both differ from ImageMomentType for the same names.
        /// </summary>
        _02 = 0 /* 0x0 */,
        _11 = 1 /* 0x1 */,
        _20 = 2 /* 0x2 */
    }
    

    public enum RegionSkeletonMethod : int
    {
        EightConnected = 0 /* 0x0 */,
        TwelveConnected = 1 /* 0x1 */
    }
    

    public enum ResampleSurfaceMode : int
    {
        XScale = 0 /* 0x0 */,
        YScale = 1 /* 0x1 */,
        LowerScale = 2 /* 0x2 */,
        GreaterScale = 3 /* 0x3 */
    }
    

    public enum ResizeMethod : int
    {
        NearestNeighbour = 0 /* 0x0 */,
        Bilinear = 1 /* 0x1 */,
        Area = 2 /* 0x2 */
    }
    

    public enum ResizeProfileInterpolation : int
    {
        NearestNeighbour = 0 /* 0x0 */,
        Linear = 1 /* 0x1 */
    }
    

    public enum ResultInterpretation : int
    {
        BinaryAND = 0 /* 0x0 */,
        ScaledAND = 1 /* 0x1 */,
        BinaryOR = 2 /* 0x2 */,
        ScaledOR = 3 /* 0x3 */,
        TexemStyle = 4 /* 0x4 */
    }
    

    public enum RidgeOperator : int
    {
        Minimum = 0 /* 0x0 */,
        GeometricMean = 1 /* 0x1 */,
        ArithmeticMean = 2 /* 0x2 */,
        HarmonicMean = 3 /* 0x3 */
    }
    

    public enum RotationDirection : int
    {
        /// <summary>
        /// Clockwise is 0 and is the default direction.
        /// </summary>
        Clockwise = 0 /* 0x0 */,
        CounterClockwise = 1 /* 0x1 */
    }
    

    public enum RotationSizeMode : int
    {
        Fit = 0 /* 0x0 */,
        Preserve = 1 /* 0x1 */
    }
    

    public enum SegmentationAlgorithm : int
    {
        SimpleBlobs = 0 /* 0x0 */,
        ProjectionAnalysis = 1 /* 0x1 */,
        BlobsDistance = 2 /* 0x2 */
    }
    

    public enum Selection : int
    {
        /// <summary>
        /// Best is 0, so a default Selection picks the best candidate rather than the first.
        /// </summary>
        Best = 0 /* 0x0 */,
        First = 1 /* 0x1 */,
        Last = 2 /* 0x2 */
    }
    

    public enum ShapeRegionType : int
    {
        Region = 0 /* 0x0 */,
        Rectangle = 1 /* 0x1 */,
        Circle = 2 /* 0x2 */,
        Polygon = 3 /* 0x3 */,
        Ring = 4 /* 0x4 */,
        Ellipse = 5 /* 0x5 */
    }
    

    public enum ShiftDirection : int
    {
        Left = 0 /* 0x0 */,
        Right = 1 /* 0x1 */
    }
    

    public enum ShiftType : int
    {
        Any = 0 /* 0x0 */,
        Horizontal = 1 /* 0x1 */,
        Vertical = 2 /* 0x2 */
    }
    

    public enum SimdLevel : int
    {
        /// <summary>
        /// Simd_Off is 0, so a default value turns vector instructions off.
        /// </summary>
        Simd_Off = 0 /* 0x0 */,
        Simd_128 = 1 /* 0x1 */,
        Simd_256 = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Only one member exists, so every valid value is Box (0).
    /// </summary>
    public enum SmoothImageMedianKernel : int
    {
        Box = 0 /* 0x0 */
    }
    

    public enum SortingOrder : int
    {
        /// <summary>
        /// Ascending is 0, so the default order is ascending.
        /// </summary>
        Ascending = 0 /* 0x0 */,
        Descending = 1 /* 0x1 */
    }
    

    public enum SplitDirection : int
    {
        Horizontal = 0 /* 0x0 */,
        Vertical = 1 /* 0x1 */
    }
    

    public enum StepChange : int
    {
        None = 0 /* 0x0 */,
        ByOne = 1 /* 0x1 */,
        ByPower = 2 /* 0x2 */
    }
    

    public enum SurfaceEdgeTransition : int
    {
        HighToLow = 0 /* 0x0 */,
        LowToHigh = 1 /* 0x1 */,
        AnyLowHigh = 2 /* 0x2 */,
        InvalidToValid = 3 /* 0x3 */,
        ValidToInvalid = 4 /* 0x4 */,
        AnyValidInvalid = 5 /* 0x5 */
    }
    

    public enum SurfaceMultipointHeight : int
    {
        Lowest = 0 /* 0x0 */,
        Mean = 1 /* 0x1 */,
        Highest = 2 /* 0x2 */
    }
    

    public enum SurfaceRidgePolarity : int
    {
        High = 0 /* 0x0 */,
        Low = 1 /* 0x1 */,
        Any = 2 /* 0x2 */
    }
    

    public enum SurfaceStripePolarity : int
    {
        High = 0 /* 0x0 */,
        Low = 1 /* 0x1 */,
        AnyLowHigh = 2 /* 0x2 */,
        Invalid = 3 /* 0x3 */,
        Valid = 4 /* 0x4 */,
        AnyValidInvalid = 5 /* 0x5 */
    }
    

    /// <summary>
    /// Letters give the axis order from outermost to innermost; NHWC is batch, height, width,
    /// channel.
    /// </summary>
    public enum TensorDataOrdering : int
    {
        NHWC = 0 /* 0x0 */,
        NCHW = 1 /* 0x1 */,
        NL = 2 /* 0x2 */
    }
    

    /// <summary>
    /// Float (0) is the only member, so the default is the only valid value.
    /// </summary>
    public enum TensorDataType : int
    {
        Float = 0 /* 0x0 */
    }
    

    public enum TestImageId : int
    {
        Baboon = 0 /* 0x0 */,
        Lena = 1 /* 0x1 */,
        Peppers = 2 /* 0x2 */,
        Plane = 3 /* 0x3 */
    }
    

    public enum TheilSenVariant : int
    {
        TheilSen = 0 /* 0x0 */,
        Siegel = 1 /* 0x1 */
    }
    

    public enum ThresholdDynamicReferenceMethod : int
    {
        Mean = 0 /* 0x0 */,
        Median = 1 /* 0x1 */,
        Middle = 2 /* 0x2 */
    }
    

    public enum ThresholdSelectionMethod : int
    {
        ClusteringKittler = 0 /* 0x0 */,
        ClusteringKMeans = 1 /* 0x1 */,
        ClusteringOtsu = 2 /* 0x2 */,
        Entropy = 3 /* 0x3 */,
        HistogramIntermodes = 4 /* 0x4 */
    }
    

    public enum ThresholdingAlgorithm : int
    {
        Simple = 0 /* 0x0 */,
        Dynamic = 1 /* 0x1 */,
        Automatic = 2 /* 0x2 */
    }
    

    public enum TiffImageCompressionScheme : int
    {
        /// <summary>
        /// None is 0, so a default-initialized scheme writes uncompressed TIFF.
        /// </summary>
        None = 0 /* 0x0 */,
        JPEG = 1 /* 0x1 */,
        Deflate = 2 /* 0x2 */,
        DeflateAdobe = 3 /* 0x3 */,
        LZW = 4 /* 0x4 */,
        Packbits = 5 /* 0x5 */
    }
    

    /// <summary>
    /// Each step doubles the side length: value n gives a side of 4 × 2^n, e.g. _16x16 is 2 and 4 ×
    /// 4 = 16.
    /// </summary>
    public enum TileSize : int
    {
        _4x4 = 0 /* 0x0 */,
        _8x8 = 1 /* 0x1 */,
        _16x16 = 2 /* 0x2 */,
        _32x32 = 3 /* 0x3 */
    }
    

    public enum TileTranslationMode : int
    {
        FourDirections = 0 /* 0x0 */,
        EightDirections = 1 /* 0x1 */
    }
    

    public enum TranslateAlignment : int
    {
        Absolute = 0 /* 0x0 */,
        Relative = 1 /* 0x1 */
    }
    

    public enum TrimPathMethod : int
    {
        PointToPoint = 0 /* 0x0 */,
        AlongBoundary = 1 /* 0x1 */
    }
    

    public enum TurnAngleDirection : int
    {
        Left = 0 /* 0x0 */,
        Right = 1 /* 0x1 */,
        All = 2 /* 0x2 */
    }
    

    public enum TurnAnglePrecision : int
    {
        PointPrecise = 0 /* 0x0 */,
        SubpointPrecise = 1 /* 0x1 */
    }
    

    public enum VideoEncoder : int
    {
        Cinepak = 0 /* 0x0 */,
        FFDShow = 1 /* 0x1 */,
        Xvid = 2 /* 0x2 */
    }
    

    public enum VolumeCalculationMethod : int
    {
        /// <summary>
        /// Default is 0, so an unset calculation method selects Default.
        /// </summary>
        Default = 0 /* 0x0 */,
        Absolute = 1 /* 0x1 */,
        Above = 2 /* 0x2 */,
        Below = 3 /* 0x3 */
    }
    

}
