/*
 * Extends the ScintillaNET editor into a text box that shows intellisense hints. Each edit
 * restarts a two-second timer. When the timer fires, Verify clears the squiggle, dot and highlight
 * indicators, asks the attached IIntellisense to Update, then redraws its Hints and keeps them for
 * mouse-hover tooltips. Selection changes and deletions raise CurrentPositionChanged unless a
 * nested Suspend/Resume pair holds the event back. Explicit interface members give autocomplete
 * code the caret, text, screen coordinates and key, mouse and character events, and Ctrl shortcuts
 * the editor does not handle are passed to the parent window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TallaRo.Controls.Drawing;
using ScintillaNET;

namespace TallaRo.Controls{

	public class AutoTextBox : Scintilla, ITextControl, IAutoCompleteOwnerControl{

		public event EventHandler CurrentPositionChanged;

		event KeyEventHandler IAutoCompleteOwnerControl.KeyDown {
			add { KeyDown += value; }
			remove { KeyDown -= value; }
		}
		event MouseEventHandler IAutoCompleteOwnerControl.MouseDown {
			add { MouseDown += value; }
			remove { MouseDown -= value; }
		}
		/// <summary>
		/// Kept in a private list rather than on Scintilla's own CharAdded event; OnCharAdded
		/// invokes each entry with the position of the typed character.
		/// </summary>
		event Action<int> IAutoCompleteOwnerControl.CharAdded {
			add => charAddedHandlers.Add(value);
			remove => charAddedHandlers.Remove(value);
		}
		event KeyEventHandler IAutoCompleteOwnerControl.KeyUp {
			add { KeyUp += value; }
			remove { KeyUp -= value; }
		}

		public enum LayoutCacheMode {
			None = 0,
			Caret = 1,
			Page = 2,
			Document = 3,
		}

		/// <summary>
		/// Raw Scintilla message numbers, sent through DirectMessage by the properties and
		/// LinesSplit below.
		/// </summary>
		private const int SCI_SETTABINDENTS = 2260;
		private const int SCI_GETTABINDENTS = 2261;
		private const int SCI_SETBACKSPACEUNINDENTS = 2262;
		private const int SCI_GETBACKSPACEUNINDENTS = 2263;
		private const int SCI_SETLAYOUTCACHE = 2272;
		private const int SCI_GETLAYOUTCACHE = 2273;
		private const int SCI_LINESSPLIT = 2289;

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		protected static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr WParam, IntPtr LParam);

		private IIntellisense intellisense;
		private readonly Timer verifierTimer;
		private readonly ToolTip tooltip;
		/// <summary>
		/// Hints from the last Verify with an intellisense attached; read by the Hints property and
		/// by OnMouseMove for tooltips.
		/// </summary>
		private List<TextHint> currentHints;
		private TextHint currentTippedHint;
		private readonly List<Action<int>> charAddedHandlers = new List<Action<int>>();
		/// <summary>
		/// True while the interface Text setter assigns text, so OnTextChanged and OnDelete skip
		/// their work until the setter raises one change itself.
		/// </summary>
		private bool isTextChanging;
		/// <summary>
		/// One colour per extra indicator, starting at InfoStyleId + 1; the array length also sets
		/// how many indicators Verify clears.
		/// </summary>
		private Color[] highlightColors = new Color[0];

		/// <summary>
		/// Nesting depth of SuspendCurrentPositionChangeEvents calls; position events are raised
		/// only at zero.
		/// </summary>
		private int cursorChangeEventCounter;
		/// <summary>
		/// Caret position recorded at the outermost suspend and compared on the final resume.
		/// </summary>
		private int suspendedCursorPosition;

		public const int AlternateRowMarkerId = 0;
		public const int WarningRowMarkerId = 1;
		public const int ErrorRowMarkerId = 2;

		private bool IsCursorChangeEventsSuspended => cursorChangeEventCounter > 0;

		int IAutoCompleteOwnerControl.SelectionSize => SelectionEnd - SelectionStart;

		public static Color AlternateRowBackColor { get; } = Color.FromArgb(245, 252, 255);
		public static Color WarningRowBackColor { get; } = Color.FromArgb(255, 255, 220);
		public static Color ErrorRowBackColor { get; } = Color.FromArgb(255, 240, 240);

		public bool TabIndents {
			get {
				// Scintilla answers with a number, so any nonzero result reads as true.
				return DirectMessage(SCI_GETTABINDENTS, IntPtr.Zero, IntPtr.Zero) != IntPtr.Zero;
			}
			set {
				DirectMessage(SCI_SETTABINDENTS, value ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Reduces indentation when pressing Backspace.
		/// </summary>
		public bool BackspaceUnindents {
			get {
				return DirectMessage(SCI_GETBACKSPACEUNINDENTS, IntPtr.Zero, IntPtr.Zero) != IntPtr.Zero;
			}
			set {
				DirectMessage(SCI_SETBACKSPACEUNINDENTS, value ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
			}
		}

		public LayoutCacheMode LayoutCache {
			get {
				// The raw result is cast straight to the enum, so a value outside 0–3 comes back
				// as an unnamed LayoutCacheMode.
				return (LayoutCacheMode)DirectMessage(SCI_GETLAYOUTCACHE, IntPtr.Zero, IntPtr.Zero).ToInt32();
			}
			set {
				DirectMessage(SCI_SETLAYOUTCACHE, new IntPtr((int)value), IntPtr.Zero);
			}
		}

		/// <summary>
		/// Gives each colour its own indicator after InfoStyleId. With two colours, indicators 11
		/// and 12 become translucent rounded boxes drawn under the text. Indicators past the new
		/// count are left as they were.
		/// </summary>
		public void SetHighlightColors(IEnumerable<Color> highlightColors) {
			this.highlightColors = highlightColors.ToArray();
			for (int i = 0; i < this.highlightColors.Length; i++) {
				Indicators[InfoStyleId + 1 + i].Style = ScintillaNET.IndicatorStyle.RoundBox;
				Indicators[InfoStyleId + 1 + i].Alpha = 100;
				Indicators[InfoStyleId + 1 + i].OutlineAlpha = 100;
				Indicators[InfoStyleId + 1 + i].ForeColor = this.highlightColors[i];
				Indicators[InfoStyleId + 1 + i].Under = true;
			}
		}

		public IIntellisense Intellisense {
			get { return intellisense; }
			set {
				// Only a different instance triggers work: a new one loads its highlight colours
				// and is verified at once, while null only stops any pending timed verification.
				if (!ReferenceEquals(intellisense, value)) {
					intellisense = value;
					if (intellisense != null) {
						SetHighlightColors(intellisense.GetHighlightColors());
						Verify();
					} else {
						verifierTimer.Stop();
					}
				}
			}
		}

		public IEnumerable<TextHint> Hints => currentHints;

		private TextHint CurrentTippedHint {
			get { return currentTippedHint; }
			set {
				// Uses TextHint equality (type, span and message), so moving within the same hint
				// does not reset the tooltip.
				if (!currentTippedHint.Equals(value)) {
					currentTippedHint = value;
					OnCurrentTippedHintChanged();
				}
			}
		}

		public static int ErrorStyleId => 8;
		public static int WarningStyleId => 9;
		public static int InfoStyleId => 10;

		private void OnCurrentTippedHintChanged() {
			if (CurrentTippedHint.IsEmpty) {
				tooltip.RemoveAll();
			} else {
				tooltip.SetToolTip(this, CurrentTippedHint.Message);
			}
		}

		Control ITextControl.TextBox => this;
		Control ITextControl.Parent {
			get { return Parent; }
			set { Parent = value; }
		}
		/// <summary>
		/// ScintillaNET takes the caret first and the anchor second, so the caret ends at start +
		/// length and the anchor at start.
		/// </summary>
		void ITextControl.SelectText(int start, int length) {
			SetSelection(start + length, start);
		}
		int IAutoCompleteOwnerControl.CursorPosition {
			get { return CurrentPosition; }
			set { SetSelection(value, value); }
		}

		IEnumerable<int> IAutoCompleteOwnerControl.CursorPositions => Selections.Select(s => s.Caret);

		string IAutoCompleteOwnerControl.Text {
			get { return Text; }
			set {
				// Text is assigned only when it actually changes. The flag mutes the events the
				// assignment raises, and the finally block clears it and raises one TextChanged,
				// even if the assignment throws.
				if (Text != value) {
					isTextChanging = true;
					try {
						Text = value;
					} finally {
						isTextChanging = false;
						OnTextChanged(EventArgs.Empty);
					}
				}
			}
		}

		IntPtr IAutoCompleteOwnerControl.Handle => Handle;

		int IAutoCompleteOwnerControl.LineHeight {
			get {
				// Falls back to the font height when the document has no lines.
				return Lines.FirstOrDefault()?.Height ?? Font.Height;
			}
		}

		/// <summary>
		/// Only the outermost call records the caret. Example: suspend twice at position 5 and move
		/// to 9, then call resume(true) twice; the first resume lowers the count to 1, and the
		/// second finds 9 ≠ 5 and raises one event.
		/// </summary>
		public void SuspendCurrentPositionChangeEvents() {
			if (cursorChangeEventCounter == 0) {
				suspendedCursorPosition = CurrentPosition;
			}
			++cursorChangeEventCounter;
		}
		public void ResumeCurrentPositionChangeEvents(bool emitPendingChange) {
			// Extra resumes at zero are ignored, so the counter never goes negative.
			if (cursorChangeEventCounter > 0) {
				--cursorChangeEventCounter;
				if (emitPendingChange && cursorChangeEventCounter == 0 && suspendedCursorPosition != CurrentPosition) {
					OnCurrentPositionChanged();
				}
			}
		}

		public void LinesSplit(int pixelWidth) {
			// Sends SCI_LINESSPLIT with the width in pixels as the message argument.
			DirectMessage(SCI_LINESSPLIT, new IntPtr(pixelWidth), IntPtr.Zero);
		}

		public void SetFont(Font font) {
			// Every style gets the same face and size, which overwrites any per-style font
			// differences.
			foreach (Style style in Styles) {
				style.Font = font.Name;
				style.SizeF = font.Size;
			}
		}

		public AutoTextBox() {

			WrapStartIndent = 1;
			IndentationGuides = IndentView.LookBoth;
			HScrollBar = false;
			VScrollBar = false;

			this.BorderStyle = BorderStyle.None;
			this.WrapMode = WrapMode.Word;
			this.AdditionalSelectionTyping = true;

			// Margins 0 and 1 are hidden; margin 2 becomes a 4-pixel strip painted with a
			// background colour.
			Margins[0].Width = 0;
			Margins[1].Width = 0;
			Margins[2].Width = 4;
			Margins[2].Type = MarginType.BackColor;

			// Background markers tint whole lines; the ids match the public constants so callers
			// can add these markers by id.
			Markers[AlternateRowMarkerId].Symbol = MarkerSymbol.Background;
			Markers[AlternateRowMarkerId].SetBackColor(AlternateRowBackColor);

			Markers[WarningRowMarkerId].Symbol = MarkerSymbol.Background;
			Markers[WarningRowMarkerId].SetBackColor(WarningRowBackColor);

			Markers[ErrorRowMarkerId].Symbol = MarkerSymbol.Background;
			Markers[ErrorRowMarkerId].SetBackColor(ErrorRowBackColor);

			currentHints = new List<TextHint>();
			Indicators[ErrorStyleId].Style = ScintillaNET.IndicatorStyle.Squiggle;
			Indicators[ErrorStyleId].ForeColor = Color.Red;
			Indicators[WarningStyleId].Style = ScintillaNET.IndicatorStyle.Squiggle;
			Indicators[WarningStyleId].ForeColor = Color.Orange;
			Indicators[InfoStyleId].Style = ScintillaNET.IndicatorStyle.Dots;
			Indicators[InfoStyleId].ForeColor = Color.Blue;

			// The Tick handler stops the timer, so each Start leads to at most one verification
			// after 2 seconds.
			verifierTimer = new Timer() {
				Interval = (int)TimeSpan.FromSeconds(2).TotalMilliseconds
			};
			verifierTimer.Tick += Verify;
			tooltip = new ToolTip();
		}

		public void Verify() {
			Verify(Intellisense);
		}

		public void Verify(IIntellisense intellisense) {
			// Clears every indicator this control uses across the whole text, from ErrorStyleId
			// (8) through the last highlight indicator; with three highlight colours that is 8 to
			// 13.
			for (int i = ErrorStyleId; i <= InfoStyleId + highlightColors.Length; ++i) {
				IndicatorCurrent = i;
				IndicatorClearRange(0, TextLength);
			}

			if (intellisense != null) {
				// Update runs before Hints is read, so the hints reflect the intellisense state
				// after it has processed this control.
				intellisense.Update(this);
				currentHints = intellisense.Hints.ToList();
				// HintOverlapReducer merges non-highlight hints that cover the identical span and
				// keeps the first; highlights are never merged.
				foreach (var h in currentHints.Distinct(new HintOverlapReducer())) {
					switch (h.Type) {
						case TextHint.HintType.FormulaSyntaxError:
						case TextHint.HintType.DeclarationError:
							IndicatorCurrent = ErrorStyleId;
							break;
						case TextHint.HintType.Warning:
							IndicatorCurrent = WarningStyleId;
							break;
						case TextHint.HintType.Info:
							IndicatorCurrent = InfoStyleId;
							break;
						case TextHint.HintType.Highlight:
							if (h.Color.HasValue) {
								int colorIndex = 0;
								// Looks for the indicator whose colour matches the hint. The loop
								// stops one short of the end, so an unmatched colour lands on the
								// last highlight indicator. With colours red, green and blue and a
								// green hint, colorIndex is 1 and indicator 12 is used.
								for (; colorIndex < highlightColors.Length-1; ++colorIndex) {
									if (Indicators[colorIndex+InfoStyleId+1].ForeColor == h.Color) {
										break;
									}
								}
								IndicatorCurrent = InfoStyleId+1 + colorIndex;
							}
							break;
					}
					IndicatorFillRange(h.Position, h.Length);
					// Restyles the highlighted span with style 32, but only when the span ends
					// before the end of the text.
					if (h.Type == TextHint.HintType.Highlight && h.Position + h.Length < TextLength) {
						StartStyling(h.Position);
						SetStyling(h.Length, 32);
					}
				}
			}
		}

		class HintOverlapReducer : IEqualityComparer<TextHint> {
			public bool Equals(TextHint x, TextHint y) {
				// Both hints must be below Highlight in the enum, which covers Info, Warning and
				// both error kinds.
				return (x.Position == y.Position && x.Length == y.Length && x.Type < TextHint.HintType.Highlight && y.Type < TextHint.HintType.Highlight);
			}

			public int GetHashCode(TextHint obj) {
				// Depends only on the span, which matches the fields Equals requires to be equal.
				return -9878213 ^ obj.Position ^ obj.Length;
			}
		}

		private void Verify(object sender, EventArgs e) {
			// Guards against a timer tick arriving after the control is disposed.
			if (IsDisposed)
				return;

			verifierTimer.Stop();
			Verify();
		}

		protected override void OnTextChanged(EventArgs e) {
			if (isTextChanging) {
				return;
			}

			base.OnTextChanged(e);
			if (Intellisense != null) {
				// Stopping and then starting the timer restarts the interval, so verification runs
				// two seconds after the latest edit.
				verifierTimer.Stop();
				verifierTimer.Start();
			}
		}

		private void OnCurrentPositionChanged() {
			// Not raised while suspended; ResumeCurrentPositionChangeEvents may raise one
			// afterwards.
			if (!IsCursorChangeEventsSuspended) {
				CurrentPositionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		protected override void OnDelete(ModificationEventArgs e) {
			// As in OnTextChanged, a deletion caused by the interface Text setter raises neither
			// Delete nor a position change.
			if (isTextChanging) {
				return;
			}
			base.OnDelete(e);
			OnCurrentPositionChanged();
		}

		protected override void OnUpdateUI(UpdateUIEventArgs e) {
			base.OnUpdateUI(e);
			if (e.Change == UpdateChange.Selection) {
				OnCurrentPositionChanged();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (currentHints.Any()) {
				var p = e;
				// Returns -1 when the pointer is not close to any character, which clears the
				// tooltip.
				int index = this.CharPositionFromPointClose(p.X, p.Y);
				if (index != -1) {
					// Picks the first hint that has a message and whose span holds the index. When
					// none matches, FirstOrDefault yields the default TextHint, which is empty and
					// clears the tooltip.
					CurrentTippedHint = currentHints
						.Where(h => !string.IsNullOrEmpty(h.Message))
						.Where(h => h.Position <= index && index < h.Position + h.Length)
						.FirstOrDefault();
				} else {
					CurrentTippedHint = TextHint.Empty;
				}
			} else {
				CurrentTippedHint = TextHint.Empty;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			// Applies only to Ctrl without Alt. Shift stays in key, so Ctrl+Shift+Left still
			// matches a case.
			if ((keyData & (Keys.Control | Keys.Alt)) == Keys.Control) {
				var key = keyData & ~Keys.Control;
				switch (key) {
					case Keys.Back:
					case Keys.Return:
					case Keys.Left:
					case Keys.Right:
					case Keys.A:
					case Keys.V:
					case Keys.C:
					case Keys.X:
					case Keys.Z:
					case Keys.Y:
					case Keys.Space:
					case Keys.Home:
					case Keys.End:
					case Keys.Shift | Keys.Left:
					case Keys.Shift | Keys.Right:
					case Keys.Delete:
						break;
					// Any other Ctrl shortcut is sent to the parent window and reported as
					// handled, so the editor never processes it, even when there is no parent.
					default:
						if (Parent != null) {
							SendMessage(Parent.Handle, msg.Msg, msg.WParam, msg.LParam);
						}
						return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			var key = e.KeyData;
			switch (key) {
				// Shift+Delete cuts the current line: the selection collapses, CopyAllowLine
				// copies the line, and the line's text is removed before the base handler runs.
				case Keys.Shift | Keys.Delete:
					this.SetEmptySelection(CurrentPosition);
					this.CopyAllowLine();
					this.DeleteRange(Lines[CurrentLine].Position, Lines[CurrentLine].Length);
					break;
			}
			base.OnKeyDown(e);
		}

		protected override void OnCharAdded(CharAddedEventArgs e) {
			base.OnCharAdded(e);
			// Checked after the base call, in case a handler run there disposed the control.
			if (IsDisposed)
				return;

			foreach (var l in charAddedHandlers) {
				// The caret sits after the typed character, so CurrentPosition - 1 is that
				// character's position.
				l?.Invoke(CurrentPosition-1);
			}
		}

		Point IAutoCompleteOwnerControl.GetCursorScreenLocation() {
			return ((IAutoCompleteOwnerControl)this).GetCharacterScreenLocation(CurrentPosition);
		}

		Point IAutoCompleteOwnerControl.GetCharacterScreenLocation(int position) {
			// Repaints before reading the coordinates; the client point from PointXFromPosition
			// and PointYFromPosition is then converted to screen coordinates.
			Refresh();
			int x = PointXFromPosition(position);
			int y = PointYFromPosition(position);
			return PointToScreen(new Point(x, y));
		}

		Control IAutoCompleteOwnerControl.GetControl() {
			return this;
		}

		bool IAutoCompleteOwnerControl.Focus() {
			return base.Focus();
		}
	}
}
