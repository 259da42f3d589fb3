// Stand-in for the ScintillaNET code editor control, which is not served here. It is a
// multi-line WinForms text box with the members the studio uses: text, selection (extra
// selections are kept as state only), lines and their metrics, styles, indicators and markers
// (kept as state; a text box draws one font and colour: the default style's), and the
// modification, character and update events, worked out from each text change.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Scintilla : TextBox
    {
        private const int WM_PAINT = 0x000F;

        private string lastText = string.Empty;
        private string textOverride;
        private char? pendingChar;
        private int caret;
        private int anchor;
        // Caret and anchor last set through SetSelection, until the user or an edit moves them
        // (a text box keeps no caret side, and Mono's reports a selection over a line end longer).
        private bool selectionTracked;
        private int stylingPosition;
        private byte[] styling = new byte[0];
        private WrapMode wrapMode;
        private bool hScrollBar = true;
        private bool vScrollBar = true;
        private int lastSelectionStart;
        private int lastSelectionLength;
        private readonly List<Selection> additionalSelections = new List<Selection>();
        private readonly Dictionary<int, IntPtr> messageValues = new Dictionary<int, IntPtr>();
        private readonly HashSet<Keys> clearedCmdKeys = new HashSet<Keys>();

        internal readonly Dictionary<int, uint> LineMarkers = new Dictionary<int, uint>();

        public Scintilla()
        {
            Multiline = true;
            AcceptsReturn = true;
            AcceptsTab = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Styles = new StyleCollection();
            Indicators = new IndicatorCollection();
            Markers = new MarkerCollection();
            Margins = new MarginCollection(this);
            Lines = new LineCollection(this);
            Selections = new SelectionCollection(this);
        }

        #region Events

        public event EventHandler<BeforeModificationEventArgs> BeforeDelete;
        public event EventHandler<ModificationEventArgs> Delete;
        public event EventHandler<ModificationEventArgs> Insert;
        public event EventHandler<CharAddedEventArgs> CharAdded;
        public event EventHandler<UpdateUIEventArgs> UpdateUI;
        public event EventHandler<EventArgs> Painted;

        protected virtual void OnBeforeDelete(BeforeModificationEventArgs e) => BeforeDelete?.Invoke(this, e);
        protected virtual void OnDelete(ModificationEventArgs e) => Delete?.Invoke(this, e);
        protected virtual void OnInsert(ModificationEventArgs e) => Insert?.Invoke(this, e);
        protected virtual void OnCharAdded(CharAddedEventArgs e) => CharAdded?.Invoke(this, e);
        protected virtual void OnUpdateUI(UpdateUIEventArgs e) => UpdateUI?.Invoke(this, e);
        protected virtual void OnPainted(EventArgs e) => Painted?.Invoke(this, e);

        #endregion

        #region Collections and settings

        public StyleCollection Styles { get; }
        public IndicatorCollection Indicators { get; }
        public MarkerCollection Markers { get; }
        public MarginCollection Margins { get; }
        public new LineCollection Lines { get; }
        public SelectionCollection Selections { get; }

        public int IndicatorCurrent { get; set; }
        public int ExtraAscent { get; set; }
        public int ExtraDescent { get; set; }
        public int WrapStartIndent { get; set; }
        public IndentView IndentationGuides { get; set; }
        public bool AdditionalSelectionTyping { get; set; }
        public bool UseTabs { get; set; } = true;
        public int TabWidth { get; set; } = 8;
        public bool CaretLineVisible { get; set; }
        public Color CaretLineBackColor { get; set; } = Color.Yellow;
        public int CaretLineBackColorAlpha { get; set; } = 256;

        public WrapMode WrapMode
        {
            get => wrapMode;
            set
            {
                wrapMode = value;
                WordWrap = value != WrapMode.None;
            }
        }

        public bool HScrollBar
        {
            get => hScrollBar;
            set
            {
                hScrollBar = value;
                UpdateScrollBars();
            }
        }

        public bool VScrollBar
        {
            get => vScrollBar;
            set
            {
                vScrollBar = value;
                UpdateScrollBars();
            }
        }

        private void UpdateScrollBars()
        {
            ScrollBars = (hScrollBar ? ScrollBars.Horizontal : ScrollBars.None) | (vScrollBar ? ScrollBars.Vertical : ScrollBars.None);
        }

        internal void UpdateTextMargin()
        {
            Invalidate();
        }

        /// <summary>
        /// Scintilla messages: WM_PAINT repaints now; a SET message stores its value, which the
        /// GET message numbered one higher returns (the SCI_SETx/SCI_GETx pairs the studio uses).
        /// </summary>
        public IntPtr DirectMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM_PAINT)
            {
                Update();
                return IntPtr.Zero;
            }
            if (msg % 2 == 0)
            {
                messageValues[msg] = wParam;
                return IntPtr.Zero;
            }
            return messageValues.TryGetValue(msg - 1, out IntPtr value) ? value : IntPtr.Zero;
        }

        /// <summary>The key no longer runs an editor command.</summary>
        public void ClearCmdKey(Keys keyDefinition)
        {
            clearedCmdKeys.Add(keyDefinition);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (clearedCmdKeys.Contains(keyData))
            {
                return false;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public void EmptyUndoBuffer()
        {
            ClearUndo();
        }

        #endregion

        #region Text and modifications

        public override string Text
        {
            get => textOverride ?? base.Text;
            set => base.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Replaces <paramref name="length"/> characters at <paramref name="position"/>.
        /// </summary>
        internal void ReplaceRange(int position, int length, string text)
        {
            position = Math.Max(0, Math.Min(position, TextLength));
            length = Math.Max(0, Math.Min(length, TextLength - position));
            base.Select(position, length);
            SelectedText = text;
        }

        public void DeleteRange(int position, int length)
        {
            ReplaceRange(position, length, string.Empty);
        }

        /// <summary>Copies the selection, or the current line when nothing is selected.</summary>
        public void CopyAllowLine()
        {
            string text = SelectionLength > 0 ? SelectedText : Lines[CurrentLine].Text;
            if (!string.IsNullOrEmpty(text))
            {
                Clipboard.SetText(text);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            pendingChar = e.Handled ? (char?)null : e.KeyChar;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            pendingChar = null;
            base.OnKeyUp(e);
            CheckSelectionChanged();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            selectionTracked = false;
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            selectionTracked = false;
            additionalSelections.Clear();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            CheckSelectionChanged();
        }

        /// <summary>
        /// Works out what changed from the text before: the removed part raises BeforeDelete
        /// (Text still the old text) and Delete, the inserted part Insert; a typed key then raises
        /// CharAdded for each character it put in.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            selectionTracked = false;
            string newText = base.Text;
            string oldText = lastText;
            lastText = newText;
            string inserted = string.Empty;
            if (oldText != newText)
            {
                int prefix = 0;
                int max = Math.Min(oldText.Length, newText.Length);
                while (prefix < max && oldText[prefix] == newText[prefix])
                    prefix++;
                int suffix = 0;
                while (suffix < max - prefix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
                    suffix++;
                string removed = oldText.Substring(prefix, oldText.Length - prefix - suffix);
                inserted = newText.Substring(prefix, newText.Length - prefix - suffix);

                List<byte> styles = styling.ToList();
                try
                {
                    if (removed.Length > 0)
                    {
                        textOverride = oldText;
                        OnBeforeDelete(new BeforeModificationEventArgs(prefix, removed));
                        textOverride = oldText.Remove(prefix, removed.Length);
                        styles.RemoveRange(Math.Min(prefix, styles.Count), Math.Max(0, Math.Min(removed.Length, styles.Count - prefix)));
                        ShiftMarkers(oldText.Substring(0, prefix).Count(c => c == '\n'), -removed.Count(c => c == '\n'));
                        OnDelete(new ModificationEventArgs(prefix, removed, -removed.Count(c => c == '\n')));
                    }
                    if (inserted.Length > 0)
                    {
                        textOverride = null;
                        styles.InsertRange(Math.Min(prefix, styles.Count), new byte[inserted.Length]);
                        ShiftMarkers(newText.Substring(0, prefix).Count(c => c == '\n'), inserted.Count(c => c == '\n'));
                        OnInsert(new ModificationEventArgs(prefix, inserted, inserted.Count(c => c == '\n')));
                    }
                }
                finally
                {
                    textOverride = null;
                }
                styling = styles.ToArray();
            }

            base.OnTextChanged(e);

            if (pendingChar != null && inserted.Length > 0)
            {
                pendingChar = null;
                foreach (char c in inserted)
                {
                    OnCharAdded(new CharAddedEventArgs(c));
                }
            }
            if (inserted.Length > 0 || oldText != newText)
            {
                OnUpdateUI(new UpdateUIEventArgs(UpdateChange.Content));
            }
            CheckSelectionChanged();
        }

        /// <summary>Markers below an edited line move with the lines added or removed.</summary>
        private void ShiftMarkers(int line, int linesAdded)
        {
            if (linesAdded == 0 || LineMarkers.Count == 0)
                return;
            var moved = LineMarkers.ToList();
            LineMarkers.Clear();
            foreach (var marker in moved)
            {
                int target = marker.Key > line ? Math.Max(line, marker.Key + linesAdded) : marker.Key;
                LineMarkers.TryGetValue(target, out uint mask);
                LineMarkers[target] = mask | marker.Value;
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                OnPainted(EventArgs.Empty);
            }
        }

        #endregion

        #region Selection

        private void CheckSelectionChanged()
        {
            if (SelectionStart != lastSelectionStart || SelectionLength != lastSelectionLength)
            {
                lastSelectionStart = SelectionStart;
                lastSelectionLength = SelectionLength;
                OnUpdateUI(new UpdateUIEventArgs(UpdateChange.Selection));
            }
        }

        /// <summary>Caret of the main selection.</summary>
        public int CurrentPosition
        {
            get => selectionTracked ? caret : SelectionStart + SelectionLength;
            set => SetSelection(value, AnchorPosition);
        }

        public int AnchorPosition
        {
            get => selectionTracked ? anchor : SelectionStart;
            set => SetSelection(CurrentPosition, value);
        }

        public int SelectionEnd
        {
            get => selectionTracked ? Math.Max(caret, anchor) : SelectionStart + SelectionLength;
            set => SetSelection(Math.Max(value, SelectionStart), SelectionStart);
        }

        /// <summary>Makes one selection from <paramref name="anchorPos"/> to the caret at
        /// <paramref name="caretPos"/>; other selections are dropped.</summary>
        public void SetSelection(int caretPos, int anchorPos)
        {
            caretPos = Math.Max(0, Math.Min(caretPos, TextLength));
            anchorPos = Math.Max(0, Math.Min(anchorPos, TextLength));
            additionalSelections.Clear();
            base.Select(Math.Min(caretPos, anchorPos), Math.Abs(caretPos - anchorPos));
            caret = caretPos;
            anchor = anchorPos;
            selectionTracked = true;
            CheckSelectionChanged();
        }

        public void SetEmptySelection(int pos)
        {
            SetSelection(pos, pos);
        }

        public void AddSelection(int caretPos, int anchorPos)
        {
            additionalSelections.Add(new Selection(Math.Max(0, Math.Min(caretPos, TextLength)), Math.Max(0, Math.Min(anchorPos, TextLength))));
        }

        internal IEnumerable<Selection> AllSelections()
        {
            yield return new Selection(CurrentPosition, AnchorPosition);
            foreach (Selection selection in additionalSelections)
                yield return selection;
        }

        #endregion

        #region Lines and positions

        internal int LineCount => Text.Count(c => c == '\n') + 1;

        /// <summary>Position of the first character of <paramref name="line"/>; the text length
        /// for the line after the last.</summary>
        internal int LineStart(int line)
        {
            string text = Text;
            int position = 0;
            for (int i = 0; i < line; i++)
            {
                int next = text.IndexOf('\n', position);
                if (next < 0)
                    return text.Length;
                position = next + 1;
            }
            return position;
        }

        internal int LineHeight => Font.Height + ExtraAscent + ExtraDescent;

        private int MarginsWidth => Margins.Sum(m => m.Width);

        internal int WrapCountOf(string lineText)
        {
            int width = ClientSize.Width - MarginsWidth;
            if (WrapMode == WrapMode.None || width <= 0 || string.IsNullOrEmpty(lineText))
                return 1;
            Size size = TextRenderer.MeasureText(lineText, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
            return Math.Max(1, (int)Math.Ceiling(size.Height / (double)Font.Height));
        }

        public int LineFromPosition(int position)
        {
            string text = Text;
            position = Math.Max(0, Math.Min(position, text.Length));
            int line = 0;
            for (int i = 0; i < position; i++)
                if (text[i] == '\n')
                    line++;
            return line;
        }

        public int CurrentLine => LineFromPosition(CurrentPosition);

        public int FirstVisibleLine => TextLength == 0 ? 0 : LineFromPosition(GetCharIndexFromPosition(new Point(MarginsWidth + 1, 1)));

        public int LinesOnScreen => Math.Max(1, ClientSize.Height / Math.Max(1, LineHeight));

        public void MarkerDeleteAll(int marker)
        {
            if (marker < 0)
            {
                LineMarkers.Clear();
                return;
            }
            foreach (int line in LineMarkers.Keys.ToList())
                LineMarkers[line] &= ~(1u << marker);
        }

        /// <summary>Client X of the character at <paramref name="pos"/> (past the end of a line
        /// for the text length).</summary>
        public int PointXFromPosition(int pos)
        {
            int line = LineFromPosition(pos);
            int start = LineStart(line);
            string before = Text.Substring(start, Math.Max(0, Math.Min(pos, TextLength) - start));
            return MarginsWidth + TextWidth(Style.Default, before.Replace("\t", new string(' ', TabWidth)));
        }

        public int PointYFromPosition(int pos)
        {
            return (LineFromPosition(pos) - FirstVisibleLine) * LineHeight;
        }

        public int CharPositionFromPoint(int x, int y)
        {
            return TextLength == 0 ? 0 : GetCharIndexFromPosition(new Point(x, y));
        }

        /// <summary>The character at the point, or -1 when the point is past the text.</summary>
        public int CharPositionFromPointClose(int x, int y)
        {
            if (TextLength == 0 || y < 0 || x < MarginsWidth)
                return -1;
            int index = GetCharIndexFromPosition(new Point(x, y));
            int line = LineFromPosition(index);
            if (y >= (line - FirstVisibleLine + 1) * LineHeight * Lines[line].WrapCount)
                return -1;
            string lineText = Lines[line].Text.TrimEnd('\r', '\n');
            if (x > PointXFromPosition(LineStart(line) + lineText.Length))
                return -1;
            return index;
        }

        /// <summary>Pixel width of <paramref name="text"/> in the font of
        /// <paramref name="style"/>.</summary>
        public int TextWidth(int style, string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            using (Font font = Styles[style].CreateFont())
            {
                return TextRenderer.MeasureText(text, font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix).Width;
            }
        }

        #endregion

        #region Styling and indicators

        public void StyleResetDefault()
        {
            Styles[Style.Default].Reset();
        }

        /// <summary>Copies the default style to all styles and shows the text in it.</summary>
        public void StyleClearAll()
        {
            Style defaultStyle = Styles[Style.Default];
            foreach (Style style in Styles)
            {
                if (style != defaultStyle)
                    style.CopyFrom(defaultStyle);
            }
            Font = defaultStyle.CreateFont();
            ForeColor = defaultStyle.ForeColor;
            BackColor = defaultStyle.BackColor;
            ClearDocumentStyle();
        }

        public void ClearDocumentStyle()
        {
            styling = new byte[TextLength];
        }

        public void StartStyling(int position)
        {
            stylingPosition = position;
        }

        public void SetStyling(int length, int style)
        {
            if (styling.Length != TextLength)
                Array.Resize(ref styling, TextLength);
            for (int i = stylingPosition; i < stylingPosition + length && i < styling.Length; i++)
                styling[Math.Max(0, i)] = (byte)style;
            stylingPosition += length;
        }


        public void IndicatorFillRange(int position, int length)
        {
            if (length > 0)
                Indicators[IndicatorCurrent].Ranges.Add(new KeyValuePair<int, int>(position, length));
        }

        /// <summary>Takes the range out of the current indicator's filled ranges.</summary>
        public void IndicatorClearRange(int position, int length)
        {
            var ranges = Indicators[IndicatorCurrent].Ranges;
            int end = position + length;
            var kept = new List<KeyValuePair<int, int>>();
            foreach (var range in ranges)
            {
                int rangeEnd = range.Key + range.Value;
                if (rangeEnd <= position || range.Key >= end)
                {
                    kept.Add(range);
                    continue;
                }
                if (range.Key < position)
                    kept.Add(new KeyValuePair<int, int>(range.Key, position - range.Key));
                if (rangeEnd > end)
                    kept.Add(new KeyValuePair<int, int>(end, rangeEnd - end));
            }
            ranges.Clear();
            ranges.AddRange(kept);
        }


        #endregion
    }
}
