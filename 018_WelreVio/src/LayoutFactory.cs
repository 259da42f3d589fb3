/*
 * Builds SandDock split layout trees for a document area from a LayoutMode. Each builder first
 * calls docs.BeginSampling with the exact number of leaves it then takes through docs.NextLayout,
 * in order, so the two counts always match. HSplit and VSplit nest leaves and child splits and
 * give each split a working size derived from its children. The fractions passed to NextLayout add
 * up to 1 along each split, so a tree's total size comes out as 1.0 by 1.0, while grid layouts
 * build empty splits and set no sizes.
 */
using System;
using System.Windows.Forms;
using TD.SandDock;

namespace WelreVio
{
    internal static class LayoutFactory
    {
        /// <summary>
        /// Horizontal split: the height is the sum of the children's heights and the width is the
        /// widest child. Two children of 1.0x0.6 and 1.0x0.4 give 1.0x1.0.
        /// </summary>
        private static SplitLayoutSystem HSplit(params LayoutSystemBase[] elements)
        {
            var size = new System.Drawing.SizeF(0, 0);
            foreach (LayoutSystemBase e in elements)
            {
                size.Width = Math.Max(size.Width, e.WorkingSize.Width);
                size.Height += e.WorkingSize.Height;
            }
            return new SplitLayoutSystem(size, Orientation.Horizontal, elements);
        }

        /// <summary>
        /// Vertical split: the width is the sum of the children's widths and the height is the
        /// tallest child. Two 0.5x0.4 children give 1.0x0.4.
        /// </summary>
        private static SplitLayoutSystem VSplit(params LayoutSystemBase[] elements)
        {
            var size = new System.Drawing.SizeF(0, 0);
            foreach (LayoutSystemBase e in elements)
            {
                size.Width += e.WorkingSize.Width;
                size.Height = Math.Max(size.Height, e.WorkingSize.Height);
            }
            return new SplitLayoutSystem(size, Orientation.Vertical, elements);
        }

        /// <summary>
        /// One document filling the whole area, wrapped in a split so every mode returns the same
        /// type.
        /// </summary>
        private static SplitLayoutSystem CreateSingleDocumentLayout(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(1);
            return HSplit(docs.NextLayout(1.0f, 1.0f));
        }

        /// <summary>
        /// Builds m horizontal rows, each a vertical split of n documents, taking n*m documents.
        /// Mode3x2 gives 2 rows of 3, while Mode2x3 gives 3 rows of 2; no working sizes are set.
        /// </summary>
        private static SplitLayoutSystem CreateGridLayout(int n, int m, LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(n * m);
            SplitLayoutSystem slayout = new SplitLayoutSystem();
            slayout.SplitMode = Orientation.Horizontal;
            for (int i = 0; i < m; ++i)
            {
                SplitLayoutSystem vsplit = new SplitLayoutSystem();
                vsplit.SplitMode = Orientation.Vertical;
                for (int j = 0; j < n; ++j)
                {
                    vsplit.LayoutSystems.Add(docs.NextLayout());
                }
                slayout.LayoutSystems.Add(vsplit);
            }
            return slayout;
        }

        /// <summary>
        /// One full-width document of height 0.6 above a row of two half-width documents of height
        /// 0.4, giving a total of 1.0x1.0.
        /// </summary>
        private static SplitLayoutSystem CreateLayout1p2(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(3);
            return HSplit(
                            docs.NextLayout(1.0f, 0.6f),
                            VSplit(
                                    docs.NextLayout(0.5f, 0.4f),
                                    docs.NextLayout(0.5f, 0.4f)
                            )
                    );
        }

        /// <summary>
        /// Three rows: two 0.5 wide documents of height 0.5, then two rows of height 0.25, for a
        /// total height of 0.5+0.25+0.25=1.0.
        /// </summary>
        private static SplitLayoutSystem CreateLayout8(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(6);
            return HSplit(
                            VSplit(
                                    docs.NextLayout(0.5f, 0.5f),
                                    docs.NextLayout(0.5f, 0.5f)
                            ),
                            VSplit(
                                    docs.NextLayout(0.5f, 0.25f),
                                    docs.NextLayout(0.5f, 0.25f)
                            ),
                            VSplit(
                                    docs.NextLayout(0.5f, 0.25f),
                                    docs.NextLayout(0.5f, 0.25f)
                            )
                    );
        }

        /// <summary>
        /// A row of two half-width documents of height 0.5 above two full-width rows of height
        /// 0.25.
        /// </summary>
        private static SplitLayoutSystem CreateLayout7(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(4);
            return HSplit(
                            VSplit(
                                    docs.NextLayout(0.5f, 0.5f),
                                    docs.NextLayout(0.5f, 0.5f)
                            ),
                            docs.NextLayout(1.0f, 0.25f),
                            docs.NextLayout(1.0f, 0.25f)
                    );
        }

        /// <summary>
        /// The lower-right quarter is split again into a 2x2 block of 0.25x0.25 cells, which adds
        /// up to 0.5x0.5, so the bottom row comes to 1.0x0.5, the same as the top row.
        /// </summary>
        private static SplitLayoutSystem CreateLayout6(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(7);
            return HSplit(
                            VSplit(
                                    docs.NextLayout(0.5f, 0.5f),
                                    docs.NextLayout(0.5f, 0.5f)
                            ),
                            VSplit(
                                    docs.NextLayout(0.5f, 0.5f),
                                    HSplit(
                                            VSplit(
                                                    docs.NextLayout(0.25f, 0.25f),
                                                    docs.NextLayout(0.25f, 0.25f)
                                            ),
                                            VSplit(
                                                    docs.NextLayout(0.25f, 0.25f),
                                                    docs.NextLayout(0.25f, 0.25f)
                                            )
                                    )
                            )
                    );
        }

        private static SplitLayoutSystem CreateLayout5(LayoutDocumentsSampler docs)
        {
            // MUST return 9
            docs.BeginSampling(9);
            // The left column is 0.7 wide in every row (0.7, 4x0.175, 2x0.35) with heights
            // 0.5+0.1+0.4=1.0; two full-height 0.15 columns then bring the width to
            // 0.7+0.15+0.15=1.0.
            return VSplit(
                            HSplit(
                                    docs.NextLayout(0.7f, 0.5f),
                                    VSplit(
                                            docs.NextLayout(0.175f, 0.1f),
                                            docs.NextLayout(0.175f, 0.1f),
                                            docs.NextLayout(0.175f, 0.1f),
                                            docs.NextLayout(0.175f, 0.1f)
                                    ),
                                    VSplit(
                                            docs.NextLayout(0.35f, 0.4f),
                                            docs.NextLayout(0.35f, 0.4f)
                                    )
                            ),
                            docs.NextLayout(0.15f, 1.0f),
                            docs.NextLayout(0.15f, 1.0f)
                    );
        }

        /// <summary>
        /// Like CreateLayout5 without the row of four small cells: a 0.7 wide column with heights
        /// 0.6+0.4, followed by two 0.15 full-height columns.
        /// </summary>
        private static SplitLayoutSystem CreateLayout4(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(5);
            return VSplit(
                            HSplit(
                                    docs.NextLayout(0.7f, 0.6f),
                                    VSplit(
                                            docs.NextLayout(0.35f, 0.4f),
                                            docs.NextLayout(0.35f, 0.4f)
                                    )
                            ),
                            docs.NextLayout(0.15f, 1.0f),
                            docs.NextLayout(0.15f, 1.0f)
                    );
        }

        /// <summary>
        /// A top row of three documents with widths 0.3+0.4+0.3=1.0 above a row of two half-width
        /// documents.
        /// </summary>
        private static SplitLayoutSystem CreateLayout3(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(5);
            return HSplit(
                            VSplit(
                                    docs.NextLayout(0.3f, 0.5f),
                                    docs.NextLayout(0.4f, 0.5f),
                                    docs.NextLayout(0.3f, 0.5f)
                            ),
                            VSplit(
                                    docs.NextLayout(0.5f, 0.5f),
                                    docs.NextLayout(0.5f, 0.5f)
                            )
                    );
        }

        /// <summary>
        /// A row of two half-width documents above one full-width document, each row 0.5 high.
        /// </summary>
        private static SplitLayoutSystem CreateLayout2(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(3);
            return HSplit(
                            VSplit(
                                    docs.NextLayout(0.5f, 0.5f),
                                    docs.NextLayout(0.5f, 0.5f)
                            ),
                            docs.NextLayout(1.0f, 0.5f)
                    );
        }

        /// <summary>
        /// Two columns, each two 0.4x0.4 documents stacked, followed by a full-height column 0.2
        /// wide, for a total width of 0.4+0.4+0.2=1.0.
        /// </summary>
        private static SplitLayoutSystem CreateLayout1(LayoutDocumentsSampler docs)
        {
            docs.BeginSampling(5);
            return VSplit(
                            HSplit(
                                    docs.NextLayout(0.4f, 0.4f),
                                    docs.NextLayout(0.4f, 0.4f)
                            ),
                            HSplit(
                                    docs.NextLayout(0.4f, 0.4f),
                                    docs.NextLayout(0.4f, 0.4f)
                            ),
                            docs.NextLayout(0.2f, 1.0f)
                    );
        }

        public static SplitLayoutSystem CreateLayout(LayoutMode layout, LayoutDocumentsSampler docs)
        {
            switch (layout)
            {
            // Grid modes with N use docs.Count but at least 2: Mode1xN stacks one document per
            // row, ModeNx1 puts them side by side in one row. With 0 or 1 documents, two are still
            // sampled.
            case LayoutMode.Mode1xN: return CreateGridLayout(1, Math.Max(2, docs.Count), docs);
            case LayoutMode.ModeNx1: return CreateGridLayout(Math.Max(2, docs.Count), 1, docs);
            case LayoutMode.Mode1x1: return CreateSingleDocumentLayout(docs);
            case LayoutMode.Mode2x1: return CreateGridLayout(2, 1, docs);
            case LayoutMode.Mode3x2: return CreateGridLayout(3, 2, docs);
            case LayoutMode.Mode2x3: return CreateGridLayout(2, 3, docs);
            case LayoutMode.Mode2x2: return CreateGridLayout(2, 2, docs);
            case LayoutMode.Mode3x3: return CreateGridLayout(3, 3, docs);
            case LayoutMode.Mode4x4: return CreateGridLayout(4, 4, docs);
            case LayoutMode.Mode5x5: return CreateGridLayout(5, 5, docs);
            case LayoutMode.Layout1: return CreateLayout1(docs);
            case LayoutMode.Layout2: return CreateLayout2(docs);
            case LayoutMode.Layout3: return CreateLayout3(docs);
            case LayoutMode.Layout4: return CreateLayout4(docs);
            case LayoutMode.Layout5: return CreateLayout5(docs);
            case LayoutMode.Layout6: return CreateLayout6(docs);
            case LayoutMode.Layout7: return CreateLayout7(docs);
            case LayoutMode.Layout8: return CreateLayout8(docs);
            case LayoutMode.Layout1p2: return CreateLayout1p2(docs);
            // Any LayoutMode value without a case, including values added to the enum later,
            // throws instead of returning a layout.
            default: throw new ApplicationException(string.Format("Unknown layout mode: {0}.", layout));
            }
        }
    }
}
