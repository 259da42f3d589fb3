/*
 * Static image utilities for the deep learning dialogs, built on BravaRex images and
 * BravaRexKit.AVL calls. They shrink images to size limits, prepare training images and save them,
 * render heatmaps as overlays with an alpha channel, and convert images to System.Drawing bitmaps
 * for thumbnails and files. Training preparation runs an optional custom script on the loaded
 * image, can crop to a rectangle ROI, and then converts to grayscale and downsamples. Many methods
 * change an image in place by resetting it to a temporary result, so the caller's reference holds
 * the new content. Methods that return a new BravaRex.Image, Region or Bitmap leave disposing it
 * to the caller.
 */
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using trans = TallaRo.Data.Dialogs.Translator;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public static class ImageHelpers
    {
        /// <summary>
        /// Shrinks source in place only when it is wider than maxWidth, keeping the aspect ratio
        /// and then also capping the height at maxHeight. An image that is too tall but not too
        /// wide is left as it is. Both out scales are new size over old size, or 1 when nothing
        /// changes. Example: 4000x3000 with limits 2000x1000 gives scale 0.5 and height 1500; that
        /// exceeds 1000, so hscale is 2/3 and the result is 1333.33x1000, with scaleX and scaleY
        /// both about 0.333.
        /// </summary>
        internal static void RescaleImage(int maxWidth, int maxHeight, BravaRex.Image source, out float scaleX, out float scaleY)
        {
            scaleX = 1;
            scaleY = 1;
            if (source.Width > maxWidth)
            {
                var scale = maxWidth / (float)source.Width;
                var newHeight = source.Height * scale;
                float newWidth = maxWidth;

                if (newHeight > maxHeight)
                {
                    var hscale = maxHeight / newHeight;
                    newHeight = maxHeight;
                    newWidth = newWidth * hscale;
                }

                // The scales come from the float sizes, while the resize below truncates those
                // sizes to int, so they can differ slightly from the real pixel ratio.
                scaleX = newWidth / source.Width;
                scaleY = newHeight / source.Height;

                using (var resized = new BravaRex.Image())
                {
                    BravaRexKit.AVL.ResizeImage(source, (int)newWidth, (int)newHeight, BravaRex.ResizeMethod.Area, resized);
                    // source is reset to the resized image inside the using block, before the
                    // temporary is disposed.
                    source.Reset(resized);
                }
            }
        }

        /// <summary>
        /// Loads the file, shrinks it to the limits with RescaleImage, discarding the scale
        /// factors, and writes it to outName as JPEG.
        /// </summary>
        internal static void CopyAndRescale(string fullPath, string outName, int maxWidth, int maxHeight)
        {
            using (var img = new BravaRex.Image())
            {
                BravaRexKit.AVL.LoadImage(fullPath, false, img);
                RescaleImage(maxWidth, maxHeight, img, out _, out _);

                if (img.Depth == 4) // it's necessary to get rid of alfa channel in rgba images before saving to jpg
                {
                    using (var red = new BravaRex.Image())
                    using (var gre = new BravaRex.Image())
                    using (var blu = new BravaRex.Image())
                    using (var noAlf = new BravaRex.Image())
                    {
                        // Passing null as the fourth output drops that channel; merging the three
                        // planes back gives a three-channel image for the JPEG writer.
                        BravaRexKit.AVL.SplitChannels(img, red, gre, blu, null);
                        BravaRexKit.AVL.MergeChannels(red, gre, blu, null, noAlf);
                        BravaRexKit.AVL.SaveImageToJpeg(noAlf, outName, 75, false);
                    }
                }
                else
                {
                    BravaRexKit.AVL.SaveImageToJpeg(img, outName, 75, false);
                }
            }
        }

        /// <summary>
        /// Renders the ROI shape as a region of roiSize and draws it in white onto a new UInt8
        /// image with colorDepth channels. The image is then scaled by RescaleBitmap and saved to
        /// filePath, so an invalid downsample makes this throw before anything is saved.
        /// </summary>
        public static void SaveSelectedRoi(RoiShape roi, Size roiSize,
                                           int downsample, float scale, int colorDepth, string filePath)
        {
            using (var region = new BravaRex.Region())
            {
                roi.Render(roiSize.Width, roiSize.Height, region);
                using (var roiBmp = new BravaRex.Image(roiSize.Width, roiSize.Height, BravaRex.PlainType.UInt8, colorDepth))
                {
                    BravaRexKit.AVL.DrawRegion(roiBmp, region, BravaRex.Pixel.White, 1);
                    RescaleBitmap(roiBmp, downsample, scale);
                    BravaRexKit.AVL.SaveImage(roiBmp, filePath);
                }
            }
        }

        /// <summary>
        /// Resizes ioImage in place to (size / 2^downsample) * scale, truncating to int after each
        /// step. Example: 1000x600 with downsample 2 and scale 1.5 gives 250x150, then 375x225. The
        /// early return needs both downsample &lt;= 0 and scale 1; a negative downsample with
        /// another scale enlarges, because 2^-1 = 0.5 divides the size. It throws when either side
        /// truncates to 0.
        /// </summary>
        public static void RescaleBitmap(BravaRex.Image ioImage, int downsample, float scale)
        {
            if (downsample <= 0 && Math.Abs(scale - 1) <= float.Epsilon)
                return;

            var width = (int)(ioImage.Width / Math.Pow(2, downsample));
            var height = (int)(ioImage.Height / Math.Pow(2, downsample));
            height = (int)(height * scale);
            width = (int)(width * scale);

            if (width == 0 || height == 0)
                throw new Exception(trans.Tr("Downsampling value is too big."));

            using (var outImage = new BravaRex.Image())
            {
                BravaRexKit.AVL.ResizeImage(ioImage, width, height,
                        BravaRex.ResizeMethod.Area, outImage);
                ioImage.Reset(outImage);
            }
        }

        public static bool ImageNeedsResize(this BravaRex.Image image, int targetWidth, int targetHeight)
        {
            return image.Width != targetWidth || image.Height != targetHeight;
        }

        /// <summary>
        /// Resizes in place only when a dimension differs from the target, so an image already at
        /// the target size is left untouched.
        /// </summary>
        public static void ResizeImageIfNeeded(this BravaRex.Image image, int targetWidth, int targetHeight, BravaRex.ResizeMethod mode = BravaRex.ResizeMethod.Area)
        {
            if (!ImageNeedsResize(image, targetWidth, targetHeight))
                return;

            using (var resized = new BravaRex.Image())
            {
                BravaRexKit.AVL.ResizeImage(image, targetWidth, targetHeight, mode, resized);
                image.Reset(resized);
            }
        }

        /// <summary>
        /// Runs the library preprocessing script, with the optional ROI, into a new image that the
        /// caller must dispose.
        /// </summary>
        public static BravaRex.Image PreprocessImage(BravaRex.Image image, BravaRex.NullableRef<BravaRex.Region> roi, string script, ModelVersion modelVersion)
        {
            var result = new BravaRex.Image();

            // Models below version 2.7 get linear interpolation, and later ones get area
            // interpolation; the enum value is passed on as an int.
            var interpol = modelVersion < new ModelVersion(2, 7) ? Interpolation.INTER_LINEAR : Interpolation.INTER_AREA;
            BravaRexKit.AVL.DL_PreprocessImage_Internal(image, roi, script, result, (int)interpol);

            return result;
        }

        /// <summary>
        /// Loads the training image, runs the custom JSON parameter script if there is one, and
        /// then applies grayscale, downsample and scale in one library call. The result is saved to
        /// the element's preprocessed path. The custom script always runs first, on the image as
        /// loaded, before any downsampling.
        /// </summary>
        public static void SavePreprocessedImage(TrainingElement element, PreprocessingParameters p, string parameters, float scale = 1)
        {
            using (var img = new BravaRex.Image())
            using (var newImage = new BravaRex.Image())
            {
                BravaRexKit.AVL.LoadImage(element.FullPath, false, img);

                // preprocess image using custom parameters from the json configuration
                CustomParameters_Preprocess(img, parameters);

                BravaRexKit.AVL.DL_PreprocessTrainingImage_Internal(img,
                                p.ToGrayscale, p.Downsample, scale, newImage);
                BravaRexKit.AVL.SaveImage(newImage, null, element.PreprocessedPath, false);
            }
        }

        /// <summary>
        /// Helper function for preprocessing cropped images (imageroi model type).
        /// </summary>
        public static void SaveCroppedPreprocessedImage(TrainingElement element, PreprocessingParameters p, string parameters)
        {
            using (var img = new BravaRex.Image())
            using (var cropped = new BravaRex.Image())
            using (var preprocessed = new BravaRex.Image())
            {
                BravaRexKit.AVL.LoadImage(element.FullPath, false, img);

                // preprocess image using custom parameters from the json configuration
                CustomParameters_Preprocess(img, parameters);

                // Only a rectangle ROI crops, and it uses the image after the custom script has
                // run. Any other shape preprocesses the whole image, and both branches fix the
                // scale at 1.
                if (element.Roi.CurrentType == RoiShape.Type.Rectangle)
                {
                    BravaRexKit.AVL.CropImageToRectangle(img, element.Roi.Rectangle,
                        null, BravaRex.CropScaleMode.InputScale, BravaRex.InterpolationMethod.Bilinear, 0, new BravaRex.Pixel(), cropped);
                    BravaRexKit.AVL.DL_PreprocessTrainingImage_Internal(cropped, p.ToGrayscale, p.Downsample, 1, preprocessed);
                }
                else
                {
                    BravaRexKit.AVL.DL_PreprocessTrainingImage_Internal(img, p.ToGrayscale, p.Downsample, 1, preprocessed);
                }

                BravaRexKit.AVL.SaveImage(preprocessed, null, element.PreprocessedPath, false);
            }
        }

        /// <summary>
        /// Run the preprocess script from the given string if parameters are provided.
        /// Otherwise leave the original image unchanged.
        /// </summary>
        public static void CustomParameters_Preprocess(BravaRex.Image img, string parameters)
        {
            if (string.IsNullOrEmpty(parameters))
                return;

            using (var newImage = new BravaRex.Image())
            {
                BravaRexKit.AVL.DL_Preprocess_Internal(img, parameters, newImage);
                // img is replaced in place, so both training savers go on using the same object
                // after this call.
                img.Reset(newImage);
            }
        }

        /// <summary>
        /// Integer codes that PreprocessImage passes to DL_PreprocessImage_Internal according to
        /// the model version.
        /// </summary>
        private enum Interpolation
        {
            INTER_LINEAR = 1,
            INTER_AREA = 3
        }

        /// <summary>
        /// Builds an RGBA overlay at origin's size. The heatmap is resized if needed and
        /// thresholded at minThreshold. Pixels in that region are colorized with the heat palette
        /// between minThreshold and maxThreshold, and every pixel outside is drawn with a zero
        /// pixel. An alpha plane is then appended. If no pixel passes the threshold, a zero
        /// four-channel image is returned instead. The caller owns the result.
        /// </summary>
        public static BravaRex.Image MakeHeatmapForImage_Version1(BravaRex.Image inputImage,
                                                                BravaRex.Image origin,
                                                                BravaRex.Region roi, int minThreshold, int? maxThreshold)
        {
            var heatmapMask = new BravaRex.Image();

            // scale image if not matching with crop
            if (inputImage.Width != origin.Width || inputImage.Height != origin.Height)
            {
                BravaRexKit.AVL.ResizeImage(inputImage, origin.Width, origin.Height,
                        BravaRex.ResizeMethod.Area, heatmapMask);
            }
            else
            {
                // The image created above is disposed before heatmapMask is replaced by one
                // constructed from inputImage.
                heatmapMask?.Dispose();
                heatmapMask = new BravaRex.Image(inputImage);
            }

            using (BravaRex.Region heatmapRoi = new BravaRex.Region())
            {
                BravaRexKit.AVL.ThresholdToRegion(heatmapMask, null, minThreshold, default(int?), 0, heatmapRoi);
                if (heatmapRoi.Size <= 0) // Is no ROI -> heatmap is empty -> use only diff image
                {
                    using (var emptyHeatmap = new BravaRex.Image())
                    {
                        // The empty result keeps four channels, matching the channel count of the
                        // normal path after AddChannel.
                        BravaRexKit.AVL.EmptyImage(heatmapMask.Width, heatmapMask.Height,
                            new BravaRex.Pixel(), 4, BravaRex.PlainType.UInt8, emptyHeatmap);
                        heatmapMask.Reset(emptyHeatmap);
                        return heatmapMask;
                    }
                }

                using (BravaRex.ColorizeImageState colorize = new BravaRex.ColorizeImageState())
                using (BravaRex.Image colorizeResult = new BravaRex.Image())
                {
                    BravaRexKit.AVL.ColorizeImage(colorize, heatmapMask, heatmapRoi,
                            BravaRex.ColorPalette.HeatColors, false,
                            minThreshold, maxThreshold, colorizeResult);
                    heatmapMask.Reset(colorizeResult);
                }

                using (BravaRex.Image empty = new BravaRex.Image())
                using (BravaRex.Image emptyDepth1 = new BravaRex.Image())
                using (BravaRex.Region roiInverted = new BravaRex.Region())  // Complement to heatmapRoi
                {
                    // The complement covers every pixel outside the thresholded area and is used
                    // both to blank the colour and to zero the alpha.
                    BravaRexKit.AVL.RegionComplement(heatmapRoi, roiInverted);

                    BravaRexKit.AVL.DrawRegion(heatmapMask, roiInverted, new BravaRex.Pixel(), 1);

                    // Transparency for "heatmap only"
                    BravaRexKit.AVL.EmptyImage(heatmapMask.Width, heatmapMask.Height,
                                                new BravaRex.Pixel(0.5f, 0.5f, 0.5f, 0.5f),
                                                1,
                                                BravaRex.PlainType.Real, empty);

                    // Last value is alpha chanel 1 - heat map, 0 - transparent (show only diff image)
                    BravaRexKit.AVL.DrawRegion(empty, roiInverted, new BravaRex.Pixel(), 1); // Empty alpha chanel - show only diff imgae
                    // The alpha plane starts at 0.5 everywhere and is zeroed outside the region.
                    // Multiplying by 200 gives 100 inside, so after conversion to UInt8 the alpha
                    // is 100 on the heatmap and 0 elsewhere.
                    BravaRexKit.AVL.MultiplyImage(empty, 200f, emptyDepth1);
                    BravaRexKit.AVL.ConvertPixelType(emptyDepth1, BravaRex.PlainType.UInt8, 0, empty);

                    // Keeps the first three channels of the colorized image and appends the UInt8
                    // plane as alpha.
                    AddChannel(heatmapMask, empty);
                }
            }

            return heatmapMask;
        }

        /// <summary>
        /// Creates heatmap based on preprocessing method to get different image channels
        /// </summary>
        public static BravaRex.Image MakeHeatmapForImage_Version_DF_Threshold(BravaRex.Image inputImage, BravaRex.Image origin, int minThreshold)
        {
            // heatm is a new three-channel image of origin's size. Pixels that pass minThreshold
            // are drawn red on it, and an alpha plane is appended whose value is 128 in that
            // region. heatmapMask is only used for thresholding and is disposed before heatm is
            // returned to the caller.
            var heatmapMask = new BravaRex.Image();
            var heatm = new BravaRex.Image(origin.Width, origin.Height, BravaRex.PlainType.UInt8, 3);

            // scale image if not matching with crop
            if (inputImage.Width != origin.Width || inputImage.Height != origin.Height)
                BravaRexKit.AVL.ResizeImage(inputImage, origin.Width, origin.Height, BravaRex.ResizeMethod.Area, heatmapMask);
            else
            {
                heatmapMask.Dispose();
                heatmapMask = new BravaRex.Image(inputImage);
            }
            
            using (var alpha = new BravaRex.Image())
            {
                BravaRexKit.AVL.EmptyImage(origin.Width, origin.Height, new BravaRex.Pixel(), 1, BravaRex.PlainType.UInt8, alpha);
                using (BravaRex.Region heatmapRoi = new BravaRex.Region())
                {                   
                    BravaRexKit.AVL.ThresholdToRegion(heatmapMask, null, minThreshold, default(int?), 0, heatmapRoi); // convert image to region                   
                    BravaRexKit.AVL.DrawRegion(heatm, heatmapRoi, BravaRex.Pixel.Red, 1); // color threshold above region
                    BravaRexKit.AVL.DrawRegion(alpha, heatmapRoi, new BravaRex.Pixel(128, 0, 0, 0), 1); // check region above to get transparency channel
                    AddChannel(heatm, alpha);
                }
            }

            heatmapMask.Dispose();
            return heatm;
        }

        /// <summary>
        /// Splits image with null as the fourth output, so any existing fourth channel is dropped.
        /// It then resets image to its first three channels merged with the given alpha plane.
        /// </summary>
        private static void AddChannel(BravaRex.Image image, BravaRex.Image alpha)
        {
            using (var red = new BravaRex.Image())
            using (var gre = new BravaRex.Image())
            using (var blu = new BravaRex.Image())
            using (var rgba = new BravaRex.Image())
            {
                BravaRexKit.AVL.SplitChannels(image, red, gre, blu, null);
                BravaRexKit.AVL.MergeChannels(red, gre, blu, alpha, rgba);
                image.Reset(rgba);
            }
        }

        /// <summary>
        /// Passes the whole rendering to one library call, switching normalisation and smoothing on
        /// or off; the other literal arguments are the same on every call.
        /// </summary>
        public static BravaRex.Image MakeHeatmapForImage_Version2(BravaRex.Image inHeatmap,
                                                               BravaRex.Image origin,
                                                               int minThreshold,
                                                               int? maxThreshold,
                                                               BravaRex.Region roi,
                                                               bool useNormalisation,
                                                               bool useSmoothing)
        {
            var resultHeatmap = new BravaRex.Image();
            BravaRexKit.AVL.DL_RenderHeatmap_Internal(inHeatmap, origin, roi, minThreshold, maxThreshold,
                                                    useNormalisation, useSmoothing, 20, 1, 0.6f, resultHeatmap);
            return resultHeatmap;
        }

        /// <summary>
        /// Normalizes heatm inside roi to 0..255 and maps the three raw thresholds through the same
        /// value*mul + add transform, clamped to 0..255. Example: with mul 2 and add -20,
        /// thresholds 10, 60 and 200 become 0, 100 and 380, and 380 clamps to 255. The map is
        /// Gaussian smoothed and visualized over origin with the heat palette. The result is then
        /// blended as 0.4 origin plus 0.6 heatmap.
        /// </summary>
        public static BravaRex.Image MakeHeatmapForImage_Version3(BravaRex.Image heatm,
        BravaRex.Image origin,
        BravaRex.Region roi,
        int minimum,
        int medium,
        int maximum)
        {
            BravaRex.Image resultHeatmap = new BravaRex.Image();

            using (var s = new BravaRex.Image())
            using (var t = new BravaRex.Image())
            {
                float mul, add;
                BravaRexKit.AVL.NormalizeImage(heatm, roi, 0f, 255f, 0f, 0f, default(float?), default(float?), s, out mul, out add);
                float min = (float)Math.Max(0, Math.Min(255, minimum * mul + add));
                float med = (float)Math.Max(0, Math.Min(255, medium * mul + add));
                float max = (float)Math.Max(0, Math.Min(255, maximum * mul + add));

                // Clamping med keeps min <= med <= max for the Heatmap even when medium lies
                // outside the other two.
                med = Math.Max(min, Math.Min(max, med));

                BravaRexKit.AVL.SmoothImage_Gauss(s, roi, (float)1f, null, (float)1f, t);

                using (var colorHeatmap = new BravaRex.Heatmap(t, (int)min, (int)med, (int)max))
                {
                    BravaRexKit.AVL.VisualizeHeatmap(origin, colorHeatmap, BravaRex.ColorPalette.HeatColors, 10, false, true, resultHeatmap);
                    // When the depths match, origin is blended directly; otherwise a three-channel
                    // version of origin is blended into resultHeatmap.
                    if (origin.Depth == resultHeatmap.Depth)
                        BravaRexKit.AVL.BlendImages(origin, resultHeatmap, 0.4f, 0.6f, resultHeatmap);
                    else
                    {
                        using (BravaRex.Image inputImageRgb = new BravaRex.Image())
                        {
                            BravaRexKit.AVL.ConvertToMultichannel(origin, null, 3, inputImageRgb);
                            BravaRexKit.AVL.BlendImages(inputImageRgb, resultHeatmap, 0.4f, 0.6f, resultHeatmap);
                        }
                    }
                }
            }

            return resultHeatmap;
        }

        /// <summary>
        /// Null heatmapVersion selects Version1. Any non-null value selects Version2 with
        /// normalisation and smoothing on, and the number itself is never examined.
        /// </summary>
        public static BravaRex.Image MakeHeatmapForImage(BravaRex.Image inputImage,
                                                       BravaRex.Image origin,
                                                       int minThreshold,
                                                       int? maxThreshold,
                                                       BravaRex.Region roi,
                                                       int? heatmapVersion)
        {
            return heatmapVersion == null ? MakeHeatmapForImage_Version1(inputImage, origin,
                                                                        roi, minThreshold,
                                                                        maxThreshold)
                    : MakeHeatmapForImage_Version2(inputImage, origin, minThreshold,
                                                   maxThreshold, roi, true, true);
        }

        /// <summary>
        /// Renders the shape at the given size and returns its complement, the area outside the
        /// ROI, as a new region the caller must dispose.
        /// </summary>
        internal static BravaRex.Region RenderThumbnailRoi(RoiShape roiRect, Size size)
        {
            using (BravaRex.Region roi = new BravaRex.Region())
            {
                roiRect.Render(size.Width, size.Height, roi);

                var thumbnailRoi = new BravaRex.Region();
                BravaRexKit.AVL.RegionComplement(roi, thumbnailRoi);
                return thumbnailRoi;
            }
        }

        /// <summary>
        /// Fits the image inside thumbnailSize, keeping the aspect ratio by dividing both sides by
        /// the larger ratio, and clamps each side to at least 1. Example: 1600x900 into 200x150
        /// gives ratios 8 and 6, so the scale is 8 and the result is 200x112. A smaller image is
        /// enlarged instead: 100x50 into the same size becomes 200x100.
        /// </summary>
        internal static Image CreateThumbnail(BravaRex.Image image, SizeF thumbnailSize)
        {
            var scale_x = image.Width / thumbnailSize.Width;
            var scale_y = image.Height / thumbnailSize.Height;
            var scale = Math.Max(scale_x, scale_y);
            var scaleInts = Math.Max(1,image.Width / scale);
            var width = Math.Max(1, (int)(scaleInts));
            var height = Math.Max(1, (int)(image.Height / scale));
            using (var resized = new BravaRex.Image())
            {
                BravaRexKit.AVL.ResizeImage(image, width, height,
                    BravaRex.ResizeMethod.Area, resized);
                return resized.CreateBitmap();
            }
        }

        /// <summary>
        /// Loads a mask image and thresholds it at 1, so zero pixels stay outside the returned
        /// region, which the caller owns.
        /// </summary>
        public static BravaRex.Region ImportMaskFromFile(string maskPath)
        {
            using (var mask = new BravaRex.Image())
            {
                BravaRex.Region roi = new BravaRex.Region();

                BravaRexKit.AVL.LoadImage(maskPath, false, mask);
                BravaRexKit.AVL.ThresholdToRegion(mask, default(BravaRex.NullableRef<BravaRex.Region>),
                                                1, default(int?), 0, roi);
                return roi;
            }
        }

        /// <summary>
        /// Converts the region to an image and saves it to fileName.
        /// </summary>
        public static void SaveMask(string fileName, BravaRex.Region region)
        {
            using (var mask = new BravaRex.Image())
            {
                BravaRexKit.AVL.RegionToImage(region, mask);
                BravaRexKit.AVL.SaveImage(mask, fileName);
            }
        }

        /// <summary>
        /// A four-channel image is copied pixel by pixel into a new Bitmap, which defaults to
        /// 32-bit ARGB and is stored as BGRA in memory. The first and third bytes are swapped and
        /// alpha is kept. Images of any other depth go through CreateBitmap.
        /// </summary>
        public static Bitmap ConvertBravarexImageToBitmap(BravaRex.Image image)
        {
            Bitmap bitmap;
            if (image.Depth == 4) // bitmap image created without searching for Alpha channel - problem with heatmap
            {
                bitmap = new Bitmap(image.Width, image.Height);
                var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                var src = image.Data; // data pointer
                for (var y = 0; y < image.Height; ++y)
                {
                    unsafe
                    {
                        // Rows are addressed by Stride and Pitch separately because either buffer
                        // may pad its rows beyond width * 4 bytes.
                        var p = (byte*)(void*)(data.Scan0 + y * data.Stride);
                        var i = (byte*)(void*)(src + y * image.Pitch);
	                    for (var x = 0; x < image.Width; ++x)
	                    {
                            p[0] = i[2]; // blue
                            p[1] = i[1]; // gre
		                    p[2] = i[0]; // red
		                    p[3] = i[3]; // alpha
		                    p += 4;
                            i += 4;
	                    }
	                }
                }
                // The locked bits must be released before the bitmap can be used or returned.
                bitmap.UnlockBits(data);
            }
            else
                 bitmap = image.CreateBitmap();

            return bitmap;
        }

        /// <summary>
        /// Converts the heatmap with ConvertBravarexImageToBitmap, keeping its alpha, into
        /// sourceBitmap and draws it over heatmapBitmap, which holds the source image. The result
        /// is saved as PNG. Source and destination rectangles both use the source image's size, so
        /// a heatmap of equal size maps pixel for pixel.
        /// </summary>
        public static void RenderHeatmapToFile(string path, BravaRex.Image source, BravaRex.Image heatmap)
        {
            using (Bitmap sourceBitmap = ConvertBravarexImageToBitmap(heatmap))
            using (Bitmap heatmapBitmap = source.CreateBitmap())
            {
                using (var thumbnailGraphics = System.Drawing.Graphics.FromImage(heatmapBitmap))
                {
                    thumbnailGraphics.DrawImage(sourceBitmap, new Rectangle(0, 0, heatmapBitmap.Width, heatmapBitmap.Height),
                                                                0, 0, heatmapBitmap.Width, heatmapBitmap.Height, GraphicsUnit.Pixel);
                }
                heatmapBitmap.Save(path, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Draws the heatmap over the source with black made transparent and every pixel's alpha
        /// multiplied by 0.6 through Matrix33. It then draws each contour path on top and saves the
        /// result as JPEG; contours may be null.
        /// </summary>
        public static void RenderHeatmapToFile_Simple(string path, BravaRex.Image source, BravaRex.Image heatmap, List<BravaRex.SafeList<BravaRex.Path>> contours)
        {
            var transparectyColorMatix = new ColorMatrix();
            transparectyColorMatix.Matrix33 = 0.6f;
            using (ImageAttributes attrib = new ImageAttributes())
            {
                attrib.SetColorMatrix(transparectyColorMatix,
                    ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                using (Bitmap heatmapBitmap = heatmap.CreateBitmap())
                using (Bitmap sourceBitmap = source.CreateBitmap())
                {
                    heatmapBitmap.MakeTransparent(Color.Black);
                    using (var thumbnailGraphics = System.Drawing.Graphics.FromImage(sourceBitmap))
                    {
                        thumbnailGraphics.DrawImage(heatmapBitmap, new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height),
                                                                    0, 0, sourceBitmap.Width, sourceBitmap.Height, GraphicsUnit.Pixel,
                                                                    attrib);
                        if (contours != null)
                            foreach (BravaRex.SafeList<BravaRex.Path> contoursList in contours)
                            {
                                foreach (BravaRex.Path p in contoursList)
                                    DrawPath(thumbnailGraphics, p);
                            }
                    }
                    sourceBitmap.Save(path, ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>
        /// Clears the graphics transform so points are drawn in raw pixel coordinates, and restores
        /// it at the end. Each path is drawn as a 2px gray line with a 1px white line on top.
        /// Closed paths are drawn as polygons and open ones as polylines.
        /// </summary>
        public static void DrawPath(System.Drawing.Graphics g, BravaRex.Path path)
        {
            if (path.Empty || path.Size == 1)  // the dispay code may crash for one-point paths
                return;
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            var transf = g.Transform;
            g.ResetTransform();
            var pts = new System.Drawing.PointF[path.Size];
            for (var i = 0; i < path.Size; i++)
            {
                var p = path[i];
                pts[i] = p.ToPointF();
            }
            using (var outlinePen = new Pen(Color.Gray, 2.0f))
            {
                if (path.Closed)
                    g.DrawPolygon(outlinePen, pts);
                else
                    g.DrawLines(outlinePen, pts);
            }
            using (var fillPen = new Pen(Color.White, 1.0f))
            {
                if (path.Closed)
                    g.DrawPolygon(fillPen, pts);
                else
                    g.DrawLines(fillPen, pts);
            }
            g.Transform = transf;
        }

        /// <summary>
        /// Reads only the format information of the file into a default-initialized struct and
        /// returns it, without returning pixel data.
        /// </summary>
        internal static BravaRex.ImageFormat LoadImageSize(string fileName)
        {
            BravaRex.ImageFormat size = default(BravaRex.ImageFormat);
            BravaRexKit.AVL.LoadImageFormat(fileName, false, ref size);
            return size;
        }
    }
}
