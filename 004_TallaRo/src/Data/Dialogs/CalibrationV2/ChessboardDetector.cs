/*
 * Detects a chessboard calibration grid laid out as BoardSize and splits each detected annotated
 * point into its image position and its grid coordinate. WorldSquareSize is exposed to callers as
 * the detector's spacing through GetSpacing and SetSpacing.
 */
using BravaRex;
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
  public class ChessboardDetector : PointsDetector
  {
    public Size BoardSize { get; set; } = new Size(4, 4);
    public float? WorldSquareSize { get; set; }

    public ChessboardDetector() { }

    public ChessboardDetector(Size boardSize, float? worldSquareSize)
    {
      BoardSize = boardSize;
      WorldSquareSize = worldSquareSize;
    }

    /// <summary>
    /// Each output list is created if absent and cleared otherwise, then both are filled in one
    /// pass, so imagePoints[i] and worldPlanePoints[i] always describe the same detected point.
    /// </summary>
    public override void FindPoints(Image image, Region roi, bool fastApproximate, NullableRef<List<Point2D>> imagePoints, NullableRef<List<Point2D>> worldPlanePoints)
    {
      if (!imagePoints.HasValue)
        imagePoints.Reset(new List<Point2D>());
      else
        imagePoints.Value.Clear();

      if (!worldPlanePoints.HasValue)
        worldPlanePoints.Reset(new List<Point2D>());
      else
        worldPlanePoints.Value.Clear();

      var annPoints = new List<AnnotatedPoint2D>();
      BravaRexKit.AVL.DetectCalibrationGrid_Chessboard(image, roi.RegionOrNil(image), BoardSize, fastApproximate, annPoints);
      foreach (var ap in annPoints)
      {
        worldPlanePoints.Value.Add(ap.Annotation);
        imagePoints.Value.Add(ap.Point);
      }
    }

    public override float? GetSpacing()
    {
      return WorldSquareSize;
    }

    internal override void SetSpacing(float? value)
    {
      WorldSquareSize = value;
    }
  }
}
