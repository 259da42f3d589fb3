/*
 * Builds the HTML precision table shared by object detection style reports: a header row, a mean
 * row and one row per trained class, each assembled from cell templates wrapped in a row template.
 */
using WelreVio.TemplateManager;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System.Drawing;
using System.Linq;
using System.Text;
using TallaRo.Colors;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
  abstract class ObjectsDetectionRenderer : BaseRenderer
  {
    public ObjectsDetectionRenderer(TrainingConfig config, Templates templates) : base(config, templates) {
    }

    /// <summary>
    /// avg picks the overall or the per-element precision results. Values are fractions scaled to
    /// percent, so 0.875 prints "87.50". When results is null, every value cell prints "-" because
    /// the null passes through the multiply into FToS.
    /// </summary>
    public string RenderTable(ObjectDetectionElementStatistics stat, bool avg = true) {
      StringBuilder sb = new StringBuilder();

      var results = stat.OverallAveragePrecisionResults;
      if (!avg)
        results = stat.AveragePrecisionResults;

      var item = Render("overall_co_full_row_data", new { Name = "Name", Color = RGBColor.AsHTMLColor(Color.White) });
      item += Render("overall_co_full_row_data", new { Name = "%", Color = RGBColor.AsHTMLColor(Color.White) });
      sb.Append(Render("overall_co_full_row", "row_data", item));

      item = "";
      item += Render("overall_cl_bold", new { Name = "Average", Color = RGBColor.AsHTMLColor(Color.White) });
      item += Render("overall_co_full_row_data", 
          new
          {
              Name = FToS(
              results?.MeanAveragePrecision * 100
              , "-"),
              Color = RGBColor.AsHTMLColor(Color.White)
          }
      );
      sb.Append(Render("overall_co_full_row", "row_data", item));
      var list = results?.PerClassAveragePrecision;

      // Rows follow the order of config.TrainedClasses; each class is matched to its result by
      // name, and a class with no entry prints "-".
      foreach (var @class in config.TrainedClasses) {
        item = Render("overall_pl_full_row_data",
            new { Name = @class.Name, Color = RGBColor.AsHTMLColor(RGBColor.Blend(Color.White, @class.AsColor, 0.5f)) }
        );
        string name = FToS(
            list?.FirstOrDefault(avr => avr.Class == @class.Name)?.Value * 100
            , "-");
        item += Render("overall_co_full_row_data", new { Name = name, Color = RGBColor.AsHTMLColor(Color.White) });
        sb.Append(Render("overall_co_full_row", "row_data", item));
      }


      return sb.ToString();
    }
  }
}
