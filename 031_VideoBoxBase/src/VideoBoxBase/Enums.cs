namespace VideoBoxBase
{
  /// <summary>
  /// Pixel type of an image given to the video box; the values follow the vision library's
  /// plain types (Int8 = 0, UInt8 = 1, ...), so an image's type converts directly.
  /// </summary>
  public enum ImagePixelType
  {
    IMAGE_PIXEL_S8  = 0,
    IMAGE_PIXEL_U8  = 1,
    IMAGE_PIXEL_S16 = 2,
    IMAGE_PIXEL_U16 = 3,
    IMAGE_PIXEL_S32 = 4,
    IMAGE_PIXEL_REAL = 5,
    PixelFormat8BppGray = IMAGE_PIXEL_U8
  }

  /// <summary>
  /// How the image is placed in the video box: at its own size, zoomed to fit keeping its
  /// proportions, or where a derived class puts it.
  /// </summary>
  public enum VideoBoxSizeMode
  {
    Normal,
    Zoom,
    Manual
  }

  /// <summary>
  /// The technology the video box draws with; Auto picks the renderer, FromTopLeft draws the
  /// image with GDI from the top-left corner.
  /// </summary>
  public enum VideoBoxDisplayMode
  {
    Auto,
    FromTopLeft
  }

  /// <summary>
  /// Zoom of a zooming video box: the image at its original size, or a zoom the user sets.
  /// </summary>
  public enum ZoomingVideoBoxMode
  {
    OriginalSize,
    Manual
  }
}
