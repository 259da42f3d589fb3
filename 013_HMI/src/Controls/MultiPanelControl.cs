using TallaRo.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace HMI.Controls
{
    /// <summary>
    /// Provides user interface container with multiple pages sharing the same client area.
    /// </summary>
    [ToolboxBitmap(typeof(MultiPanelControl), "MultiPanel.png"),
    Designer("HMI.Design.Designers.MultiPanelControlDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
    [HMITranslatedDescription("Allows to group user interface into multiple switchable pages.")]
    public class MultiPanelControl : Control, ISupportInitialize
    {
        #region Fields

        /// <summary>
        /// Page order and activation live in this list. The Controls collection forwards every add,
        /// remove and reorder here. Outside the designer only the active page is visible and sized.
        /// </summary>
        private readonly List<MultiPanelPage> pages;
        private readonly PagesCollection pagesCollection;
        private MultiPanelPage activePage;
        /// <summary>
        /// Mirrors the active page's name. It is empty when there is no active page or its name is
        /// null.
        /// </summary>
        private string activePageName;
        private string initialPageName;

        #endregion

        #region Events

        /// <summary>
        /// Occurs after the active page in this container have been changed.
        /// </summary>
        [HMIPortProperty(HMIPortDirection.AdvancedOut), Browsable(true), HMIBrowsable(true), Category("Action")]
        [HMITranslatedDescription("Occurs after the active page in this container have been changed.")]
        public event EventHandler ActivePageChanged;

        #endregion

        #region Main Public Interface

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPanelControl"/> class.
        /// </summary>
        public MultiPanelControl()
        {
            pages = new List<MultiPanelPage>();
            pagesCollection = new PagesCollection(this);
            activePage = null;
            activePageName = String.Empty;
            initialPageName = String.Empty;

            // The container itself takes no focus; focus goes to controls on the active page.
            TabStop = false;
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
        }

        /// <summary>
        /// Gets the number of pages displayed in container.
        /// </summary>
        [Browsable(false), HMIPortProperty(HMIPortDirection.AdvancedOut)]
        [HMITranslatedDescription("Gets the number of pages available in this container.")]
        public int PagesCount
        {
            get { return pages.Count; }
        }

        /// <summary>
        /// Gets the collection of pages associated with this container.
        /// If needed, new pages can be added and existing pages can be removed from this collection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PagesCollection Pages
        {
            get { return pagesCollection; }
        }

        /// <summary>
        /// Gets or sets the currently active page of the multi panel container.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MultiPanelPage ActivePage
        {
            get { return activePage; }
            // Null is ignored, and so is a page that does not belong to this container.
            set { if (value != null) ShowPage(value); }
        }

        /// <summary>
        /// Gets or sets numerical index of currently active page.
        /// If index specified is negative or greater than count of pages, index will be clamped.
        /// </summary>
        [Browsable(true), Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
        [HMIPortProperty(HMIPortDirection.AdvancedInOut)]
        [HMITranslatedDescription("Numerical index of the page currently active in this container.")]
        public int ActivePageIndex
        {
            get
            {
                // -1 when no page is active.
                return activePage != null ? pages.IndexOf(activePage) : -1;
            }
            set
            {
                // If this container is initializing page selection will be set during EndInit.
                if (isInitializing)
                {
                    // During initialization the last of index or name wins: setting the index
                    // clears any pending name.
                    pendingPageIndex = value;
                    pendingPageName = null;
                    return;
                }

                // Ignored when there are no pages. Otherwise the value is clamped: with 3 pages, 7
                // becomes 2 and -4 becomes 0.
                if (pages.Count == 0)
                    return;

                if (value < 0)
                    value = 0;

                if (value >= pages.Count)
                    value = pages.Count - 1;

                ShowPage(pages[value]);
            }
        }

        /// <summary>
        /// Occurs after the active page has been changed. Same as ActivePageChanged.
        /// </summary>
        [Browsable(false)]
        public event EventHandler ActivePageIndexChanged
        {
            // Alias of ActivePageChanged; handlers added here are the same delegates.
            add { ActivePageChanged += value; }
            remove { ActivePageChanged -= value; }
        }

        /// <summary>
        /// Gets or sets the name of the currently active page of the multi panel container.
        /// </summary>
        [Browsable(true), Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
        [HMIPortProperty(HMIPortDirection.InOut)]
        [HMITranslatedDescription("The name of the page currently active in this container.")]
        public string ActivePageName
        {
            get
            {
                return activePageName;
            }
            set
            {
                // If this container is initializing page selection will be set during EndInit.
                if (isInitializing)
                {
                    // Setting the name clears any pending index, so only the most recent request
                    // is applied in EndInit.
                    pendingPageName = value;
                    pendingPageIndex = -1;
                    return;
                }

                // Unknown names are ignored, leaving the current page active.
                MultiPanelPage newPage = FindPage(value);
                if (newPage == null)
                    return;

                ShowPage(newPage);
            }
        }

        /// <summary>
        /// Occurs after the active page has been changed. Same as ActivePageChanged.
        /// </summary>
        [Browsable(false)]
        public event EventHandler ActivePageNameChanged
        {
            add { ActivePageChanged += value; }
            remove { ActivePageChanged -= value; }
        }

        /// <summary>
        /// Gets or sets page name that should become active after this control has been initialized.
        /// </summary>
        [HMIBrowsable(true), HMIPortProperty(HMIPortDirection.In), Category("Behavior"), Browsable(true)]
        [DefaultValue("")]
        [HMITranslatedDescription("Specifies the name of the page that should become active after this control has been initialized.")]
        public string InitialPageName
        {
            get { return initialPageName; }
            // Stored trimmed, and null becomes empty. It is applied as ActivePageName when the
            // handle is created.
            set { initialPageName = (value ?? String.Empty).Trim(); }
        }

        #region ISupportInitialize implementation

        /// <summary>
        /// Begins initializing of this control.
        /// </summary>
        public void BeginInit()
        {
            // Initialize pending selection descriptor.
            pendingPageIndex = -1;
            // Clears any pending selection left from an earlier initialization cycle.
            pendingPageName = null;

            // Mark control as initializing.
            isInitializing = true;
        }

        /// <summary>
        /// Ends initializing of this control.
        /// </summary>
        public void EndInit()
        {
            // EndInit without a matching BeginInit, or called twice, does nothing.
            if (!isInitializing)
                return;
            // Cleared before applying the pending selection, so the setters act instead of storing
            // it again.
            isInitializing = false;

            // Set initial page if it was specified earlier.
            if (pendingPageIndex >= 0)
                ActivePageIndex = pendingPageIndex;
            else if (pendingPageName != null)
                ActivePageName = pendingPageName;

            // Setup pages layout.
            if (IsHandleCreated)
                UpdatePagesSize();
        }

        #endregion

        #endregion

        #region Protected Interface

        /// <summary>
        /// Adds page to internal collection of managed pages.
        /// </summary>
        /// <param name="page">Page to add to container.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Specified page is null.
        /// </exception>
        private void AddPage(MultiPanelPage page)
        {
            // Check if page is not null.
            if (page == null)
                throw new ArgumentNullException("page");

            // Check if container already contains specified page.
            if (pages.Contains(page))
                return;

            // Add page.
            pages.Add(page);

            // If there is no active page set it to newly added.
            if (activePage == null)
                ShowPage(page);
            else
                page.Visible = false;
        }

        /// <summary>
        /// Removes page from collection.
        /// </summary>
        /// <param name="page">Page to remove.</param>
        private void RemovePage(MultiPanelPage page)
        {
            // Check if page is not null.
            if (page == null)
                throw new ArgumentNullException("page");

            // Find page to remove.
            int index = pages.IndexOf(page);
            // Removing a page that is not in the container does nothing.
            if (index < 0)
                return;

            // Remove page from list.
            pages.RemoveAt(index);

            // Update active page if it was being removed.
            if (page == activePage)
            {
                // When the active page is removed, the preceding page becomes active. Removing
                // active index 2 activates index 1; removing index 0 activates the page that moved
                // into index 0.
                if (pages.Count > 0)
                {
                    // Select page preceeding removed one on list.
                    int newIndex = Math.Max(0, index - 1);
                    ShowPage(pages[newIndex]);
                }
                else // Otherwise hide active page as there is no pages left.
                    ShowPage(null);
            }
        }

        /// <summary>
        /// Changes index of page stored in internal pages collection.
        /// </summary>
        /// <param name="page">Page which index will be set.</param>
        /// <param name="index">Index to set.</param>
        private void SetPageIndex(MultiPanelPage page, int index)
        {
            // Check if container contains specified page and new index is valid.
            if ((page == null) || (index < 0) || (index >= pages.Count))
                return;

            // Check if page is in container.
            int currentIndex = pages.IndexOf(page);
            // Only the internal page order changes here; the Controls order is moved by the
            // caller.
            if ((currentIndex < 0) || (currentIndex == index))
                return;

            // Set new index of page.
            pages.RemoveAt(currentIndex);
            // The index counts positions after removal: moving A to 2 in [A,B,C] gives [B,C,A].
            pages.Insert(index, page);

            // If changed index of active page raise event.
            if (page == activePage)
                OnActivePageChanged();
        }

        /// <summary>
        /// Finds page by its name if page with specified name is present in container.
        /// </summary>
        /// <param name="name">Name of page.</param>
        /// <returns>Found page or null.</returns>
        private MultiPanelPage FindPage(string name)
        {
            // Returns the first page whose name matches exactly, comparing case-sensitively.
            foreach (var page in pages)
                if (page.Name == name)
                    return page;
            return null;
        }

        /// <summary>
        /// Resizes pages to fit available client area according to panel bounds.
        /// </summary>
        private void UpdatePageBounds(MultiPanelPage page)
        {
            // Check if page is null.
            if (page == null)
                return;

            // Get client rectangle.
            Rectangle clientRectangle = ClientRectangle;

            // Prepare new bounds for page.
            var padding = HighDPIHelper.Rescale(5);
            // Page inset by a DPI-rescaled margin of 5. With a 200x200 client and padding 5,
            // bounds are (5,5,190,190). Width and height never go below 0.
            var bounds = new Rectangle(clientRectangle.Left + padding, clientRectangle.Top + padding,
                Math.Max(0, clientRectangle.Width - 2 * padding), Math.Max(0, clientRectangle.Height - 2 * padding));

            // Update page bounds.
            isSizingPanels = true;
            // MultiPanelPage.SetBoundsCore accepts bounds only while this flag is set. The finally
            // block resets it even if setting bounds throws.
            try
            {
                if (page.Dock != DockStyle.None)
                    page.Dock = DockStyle.None;
                page.Bounds = bounds;
            }
            finally
            {
                isSizingPanels = false;
            }
        }

        /// <summary>
        /// Setups size of all managed pages according to container bounds.
        /// </summary>
        private void UpdatePagesSize()
        {
            // The designer lays out every page. At run time only the active page is sized; others
            // are sized by ShowPage when activated.
            if (DesignMode)
            {
                foreach (var page in pages)
                    UpdatePageBounds(page);
            }
            else
            {
                if (activePage != null)
                    UpdatePageBounds(activePage);
            }
        }

        /// <summary>
        /// Recursively selects first child control in specified container.
        /// </summary>
        /// <param name="parent">Parent control to select.</param>
        private bool SelectChildControl(Control parent)
        {
            // Select first child control that can be selected.
            foreach (var control in parent.Controls.OfType<Control>().OrderBy(c => c.TabIndex))
            {
                // Try to select child control.
                if (control.CanSelect && control.TabStop)
                {
                    // Picks the first selectable tab stop in TabIndex order, searching depth-first
                    // only into visible, enabled containers.
                    control.Select();
                    return true;
                }

                // Try to select any of child control's child control.
                if (control.HasChildren && control.Visible && control.Enabled && SelectChildControl(control))
                    return true;
            }
            // False when nothing in the subtree can take focus.
            return false;
        }

        /// <summary>
        /// An index of -1 and a null name mean no selection is pending.
        /// </summary>
        private int pendingPageIndex;
        private string pendingPageName;

        /// <summary>
        /// Central page switch: null hides all pages. Reselecting the active page, or a page from
        /// another container, does nothing and raises no event.
        /// </summary>
        private void ShowPage(MultiPanelPage page)
        {
            // Ignore changes that make no sense.
            if ((activePage == page) || (page != null && !pages.Contains(page)))
                return;

            // Captured before hiding pages, because hiding the focused page moves focus elsewhere.
            bool hadFocus = ContainsFocus;

            // Show new activated page.
            if (page != null)
            {
                // Bounds are set before the page is shown. Layout is skipped during initialization
                // or without a handle, because EndInit and OnHandleCreated do it later.
                if (!isInitializing && IsHandleCreated)
                    UpdatePageBounds(page);
                page.Visible = true;
            }

            // Hide pages that should be deactivated.
            foreach (var idlePage in pages)
            {
                if (idlePage != page)
                    idlePage.Visible = false;
            }

            // Store new active page and page name.
            activePage = page;
            activePageName = page == null ? String.Empty : page.Name ?? String.Empty;

            // Focus moves into the new page only if the container held focus. The page itself is
            // focused if none of its children can be selected.
            if (hadFocus && page != null)
            {
                if (!SelectChildControl(page))
                    page.Focus();
            }

            // Notify of changes in active page.
            OnActivePageChanged();

            // If page was bcome active notify of that.
            if (page != null)
                page.OnPageShown();
        }

        /// <summary>
        /// Raises the <see cref="ActivePageChanged"/> event.
        /// </summary>
        protected virtual void OnActivePageChanged()
        {
            // Raised after activePage and activePageName are stored, so handlers see the new page.
            // PageShown on the page follows afterwards.
            if (ActivePageChanged != null)
                ActivePageChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Control.SizeChanged"/> event and updates multi panel page sizes.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // During initialization resizing waits for EndInit; without a handle it waits for
            // OnHandleCreated.
            if (!isInitializing && IsHandleCreated)
                UpdatePagesSize();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.HandleCreated"/> event. It initializes container pages size and position.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Update pages layout.
            UpdatePagesSize();

            // Set initial page name if it was specified earlier.
            if (!string.IsNullOrEmpty(initialPageName))
                ActivePageName = initialPageName;

            // Call base class method.
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Creates collection of controls for use by this control.
        /// </summary>
        /// <returns>The created collection of controls.</returns>
        protected override ControlCollection CreateControlsInstance()
        {
            // Routes page additions, removals and reordering into the page list and rejects any
            // control that is not a MultiPanelPage.
            return new MultiPanelControlCollection(this);
        }

        /// <summary>
        /// Gets default container size.
        /// </summary>
        protected override Size DefaultSize
        {
            get { return new Size(200, 200); }
        }

        /// <summary>
        /// True between BeginInit and EndInit. While set, page selection is stored as pending and
        /// layout is deferred.
        /// </summary>
        private bool isInitializing;
        /// <summary>
        /// Gets readonly flag set to true while this control is resizing its pages.
        /// </summary>
        internal bool IsSizingPanels
        { get { return isSizingPanels; } }
        /// <summary>
        /// True only inside UpdatePageBounds.
        /// </summary>
        private bool isSizingPanels;

        /// <summary>
        /// Scales this control and child controls if necessary.
        /// </summary>
        /// <param name="factor">Factor to scale bounds by.</param>
        /// <param name="specified">BoundsSpecified value that defines which bounds are to be scaled.</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Call base method.
            base.ScaleControl(factor, specified);

            // Ensure that all pages are scales correctly.
            foreach (var page in pages)
                UpdatePageBounds(page);
        }

        #endregion

        #region Hidden properties

        /// <summary>
        /// Makes background image unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            // The assigned value is discarded.
            set { }
        }

        /// <summary>
        /// Makes background image layout unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            // The assigned value is discarded.
            set { }
        }

        /// <summary>
        /// Makes padding unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            get { return base.Padding; }
            set { base.Padding = value; }
        }

        /// <summary>
        /// Makes tab stop unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        /// <summary>
        /// Makes text unsettable in designer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        #endregion

        #region MultiPanelControl slim wrapper for controls collection

        /// <summary>
        /// Provides slim wrapper over control collection to trap additions and removals.
        /// </summary>
        class MultiPanelControlCollection : ControlCollection
        {
            /// <summary>
            /// Gets a reference to the parent control.
            /// </summary>
            private MultiPanelControl parent;

            /// <summary>
            /// Initializes a new instance of the <see cref="MultiPanelControlCollection"/> class.
            /// </summary>
            /// <param name="parent">Parent control.</param>
            public MultiPanelControlCollection(MultiPanelControl parent)
                : base(parent)
            {
                // AddPage runs before base.Add. The first page added becomes active, and later
                // pages are hidden before they join Controls. A non-page control throws
                // ArgumentException.
                this.parent = parent;
            }

            /// <summary>
            /// Adds new control to collection.
            /// </summary>
            /// <param name="value">Control to add to collection.</param>
            /// <exception cref="System.ArgumentException">If specified a control that can not be handled by multi panel.</exception>
            public override void Add(Control value)
            {
                // Ensure that received control is a page.
                if (!(value is MultiPanelPage))
                    throw new ArgumentException("Wrong control added to multi panel control.");

                // Inform multi panel control.
                parent.AddPage((MultiPanelPage)value);
                // Always call base add to make sure that page tab location is adjusted correctly.
                base.Add(value);
            }

            /// <summary>
            /// Removes control from collection.
            /// </summary>
            /// <param name="value">Control to remove from collection.</param>
            public override void Remove(Control value)
            {
                // Ensure that received control is a page.
                MultiPanelPage page = value as MultiPanelPage;
                // The page list is updated before base.Remove, so a new active page is chosen
                // while the removed page is still a child.
                if (page == null)
                    throw new ArgumentException("Wrong control being removed from multi panel control.");

                // Inform multi panel control.
                parent.RemovePage(page);
                base.Remove(value);
            }

            /// <summary>
            /// Sets new child index of control and updates container pages.
            /// </summary>
            /// <param name="child">Child to set index.</param>
            /// <param name="newIndex">New index of child.</param>
            public override void SetChildIndex(Control child, int newIndex)
            {
                // If new index is -1 that means that child should be moved at the end of the list.
                if (newIndex == -1)
                    newIndex = Count - 1;

                // Move control.
                base.SetChildIndex(child, newIndex);

                // Update inner collection if moved child is multi panel page.
                MultiPanelPage page = child as MultiPanelPage;
                // The same index is applied to the page list. The two orders match because
                // Controls accepts only pages.
                if (page != null)
                    parent.SetPageIndex(page, newIndex);
            }
        }
        #endregion

        #region PagesCollection

        /// <summary>
        /// Represents collection of pages associated with multipanel container.
        /// </summary>
        public class PagesCollection : IList<MultiPanelPage>
        {
            /// <summary>
            /// Gets a reference to the parent control.
            /// </summary>
            private MultiPanelControl parent;

            /// <summary>
            /// Initializes a new instance of the <see cref="PagesCollection"/> class.
            /// </summary>
            /// <param name="parent">Parent control.</param>
            /// <exception cref="System.ArgumentNullException">If specified parent control is null.</exception>
            internal PagesCollection(MultiPanelControl parent)
            {
                // Reads come from the page list. Writes go through parent.Controls, so the page
                // list and Controls stay in step.
                if (parent == null)
                    throw new ArgumentNullException("parent");
                this.parent = parent;
            }

            /// <summary>
            /// Returns index of specified page.
            /// </summary>
            /// <param name="item">Page to find in collection.</param>
            public int IndexOf(MultiPanelPage item)
            {
                return parent.pages.IndexOf(item);
            }

            /// <summary>
            /// Inserts new page to collection.
            /// </summary>
            /// <param name="index">Index at which page should be inserted.</param>
            /// <param name="item">Page to insert.</param>
            public void Insert(int index, MultiPanelPage item)
            {
                // Check index.
                if (index < 0 || index > parent.Controls.Count)
                    throw new ArgumentOutOfRangeException("Invalid item index while inserting page into MultiPanelControl.");

                // Add control to container.
                parent.Controls.Add(item);

                // Set proper index of inserted item.
                if (index < parent.Controls.Count - 1)
                    parent.Controls.SetChildIndex(item, index);
            }

            /// <summary>
            /// Removes page at specified index.
            /// </summary>
            /// <param name="index">Index of page to remove.</param>
            public void RemoveAt(int index)
            {
                // The index is a Controls position, which equals the page position because only
                // pages are accepted.
                parent.Controls.RemoveAt(index);
            }

            /// <summary>
            /// Indexer to retrieve or set a specified element of the collection.
            /// </summary>
            /// <param name="index">Index of element to get or set.</param>
            /// <exception cref="System.InvalidOperationException">
            /// If attempted to set element of the collection.
            /// </exception>
            public MultiPanelPage this[int index]
            {
                get { return parent.pages[index]; }
                // Replacing a page in place is not supported; use Insert, RemoveAt or Remove.
                set { throw new InvalidOperationException("Unable to set element of MultiPanelControl pages collection."); }
            }

            /// <summary>
            /// Adds new page to collection.
            /// </summary>
            /// <param name="item">Page to add to collection.</param>
            public void Add(MultiPanelPage item)
            {
                parent.Controls.Add(item);
            }

            /// <summary>
            /// Removes all pages form collection.
            /// </summary>
            public void Clear()
            {
                parent.Controls.Clear();
            }

            /// <summary>
            /// Checks if collection contains specific page.
            /// </summary>
            /// <param name="item">Page to check.</param>
            public bool Contains(MultiPanelPage item)
            {
                return parent.pages.Contains(item);
            }

            /// <summary>
            /// Copies pages collection to array.
            /// </summary>
            /// <param name="array">Destination array.</param>
            /// <param name="arrayIndex">Index at which transfer into array will start.</param>
            public void CopyTo(MultiPanelPage[] array, int arrayIndex)
            {
                parent.pages.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Gets number of pages contained in collection.
            /// </summary>
            public int Count
            {
                get { return parent.pages.Count; }
            }

            /// <summary>
            /// Gets a value indicating whether the collection is read-only.
            /// </summary>
            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Removes page from collection.
            /// </summary>
            /// <param name="item">Page to remove.</param>
            public bool Remove(MultiPanelPage item)
            {
                // Returns false for a page that is not in this container, without touching
                // Controls.
                if (!parent.pages.Contains(item))
                    return false;

                parent.Controls.Remove(item);
                return true;
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            public IEnumerator<MultiPanelPage> GetEnumerator()
            {
                // Enumerates the live list, so adding or removing pages during enumeration throws
                // InvalidOperationException.
                return parent.pages.GetEnumerator();
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return parent.pages.GetEnumerator();
            }
        }
        #endregion
    }
}
