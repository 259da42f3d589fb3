using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Linq;
using System.Collections.ObjectModel;
using Garmetra;
using ZENLEVIO.Common;
using TallaRo.Controls;
using WelreVio.Controls;
using WelreVio.Data;
using TallaRo.Data.InlineEditors;
using TallaRo.Data.Dialogs;

using Type = Garmetra.Type;
using ScrollBar = System.Windows.Forms.ScrollBar;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using Translator = ZENLEVIO.Common.Translator;
using Environment = System.Environment;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// Registers itself with Translator and GlobalVisualThemesHelper in InitializeComponents and
    /// unregisters in Dispose, so Retranslate and ThemeChanged are called from outside while the
    /// control is alive.
    /// </summary>
    public class PropertiesControl : Control, ITranslatableControl, IThemeChangeListener
    {
        /// <summary>
        /// Set only when WinForms asks for the accessibility instance; InvalidateAccessibleObject
        /// checks it before reading AccessibilityObject, because reading that property would create
        /// the object just to rebuild it.
        /// </summary>
        private bool isAccessibleObjectCreated = false;

        private System.Windows.Forms.ContextMenuStrip connectorMenu;
        /// <summary>
        /// Multipliers passed to ColorHelpers.Scale together with the base colour in
        /// CalculateColors to derive row, highlight, grid and category shades from a single theme
        /// colour.
        /// </summary>
        private const float FirstColorScale = 0.94f;
        private const float SecondColorScale = 0.9f;
        private const float HighlightColorScale = 0.97f;
        private const float GridColorScale = 0.6f;
        private const float CategoryBgColorScale = 0.83f;
        /// <summary>
        /// All brushes and the grid pen are owned by the control: CalculateColors disposes the
        /// previous set and creates a new one, so a reference kept by other code is disposed after
        /// the next theme change.
        /// </summary>
        private Brush firstBackgroundBrush, secondBackgroundBrush;
        private SolidBrush categoryBackgroundBrush;
        private Brush backColorBrush, highlightBrush;
        private SolidBrush invalidPropertyBrush;
        private SolidBrush uninstantiatedPropertyBrush;
        private SolidBrush foregroundBrush;
        private SolidBrush headerBrush;
        private Brush mandatoryBrush;
        private Brush mandatoryHoverBrush;
        private Brush mandatorySelectedBrush;
        private Pen gridPen;
        /// <summary>
        /// A stock system pen; DisposeGraphics leaves it alone, unlike gridPen.
        /// </summary>
        private Pen borderPen = Pens.Black;
        public static readonly Color DiagnosticColor = Color.FromArgb(255, 200, 255);

        /// <summary>
        /// Backing field of ContextHelpVisible; GetListItemAtXY and SetHelpState also read it
        /// directly.
        /// </summary>
        private bool bottomHelpVisible;
        private bool showButtonAvailable;
        private HelpPanel helpPanel;
        /// <summary>
        /// Name of the session opened by StartSession; EndSession records into the entry with this
        /// name and then clears it, and an empty value makes EndSession do nothing.
        /// </summary>
        private string lastSessionId = "";
        /// <summary>
        /// StartSession removes entries from the front while Count exceeds MaxSessionStored and
        /// then appends, so the list holds at most 21 entries, with the oldest dropped first.
        /// </summary>
        private readonly List<SessionHistory> sessions = new List<SessionHistory>();
        private const int MaxSessionStored = 20;
        /// <summary>
        /// A wheel notch with delta -120 becomes a scroll of +60 pixels in OnMouseWheel (the sign
        /// is flipped so rolling toward the user moves the content down).
        /// </summary>
        private const float MouseWheelScrollRatio = 0.5f;
        /// <summary>
        /// Top-level groups, painted, laid out and searched in list order; AddProperty appends new
        /// categories, and SortCategories reorders them by title.
        /// </summary>
        protected readonly List<PropertyType.Category> categories;
        /// <summary>
        /// False after any structural change; ForceRepaint, GetFirstItem, GetLastItem,
        /// GetItemsHeight and GetListItemAtXY call InvalidateLayout when it is false.
        /// </summary>
        private bool isLayoutValid;
        private bool headerVisible;
        private ScrollBar horizontalScrollBar;
        private ScrollBar verticalScrollBar;
        /// <summary>
        /// Content coordinates minus this offset give client coordinates for painting; client
        /// coordinates plus it give content coordinates for hit testing.
        /// </summary>
        private Point scrollOffset = new Point(0, 0);
        /// <summary>
        /// EllipsisString keeps at most this many characters and then appends three dots.
        /// </summary>
        private readonly int characterLimit = 100;

        /// <summary>
        /// One-shot delay before a row tooltip appears; OnMouseMove starts it when the hovered row
        /// changes, and ToolTipTimerTick disables it again.
        /// </summary>
        private Timer toolTipTimer;
        /// <summary>
        /// Height of header plus all categories from the last InvalidateLayout, returned by
        /// GetItemsHeight.
        /// </summary>
        private int totalItemsHeight;
        private IEditPlugin editPlugin;
        private IDataDialog dialogEditor;
        private IPluginDataProvider pluginOwner;
        private bool drawBorder;
        private WelreVio.Controls.ContextMenuStrip itemsMenu;
        private IEditorResourcesProvider imagesProvider;
        private CustomToolTip toolTip;
        private HeaderPanel headerPanel;
        /// <summary>
        /// Clone of the owner's value taken when the inline plugin opened; ReleasePlugin compares
        /// against it and restores it when the edit is cancelled.
        /// </summary>
        private Garmetra.Data pluginDataBeforeEdit;
        /// <summary>
        /// Nesting depth of SuspendRedrawing calls; while it is above zero, InvalidateLayout and
        /// ForceRepaint return at once and the header is not invalidated by the Rerun setters.
        /// </summary>
        private int redrawingSuspendedCounter;
        /// <summary>
        /// Depth-first list of rows under the categories that descends only into expanded rows;
        /// GetNextItem and GetPreviousItem walk it, and EndSession checks its indent levels.
        /// </summary>
        private List<BaseProperty> flatModel;
        private Point mousePosition;
        private bool alreadyDraging;
        public ColumnManager Manager;
        public BaseProperty SelectedItem;
        public BaseProperty HoveredItem;
        /// <summary>
        /// Re-entrancy guard: while PropertyChanged handlers run inside EmitChangeEvent, further
        /// EmitChangeEvent calls return without raising anything.
        /// </summary>
        private bool isEmittingPluginChangeEvent;
        /// <summary>
        /// Set while ShowContextMenu builds the menu; OnKeyPress, OnKeyUp and ProcessCmdKey ignore
        /// keys while it is set.
        /// </summary>
        private bool keyboardEventsLocked;
        /// <summary>
        /// True once an intermediate plugin change has been applied and reported; ReleasePlugin
        /// uses it, together with lastEmitedData, to avoid a second identical PropertyChanged when
        /// the plugin closes.
        /// </summary>
        private bool changesEmited;
        private Garmetra.Data lastEmitedData;
        private ColumnName selectedColumn;
        /// <summary>
        /// Set during InvalidateLayout so that OnPaint returns without drawing while row positions
        /// are being recomputed.
        /// </summary>
        private bool disabledForCreatingAccesibleObject;
        /// <summary>
        /// Set when Tab navigation runs past the last or first row; the next Tab then returns false
        /// from RepeatOnKeyDown so focus can leave the control, and OnEnter or a new selection
        /// clears it.
        /// </summary>
        private bool controlLeft;
        /// <summary>
        /// Set after a context menu is shown, so that the next KeyUp reaching the grid is swallowed
        /// instead of acting on the selected row.
        /// </summary>
        private bool ignoreNextKeyUp;
        /// <summary>
        /// Column-drag state: set in OnMouseDown near a column border, used by OnMouseMove to
        /// resize, and cleared in OnMouseUp.
        /// </summary>
        private bool isResizingColum;
        private int reszizingColumnAnchor;
        private ColumnName resizingColumn;
        private RerunState rerunEnabled = RerunState.Unknown;
        private string rerunReason = string.Empty;

        public RequestStringTranslationEventHandler RequestStringTranslation;

        /// <summary>
        /// Static, so all instances share the last value written by any constructor; ScaleDpiX and
        /// ScaleDpiY multiply by it.
        /// </summary>
        internal static float DpiXScale = 1;
        internal static float DpiYScale = 1;

        /// <summary>
        /// Redrawing stays suspended for the whole constructor, so the setters and calls below that
        /// would repaint do nothing until the final ResumeRedrawing.
        /// </summary>
        public PropertiesControl()
        {
            SuspendRedrawing();

            InitializeStyles();

            Manager = new ColumnManager(this);
            Manager.CreateDefaults();
            AllowDrop = true;

            categories = new List<PropertyType.Category>();
            SelectedItem = null;
            HoveredItem = null;
            headerVisible = true;

            DpiXScale = HighDPIHelper.RelativeDPI;
            DpiYScale = HighDPIHelper.RelativeDPI;

            HighlightOddRows = true;
            HighlightOddPartial = true;
            AutomaticHideOptionalSelector = true;
            AutomaticHideConnectionSelector = true;
            // Creates the brushes before InitializeComponents adds the child controls, so the
            // header and help panel have brushes to paint with.
            CalculateColors(SystemColors.Window);

            SuspendLayout();
            InitializeComponents();
            ResumeLayout();

            // Must follow InitializeComponents because SetupHelpTools adds the help panel after
            // the header and scroll bars.
            SetupHelpTools();

            // Divides the header height by the DPI factor; for example, a HeaderHeight of 36 at a
            // scale of 1.5 gives a panel 24 pixels high.
            headerPanel.Size = new Size(headerPanel.Width, (int)(Manager.HeaderHeight / DpiYScale));

            // Counter returns to zero here, which shows the optional-selector column if needed,
            // marks the layout invalid and performs the first layout and repaint.
            ResumeRedrawing();

            DragOver += PropertiesControl_DragOver;
            DragEnter += PropertiesControl_DragEnter;
            DragDrop += PropertiesControl_DragDrop;
        }

        /// <summary>
        /// Called by WinForms on first access to AccessibilityObject; the flag lets later
        /// invalidations skip building the object if no client ever asked for it.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            isAccessibleObjectCreated = true;

            return new PropertiesAccessibleObject(this);
        }

        private void InvalidateAccessibleObject()
        {
            if (isAccessibleObjectCreated && AccessibilityObject != null)
            {
                ((AccessibilityObject as PropertiesAccessibleObject)).Invalidate();
            }
        }

        /// <summary>
        /// Exposes a flat list of children: one object per category, then the header, then one per
        /// column of the ColumnManager.
        /// </summary>
        public class PropertiesAccessibleObject : Control.ControlAccessibleObject
        {
            private PropertiesControl control;
            private List<AccessibleObject> children;

            public PropertiesAccessibleObject(PropertiesControl control)
                : base(control)
            {
                this.control = control;
                children = new List<AccessibleObject>();

                PopulateChildAccessibleObjects();
            }

            /// <summary>
            /// Rebuilds the child list from the control's current categories and columns;
            /// InvalidateLayout calls this after every relayout.
            /// </summary>
            public void Invalidate()
            {
                children.Clear();

                PopulateChildAccessibleObjects();
            }

            public override string Name
            {
                get { return "PropertiesControl"; }
            }

            public override Rectangle Bounds
            {
                get { return control.Bounds; }
            }

            public override AccessibleStates State
            {
                get { return AccessibleStates.Default; }
            }

            public ReadOnlyCollection<AccessibleObject> AccessibilityChildObjects
            {
                get { return children.AsReadOnly(); }
            }

            public ReadOnlyCollection<AccessibleObject> Categories
            {
                // Filters the flat child list by type, so the result follows the order of the
                // categories and is rebuilt on every call.
                get { return children.OfType<PropertyType.Category.CategoryAccessibleObject>().Cast<AccessibleObject>().ToList().AsReadOnly(); }
            }

            public ReadOnlyCollection<AccessibleObject> Columns
            {
                get { return children.OfType<ColumnManager.ColumnAccessibleObject>().Cast<AccessibleObject>().ToList().AsReadOnly(); }
            }

            public override AccessibleObject GetChild(int index)
            {
                return children[index];
            }

            public override int GetChildCount()
            {
                return children.Count;
            }

            /// <summary>
            /// Converts the given screen point to client coordinates and answers with this whole
            /// object when the result lies inside control.Bounds; it never returns an individual
            /// child.
            /// </summary>
            public override AccessibleObject HitTest(int x, int y)
            {
                Point p = control.PointToClient(new Point(x, y));

                if (!control.Bounds.Contains(p))
                    return null;

                return this;
            }

            /// <summary>
            /// Order matters for GetChild indices: categories first, then the header, then the
            /// columns in ColumnManager order; a missing header panel or manager simply leaves
            /// those entries out.
            /// </summary>
            private void PopulateChildAccessibleObjects()
            {
                if ((control.categories != null) && (control.categories.Count > 0))
                {
                    foreach (PropertyType.Category category in control.categories)
                    {
                        children.Add(category.CreateAccessibleObject());
                    }
                }

                if (control.headerPanel != null)
                {
                    children.Add(control.headerPanel.Header.CreateAccessibleObject());
                }

                if (control.Manager != null)
                {
                    for (int i = 0; i < control.Manager.Columns.Count; i++)
                    {
                        children.Add(new ColumnManager.ColumnAccessibleObject(control, control.Manager[i].Name));
                    }
                }
            }
        }

        /// <summary>
        /// AutoClose is off, so the menu stays open until code closes it: a source click,
        /// HideSelectorMenuIfOpened (called by clicks, Escape, OnLeave and OnSizeChanged) or a new
        /// ExpandConnectorMenu.
        /// </summary>
        private void InitConnectorMenu()
        {
            connectorMenu = new System.Windows.Forms.ContextMenuStrip
            {
                AutoClose = false
            };
            connectorMenu.CanOverflow = true;
            connectorMenu.DropShadowEnabled = false;
            // Icon size of 16 pixels scaled by the DPI factor, e.g. 24 at a scale of 1.5.
            connectorMenu.ImageScalingSize = new Size(ScaleDpiX(16), ScaleDpiY(16));
        }

        /// <summary>
        /// Builds the connection menu entries for one input: sources are grouped by
        /// AssignPriorityForSorting and emitted in ascending priority with a separator between
        /// groups, and a Remove Connection entry is appended when the input is connected and
        /// addRemoveButton is true.
        /// </summary>
        private void PopulateConnectorMenu(List<ToolStripItem> menu, PropertyType.RValue hoveredItem, DataSource[] items, bool addRemoveButton)
        {
            if (items == null)
                return;

            // Groups the sources by priority: macrofilter inputs get 0, instance and formula
            // outputs and labels get 1, global parameters get 2 and every other type gets 3.
            Dictionary<int, List<DataSource>> prioritizedByType = items.GroupBy(p => AssignPriorityForSorting(p.SourceType))
                  .ToDictionary(p => p.Key, p => p.ToList());

            List<int> availablePriorities = prioritizedByType.Keys.ToList();
            availablePriorities.Sort();
            int priority = AssignPriorityForSorting(DataSource.Type.GlobalParameter);

            foreach (int it in availablePriorities)
            {
                // Group submenus are tracked per priority, so the same group name in two
                // priorities produces two separate submenus.
                List<Tuple<string, ToolStripMenuItem>> groupItem = new List<Tuple<string, ToolStripMenuItem>>();

                // More than five global parameters collapse into one Global Parameter submenu; for
                // example, seven become a single entry with seven children, while five are listed
                // by the normal rules below.
                if ((it == priority) && (prioritizedByType[priority].Count > 5))
                {
                    ToolStripMenuItem groupMenuItem = new ToolStripMenuItem(Tr("Global Parameter"));
                    // The submenu takes the icon of its first source; all members share the global
                    // parameter type, so they share the icon.
                    AssingImageToSourceType(prioritizedByType[it].First(), groupMenuItem);
                    foreach (var source in prioritizedByType[it])
                    {
                        ToolStripMenuItem menuItem = SelectorMenuItem(hoveredItem, source, source, true);
                        groupMenuItem.DropDownItems.Add(menuItem);
                    }
                    menu.Add(groupMenuItem);
                    continue;
                }

                foreach (var source in prioritizedByType[it])
                {
                    // Ungrouped sources go directly into the menu with their full (possibly
                    // shortened) name.
                    if (string.IsNullOrEmpty(source.Group))
                    {
                        ToolStripMenuItem menuItem = SelectorMenuItem(hoveredItem, source, source, false);
                        menu.Add(menuItem);
                        continue;
                    }

                    // Grouped sources show only the text after the last dot, because the group
                    // submenu title already names the owner.
                    ToolStripMenuItem makeConnectionMenuItem = SelectorMenuItem(hoveredItem, source, source, true);
                    var foundGroup = groupItem.FirstOrDefault(p => p.Item1 == source.Group);

                    ToolStripMenuItem groupMenuItem = null;
                    // The first source of a group creates its submenu and places it in the menu at
                    // that point, so later members of the group are added under a submenu that is
                    // already positioned.
                    if (foundGroup == null)
                    {
                        groupMenuItem = new ToolStripMenuItem(Tr("Connect with") + " " + source.Group);
                        groupItem.Add(new Tuple<string, ToolStripMenuItem>(source.Group, groupMenuItem));
                        menu.Add(groupMenuItem);
                        AssingImageToSourceType(source, groupMenuItem);
                    }
                    else
                    {
                        groupMenuItem = foundGroup.Item2;
                    }

                    groupMenuItem.DropDownItems.Add(makeConnectionMenuItem);
                }

                // Adds a separator after every priority group except the last one in sorted order.
                if (availablePriorities.LastOrDefault() != it)
                {
                    menu.Add(new ToolStripSeparator());
                }
            }

            // Without a connection, or when the caller builds its own Remove item
            // (AddConnectionPartToMenu passes false), the menu ends here.
            if (!hoveredItem.Connected || !addRemoveButton)
            {
                return;
            }

            // Separates Remove Connection from the source entries only when there are entries
            // above it.
            if (menu.Count > 0)
            {
                menu.Add(new ToolStripSeparator());
            }

            ToolStripMenuItem removeMenuItem = new ToolStripMenuItem(Tr("Remove Connection")) { Image = ZENLEVIO.Controls.Properties.Resources.delete };

            // The handler captures hoveredItem; the disconnect request is made inside a redraw
            // suspension so any changes made by the host are laid out and painted once.
            removeMenuItem.Click += (sender, args) =>
            {
                SuspendRedrawing();
                try
                {
                    OnRequestDisconnect(hoveredItem);
                }
                finally
                {
                    ResumeRedrawing();
                }
            };

            menu.Add(removeMenuItem);
        }


        /// <summary>
        /// Lower numbers sort earlier in PopulateConnectorMenu; unlisted types such as HMI and
        /// External share the last group, 3.
        /// </summary>
        private int AssignPriorityForSorting(DataSource.Type type)
        {
            switch (type)
            {
                case DataSource.Type.InstanceOutput:
                case DataSource.Type.FormulaOutput:
                case DataSource.Type.Label:
                    return 1;
                case DataSource.Type.MacrofilterInput:
                    return 0;
                case DataSource.Type.GlobalParameter:
                    return 2;
                default:
                    return 3;
            }
        }


        /// <summary>
        /// Creates one source entry: labels keep their name and colour, other sources use
        /// Color.Empty and, when onlyProperty is set, only the text after the last dot. Clicking
        /// asks the host to connect hoveredItem.Name with source.Description and then closes the
        /// menu.
        /// </summary>
        private ToolStripMenuItem SelectorMenuItem(PropertyType.RValue hoveredItem, DataSource source, DataSource dataSource, bool onlyProperty)
        {
            Tuple<string, Color> displayData;
            if (source.SourceType == DataSource.Type.Label)
            {
                displayData = new Tuple<string, Color>(EllipsisString(source.Name), source.Color);
            }
            else
            {
                // For example, the name "Filter.Output" is shown as "Output"; a name without a dot
                // falls through to the full, shortened name.
                if (onlyProperty && source.Name.LastIndexOf('.') != -1)
                {
                    displayData = new Tuple<string, Color>(source.Name.Substring(source.Name.LastIndexOf('.') + 1), Color.Empty);
                }
                else
                {
                    displayData = new Tuple<string, Color>(EllipsisString(source.Name), Color.Empty);
                }

            }

            var sourceMenuItem = new DataSourceMenuItem(displayData);
            sourceMenuItem.Click += (sender, args) =>
            {
                try
                {
                    // The redraw suspension wraps the connect request and the closing of the menu,
                    // so the resulting layout and repaint happen once, in the finally block.
                    SuspendRedrawing();
                    OnRequestConnect(hoveredItem.Name, source.Description);
                    connectorMenu.Close();
                }
                finally
                {
                    ResumeRedrawing();
                }
            };
            sourceMenuItem.AutoToolTip = true;

            // Enabled sources get a tooltip naming both ends; disabled ones explain why and cannot
            // be clicked, because Enabled is copied below.
            if (source.Enabled)
            {
                sourceMenuItem.ToolTipText = Tr("Create a new connection between {0} and {1}.", hoveredItem.GetFullName(), Environment.NewLine + EllipsisString(dataSource.Description));
            }
            else
            {
                sourceMenuItem.ToolTipText = Tr("Port already has label defined.");
            }

            sourceMenuItem.Enabled = source.Enabled;
            AssingImageToSourceType(dataSource, sourceMenuItem);
            return sourceMenuItem;
        }

        /// <summary>
        /// Only strings longer than characterLimit + 3 are cut, so the result never grows: 104
        /// characters become 100 plus "..." (103), while 101 to 103 characters are returned
        /// unchanged.
        /// </summary>
        private string EllipsisString(string text)
        {
            if (text.Length > (characterLimit + 3))
            {
                return text.Substring(0, characterLimit) + "...";
            }
            return text;
        }

        /// <summary>
        /// Maps a source type to its menu icon; an unlisted type gets the output icon.
        /// </summary>
        private static Image GetSourceTypeImage(DataSource dataSource)
        {
            switch (dataSource.SourceType)
            {
                case DataSource.Type.InstanceOutput:
                    return Properties.Resources.output;
                case DataSource.Type.FormulaOutput:
                    return Properties.Resources.formula;
                case DataSource.Type.MacrofilterInput:
                    return Properties.Resources.macro;
                case DataSource.Type.GlobalParameter:
                    return Properties.Resources.globalparameter;
                case DataSource.Type.HMI:
                    return Properties.Resources.hmi;
                case DataSource.Type.External:
                    return Properties.Resources.external;
                case DataSource.Type.Label:
                    return Properties.Resources.label;
                default:
                    return Properties.Resources.output;
            }
        }


        private static void AssingImageToSourceType(DataSource dataSource, ToolStripMenuItem menuItem)
        {
            menuItem.Image = GetSourceTypeImage(dataSource);
        }


        /// <summary>
        /// Returns false only when there is nothing to show (no sources and no existing
        /// connection), letting OnMouseLeftButtonClick fall through to the row's own click
        /// handling; a connected input with no sources gets a menu holding only Remove Connection.
        /// </summary>
        private bool ExpandConnectorMenu(PropertyType.RValue property)
        {
            DataSource[] items = OnRequestConnectionList(property.Name);
            if (items == null || items.Length == 0)
            {
                if (!property.Connected)
                {
                    return false;
                }
            }
            List<ToolStripItem> menu = new List<ToolStripItem>();

            // Cell bounds are in content coordinates; the scroll offset is subtracted below,
            // before the point is converted to screen coordinates.
            Rectangle valuebound = property.ColumnBound(SelectedColumn);

            PopulateConnectorMenu(menu, property, items, true);

            connectorMenu.Items.Clear();

            connectorMenu.AutoSize = true; // avoid long delay when adding elements to already wide contextMenu
            connectorMenu.Items.AddRange(menu.ToArray());
            connectorMenu.AutoSize = false; // turning off automatic sizing allows us to change contextMenu width
            // The menu is made at least as wide as the value cell, so it lines up under the cell.
            connectorMenu.Width = Math.Max(valuebound.Width, connectorMenu.Width);

            // Every item is stretched to the final menu width so highlight bars span the whole
            // menu.
            for (int i = 0; i < connectorMenu.Items.Count; i++)
            {
                ToolStripItem item = connectorMenu.Items[i];
                item.AutoSize = false; // turning off automatic sizing allows us to change ToolStripItem width
                item.Width = connectorMenu.Width;
            }

            // Height of the working area of the screen that holds the control, used to decide
            // whether the menu fits below the cell.
            int windowHeight = Screen.GetWorkingArea(this).Height;

            // Default position: directly under the cell, one pixel up so the menu overlaps the
            // cell's bottom line.
            Point menuLocation = new Point(valuebound.X - scrollOffset.X, valuebound.Y - scrollOffset.Y + valuebound.Height - 1);
            menuLocation = PointToScreen(menuLocation);

            // If the menu would run past the bottom of the working area, it is placed above the
            // cell instead, with its bottom one pixel above the cell's top.
            if (menuLocation.Y + connectorMenu.Height > windowHeight)
            {
                menuLocation = new Point(valuebound.X - scrollOffset.X, valuebound.Y - scrollOffset.Y - connectorMenu.Height - 1);
                menuLocation = PointToScreen(menuLocation);
            }

            ResetCursor();

            connectorMenu.Show(menuLocation);

            // The pending or visible row tooltip is cancelled so it does not cover the menu.
            toolTipTimer.Stop();
            toolTip.Hide(this);

            return true;
        }

        /// <summary>
        /// The return value tells callers whether the input was used to close the menu;
        /// OnMouseClick and OnKeyPress stop processing when it is true.
        /// </summary>
        internal bool HideSelectorMenuIfOpened()
        {
            if (!connectorMenu.Visible)
            {
                return false;
            }

            connectorMenu.Close();
            return true;
        }

        /// <summary>
        /// A disconnect proceeds only if the host first agrees to stop the program; with no
        /// RequestProgramStop handler, OnRequestProgramStop returns false and nothing is
        /// disconnected. The result is the handler's Handled flag.
        /// </summary>
        private bool OnRequestDisconnect(PropertyType.RValue property)
        {
            if (!OnRequestProgramStop())
            {
                return false;
            }
            if (RequestDisconnect == null)
            {
                return false;
            }
            PortActionArgs args = new PortActionArgs(property);
            RequestDisconnect(this, args);

            return args.Handled;
        }

        /// <summary>
        /// Returns null when no host handler is attached; callers treat null and an empty array
        /// differently (see SourcesAvailableForProperty).
        /// </summary>
        public DataSource[] OnRequestConnectionList(string inputPortName)
        {
            if (RequestConnectionList == null)
            {
                return null;
            }
            return RequestConnectionList(this, inputPortName);
        }

        /// <summary>
        /// Like OnRequestDisconnect, the request is gated by OnRequestProgramStop, so without a
        /// stop handler no connection is ever requested.
        /// </summary>
        private bool OnRequestConnect(string inputPortName, string outputPortName)
        {
            if (!OnRequestProgramStop())
            {
                return false;
            }
            if (RequestConnect == null)
            {
                return false;
            }
            return RequestConnect(this, inputPortName, outputPortName);
        }


        /// <summary>
        /// Adds the connection part of a row's context menu: a Connect submenu when sources exist
        /// and a Remove Connection entry when the row is connected. separatorRequired becomes true
        /// only when both were added, so ShowContextMenu inserts a separator at index 2, right
        /// after these two items.
        /// </summary>
        private void AddConnectionPartToMenu(PropertyType.RowPresenter selected, out bool separatorRequired)
        {
            separatorRequired = false;
            var rvalue = selected as PropertyType.RValue;
            if (rvalue == null)
            {
                return; //not an RValue -> there are no connections
            }

            DataSource[] items = OnRequestConnectionList(rvalue.Name);

            bool separator = false;
            if (items != null && items.Length > 0)
            {
                ToolStripMenuItem connectItem = new ToolStripMenuItem(Tr("Connect"));
                List<ToolStripItem> selectorsMenu = new List<ToolStripItem>();

                connectItem.DropDownItems.Clear();
                // addRemoveButton is false here because this method adds its own Remove Connection
                // entry at the top level below.
                PopulateConnectorMenu(selectorsMenu, rvalue, items, false);
                connectItem.DropDownItems.AddRange(selectorsMenu.ToArray());
                itemsMenu.Items.Add(connectItem);
                separator = true;
            }

            if (!rvalue.Connected)
            {
                return;
            }

            ToolStripMenuItem removeItem = new ToolStripMenuItem(Tr("Remove Connection")) { Image = ZENLEVIO.Controls.Properties.Resources.delete };

            // The disconnect runs inside a redraw suspension so the host's resulting changes are
            // laid out once.
            removeItem.Click += (sender, args) =>
            {
                SuspendRedrawing();
                try
                {
                    OnRequestDisconnect(rvalue);
                }
                finally
                {
                    ResumeRedrawing();
                }
            };

            itemsMenu.Items.Add(removeItem);
            separatorRequired = separator;
        }


        /// <summary>
        /// Returns 0 for rows that are not RValues and for connected rows, -1 when no host handler
        /// answers, and the source count otherwise; OnMouseMove compares against &gt; 0, so -1
        /// counts as no sources.
        /// </summary>
        internal int SourcesAvailableForProperty(PropertyType.RowPresenter property)
        {
            var rvalue = property as PropertyType.RValue;
            if (rvalue == null)
            {
                return 0;
            }
            if (property.Connected)
            {
                return 0;
            }

            var items = OnRequestConnectionList(rvalue.Name);

            if (items == null)
                return -1;

            if (items.Length == 0)
                return 0;

            return items.Length;
        }


        /// <summary>
        /// Icon of the source currently connected to the property, or null when no source is both
        /// connected and enabled.
        /// </summary>
        public Image GetPropertySourceType(PropertyType.RValue property)
        {
            DataSource dataSource = GetPropertyDataSource(property);
            if (dataSource != null)
            {
                return GetSourceTypeImage(dataSource);
            }
            return null;
        }


        /// <summary>
        /// Asks the host for the full list on every call and returns the first source that is
        /// connected and enabled.
        /// </summary>
        public DataSource GetPropertyDataSource(PropertyType.RValue property)
        {
            var dataSources = OnRequestConnectionList(property.Name);

            if (dataSources == null)
            {
                return null;
            }

            return dataSources.FirstOrDefault(c => c.IsConnected && c.Enabled);
        }

        /// <summary>
        /// Accessors for the shared drawing objects used by rows and panels; CalculateColors
        /// replaces the instances, so callers should read them at paint time instead of keeping
        /// them.
        /// </summary>
        [Browsable(false)]
        internal Pen GridColor
        {
            get { return gridPen; }
        }

        [Browsable(false)]
        internal Brush MandatoryPortBrush
        {
            get { return mandatoryBrush; }
        }

        [Browsable(false)]
        internal Brush MandatoryHoverPortBrush
        {
            get { return mandatoryHoverBrush; }
        }

        [Browsable(false)]
        internal Brush MandatorySelectedPortBrush
        {
            get { return mandatorySelectedBrush; }
        }

        [Browsable(false)]
        internal Brush HighlightBrush
        {
            get { return highlightBrush; }
        }

        [Browsable(false)]
        internal Brush FirstBackgroundBrush
        {
            get { return firstBackgroundBrush; }
        }

        [Browsable(false)]
        internal SolidBrush InvalidPropertyBrush
        {
            get { return invalidPropertyBrush; }
        }

        [Browsable(false)]
        internal SolidBrush UninstantiatedPropertyBrush
        {
            get { return uninstantiatedPropertyBrush; }
        }

        [Browsable(false)]
        public Brush SecondBackgroundBrush
        {
            get { return secondBackgroundBrush; }
        }

        [Browsable(false)]
        internal SolidBrush CategoryBackgroundBrush
        {
            get { return categoryBackgroundBrush; }
        }

        [Browsable(false)]
        internal Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        [Browsable(false)]
        internal Brush HeaderBrush
        {
            get { return headerBrush; }
        }

        /// <summary>
        /// Derived from the control's Font in CalculateColors; a later change of Font is not picked
        /// up until the next theme change.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Font ItalicFont { get; private set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Font BoldFont { get; private set; }

        internal Image PlusImage
        {
            get { return ZENLEVIO.Controls.Properties.Resources.plus; }
        }

        internal Image MinusImage
        {
            get { return ZENLEVIO.Controls.Properties.Resources.minus; }
        }

        internal Image EditorImage64
        {
            get { return ZENLEVIO.Controls.Properties.Resources.editor_64; }
        }

        internal Image EditorImageDisabled64
        {
            get { return ZENLEVIO.Controls.Properties.Resources.editor_disabled_64; }
        }

        internal Image EditorImage
        {
            get { return ZENLEVIO.Controls.Properties.Resources.editor; }
        }

        internal Image EditorImageDisabled
        {
            get { return ZENLEVIO.Controls.Properties.Resources.editor_disabled; }
        }

        internal Image Link
        {
            get { return ZENLEVIO.Controls.Properties.Resources.link; }
        }

        internal Image GearIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.gear; }
        }

        internal Image VisibilityIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.visible; }
        }

        internal Image ForkImage
        {
            get { return ZENLEVIO.Controls.Properties.Resources.fork;}
        }

        internal Image WarningImage
        {
            get { return ZENLEVIO.Controls.Properties.Resources.warning_16px; }
        }

        internal Image ConnectIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.connect; }
        }

        internal Image ConnectionCreate
        {
            get { return ZENLEVIO.Controls.Properties.Resources.con_create; }
        }

        internal Image ConnectionDisabled
        {
            get { return ZENLEVIO.Controls.Properties.Resources.con_off; }
        }

        internal Image PropertyVisible
        {
            get { return ZENLEVIO.Controls.Properties.Resources.visible_prop; }
        }

        internal Image PropertyDisabled
        {
            get { return ZENLEVIO.Controls.Properties.Resources.visible_prop_disabled; }
        }

        internal Image PropertyHidden
        {
            get { return ZENLEVIO.Controls.Properties.Resources.hidden; }
        }

        internal Brush BackgroundBrush
        {
            get { return backColorBrush; }
        }

        internal Image ErrorIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.error_16px; }
        }

        internal Image RerunIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.rerun; }
        }

        internal Image RerunOffIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.rerun_off; }
        }

        internal Image RerunUnknownIcon
        {
            get { return ZENLEVIO.Controls.Properties.Resources.rerun_unknown; }
        }

        /// <summary>
        /// Theme listener entry point; rebuilds all colours from the system window colour.
        /// </summary>
        public void ThemeChanged()
        {
            ThemeChanged(SystemColors.Window);
        }

        public void ThemeChanged(Color baseColor)
        {
            CalculateColors(baseColor);
            ForceRepaint();
        }

        /// <summary>
        /// Derives every brush from one base colour. The base colour becomes BackColor first,
        /// because the hatch brushes and the uninstantiated-row brush read BackColor. The
        /// invalid-row colour adds 100 to red and subtracts 50 from green and blue.
        /// </summary>
        protected void CalculateColors(Color baseColor)
        {
            BackColor = baseColor;

            // Disposes the previous fonts and brushes before new ones are assigned, so repeated
            // theme changes do not accumulate GDI objects.
            DisposeGraphics();
            ItalicFont = new Font(Font, FontStyle.Italic);
            BoldFont = new Font(Font, FontStyle.Bold);
            firstBackgroundBrush = new SolidBrush(ColorHelpers.Scale(baseColor, FirstColorScale));
            secondBackgroundBrush = new SolidBrush(ColorHelpers.Scale(baseColor, SecondColorScale));
            categoryBackgroundBrush = new SolidBrush(ColorHelpers.Scale(baseColor, CategoryBgColorScale));
            highlightBrush = new SolidBrush(ColorHelpers.Scale(baseColor, HighlightColorScale));
            backColorBrush = new SolidBrush(baseColor);

            // The text brush uses ForeColor, not the base colour, so the text colour follows the
            // control's ForeColor.
            foregroundBrush = new SolidBrush(ForeColor);
            headerBrush = new SolidBrush(ColorHelpers.Scale(baseColor, CategoryBgColorScale));

            invalidPropertyBrush = new SolidBrush(ColorHelpers.Add(baseColor, 100, -50, -50));

            var scaledBrushColor = ColorHelpers.Add(BackColor, -5, -50, -190);
            // The mandatory-port hatch is drawn in a colour shifted away from the background; the
            // hover and selected variants blend it 30% with the system hot-track and highlight
            // colours.
            mandatoryBrush = new HatchBrush(HatchStyle.WideDownwardDiagonal, scaledBrushColor, BackColor);
            mandatoryHoverBrush = new HatchBrush(HatchStyle.WideDownwardDiagonal, ColorHelpers.Blend(scaledBrushColor, SystemColors.HotTrack, 0.3f), SystemColors.HotTrack);
            mandatorySelectedBrush = new HatchBrush(HatchStyle.WideDownwardDiagonal, ColorHelpers.Blend(scaledBrushColor, SystemColors.Highlight, 0.3f), SystemColors.Highlight);

            gridPen = new Pen(ColorHelpers.Scale(baseColor, GridColorScale));
            uninstantiatedPropertyBrush = new SolidBrush(ColorHelpers.Blend(Color.Beige, BackColor, SecondColorScale));
        }

        /// <summary>
        /// Uses null-conditional calls so it also works on the first CalculateColors, when no
        /// brushes exist yet, and again from Dispose.
        /// </summary>
        private void DisposeGraphics()
        {
            // The fonts are disposed here and created again by CalculateColors.
            ItalicFont?.Dispose();
            BoldFont?.Dispose();
            firstBackgroundBrush?.Dispose();
            secondBackgroundBrush?.Dispose();
            categoryBackgroundBrush?.Dispose();
            highlightBrush?.Dispose();
            backColorBrush?.Dispose();
            invalidPropertyBrush?.Dispose();
            uninstantiatedPropertyBrush?.Dispose();
            mandatoryBrush?.Dispose();
            mandatoryHoverBrush?.Dispose();
            mandatorySelectedBrush?.Dispose();
            gridPen?.Dispose();
            foregroundBrush?.Dispose();
            headerBrush?.Dispose();
        }

        /// <summary>
        /// Creates the child controls and helpers in a fixed order: scroll bars, item menu,
        /// connector menu, header panel, tooltip and timer. It then registers for translation and
        /// theme callbacks that Dispose later removes.
        /// </summary>
        private void InitializeComponents()
        {
            horizontalScrollBar = new HScrollBar
            {
                LargeChange = 10,
                SmallChange = 1,
                Location = new Point(0, 0),
                Value = 0,
                Cursor = Cursors.Arrow
            };
            // Both scroll bars share one handler, which tells them apart by sender.
            horizontalScrollBar.Scroll += OnScrollBarPositionChanged;
            Controls.Add(horizontalScrollBar);

            verticalScrollBar = new VScrollBar
            {
                LargeChange = 10,
                SmallChange = 1,
                Location = new Point(0, 0),
                Value = 0,
                Cursor = Cursors.Arrow
            };
            verticalScrollBar.Scroll += OnScrollBarPositionChanged;
            Controls.Add(verticalScrollBar);

            itemsMenu = new WelreVio.Controls.ContextMenuStrip();
            itemsMenu.ImageScalingSize = new Size(ScaleDpiX(16), ScaleDpiY(16));

            InitConnectorMenu();

            headerPanel = new HeaderPanel(this)
            {
                Visible = true
            };
            Controls.Add(headerPanel);

            toolTip = new CustomToolTip();
            // TitleEnd is set to a newline for the custom tooltip.
            toolTip.TitleEnd = "\n";


            // Hover delay of 1000 ms before ToolTipTimerTick shows a row tooltip.
            toolTipTimer = new Timer
            {
                Interval = 1000,
                Enabled = false
            };
            toolTipTimer.Tick += ToolTipTimerTick;
            Translator.RegisterTranslation(this);
            GlobalVisualThemesHelper.RegisterThemeChangeListener(this);

            HidingDisabled = false;
        }

        /// <summary>
        /// The control paints everything itself: Opaque with AllPaintingInWmPaint and double
        /// buffering means no separate background erase, which is why OnPaint starts with
        /// Graphics.Clear.
        /// </summary>
        private void InitializeStyles()
        {
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserMouse, true);
            SetStyle(ControlStyles.Selectable, true);
            // Standard DoubleClick events are turned off for this control.
            SetStyle(ControlStyles.StandardDoubleClick, false);
        }

        /// <summary>
        /// Releases the theme-dependent drawing objects and menus and removes the global
        /// registrations made in InitializeComponents, so the translator and theme helper stop
        /// calling this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeGraphics();
                connectorMenu?.Dispose();
                itemsMenu?.Dispose();
                helpPanel?.Dispose();
                Translator.UnregisterTranslation(this);
                GlobalVisualThemesHelper.UnregisterThemeChangeListener(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs once per hover: the timer disables itself, then shows the hovered row's tip for the
        /// column under the mouse, 15 pixels right of and below the last mouse position.
        /// </summary>
        private void ToolTipTimerTick(object sender, EventArgs arg)
        {
            toolTipTimer.Enabled = false;

            toolTip.InitialDelay = 500;
            toolTip.AutoPopDelay = 2000;
            toolTip.Active = true;

            string tip = HoveredItem?.GetToolTip(selectedColumn);
            if ((HoveredItem != null) && !string.IsNullOrEmpty(tip))
            {
                toolTip.Show(tip, this, mousePosition.X + 15, mousePosition.Y + 15);
            }
        }

        /// <summary>
        /// ColumnName.None is ignored; other columns are resized and then all columns are refitted
        /// to the workspace width.
        /// </summary>
        public void SetColumnWidth(ColumnName column, int newSize)
        {
            if (column == ColumnName.None)
            {
                return;
            }
            Manager.SetColumnWidth(column, newSize);
            Manager.FitColumnsToWorkspaceSize();
        }

        /// <summary>
        /// Only direct children of each category are retranslated here; after the titles and tips
        /// change, the layout is recomputed, since text widths may differ.
        /// </summary>
        public void Retranslate()
        {
            DataVisualizer.Retranslate();
            foreach (PropertyType.Category category in categories)
            {
                for (int i = 0; i < category.ChildCount; i++)
                {
                    category.GetChild(i).Retranslate();
                }
            }
            Manager.SetTitles();
            Manager.UpdateColumnsTips();
            Manager.UpdateColumns();
            InvalidateLayout();
            RepaintHeader();
            ForceRepaint();
            if (helpPanel != null)
            {
                helpPanel.Invalidate();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
        public IEditorResourcesProvider ImageProvider
        {
            get { return imagesProvider; }
            set { imagesProvider = value; }
        }

        /// <summary>
        /// Returns false when no host handler is attached, which blocks every action that requires
        /// a program stop (connect, disconnect and the deep-learning dialog).
        /// </summary>
        public bool OnRequestProgramStop()
        {
            if (RequestProgramStop == null)
            {
                return false;
            }
            return RequestProgramStop(this);
        }

        /// <summary>
        /// Closes the inline plugin and decides the final value and whether to notify. If reading
        /// the plugin's data throws, the edit is treated as cancelled. On save, the value is
        /// assigned unless it equals what was already emitted or BeforePropertyChanged cancels it.
        /// On cancel, the snapshot taken at opening is restored and listeners are told only if
        /// intermediate changes had already been emitted. Errors are logged instead of propagated.
        /// </summary>
        public void ReleasePlugin(bool saveResults)
        {
            if (!IsPluginOpen)
            {
                return;
            }

            bool skipNotification = false;
            try
            {
                Garmetra.Data editedData = null;
                try
                {
                    // A plugin that cannot produce data (for example, unparsable text) turns the
                    // save into a cancel below.
                    editedData = editPlugin.GetData();
                }
                catch (Exception)
                {
                    saveResults = false;
                }

                if (saveResults)
                {
                    if (PluginClosed != null)
                    {
                        string portName = "";
                        var ownerValue = pluginOwner as PropertyType.RValue;
                        if (ownerValue != null)
                        {
                            portName = ownerValue.GetFullName();
                        }
                        // PluginClosed is raised only on save, with the owner's full name when it
                        // is an RValue and an empty string otherwise.
                        PluginClosed(this, portName, editPlugin);
                    }

                    bool skipAssignment = false;
                    // Intermediate changes already sent exactly this value, so neither the
                    // assignment nor a second notification is needed.
                    if (changesEmited && editedData.Equals(lastEmitedData))
                    {
                        skipNotification = true;
                        skipAssignment = true;
                    }
                    // Nothing changed during the edit and no intermediate change was emitted. The
                    // one exception is a property in the VariousValues state, where even an
                    // unchanged value must be reported so that all edited items receive it.
                    if (!changesEmited && pluginDataBeforeEdit.Equals(editedData) && !pluginOwner.Property.HasState(BaseProperty.ItemState.VariousValues))
                    {
                        skipNotification = true;
                    }

                    if (BeforePropertyChanged != null)
                    {
                        BeforePropertyChangedArgs beforePropertyChangedArgs = new BeforePropertyChangedArgs();
                        beforePropertyChangedArgs.NewValue = Type.WriteDataToRValue(editedData);
                        beforePropertyChangedArgs.PortName = pluginOwner.Name;
                        BeforePropertyChanged(this, beforePropertyChangedArgs);
                        // A cancelled BeforePropertyChanged skips only the assignment; the
                        // notification decision above still applies.
                        if (beforePropertyChangedArgs.Cancel)
                        {
                            skipAssignment = true;
                        }
                    }

                    if (!skipAssignment)
                    {
                        pluginOwner.SetValueFromData(editedData);
                    }
                }
                else
                {
                    // Restoring after intermediate changes must be reported, because listeners
                    // have already seen the edited value; without such changes the restore is
                    // silent.
                    if (!changesEmited)
                    {
                        skipNotification = true;
                    }
                    pluginOwner.SetValueFromData(pluginDataBeforeEdit);
                }

                Control inlineEditor = (Control)editPlugin;
                // Focus moves back to the grid before the editor control is removed and disposed.
                Focus();
                if (inlineEditor != null)
                {
                    Controls.Remove(inlineEditor);
                    inlineEditor.Dispose();
                }
                if (editPlugin != null)
                {
                    editPlugin.EditChange -= PluginValueChanged;
                }

                // pluginOwner is cleared before notifying, so the event is emitted for the saved
                // previous owner through the overload that takes an explicit owner.
                IPluginDataProvider previousOwner = pluginOwner;
                editPlugin = null;
                pluginOwner = null;

                if (!skipNotification)
                {
                    EmitChangeEvent(previousOwner, ChangeReason.PluginChanged);
                }
            }
            catch (Exception ex)
            {
                WriteError(Tr("Error while setting property value from value plugin."), ex);
            }
        }

        /// <summary>
        /// Pushes a value into the open plugin; returns false when no plugin is open or the data
        /// has the default TypeKind or is nil. Conditional and optional values are unwrapped first,
        /// and any exception from the plugin is swallowed and reported as false.
        /// </summary>
        internal bool SetPluginValue(Garmetra.Data data)
        {
            if (editPlugin == null || data.TypeKind == default(Garmetra.TypeKind) || data.IsNil)
            {
                return false;
            }

            try
            {
                switch (data.TypeKind)
                {
                    case Garmetra.TypeKind.CONDITIONAL:
                    case Garmetra.TypeKind.OPTIONAL:
                        editPlugin.SetData(data.asConditional().Value);
                        break;
                    default:
                        editPlugin.SetData(data);
                        break;
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Asks the CanOpenEditorOrPlugin handler with a null property name whether editing is
        /// allowed at all; with no handler, editing is never locked.
        /// </summary>
        public bool IsEditingLocked()
        {
            if (CanOpenEditorOrPlugin != null)
            {
                bool isEditorOpeningAllowed;
                CanOpenEditorOrPlugin(this, null, out isEditorOpeningAllowed);
                return !isEditorOpeningAllowed;
            }
            return false;
        }

        public event RequestHelpPageEventHandler RequestHelpPage; 

        public int HelpPanelHeight { get; private set; }

        /// <summary>
        /// Upper limit for the help panel: the smaller of 75% of the control height and 200 scaled
        /// pixels, e.g. 200 for a 400-pixel control at 100%.
        /// </summary>
        private int MaximalHelpHeight
        {
            get { return Math.Min((int)(0.75f * Height), 200.Rescale()); }
        }

        /// <summary>
        /// Lower limit: the smaller of half the control height and 40 scaled pixels, so a 60-pixel
        /// control gives 30.
        /// </summary>
        private int MinimalHelpHeight
        {
            get { return Math.Min((int)(0.5f * Height), 40.Rescale()); }
        }

        /// <summary>
        /// Setting a different value shows or hides the help panel and raises SettingsChanged;
        /// setting the same value does nothing.
        /// </summary>
        [DefaultValue(false)]
        public bool ContextHelpVisible
        {
            get { return bottomHelpVisible; }
            set
            {
                if (bottomHelpVisible != value)
                {
                    SetHelpState(value, true);
                }
            }
        }

        /// <summary>
        /// Only stores the flag and repaints; painting code elsewhere reads it.
        /// </summary>
        [DefaultValue(true)]
        public bool HelpButtonVisible
        {
            get { return showButtonAvailable; }
            set
            {
                showButtonAvailable = value;
                ForceRepaint();
            }
        }

        [DefaultValue(false)]
        public bool DetailedTypeInfoInHelp
        {
            get { return helpPanel.DrawTypeInfo; }
            set { helpPanel.DrawTypeInfo = value; }
        }

        /// <summary>
        /// Creates the help panel hidden, docked at the bottom, with a default height of 75 scaled
        /// pixels that becomes HelpPanelHeight.
        /// </summary>
        private void SetupHelpTools()
        {
            HelpPanelHeight = 75.Rescale();

            helpPanel = new HelpPanel(this)
            {
                Height = HelpPanelHeight,
                Width = Width,
                Top = Height - HelpPanelHeight,
                Visible = false,
                Dock = DockStyle.Bottom
            };
            Controls.Add(helpPanel);
        }

        private void AdjustHelpPosition()
        {
            if (helpPanel != null)
            {
                helpPanel.Top = Height - HelpPanelHeight;
            }
        }

        /// <summary>
        /// Clamps HelpPanelHeight to the limits while the panel is visible. Max is applied last, so
        /// the minimum wins if the limits cross; for example, 300 on a 400-pixel control becomes
        /// 200.
        /// </summary>
        private void UpdateHelpWorkspace()
        {
            if (!bottomHelpVisible)
            {
                return;
            }

            int index = HelpPanelHeight;
            index = Math.Min(index, MaximalHelpHeight);
            index = Math.Max(index, MinimalHelpHeight);
            HelpPanelHeight = index;
            helpPanel.Height = index;
            helpPanel.Width = Width;
        }

        /// <summary>
        /// Replaces all four help fields at once; ClearHelp passes nulls to show an empty panel.
        /// </summary>
        public void ShowHelp(string title, string description, string link, Image image)
        {
            helpPanel.Title = title;
            helpPanel.Description = description;
            helpPanel.Link = link;
            helpPanel.Icon = image;
            helpPanel.Invalidate();
        }

        public void ClearHelp()
        {
            ShowHelp(null, null, null, null);
        }

        internal void RequestHelp(string url)
        {
            RequestHelpPage?.Invoke(this, url);
        }

        /// <summary>
        /// A hidden panel gets height 0, but HelpPanelHeight keeps the last size, so reopening
        /// restores it; the scroll bars are recomputed because the workspace height changed.
        /// </summary>
        private void SetHelpState(bool state, bool notifyChange)
        {
            helpPanel.Visible = bottomHelpVisible = state;
            helpPanel.Height = bottomHelpVisible ? HelpPanelHeight : 0;

            if (notifyChange && SettingsChanged != null)
                SettingsChanged(this, EventArgs.Empty);

            AdjustHelpPosition();
            SetUpScrollBars();
            ForceRepaint();
        }

        /// <summary>
        /// delta is the mouse Y minus the panel top: with the top at 300 and the mouse at 280,
        /// delta is -20 and the panel grows by 20 pixels before clamping.
        /// </summary>
        internal void ResizeHelp(int delta)
        {
            HelpPanelHeight -= delta;
            UpdateHelpWorkspace();
            AdjustHelpPosition();
            UpdateWorkspaceSize();
        }

        #region Events and setters

        #region DPI scale methods
        /// <summary>
        /// Truncates toward zero, e.g. 16 at a scale of 1.25 gives 20 and 10 at 1.15 gives 11.
        /// </summary>
        internal static int ScaleDpiX(int x)
        {
            return (int)(DpiXScale * x);
        }

        internal static int ScaleDpiY(int y)
        {
            return (int)(DpiYScale * y);
        }

        internal IPluginDataProvider PluginOwner => pluginOwner;

        /// <summary>
        /// Unscaled width of the editor button; GetEditPluginBounds scales it with ScaleDpiX.
        /// </summary>
        internal int EditorImageWidth => 16;

        #endregion

        public event PropertyChangedHandler PropertyChanged;
        public event BeforePropertyChangedHandler BeforePropertyChanged;
        public event StartDragPropertyEventHandler OnStartDrag;
        public event RestoreFromNilEventHandler RestoreFromNil;
        public event BeforeHideEventHandler BeforeHide;
        public event BeforeOpenEditorHandler CanOpenEditorOrPlugin;
        public event PluginStateChangedEventHandler PluginOpened;
        public event PluginStateChangedEventHandler PluginClosed;
        public event EditorStateChangedEventHandler EditorOpened;
        public event EditorStateChangedEventHandler EditorClosed;
        public event EventHandler<PortActionArgs> SetDefaultData; 
        public event RequestProgramStopEventHandler RequestProgramStop;
        public event EventHandler SettingsChanged;
        public event RequestIoOperationEventHandler RequestIoOperation;
        public event LogMessageEventHandler OnLogMessage;
        public event PropertyType.RequestProgramStatus RequestProgramStatus;
        public event RequestConnectionsEventHandler RequestConnectionList;
        public event RequestConnectEventHandler RequestConnect;
        public event EventHandler<PortActionArgs> RequestDisconnect;
        public event EventHandler<PortActionArgs> RequestPortInstatiation;
        public event RequestResourcesEventHandler RequestResources;
        public event EventHandler RequestUndo;
        public event EventHandler RequestRedo;

        public event EventHandler SelectedPropertyChanged;
        public event RequestPortExpansionStateEventHandler RequestPortExpansionState;
        public event RequestPortExpansionStateChangeEventHandler RequestPortExpansionStateChange;
        public event RequestContextMenuElementsEventHandler RequestContextMenuElements;

        /// <summary>
        /// Only a real change invalidates the header, and only when redrawing is not suspended.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        , DefaultValue(RerunState.Unknown)]
        public RerunState Rerun
        {
            get { return rerunEnabled; }
            set
            {
                if (value.Equals(rerunEnabled))
                {
                    return;
                }
                rerunEnabled = value;
                if ((headerPanel != null) && (redrawingSuspendedCounter == 0))
                {
                    headerPanel.Invalidate();
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        , DefaultValue("")]
        public string RerunReason
        {
            get { return rerunReason; }
            set
            {
                if (value == rerunReason)
                {
                    return;
                }
                rerunReason = value;
                if ((headerPanel != null) && (redrawingSuspendedCounter == 0))
                {
                    headerPanel.Invalidate();
                }
            }
        }

        internal bool IoOperationsEnabled
        {
            get { return RequestIoOperation != null; }
        }

        /// <summary>
        /// Reflects only the inline plugin; the modal dialog editor does not set editPlugin.
        /// </summary>
        internal bool IsPluginOpen
        {
            get { return (editPlugin != null); }
        }

        /// <summary>
        /// Despite the name, this is the column under the mouse, updated from OnMouseMove; changing
        /// it repaints because hover drawing depends on the column.
        /// </summary>
        internal ColumnName SelectedColumn
        {
            get { return selectedColumn; }
            set
            {
                if (!value.Equals(selectedColumn))
                {
                    selectedColumn = value;
                    ForceRepaint();
                }
            }
        }

        [DefaultValue(null)]
        public object Owner { get; set; }

        [DefaultValue(false)]
        public bool HidingDisabled { get; set; }

        [DefaultValue(false)]
        public bool ContextMenuDisabled { get; set; }

        [DefaultValue(true)]
        public bool HighlightOddRows { get; set; }

        [DefaultValue(true)]
        public bool HighlightOddPartial { get; set; }

        [DefaultValue(false)]
        public bool DrawBorder
        {
            get { return drawBorder; }
            set
            {
                drawBorder = value;
                ForceRepaint();
            }
        }

        [DefaultValue(true)]
        public bool AutomaticHideOptionalSelector { get; set; }

        [DefaultValue(true)]
        public bool AutomaticHideConnectionSelector { get; set; }

        [DefaultValue(true)]
        public bool HeaderVisible
        {
            get { return headerVisible; }
            set
            {
                headerVisible = value;
                InvalidateLayout();
                headerPanel.Visible = value;
                ForceRepaint();
            }
        }

        [DefaultValue(false)]
        public bool DisabledHeaderMenu { get; set; }

        /// <summary>
        /// Clamps to Minimum..Maximum. In WinForms the user can scroll only up to Maximum -
        /// LargeChange + 1, so SetUpScrollBars and OnMouseWheel apply the tighter limit themselves.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(0)]
        public int ScrollbarValue
        {
            get { return verticalScrollBar.Value; }
            set { verticalScrollBar.Value = Math.Max(verticalScrollBar.Minimum, Math.Min(verticalScrollBar.Maximum, value)); }
        }

        [DefaultValue(false)]
        public bool SimpleTooltips { get; set; }

        public Point ScrollOffset
        {
            get { return scrollOffset; }
        }

        #endregion

        #region Drawing menthods and properties

        /// <summary>
        /// Opens an inline editor over the value cell of newOwner. Any open plugin is released
        /// (saved) first, then the host may refuse. The editor is added hidden, sized and loaded
        /// with the owner's unwrapped value, and the value is cloned as the cancel snapshot. With
        /// fastOpen, OnShow is skipped.
        /// </summary>
        public void CreateEditPlugin(IPluginDataProvider newOwner, string type, string name, bool fastOpen)
        {
            ReleasePlugin(true);

            if (CanOpenEditorOrPlugin != null)
            {
                bool isEditorOpeningAllowed;
                CanOpenEditorOrPlugin(this, newOwner.Name, out isEditorOpeningAllowed);
                if (!isEditorOpeningAllowed)
                {
                    return;
                }
            }

            try
            {
                SuspendRedrawing();
                editPlugin = DataHandlerManager.Instance.GetInlineEditor(type);
                // Returning inside the try still runs the finally block; editPlugin stays null, so
                // OnShow below is skipped too.
                if (editPlugin == null)
                    return;

                Control inlineEditor = (Control)editPlugin;
                // Kept hidden until it is positioned and loaded so it does not appear at the wrong
                // place.
                inlineEditor.Visible = false;

                inlineEditor.BackColor = BackColor;
                // One pixel shorter than a row, so the row's grid line stays visible under the
                // editor.
                inlineEditor.Height = Manager.LineHeight - 1;
                inlineEditor.Bounds = GetEditPluginBounds(newOwner, inlineEditor.Height);

                SuspendLayout();
                Controls.Add(inlineEditor);
                pluginOwner = newOwner;
                editPlugin.EditChange += PluginValueChanged;

                // The editor is loaded before PluginOpened fires, and the snapshot below is taken
                // after it.
                editPlugin.SetData(newOwner.GetValueAsUnwrappedData());
                // Resets the emitted-change tracking used by ReleasePlugin for this new edit.
                changesEmited = false;
                lastEmitedData = null;
                if (PluginOpened != null)
                {
                    PluginOpened(this, name, editPlugin);
                }
                pluginDataBeforeEdit = newOwner.GetValueAsUnwrappedData().Clone();

                ResumeLayout();
                ResetCursor();
                inlineEditor.PerformLayout();
                inlineEditor.Visible = true;
                inlineEditor.Focus();
            }
            catch (Exception ex)
            {
                WriteError(Tr("Error while opening plugin."), ex);
            }
            finally
            {
                ResumeRedrawing();
            }

            if (!(fastOpen) && editPlugin != null)
            {
                editPlugin.OnShow();
            }
        }

        /// <summary>
        /// Opens a modal dialog editor for owner after the host's permission check. Dialogs of the
        /// type named PluginDeepLearning also require a program stop. The dialog receives a clone
        /// of the value, and a cancellation thrown while the dialog is shown is swallowed.
        /// </summary>
        public void OpenDialogEditor(PropertyType.RValue owner, string type, string name)
        {
            if (CanOpenEditorOrPlugin != null)
            {
                bool isEditorOpeningAllowed;
                CanOpenEditorOrPlugin(this, owner.Name, out isEditorOpeningAllowed);
                if (!isEditorOpeningAllowed)
                {
                    return;
                }
            }

            dialogEditor = DataHandlerManager.Instance.GetDialogEditor(type);
            if (dialogEditor == null)
                return;

            if (dialogEditor.GetType().Name == "PluginDeepLearning")
            {
                if (!OnRequestProgramStop())
                {
                    return;
                }
            }

            // The dialog edits pluginOwner; ShowEditorDialog clears it again in its finally block.
            pluginOwner = owner;

            Garmetra.Data data = owner.GetValueAsUnwrappedData();

            dialogEditor.SetData(data.Clone(), owner.Name);

            try
            {
                if (EditorOpened != null)
                {
                    EditorOpened(this, name, dialogEditor);
                }
                ShowEditorDialog();
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Applies each change coming from the inline plugin: the change is reported through
        /// BeforePropertyChanged, which can cancel it, and otherwise written to the owner and
        /// emitted as PluginChanged, with changesEmited set so ReleasePlugin can skip a duplicate
        /// notification.
        /// </summary>
        private void PluginValueChanged(object sender, EditPluginChangeEventArgs args)
        {
            if (editPlugin == null || pluginOwner == null)
                return;

            if (args.Kind == EditPluginChangeKind.Intermediate && pluginOwner.Property.GetRootProperty().HasState(BaseProperty.ItemState.IgnoreIntermediateNotify))
            {
                return; // filter out notifications for some editors (like spin, image editor and stop box editor)
            }

            // Repainting happens even when the change is cancelled, so the editor is repositioned
            // and the row redrawn either way.
            var cancel = false;
            if (BeforePropertyChanged != null)
            {
                BeforePropertyChangedArgs beforePropertyChangedArgs = new BeforePropertyChangedArgs();
                beforePropertyChangedArgs.NewValue = Type.WriteDataToRValue(args.Data);
                beforePropertyChangedArgs.PortName = pluginOwner.Name;
                BeforePropertyChanged(this, beforePropertyChangedArgs);
                if (beforePropertyChangedArgs.Cancel)
                {
                    cancel = true;
                }
            }

            if (!cancel)
            {
                pluginOwner.SetValueFromData(args.Data);
                EmitPluginChangeEvent();
                changesEmited = true;
            }
            ForceRepaint();
        }

        /// <summary>
        /// The editor covers the value cell minus one pixel, and minus the scaled editor button
        /// plus 10 pixels when the row has an enabled dialog editor. For example, a 200-pixel cell
        /// at scale 1 with a button gives 199 - 26 = 173; widths below 4 are raised to 4.
        /// </summary>
        private Rectangle GetEditPluginBounds(IPluginDataProvider owner, int pluginHeight)
        {
            int editPluginWidth = Manager[ColumnName.Value].Width - 1;
            if (owner.HasEditor && !(owner.Property.IsDisabled))
            {
                editPluginWidth -= ScaleDpiX(EditorImageWidth) + 10;
            }
            if (editPluginWidth < 4)
            {
                editPluginWidth = 4;
            }

            // Placed one pixel right of the column's left grid line and vertically centred within
            // the row, in client coordinates after subtracting the scroll offset.
            return new Rectangle(
                Manager[ColumnName.Value].Left - ScrollOffset.X + 1,
                owner.Property.Top - ScrollOffset.Y + Utilities.CenterOffset(pluginHeight, Manager.LineHeight),
                editPluginWidth,
                pluginHeight);
        }

        private void EmitPluginChangeEvent()
        {
            EmitChangeEvent(ChangeReason.PluginChanged);
        }

        private void EmitEditorChangeEvent()
        {
            EmitChangeEvent(ChangeReason.EditorChanged);
        }

        /// <summary>
        /// Uses pluginOwner, so callers must set it first, as PropertiesControl_DragDrop does; with
        /// no owner nothing is emitted.
        /// </summary>
        internal void EmitChangeEvent(ChangeReason reason)
        {
            EmitChangeEvent(pluginOwner, reason);
        }

        internal void EmitManualChangeEvent(PropertyType.RValue rvalue, ChangeReason reason)
        {
            EmitChangeEvent(rvalue, reason);
        }

        /// <summary>
        /// Builds and raises PropertyChanged for one property, except when item is null, an emit is
        /// already in progress or the property is in ManualNotify mode. A partial sub-value that is
        /// not grouped is reported as its root property, so editing one coordinate of a point sends
        /// the whole point.
        /// </summary>
        internal void EmitChangeEvent(IPluginDataProvider item, ChangeReason reason)
        {
            if (item == null || isEmittingPluginChangeEvent)
                return;
            if (item.Property.HasState(BaseProperty.ItemState.ManualNotify))
            {
                return;
            }
            PropertyChangedArgs args;
            if (item.Property.HasState(BaseProperty.ItemState.Partial) && !item.Property.HasState(BaseProperty.ItemState.Groupped)) // do we have partial editing (like point x/y only)
            {
                BaseProperty resultBaseProperty = item.Property.GetRootProperty();
                IPluginDataProvider result = resultBaseProperty as IPluginDataProvider;
                if (result == null)
                {
                    return;
                }
                // lastEmitedData is refreshed only for values without blobs; otherwise it keeps
                // its previous content.
                if (!Type.CheckForBlobs(result.GetValue()))
                {
                    lastEmitedData = result.GetValueAsUnwrappedData();
                }
                args = new PropertyChangedArgs
                {
                    PortName = result.Name,
                    IsHidden = resultBaseProperty.ValueHidden,
                    Value = result.GetValue(),
                    PropertySender = resultBaseProperty,
                    Reason = reason,
                    AffectedPortName = null
                };
            }
            else
            {
                if (!Type.CheckForBlobs(item.GetValue()))
                {
                    lastEmitedData = item.GetValueAsUnwrappedData();
                }
                args = new PropertyChangedArgs
                {
                    PortName = item.Name,
                    IsHidden = item.Property.ValueHidden,
                    Value = item.GetValue(),
                    PropertySender = item.Property,
                    Reason = reason,
                    AffectedPortName = null
                };
            }

            try
            {
                isEmittingPluginChangeEvent = true;
                // Handlers run inside a redraw suspension, so whatever they change is laid out and
                // painted once when the finally block resumes.
                SuspendRedrawing();
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, args);
                }
            }
            finally
            {
                isEmittingPluginChangeEvent = false;
                ResumeRedrawing();
            }
        }

        /// <summary>
        /// Commits an open inline plugin, e.g. before the host reads the values.
        /// </summary>
        public void FinishChanges()
        {
            if (IsPluginOpen)
            {
                ReleasePlugin(true);
            }
        }

        /// <summary>
        /// Decides which scroll bars are needed and fits them into the space between the header
        /// bottom and the help panel. If the horizontal bar is needed, the vertical check is
        /// repeated with the reduced height. For example, a workspace of 300, content of 290,
        /// minimal width of 500 and a 400-pixel control need a horizontal bar, and then 290 &gt;
        /// 300 - 17 also needs a vertical one.
        /// </summary>
        private void SetUpScrollBars()
        {
            if ((Size.Height == 0) && (Size.Width == 0))
                return;

            int baseTop = HeaderVisible ? headerPanel.Bottom : 0;
            int workspaceHeight = (ContextHelpVisible ? helpPanel.Top : Size.Height) - baseTop;
            int minWidth = Manager.MinimalWidth;
            // The layout height includes the header rows when the header is shown, so that height
            // is subtracted to compare only the item area.
            int minHeight = GetItemsHeight() - (HeaderVisible ? headerPanel.Height : 0);

            bool verticalScrollNeeded = minHeight > workspaceHeight;
            int vsSpace = verticalScrollNeeded ? verticalScrollBar.Width : 0;
            bool horizontalScrollNeeded = minWidth > Size.Width - vsSpace;

            int hsSpace = horizontalScrollNeeded ? horizontalScrollBar.Height : 0;

            if (horizontalScrollNeeded && !verticalScrollNeeded)
            {
                verticalScrollNeeded = minHeight > (workspaceHeight - hsSpace);
                vsSpace = verticalScrollNeeded ? verticalScrollBar.Width : 0;
            }

            if (verticalScrollNeeded)
            {
                verticalScrollBar.Bounds = new Rectangle(
                        ClientRectangle.Right - verticalScrollBar.Width,
                        baseTop,
                        verticalScrollBar.Width,
                        workspaceHeight - hsSpace);
                // The largest reachable position is Maximum - LargeChange: content 800, workspace
                // 300 and no horizontal bar give 500, which scrolls the last row to the bottom
                // edge.
                verticalScrollBar.Maximum = Math.Max(workspaceHeight, minHeight) + hsSpace;
                verticalScrollBar.LargeChange = Math.Max(0, workspaceHeight);
                verticalScrollBar.SmallChange = 10;
                verticalScrollBar.Visible = true;

                int maxPos = verticalScrollBar.Maximum - verticalScrollBar.LargeChange;
                // After a resize or removal, a position beyond the new limit is pulled back so no
                // empty space appears below the last row.
                if (ScrollbarValue > maxPos)
                {
                    ScrollbarValue = maxPos;
                }
            }
            else
            {
                verticalScrollBar.Visible = false;
                if (ScrollbarValue != 0)
                {
                    ScrollbarValue = 0;
                }
            }

            if (horizontalScrollNeeded)
            {
                horizontalScrollBar.Bounds = new Rectangle(
                    0,
                    baseTop + workspaceHeight - horizontalScrollBar.Height,
                    ClientRectangle.Width - vsSpace,
                    horizontalScrollBar.Height);
                horizontalScrollBar.Maximum = minWidth;
                horizontalScrollBar.LargeChange = Math.Max(0, Size.Width - vsSpace);
                horizontalScrollBar.SmallChange = 10;
                horizontalScrollBar.Visible = true;

                int maxPos = horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange;
                if (horizontalScrollBar.Value > maxPos)
                {
                    horizontalScrollBar.Value = maxPos;
                }
            }
            else
            {
                horizontalScrollBar.Visible = false;
                if (horizontalScrollBar.Value != 0)
                {
                    horizontalScrollBar.Value = 0;
                }
            }

            // Keeps the drawing offset in step with the possibly clamped scroll-bar values.
            scrollOffset = new Point(
                horizontalScrollBar.Value,
                ScrollbarValue
                );

            // The workspace excludes the scroll bars but includes the header area; the columns are
            // refitted only when this size actually changes.
            Size newSize = new Size(Size.Width - vsSpace, baseTop + workspaceHeight - hsSpace);

            if (Manager.WorkspaceSize != newSize)
            {
                Manager.WorkspaceSize = newSize;
                Manager.FitColumnsToWorkspaceSize();
                RepaintHeader();
            }

            AdjustHelpPosition();
        }

        /// <summary>
        /// Recomputes every row position from top to bottom, rebuilds the flat navigation list and
        /// the scroll bars, and refreshes the accessibility children. It does nothing while
        /// redrawing is suspended, leaving isLayoutValid false for the next call.
        /// </summary>
        public void InvalidateLayout()
        {
            if (redrawingSuspendedCounter > 0)
            {
                return;
            }

            // Blocks OnPaint until the new positions and scroll bars are consistent.
            disabledForCreatingAccesibleObject = true;

            int pos = 0;
            if (HeaderVisible)
            {
                pos = headerPanel.Header.ComputeLayout(pos);
            }
            foreach (PropertyType.Category category in categories)
            {
                pos = category.ComputeLayout(pos);
            }
            totalItemsHeight = pos;
            flatModel = BuildFlatChildModel();
            isLayoutValid = true;
            SetUpScrollBars();

            disabledForCreatingAccesibleObject = false;

            InvalidateAccessibleObject();
        }

        public void RepaintHeader()
        {
            headerPanel.Invalidate();
        }

        /// <summary>
        /// Repaints when redrawing is not suspended, recomputing the layout first if needed, and
        /// moves any open inline editor to its row's current position so it follows scrolling and
        /// resizing.
        /// </summary>
        public void ForceRepaint()
        {
            if (redrawingSuspendedCounter > 0)
            {
                return;
            }

            if (!isLayoutValid)
            {
                InvalidateLayout();
            }

            Invalidate();
            if (IsPluginOpen && pluginOwner != null)
            {
                Control inlineEditor = editPlugin as Control;
                if (inlineEditor != null)
                {
                    inlineEditor.Bounds = GetEditPluginBounds(pluginOwner, inlineEditor.Height);
                    inlineEditor.Invalidate();
                }
            }
        }

        /// <summary>
        /// Must be balanced by ResumeRedrawing; the callers in this control pair the two calls with
        /// try/finally.
        /// </summary>
        public void SuspendRedrawing()
        {
            redrawingSuspendedCounter++;
        }

        /// <summary>
        /// When the outermost resume runs, the optional-selector column is shown if any top-level
        /// row has an optional type (it is never hidden here), the layout is marked invalid, and
        /// the header and body are repainted.
        /// </summary>
        public void ResumeRedrawing()
        {
            redrawingSuspendedCounter--;
            if (redrawingSuspendedCounter > 0)
            {
                return;
            }

            if (AutomaticHideOptionalSelector && Manager[ColumnName.OptionalSelector].Hidden)
            {
                bool optionalFound = false;
                foreach (PropertyType.Category category in categories)
                {
                    for (int i = 0; i < category.ChildCount; i++)
                    {
                        var presenter = category.GetChild(i) as PropertyType.RowPresenter;
                        if (presenter != null && presenter.HasOptionalType())
                        {
                            Manager.SetColumnVisibility(ColumnName.OptionalSelector, true);
                            optionalFound = true;
                            break;
                        }
                    }
                    if (optionalFound)
                    {
                        break;
                    }
                }
            }

            isLayoutValid = false;
            RepaintHeader();
            ForceRepaint();
        }

        /// <summary>
        /// Asks the host for a value to replace nil; returns null when no handler is attached or
        /// the handler does not set Handled.
        /// </summary>
        public Garmetra.Data GetRestoredValue(PropertyType.RValue property)
        {
            if (RestoreFromNil != null)
            {
                RestoreFromNilArgs args = new RestoreFromNilArgs(property);
                RestoreFromNil(this, args);
                if (args.Handled)
                {
                    return args.Data;
                }
            }
            return null;
        }

        /// <summary>
        /// Paints in two passes: first all category rows, then the column grid lines over the rows,
        /// then the category headers over the lines. The start is shifted up by one pixel and down
        /// by the header height when the header is shown. An out-of-memory error while drawing rows
        /// is logged and the rest of the paint is skipped.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (disabledForCreatingAccesibleObject)
            {
                return;
            }

            int offsetX = -ScrollOffset.X;
            int offsetY = -ScrollOffset.Y;

            e.Graphics.Clear(BackColor);

            Point location = new Point(offsetX, offsetY - 1);
            if (HeaderVisible)
            {
                location.Y += headerPanel.Header.Height;
            }

            Point pos = location;
            foreach (PropertyType.Category category in categories)
            {
                try
                {
                    category.DrawRow(pos, e.Graphics);
                }
                catch (OutOfMemoryException ex)
                {
                    OnOutOfMemoryException(ex);
                    return;
                }
                pos.Y += category.Height;
            }

            // The lines run from the top of the content to the bottom of the last category, so no
            // grid is drawn below the rows.
            DrawColumnLines(e.Graphics, offsetX, offsetY - 1, pos.Y - offsetY + 1);

            pos = location;
            foreach (PropertyType.Category category in categories)
            {
                category.DrawHeader(pos, e.Graphics);
                pos.Y += category.Height;
            }

            // Fills the corner between the two scroll bars when both are visible.
            if (horizontalScrollBar.Visible && verticalScrollBar.Visible)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, Rectangle.FromLTRB(horizontalScrollBar.Right, verticalScrollBar.Bottom, ClientRectangle.Right, ClientRectangle.Bottom));
            }

            if (drawBorder)
            {
                e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
            }
        }

        private void OnOutOfMemoryException(OutOfMemoryException ex)
        {
            LogError(ex.Message);
            LogError("Out of memory error. Please restart the application.");
        }

        /// <summary>
        /// Draws a line at the left edge of every visible column except the first, then one at the
        /// right edge of the last visible column. The backward search stops at column 0 even if
        /// that column is hidden.
        /// </summary>
        private void DrawColumnLines(Graphics context, int offsetX, int offsetY, int length)
        {
            for (int i = 1; i < Manager.ColumnsCount; i++)
            {
                if (Manager[i].Hidden)
                {
                    continue;
                }
                int left = Manager[i].Left;
                context.DrawLine(GridColor, left + offsetX, offsetY, left + offsetX, length + offsetY);
            }
            int lastColumn = Manager.ColumnsCount - 1;
            while (Manager[lastColumn].Hidden && lastColumn != 0)
            {
                --lastColumn;
            }
            int positionX = Manager[lastColumn].Left + Manager[lastColumn].Width;
            context.DrawLine(GridColor, positionX + offsetX, offsetY, positionX + offsetX, length + offsetY);
        }

        /// <summary>
        /// ThumbPosition and EndScroll are ignored; the offset follows every other scroll event,
        /// and Update() paints immediately so the rows move while the thumb is dragged.
        /// </summary>
        private void OnScrollBarPositionChanged(object sender, ScrollEventArgs e)
        {
            if (e == null || e.Type == ScrollEventType.ThumbPosition || e.Type == ScrollEventType.EndScroll)
                return;
            if (sender == verticalScrollBar)
            {
                scrollOffset = new Point(scrollOffset.X, e.NewValue);
            }
            else
            {
                scrollOffset = new Point(e.NewValue, scrollOffset.Y);
            }
            RepaintHeader();
            ForceRepaint();
            Update();
        }

        /// <summary>
        /// Groups the help-panel clamp, scroll-bar update and repaint into one suspension, so the
        /// real relayout and paint happen once, in the finally block.
        /// </summary>
        private void UpdateWorkspaceSize()
        {
            SuspendRedrawing();
            try
            {
                UpdateHelpWorkspace();
                SetUpScrollBars();
                RepaintHeader();
                ForceRepaint();
            }
            finally
            {
                ResumeRedrawing();
            }
        }

        /// <summary>
        /// An open connector menu is closed because it was positioned against the old layout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustHelpPosition();
            HideSelectorMenuIfOpened();
            UpdateWorkspaceSize();
        }

        #endregion

        #region Mouse and keyboard control

        /// <summary>
        /// Returns the first visible column whose right edge lies within 2 pixels of x in content
        /// coordinates; for a column at 100 with width 80, x from 178 to 182 matches.
        /// </summary>
        private ColumnName FindNearestColumn(int x)
        {
            foreach (ColumnManager.ColumnSettings column in Manager.Columns)
            {
                if (!column.Hidden && Math.Abs(column.Left - (x + ScrollOffset.X) + column.Width) < 3)
                {
                    return column.Name;
                }
            }
            return ColumnName.None;
        }

        /// <summary>
        /// Pressing near a column border starts a resize and returns before base.OnMouseDown, so no
        /// MouseDown event is raised for that press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            ColumnName nearestColumn = FindNearestColumn(e.X);
            if (nearestColumn != ColumnName.None)
            {
                isResizingColum = true;
                // The anchor is the column's left edge in client coordinates; OnMouseMove computes
                // the new width as mouse X minus this anchor.
                reszizingColumnAnchor = Manager[nearestColumn].Left - ScrollOffset.X;
                resizingColumn = nearestColumn;
                return;
            }

            base.OnMouseDown(e);
            toolTip.Hide(this);
        }

        /// <summary>
        /// Selects the clicked row and raises SelectedPropertyChanged before selecting. An open
        /// plugin is then committed. A click on the connection column, or on the value of a
        /// connected row, opens the connector menu; otherwise the row receives the click in content
        /// coordinates.
        /// </summary>
        private void OnMouseLeftButtonClick(MouseEventArgs e)
        {
            BaseProperty clickedItem = GetListItemAtXY(e.Location);
            if (clickedItem != null && SelectedPropertyChanged != null)
            {
                SelectedPropertyChanged(this, EventArgs.Empty);
            }

            SelectItem(clickedItem);
            HoveredItem = clickedItem;

            if (IsPluginOpen)
            {
                ReleasePlugin(true);
            }

            if (clickedItem == null)
            {
                return;
            }

            var rvalue = clickedItem as PropertyType.RValue;
            if (rvalue != null)
            {
                // If ExpandConnectorMenu finds nothing to show, the click continues to the row's
                // own handler below.
                if (selectedColumn == ColumnName.Connected || (selectedColumn == ColumnName.Value && rvalue.Connected))
                {
                    if (ExpandConnectorMenu(rvalue))
                    {
                        return;
                    }
                }
            }

            MouseEventArgs workspaceArgs = new MouseEventArgs(MouseButtons.None, 0, e.X + ScrollOffset.X, e.Y + ScrollOffset.Y, 0);
            clickedItem.OnClick(workspaceArgs);
        }

        /// <summary>
        /// Rebuilds the item menu: connection entries first, then the row's own items (a name of
        /// "-" gives a separator), then host-supplied items after a separator. The menu is shown
        /// only if it ended up non-empty, and the next KeyUp is ignored.
        /// </summary>
        private void ShowContextMenu(PropertyType.RowPresenter selected, Point location)
        {
            keyboardEventsLocked = true;
            itemsMenu.Items.Clear();

            if (selected != null)
            {
                IEnumerable<ContextMenuItem> menuItems = selected.GetMenuItems();
                bool separatorRequired;
                AddConnectionPartToMenu(selected, out separatorRequired);

                foreach (ContextMenuItem menuItem in menuItems)
                {
                    if (menuItem.Name == "-")
                    {
                        itemsMenu.Items.Add(new ToolStripSeparator());
                    }
                    else
                    {
                        itemsMenu.Items.Add(new DelegatedMenuItem(menuItem, this));
                    }
                }

                // Index 2 is right after Connect and Remove Connection, which are both present
                // whenever separatorRequired is true.
                if (separatorRequired && itemsMenu.Items.Count > 2)
                {
                    itemsMenu.Items.Insert(2, new ToolStripSeparator());
                }
            }

            if (RequestContextMenuElements != null)
            {
                List<ToolStripMenuItem> additionalItems = new List<ToolStripMenuItem>();
                // The host may replace the list through ref; a separator is added only if it
                // returned at least one item.
                RequestContextMenuElements(this, selected, ref additionalItems);
                if (additionalItems.Any())
                {
                    itemsMenu.Items.Add(new ToolStripSeparator());
                }
                foreach (ToolStripMenuItem additionalItem in additionalItems)
                {
                    itemsMenu.Items.Add(additionalItem);
                }
            }

            if (itemsMenu.Items.Count > 0)
            {
                itemsMenu.Show(this, location);
            }

            keyboardEventsLocked = false;
            ignoreNextKeyUp = true;
        }

        /// <summary>
        /// Right-click commits any open plugin, selects the row under the pointer (or clears the
        /// selection), raises SelectedPropertyChanged and shows the menu at the click point;
        /// nothing happens when the context menu is disabled.
        /// </summary>
        private void OnMouseRightButtonClick(MouseEventArgs e)
        {
            BaseProperty clickedItem = GetListItemAtXY(e.Location);
            var presenter = clickedItem as PropertyType.RowPresenter;

            if (ContextMenuDisabled)
            {
                return;
            }

            if (IsPluginOpen)
            {
                ReleasePlugin(true);
            }

            SelectItem(clickedItem);
            SelectedPropertyChanged?.Invoke(this, EventArgs.Empty);
            ShowContextMenu(presenter, e.Location);
        }

        /// <summary>
        /// While the connector menu is open, a click only closes it. Otherwise left and right
        /// clicks are dispatched with fresh arguments, and any exception is logged.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            try
            {
                if (HideSelectorMenuIfOpened())
                {
                    return;
                }

                MouseEventArgs args = new MouseEventArgs(e.Button, 0, e.X, e.Y, 0);
                if (e.Button == MouseButtons.Left)
                {
                    OnMouseLeftButtonClick(args);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    OnMouseRightButtonClick(args);
                }
            }
            catch (Exception ex)
            {
                WriteError(Tr("Error while editing property"), ex);
            }
        }

        /// <summary>
        /// Handles, in priority order: column resizing, an open connector menu (ignored),
        /// help-panel resizing, then hover, cursor choice, tooltip timing and drag start.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (isResizingColum)
            {
                Cursor = Cursors.VSplit;
                // Width is mouse X minus the anchor, clamped to the column's limits: anchor 100
                // and mouse 250 give 150, unless that lies outside MinWidth..MaxWidth.
                int newWidth = Math.Min(Manager[resizingColumn].MaxWidth, Math.Max(Manager[resizingColumn].MinWidth, e.X - reszizingColumnAnchor));
                Manager[resizingColumn].SetWidth(newWidth);
                Manager.UpdateColumns();
                RepaintHeader();
                // Refresh paints the header synchronously so it keeps up with the drag.
                headerPanel.Refresh();
                Invalidate();
                return;
            }

            if (connectorMenu != null && connectorMenu.Visible)
            {
                return;
            }

            if (helpPanel.IsResizing)
            {
                ResizeHelp(e.Y - helpPanel.Top);
                return;
            }

            mousePosition = e.Location;
            // Updating SelectedColumn repaints on change, since hover drawing depends on the
            // column under the mouse.
            SelectedColumn = Manager.GetColumnName(e.X + ScrollOffset.X);

            if (e.Button == MouseButtons.None)
            {
                bool useDefaultCursor = true;
                bool cursorHandled = false;
                Cursor newCursor = Cursor.Current;

                // Over a column border the split cursor wins and hover handling is skipped for
                // this move.
                if (FindNearestColumn(e.X) != ColumnName.None && HoveredItem != null)
                {
                    Cursor = Cursors.VSplit;
                    return;
                }

                if (HoveredItem != null)
                {
                    // The row gets the first say over the cursor; the rules below check
                    // cursorHandled, except the hidden-selector, optional-selector and panel
                    // rules, which can still override it.
                    HoveredItem.OnMouseOver(selectedColumn, ref useDefaultCursor, ref cursorHandled, ref newCursor);
                }

                var hoveredValue = HoveredItem as PropertyType.RValue;

                // While an inline plugin is open, the cursor is left to the editor for most rules.
                if (IsPluginOpen)
                {
                    cursorHandled = true;
                    useDefaultCursor = false;
                }

                // The hand cursor marks a place that opens the connector menu: the connection
                // column, or the value of a connected row, when there is a connection or at least
                // one source and the row is not disabled.
                if (!cursorHandled && hoveredValue != null
                    && (SelectedColumn == ColumnName.Connected || (SelectedColumn == ColumnName.Value && hoveredValue.Connected))
                    && (hoveredValue.Connected || SourcesAvailableForProperty(hoveredValue) > 0)
                    && !hoveredValue.IsDisabled)
                {
                    newCursor = TallaRo.Studio.Cursors.Hand;
                    useDefaultCursor = false;
                    cursorHandled = true;
                }

                if (SelectedColumn == ColumnName.HiddenSelector && hoveredValue != null && !hoveredValue.Connected && !hoveredValue.IsDisabled && hoveredValue.IsHideable)
                {
                    newCursor = TallaRo.Studio.Cursors.Hand;
                    useDefaultCursor = false;
                    cursorHandled = true;
                }

                if (SelectedColumn == ColumnName.OptionalSelector && hoveredValue != null && !hoveredValue.IsReadonly && !hoveredValue.Connected
                    && (hoveredValue.Optional || hoveredValue.Conditional) && !hoveredValue.IsDisabled)
                {
                    newCursor = TallaRo.Studio.Cursors.Hand;
                    useDefaultCursor = false;
                    cursorHandled = true;
                }

                var dataProvider = HoveredItem as IPluginDataProvider;
                // For rows with a dialog editor or plugin, a disabled row keeps the current
                // cursor; otherwise the value column shows a hand only if the host allows opening,
                // and not over the row whose plugin is already open.
                if (dataProvider != null && !cursorHandled && (dataProvider.HasEditor || dataProvider.HasPlugin) && !HoveredItem.Connected)
                {
                    if (hoveredValue != null && hoveredValue.IsDisabled)
                    {
                        cursorHandled = true;
                    }

                    if (SelectedColumn == ColumnName.Value && !cursorHandled)
                    {
                        bool isEditorOpeningAllowed = true;
                        if (CanOpenEditorOrPlugin != null)
                        {
                            CanOpenEditorOrPlugin(this, dataProvider.Name, out isEditorOpeningAllowed);
                        }

                        if (isEditorOpeningAllowed)
                        {
                            if (!IsPluginOpen || SelectedItem != HoveredItem)
                            {
                                newCursor = TallaRo.Studio.Cursors.Hand;
                            }
                            useDefaultCursor = false;
                        }
                    }
                }

                if (HoveredItem is PropertyType.Panel && SelectedColumn == ColumnName.Value && !HoveredItem.IsReadonly)
                {
                    newCursor = TallaRo.Studio.Cursors.Hand;
                    useDefaultCursor = false;
                }

                // When no rule claimed the cursor, the arrow is forced so a hand from a previous
                // position does not stick.
                if (useDefaultCursor && newCursor != Cursors.Arrow)
                {
                    newCursor = Cursors.Arrow;
                }
                Cursor = newCursor;

                // On a change of hovered row, the tooltip is hidden, both rows are told about the
                // change, the tooltip timer is started and the grid repaints.
                BaseProperty itemUnderMouse = GetListItemAtXY(e.Location);
                if (HoveredItem != itemUnderMouse)
                {
                    toolTip.Hide(this);
                    if (HoveredItem != null)
                    {
                        HoveredItem.OnPropertyHoverChanged(false);
                    }
                    if (itemUnderMouse != null)
                    {
                        itemUnderMouse.OnPropertyHoverChanged(true);
                    }
                    HoveredItem = itemUnderMouse;
                    if (!toolTipTimer.Enabled && itemUnderMouse != null)
                    {
                        toolTipTimer.Enabled = true;
                    }
                    ForceRepaint();
                }
            }

            // A drag starts when the left button is held over a row and e.Location is not inside
            // Bounds; alreadyDraging makes this fire once until a move that does not meet the
            // condition resets it.
            if (e.Button == MouseButtons.Left && HoveredItem is PropertyType.RowPresenter && !Bounds.Contains(e.Location) && !alreadyDraging)
            {
                alreadyDraging = true;
                if (OnStartDrag == null)
                {
                    return;
                }

                SelectItem(HoveredItem);
                if (SelectedItem == null || SelectedItem.IsDisabled)
                {
                    return;
                }

                OnStartDrag(this, SelectedItem);
                return;
            }

            alreadyDraging = false;
        }

        /// <summary>
        /// Ending a column drag refits all columns to the workspace, since the dragged width may
        /// have left a gap or an overflow.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (isResizingColum)
            {
                isResizingColum = false;
                Manager.FitColumnsToWorkspaceSize();
                headerPanel.Invalidate();
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The wheel scrolls only when no plugin is open and the vertical bar is shown: delta -120
        /// moves down 60 pixels, clamped to 0..Maximum-LargeChange.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (connectorMenu != null && connectorMenu.Visible)
            {
                return;
            }

            base.OnMouseWheel(e);

            int scrollDelta = (int)(-e.Delta * MouseWheelScrollRatio);
            if (!IsPluginOpen && verticalScrollBar.Enabled && verticalScrollBar.Visible)
            {
                int newPosition = Math.Max(ScrollOffset.Y + scrollDelta, 0);
                int maxPosition = verticalScrollBar.Maximum - verticalScrollBar.LargeChange;
                if (newPosition > maxPosition)
                {
                    newPosition = maxPosition;
                }
                scrollOffset = new Point(ScrollOffset.X, newPosition);
                ScrollbarValue = newPosition;
                ForceRepaint();
            }
        }

        /// <summary>
        /// Hides the tooltip and stops the timer; the hover state is kept while a plugin is open or
        /// when Cursor.Position is still inside Bounds.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            toolTip.Hide(this);
            toolTipTimer.Enabled = false;

            if (HoveredItem != null && !Bounds.Contains(Cursor.Position) && !IsPluginOpen)
            {
                HoveredItem.OnPropertyHoverChanged(false);
                ForceRepaint();
                HoveredItem = null;
            }
        }

        /// <summary>
        /// Type-to-edit: a printable key on a string row opens its plugin seeded with that
        /// character, and a number character on a numeric row opens the plugin with a value derived
        /// from the key, clamped to the type's limits. Escape closes an open connector menu first.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (e.KeyChar == '\u001b' && HideSelectorMenuIfOpened())
            {
                return;
            }

            if (keyboardEventsLocked)
            {
                return;
            }

            // Only a selected row without an open plugin is handled; fork selectors are excluded
            // below.
            if (!(SelectedItem is PropertyType.RowPresenter) || IsPluginOpen)
            {
                return;
            }

            if (SelectedItem is PropertyType.ForkSelector)
            {
                return;
            }

            try
            {
                var presenter = (PropertyType.RowPresenter)SelectedItem;
                string typeName = presenter.GetTypeAsString();
                var rvalue = presenter as PropertyType.RValue;
                var dataProvider = presenter as IPluginDataProvider;
                if (dataProvider == null)
                {
                    return;
                }

                // The typed character replaces the value and the caret is moved to the end, so
                // typing continues after it.
                if (Utilities.CompareGarmetraType("String", typeName, true, true) && !char.IsControl(e.KeyChar))
                {
                    dataProvider.OpenPlugin(false);
                    if (IsPluginOpen)
                    {
                        Garmetra.Data typedText = new Garmetra.String(new string(e.KeyChar, 1));
                        editPlugin.SetData(typedText);

                        var textBox = editPlugin as TextBox;
                        if (textBox != null)
                        {
                            textBox.DeselectAll();
                            textBox.Select(textBox.Text.Length, 0);
                        }
                    }
                }
                else if (Utilities.CompareGarmetraType("Integer", typeName, true, true) || Utilities.CompareGarmetraType("Real", typeName, true, true)
                    || Utilities.CompareGarmetraType("Double", typeName, true, true) || Utilities.CompareGarmetraType("Long", typeName, true, true))
                {
                    // Characters other than digits, signs or the culture's decimal separator are
                    // ignored, as are rows that are not RValues.
                    if (!IsValidNumberPart(e.KeyChar) || rvalue == null)
                    {
                        return;
                    }

                    char key = e.KeyChar;
                    string editorText = string.Empty;
                    string valueText = new string(key, 1);
                    // A leading minus is shown as "-" in the editor while the value is set to -1,
                    // so the number parsed below is negative.
                    if (key == '-')
                    {
                        editorText = valueText;
                        valueText = "-1";
                    }

                    // For digits, the typed digit is written into the editor text only when the
                    // type has an explicit lower limit; otherwise the editor keeps the text
                    // produced from the assigned value.
                    if (key >= '0' && key <= '9')
                    {
                        var intTypeRef = rvalue.FullTypeRef as Garmetra.IntType;
                        if (intTypeRef != null && intTypeRef.Min != int.MinValue)
                        {
                            editorText = key.ToString();
                        }
                        var floatTypeRef = rvalue.FullTypeRef as Garmetra.FloatType;
                        if (floatTypeRef != null && floatTypeRef.Min != float.NegativeInfinity)
                        {
                            editorText = key.ToString();
                        }
                    }

                    // Integer and Long rows: separators are refused, and the parsed key is checked
                    // against the type's limits. Out-of-range input sets the nearest limit and
                    // marks the key handled; for a range of 10..100, typing 5 sets 10.
                    if (Utilities.CompareGarmetraType("Integer", typeName, true, true) || Utilities.CompareGarmetraType("Long", typeName, true, true))
                    {
                        if (!presenter.IsValueNil())
                        {
                            if (key == ',' || key == '.')
                            {
                                return;
                            }

                            dataProvider.OpenPlugin(false);
                            if (!IsPluginOpen)
                            {
                                return;
                            }

                            int number;
                            // A lone '+' does not parse, so it is marked handled without changing
                            // the value.
                            if (!int.TryParse(valueText, out number))
                            {
                                e.Handled = true;
                                return;
                            }

                            Garmetra.Type fullType = rvalue.FullType;
                            var intLimits = fullType as Garmetra.IntType;
                            if (intLimits != null)
                            {
                                // A '-' on a type whose minimum is 0 or more parses as -1, which
                                // is below the minimum, so the minimum is assigned.
                                if (number < intLimits.Min || number > intLimits.Max || (intLimits.Min >= 0 && key == '-') || (intLimits.Max <= 0 && key == '+'))
                                {
                                    if (number < intLimits.Min)
                                    {
                                        AssignValue(rvalue, intLimits.Min, typeName);
                                    }
                                    else if (number > intLimits.Max)
                                    {
                                        AssignValue(rvalue, intLimits.Max, typeName);
                                    }
                                    e.Handled = true;
                                    return;
                                }
                            }

                            var longLimits = fullType as Garmetra.LongType;
                            if (longLimits != null)
                            {
                                if (number < longLimits.Min || number > longLimits.Max || (longLimits.Min >= 0L && key == '-') || (longLimits.Max <= 0L && key == '+'))
                                {
                                    if (number < longLimits.Min)
                                    {
                                        AssignValue(rvalue, longLimits.Min, typeName);
                                    }
                                    else if (number > longLimits.Max)
                                    {
                                        AssignValue(rvalue, longLimits.Max, typeName);
                                    }
                                    e.Handled = true;
                                    return;
                                }
                            }

                            // In-range input is assigned, and the first TextBox inside the editor
                            // gets the typed text with the caret at the end.
                            AssignValue(rvalue, number, typeName);

                            var editorControl = editPlugin as Control;
                            if (editorControl == null)
                            {
                                return;
                            }

                            foreach (object child in editorControl.Controls)
                            {
                                var textBox = child as TextBox;
                                if (textBox != null)
                                {
                                    if (!string.IsNullOrEmpty(editorText))
                                    {
                                        textBox.Text = editorText;
                                    }
                                    textBox.DeselectAll();
                                    textBox.Select(textBox.Text.Length, 0);
                                    break;
                                }
                            }
                            return;
                        }
                    }

                    // Real and Double rows: a comma maps to value 0 with "," as editor text; the
                    // rest mirrors the integer path with float limits.
                    if (Utilities.CompareGarmetraType("Real", typeName, true, true) || Utilities.CompareGarmetraType("Double", typeName, true, true))
                    {
                        if (!presenter.IsValueNil())
                        {
                            if (key == ',')
                            {
                                valueText = "0";
                                editorText = ",";
                            }

                            dataProvider.OpenPlugin(false);
                            if (!IsPluginOpen)
                            {
                                return;
                            }

                            float number;
                            // A key that does not parse on its own, such as '+', leaves the opened
                            // plugin unchanged.
                            if (!float.TryParse(valueText, out number))
                            {
                                return;
                            }

                            var floatLimits = rvalue.FullType as Garmetra.FloatType;
                            if (floatLimits != null)
                            {
                                if (number < floatLimits.Min || number > floatLimits.Max || (floatLimits.Min >= 0f && key == '-') || (floatLimits.Max <= 0f && key == '+'))
                                {
                                    if (number < floatLimits.Min)
                                    {
                                        AssignValue(rvalue, (decimal)floatLimits.Min, typeName);
                                    }
                                    else if (number > floatLimits.Max)
                                    {
                                        AssignValue(rvalue, (decimal)floatLimits.Max, typeName);
                                    }
                                    e.Handled = true;
                                    return;
                                }
                            }

                            var doubleLimits = rvalue.FullType as Garmetra.DoubleType;
                            if (doubleLimits != null)
                            {
                                if (number < doubleLimits.Min || number > doubleLimits.Max || (doubleLimits.Min >= 0d && key == '-') || (doubleLimits.Max <= 0d && key == '+'))
                                {
                                    if (number < doubleLimits.Min)
                                    {
                                        AssignValue(rvalue, (decimal)doubleLimits.Min, typeName);
                                    }
                                    else if (number > doubleLimits.Max)
                                    {
                                        AssignValue(rvalue, (decimal)doubleLimits.Max, typeName);
                                    }
                                    e.Handled = true;
                                    return;
                                }
                            }

                            // The in-range value is assigned, and the editor shows the typed text,
                            // or the value text when no editor text was set.
                            AssignValue(rvalue, (decimal)number, typeName);

                            var editorControl = editPlugin as Control;
                            if (editorControl != null)
                            {
                                foreach (object child in editorControl.Controls)
                                {
                                    var textBox = child as TextBox;
                                    if (textBox != null)
                                    {
                                        textBox.Text = !string.IsNullOrEmpty(editorText) ? editorText : valueText;
                                        textBox.DeselectAll();
                                        textBox.Select(textBox.Text.Length, 0);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteError(Tr("Error while editing properties."), ex);
            }
        }

        /// <summary>
        /// Builds a new value of the row's type holding the given number and pushes it into the
        /// open plugin. Conditional and optional types first get a non-nil default, and the number
        /// is set into the wrapped value. Without a row, only Integer and Real are built; any other
        /// type sends null.
        /// </summary>
        private void AssignValue(PropertyType.RValue rvalue, decimal value, string itemType)
        {
            Garmetra.Data data;
            if (rvalue == null)
            {
                if (Utilities.CompareGarmetraType("Integer", itemType, true, true))
                {
                    data = new Garmetra.Int((int)value);
                }
                else if (Utilities.CompareGarmetraType("Real", itemType, true, true))
                {
                    data = new Garmetra.Float((float)value);
                }
                else
                {
                    data = null;
                }
                editPlugin.SetData(data);
                return;
            }

            data = rvalue.GetGarmetraType().NewData();
            switch (rvalue.GetGarmetraType().GetRootType().Kind)
            {
                case Garmetra.TypeKind.CONDITIONAL:
                    data.asConditional().AssignDefaultNotNilData();
                    SetValue(value, data.asConditional().Value);
                    editPlugin.SetData(data.asConditional().Value);
                    break;
                case Garmetra.TypeKind.OPTIONAL:
                    data.asOptional().AssignDefaultNotNilData();
                    SetValue(value, data.asOptional().Value);
                    editPlugin.SetData(data.asOptional().Value);
                    break;
                default:
                    SetValue(value, data);
                    editPlugin.SetData(data);
                    break;
            }
        }

        /// <summary>
        /// Stores the number clamped to the data's own Min and Max; the decimal is truncated toward
        /// zero for integer kinds, so 3.7 becomes 3. Kinds other than INT, LONG, FLOAT and DOUBLE
        /// are left unchanged.
        /// </summary>
        private static void SetValue(decimal value, Garmetra.Data data)
        {
            if (data.TypeKind == Garmetra.TypeKind.INT)
            {
                Garmetra.Int intData = data.asInt();
                intData.Value = Math.Min(intData.Max, Math.Max(intData.Min, (int)value));
                return;
            }

            if (data.TypeKind == Garmetra.TypeKind.LONG)
            {
                Garmetra.Long longData = data.asLong();
                longData.Value = Math.Min(longData.Max, Math.Max(longData.Min, (long)value));
                return;
            }

            if (data.TypeKind == Garmetra.TypeKind.FLOAT)
            {
                Garmetra.Float floatData = data.asFloat();
                floatData.Value = Math.Min(floatData.Max, Math.Max(floatData.Min, (float)value));
                return;
            }

            if (data.TypeKind == Garmetra.TypeKind.DOUBLE)
            {
                Garmetra.Double doubleData = data.asDouble();
                doubleData.Value = Math.Min(doubleData.Max, Math.Max(doubleData.Min, (double)value));
            }
        }

        /// <summary>
        /// Runs shortcuts on key release for the selected row. Panels react to Enter and Space
        /// first. Row shortcuts apply only when no plugin is open, and most are skipped for
        /// read-only rows. Exceptions are logged.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (keyboardEventsLocked)
            {
                return;
            }

            if (ignoreNextKeyUp)
            {
                ignoreNextKeyUp = false;
                return;
            }

            try
            {
                var panel = SelectedItem as PropertyType.Panel;
                if (panel != null && (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space))
                {
                    panel.PressButton();
                }

                var presenter = SelectedItem as PropertyType.RowPresenter;
                if (presenter == null || IsPluginOpen)
                {
                    return;
                }

                bool expandable = SelectedItem.Expandable;

                // Copy and paste also require a RequestIoOperation handler.
                if (e.KeyData == (Keys.Control | Keys.C) && presenter.CanCopyValue() && IoOperationsEnabled && !presenter.IsReadonly)
                {
                    presenter.CopyValue();
                }
                else if (e.KeyData == (Keys.Control | Keys.V) && presenter.CanPasteValue() && IoOperationsEnabled && !presenter.IsReadonly)
                {
                    presenter.PasteValue();
                }
                else if (e.KeyData == Keys.Right)
                {
                    if (expandable)
                    {
                        presenter.Expand();
                        ForceRepaint();
                    }
                }
                else if (e.KeyData == Keys.Left)
                {
                    if (expandable)
                    {
                        presenter.Collapse();
                        ForceRepaint();
                    }
                }
                else if (e.KeyData == Keys.Space && presenter is IPluginDataProvider && !presenter.IsReadonly)
                {
                    var dataProvider = (IPluginDataProvider)presenter;
                    if (dataProvider.HasEditor)
                    {
                        dataProvider.OpenEditor();
                    }
                    else if (dataProvider.HasPlugin)
                    {
                        dataProvider.OpenPlugin(false);
                    }

                    if (dataProvider.HasEditor || dataProvider.HasPlugin)
                    {
                        ForceRepaint();
                    }
                }
                else if (e.KeyData == (Keys.Control | Keys.H) && presenter.IsHideable && !presenter.IsReadonly)
                {
                    if (presenter.ValueHidden)
                    {
                        presenter.Show();
                    }
                    else
                    {
                        presenter.Hide();
                    }
                }
                else if (e.KeyData == (Keys.Control | Keys.E)
                    && (presenter.HasState(BaseProperty.ItemState.CanBeDisabled) || presenter.HasState(BaseProperty.ItemState.Disabled))
                    && !presenter.IsReadonly)
                {
                    if (presenter.HasState(BaseProperty.ItemState.Disabled))
                    {
                        presenter.Show();
                    }
                    else
                    {
                        presenter.SetState(BaseProperty.ItemState.Disabled, true);
                        presenter.Hide();
                    }
                }
                else if (e.KeyData == (Keys.Control | Keys.P) && !presenter.Connected && !presenter.IsReadonly)
                {
                    if (presenter.Nillable)
                    {
                        if (presenter.IsValueNil())
                        {
                            presenter.RestoreFromNil();
                        }
                        else
                        {
                            presenter.SetNil();
                        }
                    }
                }
                else if (e.KeyData == (Keys.Control | Keys.D) && !presenter.Connected && !presenter.IsReadonly)
                {
                    if (presenter.HideSettingDefaultValue || presenter.IsManuallyDefault)
                    {
                        return;
                    }
                    presenter.SetDefaultData();
                }
                else if (e.KeyData == Keys.Apps)
                {
                    // The menu position uses the control's Left and Top plus the row's offset from
                    // the visible top.
                    int itemOffset = presenter.Top - ScrollOffset.Y;
                    ShowContextMenu(presenter, new Point(Left, Top + itemOffset));
                }
            }
            catch (Exception ex)
            {
                WriteError(Tr("Error while editing properties."), ex);
            }
        }

        /// <summary>
        /// Accepts digits, either sign and the current culture's decimal separator; a
        /// multi-character separator can never equal a single key.
        /// </summary>
        private static bool IsValidNumberPart(char c)
        {
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            return char.IsDigit(c) || c == '-' || c == '+' || decimalSeparator == new string(c, 1);
        }

        protected override void OnEnter(EventArgs e)
        {
            controlLeft = false;
        }

        /// <summary>
        /// Called from ProcessCmdKey, so auto-repeat works. Ctrl+Z and Ctrl+Y go to the host. Tab
        /// and Shift+Tab commit any plugin and move between selectable visible rows, opening the
        /// next row's plugin quickly. Up and Down wrap around at the ends.
        /// </summary>
        protected bool RepeatOnKeyDown(Keys e)
        {
            if (e == (Keys.Control | Keys.Z))
            {
                RequestUndo?.Invoke(this, EventArgs.Empty);
                return true;
            }

            if (e == (Keys.Control | Keys.Y))
            {
                RequestRedo?.Invoke(this, EventArgs.Empty);
                return true;
            }

            if (e == (Keys.Shift | Keys.Tab) || e == Keys.Tab)
            {
                if (controlLeft)
                {
                    return false;
                }

                if (IsPluginOpen)
                {
                    ReleasePlugin(true);
                    Focus();
                }

                BaseProperty nextItem = (e & Keys.Shift) != 0 ? GetPreviousItem(SelectedItem) : GetNextItem(SelectedItem);
                SelectItem(nextItem);

                // Running past either end clears the selection and returns false, so the default
                // Tab handling can move focus out; controlLeft makes the following Tab do the
                // same.
                if (nextItem == null)
                {
                    controlLeft = true;
                    return false;
                }

                var rvalue = nextItem as PropertyType.RValue;
                if (rvalue != null && rvalue.HasPlugin)
                {
                    rvalue.OpenPlugin(true);
                    ForceRepaint();
                }
                return true;
            }

            // Arrow keys are left to an open plugin.
            if (IsPluginOpen)
            {
                return false;
            }

            if (e == Keys.Down || e == Keys.Up)
            {
                BaseProperty item = e == Keys.Up ? GetPreviousItem(SelectedItem) : GetNextItem(SelectedItem);
                if (item == null)
                {
                    // Wraparound: past the last row Down goes to the first selectable row, and
                    // past the first row Up goes to the last.
                    item = e == Keys.Up ? GetPreviousItem(null) : GetNextItem(null);
                }
                SelectItem(item);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Enter commits an open plugin, or opens the selected RValue's dialog editor or plugin;
        /// Escape cancels an open plugin. Other keys go through RepeatOnKeyDown, then the base
        /// class.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, Keys keyData)
        {
            if (keyboardEventsLocked)
            {
                return base.ProcessCmdKey(ref m, keyData);
            }

            if (keyData == Keys.Return)
            {
                if (IsPluginOpen)
                {
                    ReleasePlugin(true);
                    ForceRepaint();
                    return true;
                }

                var rvalue = SelectedItem as PropertyType.RValue;
                if (rvalue != null)
                {
                    if (rvalue.HasEditor)
                    {
                        rvalue.OpenEditor();
                    }
                    else if (rvalue.HasPlugin)
                    {
                        rvalue.OpenPlugin(false);
                    }

                    if (rvalue.HasEditor || rvalue.HasPlugin)
                    {
                        ForceRepaint();
                    }
                    return true;
                }
            }
            else if (keyData == Keys.Escape)
            {
                if (IsPluginOpen)
                {
                    ReleasePlugin(false);
                    ForceRepaint();
                    return true;
                }
            }
            else if (RepeatOnKeyDown(keyData))
            {
                return true;
            }

            return base.ProcessCmdKey(ref m, keyData);
        }

        internal void OnRequestPortInstatiation(PropertyType.RowPresenter property)
        {
            RequestPortInstatiation?.Invoke(this, new PortActionArgs(property));
        }

        /// <summary>
        /// Leaving the control commits the inline edit and closes the connector menu.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (IsPluginOpen)
            {
                bool acceptInlineEditor = true;
                ReleasePlugin(acceptInlineEditor);
            }
            HideSelectorMenuIfOpened();
            base.OnLeave(e);
        }

        /// <summary>
        /// Returns the value the BeforeHide handler writes to its out parameter, or true when no
        /// handler is attached.
        /// </summary>
        public bool IsHideAvaiable()
        {
            if (BeforeHide != null)
            {
                bool cancel;
                BeforeHide(this, out cancel);
                return cancel;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Rows without the Selectable state are replaced by null, which clears the selection. A
        /// non-null selection resets controlLeft and is scrolled into view before the repaint.
        /// </summary>
        public void SelectItem(BaseProperty itemToSelect)
        {
            if (SelectedItem == itemToSelect)
            {
                return;
            }

            if (SelectedItem != null)
            {
                SelectedItem.OnPropertySelectChanged(false);
            }

            if (itemToSelect != null)
            {
                if (itemToSelect.HasState(BaseProperty.ItemState.Selectable))
                {
                    itemToSelect.OnPropertySelectChanged(true);
                }
                else
                {
                    itemToSelect = null;
                }
            }

            if (itemToSelect != null)
            {
                controlLeft = false;
            }

            SelectedItem = itemToSelect;

            helpPanel.Invalidate();

            ShowSelectedItem();
            ForceRepaint();
        }

        /// <summary>
        /// Recomputes the layout if needed; returns null when the flat list is missing or empty.
        /// </summary>
        protected BaseProperty GetFirstItem()
        {
            if (!isLayoutValid)
            {
                InvalidateLayout();
            }

            if (flatModel == null)
            {
                return null;
            }
            if (flatModel.Count == 0)
            {
                return null;
            }
            return flatModel[0];
        }

        protected BaseProperty GetLastItem()
        {
            if (!isLayoutValid)
            {
                InvalidateLayout();
            }

            if (flatModel == null)
            {
                return null;
            }
            if (flatModel.Count == 0)
            {
                return null;
            }
            return flatModel[flatModel.Count - 1];
        }

        /// <summary>
        /// With null, returns the first selectable visible row; otherwise scans the flat list and
        /// returns the next such row after previous, or null when there is none or previous is not
        /// in the list.
        /// </summary>
        protected BaseProperty GetNextItem(BaseProperty previous)
        {
            if (previous == null)
            {
                BaseProperty current = GetFirstItem();
                if (current == null)
                {
                    return null;
                }
                BaseProperty lastItem = current;
                // The lastItem check stops the recursive walk from cycling back to the row it
                // started from.
                while (!current.HasState(BaseProperty.ItemState.Selectable) || !current.Visible)
                {
                    current = GetNextItem(current);
                    if (current == null || (current == lastItem))
                    {
                        return null;
                    }
                }
                return current;
            }
            bool found = false;

            foreach (var item in flatModel)
            {
                if (found && item.HasState(BaseProperty.ItemState.Selectable) && item.Visible)
                {
                    return item;
                }
                if (item == previous)
                {
                    found = true;
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of GetNextItem that scans the flat list backwards.
        /// </summary>
        protected BaseProperty GetPreviousItem(BaseProperty following)
        {
            if (following == null)
            {
                BaseProperty current = GetLastItem();
                if (current == null)
                {
                    return null;
                }
                BaseProperty lastItem = current;
                while (!current.HasState(BaseProperty.ItemState.Selectable) || !current.Visible)
                {
                    current = GetPreviousItem(current);
                    if (current == null || (current == lastItem))
                    {
                        return null;
                    }
                }
                return current;
            }

            bool found = false;
            for (int i = flatModel.Count - 1; i >= 0; i--)
            {
                if (found && flatModel[i].HasState(BaseProperty.ItemState.Selectable) && flatModel[i].Visible)
                {
                    return flatModel[i];
                }
                if (flatModel[i] == following)
                {
                    found = true;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the cached height, recomputing the layout first when it is stale.
        /// </summary>
        private int GetItemsHeight()
        {
            if (isLayoutValid)
            {
                return totalItemsHeight;
            }

            InvalidateLayout();
            return totalItemsHeight;
        }

        /// <summary>
        /// Adds every child of element, but descends only into expanded children; Visible and
        /// Selectable are checked later by the navigation methods.
        /// </summary>
        private void getVisibleChilds(BaseProperty element, List<BaseProperty> list)
        {
            for (int i = 0; i < element.ChildCount; i++)
            {
                list.Add(element.GetChild(i));
                if (element.GetChild(i).Expanded)
                {
                    getVisibleChilds(element.GetChild(i), list);
                }
            }
        }

        #endregion

        #region Data presentation

        /// <summary>
        /// Adds a top-level row to the category with the given title, creating the category on
        /// first use (a null title forms its own category). Rows owned by another control are
        /// rejected with an exception. Adding a row with an optional type shows the
        /// optional-selector column.
        /// </summary>
        public BaseProperty AddProperty(BaseProperty newProperty, string categoryName)
        {
            if (newProperty == null) return null;
            if (newProperty.ParentController != this)
                throw new Exception("Property has different parent");

            if ((newProperty is PropertyType.RowPresenter) && ((newProperty as PropertyType.RowPresenter).HasOptionalType()) && AutomaticHideOptionalSelector)
            {
                Manager.SetColumnVisibility(ColumnName.OptionalSelector, true);
                RepaintHeader();
            }

            PropertyType.Category category = categories.Find(c => c.Title == categoryName);
            if (category == null)
            {
                category = new PropertyType.Category(this, categoryName);
                categories.Add(category);
            }

            category.AddChild(newProperty);
            isLayoutValid = false;
            UpdateWorkspaceSize();

            return newProperty;
        }

        public BaseProperty AddProperty(BaseProperty newProperty)
        {
            return AddProperty(newProperty, null);
        }

        /// <summary>
        /// Uses culture-sensitive string.Compare, so a null title sorts before all others.
        /// </summary>
        public void SortCategories()
        {
            categories.Sort((a, b) => string.Compare(a.Title, b.Title));
            isLayoutValid = false;
            ForceRepaint();
        }

        /// <summary>
        /// Finds only direct children of categories; nested rows are not searched, and an emptied
        /// category stays in the list.
        /// </summary>
        public void RemoveProperty(BaseProperty property)
        {
            foreach (PropertyType.Category category in categories)
            {
                for (int i = 0; i < category.ChildCount; i++)
                {
                    BaseProperty current = category.GetChild(i);
                    if (current == property)
                    {
                        category.RemoveChild(current);
                        isLayoutValid = false;

                        InvalidateLayout();

                        UpdateWorkspaceSize();
                        SetUpScrollBars();
                        ForceRepaint();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Searches only direct children and only RowPresenters, returning the first whose Name
        /// matches exactly.
        /// </summary>
        public BaseProperty GetPropertyByName(BaseProperty parentGroup, string name)
        {
            if (parentGroup == null)
                return null;

            for (var i = 0; i < parentGroup.ChildCount; i++)
            {
                var currentWithoutIndices = parentGroup.GetChild(i);
                var current = currentWithoutIndices as PropertyType.RowPresenter;
                if (current != null && current.Name == name)
                    return currentWithoutIndices;
            }

            return null;
        }

        /// <summary>
        /// Compares tags with == on object, which is reference equality, so boxed values with equal
        /// content do not match.
        /// </summary>
        public BaseProperty GetPropertyByTag(BaseProperty parentGroup, object tag)
        {
            if (parentGroup == null)
                return null;

            for (var i = 0; i < parentGroup.ChildCount; i++)
            {
                var current = parentGroup.GetChild(i);
                if (current.Tag == tag)
                    return current;
            }

            return null;
        }

        public BaseProperty GetPropertyByName(string name)
        {
            foreach (var category in categories)
            {
                var property = GetPropertyByName(category, name);
                if (property != null)
                    return property;
            }
            return null;
        }

        public BaseProperty GetPropertyByTag(object tag)
        {
            foreach (var category in categories)
            {
                var property = GetPropertyByTag(category, tag);
                if (property != null)
                    return property;
            }
            return null;
        }

        /// <summary>
        /// Empties the grid: an open plugin is committed unless closePlugin is false, the
        /// selection, emitted-value tracking and Rerun state are reset, and the connector menu is
        /// closed. With categories present, they are cleared, the optional column is hidden, and a
        /// full garbage collection is forced.
        /// </summary>
        public void ClearProperties(bool closePlugin = true)
        {
            if (closePlugin)
            {
                ReleasePlugin(true);
            }
            lastEmitedData = null;
            HideSelectorMenuIfOpened();
            SelectedItem = null;
            if (redrawingSuspendedCounter == 0)
            {
                helpPanel.Invalidate();
            }
            Rerun = RerunState.Unknown;

            if (categories.Count == 0)
                return;

            foreach (PropertyType.Category category in categories)
            {
                category.Clear();
            }
            categories.Clear();

            if (AutomaticHideOptionalSelector)
            {
                Manager.SetColumnVisibility(ColumnName.OptionalSelector, false);
                RepaintHeader();
            }

            isLayoutValid = false;
            SetUpScrollBars();
            ForceRepaint();

            flatModel = null;
            ForceGCCollect();
        }

        /// <summary>
        /// Returns null for points outside the client area or over the header, scroll bars or help
        /// panel; otherwise the category hit test runs in content coordinates.
        /// </summary>
        private BaseProperty GetListItemAtXY(Point p)
        {
            if (!isLayoutValid)
            {
                InvalidateLayout();
            }

            if (!ClientRectangle.Contains(p))
            {
                return null;
            }
            if ((HeaderVisible) && (p.Y < headerPanel.Bottom))
            {
                return null;
            }
            if ((horizontalScrollBar.Visible) && (p.Y > horizontalScrollBar.Top))
            {
                return null;
            }
            if ((bottomHelpVisible) && (p.Y > helpPanel.Top))
            {
                return null;
            }
            if ((verticalScrollBar.Visible) && (p.X > verticalScrollBar.Left))
            {
                return null;
            }

            int x = p.X + ScrollOffset.X, y = p.Y + ScrollOffset.Y;

            foreach (PropertyType.Category category in categories)
            {
                BaseProperty result = category.GetItemAtXY(x, y);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the rows reachable through expanded parents in display order; InvalidateLayout
        /// stores the result in flatModel.
        /// </summary>
        private List<BaseProperty> BuildFlatChildModel()
        {
            var retList = new List<BaseProperty>();
            if (categories == null)
            {
                return null;
            }
            foreach (PropertyType.Category category in categories)
            {
                getVisibleChilds(category, retList);
            }
            return retList;
        }

        /// <summary>
        /// Raises PropertyChanged for an RValue on request of other code, with AffectedPortName
        /// naming the changed sub-part; rows in ManualNotify mode are skipped.
        /// </summary>
        public void UpdateData(BaseProperty baseItem, ChangeReason reason, string fullName)
        {
            if (baseItem == null || !(baseItem is PropertyType.RValue))
            {
                return;
            }
            PropertyType.RValue item = (PropertyType.RValue)baseItem;
            if (item.HasState(BaseProperty.ItemState.ManualNotify))
            {
                return;
            }
            PropertyChangedArgs args = new PropertyChangedArgs
            {
                PortName = item.Name,
                IsHidden = item.ValueHidden,
                Value = item.GetValue(),
                PropertySender = baseItem,
                Reason = reason,
                AffectedPortName = fullName
            };

            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Raises PropertyChanged with caller-supplied values and no ManualNotify check.
        /// </summary>
        public void UpdateData(BaseProperty baseItem, string portName, bool hidden, Garmetra.Struct data, ChangeReason reason, string fullName)
        {
            PropertyChangedArgs args = new PropertyChangedArgs
            {
                PortName = portName,
                IsHidden = hidden,
                Value = data,
                PropertySender = baseItem,
                Reason = reason,
                AffectedPortName = fullName
            };

            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        internal void ShowSelectedItem()
        {
            if (SelectedItem != null)
            {
                ScrollToItem(SelectedItem);
            }
        }

        /// <summary>
        /// Scrolls just enough to bring one row fully into view. With scroll 150, header 25 and a
        /// row at 100, start - top is -75, giving position 75. A row at 500 with line height 20 and
        /// workspace height 300 gives 220. No repaint is made here; callers repaint.
        /// </summary>
        internal void ScrollToItem(BaseProperty item)
        {
            if (item == null)
            {
                return;
            }

            int start = item.Top - ScrollOffset.Y;
            int end = item.Top - ScrollOffset.Y + Manager.LineHeight;

            int bottomLimit = Manager.WorkspaceSize.Height - (horizontalScrollBar.Visible ? horizontalScrollBar.Height : 0);
            int topLimit = HeaderVisible ? Manager.HeaderHeight : 0;

            if (start - topLimit < 0)
            {
                ScrollbarValue = Math.Max(0, ScrollbarValue + (start - topLimit));
            }
            else if (end > bottomLimit)
            {
                ScrollbarValue = Math.Min(ScrollbarValue + (end - bottomLimit), verticalScrollBar.Maximum);
            }
            scrollOffset = new Point(horizontalScrollBar.Value, ScrollbarValue);
        }

        /// <summary>
        /// Session keys extend the parent's key with ".childIndex", e.g. "Region.2" then
        /// "Region.2.0"; a child is expanded and recursed into only when its key was stored.
        /// </summary>
        private void tryToExpandChildren(BaseProperty value, List<string> session, string ident)
        {
            for (var i = 0; i < value.ChildCount; i++)
            {
                var child = value.GetChild(i) as PropertyType.RValue;
                if (child == null)
                    continue;

                var name = ident + "." + i;
                if (child.Expandable && session.Any(childName => childName == name))
                {
                    child.Expand();
                    tryToExpandChildren(child, session, name);
                }
            }
        }

        /// <summary>
        /// Stores the key of every expanded RValue descendant, using the same key scheme that
        /// tryToExpandChildren reads.
        /// </summary>
        private void tryToStoreChildren(BaseProperty value, List<string> session, string ident)
        {
            for (var i = 0; i < value.ChildCount; i++)
            {
                var child = value.GetChild(i) as PropertyType.RValue;
                if ((child != null) && child.Expanded)
                {
                    var name = ident + "." + i;
                    session.Add(name);
                    tryToStoreChildren(child, session, name);
                }
            }
        }

        /// <summary>
        /// Restores scroll positions only when the workspace size matches the recorded one, then
        /// collapses every top-level RValue and re-expands those recorded as "Name.index".
        /// </summary>
        private void RestoreSession(int sessionId)
        {
            if (Manager.WorkspaceSize.Width == sessions[sessionId].Width) // scrollbar position makes sense only with same width of editor
            {
                horizontalScrollBar.Value = Math.Min(sessions[sessionId].HorizontalPos, horizontalScrollBar.Maximum);
                scrollOffset = new Point(
                        horizontalScrollBar.Value,
                        ScrollbarValue
                    );
            }

            if (Manager.WorkspaceSize.Height == sessions[sessionId].Height) // scrollbar position makes sense only with same height of editor
            {
                ScrollbarValue = Math.Min(sessions[sessionId].VerticalPos, verticalScrollBar.Maximum);
                scrollOffset = new Point(
                        horizontalScrollBar.Value,
                        ScrollbarValue
                    );
            }

            foreach (var category in categories)
            {
                for (int i = 0; i < category.ChildCount; i++)
                {
                    var current = category.GetChild(i) as PropertyType.RValue;
                    if (current == null)
                        continue;

                    var name = current.Name + "." + i;
                    if (current.Expanded)
                        current.Collapse();

                    if (current.Expandable && sessions[sessionId].Toggled.Any(elementName => name == elementName))
                    {
                        current.Expand();
                    }
                    if (current.Expanded)
                    {
                        tryToExpandChildren(current, sessions[sessionId].Toggled, name);
                    }

                }
            }
        }

        /// <summary>
        /// Restores a stored session with this name, or creates a new one after trimming the oldest
        /// entries; either way the name becomes the one EndSession will record into.
        /// </summary>
        public void StartSession(string name)
        {
            lastSessionId = name;
            for (int i = 0; i < sessions.Count; i++)
            {
                if (sessions[i].Name == name)
                {
                    RestoreSession(i);
                    return;
                }
            }

            while (sessions.Count > MaxSessionStored)
            {
                sessions.RemoveAt(0);
            }
            sessions.Add(new SessionHistory(name));
        }

        /// <summary>
        /// Records the scroll position, workspace size and expanded rows into the current session.
        /// When any visible row is indented deeper than level 2, the size is stored as -1, so
        /// RestoreSession never restores the scroll positions for it.
        /// </summary>
        public void EndSession()
        {
            if (string.IsNullOrEmpty(lastSessionId))
            {
                return;
            }

            foreach (var session in sessions)
            {
                if (session.Name == lastSessionId)
                {
                    session.HorizontalPos = horizontalScrollBar.Value;
                    session.VerticalPos = ScrollbarValue;
                    session.Width = Manager.WorkspaceSize.Width;
                    session.Height = Manager.WorkspaceSize.Height;
                    session.Toggled.Clear();

                    if (flatModel != null)
                        for (var m = 0; m != flatModel.Count; m++)
                        {
                            if (flatModel[m].IntendLevel > 2)
                            {
                                session.Height = -1;
                                session.Width = -1;
                                break;
                            }
                        }

                    foreach (var category in categories)
                    {
                        for (int i = 0; i < category.ChildCount; i++)
                        {
                            var current = category.GetChild(i) as PropertyType.RValue;
                            if ((current != null) && current.Expandable && current.Expanded)
                            {
                                var name = current.Name + "." + i;
                                session.Toggled.Add(name);
                                tryToStoreChildren(current, session.Toggled, name);
                            }
                        }
                    }

                    break;
                }
            }
            lastSessionId = "";
        }

        /// <summary>
        /// Records any open session before switching to the named one.
        /// </summary>
        public void TryContinue(string name)
        {
            if (!string.IsNullOrEmpty(lastSessionId))
            {
                EndSession();
            }
            StartSession(name);
        }

        /// <summary>
        /// Scroll positions, workspace size and expanded-row keys recorded for one named session.
        /// </summary>
        private class SessionHistory
        {
            public readonly string Name;
            public int HorizontalPos;
            public int VerticalPos;
            public int Width;
            public int Height;
            public readonly List<string> Toggled;

            public SessionHistory(string name)
            {
                Name = name;
                Toggled = new List<string>();
            }
        }

        #region DataEditor interface

        private void OnRequestResources(string name, out List<IDataResource> resources, out IEditorState state)
        {
            if (RequestResources != null)
            {
                RequestResources(this, name, out resources, out state);
            }
            else
            {
                resources = null;
                state = null;
            }
        }

        /// <summary>
        /// Returns null without an image provider, and then leaves the dialog's resources and state
        /// untouched; otherwise it fetches them from the host for the owner's full name and hands
        /// them to the dialog.
        /// </summary>
        private List<IDataResource> GetEditorResources()
        {
            if (imagesProvider == null)
            {
                return null;
            }

            string portName = pluginOwner.GetFullName();

            List<IDataResource> resources;
            IEditorState state;
            OnRequestResources(portName, out resources, out state);
            dialogEditor.SetResources(resources);
            dialogEditor.State = state;

            return resources;
        }


        /// <summary>
        /// Shows the dialog modally. On OK the result is read, offered to BeforePropertyChanged,
        /// applied inside a redraw suspension, reported, and the dialog's background image,
        /// coordinate system and state are stored back through the image provider. EditorClosed is
        /// raised after OK and after cancel, and the dialog is always disposed and the owner
        /// cleared.
        /// </summary>
        private void ShowEditorDialog()
        {
            if (pluginOwner == null || dialogEditor == null)
                return;

            try
            {
                var resources = GetEditorResources();

                if (dialogEditor.ShowDialog(this) == DialogResult.OK)
                {
                    bool cancel = false;
                    Garmetra.Data newValue = null;

                    try
                    {
                        // An out-of-memory error while reading the result is logged and leaves
                        // newValue null, so the value is not assigned.
                        newValue = (Garmetra.Data)dialogEditor.GetData();
                    }
                    catch (OutOfMemoryException ex)
                    {
                        OnOutOfMemoryException(ex);
                    }

                    if (BeforePropertyChanged != null)
                    {
                        BeforePropertyChangedArgs beforePropertyChangedArgs = new BeforePropertyChangedArgs();
                        beforePropertyChangedArgs.NewValue = Type.WriteDataToRValue(newValue);
                        beforePropertyChangedArgs.PortName = pluginOwner.Name;
                        BeforePropertyChanged(this, beforePropertyChangedArgs);
                        if (beforePropertyChangedArgs.Cancel)
                        {
                            cancel = true;
                        }
                    }

                    try
                    {
                        SuspendRedrawing();
                        if (newValue != null && !cancel)
                        {
                            pluginOwner.SetValueFromData(newValue);
                        }
                    }
                    finally
                    {
                        ResumeRedrawing();
                    }

                    EmitEditorChangeEvent();
                    ForceRepaint();

                    if (imagesProvider != null)
                    {
                        List<IDataResource> newResources = dialogEditor.GetResources();

                        IDataResource coordinateSystem = null;
                        BackgroundImageResource backgroundImage = null;

                        string portName = pluginOwner.GetFullName();

                        if (newResources != null)
                        {
                            // A single coordinate system is preferred; a collection is used only
                            // when none is present.
                            coordinateSystem = newResources.OfType<CoordinateSystemResource>().FirstOrDefault();
                            if (coordinateSystem == null)
                            {
                                coordinateSystem = newResources.OfType<CoordinateSystemCollectionResource>().FirstOrDefault();
                            }
                            backgroundImage = newResources.OfType<BackgroundImageResource>().FirstOrDefault();
                        }
                        imagesProvider.SetDefaultBackgroundImage(portName, backgroundImage);
                        imagesProvider.SetDefaultCoordinateSystem(portName, coordinateSystem, (resources != null) ? resources.OfType<CoordinateSystemResource>() : null);
                        imagesProvider.SetEditorState(portName, dialogEditor.State);
                    }
                }

                if (EditorClosed != null)
                {
                    string portName = "";
                    PropertyType.RValue rvalue = pluginOwner as PropertyType.RValue;
                    if (rvalue != null)
                    {
                        portName = rvalue.GetFullName();
                    }
                    EditorClosed(this, portName, dialogEditor);
                }
            }
            catch (Exception ex)
            {
                WriteError(Tr("Error while setting property value from value editor."), ex);
            }
            finally
            {
                dialogEditor.Dispose();
                dialogEditor = null;
                pluginOwner = null;
            }
        }

        #endregion DataEditor interface

        /// <summary>
        /// Swaps a row for a new one at the same index: top-level rows are located in the
        /// categories, nested rows through their parent; nothing changes when the old row is not
        /// found.
        /// </summary>
        internal void ReplaceProperty(BaseProperty oldValue, BaseProperty newValue)
        {
            BaseProperty root = oldValue.GetRootProperty();
            BaseProperty containingCategory = null;
            int index = -1;
            bool found = false;

            if (root == oldValue)
            {
                foreach (PropertyType.Category category in categories)
                {
                    for (int i = 0; i < category.ChildCount; i++)
                    {
                        if (category.GetChild(i) == oldValue)
                        {
                            containingCategory = category;
                            index = i;
                            found = true;
                            break;
                        }
                    }
                }
            }
            else if (oldValue.Parent != null)
            {
                containingCategory = oldValue.Parent;
                found = true;
                index = containingCategory.GetChildIndex(oldValue);
            }

            if (found && containingCategory != null && index != -1)
            {
                containingCategory.SetChild(index, newValue);
                InvalidateLayout();
                ForceRepaint();
            }
        }

        /// <summary>
        /// Asks the host to apply the default value; the row itself is the event sender. Returns
        /// the handler's Handled flag, or false without a handler.
        /// </summary>
        internal bool RemoteSetDefaultData(PropertyType.RValue item)
        {
            if (SetDefaultData == null)
            {
                return false;
            }
            PortActionArgs args = new PortActionArgs(item);
            SetDefaultData(item, args);

            return args.Handled;
        }

        /// <summary>
        /// Drops are accepted only without an open plugin, for a tuple of type name and value, over
        /// an RValue whose type name matches, or whose wrapped type matches for optional and
        /// conditional rows.
        /// </summary>
        private bool CanDropData(IDataObject source, int x, int y)
        {
            if (IsPluginOpen)
            {
                return false;
            }

            if (!source.GetDataPresent(typeof(Tuple<string, Garmetra.Data>)))
            {
                return false;
            }

            Point p = PointToClient(new Point(x, y));

            PropertyType.RValue rvalue = GetListItemAtXY(p) as PropertyType.RValue;

            if (rvalue == null)
            {
                return false;
            }

            Tuple<string, Garmetra.Data> data = (Tuple<string, Garmetra.Data>)source.GetData(typeof(Tuple<string, Garmetra.Data>));

            if (rvalue.FullTypeRef.Name == data.Item1)
            {
                return true;
            }

            if (rvalue.Optional || rvalue.Conditional)
            {
                if (Utilities.GetWrappedType(rvalue.FullTypeRef).Name == data.Item1)
                {
                    return true;
                }
            }

            return false;
        }

        private void PropertiesControl_DragEnter(object sender, DragEventArgs e)
        {
            if (CanDropData(e.Data, e.X, e.Y))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void PropertiesControl_DragOver(object sender, DragEventArgs e)
        {
            if (CanDropData(e.Data, e.X, e.Y))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The value is written directly to the row; pluginOwner is set only for the duration of
        /// EmitChangeEvent so the event reports this row.
        /// </summary>
        private void PropertiesControl_DragDrop(object sender, DragEventArgs e)
        {
            if (!CanDropData(e.Data, e.X, e.Y))
            {
                return;
            }

            Point p = PointToClient(new Point(e.X, e.Y));

            PropertyType.RValue rvalue = GetListItemAtXY(p) as PropertyType.RValue;

            Tuple<string, Garmetra.Data> data = (Tuple<string, Garmetra.Data>)e.Data.GetData(typeof(Tuple<string, Garmetra.Data>));

            rvalue.SetValueFromData(data.Item2);

            pluginOwner = rvalue;
            EmitChangeEvent(ChangeReason.ValueInserted);
            pluginOwner = null;
        }

        /// <summary>
        /// Does nothing for a column that is already hidden; otherwise the workspace and columns
        /// are refitted.
        /// </summary>
        public void HideColumn(ColumnName name)
        {
            if (Manager[name].Hidden)
                return;
            Manager[name].Hidden = true;
            UpdateWorkspaceSize();
            Manager.FitColumnsToWorkspaceSize();
            Manager.UpdateColumns();
            RepaintHeader();
            ForceRepaint();
        }

        public void ShowColumn(ColumnName name)
        {
            if (!Manager[name].Hidden)
                return;
            Manager[name].Hidden = false;
            UpdateWorkspaceSize();
            Manager.FitColumnsToWorkspaceSize();
            Manager.UpdateColumns();
            RepaintHeader();
            ForceRepaint();
        }

        /// <summary>
        /// Appends the exception message and stack trace when one is given, and sends the text both
        /// to the host event (flagged as an error) and to the global log.
        /// </summary>
        internal void LogError(string msg, Exception ex = null)
        {
            string str = ex == null ? msg : string.Format(msg + " {0} {1}", ex.Message, Utilities.PrintStackTrace(ex));

            if (OnLogMessage != null)
            {
                OnLogMessage(this, str, true);
            }
            Log.Instance.WriteMessage(TallaRo.LogLevel.Error, str);
        }

        internal void LogWarning(string msg)
        {
            if (OnLogMessage != null)
            {
                OnLogMessage(this, msg, false);
            }
            Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, msg);
        }

        /// <summary>
        /// The whole exception text, any inner exception in parentheses, and the stack trace are
        /// appended to the message.
        /// </summary>
        private void WriteError(string error, Exception ex)
        {
            string exceptionMessage = ex.ToString();
            if (ex.InnerException != null)
            {
                exceptionMessage += string.Format("({0})", ex.InnerException);
            }
            LogError(error + " " + exceptionMessage + " " + Utilities.PrintStackTrace(ex));
        }

        /// <summary>
        /// A host translator takes priority, and its result is returned as given, even if it left
        /// it empty; otherwise the global Translator formats the message.
        /// </summary>
        internal string Tr(string msg, params object[] formatParameters)
        {
            if (RequestStringTranslation != null)
            {
                string result = "";
                RequestStringTranslation(msg, null, formatParameters, ref result);
                return result;
            }
            return Translator.Tr(msg, formatParameters);
        }

        /// <summary>
        /// The fallback formats the translated context string with string.Format here, unlike Tr,
        /// which passes the parameters to Translator.Tr.
        /// </summary>
        internal string TrContext(string msg, string context, params object[] formatParameters)
        {
            if (RequestStringTranslation != null)
            {
                string result = "";
                RequestStringTranslation(msg, context, formatParameters, ref result);
                return result;
            }
            return string.Format(Translator.TrContext(msg, context), formatParameters);
        }

        #endregion DrawPart

        internal object OnRequestIoOperation(PropertyType.RowPresenter propert, IoOperation type, object data)
        {
            if (RequestIoOperation == null)
            {
                return null;
            }
            return RequestIoOperation(this, propert.Name, type, data);
        }

        /// <summary>
        /// Assumes the program is active when no host handler answers.
        /// </summary>
        public bool IsProgramActive()
        {
            bool result = true;

            if (RequestProgramStatus != null)
            {
                RequestProgramStatus(this, out result);
            }
            
            return result;
        }

        /// <summary>
        /// Defaults to NotApplicable, which makes both CanExpandProperties and
        /// CanUnExpandProperties false when the host does not answer.
        /// </summary>
        private ExpansionState GetPortExpansionState(PropertyType.RowPresenter property)
        {
            ExpansionState result = ExpansionState.NotApplicable;

            if (RequestPortExpansionState != null)
            {
                RequestPortExpansionState(this, property.Name, ref result);
            }

            return result;
        }

        private void SetPortExpansionState(PropertyType.RowPresenter property, ExpansionState state)
        {
            if (RequestPortExpansionStateChange != null)
            {
                RequestPortExpansionStateChange(this, property.Name, state);
            }
        }

        internal bool CanExpandProperties(PropertyType.RowPresenter property)
        {
            return GetPortExpansionState(property) == ExpansionState.PropertiesHidden;
        }

        internal bool CanUnExpandProperties(PropertyType.RowPresenter property)
        {
            return GetPortExpansionState(property) == ExpansionState.PropertiesVisible;
        }

        internal void ExpandProperties(PropertyType.RowPresenter property)
        {
            SetPortExpansionState(property, ExpansionState.PropertiesVisible);
        }

        internal void UnExpandProperties(PropertyType.RowPresenter property)
        {
            SetPortExpansionState(property, ExpansionState.PropertiesHidden);
        }

        /// <summary>
        /// Depth-first search through RValue children before the row itself, matching the full name
        /// without regard to case.
        /// </summary>
        private PropertyType.RowPresenter FindProperty(PropertyType.RowPresenter bp, string name)
        {
            for (int i = 0; i < bp.ChildCount; i++)
            {
                var child = bp.GetChild(i) as PropertyType.RValue;
                if (child != null)
                {
                    var childResult = FindProperty(child, name);
                    if (childResult != null)
                    {
                        return childResult;
                    }
                }
            }

            if (bp.GetFullName().Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                return bp;
            }

            return null;
        }

        /// <summary>
        /// A row counts as connected when it or any ancestor is connected.
        /// </summary>
        private bool IsEffectivelyConnected(BaseProperty bp)
        {
            if (bp.Connected)
            {
                return true;
            }

            for (var parent = bp.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Connected)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the named port under any top-level row and opens its dialog editor (with a wait
        /// cursor) or plugin. It returns true whenever an unconnected match is found, even if
        /// nothing could be opened.
        /// </summary>
        public bool TryOpenEditor(string portName)
        {
            foreach (PropertyType.Category category in categories)
            {
                for (int i = 0; i < category.ChildCount; i++)
                {
                    var child = category.GetChild(i) as PropertyType.RowPresenter;
                    if (child == null)
                        continue;

                    var desiredProperty = FindProperty(child, portName);
                    if (desiredProperty != null && !IsEffectivelyConnected(desiredProperty))
                    {
                        var rvalue = desiredProperty as PropertyType.RValue;
                        if (rvalue != null)
                        {
                            if (rvalue.HasEditor)
                            {
                                UseWaitCursor = true;
                                rvalue.OpenEditor();
                                UseWaitCursor = false;
                            }
                            else if (rvalue.HasPlugin)
                            {
                                rvalue.OpenPlugin(false);
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like TryOpenEditor, but searches only top-level RValues and reports whether the match
        /// has a dialog editor.
        /// </summary>
        public bool HasEditor(string portName)
        {
            foreach (PropertyType.Category category in categories)
            {
                for (int i = 0; i < category.ChildCount; i++)
                {
                    var child = category.GetChild(i) as PropertyType.RValue;
                    if (child == null)
                        continue;

                    var desiredProperty = FindProperty(child, portName) as PropertyType.RValue;
                    if (desiredProperty != null && desiredProperty.HasEditor && !IsEffectivelyConnected(desiredProperty))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes a value from outside and reports it as an editor change, bypassing
        /// BeforePropertyChanged.
        /// </summary>
        public void SetPropertyData(PropertyType.RValue property, Garmetra.Data data)
        {
            property.SetValueFromData(data);
            EmitManualChangeEvent(property, ChangeReason.EditorChanged);
            ForceRepaint();
        }

        /// <summary>
        /// The second Collect reclaims objects released by the finalizers that ran in between.
        /// </summary>
        private void ForceGCCollect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Menu item that runs a ContextMenuItem's action, copying its name, shortcut, enabled
        /// state and icon; exceptions from the action are logged through the owning control.
        /// </summary>
        public sealed class DelegatedMenuItem : ToolStripMenuItem
        {
            private readonly ContextMenuItem function;
            private readonly PropertiesControl parent;

            public DelegatedMenuItem(ContextMenuItem function, PropertiesControl parent)
                : base(function.Name)
            {
                this.parent = parent;
                this.function = function;
                ShortcutKeys = function.Shortcut;
                Enabled = function.State;

                switch (function.Icon)
                {
                    case ContextMenuItemIcon.Copy:
                        Image = ZENLEVIO.Controls.Properties.Resources.copy;
                        break;
                    case ContextMenuItemIcon.Paste:
                        Image = ZENLEVIO.Controls.Properties.Resources.paste;
                        break;
                    case ContextMenuItemIcon.ImportFromFile:
                        Image = ZENLEVIO.Controls.Properties.Resources.load_avdataFromFile;
                        break;
                    case ContextMenuItemIcon.ExportToFile:
                        Image = ZENLEVIO.Controls.Properties.Resources.save_avdataToFile;
                        break;
                    case ContextMenuItemIcon.ExpandItem:
                        Image = ZENLEVIO.Controls.Properties.Resources.expand_property;
                        break;
                    case ContextMenuItemIcon.UnExpandItem:
                        Image = ZENLEVIO.Controls.Properties.Resources.unexpand_property;
                        break;
                }
            }

            protected override void OnClick(EventArgs e)
            {
                try
                {
                    base.OnClick(e);
                    function.Execute();
                }
                catch (Exception ex)
                {
                    parent.WriteError("Error while editing property value.", ex);
                }
            }
        }

        /// <summary>
        /// Unknown is the default and is restored by ClearProperties; the setter repaints the
        /// header on change.
        /// </summary>
        public enum RerunState
        {
            Active,
            Inactive,
            Unknown
        }
    }
}
