/*
 * Defines the grid column types and tool-tip event argument types for a results grid.
 * ElementsGridColumn lays out each cell as a left-to-right run of cell elements, where docked
 * elements share the width left over, and routes painting, cursor, tool-tip and click handling
 * through that one layout. CategoryColumn builds on it with a cached expander-plus-label pair per
 * row description. GridAcceptanceColumn and GridCheckBoxColumn fetch their values through the data
 * column's request events and draw a centred ellipse or checkbox. GridColumnsLayout writes column
 * name, visibility and width to XML and rescales widths by the ratio of current to saved relative
 * DPI when loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using ScintillaNET;
using ZENLEVIO.Common;

namespace TallaRo.Controls
{
    /// <summary>
    /// Arguments of a request for the tool tip support of a grid cell.
    /// </summary>
    public class GridCellTipSupportRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Clicked cell.
        /// </summary>
        public GridCell Cell { get; }
        /// <summary>
        /// Mouse location.
        /// </summary>
        public Point Location { get; }

        /// <summary>
        /// Returns hint (text) support method.
        /// </summary>
        public GridCellTipSupport Support { get; set; }

        /// <summary>
        /// Only code in this assembly creates these arguments; Support starts unset for handlers to
        /// fill in.
        /// </summary>
        internal GridCellTipSupportRequestedEventArgs(GridCell cell, Point location)
        {
            Cell = cell;
            Location = location;
        }
    }

    /// <summary>
    /// Defines arguments for tool tip popup events where you can change the size of the tool tip.
    /// </summary>
    public class GridCellTipPopupEventArgs : EventArgs
    {
        /// <summary>
        /// Cell under tooltip
        /// </summary>
        public GridCell Cell { get; }

        /// <summary>
        /// Determines the desired size for a tool tip when its text has been changed.
        /// </summary>
        public Size ToolTipSize { get; set; }

        /// <summary>
        /// Created inside the assembly; handlers set ToolTipSize to resize the popup.
        /// </summary>
        internal GridCellTipPopupEventArgs(GridCell cell)
        {
            Cell = cell;
        }
    }

    /// <summary>
    /// Defines arguments for a tool tip draw event.
    /// </summary>
    public class GridCellTipDrawEventArgs : EventArgs
    {
        /// <summary>
        /// Cell under tooltip
        /// </summary>
        public GridCell Cell { get; }

        /// <summary>
        /// Determines how a Custom ToolTip is drawn and contains information related to a DrawToolTip event.
        /// </summary>
        public DrawToolTipEventArgs DrawToolTipEventArgs { get; }

        /// <summary>
        /// Wraps the WinForms draw arguments together with the cell being drawn.
        /// </summary>
        internal GridCellTipDrawEventArgs(GridCell cell, DrawToolTipEventArgs drawToolTipEventArgs)
        {
            Cell = cell;
            DrawToolTipEventArgs = drawToolTipEventArgs;
        }
    }

    /// <summary>
    /// Defines arguments for tool tip events.
    /// </summary>
    public class GridCellTipTextEventArgs : EventArgs
    {
        /// <summary>
        /// Cell under tooltip
        /// </summary>
        public GridCell Cell { get; }

        /// <summary>
        /// Text displayed in the tool tip.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// ToolTipText starts null until a handler assigns it.
        /// </summary>
        internal GridCellTipTextEventArgs(GridCell cell)
        {
            Cell = cell;
        }
    }

    /// <summary>
    /// <see cref="ElementsGridColumn"/> rendering the expander of a row and its caption.
    /// </summary>
    public class CategoryColumn : ElementsGridColumn
    {
        /// <summary>
        /// Maps a row description to its expander and label, so the same element instances, with
        /// their measured sizes and state, are reused across paints until InvalidateCache clears
        /// them.
        /// </summary>
        private readonly Dictionary<RowEntry, CellElement[]> elementCache = new Dictionary<RowEntry, CellElement[]>();

        /// <summary>
        /// Returns cell elements of specified row.
        /// </summary>
        protected internal override IEnumerable<CellElement> GetCellElements(IGridRow row)
        {
            // Finds the entry by scanning keys with Equals. With no match, the default pair has a
            // null Value, which triggers the build below.
            CellElement[] elements = elementCache.FirstOrDefault(cacheItem => cacheItem.Key.Equals(row.RowDescription)).Value;
            
            if (elements == null)
            {
                // The expander comes first, so it sits at the left edge after the level indent.
                // The label copies row.Name only when built, so a later rename shows only after
                // InvalidateCache.
                elements = new CellElement[]
                {
                    new ExpanderElement(),
                    new LabelElement(row.Name)
                };

                // The indexer replaces any existing entry for the same key.
                elementCache[row.RowDescription] = elements;
            }

            foreach (CellElement element in elements)
            {
                // Expander state is refreshed from the row on every enumeration, because the
                // cached instance would otherwise keep old values; a row that is not expandable
                // gets a hidden, collapsed expander.
                if (element is ExpanderElement)
                {
                    ((ExpanderElement)element).Visible = (row as IExpandableGridRow)?.CanExpand ?? false;
                    ((ExpanderElement)element).Expanded = (row as IExpandableGridRow)?.Expanded ?? false;
                }
                yield return element;
            }
        }
        
        public void InvalidateCache()
        {
            // Forces elements to be rebuilt on the next request, for example after row names
            // change.
            elementCache.Clear();
        }

        /// <summary>
        /// Always <c>true</c>.
        /// </summary>
        protected override bool IsRowSupported(IGridRow row)
        {
            return true;
        }

        /// <summary>
        /// Indents cells by 15*row.Level dpi.
        /// </summary>
        public override Padding GetRowPadding(IGridRow row)
        {
            // Indent grows with depth: a row at Level 2 gets a left padding of twice Rescale(15),
            // and a top-level row gets none.
            return new Padding(row.Level * HighDPIHelper.Rescale(15), 0, 0, 0);
        }

        public void PaintExpansionBox(PaintEventArgs e, IGridRow row)
        {
            // Passes a predicate so only the expander is drawn; because the predicate is not null,
            // PaintElements skips the RowPaint handler. The transform applies the scroll offset
            // and moves content below the header row.
            PaintElements(e, row, new Rectangle(Position, row.Bounds.Y, Width, row.Bounds.Height), row.ParentGrid.Font, Color.Black,
                                                       new Point(row.ParentGrid.AutoScrollPosition.X, row.ParentGrid.HeadersRow.Bounds.Height + row.ParentGrid.AutoScrollPosition.Y),
                                                       element => element is ExpanderElement);
        }

        protected override bool Invoke(IGridRow row, CellElement element, Rectangle elementRect)
        {
            // A hidden expander belongs to a row that cannot expand, so a click on it falls
            // through to base handling.
            if (element is ExpanderElement && (element as ExpanderElement).Visible)
            {
                var expandableRow = row as IExpandableGridRow;

                if (expandableRow != null)
                {
                    if (expandableRow.Expanded)
                        expandableRow.Collapse();
                    else
                        expandableRow.Expand();
                    return true;
                }
            }
            // The base handles ControlCellElement activation and returns false for any other
            // element.
            return base.Invoke(row, element, elementRect);
        }
    }

    /// <summary>
    /// Represents column layout as XML to be used in <see cref="GridColumnsLayout"/>
    /// </summary>
    [XmlRoot("Column")]
    public class GridColumnLayout
    {
        /// <summary>
        /// Name of column.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Is column visible.
        /// </summary>
        [XmlAttribute("Visible")]
        public bool Visible { get; set; }

        /// <summary>
        /// Width of column.
        /// </summary>
        [XmlAttribute("Width")]
        public int Width { get; set; }
    }

    /// <summary>
    /// Represents a C# object that stands for an XML schema that could be used to memorize grid columns.
    /// </summary>
    [XmlRoot("ResultsControl")]
    public class GridColumnsLayout
    {
        /// <summary>
        /// Column definitions.
        /// </summary>
        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public List<GridColumnLayout> Columns { get; set; }

        /// <summary>
        /// Relative DPI recorded when layout was saved.
        /// </summary>
        public float RelativeDPI { get; set; }

        /// <summary>
        /// Saves column state as XML.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            // Stamps the current relative DPI so FromXml can rescale widths saved at a different
            // DPI.
            RelativeDPI = HighDPIHelper.RelativeDPI;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(GridColumnsLayout), new XmlAttributeOverrides());
            StringBuilder stringBuilder = new StringBuilder();

            using (StringWriter stringWriter = new StringWriter(stringBuilder))
            {
                xmlSerializer.Serialize(stringWriter, this);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Loads column state from XML
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static GridColumnsLayout FromXml(string xml)
        {
            // Null or empty input returns a fresh layout whose Columns list is null.
            if (string.IsNullOrEmpty(xml))
                return new GridColumnsLayout();

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(GridColumnsLayout), new XmlAttributeOverrides());
            GridColumnsLayout gridColumnsLayout;

            using (StringReader stringReader = new StringReader(xml))
            {
                gridColumnsLayout = xmlSerializer.Deserialize(stringReader) as GridColumnsLayout;
            }

            // A ratio of 1 is used when the XML carried no RelativeDPI, which deserializes as 0;
            // this also avoids dividing by zero.
            float relativeDPI = 1;

            // Example: saved at 1.0 and loaded at 1.5 gives a ratio of 1.5, so a width of 80
            // becomes 120.
            if (gridColumnsLayout.RelativeDPI != 0)
                relativeDPI = HighDPIHelper.RelativeDPI / gridColumnsLayout.RelativeDPI;

            foreach (GridColumnLayout layout in gridColumnsLayout.Columns)
            {
                // The cast truncates: 81 × 1.25 = 101.25 is stored as 101.
                layout.Width = (int)(layout.Width * relativeDPI);
            }

            return gridColumnsLayout;
        }
    }

    /// <summary>
    /// Base class for columns containing of cell elements.
    /// </summary>
    public abstract class ElementsGridColumn : GridColumnBase, IActionGridColumn
    {
        /// <summary>
        /// Starts enabled; the Enabled setter pushes changes into the control elements of active
        /// rows.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Determines if a specified row is supported by this column.
        /// </summary>
        /// <param name="row">Row to check.</param>
        /// <returns>True if row is supported.</returns>
        protected abstract bool IsRowSupported(IGridRow row);

        /// <summary>
        /// Gets cell elements of specified row.
        /// </summary>
        /// <param name="row">Row for which elements should be provided.</param>
        /// <returns>Cell elements.</returns>
        protected internal abstract IEnumerable<CellElement> GetCellElements(IGridRow row);

        protected virtual void OnEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual Padding GetRowPadding(IGridRow row)
        {
            return Padding.Empty;
        }

        internal Rectangle GetElementAlignment(IGridRow row, CellElement element)
        {
            // Recomputes the whole row layout and picks this element's rectangle by reference;
            // returns Rectangle.Empty when the element is not in the row.
            return GetCellElementAlignments(row).Where(ea => ea.Element == element).Select(ea => ea.Alignment).FirstOrDefault();
        }

        /// <summary>
        /// Pairs an element with its rectangle in row layout coordinates, before any scroll or
        /// header transform is applied.
        /// </summary>
        protected struct AlignedElement
        {
            public CellElement Element { get; }
            public Rectangle Alignment { get; set; }

            public AlignedElement(CellElement element, Rectangle alignment)
            {
                this.Element = element;
                this.Alignment = alignment;
            }

            public override string ToString() => $"{Element} @ {Alignment}";
        }

        /// <summary>
        /// Lazy iterator: elements are placed left to right, starting at the column Position plus
        /// the column's and the grid's row padding. Non-docked elements keep their measured width,
        /// and docked ones share whatever remains. Nothing is cached, so every enumeration repeats
        /// the layout.
        /// </summary>
        protected IEnumerable<AlignedElement> GetCellElementAlignments(IGridRow row)
        {
            Padding rowPadding = this.GetRowPadding(row);

            Point elementLocation = new Point(Position + rowPadding.Left + ParentGrid.RowPadding.Left, row.Bounds.Top + rowPadding.Top + ParentGrid.RowPadding.Top);
            // Every element gets the same height: the row height less the grid's vertical padding.
            Rectangle elementRect = new Rectangle(elementLocation, new Size(0, ParentGrid.RowHeight - ParentGrid.RowPadding.Vertical));

            // PERF: Caching element measurements will not be performant (elements can change their size dynamically). Thus cell elements will be cached but also calculated each time when needed
            List<CellElement> elements = this.GetCellElements(row).ToList();
            
            // Example: two non-docked elements 40 wide with 4-pixel horizontal margins, plus 10 of
            // padding, give 10 + 88 = 98 allocated.
            int allocatedWidth = rowPadding.Horizontal + ParentGrid.RowPadding.Horizontal +
                elements.Where(e => !e.Docked).Select(e => e.Margin.Horizontal + e.Size.Width).DefaultIfEmpty().Sum();

            // Continuing the example, a 200-wide column leaves 102 for docked elements; the result
            // goes negative when non-docked content overflows.
            int dockedRemainingWidth = this.Width - allocatedWidth;

            foreach (CellElement element in elements)
            {
                if (element.Docked)
                {
                    // A docked element takes what remains but never less than its current width.
                    // With 102 remaining and two docked elements 30 wide, the first takes 102 and
                    // the second keeps 30.
                    elementRect.Width = Math.Max(dockedRemainingWidth, element.Size.Width);
                    // Writes the stretched width back into the element, so it stays that wide
                    // until UpdateElementWidths measures it again.
                    element.Size = new Size(elementRect.Width, element.Size.Height);
                    dockedRemainingWidth -= elementRect.Width;
                }
                else
                {
                    elementRect.Width = element.Size.Width;
                }

                // Margins sit outside the rectangle: the left margin is added before yielding, and
                // the width plus right margin after.
                elementRect.X += element.Margin.Left;

                yield return new AlignedElement(element, elementRect);

                elementRect.X += elementRect.Width + element.Margin.Right;
            }
        }

        /// <summary>
        /// A null predicate paints every element and first offers the cell to the RowPaint handler;
        /// a non-null predicate filters elements and skips the handler.
        /// </summary>
        protected void PaintElements(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform, Func<CellElement, bool> elementPredicate)
        {
            if (IsRowSupported(row))
            {
                // Shrinks the rectangle top and bottom by half the vertical padding. Only the
                // rectangle given to the RowPaint handler is affected, because elements use their
                // own layout rectangles.
                cellRect.Inflate(0, -ParentGrid.RowPadding.Vertical / 2);

                if (elementPredicate == null && OnCellPaint(e, row, cellRect))
                    return;

                foreach (AlignedElement alignedElement in this.GetCellElementAlignments(row))
                {
                    CellElement element = alignedElement.Element;
                    Rectangle elementRect = alignedElement.Alignment;
                    // Moves the layout rectangle by the caller's scroll and header offset into
                    // paint coordinates.
                    elementRect.Offset(transform);

                    if ((elementPredicate?.Invoke(element) ?? true))
                    {
                        element.Paint(e, font, color, elementRect);
                    }
                }
            }
        }

        public override void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform)
        {
            this.PaintElements(e, row, cellRect, font, color, transform, null);
        }

        /// <summary>
        /// Measures each element again with the grid font, which also undoes any width a docked
        /// element was stretched to.
        /// </summary>
        private void UpdateElementWidths(Graphics graphics, IGridRow row)
        {
            foreach (CellElement element in this.GetCellElements(row))
            {
                element.Size = element.GetSize(graphics, ParentGrid.Font);
            }
        }

        public override int GetContentWidth(IGridRow row)
        {
            // The header row is measured from the column caption by the base class.
            if (row is HeaderGridRow)
                return base.GetContentWidth(row);

            using (Graphics graphics = ParentGrid.CreateGraphics())
            {
                return GetContentWidth(graphics, row);
            }
        }

        private int GetContentWidth(Graphics graphics, IGridRow row)
        {
            Padding rowPadding = GetRowPadding(row);

            // Sums the natural widths and margins of all elements, docked ones included, plus both
            // paddings; with no elements, only the paddings count.
            return rowPadding.Horizontal + ParentGrid.RowPadding.Horizontal + GetCellElements(row).Select(element => element.GetSize(graphics, ParentGrid.Font).Width + element.Margin.Horizontal).DefaultIfEmpty().Sum();
        }

        /// <summary>
        /// Refreshes the element sizes that GetCellElementAlignments reads when it lays out each
        /// row.
        /// </summary>
        public override void AlignContents(Graphics graphics, IEnumerable<IGridRow> rows)
        {
            foreach (IGridRow row in rows)
            {
                UpdateElementWidths(graphics, row);
            }
        }

        /// <summary>
        /// Returns a text cursor when over a <see cref="AutoEditBoxCellElement"/>. Otherwise default cursor.
        /// </summary>
        public override Cursor GetCursor(IGridRow row, Point location)
        {
            // Point is a struct, so the caller's value is untouched. Subtracting the header height
            // puts the mouse point in the same coordinates as the layout, which starts at
            // row.Bounds.Top.
            location.Y -= this.ParentGrid.HeadersRow.Bounds.Height;
            // The first element in layout order whose rectangle contains the point decides the
            // cursor.
            if (this.GetCellElementAlignments(row).Where(e => e.Alignment.Contains(location)).Select(e => e.Element).FirstOrDefault() is AutoEditBoxCellElement)
            {
                return Cursors.IBeam;
            }
            else
            {
                return Cursors.Default;
            }
        }

        /// <summary>
        /// Returns tool tip for element under cursor (see <see cref="IHintableCellElement.Hint"/>).
        /// </summary>
        public override string GetToolTip(IGridRow row, Point location)
        {
            if (row == null)
                return string.Empty;

            var rowHint = base.GetToolTip(row, location);
            if (!string.IsNullOrEmpty(rowHint))
                return rowHint;

            location.Y -= this.ParentGrid.HeadersRow.Bounds.Height;
            // Returns null, not an empty string, when no hintable element is under the point.
            return this.GetCellElementAlignments(row).Where(e => e.Alignment.Contains(location)).Select(e => e.Element).OfType<IHintableCellElement>().Select(c => c.Hint).FirstOrDefault();
        }

        internal override CellElement GetCellElement(IGridRow row, Point location)
        {
            if (row == null)
                return null;

            location.Y -= this.ParentGrid.HeadersRow.Bounds.Height;
            // Returns null when the point falls on padding or margins between elements.
            return this.GetCellElementAlignments(row).Where(e => e.Alignment.Contains(location)).Select(e => e.Element).FirstOrDefault();
        }

        public event EventHandler EnabledChanged;

        /// <summary>
        /// Determines whether any cell element is enabled.
        /// </summary>
        public bool Enabled
        {
            get => this.enabled;
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;

                    // Only elements of ParentGrid.ActiveRows are updated; elements of other rows
                    // keep their previous state.
                    foreach (ControlCellElement element in from r in this.ParentGrid.ActiveRows
                                                            from e in this.GetCellElements(r)
                                                            where e is ControlCellElement
                                                            select (ControlCellElement)e)
                    {
                        element.Enabled = value;
                    }

                    // Raised after every affected element has the new value.
                    this.OnEnabledChanged();
                }
            }
        }

        /// <summary>
        /// Stops at the first control that refuses and returns false, leaving any earlier controls
        /// already deactivated. Returns true when there are no control elements.
        /// </summary>
        public bool Deactivate(bool force)
        {
            foreach (ControlCellElement control in from r in this.ParentGrid.ActiveRows
                                                   from e in this.GetCellElements(r)
                                                   where e is ControlCellElement
                                                   select (ControlCellElement)e)
            {
                if (!control.Deactivate(force))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always returns <see cref="Rectangle.Empty"/> as cell elements can overlap with each other making a "checkbox-style" checked cell.
        /// </summary>
        /// <param name="row">Ignored.</param>
        public Rectangle GetActiveArea(IGridRow row)
        {
            return Rectangle.Empty;
        }

        /// <summary>
        /// Places a live control over a ControlCellElement; any other element type returns false so
        /// callers can try other handling.
        /// </summary>
        protected virtual bool Invoke(IGridRow row, CellElement element, Rectangle elementRect)
        {
            if (element is ControlCellElement control)
            {
                // Converts the content point to control coordinates, then moves it below the
                // header, because layout rectangles leave out the header height.
                Point elementLocation = this.ParentGrid.ContentPointToControl(elementRect.Location);
                elementLocation.Y += this.ParentGrid.HeadersRow == null ? 0 : this.ParentGrid.HeadersRow.Bounds.Height;

                Control controlInstance = control.Activate(elementLocation, this.ParentGrid);

                var hint = (element as IHintableCellElement)?.Hint;
                if (!string.IsNullOrEmpty(hint))
                {
                    this.ParentGrid.ToolTip.SetToolTip(controlInstance, hint);
                }

                // When the control reports a change, the row is measured again and MinimumWidth is
                // raised to fit, which can widen the column through the base class's
                // OnMinimumWidthChanged.
                control.Changed += () =>
                {
                    using (System.Drawing.Graphics g = this.ParentGrid.CreateGraphics())
                    {
                        this.UpdateElementWidths(g, row);
                        this.UpdateMinimumWidth();
                    }
                };

                // Layout is suspended while the control is added and resumed without forcing a
                // layout pass.
                this.ParentGrid.SuspendLayout();
                controlInstance.Parent = this.ParentGrid;
                this.ParentGrid.Controls.Add(controlInstance);
                this.ParentGrid.ResumeLayout(false);

                // Repaints the cell so it reflects the activated state.
                this.ParentGrid.Invalidate(row, this);

                // Moves focus to the control so keyboard input goes there at once.
                controlInstance.Focus();

                return true;
            }

            return false;
        }

        protected void UpdateMinimumWidth()
        {
            // Takes the widest content width over all active rows, or 0 when there are none.
            this.MinimumWidth = this.ParentGrid.ActiveRows.Select(GetContentWidth).DefaultIfEmpty().Max();
        }

        /// <summary>
        /// Click entry point: tries each element whose rectangle contains the corrected point, in
        /// layout order, and stops at the first that handles it.
        /// </summary>
        public bool Invoke(IGridRow row, Point location)
        {
            Point locationCorrected = location;
            locationCorrected.Y -= this.ParentGrid.HeadersRow.Bounds.Height;

            foreach (AlignedElement element in this.GetCellElementAlignments(row))
            {
                if (element.Alignment.Contains(locationCorrected) && Invoke(row, element.Element, element.Alignment))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Column containing an acceptance state icon.
    /// </summary>
    public class GridAcceptanceColumn : GridDataColumn<bool?>
    {
        private Rectangle GetIconRect(IGridRow row)
        {
            int size = this.GetContentWidth(row);

            // Centres a square in the cell using integer division. Example: a Width of 80 and a
            // size of 16 give an x offset of Position + 32.
            return new Rectangle(Position + (Width - size) / 2, row.Bounds.Top + (row.Bounds.Height - size) / 2, size, size);
        }

        public override int GetContentWidth(IGridRow row)
        {
            if (row is HeaderGridRow)
                return base.GetContentWidth(row);

            // Icon diameter is the row height less twice the vertical padding; for example, 24 − 2
            // × 4 = 16.
            return ParentGrid.RowHeight - ParentGrid.RowPadding.Vertical * 2;
        }

        public override void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform)
        {
            // Rows for which SupportsRowRequested does not report true draw nothing.
            if (this.HasValue(row))
            {
                // A RowPaint handler can take over drawing by setting Handled.
                if (OnCellPaint(e, row, cellRect))
                    return;

                // The smoothing mode is restored in finally, so later painting is unaffected even
                // if drawing throws.
                var previousSmoothingMode = e.Graphics.SmoothingMode;

                try
                {
                    Rectangle iconRect = GetIconRect(row);
                    iconRect.Offset(transform);

                    var value = GetValue(row);
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // A null value draws only the grey outline; true fills green and false fills
                    // red.
                    if (value.HasValue)
                        e.Graphics.FillEllipse(value.Value ? Brushes.LightGreen : Brushes.Red, iconRect);

                    e.Graphics.DrawEllipse(Pens.Gray, iconRect);
                }
                finally
                {
                    e.Graphics.SmoothingMode = previousSmoothingMode;
                }
            }
        }
    }

    /// <summary>
    /// Column containing checkbox-style cell. Supports <see cref="System.Boolean"/> data type.
    /// </summary>
    public class GridCheckBoxColumn : GridDataColumn<bool>, IActionGridColumn
    {
        private bool enabled = true;

        public event EventHandler EnabledChanged;

        private Rectangle GetCheckboxRect(IGridRow row)
        {
            int size = this.GetContentWidth(row);

            return new Rectangle(Position + (Width - size) / 2, row.Bounds.Top + (row.Bounds.Height - size) / 2, size, size);
        }

        public override int GetContentWidth(IGridRow row)
        {
            if (row is HeaderGridRow)
                return base.GetContentWidth(row);

            // The checkbox side equals the grid font height.
            return ParentGrid.Font.Height;
        }

        public override void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform)
        {
            if (this.HasValue(row))
            {
                if (OnCellPaint(e, row, cellRect))
                    return;

                Rectangle checkboxRect = GetCheckboxRect(row);
                checkboxRect.Offset(transform);
                var buttonState = ButtonState.Normal;

                if (!this.Enabled)
                    buttonState |= ButtonState.Inactive;

                if (this.GetValue(row))
                    buttonState |= ButtonState.Checked;

                ControlPaint.DrawCheckBox(e.Graphics, checkboxRect, buttonState);
            }
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        private void OnEnabledChanged()
        {
            // Repaints the whole grid so every checkbox shows the new state; ParentGrid must be
            // set by then.
            ParentGrid.Invalidate();
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the checkbox square counts as the active area.
        /// </summary>
        Rectangle IActionGridColumn.GetActiveArea(IGridRow row)
        {
            return this.GetCheckboxRect(row);
        }

        bool IActionGridColumn.Invoke(IGridRow row, Point location)
        {
            if (this.HasValue(row))
            {
                // Toggles through SetValue, which ValueChanging subscribers can cancel; the cell
                // is invalidated either way.
                SetValue(row, !this.GetValue(row));
                // Moves the cell's top-left below the header and converts it to control
                // coordinates, so only this cell is invalidated.
                Point location_ = ParentGrid.ContentPointToControl(new Point(Position, row.Bounds.Top + ParentGrid.HeadersRow.Bounds.Height));
                ParentGrid.Invalidate(new Rectangle(location_, new Size(Width, row.Bounds.Height)));

                return true;
            }

            return false;
        }

        bool IActionGridColumn.Deactivate(bool force)
        {
            // No control is ever opened here, so deactivation always succeeds.
            return true;
        }
    }
}
