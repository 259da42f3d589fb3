/*
 * Saves images on a background thread, pairing each image with its target path. EnqueImage queues
 * a pair and signals an event. The worker thread wakes on that signal, or every 20 ms, and drains
 * the queue, saving and then disposing each image. Once more than 10 pairs are waiting, the caller
 * saves its own image instead. Dispose waits until the queue is empty or the worker has stopped,
 * then cancels the token and joins the thread. An exception from a save ends the worker and leaves
 * its message in ExceptionMessage.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Class allowing for asynchronous image saving.
    /// 
    /// If the amount of queued images reaches the given cap, images are being saved synchronously.
    /// </summary>
    public class AsyncImageSaver : IDisposable
    {
        public bool IsDisposed { get; private set; }

        private Thread worker;
        private CancellationTokenSource cts;
        private ConcurrentQueue<ImagePathPair> queue = new ConcurrentQueue<ImagePathPair>();
        /// <summary>
        /// Set after each enqueue to wake the worker. As an AutoResetEvent, one successful wait
        /// consumes the signal, and the inner drain loop picks up any items queued in the meantime.
        /// </summary>
        AutoResetEvent isEmpty = new AutoResetEvent(false);

        /// <summary>
        /// Message of the exception that stopped the worker thread; stays null while the worker is
        /// running or if it stopped normally.
        /// </summary>
        public string ExceptionMessage { get; private set; }

        public AsyncImageSaver()
        {
            this.cts = new CancellationTokenSource();
            this.worker = new Thread(new ParameterizedThreadStart(this.DoWork));
            this.worker.Start(this.cts.Token);
        }

        /// <summary>
        /// Polls every 20 ms until the queue is empty or the worker has died, then cancels and
        /// joins in 50 ms slices. The queue can read empty while the last dequeued image is still
        /// being saved. Cancellation is only checked before a save, so that save finishes before
        /// Join returns.
        /// </summary>
        private void WaitForAllImagesToSave()
        {
            while (!this.queue.IsEmpty && this.worker.IsAlive)
            {
                Thread.Sleep(20);
            }

            this.cts.Cancel();
            while (!this.worker.Join(50))
            {
                Thread.Sleep(20);
            }
        }

        public void EnqueImage(BravaRex.Image image, string path)
        {
            ImagePathPair imagePathPair = new ImagePathPair(image, path);

            // With 11 or more pairs already queued, the image is saved on the caller's thread,
            // which keeps the backlog near 11. For example, Count 11 saves synchronously, while
            // Count 10 enqueues.
            if (this.queue.Count > 10)
            {
                // there are more than 10 images in the queue. Save the image synchronously
                imagePathPair.Save();
                imagePathPair.Dispose();
                return;
            }

            this.queue.Enqueue(imagePathPair);
            // Wakes the worker if it is blocked in WaitOne.
            this.isEmpty.Set();
        }

        private void DoWork(object o)
        {
            ImagePathPair imagePathPair;
            CancellationToken token = (CancellationToken)o;
            try
            {
                while (true)
                {
                    // The 20 ms timeout lets the loop reach the cancellation check below even when
                    // no new images arrive.
                    if (isEmpty.WaitOne(20))
                    {
                        while (this.queue.TryDequeue(out imagePathPair))
                        {
                            // Checked before each save rather than during it, so a save that has
                            // started always completes.
                            if (token.IsCancellationRequested)
                            {
                                return;
                            }

                            imagePathPair.Save();
                            imagePathPair.Dispose();
                        }

                        // After draining, goes back to waiting without checking the token; the
                        // next timed-out wait handles cancellation.
                        continue;
                    }

                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Any other exception ends the thread, and later queued images are no longer saved
                // by it.
                this.ExceptionMessage = e.Message;
            }
        }

        /// <summary>
        /// Blocks until the worker has finished; a second call returns at once because of
        /// IsDisposed.
        /// </summary>
        public void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.WaitForAllImagesToSave();
            this.IsDisposed = true;
        }

        /// <summary>
        /// Owns its image: Dispose releases it, so a pair must be saved before being disposed and
        /// not used afterwards.
        /// </summary>
        class ImagePathPair : IDisposable
        {
            public ImagePathPair(BravaRex.Image image, String path)
            {
                this.Image = image;
                this.Path = path;
            }

            public String Path { get; set; }
            public BravaRex.Image Image { get; set; }

            public void Dispose()
            {
                this.Image.Dispose();
            }

            public void Save()
            {
                // Serializes the write with any other code locking the same FileLocker object.
                lock (DirectoryBasedConfig.FileLocker)
                {
                    BravaRexKit.AVL.SaveImage(Image, Path);
                }
            }
        }
    }
}
