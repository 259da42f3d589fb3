/*
 * Watches single files by giving each registered path its own FileSystemWatcher on its directory,
 * filtered by the file's extension. The watcher events are passed on as this class's Changed,
 * Created and Deleted events, with this object as sender, only when the event path exactly matches
 * a registered path and comes from that path's own watcher. One shared flag turns event raising on
 * or off for all watchers; RefreshStatus applies it after every add, remove or toggle.
 */
using System.Collections.Generic;
using System.IO;
namespace WelreVio
{
    public class UserFiltersWatcher
    {
        /// <summary>
        /// Key is the full path as passed to AddFilePath; value is the watcher on that path's
        /// directory.
        /// </summary>
        public Dictionary<string, FileSystemWatcher> innerWatchers = new Dictionary<string, FileSystemWatcher>();
        [IODescription("FSW_Created")]
        public event FileSystemEventHandler Changed;
        [IODescription("FSW_Created")]
        public event FileSystemEventHandler Created;
        [IODescription("FSW_Deleted")]
        public event FileSystemEventHandler Deleted;
        public UserFiltersWatcher() 
        {
        }
        /// <summary>
        /// A path already registered is skipped, and a path whose directory does not exist is not
        /// added. A new watcher starts disabled and receives the shared flag from RefreshStatus;
        /// "C:\x\a.dll" yields the filter "*.dll".
        /// </summary>
        public void AddFilePath(string fileFullPath)
        {
            if (!innerWatchers.ContainsKey(fileFullPath))
            {
                string directory = Path.GetDirectoryName(fileFullPath);
                if (directory != null && Directory.Exists(directory))
                {
                    string extension = Path.GetExtension(fileFullPath);
                    FileSystemWatcher watcher = new FileSystemWatcher();
                    watcher.EnableRaisingEvents = false;
                    watcher.Path = directory;
                    watcher.Filter = "*" + extension;
                    watcher.Changed += watcher_Changed;
                    watcher.Created += watcher_Created;
                    watcher.Deleted += watcher_Deleted;
                    innerWatchers.Add(fileFullPath, watcher);
                }
            }
            RefreshStatus();
        }
        /// <summary>
        /// Exact, case-sensitive comparison with the registered keys, so a path differing only in
        /// casing does not match.
        /// </summary>
        private bool IsFileWatched(FileSystemEventArgs e)
        {
            string eventPath = e.FullPath;
            bool isWatched = false;
            foreach (string path in innerWatchers.Keys)
            {
                if (path == eventPath)
                {
                    isWatched = true;
                    break;
                }
            }
            return isWatched;
        }
        private void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            // Two files with the same extension in one folder get watchers with the same directory
            // and filter, and both report each event. The sender check lets only the path's own
            // watcher forward it, so subscribers get the event once.
            if (IsFileWatched(e) && innerWatchers[e.FullPath] == sender)
            {
                if (Deleted != null)
                {
                    Deleted(this, e);
                }
            }
        }
        void watcher_Created(object sender, FileSystemEventArgs e)
        {
            if (IsFileWatched(e) && innerWatchers[e.FullPath] == sender)
            {
                if (Created != null)
                {
                    Created(this, e);
                }
            }
        }
        void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (IsFileWatched(e) && innerWatchers[e.FullPath] == sender)
            {
                if (Changed != null)
                {
                    Changed(this, e);
                }
            }
        }

        public bool RemoveFilePath(string path)
        {
            return RemoveFilePath(path, true);
        }

        /// <summary>
        /// The watcher is stopped and disposed before removal; returns false when the path was not
        /// registered. Passing false skips RefreshStatus so a bulk removal can refresh once.
        /// </summary>
        private bool RemoveFilePath(string path, bool refreshStatus)
        {
            bool isRemoved = false;
            FileSystemWatcher watcher;
            if (innerWatchers.TryGetValue(path, out watcher))
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
                isRemoved = innerWatchers.Remove(path);
            }
            if (refreshStatus)
            {
                RefreshStatus();
            }
            return isRemoved;
        }

        public void RemoveAllFilePaths()
        {
            // Iterates a copy because RemoveFilePath removes entries, and changing a Dictionary
            // while enumerating it throws InvalidOperationException.
            Dictionary<string, FileSystemWatcher> copy = new Dictionary<string, FileSystemWatcher>(innerWatchers);
            foreach (string path in copy.Keys)
            {
                RemoveFilePath(path, false);
            }
            innerWatchers.Clear();
            RefreshStatus();
        }
        /// <summary>
        /// Desired state for all watchers; it starts false, so no events are raised until it is set
        /// to true.
        /// </summary>
        bool enableRaisingEvents = false;
        public bool EnableRaisingEvents
        {
            get 
            {
                return enableRaisingEvents; 
            }
            set
            {
                enableRaisingEvents = value;
                RefreshStatus();
            }
        }
        private void RefreshStatus()
        {
            foreach (KeyValuePair<string, FileSystemWatcher> pair in innerWatchers)
            {
                pair.Value.EnableRaisingEvents = enableRaisingEvents;
            }
        }
    }
}
