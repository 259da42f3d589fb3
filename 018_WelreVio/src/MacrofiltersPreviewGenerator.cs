/*
 * Renders macrofilter programs from a ProgramCanvas into bitmaps and packs several of them onto
 * one preview image. Each macrofilter first gets its own bitmap through MacrofilterWithBitmap,
 * with variants laid side by side and captioned. The bitmap sizes then drive a placement pass that
 * turns each size into a region on the final canvas. GenerateFinalBitmap allocates that canvas and
 * redraws every macrofilter into its region inside a framed, titled box, disposing each bitmap as
 * soon as it is painted. The single shared ProgramCanvas is resized and re-pointed at each variant
 * in turn, so these calls must run one after another.
 */
namespace WelreVio
{
    using TallaRo.Controls.Drawing;
    using WelreVio.Controls.ProgramEditor;
    using WelreVio.Program;
    using ZENLEVIO.Common;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Shares one ProgramCanvas and one pair of header fonts across every bitmap it generates.
    /// </summary>
    public class MacrofiltersPreviewGenerator
    {
        /// <summary>
        /// Thrown by GenerateFinalBitmap when the combined canvas cannot be allocated;
        /// GeneratePreviewsBitmap turns it into its error message.
        /// </summary>
        public class GenerationPreviewBitmapException : Exception
        {
            public GenerationPreviewBitmapException(string message)
                : base(message)
            {

            }
        }

        /// <summary>
        /// Pairs a macrofilter with its rendered bitmap so the bitmap can be measured for
        /// placement, then regenerated at a chosen width.
        /// </summary>
        public class MacrofilterWithBitmap
        {
            private Bitmap bmp;
            private Font headersFont;

            [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr memcpy(IntPtr dest, IntPtr src, UIntPtr count);

            public Macrofilter Macrofilter { get; private set; }

            public MacrofilterWithBitmap(Macrofilter macrofilter, Font headersFont)
            {
                this.Macrofilter = macrofilter;
                this.headersFont = headersFont;
            }

            public Bitmap Bitmap
            {
                get
                {
                    return this.bmp;
                }

                set
                {
                    this.bmp = value;
                }
            }

            /// <summary>
            /// Builds one bitmap holding every variant of the macrofilter, or only those whose
            /// FullLocationDescription matches variantName, placed left to right. It first sizes
            /// the canvas to fit the widest variant, then draws each variant into its own column.
            /// With more than one variant it adds a caption strip on top. bitmapPreferredWidth only
            /// ever widens the result, centring the content. A zero-height result gives a small
            /// placeholder bitmap.
            /// </summary>
            public void GenerateSingleMacrofilterBitmap(ProgramCanvas programEditor, int percentsOfOriginalSize, bool allBlocksActive, int? bitmapPreferredWidth, string variantName = null)
            {
                // A fixed starting size, so ProgramSize is measured from the same canvas size on
                // every call.
                programEditor.Size = new Size(100, 100);
                int maxHeight = 0;
                int maxWidth = 0;

                List<MacrofilterVariant> variants;

                // A name that matches no variant leaves the list empty, so maxHeight stays 0 and
                // the placeholder bitmap is produced.
                if (variantName == null)
                {
                    variants = this.Macrofilter.Variants.ToList();
                }
                else
                {
                    variants = this.Macrofilter.Variants.Where(x => x.FullLocationDescription == variantName).ToList();
                }

                foreach (MacrofilterVariant variant in variants)
                {
                    programEditor.ViewSource = new ProgramViewSource(variant);
                    if (programEditor.ProgramSize.Height > maxHeight)
                    {
                        maxHeight = programEditor.ProgramSize.Height;
                    }

                    if (programEditor.ProgramSize.Width > maxWidth)
                    {
                        maxWidth = programEditor.ProgramSize.Width;
                    }
                }

                // The scroll-bar allowance is added before rounding down to a multiple of 250. For
                // example, maxWidth 420 gives 450, which rounds down to 250.
                const int currenlyUsedWidthOfVerticalScrollers = 30;

                int v = maxWidth + currenlyUsedWidthOfVerticalScrollers;

                const int roundingWidthValue = 250;

                v = v / roundingWidthValue;
                v = v * roundingWidthValue;

                // With several variants, the whole row including the 3-pixel gaps is rounded down
                // to a multiple of 250 and shared back out. For example, 3 columns of 250 give
                // 756, which becomes 750, so each column is (750 - 6) / 3 = 248 wide.
                if (variants.Count > 1)
                {
                    int summaryWidth = v * variants.Count + MacrofiltersPreviewGenerator.xMarginBetweenVariants * (variants.Count - 1);

                    summaryWidth = summaryWidth / roundingWidthValue;
                    summaryWidth = summaryWidth * roundingWidthValue;

                    // Keeps the row from rounding down to zero when the columns together are
                    // narrower than 250.
                    if (summaryWidth < roundingWidthValue)
                    {
                        summaryWidth += roundingWidthValue;
                    }

                    v = (summaryWidth - MacrofiltersPreviewGenerator.xMarginBetweenVariants * (variants.Count - 1)) / variants.Count;
                }

                // Rounding down can leave the column narrower than the program, so one more 250
                // step is added. For example, with a 17-pixel scroll bar, 250 - 17 - 5 = 228 <
                // 420, so the width becomes 500.
                if (v - SystemInformation.VerticalScrollBarWidth - 5 < maxWidth)
                {
                    v = v + roundingWidthValue;
                }

                programEditor.Size = new Size(v, maxHeight);

                // Heights are measured again at the final canvas width, and only these second
                // measurements size the bitmap.
                maxHeight = 0;


                foreach (MacrofilterVariant variant in variants)
                {
                    programEditor.ViewSource = new ProgramViewSource(variant);

                    if (programEditor.ProgramSize.Height > maxHeight)
                    {
                        maxHeight = programEditor.ProgramSize.Height;
                    }
                }

                if (maxHeight == 0)
                {
                    this.bmp = new Bitmap(100, xMarginBetweenMacros);
                }
                else
                {
                    if (variants.Count > 1)
                    {
                        // Reserves room for the caption strip that is later opened up by shifting
                        // the rows down.
                        maxHeight += MacrofiltersPreviewGenerator.variantsHeaderHeight;
                    }

                    // The columns plus the gaps between them, rounded up to a multiple of 250. For
                    // example, 3 columns of 498 give (501 × 3) - 3 = 1500; adding 249 and dividing
                    // by 250 gives 6, so 1500.
                    int finalWidth = (programEditor.Width + MacrofiltersPreviewGenerator.xMarginBetweenVariants) * variants.Count - MacrofiltersPreviewGenerator.xMarginBetweenVariants;

                    finalWidth += roundingWidthValue - 1;
                    finalWidth = finalWidth / roundingWidthValue;
                    finalWidth = finalWidth * roundingWidthValue;

                    // The macrofilter name must fit in the header that PaintSingleMacro draws.
                    // When it is wider than the content, the preferred width is raised to the text
                    // width plus 50, rounded up to 250. For example, text 300 wide needs 350,
                    // which rounds up to 500.
                    SizeF stringSize = TextRenderer.MeasureText(Macrofilter.Name, this.headersFont, Size.Empty, TextFormatFlags.NoPrefix);

                    int stringSizeWithMargins = (int)stringSize.Width + 50;

                    if (finalWidth < stringSizeWithMargins)
                    {
                        if (bitmapPreferredWidth == null || bitmapPreferredWidth < stringSizeWithMargins)
                        {
                            bitmapPreferredWidth = stringSizeWithMargins;
                            bitmapPreferredWidth += roundingWidthValue - 1;
                            bitmapPreferredWidth /= roundingWidthValue;
                            bitmapPreferredWidth *= roundingWidthValue;
                        }
                    }

                    int addedMargin = 0;

                    // Surplus width is split evenly on both sides. For example, a preferred width
                    // of 500 against content 250 wide starts the first column at x = 125.
                    if (bitmapPreferredWidth != null && bitmapPreferredWidth.Value > finalWidth)
                    {
                        addedMargin = (bitmapPreferredWidth.Value - finalWidth) / 2;
                        finalWidth = bitmapPreferredWidth.Value;
                    }

                    var finalBitmap = new Bitmap(finalWidth, maxHeight);

                    // Paints the whole bitmap in the workspace color, so the margins and gaps
                    // between columns match the program background.
                    using (var graphics = Graphics.FromImage(finalBitmap))
                    using (var brush = new SolidBrush(MacrofiltersPreviewGenerator.macroBackgroundColor))
                    {
                        graphics.FillRectangle(brush, new Rectangle(0, 0, finalBitmap.Width, finalBitmap.Height));
                    }

                    int startRegion = addedMargin;

                    // The same canvas is re-pointed at each variant and drawn at the next column
                    // offset. The offset advances by the canvas width plus the variant gap, the
                    // same step the caption loop uses.
                    foreach (var variant in variants)
                    {
                        programEditor.ViewSource = new ProgramViewSource(variant);
                        programEditor.DrawToBitmap(finalBitmap,
                            new Rectangle(startRegion, 0, programEditor.Width, programEditor.Height),
                            allBlocksActive);
                        startRegion += programEditor.Width + MacrofiltersPreviewGenerator.xMarginBetweenVariants;
                    }

                    if (variants.Count > 1)
                    {
                        // Moves the drawn programs down by the header height to free the top strip
                        // for captions. The bottom 30 rows are dropped.
                        this.ScrollBitmapVertical(finalBitmap, MacrofiltersPreviewGenerator.variantsHeaderHeight);

                        var titlesRect = new Rectangle(0, 0, finalBitmap.Width, MacrofiltersPreviewGenerator.variantsHeaderHeight);

                        using (var graphics = Graphics.FromImage(finalBitmap))
                        using (var brush = new SolidBrush(finalBitmap.GetPixel(0, 0)))
                        using (var labelBackBrush = new LinearGradientBrush(titlesRect, MacrofiltersPreviewGenerator.labelsBackColor, MacrofiltersPreviewGenerator.labelsBackGradientEndColor, LinearGradientMode.Vertical))
                        using (var labelTextBrush = new SolidBrush(MacrofiltersPreviewGenerator.labelsTextColor))
                        {
                            // The strip still holds the pre-shift pixels, so it is first
                            // overwritten with the color of the top-left pixel.
                            graphics.FillRectangle(brush, titlesRect);

                            startRegion = addedMargin;

                            foreach (var variant in variants)
                            {
                                Rectangle rect = new Rectangle(startRegion, 0, programEditor.Width,
                                    MacrofiltersPreviewGenerator.variantsHeaderHeight);
                                graphics.FillPolygon(labelBackBrush, RoundedRectangle.GetItemOutlinePath(rect, 1, RoundedRectangle.CornersFlags.All), FillMode.Winding);

                                string str;

                                // The caption is the variant's own name for error handlers. For
                                // variant steps it is the fork name plus the variant label.
                                // Otherwise it is the parent macro's name.
                                if (variant.Structure == VariantStructure.ErrorHandler)
                                {
                                    str = variant.Name;
                                }
                                else
                                {
                                    if (variant.ParentMacro.Structure == MacroStructure.VariantStep)
                                    {
                                        str = variant.ParentMacro.Fork.Name + ": " + variant.Label.ToString();
                                    }
                                    else
                                    {
                                        str = variant.ParentMacro.Name;
                                    }
                                }

                                SizeF strSize = graphics.MeasureString(str, this.headersFont);
                                // Centred inside the column's rounded caption box using the
                                // measured text size.
                                graphics.DrawString(str, this.headersFont, labelTextBrush, rect.X + (rect.Width - strSize.Width) / 2, rect.Y + (rect.Height - strSize.Height) / 2);
                                startRegion += programEditor.Width + MacrofiltersPreviewGenerator.xMarginBetweenVariants;
                            }
                        }
                    }

                    this.bmp = finalBitmap;
                }
            }




            /// <summary>
            /// Moves every pixel row down by pixelsCount within the locked bitmap. Rows are copied
            /// from the bottom upward, so each source row is read before anything overwrites it.
            /// Rows 0 to pixelsCount - 1 keep their old content. The bottom pixelsCount rows are
            /// lost.
            /// </summary>
            private unsafe void ScrollBitmapVertical(Bitmap bmp, int pixelsCount)
            {
                BitmapData bitmapData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                    ImageLockMode.ReadWrite,
                    bmp.PixelFormat);

                try
                {
                    var scan0 = (byte*)bitmapData.Scan0;
                    // Stride is the locked row length in bytes, so a row copy moves a whole row
                    // whatever the pixel format.
                    var stride = bitmapData.Stride;

                    for (int y = bitmapData.Height - 1; y >= pixelsCount; --y)
                    {
                        memcpy(new IntPtr(scan0 + y * stride), new IntPtr(scan0 + (y - pixelsCount) * stride), new UIntPtr((uint)stride));
                    }
                }
                finally
                {
                    bmp.UnlockBits(bitmapData);
                }
            }
        }

        /// <summary>
        /// A generated macrofilter together with the rectangle chosen for it on the final canvas,
        /// including its frame and header.
        /// </summary>
        private class MacrofilterBitmapWithRegion
        {
            public MacrofilterWithBitmap Bitmap;
            public Rectangle Region;
        }

        /// <summary>
        /// A horizontal interval on one row. Only StartX is used as a placement candidate; EndX
        /// orders the runs and filters their length.
        /// </summary>
        struct PointRun
        {
            public int StartX;
            public int EndX;
        }

        private Font headersFont;
        private Font headersFontBold;

        private const int xMarginBetweenMacros = 10;

        private const int leftMargin = 8;
        private const int rightMargin = 8;

        private const int topMargin = 12;
        private const int macroNameHeaderHeight = 30;
        private const int macroTopPadding = 4;
        /// <summary>
        /// Negative, so the frame sits 2 pixels closer to the program bitmap at the bottom.
        /// </summary>
        private const int macroBottomPadding = -2;
        private const int macroLeftPadding = 2;
        private const int macroRightPadding = 2;
        private const int macroBorderWidth = 2;
        private const int bottomMargin = 14;
        private const int variantsHeaderHeight = 30;
        private const int xMarginBetweenVariants = 3;
        private const int yMarginBetweenMacros = 15;

        /// <summary>
        /// Set once in the static constructor from system and editor colors.
        /// </summary>
        private static readonly Color labelsBackColor;
        private static readonly Color labelsTextColor;
        private static readonly Color macroBackgroundColor;
        private static readonly Color labelsBackGradientEndColor;

        static MacrofiltersPreviewGenerator()
        {
            labelsBackColor = SystemColors.Info;
            labelsTextColor = SystemColors.InfoText;
            macroBackgroundColor = EditorColors.Workspace;
            // The gradient end is one quarter label color and three quarters background per
            // channel. For example, R values 255 and 115 give (255 + 345) / 4 = 150.
            labelsBackGradientEndColor = System.Drawing.Color.FromArgb(
                (labelsBackColor.R + macroBackgroundColor.R * 3) / 4,
                (labelsBackColor.G + macroBackgroundColor.G * 3) / 4,
                (labelsBackColor.B + macroBackgroundColor.B * 3) / 4);
        }

        private ProgramCanvas programEditor;

        public MacrofiltersPreviewGenerator(ProgramCanvas programEditor)
        {
            // A null canvas is rejected at once, because every generation method draws through it.
            if (programEditor == null)
            {
                throw new NullReferenceException();
            }

            this.programEditor = programEditor;

            this.headersFont = new Font("Microsoft Sans Serif", (float)10.25, FontStyle.Regular);
            this.headersFontBold = new Font(this.headersFont, FontStyle.Bold);
        }

        /// <summary>
        /// Places every macrofilter using the sizes of its first bitmap, then allocates the canvas
        /// from those placements. Each macrofilter is then regenerated at a width limited by the
        /// canvas, painted into its region, and disposed. When this returns, every processed
        /// MacrofilterWithBitmap has its Bitmap set to null.
        /// </summary>
        private Bitmap GenerateFinalBitmap(MacrofilterWithBitmap[] sortedMacrofilters, bool useTransparentBackground, int? preferredImageMaxWidth, ProgramCanvas programEditor, int percentsOfOriginalSize, bool allBlocksActive)
        {
            MacrofilterBitmapWithRegion[] bitmapsWithRegions = this.FindMacrofilterBitmapLocations(sortedMacrofilters, preferredImageMaxWidth);

            Size finalSize = this.CountTheFinalBitmapSize(bitmapsWithRegions);

            Bitmap finalBitmap;

            try
            {
                // Bitmap throws ArgumentException for sizes it cannot allocate; that becomes the
                // translatable preview exception carrying the requested size.
                finalBitmap = new Bitmap(finalSize.Width, finalSize.Height, PixelFormat.Format32bppArgb);
            }
            catch (ArgumentException)
            {
                throw new GenerationPreviewBitmapException(string.Format(Translator.Tr("Preview bitmap is too large ({0})."), finalSize.Width + ", " + finalSize.Height));
            }

            using (Graphics graphics = Graphics.FromImage(finalBitmap))
            {
                if (useTransparentBackground)
                {
                    graphics.Clear(Color.Transparent);
                }
                else
                {
                    graphics.Clear(Color.White);
                }

                for (int i = 0; i < bitmapsWithRegions.Length; i++)
                {
                    MacrofilterBitmapWithRegion current = bitmapsWithRegions[i];

                    // The previous width is passed back as the preferred width, so regeneration
                    // only widens when the name header needs it. The preferred width is capped at
                    // the canvas's inner width once that width plus 250 would reach it.
                    int bitmapPreferredWidth = current.Bitmap.Bitmap.Width;

                    if (bitmapPreferredWidth + roundingWidthValue > finalSize.Width - leftMargin - rightMargin - macroRightPadding - macroLeftPadding - 2 * macroBorderWidth)
                    {
                        bitmapPreferredWidth = finalSize.Width - leftMargin - rightMargin - macroRightPadding - macroLeftPadding - 2 * macroBorderWidth;
                    }

                    // The first-pass bitmap is disposed before regeneration overwrites the
                    // reference.
                    current.Bitmap.Bitmap.Dispose();
                    current.Bitmap.GenerateSingleMacrofilterBitmap(programEditor, percentsOfOriginalSize, allBlocksActive, bitmapPreferredWidth);
                    Bitmap singleMacrofilterBitmap = current.Bitmap.Bitmap;

                    PaintSingleMacro(graphics, singleMacrofilterBitmap, current.Bitmap.Macrofilter, current.Region.X, current.Region.Y);

                    current.Bitmap.Bitmap.Dispose();
                    // Nulled so the cleanup loop in GeneratePreviewsBitmap skips this already
                    // disposed bitmap.
                    current.Bitmap.Bitmap = null;
                    current.Bitmap = null;
                }
            }
            return finalBitmap;
        }

        private const int roundingWidthValue = 250;

        /// <summary>
        /// Places macrofilters in the given order; each one is fitted around those placed before
        /// it.
        /// </summary>
        private MacrofilterBitmapWithRegion[] FindMacrofilterBitmapLocations(MacrofilterWithBitmap[] sortedMacrofilters, int? preferredImageMaxWidth)
        {
            List<MacrofilterBitmapWithRegion> result = new List<MacrofilterBitmapWithRegion>();

            foreach (var macrofilter in sortedMacrofilters)
            {
                // The region adds the side paddings and both frame widths to the bitmap width. The
                // height adds the name header, top and bottom padding and one frame width.
                int macroWidth = macrofilter.Bitmap.Width + macroLeftPadding + macroRightPadding + 2 * macroBorderWidth;
                int macroHeight = macrofilter.Bitmap.Height + macroNameHeaderHeight + macroTopPadding + macroBottomPadding + macroBorderWidth;
                var location = this.FindFirstFittingRegionForMacro(result, macroWidth, macroHeight, preferredImageMaxWidth);

                var info = new MacrofilterBitmapWithRegion()
                {
                    Bitmap = macrofilter,
                    Region = location
                };
                result.Add(info);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Without a width limit, macrofilters form one row starting at topMargin, each 10 pixels
        /// right of the rightmost placed one. With a limit, the first goes to the top-left margins.
        /// Later ones are tried row by row from topMargin downward, taking the first free-run start
        /// whose region plus margins touches no placed region.
        /// </summary>
        private Rectangle FindFirstFittingRegionForMacro(List<MacrofilterBitmapWithRegion> locatedMacros, int macroWidth, int macroHeight, int? preferredImageMaxWidth)
        {
            int x = 0;
            int y = 0;

            if (preferredImageMaxWidth.HasValue)
            {
                if (locatedMacros.Count > 0)
                {
                    bool success = false;

                    int startY = topMargin;

                    // Advances one pixel row at a time. It stops at the latest once startY is 15
                    // pixels below the lowest placed bottom, where the row holds no macros and the
                    // margin-expanded candidate clears every region.
                    while (true)
                    {
                        foreach (PointRun point in this.FindFreePointRunsInLine(startY, locatedMacros, preferredImageMaxWidth.Value, macroWidth))
                        {
                            Rectangle candidate = new Rectangle(point.StartX, startY, macroWidth, macroHeight);

                            if (this.IsCandidateOk(candidate, locatedMacros))
                            {
                                x = candidate.X;
                                y = candidate.Y;

                                success = true;
                                break;
                            }
                        }

                        if (success)
                        {
                            break;
                        }

                        startY += 1;
                    }
                }
                else
                {
                    x = MacrofiltersPreviewGenerator.leftMargin;
                    y = topMargin;
                }
            }
            else
            {
                x = MacrofiltersPreviewGenerator.leftMargin;

                if (locatedMacros.Count > 0)
                {
                    x = locatedMacros.Max(m => m.Region.Right) + MacrofiltersPreviewGenerator.xMarginBetweenMacros;
                }

                y = topMargin;
            }

            return new Rectangle(x, y, macroWidth, macroHeight);
        }

        /// <summary>
        /// Lists candidate x positions on row y. A placed macro blocks the row when y lies within
        /// 15 pixels above its top or below its bottom. The gaps between blocking macros, sorted by
        /// left edge, become runs, and so does the space from the last one to the width limit minus
        /// the right margin.
        /// </summary>
        private IEnumerable<PointRun> FindFreePointRunsInLine(int y, List<MacrofilterBitmapWithRegion> locatedMacros, int maxImageMaxWidth, int withOfMacroBeingPlaced)
        {
            List<MacrofilterBitmapWithRegion> macrosInGivenLine = new List<MacrofilterBitmapWithRegion>();

            foreach (MacrofilterBitmapWithRegion located in locatedMacros)
            {
                if (y >= located.Region.Top - MacrofiltersPreviewGenerator.yMarginBetweenMacros &&
                    y < located.Region.Bottom + MacrofiltersPreviewGenerator.yMarginBetweenMacros)
                {
                    macrosInGivenLine.Add(located);
                }
            }

            List<PointRun> result = new List<PointRun>();

            if (macrosInGivenLine.Count == 0)
            {
                // A row with no blocking macro offers its whole width between the margins.
                PointRun run = new PointRun { StartX = MacrofiltersPreviewGenerator.leftMargin, EndX = maxImageMaxWidth - MacrofiltersPreviewGenerator.rightMargin };
                result.Add(run);
            }
            else
            {
                var orderedLine = macrosInGivenLine.OrderBy(x => x.Region.Left);
                int startX = MacrofiltersPreviewGenerator.leftMargin;

                foreach (MacrofilterBitmapWithRegion macro in orderedLine)
                {
                    int finishX = (macro.Region.Left - MacrofiltersPreviewGenerator.xMarginBetweenMacros);
                    PointRun run = new PointRun { StartX = startX, EndX = finishX };

                    // Gaps before a macro are kept for any positive length; the last run below
                    // must be longer than the macro being placed.
                    if (run.EndX - run.StartX > 0)
                    {
                        result.Add(run);
                    }
                    startX = macro.Region.Right + MacrofiltersPreviewGenerator.xMarginBetweenMacros;
                }

                {
                    PointRun run = new PointRun { StartX = startX, EndX = maxImageMaxWidth - MacrofiltersPreviewGenerator.rightMargin };
                    if (run.EndX - run.StartX > withOfMacroBeingPlaced)
                    {
                        result.Add(run);
                    }
                }

                // Adds runs that start just right of each macro whose margin border falls strictly
                // inside an existing run, offering extra start points where macros overlap only
                // part of the row.
                List<PointRun> additionalPoints = new List<PointRun>();

                foreach (PointRun run in result)
                {
                    foreach (MacrofilterBitmapWithRegion macro in orderedLine)
                    {
                        int border = macro.Region.Right + MacrofiltersPreviewGenerator.xMarginBetweenMacros;
                        if (border >= run.StartX && border < run.EndX && border != run.StartX)
                        {
                            PointRun run2 = new PointRun() { StartX = macro.Region.Right + MacrofiltersPreviewGenerator.xMarginBetweenMacros, EndX = run.EndX };

                            if (run2.EndX - run2.StartX >= withOfMacroBeingPlaced)
                            {
                                additionalPoints.Add(run2);
                            }
                        }
                    }
                }

                if (additionalPoints.Count > 0)
                {
                    result.AddRange(additionalPoints);
                }
            }

            // Sorts by StartX, then by EndX. For example, (8, 500) gets key 8000500 and comes
            // before (8, 900) and any run starting at 9.
            result = result.OrderBy(x => (x.StartX * 1000000) + x.EndX).ToList();

            return result;
        }

        private bool IsCandidateOk(Rectangle candidate, List<MacrofilterBitmapWithRegion> locatedMacros)
        {
            // Grows the candidate by the margins on every side. Any placed region touching the
            // grown rectangle, even with no overlap of the candidate itself, makes it unusable.
            Rectangle candidateWithMargin = new Rectangle(
                candidate.X - MacrofiltersPreviewGenerator.xMarginBetweenMacros,
                candidate.Y - MacrofiltersPreviewGenerator.yMarginBetweenMacros,
                candidate.Width + MacrofiltersPreviewGenerator.xMarginBetweenMacros * 2,
                candidate.Height + MacrofiltersPreviewGenerator.yMarginBetweenMacros * 2);

            return locatedMacros.Any(m => m.Region.IntersectsWith(candidateWithMargin)) == false;
        }

        /// <summary>
        /// Right and bottom margins are added after the furthest region edges. The left and top
        /// margins are already in the region coordinates. With no regions, Max throws
        /// InvalidOperationException.
        /// </summary>
        private Size CountTheFinalBitmapSize(IEnumerable<MacrofilterBitmapWithRegion> bitmapsWithRegions)
        {
            int width = bitmapsWithRegions.Max(x => x.Region.Right) + rightMargin;
            int height = bitmapsWithRegions.Max(x => x.Region.Bottom) + bottomMargin;

            return new Size(width, height);
        }

        /// <summary>
        /// Draws one framed box at (x, y): background, gradient name header with optional type
        /// icon, the program bitmap inside the paddings, then the border. A null macro gets no
        /// header, so the box starts with the bitmap.
        /// </summary>
        private void PaintSingleMacro(Graphics g, Bitmap macroBitmap, Macrofilter macro, int x, int y)
        {
            int width = macroBitmap.Width + macroLeftPadding + macroRightPadding + 2 * macroBorderWidth;
            int headerHeight = Math.Max(MacrofiltersPreviewGenerator.macroNameHeaderHeight, MacrofiltersPreviewGenerator.macroBorderWidth);

            if (macro == null)
            {
                headerHeight = 0;
            }

            Rectangle headerRectangle = new Rectangle(x, y, width, headerHeight);
            // Full box height: the bitmap, header, top padding, negative bottom padding and both
            // frame widths.
            Rectangle macroRect = new Rectangle(x, y, width, macroBitmap.Height + headerHeight + MacrofiltersPreviewGenerator.macroTopPadding + MacrofiltersPreviewGenerator.macroBottomPadding + 2 * MacrofiltersPreviewGenerator.macroBorderWidth);

            Brush headerBrush = null;

            if (headerRectangle.Height > 0)
            {
                headerBrush = new LinearGradientBrush(headerRectangle, labelsBackColor,
                    labelsBackGradientEndColor, LinearGradientMode.Vertical);
            }

            using (Pen pen = new Pen(labelsBackColor, macroBorderWidth))
            using (SolidBrush macroBackBrush = new SolidBrush(MacrofiltersPreviewGenerator.macroBackgroundColor))
            using (SolidBrush labelTextBrush = new SolidBrush(MacrofiltersPreviewGenerator.labelsTextColor))
            {
                // The background is filled first, so the header gradient and the bitmap are drawn
                // over it.
                g.FillPolygon(macroBackBrush, RoundedRectangle.GetItemOutlinePath(macroRect, 1, RoundedRectangle.CornersFlags.All), FillMode.Winding);

                if (headerRectangle.Height > 0)
                {
                    g.FillPolygon(headerBrush, RoundedRectangle.GetItemOutlinePath(headerRectangle, 1, RoundedRectangle.CornersFlags.TopLeft | RoundedRectangle.CornersFlags.TopRight), FillMode.Winding);
                }

                if (macro != null)
                {
                    var strSize = g.MeasureString(macro.Name, headersFont);
                    float translate_x = headerRectangle.X + (headerRectangle.Width - strSize.Width) / 2;
                    float translate_y = headerRectangle.Y + (headerRectangle.Height - strSize.Height) / 2;
                    // The start macrofilter's name is drawn bold; centring uses the size measured
                    // with the regular font.
                    g.DrawString(macro.Name, macro.IsStart ? this.headersFontBold : this.headersFont, labelTextBrush, translate_x, translate_y);

                    Bitmap bmpMacroIcon = null;

                    switch (macro.Structure)
                    {
                        case MacroStructure.Task:
                            bmpMacroIcon = Properties.Resources.macro_task_16px;
                            break;
                        case MacroStructure.Step:
                            bmpMacroIcon = Properties.Resources.macro_step_16px;
                            break;
                        case MacroStructure.VariantStep:
                            bmpMacroIcon = Properties.Resources.macro_variant_16px;
                            break;
                    }

                    if (bmpMacroIcon != null)
                    {
                        // The icon sits 3 pixels left of the text start and is centred vertically
                        // in the header.
                        int bmpMacroIconX = (int)translate_x - bmpMacroIcon.Width - 3;
                        int bmpMacroIconY = headerRectangle.Y + (headerRectangle.Height - bmpMacroIcon.Height) / 2;

                        g.DrawImage(bmpMacroIcon, bmpMacroIconX, bmpMacroIconY, bmpMacroIcon.Width, bmpMacroIcon.Height);
                    }
                }

                // The bitmap is offset by padding and frame width horizontally and by header plus
                // top padding vertically.
                g.DrawImage(macroBitmap, x + MacrofiltersPreviewGenerator.macroLeftPadding + MacrofiltersPreviewGenerator.macroBorderWidth, y + headerRectangle.Height + MacrofiltersPreviewGenerator.macroTopPadding);

                // The border is drawn last, so it lies over the edges of the fill and the bitmap.
                g.DrawPolygon(pen, RoundedRectangle.GetItemOutlinePath(macroRect, 1, RoundedRectangle.CornersFlags.All));
            }

            if (headerBrush != null)
            {
                headerBrush.Dispose();
            }
        }

        /// <summary>
        /// Renders every variant of one macrofilter at its natural width; the caller owns the
        /// returned bitmap.
        /// </summary>
        public Bitmap GenerateSingleMacrofilterBitmap(Macrofilter macro, bool allBlocksActive)
        {
            MacrofilterWithBitmap macrofilterImage = new MacrofilterWithBitmap(macro, this.headersFont);
            macrofilterImage.GenerateSingleMacrofilterBitmap(this.programEditor, 100, allBlocksActive, null);

            return macrofilterImage.Bitmap;
        }

        /// <summary>
        /// Same as above but limited to variants whose FullLocationDescription equals variantName.
        /// </summary>
        public Bitmap GenerateSingleMacrofilterVariantBitmap(Macrofilter macro, string variantName, bool allBlocksActive)
        {
            MacrofilterWithBitmap macrofilterImage = new MacrofilterWithBitmap(macro, this.headersFont);
            macrofilterImage.GenerateSingleMacrofilterBitmap(this.programEditor, 100, allBlocksActive, null, variantName);

            return macrofilterImage.Bitmap;
        }

        /// <summary>
        /// Builds the combined preview. Macrofilters are optionally ordered by dependencies from
        /// the start macrofilter, rendered once for measurement, then laid out and painted. When
        /// the canvas is too large, errorMessage receives the text and null is returned. The
        /// temporary per-macrofilter bitmaps are disposed either way.
        /// </summary>
        public Bitmap GeneratePreviewsBitmap(IList<Macrofilter> macrofilters, Macrofilter startMacrofiter, bool useTransparentBackground, bool sortMacrofiltersUseingDependencies, int? preferredImageMaxWidth, bool allBlocksActive, ref string errorMessage)
        {
            if (this.programEditor != null)
            {
                // Detaches the canvas from any parent control before it is resized and drawn
                // off-screen.
                this.programEditor.Parent = null;
                IEnumerable<Macrofilter> macrofiltersEnumerable = macrofilters;

                if (sortMacrofiltersUseingDependencies)
                {
                    macrofiltersEnumerable = WelreVio.Program.MacrofiltersDependenciesHelper.SortMacrofiltersByUsingOrder(macrofiltersEnumerable, startMacrofiter);
                }

                List<MacrofilterWithBitmap> sortedMacrofilters = new List<MacrofilterWithBitmap>();

                foreach (Macrofilter macro in macrofiltersEnumerable)
                {
                    MacrofilterWithBitmap macrofilterImage = new MacrofilterWithBitmap(macro, this.headersFont);
                    macrofilterImage.GenerateSingleMacrofilterBitmap(this.programEditor, 100, allBlocksActive, null);
                    sortedMacrofilters.Add(macrofilterImage);
                }

                // The width limit is raised to the widest single bitmap, so every macrofilter fits
                // within one row. With no macrofilters, Max throws InvalidOperationException.
                if (preferredImageMaxWidth.HasValue)
                {
                    int maxImageWidth = sortedMacrofilters.Max(x => x.Bitmap.Width);

                    if (maxImageWidth > preferredImageMaxWidth.Value)
                    {
                        preferredImageMaxWidth = maxImageWidth;
                    }
                }

                Bitmap bitmap = null;

                try
                {
                    bitmap = this.GenerateFinalBitmap(sortedMacrofilters.ToArray(), useTransparentBackground, preferredImageMaxWidth, programEditor, 100, allBlocksActive);
                }
                catch (GenerationPreviewBitmapException e)
                {
                    errorMessage = e.Message;
                }

                // Catches bitmaps that GenerateFinalBitmap did not reach, such as when allocation
                // failed; those it painted are already null.
                foreach (MacrofilterWithBitmap macrofilter in sortedMacrofilters)
                {
                    if (macrofilter.Bitmap != null)
                    {
                        macrofilter.Bitmap.Dispose();
                    }
                }

                return bitmap;
            }

            return null;
        }
    }
}
