/*
 * Builds the project-explorer tree node for one global parameter. The node's label and icon come
 * from the parameter's type, location, validity, access and whether it has writes. Its tooltip is
 * rebuilt on every read and shows the value and connections. The context menu routes to edit,
 * find-usages, move, clipboard, remove and zombie-conversion actions. Those actions are gated by
 * the tree's read-only flag, module locks and, for edit and remove, whether the parameter sits in
 * the main module. The label and icon are computed in the constructor and recomputed only through
 * Update.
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
    internal class ProjectExplorerExternal : ProjectExplorerItem, IMenuItems, IEditable, WelreVio.ISorter {

        /// <summary>
        /// The parameter this node represents; the tooltip, the label and every menu action read
        /// from it.
        /// </summary>
        private readonly GlobalParameterPort _item;
        /// <summary>
        /// Needed to compare against the main module in Remove and EditProperties, and to list the
        /// target modules offered by Move to.
        /// </summary>
        private readonly ProgramModel _programModel;

        /// <summary>
        /// The label is the bracketed type name followed by the location, e.g. type name Integer at
        /// location Main.Limit gives "[Integer] Main.Limit".
        /// </summary>
        private static string GetFicheName(GlobalParameterPort parameter) {
            var typeName = parameter.DataType.GetNonRangedType().GetTypeName();
            return "[" + typeName + "] " + parameter.FullLocationDescription;
        }

        /// <summary>
        /// Picks the icon in priority order. An invalid parameter gets the zombie icon whatever its
        /// access or writes; otherwise writes select the writeable pair, and access then chooses
        /// the private or public icon within it.
        /// </summary>
        private static Image GetImage(GlobalParameterPort parameter) {
            if (!parameter.IsValid)
                return Properties.Resources.globalparameter_zombie;
            if (parameter.HasWrites) {
                if (parameter.Access == GlobalParameterAccess.Private)
                    return Properties.Resources.global_writeable_parameter_private;
                else
                    return Properties.Resources.global_writeable_parameter;
            }

            if (parameter.Access == GlobalParameterAccess.Private)
                return Properties.Resources.globalparameter_private;
            else
                return Properties.Resources.globalparameter;
        }
        /// <summary>
        /// The label and icon are computed here from the parameter's current state; Update must be
        /// called to refresh them later.
        /// </summary>
        public ProjectExplorerExternal(GlobalParameterPort globalParameter, ProgramModel programModel, ProjectExplorerTree parent)
            : base(GetFicheName(globalParameter), false, parent) {
            _item = globalParameter;
            _programModel = programModel;
            Image = GetImage(globalParameter);
        }

        /// <summary>
        /// Makes a new node for the same parameter and model, passing the source's InfoProvider as
        /// the parent tree, so the label and icon are recomputed rather than copied.
        /// </summary>
        public ProjectExplorerExternal(ProjectExplorerExternal external)
            : this(external._item, external._programModel, external.InfoProvider) {
        }

        public GlobalParameterPort Item {
            get { return _item; }
        }

        /// <summary>
        /// Rebuilt on every read, so the value, access and connection list always match the
        /// parameter at that moment.
        /// </summary>
        public override string Tip {
            get {
                return RecreateTip();
            }
        }

        /// <summary>
        /// Reapplies the label and icon after the parameter's type, location, validity, writes or
        /// access have changed.
        /// </summary>
        public void Update() {
            this.Text = GetFicheName(Item);
            this.Image = GetImage(Item);
        }

        /// <summary>
        /// Peels wrapper layers repeatedly until the type is none of list, optional, conditional or
        /// type reference. For example, a list of optional items whose type reference resolves to a
        /// structure returns that structure. Any other kind is returned unchanged at once.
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
        /// Builds the title, a blank line, type and access rows, an optional value row and the
        /// connected destinations, then stores the text as the node's tip and returns base.Tip.
        /// </summary>
        public string RecreateTip()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this._item.TooltipTitle);
            sb.AppendLine();

            sb.Append(Tr("Type:")).Append('\t').AppendLine(this._item.DataType.ToString());
            sb.Append(Tr("Access:")).Append('\t');
            sb.AppendLine(_item.Access == GlobalParameterAccess.Public ? Tr("Public") : Tr("Private"));

            // The parameter's default data supplies the value row; that row is labeled Initial
            // Value when the parameter has writes and Value otherwise.
            Garmetra.Data initialData = _item.DefaultData;

            if (initialData != null && !initialData.Hidden) {

                // The hidden-fields setting is read from the innermost unwrapped type, not from
                // the list itself, so a list is summarized by the setting of its elements' type.
                Garmetra.Type fieldType = initialData.GetRootType();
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

                // Long text is cut to 95 characters plus an ellipsis, so a 120-character value
                // becomes 98 characters; text of up to 98 characters stays whole.
                if (_tipDataText.Length > 98) _tipDataText = _tipDataText.Substring(0, 95) + "...";
                // An empty text, for instance an empty ToString result, leaves the value row out
                // entirely.
                if (!string.IsNullOrEmpty(_tipDataText)) {
                    sb.Append(_item.HasWrites ? Tr("Initial Value:") : Tr("Value:")).Append('\t').AppendLine(this._tipDataText);
                }
            }

            // Each connection adds one line with its destination port's full location, after a
            // blank line and a heading.
            if (Item.Connections.Count > 0) {
                sb.AppendLine();
                
                sb.AppendLine(Tr("Connected with:"));

                foreach (Connection connection in Item.Connections) {
                    sb.AppendLine(connection.DestinationPort.FullLocationDescription);
                }
            }

            // Assigns the text through the Tip property; the method then returns what the base
            // property holds.
            Tip = sb.ToString();

            return base.Tip;
        }
        /// <summary>
        /// Value text for the tooltip, set inside RecreateTip.
        /// </summary>
        string _tipDataText = string.Empty;

        public bool CanAddProgramElements() {
            return true;
        }
        
        /// <summary>
        /// Editing needs a writable tree, an existing valid parameter and an unlocked parent
        /// module. An invalid parameter therefore disables Edit, Cut and Copy in the menu.
        /// </summary>
        public bool CanEdit() {
            return !InfoProvider.Readonly && _item != null && _item.IsValid && !_item.ParentModule.IsLocked;
        }

        /// <summary>
        /// Unlike CanEdit, validity is not required, so an invalid parameter can still be offered
        /// for removal.
        /// </summary>
        public bool CanRemove() {
            return !InfoProvider.Readonly && !_item.ParentModule.IsLocked;
        }

        /// <summary>
        /// Besides the read-only check, removal only proceeds when the parameter belongs to the
        /// main module.
        /// </summary>
        public void Remove() {
            if (InfoProvider.Readonly)
                return;
            if (_item.ParentModule != _programModel.MainModule)
                return;
            _item.Remove();
        }

        /// <summary>
        /// Pasting is delegated to the parent module node; under any other kind of parent nothing
        /// happens.
        /// </summary>
        public void Paste() {
            ProjectExplorerModuleItem moduleItem = this.ParentItem as ProjectExplorerModuleItem;
            if (moduleItem != null)
                moduleItem.Paste();
        }

        public void Copy() {
            if (InfoProvider.Readonly)
                return;
            // Passing true to SetDataObject keeps the data on the clipboard after the application
            // exits. A failure, such as the clipboard being held by another process, is shown in a
            // message box instead of propagating.
            object dataObject = CopyHelper.CopyPEItems((new List<object>(){_item}));
            try {
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex) {
                ZENLEVIO.Forms.MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Only marks the node: ResetCutState runs before IsCut is set, and InvalidateLayout makes
        /// the marking visible. The parameter itself is not moved here.
        /// </summary>
        public void Cut() {
            if (InfoProvider.Readonly)
                return;
            ResetCutState();
            IsCut = true;
            InvalidateLayout();
        }

        /// <summary>
        /// Applies the CanEdit checks and also requires the parameter to be in the main module
        /// before editing is handed to ProgramModifier.
        /// </summary>
        public void EditProperties() {
            if (!CanEdit())
                return;
            if (_item.ParentModule != _programModel.MainModule)
                return;
            InfoProvider.ProgramModifier.EditGlobalParameter(Item);
        }

        /// <summary>
        /// Enabled states are computed when the menu is built, not when an entry is clicked, which
        /// is why the handlers repeat their own checks.
        /// </summary>
        public IEnumerable<ToolStripItem> GetMenuItems() {
            bool enabled = CanEdit();
            bool isEnablePaste = false;
            if (ParentItem is ProjectExplorerModuleItem)
                isEnablePaste = (ParentItem as ProjectExplorerModuleItem).CanPaste();
            ToolStripMenuItem moveToItem = new ToolStripMenuItem(Tr("Move to..."), null);
            // Adds one drop-down entry per target module, named after it. The current parent and
            // locked modules are excluded. The entry is enabled only if at least one target
            // remains and the parameter can be edited.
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

            // Invalid parameters get an extra conversion entry, enabled only when their data type
            // itself is valid.
            if (!_item.IsValid) {
                var convertZombieItem = new ToolStripMenuItem(Tr("Convert to Valid Global Parameter"), null, MenuItemConvertZombieToValidGlobalParameterClick);
                convertZombieItem.Enabled = _item.DataType.IsValid;
                menuItemsList.Add(new ToolStripSeparator());
                menuItemsList.Add(convertZombieItem);
            }
            return menuItemsList;
        }

        /// <summary>
        /// Asks for confirmation first. The cast to the zombie port type relies on this entry being
        /// added only for invalid parameters.
        /// </summary>
        private void MenuItemConvertZombieToValidGlobalParameterClick(object sender, EventArgs e) {
            if (ZENLEVIO.Forms.MessageBox.Show(Tr("Do you want to convert this invalid global parameter to a valid one with default value?"), 
                "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                (_item as ZombieGlobalParameterPort).ConvertToValidGlobalParameter();
        }

        void MenuItemPropertiesClick(object sender, EventArgs e) {
            this.EditProperties();
        }

        void MenuItemFindUsagesClick(object sender, EventArgs e) {
            // Usages are searched by the parameter's name.
            InfoProvider.OnFindItemUsages(this.Item.Name);
        }

        /// <summary>
        /// The clicked entry's text is a module name, so sender.ToString() finds the target module.
        /// The first module with that name is used, and null is passed to SetModule if none
        /// matches.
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
        /// Fixed value for ISorter; the queue node returns 1011.
        /// </summary>
        public int SortValue {
            get { return 1010; }
        }

        /// <summary>
        /// Double-clicking takes the same editing path as the Edit entry, with the same checks.
        /// </summary>
        public override void OnItemDoubleClick() {
            this.EditProperties();
        }
    }
}
