// Stand-in for ScintillaNET: styles, indicators, markers, margins, lines and selections of the
// editor, kept as plain state over the text box of Scintilla.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Style
    {
        /// <summary>Index of the default style, copied to every style by StyleClearAll.</summary>
        public const int Default = 32;

        internal Style(int index)
        {
            Index = index;
            Reset();
        }

        public int Index { get; }
        public string Font { get; set; }
        public float SizeF { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }

        internal void Reset()
        {
            Font = Control.DefaultFont.Name;
            SizeF = Control.DefaultFont.SizeInPoints;
            Bold = Italic = false;
            ForeColor = SystemColors.WindowText;
            BackColor = SystemColors.Window;
        }

        internal void CopyFrom(Style other)
        {
            Font = other.Font;
            SizeF = other.SizeF;
            Bold = other.Bold;
            Italic = other.Italic;
            ForeColor = other.ForeColor;
            BackColor = other.BackColor;
        }

        internal Font CreateFont()
        {
            FontStyle style = (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0);
            return new Font(Font, SizeF > 0 ? SizeF : 8.25f, style);
        }
    }

    public class StyleCollection : IEnumerable<Style>
    {
        private readonly Style[] styles = Enumerable.Range(0, 256).Select(i => new Style(i)).ToArray();

        public Style this[int index] => styles[index];

        public int Count => styles.Length;

        public IEnumerator<Style> GetEnumerator() => ((IEnumerable<Style>)styles).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Indicator
    {
        internal Indicator(int index)
        {
            Index = index;
        }

        public int Index { get; }
        public IndicatorStyle Style { get; set; }
        public Color ForeColor { get; set; }
        public int Alpha { get; set; } = 30;
        public int OutlineAlpha { get; set; } = 50;
        public bool Under { get; set; }

        /// <summary>Filled ranges as (start, length) pairs.</summary>
        internal List<KeyValuePair<int, int>> Ranges { get; } = new List<KeyValuePair<int, int>>();
    }

    public class IndicatorCollection : IEnumerable<Indicator>
    {
        private readonly Indicator[] indicators = Enumerable.Range(0, 36).Select(i => new Indicator(i)).ToArray();

        public Indicator this[int index] => indicators[index];

        public int Count => indicators.Length;

        public IEnumerator<Indicator> GetEnumerator() => ((IEnumerable<Indicator>)indicators).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Marker
    {
        internal Marker(int index)
        {
            Index = index;
        }

        public int Index { get; }
        public MarkerSymbol Symbol { get; set; } = MarkerSymbol.Circle;
        public Color BackColor { get; private set; } = Color.White;

        public void SetBackColor(Color color) => BackColor = color;
    }

    public class MarkerCollection : IEnumerable<Marker>
    {
        private readonly Marker[] markers = Enumerable.Range(0, 32).Select(i => new Marker(i)).ToArray();

        public Marker this[int index] => markers[index];

        public int Count => markers.Length;

        public IEnumerator<Marker> GetEnumerator() => ((IEnumerable<Marker>)markers).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Margin
    {
        private readonly Scintilla owner;
        private int width;

        internal Margin(Scintilla owner, int index, int width)
        {
            this.owner = owner;
            Index = index;
            this.width = width;
        }

        public int Index { get; }

        public MarginType Type { get; set; }

        /// <summary>Width in pixels; the margins together move the text right.</summary>
        public int Width
        {
            get => width;
            set
            {
                width = Math.Max(0, value);
                owner.UpdateTextMargin();
            }
        }
    }

    public class MarginCollection : IEnumerable<Margin>
    {
        private readonly Margin[] margins;

        internal MarginCollection(Scintilla owner)
        {
            // As in Scintilla, margin 1 (symbols) is 16 pixels wide at first and the others 0.
            margins = Enumerable.Range(0, 5).Select(i => new Margin(owner, i, i == 1 ? 16 : 0)).ToArray();
        }

        public Margin this[int index] => margins[index];

        public int Count => margins.Length;

        public IEnumerator<Margin> GetEnumerator() => ((IEnumerable<Margin>)margins).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>One document line, end of line included.</summary>
    public class Line
    {
        private readonly Scintilla owner;

        internal Line(Scintilla owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        public int Index { get; }

        public int Position => owner.LineStart(Index);

        public int EndPosition => owner.LineStart(Index + 1);

        public int Length => EndPosition - Position;

        public string Text => owner.Text.Substring(Position, Length);

        /// <summary>Pixel height of one displayed row of the line.</summary>
        public int Height => owner.LineHeight;

        /// <summary>Rows the line takes when wrapped (1 without wrapping).</summary>
        public int WrapCount => owner.WrapCountOf(Text.TrimEnd('\r', '\n'));

        /// <summary>Columns of leading white space, a tab counting to the next tab stop.</summary>
        public int Indentation
        {
            get
            {
                int columns = 0;
                foreach (char c in Text)
                {
                    if (c == ' ')
                        columns++;
                    else if (c == '\t')
                        columns = (columns / owner.TabWidth + 1) * owner.TabWidth;
                    else
                        break;
                }
                return columns;
            }
            set
            {
                string text = Text;
                int whiteSpace = text.TakeWhile(c => c == ' ' || c == '\t').Count();
                string indent = owner.UseTabs
                    ? new string('\t', value / owner.TabWidth) + new string(' ', value % owner.TabWidth)
                    : new string(' ', Math.Max(0, value));
                owner.ReplaceRange(Position, whiteSpace, indent);
            }
        }

        public bool MarkerAdd(int marker)
        {
            owner.LineMarkers.TryGetValue(Index, out uint mask);
            owner.LineMarkers[Index] = mask | (1u << marker);
            return true;
        }


        /// <summary>Bit i set when marker i is on the line.</summary>
        public uint MarkerGet()
        {
            owner.LineMarkers.TryGetValue(Index, out uint mask);
            return mask;
        }
    }

    public class LineCollection : IEnumerable<Line>
    {
        private readonly Scintilla owner;

        internal LineCollection(Scintilla owner)
        {
            this.owner = owner;
        }

        public int Count => owner.LineCount;

        public Line this[int index] => new Line(owner, Math.Max(0, Math.Min(index, Count - 1)));

        public IEnumerator<Line> GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
                yield return new Line(owner, i);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Selection
    {
        internal Selection(int caret, int anchor)
        {
            Caret = caret;
            Anchor = anchor;
        }

        public int Caret { get; }
        public int Anchor { get; }
        public int Start => Math.Min(Caret, Anchor);
        public int End => Math.Max(Caret, Anchor);
    }

    public class SelectionCollection : IEnumerable<Selection>
    {
        private readonly Scintilla owner;

        internal SelectionCollection(Scintilla owner)
        {
            this.owner = owner;
        }

        public int Count => owner.AllSelections().Count();

        public Selection this[int index] => owner.AllSelections().ElementAt(index);

        public IEnumerator<Selection> GetEnumerator() => owner.AllSelections().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
