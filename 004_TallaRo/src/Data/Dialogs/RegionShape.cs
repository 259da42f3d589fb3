/*
 * Holds one editable region, together with two views of it: a full-size bitmap and a quarter-size
 * mipmap, in which member pixels are white and cleared pixels are black. Union and Difference
 * change the region and paint only the changed pixels into both bitmaps, so the region and the
 * bitmaps are kept in step without a full redraw. SetNewSize reallocates the bitmaps and crops the
 * region to match a new size. Import replaces everything with an outside region. LayerAttributes
 * remaps white to the layer colour and black to transparent, and it scales alpha when the bitmap
 * is drawn with it.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using BravaRex;
using BravaRexKit;
using Garmetra;
using Region = BravaRex.Region;
using Size = System.Drawing.Size;

#endregion

namespace TallaRo.Data.Dialogs {
    /// <summary>
    /// RegionShape represents a shape in region editor.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{LayerName} visible:{Visible}")]
    public class RegionShape : IDisposable {
	    /// <summary>
	    /// Bitmap object containing shape representation.
	    /// </summary>
	    protected Bitmap bitmap;

	    /// <summary>
	    /// A copy at a quarter of the bitmap's size, at least 1x1 pixel, so 480x320 gives 120x80
	    /// and a width of 3 gives 1.
	    /// </summary>
	    protected Bitmap mipmap;

			/// <summary>
			/// region data contained in this object.
			/// </summary>
	    protected Region region;
	    /// <summary>
	    /// rectangle object containing boundary data of the shape.
	    /// </summary>
	    private Rectangle frame;
	    /// <summary>
	    /// size of the shape (width and height) 
	    /// </summary>
	    private Size size;

			public event EventHandler SizeChanged;

	    /// <summary>
	    /// visibility of the shape.
	    /// </summary>
	    public bool Visible {
	        get;
	        set;
	    }

	    /// <summary>
	    /// identifier of the shape.
	    /// </summary>
	    public string Identifier {
            get;
            set;
	    }

        /// <summary>
        /// Size with custom setter.
        /// </summary>
        public Size Size
        {
            get
            {
                return size;
            }
	        set
	        {
		        SetNewSize(value);
	        }
        }

	    /// <summary>
	    /// With preserveData false, the same size only wipes both bitmaps, while a new size skips
	    /// copying the cropped points back into the bitmap.
	    /// </summary>
	    private void SetNewSize(Size newSize, bool preserveData = true)
	    {
		    Size oldSize = size;
            // With no bitmap, the bitmap, the mipmap and the region are all created again at the
            // new size; the size field is set further down.
            if(bitmap == null)
            {
                try
                {
                    bitmap = new Bitmap(newSize.Width, newSize.Height);
                    mipmap?.Dispose();
                    mipmap = new Bitmap(Math.Max(1, newSize.Width / 4), Math.Max(1, newSize.Height / 4));
                    region?.Dispose();
                    region = new Region(newSize.Width, newSize.Height);
                }
                catch
                {
                    // On a failed allocation the shape is left at empty size with an empty 0x0
                    // frame before rethrowing.
                    bitmap?.Dispose();
                    mipmap?.Dispose();
                    region?.Dispose();
                    bitmap = null;
                    mipmap = null;
                    size = Size.Empty;
                    if (region == null)
                    {
                        region = new Region(0, 0);
                    }
                    region.Clear();
                    region.SetFrame(0, 0);
                    throw;
                }
            }
            else
            {
                if (bitmap.Size.Width != newSize.Width || bitmap.Size.Height != newSize.Height)
                {
                    // A change to an empty size is ignored here, but the size fields below are
                    // still updated.
                    if (!newSize.IsEmpty)
                    {
                        bitmap.Dispose();
                        mipmap.Dispose();
                        bitmap = null;
                        mipmap = null;
                        try
                        {
                            bitmap = new Bitmap(newSize.Width, newSize.Height);
                            mipmap = new Bitmap(Math.Max(1, newSize.Width / 4), Math.Max(1, newSize.Height / 4));
                        }
                        catch
                        {
                            bitmap?.Dispose();
                            bitmap = null;
                            mipmap = null;
                            size = Size.Empty;
                            region.Clear();
                            region.SetFrame(0, 0);
                            throw;
                        }
                        size = newSize;

                        // Points outside the new bounds are cropped away before the frame shrinks
                        // or grows.
                        using (Region tempRegion = new Region())
                        {
                            AVL.CropRegion(region, new Box(0, 0, newSize.Width, newSize.Height), tempRegion);
                            region.SetFrame(size.Width, size.Height);
                            if (preserveData)
                            {
                                // Clearing the region first makes every cropped point count as
                                // new, so Union paints all of it onto the fresh, blank bitmaps.
                                region.Clear();
                                Union(tempRegion);
                            }
                        }
                    }
                }
                else if (bitmap.Size.Width == newSize.Width && bitmap.Size.Height == newSize.Height)
                {
                    if (!preserveData)
                    {
                        // Clear layers
                        using (var g = Graphics.FromImage(bitmap))
                        {
                            g.Clear(Color.Transparent);
                        }
                        using (var g = Graphics.FromImage(mipmap))
                        {
                            g.Clear(Color.Transparent);
                        }
                    }
                }
            }

            // SizeChanged is raised only when the size really changes, after frame and size are up
            // to date.
            if (oldSize != newSize)
			{
				size = newSize;
				frame = new Rectangle(0, 0, size.Width, size.Height);
				if (SizeChanged != null)
					SizeChanged(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// Width property.
        /// </summary>
        public int Width
        {
            get { return size.Width; }
        }

        /// <summary>
        /// Height property.
        /// </summary>
        public int Height
        {
            get { return size.Height; }
        }

        /// <summary>
        /// Color property.
        /// </summary>
        public Color Color
        {
            set
            {
                // Only the foreground changes; black pixels still map to transparent.
                setRegionColor(Color.Transparent, value);
            }
        }

        /// <summary>
        /// Bitmap property.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                return bitmap;
            }

            // The shape takes ownership of the assigned bitmap and disposes the previous one.
            // Frame and size follow the new bitmap without raising SizeChanged, and the region
            // itself is not resized.
            set
            {
                if(bitmap != null)
                {
                    bitmap.Dispose();
                }
                bitmap = value;
                if (bitmap == null)
                {
                    frame = new Rectangle(0, 0, 0, 0);
                    size = frame.Size;
                }
                else
                {
                    frame = new Rectangle(0, 0, Bitmap.Width, Bitmap.Height);
                    size = value.Size;
                }
                UpdateMipMap();
            }
        }


        public Region Region
        {
            get { return region; }
        }

        public Bitmap Mipmap
        {
            get { return mipmap; }
        }

        public Rectangle Frame
        {
            get { return frame; }
        }

        public ImageAttributes LayerAttributes
        {
            get;
            protected set;
        }

        public string LayerName
        {
          get;
          set;
        } = "Primary region drawing";

        /// <summary>
        /// RegionShape constructor.
        /// </summary>
        /// <param name="width">width of the bitmap.</param>
        /// <param name="height">height of the bitmap.</param>
        public RegionShape(int width, int height)
        {           
            // LayerAttributes must exist before setRegionColor and SetLayerTransparency use it,
            // and Size must allocate the mipmap before Clear draws on it.
            Visible = true;
            LayerAttributes = new ImageAttributes();
            setRegionColor(Color.Transparent, Color.DodgerBlue);
            SetLayerTransparency(0.5f);
            Size = new Size( width, height );
            Clear();
        }

        public void SetLayerTransparency(float transparency)
        {
            
            // Only the alpha row is scaled, so with 0.5 a pixel of alpha 255 is drawn at about 128
            // and its colour stays the same.
            float[][] colorMatrixElements =
         { 
                new float[] {1,  0,  0,  0, 0},
                new float[] {0,  1,  0,  0, 0},
                new float[] {0,  0,  1,  0, 0},
                new float[] {0,  0,  0,  transparency, 0},
                new float[] {0,  0,  0,  0, 1}
         };
            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);

            
            LayerAttributes.SetColorMatrix(colorMatrix);
        }

        /// <summary>
        /// Update the downscaled copy of the shape image.
        /// </summary>
        public void UpdateMipMap()
        {
            if(mipmap != null)
            {
                mipmap.Dispose();
            }
            if (bitmap == null)
            {
                this.mipmap = null;
                return;
            }

            this.mipmap = new Bitmap(Math.Max(1, bitmap.Width / 4), Math.Max(1, bitmap.Height / 4));
            using (var mipmapGraphics = Graphics.FromImage(this.mipmap))
            {
                // Nearest-neighbour sampling keeps pixels exactly black or white, the only colours
                // the remap table replaces.
                mipmapGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                mipmapGraphics.PixelOffsetMode = PixelOffsetMode.None;
                mipmapGraphics.DrawImage(bitmap, new Rectangle(0, 0, mipmap.Width, mipmap.Height), new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// set new region color.
        /// </summary>
        /// <param name="background">new background color.</param>
        /// <param name="foreground">new foreground color.</param>
        private void setRegionColor(Color background, Color foreground)
        {
            // Painted white pixels become the foreground colour and black pixels become the
            // background colour when drawn with LayerAttributes.
            var colorMap = new ColorMap[2];

            colorMap[0] = new ColorMap();
            colorMap[0].OldColor = Color.Black;
            colorMap[0].NewColor = background;

            colorMap[1] = new ColorMap();
            colorMap[1].OldColor = Color.White;
            colorMap[1].NewColor = foreground;

            LayerAttributes.SetRemapTable(colorMap);
        }
        #region other methods

        /// <summary>
        /// Add region to this shape. 
        /// </summary>
        /// <param name="regionToAdd">region to add.</param>
        public void Union(Region regionToAdd)
        {
            // Computes only the points that are not yet in the region and paints just those. If
            // there are none, it returns before touching the region or the bitmaps.
            if (regionToAdd.Size == 0)
            {
                return;
            }

            using (Region unionResult = new Region())
            using (Region regionIntersection = new Region())
            using (Region alreadyThere = new Region())
            using (Region actuallyNewPoints = new Region())
            using (Region mipmapShape = new Region())
            {
                AVL.RegionIntersection(region, regionToAdd, regionIntersection);
                AVL.RegionDifference(regionToAdd, regionIntersection, actuallyNewPoints);
                if (actuallyNewPoints.Size == 0)
                {
                    return;
                }

                AVL.RegionUnion(region, actuallyNewPoints, unionResult);
                // Grows the new points by one pixel before the quarter-size resize, so narrow
                // strokes still leave marks in the mipmap.
                AVL.DilateRegion(actuallyNewPoints, KernelShape.Box, 1, alreadyThere);
                AVL.ResizeRegion(alreadyThere, Math.Max(1, Region.FrameWidth / 4), Math.Max(1, actuallyNewPoints.FrameHeight / 4), mipmapShape);

                DrawRegion(this.bitmap, actuallyNewPoints, Color.White);
                DrawRegion(this.mipmap, mipmapShape, Color.White);

                // The region is replaced only after both bitmaps have been painted.
                region.Reset(unionResult);
            }
        }

        /// <summary>
        /// Removes region from this shape.
        /// </summary>
        /// <param name="regionToRemove">region to remove.</param>
        public void Difference(Region regionToRemove)
        {
            // Mirrors Union: only points that are really in the region are removed and painted
            // black, which the remap table turns transparent.
            if(regionToRemove.Size == 0)
            {
                return;
            }

            using (Region unionResult = new Region())
            using (Region regionIntersection = new Region())
            using (Region intersectionMipmap = new Region())
            using (Region actuallyPointsToClear = new Region())
            using (Region mipmapShape = new Region())
            {
                AVL.RegionIntersection(region, regionToRemove, regionIntersection);
                AVL.RegionIntersection(regionToRemove, regionIntersection, actuallyPointsToClear);
                if (actuallyPointsToClear.Size == 0)
                {
                    return;
                }

                AVL.RegionDifference(region, actuallyPointsToClear, unionResult);
                AVL.DilateRegion(actuallyPointsToClear, KernelShape.Box, 1, intersectionMipmap);
                AVL.ResizeRegion(intersectionMipmap, Math.Max(1, Region.FrameWidth / 4), Math.Max(1, actuallyPointsToClear.FrameHeight / 4), mipmapShape);

                DrawRegion(this.bitmap, actuallyPointsToClear, Color.Black);
                DrawRegion(this.mipmap, mipmapShape, Color.Black);

                region.Reset(unionResult);
            }
        }

        /// <summary>
        /// Writes each run of points straight into 32bpp ARGB memory. Runs that start outside the
        /// image are skipped, and runs that go past it are cut at the right edge. For example, on a
        /// 12-pixel-wide image a run with X=10 and Length=5 writes only x=10 and x=11.
        /// </summary>
        protected unsafe void DrawRegion(Bitmap image, Region toDraw, Color color)
        {
            PointRun[] runs = toDraw.ToArray();
            var bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                byte* address = (byte*)bitmapData.Scan0.ToPointer();
                int colorArgb = color.ToArgb();
                foreach(var pointRun in runs)
                {
                    if (pointRun.Y < image.Height && pointRun.X < image.Width)
                    {
                        int* pix = (int*)(address + (pointRun.Y * bitmapData.Stride + 4 * pointRun.X));
                        var bound = Math.Min(image.Width, pointRun.X + pointRun.Length);
                        for (int x = pointRun.X; x < bound; ++x)
                        {
                            *pix = colorArgb;
                            ++pix;
                        }
                    }
                }
            }
            finally
            {
                // Unlocks the bitmap even if writing fails.
                image.UnlockBits(bitmapData);
            }
        }


        /// <summary>
        /// Clears the shape.
        /// </summary>
        public virtual void Clear()
        {
            // Removing the whole region paints all its points black. The mipmap is then wiped to
            // transparent as well.
            Difference( region );
            using (var g = Graphics.FromImage(this.mipmap))
            {
                g.Clear(Color.Transparent);
            }
        }

        /// <summary>
        /// Replace the shape with another region.
        /// </summary>
        /// <param name="newRegion">Region to import.</param>
        public void Import(Region newRegion)
        {
            // With the bitmap gone, SetNewSize takes its allocation path and builds a new bitmap,
            // mipmap and region. Union then paints every imported point.
            bitmap.Dispose();
            bitmap = null;
            // replace it with new size
            var width = newRegion.FrameWidth;
            var height = newRegion.FrameHeight;
            // A missing or zero frame falls back to 512, so a 0x0 region is imported as 512x512.
            if (width <= 0)
                width = 512;

            if (height <= 0)
                height = 512;

            SetNewSize(new Size(width, height), false);
            Union(newRegion);
        }

        public void Import(Garmetra.Data data)
        {
            // Converts the data to a Region and goes through the same path as importing a Region
            // directly.
            Region newRegion = BravaRex.Garmetra.Convert.ToRegion(data, true);
            
            this.Import(newRegion);
        }

        public Garmetra.Data ExportData()
        {
           return BravaRex.Garmetra.Convert.ToGarmetra(region, true);
        }

        public Region ExportRegion()
        {
            // Builds a separate Region from the frame size and the runs of this one.
            return new Region(this.region.FrameWidth, this.region.FrameHeight, this.region.ToArray());
        }

        public Rectangle2D RegionBoundingRectangle
        {
            get
            {
                // A null or empty region gives a default Rectangle2D instead of a bounding box.
                if (region == null)
                    return new Rectangle2D();

                if (region.Empty)
                    return new Rectangle2D();

                Box boundingBox = new Box();
                AVL.RegionBoundingBox(region, out boundingBox);
                return new Rectangle2D(boundingBox.X, boundingBox.Y, 0, boundingBox.Width, boundingBox.Height);
            }
        }

        #endregion

        /// <summary>
        /// Disposes every graphics and region object that the shape owns.
        /// </summary>
        public void Dispose()
        {
            bitmap?.Dispose();
            mipmap?.Dispose();
            region?.Dispose();
            LayerAttributes?.Dispose();
        }
    }
}
