/*
 * Converts System.Drawing images to and from Garmetra data. Two source forms are read: an "Image"
 * struct that holds raw pixel rows, and a "StaticImage" blob that holds a
 * BinaryFormatter-serialized image. Only the StaticImage blob form is written. ConvertFromGarmetra
 * chooses the reader by root kind and type name. ConvertToGarmetra serializes the image into the
 * blob's byte array. ConvertToDefaultGarmetra creates the StaticImage type on first use and reuses
 * it afterwards. Because ShouldDispose returns true, values produced here are marked for disposal
 * by whoever holds them.
 */
using Garmetra;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace HMI.Data.Converters
{
    /// <summary>
    /// IGarmetraConverter for static images.
    /// </summary>
    class ImageGarmetraConverter : IGarmetraConverter
    {
        public System.Type GetConverterType()
        {
            return typeof(Image);
        }

        public string GetTypeName()
        {
            return "Image";
        }

        public bool ShouldDispose(object data)
        {
            // Returns true for every value, because Image holds GDI+ resources that must be
            // released.
            return true;
        }

        #region Static Image Histories

        /// <summary>
        /// <see cref="Garmetra.Type"/> cache for the static image garmetra type used for doing static image garmetra conversion to value.
        /// </summary>
        private Garmetra.Type staticImageTypeCache;

        #endregion

        /// <summary>
        /// Restricts deserialization of static image data to image types.
        /// </summary>
        private sealed class ImageSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Maps only the full type names of Bitmap and Metafile to types. Any other type named
            /// in the stream throws SerializationException and stops deserialization.
            /// </summary>
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Bitmap).FullName)
                    return typeof(Bitmap);
                if (typeName == typeof(Metafile).FullName)
                    return typeof(Metafile);
                throw new SerializationException("Unexpected type in static image data: " + typeName);
            }
        }

        private bool IsStaticImageGarmetra(Garmetra.Type type)
        {
            // Both the name and the root kind must match, so a blob type under any other name is
            // not treated as a static image.
            return type.Name == "StaticImage" && type.GetRootType().Kind == TypeKind.BLOB;
        }

        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            return ConversionModeHelper.FromBool(
                    (type.GetRootType().Kind == TypeKind.STRUCT && type.Name == "Image") || IsStaticImageGarmetra(type));
        }

        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            return ConversionModeHelper.FromBool(IsStaticImageGarmetra(type));
        }
        
        /// <summary>
        /// Converts a (runtime or old-style) Image garmetra to the property value Image.
        /// </summary>
        /// <param name="sourceData">Old-style image garmetra containing image data.</param>
        /// <returns>Newly converted Image property value.</returns>
        private Image convertFromImageGarmetra(Garmetra.Data sourceData)
        {
            Garmetra.Struct imageStructure = sourceData.asStruct();
            int width = imageStructure["Width"].asInt().Value;
            int height = imageStructure["Height"].asInt().Value;
            int pitch = imageStructure["Pitch"].asInt().Value;
            int pixelType = imageStructure["Type"].asEnum().SelectedValue;
            int depth = imageStructure["Depth"].asInt().Value;
            Garmetra.Blob data = imageStructure["Data"].asBlob();

            // Rejects impossible sizes and buffers too short for the image. With pitch 1920 and
            // height 480, Size must be at least 921600 bytes, since integer division 921599/1920
            // gives only 479.
            if (width <= 0 || height <= 0 || depth <= 0 || depth > 4 || pitch <= 0 || (data.Size / pitch) < height)
                return null;

            // A depth of 4 bytes per pixel keeps alpha. Depths 1 to 3 are all written into a
            // 24-bit RGB bitmap.
            PixelFormat pixelFormat = depth == 4 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            VideoBoxBase.VideoPreviewConversion.PreviewPixelFormat previewPixelFormat = depth == 4
                ? VideoBoxBase.VideoPreviewConversion.PreviewPixelFormat.X8R8G8B8
                : VideoBoxBase.VideoPreviewConversion.PreviewPixelFormat.R8G8B8;

            Bitmap returnImage = new Bitmap(width, height, pixelFormat);
            // The bitmap stays locked while the native conversion writes into Scan0; the finally
            // block below always unlocks it, even when the conversion throws.
            BitmapData bitmapData = returnImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, pixelFormat);
            try
            {
                if (data.Pointer != IntPtr.Zero)
                    VideoBoxBase.VideoPreviewConversion.ConvertImageToPreviewBuffer(width, height, depth, pixelType, pitch,
                                                                 data.Pointer, previewPixelFormat, bitmapData.Stride, bitmapData.Scan0);
                else
                {
                    // The managed byte array is pinned so the garbage collector cannot move it
                    // while the native code reads through its address; the handle is freed in the
                    // finally block.
                    var pinned = System.Runtime.InteropServices.GCHandle.Alloc(data.Data, System.Runtime.InteropServices.GCHandleType.Pinned);
                    try
                    {
                        VideoBoxBase.VideoPreviewConversion.ConvertImageToPreviewBuffer(width, height, depth, pixelType, pitch,
                                                                 pinned.AddrOfPinnedObject(), previewPixelFormat, bitmapData.Stride, bitmapData.Scan0);
                    }
                    finally
                    {
                        pinned.Free();
                    }
                }
            }
            finally
            {
                returnImage.UnlockBits(bitmapData);
            }
            return returnImage;
        }

        /// <summary>
        /// Converts a (runtime or old-style) StaticImage garmetra to the property value Image.
        /// </summary>
        /// <param name="sourceData">Old-style static image garmetra containing image data.</param>
        /// <returns>Newly converted Image property value.</returns>
        private Image convertFromStaticImageGarmetra(Garmetra.Data sourceData)
        {
            Garmetra.Blob data = sourceData.asBlob();
            // A null or empty blob gives a null image rather than an exception.
            if (data.Data == null || data.Data.Length == 0)
                return null;
            Image returnImage;
            if (data.Data.Length >= 8)
            {
                int punContentSize = BitConverter.ToInt32(data.Data, 0);
                int nLen = BitConverter.ToInt32(data.Data, 4);
                int version = BitConverter.ToInt32(data.Data, 8);
                //---- Read length tag
                if ((data.Size - punContentSize - 12) < 4 && nLen == 0 && version == 0)
                {
                    using (Stream memStream = new MemoryStream(data.Data, false))
                    {
                        //--- Skip the length tag
                        memStream.Seek(0xc, SeekOrigin.Begin);

                        BinaryFormatter binaryFormat = new BinaryFormatter();
                        binaryFormat.Binder = new ImageSerializationBinder();
                        // The "as" cast gives null if the stream holds some other object.
                        returnImage = binaryFormat.Deserialize(memStream) as Image;
                        return returnImage;
                    }
                }
            }
            // Blobs without that prefix are deserialized from their first byte. This is also the
            // layout ConvertToGarmetra writes.
            using (Stream memStream = new MemoryStream(data.Data, false))
            {
                BinaryFormatter binaryFormat = new BinaryFormatter();
                binaryFormat.Binder = new ImageSerializationBinder();
                returnImage = binaryFormat.Deserialize(memStream) as Image;
            }

            return returnImage;
        }

        /// <summary>
        /// Always returns true and replaces destinationData with a new Image or null; there is no
        /// equality check as in the numeric converters.
        /// </summary>
        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            Image image = null;
            if (sourceData.GetRootType().Kind == Garmetra.TypeKind.STRUCT && sourceData.TypeName == "Image")
            {
                image = convertFromImageGarmetra(sourceData);
            }
            else if (sourceData.GetRootType().Kind == Garmetra.TypeKind.BLOB && sourceData.TypeName == "StaticImage")
            {
                image = convertFromStaticImageGarmetra(sourceData);
            }
            else
            {
                throw new BadGarmetraConversionException(this, sourceData);
            }
            destinationData = image;
            return true;
        }

        public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
        {
            if (!IsStaticImageGarmetra(destinationData.Type))
                throw new BadGarmetraConversionException(this, destinationData);
            Garmetra.Blob staticImageData = destinationData.asBlob();
            if (sourceData == null)
            {
                // A null source image clears the blob's data, and convertFromStaticImageGarmetra
                // turns an empty blob back into null.
                staticImageData.Data = null;
                return;
            }
            using (Stream memStream = new MemoryStream())
            {
                BinaryFormatter binaryFormat = new BinaryFormatter();
                // Serializes the whole image object with no prefix, and then reads the stream back
                // from position 0 into the blob's byte array.
                binaryFormat.Serialize(memStream, sourceData);
                memStream.Position = 0;
                using (BinaryReader byteReader = new BinaryReader(memStream))
                {
                    staticImageData.Data = byteReader.ReadBytes((int)memStream.Length);
                }
            }
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            if (staticImageTypeCache == null)
            {
                Garmetra.BlobType newBlobGarmetraType = new Garmetra.BlobType();
                // The blob type is wrapped in a TypeDef named "StaticImage", so the new data has
                // the name and the BLOB root that IsStaticImageGarmetra checks for in
                // ConvertToGarmetra.
                newBlobGarmetraType.SetSetting(Garmetra.TypeSettings.ACCESS, true);
                staticImageTypeCache = new Garmetra.TypeDef("StaticImage", newBlobGarmetraType);
            }
            Garmetra.Data garmetraData = staticImageTypeCache.NewData();
            ConvertToGarmetra(data, ref garmetraData);
            return garmetraData;
        }
    }
}
