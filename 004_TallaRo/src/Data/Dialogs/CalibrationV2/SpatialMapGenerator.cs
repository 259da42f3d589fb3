/*
 * Builds and holds a rectification map for images of an element's format, with the output extent
 * chosen by one of three configuration kinds stored in Parameters. GenerateSpatialMap turns a
 * given rectification transform, or a camera model wrapped in a temporary transform, into the map
 * kept in Result. Reset and Dispose release that map. The size check and the bounds unmapping read
 * the same Parameters, so both describe what the current configuration produces.
 */
using BravaRex;
using System;
using System.Xml.Serialization;
namespace TallaRo.Data.Dialogs.CalibrationV2
{
  public class SpatialMapGenerator : IDisposable
  {
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read Parameters as any of the three derived
    /// configurations, not only the base type.
    /// </summary>
    [XmlInclude(typeof(DefaultOutputConfiguration))]
    [XmlInclude(typeof(PixelsOutputConfiguration))]
    [XmlInclude(typeof(RealSizesConfiguration))]
    public class OutputConfiguration
    {
      public bool InvertYAxis { get; set; }
      public InterpolationMethod Interpolation { get; set; } = InterpolationMethod.Bilinear;
    }

    public class DefaultOutputConfiguration : OutputConfiguration
    {
    }

    public class PixelsOutputConfiguration : OutputConfiguration
    {
      public int OutputWidth { get; set; } = 100;
      public int OutputHeight { get; set; } = 100;
      public float WorldScale { get; set; } = 1f;
      public Point2D CenterPoint { get; set; }
    }

    public class RealSizesConfiguration : OutputConfiguration
    {
      public float Top { get; set; } = 0.0f;
      public float Left { get; set; } = 0.0f;
      public float Bottom { get; set; } = 10.0f;
      public float Right { get; set; } = 10.0f;
      public float Scale { get; set; } = 20.0f;
    }

    /// <summary>
    /// The map is left out of serialization, so only Parameters persist and the map has to be
    /// regenerated after loading.
    /// </summary>
    [XmlIgnore]
    public RectificationMap Result { get; set; }
    public OutputConfiguration Parameters { get; set; }
    public bool IsResultComputed
    {
      get { return Result?.Map != null && !Result.Map.IsEmpty; }
    }

    public SpatialMapGenerator()
    {
      Parameters = new DefaultOutputConfiguration();
    }

    /// <summary>
    /// Compares the output area against the input image area and reports true once the output has
    /// at least four times as many pixels. Example: a 640x480 input is 307200 pixels; a pixel
    /// configuration of 2000x2000 gives 4000000, a ratio of about 13, so true; the default
    /// real-size box gives (10-0)*20 by (10-0)*20, which is 40000 and a ratio of 0.13, so false.
    /// The default configuration counts as 1x1 and gives false for any input that has pixels.
    /// </summary>
    public bool IsNotificationAboutTooLargeImageNeeded(CalibrationElement element, out Size size)
    {
      long inPixels = element.ImageFormat.Width * element.ImageFormat.Height;
      var widthInPixels = 1f;
      var heightInPixels = 1f;

      if (Parameters is PixelsOutputConfiguration parameters)
      {
        widthInPixels = parameters.OutputWidth;
        heightInPixels = parameters.OutputHeight;
      }
      else if(Parameters is RealSizesConfiguration parametersR)
      {
        widthInPixels = (parametersR.Right - parametersR.Left) * parametersR.Scale;
        heightInPixels = (parametersR.Bottom - parametersR.Top) * parametersR.Scale;
      }
      var inPixelsSpatial = widthInPixels * heightInPixels;
      var multiplication = inPixelsSpatial / inPixels;
      size = new Size((int)widthInPixels, (int)heightInPixels);
      return (multiplication >= 4);
    }

    public bool GenerateSpatialMap(RectificationTransform transform, AnyCameraModel cameraParameters, CalibrationElement element)
    {
      var result = new RectificationMap();
      // Without a given transform, a fresh one carries the camera model. A given transform is used
      // as is, and cameraParameters is then ignored.
      var rt = transform ?? new RectificationTransform();
      if (transform == null && cameraParameters != null)
        rt.CameraModel.Reset(cameraParameters);
      if (Parameters is DefaultOutputConfiguration)
      {

        BravaRexKit.AVL.CreateRectificationMap_PixelUnits(element.ImageFormat, null, null, null, null,
          Parameters.InvertYAxis, Parameters.Interpolation, rt, result);
      }
      else if (Parameters is PixelsOutputConfiguration parameters)
      {
        BravaRexKit.AVL.CreateRectificationMap_PixelUnits(element.ImageFormat, parameters.CenterPoint, parameters.OutputWidth, parameters.OutputHeight, parameters.WorldScale,
          parameters.InvertYAxis, Parameters.Interpolation, rt, result);
      }
      else if (Parameters is RealSizesConfiguration parametersR)
      {
        BravaRexKit.AVL.CreateRectificationMap_WorldUnits(element.ImageFormat, parametersR.Left, parametersR.Right, parametersR.Top, parametersR.Bottom, parametersR.Scale,
          parametersR.InvertYAxis, Parameters.Interpolation, rt, result);
      }
      // Only the temporary transform is disposed; a transform passed in stays owned by the caller.
      if (transform == null)
        rt.Dispose();
      // The previous map is released before being replaced, so repeated generation does not keep
      // old maps alive.
      Result?.Dispose();
      Result = result;
      return true;
    }

    public void Dispose()
    {
      Result?.Dispose();
    }

    /// <summary>
    /// Returns whether there was a map to release, letting callers tell whether anything changed.
    /// </summary>
    public bool Reset()
    {
      if (Result == null)
        return false;
      Result?.Dispose();
      Result = null;
      return true;
    }

    /// <summary>
    /// Fills paths with the outline of the output box mapped back into source-image coordinates.
    /// Any exception from the mapping clears paths, so callers get an empty list rather than a
    /// partial one.
    /// </summary>
    public void UnmapSourcePixelsBounds(CalibrationElement element, RectificationTransform transform, System.Collections.Generic.List<Path> paths)
    {
      // The source image centre is the reference point only in the default configuration; the
      // pixel configuration uses its own CenterPoint instead.
      Point2D point = new Point2D(element.ImageFormat.Width / 2f, element.ImageFormat.Height / 2f);
      try
      {
        if (Parameters is DefaultOutputConfiguration)
          BravaRexKit.AVL.UnmapImageBox_Pixels_Internal(new Size(element.ImageFormat.Width, element.ImageFormat.Height),
          transform, point, paths);
        else if (Parameters is PixelsOutputConfiguration parameters)
          BravaRexKit.AVL.UnmapImageBox_Pixels_Internal(new Size(parameters.OutputWidth, parameters.OutputHeight), transform, parameters.CenterPoint, parameters.WorldScale,
            paths);
        else if (Parameters is RealSizesConfiguration parametersR)
          BravaRexKit.AVL.UnmapImageBox_WorldUnits_Internal(new Size(element.ImageFormat.Width, element.ImageFormat.Height), parametersR.Left, parametersR.Right, parametersR.Top,
            parametersR.Bottom, transform, paths);
      }
      catch
      {
        paths.Clear();
      }
    }
  }
}
