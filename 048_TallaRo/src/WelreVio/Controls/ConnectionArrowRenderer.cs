/*
 * Draws the small arrow schemes that show how a connection mode maps one pin type onto another.
 * Each scheme is a cell cut from one resource image, laid out in two columns, with isInput
 * choosing the right-hand one, and 12-pixel rows, one per group of mode flags. The type-based
 * overload works out a mode and hands it to the mode-based overload. That overload picks the cell,
 * tints it black or red with a color matrix, and scales it into the destination rectangle,
 * mirroring it when not drawing rightward.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using TallaRo.Controls;
using TallaRo.ProgramEditor.Drawing.Properties;
using ModeFlags = WelreVio.Program.ConnectionMode.ModeFlags;

namespace WelreVio.Controls
{
    public static class ConnectionArrowRenderer
    {
        /// <summary>
        /// Keeps red and adds a translation far above the channel maximum, drops green and blue,
        /// and keeps alpha, so every visible pixel comes out pure red with its original
        /// transparency.
        /// </summary>
        private static ColorMatrix InvalidArrowColorMatrix { get; } = new ColorMatrix(new [] { 
                                                                                            new float[] { 1, 0, 0, 0, 0 }, 
                                                                                            new float[] { 0, 0, 0, 0, 0 }, 
                                                                                            new float[] { 0, 0, 0, 0, 0 }, 
                                                                                            new float[] { 0, 0, 0, 1, 0 }, 
                                                                                            new float[] { 255, 0, 0, 0, 1 }, 
                                                                                        });

        /// <summary>
        /// Zeroes red, green and blue while keeping alpha, which turns the image into a black
        /// silhouette.
        /// </summary>
        private static ColorMatrix ValidArrowColorMatrix { get; } = new ColorMatrix(new[] { 
                                                                                            new float[] { 0, 0, 0, 0, 0 }, 
                                                                                            new float[] { 0, 0, 0, 0, 0 }, 
                                                                                            new float[] { 0, 0, 0, 0, 0 }, 
                                                                                            new float[] { 0, 0, 0, 1, 0 }, 
                                                                                            new float[] { 0, 0, 0, 0, 1 }, 
                                                                                        });
        
        /// <summary>
        /// Declared before OriginalArrowSchemeSize, whose initializer reads its width; static
        /// initializers run in textual order, so the image is loaded first.
        /// </summary>
        private static Image ArrowsImage { get; } = TallaRo.ProgramEditor.Drawing.Properties.Resources.select_input_types_arrows;

        /// <summary>
        /// Unscaled cell size: half the image width, for the two columns, by 12 pixels per row. It
        /// sets the source rectangle, while destRect decides the drawn size.
        /// </summary>
        private static Size OriginalArrowSchemeSize { get; } = new Size(ArrowsImage.Width / 2, 12);
        
        /// <summary>
        /// Rescaled on every read, for callers that lay out the destination rectangle.
        /// </summary>
        public static Size ArrowSchemeSize => HighDPIHelper.Rescale(OriginalArrowSchemeSize);

        /// <summary>
        /// Derives the mode from the two pin types and always draws the output column, left to
        /// right, in black. Example: a rank-1, non-nillable array of nillable items feeding a
        /// non-nillable scalar gives ArrayWithConditionals, which is row 4.
        /// </summary>
        public static void DrawScheme(Graphics graphics, PinDataType outputType, PinDataType inputType, Rectangle destRect)
        {
            ModeFlags scheme;

            // Array modes are chosen only when the output has more array dimensions than the
            // input. The nillability of the output's item type then picks between the two array
            // rows, and a nillable output adds Optional.
            if (outputType.ArrayRank > inputType.ArrayRank)
            {
                if (outputType.GetArrayItemType().IsNillable && !inputType.IsNillable)
                {
                    scheme = outputType.IsNillable ? ModeFlags.ArrayWithConditionals | ModeFlags.Optional : ModeFlags.ArrayWithConditionals;
                }
                else
                {
                    scheme = outputType.IsNillable ? ModeFlags.ArrayPure | ModeFlags.Optional : ModeFlags.ArrayPure;
                }
            }
            else if(outputType.IsNillable && !inputType.IsNillable)
            {
                scheme = ModeFlags.Optional;
            }
            else
            {
                scheme = ModeFlags.Normal;
            }

            DrawScheme(graphics, scheme, destRect, true);
        }

        public static void DrawScheme(Graphics graphics, ModeFlags mode, Rectangle destRect, bool rightDirection)
        {
            int type;
            // True only when all bits of ModePurpose are set, and then the right-hand column is
            // used.
            bool isInput = (mode & ModeFlags.ModePurpose) == ModeFlags.ModePurpose;
            // Invalid, Conversion and ModePurpose are masked out so they choose only the tint and
            // column, not the row. Any combination not listed draws nothing.
            switch (mode & ~(ModeFlags.Invalid | ModeFlags.Conversion | ModeFlags.ModePurpose))
            {
                case ModeFlags.Normal:
                    type = 0;
                    break;
                // Optional and Conditional share a row; the same holds for each pair below.
                case ModeFlags.Optional:
                case ModeFlags.Conditional:
                    type = 1;
                    break;
                case ModeFlags.ArrayPure:
                    type = 2;
                    break;
                case ModeFlags.ArrayPure | ModeFlags.Optional:
                case ModeFlags.ArrayPure | ModeFlags.Conditional:
                    type = 3;
                    break;
                case ModeFlags.ArrayWithConditionals:
                case ModeFlags.ArrayWithOptionals:
                    type = 4;
                    break;
                case ModeFlags.ArrayWithConditionals | ModeFlags.Optional:
                case ModeFlags.ArrayWithConditionals | ModeFlags.Conditional:
                case ModeFlags.ArrayWithOptionals | ModeFlags.Optional:
                case ModeFlags.ArrayWithOptionals | ModeFlags.Conditional:
                    type = 5;
                    break;
                case ModeFlags.Singleton:
                    type = 6;
                    break;
                case ModeFlags.Singleton | ModeFlags.Optional:
                case ModeFlags.Singleton | ModeFlags.Conditional:
                    type = 7;
                    break;
                default:
                    return;
            }

            // Source cell in image pixels: for example, an input scheme on row 3 starts at x equal
            // to the cell width and y = 36.
            var part = new Rectangle(new Point(OriginalArrowSchemeSize.Width * (isInput ? 1 : 0), OriginalArrowSchemeSize.Height * type), OriginalArrowSchemeSize);
            // ImageAttributes is disposable and created per call, so the using block releases it
            // after drawing.
            using (var imageAttributes = new ImageAttributes())
            {
                imageAttributes.SetColorMatrix((mode & ModeFlags.Invalid) == ModeFlags.Invalid ? InvalidArrowColorMatrix : ValidArrowColorMatrix);
                if (rightDirection)
                {
                    graphics.DrawImage(ArrowsImage, destRect, part.X, part.Y, part.Width, part.Height, GraphicsUnit.Pixel, imageAttributes);
                }
                else
                {
                    // The container saves the current transform, so EndContainer undoes the
                    // mirroring below and it does not carry into later drawing.
                    var container = graphics.BeginContainer();
                    graphics.ScaleTransform(-1, 1);
                    // The translation is prepended, so it applies before the flip and x becomes
                    // 2*X + Width - x, which maps destRect onto itself reversed. With X = 10 and
                    // Width = 20, the left edge 10 lands at 30 and the right edge 30 lands at 10.
                    graphics.TranslateTransform(-destRect.Width - 2 * destRect.X, 0);
                    graphics.DrawImage(ArrowsImage, destRect, part.X, part.Y, part.Width, part.Height, GraphicsUnit.Pixel, imageAttributes);
                    graphics.EndContainer(container);
                }
            }
        }
    }
}
