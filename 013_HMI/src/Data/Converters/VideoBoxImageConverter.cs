/*
 * Reads a GARMETRA "Image" struct into an existing VideoBoxImage, in one direction only. The
 * constructor looks up the struct's field positions once. ConvertFromGarmetra uses those positions
 * to read width, height, depth, pixel type, pitch and the data blob, then passes them to SetImage.
 * Sizes the blob cannot hold produce an empty image instead of an error.
 */
using System;
using System.Drawing;
using System.Reflection;

using Garmetra;

using HMI.Controls;

namespace HMI.Data.Converters
{
    /// <summary>
    /// Implements type conversion between <see cref="VideoBoxImage"/> and GARMETRA types. 
    /// </summary>
    class VideoBoxImageConverter : IGarmetraConverter
    {
        /// <summary>
        /// Field positions inside the "Image" struct, cached by the constructor so each conversion
        /// reads fields by index without looking up names.
        /// </summary>
        int iWidth;
        int iHeight;
        int iPitch;
        int iType;
        int iDepth;
        int iData;

        public VideoBoxImageConverter()
        {
            try
            {
                var structType = Garmetra.Type.Env.GetType("Image").GetRootType().asStructType();
                iWidth = structType.IndexOf("Width");
                iHeight = structType.IndexOf("Height");
                iPitch = structType.IndexOf("Pitch");
                iType = structType.IndexOf("Type");
                iDepth = structType.IndexOf("Depth");
                iData = structType.IndexOf("Data");
            }
            catch (Exception ex)
            {
                iWidth = -1;
                iHeight = -1;
                iPitch = -1;
                iType = -1;
                iDepth = -1;
                iData = -1;
                // Any exception during the lookup is rethrown with a message naming the "Image"
                // type, and the original exception is kept as the inner exception.
                throw new Exception(string.Format("Invalid layout of \"Image\" type. {0}", ex.Message), ex);
            }
        }

        public System.Type GetConverterType()
        {
            return typeof(VideoBoxImage);
        }

        public string GetTypeName()
        {
            return "Image";
        }

        public bool ShouldDispose(Object data)
        {
            return false;
        }

        /// <inheritdoc/>
        public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
        {
            // Both the type name and a struct root type are required.
            if (type.Name == "Image" && type.GetRootType().Kind == TypeKind.STRUCT)
            {
                return GarmetraConversionMode.cmDirect;
            }

            return GarmetraConversionMode.cmNone;
        }

        /// <inheritdoc/>
        public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
        {
            // Conversion is one way only: images can be read from GARMETRA but never written back,
            // which matches the NotSupportedException below.
            return GarmetraConversionMode.cmNone;
        }

        /// <inheritdoc/>
        public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
        {
            var s = sourceData.asStruct();
            // The destination must already be a VideoBoxImage; it is filled in place, not created
            // here.
            VideoBoxImage destination = (VideoBoxImage)destinationData;

            int width = s[iWidth].asInt().Value;
            int height = s[iHeight].asInt().Value;
            int depth = s[iDepth].asInt().Value;
            VideoBoxBase.ImagePixelType type = (VideoBoxBase.ImagePixelType)s[iType].asEnum().SelectedValue;
            int pitch = s[iPitch].asInt().Value;
            var data = s[iData].asBlob();

            // Rejects sizes the blob cannot hold. With pitch 640 and height 480, the blob needs a
            // Size of at least 307200, since 307199 / 640 in integer division is 479, which is
            // below 480. Such data yields a 0x0 8-bit gray image with no buffer.
            if (width <= 0 || height <= 0 || pitch <= 0 || (data.Size / pitch) < height)
            {
                destination.SetImage(0, 0, 1, VideoBoxBase.ImagePixelType.PixelFormat8BppGray, 0, IntPtr.Zero);
            }
            else if (data.Pointer != IntPtr.Zero)
            {
                destination.SetImage(width, height, depth, type, pitch, data.Pointer);
            }
            else
            {
                destination.SetImage(width, height, depth, type, pitch, data.Data);
            }

            // Always reports a change, since the image content is not compared.
            return true;
        }

        /// <inheritdoc/>
        public void ConvertToGarmetra(Object sourceData, ref Garmetra.Data destinationData)
        {
            throw new NotSupportedException();
        }

        public Garmetra.Data ConvertToDefaultGarmetra(object data)
        {
            throw new NotSupportedException();
        }
    }
}
