using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace TallaRo.Studio
{
    public static partial class Cursors
    {
        private sealed class CursorResource : ICursorResource
        {
            public Cursor Cursor { get; private set; }

            public CursorResource(Cursor cursor)
            {
                Cursor = cursor;
            }

            public void Dispose()
            {
                Cursor?.Dispose();
                Cursor = null;
            }
        }

        /// <summary>
        /// Makes a cursor of the bitmap's pixels as they are now, with its hot spot at
        /// (hotSpotX, hotSpotY). With useAlpha the bitmap's alpha channel is kept; without it every
        /// pixel is opaque. The bitmap may be changed or disposed afterwards.
        /// </summary>
        public static ICursorResource Create(Bitmap bitmap, int hotSpotX, int hotSpotY, bool useAlpha)
        {
            using (var stream = new MemoryStream(EncodeCursor(bitmap, hotSpotX, hotSpotY, useAlpha)))
            {
                return new CursorResource(new Cursor(stream));
            }
        }

        /// <summary>
        /// Draws the cursor's image with its top-left corner at (x, y).
        /// </summary>
        public static void DrawCursor(Graphics g, Cursor cursor, int x, int y)
        {
            cursor.Draw(g, new Rectangle(x, y, cursor.Size.Width, cursor.Size.Height));
        }

        /// <summary>
        /// The bitmap as a .cur file: one 32-bit image, rows bottom-up, followed by its AND mask
        /// (a set bit marks a fully transparent pixel).
        /// </summary>
        private static byte[] EncodeCursor(Bitmap bitmap, int hotSpotX, int hotSpotY, bool useAlpha)
        {
            int width = bitmap.Width, height = bitmap.Height;
            int maskStride = ((width + 31) / 32) * 4;
            int imageSize = 40 + width * height * 4 + maskStride * height;

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((short)0);
                writer.Write((short)2);
                writer.Write((short)1);
                writer.Write((byte)(width >= 256 ? 0 : width));
                writer.Write((byte)(height >= 256 ? 0 : height));
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((short)hotSpotX);
                writer.Write((short)hotSpotY);
                writer.Write(imageSize);
                writer.Write(22);

                writer.Write(40);
                writer.Write(width);
                writer.Write(height * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(width * height * 4 + maskStride * height);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);

                var mask = new byte[maskStride * height];
                for (int y = height - 1; y >= 0; y--)
                {
                    int row = height - 1 - y;
                    for (int x = 0; x < width; x++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        byte alpha = useAlpha ? c.A : (byte)255;
                        writer.Write(c.B);
                        writer.Write(c.G);
                        writer.Write(c.R);
                        writer.Write(alpha);
                        if (alpha == 0)
                            mask[row * maskStride + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
                writer.Write(mask);
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
