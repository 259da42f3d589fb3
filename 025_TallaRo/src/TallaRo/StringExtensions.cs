/*
 * Provides string helpers for case-aware search, replacing the last match and estimating pixel
 * width in the default system font from a per-character width table. StringWidthComparer orders
 * strings by that estimate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo
{
    public static class StringExtensions
    {
        private static readonly int[] CharWidthMap;

        /// <summary>
        /// Measures each character code from 0 through 300 once, alone and without padding, on a
        /// screen graphics context. Every other entry of the 65536-slot table stays 0, so
        /// characters above 300 add no width.
        /// </summary>
        static StringExtensions()
        {
            // Init charmap
            CharWidthMap = new int[0x10000];
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                for (var c = (char)0; c <= 300; c++)
                    CharWidthMap[c] = TextRenderer.MeasureText(graphics, c.ToString(), SystemFonts.DefaultFont, Size.Empty,
                                                               TextFormatFlags.NoPrefix |
                                                               TextFormatFlags.NoPadding).Width;
            }
        }

        public static bool Contains(this String source, String toCheck, StringComparison comp)
        {
            // A null source makes the comparison null >= 0, which is false.
            return source?.IndexOf(toCheck, comp) >= 0;
        }

        public static string ReplaceLast(this string source, string oldValue, string newValue)
        {
            var place = source?.LastIndexOf(oldValue) ?? -1;

            if (place != -1)
                return source.Remove(place, oldValue.Length).Insert(place, newValue);
            return source;
        }

        public static int EstimateWidth(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            return text.Select(c => CharWidthMap[c]).DefaultIfEmpty().Sum();
        }
    }

    internal class StringWidthComparer : IComparer<string>
    {
        /// <summary>
        /// Null or empty strings sort after any non-empty string, and the rest compare by estimated
        /// width.
        /// </summary>
        public int Compare(string x, string y)
        {
            var nullX = string.IsNullOrEmpty(x);
            var nullY = string.IsNullOrEmpty(y);
            if (nullX && nullY)
                return 0;
            if (nullX && !nullY)
                return 1;
            if (!nullX && nullY)
                return -1;

            return x.EstimateWidth().CompareTo(y.EstimateWidth());
        }
    }
}
