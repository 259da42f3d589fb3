/*
 * Shows a GenICam node set as a filtered tree, with an editor panel for the chosen parameter and,
 * in selection mode, a way to pick a parameter name and return it. Whenever a node set is
 * assigned, the tree is built on first show and rebuilt when the visibility filter changes;
 * expanded categories and the preselected parameter survive each rebuild. Selecting a tree node
 * clears the previous editors, then creates editors for the node and for every node that selects
 * it, ordered so that each selector comes before what it controls. Changing a selector closes
 * later editors first, then refreshes their availability and reloads their values. A find tool
 * window drives FindNext, which searches the tree in display order and wraps around.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

using TallaRo.Controls;
using ZENLEVIO.Common;

using GenicamKit.UI.Tools.GenApiEditors;

namespace GenicamKit.UI.Tools
{
    public partial class GenicamTree: Form
    {
        /// <summary>
        /// Thrown from deep inside the recursive tree build when the user presses Cancel on a load
        /// error, so every recursion level unwinds at once.
        /// </summary>
        private class TreeLoadingAbortedException : Exception
        {
            public TreeLoadingAbortedException() : base("Settings loading was aborted.")
            {
            }
        }

        /// <summary>
        /// Per-node editing state for the properties panel; IsAvailable is a snapshot refreshed by
        /// selectorEditor_ValueChanged, and EditorControl is created lazily and reused across panel
        /// rebuilds.
        /// </summary>
        private class EditingNodeDesc
        {
            public bool IsAvailable;
            public Node Node;
            public IEditor Editor;
            public Control EditorControl;
        }

        /// <summary>
        /// Opens the tree as a standalone application window for a node set loaded from an XML
        /// description; the using blocks dispose the dialog, then the node set, then the service,
        /// once the message loop ends.
        /// </summary>
        public static void ShowFloatingNodeSetDialog(string xmlUrl)
        {
            using (var gs = GenService.CreateService())
            {
                using (var nodeset = gs.CreateFloatingNodeSet(xmlUrl, "Device"))
                {
                    using (var dlg = new GenicamTree())
                    {
                        // The designer hides the minimize box and the taskbar entry; a top-level
                        // window started by Application.Run needs both.
                        dlg.MinimizeBox = true;
                        dlg.ShowInTaskbar = true;
                        dlg.FormBorderStyle = FormBorderStyle.Sizable;
                        dlg.GenicamNodeSet = nodeset;
                        // Application.Run starts a message loop with this dialog as its main form,
                        // so the call blocks until the window closes.
                        Application.Run(dlg);
                    }
                }
            }
        }

        /// <summary>
        /// Designer values in logical pixels; the constructor passes both through
        /// HighDPIHelper.Rescale before applying them.
        /// </summary>
        private const int minsPanelWidth = 160;
        private const int defaultSplitterDistance = 269;

        /// <summary>
        /// Makes OnShown build the tree only on the first show.
        /// </summary>
        private bool initializationDone;
        private bool selectionMode;
        /// <summary>
        /// Doubles as input and output: before showing it names the parameter to preselect, and
        /// after the Select action it holds the chosen node's name.
        /// </summary>
        private string selectedParameter;
        private GenNodeSet genNodes;
        /// <summary>
        /// Cached "Root" category of genNodes; reset to null whenever a new node set is assigned,
        /// so it is looked up again.
        /// </summary>
        private CategoryNode rootNode;
        private Node selectedNode;
        /// <summary>
        /// Editing state of the selected parameter itself; null while nothing or a category is
        /// selected.
        /// </summary>
        private EditingNodeDesc currentNode;
        private NodeFindTool findTool;
        private Font editorTextItemFont;
        /// <summary>
        /// Scaled copies of the image list pictures, kept so Dispose can release them.
        /// </summary>
        private List<Bitmap> scaledBitmaps;

        /// <summary>
        /// Selectors of the selected node in dependency order; event handlers use list positions to
        /// find which editors come after a changed one.
        /// </summary>
        private List<EditingNodeDesc> selectorNodes = new List<EditingNodeDesc>();                        

        #region ctor

        public GenicamTree()
        {
            InitializeComponent();          

            // Row height scales with screen density, so with a RelativeDPI of 1.5 the 18 pixel
            // rows become 27 pixels.
            treeSettings.ItemHeight = (int)(18 * HighDPIHelper.RelativeDPI);            
            treeSplitContainer.Panel1MinSize = HighDPIHelper.Rescale(minsPanelWidth, null);
            treeSplitContainer.SplitterDistance = HighDPIHelper.Rescale(defaultSplitterDistance, null);

            scaledBitmaps = new List<Bitmap>();
            // Scaled copies are made before the image size changes and then added back, because
            // the originals come from the designer's resource stream at their own size.
            foreach (var image in treeImages.Images)
            {
                scaledBitmaps.Add(HighDPIHelper.ScaleImage((Image)image));
            }
            treeImages.ImageSize = HighDPIHelper.Rescale(new Size(17, 17));
            foreach (var image in scaledBitmaps)
            {
                treeImages.Images.Add(image);
            }

            // A monospace font keeps the padded labels built by GenerateParameterInfo lined up on
            // their colons.
            txParameterSelectionInfo.Font = new Font(FontFamily.GenericMonospace, 9.0f, FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);            

            // Only these three levels can be chosen; PopulateSettingsTree passes the chosen one to
            // IsVisible for each node.
            comboVisiblity.Items.Add(NodeVisibility.Beginner);
            comboVisiblity.Items.Add(NodeVisibility.Expert);
            comboVisiblity.Items.Add(NodeVisibility.Guru);

            Text                = Translator.Tr("GenICam settings tree");
            tabPageEdit.Text    = Translator.Tr("Edit");
            tabPageSelect.Text  = Translator.Tr("Information");
            btSelectParameter.Text = Translator.Tr("Select");
            btClose.Text        = Translator.Tr("Close");

            toolTip.SetToolTip(buttonFind, Translator.Tr("Find in settings tree..."));

            lbVisiblity.Text    = Translator.Tr("Visibility") + ":";
            // The label text is only known after translation, so the combo box is placed after it
            // and stretched to end 6 pixels before the find button.
            comboVisiblity.Left = lbVisiblity.Right + 3;
            comboVisiblity.Width= buttonFind.Left - 6 - comboVisiblity.Left;
            // Setting this raises SelectedIndexChanged while genNodes is still null, which is why
            // that handler returns early on a missing node set.
            comboVisiblity.SelectedItem = NodeVisibility.Guru;

            // ColorMaskImage returns a new bitmap, so the scaled source can be disposed as soon as
            // the mask is drawn.
            using (var image = HighDPIHelper.ScaleImage(Properties.Resources.magnifier_mask_16))
            {
                buttonFind.Image = ColorMaskImage(image, SystemColors.ControlText);
            }
        }
        #endregion

        /// <summary>
        /// Assigning a node set does not rebuild the tree by itself; the tree is built in OnShown
        /// or on the next visibility change.
        /// </summary>
        public GenNodeSet GenicamNodeSet
        {
            get { return genNodes; }
            set
            {
                // A null node set is rejected at once because PopulateSettingsTree and
                // GenerateParameterInfo use genNodes without checks.
                if (value == null)
                {
                    throw new NullReferenceException();
                }
                genNodes = value;
                rootNode = null;
            }
        }

        /// <summary>
        /// Switches the dialog between editing and picking: picking shows the information tab and
        /// the Select button and turns Close into Cancel.
        /// </summary>
        public bool SelectionMode
        {
            get { return selectionMode; }
            set
            {
                selectionMode = value;
                tabItemTools.SelectedTab = value ? tabPageSelect : tabPageEdit;
                btSelectParameter.Visible = value;
                btClose.Text = value ? Translator.Tr("Cancel") : Translator.Tr("Close");
            }
        }
        public string SelectedParameterName
        {
            get { return selectedParameter; }
            set { selectedParameter = value; }
        }
        #region Populating settings tree

        /// <summary>
        /// Builds the tree item for one named node and, for categories, its whole subtree; returns
        /// null for nodes that are not implemented, not visible at the given level, failed to load,
        /// or are categories left empty after filtering.
        /// </summary>
        private TreeNode CreateTreeNode(string name, NodeVisibility requiredVisiblity)
        {
            Node node;
            TreeNode treeNode;
            
            try
            {
                // Any failure while reading the node, including a name missing from the node set,
                // lands in the general catch below.
                node = genNodes.GetNode(name);
                if (!node.IsImplemented() || !node.IsVisible(requiredVisiblity))
                {
                    return null;
                }
                treeNode = new TreeNode(node.DisplayName);
                treeNode.Tag = node;
                treeNode.ToolTipText = node.ToolTip;
            }
            catch (TreeLoadingAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = Translator.Tr("Unable to load GenAPI parameter \"{0}\".\r\n\r\n{1}\r\n\r\nPress OK to skip this parameter and continue.\r\nPress Cancel to stop loading of settings tree.");
                // OK skips only this node and its subtree; Cancel aborts the whole build, and
                // PopulateSettingsTree keeps whatever top-level items were already added.
                if (MessageBox.Show(this, string.Format(message, name, ex.Message), Translator.Tr("Error"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                {
                    throw new TreeLoadingAbortedException();
                }
                return null;
            }
            CategoryNode category = node as CategoryNode;
            if (category != null)
            {
                // Children are built with the same visibility level, so a category survives only
                // if at least one descendant passes the filter.
                foreach (string element in category.Elements)
                {
                    TreeNode child = CreateTreeNode(element, requiredVisiblity);
                    if (child != null)
                    {
                        treeNode.Nodes.Add(child);
                    }
                }
                if (treeNode.Nodes.Count == 0)
                {
                    return null; // no sense in adding empty branches, because user cannot edit anything there
                }
                // Image indices follow the order of keys set on treeImages in the designer: 0
                // category, 1 command, 2 string, 3 enumeration, 4 everything else.
                treeNode.ImageIndex = 0; // "category"
            }
            else if (node is CommandNode)
            {
                treeNode.ImageIndex = 1; // "command"
            }
            else if (node is StringNode)
            {
                treeNode.ImageIndex = 2; // "object #1"
            }
            else if (node is EnumerationNode)
            {
                treeNode.ImageIndex = 3; // "object #2"
            }
            else
            {
                treeNode.ImageIndex = 4; // "object #3"
            }
            // Keeps the icon unchanged when the item is selected; otherwise the tree's
            // SelectedImageIndex of 0 would show the category icon.
            treeNode.SelectedImageIndex = treeNode.ImageIndex;
            return treeNode;            
        }
        
        /// <summary>
        /// Collects the names of expanded categories in a subtree; children are visited even when
        /// the parent is collapsed, since a collapsed parent can hold expanded children.
        /// </summary>
        private void SaveExpansionState(TreeNode node, HashSet<string> set)
        {
            if (node.IsExpanded)
            {
                CategoryNode category = node.Tag as CategoryNode;
                if (category != null)
                {
                    set.Add(category.Name);
                }
            }
            foreach (TreeNode child in node.Nodes)
            {
                SaveExpansionState(child, set);
            }
        }

        /// <summary>
        /// Re-expands categories by name after a rebuild; tree items are new objects, so names are
        /// the only link to the previous state.
        /// </summary>
        private void RestoreExpansionState(TreeNode node, HashSet<string> set)
        {
            CategoryNode category = node.Tag as CategoryNode;
            if ((category != null) && set.Contains(category.Name))
            {
                node.Expand();
            }
            foreach (TreeNode child in node.Nodes)
            {
                RestoreExpansionState(child, set);
            }
        }

        /// <summary>
        /// Depth-first search by internal name (not display name) over all levels; returns the
        /// first match or null.
        /// </summary>
        private TreeNode FindParameterNode(TreeNodeCollection nodes, string name)
        {
            foreach (TreeNode node in nodes)
            {
                Node desc = node.Tag as Node;
                if ((desc != null) && (desc.Name == name))
                {
                    return node;
                }
                if (node.Nodes.Count > 0)
                {
                    TreeNode found = FindParameterNode(node.Nodes, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the whole tree for the chosen visibility level while keeping which categories
        /// were open and, in selection mode, the preselected parameter.
        /// </summary>
        private void PopulateSettingsTree()
        {
            // Falls back to Beginner when the combo box holds no NodeVisibility selection.
            NodeVisibility item = comboVisiblity.SelectedItem is NodeVisibility ? (NodeVisibility)(comboVisiblity.SelectedItem) : NodeVisibility.Beginner;
            HashSet<string> set = new HashSet<string>();
            
            #region Remember expansion state.
            foreach (TreeNode node in treeSettings.Nodes)
            {
                SaveExpansionState(node, set);
            }
            #endregion
            
            #region  Create the tree.
            // Clearing the tree removes the selection, and the old editors are cleared when the
            // next node is selected.
            treeSettings.Nodes.Clear();
            if (rootNode == null)
            {
                // Only looked up once per node set; later rebuilds reuse the cached category.
                rootNode = genNodes.GetNode("Root") as CategoryNode;
            }
            if (rootNode == null)
            {
                // Raised outside the try below, so callers (OnShown, the combo handler) show it
                // and clear the tree.
                throw new ApplicationException("Unable to access root category");
            }
            try
            {
                foreach (string element in rootNode.Elements)
                {
                    TreeNode child = CreateTreeNode(element, item);
                    if (child != null)
                    {
                        treeSettings.Nodes.Add(child);
                    }
                }
            }
            catch (TreeLoadingAbortedException)
            {

            }
            #endregion

            #region Restore expansion state.

            foreach (TreeNode node in treeSettings.Nodes)
            {
                RestoreExpansionState(node, set);
            }
            #endregion

            #region Select and scroll to selected node
            // Setting SelectedNode raises AfterSelect, which loads the parameter's editors through
            // updateNodeSelection.
            if (selectionMode && !string.IsNullOrEmpty(selectedParameter))
            {
                TreeNode parameterNode = FindParameterNode(treeSettings.Nodes, selectedParameter);
                if (parameterNode != null)
                {
                    treeSettings.SelectedNode = parameterNode;
                }
            }
            #endregion
        }        
        #endregion

        /// <summary>
        /// Builds the tree here rather than in the constructor so the window is already on screen
        /// while a possibly slow load runs.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!initializationDone)
            {
                initializationDone = true;
                Cursor = Cursors.WaitCursor;
                // The form is disabled and repainted first so the user sees the wait cursor and
                // cannot interact during the load.
                Enabled = false;
                Update();
                try
                {
                    PopulateSettingsTree();
                }
                catch (Exception exception)
                {
                    treeSettings.Nodes.Clear();
                    MessageBox.Show(this, exception.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // A single top-level category is expanded so its contents are visible right away.
                if (treeSettings.Nodes.Count == 1)
                {
                    treeSettings.Nodes[0].Expand();
                }
                Enabled = true;
                Cursor = DefaultCursor;
            }
        }

        #region Properties panel handling
        
        /// <summary>
        /// Stacks controls vertically in the panel: each new control goes below the last one, using
        /// both controls' margins as the gap. For a previous control at top 0, height 60 and bottom
        /// margin 15, and a new control with top margin 3, the new top is 78.
        /// </summary>
        private void AddPropertiesPanelItem(Control property)
        {
            // The 3 pixel reduction keeps the control from touching the right edge of the
            // scrolling panel.
            property.Width = panelProperties.ClientRectangle.Width - 3;
            if (panelProperties.Controls.Count > 0)
            {
                Control anchor = panelProperties.Controls[panelProperties.Controls.Count - 1];
                property.Top = anchor.Bottom + anchor.Margin.Bottom + property.Margin.Top;
            }
            else
            {
                property.Top = 0;
            }
            property.Left = 0;
            property.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelProperties.Controls.Add(property);
        }        

        /// <summary>
        /// Shows a centered bold message in place of an editor; the font is created once and shared
        /// by every such label.
        /// </summary>
        private void AddPropertiesPanelTextItem(string text)
        {
            if (editorTextItemFont == null)
            {
                editorTextItemFont = new Font("Microsoft Sans Serif", 9.00f, FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            }
            Label property = new Label();
            property.Height = 100;
            property.TextAlign = ContentAlignment.MiddleCenter;
            property.Font = editorTextItemFont;
            property.Text = text;
            AddPropertiesPanelItem(property);
        }        

        /// <summary>
        /// Lays out, top to bottom, an editor for each available selector and then the selected
        /// node's editor or a message explaining why it cannot be edited.
        /// </summary>
        private void PopulatePropertiesPanel()
        {
            // Only detaches the controls; the editors cached in selectorNodes and currentNode are
            // added back below.
            panelProperties.Controls.Clear();
            if (currentNode == null)
            {
                return;
            }

            foreach (var selector in selectorNodes)
            {
                if (!selector.IsAvailable)
                {
                    continue;
                }

                // Selector editors are created once and hooked to the change events; on later
                // rebuilds the cached group box is reused, so the handlers are not attached twice.
                if (selector.EditorControl == null)
                {
                    Control editor = EditorsFactory.CreateEditor(selector.Node);
                    // A selector with no editor for its type is left out of the panel; its entry
                    // stays in selectorNodes.
                    if (editor == null)
                    {
                        continue;
                    }

                    selector.Editor = (IEditor)editor;
                    selector.Editor.BeforeValueChange += selectorEditor_BeforeValueChange;
                    selector.Editor.ValueChanged += selectorEditor_ValueChanged;

                    GroupBox editorGroupBox = new GroupBox();
                    editorGroupBox.Text = selector.Node.DisplayName;
                    // The group box is sized from the editor's preferred height plus room for its
                    // caption, and the 15 pixel bottom margin separates it from the next item.
                    editorGroupBox.Height = editor.Height + 15;
                    editorGroupBox.Margin = new Padding(3, 3, 3, 15);
                    editor.Dock = DockStyle.Fill;
                    editorGroupBox.Controls.Add(editor);
                    selector.EditorControl = editorGroupBox;
                }

                AddPropertiesPanelItem(selector.EditorControl);
            }
            if (currentNode.IsAvailable)
            {
                if (currentNode.EditorControl == null)
                {
                    // Unlike selector editors, the node's own editor is added without a group box
                    // because labelItemName already shows its name.
                    currentNode.EditorControl = EditorsFactory.CreateEditor(selectedNode);                    
                    currentNode.Editor = (IEditor)currentNode.EditorControl;
                }
                if (currentNode.EditorControl != null)
                {
                    AddPropertiesPanelItem(currentNode.EditorControl);
                }
                else
                {
                    AddPropertiesPanelTextItem(Translator.Tr("Unable to edit this item."));
                }
            }
            else
            {
                AddPropertiesPanelTextItem(Translator.Tr("This item is currently unavailable"));
            }
        }

        /// <summary>
        /// Lets every open editor finish via BeforeClose, then drops all editing state. An error
        /// from any editor is shown, and the state is cleared anyway.
        /// </summary>
        private void ClearItemProperties()
        {
            try
            {
                foreach (var selector in selectorNodes)
                {
                    if (selector.IsAvailable && selector.Editor != null)
                    {
                        selector.Editor.BeforeClose();
                    }
                }

                if (currentNode != null && currentNode.IsAvailable && currentNode.Editor != null)
                {
                    currentNode.Editor.BeforeClose();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, string.Format("{0}\n\n{1}", Translator.Tr("Error while saving settings on its property editor close."), exception.Message), Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Clearing happens after the BeforeClose calls, even if one failed, so stale editors
            // are never reused for the next node.
            selectorNodes.Clear();
            currentNode = null;
            panelProperties.Controls.Clear();
        }

        /// <summary>
        /// Adapts the right-hand side to the selection: nothing hides the panel, a category shows
        /// only its name and a description stretched over the tab area, and a parameter shows the
        /// description above the editor tabs.
        /// </summary>
        private void updatePanelsVisiblity()
        {
            if (selectedNode == null)
            {
                panelItemProperties.Visible = false;
                panelProperties.Visible = false;
                tabItemTools.Visible = false;
                btSelectParameter.Enabled = false;
            }
            else if (selectedNode is CategoryNode)
            {
                // The description box is stretched down to where the tabs end and anchored to the
                // bottom so it keeps filling the space on resize.
                groupDescription.Height = tabItemTools.Bottom - groupDescription.Top;
                groupDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                panelItemProperties.Visible = true;
                panelProperties.Visible = false;
                tabItemTools.Visible = false;
                btSelectParameter.Enabled = false;
            }
            else
            {
                // Shrinks the description back so it ends just above the tabs, leaving the margins
                // of both controls between them.
                groupDescription.Height = tabItemTools.Top - tabItemTools.Margin.Top - groupDescription.Margin.Bottom - groupDescription.Top;
                groupDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panelItemProperties.Visible = true;
                panelProperties.Visible = true;
                tabItemTools.Visible = true;
                // Select is only offered when the dialog is picking a parameter.
                btSelectParameter.Enabled = selectionMode;                
            }
        }
        #endregion

        #region Editor node selectors

        /// <summary>
        /// Adds selectors depth-first, following selectors of selectors; the Contains check skips
        /// nodes already listed, so a node reachable by two paths appears once and cycles end.
        /// </summary>
        private void loadNodeSelectors(Node node, IList<Node> selectors)
        {
            foreach (Node selector in node.Selectors)
            {
                if (!selectors.Contains(selector))
                {
                    selectors.Add(selector);
                    loadNodeSelectors(selector, selectors);
                }
            }
        }
        /// <summary>
        /// Returns all direct and indirect selectors of the selected node, sorted so that a
        /// selector comes before any node it selects.
        /// </summary>
        private List<Node> loadNodeSelectors(Node node)
        {
            List<Node> selectors = new List<Node>();

            loadNodeSelectors(selectedNode, selectors);
            selectors.Sort(delegate(Node a, Node b)
            {
                if (a.Equals(b)) return 0;
                // When a is selected by b it sorts after b, so changing an earlier editor can
                // affect only later ones, which the event handlers rely on.
                if (a.IsSelectedBy(b)) return 1;
                if (b.IsSelectedBy(a)) return -1;
                return 0;
            });
            return selectors;
        }
        #endregion

        #region Selected node editing

        /// <summary>
        /// Fills the name, description, information text and editors for the selected node;
        /// categories get only the name and description.
        /// </summary>
        private void loadSelectedNodeToEditor()
        {
            if (selectedNode == null)
            {
                return;
            }
            labelItemName.Text = selectedNode.DisplayName;
            textDescription.Text = selectedNode.Description;
            if (selectedNode is CategoryNode)
            {
                return;
            }

            txParameterSelectionInfo.Text = GenerateParameterInfo(selectedNode);

            #region Selectors' editors
            
            // Expects ClearItemProperties to have emptied selectorNodes, so the list holds only
            // this node's selectors.
            if (selectedNode.Selectors.Count > 0)
            {
                foreach (var selector in loadNodeSelectors(selectedNode))
                {
                    EditingNodeDesc desc = new EditingNodeDesc();
                    desc.IsAvailable = selector.IsAvailable();
                    desc.Node = selector;
                    selectorNodes.Add(desc);
                }
            }
            #endregion

            currentNode = new EditingNodeDesc();
            currentNode.IsAvailable = selectedNode.IsAvailable();
            currentNode.Node = selectedNode;
            PopulatePropertiesPanel();
        }
        #endregion        

        /// <summary>
        /// Reacts to any change of the tree selection: closes the previous editors, loads the new
        /// node and updates the panel layout, in that order.
        /// </summary>
        private void updateNodeSelection()
        {
            if (treeSettings.SelectedNode != null)
            {
                selectedNode = treeSettings.SelectedNode.Tag as Node;
            }
            else
            {
                selectedNode = null;
            }
            // Old editors must get BeforeClose before currentNode and selectorNodes are replaced,
            // or pending edits on them would be lost.
            ClearItemProperties();
            try
            {
                loadSelectedNodeToEditor();
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, exception.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs even after a load error, so the layout always matches selectedNode.
            updatePanelsVisiblity();
        }

        #region Events
        
        /// <summary>
        /// Right-clicking selects the node under the cursor (which reloads the editors through
        /// AfterSelect) and opens a context menu; parameter nodes get Select, Edit and Information
        /// actions, every click gets Find.
        /// </summary>
        private void treeSettings_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            Node node = null;
            TreeNode treeNode = treeSettings.GetNodeAt(e.Location);
            if (treeNode != null)
            {
                treeSettings.SelectedNode = treeNode;
                node = treeNode.Tag as Node;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            if (node != null && !(node is CategoryNode))
            {
                if (selectionMode)
                {
                    ToolStripItem selItem = menu.Items.Add(Translator.Tr("Select"), null, (_sender, _e) => btSelectParameter_Click(_sender, _e));
                    menu.Items.Add(new ToolStripSeparator());
                    selItem.Font = new Font(selItem.Font, FontStyle.Bold);
                }
                // Switching the tab and calling updateNodeSelection rebuilds the editors for the
                // chosen view.
                menu.Items.Add(Translator.Tr("Edit"), null, (_sender, _e) => { tabItemTools.SelectedTab = tabPageEdit; updateNodeSelection(); });
                menu.Items.Add(Translator.Tr("Informations"), null, (_sender, _e) => { tabItemTools.SelectedTab = tabPageSelect; updateNodeSelection(); });
                menu.Items.Add(new ToolStripSeparator());
            }           
            menu.Items.Add(new ToolStripMenuItem(Translator.Tr("Find..."), null, new EventHandler(FindRequest), Keys.F | Keys.Control));

            menu.Show(treeSettings, e.Location);
        }

        private void treeSettings_AfterSelect(object sender, TreeViewEventArgs e)
        {
            updateNodeSelection();            
        }

        /// <summary>
        /// Before a selector's value changes, every editor after it in selectorNodes and the
        /// parameter's editor are closed via BeforeClose, since their values depend on that
        /// selector.
        /// </summary>
        private void selectorEditor_BeforeValueChange(object sender, EventArgs e)
        {
            // Matches by editor reference; an event from an editor not in the list is ignored.
            int selectorIndex = selectorNodes.FindIndex((selector) => { return selector.Editor == sender; });
            if (selectorIndex < 0)
            {
                return;
            }
            for (int i = selectorIndex + 1; i < selectorNodes.Count; ++i)
            {
                if (selectorNodes[i].IsAvailable && selectorNodes[i].Editor != null)
                {
                    selectorNodes[i].Editor.BeforeClose();
                }
            }
            if (currentNode != null && currentNode.IsAvailable && currentNode.Editor != null)
            {
                currentNode.Editor.BeforeClose();
            }
        }

        /// <summary>
        /// After a selector changes, availability is rechecked only for the nodes after it, the
        /// panel is rebuilt only if any availability changed, and then those later editors reload
        /// their values.
        /// </summary>
        private void selectorEditor_ValueChanged(object sender, EventArgs e)
        {
            int selectorIndex = selectorNodes.FindIndex((selector) => { return selector.Editor == sender; });
            if (selectorIndex < 0)
            {
                return;
            }
            try
            {
                bool changed = false;
                // Starting one past the changed selector relies on the sort, which places every
                // node that the changed selector can affect after it.
                for (int i = selectorIndex + 1; i < selectorNodes.Count; ++i)
                {
                    bool available = selectorNodes[i].Node.IsAvailable();
                    if (available != selectorNodes[i].IsAvailable)
                    {
                        changed = true;
                        selectorNodes[i].IsAvailable = available;
                    }
                }
                if (currentNode != null)
                {
                    bool available = currentNode.Node.IsAvailable();
                    if (available != currentNode.IsAvailable)
                    {
                        changed = true;
                        currentNode.IsAvailable = available;
                    }
                }
                if (changed)
                {
                    // Rebuilding adds or removes editors for nodes that became available or
                    // unavailable; cached editors are reused.
                    PopulatePropertiesPanel();
                }
                // Reloads happen after the rebuild so editors just created are loaded too.
                for (int i = selectorIndex + 1; i < selectorNodes.Count; ++i)
                {
                    if (selectorNodes[i].IsAvailable && selectorNodes[i].Editor != null)
                    {
                        selectorNodes[i].Editor.LoadNode(selectorNodes[i].Node);
                    }
                }
                if (currentNode != null && currentNode.IsAvailable && currentNode.Editor != null)
                {
                    currentNode.Editor.LoadNode(currentNode.Node);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, exception.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the tree for the newly chosen visibility level; returns early while no node set
        /// is assigned, which is the case when the constructor sets the initial selection.
        /// </summary>
        private void comboVisiblity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (genNodes == null)
            {
                return;
            }
            try
            {
                PopulateSettingsTree();
            }
            catch (Exception exception)
            {
                treeSettings.Nodes.Clear();
                Update();
                MessageBox.Show(this, exception.Message, Translator.Tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }            
        }

        /// <summary>
        /// Gives open editors a chance to finish via BeforeClose before the form closes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            ClearItemProperties();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Ends the dialog with OK and records the selected parameter's name; does nothing outside
        /// selection mode or when a category or nothing is selected.
        /// </summary>
        private void btSelectParameter_Click(object sender, EventArgs e)
        {
            if (!selectionMode || selectedNode == null || (selectedNode is CategoryNode))
            {
                return;
            }
            selectedParameter = selectedNode.Name;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Double-clicking selects the node under the cursor and, in selection mode, accepts it at
        /// once; btSelectParameter_Click itself ignores categories.
        /// </summary>
        private void treeSettings_DoubleClick(object sender, MouseEventArgs e)
        {
            if (treeSettings.Nodes.Count == 0)
            {
                return;
            }
            TreeNode item = treeSettings.GetNodeAt(e.Location);
            if (item == null)
            {
                return;
            }
            if (treeSettings.SelectedNode != item)
            {
                // Assigning only on change avoids reloading the editors when the node is already
                // selected.
                treeSettings.SelectedNode = item;
            }
            if (selectionMode)
            {
                btSelectParameter_Click(sender, EventArgs.Empty);
            }
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #region Find request on settings tree

        /// <summary>
        /// Ctrl+F opens the find tool; the key press is suppressed so the tree does not also treat
        /// the F as a search letter.
        /// </summary>
        private void treeSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F)
            {
                FindRequest(sender, e);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Shows or activates the find tool window.
        /// </summary>
        private void FindRequest(object sender, EventArgs e)
        {
            #region Show/Activate find tool window
            {
                // The tool window is created again if it was closed and disposed; otherwise the
                // existing one is reused.
                if ((findTool == null) || (findTool.IsDisposed))
                {
                    findTool = new NodeFindTool();
                }
                if (!findTool.Visible)
                {
                    // Shown with this form as owner, so it stays above the tree window.
                    findTool.Show(this);
                }
                else
                {
                    findTool.Focus();
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns first child node or node's sibling or an ancestor's sibling or null.
        /// </summary>
        private TreeNode GetNextSettingNode(TreeNode node)
        {
            // Walks the tree in display order (pre-order). For a last child A2 of A, where A is
            // followed by B, the loop climbs to A and returns B.
            if (node.Nodes.Count > 0)
            {
                return node.Nodes[0];
            }
            if (node.NextNode != null)
            {
                return node.NextNode;
            }
            while (node.Parent != null)
            {
                node = node.Parent;
                if (node.NextNode != null)
                {
                    return node.NextNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches for text in the chosen node fields, starting after the selected node and
        /// wrapping to the top, so repeated calls step through all matches. Returns false and
        /// clears the selection when nothing matches.
        /// </summary>
        public bool FindNext(string text, bool inDisplayName, bool inName, bool inDescription, bool caseSensitive)
        {
            // Matches are substrings; case is ignored unless caseSensitive is set.
            StringComparison comparison = caseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
            TreeNode start = null;
            if (treeSettings.SelectedNode != null)
            {
                // Starts after the current selection so the same match is not found again.
                start = GetNextSettingNode(treeSettings.SelectedNode);
            }
            if (start == null && treeSettings.Nodes.Count > 0)
            {
                start = treeSettings.Nodes[0];
            }

            TreeNode current = start;
            while (current != null)
            {
                Node node = current.Tag as Node;
                if (node != null &&
                    ((inDisplayName && node.DisplayName.IndexOf(text, comparison)>-1)
                    || (inName && node.Name.IndexOf(text, comparison) > -1)
                    || (inDescription && node.Description.IndexOf(text, comparison) > -1)))
                {
                    break;
                }
                current = GetNextSettingNode(current);
                // Wraps to the first top-level node after the last node in display order.
                if (current == null && treeSettings.Nodes.Count > 0)
                {
                    current = treeSettings.Nodes[0];
                }
                // Stops once the walk is back at its start, so each node is checked at most once.
                // With items A, A1, A2, B and A2 selected, the order is B, A, A1, A2, and the walk
                // ends before B is checked again.
                if (current == start)
                {
                    current = null;
                }
            }
            if (current != null)
            {
                treeSettings.SelectedNode = current;
                current.EnsureVisible();
                return true;
            }
            else
            {
                // The explicit update hides the properties panel for the now empty selection.
                treeSettings.SelectedNode = null;
                updateNodeSelection();
                return false;
            }
        }
        #endregion
        #endregion

        #region Parameter's info
        
        /// <summary>
        /// Builds the text for the information tab: the node's direct selectors, then name, type
        /// and access, then cache flags and, for available nodes, type-specific limits. The labels
        /// are padded with spaces so their colons line up in the monospace font.
        /// </summary>
        private string GenerateParameterInfo(Node node)
        {
            StringBuilder text = new StringBuilder();
#region Access rights

            string access;
            switch (node.GetAccessMode())
            {
                case NodeAccessMode.RW:
                    access = "Read/Write";
                    break;
                case NodeAccessMode.WO:
                    access = "Write only";
                    break;
                case NodeAccessMode.RO:
                    access = "Read only";
                    break;
                case NodeAccessMode.NI:
                    access = "[Not Implemented]";
                    break;
                case NodeAccessMode.NA:
                    access = "N/A";
                    break;
                default:
                    access = "Unknown";
                    break;
            }
#endregion

#region Cache settings

            string cacheValue, cacheAccess;
            // Cache flags are only meaningful when the node set has caching on; otherwise both
            // show "-".
            if (genNodes.IsCacheEnabled())
            {
                cacheAccess = node.IsAccessModeCacheable() ? "Yes" : "No";
                cacheValue = node.IsCacheable() ? "Yes" : "No";
            }
            else
            {
                cacheAccess = "-";
                cacheValue = "-";
            }

#endregion

            // Lists only direct selectors, unlike loadNodeSelectors which follows them indirectly.
            if (node.Selectors.Count > 0)
            {
                foreach (var selector in node.Selectors)
                {
                    text.AppendFormat("Selected by: {0} ({1})\r\n", selector.Name, selector.GetPrimaryInterfaceName());
                }
                text.AppendLine();
            }

            text.AppendFormat("  Name: {0}\r\n  Type: {1}\r\nAccess: {2}\r\n\r\n",
                node.Name, node.GetPrimaryInterfaceName(), access);

            text.AppendFormat("  Value cache: {0}\r\n Access cache: {1}\r\n\r\n",
                cacheValue, cacheAccess);

            // Type details are read only from available nodes, and the exact type comparison means
            // subclasses of these node types get none.
            if (node.IsAvailable())
            {
                Type nodeType = node.GetType();
                if (nodeType == typeof(EnumerationNode))
                {
                    #region Enumeration type

                    EnumerationNode enumNode = (EnumerationNode)node;
                    var entries = enumNode.GetAvailableEntries();
                    if (entries.Length > 0)
                    {
                        text.AppendLine("Available entries:");
                        foreach (var item in entries)
                        {
                            text.AppendFormat("  - {0}\r\n", item.Name);
                        }
                    }
                    #endregion
                }
                else if (nodeType == typeof(StringNode))
                {
                    #region String type

                    StringNode strNode = (StringNode)node;
                    text.AppendFormat("Maximum length: {0}\r\n", strNode.GetMaxLength());
                    #endregion
                }
                else if (nodeType == typeof(FloatNode))
                {
                    #region Float type

                    FloatNode floatNode = (FloatNode)node;

                    if (floatNode.HasMin() || floatNode.HasMax())
                    {
                        // Both ends are printed when either limit exists, using up to 6
                        // significant digits, and the increment uses up to 3.
                        text.AppendFormat("Range: {0:G6} - {1:G6}\r\n", floatNode.GetMin(), floatNode.GetMax());
                    }
                    if (floatNode.HasInc())
                    {
                        text.AppendFormat("Increment: {0:G3}\r\n", floatNode.GetInc());
                    }
                    #endregion
                }
                else if (nodeType == typeof(IntegerNode))
                {
                    #region Integer type

                    IntegerNode integerNode = (IntegerNode)node;
                    long inc = integerNode.GetInc();
                    if (integerNode.HasMin() || integerNode.HasMax())
                    {
                        text.AppendFormat("Range: {0} - {1}\r\n", integerNode.GetMin(), integerNode.GetMax());
                    }
                    // An increment of 1 is the usual step and is left out; a node with range 0 to
                    // 100 and increment 4 gives "Range: 0 - 100" and "Increment: 4".
                    if (inc != 1)
                    {
                        text.AppendFormat("Increment: {0}\r\n", inc);
                    }
                    #endregion
                }
            }
            return text.ToString();
        }
        #endregion

        /// <summary>
        /// Turns a grayscale mask into a solid color icon: each output pixel gets the given color,
        /// and its alpha is the average of the source's red, green and blue. White mask pixels
        /// become opaque, black ones transparent, and mid gray 128 gives about half opacity.
        /// </summary>
        private Image ColorMaskImage(Image image, Color color)
        {
            // Rows 0 to 2 feed a third of each color channel into alpha; the all-zero row 3 drops
            // the source alpha; row 4 adds the target color as a constant offset.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]{
            new float[] { 0,0,0,1/3f,0 },
            new float[] { 0,0,0,1/3f,0 },
            new float[] { 0,0,0,1/3f,0 },
            new float[5],
            new float[] { color.R / 255f, color.G / 255f, color.B / 255f, 0, 1 }
            });
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);
            attributes.SetWrapMode(WrapMode.TileFlipXY);
            // Copying the source only gives a bitmap of the same size; it is cleared to
            // transparent before the masked image is drawn onto it.
            Bitmap newImage = new Bitmap(image);
            

             using (Graphics g = Graphics.FromImage(newImage))
             {
                g.Clear(Color.Transparent);
                g.CompositingMode = CompositingMode.SourceOver;
                // Nearest neighbour drawing at the same size keeps the mask's pixels unblended.
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.DrawImage(image,
                            new Rectangle(0, 0, image.Width, image.Height),
                            0, 0, image.Width, image.Height,
                            GraphicsUnit.Pixel, attributes);
             }

            return newImage;
        }

        /// <summary>
        /// Also disposes the scaled bitmaps made in the constructor, alongside the designer's
        /// components such as the image list and the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            foreach (var image in scaledBitmaps)
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
