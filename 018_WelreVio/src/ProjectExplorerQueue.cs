/*
 * Builds the project-explorer tree node for one queue port. The label uses the queue's item type
 * and location, and the icon reflects validity and access. Like the global-parameter node, it
 * rebuilds its tooltip on every read and offers edit, find-usages, move, clipboard, remove and
 * zombie-conversion actions. Those actions are gated by the tree's read-only flag, module locks
 * and, for edit and remove, whether the queue sits in the main module. The label and icon are
 * computed in the constructor and recomputed only through Update.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Properties;
using Garmetra;
using ZENLEVIO.Forms;
using static ZENLEVIO.Common.Translator;
using Type = Garmetra.Type;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace WelreVio {
    internal class ProjectExplorerQueue : ProjectExplorerItem, IMenuItems, IEditable, WelreVio.ISorter {

        /// <summary>
        /// The queue this node represents; it is set once in the constructor and read by the
        /// tooltip, the label and every action.
        /// </summary>
        public QueuePort Item { get; }

        /// <summary>
        /// Used to find the main module for edit and remove checks, and the candidate modules for
        /// Move to.
        /// </summary>
        private readonly ProgramModel _programModel;

        /// <summary>
        /// Uses the item type when the queue's data type is valid. Otherwise it falls back to the
        /// data type's text with a trailing "Array" removed, so "PointArray" at location Main.Q
        /// yields "[Point] Main.Q".
        /// </summary>
        private static string GetFicheName(QueuePort parameter) {
            string typeName;
            if (parameter.DataType.IsValid) {
                typeName = parameter.ItemsType.GetNonRangedType().GetTypeName();
            }
            else {
                typeName = parameter.DataType.ToString();
                if (typeName.EndsWith("Array"))
                    typeName = typeName.Substring(0, typeName.Length - "Array".Length);
            }
            return "[" + typeName + "] " + parameter.FullLocationDescription;
        }

        /// <summary>
        /// An invalid queue always gets the warning icon; otherwise access selects the private or
        /// public icon. Writes play no part here, unlike for global parameters.
        /// </summary>
        private static Image GetImage(QueuePort parameter) {
            if (!parameter.IsValid)
                return Properties.Resources.queue_warning_16px;
            if (parameter.Access == GlobalParameterAccess.Private)
                return Properties.Resources.queue_private_16px;
            else
                return Properties.Resources.queue_16px;
        }
        /// <summary>
        /// The label and icon are computed here; Update must be called to refresh them after the
        /// queue changes.
        /// </summary>
        public ProjectExplorerQueue(QueuePort queuePort, ProgramModel programModel, ProjectExplorerTree parent)
            : base(GetFicheName(queuePort), false, parent) {
            Item = queuePort;
            _programModel = programModel;
            Image = GetImage(queuePort);
        }

        /// <summary>
        /// Creates a new node for the same queue and model, passing the source's InfoProvider as
        /// the parent tree, with the label and icon recomputed.
        /// </summary>
        public ProjectExplorerQueue(ProjectExplorerQueue external)
            : this(external.Item, external._programModel, external.InfoProvider) {
        }

        /// <summary>
        /// Rebuilt on every read, so the tooltip follows the queue's current state.
        /// </summary>
        public override string Tip {
            get {
                return RecreateTip();
            }
        }

        /// <summary>
        /// Reapplies the label and icon after the queue's type, location, validity or access have
        /// changed.
        /// </summary>
        public void Update() {
            this.Text = GetFicheName(Item);
            this.Image = GetImage(Item);
        }

        /// <summary>
        /// Strips list, optional, conditional and type-reference layers in any order until another
        /// kind remains; e.g. a type reference to a list of integers returns the integer type.
        /// </summary>
        public Type GetInternalType(Type basicType) {
            Type result = basicType;

            while (result.Kind == TypeKind.LIST || result.Kind == TypeKind.CONDITIONAL || result.Kind == TypeKind.OPTIONAL || result.Kind == TypeKind.TYPEREF) {
                switch (result.Kind) {
                    case TypeKind.LIST:
                        result = result.asListType().ItemsType;
                        break;
                    case TypeKind.OPTIONAL:
                        result = result.asOptionalType().ItemType;
                        break;
                    case TypeKind.CONDITIONAL:
                        result = result.asConditionalType().ItemType;
                        break;
                    case TypeKind.TYPEREF:
                        result = result.asTypeRef().GetRootType();
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the global-parameter tooltip layout, with three differences: the type row shows
        /// the item type, the value row is always labeled Initial Value, and the built string
        /// itself is returned.
        /// </summary>
        public string RecreateTip()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.Item.TooltipTitle);
            sb.AppendLine();

            sb.Append(Tr("Type:")).Append('\t').AppendLine(this.Item.ItemsType.ToString());
            sb.Append(Tr("Access:")).Append('\t');
            sb.AppendLine(Item.Access == GlobalParameterAccess.Public ? Tr("Public") : Tr("Private"));

            // The queue's default data feeds the value row; null or hidden data leaves that row
            // out.
            Garmetra.Data initialData = Item.DefaultData;

            if (initialData != null && !initialData.Hidden) {

                Garmetra.Type fieldType = initialData.GetRootType();
                // The hidden-fields setting comes from the fully unwrapped type, so list elements
                // decide whether a list is summarized.
                Garmetra.Type internalType = this.GetInternalType(fieldType);
                // Lists whose item type has hidden fields show only their size, not their
                // elements.
                if (initialData.TypeKind == TypeKind.LIST && internalType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS)) {
                    if (initialData.asList().Count > 0) {
                        _tipDataText = Tr("Array of size {0}", initialData.asList().Count);
                    }
                    else {
                        _tipDataText = Tr("Empty array");
                    }
                }
                else if (!internalType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS) || initialData.IsNil) {
                    _tipDataText = initialData.ToString();
                }

                // Text longer than 98 characters keeps its first 95 characters plus an ellipsis; a
                // 100-character value becomes 98 characters.
                if (_tipDataText.Length > 98) _tipDataText = _tipDataText.Substring(0, 95) + "...";
                if (!string.IsNullOrEmpty(_tipDataText)) {
                    sb.Append(Tr("Initial Value:")).Append('\t').AppendLine(this._tipDataText);
                }
            }

            // Each connection contributes its destination port's full location on its own line.
            if (Item.Connections.Count > 0) {
                sb.AppendLine();

                sb.AppendLine(Tr("Connected with:"));

                foreach (Connection connection in Item.Connections) {
                    sb.AppendLine(connection.DestinationPort.FullLocationDescription);
                }
            }

            // The same string is both stored as the node's tip and returned.
            string tip = sb.ToString();
            Tip = tip;

            return tip;
        }
        /// <summary>
        /// Value text for the tooltip, set inside RecreateTip.
        /// </summary>
        string _tipDataText = string.Empty;

        public bool CanAddProgramElements() {
            return true;
        }

        /// <summary>
        /// Requires a writable tree, an existing valid queue and an unlocked parent module. An
        /// invalid queue therefore disables Edit, Cut and Copy.
        /// </summary>
        public bool CanEdit() {
            return !InfoProvider.Readonly && Item != null && Item.IsValid && !Item.ParentModule.IsLocked;
        }

        /// <summary>
        /// Validity is not required here, so an invalid queue can still be offered for removal.
        /// </summary>
        public bool CanRemove() {
            return !InfoProvider.Readonly && !Item.ParentModule.IsLocked;
        }

        /// <summary>
        /// Removal also requires the queue to belong to the main module.
        /// </summary>
        public void Remove() {
            if (InfoProvider.Readonly)
                return;
            if (Item.ParentModule != _programModel.MainModule)
                return;
            Item.Remove();
        }

        /// <summary>
        /// Delegates to the parent module node; any other kind of parent makes this a no-op.
        /// </summary>
        public void Paste() {
            ProjectExplorerModuleItem moduleItem = this.ParentItem as ProjectExplorerModuleItem;
            if (moduleItem != null)
                moduleItem.Paste();
        }

        public void Copy() {
            if (InfoProvider.Readonly)
                return;
            // With true, the clipboard data outlives the application. A clipboard failure is
            // reported in a message box instead of being thrown.
            object dataObject = CopyHelper.CopyPEItems((new List<object>(){Item}));
            try {
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex) {
                ZENLEVIO.Forms.MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Marks the node as cut and redraws it; the queue itself is not moved here.
        /// </summary>
        public void Cut() {
            if (InfoProvider.Readonly)
                return;
            ResetCutState();
            IsCut = true;
            InvalidateLayout();
        }

        /// <summary>
        /// Combines the CanEdit checks with a main-module requirement before handing the queue to
        /// ProgramModifier for editing.
        /// </summary>
        public void EditProperties() {
            if (!CanEdit())
                return;
            if (Item.ParentModule != _programModel.MainModule)
                return;
            if (Item.ParentModule.IsLocked)
                return;
            InfoProvider.ProgramModifier.EditQueue(Item);
        }

        /// <summary>
        /// Enabled states are fixed when the menu is built, so each handler re-checks its own
        /// conditions when clicked.
        /// </summary>
        public IEnumerable<ToolStripItem> GetMenuItems() {
            bool enabled = CanEdit();
            bool isEnablePaste = false;
            if (ParentItem is ProjectExplorerModuleItem)
                isEnablePaste = (ParentItem as ProjectExplorerModuleItem).CanPaste();
            ToolStripMenuItem moveToItem = new ToolStripMenuItem(Tr("Move to..."), null);
            // Target modules exclude the queue's current module and locked modules. Move to is
            // enabled only when a target exists and the queue is editable.
            foreach (var programModule in _programModel.ModulesWithMain.Where(programModule => programModule != this.Item.ParentModule && !programModule.IsLocked))
                moveToItem.DropDownItems.Add(programModule.Name, null, MenuItemMoveTo);
            moveToItem.Enabled = moveToItem.DropDownItems.Count > 0 && CanEdit();

            List<ToolStripItem> menuItemsList = new List<ToolStripItem>();
            menuItemsList.AddRange(new List<ToolStripItem>() {
                new DefaultToolStripMenuItem(Tr("Edit..."), Properties.Resources.rename, MenuItemPropertiesClick) {Enabled = enabled},
                new ToolStripMenuItem(Tr("Find Usages..."), Resources.MacrofiltersNavigator.find_instance, MenuItemFindUsagesClick),
                moveToItem,
                new ToolStripSeparator(),
                new ToolStripMenuItem(Tr("Cut"), Properties.Resources.cut, MenuItemCutClick) {Enabled = enabled},
                new ToolStripMenuItem(Tr("Copy"), Properties.Resources.copy, MenuItemCopyClick) {Enabled = enabled},
                new ToolStripMenuItem(Tr("Paste"), Properties.Resources.paste, MenuItemPasteClick) {Enabled = !InfoProvider.Readonly && isEnablePaste},
                new ToolStripSeparator(),
                new ToolStripMenuItem(Tr("Remove"), Properties.Resources.delete, MenuItemRemoveClick) { Enabled = CanRemove()},
            });

            // Invalid queues get an extra conversion entry, enabled only if their data type is
            // valid.
            if (!Item.IsValid) {
                var convertZombieItem = new ToolStripMenuItem(Tr("Convert to Valid Queue"), null, MenuItemConvertZombieToValidQueueParameterClick);
                convertZombieItem.Enabled = Item.DataType.IsValid;
                menuItemsList.Add(new ToolStripSeparator());
                menuItemsList.Add(convertZombieItem);
            }
            return menuItemsList;
        }

        /// <summary>
        /// Asks for confirmation. The cast to the zombie queue type relies on this entry being
        /// added only for invalid queues.
        /// </summary>
        private void MenuItemConvertZombieToValidQueueParameterClick(object sender, EventArgs e) {
            if (ZENLEVIO.Forms.MessageBox.Show(Tr("Do you want to convert this invalid queue to a valid one with default value?"),
                "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                (Item as ZombieQueuePort).ConvertToValidQueuePort();
        }

        void MenuItemPropertiesClick(object sender, EventArgs e) {
            this.EditProperties();
        }

        void MenuItemFindUsagesClick(object sender, EventArgs e) {
            // Usages are looked up by the queue's name.
            InfoProvider.OnFindItemUsages(this.Item.Name);
        }

        /// <summary>
        /// The clicked drop-down entry's text is the module name, matched against ModulesWithMain.
        /// The first match is used, or null if none matches.
        /// </summary>
        void MenuItemMoveTo(Object sender, EventArgs e) {
            if (Item == null || InfoProvider.Readonly || Item.ParentModule.IsLocked)
                return;
            Item.SetModule(_programModel.ModulesWithMain.FirstOrDefault(m => m.Name == sender.ToString()));
        }

        void MenuItemRemoveClick(object sender, EventArgs e) {
            Remove();
        }

        void MenuItemCopyClick(object sender, EventArgs e) {
            Copy();
        }

        void MenuItemCutClick(object sender, EventArgs e) {
            Cut();
        }

        public void MenuItemPasteClick(object sender, EventArgs e) {
            Paste();
        }

        /// <summary>
        /// Fixed value for ISorter; the global-parameter node returns 1010.
        /// </summary>
        public int SortValue {
            get { return 1011; }
        }

        /// <summary>
        /// Double-clicking runs the same checked edit path as the Edit entry.
        /// </summary>
        public override void OnItemDoubleClick() {
            this.EditProperties();
        }
    }
}
