/*
 * Matches ground-truth rotated rectangles to predicted ones by IoU, as the rectangle-specific step
 * of the generic object-detection statistics base class. Both rectangle sets are rasterized into
 * regions on one canvas that covers every bounding box. The regions are passed with per-object
 * class indices to the IoU region matcher. The result has one entry per ground-truth object: the
 * index of its matched prediction, or -1.
 */
using BravaRex;
using BravaRexKit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
  public class RectangleLocalizationStatsUtils : ObjectDetectionStatsUtils<RectangleObject>
  {
    public RectangleLocalizationStatsUtils(List<string> classNames) : base(classNames)
    {

    }

    /// <summary>
    /// Yields IoU thresholds starting at 0.5 and rising in steps of 0.05 for as long as the value
    /// stays below 1.0.
    /// </summary>
    protected override IEnumerable<double> GetThresholdRange()
    {
      for (double threshold = 0.5; threshold < 1.0; threshold += 0.05)
      {
        yield return threshold;
      }
    }

    protected override List<int> FindMatches(List<RectangleObject> gtObjects, List<RectangleObject> predObjects, double threshold, ImageObjects imageObjects, ref object cachedObject)
    {
      // Class names get consecutive indices in ClassNames order, for example ["a","b"] gives a=0
      // and b=1. A duplicate name keeps its later index. An object whose class name is not in the
      // list makes the dictionary lookup throw.
      var classes = new Dictionary<string, int>();
      var on = 0;

      foreach (var className in this.ClassNames)
      {
        classes[className] = on++;
      }

      List<int?> gtMatchedPredictions = new List<int?>();
      List<double?> gtMatchedPredictionsScores = new List<double?>();
      List<NullableRef<Region>> gtMatchedPredictionsRegions = new List<NullableRef<Region>>();

      List<Rectangle2D> gtRectangles = gtObjects.Select(g => g.Rectangle).ToList();
      List<Rectangle2D> predRectangles = predObjects.Select(g => g.Rectangle).ToList();

      using (var gtRegions = new SafeList<Region>())
      using (var predRegions = new SafeList<Region>())
      {
        Box gtBox = default;
        Box predBox = default;
        // The canvas must reach the furthest right and bottom edge of any box so that no region is
        // clipped. For example, a box with X=10 and Width=30 needs a width of at least 40.
        int maxWidth = 0;
        int maxHeight = 0;

        foreach (var r in gtRectangles)
        {
          AVL.RectangleBoundingBox(r, out gtBox);
          maxWidth = Math.Max(maxWidth, gtBox.Width + gtBox.X);
          maxHeight = Math.Max(maxHeight, gtBox.Height + gtBox.Y);
        }
        foreach (var r in predRectangles)
        {
          AVL.RectangleBoundingBox(r, out predBox);
          maxWidth = Math.Max(maxWidth, predBox.Width + predBox.X);
          maxHeight = Math.Max(maxHeight, predBox.Height + predBox.Y);
        }

        foreach (var r in gtRectangles)
        {
          Region region = new Region();
          AVL.CreateRectangleRegion(r, maxWidth, maxHeight, region);
          gtRegions.Add(region);
        }

        foreach (var r in predRectangles)
        {
          Region region = new Region();
          AVL.CreateRectangleRegion(r, maxWidth, maxHeight, region);
          predRegions.Add(region);
        }

        AVL.FindMatchingRegions_IoU(gtRegions, gtObjects.Select(g => classes[g.Class.Name]).ToList(), predRegions, predObjects.Select(g => classes[g.Class.Name]).ToList(),
          threshold, gtMatchedPredictions, gtMatchedPredictionsRegions, gtMatchedPredictionsScores);
      }

      // Ground-truth objects left unmatched come back as null and are turned into -1.
      return gtMatchedPredictions.Select(p => p ?? (-1)).ToList();
    }
  }
}
