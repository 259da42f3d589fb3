/*
 * Wraps text by replacing the first whitespace after more than maxLength characters on a line with
 * a line break; text must not be null.
 */
using System;
using System.Text;

namespace TallaRo
{
    public static class StringHelpers
    {
        public static string ReduceLinesWidth(string text, int maxLength)
        {
            var result = new StringBuilder(text.Length * 2);
            var charsOnLine = 0;
            for (var i = 0; i < text.Length; ++i)
            {
                var c = text[i];
                if (c == '\n')
                    charsOnLine = 0;

                // With maxLength 3, "abcd efg" reaches count 4 at the space, which becomes a
                // newline; the count restarts and the next character makes it 1.
                if (char.IsWhiteSpace(c) && charsOnLine > maxLength)
                {
                    result.Append(Environment.NewLine);
                    charsOnLine = 0;
                }
                else
                {
                    result.Append(c);
                }

                ++charsOnLine;

            }
            return result.ToString();
        }
    }
}
