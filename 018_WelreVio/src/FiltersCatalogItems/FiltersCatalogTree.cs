/*
 * Tree control for the filter catalog that decorates items implementing IResultItem before the
 * base draws their text. It adds a dimmed "[source]" label just after the item text and, on rows
 * not hovered, yellow backgrounds behind each occurrence of the Highlights strings. The shared
 * StringFormat keeps measuring and drawing on one line with no wrapping or trimming.
 */
using System.Collections.Generic;
using System.Drawing;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using global::Settings;
using Math = System.Math;

namespace WelreVio.FiltersCatalogItems
{
    internal class FiltersCatalogTree : FiltersTree
    {
        private readonly StringFormat textFormat;
        /// <summary>
        /// Search terms to mark, matched ignoring case; null turns highlighting off.
        /// </summary>
        public string[] Highlights { get; set; }

        public FiltersCatalogTree()
            : base()
        {
            Highlights = null;
            textFormat = new StringFormat
                         	{
                                 Alignment = StringAlignment.Near,
                                 LineAlignment = StringAlignment.Center,
                                 Trimming = StringTrimming.None,
                                 FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
                         	};
        }

        protected override void OnDrawItemText(FiltersTreeItem item, Graphics g, Rectangle rect, Font font, bool hovered)
        {
            IResultItem resultItem = item as IResultItem;
            if (resultItem != null)
            {
                if (!string.IsNullOrEmpty(resultItem.ResultSourceName))
                {
                    SizeF itemSize = g.MeasureString(item.Text, font, rect.Width, textFormat);
                    // Ceiling plus a 3-pixel gap: a measured width of 57.2 gives 61, so the label
                    // starts 61 pixels right of the text's left edge.
                    int textWidth = (int)Math.Ceiling(itemSize.Width) + 3;
                    Rectangle categoryRect = new Rectangle(rect.Left + textWidth, rect.Top, rect.Width - textWidth, rect.Height);
                    if (rect.Width > 0)
                    {
                        Color baseColor = hovered ? SystemColors.HighlightText : SystemColors.ControlText;
                        // Alpha 150 of 255 dims the label relative to the item text; hovered rows
                        // base it on the highlight text color.
                        using (Brush categoryBrush = new SolidBrush(Color.FromArgb(150, baseColor)))
                        {
                            string categoryText = string.Format("[{0}]", resultItem.ResultSourceName);
                            g.DrawString(categoryText, font, categoryBrush, categoryRect, textFormat);
                        }
                    }
                }

                if (!hovered && Highlights != null)
                {
                    var characterRanges = new List<CharacterRange>();
                    string text = item.Text;

                    foreach (string highlight in Highlights)
                    {
                        int pos = -1;
                        // Restarting at pos + 1 also finds overlapping matches: "aa" in "aaaa"
                        // yields ranges at 0, 1 and 2.
                        while ((pos = text.IndexOf(highlight, pos + 1, System.StringComparison.InvariantCultureIgnoreCase)) >= 0)
                        {
                            characterRanges.Add(new CharacterRange(pos, highlight.Length));
                        }
                    }

                    // GDI+ measures at most 32 character ranges per StringFormat, so with more
                    // matches than that no highlighting is drawn at all.
                    if (characterRanges.Count > 0 && characterRanges.Count <= 32)
                    {
                        textFormat.SetMeasurableCharacterRanges(characterRanges.ToArray());
                        var regions = g.MeasureCharacterRanges(text, font, rect, textFormat);
                        foreach (var region in regions)
                        {
                            // Filled before the base call draws the text, so the yellow sits
                            // behind the glyphs.
                            g.FillRectangle(Brushes.Yellow, region.GetBounds(g));
                        }
                    }
                }
            }

            base.OnDrawItemText(item, g, rect, font, hovered);
        }

    }
}
