/*
 * Library node shown by its file name only. It reuses the library item's menu handlers but checks
 * the solution path stored in the info as it stands, without resolving it against the program
 * file. Removal is not done here: it is handed to a callback supplied at construction, so the
 * owner decides how the entry disappears. Editing is allowed unless the program is read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

namespace WelreVio
{
    class ProjectExplorerNotBuiltUserFiltersLibraryDummyItem : ProjectExplorerUserFiltersLibraryItem, ISorter
    {
        /// <summary>
        /// Receives this node when Remove runs. If it is null, Remove does nothing.
        /// </summary>
        private Action<ProjectExplorerNotBuiltUserFiltersLibraryDummyItem> removeLib;

        public ProjectExplorerNotBuiltUserFiltersLibraryDummyItem(UserFiltersLibraryInfo info,
            Action<ProjectExplorerNotBuiltUserFiltersLibraryDummyItem> removeLib, LocalUserFiltersManager localUserFiltersManager, ProjectExplorerTree parent)
            : base(System.IO.Path.GetFileName(info.LibraryFullPath), info, localUserFiltersManager, parent)
        {
            this.removeLib = removeLib;
        }

        public override IEnumerable<ToolStripItem> GetMenuItems()
        {
            // Unlike the base menu, the solution path is used as stored. A null path, or one with
            // no file behind it, disables the open-solution entry.
            bool doesVisualStudioSolutionExist = libInfo.SolutionFullPath != null && new System.IO.FileInfo(libInfo.SolutionFullPath).Exists;
            var res = new List<ToolStripItem>();
            
            // The solution and reload entries appear only when the base VisualStudio selection
            // finds an installation.
            if (!VisualStudio.IsEmpty)
            {
                res.Add(new ToolStripMenuItem(Translator.Tr("Open Visual Studio Solution of User Filter Library"), null, MenuItemOpenSolutionClick)
                    { Enabled = doesVisualStudioSolutionExist });
                res.Add(new ToolStripMenuItem(Translator.Tr("Reload Filters from Library"), null, MenuItemReloadLibraryClick)
                    { Enabled = !InfoProvider.Readonly });
                res.Add(new ToolStripSeparator());
            }

            res.Add(new ToolStripMenuItem(Translator.Tr("Rename / Edit Properties..."), WelreVio.Properties.Resources.rename, MenuItemEditPropertiesClick) { Enabled = !InfoProvider.Readonly });
            res.Add(new ToolStripMenuItem(Translator.Tr("Remove from Project"), WelreVio.Properties.Resources.delete, MenuItemRemoveClick) { Enabled = !InfoProvider.Readonly });
            res.Add(new ToolStripMenuItem(Translator.Tr("Show in Windows Explorer"), WelreVio.Properties.Resources.file_open_22px, MenuItemOpenFolderClick));
            return res;
        }

        public override void Remove()
        {
            // Bypasses the base class's unloading and manager calls entirely.
            removeLib?.Invoke(this);
        }

        public override bool CanEdit()
        {
            return !InfoProvider.Readonly;
        }
    }
}
