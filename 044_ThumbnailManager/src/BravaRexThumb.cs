/*
 * Wraps one cached thumbnail together with the source file's size and last write time. The image
 * and its original format are also kept as serialized byte arrays, so the whole object can go
 * through binary serialization. The live Image is rebuilt lazily from those bytes whenever the
 * NonSerialized field is empty, as it is after deserialization.
 */
using BravaRex;
using BravaRex.Serialization;
using System;
using System.IO;
using System.Linq;

namespace ThumbnailManager
{
    [Serializable]
    internal class BravaRexThumb : IDisposable
    {
        [NonSerialized]
        Image bravaRexImage;
        [NonSerialized]
        ImageFormat originalImgFormat;
        readonly byte[] imageInBytes;
        readonly byte[] imgFormatInBytes;

        public DateTime CreationDate { get; }
        public DateTime LastModification { get; }
        public long Size { get; }

        public BravaRexThumb(Image image, ImageFormat imgFormat, DateTime lastModificationDate, long sizeOnDisk)
        {
            bravaRexImage = image;
            originalImgFormat = imgFormat;
            LastModification = lastModificationDate;
            Size = sizeOnDisk;
            using (MemoryStream m = new MemoryStream())
            {
                Serializer.Write(m, bravaRexImage);
                imageInBytes = m.ToArray();
            }
            using (var m = new MemoryStream())
            {
                Serializer.Write(m, originalImgFormat);
                imgFormatInBytes = m.ToArray();
            }
            // Records when this entry was built; the repository uses it to keep the newest entries
            // when it trims the saved cache.
            CreationDate = DateTime.Now;
        }

        public ImageFormat GetOriginalImgFormat()
        {
            // Decoded from the bytes on every call rather than cached.
            originalImgFormat = new ImageFormat();
            Serializer.Read(imgFormatInBytes, out originalImgFormat);
            return originalImgFormat;
        }

        public Image GetImage()
        {
            if (bravaRexImage != null) return bravaRexImage;

            bravaRexImage = new Image();
            Serializer.Read(imageInBytes, bravaRexImage);
            return bravaRexImage;
        }

        public void Dispose()
        {
            bravaRexImage?.Dispose();
        }
    }
}
