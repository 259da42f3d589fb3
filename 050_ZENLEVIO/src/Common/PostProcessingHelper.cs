/*
 * Maps each post-processing choice to a translated tooltip text and an icon, and turns a source
 * image into a display-only processed copy. The two dictionaries and the general tip are static
 * and shared by every caller; Retranslate rebuilds them from the translator.
 * ApplyPostProcessingToImage dispatches on the method and writes into a buffer the caller owns.
 * ApplyPostProcessingToImageAsBitmap wraps it with a temporary buffer and hands back a Bitmap.
 */
using ZENLEVIO.Controls.Properties;
using BravaRex;
using BravaRexKit;
using System;
using System.Collections.Generic;
using System.Drawing;
using Image = BravaRex.Image;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// The numeric values are also used as drop-down item indexes by the selector button, so they
    /// must stay contiguous from 0 and in the same order as the dictionary entries below.
    /// </summary>
    public enum PostProcessingMethod
    {
        None = 0,
        Colorize = 1,
        Negate = 2,
        Normalize = 3,
        Divide256 = 4,
        Divide16 = 5,
        Average = 6,
        CorrectGamma = 7,
    }

    public static class PostProcessingHelper
    {
        /// <summary>
        /// Retranslate assigns a new dictionary instead of editing this one, so any code holding
        /// the old reference keeps the old texts until it reads the field again.
        /// </summary>
        public static Dictionary<PostProcessingMethod, string> PostProcessingTipDictionary = new Dictionary<PostProcessingMethod, string>()
        {
            { PostProcessingMethod.None, Translator.Tr("Display original image") },
            { PostProcessingMethod.Colorize, Translator.Tr("Colorize") },
            { PostProcessingMethod.Negate, Translator.Tr("Negate") },
            { PostProcessingMethod.Normalize, Translator.Tr("Normalize") },
            { PostProcessingMethod.Divide256, Translator.Tr("Divide pixels by 256 (for 16-bit images)") },
            { PostProcessingMethod.Divide16, Translator.Tr("Divide pixels by 16 (for 12-bit images)") },
            { PostProcessingMethod.Average, Translator.Tr("Average image channels") },
            { PostProcessingMethod.CorrectGamma, Translator.Tr("Correct gamma") + " (Ɣ=0.45)" },
        };

        /// <summary>
        /// These bitmaps are shared resources that every selector button uses directly, so callers
        /// should not dispose or alter them.
        /// </summary>
        public static Dictionary<PostProcessingMethod, Bitmap> PostProcessingImageDictionary = new Dictionary<PostProcessingMethod, Bitmap>()
        {
            { PostProcessingMethod.None, Resources.EffectNone },
            { PostProcessingMethod.Colorize, Resources.EffectColorize },
            { PostProcessingMethod.Negate, Resources.EffectNegate },
            { PostProcessingMethod.Normalize, Resources.EffectNormalize },
            { PostProcessingMethod.Divide256, Resources.EffectDivide256 },
            { PostProcessingMethod.Divide16, Resources.EffectDivide16 },
            { PostProcessingMethod.Average, Resources.EffectAverage },
            { PostProcessingMethod.CorrectGamma, Resources.EffectGamma },
        };

        /// <summary>
        /// This is the text the selector button shows as its own caption.
        /// </summary>
        public static string PostProcessingTip = Translator.Tr("Select additional post-processing function for the background image.\nThis function is only for visualization purpose and does not affect \nan input image.\n\nTurn this option off to reduce the program execution time.");

        /// <summary>
        /// Rebuilds the texts in the current translation, using the same keys and wording as the
        /// field initializers, so they stay identical in the untranslated case.
        /// </summary>
        public static void Retranslate()
        {
            PostProcessingTipDictionary = new Dictionary<PostProcessingMethod, string>()
            {
                { PostProcessingMethod.None, Translator.Tr("Display original image") },
                { PostProcessingMethod.Colorize, Translator.Tr("Colorize") },
                { PostProcessingMethod.Negate, Translator.Tr("Negate") },
                { PostProcessingMethod.Normalize, Translator.Tr("Normalize") },
                { PostProcessingMethod.Divide256, Translator.Tr("Divide pixels by 256 (for 16-bit images)") },
                { PostProcessingMethod.Divide16, Translator.Tr("Divide pixels by 16 (for 12-bit images)") },
                { PostProcessingMethod.Average, Translator.Tr("Average image channels") },
                { PostProcessingMethod.CorrectGamma, Translator.Tr("Correct gamma") + " (Ɣ=0.45)" },
            };
            PostProcessingTip = Translator.Tr("Select additional post-processing function for the background image.\nThis function is only for visualization purpose and does not affect \nan input image.\n\nTurn this option off to reduce the program execution time.");
        }

        /// <summary>
        /// postProcessedBuffer is the output and is never replaced, so the caller keeps ownership
        /// of both images.
        /// </summary>
        public static void ApplyPostProcessingToImage(Image originalImage, PostProcessingMethod method, Image postProcessedBuffer)
        {
            if (postProcessedBuffer == null)
                throw new ArgumentNullException(nameof(postProcessedBuffer));
            if (originalImage == null)
                throw new ArgumentNullException(nameof(originalImage));

            // None and any value with no case fall through to default, where the buffer is reset
            // from the original image.
            switch (method)
            {
                case PostProcessingMethod.Colorize:
                    // origin is a temporary single-channel image in UInt8 or UInt16 that the
                    // colorizer reads from, and it is disposed before the method returns.
                    using (var origin = new Image())
                    {
                        if (originalImage.Depth != 1)
                        {
                            // Multi-channel input is first averaged into one channel, because the
                            // colorizer is given a single-channel image.
                            AVL.AverageChannels(originalImage, origin);
                            if (origin.Type != PlainType.UInt16 && origin.Type != PlainType.UInt8)
                            {
                                // The averaged image is both the source and the target of the type
                                // conversion, so a copy serves as the input.
                                using (var copy = new Image(origin))
                                    AVL.ConvertPixelType(copy, PlainType.UInt8, 0, origin);
                            }
                        }
                        else if (originalImage.Type != PlainType.UInt16 && originalImage.Type != PlainType.UInt8)
                        {
                            AVL.ConvertPixelType(originalImage, PlainType.UInt8, 0, origin);
                        }
                        // Neither branch above writes to origin for single-channel UInt8 or UInt16
                        // input, so origin is still the empty image from above and is reset from
                        // originalImage here.
                        if (origin.Width != originalImage.Width || origin.Height != originalImage.Height)
                            origin.Reset(originalImage);
                        using (var ics = new ColorizeImageState())
                            AVL.ColorizeImage(ics, origin, ColorPalette.Paint, false, null, null, postProcessedBuffer);
                    }
                    break;
                case PostProcessingMethod.Negate:
                    AVL.NegateImage(originalImage, postProcessedBuffer);
                    break;
                case PostProcessingMethod.Normalize:
                    // Stretches the pixel values toward the range 0 to 255. The bias and scale it
                    // reports are discarded.
                    AVL.NormalizeImage(originalImage, 0, 255, 0, 0, null, null, postProcessedBuffer, out float biasOut, out float scaleOut);
                    break;
                case PostProcessingMethod.Divide256:
                    // For example, a 16-bit pixel of 51200 becomes 200, which fits an 8-bit
                    // display range.
                    AVL.DivideImage(originalImage, 256, postProcessedBuffer);
                    break;
                case PostProcessingMethod.Divide16:
                    // For example, a 12-bit pixel of 3200 becomes 200.
                    AVL.DivideImage(originalImage, 16, postProcessedBuffer);
                    break;
                case PostProcessingMethod.Average:
                    AVL.AverageChannels(originalImage, postProcessedBuffer);
                    break;
                case PostProcessingMethod.CorrectGamma:
                    // Int32 and Real input skip gamma and give the original image unchanged.
                    if (originalImage.Type != PlainType.Int32 && originalImage.Type != PlainType.Real)
                        AVL.CorrectGamma(originalImage, 0.45f, postProcessedBuffer);
                    else
                        postProcessedBuffer.Reset(originalImage);
                    break;
                default:
                    postProcessedBuffer.Reset(originalImage);
                    break;
            }
        }

        /// <summary>
        /// The temporary buffer is disposed when the method returns. The returned Bitmap belongs to
        /// the caller.
        /// </summary>
        public static Bitmap ApplyPostProcessingToImageAsBitmap(Image originalImage, PostProcessingMethod method)
        {
            using (var postProcessedBuffer = new Image())
            {
                ApplyPostProcessingToImage(originalImage, method, postProcessedBuffer);
                return postProcessedBuffer.CreateBitmap();
            }
        }
    }
}
