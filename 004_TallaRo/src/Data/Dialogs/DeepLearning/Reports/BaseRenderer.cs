/*
 * Turns training elements and their statistics into HTML fragments through named templates, and
 * defines the steps each report type must supply. ReportRenderer drives it in this order: overall
 * stats, filter options and headers first, then DeployImages per element (run in parallel), then
 * DeployAdditionalData once, then DeployElementToReport per element to build the rows. Images are
 * written into the data directory under names derived from each element's UniqueName, and the row
 * HTML links to them by those same names, so both sides must derive names the same way. Every
 * number formatter here uses invariant culture with two decimals.
 */
using WelreVio.TemplateManager;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using BravaRexKit;
using System.Drawing;
using System.Globalization;
using System.IO;
using TallaRo.Colors;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
  abstract class BaseRenderer
  {
    protected TrainingConfig config;
    protected Templates templates;

    /// <summary>
    /// Width and height bounds passed to CopyAndRescale when an original image is copied into the
    /// data directory.
    /// </summary>
    internal const int MaxWidth = 1000;
    internal const int MaxHeight = 1000;

    /// <summary>
    /// Assigned through SetDataDir, which GetRenderer calls right after construction; it stays null
    /// until then.
    /// </summary>
    protected string DataDir { get; private set; }

    /// <summary>
    /// Always two decimals with a period separator whatever the machine's culture, e.g. 3.14159
    /// gives "3.14".
    /// </summary>
    protected string FToS(float value) {
      return value.ToString("F2", CultureInfo.InvariantCulture.NumberFormat);
    }
    /// <summary>
    /// A null value prints as the supplied def instead of a number.
    /// </summary>
    protected string FToS(float? value, string def) {
      if (!value.HasValue)
        return def;
      return value.Value.ToString("F2", CultureInfo.InvariantCulture.NumberFormat);
    }
    protected string FToS(double value) {
      return value.ToString("F2", CultureInfo.InvariantCulture.NumberFormat);
    }
    protected string FToS(double? value, string def = null) {
      if (!value.HasValue)
        return def;
      return value.Value.ToString("F2", CultureInfo.InvariantCulture.NumberFormat);
    }
    /// <summary>
    /// Appends "%" without scaling, so the value must already be a percentage: 87.5 gives "87.50%",
    /// and null gives "-".
    /// </summary>
    protected string FToPercent(float? value) {
      if (!value.HasValue)
        return "-";
      return (value.Value.ToString("F2", CultureInfo.InvariantCulture.NumberFormat) + "%");
    }
    protected string FToPercent(double? value) {
      if (!value.HasValue)
        return "-";
      return (value.Value.ToString("F2", CultureInfo.InvariantCulture.NumberFormat) + "%");
    }
    /// <summary>
    /// For a percentage score the fraction is scaled first: 0.8765 becomes 87.65 and prints as
    /// "87.65%". A null value stays null through the multiply and prints "-".
    /// </summary>
    protected string FormatScore(float? value, bool usePercentageScore) {
      string ret;
      if (usePercentageScore)
        value *= 100;
      if (!value.HasValue)
        ret = "-";
      else {
        // Here value is float?, so this binds to the double? overload, the only one callable with
        // a single nullable argument.
        ret = FToS(value);
        if (usePercentageScore)
          ret += "%";
      }
      return ret;
    }

    public BaseRenderer(TrainingConfig config, Templates templates) {
      this.config = config;
      this.templates = templates;
    }

    /// <summary>
    /// Builds one report row from the template called name, filling in the actual and predicted
    /// class labels, the score, the filter stubs and the training or test marker; masks and args go
    /// to the template unchanged.
    /// </summary>
    protected virtual string RenderRow(
        string name, 
        TrainingElement element, 
        object masks, 
        string friendlyName,
        bool rawScore = true,
        VariableArguments args = null) {

        string score = FormatScore(element.Score, !rawScore);
        // Class colors are blended with white by the same factor 0.6 used below; a missing class
        // falls back to TrainingClass.None for both name and color.
        string defaultColor = RGBColor.AsHTMLColor(
            RGBColor.Blend(TrainingClass.None.AsColor, Color.White, 0.6f));


        // TrainedTypeOfSet, when set, overrides TypeOfSet; only Test selects the test_image
        // marker, and every other set renders training_image.
        return templates[name].Render(new {
        FriendlyName = friendlyName,
        Actual = templates["colored_name"].Render(new {
            Text = element.ActualClass?.Name ?? TrainingClass.None.Name,
            Color = (element.ActualClass == null ? null : RGBColor.AsHTMLColor(RGBColor.Blend(element.ActualClass.AsColor, Color.White, 0.6f))) ?? defaultColor
        }),
        Predicted = templates["colored_name"].Render(new {
            Text = element.Predicted?.Name ?? TrainingClass.None.Name,
            Color = (element.Predicted == null ? null : RGBColor.AsHTMLColor(RGBColor.Blend(element.Predicted.AsColor, Color.White, 0.6f))) ?? defaultColor
        }),
        Score = score,
        Masks = masks,
        Filters = config.GetFilterStubs(element),
        Set = (element.TrainedTypeOfSet ?? element.TypeOfSet) == TypeOfSet.Test ? templates["test_image"].Render() : templates["training_image"].Render(),
        IsConfident = element.IsConfident,
        Args = args
        }); // returns html
    }
    /// <summary>
    /// The training score is shown as a percentage, the test score as a plain two-decimal number,
    /// or "-" when ComputeScore returns null.
    /// </summary>
    internal virtual void GenerateOverallStatsToReport(out string html) {
      html = templates["overall_co"].Render(new {
          Training = FToPercent(config.ComputeScore(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Training)),
          Test = FToS(config.ComputeScore(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Test), "-")
      });
    }
    /// <summary>
    /// Builds the filter dropdown: a fixed "showall" entry first, then one option per configured
    /// filter whose value is its stub, matching the stubs RenderRow attaches to each row through
    /// GetFilterStubs.
    /// </summary>
    internal void GetFilters(out string html) {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      sb.AppendLine(templates["option"].Render(new { Value = "showall", Text = "All Images" }));
      foreach (ElementFilter f in config.Filters)
        sb.AppendLine(templates["option"].Render(new { Value = f.Stub, Text = f.Name }));
      html = sb.ToString();
    }

    protected string Render(string name, object o) {
      return templates.Render(name, o);
    }
    protected string Render(string name, string parameter, object o) {
      return templates.Render(name, parameter, o);
    }
    internal abstract void DeployImages(TrainingElement i, string dataDir);
    /// <summary>
    /// Writes the original image as UniqueName with a .jpg extension in dataDir, bounded by
    /// MaxWidth and MaxHeight; e.g. "cat01.png" becomes "cat01.jpg". Subclasses build their img
    /// paths from the same derived name.
    /// </summary>
    protected static void SaveOriginalAsJpg(TrainingElement element, string dataDir) {
      // at this point copy all source images to data dirs
      // images have to be in jpeg format
      string dataFileName = element.UniqueName;
      dataFileName = Path.ChangeExtension(dataFileName, ".jpg");
      string dataTargetPath = Path.Combine(dataDir, dataFileName);
      ImageHelpers.CopyAndRescale(element.FullPath, dataTargetPath, MaxWidth, MaxHeight);
    }
    internal abstract void DeployElementToReport(TrainingElement element, string dataDir, out string html);

    internal abstract string DeployHeaders();

    /// <summary>
    /// Optional hook run once after every image is deployed and before rows are rendered; the base
    /// version does nothing.
    /// </summary>
    public virtual void DeployAdditionalData(string dataDir) {
    }

    public void SetDataDir(string dataDir) {
      this.DataDir = dataDir;
    }
  }
}
