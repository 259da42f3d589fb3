/*
 * Builds instance segmentation report rows that show each element's original image next to a copy
 * with its predicted masks drawn over it, plus a per-element precision table. DeployImages writes
 * both JPEGs into the data directory, and DeployElementToReport later links them by the same
 * derived names, relative to the HTML file. The overall section reuses the object detection
 * precision table from ObjectsDetectionRenderer.
 */
using WelreVio.TemplateManager;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using BravaRexKit;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using TallaRo.Colors;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
  class InstanceSegmentationRenderer : ObjectsDetectionRenderer
  {
    /// <summary>
    /// Holds config cast with as, so it is null when config is another type; RenderInstancesToFile
    /// reads PredictedObjects through it.
    /// </summary>
    private InstanceSegmentationTrainingConfig trainingConfig;

    public InstanceSegmentationRenderer(TrainingConfig config, Templates templates) : base(config, templates) {
      this.trainingConfig = config as InstanceSegmentationTrainingConfig;
    }

    internal override void GenerateOverallStatsToReport(out string html) {
      // Stays as the table text when the config has no elements, because statistics are only
      // requested for an existing element.
      string tableData = "No elements added.";
      if (config.Elements.Any()) {
        // The current selection is cleared before statistics are read, both here and for each
        // element row.
        config.Controller.SelectObject(null, false);
        // The overall table uses the averaged results (RenderTable's default avg) from the
        // statistics returned for the first element.
        var stat = config.GetElementStatistics(config.Elements[0]) as ObjectDetectionElementStatistics;
        tableData = RenderTable(stat);
      }

      html = Render("overall_pl_full", new {
          Training = FToPercent(config.ComputeScore(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Training)),
          Table = tableData
      });
    }
    /// <summary>
    /// Loads the full original image, renders each predicted ObjectMask as a region at the
    /// element's recorded image size and draws it in its class color, then saves to path. Only
    /// predictions whose Element is this element are drawn.
    /// </summary>
    private void RenderInstancesToFile(TrainingElement element, string path) {
      using (BravaRex.Image image = new BravaRex.Image()) {
        AVL.LoadImage(element.FullPath, false, image);

        foreach (var predictedObject in trainingConfig.PredictedObjects.Where(po => po.Element == element)) {
          foreach (ObjectMask objectMask in predictedObject.Objects.OfType<ObjectMask>()) {

            using (var region = new BravaRex.Region()) {
              objectMask.Mask.Render(element.ImageSize.Width, element.ImageSize.Height, region);
              AVL.DrawRegion(image, region, objectMask.Class.Color, 0.6f);
            }
          }
        }
        image.Save(path);
      }
    }
    override internal void DeployElementToReport(TrainingElement element, string dataDir, out string html) {
      string friendlyName = Path.GetFileNameWithoutExtension(element.FriendlyFileName);

      // Keeps only the last folder name of dataDir, e.g. "C:\r\run_data" gives "run_data", so
      // image links stay relative to the HTML file written beside that folder.
      string relativePath = Path.GetFileName(dataDir);
      string jpgName = Path.ChangeExtension(element.UniqueName, ".jpg");
      // Must match the name DeployImages writes: UniqueName "cat01.png" yields "cat01.jpg" and
      // "cat01_res.jpg".
      string computedMASKJpgName = Path.GetFileNameWithoutExtension(element.UniqueName) + "_res.jpg";

      var pic1 = templates["base_mask"].Render("img_path", relativePath +"/" + jpgName);
      var pic2 = templates["base_mask"].Render("img_path", relativePath + "/" + computedMASKJpgName);

      config.Controller.SelectObject(null, false);
      var stat = config.GetElementStatistics(element) as ObjectDetectionElementStatistics;

      // rawScore true prints the score unscaled; the extra table uses this element's own precision
      // results (avg: false).
      html = RenderRow("row_PL", element, pic1 + pic2, friendlyName, true,
          new VariableArguments { { "element_table", templates["pl_mask"].Render("data", RenderTable(stat, avg: false)) } });
    }
    internal override void DeployImages(TrainingElement element, string dataDir) {
      // at this point copy all source images to data dirs
      // images have to be in jpeg format
      string computedMASKJpgName = Path.GetFileNameWithoutExtension(element.UniqueName) + "_res.jpg";

      SaveOriginalAsJpg(element, dataDir);
      RenderInstancesToFile(element, Path.Combine(dataDir, computedMASKJpgName));
    }

    /// <summary>
    /// Column headers in order: an empty one, Original, Result.
    /// </summary>
    internal override string DeployHeaders() {
      StringBuilder sb = new StringBuilder();
      sb.Append(templates["table_header"].Render("data", ""));
      sb.Append(templates["table_header"].Render("data", "Original"));
      sb.Append(templates["table_header"].Render("data", "Result"));
      return sb.ToString();
    }
  }
}
