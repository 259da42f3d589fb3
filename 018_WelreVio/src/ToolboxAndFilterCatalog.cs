/*
 * Combines a filter catalog, a toolbox and a search header into one panel and re-raises their
 * item, help and drag events to its own subscribers. Layout changes go through the private Mode
 * property. Toolbox mode fills the panel with the toolbox, Catalog mode brings the catalog
 * forward, and Results mode shows the catalog above a short toolbox strip; Mode also checks the
 * matching header button. A search switches to Catalog, and then to Results when the toolbox also
 * has matches. Loading or reloading disables the header while the catalog refills and re-enables
 * searching only if the catalog has content.
 */
using WelreVio.Toolbox;
using ZENLEVIO.Controls;
using static ZENLEVIO.Controls.FiltersTree;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace WelreVio
{
    public class ToolboxAndFilterCatalog : UserControl
    {
        /// <summary>
        /// Sets the inherited cancel state, so the cancel button is offered even though no search
        /// has run.
        /// </summary>
        private class ToolboxAndCatalogSearchBox : ZENLEVIO.Controls.SearchBox
        {
            /// <summary>
            /// Called when the catalog is shown outside the default mode, which gives the user the
            /// cancel button as a way back.
            /// </summary>
            public void EnableSearchCancelButton()
            {
                this.searchActive = true;
                this.btCancel.Enabled = true;
            }
        }

        /// <summary>
        /// Search-box button with a toggled look: while Checked it paints a hot push-button
        /// background under its image.
        /// </summary>
        public class CheckedSearchBoxButton : ZENLEVIO.Controls.SearchBoxButton
        {
            [DefaultValue(false)]
            public bool Checked
            {
                get { return this.@checked; }
                set
                {
                    this.@checked = value;
                    Invalidate();
                }
            }


            private bool @checked = false;
            /// <summary>
            /// The image is centred by integer division, so a 16-pixel image in an 18-pixel button
            /// starts at x=1; when the button is disabled the image is drawn greyed against
            /// BackColor.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (this.@checked)
                {
                    ButtonRenderer.DrawButton(e.Graphics, ClientRectangle, System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                }
                if (this.Image != null)
                {                    
                    int x = (this.Width - this.Image.Width) / 2;
                    int y = (this.Height - this.Image.Height) / 2;
                    if (this.Enabled)
                    {
                        e.Graphics.DrawImage(this.Image, x, y, this.Image.Width, this.Image.Height);
                    }
                    else
                    {
                        ControlPaint.DrawImageDisabled(e.Graphics, this.Image, x, y, this.BackColor);
                    }
                }
            }
        }

        private enum WindowMode
        {
            Toolbox,
            Catalog,
            Results
        }

        private WindowMode mode;
        /// <summary>
        /// There is no equality check, so assigning the current value runs the layout again.
        /// </summary>
        private WindowMode Mode
        {
            get { return mode; }
            set
            {                
                mode = value;
                if (mode == WindowMode.Toolbox)
                {
                    toolbox.DisableSearch();
                    toolbox.BringToFront();
                    toolbox.Dock = DockStyle.Fill;
                }
                else if (mode == WindowMode.Results)
                {
                    // AutoSize is turned off so the fixed, DPI-scaled height holds while the
                    // toolbox is docked at the bottom.
                    toolbox.AutoSize = false;
                    toolbox.Dock = DockStyle.Bottom;
                    toolbox.Height = TallaRo.Controls.HighDPIHelper.Rescale(90);
                    toolbox.BringToFront();
                    // The catalog is brought in front of the toolbox so it takes the space left
                    // above the bottom strip.
                    catalog.BringToFront();
                    catalog.PerformLayout();
                }
                else //filter catalog
                {
                    catalog.BringToFront();
                    toolbox.DisableSearch();
                    toolbox.Dock = DockStyle.Fill;
                }
                catalogModeButton.Checked = (mode == WindowMode.Catalog || mode == WindowMode.Results);
                toolboxModeButton.Checked = (mode == WindowMode.Toolbox);
            }
        }

        /// <summary>
        /// Mode that cancelling returns to: Toolbox, the enum's first value, unless the settings
        /// ask for the catalog at start.
        /// </summary>
        private WindowMode defaultMode;

        private System.ComponentModel.IContainer components;
        private ToolboxAndCatalogSearchBox searchBox;
        private FiltersCatalog catalog;
        private FiltersToolbox toolbox;
        private CheckedSearchBoxButton toolboxModeButton;
        private CheckedSearchBoxButton catalogModeButton;
        private TableLayoutPanel headerTable;
        private ToolTip toolTip;

        public ToolboxAndFilterCatalog()
        {
            InitializeComponent();

            catalogModeButton.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.catalog_view_icon);
            toolboxModeButton.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.toolbox_view_icon);
            toolTip.SetToolTip(catalogModeButton, ZENLEVIO.Common.Translator.Tr("Show Libraries"));
            toolTip.SetToolTip(toolboxModeButton, ZENLEVIO.Common.Translator.Tr("Show Tools"));

            // Catalog events are re-raised unchanged, with the catalog's sender.
            catalog.FilterItemDoubleClick += (s, a) => FilterItemDoubleClick?.Invoke(s, a);            
            catalog.ItemHelpRequested += (s, a) => ItemHelpRequested?.Invoke(s, a);

            // Returns false when it had to cancel an active search and true when no search was
            // active.
            catalog.CloseSearchRequested += () =>
            {
                if (searchBox.IsSearchActive)
                {
                    searchBox.CancelSearch();
                    return false;
                }
                return true;
            };

            // Any active search is dropped before the category is shown. If Catalog is not the
            // default mode, the cancel button is enabled so the user can return to the default.
            catalog.ShowCatalogCategoryRequested += (s, e) =>
            {
                if (searchBox.IsSearchActive)
                {
                    searchBox.CancelSearch();
                }
                Mode = WindowMode.Catalog;
                if (Mode != defaultMode)
                {
                    searchBox.EnableSearchCancelButton();
                }
            };
            // A printable, non-space key typed in the catalog moves focus to the search box and
            // replaces the search text with that single character.
            catalog.TypingStarted += (s, e) =>
            {
                if (SearchBoxVisible &&  !char.IsControl(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar))
                {
                    ((Control)searchBox).Focus();
                    searchBox.SearchText = e.KeyChar.ToString();
                }
            };
            // Ends any search and switches to the toolbox view, whatever defaultMode is.
            catalog.SearchCancelRequested += (s, e) =>
            {
                if (searchBox.IsSearchActive)
                {
                    searchBox.CancelSearch();
                }
                Mode = WindowMode.Toolbox;
            };

            searchBox.SearchCancel += (s, o) =>
            {
                if (Mode == WindowMode.Catalog)
                {
                    if (Mode != defaultMode)
                    {
                        Mode = defaultMode;
                    }                   
                }
            };
            toolbox.LocalHelpRequested += LocalHelpRequested;
            toolbox.ElementActivated += (sender, element, doubleClick) => ToolboxElementActivated?.Invoke(sender, element, doubleClick);
            // Mode is not assigned for a toolbox start, so this button is checked directly; the
            // mode field already holds Toolbox.
            toolboxModeButton.Checked = true;
            if (DRAMEVANSettings.Instance.Options.ToolboxSettings.UseCatalogAsStartingPage)
            {
                Mode = WindowMode.Catalog;
                defaultMode = WindowMode.Catalog;
            }

            // Drag starts from either view are re-raised with this control as sender. Catalog drag
            // ends are forwarded as reported, while toolbox drag ends are derived from its
            // feedback and continue events.
            catalog.DragStart += (object sender, IDataObject o) => DragStart?.Invoke(this, o);
            toolbox.DragStart += (object sender, IDataObject o) => DragStart?.Invoke(this, o);
            toolbox.GiveFeedback += OnGiveFeedback;
            toolbox.QueryContinueDrag += DragContinue;
            catalog.DragEnd += Catalog_DragEnd;
        }

        private void Catalog_DragEnd(object sender, DragEndEventArgs e)
        {
            DragEnd?.Invoke(sender, e);
        }

        /// <summary>
        /// Last effect reported while dragging from the toolbox, read by DragContinue when the drag
        /// stops.
        /// </summary>
        DragDropEffects currentDragDropEffect;
        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            currentDragDropEffect = e.Effect;
        }

        /// <summary>
        /// Fires DragEnd once the drag stops: Cancel gives Canceled, a drop with last feedback
        /// effect None gives Refused, anything else Accepted. Relies on GiveFeedback having stored
        /// the last effect.
        /// </summary>
        private void DragContinue(object sender, QueryContinueDragEventArgs e)
        {
            if (e.Action != DragAction.Continue)
            {
                DragEndType dropAction = e.Action == DragAction.Cancel ? DragEndType.Canceled : 
                    currentDragDropEffect == DragDropEffects.None ? DragEndType.Refused :
                    DragEndType.Accepted;
                DragEnd?.Invoke(this, new DragEndEventArgs(dropAction));
            }
        }

        [DefaultValue(true)]
        public bool SearchBoxVisible
        {
            get { return searchBox.Visible; }
            set
            {
                // Hiding the box cancels any running search first.
                if (!value)
                {
                    searchBox.CancelSearch();
                }
                searchBox.Visible = value;
            }
        }

        /// <summary>
        /// This property and the two grouping properties below are pass-throughs to the catalog and
        /// hold no state here.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        public bool AutoClosingGroups
        {
            get
            {
                return catalog.AutoClosingGroups;
            }
            set
            {
                catalog.AutoClosingGroups = value;
            }
        }

        [DefaultValue(false)]
        public bool GroupFilters
        {
            get
            {
                return catalog.GroupFilters;
            }
            set
            {
                catalog.GroupFilters = value;
            }
        }

        [DefaultValue(true)]
        public bool GroupFiltersByLibrary
        {
            get
            {
                return catalog.GroupFiltersByLibrary;
            }
            set
            {
                catalog.GroupFiltersByLibrary = value;
            }

        }

        public event FiltersCatalog.RepoItemEventHandler FilterItemDoubleClick;
        public event FiltersCatalog.RepoItemEventHandler ItemHelpRequested;
        public event Toolbox.ListView.ElementEventHandler ToolboxElementActivated;
        
        public event System.EventHandler<IDataObject> DragStart;
        public event EventHandler<DragEndEventArgs> DragEnd;                

        /// <summary>
        /// Subscribed in InitializeComponent; it clears the catalog results and returns to the
        /// toolbox view.
        /// </summary>
        private void searchBox_SearchCancel(object sender, EventArgs e)
        {
            catalog.ClearResults();
            Mode = WindowMode.Toolbox;
        }

        /// <summary>
        /// Shows the catalog and searches it first. If the catalog sets repoLoaded, the search is
        /// cancelled and the toolbox is never searched. Otherwise a nonzero toolbox match count
        /// selects Results, and zero selects Catalog.
        /// </summary>
        private void searchBox_Search(object sender, ZENLEVIO.Controls.SearchBox.SearchEventArgs e)
        {
            Mode = WindowMode.Catalog;
            bool repoLoaded = false;
            catalog.Search(e.SearchText, ref repoLoaded);
            if (repoLoaded)
            {                
                searchBox.CancelSearch();
                return;
            }            
            int toolboxFound = toolbox.Search(e.SearchText);
            if (toolboxFound != 0)
            {
                Mode = WindowMode.Results;
            }
            else
            {
                Mode = WindowMode.Catalog;
            }
        }

        /// <summary>
        /// The dialog is seeded with the parsed current search text and owned by the top-level
        /// form. On OK the options are written back as a phrase and the search runs again; any
        /// other result changes nothing.
        /// </summary>
        private void searchBox_AdvancedSeach_Click(object sender, EventArgs e)
        {
            using (var dlg = new FiltersAdvancedSearchOptions())
            {
                var form = this.TopLevelControl as Form;

                dlg.SetOptions(FiltersSearchDesc.Parse(searchBox.EditorText));

                if (DialogResult.OK != dlg.ShowDialog(form))
                    return;

                searchBox.EditorText = dlg.GetOptions().ToPhrase();
                searchBox.DoSearch();
            }
        }

        internal System.Collections.Generic.IEnumerable<Repository.IRepoItem> GetToolboxFilters()
        {
            return toolbox.AvailableFilters;
        }

        internal void ReloadToolbox(Repository.RepositoriesHub newRepo, string toolboxFile)
        {
            toolbox.Reload(newRepo, toolboxFile, DRAMEVANSettings.Instance.Options.ToolboxSettings.SmallIcons);
        }

        private void Button1_CheckedChanged(object sender, EventArgs e)
        {
            Mode = WindowMode.Toolbox;
        }

        private void Button2_CheckedChanged(object sender, EventArgs e)
        {
            Mode = WindowMode.Catalog;
        }

        /// <summary>
        /// Tab or Down moves focus from the search box to the catalog tree; the key is suppressed
        /// so the editor does not also handle it.
        /// </summary>
        private void searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Tab || e.KeyCode == Keys.Down)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                catalog.FocusOnTree();
                Mode = WindowMode.Catalog;
            }   
        }

        /// <summary>
        /// Cancels the search, then disables the header and the search box for the reload of both
        /// views. Searching comes back only when the catalog is not empty; the header is re-enabled
        /// either way.
        /// </summary>
        public void ReloadRepository()
        {
            searchBox.CancelSearch();

            headerTable.Enabled = false;
            searchBox.Enabled = false;
            catalog.ReloadRepository();
            toolbox.Reload();
            if(!catalog.IsEmpty) { searchBox.Enabled = true; }


            headerTable.Enabled = true;
        }

        /// <summary>
        /// Same guard as ReloadRepository, but only the catalog receives the given repository; the
        /// toolbox is left untouched.
        /// </summary>
        public void LoadRepository(Repository.IRepository repo)
        {
            searchBox.CancelSearch();            
            headerTable.Enabled = false;
            searchBox.Enabled = false;

            catalog.LoadRepository(repo);
            if (!catalog.IsEmpty) { searchBox.Enabled = true; }

            headerTable.Enabled = true;
        }

        /// <summary>
        /// When the box is hidden, the FilterSearchBar option is switched on before focus is
        /// requested.
        /// </summary>
        public void FocusSearch()
        {
            if (!SearchBoxVisible)
            {
                DRAMEVANSettings.Instance.Options.FilterCatalogSettings.FilterSearchBar = true;
            }
            searchBox.FocusSearch();
        }


        private static string MakeId(string name)
        {
            return System.Text.RegularExpressions.Regex.Replace(name, "[^a-zA-Z0-9\\-]", "").ToLower();
        }

        private void LocalHelpRequested(object sender, string id)
        {
            string[] split = id.Split(':');            
            if(split.Length == 2)
            {
                string groupId = MakeId("group" + split[1]);
                TallaRoHelp.Show($"toolbox.html#{groupId}");
            }
            else if(id.StartsWith("@"))
            {
                string filterId = MakeId(id);
                TallaRoHelp.Show($"toolbox.html#{filterId}");
            }
            else
            {
                TallaRoHelp.Show(MainWindow.ToolboxUrl);
            }
        }

        /// <summary>
        /// Also disposes the images on both mode buttons, which the constructor replaced with
        /// DPI-scaled copies.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                catalogModeButton.Image?.Dispose();
                toolboxModeButton.Image?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Header table docked at the top, holding the two 18-pixel mode buttons and the search
        /// box; the box starts disabled until a load finds content. Catalog and toolbox both fill
        /// the rest, and Mode decides which one is in front.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.searchBox = new ToolboxAndCatalogSearchBox();
            this.toolboxModeButton = new CheckedSearchBoxButton();
            this.catalogModeButton = new CheckedSearchBoxButton();
            this.headerTable = new System.Windows.Forms.TableLayoutPanel();
            this.toolbox = new WelreVio.Toolbox.FiltersToolbox();
            this.catalog = new FiltersCatalog();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.headerTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // searchBox
            // 
            this.searchBox.AdvancedSearchButtonVisible = true;
            this.searchBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchBox.EditorText = "";
            this.searchBox.Enabled = false;
            this.searchBox.Location = new System.Drawing.Point(42, 1);
            this.searchBox.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.searchBox.Name = "searchBox";
            this.searchBox.Padding = new System.Windows.Forms.Padding(0, 0, 16, 0);
            this.searchBox.SearchText = "";
            this.searchBox.Size = new System.Drawing.Size(179, 24);
            this.searchBox.TabIndex = 1;
            this.searchBox.Search += new ZENLEVIO.Controls.SearchBox.SearchEventHandler(this.searchBox_Search);
            this.searchBox.SearchCancel += new System.EventHandler(this.searchBox_SearchCancel);
            this.searchBox.AdvancedSeach_Click += new System.EventHandler(this.searchBox_AdvancedSeach_Click);
            this.searchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchBox_KeyDown);
            // 
            // toolboxModeButton
            // 
            this.toolboxModeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.toolboxModeButton.Image = WelreVio.Properties.Resources.toolbox_view_icon;
            this.toolboxModeButton.Location = new System.Drawing.Point(3, 5);
            this.toolboxModeButton.Margin = new System.Windows.Forms.Padding(0, 5, 0, 3);
            this.toolboxModeButton.Name = "toolboxModeButton";
            this.toolboxModeButton.Size = new System.Drawing.Size(18, 18);
            this.toolboxModeButton.TabIndex = 0;
            this.toolboxModeButton.TabStop = false;
            this.toolboxModeButton.Click += new System.EventHandler(this.Button1_CheckedChanged);
            // 
            // catalogModeButton
            // 
            this.catalogModeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.catalogModeButton.Image = WelreVio.Properties.Resources.catalog_view_icon;
            this.catalogModeButton.Location = new System.Drawing.Point(21, 5);
            this.catalogModeButton.Margin = new System.Windows.Forms.Padding(0, 5, 0, 3);
            this.catalogModeButton.Name = "catalogModeButton";
            this.catalogModeButton.Size = new System.Drawing.Size(18, 18);
            this.catalogModeButton.TabIndex = 1;
            this.catalogModeButton.TabStop = false;
            this.catalogModeButton.Click += new System.EventHandler(this.Button2_CheckedChanged);
            // 
            // headerTable
            // 
            this.headerTable.ColumnCount = 3;
            this.headerTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.headerTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.headerTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.headerTable.Controls.Add(this.toolboxModeButton, 0, 0);
            this.headerTable.Controls.Add(this.catalogModeButton, 1, 0);
            this.headerTable.Controls.Add(this.searchBox, 2, 0);
            this.headerTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerTable.Location = new System.Drawing.Point(0, 0);
            this.headerTable.Margin = new System.Windows.Forms.Padding(0);
            this.headerTable.Name = "headerTable";
            this.headerTable.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.headerTable.RowCount = 1;
            this.headerTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.headerTable.Size = new System.Drawing.Size(224, 26);
            this.headerTable.TabIndex = 5;
            // 
            // toolbox
            // 
            this.toolbox.BackColor = System.Drawing.SystemColors.Window;
            this.toolbox.AlwaysVisibleScrollBar = true;
            this.toolbox.AutoSize = true;
            this.toolbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolbox.ElementsOffset = 0;
            this.toolbox.FixedIconSizes = false;
            this.toolbox.Location = new System.Drawing.Point(0, 26);
            this.toolbox.Margin = new System.Windows.Forms.Padding(4);
            this.toolbox.Name = "toolbox";
            this.toolbox.ShowTooltips = true;
            this.toolbox.Size = new System.Drawing.Size(224, 317);
            this.toolbox.TabIndex = 1;
            // 
            // catalog
            // 
            this.catalog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.catalog.GroupFilters = false;
            this.catalog.Location = new System.Drawing.Point(0, 26);
            this.catalog.Name = "catalog";
            this.catalog.Size = new System.Drawing.Size(224, 317);
            this.catalog.TabIndex = 0;
            // 
            // ToolboxAndFilterCatalog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolbox);
            this.Controls.Add(this.catalog);
            this.Controls.Add(this.headerTable);
            this.Name = "ToolboxAndFilterCatalog";
            this.Size = new System.Drawing.Size(224, 343);
            this.headerTable.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
