/*
 * Holds the fit figures from either estimation path: RMS, RMSMin, RMSMax and ReprojectionError
 * come from the single-grid paths, while the image and world RMS, per-grid rotations,
 * translations, spacing and maximum errors come from the multigrid path.
 */
using BravaRex;
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
  using Vector2D = BravaRex.Vector2D;

  public class TransformEstimationErrors
  {
    public float RMS { get; set; }
    public float RMSMin { get; set; }
    public float RMSMax { get; set; }
    public float ReprojectionError { get; set; }
    public float ImageRMS { get; set; }
    public float WorldRMS { get; set; }
    public List<float> GridRotations { get; set; }
    public List<Vector2D> GridTranslations { get; set; }
    public float? ComputedGridSpacing { get; set; }
    public List<float> MaxReprojectionErrors { get; set; }
    public List<List<Segment2D>> Segments { get; set; } = new List<List<Segment2D>>();
  }
}
