/*
 * Builds report content for point-localization models on top of the object-detection renderer. It
 * produces an overall score with a statistics table, and per-element rows that pair the original
 * image with a copy marked at each predicted point. DeployImages saves the original and draws
 * crosses on a rescaled copy, saving it as the UniqueName base name plus "_res.jpg".
 * DeployElementToReport links to exactly those names under the last segment of dataDir. It also
 * passes each element's statistics table to the row template as an extra argument.
 */
using WelreVio.TemplateManager;
using TallaRo.Colors;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using BravaRexKit;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
    internal class PointLocalizationRenderer : ObjectsDetectionRenderer
    {
        private PointLocalizationTrainingConfig trainingConfig;

        public PointLocalizationRenderer(TrainingConfig config, Templates templates) : base(config, templates)
        {
            // The cast gives null unless config is a PointLocalizationTrainingConfig, and
            // RenderObjects then throws when it reads PredictedObjects.
            trainingConfig = config as PointLocalizationTrainingConfig;
        }

        internal override void GenerateOverallStatsToReport(out string html)
        {

            string additionalHtml = "No elements added.";
            // With no elements the summary shows a fixed message. Otherwise the table is built
            // from the statistics of the first element only.
            if (config.Elements.Any())
            {
                ObjectDetectionElementStatistics stats = config.GetElementStatistics(config.Elements[0]) as ObjectDetectionElementStatistics;
                additionalHtml = RenderTable(stats, true);
            }
            TypeOfSet type = TypeOfSet.Training;
            // The score counts elements whose trained set is Training, or whose current set is
            // Training if they were never trained.
            html = Render("overall_pl_full", new
            {
                score = FToPercent(config.ComputeScore(e =>
                type == (e.TrainedTypeOfSet ?? e.TypeOfSet))),
                additional_html = additionalHtml
            });
        }

        private string RenderData(UnsupervisedGeneralStatistics stats, int data)
        {
            // Renders one numeric cell on a fixed light grey background.
            return Render("overall_co_full_row_data",
                new
                {
                    percentage = data,
                    color = RGBColor.AsHTMLColor(Color.FromArgb(231, 231, 231))
                });
        }
        private void RenderImageWithPoints(TrainingElement element, string path)
        {
            using (BravaRex.Image image = new BravaRex.Image())
            {
                AVL.LoadImage(element.FullPath, false, image);

                float sw, sh;
                // RescaleImage is given 1000 by 1000 limits and returns the factors sw and sh,
                // which map point coordinates onto the resized image.
                ImageHelpers.RescaleImage(1000, 1000, image, out sw, out sh);
                RenderObjects(element, path, image, sw, sh);

            }
        }
        /// <summary>
        /// Draws every predicted point of the element onto a bitmap of source and saves it to path.
        /// Subclasses may override this to draw predictions differently.
        /// </summary>
        protected virtual void RenderObjects(TrainingElement element, string path, BravaRex.Image source, float sw, float sh)
        {
            using (Bitmap bm = source.CreateBitmap())
            using (Graphics gr = Graphics.FromImage(bm))
            {
                // Only prediction entries belonging to this element are drawn, and within them
                // only LocationObject items.
                foreach (TrainingElementObjects po in trainingConfig.PredictedObjects.Where((po) => po.Element == element))
                {
                    foreach (var obj in po.Objects.OfType<LocationObject>())
                    {
                        // For example, a point at (200, 50) with sw and sh both 0.5 lands at (100,
                        // 25).
                        PointF fpt = new PointF(sw * obj.Point.X, sh * obj.Point.Y);

                        using (Pen p = new Pen(obj.Class.AsColor, 3))
                        {
                            // Each point becomes a 16-pixel cross, 3 pixels thick, in its class
                            // colour.
                            gr.DrawLine(p, fpt.X - 8, fpt.Y, fpt.X + 8, fpt.Y);
                            gr.DrawLine(p, fpt.X, fpt.Y - 8, fpt.X, fpt.Y + 8);
                        }
                    }

                }

                bm.Save(path);
            }

        }
        internal override void DeployElementToReport(TrainingElement element, string dataDir, out string html)
        {
            var sb = new StringBuilder();
            // The base name comes from UniqueName so the "_res.jpg" link matches DeployImages,
            // while the row label uses the friendly name.
            string origBaseName = Path.GetFileNameWithoutExtension(element.UniqueName);
            // img
            string friendlyBaseName = Path.GetFileNameWithoutExtension(element.FriendlyFileName);
            string folderName = Path.GetFileName(dataDir);

            // originals
            string relativePath = Path.ChangeExtension(element.UniqueName, ".jpg");
            sb.AppendLine(templates["base_mask"].Render("img_path", folderName + "/" + relativePath));

            // results
            relativePath = origBaseName + "_res.jpg";
            sb.AppendLine(templates["base_mask"].Render("img_path", folderName + "/" + relativePath));

            var stats = config.GetElementStatistics(element) as ObjectDetectionElementStatistics;

            // The per-element statistics table is wrapped in the pl_mask template and handed to
            // the row template as element_table.
            var arguments = new VariableArguments
            {
                ["element_table"] = templates["pl_mask"].Render
                    ("data", RenderTable(stats, false)),
            };

            html = RenderRow("row_PL", element, sb, friendlyBaseName, true,arguments);
        }

        internal override void DeployImages(TrainingElement element, string dataDir)
        {

            string origBaseName = Path.GetFileNameWithoutExtension(element.UniqueName);
            SaveOriginalAsJpg(element, dataDir);
            string fileName = origBaseName + "_res.jpg";
            // The result image goes into dataDir under the same name that DeployElementToReport
            // links to.
            RenderImageWithPoints(element, Path.Combine(dataDir,fileName));

        }
        internal override string DeployHeaders()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(templates["table_header"].Render("data", ""));
            sb.Append(templates["table_header"].Render("data", "Original"));
            sb.Append(templates["table_header"].Render("data", "Result"));
            return sb.ToString();
        }
    }
}
