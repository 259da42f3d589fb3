/*
 * Computes the Levenshtein edit distance between two strings, using a full dynamic-programming
 * table.
 */
using System;
using System.Linq;

namespace WelreVio
{
    /// <summary>
    /// Class containing extension methods for String.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Calculate Levenshtein Distance between 2 strings.
        /// </summary>
        public static int LevenshteinDistance(this String s, String t)
        {
            // d[i, j] holds the distance between the first i characters of s and the first j
            // characters of t; for example, 'kitten' and 'sitting' give 3. Memory grows with the
            // product of the two lengths.
            int[,] d = new int[s.Length + 1, t.Length + 1];

            for (int i = 0; i <= s.Length; i++)
                d[i, 0] = i;
            for (int j = 0; j <= t.Length; j++)
                d[0, j] = j;

            for (int j = 1; j <= t.Length; j++)
            {
                for (int i = 1; i <= s.Length; i++)
                {
                    if (s[i - 1] == t[j - 1])
                    {
                        d[i, j] = d[i - 1, j - 1];
                    }
                    else
                    {
                        d[i, j] = Math.Min(Math.Min(d[ i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + 1);
                    }
                }
            }
            return d[s.Length, t.Length];
        }
    }
}
