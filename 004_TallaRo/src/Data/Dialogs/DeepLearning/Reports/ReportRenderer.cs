/*
 * Writes a complete HTML report for a training config. It creates a folder named after the output
 * file plus "_data" beside that file, copies jquery into it, and picks a renderer that matches the
 * config type. The renderer then supplies the summary, filter and header HTML, and training
 * parameters are added. Images for all elements are written in parallel, then one row per element
 * is rendered in order. Images fill the first half of progress and rows the second. Cancellation
 * returns false before any HTML file is written, and an image failure rethrows the recorded
 * exception.
 */
using WelreVio.TemplateManager;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
  class ReportRenderer
  {
    /// <summary>
    /// The checks are separate ifs, not else-if, so when config matches several types the last
    /// matching check decides. No match returns null.
    /// </summary>
    static BaseRenderer GetRenderer(TrainingConfig config, Templates templates, string dataDir) {
      BaseRenderer renderer = null;
      if (config is SupervisedTrainingConfig)
        renderer = new SupervisedRenderer(config, templates);
      if (config is Unsupervised2TrainingConfig)
        renderer = new UnsupervisedRenderer(config, templates);
      if (config is UnsupervisedTrainingConfig)
        renderer = new UnsupervisedRenderer(config, templates);

      if (config is InstanceSegmentationTrainingConfig)
        renderer = new InstanceSegmentationRenderer(config, templates);
      if(config is PointLocalizationTrainingConfig)
        renderer = new PointLocalizationRenderer(config, templates);
      if(config is RectangleLocalizationTrainingConfig)
        renderer = new RectangleLocalizationRenderer(config, templates);
      if (config is ClassificationTrainingConfig)
        renderer = new ClassificationRenderer(config, templates);

      if (renderer != null)
        renderer.SetDataDir(dataDir);
      return renderer;
    }

    internal static bool SaveReport(TrainingConfig config, string filePath, Action<float> progress, CancellationToken token, XmlDocument modelDetails, AdditionalParameters additionalParameters) {
      string fileName = Path.GetFileNameWithoutExtension(filePath);
      string dir = Path.GetDirectoryName(filePath);
      // E.g. "C:\out\report.html" gives the data folder "C:\out\report_data", which the HTML
      // refers to by folder name only.
      string dataDir = Path.Combine(dir, fileName + "_data");
      Directory.CreateDirectory(dataDir);

      Templates templates = Templates.LoadFromString(Resources.report_html);

      StringBuilder runsList = new StringBuilder();
      File.WriteAllText(Path.Combine(dataDir, "jquery.js"), Resources.jquery);

      var renderer = GetRenderer(config, templates, dataDir);

      string overallStats;

      renderer.GenerateOverallStatsToReport(out overallStats);

      string filters;
      renderer.GetFilters(out filters);

      string trainingParameters = RenderTrainingParameters(config, templates, modelDetails);

      string headers = renderer.DeployHeaders();

      int done = 0;
      bool finishedWithErrors = false;
      Exception error = null;

      // Elements are processed concurrently: done is incremented with Interlocked, and progress
      // may be invoked from worker threads, reaching 0.5 once every image is written.
      Parallel.ForEach(config.Elements, (i, state) => {
        try {
          renderer.DeployImages(i, dataDir);
        } catch (Exception ex) {
          finishedWithErrors = true;
          state.Break();
          error = ex;
        }
        // Cancellation is only checked after an element's images are written, so work already
        // started on an element finishes.
        if (token.IsCancellationRequested) {
          state.Break();
          return;
        }
        Interlocked.Increment(ref done);
        progress?.Invoke(done / (float)(2 * config.Elements.Count));
      });

      // Checked before errors, so a cancellation returns false even if a failure was also
      // recorded.
      if (token.IsCancellationRequested)
        return false;


      if (finishedWithErrors) 
        throw error;
      

      // Runs once, after every element's images exist and before any row is rendered.
      renderer.DeployAdditionalData(dataDir);
      
      for (int i = 0; i < config.Elements.Count; i++) {
        string html;
        TrainingElement element = config.Elements[i];
        renderer.DeployElementToReport(element, dataDir, out html);
        runsList.Append(html);
        // done equals the element count here, so with 4 elements this loop reports 4/8 up to 7/8.
        progress?.Invoke((i + done) / (2.0f * config.Elements.Count));
      }

      var @out = templates["Main"].Render(new {
          Project = Path.GetFileName(config.LocationDir),
          Editor = config.EditorName,
          Runs = runsList,
          Headers = headers,
          OverallStats = overallStats,
          DataDir = Path.GetFileName(dataDir),
          Filters = filters,
          Version = "5.1.11.93581",
          Date = DateTime.Now,
          Location = config.FullLocationDir,
          TrainingParameters = trainingParameters,
          ServiceVersion = additionalParameters.ServiceVersion
      });

      File.WriteAllText(filePath, @out);
      return true;
    }

    /// <summary>
    /// Renders the model parameter table grouped by category, striping alternate rows with the "ps"
    /// class. A null response is replaced by an empty ConfigXmlDocument for the parser, and current
    /// values are shown. With a response, stored values are shown instead. Empty values print "-".
    /// </summary>
    private static string RenderTrainingParameters(TrainingConfig config, Templates templates, XmlDocument response) {
      ModelDetailsData data = ServiceDetailsParser.Parse(response ?? new ConfigXmlDocument(), config);
      StringBuilder sb = new StringBuilder();
      foreach (var group in data.Items.GroupBy(g => g.Category)) {
        string categoryItem = templates["parameters_header"].Render(new { Category = group.Key });
        sb.AppendLine(categoryItem);

        int counter = 0;
        foreach (var item in group) {
          string style = "";
          if (counter % 2 == 0)
            style = " class=\"ps\"";
          // counter advances before the "Model path" check, so a skipped item still takes a stripe
          // position.
          counter++;

          if (item.Name.Equals("Model path", System.StringComparison.InvariantCultureIgnoreCase))
            continue;

          string value = item.CurrentValue;
          if (response != null)
            value = item.StoredValue;
          if (string.IsNullOrEmpty(value))
            value = "-";

          var row = templates["parameters"].Render(new { Name = item.Name, Value = value, Style = style });
          sb.AppendLine(row);
        }
      }
      return sb.ToString();
    }

    internal class AdditionalParameters {
      public string ServiceVersion { get; set; }
    }
  }
}
