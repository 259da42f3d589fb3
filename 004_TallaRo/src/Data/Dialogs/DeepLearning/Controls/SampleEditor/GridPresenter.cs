/*
 * Renders a dotted grid overlay for a ViewPanel into a cached ARGB bitmap the size of the panel,
 * then draws it over the panel in panel pixels. Update rebuilds the bitmap only when the panel
 * size, the panel Scale or the grid Size changed since the last build. Paint calls Update before
 * drawing, so the pixel loop runs only after such a change.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor {
    internal class GridPresenter
    {
        private readonly ViewPanel canvas;

        private Bitmap foreground;

        /// <summary>
        /// These hold the values the bitmap was last built for and are null until the first build,
        /// so the first Update always draws.
        /// </summary>
        private int? cachedSize;
        private float? cachedScale;

        private Size? cachedPanelSize;

        public bool Visible { get; set; }

        public int Size { get; set; } = 1;

        public int Alpha { get; set; } = 250;

        private const int colorR = 250;
        private const int colorG = 220;
        private const int colorB = 20;

        public GridPresenter(ViewPanel canvas)
        {
            this.canvas = canvas;
        }

        public void Dispose()
        {
            foreground?.Dispose();
        }

        public void Update()
        {
            bool forceRedraw = false;
            
            if (cachedPanelSize != canvas.Size)
            {
                foreground?.Dispose();
                foreground = new Bitmap(canvas.Width, canvas.Height);
                cachedPanelSize = canvas.Size;
                forceRedraw = true;
            }

            if (!forceRedraw && Equals(cachedScale, canvas.Scale) && cachedSize == Size)
            {
                return;
            }

            // Grid pitch in panel pixels, truncated. Example: Size 1 at Scale 8 gives a line every
            // 8 pixels. At Scale 0.5 the pitch truncates to 0, and the else branch fills the whole
            // bitmap.
            int outer = (int)(Size * canvas.Scale);

            var data = foreground.LockBits(new Rectangle(0, 0, foreground.Width, foreground.Height), ImageLockMode.WriteOnly,
                foreground.PixelFormat);

            // Each pixel is written as 4 bytes in B, G, R, A order, stepping straight through all
            // rows. This matches the 32-bit ARGB format a Bitmap gets when created from only a
            // width and height.
            IntPtr pdata = data.Scan0;
            unsafe
            {
                if (outer > 0)
                {
                    for (int y = 0; y < data.Height; y++)
                    {
                        for (int x = 0; x < data.Width; x++)
                        {
                            *(byte*)pdata = colorB;
                            *(byte*)(pdata + 1) = colorG;
                            *(byte*)(pdata + 2) = colorR;

                            int alpha = 0;
                            // Only pixels with an even x + y can be opaque, so each grid line
                            // comes out as alternating dots. Every other pixel stays fully
                            // transparent.
                            if ((x + y)%2 == 0)
                            {
                                if (x%outer == 0 || y%outer == 0)
                                {
                                    alpha = Alpha;
                                }
                            }
                            *(byte*)(pdata + 3) = (byte)alpha;
                            pdata += 4;
                        }
                    }
                }
                else
                {
                    for (int y = 0; y < data.Height; y++)
                    {
                        for (int x = 0; x < data.Width; x++)
                        {
                            *(byte*)pdata = colorB;
                            *(byte*)(pdata + 1) = colorG;
                            *(byte*)(pdata + 2) = colorR;
                            *(byte*)(pdata + 3) = (byte)Alpha;

                            pdata += 4;
                        }
                    }
                }

                foreground.UnlockBits(data);
                cachedScale = canvas.Scale;
                cachedSize = Size;
            }
        }

        public void Paint(PaintEventArgs args)
        {
            if (!Visible)
            {
                return;
            }

            Update();

            // The transform is reset so the bitmap maps one-to-one onto panel pixels whatever
            // transform is active, and it is restored afterwards for later painting.
            var transform = args.Graphics.Transform;
            args.Graphics.ResetTransform();
            
            args.Graphics.DrawImage(foreground, 0, 0);

            args.Graphics.Transform = transform;
        }
    }
}
