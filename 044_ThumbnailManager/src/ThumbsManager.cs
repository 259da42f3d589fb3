/*
 * Front end over the thumbnail repository that answers requests from the cache when it can.
 * Otherwise it builds a thumbnail by loading the file or taking an already loaded image, scales it
 * to fit a width and height box, and stores it. Every repository call except Count runs under one
 * lock, while loading and resizing happen outside it. SaveThumbnails writes the cache to disk, and
 * Dispose releases the cached images.
 */
using BravaRex;
using System;
using System.Drawing;
using ThumbnailManager.Repository;
using BravaRexKit;
using Image = BravaRex.Image;

namespace ThumbnailManager
{
    public class ThumbsManager : IDisposable
    {
        private readonly IThumbnailRepository repository;
        private object syncLock;

        public ThumbsManager(string userDirPath = null)
        {
            repository = new ThumbnailRepository(userDirPath);
            syncLock = new object();
        }

        /// <summary>
        /// The full-size image is disposed when the using block ends; only the resized copy is
        /// returned.
        /// </summary>
        private Image CreateThumbFromPath(string path, int paramWidth, int paramHeight, out ImageFormat originalImgFormat)
        {
            using (var image = new Image())
            {
                AVL.LoadImage(path, false, image);
                return CreateThumbFromImage(image, paramWidth, paramHeight, out originalImgFormat);
            }
        }

        private Image CreateThumbFromImage(Image image, int paramWidth, int paramHeight, out ImageFormat originalImgFormat)
        {
            originalImgFormat = new ImageFormat(image);
            var scaleX = image.Width / (System.Single)paramWidth;
            var scaleY = image.Height / (System.Single)paramHeight;
            // The larger ratio fits the image inside the box with its aspect ratio kept; e.g.
            // 800x600 into 200x200 gives scales 4 and 3, so the result is 200x150. Max(1, ...)
            // keeps each side at least one pixel.
            var scale = Math.Max(scaleX, scaleY);
            var resultWidth = System.Math.Max(1, image.Width / scale);
            var resultHeight = System.Math.Max(1, image.Height / scale);
            var resultImage = new Image();
            // Uses nearest-neighbour sampling; the casts truncate the float sizes.
            AVL.ResizeImage(image, (Int32)resultWidth, (Int32)resultHeight, ResizeMethod.NearestNeighbour, resultImage);
            return resultImage;
        }

        public void AddThumbnail(Image loadedImage, string path, int width, int height)
        {
            // The freshness check and the add take the lock separately, so the resize does not
            // block other callers.
            lock (syncLock)
            {
                if (repository.IsCurrentAndExists(path))
                    return;
            }
            var img = CreateThumbFromImage(loadedImage, width, height, out ImageFormat originalImgFormat);
            if (img != null)
            {
                lock (syncLock)
                {
                    repository.Add(path, img, originalImgFormat);
                }
            }
        }

        public void AddThumbnail(string path, int width, int height)
        {
            lock (syncLock)
            {
                if (repository.IsCurrentAndExists(path))
                    return;
            }
            var img = CreateThumbFromPath(path, width, height, out ImageFormat originalImgFormat);
            if (img != null)
            {
                lock (syncLock)
                {
                    repository.Add(path, img, originalImgFormat);
                }
            }
        }

        /// <summary>
        /// Returns a cached thumbnail while it is still current; otherwise it builds one from the
        /// file and caches it. The returned Image may be the same instance the cache holds.
        /// </summary>
        public Image GetThumbnail(string path, int width, int height, out ImageFormat originalImgFormat)
        {
            Image img;
            lock (syncLock)
            {
                img = repository.Get(path, out originalImgFormat);
            }
            if (img != null)
                return img;

            img = CreateThumbFromPath(path, width, height, out originalImgFormat);

            if (img != null)
            {
                lock (syncLock)
                {
                    repository.Add(path, img, originalImgFormat);
                }
            }

            return img;
        }

        /// <summary>
        /// Works like the path overload but resizes the given image; the path still serves as the
        /// cache key and for the freshness check.
        /// </summary>
        public Image GetThumbnail(Image loadedImage, string path, int width, int height, out ImageFormat originalImgFormat)
        {
            Image img;
            lock (syncLock)
            {
                img = repository.Get(path, out originalImgFormat);
            }
            if (img != null)
                return img;

            img = CreateThumbFromImage(loadedImage, width, height, out originalImgFormat);

            if (img != null)
            {
                lock (syncLock)
                {
                    repository.Add(path, img, originalImgFormat);
                }
            }

            return img;
        }


        public void SaveThumbnails()
        {
            lock (syncLock)
            {
                repository.SaveToFile();
            }
        }

        public Bitmap GetInvalidBitmap()
        {
            // A fixed 140x120 placeholder with a red border and a red cross from corner to corner;
            // the caller owns the returned Bitmap.
            var bmp = new Bitmap(140, 120);
            using (Graphics gr = Graphics.FromImage(bmp))
                using(Pen p = new Pen(Color.Red,3f))
                {
                    gr.DrawRectangle(p, 0, 0, 139, 119);
                    gr.DrawLine(p, 0, 0, 140, 120);
                    gr.DrawLine(p, 0, 120, 140, 0);
                }

            return bmp;
        }

        public long Count()
        {
            return repository.Count;
        }

        public bool ThumbnailExists(string path)
        {
            lock (syncLock)
            {
                return repository.IsCurrentAndExists(path);
            }
        }

        public void Dispose()
        {
            repository?.Dispose();
        }
    }
}
