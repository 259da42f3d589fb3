/*
 * Keeps the layout of the columns shown by a PropertiesControl: one ColumnSettings per column,
 * held in Columns in display order, with width limits, visibility, tooltip and a computed left
 * edge. CreateDefaults builds the standard column set, applies the per-column limits and then
 * calls UpdateColumns. UpdateColumns assigns each column's Left, ColumnOrder and Title from its
 * list position and sums the visible widths into TotalColumnWidth. Width and visibility changes go
 * through SetColumnWidth, ToggleColumnVisibility or SetColumnVisibility, which recompute that
 * layout and, for visibility, stretch or shrink columns so the total matches WorkspaceSize.Width.
 * Navigation helpers such as GetNextColumn read ColumnOrder, so they depend on UpdateColumns
 * having run after the list last changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using TallaRo.Controls;

namespace ZENLEVIO.Controls
{
    public class ColumnManager
    {
        /// <summary>
        /// Per-column state; the public parameterless constructor and settable properties let
        /// XmlSerializer rebuild it, while the get-only Right is not serialized.
        /// </summary>
        public class ColumnSettings
        {
            public string Title { get; set; }

            public int Width { get; set; }

            public int MinWidth { get; set; }

            public int MaxWidth { get; set; }

            public bool Hidden { get; set; }

            public ColumnName Name { get; set; }

            /// <summary>
            /// Left is written only by UpdateColumns through SetPosition, so it is stale between a
            /// width or visibility change and the next layout pass.
            /// </summary>
            public int Left { get; set; }

            public int Right => Left + Width;

            /// <summary>
            /// Equals the column's index in Columns after UpdateColumns; it stays 0 from
            /// construction until then, and the neighbour lookups index Columns with it.
            /// </summary>
            public int ColumnOrder { get; set; }

            public bool DebugOnly { get; set; }

            public string Tip { get; set; }

            public ColumnSettings() { }

            public ColumnSettings(ColumnName name, string title, int size, int minSize, int maxSize, bool hidden, bool onlyDebug)
            {
                Name = name;
                Width = size;
                Title = title;
                ColumnOrder = 0;
                MinWidth = minSize;
                Left = 0;
                Hidden = hidden;
                DebugOnly = onlyDebug;
                MaxWidth = maxSize;
            }

            public void ToggleVisibility()
            {
                Hidden = !Hidden;
            }

            public void SetOrder(int newOrder)
            {
                ColumnOrder = newOrder;
            }

            /// <summary>
            /// Only the upper bound is applied here; FitColumnsToWorkspaceSize never asks for less
            /// than MinWidth. For example, with MaxWidth 30, a request for 50 stores 30.
            /// </summary>
            public void SetWidth(int newWidth)
            {
                Width = Math.Min(MaxWidth, newWidth);
            }

            internal void SetPosition(int position)
            {
                Left = position;
            }

            internal void SetTitle(string title)
            {
                Title = title;
            }
        }

        private readonly PropertiesControl parent;

        /// <summary>
        /// Public float with no reader in this class.
        /// </summary>
        public float Scale;

        /// <summary>
        /// Filled by SetTitles; AddColumn and UpdateColumns look titles up here and throw
        /// KeyNotFoundException for a name that has no entry.
        /// </summary>
        private readonly Dictionary<ColumnName, string> TitleNames;

        /// <summary>
        /// Both heights are recomputed through ScaleDpiY on every read rather than cached.
        /// </summary>
        public int HeaderHeight => PropertiesControl.ScaleDpiY(21);
        public int LineHeight => PropertiesControl.ScaleDpiY(21);
        /// <summary>
        /// Every column starts with a minimum of 20 and DebugOnly false; SetColumnConsts overwrites
        /// these afterwards. The column is appended, so list order is display order.
        /// </summary>
        public void AddColumn(ColumnName name, int size, bool hidden, int maxWidth = 1000)
        {
            string title = TitleNames[name];
            Columns.Add(new ColumnSettings(name, title, size, 20, maxWidth, hidden, false));
        }

        /// <summary>
        /// Uses the name indexer four times, each a linear search that throws KeyNotFoundException
        /// if the column has not been added yet.
        /// </summary>
        public void SetColumnConsts(ColumnName name, int minSize, bool onlyDebug, string tip, int maxWidth = 1000)
        {
            this[name].MinWidth = minSize;
            this[name].DebugOnly = onlyDebug;
            this[name].Tip = tip;
            this[name].MaxWidth = maxWidth;
        }

        /// <summary>
        /// Truncated to whole pixels at field initialization, so a later DPI change does not alter
        /// indents computed from these.
        /// </summary>
        private readonly int imageSize = (int)(9 * HighDPIHelper.RelativeDPI);
        private readonly int imagespacing = (int)(4 * HighDPIHelper.RelativeDPI);
        public readonly int EditorButtonSize = 23;

        /// <summary>
        /// Public and replaced wholesale by CreateDefaults, so references to the old list or its
        /// ColumnSettings no longer track the layout afterwards.
        /// </summary>
        public List<ColumnSettings> Columns = new List<ColumnSettings>();
        public readonly int ButtonOffset = 5;

        /// <summary>
        /// Columns stays empty after construction; CreateDefaults or a deserialized list is needed
        /// before the name indexer can find anything.
        /// </summary>
        public ColumnManager(PropertiesControl parent)
        {
            this.parent = parent;

            TitleNames = new Dictionary<ColumnName, string>();
            // Titles must exist before any AddColumn call, because AddColumn reads TitleNames.
            SetTitles();
        }

        /// <summary>
        /// Can be called again to re-read translated titles; the new text reaches existing columns
        /// only on the next UpdateColumns, which copies TitleNames into each column.
        /// </summary>
        public void SetTitles()
        {
            TitleNames[ColumnName.Name] = TrContext("Name", "Properties control column name");
            TitleNames[ColumnName.Value] = Tr("Value");
            TitleNames[ColumnName.HiddenSelector] = Tr("Visibility");
            TitleNames[ColumnName.TypeDetailsHidden] = Tr("Details Hidden");
            TitleNames[ColumnName.OptionalSelector] = Tr("Optional");
            TitleNames[ColumnName.OptionalType] = Tr("Optional Type");
            TitleNames[ColumnName.Tip] = Tr("Tip");
            TitleNames[ColumnName.Type] = Tr("Type");
            TitleNames[ColumnName.PropertyType] = Tr("Property Type");
            TitleNames[ColumnName.Default] = Tr("Default");
            TitleNames[ColumnName.Connected] = Tr("Connection");
        }

        /// <summary>
        /// Eleven columns are added, one for each name given a title in SetTitles; the insertion
        /// order here becomes the initial display order.
        /// </summary>
        public void CreateDefaults()
        {
            Columns = new List<ColumnSettings>();

            AddColumn(ColumnName.Name, HighDPIHelper.Rescale(135), false);
            AddColumn(ColumnName.HiddenSelector, HighDPIHelper.Rescale(22), false, HighDPIHelper.Rescale(30));
            AddColumn(ColumnName.OptionalSelector, HighDPIHelper.Rescale(22), true, HighDPIHelper.Rescale(30));
            AddColumn(ColumnName.Type, HighDPIHelper.Rescale(90), true);
            AddColumn(ColumnName.Value, HighDPIHelper.Rescale(90), false);
            AddColumn(ColumnName.TypeDetailsHidden, HighDPIHelper.Rescale(25), true);
            AddColumn(ColumnName.OptionalType, HighDPIHelper.Rescale(25), true);
            AddColumn(ColumnName.Tip, HighDPIHelper.Rescale(120), true);
            AddColumn(ColumnName.PropertyType, HighDPIHelper.Rescale(120), true);
            AddColumn(ColumnName.Default, HighDPIHelper.Rescale(30), true);
            AddColumn(ColumnName.Connected, HighDPIHelper.Rescale(24), true, HighDPIHelper.Rescale(30));

            // Runs after all columns exist, because SetColumnConsts finds each column by name.
            SetConstValues();

            // Computes Left, ColumnOrder and TotalColumnWidth for the new list; until then every
            // ColumnOrder is 0.
            UpdateColumns();
        }

        private void SetConstValues()
        {
            SetColumnConsts(ColumnName.Name, HighDPIHelper.Rescale(95), false, Tr("Property name"));
            SetColumnConsts(ColumnName.OptionalSelector, HighDPIHelper.Rescale(22), false, Tr("Check to use an optional value"), HighDPIHelper.Rescale(30));
            SetColumnConsts(ColumnName.Connected, HighDPIHelper.Rescale(22), false, Tr("Is port connected."), HighDPIHelper.Rescale(30));
            SetColumnConsts(ColumnName.Type, HighDPIHelper.Rescale(60), false, Tr("Property type"));
            SetColumnConsts(ColumnName.Value, HighDPIHelper.Rescale(85), false, Tr("Property value"));
            SetColumnConsts(ColumnName.HiddenSelector, HighDPIHelper.Rescale(20), false, Tr("Click to show the property in Program Editor"), HighDPIHelper.Rescale(30));
            // This tip is a literal string, and UpdateColumnsTips leaves it unchanged.
            SetColumnConsts(ColumnName.TypeDetailsHidden, HighDPIHelper.Rescale(20), true, "");
            SetColumnConsts(ColumnName.OptionalType, HighDPIHelper.Rescale(20), true, "Is property type optional?");
            SetColumnConsts(ColumnName.Tip, HighDPIHelper.Rescale(35), false, Tr("Tip for property help"));
            SetColumnConsts(ColumnName.PropertyType, HighDPIHelper.Rescale(22), true, "Debug: Property type");
            SetColumnConsts(ColumnName.Default, HighDPIHelper.Rescale(30), false, Tr("Port contains default value."));
        }

        /// <summary>
        /// The XmlIgnore members are runtime-only values derived from the control or the column
        /// list and are left out of XmlSerializer output.
        /// </summary>
        [XmlIgnore]
        public Size WorkspaceSize { get; set; }

        [XmlIgnore]
        public int ColumnsCount => Columns.Count;

        [XmlIgnore]
        public int TotalColumnWidth { get; private set; }

        [XmlIgnore]
        public int LineWidth => WorkspaceSize.Width;

        public ColumnSettings this[int id]
        {
            get
            {
                if (id < 0 || id >= Columns.Count)
                    throw new IndexOutOfRangeException();
                return Columns[id];
            }
        }

        /// <summary>
        /// Linear search in display order; when two entries share a name, the first one wins.
        /// </summary>
        public ColumnSettings this[ColumnName name]
        {
            get
            {
                foreach (ColumnSettings column in Columns)
                    if (column.Name == name)
                        return column;
                throw new KeyNotFoundException();
            }
        }

        private ColumnSettings GetColumnByName(ColumnName name)
        {
            return this[name];
        }

        /// <summary>
        /// Reassigns tips through Tr for ten of the eleven default columns, with TypeDetailsHidden
        /// left unchanged; the Value tip text differs from the one SetConstValues sets.
        /// </summary>
        public void UpdateColumnsTips()
        {
            this[ColumnName.Name].Tip = Tr("Property name");
            this[ColumnName.OptionalSelector].Tip = Tr("Check to use an optional value");
            this[ColumnName.Connected].Tip = Tr("Is port connected.");
            this[ColumnName.Type].Tip = Tr("Property type");
            this[ColumnName.Value].Tip = Tr("Value set to property");
            this[ColumnName.HiddenSelector].Tip = Tr("Click to show the property in Program Editor");
            this[ColumnName.OptionalType].Tip = Tr("Is property type optional?");
            this[ColumnName.Tip].Tip = Tr("Tip for property help");
            this[ColumnName.PropertyType].Tip = Tr("Debug: Property type");
            this[ColumnName.Default].Tip = Tr("Port contains default value.");
        }

        /// <summary>
        /// Hidden columns still get a Left equal to the running position but add no width. Example:
        /// Name 135 visible, HiddenSelector 22 visible, OptionalSelector hidden, then Value 90
        /// visible gives Left values 0, 135, 157, 157 and TotalColumnWidth 247.
        /// </summary>
        public void UpdateColumns()
        {
            int position = 0;

            for (int i = 0; i < Columns.Count; i++)
            {
                Columns[i].SetPosition(position);

                if (!Columns[i].Hidden)
                    position += Columns[i].Width;

                Columns[i].SetOrder(i);
                Columns[i].SetTitle(TitleNames[Columns[i].Name]);
            }

            TotalColumnWidth = position;
        }

        /// <summary>
        /// Sum of MinWidth over visible columns only, so hiding a column lowers the minimum.
        /// </summary>
        public int MinimalWidth
        {
            get
            {
                int min = 0;
                for (int i = 0; i < ColumnsCount; i++)
                {
                    if (!Columns[i].Hidden)
                        min += Columns[i].MinWidth;
                }
                return min;
            }
        }

        /// <summary>
        /// Each tree level indents by one image plus spacing on both sides. At RelativeDPI 1 that
        /// is 9 + 2 × 4 = 17 pixels, so level 2 gives 34.
        /// </summary>
        public int GetIndentSize(int level)
        {
            return (imageSize + 2 * imagespacing) * level;
        }

        /// <summary>
        /// Both comparisons are strict, so a point exactly on a column edge matches no column. With
        /// Name at Left 0 and Width 135, posX 0 and posX 135 both return None, while posX 1 returns
        /// Name.
        /// </summary>
        public ColumnName GetColumnName(int posX)
        {
            foreach (ColumnSettings column in Columns)
            {
                if (column.Left < posX && column.Left + column.Width > posX && !column.Hidden)
                    return column.Name;
            }

            return ColumnName.None;
        }

        /// <summary>
        /// Indexes Columns directly, so this and IsLastColumn throw on an empty list instead of
        /// returning false.
        /// </summary>
        public bool IsFirstColumn(ColumnName id)
        {
            return (Columns[0].Name == id);
        }

        public bool IsLastColumn(ColumnName id)
        {
            return (id == Columns[Columns.Count - 1].Name);
        }

        /// <summary>
        /// Steps through ColumnOrder rather than searching the list, so it needs an up-to-date
        /// UpdateColumns pass.
        /// </summary>
        public ColumnName GetNextColumn(ColumnName id)
        {
            if (IsLastColumn(id))
                return ColumnName.None;
            return Columns[GetColumnByName(id).ColumnOrder + 1].Name;
        }

        /// <summary>
        /// Skips hidden columns moving right and returns None when only hidden columns remain after
        /// id. The IsLastColumn checks keep the index inside the list.
        /// </summary>
        public ColumnName GetNextVisibleColumn(ColumnName id)
        {
            if (IsLastColumn(id))
                return ColumnName.None;

            int i = GetColumnByName(id).ColumnOrder + 1;
            while (Columns[i].Hidden)
            {
                if (IsLastColumn(Columns[i].Name))
                    return ColumnName.None;
                i++;
            }
            return Columns[i].Name;
        }

        public ColumnName GetPreviousColumn(ColumnName id)
        {
            return !IsFirstColumn(id) ? Columns[GetColumnByName(id).ColumnOrder - 1].Name : ColumnName.None;
        }

        /// <summary>
        /// Recomputing the layout right away keeps Left and TotalColumnWidth consistent for the
        /// next loop step in FitColumnsToWorkspaceSize.
        /// </summary>
        internal void SetColumnWidth(ColumnName name, int newSize)
        {
            GetColumnByName(name).SetWidth(newSize);
            UpdateColumns();
        }

        /// <summary>
        /// Returns the new Hidden value, so true means the column is now hidden; None is ignored
        /// and reports false.
        /// </summary>
        public bool ToggleColumnVisibility(ColumnName name)
        {
            if (name == ColumnName.None)
                return false;

            var thiscolumn = GetColumnByName(name);
            thiscolumn.ToggleVisibility();

            // Refitting runs before the final UpdateColumns so the stored positions reflect any
            // widths the fit changed.
            FitColumnsToWorkspaceSize();
            UpdateColumns();

            return thiscolumn.Hidden;
        }

        /// <summary>
        /// Scans from the end toward the front and returns the first visible name, or None when no
        /// visible one is found.
        /// </summary>
        public ColumnName GetLastVisibleColumn()
        {
            for (int i = Columns.Count - 1; i > 0; i--)
                if (!Columns[i].Hidden)
                    return Columns[i].Name;
            return ColumnName.None;
        }

        /// <summary>
        /// Makes visible widths add up to WorkspaceSize.Width. On overflow it shrinks from the last
        /// visible column leftward, each column down to its MinWidth. On underflow it widens one
        /// column to take the whole gap.
        /// </summary>
        public void FitColumnsToWorkspaceSize()
        {
            ColumnName column = GetLastVisibleColumn();
            if (column == ColumnName.None)
                return;

            UpdateColumns();

            // Positive delta means the columns are wider than the workspace. Example: total 500
            // and workspace 450 give delta 50.
            int delta = TotalColumnWidth - WorkspaceSize.Width;

            if (delta > 0)
            {
                while (delta > 0)
                {
                    int availMove = this[column].Width - this[column].MinWidth;

                    // With width 120 and MinWidth 35, availMove is 85, larger than 50, so the
                    // column becomes 70 and fitting stops. When availMove equals delta, the else
                    // branch also ends at delta 0.
                    if (availMove > delta)
                    {
                        SetColumnWidth(column, this[column].Width - delta);
                        delta = 0;
                    }
                    else
                    {
                        // The column gives up all its slack and the remainder moves to the
                        // previous visible column. Example: width 60, MinWidth 35, delta 50 leaves
                        // delta 25 for the next column.
                        SetColumnWidth(column, this[column].MinWidth);
                        delta -= availMove;

                        column = GetPreviousColumn(column);
                        while (column != ColumnName.None && this[column].Hidden)
                            column = GetPreviousColumn(column);

                        // With no visible column left to shrink, the remaining overflow is left as
                        // it is.
                        if (column == ColumnName.None) return;
                    }
                }
            }
            else
            {
                // Spare width goes to Value when it is visible, otherwise to the last visible
                // column. SetWidth's MaxWidth clamp can stop the gap from being filled completely,
                // and this lookup throws if no Value column exists.
                if (!this[ColumnName.Value].Hidden)
                    column = ColumnName.Value;
                SetColumnWidth(column, this[column].Width + Math.Abs(delta));
            }
        }

        /// <summary>
        /// Recomputes the layout before fitting so the fit starts from totals that include the new
        /// visibility.
        /// </summary>
        public void SetColumnVisibility(ColumnName column, bool isVisible)
        {
            if (column == ColumnName.None)
                return;

            this[column].Hidden = !isVisible;
            UpdateColumns();
            FitColumnsToWorkspaceSize();
        }

        /// <summary>
        /// Both translation helpers forward to the owning PropertiesControl, which supplies all
        /// column titles and tips.
        /// </summary>
        private string Tr(string msg) { return parent.Tr(msg); }
        private string TrContext(string msg, string context) { return parent.TrContext(msg, context); }
        /// <summary>
        /// Accessibility object for one column header, exposing its title, availability and
        /// on-screen rectangle.
        /// </summary>
        public class ColumnAccessibleObject : AccessibleObject
        {
            private readonly ColumnName name;
            private readonly ColumnManager manager;
            private readonly PropertiesControl controller;

            private readonly ColumnSettings columnSettings;

            public ColumnAccessibleObject(PropertiesControl controller, ColumnName name)
            {
                this.name = name;
                manager = controller.Manager;
                this.controller = controller;
                // A None column has no settings; Name, State and Bounds handle that.
                columnSettings = (name == ColumnName.None) ? null : manager[name];
            }

            public override string Name
            {
                get
                {
                    if (columnSettings != null)
                        return columnSettings.Title;
                    return "None";
                }
            }

            /// <summary>
            /// Checks run in order, so a debug-only column reports Unavailable even when it is also
            /// hidden.
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    if (columnSettings == null)
                        return AccessibleStates.Unavailable;
                    if (columnSettings.DebugOnly)
                        return AccessibleStates.Unavailable;
                    if (columnSettings.Hidden)
                        return AccessibleStates.Invisible;
                    return AccessibleStates.Default;
                }
            }

            public override Rectangle Bounds
            {
                get
                {
                    if (columnSettings == null)
                        return Rectangle.Empty;
                    // Bounds looks the column up again on each read, so it reflects the current
                    // Left and Width. The point is converted to screen coordinates and shifted
                    // left by the horizontal scroll, and the height spans the whole workspace.
                    Point point = controller.PointToScreen(new Point(manager[name].Left, 0));
                    Point scroll = controller.ScrollOffset;
                    return new Rectangle(point.X - scroll.X, point.Y, manager[name].Width, manager.WorkspaceSize.Height);
                }
            }
        }
    }
}
