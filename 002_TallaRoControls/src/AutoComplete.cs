using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace TallaRo.Controls
{
  /// <summary>
  /// Provides support for autocompletion of a defined dictionary of items to <see cref="TextBox"/>.
  /// </summary>
  public class AutoComplete : IDisposable
  {
    #region Types

    private class DropDown : ToolStripDropDown
    {
      #region Constants

      private const int WM_KEYDOWN = 0x0100, WM_CHAR = 0x102;

      #endregion // Constants

      #region Fields

      private Point openLocation;              // holds current opening point for the drop-down

      private int filterStartPosition;         // posiiton of text filter start
      private int filterLength;                // size of text filter

      private bool isOpened;                   // keep IsOpened value for OnOpened and OnClosed calls

      private int openCounter;                 // keep the number of drop-down opened

      private ToolStripDropDownDirection currentDirection;

      #endregion // Fields

      #region Events

      /// <inheritdoc cref="AutoComplete.HintRequested"/>
      public event Func<AutoCompleteItem, ToolTipDocument> HintRequested
      {
        add { AutoCompleteList.HintRequested += value; }
        remove { AutoCompleteList.HintRequested -= value; }
      }

      /// <inheritdoc cref="AutoComplete.ImageRequested"/>
      public event Func<AutoCompleteItem, Image> ImageRequested
      {
        add { AutoCompleteList.ImageRequested += value; }
        remove { AutoCompleteList.ImageRequested -= value; }
      }

      /// <summary>
      /// Occurs when items is going to be accepted.
      /// </summary>
      public event EventHandler<AutoCompleteAcceptingEventArgs> Accepting;

      /// <summary>
      /// Occurs when autocomplete is going to be reopened after closing.
      /// </summary>
      public event EventHandler ReopenRequested;

      #endregion // Events

      #region Properties

      /// <summary>
      /// Gets the list.
      /// </summary>
      public AutoCompleteList AutoCompleteList => Items.OfType<ToolStripControlHost>().FirstOrDefault()?.Control as AutoCompleteList;

      /// <summary>
      /// Gets the owner.
      /// </summary>
      public IAutoCompleteOwnerControl Owner { get; }

      /// <summary>
      /// Gets or sets a value indicating whether mouse left button click should accept autocompletion.
      /// </summary>
      public bool AcceptOnClick { get; set; }

      /// <summary>
      /// Gets a value indicating whether this dropdown is opened.
      /// </summary>
      public bool IsOpened
      {
        // Counts only false-to-true transitions. PreProcessMessage resets the counter to detect
        // whether forwarding a character caused a reopen.
        get { return isOpened; }
        set
        {
          if (isOpened != value)
          {
            isOpened = value;

            if (value)
            {
              openCounter++;
            }
          }
        }
      }

      #endregion // Properties

      #region Constructors

      public DropDown(IAutoCompleteOwnerControl owner)
      {
        Items.Add(new ToolStripControlHost(new AutoCompleteList(this, owner)));
        AutoCompleteList.MouseDown += AutoCompleteList_MouseDown;
        AutoCompleteList.ScrollBarMouseDown += AutoCompleteList_MouseDown;
        AutoCompleteList.DoubleClick += AutoCompleteList_DoubleClick;
        owner.MouseDown += Owner_MouseDown;

        Padding = new Padding(1, 1, 1, 0);
        BackColor = Color.White;

        Owner = owner;
      }

      #endregion // Constructors

      #region Methods

      private void ValidateCursorPosition()
      {
        // Closes when the cursor leaves the filter span [filterStartPosition, filterStartPosition
        // + filterLength]. The "- 1" lets the cursor sit just after the last filter character;
        // with start 10 and length 3, positions 10 to 13 keep the drop-down open and 14 closes it.
        if (Owner.CursorPosition < filterStartPosition || (Owner.CursorPosition - 1) >= (filterStartPosition + filterLength))
        {
          Close();
        }
      }

      private void UpdateFilter()
      {
        // Runs only while the span still lies inside the text, so Substring cannot throw after a
        // deletion shrinks the text or drives filterLength negative.
        if (filterLength >= 0 && Owner.Text.Length >= filterStartPosition + filterLength)
        {
          AutoCompleteList.Filter = Owner.Text.Substring(filterStartPosition, filterLength);
        }
      }

      private void Owner_MouseDown(object sender, MouseEventArgs e)
      {
        Close();
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.ToolStrip.SizeChanged" /> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);

        // When opened upward, the bottom edge is pinned at openLocation.Y, so a change in height
        // grows or shrinks the list upward instead of moving it down over the cursor line.
        if (currentDirection == ToolStripDropDownDirection.AboveLeft || currentDirection == ToolStripDropDownDirection.AboveRight)
        {
          Top = openLocation.Y - Height;
        }
      }

      private void AutoCompleteList_DoubleClick(object sender, EventArgs e)
      {
        Accept(AutoCompleteAcceptor.DoubleClick);
      }

      /// <summary>
      /// Also wired to the scrollbar's MouseDown. A click on the list itself can accept, while a
      /// scrollbar click only returns focus to the editor so typing continues there.
      /// </summary>
      private void AutoCompleteList_MouseDown(object sender, MouseEventArgs e)
      {
        if (AcceptOnClick && sender is AutoCompleteList)
        {
          Accept(AutoCompleteAcceptor.Click);
        }
        else
        {
          Owner.Focus();
        }
      }

      /// <summary>
      /// Shows the drop down.
      /// </summary>
      /// <param name="items">The items.</param>
      /// <param name="openPosition">The open position.</param>
      /// <param name="applyFilter">If set to <c>true</c> filter will be applied</param>
      /// <returns><c>true</c> if autocompletion has been opened, <c>false</c> otherwise.</returns>
      public bool Open(AutoCompleteItem[] items, int openPosition, bool applyFilter = true)
      {
        if (AutoCompleteList == null)
        {
          return false;
        }

        filterStartPosition = openPosition;
        // The filter covers the text from the open position up to the cursor; opening at 5 with
        // the cursor at 8 gives a three-character filter.
        filterLength = Owner.CursorPosition - openPosition;
        // A null items array throws here, before any list state is touched beyond the initial null
        // check.
        AutoCompleteList.Items = (items != null ? items.ToList() : throw new ArgumentNullException(nameof(items)));
        AutoCompleteList.Filter = applyFilter ? Owner.Text.Substring(openPosition, filterLength) : string.Empty;

        try
        {
          if (AutoCompleteList.FilteredItems.Any())
          {
            var cursorLocation = Owner.GetCursorScreenLocation();
            currentDirection = ToolStripDropDownDirection.BelowRight;

            var screen = Screen.FromHandle(Owner.Handle).WorkingArea;

            // Opens above the cursor when a full-height list plus one line would pass the bottom
            // of the working area. Otherwise the list is shifted down one line so it sits under
            // the text line rather than over it.
            if (screen.Bottom < cursorLocation.Y + AutoCompleteList.MaxHeight + Owner.LineHeight)
            {
              currentDirection = ToolStripDropDownDirection.AboveRight;
            }
            else
            {
              cursorLocation.Y += Owner.LineHeight;
            }

            // When the list would pass the right edge, the direction is mirrored to the left while
            // keeping the chosen above/below side.
            if (screen.Right < cursorLocation.X + AutoCompleteList.Width)
            {
              switch (currentDirection)
              {
                case ToolStripDropDownDirection.BelowRight:
                  currentDirection = ToolStripDropDownDirection.BelowLeft;
                  break;
                case ToolStripDropDownDirection.AboveRight:
                  currentDirection = ToolStripDropDownDirection.AboveLeft;
                  break;
                case ToolStripDropDownDirection.Right:
                  currentDirection = ToolStripDropDownDirection.Left;
                  break;
              }
            }

            Show(cursorLocation, currentDirection);

            // The first filtered item is preselected. Because SelectedIndex only raises its change
            // handler on a real change, an index already at 0 keeps its earlier scroll and tooltip
            // state.
            AutoCompleteList.SelectedIndex = 0;

            // ManualSelection is recomputed only when some item is suggested for the filter. In
            // that case it is set when filtering is off, or when the first item contains the
            // filter, so Enter accepts it.
            if (AutoCompleteList.FilteredItems.Where(item => item.IsSuggested(AutoCompleteList.Filter)).Any())
            {
              AutoCompleteList.ManualSelection = !applyFilter || (!string.IsNullOrEmpty(AutoCompleteList.Filter) && AutoCompleteList.FilteredItems.First().Text.Contains(AutoCompleteList.Filter, StringComparison.OrdinalIgnoreCase));
              AutoCompleteList.Invalidate();
            }

            return true;
          }

          return false;
        }
        finally
        {
          AutoCompleteList.UpdateToolTip();
        }
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.ToolStrip.LocationChanged" /> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
      protected override void OnLocationChanged(EventArgs e)
      {
        base.OnLocationChanged(e);
        AutoCompleteList?.HideToolTip();
        AutoCompleteList?.UpdateToolTip();
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.ToolStripDropDown.Opened" /> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
      protected override void OnOpened(EventArgs e)
      {
        base.OnOpened(e);

        // For upward drops, the remembered point is the bottom edge (Top + Height), which
        // OnSizeChanged uses as its anchor.
        openLocation = new Point(Left, Top);
        if (currentDirection == ToolStripDropDownDirection.AboveLeft || currentDirection == ToolStripDropDownDirection.AboveRight)
        {
          openLocation.Y += Height;
        }

        IsOpened = true;
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.ToolStripDropDown.Closed" /> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.Windows.Forms.ToolStripDropDownClosedEventArgs" /> that contains the event data.</param>
      protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
      {
        // IsOpened is cleared before the base Closed event runs, so handlers of Closed already see
        // the drop-down as closed.
        IsOpened = false;
        AutoCompleteList.HideToolTip();
        base.OnClosed(e);
      }

      private void Accept(AutoCompleteAcceptor acceptor)
      {
        // The new text is everything before the filter start, then the item text, then whatever
        // followed the filter span. With "ab|cd" (start 0, length 2) and item "abc", this gives
        // "abccd".
        if (!AutoCompleteList.SelectedItem.IsEmpty)
        {
          StringBuilder stringBuilder = new StringBuilder();
          stringBuilder.Append(Owner.Text.Substring(0, filterStartPosition));
          stringBuilder.Append(AutoCompleteList.SelectedItem.Text);

          int filterEnd = filterStartPosition + filterLength;
          // Any text following the filter span is appended as the tail, also when filterEnd is 0.
          if (filterEnd >= 0 && filterEnd < Owner.Text.Length)
          {
            stringBuilder.Append(Owner.Text.Substring(filterEnd));
          }

          // Position-change events are held back while Text and CursorPosition are set in two
          // steps, then resumed once in finally, even if an assignment throws.
          Owner.SuspendCurrentPositionChangeEvents();
          try
          {
            Owner.Text = stringBuilder.ToString();
            // The cursor goes right after the inserted item text.
            Owner.CursorPosition = filterStartPosition + AutoCompleteList.SelectedItem.Text.Length;
          }
          finally
          {
            Owner.ResumeCurrentPositionChangeEvents(true);
          }
        }

        var closeReason = ToolStripDropDownCloseReason.CloseCalled;

        switch (acceptor)
        {
          case AutoCompleteAcceptor.Tab:
          case AutoCompleteAcceptor.Enter:
            closeReason = ToolStripDropDownCloseReason.Keyboard;
            break;
          case AutoCompleteAcceptor.Click:
          case AutoCompleteAcceptor.DoubleClick:
            closeReason = ToolStripDropDownCloseReason.ItemClicked;
            break;
        }

        if (Accepting != null)
        {
          var e = new AutoCompleteAcceptingEventArgs(acceptor);
          Accepting(this, e);

          // Only an Accepting handler that keeps a non-Close behaviour, together with a
          // ReopenRequested subscriber, keeps the list open; every other case closes it with a
          // reason matching the input.
          if (e.AcceptBehavior == AutoCompleteAcceptHandler.Close || ReopenRequested == null)
          {
            Close(closeReason);
          }
          else
          {
            ReopenRequested(this, EventArgs.Empty);
          }
        }
        else
        {
          Close(closeReason);
        }
      }

      /// <summary>
      /// Processes input directed at the ToolStripDropDown.
      /// </summary>
      /// <param name="msg">A <see cref="System.Windows.Forms.Message" />, passed by reference, that represents the window message to process.</param>
      /// <returns><c>true</c> if the message was processed by the <see cref="System.Windows.Forms.ToolStripDropDown" />, otherwise <c>false</c>.</returns>
      public override bool PreProcessMessage(ref Message msg)
      {
        if (msg.Msg == WM_KEYDOWN)
        {
          // For WM_KEYDOWN, WParam carries the virtual-key code, so this cast yields the key
          // without modifiers.
          Keys keyData = (Keys)(int)msg.WParam;

          switch (keyData)
          {
            case Keys.Up:
            case Keys.Down:
            case Keys.PageUp:
            case Keys.PageDown:
              // Navigation keys go to the list window itself, whose OnKeyDown handles paging and
              // selection.
              SendMessage(AutoCompleteList.Handle, msg.Msg, msg.WParam, msg.LParam);
              ValidateCursorPosition();
              return true;

            case Keys.Enter:
              // Enter accepts only a deliberate selection. Otherwise the list closes and Enter is
              // sent on to the editor.
              if (AutoCompleteList.ManualSelection)
              {
                Accept(AutoCompleteAcceptor.Enter);
              }
              else
              {
                Close();                                            // Enter key should invoke parent's form default button
                SendMessage(Owner.Handle, msg.Msg, msg.WParam, msg.LParam);
              }
              return true;

            case Keys.Tab:
              Accept(AutoCompleteAcceptor.Tab);
              return true;

            case Keys.Back:       // * -> for backspace or delete we should perform exactly the same step that edit should do
              // The selection size is read before forwarding, because the editor's own delete
              // changes it. The filter then shrinks by the same amount the edit removed.
              int spanLength = Owner.SelectionSize;
              SendMessage(Owner.Handle, msg.Msg, msg.WParam, msg.LParam);
              // Ctrl+Backspace deletes back a word; the filter is treated as emptied and the
              // cursor check then decides whether to close.
              if (Control.ModifierKeys == Keys.Control)
              {
                filterLength = 0;
              }
              else if (spanLength > 0)
              {
                filterLength -= spanLength;
              }
              else
              {
                filterLength--;
              }
              UpdateFilter();
              ValidateCursorPosition();                             // <-- to avoid drop-down from not closing when last char is deleted

              return true;

            case Keys.Delete:     // *
              spanLength = Owner.SelectionSize;
              SendMessage(Owner.Handle, msg.Msg, msg.WParam, msg.LParam);
              if (Control.ModifierKeys == Keys.Control)
              {
                // Ctrl+Delete removes forward, so the filter is recomputed as the distance from
                // its start to the cursor.
                filterLength = Owner.CursorPosition - filterStartPosition;
              }
              else if (spanLength > 0)
              {
                filterLength -= spanLength;
              }
              else
              {
                filterLength--;
              }
              UpdateFilter();
              ValidateCursorPosition();                             // <-- to avoid drop-down from not closing when last char is deleted

              return true;

            case Keys.Left:
            case Keys.Right:
            case Keys.Home:
            case Keys.End:
              // Cursor moves are forwarded to the editor, then the filter and the bounds check are
              // redone for the new position.
              SendMessage(Owner.Handle, msg.Msg, msg.WParam, msg.LParam);
              UpdateFilter();
              ValidateCursorPosition();

              return true;

            case Keys.Menu:
              // While open, the Alt (Menu) key is swallowed so it does not activate the form menu
              // and steal focus.
              if (IsOpened)
              {
                return true;
              }
              break;

            default:
              break;
          }
        }
        else if (msg.Msg == WM_CHAR && Control.ModifierKeys != Keys.Control)
        {        // * -> normal character added to the buffer
          // A way to check whether DropDown has been opened as a result of this SendKey (if there was filter change, all matched items could be removed and auto complete could be closed).
          openCounter = 0;

          // The selection is captured before forwarding, because a typed character replaces it.
          // Net filter change = 1 - replaced span.
          int spanLength = Owner.SelectionSize;
          SendMessage(Owner.Handle, msg.Msg, msg.WParam, msg.LParam);
          // If the forwarded character reopened the drop-down (openCounter > 0), Open has already
          // recomputed the filter, so it is not adjusted again.
          if (IsOpened && openCounter == 0)
          {
            filterLength -= spanLength;
            filterLength++;
            UpdateFilter();
          }

          return true;
        }

        // Other messages fall through to normal ToolStripDropDown handling.
        return base.PreProcessMessage(ref msg);
      }

      #endregion // Methods
    }

    /// <summary>
    /// One run of an item name, either matching the current filter (highlighted) or not. Produced
    /// in order by GetNameSections.
    /// </summary>
    private struct ItemNameSection
    {
      public bool Highlighted { get; }

      public string Text { get; }

      public ItemNameSection(bool highlighted, string text)
      {
        Highlighted = highlighted;
        Text = text;
      }

      /// <inheritdoc/>
      public override string ToString()
      {
        return Text + (Highlighted ? "(highlighted)" : string.Empty);
      }
    }

    /// <summary>
    /// Owner-drawn list of filtered items. Suggested items are duplicated at the top, in the first
    /// suggestedSectionSize rows.
    /// </summary>
    private class AutoCompleteList : Control
    {
      #region Fields

      private readonly int itemHeight;                                                                            // height of single item
      private readonly List<AutoCompleteItem> items;                                                              // all items list with full item names

      private List<AutoCompleteItem> filteredItems;                                                               // items filtered by filter property
      private string filter;                                                                                      // items filter

      private readonly WelreVio.Controls.ScrollBar scrollbar;                                         // scroll bar for showing the list if it is longer than maximum allowed height

      private int selectedIndex;                                                                                  // keeps the currently active item
      private readonly ToolTip<ToolTipDocument> toolTip;                                                          // tool tip
      /// <summary>
      /// Number of leading rows in filteredItems that are suggested copies. Painting draws the star
      /// before them and the separator line after them.
      /// </summary>
      private int suggestedSectionSize;

      private int nonScrollableItemCount = 9;                                                                     // number of items visible without scrolling

      #endregion // Fields

      #region Events

      /// <summary>
      /// Releases an image for an auto-complete item.
      /// </summary>
      public event Func<AutoCompleteItem, Image> ImageRequested;

      /// <summary>
      /// Releases a hint for an auto-complete item.
      /// </summary>
      public event Func<AutoCompleteItem, ToolTipDocument> HintRequested;

      /// <summary>
      /// Releases a hint resources for an auto-complete item.
      /// </summary>
      public event Func<AutoCompleteItem, IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>>> HintResourcesRequested;

      //---------------------------------------------------------------

      /// <summary>
      /// Propagates the event of the scroll bar mouse down.
      /// </summary>
      public event MouseEventHandler ScrollBarMouseDown
      {
        add { scrollbar.MouseDown += value; }
        remove { scrollbar.MouseDown -= value; }
      }

      #endregion // Events

      #region Properties

      /// <summary>
      /// Gets the parent tool strip drop-down.
      /// </summary>
      public ToolStripDropDown ParentToolStrip { get; }

      /// <summary>
      /// Flag indicating whether user selected item manually (selection is not filter selection).
      /// This flag is expected to be <c>true</c> if item was selected with mouse, but also if filter only one suggestion.
      /// </summary>
      public bool ManualSelection { get; set; }

      /// <summary>
      /// Gets or sets the maximum allowed size of auto complete.
      /// </summary>
      /// <value>
      /// The maximum size.
      /// </value>
      public int NonScrollableItemCount
      {
        get => nonScrollableItemCount;
        set
        {
          nonScrollableItemCount = value;
          SetSize();
          RefreshScrollBar();
        }
      }

      /// <summary>
      /// Gets the filtered items.
      /// </summary>
      public IEnumerable<AutoCompleteItem> FilteredItems => filteredItems;

      /// <summary>
      /// Gets or sets all items list. To this set should be added a complete list of all items that will be available for completion. Filtering and actual auto-complete list will be managed automatically.
      /// </summary>
      public IEnumerable<AutoCompleteItem> Items
      {
        get => items;
        set
        {
          // Setting Items clears the filter and refilters immediately, so filteredItems always
          // matches the new set.
          items.Clear();
          items.AddRange(value);

          filter = string.Empty;
          OnFilterChanged();  // call non-virtual method.
        }
      }

      /// <summary>
      /// Gets or sets text filter for the list. Only items with substring of text filter will be available as filtered items.
      /// </summary>
      public string Filter
      {
        get => filter;
        set
        {
          // Assigning the same filter is a no-op, so selection and ManualSelection survive
          // repeated updates of the same text.
          if (value != filter)
          {
            filter = value;
            OnFilterChanged();  // call non-virtual method.
          }
        }
      }

      /// <summary>
      /// Gets the number of filtered items
      /// </summary>
      public int Count => filteredItems.Count;

      private int ScrollBarYPosition
      {
        // With the scrollbar disabled, the first visible row is always 0. Assignments are clamped
        // to the scrollbar range and ignored when it is disabled.
        get => scrollbar.Enabled ? scrollbar.Value : 0;
        set
        {
          if (scrollbar.Enabled)
          {
            if (value > scrollbar.Maximum)
            {
              scrollbar.Value = scrollbar.Maximum;
            }
            else if (value < scrollbar.Minimum)
            {
              scrollbar.Value = scrollbar.Minimum;
            }
            else
            {
              scrollbar.Value = value;
            }
          }
        }
      }

      /// <summary>
      /// Gets the selected auto complete item.
      /// </summary>
      public AutoCompleteItem SelectedItem
      {
        get
        {
          // An index outside the filtered range yields AutoCompleteItem.Empty instead of throwing.
          return filteredItems?.ElementAtOrDefault(SelectedIndex) ?? AutoCompleteItem.Empty;
        }
      }

      /// <summary>
      /// Gets or sets the index of selected item.
      /// </summary>
      public int SelectedIndex
      {
        get => selectedIndex;
        set
        {
          if (selectedIndex != value)
          {
            selectedIndex = value;
            OnSelectedIndexChanged();
          }
        }
      }

      /// <summary>
      /// Gets the maximum height of the <see cref="AutoCompleteList"/>.
      /// </summary>
      public int MaxHeight
      {
        get
        {
          // Height of a full page of rows; Open uses it to decide between dropping up or down.
          return nonScrollableItemCount * itemHeight;
        }
      }

      /// <summary>
      /// Gets the auto complete owner.
      /// </summary>
      public IAutoCompleteOwnerControl AutoCompleteOwner { get; }

      #endregion // Properties

      #region Constructors

      /// <summary>
      /// Creates new instance of <see cref="AutoCompleteList"/> for specified parent and client. By default, drop down has a size of half screen and searches whole screen, but this can be updated with public property and fields.
      /// </summary>
      /// <param name="parentToolStrip">The parent tool strip.</param>
      /// <param name="autoCompleteOwner">The auto complete owner control.</param>
      public AutoCompleteList(ToolStripDropDown parentToolStrip, IAutoCompleteOwnerControl autoCompleteOwner)
      {
        // The renderer and measurer both ask HintResourcesRequested for the current SelectedItem,
        // so hint images follow the selection.
        this.toolTip = new ToolTip<ToolTipDocument>((doc, args) => ToolTipRenderer.DrawDocument(args, doc, this.HintResourcesRequested?.Invoke(this.SelectedItem)), doc =>
        {
          using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
          {
            return ToolTipRenderer.Measure(graphics, doc, EditorFonts.ToolTip, HighDPIHelper.Rescale(400), true, this.HintResourcesRequested?.Invoke(this.SelectedItem)?.ToArray());
          }
        });

        // The list cannot take focus, so keyboard input stays with the owner editor and reaches
        // the list only through forwarded messages.
        this.SetStyle(ControlStyles.Selectable, false);
        this.DoubleBuffered = true;
        // preparing and attaching scrollbar
        this.scrollbar = new WelreVio.Controls.ScrollBar()
        {
          Vertical = true,
          Width = HighDPIHelper.Rescale(DropDownArrowWidth),
          Dock = DockStyle.Right,
          Visible = false,
          Enabled = false
        };
        this.scrollbar.ValueChanged += this.scrollbar_ValueChanged;
        this.scrollbar.MouseUp += this.scrollbar_MouseUp;
        this.Controls.Add(this.scrollbar); /* Add scrollbar */

        // setting up data variables
        this.items = new List<AutoCompleteItem>();
        this.filteredItems = new List<AutoCompleteItem>();

        // initial font
        this.Font = new Font(SystemFonts.DefaultFont, FontStyle.Regular);

        // initial size
        this.itemHeight = TextRenderer.MeasureText("Q", this.Font, Size.Empty, TextFormatFlags.NoPrefix).Height + 4; /* Calculate item height */

        this.AutoCompleteOwner = autoCompleteOwner;
        this.ParentToolStrip = parentToolStrip;
      }

      /// <summary>
      /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component" /> and optionally releases the managed resources.
      /// </summary>
      /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
      protected override void Dispose(bool disposing)
      {
        if (disposing)
        {
          this.toolTip?.Dispose();
          this.scrollbar?.Dispose();
        }
        base.Dispose(disposing);
      }

      #endregion // Constructors

      #region Methods

      /// <summary>
      /// Resets the selected index.
      /// </summary>
      public void ResetSelectedIndex()
      {
        SelectedIndex = 0;
        scrollbar.Value = 0;
      }

      /// <summary>
      /// Hide description tooltip.
      /// </summary>
      public void HideToolTip()
      {
        this.toolTip.Clear();
      }

      /// <summary>
      /// Updates the description tooltip.
      /// </summary>
      public void UpdateToolTip()
      {
        var hint = this.SelectedItem.IsEmpty ? null : this.HintRequested?.Invoke(this.SelectedItem);
        // A hint is shown only for a deliberate selection whose row is inside the visible window.
        if (this.ManualSelection && hint != null && this.SelectedIndex >= this.ScrollBarYPosition && this.SelectedIndex < this.ScrollBarYPosition + this.nonScrollableItemCount)
        {
          // Placed 2 pixels to the right of the list and aligned with the selected row.
          var position = new Point(this.Width + 2, (this.SelectedIndex - this.ScrollBarYPosition) * this.itemHeight + 2);

          using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
          {
            var size = ToolTipRenderer.Measure(graphics, hint, EditorFonts.ToolTip, 400, true, this.HintResourcesRequested?.Invoke(this.SelectedItem)?.ToArray());
            var rightMargin = Screen.GetWorkingArea(this.Parent).Right - size.Width - this.Parent.PointToScreen(position).X;

            // When the hint would pass the screen's right edge, it is moved down one row and left
            // by the overflow so it does not cover the selected row.
            if (rightMargin < 0)  // tooltip ends after right margin, shift position so it'be displayed correctly
            {
              position.Y += this.itemHeight;
              position.X += rightMargin;
            }
          }

          this.toolTip?.Publish(hint, position, this.Parent, TimeSpan.Zero);
        }
        else
        {
          this.toolTip?.Clear();
        }
      }

      private void OnSelectedIndexChanged()
      {
        UpdateToolTip();
        ScrollToSelection();
      }

      private void scrollbar_MouseUp(object sender, MouseEventArgs e)
      {
        (this.Parent as DropDown).AutoCompleteList.Select();
      }

      private void scrollbar_ValueChanged(object sender, EventArgs e)
      {
        Invalidate();
        this.scrollbar.Invalidate();

        UpdateToolTip();
      }

      /// <inheritdoc />
      protected override void OnMouseDown(MouseEventArgs e)
      {
        // The clicked row is the Y offset divided by row height plus the scroll offset. Clicks
        // below the last item give an index past the end, so SelectedItem becomes Empty.
        this.SelectedIndex = (e.Location.Y / itemHeight) + ScrollBarYPosition;
        this.ManualSelection = true;
        Invalidate();
        base.OnMouseDown(e);
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.Control.MouseWheel" /> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
      protected override void OnMouseWheel(MouseEventArgs e)
      {
        base.OnMouseWheel(e);
        // One row per wheel notch direction whatever the delta size; wheel up decreases the
        // offset.
        ScrollBarYPosition -= System.Math.Sign(e.Delta);
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.Control.KeyDown" /> event.
      /// </summary>
      /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs" /> that contains the event data.</param>
      protected override void OnKeyDown(KeyEventArgs e)
      {
        switch (e.KeyData)
        {
          case Keys.PageDown:
            // The first navigation key after automatic selection only turns ManualSelection on,
            // keeping the current item. Later presses move the selection.
            if (ManualSelection)
            {
              if (SelectedIndex < Count - 1)
              {
                SelectedIndex += nonScrollableItemCount;
              }

              if (SelectedIndex >= Count)
              {
                SelectedIndex = Count - 1;
              }
            }

            ManualSelection = true;
            e.Handled = true;
            Invalidate();
            break;
          case Keys.PageUp:
            if (ManualSelection)
            {
              if (SelectedIndex > 0)
              {
                SelectedIndex -= nonScrollableItemCount;
              }

              if (SelectedIndex < 0)
              {
                SelectedIndex = 0;
              }
            }

            ManualSelection = true;
            e.Handled = true;
            Invalidate();
            break;
          case Keys.Down:
            if (ManualSelection && SelectedIndex < Count - 1)
            {
              SelectedIndex++;
            }

            ManualSelection = true;
            e.Handled = true;
            break;
          case Keys.Up:
            if (ManualSelection && SelectedIndex > 0)
            {
              SelectedIndex--;
            }

            ManualSelection = true;
            e.Handled = true;
            break;
          default:
            ManualSelection = false;
            break;
        }

        // Keeps the selected row within the visible page, then refreshes the tooltip and scroll
        // position.
        if (ManualSelection)
        {
          if (SelectedIndex >= ScrollBarYPosition + nonScrollableItemCount)
          {
            ScrollBarYPosition = SelectedIndex - nonScrollableItemCount + 1;
          }
          else if (SelectedIndex < ScrollBarYPosition)
          {
            ScrollBarYPosition = SelectedIndex;
          }

          OnSelectedIndexChanged();
          Invalidate();
        }

        base.OnKeyDown(e);
      }

      private IEnumerable<ItemNameSection> GetNameSections(string name)
      {
        // With no filter or no match, the whole name is one plain section. An exact match is one
        // highlighted section.
        if (string.IsNullOrEmpty(this.Filter) || !name.Contains(this.Filter, StringComparison.OrdinalIgnoreCase))
        {
          yield return new ItemNameSection(false, name);
        }
        else if (string.Equals(this.Filter, name, StringComparison.OrdinalIgnoreCase))
        {
          yield return new ItemNameSection(true, name);
        }
        else
        {
          // Otherwise the name is split into alternating plain and highlighted runs for each
          // case-insensitive occurrence. With filter "ab", "xabyab" becomes x, [ab], y, [ab].
          int offset = 0;
          while (offset < name.Length)
          {
            int matchIndex = name.IndexOf(this.Filter, offset, StringComparison.OrdinalIgnoreCase);

            if (matchIndex == -1)
            {
              yield return new ItemNameSection(false, name.Substring(offset, name.Length - offset));

              offset = name.Length;
            }
            else
            {
              if (offset < matchIndex)
              {
                yield return new ItemNameSection(false, name.Substring(offset, matchIndex - offset));
              }

              yield return new ItemNameSection(true, name.Substring(matchIndex, this.Filter.Length));

              offset = matchIndex + this.Filter.Length;
            }
          }
        }
      }

      private Image GetImage(AutoCompleteItem item)
      {
        return ImageRequested?.Invoke(item);
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.
      /// </summary>
      /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
      /// <remarks>
      /// If user selected item manually the highlight will be also color border and highlight, otherwise it will be only colored border.
      /// Match text will be colored darker than other name sections using <see cref="ItemNameSection"/>s.
      /// If item also has image, it will be displayed on the left-hand side.
      /// </remarks>
      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
        // Draws only the visible page: rows from the scroll offset up to one page or the end of
        // the list.
        for (int index = this.ScrollBarYPosition; index < System.Math.Min(this.ScrollBarYPosition + nonScrollableItemCount, this.Count); index++)
        {
          // item rectangle - check if item is currenly hilighed, and if should be marked as selected
          Rectangle itemRectangle = new Rectangle(0, (index - this.ScrollBarYPosition) * this.itemHeight, this.Width, this.itemHeight);  // set rectangle for it
          if (this.SelectedIndex == index)
          {
            // A manual selection is filled; an automatic one gets only an outline, pulled in one
            // pixel so the right edge stays visible.
            if (this.ManualSelection)
            {
              e.Graphics.FillRectangle(Brushes.Wheat, itemRectangle);
            }
            else
            {
              itemRectangle.Width--;
              e.Graphics.DrawRectangle(Pens.Wheat, itemRectangle);
            }
          }

          // text and image rectangles
          Rectangle textRectangle = itemRectangle;
          // Text starts after a 16-pixel icon slot plus margin, scaled for DPI, and is narrowed by
          // the scrollbar when it is shown.
          textRectangle.Width -= HighDPIHelper.Rescale(16 + ImageRightMargin);
          textRectangle.X += HighDPIHelper.Rescale(16 + ImageRightMargin);
          if (scrollbar.Enabled)
          {
            textRectangle.Width -= scrollbar.Width;
          }

          Rectangle imageRectangle = new Rectangle(itemRectangle.Location, HighDPIHelper.Rescale(new Size(16, 16)));

          // draw text of item using item name sections: draw name parts or text without background first, and then draw highlight then if item match current text filter. Color text differently if it is matched text
          var currentTextRectangle = textRectangle;
          /* Item popup that is suggested */
          if (index < this.suggestedSectionSize)
          {
            Rectangle starRectangle = currentTextRectangle;
            starRectangle.Width = starRectangle.Height;

            TextRenderer.DrawText(e.Graphics, "★", Font, currentTextRectangle, Color.Black, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

            currentTextRectangle.X += starRectangle.Width;
            currentTextRectangle.Width -= starRectangle.Width;
          }

          foreach (var nameSection in this.GetNameSections(this.filteredItems[index].Name))
          {
            currentTextRectangle.Width = TextRenderer.MeasureText(e.Graphics, nameSection.Text, Font, Size.Empty, TextFormatFlags.NoPadding).Width;

            if (nameSection.Highlighted)
            {
              using (SolidBrush sb = new SolidBrush(Color.FromArgb(128, Color.Yellow)))
              {
                e.Graphics.FillRectangle(sb, currentTextRectangle);
              }
            }

            TextRenderer.DrawText(e.Graphics, nameSection.Text, Font, currentTextRectangle, Color.Black, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            currentTextRectangle.X += currentTextRectangle.Width;
          }

          Image image = GetImage(this.filteredItems[index]);
          if (image != null)
          {
            var oldInterpolationMode = e.Graphics.InterpolationMode;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            e.Graphics.DrawImage(image, imageRectangle);
            e.Graphics.InterpolationMode = oldInterpolationMode;
          }

          // A line above the first row after the suggested block separates suggestions from
          // ordinary matches.
          if (index == this.suggestedSectionSize && this.suggestedSectionSize > 0)
          {
            e.Graphics.DrawLine(Pens.Black, itemRectangle.Left, itemRectangle.Top, itemRectangle.Right, itemRectangle.Top);
          }
        }
      }

      private bool IsItemMatched(AutoCompleteItem item)
      {
        // An empty filter matches nothing here; OnFilterChanged handles that case separately by
        // keeping all items.
        if (string.IsNullOrEmpty(filter))
        {
          return false;
        }
        else if (item.Name.Contains(Filter, StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }

        return false;
      }

      private void OnFilterChanged()
      {
        // Each filter change starts in automatic selection mode.
        ManualSelection = false;

        // Items
        if (items.Any())
        {
          List<AutoCompleteItem> newfilteredItems;
          var resetSelectedIndex = false;
          // 1. Filter items
          if (string.IsNullOrEmpty(this.filter))
          {
            newfilteredItems = new List<AutoCompleteItem>(this.items);
          }
          else if (this.items.Where(IsItemMatched).Any())
          {
            newfilteredItems = new List<AutoCompleteItem>(this.items.Where(IsItemMatched).OrderBy(item => item.Name));
            resetSelectedIndex = true;
          }
          else
          {
            // When nothing matches the new filter, the previous filtered list is kept so the user
            // still sees the last results.
            newfilteredItems = this.filteredItems;
          }

          // 2. Sorting: prefer to sorting once
          if (newfilteredItems != this.filteredItems)
          {
            // Suggested items are inserted as copies in front. The difference in count is the size
            // of the suggested section; 3 suggested items among 10 matches give 13 rows with
            // suggestedSectionSize = 3.
            var suggestedSectionSize = newfilteredItems.Count;
            newfilteredItems.InsertRange(0, newfilteredItems.Where(item => item.IsSuggested(filter)).OrderBy(item => item.Text));
            this.suggestedSectionSize = newfilteredItems.Count - suggestedSectionSize;
            this.filteredItems = newfilteredItems;
          }

          // 3. Select Index: Select most relevant item.
          if (this.filteredItems.Any())
          {
            var selIndex = this.filteredItems[0];
            var selectedScore = this.GetItemScore(selIndex);
            // Chooses the item whose text contains the filter earliest (lowest score). Items that
            // do not contain it score 1000.
            if (selectedScore > 0 && this.filter != null)
            {
              foreach (var item in this.filteredItems)
              {
                var score = item.Name.IndexOf(this.filter, StringComparison.OrdinalIgnoreCase) >= 0
                              ? this.GetItemScore(item)
                              : 1000;
                if (score < selectedScore)
                {
                  selIndex = item;
                  selectedScore = score;
                }
              }
            }

            if (resetSelectedIndex)
            {
              // IndexOf returns the first occurrence, so a suggested item is selected in the top
              // block rather than in its duplicate below.
              var newindex = this.filteredItems.IndexOf(selIndex);
              this.SelectedIndex = newindex;
              this.ManualSelection = true;
            }
            else if (this.SelectedIndex >= this.filteredItems.Count)
            {
              // if selected index is beyond the item count, should be validated again
              this.SelectedIndex = this.filteredItems.Count - 1;
            }
          }
        }
        else
        {
          filteredItems.Clear();
        }

        SetSize();
        RefreshScrollBar();
        ScrollToMatch();
        UpdateToolTip();
        Invalidate();
      }



      private int GetItemScore(AutoCompleteItem item)
      {
        if (item.IsEmpty || string.IsNullOrEmpty(this.filter))
        {
          return 1000;
        }

        // Scores the position of the filter in Text with trailing '.' and ':' removed, or in Name
        // when Text is null. Position 0 scores 1, and no match scores 1000.
        var pos = (item.Text?.TrimEnd('.', ':') ?? item.Name).IndexOf(this.filter, StringComparison.OrdinalIgnoreCase);
        var coef = 1;

        if (pos < 0)
        {
          return 1000;
        }

        return (pos + 1) * coef;
      }

      /// <summary>
      /// Scrolls to the current selection.
      /// </summary>
      private void ScrollToSelection()
      {
        if (this.scrollbar.Enabled)
        {
          if (this.SelectedIndex < this.scrollbar.Value)
          {
            this.scrollbar.Value = this.SelectedIndex;
          }
          else if (this.SelectedIndex > this.scrollbar.Value + this.nonScrollableItemCount)
          {
            this.scrollbar.Value = System.Math.Min(this.SelectedIndex, this.scrollbar.Maximum);
          }
        }
      }

      private void ScrollToMatch()
      {
        if (this.scrollbar.Enabled)
        {
          // Centers the selection on the page; with 9 rows and selection 20, the target offset is
          // 16.
          var index = this.SelectedIndex - (this.nonScrollableItemCount / 2);
          if (index < this.scrollbar.Value)
          {
            this.scrollbar.Value = index;
          }
          else if (index > this.scrollbar.Value + this.nonScrollableItemCount)
          {
            this.scrollbar.Value = System.Math.Min(index, this.scrollbar.Maximum);
          }
        }
      }

      private void RefreshScrollBar()
      {
        // The scrollbar appears only when there are more items than one page. Its value is clamped
        // so the last page stays full.
        scrollbar.Enabled = scrollbar.Visible = filteredItems.Count > this.nonScrollableItemCount;
        if (scrollbar.Enabled)
        {
          scrollbar.LargeChange = nonScrollableItemCount;
          scrollbar.Maximum = filteredItems.Count;
          scrollbar.Minimum = 0;

          if (scrollbar.Value > scrollbar.Maximum - nonScrollableItemCount)
          {
            scrollbar.Value = scrollbar.Maximum - nonScrollableItemCount;
          }
        }
      }

      private int GetPreferredWidth()
      {
        var width = HighDPIHelper.Rescale(AutoCompleteMinWidth);

        if (filteredItems.Any())
        {
          // Width follows the longest name by character count, not measured pixels, plus the icon
          // slot and scrollbar. It never falls below the scaled minimum.
          var maxItemName = filteredItems.OrderBy(item => item.Name.Length).LastOrDefault();

          if (maxItemName.IsEmpty)
          {
            return width;
          }

          var maxItemNameWidth = HighDPIHelper.Rescale(16 + ImageRightMargin) + scrollbar.Width + TextRenderer.MeasureText(maxItemName.Name, Font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width;

          if (width < maxItemNameWidth)
          {
            width = maxItemNameWidth;
          }
        }

        return width;
      }

      /// <summary>
      /// Gets the preferred height to show all items currently displayed.
      /// </summary>
      /// <returns>Preferred height of list.</returns>
      public int GetPreferredHeight()
      {
        return (System.Math.Min(filteredItems.Count, nonScrollableItemCount) * itemHeight);
      }

      private void SetSize()
      {
        this.Size = GetPreferredSize(new Size(int.MaxValue, int.MaxValue));
      }

      /// <inheritdoc/>
      public override Size GetPreferredSize(Size proposedSize)
      {
        // A proposed dimension of 0 means no limit.
        return new Size(
          System.Math.Min(GetPreferredWidth(), proposedSize.Width != 0 ? proposedSize.Width : int.MaxValue),
          System.Math.Min(GetPreferredHeight(), proposedSize.Height != 0 ? proposedSize.Height : int.MaxValue));
      }

      #endregion
    }

    #endregion // Types

    #region Constants

    /// <summary>
    /// The autocomplete minimum width.
    /// </summary>
    private const int AutoCompleteMinWidth = 150;

    /// <summary>
    /// The image right margin.
    /// </summary>
    private const int ImageRightMargin = 4;

    /// <summary>
    /// The drop down arrow width.
    /// </summary>
    private const int DropDownArrowWidth = 8;

    #endregion

    #region Dll imports

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    protected static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr WParam, IntPtr LParam);
    #endregion

    #region Fields

    private bool disposed;                                          // dispose status
    private DropDown dropDown;                                      // drop down control

    #endregion // Fields

    #region Events

    /// <summary>
    /// Occurs when autocomplete probes new position.
    /// </summary>
    public event EventHandler<AutoCompleteProbeEventArgs> AutoCompleteProbed;

    /// <summary>
    /// Provides necessary items on demand.
    /// </summary>
    public event EventHandler<AutoCompleteItemsRequestEventArgs> ItemsRequested;

    /// <summary>
    /// Provides description(s) for auto-complete item.
    /// </summary>
    public event Func<AutoCompleteItem, ToolTipDocument> HintRequested
    {
      add { dropDown.HintRequested += value; }
      remove { dropDown.HintRequested -= value; }
    }

    /// <summary>
    /// Provides an image for auto-complete item.
    /// </summary>
    public event Func<AutoCompleteItem, Image> ImageRequested
    {
      add { dropDown.ImageRequested += value; }
      remove { dropDown.ImageRequested -= value; }
    }

    /// <summary>
    /// Occurs when an auto-complete item is going to be accepted.
    /// </summary>
    public event EventHandler<AutoCompleteAcceptingEventArgs> Accepting
    {
      add { dropDown.Accepting += value; }
      remove { dropDown.Accepting -= value; }
    }

    /// <summary>
    /// Provides resource(s) for a description ToolTip.
    /// </summary>
    public event Func<AutoCompleteItem, IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>>> HintResourcesRequested
    {
      add { dropDown.AutoCompleteList.HintResourcesRequested += value; }
      remove { dropDown.AutoCompleteList.HintResourcesRequested -= value; }
    }

    /// <summary>
    /// Occurs when the <see cref="AutoComplete"/> has been closed.
    /// </summary>
    public event EventHandler<ToolStripDropDownClosedEventArgs> Closed;

    #endregion // Events

    #region Properties

    /// <summary>
    /// Indicates that an item is selected in the drop down list and nothing refuses its insertion.
    /// The value can be ignored, but is a good hint to provide that an item can be inserted.
    /// </summary>
    public bool IsSelectionComplete => !SelectedItem.IsEmpty && dropDown.AutoCompleteList.ManualSelection;

    /// <summary>
    /// Gets an auto-complete items list.
    /// </summary>
    public IEnumerable<AutoCompleteItem> Items => dropDown.AutoCompleteList.Items;

    /// <summary>
    /// Gets or sets a currently highlighted item.
    /// </summary>
    public AutoCompleteItem SelectedItem
    {
      get => dropDown.AutoCompleteList.SelectedItem;
      set
      {
        // Looks the item up by text, ignoring case, directly in the filtered list, where the
        // suggested copies come first, so the index matches the displayed rows.
        var selectedItemIndex = this.dropDown.AutoCompleteList.FilteredItems.ToList().FindIndex(item => string.Equals(item.Text, value.Text, StringComparison.OrdinalIgnoreCase));
        if (selectedItemIndex >= 0)
        {
          this.dropDown.AutoCompleteList.SelectedIndex = System.Math.Max(0, selectedItemIndex);
          this.dropDown.AutoCompleteList.ManualSelection = true;
        }
        else
        {
          this.dropDown.AutoCompleteList.ManualSelection = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether mouse left button click should accept autocompletion.
    /// </summary>
    public bool AcceptOnClick
    {
      get => dropDown.AcceptOnClick;
      set => dropDown.AcceptOnClick = value;
    }

    public bool IsOpened => dropDown.IsOpened;

    public IAutoCompleteOwnerControl Owner { get; }

    #endregion // Properties

    #region Constructors

    /// <summary>
    /// Provides support for autocompletion of a defined dictionary of items to <see cref="TextBox"/>.
    /// </summary>
    public AutoComplete(IAutoCompleteOwnerControl owner)
    {
      this.Owner = owner;
      this.dropDown = new DropDown(owner);
      this.dropDown.Closed += DropDown_Closed;
      this.dropDown.ReopenRequested += DropDown_ReopenRequested;
      owner.CharAdded += Owner_CharAdded;
      owner.MouseDown += Owner_MouseDown;
    }

    private void Owner_MouseDown(object sender, MouseEventArgs e)
    {
      this.Close();
    }

    private void DropDown_ReopenRequested(object sender, EventArgs e)
    {
      Open(dropDown.Owner.CursorPosition);
    }

    private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      Closed?.Invoke(sender, e);
    }

    #endregion // Constructors

    #region Methods

    private void Owner_CharAdded(int position)
    {
      // Probes only with a single cursor; multi-cursor editing never opens the list.
      if (AutoCompleteProbed != null && dropDown.Owner.CursorPositions.Count() == 1)  // if modifier keys pressed, we should not display the autocomplete window
      {
        var args = new AutoCompleteProbeEventArgs(dropDown.Owner.Text, position);
        AutoCompleteProbed(this, args);

        // The deactivator check runs before the activator, so one probe can close and reopen the
        // list at a new start index.
        if (IsOpened && (args.Type & AutoCompleteActivatorType.Deactivator) == AutoCompleteActivatorType.Deactivator)
        {
          Close();
        }

        if (!IsOpened && (args.Type & AutoCompleteActivatorType.Activator) == AutoCompleteActivatorType.Activator)
        {
          Open(args.StartIndex);
        }
      }
    }

    /// <summary>
    /// Opens the drop down of autocompletion based on the current cursor position with applied filter.
    /// </summary>
    /// <param name="openIndex">Beginning of the item that should be filtered.</param>
    public void Open(int openIndex)
    {
      Open(openIndex, true);
    }

    /// <summary>
    /// Opens the drop down of autocompletion based on the current cursor position with not been applied filter.
    /// </summary>
    /// <param name="openIndex">Beginning of the item that should be filtered.</param>
    /// <param name="applyFilter">If set to <c>true</c> filter will be applied.</param>
    public void Open(int openIndex, bool applyFilter)
    {
      if (ItemsRequested != null)
      {
        // Items are requested for the character just before the cursor. Nothing opens unless a
        // handler returns at least one item.
        var e = new AutoCompleteItemsRequestEventArgs(dropDown.Owner.Text, dropDown.Owner.CursorPosition - 1);
        ItemsRequested(this, e);

        if (e.Items != null && e.Items.Any())
        {
          dropDown.Open(e.Items, openIndex, applyFilter);
        }
      }
    }

    /// <summary>
    /// Closes the drop down.
    /// </summary>
    public void Close()
    {
      dropDown?.Close();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and, optionally, managed resources
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> to release both managed and unmanaged resources; 
    /// <see langword="false"/> to release only unmanaged resources.
    /// </param>
    private void Dispose(bool disposing)
    {
      // Managed cleanup runs once and only on explicit disposal. The finalizer only marks the
      // instance disposed, since the drop-down is a managed object.
      if (disposing && !disposed)
      {
        Owner.CharAdded -= Owner_CharAdded;
        Owner.MouseDown -= Owner_MouseDown;
        if (dropDown != null && !dropDown.Disposing)
        {
          dropDown.Close();
          dropDown.Dispose();
          dropDown = null;
        }
      }
      disposed = true;
    }

    ~AutoComplete()
    {
      Dispose(false);
    }

    #endregion // Methods

    #region Enums

    /// <summary>
    /// Defines position of the autocomplete list.
    /// </summary>
    public enum DropDownPosition
    {
      /// <summary>
      /// Displays autocomplete list below the cursor.
      /// </summary>
      Below = 0,
      /// <summary>
      /// Displays autocomplete list above the cursor.
      /// </summary>
      Above = 1
    }

    #endregion // Enums
  }
}
