/*
 * Builds report content for unsupervised models that sort images into Good, Weak and Bad. The
 * overall block shows training and test scores, image counts and a three-by-three table, followed
 * by per-element rows with the original image and its heatmaps, plus the column headers. The table
 * and counts come from the general statistics object, while both scores are recomputed from the
 * elements. DeployImages writes the original and heatmap JPEGs into dataDir, and
 * DeployElementToReport links to the same file names under the last segment of dataDir.
 */
using WelreVio.TemplateManager;
using TallaRo.Colors;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using BravaRexKit;
using System.IO;
using System.Linq;
using System.Text;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
    internal class UnsupervisedRenderer : BaseRenderer
    {
        private UnsupervisedTrainingConfig trainingConfig;

        public UnsupervisedRenderer(TrainingConfig config, Templates templates) : base(config, templates)
        {
            // The cast gives null for any other config type. The methods here read the base config
            // instead, so this field is not dereferenced in this class.
            trainingConfig = config as UnsupervisedTrainingConfig;
        }


        internal override void GenerateOverallStatsToReport(out string html)
        {
            // GetGeneralStatistics must return UnsupervisedGeneralStatistics, otherwise stats is
            // null and the first value read from it throws.
            var stats = config.GetGeneralStatistics() as UnsupervisedGeneralStatistics;

            var sb = new StringBuilder();

            {
                // The header row is a blank corner cell and the column labels Good, Weak and Bad.
                string tmp = "";
                {
                    tmp += Render("overall_da_full_row_data", new { n = "" });
                }
                tmp += Render("overall_da_full_row_data2", new { n = "Good" });
                tmp += Render("overall_da_full_row_data2", new { n = "Weak" });
                tmp += Render("overall_da_full_row_data2", new { n = "Bad"  });
                sb.Append(Render("overall_co_full_row", "row_data", tmp));
            }
            {
                // In each row, the Good column takes the Good…Value and the Bad column the
                // Bad…Value whose suffix is the row label. The Weak column is always 0.
                string tmp = "";
                tmp += Render("overall_da_full_row_data2", new { n = "Good" });
                tmp += RenderData(stats, stats.GoodGoodValue);
                tmp += RenderData(stats, 0);
                tmp += RenderData(stats, stats.BadGoodValue);
                sb.Append(Render("overall_co_full_row", "row_data", tmp));
            }
            {
                string tmp = Render("overall_da_full_row_data2", new { n = "Weak" });
                tmp += RenderData(stats, stats.GoodWeakValue);
                tmp += RenderData(stats, 0);
                tmp += RenderData(stats, stats.BadWeakValue);
                sb.Append(Render("overall_co_full_row", "row_data", tmp));
            }
            {
                string tmp = Render("overall_da_full_row_data2", new { n = "Bad" });
                tmp += RenderData(stats, stats.GoodBadValue);
                tmp += RenderData(stats, 0);
                tmp += RenderData(stats, stats.BadBadValue);
                sb.Append(Render("overall_co_full_row", "row_data", tmp));
            }

            TypeOfSet type = TypeOfSet.Training;
            // The training and test scores use separate filters. An element counts toward the set
            // it was trained in, or toward its current set if it was never trained.
            html = Render("overall_da_full", new
            {
                training = FToPercent(config.ComputeScore(e => type == (e.TrainedTypeOfSet ?? e.TypeOfSet))),
                test = FToPercent(config.ComputeScore(e =>
                TypeOfSet.Test == (e.TrainedTypeOfSet ?? e.TypeOfSet))),
                body = sb,
                all = stats.AllImages,
                bad = stats.LabeledAsBad,
                good = stats.LabeledAsGood
            });
        }
        /// <summary>
        /// Renders one numeric cell with no colour argument.
        /// </summary>
        private string RenderData(UnsupervisedGeneralStatistics stats, int data)
        {
            return Render("overall_da_full_row_data",
                new
                {
                    percentage = data,
                });
        }
        internal override void DeployElementToReport(TrainingElement element, string dataDir, out string html)
        {
            var sb = new StringBuilder();
            // The friendly name labels the row, while the image links below use UniqueName so they
            // match the files DeployImages writes.
            string friendlyBaseName = Path.GetFileNameWithoutExtension(element.FriendlyFileName);
            string folderName = Path.GetFileName(dataDir);

            // original
            string relativePath2 = Path.ChangeExtension(element.UniqueName, ".jpg");
            sb.Append(templates["base_mask"].Render("img_path", folderName + "/" + relativePath2));
            //heatmaps
            for (int i = 0; i < config.HeatmapsCount; ++i)
            {
                relativePath2 = Path.GetFileName(Path.ChangeExtension(config.HeatmapLocation(element, i), ".jpg"));
                // A missing heatmap still emits the empty_data template, so every row keeps the
                // same number of cells.
                if (!config.HasHeatmap(element, i))
                {
                    sb.Append(templates["empty_data"].Text);
                    continue;
                }
                sb.Append(templates["base_mask"].Render("img_path", folderName + "/" + relativePath2));
            }

            html = RenderRow("row_DA", element, sb, friendlyBaseName,true);
        }

        internal override void DeployImages(TrainingElement element, string dataDir)
        {

            SaveOriginalAsJpg(element, dataDir);

            // The heatmaps are drawn over this loaded copy of the original image.
            using (Image image = new Image())
            {
                AVL.LoadImage(element.FullPath, false, image);
                for (int i = 0; i < config.HeatmapsCount; ++i)
                {
                    // Only the file-name part of the heatmap location is kept, with .jpg, which is
                    // the name DeployElementToReport links to.
                    string relativePathHeat = Path.GetFileName(Path.ChangeExtension(config.HeatmapLocation(element, i), ".jpg"));
                    using (var heatmap = config.GetHeatmap(element, i))
                    {
                        // A null heatmap writes no file, which matches the placeholder in the
                        // element row.
                        if (heatmap == null) continue;

                        ImageHelpers.RenderHeatmapToFile_Simple(
                           Path.Combine(dataDir, relativePathHeat),
                           image,
                           heatmap,
                           null);

                    }
                }
            }

        }

        internal override string DeployHeaders()
        {
            StringBuilder sb = new StringBuilder();
            // The header cells are a blank first column, then Original and Heatmap.
            sb.Append(templates["table_header"].Render("data", ""));
            sb.Append(templates["table_header"].Render("data", "Original"));
            sb.Append(templates["table_header"].Render("data", "Heatmap"));
            return sb.ToString();
        }
    }
}
