/*
 * Watches individual project files, one FileSystemWatcher per WatchFile call, and batches what
 * they report. Change and delete events add file names to a pending ProjectFileChangedEventArgs,
 * and rename events add old-to-new pairs to a pending ProjectFileRenamedEventArgs, all under one
 * lock. The first event of a batch starts a one-shot 1-second timer, whose callback hands both
 * batches to the handlers and then clears them. Enabled set to false drops events entirely, while
 * Suspended only holds back the timer, so events keep collecting and clearing it flushes them. A
 * settings switch turns event raising on or off for all watchers.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using global::Settings;

namespace WelreVio.Source.MainWindow
{
    public class ProjectFileManager
    {
        public class ProjectFileChangedEventArgs:EventArgs
        {
            public List<string> AffectedFiles { get; set; }
            public List<string> DeletedFiles { get; set; }

            public ProjectFileChangedEventArgs()
            {
                AffectedFiles = new List<string>();
                DeletedFiles = new List<string>();
            }
        }
        public class ProjectFileRenamedEventArgs:EventArgs
        {
            public Dictionary<string, string> RenamedFiles { get; set; }

            public ProjectFileRenamedEventArgs()
            {
                RenamedFiles = new Dictionary<string, string>();
            }

			/// <summary>
			/// Produces one line per rename in the form "old → new".
			/// </summary>
			public string GetDescription()
			{
				StringBuilder sb = new StringBuilder();
                foreach (var p in RenamedFiles)
                    sb.AppendLine(p.Key + " → " + p.Value);
                return sb.ToString();
			}
        }

        public delegate void ProjectFileChangedHandler(object sender, ProjectFileChangedEventArgs e);
        public delegate void ProjectFileRenamedHandler(object sender, ProjectFileRenamedEventArgs e);

        /// <summary>
        /// Delegate properties rather than events, so assigning one replaces the earlier handler.
        /// The timer invokes them on a thread-pool thread.
        /// </summary>
        public ProjectFileChangedHandler OnProjectFileChanged {get; set;}
        public ProjectFileRenamedHandler OnProjectFileRenamed { get; set; }

        List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
        private bool _suspended;
        public bool Suspended
        {
            get { return _suspended; }
            set 
            { 
                _suspended = value;
                // Leaving suspension restarts the timer, so events gathered while suspended are
                // delivered about a second later. With watching switched off in settings, nothing
                // is restarted.
                if (!_suspended && AVSSettings.Instance.Options.ProjectExplorerSettings.WatchProjectFilesChanges)
                {
                    if (throttleTimer != null)
                    {
                        throttleTimer.Start();
                    }
                }
            }
        }

        public bool Enabled { get; set; }

        public ProjectFileManager(ProjectFileChangedHandler handler, ProjectFileRenamedHandler renamedHandler)
        {
            this.OnProjectFileChanged = handler;
            OnProjectFileRenamed = renamedHandler;

            AVSSettings.Instance.Options.ProjectExplorerSettings.WatchProjectFilesChangesChanged += ProjectExplorerSettingsOnWatchProjectFilesChangesChanged;
            InitTimer();
            // This runs the setter, so with watching switched on the timer already starts here;
            // that first tick finds nothing pending and only resets the batches.
            Suspended = false;
            Enabled = true;
        }

        private void InitTimer()
        {
            throttleTimer = new Timer(1000);
            throttleTimer.Elapsed += ThrottleTimerOnElapsed;
            throttleTimer.Enabled = false;
            // With AutoReset false, each Start produces a single Elapsed, so each batch gets
            // exactly one delivery.
            throttleTimer.AutoReset = false;
        }

        private void ProjectExplorerSettingsOnWatchProjectFilesChangesChanged(object sender, EventArgs eventArgs)
        {
            foreach (var watcher in watchers)
            {
                watcher.EnableRaisingEvents = AVSSettings.Instance.Options.ProjectExplorerSettings.WatchProjectFilesChanges;
            }
        }

        public void WatchFile(string directory, string fileName)
        {
            // The change handler must be set before any watcher is created; the rename handler is
            // not checked.
            if (OnProjectFileChanged == null) throw new ApplicationException("Use of uninitialized ProjectFileManager");
            var watcher = new FileSystemWatcher
                          	{
                          		Path = directory,
                                Filter = fileName,
                                EnableRaisingEvents = AVSSettings.Instance.Options.ProjectExplorerSettings.WatchProjectFilesChanges,
                                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite
                          	};
            
            watcher.Changed += Handler;
            watcher.Deleted += Handler;
            watcher.Renamed += RenamedHandler;
            
            watchers.Add(watcher);
        }

        public void WatchFile(string fullDirectory)
        {
            var fileName = Path.GetFileName(fullDirectory);
            // A path with no directory part, such as "main.proj", gives an empty directory name,
            // which becomes null.
            var dir = string.IsNullOrEmpty(Path.GetDirectoryName(fullDirectory)) ? null : Path.GetDirectoryName(fullDirectory);
            WatchFile(dir, fileName);
        }

        IEnumerable<FileSystemWatcher> GetWatcherForFile(string fileName, string directory = null)
        {
            // A null directory matches watchers in any directory; names and paths are compared by
            // exact string equality.
            return watchers.Where(x => x.Filter == fileName && (directory == null || x.Path == directory));
        }
        public bool IsFileWatched(string fileName, string directory = null)
        {
            // The argument is first reduced to its file name, so a full path can be passed;
            // UnwatchFile compares its argument as given.
            return GetWatcherForFile(Path.GetFileName(fileName), directory).Any();
        }

        public void UnwatchFile(string fileName, string directory = null)
        {
            var watchersForFile = GetWatcherForFile(fileName, directory);

            List<FileSystemWatcher> watchersToRemove = null;

            if (watchersForFile.Any())
            {
                // Copied to a list because the query reads watchers lazily, and removing from
                // watchers while enumerating that query would throw.
                watchersToRemove = watchersForFile.ToList();
            }
            else
            {
                return;
            }

            foreach (var watcher in watchersToRemove)
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
                watchers.Remove(watcher);
            }
        }

        public void UnwatchAll()
        {
            foreach (var w in watchers)
            {
                w.EnableRaisingEvents = false;
                w.Dispose();
            }

            watchers.Clear();
        }

        private void RenamedHandler(object sender, RenamedEventArgs renamedEventArgs)
        {
            if (!Enabled) return;

            lock (locker)
            {
                if (throttleTimer != null)
                {
                    // Uses the same start-once timer logic as Handler, so renames and changes
                    // share one batch window.
                    if (throttleTimer.Enabled == false)
                    {
                        if (!_suspended) throttleTimer.Start();
                    }
                }

                if (renamedArgs == null)
                {
                    renamedArgs = new ProjectFileRenamedEventArgs();
                }

                // Keyed by old name, so a second rename from the same old name within a batch is
                // dropped. Renaming a to b and then b to c records both pairs.
                if (!renamedArgs.RenamedFiles.ContainsKey(renamedEventArgs.OldName))
                {
                    renamedArgs.RenamedFiles.Add(renamedEventArgs.OldName, renamedEventArgs.Name);
                }
            }
        }


        private void Handler(object sender, FileSystemEventArgs e)
        {
            if (!Enabled) return;

            lock (locker)
            {
                if (throttleTimer != null)
                {
                    // Only the first event of a batch starts the timer, so the window runs from
                    // that event. Edits at 0, 400 and 900 ms arrive together at about 1000 ms, and
                    // an edit at 1200 ms opens a new batch.
                    if (throttleTimer.Enabled == false)
                    {
                        if (!_suspended) throttleTimer.Start();
                    }
                }

                if (eventArgs == null)
                {
                    eventArgs = new ProjectFileChangedEventArgs();
                }

                // AffectedFiles holds each name once per batch, while DeletedFiles gets one entry
                // per delete event.
                if (!eventArgs.AffectedFiles.Contains(e.Name))
                {
                    eventArgs.AffectedFiles.Add(e.Name);
                }

                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    eventArgs.DeletedFiles.Add(e.Name);
                    // A deleted file stops being watched; passing no directory removes the
                    // watchers for this name in every directory.
                    UnwatchFile(e.Name);
                }
            }
        }

        Timer throttleTimer;

        private object locker = new object();
        private ProjectFileChangedEventArgs eventArgs = null;
        private ProjectFileRenamedEventArgs renamedArgs = null;
        private void ThrottleTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // When disabled, the pending batches are left in place rather than cleared, and they
            // go out with the next tick that runs while enabled.
            if (!Enabled) return;

            lock (locker)
            {
                if (eventArgs != null && eventArgs.AffectedFiles.Count > 0)
                {
                    if (OnProjectFileChanged != null)
                    {
                        // Handlers run inside the lock, so watcher callbacks that arrive in the
                        // meantime wait and join the next batch.
                        OnProjectFileChanged(this, eventArgs);
                    }
                }

                if (renamedArgs != null && renamedArgs.RenamedFiles.Count > 0)
                {
                    if (OnProjectFileRenamed != null)
                    {
                        OnProjectFileRenamed(this, renamedArgs);
                    }
                }

                // Nulling both makes the next event create fresh argument objects, so handlers
                // keep the instances they were given unchanged.
                eventArgs = null;
                renamedArgs = null;
            }
        }

        public void Close()
        {
            // Watchers are stopped and disposed first, then the timer. Setting the timer to null
            // makes the null checks in the handlers and in Suspended skip any restart.
            UnwatchAll();
            if (throttleTimer != null)
            {
                throttleTimer.Enabled = false;
                throttleTimer.Dispose();
                throttleTimer = null;
            }
        }
    }
}
