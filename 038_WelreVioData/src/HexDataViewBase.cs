/*
 * Renders a byte array as a scrollable hex dump, with an address column, sixteen hex octets per
 * line split into two eight-byte chunks by a colon, and a text column showing printable ASCII.
 * ComputeLayout measures the font once a window handle exists, ComputeDataLayout turns the data
 * length into a line count and content height, and UpdateScrollBars picks which scroll bars to
 * show from those sizes. OnPaint draws only the lines inside the update rectangle, shifted by the
 * scroll values, and builds each text-column string on first use. Mouse and keyboard handlers
 * change the selection only through SetSelection, which repaints the old and new ranges, and the
 * selection can be copied as hex or as text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using ZENLEVIO.Forms;

namespace WelreVio.Data
{
   /// <summary>
   /// Paints everything itself; the two scroll bars are child controls placed by UpdateScrollBars,
   /// and all content coordinates are shifted by their values only while the matching active flag
   /// is set.
   /// </summary>
   public class HexDataViewBase : Control
   {
      #region Control layout consts

      // distance from the top edge to the border around the whole view
      private const int TopMargin = 10;
      // distance from the left edge to the address area
      private const int LeftMargin = 8;
      // padding on the right edge of the text area
      private const int RightMargin = 12;
      // padding around the hex data area
      private const int InnerPadding = 7;
      // vertical padding of text lines
      private const int InnerLinePadding = 9;
      // padding of whole lines
      private const int LinePadding = 5;
      // number of bytes per one line
      private const int BytesPerLine = 16;
      // number of bytes per one chunk
      private const int BytesPerChunk = 8;

      #endregion

      // minimum distance to commit dragging with mouse button
      private const int MouseMoveThreshold = 4;

      #region Fields

      // precalculated layout
      private int lineHeight;
      /// <summary>
      /// Pixel sizes from ComputeLayout: octetWidth is the measured width of "00" plus InnerPadding
      /// and holds one hex byte with its trailing gap, and delimiterWidth is the colon width plus
      /// the same padding.
      /// </summary>
      private int octetWidth;
      private int delimiterWidth;
      /// <summary>
      /// dataPos is the x of the separator line between the address and hex columns; textPos is the
      /// x of the separator before the text column; both are in unscrolled content coordinates.
      /// </summary>
      private int dataPos;
      private int textPos;
      /// <summary>
      /// Full content width, used as the horizontal scroll maximum and as the right edge of repaint
      /// rectangles.
      /// </summary>
      private int dataAreaWidth;
      /// <summary>
      /// Kept as a float because the text column is placed by multiplying a character index by this
      /// width, so rounding it would drift along a 16-character line.
      /// </summary>
      private float charWidth;

      // maximum data length to represent in the view
      private int maxDataLength;

      // cached format objects
      private StringFormat emptyTextFormat;

      // data to represent
      private byte[] viewData;
      // prerendered text content
      private string[] textLines;

      // (effective) data size
      private int dataSize;
      // number of full lines of data (together with the last, partially filled line)
      private int linesCount;
      // size of whole available data area (height)
      private int dataAreaHeight;

      // text to be shown when there is no data
      private string emptyText;

      // selected data range (in bytes from the beginning of data)
      private int selectionStart, selectionEnd;
      // selected data range (in lines)
      private int selectionStartLine, selectionEndLine;
      // set if the cursor should be placed before selectionStart (not after selectionEnd as by default)
      private bool cursorAtSelectionEnd;
      // set if the cursor is at the text area
      private bool cursorAtTextArea;

      // position and state of the mouse button used to start selection
      private Point mouseDownPos;
      /// <summary>
      /// Moves from None to OnData or SelectingText on a left press, from OnData to SelectingData
      /// once the drag passes MouseMoveThreshold, and back to None on release or lost capture.
      /// </summary>
      private MouseState mouseState;

      // components
      private HScrollBar hScrollBar;
      private VScrollBar vScrollBar;

      // states for active scrollbars
      private bool hScrollBarActive;
      /// <summary>
      /// These flags, not the bars' Visible property, decide whether scroll offsets are applied in
      /// painting and hit testing.
      /// </summary>
      private bool vScrollBarActive;

      #endregion

      /// <summary>
      /// Initializes a new instance of the HexDataViewBase class.
      /// </summary>
      public HexDataViewBase()
      {
         // Both bars start hidden with value 0; any value change repaints through
         // scrollBar_ValueChanged.
         hScrollBar = new HScrollBar();
         hScrollBar.Minimum = 0;
         hScrollBar.Visible = false;
         hScrollBar.Cursor = Cursors.Arrow;
         hScrollBar.ValueChanged += scrollBar_ValueChanged;

         vScrollBar = new VScrollBar();
         vScrollBar.Minimum = 0;
         vScrollBar.Visible = false;
         vScrollBar.Cursor = Cursors.Arrow;
         vScrollBar.ValueChanged += scrollBar_ValueChanged;

         hScrollBarActive = false;
         vScrollBarActive = false;

         // UserPaint with double buffering makes OnPaint draw the whole surface, Selectable lets
         // the control take focus for key handling, and ResizeRedraw repaints on every size
         // change.
         DoubleBuffered = true;
         SetStyle(ControlStyles.ContainerControl, false);
         SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
         SetStyle(ControlStyles.SupportsTransparentBackColor, false);
         SetStyle(ControlStyles.Selectable, true);
         SetStyle(ControlStyles.UserMouse, true);
         SetStyle(ControlStyles.UserPaint, true);
         SetStyle(ControlStyles.ResizeRedraw, true);

         BackColor = SystemColors.Window;
         ForeColor = SystemColors.WindowText;
         // Goes through the overridden Font property, so a null value would be replaced by the
         // default.
         Font = GetDefaultFont();

         // Layout is suspended while the two bars are added; their bounds are set later by
         // UpdateScrollBars.
         SuspendLayout();

         Controls.Add(hScrollBar);
         Controls.Add(vScrollBar);

         ResumeLayout(false);
      }
      /// <summary>
      /// Releases the StringFormat that OnPaint creates lazily for the empty-data message.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (emptyTextFormat != null)
            {
               emptyTextFormat.Dispose();
               emptyTextFormat = null;
            }
         }
         base.Dispose(disposing);
      }

      #region Layout

      /// <summary>
      /// Returns a new Font on every call, so the caller owns it; ShouldSerializeFont disposes the
      /// one it gets.
      /// </summary>
      private Font GetDefaultFont()
      {
         return new Font(FontFamily.GenericMonospace, 9.0f, FontStyle.Regular);
      }
      /// <summary>
      /// Measuring needs a Graphics from the control's window, so without a handle this returns
      /// early; OnHandleCreated calls it again once the handle exists.
      /// </summary>
      private void ComputeLayout()
      {
         if (!IsHandleCreated)
            return;
         using (Graphics graphics = CreateGraphics())
         {
            Font font = Font;
            // GenericTypographic measures the glyphs without GDI+ padding; the address sample has
            // eight digits to match the "{0:X08}" format used in OnPaint.
            SizeF addressSize = graphics.MeasureString("00000000", font, -1, StringFormat.GenericTypographic);
            SizeF octetSize = graphics.MeasureString("00", font, -1, StringFormat.GenericTypographic);
            SizeF delimiterSize = graphics.MeasureString(":", font, -1, StringFormat.GenericTypographic);
            SizeF lineSize = graphics.MeasureString(new string('A', BytesPerLine), font, -1, StringFormat.GenericTypographic);

            // Example: if "00" measures 14.3 by 13.6 pixels, lineHeight is 14 + 5 = 19 and
            // octetWidth is 15 + 7 = 22; a 7.2-pixel colon gives delimiterWidth 8 + 7 = 15.
            lineHeight = (int)Math.Ceiling(octetSize.Height) + LinePadding;
            octetWidth = (int)Math.Ceiling(octetSize.Width) + InnerPadding;
            delimiterWidth = (int)Math.Ceiling(delimiterSize.Width) + InnerPadding;
            // With an address width of 58, dataPos is 8 + 58 + 9 = 75; then dataAreaOffset is 22 *
            // 16 + 15 = 367 and textPos is 75 + 9 + 367 + 9 - 7 = 453.
            dataPos = LeftMargin + (int)Math.Ceiling(addressSize.Width) + InnerLinePadding;
            // position of the rightmost byte
            int dataAreaOffset = octetWidth * BytesPerLine;
            // add to accomodate for the optional, second delimiter
            dataAreaOffset += (int)Math.Ceiling(delimiterSize.Width) + InnerPadding;
            // position of the beginning of the text area
            textPos = dataPos + InnerLinePadding + dataAreaOffset + InnerLinePadding - InnerPadding;
            // With sixteen 'A' characters measuring 115.2 pixels, dataAreaWidth is 453 + 9 + 116 +
            // 12 = 590 and charWidth is 115.2 / 16 = 7.2.
            dataAreaWidth = textPos + InnerLinePadding + (int)Math.Ceiling(lineSize.Width) + RightMargin;
            charWidth = lineSize.Width / BytesPerLine;
         }

         // Caps how many bytes are laid out, from lineHeight alone: with lineHeight 19, dataLines
         // is 113025447 - 2 = 113025445, which is below the threshold, so maxDataLength is
         // 113025445 * 16 = 1808407120.
         int dataLines = 2147483499 / lineHeight - 2;
         // we try to minimize loss from floating point rounding
         if (134217727 < dataLines)
            maxDataLength = int.MaxValue;
         else
            maxDataLength = dataLines * BytesPerLine;

         // One arrow step on each bar moves exactly one hex column or one line; OnMouseWheel and
         // the Ctrl+arrow keys reuse these values.
         hScrollBar.SmallChange = octetWidth;
         vScrollBar.SmallChange = lineHeight;

         // Data layout depends on lineHeight and maxDataLength, so it is redone after every
         // remeasure.
         ComputeDataLayout();
      }
      /// <summary>
      /// Null data gives zero lines; otherwise linesCount is 1 + dataSize / 16, so 18 bytes give 2
      /// lines and 32 bytes give 3, the last being empty. The textLines cache is reallocated only
      /// when its length changes.
      /// </summary>
      private void ComputeDataLayout()
      {
         if (!IsHandleCreated)
            return;

         if (viewData == null)
         {
            dataSize = 0;
            linesCount = 0;
            textLines = null;
         }
         else
         {
            dataSize = Math.Min(maxDataLength, viewData.Length);
            // always add the last, unfinished line, even if it is empty
            linesCount = 1 + dataSize / BytesPerLine;
            if (textLines == null || textLines.Length != linesCount)
               textLines = new string[linesCount];
         }

         // we always add the last, unfinished line, even if it is empty
         dataAreaHeight = TopMargin + linesCount * lineHeight;

         UpdateScrollBars();
      }
      /// <summary>
      /// A fixed-point check over at most two passes: the first pass tests the width without a
      /// vertical bar, and if the height does not fit, the second pass subtracts the vertical bar's
      /// width, which can in turn require the horizontal bar and shrink the height. Example with a
      /// 400 by 300 client, 17-pixel bars, a 590-pixel content width and a 390-pixel content
      /// height: the first pass needs the horizontal bar (height 283) and still overflows, so the
      /// second pass narrows the width to 383.
      /// </summary>
      private void UpdateScrollBars()
      {
         Rectangle clientRect = ClientRectangle;
         bool needsHScroll = false;
         bool needsVScroll = false;

         // compute which scrollbars are needed
         int availableWidth = clientRect.Width, availableHeight = clientRect.Height;
         // A client with zero width or height leaves both bars in their current state.
         if (availableWidth < 1 || availableHeight < 1)
            return;
         while (true)
         {
            // the data area may need the second scroll as the vscroll may have reduced its width
            if (needsVScroll)
               availableWidth = clientRect.Width - vScrollBar.Width;
            if (dataAreaWidth > availableWidth)
            {
               needsHScroll = true;
               availableHeight = clientRect.Height - hScrollBar.Height;
            }
            if (dataAreaHeight <= availableHeight || needsVScroll)
               break;  // either everything fits, or we have already applied the second step
            else
               needsVScroll = true;
         }

         // update bounds & other params of each scrollbar
         if (needsHScroll && availableWidth > 0)
         {
            // The horizontal bar spans only the available width, so it stops short of the vertical
            // bar and leaves the corner square that OnPaint fills.
            hScrollBar.Bounds = new Rectangle(clientRect.Left, clientRect.Bottom - hScrollBar.Height,
               availableWidth, hScrollBar.Height);
            // With Maximum set to the content size and LargeChange to the visible size, the
            // highest reachable value is Maximum - LargeChange + 1; the clamp below keeps an
            // existing offset within that after a resize, and a first activation starts at 0.
            hScrollBar.Maximum = dataAreaWidth;
            hScrollBar.LargeChange = availableWidth;
            if (!hScrollBarActive)
            {
               hScrollBar.Value = 0;
               hScrollBar.Visible = true;
            }
            else if (hScrollBar.Value > dataAreaWidth - availableWidth + 1)
               hScrollBar.Value = dataAreaWidth - availableWidth + 1;
            hScrollBarActive = true;
         }
         else if (hScrollBarActive)
         {
            // Returning the value to 0 on hide keeps a stale offset from reappearing when the bar
            // is next activated.
            hScrollBar.Visible = false;
            hScrollBar.Value = 0;
            hScrollBarActive = false;
         }
         // Vertical counterpart of the block above, using dataAreaHeight and availableHeight.
         if (needsVScroll && availableHeight > 0)
         {
            vScrollBar.Bounds = new Rectangle(clientRect.Right - vScrollBar.Width, clientRect.Top,
               vScrollBar.Width, availableHeight);
            vScrollBar.Maximum = dataAreaHeight;
            vScrollBar.LargeChange = availableHeight;
            if (!vScrollBarActive)
            {
               vScrollBar.Value = 0;
               vScrollBar.Visible = true;
            }
            else if (vScrollBar.Value > dataAreaHeight - availableHeight + 1)
               vScrollBar.Value = dataAreaHeight - availableHeight + 1;
            vScrollBarActive = true;
         }
         else if (vScrollBarActive)
         {
            vScrollBar.Visible = false;
            vScrollBar.Value = 0;
            vScrollBarActive = false;
         }
      }
      #endregion

      #region Data Management

      /// <summary>
      /// Assigns the view data.
      /// </summary>
      /// <param name="data">The data.</param>
      public void SetData(byte[] data)
      {
         // Only a different array reference triggers relayout and repaint; passing the same
         // instance returns at once.
         if (viewData == data)
            return;
         viewData = data;
         // Dropping the cache makes ComputeDataLayout allocate a fresh array, so text strings from
         // the previous data are not reused even when the line count matches.
         textLines = null;
         ComputeDataLayout();

         // Re-applying the old range clamps it to the new size: a selection of 10..40 becomes
         // 10..20 for 20 bytes of data and is cleared for 5 bytes.
         SetSelection(selectionStart, selectionEnd);

         Invalidate();
      }

      /// <summary>
      /// Gets or sets a value that is shown instead of the dump area when not data is shown (data length is 0).
      /// </summary>
      [Browsable(true)]
      [DefaultValue(null)]
      public string EmptyText
      {
         get { return emptyText; }
         set
         {
            // Blank or whitespace text is stored as null, which OnPaint treats as nothing to draw;
            // a repaint is requested only while no data is being shown.
            if (string.IsNullOrWhiteSpace(value))
               value = null;
            if (value != emptyText)
            {
               emptyText = value;
               if (dataSize == 0)
                  Invalidate(false);
            }
         }
      }

      /// <summary>
      /// Builds the text-column string for one line, one character per byte: bytes 0x20 to 0x7E map
      /// to the same ASCII character (0x41 gives 'A') and all others to '.'. The last line may be
      /// shorter than 16 characters or empty.
      /// </summary>
      private string CreateTextLine(int lineIndex)
      {
         if (lineIndex >= linesCount || viewData == null)
            return string.Empty;
         StringBuilder stringBuilder = new StringBuilder(BytesPerLine);

         int pos = lineIndex * BytesPerLine;
         int end = Math.Min(dataSize, pos + BytesPerLine);
         for (; pos < end; pos++)
         {
            int c = viewData[pos];
            if (c < 0x20 || c > 0x7E)
               stringBuilder.Append('.');  // hard-coded replacement for unknown chars
            else
               stringBuilder.Append((char)c);
         }

         return stringBuilder.ToString();
      }

      // get bounds of lines and columns fully or partially covering given range of data,
      // in client rectangle space
      private Rectangle GetRangeClip(int start, int end)
      {
         if (end <= start)
            return Rectangle.Empty;

         int startLine = start / BytesPerLine;
         int lastLine = (end + BytesPerLine - 1) / BytesPerLine;

         int minY = TopMargin + startLine * lineHeight - LinePadding;
         int minX = dataPos;

         // apply scrolling
         if (vScrollBarActive)
            minY -= vScrollBar.Value;
         if (hScrollBarActive)
            minX -= hScrollBar.Value;

         int maxY = minY + (lastLine - startLine) * lineHeight + TopMargin;
         int maxX = minX + (dataAreaWidth - dataPos);
         Rectangle clientRect = ClientRectangle;
         if (minY < clientRect.Top)
            minY = clientRect.Top;
         if (minX < clientRect.Left)
            minX = clientRect.Left;
         if (maxX > clientRect.Right)
            maxX = clientRect.Right;
         if (maxY > clientRect.Bottom)
            maxY = clientRect.Bottom;
         if (minY >= maxY || minX >= maxX)
            return Rectangle.Empty;

         return Rectangle.FromLTRB(minX, minY, maxX, maxY);
      }
      #endregion

      #region Selection

      /// <summary>
      /// Gets the start of data selection (the current cursor position).
      /// </summary>
      [Browsable(false)]
      public int SelectionStart { get { return selectionStart; } }
      /// <summary>
      /// Gets the length of data selection.
      /// </summary>
      [Browsable(false)]
      public int SelectionLength { get { return selectionEnd - selectionStart; } }

      /// <summary>
      /// Sets the position and size of data selection.
      /// </summary>
      /// <param name="start"></param>
      /// <param name="end"></param>
      public void SetSelection(int start, int end)
      {
         // Normalizes the range: a negative start becomes 0, an end past dataSize becomes
         // dataSize, and any empty or inverted range becomes 0..0, so SetSelection(-3, 5) gives
         // 0..5 and a start at or past dataSize clears the selection.
         if (viewData == null || dataSize <= 0)
         {
            start = 0;
            end = 0;
         }
         else
         {
            if (start < 0)
               start = 0;
            if (end > dataSize)
               end = dataSize;

            if (start >= end)
            {
               start = 0;
               end = 0;
            }
         }

         if (selectionStart != start || selectionEnd != end)
         {
            // The old rectangle must be taken before the fields are overwritten so the highlight
            // being removed is also repainted.
            Rectangle updateRange = GetRangeClip(selectionStart, selectionEnd);

            selectionStart = start;
            selectionEnd = end;
            selectionStartLine = start / BytesPerLine;
            selectionEndLine = (end + BytesPerLine - 1) / BytesPerLine;

            Rectangle newUpdateRange = GetRangeClip(selectionStart, selectionEnd);
            // Repaints the union of the old and new ranges, so both the cleared and the newly
            // highlighted lines are redrawn without invalidating the whole control.
            if (updateRange.IsEmpty)
               updateRange = newUpdateRange;
            else
            {
               if (!newUpdateRange.IsEmpty)
                  updateRange = Rectangle.Union(updateRange, newUpdateRange);
            }
            if (!updateRange.IsEmpty)
               updateRange.Intersect(ClientRectangle);
            if (!updateRange.IsEmpty)
               Invalidate(updateRange, false);
         }
      }
      /// <summary>
      /// Clears the current data selection.
      /// </summary>
      public void ClearSelection()
      {
         // Besides emptying the range, this resets both cursor flags, so later copies default to
         // hex and the cursor sits at the start of the selection.
         SetSelection(0, 0);
         cursorAtSelectionEnd = false;
         cursorAtTextArea = false;
      }

      /// <summary>
      /// Copies the selected part of the data to the clipboard.
      /// </summary>
      /// <param name="asText">If false, the selection is copied as hex values. If true, the selection is copied as text values.</param>
      public void CopySelection(bool asText)
      {
         // At most 0x100000 bytes are copied. As text, characters below 127 are kept unless they
         // are control characters other than CR, LF and tab, and every other byte becomes '?'. As
         // hex, bytes are written as uppercase pairs separated by spaces, with a line break after
         // every 16 bytes counted from the selection start, so an 18-byte selection gives 16
         // values and then 2.
         if (dataSize <= 0 || viewData == null || selectionEnd <= selectionStart)
            return;
         int count = Math.Min(0x100000, selectionEnd - selectionStart);
         StringBuilder sb;

         if (asText)
         {
            sb = new StringBuilder(count + 5);
            for (int i = selectionStart + count, pos = selectionStart; pos < i; pos++)
            {
               char c = (char)viewData[pos];
               if (c < 127 && (!char.IsControl(c) || c == '\r' || c == '\n' || c == '\t'))
                  sb.Append(c);
               else
                  sb.Append('?');
            }
         }
         else
         {
            sb = new StringBuilder(count * 3 + (count / BytesPerLine * 2) + 5);
            for (int i = 0; i < count; i++)
            {
               if (i > 0)
               {
                  if (i % BytesPerLine == 0)
                     sb.AppendLine();
                  else
                     sb.Append(' ');
               }
               sb.AppendFormat("{0:X02}", viewData[selectionStart + i]);
            }
         }

         try
         {
            // Any exception from the clipboard is shown in an error message box instead of being
            // passed to the caller.
            Clipboard.SetText(sb.ToString());
         }
         catch (Exception ex)
         {
            ZENLEVIO.Forms.MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }
      /// <summary>
      /// Copies the selected part of the data to the clipboard.
      /// </summary>
      public void CopySelection()
      {
         // Copies as text when the last click or drag was in the text column, otherwise as hex.
         CopySelection(cursorAtTextArea);
      }

      /// <summary>
      /// Returns true if pt is within the hex data area of the view.
      /// </summary>
      public bool IsPointOnDataArea(Point pt)
      {
         // Only the x coordinate is tested, after adding the horizontal scroll offset; the strict
         // comparisons exclude the separator lines themselves.
         int x = pt.X;
         if (hScrollBarActive)
            x += hScrollBar.Value;
         return x > dataPos && x < textPos;
      }
      /// <summary>
      /// Returns true if pt is within the text data area of the view.
      /// </summary>
      /// <param name="pt"></param>
      /// <returns></returns>
      public bool IsPointOnTextArea(Point pt)
      {
         int x = pt.X;
         if (hScrollBarActive)
            x += hScrollBar.Value;
         return x > textPos;
      }

      /// <summary>
      /// Adds the scroll offsets to a client point to get unscrolled content coordinates;
      /// mouseDownPos is stored this way so it stays valid while a drag scrolls the view.
      /// </summary>
      private Point PointToDataSpace(Point pt)
      {
         if (hScrollBarActive)
            pt.X += hScrollBar.Value;
         if (vScrollBarActive)
            pt.Y += vScrollBar.Value;
         return pt;
      }

      // returns data offset at given position
      private int GetDataByteAt(Point pt)
      {
         if (pt.X < dataPos + InnerLinePadding || pt.X >= textPos - InnerLinePadding)
            return -1;

         if (pt.Y < TopMargin)
            return -1;
         int line = (pt.Y - TopMargin) / lineHeight;
         if (line >= linesCount)
            return -1;
         if (pt.Y - (line * lineHeight + TopMargin) > lineHeight - LinePadding)
            return -1;

         int x = pt.X - dataPos - InnerLinePadding;
         int chunk = x / (octetWidth * BytesPerChunk + delimiterWidth);
         x -= chunk * (octetWidth * BytesPerChunk + delimiterWidth);
         int pos = x / octetWidth;
         if (pos >= BytesPerChunk || x - pos * octetWidth > octetWidth - InnerPadding)
            return -1;

         pos = line * BytesPerLine + chunk * BytesPerChunk + pos;
         if (pos >= dataSize)
            return -1;
         return pos;
      }

      // returns range of data nearest to the position pt, for selection purposes
      private int GetDataRangePosAt(Point pt, Point refPt)
      {
         int chunkWidth = octetWidth * BytesPerChunk + delimiterWidth;

         // above the begining of data lines => select everything preceding this position (including this position)
         if (pt.Y < 0)
            return 0;
         // calculate line
         int line = Math.Max(0, (pt.Y - TopMargin + LinePadding / 2) / lineHeight);
         // below the last line => we are selecting chunk after chunk, that's it
         if (line >= linesCount)
            return dataSize;

         // calculate position on line
         int x = pt.X - dataPos - InnerLinePadding;
         // left of the data area => position at the beginning of the line
         int pos;
         if (x < 0)
            pos = 0;
         else
         {
            // position inside the line before shifting left by one octet width
            int chunk = x / chunkWidth;
            x -= chunk * chunkWidth;

            // round depending from which position the selection drag was initiated (after the end or before the beginning of the range)
            int refLine = (refPt.Y - TopMargin + LinePadding / 2) / lineHeight;
            if (refLine < line || (refLine == line && refPt.X < pt.X))
               x += octetWidth;
            else
               x += InnerPadding;

            pos = Math.Min(BytesPerLine, chunk * BytesPerChunk + Math.Min(BytesPerChunk, x / octetWidth));
         }

         return Math.Min(dataSize, line * BytesPerLine + pos);
      }

      /// <summary>
      /// Rounds to the nearest character boundary by adding half a character width. With textPos
      /// 453 and charWidth 7.2, x = 487 gives (25 + 3.6) / 7.2 = 3.97, so the boundary is 3 on that
      /// line; the result is clamped to 0..16 within the line.
      /// </summary>
      private int GetTextRangePosAt(Point pt)
      {
         // above the begining of data lines => select everything preceding this position (including this position)
         if (pt.Y < 0)
            return 0;
         // calculate line
         int line = Math.Max(0, (pt.Y - TopMargin + LinePadding / 2) / lineHeight);
         // below the last line => we are selecting chunk after chunk, that's it
         if (line >= linesCount)
            return dataSize;

         int pos = Math.Max(0, Math.Min(BytesPerLine, (int)((pt.X - textPos - InnerLinePadding + (charWidth / 2)) / charWidth)));

         return Math.Min(dataSize, line * BytesPerLine + pos);
      }
      #endregion

      #region Event Handling

      /// <summary>
      /// The scroll offsets are negative values added to content positions, and the clip is
      /// narrowed so that text never draws over the scroll bars.
      /// </summary>
      protected override void OnPaint(PaintEventArgs e)
      {
         Rectangle clientRect = ClientRectangle;
         Font font = Font;
         int xOfs = 0, yOfs = 0;

         if (vScrollBarActive || hScrollBarActive)
         {
            // draw the corner area between the scrollbars
            if (vScrollBarActive && hScrollBarActive)
               e.Graphics.FillRectangle(SystemBrushes.Control, vScrollBar.Left, hScrollBar.Top,
                  vScrollBar.Width, hScrollBar.Height);
            // set clipping and apply scroll offsets
            if (vScrollBarActive)
            {
               clientRect.Width -= vScrollBar.Width;
               yOfs = -vScrollBar.Value;
            }
            if (hScrollBarActive)
            {
               clientRect.Height -= hScrollBar.Height;
               xOfs = -hScrollBar.Value;
            }
            e.Graphics.SetClip(clientRect);
         }

         // compute the effective update rectangle
         Rectangle updateRect = Rectangle.Intersect(e.ClipRectangle, clientRect);

         // Everything below is limited to updateRect, the part of the requested clip that lies
         // inside the area left free by the scroll bars.
         using (SolidBrush foreBrush = new SolidBrush(ForeColor))
         {
            // draw data area and text area separators
            int x = xOfs + dataPos;
            // Each column separator is a one-pixel vertical line, drawn only when its x falls
            // inside the update rectangle.
            if (x >= updateRect.Left && x <= updateRect.Right)
               e.Graphics.FillRectangle(foreBrush, x, clientRect.Top, 1, clientRect.Height);
            x = xOfs + textPos;
            if (x >= updateRect.Left && x <= updateRect.Right)
               e.Graphics.FillRectangle(foreBrush, x, clientRect.Top, 1, clientRect.Height);

            // firstLine is the first line touching the update rectangle, in content coordinates;
            // lastLine holds a client-space y bound that the loop compares against y, so painting
            // stops at the first line starting below the update area.
            int firstLine = Math.Max(0, (updateRect.Top - yOfs - TopMargin - LinePadding / 2) / lineHeight), lastLine = (updateRect.Bottom + LinePadding / 2);
            int y = firstLine * lineHeight + TopMargin + yOfs;
            while (firstLine < linesCount && y < lastLine)
            {
               int pos = firstLine * BytesPerLine;

               // draw address area
               if (dataPos + xOfs > updateRect.Left)
               {
                  String s = String.Format("{0:X08}", pos);
                  e.Graphics.DrawString(s, font, foreBrush, LeftMargin + xOfs, y, StringFormat.GenericTypographic);
               }

               // render lines
               x = xOfs + dataPos + InnerLinePadding;
               // draw hex selection region(s)
               if (firstLine < selectionEndLine && firstLine >= selectionStartLine)
               {
                  // in most cases the selection is just one rectangle
                  for (int chunk = 0; chunk < BytesPerLine; chunk += BytesPerChunk)
                  {
                     // Clips the selection to each eight-byte chunk so the colon gap stays
                     // unhighlighted. Example for the line starting at 16 with selection 20..30:
                     // chunk 0 covers 20..24 and gets a rectangle at x + 4 * 22 with width 4 * 22
                     // - 7 = 81; chunk 1 covers 24..30 and starts 191 pixels further with width
                     // 125.
                     int selStart = Math.Max(pos + chunk, selectionStart);
                     int selEnd = Math.Min(pos + chunk + BytesPerChunk, selectionEnd);
                     if (selStart < selEnd)
                     {
                        int rectX = x + ((selStart - pos - chunk) * octetWidth);
                        int rectWidth = ((selEnd - selStart) * octetWidth) - InnerPadding;
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, rectX, y - LinePadding / 2, rectWidth, lineHeight);
                     }

                     x += octetWidth * BytesPerChunk + delimiterWidth;
                  }
                  // draw text selection
                  int selStart2 = Math.Max(pos, selectionStart);
                  int selEnd2 = Math.Min(pos + BytesPerLine, selectionEnd);
                  // Floor on the left edge and ceiling on the width make the highlight cover the
                  // partial pixels of the fractional character positions.
                  int rectX2 = xOfs + textPos + InnerLinePadding + (int)Math.Floor((selStart2 - pos) * charWidth);
                  int rectWidth2 = (int)Math.Ceiling((selEnd2 - selStart2) * charWidth);
                  e.Graphics.FillRectangle(SystemBrushes.Highlight, rectX2, y - LinePadding / 2, rectWidth2, lineHeight);
                  // reset the line start
                  x = xOfs + dataPos + InnerLinePadding;
               }
               // A colon and delimiterWidth go before the ninth byte; selected bytes use the
               // highlight text color, and the loop stops once x passes the right edge of the
               // update area because later bytes are off-screen.
               for (int i = 0; i < BytesPerLine && pos < dataSize; i++, pos++)
               {
                  // draw delimiter(s)
                  if (i > 0 && i % BytesPerChunk == 0)
                  {
                     e.Graphics.DrawString(":", font, foreBrush, x, y, StringFormat.GenericTypographic);
                     x += delimiterWidth;
                  }

                  // draw text
                  if (pos < selectionEnd && pos >= selectionStart)
                     e.Graphics.DrawString(viewData[pos].ToString("X02"), font, SystemBrushes.HighlightText,
                        x, y, StringFormat.GenericTypographic);
                  else
                     e.Graphics.DrawString(viewData[pos].ToString("X02"), font, foreBrush,
                        x, y, StringFormat.GenericTypographic);

                  x += octetWidth;
                  if (x > updateRect.Right)
                     break;
               }

               // draw characters
               x = textPos + InnerLinePadding + xOfs;
               if (x < updateRect.Right)
               {
                  // Text strings are built on first paint and cached per line until SetData or a
                  // change in line count discards them.
                  string text = textLines[firstLine];
                  if (text == null)
                     textLines[firstLine] = text = CreateTextLine(firstLine);

                  if (firstLine < selectionEndLine && firstLine >= selectionStartLine)
                  {
                     // compute characters range to draw as selected
                     int start = Math.Max(0, selectionStart - firstLine * BytesPerLine), end = Math.Min(text.Length, selectionEnd - firstLine * BytesPerLine);

                     // draw text
                     if (start == 0 && end == text.Length)
                     {
                        // fully selected
                        e.Graphics.DrawString(text, font, SystemBrushes.HighlightText,
                           x, y, StringFormat.GenericTypographic);
                     }
                     else
                     {
                        // draw text before the selection region
                        if (start > 0)
                           e.Graphics.DrawString(text.Substring(0, start), font, foreBrush, x, y, StringFormat.GenericTypographic);
                        // draw text of the selection region
                        if (end > start)
                           e.Graphics.DrawString(text.Substring(start, end - start), font, SystemBrushes.HighlightText,
                              x + (start * charWidth), y, StringFormat.GenericTypographic);
                        // draw text after the selection region
                        if (end < text.Length)
                           e.Graphics.DrawString(text.Substring(end), font, foreBrush,
                              x + (end * charWidth), y, StringFormat.GenericTypographic);
                     }
                  }
                  else
                     e.Graphics.DrawString(text, font, foreBrush, x, y, StringFormat.GenericTypographic);
               }

               firstLine++;
               y += lineHeight;
            }

            // if there is no data, render an empty text
            if (viewData == null && linesCount == 0 && emptyText != null)
            {
               // compute the update rectangle to avoid rendering over borders
               Rectangle drawRect = new Rectangle(xOfs + dataPos + InnerLinePadding, TopMargin,
                  textPos - dataPos - InnerLinePadding * 2, clientRect.Height - TopMargin);
               if (updateRect.IntersectsWith(drawRect))
               {
                  if (emptyTextFormat == null)
                     emptyTextFormat = new StringFormat()
                     {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Near,
                        Trimming = StringTrimming.None,
                     };
                  e.Graphics.DrawString(emptyText, font, foreBrush, drawRect, emptyTextFormat);
               }
            }
         }
         base.OnPaint(e);
      }
      /// <summary>
      /// The handle is the first point at which layout can be measured; in the designer a fixed
      /// 18-byte sample is loaded so the control previews two lines of data.
      /// </summary>
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);
         ComputeLayout();
         if (DesignMode)
            SetData(new byte[] { 0x00, 0x01, 0x02, 0x41, 0x42, 0x43, 0x44, 0x45,
               0x65, 0x66, 0x67, 0x68, 0x69, 0x6A, 0x6B, 0x6C,
               0xFF, 0xFF });
      }
      /// <summary>
      /// Font metrics drive every layout value, so a font change remeasures and repaints the whole
      /// control.
      /// </summary>
      protected override void OnFontChanged(EventArgs e)
      {
         base.OnFontChanged(e);
         if (IsHandleCreated)
         {
            ComputeLayout();
            Invalidate();
         }
      }
      /// <summary>
      /// Only the scroll bars need recomputing here, since ResizeRedraw already repaints the
      /// control on resize.
      /// </summary>
      protected override void OnSizeChanged(EventArgs e)
      {
         base.OnSizeChanged(e);
         UpdateScrollBars();
      }
      /// <summary>
      /// Value changes made while a bar is inactive, such as the reset to 0 when it first appears,
      /// do not trigger a repaint.
      /// </summary>
      private void scrollBar_ValueChanged(object sender, EventArgs e)
      {
         if (sender == vScrollBar)
         {
            if (!vScrollBarActive)
               return;
         }
         else if (sender == hScrollBar)
         {
            if (!hScrollBarActive)
               return;
         }
         // invalidate the whole control rather than invalidate.. and update() to speed up scrolling on the both axis
         Invalidate(false);
      }
      /// <summary>
      /// Clamps to the reachable range 0..Maximum - LargeChange + 1: with Maximum 590 and
      /// LargeChange 383 the offset stays within 0..208.
      /// </summary>
      private void MoveHScroll(int delta)
      {
         if (hScrollBarActive)
            hScrollBar.Value = Math.Max(0, Math.Min(hScrollBar.Maximum - hScrollBar.LargeChange + 1, hScrollBar.Value + delta));
      }
      private void MoveVScroll(int delta)
      {
         if (vScrollBarActive)
            vScrollBar.Value = Math.Max(0, Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange + 1, vScrollBar.Value + delta));
      }

      protected void EnsureVisible(int address, bool showTextArea)
      {
         if (vScrollBarActive)
         {
            int y = (address / BytesPerLine) * lineHeight + TopMargin;
            if (y < vScrollBar.Value)
               vScrollBar.Value = y;
            else if (y + lineHeight > vScrollBar.Value + vScrollBar.LargeChange)
               vScrollBar.Value = y + lineHeight - vScrollBar.LargeChange;
         }
         if (hScrollBarActive)
         {
            int chunk = address % BytesPerLine;
            int x, width;
            if (showTextArea)
            {
               x = textPos + InnerLinePadding + (int)(chunk * charWidth);
               width = (int)Math.Ceiling(charWidth);
            }
            else
            {
               x = dataPos + InnerLinePadding + (chunk * octetWidth) + (chunk / 8 * delimiterWidth);
               width = octetWidth - InnerPadding;
            }
            if (x < hScrollBar.Value)
               hScrollBar.Value = x;
            else if (x + width > hScrollBar.Value + hScrollBar.LargeChange)
               hScrollBar.Value = x + width - hScrollBar.LargeChange;
         }
      }
      /// <summary>
      /// Does nothing unless a selection exists. Shift moves the cursor end using inclusive
      /// indices, where cursorAtSelectionEnd set means the cursor sits on the last selected byte:
      /// with 10..13 and the cursor at the end, Shift+Up moves the inclusive end 12 to 0, which is
      /// before 10, so the ends swap to 0..11 with the cursor at the start. Without Shift, the
      /// selection collapses to the single byte at the cursor plus delta, clamped to the data.
      /// </summary>
      private void MoveSelection(int delta, bool moveSelection)
      {
         if (selectionEnd <= selectionStart)
            return;

         if (moveSelection)
         {
            int inclMoveStart = selectionStart;
            int inclMoveEnd = selectionEnd - 1;
            if (cursorAtSelectionEnd)
               inclMoveEnd = Math.Max(0, Math.Min(dataSize - 1, inclMoveEnd + delta));
            else
               inclMoveStart = Math.Max(0, Math.Min(dataSize - 1, inclMoveStart + delta));

            if (inclMoveEnd < inclMoveStart)
            {
               int t = inclMoveEnd;
               inclMoveEnd = inclMoveStart;
               inclMoveStart = t;
               cursorAtSelectionEnd = !cursorAtSelectionEnd;
            }
            SetSelection(inclMoveStart, inclMoveEnd + 1);

            EnsureVisible(cursorAtSelectionEnd ? inclMoveEnd : inclMoveStart, cursorAtTextArea);
         }
         else
         {
            int curPos = cursorAtSelectionEnd ? selectionEnd - 1 : selectionStart;
            curPos = Math.Max(0, Math.Min(dataSize - 1, curPos + delta));
            SetSelection(curPos, curPos + 1);
            cursorAtSelectionEnd = false;

            EnsureVisible(curPos, cursorAtTextArea);
         }
      }

      /// <summary>
      /// Each wheel event scrolls three small steps in the wheel's direction, whatever the size of
      /// Delta; with Shift held it scrolls horizontally instead.
      /// </summary>
      protected override void OnMouseWheel(MouseEventArgs e)
      {
         if (0 != (ModifierKeys & Keys.Shift))
         {
            if (hScrollBarActive)
               MoveHScroll(-Math.Sign(e.Delta) * hScrollBar.SmallChange * 3);
         }
         else
         {
            if (vScrollBarActive)
               MoveVScroll(-Math.Sign(e.Delta) * vScrollBar.SmallChange * 3);
         }
         base.OnMouseWheel(e);
      }

      /// <summary>
      /// Shows the I-beam while a text-column drag holds mouse capture, or while idle over the text
      /// column; every other state uses the default cursor.
      /// </summary>
      private void UpdateCursor(Point location)
      {
         bool textCursor;
         if (mouseState == MouseState.SelectingText && Capture)
            textCursor = true;
         else if (mouseState == MouseState.None)
            textCursor = IsPointOnTextArea(location);
         else
            textCursor = false;
         Cursor cursor = textCursor ? Cursors.IBeam : DefaultCursor;
         if (Cursor != cursor)
            Cursor = cursor;
      }

      /// <summary>
      /// Only the left button starts a selection. A press in the hex column selects the byte under
      /// the pointer, or clears the selection when it lands in a gap; a press in the text column
      /// clears the selection and waits for a drag; a press elsewhere just clears.
      /// </summary>
      protected override void OnMouseDown(MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Left)
         {
            mouseDownPos = PointToDataSpace(e.Location);
            if (mouseDownPos.X > dataPos && mouseDownPos.X < textPos)   // dataArea
            {
               mouseState = MouseState.OnData;
               int pos = GetDataByteAt(mouseDownPos);
               if (pos < 0)
                  ClearSelection();
               else
               {
                  SetSelection(pos, pos + 1);
                  cursorAtSelectionEnd = false;
                  cursorAtTextArea = false;
               }
            }
            else if (mouseDownPos.X > textPos)  // textArea
            {
               mouseState = MouseState.SelectingText;
               ClearSelection();
               cursorAtTextArea = true;
            }
            else
            {
               mouseState = MouseState.None;
               ClearSelection();
            }
         }
         else
            mouseState = MouseState.None;
         base.OnMouseDown(e);
      }
      /// <summary>
      /// Ends any drag; the cursor is updated after the base handler so it reflects the idle state.
      /// </summary>
      protected override void OnMouseUp(MouseEventArgs e)
      {
         mouseState = MouseState.None;
         base.OnMouseUp(e);
         UpdateCursor(e.Location);
      }
      /// <summary>
      /// Losing capture in the middle of a drag, for example when another window takes the mouse,
      /// resets the state just as a button release does.
      /// </summary>
      protected override void OnMouseCaptureChanged(EventArgs e)
      {
         base.OnMouseCaptureChanged(e);
         if (!Capture)
         {
            mouseState = MouseState.None;
            UpdateCursor(PointToClient(Control.MousePosition));
         }
      }
      /// <summary>
      /// A press in the hex column becomes a drag only after moving more than 4 pixels on either
      /// axis, so small jitter keeps the single-byte click selection. While dragging outside the
      /// client area, each move event scrolls half a line or a quarter octet, so auto-scrolling
      /// happens only while the mouse keeps moving.
      /// </summary>
      protected override void OnMouseMove(MouseEventArgs e)
      {
         if (mouseState != MouseState.None)
         {
            Point currPos = PointToDataSpace(e.Location);
            if (mouseState == MouseState.OnData)
            {
               if (Math.Abs(currPos.X - mouseDownPos.X) > MouseMoveThreshold || Math.Abs(currPos.Y - mouseDownPos.Y) > MouseMoveThreshold)
                  mouseState = MouseState.SelectingData;
            }

            if (mouseState == MouseState.SelectingData || mouseState == MouseState.SelectingText)
            {
               // drag the view when the mouse is outside the client rectangle
               if (vScrollBarActive)
               {
                  if (e.Y < ClientRectangle.Top)
                     MoveVScroll(-lineHeight / 2);
                  else if (e.Y > ClientRectangle.Bottom)
                     MoveVScroll(lineHeight / 2);
               }
               if (hScrollBarActive)
               {
                  if (e.X < ClientRectangle.Left)
                     MoveHScroll(-octetWidth / 4);
                  else if (e.X > ClientRectangle.Right)
                     MoveHScroll(octetWidth / 4);
               }

               // When both the press and the current point are above the first line, or both are
               // below the content height, no byte lies between them.
               if (mouseDownPos.Y < TopMargin && currPos.Y < TopMargin || mouseDownPos.Y > dataAreaHeight && currPos.Y > dataAreaHeight)
                  ClearSelection();
               else
               {
                  if (mouseState == MouseState.SelectingText)
                  {
                     // Both text boundaries are rounded to the nearest character; equal boundaries
                     // select nothing.
                     int start = GetTextRangePosAt(mouseDownPos), end = GetTextRangePosAt(currPos);
                     if (start < 0 || end < 0 || start == end)
                        ClearSelection();
                     else
                     {
                        SetSelection(Math.Min(start, end), Math.Max(start, end));
                        cursorAtSelectionEnd = (end > start);
                        cursorAtTextArea = true;
                     }
                  }
                  else
                  {
                     // Passing the points with their roles swapped rounds each end outward from
                     // the other, so the range covers every byte the drag touches.
                     int start = GetDataRangePosAt(mouseDownPos, currPos), end = GetDataRangePosAt(currPos, mouseDownPos);
                     if (start < 0 || end < 0)
                        ClearSelection();
                     else if (start == end)
                     {
                        // Equal boundaries inside the data select the single byte at that
                        // boundary, so boundary 9 selects byte 9; equal boundaries at 0 or at
                        // dataSize clear instead.
                        if (start <= 0 || start >= dataSize)
                           ClearSelection();
                        else
                        {
                           SetSelection(start, start + 1);
                           cursorAtSelectionEnd = false;
                           cursorAtTextArea = false;
                        }
                     }
                     else
                     {
                        SetSelection(Math.Min(start, end), Math.Max(start, end));
                        // The cursor is at the selection end when the drag moved forward past the
                        // press point.
                        cursorAtSelectionEnd = (end > start);
                        cursorAtTextArea = false;
                     }
                  }
               }
            }
         }
         base.OnMouseMove(e);
         UpdateCursor(e.Location);
      }

      /// <summary>
      /// PageUp and PageDown scroll by one visible height. Arrow keys move the selection, extending
      /// it when Shift is held, while Ctrl+arrow only scrolls by one small step. Ctrl+A selects all
      /// the data and Ctrl+C copies in the format of the column last used; Home and End have no
      /// action.
      /// </summary>
      protected override void OnKeyDown(KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.PageDown:
               if (vScrollBarActive)
                  MoveVScroll(vScrollBar.LargeChange);
               break;
            case Keys.PageUp:
               if (vScrollBarActive)
                  MoveVScroll(-vScrollBar.LargeChange);
               break;
            case Keys.Down:
               if (0 != (e.Modifiers & Keys.Control))
               {
                  if (vScrollBarActive)
                     MoveVScroll(vScrollBar.SmallChange);
               }
               else
                  MoveSelection(BytesPerLine, e.Shift);
               break;
            case Keys.Up:
               if (0 != (e.Modifiers & Keys.Control))
               {
                  if (vScrollBarActive)
                     MoveVScroll(-vScrollBar.SmallChange);
               }
               else
                  MoveSelection(-BytesPerLine, e.Shift);
               break;
            case Keys.Right:
               if (0 != (e.Modifiers & Keys.Control))
               {
                  if (hScrollBarActive)
                     MoveHScroll(hScrollBar.SmallChange);
               }
               else
                  MoveSelection(1, e.Shift);
               break;
            case Keys.Left:
               if (0 != (e.Modifiers & Keys.Control))
               {
                  if (hScrollBarActive)
                     MoveHScroll(-hScrollBar.SmallChange);
               }
               else
                  MoveSelection(-1, e.Shift);
               break;
            case Keys.A:
               if (0 != (e.Modifiers & Keys.Control))
                  SetSelection(0, dataSize);
               break;
            case Keys.C:
               if (0 != (e.Modifiers & Keys.Control))
                  CopySelection();
               break;
            case Keys.End:
               break;
            case Keys.Home:
               break;
         }
         base.OnKeyDown(e);
      }
      protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
      {
         // Marking the arrow keys as input keys makes them reach OnKeyDown instead of moving focus
         // to another control.
         if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            e.IsInputKey = true;
         base.OnPreviewKeyDown(e);
      }
      #endregion
      #region Suppressed Properties

      #region Overrides

      /// <summary>
      /// The defaults match the system colors set in the constructor, so the designer serializes
      /// only changed colors.
      /// </summary>
      [DefaultValueAttribute(typeof(Color), "Window")]
      public override Color BackColor { get { return base.BackColor; } set { base.BackColor = value; } }
      [DefaultValueAttribute(typeof(Color), "WindowText")]
      public override Color ForeColor { get { return base.ForeColor; } set { base.ForeColor = value; } }
      /// <summary>
      /// Text, BackgroundImage and BackgroundImageLayout are hidden from the designer and never
      /// serialized.
      /// </summary>
      [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public override string Text { get { return base.Text; } set { base.Text = value; } }
      [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public override Image BackgroundImage { get { return base.BackgroundImage; } set { base.BackgroundImage = value; } }
      [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public override ImageLayout BackgroundImageLayout { get { return base.BackgroundImageLayout; } set { base.BackgroundImageLayout = value; } }
      /// <summary>
      /// Assigning null restores the default monospace font instead of clearing it.
      /// </summary>
      public override Font Font
      {
         get { return base.Font; }
         set
         {
            if (value == null)
               ResetFont();
            else
               base.Font = value;
         }
      }
      /// <summary>
      /// WinForms designer serialization finds this method by its name; it compares against a
      /// freshly created default font and disposes that font afterwards.
      /// </summary>
      private bool ShouldSerializeFont()
      {
         using (Font defaultFont = GetDefaultFont())
            return !defaultFont.Equals(Font);
      }
      public override void ResetFont()
      {
         Font = GetDefaultFont();
      }
      #endregion


      #endregion

      /// <summary>
      /// OnData marks a press in the hex column that has not yet moved past the drag threshold,
      /// SelectingData a drag across hex bytes, and SelectingText a drag across the text column.
      /// </summary>
      private enum MouseState
      {
         None,
         OnData,
         SelectingData,
         SelectingText
      }
   }
}
