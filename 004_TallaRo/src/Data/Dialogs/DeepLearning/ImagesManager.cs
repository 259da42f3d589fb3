using BravaRex;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Keeps a small first-in, first-out cache of recently loaded images, checked against the
    /// file's last write time.
    /// </summary>
    class ImagesManager : IDisposable
    {
        private class CachedImage
        {
            public string Path { get; }

            public BravaRex.Image Image { get; }

            public DateTime ModificationDate { get; }

            public CachedImage(string path, Image image, DateTime modificationDate)
            {
                Path = path;
                Image = image;
                ModificationDate = modificationDate;
            }
        }

        private readonly ConcurrentQueue<CachedImage> imagesBuffer = new ConcurrentQueue<CachedImage>();

        public Image LoadImage(string path, bool makeCopy = true)
        {
            if(!File.Exists(path))
                return null;

            var p = imagesBuffer.FirstOrDefault(i => i.Path.Equals(path));
            if(p != null)
            {
                var fileInfo = new FileInfo(path);
                // A cached entry is only used when the file's last write time still matches; on a
                // hit a copy is always returned, whatever makeCopy says.
                if(fileInfo.LastWriteTime == p.ModificationDate)
                    return new Image(p.Image);
            }
            
            var img = new BravaRex.Image();
            BravaRexKit.AVL.LoadImage(path, false, img);

            // The cache holds at most four entries. An entry dropped here is disposed.
            if(imagesBuffer.Count > 3)
            {
                CachedImage dummy;
                if(imagesBuffer.TryDequeue(out dummy) && !dummy.Image.IsDisposed)
                    dummy.Image.Dispose();
            }
            var file = new FileInfo(path);
            imagesBuffer.Enqueue(new CachedImage(path, img, file.LastWriteTime));

            // When makeCopy is false, the caller gets the same instance that is held in the cache,
            // which a later load disposes when it drops the entry.
            return makeCopy ? new BravaRex.Image(img) : img;
        }

        public void Dispose()
        {
            foreach(var el in imagesBuffer)
            {
                if(!el.Image.IsDisposed)
                    el.Image.Dispose();
            }
        }
    }
}
