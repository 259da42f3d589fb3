using System;
using System.Collections.Generic;

namespace WelreVio.Controls
{
    /// <summary>
    /// Compares strings in natural order: runs of digits compare by their value, so "Module2"
    /// comes before "Module10"; the rest compares as text, ignoring case when asked.
    /// </summary>
    internal class NaturalSortComparer : IComparer<string>
    {
        private readonly StringComparison comparison;

        public NaturalSortComparer(bool ignoreCase)
        {
            comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        }

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    if (a.Length != b.Length)
                        return a.Length.CompareTo(b.Length);
                    int digits = string.CompareOrdinal(a, b);
                    if (digits != 0)
                        return digits;
                }
                else
                {
                    int si = i, sj = j;
                    while (i < x.Length && !char.IsDigit(x[i])) i++;
                    while (j < y.Length && !char.IsDigit(y[j])) j++;
                    int text = string.Compare(x.Substring(si, i - si), y.Substring(sj, j - sj), comparison);
                    if (text != 0)
                        return text;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
