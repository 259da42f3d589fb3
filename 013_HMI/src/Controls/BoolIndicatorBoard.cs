/*
 * Draws a board of named boolean indicators, each shown as a tinted LED image beside its name or
 * as a filled box around its name. Names come from Variables and states from Values, matched by
 * index. Editing Variables, or changing Appearance, size, font or margin, only sets
 * layoutInvalidated; the layout is rebuilt lazily in OnPaint, because measuring text needs the
 * paint Graphics. Replacing a single value repaints only that indicator's rectangle. Colour
 * changes rebuild the ColorMatrix objects that tint the LED ring and interior masks when they are
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using TallaRo.Controls;
using HMI;

namespace HMI.Controls {

#pragma warning disable 1591
	[HMIToolboxAttribute("Indicators")]
	[HMITranslatedDescription("Displays board with list of logic state indicators.")]
	[ToolboxBitmap(typeof(BoolIndicatorBoard), "BoolIndicatorBoard.png")]
	[Designer("HMI.Design.Designers.BoolIndicatorBoardDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
	public class BoolIndicatorBoard : Control {
		/// <summary>
		/// Pixel sizes are scaled once, when the type is initialised, through
		/// HighDPIHelper.Rescale, so every layout step works in device pixels.
		/// </summary>
		private static readonly int VariableHeight = HighDPIHelper.Rescale(22);
		private static readonly int LedWidth = HighDPIHelper.Rescale(22);
		private static readonly int ColumnPadding = HighDPIHelper.Rescale(8);
		private static readonly int RowPadding = HighDPIHelper.Rescale(2);
		private static readonly int BoxNameMargin = HighDPIHelper.Rescale(2);
		private static readonly int MinNameWidthLimit = HighDPIHelper.Rescale(50);

		// States of the indicators
		public enum ValueState
		{
			On, Off, Unknown
		}

		// Visual mode
		public enum IndicatorAppearance
		{
			Led, Box
		}

		// List of string variables with names
		public class VariablesCollection : GenericListBase<string> {
			/// <summary>
			/// Owning board; each change to the names list asks it to rebuild the layout, because
			/// names decide the sizes and positions of all indicators.
			/// </summary>
			private BoolIndicatorBoard parent;

			internal VariablesCollection(BoolIndicatorBoard parent) {
				this.parent = parent;
			}

			protected override void OnCollectionChanged() {
				parent.InvalidateValuesLayout();
			}
		}

		// List of variable values
		public class ValuesCollection : GenericListBase<ValueState> {
			private BoolIndicatorBoard parent;

			internal ValuesCollection(BoolIndicatorBoard parent) {
				this.parent = parent;
			}

			/// <summary>
			/// A value-list change can add or drop states but never moves names, so a plain repaint
			/// is enough and no relayout is needed.
			/// </summary>
			protected override void OnCollectionChanged() {
				parent.Invalidate();
			}

			/// <summary>
			/// A replaced value repaints only the rectangle of that one indicator, and only when
			/// the state really changed, so frequent updates with the same value cost nothing.
			/// </summary>
			protected override void OnItemReplaced(int index, ValueState prevItem, ValueState newItem) {
				if(prevItem != newItem) {
					parent.InvalidateVariable(index);
				}
			}
		}

		private VariablesCollection variables;
		private ValuesCollection values;
		private IndicatorAppearance appearance;

		private Color onColor = Color.Lime;
		private Color offColor = Color.Red;
		private Color unknownColor = Color.DarkGray;

		/// <summary>
		/// Set when names, appearance, size, font or margin change; OnPaint sees it, recomputes
		/// layout and clears it.
		/// </summary>
		private bool layoutInvalidated;
		/// <summary>
		/// One entry per variable, in the same order as Variables; null until the first paint.
		/// </summary>
		private VariableLayout[] layout;
		private readonly StringFormat namesFormat;
		private readonly Image ledRingImage;
		private readonly Image ledImage;
		private readonly ImageAttributes ledRingImageAttributes;
		private readonly ColorMatrix ledRingColorMatrix;
		private readonly ImageAttributes ledImageAttributes;
		private readonly ColorMatrix ledOnColorMatrix;
		private readonly ColorMatrix ledOffColorMatrix;
		private readonly ColorMatrix ledUnknownColorMatrix;
		private BorderStyle borderStyle;

		public BoolIndicatorBoard() {
			appearance = IndicatorAppearance.Led;
			layoutInvalidated = true;
			variables = new VariablesCollection(this);
			values = new ValuesCollection(this);
			SetStyle(ControlStyles.ContainerControl, false);
			SetStyle(ControlStyles.Opaque, false);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			DoubleBuffered = true;
			namesFormat = new StringFormat {
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Center,
				FormatFlags = 0,
				Trimming = StringTrimming.None
			};
			// Identity matrix used to seed every ColorMatrix; the Recolor methods then overwrite
			// only the diagonal scale entries and the bottom-row offsets.
			float[][] identityMatrixInit = {
				new[] { 1.00f, 0.00f, 0.00f, 0.00f, 0.00f},
				new[] { 0.00f, 1.00f, 0.00f, 0.00f, 0.00f},
				new[] { 0.00f, 0.00f, 1.00f, 0.00f, 0.00f},
				new[] { 0.00f, 0.00f, 0.00f, 1.00f, 0.00f},
				new[] { 0.00f, 0.00f, 0.00f, 0.00f, 1.00f},
			};
			ledRingImageAttributes = new ImageAttributes();
			ledRingColorMatrix = new ColorMatrix(identityMatrixInit);
			// The matrices only need ForeColor and Enabled, so they can be filled in before the
			// mask images are loaded.
			RecolorRingImageMatrix();
			ledImageAttributes = new ImageAttributes();
			ledOnColorMatrix = new ColorMatrix(identityMatrixInit);
			ledOffColorMatrix = new ColorMatrix(identityMatrixInit);
			ledUnknownColorMatrix = new ColorMatrix(identityMatrixInit);
			RecolorLedImageMatrix();
			ledRingImage = Properties.Resources.LED_OutlineMask;
			ledImage = Properties.Resources.LED_InteriorMask;
		}

		protected override Size DefaultSize {
			get {
				return new Size(100, 120);
			}
		}

		// State indicator appearance mode
		[Browsable(true)]
		[HMIBrowsable(true)]
		[DefaultValue(typeof(IndicatorAppearance), "Led")]
		[HMITranslatedDescription("Defines appearance mode of indicator elements.")]
		[Category("Appearance")]
		public IndicatorAppearance Appearance {
			get {
				return appearance;
			}
			set {
				if(appearance != value) {
					appearance = value;
					InvalidateValuesLayout();
				}
			}
		}

		// Color of On state
		[Browsable(true)]
		[HMIBrowsable(true)]
		[DefaultValue(typeof(Color), "Lime")]
		[HMITranslatedDescription("Defines color of indicator for 'true' variable value.")]
		[Category("Appearance")]
		public Color ColorOn {
			get {
				return onColor;
			}
			set {
				// An empty colour falls back to the default, so the property never holds
				// Color.Empty; the LED matrices are rebuilt because they bake in the colour.
				if(value.IsEmpty) {
					value = Color.Lime;
				}
				if(onColor != value) {
					onColor = value;
					RecolorLedImageMatrix();
					Invalidate();
				}
			}
		}

		// Color of Off state
		[Browsable(true)]
		[HMIBrowsable(true)]
		[DefaultValue(typeof(Color), "Red")]
		[HMITranslatedDescription("Defines color of indicator for 'false' variable value.")]
		[Category("Appearance")]
		public Color ColorOff {
			get {
				return offColor;
			}
			set {
				if(value.IsEmpty) {
					value = Color.Red;
				}
				if(offColor != value) {
					offColor = value;
					RecolorLedImageMatrix();
					Invalidate();
				}
			}
		}

		// Color of Unknown state
		[Browsable(true)]
		[HMIBrowsable(true)]
		[DefaultValue(typeof(Color), "DarkGray")]
		[HMITranslatedDescription("Defines color of indicator for empty value of variable.")]
		[Category("Appearance")]
		public Color ColorUnknown {
			get {
				return unknownColor;
			}
			set {
				if(value.IsEmpty) {
					value = Color.DarkGray;
				}
				if(unknownColor != value) {
					unknownColor = value;
					RecolorLedImageMatrix();
					Invalidate();
				}
			}
		}

		// Border style
		[Browsable(true)]
		[DefaultValue(BorderStyle.None)]
		[HMITranslatedDescription("Indicates the border style for the control.")]
		[Category("Appearance")]
		public BorderStyle BorderStyle {
			get {
				return borderStyle;
			}
			set {
				if(borderStyle != value) {
					borderStyle = value;
					Invalidate();
				}
			}
		}

		// Names of displayed variables
		[Browsable(true)]
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Input)]
		[Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Data")]
		[HMITranslatedDescription("Defines list of variable names shown in indicator.")]
		public VariablesCollection Variables {
			get {
				return variables;
			}
		}

		/// <summary>
		/// Designer serialization checks this to write Variables only when the list holds at least
		/// one name.
		/// </summary>
		private bool ShouldSerializeVariables() {
			return variables.Count != 0;
		}

		// State of displayed variables
		[Browsable(true)]
		[HMIBrowsable(true)]
		[HMIPortProperty(HMIPortDirection.Output)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Data")]
		[HMITranslatedDescription("Sets state of indicator variables.")]
		public ValuesCollection Values {
			get {
				return values;
			}
		}

		private bool ShouldSerializeValues() {
			return values.Count != 0;
		}

		/// <summary>
		/// Text is not drawn by this control, so it is hidden from the property grid and left out
		/// of designer code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
			}
		}

		/// <summary>
		/// Repeated calls before the next paint do nothing more, since the flag is already set and
		/// a repaint is already pending.
		/// </summary>
		internal void InvalidateValuesLayout() {
			if(!layoutInvalidated) {
				layoutInvalidated = true;
				Invalidate();
			}
		}

		// Arranges variables in columns within clientRect, storing them to layout; returns max right limit of arranged text
		private int ArrangeColumns() {
			// With no variables, the right limit is just the left content edge.
			if(layout.Length == 0) {
				return ClientRectangle.Left + Margin.Left;
			}
			// Top of the content area; a row at this Y is the first one in its column.
			int leftLimit = ClientRectangle.Top + Margin.Top;
			int bottomLimit = ClientRectangle.Bottom - Margin.Bottom;
			// Names start at the top-left content corner; in Led mode they move right by LedWidth
			// so the LED fits to the left of each name.
			Point point = new Point(ClientRectangle.Left + Margin.Left, Margin.Top);
			if(appearance == IndicatorAppearance.Led) {
				point.X += LedWidth;
			}
			int largestColumnNameRectWidth = 0;
			for(int i = 0; i < layout.Length; i++) {
				// Heights below VariableHeight are raised to it; this changes layout itself, so
				// rows are never shorter than an LED slot.
				if(layout[i].nameRect.Height < VariableHeight) {
					layout[i].nameRect.Height = VariableHeight;
				}
				// Wraps to a new column only when the item is not the first in its column and
				// would cross the bottom limit, so every column holds at least one item even if it
				// is taller than the control.
				if(point.Y > leftLimit && point.Y + layout[i].nameRect.Height > bottomLimit) {
					point.X += largestColumnNameRectWidth + ColumnPadding;
					largestColumnNameRectWidth = 0;
					point.Y = leftLimit;
					if(appearance == IndicatorAppearance.Led) {
						point.X += LedWidth;
					}
				}
				layout[i].nameRect.Location = point;
				if(layout[i].nameRect.Width > largestColumnNameRectWidth) {
					largestColumnNameRectWidth = layout[i].nameRect.Width;
				}
				point.Y += layout[i].nameRect.Height + RowPadding;
			}
			// Returns the right edge of the last column: its left plus its widest name. The caller
			// compares it with the right content edge to see whether everything fits.
			return layout[layout.Length - 1].nameRect.Left + largestColumnNameRectWidth;
		}

		// Represents first index and latest width in sequence of variables in column
		private struct ColumnLayout {
			/// <summary>
			/// Index in layout of the column's first item; the column runs up to the next column's
			/// firstIndex or the end of the array.
			/// </summary>
			public int firstIndex;
			public int width;

			public ColumnLayout(int firstIndex, int width) {
				this.firstIndex = firstIndex;
				this.width = width;
			}
		}

		// Finds columns based on layout made by ArrangeColumns
		private List<ColumnLayout> MeasureColumns() {
			// Needs a non-empty layout, because layout[0] is read on the first pass; it always
			// returns at least one column.
			List<ColumnLayout> result = new List<ColumnLayout>();
			int lastFirstIndex = 0;
			int nameWidth = 0;
			for(int i = 0; i < layout.Length; i++) {
				// Items in one column share the same nameRect.Left, so a new Left value marks the
				// start of a new column; this holds only right after ArrangeColumns.
				if(layout[lastFirstIndex].nameRect.Left != layout[i].nameRect.Left) {
					result.Add(new ColumnLayout(lastFirstIndex, nameWidth));
					lastFirstIndex = i;
					nameWidth = 0;
				}
				if(layout[i].nameRect.Width > nameWidth) {
					nameWidth = layout[i].nameRect.Width;
				}
			}
			result.Add(new ColumnLayout(lastFirstIndex, nameWidth));
			return result;
		}

		// Measures text size with width limit (for BoxMode limit must also count 2 times BoxNameMargin)
		private SizeF MeasureNameSize(Graphics g, string name, int limit) {
			// A limit of 0 skips the margin subtraction; the first measurement in
			// PerformValuesLayout passes 0.
			if(limit > 0 && appearance == IndicatorAppearance.Box) {
				limit -= BoxNameMargin * 2;
			}
			SizeF result = g.MeasureString(name, Font, limit, namesFormat);
			// In Box mode the size grows by the margin on every side, so the box encloses the text
			// with space around it.
			if(appearance == IndicatorAppearance.Box) {
				result.Width += BoxNameMargin * 2;
				result.Height += BoxNameMargin * 2;
			}
			return result;
		}

		// Recomputes values layout
		private void PerformValuesLayout(Graphics g) {
			// The array is kept when the count is unchanged; each entry is overwritten below, so
			// old rectangles do not leak into the new layout.
			if(layout == null || layout.Length != variables.Count) {
				layout = new VariableLayout[variables.Count];
			}
			if(layout.Length == 0) {
				return;
			}
			// Compute sizes of names
			for(int i = 0; i < variables.Count; i++) {
				string name = variables[i];
				SizeF nameSize = MeasureNameSize(g, name, 0);
				layout[i].name = name;
				layout[i].nameRect = new Rectangle(Point.Empty, Size.Ceiling(nameSize));
			}

			// Arrange names in columns, shorten the widest names while they do not fit the width
			int widthToSave;
			// Each pass re-measures the widest name with a tighter width limit, which wraps its
			// text and makes it narrower and taller, then arranges again. The loop stops when the
			// columns fit, after as many attempts as there are names, or when the widest name
			// reaches MinNameWidthLimit.
			for(int attempt = 0; (widthToSave = ArrangeColumns() - (ClientRectangle.Right - Margin.Right)) > 0 && attempt < layout.Length;
				attempt++) {
				int totalWidth = 0;
				int maxWidth = 0;
				int indexOfMaxWidth = -1;
				for(int j = 0; j < layout.Length; j++) {
					int width = layout[j].nameRect.Width;
					totalWidth += width;
					if(width > maxWidth) {
						maxWidth = width;
						indexOfMaxWidth = j;
					}
				}
				if(maxWidth <= MinNameWidthLimit) {
					break;
				}
				// Average rounded to the nearest integer. Example: widths 200, 60 and 40 give (300
				// + 1) / 3 = 100. With widthToSave 30, the next line gives 200 - min((200 - 100) /
				// 2, 30) = 170 as the new limit.
				int averageWidth = (totalWidth + layout.Length / 2) / layout.Length;
				int newWidthLimit = maxWidth - Math.Min((maxWidth - averageWidth) / 2, widthToSave);
				SizeF nameSize = MeasureNameSize(g, layout[indexOfMaxWidth].name, newWidthLimit);
				layout[indexOfMaxWidth].nameRect = new Rectangle(Point.Empty, Size.Ceiling(nameSize));
			}

			// Unify columns widths if possible
			List<ColumnLayout> columns = MeasureColumns();
			int contentWidth = columns[0].width;
			for(int i = 1; i < columns.Count; i++) {
				contentWidth += columns[i].width;
			}
			// Width left for names after margins and the gaps between columns.
			int allocWidth = ClientRectangle.Width - Margin.Horizontal - (columns.Count - 1) * ColumnPadding;
			if(appearance == IndicatorAppearance.Led) {
				allocWidth -= LedWidth * columns.Count; // LedWidth counts after the ColumnPadding
			}
			// Spare width is shared out only when the content is narrower than the space;
			// otherwise widths stay as measured.
			if(allocWidth > contentWidth) {
				int maxColumnWidth = columns[0].width;
				for(int i = 1; i < columns.Count; i++) {
					maxColumnWidth = Math.Max(maxColumnWidth, columns[i].width);
				}
				// If every column can take the widest column's width, all columns get an equal
				// share of the whole space, rounded down.
				if(maxColumnWidth * columns.Count <= allocWidth) {
					maxColumnWidth = allocWidth / columns.Count;
					for(int i = 0; i < columns.Count; i++) {
						columns[i] = new ColumnLayout(columns[i].firstIndex, maxColumnWidth);
					}
				} else {
					// Proportional width share of the remaining space
					int a = maxColumnWidth * columns.Count - contentWidth;
					int p = allocWidth - contentWidth;
					for(int i = 0; i < columns.Count; i++) {
						int share = (maxColumnWidth - columns[i].width) * p / a;
						columns[i] = new ColumnLayout(columns[i].firstIndex, columns[i].width + share);
					}
				}
			}
			// Every name in a column gets the column width, so boxes line up and the next
			// arrangement uses the new widths.
			for(int i = 0; i < columns.Count; i++) {
				int end = i + 1 < columns.Count ? columns[i + 1].firstIndex : layout.Length;
				for(int j = columns[i].firstIndex; j < end; j++) {
					layout[j].nameRect.Width = columns[i].width;
				}
			}

			// Rearrange names for (possibly) adjusted widths
			ArrangeColumns();

			// For Led appearance layout leds
			if(appearance == IndicatorAppearance.Led) {
				for(int i = 0; i < layout.Length; i++) {
					// Each LED sits in the LedWidth strip to the left of its name and is centred
					// vertically on the row. Its size is the rescaled ring image size.
					layout[i].ledRect = new Rectangle(layout[i].nameRect.Left - LedWidth,
						layout[i].nameRect.Top + (layout[i].nameRect.Height - HighDPIHelper.Rescale(ledRingImage.Height)) / 2,
						HighDPIHelper.Rescale(ledRingImage.Width), HighDPIHelper.Rescale(ledRingImage.Height));
				}
			}
		}

		/// <summary>
		/// Changes to size, font and margin all affect how names are measured or placed, so each
		/// one forces a relayout.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			InvalidateValuesLayout();
			base.OnSizeChanged(e);
		}

		protected override void OnFontChanged(EventArgs e) {
			InvalidateValuesLayout();
			base.OnFontChanged(e);
		}

		protected override void OnMarginChanged(EventArgs e) {
			InvalidateValuesLayout();
			base.OnMarginChanged(e);
		}

		private void PaintLedMode(Graphics g, Rectangle clipRectangle) {
			using(Brush foreBrush = new SolidBrush(ForeColor)) {
				for(int i = 0; i < layout.Length; i++) {
					// Items are skipped unless they meet both the invalidated rectangle and the
					// current clip region, so a repaint caused by InvalidateVariable draws little.
					if(clipRectangle.IntersectsWith(layout[i].nameRect) && g.Clip.IsVisible(layout[i].nameRect)) {
						if(Enabled) {
							g.DrawString(layout[i].name, Font, foreBrush, layout[i].nameRect, namesFormat);
						} else {
							ControlPaint.DrawStringDisabled(g, layout[i].name, Font, BackColor, layout[i].nameRect, namesFormat);
						}
					}
					if(clipRectangle.IntersectsWith(layout[i].ledRect) && g.Clip.IsVisible(layout[i].ledRect)) {
						// The ring mask is drawn first with the ForeColor-based matrix; the
						// interior mask is then drawn over it in the same rectangle, tinted for
						// the state.
						g.DrawImage(ledRingImage, layout[i].ledRect, 0, 0, ledRingImage.Width, ledRingImage.Height, GraphicsUnit.Pixel, ledRingImageAttributes);
						// A disabled control, a missing value (Values shorter than Variables) or
						// an Unknown state all use the unknown colour; any value other than On or
						// Unknown counts as Off.
						if(!Enabled || i >= values.Count || values[i] == ValueState.Unknown) {
							ledImageAttributes.SetColorMatrix(ledUnknownColorMatrix);
						} else if(values[i] == ValueState.On) {
							ledImageAttributes.SetColorMatrix(ledOnColorMatrix);
						} else {
							ledImageAttributes.SetColorMatrix(ledOffColorMatrix);
						}
						g.DrawImage(ledImage, layout[i].ledRect, 0, 0, ledImage.Width, ledImage.Height, GraphicsUnit.Pixel, ledImageAttributes);
					}
				}
			}
		}

		private void PaintBoxMode(Graphics g, Rectangle clipRectangle) {
			using(Pen borderPen = new Pen(ForeColor)) {
				for(int i = 0; i < layout.Length; i++) {
					if(clipRectangle.IntersectsWith(layout[i].nameRect) && g.Clip.IsVisible(layout[i].nameRect)) {
						Rectangle rec = layout[i].nameRect;
						Color col;
						// Same state-to-colour rule as Led mode, but the colour fills the whole
						// name box.
						if(!Enabled || i >= values.Count || values[i] == ValueState.Unknown) {
							col = unknownColor;
						} else {
							col = values[i] == ValueState.On ? onColor : offColor;
						}
						using(Brush fillBrush = new SolidBrush(col)) {
							g.FillRectangle(fillBrush, rec);
						}
						Rectangle textRec = new Rectangle(rec.Left + BoxNameMargin, rec.Top, rec.Width - BoxNameMargin * 2, rec.Height);
						if(Enabled) {
							// Black text on fills with brightness above 0.3 and white text on
							// darker fills, so names stay readable on any state colour.
							Brush textBrush = col.GetBrightness() > 0.3f ? Brushes.Black : Brushes.White;
							g.DrawString(layout[i].name, Font, textBrush, textRec, namesFormat);
						} else {
							ControlPaint.DrawStringDisabled(g, layout[i].name, Font, col, textRec, namesFormat);
						}
						// The outline is drawn last so the fill does not cover it.
						g.DrawRectangle(borderPen, rec);
					}
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			// Layout must be rebuilt before any drawing, because the paint methods and
			// InvalidateVariable read layout.
			if(layoutInvalidated) {
				PerformValuesLayout(e.Graphics);
				layoutInvalidated = false;
			}
			switch(borderStyle) {
			case BorderStyle.FixedSingle:
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, ForeColor, ButtonBorderStyle.Solid);
				break;
			case BorderStyle.Fixed3D:
				ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
				break;
			case BorderStyle.None:
				// With no border, a dashed outline is drawn only in the designer, so the control's
				// bounds can be seen there.
				if(DesignMode) {
					ControlPaint.DrawBorder(e.Graphics, ClientRectangle, ForeColor, ButtonBorderStyle.Dashed);
				}
				break;
			}
			if(appearance == IndicatorAppearance.Led) {
				PaintLedMode(e.Graphics, e.ClipRectangle);
			} else {
				PaintBoxMode(e.Graphics, e.ClipRectangle);
			}
		}

		internal void InvalidateVariable(int index) {
			// Before the first paint layout is null, and Values may hold more items than layout
			// has entries, so out-of-range indices are ignored.
			if(index < 0 || layout == null || index >= layout.Length) {
				return;
			}
			if(appearance == IndicatorAppearance.Led) {
				// In Led mode only the LED changes with the state; in Box mode the whole name box
				// is refilled.
				Invalidate(layout[index].ledRect, false);
			} else {
				Invalidate(layout[index].nameRect, false);
			}
		}

		// Struct holding computed layout for all variable names and leds
		private struct VariableLayout 
		{
			public string name;
			public Rectangle nameRect;
			public Rectangle ledRect;
		}

#region Color manipulation

		// Overriden to update ledRingColorMatrix on ForeColor change
		protected override void OnForeColorChanged(EventArgs e) {
			// The ring tint comes from ForeColor, so the ring matrix is rebuilt before the
			// repaint.
			RecolorRingImageMatrix();
			base.OnForeColorChanged(e);
			Invalidate();
		}

		// Overriden to update ledRingColorMatrix on Enabled change
		protected override void OnEnabledChanged(EventArgs e) {
			// The ring matrix alpha depends on Enabled, and disabled indicators switch to the
			// unknown colour, so the whole board is redrawn.
			RecolorRingImageMatrix();
			base.OnEnabledChanged(e);
			Invalidate();
		}

		// Overriden to update color members on SystemColors change
		protected override void OnSystemColorsChanged(EventArgs e) {
			// System colours are looked up again by name to pick up their new values; named or
			// custom colours stay as they are.
			bool refresh = false;
			if(onColor.IsSystemColor) {
				onColor = Color.FromName(onColor.Name);
				refresh = true;
			}
			if(offColor.IsSystemColor) {
				offColor = Color.FromName(offColor.Name);
				refresh = true;
			}
			if(unknownColor.IsSystemColor) {
				unknownColor = Color.FromName(unknownColor.Name);
				refresh = true;
			}
			base.OnSystemColorsChanged(e);
			if(refresh) {
				RecolorLedImageMatrix();
				Invalidate();
			}
		}

		// Prepares ring color matrix using ForeColor and Enabled state
		private void RecolorRingImageMatrix() {
			// Each channel scale is halfway between 1 and the ForeColor channel, and the same half
			// is added as an offset. Example: black ForeColor gives scale 0.5 and offset 0, which
			// darkens the ring mask by half; white gives scale 1 and offset 0.5.
			ledRingColorMatrix.Matrix00 = ForeColor.R / 255.0f / 2 + 0.5f;
			ledRingColorMatrix.Matrix11 = ForeColor.G / 255.0f / 2 + 0.5f;
			ledRingColorMatrix.Matrix22 = ForeColor.B / 255.0f / 2 + 0.5f;
			ledRingColorMatrix.Matrix40 = ForeColor.R / 255.0f / 2;
			ledRingColorMatrix.Matrix41 = ForeColor.G / 255.0f / 2;
			ledRingColorMatrix.Matrix42 = ForeColor.B / 255.0f / 2;
			// A disabled control draws the ring at 70 % opacity.
			ledRingColorMatrix.Matrix33 = Enabled ? 1 : 0.7f;
			// The matrix is copied into the attributes at this point, so it must be set again each
			// time the matrix changes.
			ledRingImageAttributes.SetColorMatrix(ledRingColorMatrix);
		}

		// Prepares led color matrices using colors onColor, offColor, unknownColor
		private void RecolorLedImageMatrix() {
			// Each state colour is turned into a channel scale of 0.55 plus 0.4 of the channel and
			// an offset of 0.45 of the channel. Example: Lime (0, 255, 0) gives scales 0.55, 0.95,
			// 0.55 and offsets 0, 0.45, 0, which pushes the interior mask toward green. The
			// matrices are only copied into ledImageAttributes for each LED at paint time.
			ledOnColorMatrix.Matrix00 = onColor.R / 255.0f * 0.4f + 0.55f;
			ledOnColorMatrix.Matrix11 = onColor.G / 255.0f * 0.4f + 0.55f;
			ledOnColorMatrix.Matrix22 = onColor.B / 255.0f * 0.4f + 0.55f;
			ledOnColorMatrix.Matrix40 = onColor.R / 255.0f * 0.45f;
			ledOnColorMatrix.Matrix41 = onColor.G / 255.0f * 0.45f;
			ledOnColorMatrix.Matrix42 = onColor.B / 255.0f * 0.45f;
			ledOffColorMatrix.Matrix00 = offColor.R / 255.0f * 0.4f + 0.55f;
			ledOffColorMatrix.Matrix11 = offColor.G / 255.0f * 0.4f + 0.55f;
			ledOffColorMatrix.Matrix22 = offColor.B / 255.0f * 0.4f + 0.55f;
			ledOffColorMatrix.Matrix40 = offColor.R / 255.0f * 0.45f;
			ledOffColorMatrix.Matrix41 = offColor.G / 255.0f * 0.45f;
			ledOffColorMatrix.Matrix42 = offColor.B / 255.0f * 0.45f;
			ledUnknownColorMatrix.Matrix00 = unknownColor.R / 255.0f * 0.4f + 0.55f;
			ledUnknownColorMatrix.Matrix11 = unknownColor.G / 255.0f * 0.4f + 0.55f;
			ledUnknownColorMatrix.Matrix22 = unknownColor.B / 255.0f * 0.4f + 0.55f;
			ledUnknownColorMatrix.Matrix40 = unknownColor.R / 255.0f * 0.45f;
			ledUnknownColorMatrix.Matrix41 = unknownColor.G / 255.0f * 0.45f;
			ledUnknownColorMatrix.Matrix42 = unknownColor.B / 255.0f * 0.45f;
		}
#endregion
	}

#pragma warning restore 1591
}
