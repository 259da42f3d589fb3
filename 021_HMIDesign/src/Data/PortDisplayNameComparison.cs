using System;
using System.Collections.Generic;

namespace HMI.Design.Data
{
    // Compares port names. A name that is a prefix of another name comes first.
    // So "out" < "out0" < "out1" < "out1_" < "out2". Numbers are numerically compared. Other characters are compared case-insensitively.
    // So "out12" < "outMode" < "outX" < "outY".
    class PortDisplayNameComparison : IComparer<string>
    {
        static bool IsDigit(char c) { return c >= '0' && c <= '9'; }
        /// <summary>
        /// Moves i past a run of digits and returns its value; decimal holds about 28 digits before
        /// it overflows.
        /// </summary>
        static decimal SeparateNumber(string text, ref int i)
        {
            decimal n = 0;
            while (i < text.Length && IsDigit(text[i]))
            {
                n = n * 10 + (text[i] - '0');
                ++i;
            }
            return n;
        }

        public static int CompareNames(string x, string y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            // Null is treated as an empty string, so null sorts before any non-empty name.
            if (x == null)
                x = String.Empty;
            if (y == null)
                y = String.Empty;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                char ci = x[i];
                char cj = y[j];
                // Digit runs are compared by value, so "out2" < "out10", and "out01" and "out1"
                // compare equal at that point.
                if (IsDigit(ci) && IsDigit(cj))
                {
                    decimal nx = SeparateNumber(x, ref i);
                    decimal ny = SeparateNumber(y, ref j);
                    int r = nx.CompareTo(ny);
                    if (r != 0)
                        return r;
                }
                else
                {
                    // Case is ignored only when the characters differ, e.g. "outa" and "outA"
                    // compare equal.
                    if (ci != cj)
                    {
                        ci = Char.ToUpperInvariant(ci);
                        cj = Char.ToUpperInvariant(cj);
                        if (ci < cj)
                            return -1;
                        if (ci > cj)
                            return 1;
                    }
                    ++i;
                    ++j;
                }
            }
            if (i < x.Length)
                return 1; /* y is a prefix of x, then x must be greater */
            // A prefix sorts first, so "out" < "out0".
            if (j < y.Length)
                return -1;
            return 0;
        }

        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            return CompareNames(x, y);
        }

        #endregion
    }
}
