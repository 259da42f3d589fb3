/*
 * Shows one user type, a structure or an enumeration, as a project explorer node labelled with its
 * translated kind and name. A warning icon marks types that are invalid, not instantiable, or
 * module types built from types declared in other modules. The tooltip is built lazily on first
 * read: it lists the struct fields or enum identifiers, followed by at most one warning.
 * Permission checks combine the info provider's read-only flag with whether the owning module is
 * locked. Edit, Remove and double-click only show a warning box and log it, Find Usages hands the
 * name to the info provider, and Retranslate rebuilds the label.
 */
using WelreVio.Program;
using WelreVio.Properties;
using Garmetra;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo;
using WelreVio.Controls;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace WelreVio
{
    [System.Diagnostics.DebuggerDisplay("ProjectExplorerUserTypeItem {UserType.Name}")]
    class ProjectExplorerUserTypeItem : ProjectExplorerItem, ISorter, IMenuItems, IEditable
    {
        private readonly IProgramChangeMonitor _programChangeMonitor;
        private readonly ProgramModel _programModel;
        /// <summary>
        /// Cached tooltip. When it is null or empty, CreateTip runs on the next read of Tip, so
        /// setting it to null forces a rebuild.
        /// </summary>
        private string _tip;

        public UserType UserType { get; private set; }

        public override string Tip
        {
            get
            {
                if (string.IsNullOrEmpty(_tip))
                    CreateTip();

                return _tip;
            }
            set
            {
                _tip = value;
            }
        }

        public int SortValue
        {
            get { return 1030; }
        }

        /// <summary>
        /// Carried over to copies by the copy constructor.
        /// </summary>
        public string UsageCount { get; set; }

        /// <summary>
        /// Valid, instantiable types get the plain icon. A module type additionally needs
        /// IsContainedInSingleModule, and any other case gets the warning icon.
        /// </summary>
        public ProjectExplorerUserTypeItem(ProgramModel programModel, UserType userType, ProjectExplorerTree parent, IProgramChangeMonitor programChangeMonitor)
            : base(GetFicheName(userType), parent)
        {
            this._programChangeMonitor = programChangeMonitor;
            _programModel = programModel;
            UserType = userType;

            Bitmap img;
            if (!userType.IsValid || !userType.IsInstantiable)
                img = Properties.Resources.user_type_warning;
            else
            {
                ModuleUserType moduleUserType = userType as ModuleUserType;
                if (moduleUserType != null)
                {
                    img = Properties.Resources.user_type;
                    if (!moduleUserType.IsContainedInSingleModule)
                        img = Properties.Resources.user_type_warning;
                }
                else
                    img = Properties.Resources.user_type;
            }
            Image = img;

            // Registers the node with Translator; the Retranslate override below rebuilds Text
            // from GetFicheName.
            Translator.RegisterTranslation(this);
        }

        /// <summary>
        /// Goes through the main constructor, so the icon and the translation registration are
        /// redone. Only UsageCount is copied over, and the tooltip is rebuilt on demand.
        /// </summary>
        public ProjectExplorerUserTypeItem(ProjectExplorerUserTypeItem userTypeItem)
            : this(userTypeItem._programModel, userTypeItem.UserType, userTypeItem.InfoProvider, userTypeItem._programChangeMonitor)
        {
            UsageCount = userTypeItem.UsageCount;
        }

        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            var items = new List<ToolStripItem>();
            items.AddRange(new List<ToolStripItem>()
                {
                    new DefaultToolStripMenuItem(Translator.Tr("Edit..."), 
                        Properties.Resources.rename,
                        MenuItemPropertiesClick) { Enabled = CanEdit() },
                    new ToolStripMenuItem(Translator.Tr("Find Usages..."), 
                        Resources.MacrofiltersNavigator.find_instance,
                        MenuItemFindUsagesClick),
                    new ToolStripSeparator(),
                    new ToolStripMenuItem(Translator.Tr("Remove"),
                        Properties.Resources.delete,
                        MenuItemRemoveClick) { Enabled = CanRemove() }
                });

            return items;
        }

        /// <summary>
        /// Every condition must hold: not read-only, a module user type, valid, instantiable and an
        /// unlocked module. User types outside a module are never editable.
        /// </summary>
        public bool CanEdit()
        {
            var mut = UserType as ModuleUserType;
            return !InfoProvider.Readonly && mut != null && UserType.IsValid && UserType.IsInstantiable && !mut.Module.IsLocked;
        }

        public bool CanCut()
        {
            return CanEdit();
        }

        public bool CanCopy()
        {
            return CanEdit();
        }

        /// <summary>
        /// Besides CanEdit, this also needs the parent to be a module item whose own CanPaste
        /// allows it.
        /// </summary>
        public bool CanPaste()
        {
            if (CanEdit())
            {
                var moduleItem = ParentItem as ProjectExplorerModuleItem;
                return moduleItem != null && moduleItem.CanPaste();
            }
            return false;
        }

        /// <summary>
        /// Looser than CanEdit: an invalid or non-instantiable module type can still be removed,
        /// unless the explorer is read-only or the module is locked.
        /// </summary>
        public bool CanRemove()
        {
            if (InfoProvider.Readonly)
                return false;

            var mut = UserType as ModuleUserType;
            return mut != null && !mut.Module.IsLocked;
        }

        public bool CanAddProgramElements()
        {
            return false;
        }

        /// <summary>
        /// Shows a not-supported warning and writes the same text to the log as a warning; the type
        /// itself is not touched.
        /// </summary>
        public void Remove()
        {
            string productCode = "Lite";
            productCode = "OpenCV";

            MessageBox.Show(Translator.Tr("Not supported in {0} edition", productCode),
                Translator.Tr("User types are disabled in {0} edition", productCode) + ".\n" + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("User types are disabled in {0} edition", productCode) + ". " +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), null);
        }

        public void Paste()
        {
            if (!CanPaste()) return;
        }

        public void Copy()
        {
            if (!CanCopy()) return;
        }

        public void Cut()
        {
            if (!CanCut()) return;
        }

        private void MenuItemPropertiesClick(object sender, EventArgs e)
        {
            EditProperties();
        }

        /// <summary>
        /// Passes only the type name; the search itself is done by the info provider.
        /// </summary>
        private void MenuItemFindUsagesClick(object sender, EventArgs e)
        {
            InfoProvider.OnFindItemUsages(UserType.Name);
        }

        /// <summary>
        /// Shows the same warning box and log entry as Remove. Double-clicking the node also ends
        /// here.
        /// </summary>
        public void EditProperties()
        {
            string productCode = "Lite";
            productCode = "OpenCV";

            MessageBox.Show(Translator.Tr("Not supported in {0} edition", productCode),
                Translator.Tr("User types are disabled in {0} edition", productCode) + ".\n" + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("User types are disabled in {0} edition", productCode) + ". " +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."), null);
        }

        private void MenuItemRemoveClick(object sender, EventArgs e)
        {
            Remove();
        }

        private void MenuItemCopyClick(object sender, EventArgs e)
        {
            Copy();
        }

        private void MenuItemCutClick(object sender, EventArgs e)
        {
            Cut();
        }

        public void MenuItemPasteClick(object sender, EventArgs e)
        {
            Paste();
        }

        /// <summary>
        /// Any exception while reading the type stops the listing and appends its message instead,
        /// so building the tip does not throw. Types that are neither struct nor enum get no
        /// listing, only the warning part.
        /// </summary>
        private void CreateTip()
        {
            var tip = new StringBuilder();

            try
            {
                if (UserType.Kind == TypeKind.STRUCT)
                {
                    // Fields come from the root type in index order, one "name : type" line each;
                    // for example, a struct with two fields gives two lines.
                    StructType rootStructType = UserType.Type.GetRootType().asStructType();
                    if (rootStructType.FieldCount > 0)
                    {
                        for (int i = 0; i < rootStructType.FieldCount; i++)
                            tip.AppendLine(string.Format("{0} : {1}", rootStructType.GetFieldName(i), rootStructType.GetFieldType(i)));
                    }
                    else
                        tip.AppendLine(Translator.TrContext("Empty", "User structure with no fields"));
                }
                else if (UserType.Kind == TypeKind.ENUM)
                {
                    EnumType t = UserType.Type.GetRootType().asEnumType();
                    if (t.ItemCount > 0)
                    {
                        for (int i = 0; i < t.ItemCount; i++)
                        {
                            tip.AppendLine(t.GetItemIdent(i));
                        }
                    }
                    else
                        tip.AppendLine(Translator.TrContext("Empty", "User enumeration with no identifiers"));
                }
            }
            catch (Exception ex)
            {
                tip.Append(ex.Message);
            }

            // The warnings exclude each other: only the first that applies, checked as invalid,
            // then not instantiable, then cross-module, is added after a blank line.
            if (!UserType.IsValid)
            {
                tip.AppendLine();
                tip.AppendLine(Translator.Tr("warning") + ": " + Translator.Tr("this type is invalid."));
            }
            else if (!UserType.IsInstantiable)
            {
                tip.AppendLine();
                tip.AppendLine(Translator.Tr("warning") + ": " + Translator.Tr("this type is not instantiable."));
            }
            else
            {
                var mut = UserType as ModuleUserType;
                if (mut != null && !mut.IsContainedInSingleModule)
                {
                    tip.AppendLine();
                    tip.AppendLine(Translator.Tr("warning") + ": " + Translator.Tr("this User Type is built from User Types that are declared in other modules. Cross-module User Types are not supported."));
                }
            }

            // An empty result is stored as well, but Tip treats empty as missing, so that tip is
            // rebuilt on every read.
            _tip = tip.ToString();
        }

        /// <summary>
        /// Only the label is refreshed here, so the kind word follows the current language; the
        /// cached tooltip is kept.
        /// </summary>
        public override void Retranslate()
        {
            base.Retranslate();
            Text = GetFicheName(UserType);
        }

        /// <summary>
        /// Formats the label as "[kind] name"; for example, a structure named Point gives
        /// "[Structure] Point" before translation. Any kind other than STRUCT or ENUM shows the
        /// translated "Unknown".
        /// </summary>
        public static string GetFicheName(UserType type)
        {
            string kind;
            switch (type.Kind)
            {
                case TypeKind.STRUCT:
                    kind = Translator.Tr("Structure");
                    break;
                case TypeKind.ENUM:
                    kind = Translator.Tr("Enumeration");
                    break;
                default:
                    kind = Translator.TrContext("Unknown", "User type kind is neither structure nor enumeration");
                    break;
            }
            return string.Format("[{0}] {1}", kind, type.Name);

        }

        public override void OnItemDoubleClick()
        {
            EditProperties();
        }
    }
}
