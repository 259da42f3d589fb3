/*
 * Detects a grid of circles of roughly CircleRadius and splits each detected annotated point into
 * its image position and its grid coordinate. WorldCircleSpacing is exposed to callers as the
 * detector's spacing.
 */
using BravaRex;
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
  public class CirclesDetector : PointsDetector
  {
    public float CircleRadius { get; set; } = 10;
    public float CircleDetectionThreshold { get; set; } = 20;

    public float? WorldCircleSpacing { get; set; }

    /// <summary>
    /// Both output lists are reset the same way as in the chessboard detector, so matching indices
    /// pair an image point with its grid coordinate. Neither list keeps entries from an earlier
    /// call.
    /// </summary>
    public override void FindPoints(Image image, Region roi, bool fastApproximate, NullableRef<List<Point2D>> imagePoints, NullableRef<List<Point2D>> worldPlanePoints)
    {
      if (!imagePoints.HasValue)
        imagePoints.Reset(new System.Collections.Generic.List<Point2D>());
      else
        imagePoints.Value.Clear();

      if (!worldPlanePoints.HasValue)
        worldPlanePoints.Reset(new System.Collections.Generic.List<Point2D>());
      else
        worldPlanePoints.Value.Clear();

      var annPoints = new List<AnnotatedPoint2D>();
      BravaRexKit.AVL.DetectCalibrationGrid_Circles(image, roi.RegionOrNil(image), CircleRadius, CircleDetectionThreshold, Polarity.Any, annPoints);
      foreach (var ap in annPoints)
      {
        worldPlanePoints.Value.Add(ap.Annotation);
        imagePoints.Value.Add(ap.Point);
      }
    }

    public override float? GetSpacing()
    {
      return WorldCircleSpacing;
    }

    internal override void SetSpacing(float? value)
    {
      WorldCircleSpacing = value;
    }
  }
}
