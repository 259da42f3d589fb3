/*
 * Builds the HTML parts of a training report for a classification model. These are a
 * class-by-class probability table, one row per element showing its original image and relevance
 * heatmaps, and the matching column headers. Every cell and row is a named template rendered
 * through the base renderer and joined into strings. DeployImages writes JPEG files into dataDir,
 * while DeployElementToReport only emits links to them under the last segment of dataDir, so both
 * must build the same file names.
 */
using WelreVio.TemplateManager;
using TallaRo.Colors;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using BravaRexKit;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
    internal class ClassificationRenderer : BaseRenderer
    {
        private ClassificationTrainingConfig trainingConfig;

        public ClassificationRenderer(TrainingConfig config, Templates templates) : base(config, templates)
        {
            // The cast yields null when config is not a ClassificationTrainingConfig, and every
            // method reading this field then throws, so build this renderer only for
            // classification configs.
            trainingConfig = config as ClassificationTrainingConfig;
        }


        internal override void GenerateOverallStatsToReport(out string html)
        {
            var sb = new StringBuilder();
            List<List<float>> probability;
            List<List<float>> probabilityNormalized;
            float? score = null;
            float? crossEntropy = null;
            TypeOfSet trainingSet= TypeOfSet.Training;
            // Only elements whose trained set is Training feed the probabilities; an element that
            // was never trained counts by its current set instead.
            trainingConfig.ComputeProbabilities(
                trainingConfig.Elements.Where(e => trainingSet == (e.TrainedTypeOfSet ?? e.TypeOfSet)),
                out probability, out probabilityNormalized, out score, out crossEntropy);

            // row0
            {
                // The header row is a blank corner cell followed by one name cell per trained
                // class, which gives the columns of the table.
                string tmp = "";
                {
                    tmp += Render("overall_co_class_name", new { name = "" });
                }
                foreach (var cls in config.TrainedClasses)
                {
                    tmp += Render("overall_co_class_name", new { name = cls.Name });
                }
                sb.Append(Render("overall_co_full_row", "row_data", tmp));
            }

            // rows
            for (int i = 0; i < probability.Count; ++i)
            {
                string tmp = "";
                {
                    // Row i is labelled with the class at index i, so probability must not have
                    // more rows than TrainedClasses.
                    tmp += Render("overall_co_class_name", new { name = config.TrainedClasses[i].Name,
                        color = RGBColor.AsHTMLColor(Color.White) });
                }
                for (int j = 0; j < probability[i].Count; ++j)
                {
                    // Cells where the row class equals the column class are tinted green, all
                    // others red.
                    var clr = (i == j) ? 
                        Color.FromArgb(0, 160, 0) :
                        Color.FromArgb(255, 0, 0);

                    // The int cast truncates, so 87.9 shows as 87. The background blends light
                    // grey with the tint by 1 minus the normalized value, so a normalized 0.75
                    // gives a factor of 0.25.
                    tmp += Render("overall_co_full_row_data", 
                        new
                    {
                        percentage = (int) probability[i][j],
                        color = RGBColor.AsHTMLColor(RGBColor.Blend(Color.FromArgb(231, 231, 231), clr, 1-probabilityNormalized[i][j]))
                    });
                }
                sb.Append(Render("overall_co_full_row", "row_data", tmp));
            }

            // Cross entropy is printed with one decimal in invariant culture, so 0.4567 becomes
            // "0.5", and a dash is printed when it was not computed.
            html = Render("overall_co_full", new
            {
                score = FToPercent(score * 100),
                crossEntropy = crossEntropy?.ToString("F1", CultureInfo.InvariantCulture.NumberFormat) ?? "-",
                body = sb
            });
        }
        internal override void DeployElementToReport(TrainingElement element, string dataDir, out string html)
        {
            var sb = new StringBuilder();
            // The row label uses the friendly file name, but image links use UniqueName so they
            // match the files DeployImages writes.
            string origBaseName = Path.GetFileNameWithoutExtension(element.FriendlyFileName);

            // img
            string folderName = Path.GetFileName(dataDir);
            //originals
            string relativePath2 = Path.ChangeExtension(element.UniqueName, ".jpg");
            sb.Append(templates["base_mask"].Render("img_path", folderName + "/" + relativePath2));
            //heatmaps
            for (int i = 0; i < trainingConfig.HeatmapsCount; ++i)
            {
                string relativePath3 = Path.GetFileName(Path.ChangeExtension(config.HeatmapLocation(element, i), ".jpg"));
                // A heatmap slot without data still emits the empty_data template, so every row
                // keeps the same number of cells.
                if (!trainingConfig.HasHeatmap(element, i))
                {
                    sb.Append(templates["empty_data"].Text);
                    continue;
                }
                sb.Append(templates["base_mask"].Render("img_path", folderName + "/" + relativePath3));
            }


            html = RenderRow("row_DA", element, sb, origBaseName, false);
        }

        internal override void DeployImages(TrainingElement element, string dataDir)
        {
            SaveOriginalAsJpg(element, dataDir);

            // The heatmaps are drawn over a freshly loaded copy of the original image.
            using (var i = new BravaRex.Image())
            {
                AVL.LoadImage(element.FullPath, false, i);
                for (int j = 0; j < trainingConfig.HeatmapsCount; ++j)
                {
                    // Only the file-name part of the heatmap location is kept, with a .jpg
                    // extension, which is the same name DeployElementToReport links to.
                    string relativePath3 = Path.GetFileName(Path.ChangeExtension(config.HeatmapLocation(element, j), ".jpg"));
                    using (var heatmap = trainingConfig.GetHeatmap(element, j))
                    {
                        // A missing heatmap writes no file, which matches the placeholder in the
                        // element row.
                        if (heatmap == null) continue;

                        ImageHelpers.RenderHeatmapToFile_Simple(
                             Path.Combine(dataDir, relativePath3),
                             i,
                             heatmap,
                             null);
                    }
                }
            }
        }

        internal override string DeployHeaders()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(templates["table_header"].Render("data", ""));
            sb.Append(templates["table_header"].Render("data", "Original"));
            sb.Append(templates["table_header"].Render("data", "Relevance"));
            return sb.ToString();
        }
    }
}
