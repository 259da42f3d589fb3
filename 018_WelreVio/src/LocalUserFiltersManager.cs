/*
 * Tracks the user filter libraries that the current project refers to. It keeps a list of
 * UserFiltersLibraryInfo entries in step with FiltersLibraryLoader's load and unload callbacks,
 * and a watcher on each library path. The load methods pass existing DLLs to FiltersLibraryLoader
 * and record placeholder entries for missing or failed ones, raising loaded, failed, unloaded and
 * property events along the way. Watcher events are queued without duplicates and held back by a
 * timer, so a changed path is reported through UserFiltersLibraryChanged only after a quiet
 * period. Changes to the set are announced through LocalUserFiltersRepositoryModified unless a
 * bulk operation has suspended that event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

namespace WelreVio
{
    /// <summary>
    /// Carries the full path that the held-back watcher logic reports through
    /// UserFiltersLibraryChanged.
    /// </summary>
    public class UserFiltersLibraryEventArgs : EventArgs
    {
        public UserFiltersLibraryEventArgs (string libraryFullPath)
        {
            LibraryFullPath = libraryFullPath;
        }

        public string LibraryFullPath { get; set; }
    }

    public class LocalUserFiltersManager
    {
        /// <summary>
        /// Quiet period in milliseconds that must pass after the last watcher event before a queued
        /// path is reported; each new event starts it again.
        /// </summary>
        private const int UserFiltersReloadDelay = 2500; //ms

        /// <summary>
        /// Paths waiting to be reported, each stored once. The watcher handler and the timer
        /// callback both touch it, so every access takes _fileChangesLocker.
        /// </summary>
        private readonly List<string> _fileChanges = new List<string>();
        private readonly object _fileChangesLocker = new object();

        /// <summary>
        /// Tracked entries, both loaded and placeholder ones; AddLocalUserFiltersLibraryInfo
        /// replaces any entry with the same LoadedDllFullPath, so each path has at most one entry.
        /// </summary>
        private readonly List<UserFiltersLibraryInfo> _localUserFiltersLibraries =
            new List<UserFiltersLibraryInfo>();

        private readonly UserFiltersWatcher _watcher;
        private readonly ICurrentProgramFilePathProvider _currentProgramFilePathProvider;


        private readonly Timer _reloadTimer;
        /// <summary>
        /// True while a UserFiltersLibraryChanged handler runs, so an overlapping timer tick
        /// returns without taking a path from the queue.
        /// </summary>
        private volatile bool _reloading;
        /// <summary>
        /// While true, OnRepositoryModified raises nothing; the bulk unload and single reload set
        /// it and reset it in a finally block.
        /// </summary>
        private bool _suspendRepositoryModifiedEvent;

        /// <summary>
        /// Full paths that the next LoadLocalUserFilterLibraries call leaves untouched; that call
        /// clears the list, so it applies only once.
        /// </summary>
        private readonly List<string> _librariesToSkipDuringReloading = new List<string>();
        private readonly ProgramReloadDelegate _programReloader;

        public event UserFiltersLibraryChangedEventHandler UserFiltersLibraryChanged;
        public event EventHandler UserFiltersLibraryPathChanged;
        public event EventHandler LocalUserFiltersRepositoryModified;

        /// <summary>
        /// The watcher starts with events off; only TryToLoadNewLocalUserFiltersLibrary and
        /// LoadLocalUserFilterLibraries turn them on.
        /// </summary>
        public LocalUserFiltersManager(ICurrentProgramFilePathProvider currentProgramFilePathProvider, ProgramReloadDelegate programReloadDelegate)
        {
            // Either dependency missing throws at once, before any subscription is made.
            if (currentProgramFilePathProvider == null || programReloadDelegate == null) { throw new NullReferenceException(); }

            _currentProgramFilePathProvider = currentProgramFilePathProvider;
            _programReloader = programReloadDelegate;
            _reloadTimer = new Timer(UserFiltersReloadDelay);
            _reloadTimer.Elapsed += reloadTimer_Elapsed;

            // Created, changed and deleted events all go to one handler, so a deleted DLL is
            // queued just like a rebuilt one.
            _watcher = new UserFiltersWatcher {EnableRaisingEvents = false};
            _watcher.Changed += FiltersRepoWatcher_Changed;
            _watcher.Created += FiltersRepoWatcher_Changed;
            _watcher.Deleted += FiltersRepoWatcher_Changed;


            FiltersLibraryLoader.BeforeLibraryUnload += BeforeLibraryUnload;
            FiltersLibraryLoader.LibraryLoaded += LibraryLoaded;

        }

        private void OnRepositoryModified()
        {
            if (_suspendRepositoryModifiedEvent) { return; }

            if (LocalUserFiltersRepositoryModified != null) { LocalUserFiltersRepositoryModified(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Adds the path once and restarts the timer, so a burst of writes collapses into one
        /// report. For example, events at 0 s, 1 s and 2 s give a first tick at about 4.5 s.
        /// </summary>
        private void FiltersRepoWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Created || e.ChangeType == WatcherChangeTypes.Changed || e.ChangeType == WatcherChangeTypes.Deleted)
            {
                string changedPath = e.FullPath;
                lock (_fileChangesLocker)
                {
                    if (!_fileChanges.Contains(changedPath))
                    {
                        _fileChanges.Add(changedPath);
                    }
                }
                _reloadTimer.Stop();
                _reloadTimer.Start();
            }
        }

        /// <summary>
        /// Takes the oldest queued path under the lock and raises the event outside it. The timer
        /// keeps running, so other queued paths go out one per interval, and it stops at the first
        /// tick that finds the queue empty.
        /// </summary>
        private void reloadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string changedPath;
            lock (_fileChangesLocker)
            {
                // A handler from an earlier tick is still running; the queue is left as it is and
                // a later tick tries again.
                if (_reloading) { return; }

                if (_fileChanges.Count == 0)
                {
                    _reloadTimer.Stop();
                    return;
                }

                changedPath = _fileChanges[0];
                _fileChanges.Remove(changedPath);
                _reloading = true;
            }

            // The finally block clears the flag even when a handler throws; without it, every
            // later tick would return early and no change would be reported again.
            try
            {
                if (UserFiltersLibraryChanged != null)
                {
                    UserFiltersLibraryChanged(this, new UserFiltersLibraryEventArgs(changedPath));
                }
            }
            finally
            {
                _reloading = false;
            }
        }

        /// <summary>
        /// LoadingAvprojInProgress passes on the flag given by whichever load, unload or reload
        /// path raised the event.
        /// </summary>
        public class UserFiltersLibraryLoadingEventArgs : EventArgs
        {
            public UserFiltersLibraryInfo LibraryInfo { get; internal set; }
            public bool LoadingAvprojInProgress { get; internal set; }
        }

        public delegate void UserFiltersLibraryLoadingEventHandler(object sender, UserFiltersLibraryLoadingEventArgs e);

        public event UserFiltersLibraryLoadingEventHandler UserFiltersLibraryLoaded;
        public event UserFiltersLibraryLoadingEventHandler UserFiltersLibraryLoadingFailed;
        public event UserFiltersLibraryLoadingEventHandler UserFiltersLibraryUnloaded;
        public event UserFiltersLibraryLoadingEventHandler UserFiltersLibraryPropertiesChanged;

        /// <summary>
        /// Records a library whose DLL is missing or failed to load: an entry with
        /// LibraryLoadedAtTheMoment false, a failed event, and a watch on the path so that a later
        /// build of the file is queued.
        /// </summary>
        private UserFiltersLibraryInfo AddNotBuiltUserFiltersLibraryDummyInfo(string libraryFullPath, UserFiltersLibraryDescription infoFromAvproj, bool loadingAvprojInProgress)
        {
            UserFiltersLibraryInfo item = AddLocalUserFiltersLibraryInfo(libraryFullPath, infoFromAvproj, false);
            if (UserFiltersLibraryLoadingFailed != null)
            {
                UserFiltersLibraryLoadingFailed(this, new UserFiltersLibraryLoadingEventArgs {LibraryInfo = item, LoadingAvprojInProgress = loadingAvprojInProgress});
            }

            _watcher.AddFilePath(libraryFullPath);

            return item;
        }

        /// <summary>
        /// Drops any entry with the same path first, using a case-sensitive == comparison, then
        /// subscribes to InfoChanged so that edits to the description are forwarded as
        /// UserFiltersLibraryPropertiesChanged.
        /// </summary>
        private UserFiltersLibraryInfo AddLocalUserFiltersLibraryInfo(string libraryFullPath, UserFiltersLibraryDescription infoFromAvproj, bool loadedAtTheMoment)
        {
            var item = new UserFiltersLibraryInfo(infoFromAvproj, libraryFullPath, _currentProgramFilePathProvider){ LibraryLoadedAtTheMoment = loadedAtTheMoment };
            _localUserFiltersLibraries.RemoveAll(lib => lib.LoadedDllFullPath == libraryFullPath);
            item.InfoChanged += info_InfoChanged;
            _localUserFiltersLibraries.Add(item);
            return item;
        }

        /// <summary>
        /// Loader callback; only libraries flagged as local user filters libraries are tracked and
        /// watched.
        /// </summary>
        private void LibraryLoaded(object sender, FiltersLibraryLoader.LibraryEventArgs e)
        {
            if (e.LocalUserFiltersLibrary)
            {
                UserFiltersLibraryInfo item = AddLocalUserFiltersLibraryInfo(e.LibraryFullPath, e.InfoFromAvproj, true);
                if (UserFiltersLibraryLoaded != null)
                {
                    UserFiltersLibraryLoaded(this, new UserFiltersLibraryLoadingEventArgs { LibraryInfo = item, LoadingAvprojInProgress = e.LoadingAvprojInProgress});
                }
                _watcher.AddFilePath(item.LoadedDllFullPath);
            }
        }

        /// <summary>
        /// Runs before the loader releases a DLL, so the entry is removed and the Unloaded event
        /// raised while the library is still present.
        /// </summary>
        private void BeforeLibraryUnload(object sender, FiltersLibraryLoader.LibraryEventArgs e)
        {
            RemoveLocalUserFiltersLibrary(e.LibraryFullPath, e.LoadingAvprojInProgress);
        }

        /// <summary>
        /// The entry itself is the sender; LoadingAvprojInProgress is always false for property
        /// changes.
        /// </summary>
        private void info_InfoChanged(object sender, EventArgs e)
        {
            if (UserFiltersLibraryPropertiesChanged != null)
            {
                UserFiltersLibraryPropertiesChanged(sender, new UserFiltersLibraryLoadingEventArgs { LibraryInfo = sender as UserFiltersLibraryInfo, LoadingAvprojInProgress = false});
            }
        }

        /// <summary>
        /// Relay that re-raises UserFiltersLibraryPathChanged with the caller's own sender and
        /// arguments.
        /// </summary>
        public void OnUserFiltersLibraryPathChanged(object sender, EventArgs eventArgs)
        {
            if (UserFiltersLibraryPathChanged != null)
            {
                UserFiltersLibraryPathChanged(sender, eventArgs);
            }
        }

        /// <summary>
        /// True only when no tracked entry, loaded or placeholder, has the same file name, ignoring
        /// case. For example, with C:\A\Filters.dll tracked, "filters.DLL" is refused even if it
        /// comes from another folder.
        /// </summary>
        public bool IsLibraryAllowedToBeLoaded(string libraryNameWithExtension)
        {
            return _localUserFiltersLibraries.Find(
                item =>
                String.Compare(item.LibraryName, libraryNameWithExtension,
                               StringComparison.OrdinalIgnoreCase) == 0) == null;
        }

        /// <summary>
        /// Looks the entry up by DLL path, ignoring case; an unknown path does nothing. On a match
        /// it removes the entry, raises Unloaded, stops watching the path and raises the repository
        /// event unless that event is suspended.
        /// </summary>
        public void RemoveLocalUserFiltersLibrary(string dllFullPath, bool avprojLoadingInProgress = false)
        { 
            var libraryToRemove = _localUserFiltersLibraries.Find(item => String.Compare(item.LoadedDllFullPath, dllFullPath, StringComparison.OrdinalIgnoreCase) == 0);
            if (libraryToRemove != null)
            {
                _localUserFiltersLibraries.Remove(libraryToRemove);
                if (UserFiltersLibraryUnloaded != null)
                {
                    UserFiltersLibraryUnloaded(this, new UserFiltersLibraryLoadingEventArgs { LibraryInfo = libraryToRemove, LoadingAvprojInProgress = avprojLoadingInProgress});
                }
                _watcher.RemoveFilePath(libraryToRemove.LoadedDllFullPath);
                OnRepositoryModified();
            }
        }

        /// <summary>
        /// Does not touch the list itself; it releases the program and calls the reload delegate
        /// with this DLL path as the only list item.
        /// </summary>
        public void RemoveLocalUserFiltersLibraryWithCustomTypes(UserFiltersLibraryInfo info)
        {
            Executor.ReleaseProgram();
            _programReloader(null, new List<string> { info.LoadedDllFullPath });

        }

        /// <summary>
        /// Path64 is resolved against the current program file's directory unless it is rooted. The
        /// watcher is enabled and the repository event raised whether or not the load succeeds; the
        /// result is true only when the loader reports success.
        /// </summary>
        public bool TryToLoadNewLocalUserFiltersLibrary(UserFiltersLibraryDescription infoFromAvproj)
        {
            string path64 = infoFromAvproj.Path64;
            string libraryPath;
            if (Path.IsPathRooted(path64))
            {
                libraryPath = path64;
            }
            else
            {
                string programDirectory = Path.GetDirectoryName(_currentProgramFilePathProvider.CurrentProgramFilePath);
                libraryPath = Path.Combine(programDirectory, path64);
            }
            var finalResult = false;
            if (new FileInfo(libraryPath).Exists)
            {
                finalResult = TryToLoadLocalUserFiltersLibraryFromFile(libraryPath, infoFromAvproj, false, true);
            }
            else
            {
                AddNotBuiltUserFiltersLibraryDummyInfo(libraryPath, infoFromAvproj, false);
            }

            _watcher.EnableRaisingEvents = true;

            OnRepositoryModified();

            return finalResult;
        }

        /// <summary>
        /// Any exception from the loader is shown in a message box and reported as false, so
        /// callers fall back to a placeholder entry.
        /// </summary>
        private bool TryToLoadLocalUserFiltersLibraryFromFile(string dllFullPath, UserFiltersLibraryDescription infoFromAvproj, bool b, bool b1)
        {
            try
            {
                return FiltersLibraryLoader.LoadLocalUserFiltersLibraryFromFile(dllFullPath, infoFromAvproj, false, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(Translator.Tr("Unable to load filter library"), e.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            return false;
        }

        /// <summary>
        /// The repository event fires once if the loader unloaded something or the list held
        /// entries, unless suspendRepositoryModifiedEvent is set; the finally block always clears
        /// the flag again.
        /// </summary>
        public void UnloadLocalUserFiltersLibraries(bool suspendRepositoryModifiedEvent)
        {
            try
            {
                _suspendRepositoryModifiedEvent = suspendRepositoryModifiedEvent;
                bool anyDllUnloaded = FiltersLibraryLoader.UnloadLocalUserFiltersLibraries();
                if (LocalUserFiltersLibraries.Count > 0)
                {
                    _localUserFiltersLibraries.Clear();
                    anyDllUnloaded = true;
                }

                if (anyDllUnloaded)
                {
                    OnRepositoryModified();
                }
                _watcher.RemoveAllFilePaths();
            }
            finally
            {
                _suspendRepositoryModifiedEvent = false;
            }
        }
        
        /// <summary>
        /// Replaces the tracked set with the project's list. Each description is either skipped,
        /// loaded or turned into a placeholder, and the load list goes to the loader even when
        /// empty. Returns true only if at least one path was on the skip list.
        /// </summary>
        public bool LoadLocalUserFilterLibraries(string avprojDirectory, List<UserFiltersLibraryDescription> localLibraries)
        {
            bool result = false;
            _localUserFiltersLibraries.Clear();
            _watcher.RemoveAllFilePaths();

            var notBuiltDlls = new List<UserFiltersLibraryDescription>();
            var dll2Load = new List<UserFiltersLibraryDescription>();
            foreach (UserFiltersLibraryDescription info in localLibraries)
            {
                UserFiltersLibraryDescription updatedInfo = info;
                string path = info.Path64;
                // A description without a 64-bit path falls back to Path32, and the fallback is
                // written into updatedInfo.Path64 so that later steps using Path64 see it.
                if (String.IsNullOrEmpty(path))
                {
                    updatedInfo.Path64 = info.Path32;
                    path = info.Path32;
                }

                // Paths here resolve against avprojDirectory, not the current program file; a
                // rooted path is kept as it is by Path.Combine.
                string fullPath = Path.Combine(avprojDirectory, path);
                if (_librariesToSkipDuringReloading.Any(info1 => info1 == fullPath))
                {
                    result = true;// To avoid reregitration during avproj reloading
                }
                else if (File.Exists(fullPath))
                {
                    dll2Load.Add(updatedInfo);
                }
                else
                {
                    notBuiltDlls.Add(updatedInfo);
                }
            }
            _librariesToSkipDuringReloading.Clear();

            //dll2Load can be empty, so it is necessary to call method below to unload existing custom libraries
            var loadResults = new Dictionary<UserFiltersLibraryDescription, bool>();
            bool anyChanges;
            
            try
            {
                anyChanges = FiltersLibraryLoader.LoadLocalUserFilterLibraries(avprojDirectory, true, dll2Load, out loadResults);
            }
            catch (Exception e)
            {
                anyChanges = false;
                MessageBox.Show(Translator.Tr("Unable to load filter library"), e.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            // Descriptions that the loader marked false join the missing ones and get placeholder
            // entries below.
            var notLoaded = loadResults.Where(kvp => !kvp.Value).Select(kvp => kvp.Key);

            notBuiltDlls.AddRange(notLoaded);

            foreach (var info in notBuiltDlls)
            {
                // Uses Path64, which the fallback above has filled for descriptions that had only
                // a 32-bit path.
                string libraryFullPath = Path.Combine(avprojDirectory, info.Path64);
                AddNotBuiltUserFiltersLibraryDummyInfo(libraryFullPath, info, true);
            }

            if (anyChanges)
            {
                OnRepositoryModified();
            }
            
            _watcher.EnableRaisingEvents = true;
            return result;
        }

        /// <summary>
        /// If the DLL defines user types, pending paths are dropped and the whole program is
        /// reloaded through the delegate. Otherwise the DLL is unloaded with the repository event
        /// suppressed, reloaded from LibraryFullPath if the file exists, and the event raised once.
        /// A placeholder is added when loading does not succeed.
        /// </summary>
        public void ReloadUserFiltersLibrary(UserFiltersLibraryInfo library)
        {
            Executor.ReleaseProgram();
            if (UserTypeRepository.HasLibraryUserTypes(library.LoadedDllFullPath))
            {
                lock (_fileChangesLocker)
                {
                    _fileChanges.Clear();
                }
                _programReloader(null /*sender*/, null /*cachedLibraryPath*/);
                return;
            }

            try
            {
                _suspendRepositoryModifiedEvent = true;
                // If the loader reports that it unloaded nothing, the entry is removed here so
                // that no stale entry stays in the list.
                if(!FiltersLibraryLoader.UnloadLibraryFrom(library.LoadedDllFullPath))
                {
                    RemoveLocalUserFiltersLibrary(library.LoadedDllFullPath);
                }
            }
            finally
            {
                _suspendRepositoryModifiedEvent = false;
            }
            bool libraryRegistered = false;
            if (File.Exists(library.LibraryFullPath))
            {
                libraryRegistered = TryToLoadLocalUserFiltersLibraryFromFile(library.LibraryFullPath, library.InfoFromAvproj, false, true);
            }
            OnRepositoryModified();

            if (!libraryRegistered)
            {
                AddNotBuiltUserFiltersLibraryDummyInfo(library.LibraryFullPath, library.InfoFromAvproj, false);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller's changes affect the manager's
        /// state directly.
        /// </summary>
        public IList<UserFiltersLibraryInfo> LocalUserFiltersLibraries
        {
            get { return _localUserFiltersLibraries; }
        }

        /// <summary>
        /// Lazily yields path descriptions for saving the project under avprojDirectoryFullPath.
        /// For each of Path32, Path64 and Solution, a stored path is kept unless
        /// changePathsToNewDirectory is set and it no longer reaches the same full file from the
        /// new directory. An empty path is rebuilt relative to the new directory and written back
        /// to InfoFromAvproj, which can raise InfoChanged. The write-backs happen only as the
        /// sequence is enumerated.
        /// </summary>
        public IEnumerable<UserFiltersLibraryDescription> GetLocalUserFiltersLibrariesInfosForAvproj(string avprojDirectoryFullPath, bool changePathsToNewDirectory)
        {
            foreach (var item in _localUserFiltersLibraries)
            {
                UserFiltersLibraryDescription info = item.InfoFromAvproj;
                string path32 = info.Path32;
                // Example: an entry stored as "lib\F.dll" resolves to C:\P\lib\F.dll; saving to
                // C:\Q gives C:\Q\lib\F.dll, which differs, so the path is cleared and rebuilt
                // from the full path below.
                if (!String.IsNullOrEmpty(path32) && changePathsToNewDirectory &&
                    Path.GetFullPath(Path.Combine(avprojDirectoryFullPath, path32)) != item.LibraryFullPath32)
                {
                    path32 = "";
                }

                if (String.IsNullOrEmpty(path32) && !String.IsNullOrEmpty(item.LibraryFullPath32))
                {
                    path32 = SystemTools.GetRelativePath(avprojDirectoryFullPath + Path.DirectorySeparatorChar,
                                                         item.LibraryFullPath32);
                    item.InfoFromAvproj = new UserFiltersLibraryDescription(item.InfoFromAvproj) { Path32 = path32 };

                }

                info = item.InfoFromAvproj;
                var path64 = info.Path64;
                if (!String.IsNullOrEmpty(path64) && changePathsToNewDirectory &&
                    Path.GetFullPath(Path.Combine(avprojDirectoryFullPath, path64)) != item.LibraryFullPath64)
                {
                    path64 = "";
                }

                if (String.IsNullOrEmpty(path64) && !String.IsNullOrEmpty(item.LibraryFullPath64))
                {
                    path64 = SystemTools.GetRelativePath(avprojDirectoryFullPath + Path.DirectorySeparatorChar,
                                                         item.LibraryFullPath64);
                    item.InfoFromAvproj = new UserFiltersLibraryDescription(item.InfoFromAvproj) { Path64 = path64 };
                }

                info = item.InfoFromAvproj;
                var solution = info.Solution;
                if (!String.IsNullOrEmpty(solution) && changePathsToNewDirectory &&
                    Path.GetFullPath(Path.Combine(avprojDirectoryFullPath, solution)) != item.SolutionFullPath)
                {
                    solution = "";
                }

                if (String.IsNullOrEmpty(solution) && !String.IsNullOrEmpty(item.SolutionFullPath))
                {
                    solution = SystemTools.GetRelativePath(avprojDirectoryFullPath + Path.DirectorySeparatorChar,
                                                         item.SolutionFullPath);
                    item.InfoFromAvproj = new UserFiltersLibraryDescription(item.InfoFromAvproj) { Solution = solution };
                }

                // The yielded description is built from the three paths alone.
                yield return new UserFiltersLibraryDescription(path32, path64, solution);
            }
        }

        /// <summary>
        /// A null argument simply leaves the skip list empty.
        /// </summary>
        public void SetLibrariesToSkipDuringLoad(IEnumerable<string> librariesToSkip)
        {
            _librariesToSkipDuringReloading.Clear();
            if (librariesToSkip != null)
            {
                _librariesToSkipDuringReloading.AddRange(librariesToSkip);
            }
        }

    }
}
