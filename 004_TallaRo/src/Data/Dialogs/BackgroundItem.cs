using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

using TallaRo.Controls;
using TallaRo.Data.Dialogs.Properties;

using WelreVio.Data;

namespace TallaRo.Data.Dialogs {

  /// <summary>
  /// Combines an image and a miniature of it
  /// </summary>
  internal class BackgroundItem : IDisposable {

    /// <summary>
    /// A static empty <see cref="BackgroundItem"/>
    /// </summary>
    public static readonly BackgroundItem Empty = new BackgroundItem(BackgroundImageResource.Empty);

    /// <summary>
    /// Backing field for <see cref="LargeImage"/>
    /// </summary>
    private Bitmap largeImage;

    /// <summary>
    /// Backing field for <see cref="SmallImage"/>
    /// </summary>
    private Bitmap smallImage;

    /// <summary>
    /// Backing field for <see cref="BravaRexImage"/>
    /// </summary>
    private BravaRex.Image bravaRexImage;

    /// <summary>
    /// Backing field for <see cref="BravaRexProportionalImage"/>
    /// </summary>
    private BravaRex.Image bravaRexProportionalImage;

    /// <summary>
    /// Dispose method has been called
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Default size for small images
    /// </summary>
    private static readonly int defaultMiniatureWidth = HighDPIHelper.Rescale(50);

    #region Properties

    /// <summary>
    /// Checks if image is <c>null</c>.
    /// </summary>
    public bool IsEmpty {
      get { return BackgroundImage.IsEmpty; }
    }

    /// <summary>
    /// <c>true</c> if <see cref="BackgroundImage"/> has caption.
    /// </summary>
    public bool HasCaption {
      get { return !string.IsNullOrEmpty(BackgroundImage.Caption); }
    }

    /// <summary>
    /// Source of background/miniature image
    /// </summary>
    public BackgroundImageResource BackgroundImage {
      get;
    }

    /// <summary>
    /// Image to be used in details info.
    /// </summary>
    public Bitmap LargeImage {
      get {
        // Converted once, on first read, and cached until Dispose. The result is null for an empty
        // item or one without a picture.
        if (largeImage == null && !IsEmpty && BackgroundImage.Image != null) {
          largeImage = BravaRex.Garmetra.Convert.ToBitmap(BackgroundImage.Image);
        }
        return largeImage;
      }
    }

    /// <summary>
    /// Gets background image in BravaRex format
    /// </summary>
    public BravaRex.Image BravaRexImage {
      get {
        if (bravaRexImage == null && !IsEmpty && BackgroundImage.Image != null) {
          // Cached like LargeImage; the converted image belongs to this item and is released in
          // Dispose.
          bravaRexImage = BravaRex.Garmetra.Convert.ToImage(BackgroundImage.Image, true);
        }
        return bravaRexImage;
      }
    }

    /// <summary>
    /// Gets proportional image in BravaRex format
    /// </summary>
    public BravaRex.Image BravaRexProportionalImage {
      get {
        // Built from the proportional picture rather than the main one, and cached separately.
        if (bravaRexProportionalImage == null && !IsEmpty && BackgroundImage.ProportionalImage != null) {
          bravaRexProportionalImage = BravaRex.Garmetra.Convert.ToImage(BackgroundImage.ProportionalImage, true);
        }
        return bravaRexProportionalImage;
      }
    }

    /// <summary>
    /// Image to be used in miniatures.
    /// Call <see cref="LoadSmallImage"/> before reading this property.
    /// </summary>
    internal Bitmap SmallImage {
      get { return smallImage; }
    }

    /// <summary>
    /// Size of small images. Setting 0 resets this value to default.
    /// </summary>
    public int MiniatureWidth {
      get { return miniatureWidth; }
      // A width of 0 means the DPI-scaled default of 50, so the thumbnail bitmap never gets a zero
      // size from this path.
      set { miniatureWidth = value == 0 ? defaultMiniatureWidth : value; }
    }

    private int miniatureWidth;

    /// <summary>
    /// Needed space for caption at the bottom of small image.
    /// </summary>
    /// <remarks>Set it to adjust the looks of small image with caption.</remarks>
    public int CaptionHeight { get; set; }
    #endregion

    /// <summary>
    /// Creates new instance using <paramref name="backgroundImage"/> and default values for other fields.
    /// </summary>
    public BackgroundItem(BackgroundImageResource backgroundImage)
      : this(backgroundImage, 0, 0) { }

    /// <summary>
    /// Creates new instance using <paramref name="backgroundImage"/> and <paramref name="miniatureWidth"/>.
    /// </summary>
    public BackgroundItem(BackgroundImageResource backgroundImage, int miniatureWidth)
      : this(backgroundImage, miniatureWidth, 0) { }

    /// <summary>
    /// Guards smallImage between the loading thread and the painting code.
    /// </summary>
    private object locker = new object();

    /// <summary>
    /// Creates new instance using <paramref name="backgroundImage"/>,
    /// <paramref name="miniatureWidth"/> and <paramref name="captionHeight"/>.
    /// </summary>
    public BackgroundItem(BackgroundImageResource backgroundImage, int miniatureWidth, int captionHeight) {
      BackgroundImage = backgroundImage;
      smallImage = null;
      largeImage = null;
      bravaRexImage = null;
      MiniatureWidth = miniatureWidth;
      CaptionHeight = captionHeight;
    }

    /// <summary>
    /// Creates a small miniature of the image.
    /// </summary>
    public void LoadSmallImage() {
      // Holds the same lock as Paint and PaintWithCaption, so they never draw a bitmap that is
      // being disposed or only partly built.
      lock (locker) {
        // Reloading replaces the old thumbnail, so it is released first.
        if (smallImage != null) {
          smallImage.Dispose();
          smallImage = null;
        }

        // A thumbnail is built when there is a picture, and also whenever the resource is not yet
        // calculated; in that case the placeholder is drawn instead of the picture.
        if (!IsEmpty && BackgroundImage.Image != null || !BackgroundImage.Calculated) {
          smallImage = new Bitmap(MiniatureWidth, MiniatureWidth);
          using (Graphics graphics = Graphics.FromImage(smallImage)) {

            Image image = BackgroundImage.Calculated ? BravaRex.Garmetra.Convert.ToBitmap(BackgroundImage.Image, MiniatureWidth, true) : Resources.missing_resource;
            // If the conversion gives nothing, smallImage stays as a blank bitmap of the right
            // size.
            if (image == null)
              return;

            Rectangle rect = Rectangle.Empty;
            Image globalImg = null;

            try {
              float imageRectHeight = BackgroundImage.Calculated ? image.Height * (MiniatureWidth / (float)image.Width) : Resources.missing_resource.Height * HighDPIHelper.RelativeDPI;
              float imageRectWidth = BackgroundImage.Calculated ? MiniatureWidth : Resources.missing_resource.Width * HighDPIHelper.RelativeDPI;
              // Centres the drawn picture in the square thumbnail. A calculated picture fills the
              // full width, and its height keeps the aspect ratio; with MiniatureWidth 50 and a
              // 200x100 source, the rectangle is 50x25 at (0, 12.5). Any other picture uses the
              // placeholder resource at its own size scaled by RelativeDPI.
              RectangleF imageRect = new RectangleF(MiniatureWidth / 2 - imageRectWidth / 2, MiniatureWidth / 2 - imageRectHeight / 2, imageRectWidth, imageRectHeight);
              // A source narrower than its target rectangle is being enlarged, so
              // nearest-neighbour keeps its pixels sharp; anything else is reduced with bilinear
              // filtering.
              if (image.Width < imageRectWidth)
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
              else
                graphics.InterpolationMode = InterpolationMode.Bilinear;

              graphics.DrawImage(image, imageRect);
            }
            finally {
              // Only the converted bitmap belongs to this method. The placeholder comes from the
              // shared resources and must stay undisposed.
              if (BackgroundImage.Calculated)
                image.Dispose();
            }

            switch (BackgroundImage.Source) {
              case DataResourceSourceType.Input:
                rect = new Rectangle(Point.Empty, Resources.input.Size);
                globalImg = Resources.input;
                break;
              case DataResourceSourceType.Output:
              case DataResourceSourceType.IntermediateOutput:
                rect = new Rectangle(Point.Empty, Resources.output.Size);
                globalImg = Resources.output;
                break;
              case DataResourceSourceType.OutputCopy:
                rect = new Rectangle(Point.Empty, Resources.output.Size);
                globalImg = Resources.output;
                break;
              case DataResourceSourceType.GlobalParameter:
                rect = new Rectangle(Point.Empty, Resources.globalParameter.Size);
                globalImg = Resources.globalParameter;
                break;
              case DataResourceSourceType.File:
                rect = new Rectangle(Point.Empty, Resources.file.Size);
                globalImg = Resources.file;
                break;
              case DataResourceSourceType.Saved:
                // The box is sized from the file icon, while the saved icon is drawn into it.
                rect = new Rectangle(Point.Empty, Resources.file.Size);
                globalImg = Resources.saved;
                break;
            }

            // The source icon gets a 2 px margin on every side. The box is grown by 4, filled
            // semi-transparent white and outlined; then the icon is drawn at (2, 2) at its scaled
            // size.
            if (globalImg != null && !rect.IsEmpty) {
              rect.Width = (int)(rect.Width * HighDPIHelper.RelativeDPI);
              rect.Height = (int)(rect.Height * HighDPIHelper.RelativeDPI);
              rect.Width += 4;
              rect.Height += 4;
              using (SolidBrush brush = new SolidBrush(Color.FromArgb(200, Color.White)))
                graphics.FillRectangle(brush, rect);
              graphics.DrawRectangle(Pens.Black, rect);
              rect.Width -= 4;
              rect.Height -= 4;
              rect.X = rect.Y = 2;
              graphics.DrawImage(globalImg, rect);
            }
          }
          return;
        }
        smallImage = null;
      }
    }

    /// <summary>
    /// Draws info centered in <paramref name="rect"/>.
    /// </summary>
    private void DrawInfo(PaintEventArgs e, string info, Rectangle rect, bool selected, Font font) {
      // The text colour follows the selection, so it stays readable over the highlight fill.
      TextRenderer.DrawText(e.Graphics, info, font, rect,
        selected ? SystemColors.HighlightText : SystemColors.ControlText, Color.Transparent,
        TextFormatFlags.HorizontalCenter |
        TextFormatFlags.TextBoxControl |
        TextFormatFlags.VerticalCenter |
        TextFormatFlags.WordBreak |
        TextFormatFlags.PreserveGraphicsClipping |
        TextFormatFlags.PreserveGraphicsTranslateTransform);
    }

    /// <summary>
    /// Paints selected rectangle, if needed, and the image with information about its source, encoded in the overlay.
    /// </summary>
    public void Paint(PaintEventArgs e, Rectangle rect, bool selected) {
      bool lockTaken = false;
      if (selected) {
        e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
      }

      // An empty item never takes the lock and never looks at the thumbnail.
      if (IsEmpty) {
        DrawInfo(e, Translator.Tr("No image"), rect, selected, SystemFonts.CaptionFont);
        return;
      }

      try {
        // Waits at most 50 ms for the lock. If LoadSmallImage still holds it, this paint draws
        // only the highlight, and the list cell is left empty for that pass.
        if (Monitor.TryEnter(locker, 50)) {
          lockTaken = true;
          if (smallImage != null) {
            e.Graphics.DrawImage(smallImage,
              rect.X + rect.Width / 2 - smallImage.Width / 2, rect.Y + rect.Height / 2 - smallImage.Height / 2,
              smallImage.Width, smallImage.Height);
          } else {
            DrawInfo(e, Translator.Tr("n/a"), rect, selected, SystemFonts.CaptionFont);
          }
        }
      }
      finally {
        // Exit is called only when TryEnter succeeded; calling Exit without owning the lock would
        // throw.
        if (lockTaken){
          Monitor.Exit(locker);
        }
      }
    }

    /// <summary>
    /// Paints selected rectangle, if needed, and the image with its caption below it.
    /// </summary>
    public void PaintWithCaption(PaintEventArgs e, Rectangle rect, bool selected) {
      bool lockTaken = false;
      if (selected) {
        e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
      }

      if (IsEmpty) {
        DrawInfo(e, Translator.Tr("No image"), rect, selected, SystemFonts.CaptionFont);
        return;
      }

      try {
        // Same 50 ms limit as in Paint; on timeout nothing but the highlight is drawn.
        if (Monitor.TryEnter(locker, 50)) {
          lockTaken = true;
          if (smallImage != null) {
            // make caption look nicer (break the line after each dot)
            string caption = BackgroundImage.Caption;
            // Each inserted newline comes right after its dot, so the loop moves past it and never
            // inserts twice. For "a.b" the result is "a.", a newline, then "b".
            for (int i = 0; i < caption.Length; i++)
              if (caption[i] == '.')
                caption = caption.Insert(i + 1, Environment.NewLine);
            // The image is moved up by half of CaptionHeight, which leaves room for the caption
            // strip at the bottom of rect.
            Rectangle imgRect = new Rectangle(
                rect.X + rect.Width / 2 - smallImage.Width / 2,
                rect.Y + rect.Height / 2 - smallImage.Height / 2 - CaptionHeight / 2,
                smallImage.Width, smallImage.Height);
            e.Graphics.DrawImage(smallImage, imgRect);
            StringFormat strFormat = new StringFormat() {
              Alignment = StringAlignment.Center,
              LineAlignment = StringAlignment.Center,
              Trimming = StringTrimming.EllipsisWord,
            };
            // The caption fills the bottom CaptionHeight pixels of the cell. With the default
            // height of 0, this strip is empty.
            Rectangle strRect = new Rectangle(rect.X, rect.Bottom - CaptionHeight, rect.Width, CaptionHeight);
            e.Graphics.DrawString(caption, SystemFonts.CaptionFont, new SolidBrush(Color.Black), strRect, strFormat);
          } else {
            DrawInfo(e, Translator.Tr("n/a"), rect, selected, SystemFonts.CaptionFont);
          }
        }
      }
      finally {
        if (lockTaken) {
          Monitor.Exit(locker);
        }
      }
    }

    #region IDisposable members
    /// <summary>
    /// Helper Dispose method
    /// </summary>
    /// <param name="disposing">true if disposing</param>
    private void Dispose(bool disposing) {
      // Running it again does nothing. From the finalizer, disposing is false, so bitmaps and
      // BravaRex images are released only through an explicit Dispose.
      if (!disposed) {
        if (disposing) {
          if (largeImage != null) {
            largeImage.Dispose();
            largeImage = null;
          }
          if (smallImage != null) {
            smallImage.Dispose();
            smallImage = null;
          }
          if (bravaRexImage != null) {
            bravaRexImage.Dispose();
            bravaRexImage = null;
          }
          if (bravaRexProportionalImage != null) {
            bravaRexProportionalImage.Dispose();
            bravaRexProportionalImage = null;
          }
        }
        disposed = true;
      }
    }

    public void Dispose() {
      Dispose(true);
      // Once everything is released here, the finalizer has nothing left to do, so it is skipped.
      GC.SuppressFinalize(this);
    }

    ~BackgroundItem() {
      Dispose(false);
    }
    #endregion
  }
}
