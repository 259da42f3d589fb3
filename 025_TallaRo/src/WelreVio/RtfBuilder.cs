/*
 * Accumulates RTF text in one StringBuilder through chainable methods. Each method appends a
 * control word or a group delimiter and returns the same builder, and Dump returns everything
 * written so far. Most control words end with a space, which RTF treats as the word's delimiter,
 * so literal text can follow directly. Nothing checks that what was opened gets closed; callers
 * pair Group/CloseGroup, Paragraph/CloseParagraph, Underline/CloseUnderline and Italic/CloseItalic
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelreVio
{
    class RtfBuilder
    {
        readonly StringBuilder buffer = new StringBuilder();

        public RtfBuilder AppendUnicodeCharacter(char c)
        {
            buffer.Append(string.Format(@"\u{0}?", (int)c));
            return this;
        }

        public RtfBuilder AppendRaw(string text)
        {
            buffer.Append(text);
            return this;
        }

        public RtfBuilder AppendRaw(char c)
        {
            buffer.Append(c);
            return this;
        }

        public string Dump()
        {
            return buffer.ToString();
        }

        public RtfBuilder FontSize(int size)
        {
            buffer.AppendFormat(@"\fs{0} ", size);

            return this;
        }

        public RtfBuilder SpaceAfter(int width)
        {
            buffer.AppendFormat(@"\sa{0} ", width);

            return this;
        }

        public RtfBuilder SpaceBefore(int width)
        {
            buffer.AppendFormat(@"\sb{0} ", width);

            return this;
        }

        public RtfBuilder LineIntend(int position)
        {
            buffer.AppendFormat(@"\fi{0} ", position);

            return this;
        }

        public RtfBuilder TabIntend(int width)
        {
            buffer.AppendFormat(@"\tx{0} ", width);

            return this;
        }

        public RtfBuilder Paragraph()
        {
            buffer.Append(@"{\pard ");

            return this;
        }

        public RtfBuilder CloseParagraph()
        {
            buffer.Append(@"\par}");

            return this;
        }

        public RtfBuilder ResetParagraph()
        {
            buffer.Append(@"\pard");

            return this;
        }

        public RtfBuilder Bold()
        {
            buffer.Append(@"\b ");

            return this;
        }

        /// <summary>
        /// \b0 switches bold off within the current group, so Bold and CloseBold add no braces.
        /// </summary>
        public RtfBuilder CloseBold()
        {
            buffer.Append(@"\b0 ");

            return this;
        }

        public RtfBuilder NewLine()
        {
            buffer.Append(Environment.NewLine);

            return this;
        }

        public RtfBuilder Group()
        {
            buffer.Append(@"{");
            return this;
        }

        public RtfBuilder CloseGroup()
        {
            buffer.Append(@"}");

            return this;
        }

        public RtfBuilder ParagraphNumbering()
        {
            buffer.Append(@"\pn ");

            return this;
        }

        public RtfBuilder BulletNumbering()
        {
            buffer.Append(@"\pnlvlblt ");

            return this;
        }

        public RtfBuilder Bullet()
        {
            buffer.Append(@"\bullet ");
            return this;
        }

        public RtfBuilder Tab()
        {
            buffer.Append(@"\tab ");
            return this;
        }

        public RtfBuilder ColorRed()
        {
            buffer.Append(@"\cf2 ");
            return this;
        }

        public RtfBuilder CloseColorRed()
        {
            // With the color table HtmlToRtfConverter writes, entry 1 is black and entry 2
            // (ColorRed) is red.
            buffer.Append(@"\cf1 ");
            return this;
        }

        /// <summary>
        /// A text starting with a digit gets a leading space, because RTF would otherwise read
        /// those digits as the numeric parameter of a control word written just before it with no
        /// trailing space. Only backslashes are escaped here.
        /// </summary>
        internal RtfBuilder AppendText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (char.IsDigit(text[0]))
                    buffer.Append(@" ");
                text = text.Replace(@"\", @"\\");
                buffer.Append(text);
            }

            return this;
        }

        internal RtfBuilder LeftIntend(int value)
        {
            buffer.AppendFormat(@"\li{0} ", value);
            return this;
        }

        internal RtfBuilder RightIntend(int value)
        {
            buffer.AppendFormat(@"\ri{0} ", value);
            return this;
        }

        public RtfBuilder NumberingText(string text)
        {
            Group();
            buffer.AppendFormat(@"\pntex {0}", text);
            CloseGroup();
            return this;
        }

        /// <summary>
        /// Removes the last p characters; a p larger than the buffer length throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal RtfBuilder RemoveFromBuffer(int p)
        {
            buffer.Remove(buffer.Length - p, p);
            return this;
        }

        /// <summary>
        /// Underline and Italic open a group, so their formatting ends at the brace written by
        /// CloseUnderline or CloseItalic.
        /// </summary>
        internal RtfBuilder Underline()
        {
            Group();
            buffer.Append(@"\ul ");
            return this;
        }

        internal RtfBuilder CloseUnderline()
        {
            CloseGroup();
            return this;
        }

        internal RtfBuilder CloseItalic()
        {
            CloseGroup();
            return this;
        }

        internal RtfBuilder Italic()
        {
            Group();
            buffer.Append(@"\i ");
            return this;
        }
    }
}
