/*
 * Runs one low-priority background thread that takes file paths from a shared list and raises
 * LoadThumbnail for each, front first. Callers add paths with LoadThumbnailAsync, drop them with
 * Remove and reorder them with UpdateFirstVisible, all under a lock on the list that the worker
 * also takes. Pause and Resume flip a flag that the worker polls every 100 ms, and Cancel stops
 * the loop and joins the thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ThumbnailManager
{
    public class BackgroundThumbnailLoader
    {
        /// <summary>
        /// Raised on the worker thread with each dequeued path; the loop swallows any exception
        /// from a handler and moves on to the next path.
        /// </summary>
        public event System.Action<string> LoadThumbnail;
        List<string> filePaths = new List<string>();
        ManualResetEventSlim newPathAdded = null;
        /// <summary>
        /// The worker sets this once it sees the pause flag, so Pause(true) can tell that the loop
        /// has stopped taking paths.
        /// </summary>
        ManualResetEventSlim pauseReached = null;
        bool paused = false;

        CancellationTokenSource cancelSource;
        Thread worker;

        public BackgroundThumbnailLoader()
        {
            this.newPathAdded = new ManualResetEventSlim();
            this.cancelSource = new CancellationTokenSource();
            this.pauseReached = new ManualResetEventSlim(false);

            worker = new Thread(DoWork);
            worker.IsBackground = true;
            worker.Priority = ThreadPriority.BelowNormal;
            worker.Start(cancelSource.Token);
        }

        public void UpdateFirstVisible(string path)
        {
            lock (filePaths)
            {
                // Rotates the list so the given path comes first while keeping the cyclic order,
                // e.g. [a,b,c,d] with c gives [c,d,a,b]; an unknown path leaves the list
                // unchanged.
                int firstIndex = filePaths.IndexOf(path);
                if (firstIndex != -1)
                {
                    var rotated = filePaths.Skip(firstIndex).Concat(filePaths.Take(firstIndex)).ToList();
                    filePaths.Clear();
                    filePaths.AddRange(rotated);
                }
            }


        }

        public void Cancel()
        {
            cancelSource.Cancel();
            // Blocks until the loop next checks the token, which can take about 100 ms while
            // paused or idle, or longer while a handler is running.
            worker.Join();
        }

        public void Pause(bool wait = false)
        {
            if (paused)
                return;
            // Reset comes before setting the flag, so a Set left over from an earlier pause cannot
            // satisfy the wait below.
            pauseReached.Reset();
            paused = true;
            if(wait)
                if(!pauseReached.Wait(1000))
                    throw new System.TimeoutException();
        }

        public void Resume()
        {
            this.paused = false;
        }

        protected void DoWork(object arg)
        {
            var token = (CancellationToken)arg;
            bool lastFailed = false;
            try
            {
                while (true)
                {
                    // If the task is requested to cancel just return silently
                    if (token.IsCancellationRequested)
                        return;

                    if (paused)
                    {
                        pauseReached.Set();
                        Thread.Sleep(100);
                        continue;
                    }

                    // If the list was empty on the last pass, this 100 ms sleep keeps the loop
                    // from spinning.
                    if (lastFailed)
                        Thread.Sleep(100);

                    string toLoad = null;
                    lock (filePaths)
                    {
                        if (filePaths.Any())
                        {
                            toLoad = filePaths.First();
                            // The path is removed before the handler runs, so a failed load is not
                            // retried.
                            filePaths.RemoveAt(0);
                            lastFailed = false;
                        }
                        else
                            lastFailed = true;

                    }
                    try
                    {
                        if (toLoad != null)
                        {
                            LoadThumbnail?.Invoke(toLoad);
                        }
                    }
                    catch(System.Exception)
                    {
                        continue;
                    }
                }
            }
            catch (System.OperationCanceledException)
            {
                return;
            }

        }

        public void LoadThumbnailAsync(string fileName)
        {
            lock (filePaths)
            {
                filePaths.Add(fileName);
                newPathAdded.Set();
            }
        }

        public void Remove(string fullPath)
        {
            lock (filePaths)
            {
                filePaths.Remove(fullPath);
            }
        }
    }
}
