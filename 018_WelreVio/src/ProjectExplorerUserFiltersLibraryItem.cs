/*
 * Tree node for a user filters library used by the program. It picks an installed Visual Studio
 * that suits the library's recorded version and builds a context menu to open the solution,
 * reload, edit, remove or show the library in Explorer. Reload and removal go through the
 * LocalUserFiltersManager. Opening the solution first looks for a running Visual Studio with the
 * identical command line and brings it forward, otherwise launches a matching installation.
 * Editing replaces the stored library description and raises UserFiltersLibraryPathChanged, which
 * the constructor wires to the manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TallaRo;
using WelreVio.CodeGeneration;
using WelreVio.Repository;
using WelreVio.Resources;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using Microsoft.VisualStudio;
using Translator = ZENLEVIO.Common.Translator;

namespace WelreVio
{
    internal class ProjectExplorerUserFiltersLibraryItem : ProjectExplorerItem, IMenuItems, IEditable, ISorter
    {
        /// <summary>
        /// Express editions are ignored, and "last" means last in InstalledVisualStudios order.
        /// Without a recorded version, the last installation is used. With one, only installations
        /// at or above it qualify, preferring the last one with the same major version and
        /// otherwise the last one that qualifies. For example, with 15.0 recorded and 14.x, 15.x
        /// and 16.x installed, 15.x is picked; with only 14.x and 16.x installed, 16.x is picked.
        /// Callers test IsEmpty for the case where nothing qualifies.
        /// </summary>
        protected VisualStudioDetails VisualStudio
        {
            get 
            {
                var currentVsVersion = LibInfo.InfoFromAvproj.VisualStudioVersion;
                if (currentVsVersion == null)
                {
                    return VisualStudioDetails.InstalledVisualStudios
                        .Where(vs => vs.Product != Product.WDExpress)
                        .LastOrDefault();
                }
                else
                {
                    var availableVisualStudios = VisualStudioDetails.InstalledVisualStudios
                        .Where(vs => vs.Product != Product.WDExpress && vs.Version >= LibInfo.InfoFromAvproj.VisualStudioVersion);

                    VisualStudioDetails visualStudio = availableVisualStudios
                        .LastOrDefault(vs => vs.Version.Major == LibInfo.InfoFromAvproj.VisualStudioVersion?.Major);
                    
                    // No same-major match: fall back to any installation at or above the recorded
                    // version.
                    if (visualStudio.IsEmpty)
                    {
                        visualStudio = availableVisualStudios.LastOrDefault();
                    }

                    return visualStudio;
                }
            }
        }

        public UserFiltersLibraryInfo LibInfo => libInfo;

        protected UserFiltersLibraryInfo libInfo { get; }

        /// <summary>
        /// Receives reload and removal requests, and path-change notifications through the event
        /// wired below.
        /// </summary>
        readonly LocalUserFiltersManager localUserFiltersManager;

        public ProjectExplorerUserFiltersLibraryItem(string libraryName, UserFiltersLibraryInfo libInfo, 
            LocalUserFiltersManager localUserFiltersManager, ProjectExplorerTree parent)
            : base(libraryName, true, parent)
        {
            // The edit dialog and the solution-path resolution rely on this provider, so
            // construction fails without it.
            if (InfoProvider.ProgramFilePathProvider == null)
                throw new ArgumentException("programFilePathProvider can't be null");

            this.libInfo = libInfo;
            this.localUserFiltersManager = localUserFiltersManager;
            // Lets the manager react to EditProperties changes. This class never removes the
            // subscription.
            UserFiltersLibraryPathChanged += localUserFiltersManager.OnUserFiltersLibraryPathChanged;
        }

        public override string Tip => libInfo.LibraryFullPath;

        public virtual IEnumerable<ToolStripItem> GetMenuItems()
        {
            // A recorded solution path is resolved against the program file's folder when that
            // path is known. For example, main.avproj in proj with lib\Filters.sln gives
            // proj\lib\Filters.sln. Path.Combine returns an absolute solution path unchanged.
            var slnPath = libInfo.InfoFromAvproj.Solution;
            var programFilePath = InfoProvider.ProgramFilePathProvider?.CurrentProgramFilePath;
            if (slnPath != null && programFilePath != null)
                slnPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(programFilePath), slnPath);
            bool doesVisualStudioSolutionExist = slnPath != null && new System.IO.FileInfo(slnPath).Exists;
            var res = new List<ToolStripItem>();
            
            // Solution and reload entries appear only when a suitable Visual Studio exists. The
            // reload, edit and remove entries are disabled for read-only programs, while Show in
            // Windows Explorer is always enabled.
            if (!VisualStudio.IsEmpty)
            {
                res.Add(new ToolStripMenuItem(Translator.Tr("Open Visual Studio Solution of User Filter Library"), null, MenuItemOpenSolutionClick) { Enabled = doesVisualStudioSolutionExist });
                res.Add(new ToolStripMenuItem(Translator.Tr("Reload Filters from Library"), null, MenuItemReloadLibraryClick) { Enabled = !InfoProvider.Readonly });
                res.Add(new ToolStripSeparator());
            }

            res.Add(new ToolStripMenuItem(Translator.Tr("Rename / Edit Properties..."), WelreVio.Properties.Resources.rename, MenuItemEditPropertiesClick) { Enabled = !InfoProvider.Readonly });
            res.Add(new ToolStripMenuItem(Translator.Tr("Remove from Project"), WelreVio.Properties.Resources.delete, MenuItemRemoveClick) { Enabled = !InfoProvider.Readonly});
            res.Add(new ToolStripMenuItem(Translator.Tr("Show in Windows Explorer"), WelreVio.Properties.Resources.file_open_22px, MenuItemOpenFolderClick));
            return res;
        }

        /// <summary>
        /// Fixed sort value 2, lower than user filters (301) and placeholders (int.MaxValue).
        /// </summary>
        public int SortValue => 2;

        protected void MenuItemRemoveClick(object sender, EventArgs e)
        {
            // Removal needs confirmation. Any result other than OK leaves the library in place.
            var dlg = new MessageBoxParameters
            {
                Header = Translator.Tr("Do you want to remove selected user filter library?"),
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.Warning,
                CustomOKText = Translator.Tr("&Remove")
            };

            if (ZENLEVIO.Forms.MessageBox.ShowCustom(dlg) == DialogResult.OK)
            {
                Remove();
            }
        }

        protected void MenuItemOpenFolderClick(object sender, EventArgs e)
        {
            string arguments;
            // An existing library file is selected in Explorer. Otherwise Explorer opens the
            // parent of the file's folder, e.g. libs\bin\Filters.dll opens libs.
            if (System.IO.File.Exists(libInfo.LibraryFullPath))
            {
                arguments = $@"/select,""{libInfo.LibraryFullPath}""";
            }
            else
            {
                arguments = $@"""{System.IO.Directory.GetParent(System.IO.Path.GetDirectoryName(libInfo.LibraryFullPath))}""";
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("Explorer.exe", arguments));
        }

        protected void MenuItemEditPropertiesClick(object sender, EventArgs e)
        {
            EditProperties();
        }

        protected void MenuItemReloadLibraryClick(object sender, EventArgs e)
        {
            ReloadLibrary();
        }

        protected void MenuItemOpenSolutionClick(object sender, EventArgs e)
        {
            try
            {
                string slnPath;

                // Same relative resolution as the menu uses. Without a program file path, the
                // recorded path is passed as it stands.
                if (InfoProvider.ProgramFilePathProvider != null && InfoProvider.ProgramFilePathProvider.CurrentProgramFilePath != null)
                {
                    slnPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(InfoProvider.ProgramFilePathProvider.CurrentProgramFilePath), VisualStudioSolutionPathFromAvproj);
                }
                else
                {
                    slnPath = VisualStudioSolutionPathFromAvproj;
                }
                
                // This exact string is compared with the command lines of running processes, so
                // quoting and paths must match character for character.
                var commandLineOpeningSolution = $@"""{VisualStudio.ExecutablePath}"" ""{slnPath}""";

                // With no running match, the installation with the recorded major version is
                // preferred (first one found), else the last non-Express installation. If there is
                // none, nothing starts.
                if (!TryToBringExistingVisualStudioWindow(commandLineOpeningSolution))
                {
                    var visualStudioToUse = VisualStudioDetails.Empty;
                    if (libInfo.InfoFromAvproj.VisualStudioVersion != null)
                    {
                        visualStudioToUse = VisualStudioDetails.InstalledVisualStudios
                                .Where(vs => vs.Product != Product.WDExpress)
                                .FirstOrDefault(vs => vs.Version.Major == libInfo.InfoFromAvproj.VisualStudioVersion.Major);
                    }

                    if (visualStudioToUse.IsEmpty)
                    {
                        visualStudioToUse = VisualStudioDetails.InstalledVisualStudios
                                .Where(vs => vs.Product != Product.WDExpress)
                                .LastOrDefault();
                    }

                    if (!visualStudioToUse.IsEmpty)
                    {
                        visualStudioToUse.Start(slnPath);
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Launch failures surface as Win32Exception. They are logged and reported to the
                // user instead of escaping the click handler.
                Log.Instance.WriteMessage(LogLevel.Error, "Running devenv failed: " + ex.Message);
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not run Visual Studio"), ex.Message + Environment.NewLine + Translator.Tr("Please, make sure Visual Studio directory is added to the PATH environment variable."),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Overridable so derived nodes can take the solution path from elsewhere.
        /// </summary>
        public virtual string VisualStudioSolutionPathFromAvproj => libInfo.InfoFromAvproj.Solution;

        /// <summary>
        /// The path of the DLL actually loaded, which Remove and the user-type check also use.
        /// </summary>
        public virtual string DllFullPath => libInfo.LoadedDllFullPath;

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Scans every process for one whose executable path equals the chosen Visual Studio's and
        /// whose command line, read through WMI, exactly matches. The first match is brought to the
        /// foreground and true is returned. Processes whose module or command line can't be read
        /// throw, and the empty catch skips them.
        /// </summary>
        private bool TryToBringExistingVisualStudioWindow(string commandLineOpeningSolution)
        {
            foreach (var vsProcess in System.Diagnostics.Process.GetProcesses())
            {
                try
                {
                    // The process name is compared before MainModule is read, so module paths are
                    // read only for candidate processes.
                    if (vsProcess.ProcessName == System.IO.Path.GetFileNameWithoutExtension(VisualStudio.ExecutablePath)
                        && vsProcess.MainModule.FileName == VisualStudio.ExecutablePath)
                    {
                        var searcher = new System.Management.ManagementObjectSearcher("select CommandLine from Win32_Process where ProcessId=" + vsProcess.Id.ToString());
                        foreach (System.Management.ManagementObject item in searcher.Get()) // should contain an item with a needed path
                        {
                            var cmdLine = item["CommandLine"] as string;
                            if (commandLineOpeningSolution == cmdLine)
                            {
                                SetForegroundWindow(vsProcess.MainWindowHandle);
                                return true;
                            }
                        }
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Raised by EditProperties after the new description is stored. The constructor subscribes
        /// the manager to it.
        /// </summary>
        public event EventHandler UserFiltersLibraryPathChanged;

        /// <summary>
        /// A library that defines user types goes through the manager's custom-types removal. Any
        /// other library is unloaded through FiltersLibraryLoader, and only when that returns false
        /// does the manager remove the library entry directly.
        /// </summary>
        public virtual void Remove()
        {
            if (UserTypeRepository.HasLibraryUserTypes(libInfo.LoadedDllFullPath))
            {
                localUserFiltersManager.RemoveLocalUserFiltersLibraryWithCustomTypes(libInfo);
            }
            else
            {
                var filtersLibraryUnloaded = FiltersLibraryLoader.UnloadLibraryFrom(libInfo.LoadedDllFullPath);
                if (!filtersLibraryUnloaded)
                    localUserFiltersManager.RemoveLocalUserFiltersLibrary(libInfo.LoadedDllFullPath, false);
            }
        }

        /// <summary>
        /// Delegates entirely to the manager with the current library info.
        /// </summary>
        protected void ReloadLibrary()
        {
            localUserFiltersManager.ReloadUserFiltersLibrary(libInfo);
        }

        public bool CanAddProgramElements()
        {
            return false;
        }

        public virtual bool CanEdit()
        {
            return !InfoProvider.Readonly;
        }

        /// <summary>
        /// Unlike CanEdit, this isn't virtual, so subclasses keep the read-only rule.
        /// </summary>
        public bool CanRemove()
        {
            return !InfoProvider.Readonly;
        }

        /// <summary>
        /// Does nothing for read-only programs or when the dialog closes without OK. On OK, the
        /// description is rebuilt from the dialog's Dll32Path, Dll64Path and SlnPath before the
        /// event fires, so handlers see the new values.
        /// </summary>
        public virtual void EditProperties()
        {
            EditUserFiltersLibraryDlg dlg;
            if (!CanEdit())
                return;
            dlg = new EditUserFiltersLibraryDlg(libInfo, InfoProvider.ProgramFilePathProvider, false);
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
            else
            {
                libInfo.InfoFromAvproj = new UserFiltersLibraryDescription(dlg.Dll32Path, dlg.Dll64Path, dlg.SlnPath);
                UserFiltersLibraryPathChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
