/*
 * Tree node for one macrofilter register, labeled with the register's name and shown with a fixed
 * icon. Editing and removal share one condition: a writable tree, an existing register, a valid
 * parent macrofilter and an unlocked module. Both re-check that condition before acting. The
 * tooltip shows a title, the register's type and, if present, the register's own tip text.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Properties;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace WelreVio {
    [System.Diagnostics.DebuggerDisplay("ProjectExplorerMacrofilterRegister {item.Name}")]
    internal class ProjectExplorerMacrofilterRegister : ProjectExplorerItem, IMenuItems, IEditable {
        readonly MacrofilterRegister item;
        
        public MacrofilterRegister Item {
            get { return item; }
        }

        public ProjectExplorerMacrofilterRegister(MacrofilterRegister register, ProjectExplorerTree parent)
            : base(register.Name, parent) {
            this.item = register;
            this.Image = Properties.Resources.register_16;
        }

        void MenuItemRemoveClick(object sender, System.EventArgs e) {
            this.Remove();
        }

        void MenuItemEditClick(object sender, System.EventArgs e) {
            EditRegister();
        }
        
        void EditRegister() {
            if (!CanEdit())
                return;
            InfoProvider.ProgramModifier.EditMacrofilterRegister(item);
        }

        public bool CanEdit() {
            // CanRemove reuses this check, so removal follows exactly the same conditions as
            // editing.
            return !InfoProvider.Readonly && item != null && item.ParentMacro.IsValid && !item.ParentModule.IsLocked;
        }

        public bool CanRemove() {
            return CanEdit();
        }

        public void EditProperties() {
            EditRegister();
        }

        public bool CanAddProgramElements() {
            // Returns false, unlike the global parameter and queue nodes.
            return false;
        }

        public void Remove() {
            if (!CanEdit())
                return;            
            item.Remove();
        }

        /// <summary>
        /// Entries are yielded lazily; enabled is computed when enumeration starts, and both
        /// entries share it.
        /// </summary>
        public IEnumerable<ToolStripItem> GetMenuItems() {
            bool enabled = CanEdit();

            yield return new DefaultToolStripMenuItem(
                Tr("Edit"), Properties.Resources.rename, MenuItemEditClick) { Enabled = enabled };
            yield return new ToolStripMenuItem(
                Tr("Remove"), Properties.Resources.delete, MenuItemRemoveClick) { Enabled = enabled };

        }

        public override string Tip {
            get {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Tr("Macrofilter Register"));
                sb.AppendLine();
                sb.AppendLine(
                    Tr("Type {0}", item.DataType.GetTypeName()));
                // Without a register tip the text ends after the type line; otherwise a blank line
                // separates the tip from it.
                if (string.IsNullOrEmpty(item.Tip))
                    return sb.ToString();
                sb.AppendLine();
                sb.AppendLine(item.Tip);

                return sb.ToString();
            }
        }

    }
}
