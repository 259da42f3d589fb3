#region Usings directives

using System;
using System.Linq;
using ZENLEVIO.Controls;
using ZENLEVIO.Common;
using System.Windows.Forms;

#endregion

namespace WelreVio
{	
    /// <summary>
    /// This class represents the ProjectExplorer node.
    /// There are two node types in this class: 
    ///                                  Normal node, isn't canBrowse node,
    ///                                  Browse node, is canBrowse node;
    /// </summary>
    internal class ProjectExplorerItem : FiltersTreeItem, ITranslatableControl
    {
        #region Members

        protected readonly ProjectExplorerTree InfoProvider;

        /// <summary>
        /// Indicates whether item has a HMI connection.
        /// </summary>
        bool _hasHMIConnections;
        #endregion

        /// <summary>
        /// This is ctor.
        /// </summary>
        /// <param name="text">Text from the node.</param>
        /// <param name="browsable">Indicates whether node type is browse or normal.</param>
        /// <param name="parent">The parent tree.</param>
        public ProjectExplorerItem(string text, bool browsable, ProjectExplorerTree parent)
            : base(text, browsable)
        {
            
            // Both constructors reject a null tree, so InfoProvider is never null once an item
            // exists and later calls need no check.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            InfoProvider = parent;
        }

        /// <summary>
        /// This is second ctor.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="parent">The parent.</param>
        public ProjectExplorerItem(string text, ProjectExplorerTree parent)
            : base(text)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            InfoProvider = parent;
        }        
        
        /// <summary>
        /// Gets or sets whether item has HMI connection.
        /// </summary>
        public bool HasHMIConnection
        {
            get { return _hasHMIConnections; }
            set 
            {
                // Redraws only when the flag actually changes, so setting the same value again
                // causes no repaint.
                if (value != _hasHMIConnections)
                {
                    _hasHMIConnections = value;
                    InvalidateGraphics();
                }
            }
        }

        /// <summary>
        /// This method retranslates this control.
        /// </summary>
        public virtual void Retranslate()
        {
            // Only ProjectExplorerItem children are retranslated; other item types in Items are
            // skipped. Each child recurses into its own children, so one call covers the whole
            // subtree. Overrides that add their own text should keep this call.
            foreach (ProjectExplorerItem item in Items.OfType<ProjectExplorerItem>())
            {
                item.Retranslate();
            }
        }

        /// <summary>
        /// Called when item has been double clicked with mouse button.
        /// </summary>
        public virtual void OnItemDoubleClick()
        {           
        }
        /// <summary>
        /// Resets cut state.
        /// </summary>
        protected void ResetCutState()
        {
            var root = GetTopLevelParent();

            // A node with no top-level parent clears nothing.
            if (root != null)
            {
                // Clears the cut state over the whole tree, starting from the top-level parent's
                // items, so a cut marked on any branch is cleared, not just this node's subtree.
                this.InfoProvider.ResetCutState(root.Items);
            }
        }
    }
}
