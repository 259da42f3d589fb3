/*
 * A modal editor that lists the pages of the designer's multi-panel control and lets the user add,
 * remove, reorder, rename, select and mark the initial page, either from side buttons or from a
 * right-click menu that uses the same click handlers. Each action changes the control through the
 * designer or through TypeDescriptor properties and then calls UpdateList. UpdateList rebuilds the
 * list box from designer.Control.Pages, restores a selection and ends with UpdateButtons, which
 * enables each button and its matching menu item together. The updatingList flag keeps selection
 * events raised during the rebuild from refreshing the buttons partway through.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Design.Designers {
    internal class MultiPanelControlEditDialog : Form {
        /// <summary>
        /// Supplies the edited control and the page operations; when it is null, UpdateList returns
        /// at once and the list stays empty.
        /// </summary>
        private MultiPanelControlDesigner designer;
        /// <summary>
        /// True only while UpdateList refills the list box, so listPages_SelectedIndexChanged
        /// ignores the events raised by Clear and by setting SelectedIndex.
        /// </summary>
        private bool updatingList;
        private IContainer components;
        private ListBox listPages;
        private Button btMoveUp;
        private Button btMoveDown;
        private Button btAdd;
        private Button btRemovePage;
        private Button btClose;
        private Button btSelect;
        private Button btRename;
        private Button btSetStartup;
        private ToolTip toolTip;
        private ContextMenuStrip pagesContextMenu;
        private ToolStripMenuItem menuItemRemove;
        private ToolStripMenuItem menuItemMoveUp;
        private ToolStripMenuItem menuItemMoveDown;
        private ToolStripMenuItem menuItemRename;
        private ToolStripMenuItem menuItemSetInitial;
        private ToolStripMenuItem menuItemSelect;
        public MultiPanelControlEditDialog(MultiPanelControlDesigner designer) {
            this.designer = designer;
            this.updatingList = false;
            this.InitializeComponent();
            // Dispose releases exactly these six button images, so a button image added here must
            // also be added there.
            this.btAdd.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.Add, new float?());
            this.btRemovePage.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.Remove, new float?());
            this.btMoveUp.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.Up, new float?());
            this.btMoveDown.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.Down, new float?());
            this.btRename.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.Rename, new float?());
            this.btSetStartup.Image = TallaRo.Controls.HighDPIHelper.ScaleImage(Properties.Resources.Home, new float?());
            // The icon-only buttons get their labels as tooltips, and the "#" texts set in
            // InitializeComponent are replaced below.
            this.toolTip.SetToolTip(btAdd, ZENLEVIO.Common.Translator.Tr("Add Page"));
            this.toolTip.SetToolTip(btRemovePage, ZENLEVIO.Common.Translator.Tr("Remove Page"));
            this.toolTip.SetToolTip(btMoveUp, ZENLEVIO.Common.Translator.Tr("Move Up"));
            this.toolTip.SetToolTip(btMoveDown, ZENLEVIO.Common.Translator.Tr("Move Down"));
            this.toolTip.SetToolTip(btRename, ZENLEVIO.Common.Translator.Tr("Rename Page"));
            this.toolTip.SetToolTip(btSetStartup, ZENLEVIO.Common.Translator.Tr("Set as Initial Page"));
            this.menuItemSelect.Text = ZENLEVIO.Common.Translator.Tr("Select");
            this.menuItemRemove.Text = ZENLEVIO.Common.Translator.Tr("Remove Page");
            this.menuItemMoveUp.Text = ZENLEVIO.Common.Translator.Tr("Move Up");
            this.menuItemMoveDown.Text = ZENLEVIO.Common.Translator.Tr("Move Down");
            this.menuItemRename.Text = ZENLEVIO.Common.Translator.Tr("Rename Page");
            this.menuItemSetInitial.Text = ZENLEVIO.Common.Translator.Tr("Set as Initial Page");
            this.btSelect.Text = ZENLEVIO.Common.Translator.Tr("Select");
            this.btClose.Text = ZENLEVIO.Common.Translator.Tr("Close");
            // Passing -1 fills the list with nothing selected, so every action button and menu
            // item starts disabled.
            this.UpdateList(-1);
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected entry is not a PageItem, and every
        /// action handler treats null as a reason to do nothing.
        /// </summary>
        private HMI.Controls.MultiPanelPage GetSelectedPage() {
            if (this.listPages.Items.Count == 0 || this.listPages.SelectedIndex < 0) {
                return null;
            }

            MultiPanelControlEditDialog.PageItem pageItem = this.listPages.Items[this.listPages.SelectedIndex] as MultiPanelControlEditDialog.PageItem;
            if (pageItem == null) {
                return null;
            }

            return pageItem.Page;
        }

        /// <summary>
        /// Rebuilds all entries rather than editing them, so renamed pages and a moved initial
        /// marker show the new text from PageItem.ToString. An out-of-range index leaves nothing
        /// selected; with 3 pages, an index of 3 selects nothing.
        /// </summary>
        private void UpdateList(int selectedIndex) {
            if (this.designer == null) {
                return;
            }

            this.listPages.BeginUpdate();
            this.updatingList = true;
            try {
                this.listPages.Items.Clear();
                foreach (HMI.Controls.MultiPanelPage current in this.designer.Control.Pages) {
                    this.listPages.Items.Add(new MultiPanelControlEditDialog.PageItem(current));
                }

                if (selectedIndex >= 0 && selectedIndex < this.listPages.Items.Count) {
                    this.listPages.SelectedIndex = selectedIndex;
                }
            }
            finally {
                // Reset in finally so that an exception while enumerating pages cannot leave
                // selection events ignored for good.
                this.updatingList = false;
                this.listPages.EndUpdate();
            }
            // Runs after the flag is cleared because the selection events raised during the
            // rebuild were skipped.
            this.UpdateButtons();
        }

        /// <summary>
        /// Keeps the current index; if the rebuilt list is shorter than that index, nothing is
        /// selected.
        /// </summary>
        private void UpdateList() {
            this.UpdateList(this.listPages.SelectedIndex);
        }

        private void UpdateButtons() {
            HMI.Controls.MultiPanelPage page = this.GetSelectedPage();
            int selectedIndex = this.listPages.SelectedIndex;
            // Move Up needs an item above and Move Down needs one below. With 3 pages and index 2
            // selected, Up is enabled and Down is not.
            this.menuItemMoveUp.Enabled = this.btMoveUp.Enabled = page != null && selectedIndex > 0;
            this.menuItemMoveDown.Enabled = this.btMoveDown.Enabled = page != null && selectedIndex < this.listPages.Items.Count - 1;
            this.menuItemRemove.Enabled = this.btRemovePage.Enabled = page != null;
            this.menuItemRename.Enabled = this.btRename.Enabled = page != null;
            // Disabled when the selected page already is the initial page, which matches the early
            // return in btSetStartup_Click.
            this.menuItemSetInitial.Enabled = this.btSetStartup.Enabled = page != null && page.Name != this.designer.Control.InitialPageName;
            this.menuItemSelect.Enabled = this.btSelect.Enabled = page != null;
        }

        /// <summary>
        /// Moves the selected page by delta within the control's Pages order and then reselects it
        /// at its new index. A page at index 1 with delta -1 moves to 0; delta -1 at index 0 gives
        /// -1, so nothing happens.
        /// </summary>
        private void MoveSelectedPage(int delta) {
            HMI.Controls.MultiPanelPage page = this.GetSelectedPage();
            if (page == null) {
                return;
            }

            // The position comes from the control's own collection rather than the list box, and a
            // page no longer in Pages is ignored.
            int pageIndex = this.designer.Control.Pages.IndexOf(page);
            if (pageIndex < 0) {
                return;
            }

            int index = pageIndex + delta;
            if (index < 0 || index >= this.designer.Control.PagesCount) {
                return;
            }

            this.designer.SetPageIndex(page, index);
            this.UpdateList(index);
        }

        /// <summary>
        /// Opens the name prompt filled with initialName and returns the trimmed name, or null when
        /// the user cancels or enters only whitespace.
        /// </summary>
        private string GetPageName(string initialName) {
            using (NameEditDialog nameEditDialog = new NameEditDialog()) {
                nameEditDialog.Text = "MultiPanelControl";
                nameEditDialog.Prompt = ZENLEVIO.Common.Translator.Tr("Page Name") + ":";
                nameEditDialog.AllowEmptyName = false;
                nameEditDialog.Value = initialName ?? string.Empty;
                if (nameEditDialog.ShowDialog(this) != DialogResult.OK || string.IsNullOrWhiteSpace(nameEditDialog.Value)) {
                    return null;
                }

                return nameEditDialog.Value.Trim();
            }
        }

        /// <summary>
        /// Asks the design host's naming service for a default name for a new page; it returns null
        /// when the control has no site or either service is missing, and the prompt then opens
        /// empty.
        /// </summary>
        private string GenerateNewPageName() {
            ISite site = designer.Control.Site;
            if (site == null) {
                return null;
            }

            IDesignerHost designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));
            INameCreationService nameCreationService = (INameCreationService)site.GetService(typeof(INameCreationService));
            if (designerHost == null || nameCreationService == null) {
                return null;
            }

            return nameCreationService.CreateName(designerHost.Container, typeof(HMI.Controls.MultiPanelPage));
        }

        private void listPages_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.updatingList) {
                return;
            }

            this.UpdateButtons();
        }

        /// <summary>
        /// If AddPage throws, the list is rebuilt to show the control's actual pages before the
        /// error is reported.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e) {
            string pageName = this.GetPageName(this.GenerateNewPageName());
            if (pageName == null) {
                return;
            }

            try {
                this.designer.AddPage(pageName);
                // Selects the last entry of the rebuilt list.
                this.UpdateList(this.designer.Control.PagesCount - 1);
            }
            catch (Exception ex) {
                this.UpdateList();
                MessageBox.Show(this, ZENLEVIO.Common.Translator.Tr("Unable to add new page.") + " " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btRemovePage_Click(object sender, EventArgs e) {
            HMI.Controls.MultiPanelPage page = this.GetSelectedPage();
            if (page == null) {
                return;
            }

            this.designer.RemovePage(page);
            // Passing -1 leaves nothing selected after the removal.
            this.UpdateList(-1);
        }

        private void btMoveUp_Click(object sender, EventArgs e) {
            this.MoveSelectedPage(-1);
        }

        private void btMoveDown_Click(object sender, EventArgs e) {
            this.MoveSelectedPage(1);
        }

        /// <summary>
        /// Renames through the Name property descriptor. If the page was the initial page,
        /// InitialPageName is set to the new name inside the same designer transaction. Without a
        /// site, no transaction is created and the two property changes are made separately.
        /// </summary>
        private void btRename_Click(object sender, EventArgs e) {
            HMI.Controls.MultiPanelPage page = this.GetSelectedPage();
            if (page == null) {
                return;
            }

            string pageName = this.GetPageName(page.Name);
            // An unchanged name returns early, so no transaction or property change happens.
            if (pageName == null || page.Name == pageName) {
                return;
            }

            // Computed before the rename, because afterwards page.Name no longer matches the old
            // InitialPageName.
            bool flag = !string.IsNullOrEmpty(this.designer.Control.InitialPageName) && this.designer.Control.InitialPageName == page.Name;
            DesignerTransaction designerTransaction = null;
            if (page.Site != null) {
                designerTransaction = ((IDesignerHost)page.Site.GetService(typeof(IDesignerHost))).CreateTransaction("Change page name");
            }

            try {
                TypeDescriptor.GetProperties(page)["Name"].SetValue(page, pageName);
                if (flag) {
                    TypeDescriptor.GetProperties(designer.Control)["InitialPageName"].SetValue(designer.Control, pageName);
                }
                if (designerTransaction != null) {
                    designerTransaction.Commit();
                }
            }
            catch (Exception ex) {
                // Cancels the transaction instead of committing it when either property change
                // throws.
                if (designerTransaction != null) {
                    designerTransaction.Cancel();
                }
                MessageBox.Show(this, ZENLEVIO.Common.Translator.Tr("Unable to set page name.") + " " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally {
                // Disposes the transaction whether it was committed or cancelled.
                if (designerTransaction != null) {
                    ((IDisposable)designerTransaction).Dispose();
                }
            }
            // Runs after both success and failure, so the list shows the names the control
            // actually has.
            this.UpdateList();
        }

        private void btSetStartup_Click(object sender, EventArgs e) {
            HMI.Controls.MultiPanelPage page = this.GetSelectedPage();
            if (page == null || this.designer.Control.InitialPageName == page.Name) {
                return;
            }

            // Set through the property descriptor, and the list is rebuilt because the initial
            // marker moves to a different entry.
            System.ComponentModel.TypeDescriptor.GetProperties(designer.Control)["InitialPageName"].SetValue(designer.Control, page.Name);
            this.UpdateList();
        }

        private void btSelect_Click(object sender, EventArgs e) {
            HMI.Controls.MultiPanelPage page = this.GetSelectedPage();
            if (page == null) {
                return;
            }

            // Switches the designer to the page and then closes this dialog.
            this.designer.SwitchToPage(page, true);
            this.Close();
        }

        private void listPages_MouseDoubleClick(object sender, MouseEventArgs e) {
            // Only a double-click inside the selected item's row counts, so double-clicking the
            // empty area below the items does nothing.
            if (this.listPages.SelectedIndex < 0 || !this.listPages.GetItemRectangle(this.listPages.SelectedIndex).Contains(e.Location)) {
                return;
            }

            this.btSelect_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// A right-click first selects the item under the cursor, which also refreshes the menu
        /// item states, so the menu opened on MouseUp acts on that item. A click on no item keeps
        /// the current selection.
        /// </summary>
        private void listPages_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Right) {
                return;
            }

            int index = this.listPages.IndexFromPoint(e.Location);
            if (index == -1) {
                return;
            }

            this.listPages.SelectedIndex = index;
        }

        private void listPages_MouseUp(object sender, MouseEventArgs e) {
            // The menu opens only when the list still has mouse capture and the button is released
            // inside the list, over the selected item's row.
            if (e.Button != MouseButtons.Right || this.listPages.SelectedIndex < 0 || (!this.listPages.Capture || !listPages.ClientRectangle.Contains(e.Location)) || !this.listPages.GetItemRectangle(this.listPages.SelectedIndex).Contains(e.Location)) {
                return;
            }

            this.pagesContextMenu.Show(listPages, e.Location);
        }

        /// <summary>
        /// The constructor's six button images are disposed here, and the null-conditional access
        /// also handles buttons or images that were never created.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }

            this.btAdd?.Image?.Dispose();
            this.btRemovePage?.Image?.Dispose();
            this.btMoveUp?.Image?.Dispose();
            this.btMoveDown?.Image?.Dispose();
            this.btRename?.Image?.Dispose();
            this.btSetStartup?.Image?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the list on the left, six 32-pixel icon buttons stacked on the right, and Select
        /// and Close along the bottom. Close is the CancelButton, so Escape closes the dialog, and
        /// each context menu item is wired to the same handler as its button.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.listPages = new ListBox();
            this.btClose = new Button();
            this.btSelect = new Button();
            this.btRename = new Button();
            this.btRemovePage = new Button();
            this.btAdd = new Button();
            this.btMoveDown = new Button();
            this.btMoveUp = new Button();
            this.btSetStartup = new Button();
            this.toolTip = new ToolTip(this.components);
            this.pagesContextMenu = new ContextMenuStrip(this.components);
            this.menuItemSelect = new ToolStripMenuItem();
            this.menuItemRemove = new ToolStripMenuItem();
            this.menuItemMoveUp = new ToolStripMenuItem();
            this.menuItemMoveDown = new ToolStripMenuItem();
            this.menuItemRename = new ToolStripMenuItem();
            this.menuItemSetInitial = new ToolStripMenuItem();
            ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator2 = new ToolStripSeparator();
            this.pagesContextMenu.SuspendLayout();
            this.SuspendLayout();
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            this.listPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listPages.FormattingEnabled = true;
            this.listPages.Location = new System.Drawing.Point(11, 11);
            this.listPages.Margin = new Padding(2, 2, 2, 2);
            this.listPages.Name = "listPages";
            this.listPages.Size = new System.Drawing.Size(176, 238);
            this.listPages.TabIndex = 0;
            this.listPages.MouseDown += new MouseEventHandler(this.listPages_MouseDown);
            this.listPages.MouseUp += new MouseEventHandler(this.listPages_MouseUp);
            this.listPages.SelectedIndexChanged += new EventHandler(this.listPages_SelectedIndexChanged);
            this.listPages.MouseDoubleClick += new MouseEventHandler(this.listPages_MouseDoubleClick);
            this.btClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(141, 258);
            this.btClose.Margin = new Padding(2, 2, 2, 2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(82, 23);
            this.btClose.TabIndex = 8;
            this.btClose.Text = "#";
            this.btClose.UseVisualStyleBackColor = true;
            this.btSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btSelect.Location = new System.Drawing.Point(55, 258);
            this.btSelect.Margin = new Padding(2, 2, 2, 2);
            this.btSelect.Name = "btSelect";
            this.btSelect.Size = new System.Drawing.Size(82, 23);
            this.btSelect.TabIndex = 7;
            this.btSelect.Text = "#";
            this.btSelect.UseVisualStyleBackColor = true;
            this.btSelect.Click += new EventHandler(this.btSelect_Click);
            this.btRename.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btRename.Location = new System.Drawing.Point(191, 155);
            this.btRename.Margin = new Padding(2, 2, 2, 2);
            this.btRename.Name = "btRename";
            this.btRename.Size = new System.Drawing.Size(32, 32);
            this.btRename.TabIndex = 5;
            this.btRename.UseVisualStyleBackColor = true;
            this.btRename.Click += new EventHandler(this.btRename_Click);
            this.btRemovePage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btRemovePage.Location = new System.Drawing.Point(191, 47);
            this.btRemovePage.Margin = new Padding(2, 2, 2, 2);
            this.btRemovePage.Name = "btRemovePage";
            this.btRemovePage.Size = new System.Drawing.Size(32, 32);
            this.btRemovePage.TabIndex = 2;
            this.btRemovePage.UseVisualStyleBackColor = true;
            this.btRemovePage.Click += new EventHandler(this.btRemovePage_Click);
            this.btAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btAdd.Location = new System.Drawing.Point(191, 11);
            this.btAdd.Margin = new Padding(2, 2, 2, 2);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(32, 32);
            this.btAdd.TabIndex = 1;
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new EventHandler(this.btAdd_Click);
            this.btMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btMoveDown.Location = new System.Drawing.Point(191, 119);
            this.btMoveDown.Margin = new Padding(2, 2, 2, 2);
            this.btMoveDown.Name = "btMoveDown";
            this.btMoveDown.Size = new System.Drawing.Size(32, 32);
            this.btMoveDown.TabIndex = 4;
            this.btMoveDown.UseVisualStyleBackColor = true;
            this.btMoveDown.Click += new EventHandler(this.btMoveDown_Click);
            this.btMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btMoveUp.Location = new System.Drawing.Point(191, 83);
            this.btMoveUp.Margin = new Padding(2, 2, 2, 2);
            this.btMoveUp.Name = "btMoveUp";
            this.btMoveUp.Size = new System.Drawing.Size(32, 32);
            this.btMoveUp.TabIndex = 3;
            this.btMoveUp.UseVisualStyleBackColor = true;
            this.btMoveUp.Click += new EventHandler(this.btMoveUp_Click);
            this.btSetStartup.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSetStartup.Location = new System.Drawing.Point(191, 191);
            this.btSetStartup.Margin = new Padding(2, 2, 2, 2);
            this.btSetStartup.Name = "btSetStartup";
            this.btSetStartup.Size = new System.Drawing.Size(32, 32);
            this.btSetStartup.TabIndex = 6;
            this.btSetStartup.UseVisualStyleBackColor = true;
            this.btSetStartup.Click += new EventHandler(this.btSetStartup_Click);
            this.pagesContextMenu.Items.AddRange(new ToolStripItem[8]{ menuItemSelect, menuItemRemove, toolStripSeparator1, menuItemMoveUp, menuItemMoveDown, toolStripSeparator2, menuItemRename, menuItemSetInitial });
            this.pagesContextMenu.Name = "pagesContextMenu";
            this.pagesContextMenu.Size = new System.Drawing.Size(153, 182);
            this.menuItemSelect.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold);
            this.menuItemSelect.Name = "menuItemSelect";
            this.menuItemSelect.Size = new System.Drawing.Size(152, 24);
            this.menuItemSelect.Text = "#";
            this.menuItemSelect.Click += new EventHandler(this.btSelect_Click);
            this.menuItemRemove.Name = "menuItemRemove";
            this.menuItemRemove.Size = new System.Drawing.Size(152, 24);
            this.menuItemRemove.Text = "#";
            this.menuItemRemove.Click += new EventHandler(this.btRemovePage_Click);
            this.menuItemMoveUp.Name = "menuItemMoveUp";
            this.menuItemMoveUp.Size = new System.Drawing.Size(152, 24);
            this.menuItemMoveUp.Text = "#";
            this.menuItemMoveUp.Click += new EventHandler(this.btMoveUp_Click);
            this.menuItemMoveDown.Name = "menuItemMoveDown";
            this.menuItemMoveDown.Size = new System.Drawing.Size(152, 24);
            this.menuItemMoveDown.Text = "#";
            this.menuItemMoveDown.Click += new EventHandler(this.btMoveDown_Click);
            this.menuItemRename.Name = "menuItemRename";
            this.menuItemRename.Size = new System.Drawing.Size(152, 24);
            this.menuItemRename.Text = "#";
            this.menuItemRename.Click += new EventHandler(this.btRename_Click);
            this.menuItemSetInitial.Name = "menuItemSetInitial";
            this.menuItemSetInitial.Size = new System.Drawing.Size(152, 24);
            this.menuItemSetInitial.Text = "#";
            this.menuItemSetInitial.Click += new EventHandler(this.btSetStartup_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btClose;
            this.ClientSize = new System.Drawing.Size(234, 292);
            this.Controls.Add(btSetStartup);
            this.Controls.Add(btRename);
            this.Controls.Add(btSelect);
            this.Controls.Add(btClose);
            this.Controls.Add(btRemovePage);
            this.Controls.Add(btAdd);
            this.Controls.Add(btMoveDown);
            this.Controls.Add(btMoveUp);
            this.Controls.Add(listPages);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(190, 240);
            this.Name = "MultiPanelControlEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "MultiPanelControl";
            this.pagesContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A list entry wrapping one page; the list box shows its ToString text.
        /// </summary>
        private class PageItem {
            public HMI.Controls.MultiPanelPage Page;

            public PageItem(HMI.Controls.MultiPanelPage page) {
                this.Page = page;
            }

            public override string ToString() {
                // Reads the initial page from the page's own parent rather than from the dialog's
                // control, so a page whose parent is not a MultiPanelControl shows only its name.
                HMI.Controls.MultiPanelControl parent = Page.Parent as HMI.Controls.MultiPanelControl;
                if (parent != null && parent.InitialPageName == Page.Name) {
                    return string.Format("{0} ({1})", Page.Name, ZENLEVIO.Common.Translator.Tr("Initial"));
                }
                return Page.Name;
            }
        }
    }
}
