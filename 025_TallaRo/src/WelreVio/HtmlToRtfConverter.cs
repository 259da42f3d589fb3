/*
 * Converts an XHTML-like string into RTF text. Convert parses the input as XML and writes the
 * header, color table and a font table chosen by language. It then walks the first body element
 * with ProcessElement, which writes RtfBuilder control words when a tag opens, recurses into the
 * children, and writes closing words afterwards. Links collects the links found in a elements, and
 * tags missing from SupportedTags raise InvalidTagFound. needClosing carries the state of
 * list-item paragraphs across recursive calls, so Convert resets it, and Links, before each run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace WelreVio
{
    public class HtmlToRtfConverter
    {

        /// <summary>
        /// Font sizes are in RTF half-points, so 20 is 10 pt. Spacing and indent values feed \sa,
        /// \sb, \li, \ri, \fi and \tx, which are in twips.
        /// </summary>
        public int FontSize = 20;
        public int H1Size = 35;
        public int H2Size = 26;
        public int H3Size = 22;
        public int LineIntend = 150;
        public int HIntendAfter = 150;
        public int HIntendBefore = 200;
        public int PAfter;
        public int PBefore;
        public int LiIntendSize = 340;
        public int RightLineIntend = 50;
        public int LiIntend = 100; 
        public int LiSpaceAfter = 100;
        public int BrSpace = 100;

        /// <summary>
        /// Filled during Convert with each link's href and first child text; length is the length
        /// of the trimmed text.
        /// </summary>
        public List<LinkPosition> Links =  new List<LinkPosition>();

        /// <summary>
        /// Set when a list item opens its paragraph and cleared after it closes. A nested ul or ol
        /// closes the open item paragraph first, so the nested items are not written inside it.
        /// </summary>
        private bool needClosing;

        public enum Language
        {
            English,
            Japanese,
            Chinese
        }

        private Encoding encoding;
        private Language language;

        public string HeaderGlobalAnsi = @"\rtf1\ansi\deff0";
        public string FontTableEnglish = @"{\fonttbl{\f0\fnil\fcharset0 Arial;}";
        public string FontTableChinese = @"{\fonttbl{\f0\fnil\fcharset0 SimSun;}";
        public string FontTableJapanese = @"{\fonttbl{\f0\fnil\fcharset0 MS PGothic;}";
        public string ColorTable = @"{\colortbl;\red0\green0\blue0;\red255\green0\blue0;}";
        public string Footer = @"\pard\par}";
        public readonly string[] SupportedTags = new[] { "a", "b", "ul", "h1", "h2", "h3", "li", "ul", "ol", "#text", "p", "i" ,"span"};

        public event InvalidTagEventHandler InvalidTagFound;

        public class LinkPosition
        {
            public int start;
            public int length;
            public string text;
            public string address;
        }

        public HtmlToRtfConverter()
        {
            this.SetLanguage(Language.English);
        }

        /// <summary>
        /// Only the choice of font table in Convert depends on the language.
        /// </summary>
        public void SetLanguage(Language language)
        {
            this.language = language; 
            encoding = Encoding.GetEncoding("utf-8");
        }

        /// <summary>
        /// listIntendLevel is the list nesting depth passed down to children. itemNumber counts li
        /// children of this one element, so numbering restarts in each list.
        /// </summary>
        private void ProcessElement(XmlNode element, int listIntendLevel, ref RtfBuilder b)
        {
            int itemNumber = 0;

            foreach (XmlNode child in element.OfType<XmlNode>())
            {
                bool processChildren = false;

                if (child.NodeType == XmlNodeType.Text)
                {
                    string text = child.Value.Replace("\n", " "); // HACK to avoid line-breaks in random places
                    foreach (char c in text)
                    {
                        if (c > 127)
                            b.AppendUnicodeCharacter(c);
                        else if (c == '\\' || c == '{' || c == '}')
                            b.AppendRaw("\\" + c);
                        else
                            b.AppendRaw(c);
                    }
                }

                if (child.Name == "h1" || child.Name == "h2" || child.Name == "h3")
                {
                    int fontSize;
                    switch (child.Name)
                    {
                        case "h1":
                            fontSize = H1Size;
                            break;
                        case "h2":
                            fontSize = H2Size;
                            break;
                        case "h3":
                            fontSize = H3Size;
                            break;
                        default:
                            fontSize = FontSize;
                            break;
                    }

                    // The heading paragraph opened here is closed after the children by turning
                    // bold off, restoring FontSize and closing the paragraph.
                    b.Paragraph().FontSize(fontSize).Bold().SpaceAfter(HIntendAfter).SpaceBefore(HIntendBefore).LeftIntend(LineIntend);
                }
                if (child.Name == "ul" || child.Name == "ol")
                {
                    if (needClosing)
                        b.CloseParagraph();
                    listIntendLevel++;
                }
                if (child.Name == "li")
                {
                    string what = element.Name;

                    // This sets a hanging indent. With the defaults at level 1, the left indent is
                    // 340*1+150 = 490, the first line is -340+150 = -190, and the tab stop written
                    // below is at 340-100 = 240.
                    b
                        .Paragraph()
                        .FontSize(FontSize)
                        .SpaceAfter(LiSpaceAfter)
                        .LeftIntend(LiIntendSize * listIntendLevel + LineIntend)
                        .LineIntend(-LiIntendSize + LineIntend)
                        .RightIntend(RightLineIntend);
                    // element is the li's parent. A ul gets a bullet; any other parent gets "1. ",
                    // "2. " and so on from itemNumber.
                    if (what == "ul")
                        b.Bullet();
                    else
                        b.AppendRaw((itemNumber + 1) + ". ");

                    b.TabIntend(LiIntendSize - LiIntend)
                        .Tab();

                    itemNumber++;
                    needClosing = true;
                }

                if (child.Name == "span")
                    if (child.Attributes["class"] != null && child.Attributes["class"].Value == "red")
                        b.ColorRed();

                if (child.Name == "br")
                {

                        b.AppendRaw(@"\line").SpaceAfter(-100);
                }
                if (child.Name == "b")
                    b.Bold();
                if (child.Name == "i")
                    b.Italic();
                // Children of a link are not recursed into; only the first child's Value is
                // written, so markup nested inside a link is not rendered. An href attribute and a
                // first child with a non-null Value are required.
                if (child.Name == "a")
                {
                    processChildren = true;
                    b.Underline();
                    if (child.ChildNodes.Count != 0)
                    {
                        Links.Add(new LinkPosition()
                        {
                            address = child.Attributes["href"].Value,
                            length = child.ChildNodes[0].Value.Trim().Length,
                            text = child.ChildNodes[0].Value
                        });

                        string text = child.ChildNodes[0].Value;
                        foreach (char c in text)
                        {
                            if (c > 127)
                                b.AppendUnicodeCharacter(c);
                            else if (c == '\\' || c == '{' || c == '}')
                                b.AppendRaw("\\" + c);
                            else
                                b.AppendRaw(c);
                        }
                    }
                    b.CloseUnderline();
                }
                if (child.Name == "p")
                {
                    b
                        .Paragraph()
                        .FontSize(FontSize)
                        .LeftIntend(LiIntendSize * listIntendLevel + LineIntend)
                        .RightIntend(RightLineIntend)
                        .SpaceAfter(PAfter)
                        .SpaceBefore(PBefore);
                }

                // Recursing between the opening and closing steps nests the children's RTF inside
                // the element's paragraph, group or formatting.
                if (!processChildren)
                    ProcessElement(child, listIntendLevel, ref b);

                if (child.Name == "h1" || child.Name == "h2" || child.Name == "h3")
                    b.CloseBold().FontSize(FontSize).CloseParagraph();
                // The li paragraph is closed only if a nested list has not already closed it.
                if (child.Name == "li")
                {
                    if (needClosing)
                        b.CloseParagraph();
                    needClosing = false;
                }

                if (child.Name == "span")
                    b.CloseColorRed();

                if (child.Name == "b")
                    b.CloseBold();

                if (child.Name == "ul" || child.Name == "ol")
                {

                    // \pard after a list resets paragraph formatting, so text that follows does
                    // not inherit the list indents.
                    b.SpaceAfter(50).ResetParagraph();
                    listIntendLevel--;
                }
                if (child.Name == "p")
                {
                    if (listIntendLevel > 0)
                        b.SpaceAfter(50);
                    b.CloseParagraph().NewLine();
                }
                if (child.Name == "i")
                    b.CloseItalic();

                // Names are compared in lowercase. Names not in the list, such as br or #comment,
                // raise the event even though br is rendered above.
                if (!SupportedTags.Contains(child.Name.ToLowerInvariant()))
                {
                    if (InvalidTagFound != null)
                        InvalidTagFound(this, child.Name);
                }
            }
        }

        /// <summary>
        /// Escapes the five XML special characters; &amp; is replaced first so the entities added
        /// afterwards are not escaped again. For example, a&lt;b becomes a&amp;lt;b.
        /// </summary>
        public static string SanitizeText(string text)
        {
            return text.Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&apos;");
        }

        /// <summary>
        /// LoadXml throws on input that is not well-formed XML; input with no body element gives an
        /// empty string.
        /// </summary>
        public string Convert(string data)
        {
            Links.Clear();
            needClosing = false;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data);

            XmlNodeList bodies = doc.GetElementsByTagName("body");
            if (bodies.Count == 0)
                return string.Empty;
            XmlNode xmlBody = bodies[0];
            RtfBuilder builder = new RtfBuilder();
            // Each font table string leaves its outer group open, so the CloseGroup below closes
            // the font table. The document group opened here is closed by the final brace in
            // Footer.
            builder.Group();
            builder.AppendRaw(HeaderGlobalAnsi);
            builder.AppendRaw(ColorTable);
            builder.FontSize(FontSize);
            if (this.language == Language.English)
                builder.AppendRaw(FontTableEnglish);
            else if (this.language == Language.Chinese)
                builder.AppendRaw(FontTableChinese);
            else if (this.language == Language.Japanese)
                builder.AppendRaw(FontTableJapanese);

            builder.CloseGroup();
            ProcessElement(xmlBody, 0, ref builder);
            builder.AppendRaw(Footer);

            return builder.Dump();
        }
    }
}
