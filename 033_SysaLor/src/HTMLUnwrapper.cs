/*
 * Extracts three plain-text pieces from an HTML page in one forward pass: the text of the most
 * recent h1, the body text in lower case, and a short brief drawn from paragraphs. Parse walks src
 * with the shared cursor pos and flushes the text between tags through PushRange, which decodes
 * entities and collapses whitespace via PushChar into the buffer chosen by state. Tags only steer
 * that state: h1 and body tags switch buffers and clear the body, a div with id="help-content"
 * restarts the body and confines it to that div, and comments and script-like elements are skipped
 * whole.
 */
using System;
using System.Text;

namespace SysaLor {

    internal class HTMLUnwrapper {

        // position helpers

        private int SkipWhitespace(int index) {
            for (; index < src.Length && Char.IsWhiteSpace(src, index); index++) {
            }
            return index;
        }

        private void SkipWhitespace() {
            pos = SkipWhitespace(pos);
        }

        // single-quoted or double-quoted string
        private void SkipString(char endChar) {
            // Consumes everything up to and including the matching quote; an unclosed string runs
            // to the end of src.
            while (pos < src.Length) {
                if (src[pos++] == endChar) {
                    break;
                }
            }
        }

        private bool IsAtCommentTag() {
            return src.Length - pos >= 3 && src[pos] == '!' && src[pos + 1] == '-' && src[pos + 2] == '-';
        }

        // assumes IsAtCommentTag
        private void SkipComment() {
            // Moves pos past the first "-->" after pos, or to the end of src when the comment
            // never closes.
            int i = src.IndexOf("-->", pos);
            if (i < 0) {
                pos = src.Length;
            }
            else {
                pos = i + 3;
            }
        }

        // case insensitive
        private void SkipRawTextTag(string tagName) {
            // Finds the closing tag by its "</name" prefix, ignoring case and allowing whitespace
            // before '>'. A match followed by anything else, as in "</scripts>", is passed over
            // and the search goes on. With no closing tag, the rest of the document is skipped.
            string endTagString = "</" + tagName;
            int i = pos;
            while (i > 0 && i < src.Length) {
                i = src.IndexOf(endTagString, i, StringComparison.InvariantCultureIgnoreCase);
                if (i > 0) {
                    i = SkipWhitespace(i + endTagString.Length);
                    if (src[i] == '>') {
                        pos = i + 1;
                        return;
                    }
                }
            }
            pos = src.Length;
        }

        // assumes char at pos is immediately after '<'
        // return "" if no tag found or "/" on error (tags like "</>")
        private string ParseTag() {
            bool isEndTag = false;
            if (pos < src.Length && src[pos] == '/') {
                isEndTag = true;
                pos++;
            }
            SkipWhitespace();
            int tagNameStart = pos;
            // The name stops at the first character that is not a letter or digit, so "<h1
            // class=a>" gives "h1" and "<!DOCTYPE html>" gives an empty name that Parse ignores.
            while (pos < src.Length && Char.IsLetterOrDigit(src, pos)) {
                pos++;
            }
            string tagName = src.Substring(tagNameStart, pos - tagNameStart).ToLower();
            while (pos < src.Length) {
                char c = src[pos++];
                if (c == '>') {
                    if (!isEndTag && tagName == "div") {
                        int paramStart = tagNameStart + tagName.Length;
                        int paramLength = pos - 1 - paramStart;
                        // Only a div whose attribute text contains id="help-content" exactly,
                        // double-quoted and case-sensitive, is renamed. For example, "<DIV
                        // class='a>b' id=\"help-content\">" yields "div-help-content", because the
                        // quoted '>' was skipped by SkipString.
                        if (src.Substring(paramStart, paramLength).Contains("id=\"help-content\"")) {
                            tagName = "div-help-content";
                        }
                    }
                    if (isEndTag) {
                        return "/" + tagName;
                    }
                    return tagName;
                }
                else if (c == '\'' || c == '"') {
                    SkipString(c);
                }
            }
            return string.Empty;
        }

        // parse tag and skips it's contents
        // return tag name
        private string ParseAndSkipTag() {
            string tagName = ParseTag();
            // The content of these elements is not page text, so it is jumped over whole, and
            // their end tags are consumed by SkipRawTextTag.
            switch (tagName) {
                case "script":
                case "style":
                case "textarea":
                case "title":
                case "select":
                    SkipRawTextTag(tagName);
                    break;
            }
            return tagName;
        }

        // brief

        private const int MaxBriefLength = 200;

        // parser implementation

        private enum State {
            /// <summary>
            /// Text is dropped in Void, goes to the body and brief in InBody, and goes to h1Text in
            /// InH1.
            /// </summary>
            Void,
            InBody,
            InH1
        }

        /// <summary>
        /// src and pos are the input and the shared cursor that every Skip and Parse method
        /// advances.
        /// </summary>
        private string src;
        private int pos;
        /// <summary>
        /// True once a space has been emitted, so that a run of whitespace, even one split by tags,
        /// yields a single space.
        /// </summary>
        private bool onWhitespace;
        /// <summary>
        /// True between &lt;p&gt; and &lt;/p&gt;; text reaches the brief only then.
        /// </summary>
        private bool inP;
        /// <summary>
        /// Counts open divs inside the kept region. Text is kept only while it is 0 or more, and
        /// Parse stops once a closing div drives it below 0.
        /// </summary>
        private int divLevel;
        private State state;
        private readonly StringBuilder brief = new StringBuilder();
        private readonly StringBuilder h1Text = new StringBuilder();
        private StringBuilder bodyText;

        private HTMLUnwrapper(string htmlText) {
            src = htmlText;
            bodyText = new StringBuilder(Math.Min(8000, htmlText.Length));
        }

        private void AppendChar(char c) {
            switch (state) {
                case State.InBody:
                    // Body text is lower-cased, while the brief keeps the original case.
                    if (divLevel >= 0) {
                        bodyText.Append(Char.ToLower(c));
                        if (inP && brief.Length < MaxBriefLength) {
                            brief.Append(c);
                        }
                    }
                    break;
                case State.InH1:
                    h1Text.Append(c);
                    break;
            }
        }

        private void PushChar(char c) {
            // Example: "a \n\t b" becomes "a b".
            if (Char.IsWhiteSpace(c)) {
                if (!onWhitespace) {
                    AppendChar(' ');
                }
                onWhitespace = true;
            }
            else {
                AppendChar(c);
                onWhitespace = false;
            }
        }

        private char GetEntityByName(string name) {
            switch (name) {
                case "nbsp":
                    return ' ';
                case "lt":
                    return '<';
                case "gt":
                    return '>';
                case "amp":
                    return '&';
                case "euro":
                    return '€';
                case "copy":
                    return '©';
                case "reg":
                    return '®';

                case "larr":
                    return '←';
                case "uarr":
                    return '↑';
                case "rarr":
                    return '→';
                case "darr":
                    return '↓';
                case "harr":
                    return '↔';
                case "empty":
                    return '∅';
                case "ndash":
                    return '–';
                case "mdash":
                    return '—';
                case "bull":
                    return '•';
                case "radic":
                    return '√';
                case "ne":
                    return '≠';
                case "le":
                    return '≤';
                case "ge":
                    return '≥';
                case "raquo":
                    return '»';
                case "laquo":
                    return '«';
                case "deg":
                    return '°';

                default:
                    // '\0' signals an unknown name. Lookups are case-sensitive, so "&NBSP;" stays
                    // literal text.
                    return '\0';
            }
        }

        // returns index of last char belonging to entity or -1
        private int PushEntity(int index, int limit) {
            // Example: for "&amp;x", index points at 'a'; the ';' is found, the key "amp" maps to
            // '&', and the index of ';' is returned. The search for ';' covers at most 20
            // characters and never passes limit, so an entity cannot span a tag.
            if (limit > index + 20) {
                limit = index + 20;
            }
            // find ';'
            int terminatorIndex = 0;
            for (int i = index; i < limit; ++i) {
                if (src[i] == ';') {
                    terminatorIndex = i;
                    break;
                }
            }
            // index is at least 1 because an '&' precedes it, so 0 can stand for "no ';' found".
            if (terminatorIndex == 0) {
                return -1;
            }
            // key length sanity check
            int length = terminatorIndex - index;
            // Rejects "&;" and one-character keys such as "&#;".
            if (length < 2) {
                return -1;
            }
            string key = src.Substring(index, length);
            if (key[0] == '#') {
                // numeric entity
                if (key[1] == 'x' || key[1] == 'X') {
                    // hex character code
                    int number;
                    if (Int32.TryParse(key.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out number)) {
                        // The cast keeps only the low 16 bits, so code points above U+FFFF do not
                        // map to their characters; for example "&#x1F600;" becomes U+F600.
                        PushChar((char)number);
                        return terminatorIndex;
                    }
                }
                else {
                    // decimal character code
                    int number;
                    // NumberStyles.None accepts only digits, so a sign or a space leaves the
                    // entity as literal text.
                    if (Int32.TryParse(key.Substring(1), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out number)) {
                        PushChar((char)number);
                        return terminatorIndex;
                    }
                }
            }
            else {
                // named entity
                char c = GetEntityByName(key);
                if (c != '\0') {
                    PushChar(c);
                    return terminatorIndex;
                }
            }
            // On -1 the caller emits the '&' as an ordinary character and carries on after it.
            return -1;
        }

        // appends char.IsWhitespace chars as single spaces
        private void PushRange(int start, int end) {
            for (int i = start; i < end; ++i) {
                if (src[i] == '&') {
                    int entityEndIndex = PushEntity(i + 1, end);
                    // A decoded entity moves i to its ';', and the loop's ++i resumes after it.
                    if (entityEndIndex > 0) {
                        i = entityEndIndex;
                        continue;
                    }
                }
                PushChar(src[i]);
            }
        }

        /// <summary>
        /// Emits one space unless the last emitted character was already whitespace; tags that
        /// separate words use this.
        /// </summary>
        private void PushWhitespace() {
            if (!onWhitespace) {
                PushChar(' ');
            }
        }

        private void Parse() {
            // start marks the beginning of text not yet pushed. It is flushed just before each '<'
            // and reset to pos after the tag.
            int start = 0;
            while (pos < src.Length) {
                if (src[pos] == '<') {
                    // tag or comment
                    if (pos > start) {
                        PushRange(start, pos);
                    }
                    pos++;
                    // comment?
                    if (IsAtCommentTag()) {
                        SkipComment();
                    }
                    else {
                        // tag
                        string tagName = ParseAndSkipTag();
                        switch (tagName) {
                            case "br":
                            case "th":
                            case "td":
                            case "li":
                            case "h2":
                            case "/h2":
                            case "h3":
                            case "/h3":
                            case "h4":
                            case "/h4":
                            case "h5":
                            case "/h5":
                                PushWhitespace();
                                break;
                            case "div-help-content":
                                // Restarts the body at the help-content div and sets divLevel to
                                // 0, so that the div's own closing tag ends the parse.
                                divLevel = 0;
                                bodyText.Clear();
                                brief.Clear();
                                onWhitespace = false;
                                PushWhitespace();
                                break;
                            case "div":
                                ++divLevel;
                                PushWhitespace();
                                break;
                            case "/div":
                                PushWhitespace();
                                --divLevel;
                                // More closing divs than opened ones ends parsing, as when the
                                // help-content div closes, and later text is ignored.
                                if (divLevel < 0) {
                                    return;
                                }
                                break;
                            case "p":
                                inP = true;
                                PushWhitespace();
                                break;
                            case "/p":
                                PushWhitespace();
                                inP = false;
                                break;
                            case "h1":
                                // An h1 switches capture to h1Text even outside <body>, and its
                                // closing tag switches to the body, discarding any body text
                                // gathered so far.
                                state = State.InH1;
                                h1Text.Clear();
                                onWhitespace = false;
                                PushWhitespace();
                                break;
                            case "/h1":
                                // Example: "<h1>Title</h1>" leaves h1Text as " Title ", since a
                                // space is pushed on both sides.
                                if (state == State.InH1) {
                                    PushWhitespace();
                                    state = State.InBody;
                                    bodyText.Clear();
                                    brief.Clear();
                                    onWhitespace = false;
                                    PushWhitespace();
                                }
                                break;
                            case "body":
                                state = State.InBody;
                                bodyText.Clear();
                                brief.Clear();
                                onWhitespace = false;
                                PushWhitespace();
                                break;
                            case "/body":
                                // After </body>, text is dropped until another body or h1 tag
                                // arrives.
                                state = State.Void;
                                break;
                        }
                    }
                    start = pos;
                }
                else {
                    pos++;
                }
            }
            if (start < src.Length) {
                PushRange(start, src.Length);
            }
        }

        // public

        public struct Content {

            /// <summary>
            /// H1 and Body keep the leading and trailing spaces pushed at tag boundaries, and Brief
            /// may be null.
            /// </summary>
            public string H1;
            public string Brief;
            public string Body;
        }

        public static Content Unwrap(string htmlText) {
            HTMLUnwrapper unwrapper = new HTMLUnwrapper(htmlText);
            unwrapper.Parse();
            // Adds a trailing space unless one is already there.
            unwrapper.PushWhitespace();
            string brief = unwrapper.brief.ToString();
            // Example: a 200-character brief whose last space is at index 190 becomes its first
            // 190 characters plus "...", 193 in all. With no space at all the brief is null, while
            // a shorter brief is returned unchanged.
            if (!string.IsNullOrEmpty(brief) && brief.Length >= MaxBriefLength) {
                int sepIndex = brief.LastIndexOf(' ');
                if (sepIndex < 0) {
                    brief = null;
                }
                else {
                    brief = brief.Substring(0, sepIndex) + "...";
                }
            }
            return new Content {
                H1 = unwrapper.h1Text.ToString(),
                Brief = brief,
                Body = unwrapper.bodyText.ToString(),
            };
        }
    }
}
