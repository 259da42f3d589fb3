/*
 * Estimates a world-plane rectification transform from calibration grids: from one detected grid,
 * from one grid with hand-entered world points, or from several grids at once. The estimators pair
 * Grids[g].TransformPoints[i] with CalculatedWorldPoints[g][i] by index, so both must be filled in
 * the same order. Each estimator disposes the previous Result before starting, so a cancelled run
 * leaves Result null. A successful run stores the new transform in Result and the fit figures in
 * Errors.
 */
using BravaRex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
  using Vector2D = BravaRex.Vector2D;

  public class TransformEstimation : IDisposable
  {
    public PointsDetector PointsDetector { get; set; } = new CirclesDetector();
    public List<TransformEstimationGrid> Grids { get; set; }
    public Point2D? Origin { get; set; }
    public Point2D? WorldAxisX { get; set; }
    public TransformEstimationErrors Errors { get; set; }
    public RectificationTransformTextSerializer Result { get; set; }
    public TransformEstimationMode Mode { get; set; }
    public bool InvertedWorldY { get; set; }
    /// <summary>
    /// One list per grid, each index-aligned with that grid's TransformPoints.
    /// </summary>
    public List<List<Point2D>> CalculatedWorldPoints { get; set; }
    public bool HasCalculatedPoints { get { return CalculatedWorldPoints?.Any() == true; } }
    public float BoardThickness { get; set; }

    /// <summary>
    /// Replaces the whole contents of worldPoints with the single list found for this element.
    /// </summary>
    public bool FindBoard(CalibrationElement element, ref TransformEstimationGrid grid, ref List<List<Point2D>> worldPoints)
    {
      var result = CameraCalibration.FindBoardPoints(PointsDetector, element, ref grid, out var points, false);
      worldPoints.Clear();
      worldPoints.Add(points);
      return result;
    }

    public bool FindBoard_Multigrid(ref List<List<Point2D>> worldPoints, ref List<TransformEstimationGrid> grids)
    {
      var result = CameraCalibration.FindBoardPoints_Multigrid(this.PointsDetector, ref grids, out var points, false);
      worldPoints.Clear();
      worldPoints.AddRange(points);
      return result;
    }

    /// <summary>
    /// Uses only the first grid. Spacing falls back to 1 when the detector has none, so world units
    /// then equal grid steps. Throws when no calculated points exist.
    /// </summary>
    public bool EstimateTransform(AnyCameraModel camera, ManualResetEventSlim cancelEvent)
    {
      var result = new RectificationTransform();
      Result?.Value?.Dispose();
      Result?.Dispose();
      Result = null;

      if (!HasCalculatedPoints)
        throw new Exception("No calibration grids found.");

      try
      {
        var segments = new List<Segment2D>();
        var grid = Grids[0];
        Point2D[] pw = CalculatedWorldPoints[0].ToArray();

        var annPoints = new List<AnnotatedPoint2D>();

        for (int i = 0; i < grid.TransformPoints.Length; i++)
          annPoints.Add(new AnnotatedPoint2D(grid.TransformPoints[i].ImagePoint, pw[i]));

        float worldSquareSize = PointsDetector.GetSpacing() ?? 1;
        BravaRexKit.AVL.CalibrateWorldPlane_OffgridOrigin(annPoints, camera, worldSquareSize, BoardThickness, Origin, WorldAxisX,
          result, out var rms, out var reprojectionError, segments);
        if (cancelEvent.IsSet)
        {
          result.Dispose();
          return false;
        }

        // The new transform projects every image point back onto the world plane, and the results
        // overwrite WorldPoint in the same index order.
        var pi = grid.TransformPoints.Select(tp => tp.ImagePoint).ToList();
        var pwList = new List<Point2D>();
        BravaRexKit.AVL.ImagePointsToWorldPlane(pi, result, pwList);
        for (int i = 0; i < pwList.Count; i++)
          grid.TransformPoints[i].WorldPoint = pwList[i];
        PrepareResults(result, rms, reprojectionError, segments);
      }
      catch
      {
        result.Dispose();
        throw;
      }

      return true;
    }

    /// <summary>
    /// Uses the WorldPoint values already stored in the first grid rather than
    /// CalculatedWorldPoints, so no detected points are required.
    /// </summary>
    public bool EstimateTransformManual(AnyCameraModel camera, ManualResetEventSlim cancelEvent)
    {
      var result = new RectificationTransform();
      Result?.Value?.Dispose();
      Result?.Dispose();
      Result = null;

      try
      {
        var segments = new List<Segment2D>();
        var grid = Grids[0];
        var pi = grid.TransformPoints.Select(p => p.ImagePoint).ToArray();
        var pw = grid.TransformPoints.Select(p => p.WorldPoint).ToArray();

        BravaRexKit.AVL.CalibrateWorldPlane_Manual(pi, pw, camera, BoardThickness, result,
          out var rms, out var reprojectionError, segments);
        if (cancelEvent.IsSet)
        {
          result.Dispose();
          return false;
        }

        PrepareResults(result, rms, reprojectionError, segments);
      }
      catch
      {
        result.Dispose();
        throw;
      }

      return true;
    }

    /// <summary>
    /// RMSMax and RMSMin are the longest and shortest error segment lengths; Max and Min throw
    /// InvalidOperationException when segments is empty.
    /// </summary>
    private void PrepareResults(RectificationTransform result, float rms, float reprojectionError, List<Segment2D> segments)
    {
      Result = new RectificationTransformTextSerializer();
      Result.Value = result;
      Errors = new TransformEstimationErrors();
      Errors.RMS = rms;
      Errors.ReprojectionError = reprojectionError;
      Errors.Segments = new List<List<Segment2D>>() { segments };
      Errors.RMSMax = segments.Max(s => s.Length);
      Errors.RMSMin = segments.Min(s => s.Length);
    }

    /// <summary>
    /// Fits one transform to all grids together. Every point contributes its image position, and
    /// only non-automatic points contribute a known world position. Afterwards the automatic points
    /// receive the world positions the fit computed. Unlike the single-grid path, Errors is cleared
    /// too.
    /// </summary>
    public bool EstimateTransform_Multigrid(AnyCameraModel camera, ManualResetEventSlim cancelEvent)
    {
      var result = new RectificationTransform();
      Result?.Value?.Dispose();
      Result?.Dispose();
      Result = null;
      Errors = null;

      if (!HasCalculatedPoints)
        throw new Exception("No calibration grids found.");


      try
      {
        var segments = new List<List<Segment2D>>();
        var worldSpacing = PointsDetector.GetSpacing();

        var imageWorldPoints = new List<IList<AnnotatedPoint2D>>();
        for (int g = 0; g < Grids.Count; g++)
        {
          var grid = Grids[g];
          var points = new List<AnnotatedPoint2D>();
          for (int i = 0; i < grid.TransformPoints.Length; i++)
          {
            var p = grid.TransformPoints[i];
            points.Add(new AnnotatedPoint2D(p.ImagePoint, CalculatedWorldPoints[g][i]));
          }
          imageWorldPoints.Add(points);
        }

        //points on precise planes
        IList<IList<AnnotatedPoint2D>> planarWorldPoints = new List<IList<AnnotatedPoint2D>>();
        for (int g = 0; g < Grids.Count; g++)
        {
          var grid = Grids[g];
          var points = new List<AnnotatedPoint2D>();
          for (int i = 0; i < grid.TransformPoints.Length; i++)
          {
            var p = grid.TransformPoints[i];
            // Points whose Tag is not Automatic were set by hand, so their WorldPoint acts as a
            // known position on the plane for the fit.
            if (p.Tag != EditSource.Automatic)
              points.Add(new AnnotatedPoint2D(p.WorldPoint, CalculatedWorldPoints[g][i]));
          }
          planarWorldPoints.Add(points);
        }

        List<List<AnnotatedPoint2D>> finalPoints = new List<List<AnnotatedPoint2D>>();

        NullableValue<float> computedGridSpacing = new NullableValue<float>();
        NullableValue<float> imageRMS = new NullableValue<float>();
        NullableValue<float> worldRMS = new NullableValue<float>();
        var maxReprojectionErrors = new List<float>();
        var gridRotations = new List<float>();
        var gridTranslations = new List<Vector2D>();
        BravaRexKit.AVL.CalibrateWorldPlane_Multigrid(imageWorldPoints, planarWorldPoints, camera, worldSpacing, BoardThickness, InvertedWorldY, result,
          finalPoints, computedGridSpacing, imageRMS, worldRMS,
          maxReprojectionErrors, segments, gridRotations, gridTranslations);
        if (cancelEvent.IsSet)
        {
          result.Dispose();
          Result?.Value?.Dispose();
          Result?.Dispose();
          Result = null;
          return false;
        }

        //update points
        var totalFinalPoints = finalPoints;
        for (int g = 0; g < Grids.Count; g++)
          for (int i = 0; i < Grids[g].TransformPoints.Length; i++)
          {
            var p = Grids[g].TransformPoints[i];
            // Hand-set points keep their world positions, and only automatic ones take the fitted
            // values from finalPoints[g][i].
            if (p.Tag == EditSource.Automatic)
              p.WorldPoint = totalFinalPoints[g][i].Point;
          }

        Result = new RectificationTransformTextSerializer();
        Result.Value = result;
        Errors = new TransformEstimationErrors();
        Errors.ImageRMS = imageRMS.Value;
        Errors.WorldRMS = worldRMS.Value;
        // ComputedGridSpacing stays null when the fit reports no spacing.
        if (computedGridSpacing.HasValue)
          Errors.ComputedGridSpacing = computedGridSpacing.Value;
        Errors.GridRotations = gridRotations;
        Errors.GridTranslations = gridTranslations;
        Errors.MaxReprojectionErrors = maxReprojectionErrors;
        Errors.Segments = segments.ToList();
      }
      catch
      {
        result.Dispose();
        throw;
      }
      return true;
    }

    public void Dispose()
    {
      Result?.Dispose();
    }

    /// <summary>
    /// Returns false only when neither a result nor errors exist, so callers know whether anything
    /// was cleared.
    /// </summary>
    public bool Reset()
    {
      if (Result == null && Errors == null)
        return false;
      Result?.Dispose();
      Result = null;
      Errors = null;
      return true;
    }

    /// <summary>
    /// Picks two image points for a default axis: the point whose world position rounds to (0,0),
    /// or failing that the point nearest to it, and the point with the largest X in the same world
    /// row. Example: world points (0,0), (1,0), (2,0), (0,1) give a segment from (0,0) to (2,0),
    /// because (0,1) lies in another row. When no other point shares that row, both segment ends
    /// are set to default points.
    /// </summary>
    internal void CalculateDefaultOrigin(int gridId, ref Segment2D segment)
    {
      TransformEstimationGrid grid = Grids[gridId];
      int indexX00 = -1;
      float diffForX00 = float.MaxValue;
      float referenceY = float.MinValue;
      float actualY = 0;
      int indexClosestY00 = -1;
      int closestIndex = -1;
      Point2D x00Point = new Point2D(0, 0);
      for (int i = 0; i < grid.TransformPoints.Length; i++)
      {
        TransformEstimationPoint transformPoint = grid.TransformPoints[i];
        float xp = (float)Math.Round(transformPoint.WorldPoint.X, 2);
        float yp = (float)Math.Round(transformPoint.WorldPoint.Y, 2);
        if (xp.Equals(x00Point.X) && yp.Equals(x00Point.Y) && indexX00 == -1)
        {
          indexX00 = i;
          if (!actualY.Equals(yp))
          {
            referenceY = float.MinValue;
            indexClosestY00 = -1;
          }
          actualY = yp;
          continue;
        }
        float diff = Geometry.PointToPointDistance(new System.Drawing.PointF(x00Point.X, x00Point.Y), new System.Drawing.PointF(xp, yp));
        if (diff < diffForX00)
        {
          closestIndex = i;
          diffForX00 = diff;
          if (indexX00 == -1 && !actualY.Equals(yp))
          {
            actualY = yp;
            referenceY = float.MinValue;
          }
        }
        if (yp.Equals(actualY) && xp > referenceY)
        {
          indexClosestY00 = i;
          referenceY = xp;
        }
      }
      if (indexX00 == -1)
        indexX00 = closestIndex;
      if (indexX00 == -1 || indexClosestY00 == -1)
      {
        segment.Point1 = new Point2D();
        segment.Point2 = new Point2D();
        return;
      }
      Point2D i1 = grid.TransformPoints[indexX00].ImagePoint;
      Point2D i2 = grid.TransformPoints[indexClosestY00].ImagePoint;
      segment.Point1 = new Point2D(i1.X, i1.Y);
      segment.Point2 = new Point2D(i2.X, i2.Y);
    }
  }
}
