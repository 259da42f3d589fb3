/*
 * Renders the supervised training report. Each element gets a row with its original, a mask and
 * every available heatmap, and the table headers list the trained classes. Overall precision,
 * recall and F1 are shown for the training and test sets, and a ROC chart is saved as roc.png.
 * DeployImages writes the heatmap JPEGs that DeployElementToReport links to, and
 * GenerateOverallStatsToReport links to the chart that DeployAdditionalData writes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports
{
    internal class SupervisedRenderer : BaseRenderer
    {
        private readonly SupervisedTrainingConfig trainingConfig;

        public SupervisedRenderer(TrainingConfig config, WelreVio.TemplateManager.Templates templates)
            : base(config, templates)
        {
            // Holds null when the config is not a SupervisedTrainingConfig.
            this.trainingConfig = config as SupervisedTrainingConfig;
        }
        internal override void DeployElementToReport(TrainingElement element, string dataDir, out string html)
        {
            var additionalImages = new StringBuilder();
            var name = Path.GetFileNameWithoutExtension(element.FriendlyFileName);

            // Links are relative to the report, with the last segment of dataDir as the folder: a
            // dataDir ending in "data" and a UniqueName of "img01.png" give "data/img01.jpg".
            var predictFileName = Path.GetFileName(dataDir);
            var maskFileName = Path.ChangeExtension(element.UniqueName, ".jpg");
            additionalImages.Append(templates["base_mask"].Render("img_path", predictFileName + "/" + maskFileName));

            for (int heatmapIndex = 0; heatmapIndex < config.HeatmapsCount; heatmapIndex++)
            {
                // The name is built the same way as in DeployImages, so the link matches the file
                // written there; heatmaps that do not exist are skipped.
                maskFileName = Path.GetFileName(Path.ChangeExtension(config.HeatmapLocation(element, heatmapIndex), ".jpg"));

                if (!config.HasHeatmap(element, heatmapIndex))
                    continue;

                additionalImages.Append(templates["base_mask"].Render("img_path", predictFileName + "/" + maskFileName));
            }

            var stats = config.GetElementStatistics(element) as SupervisedElementStatistics;

            // Scaled to percent before formatting; for example, a precision of 0.875 becomes 87.5.
            double? precision = stats.ConfusionTable.Precision * 100;
            double? recall = stats.ConfusionTable.Recall * 100;

            var args = new WelreVio.TemplateManager.VariableArguments()
                       {
                           { "precision", FToPercent(precision) },
                           { "recall", FToPercent(recall) }
                       };

            html = RenderRow("row_DF", element, additionalImages, name, args: args);
        }

        internal override void DeployImages(TrainingElement element, string dataDir)
        {
            SaveOriginalAsJpg(element, dataDir);

            // The source image is loaded once and reused with every heatmap of this element.
            using (var original = new BravaRex.Image())
            {
                BravaRexKit.AVL.LoadImage(element.FullPath, false, original);
                for (int heatmapIndex = 0; heatmapIndex < config.HeatmapsCount; heatmapIndex++)
                {
                    if (!config.HasHeatmap(element, heatmapIndex))
                        continue;

                    var heatmapLocation = Path.GetFileName(Path.ChangeExtension(config.HeatmapLocation(element, heatmapIndex), ".jpg"));
                    using (var newHeatmap = config.GetHeatmap(element, heatmapIndex))
                    {
                        if (newHeatmap == null)
                            continue;

                        // The element's contours are passed along with the original and the
                        // heatmap.
                        var stats = config.GetElementStatistics(element) as SupervisedElementStatistics;

                        ImageHelpers.RenderHeatmapToFile_Simple(Path.Combine(dataDir, heatmapLocation), original, newHeatmap, stats.Contours);
                    }
                }
            }
        }

        internal override string DeployHeaders()
        {
            var result = new StringBuilder();

            // Header cells run as a blank first cell, then Original, then one cell per trained
            // class; a null class name shows as blank.
            result.Append(templates["table_header"].Render("data", ""));
            result.Append(templates["table_header"].Render("data", "Original"));

            foreach (var trainedClass in trainingConfig.TrainedClasses)
                result.Append(templates["table_header"].Render("data", trainedClass.Name ?? ""));

            return result.ToString();
        }

        internal override void GenerateOverallStatsToReport(out string html)
        {
            // An element is counted by the set it was trained in when TrainedTypeOfSet is set, and
            // otherwise by its current TypeOfSet.
            var table = trainingConfig.ComputeConfusionTableForElements(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Training);
            var testTable = trainingConfig.ComputeConfusionTableForElements(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Test);

            // roc_path points at the roc.png that DeployAdditionalData writes, using the last
            // segment of DataDir as the folder.
            html = templates["overall_df"].Render(new
            {
                trainingF1 = FToPercent(table.F1Score * 100),
                testF1 = FToPercent(testTable.F1Score * 100),
                trainingPrecision = FToPercent(table.Precision * 100),
                testPrecision = FToPercent(testTable.Precision * 100),
                trainingRecall = FToPercent(table.Recall * 100),
                testRecall = FToPercent(testTable.Recall * 100),
                roc_path = Path.GetFileName(DataDir) + "/roc.png"
            });
        }

        public override void DeployAdditionalData(string dataDir)
        {
            var generalStatistics = (SupervisedGeneralStatistics)trainingConfig.GetGeneralStatistics();

            var series = new List<RocSeries>();

            // Two series are charted from the general statistics: all images in dark green and
            // test images in dark blue.
            var rString = new RocSeries()
            {
                Color = Color.DarkGreen,
                Name = "All Images",
                Points = generalStatistics.AllROCPoints
            };

            var testString = new RocSeries()
            {
                Color = Color.DarkBlue,
                Name = "Test Images",
                Points = generalStatistics.TestROCPoints
            };

            series.Add(rString);
            series.Add(testString);

            var font = SystemFonts.DefaultFont;

            // A 320 by 320 pixel white canvas holds the chart, the axis labels and the legend.
            using (var bmp = new Bitmap(320, 320))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;

                    var format = StringFormat.GenericDefault;
                    format.Alignment = StringAlignment.Center;

                    var labelSize = g.MeasureString("TPR", font);
                    var brush = SystemBrushes.ControlText;

                    // With the -90 degree rotation, a point (x, y) lands at (y, -x), so a
                    // rectangle from x = -320 to 0 spans the full height, and the TPR label reads
                    // bottom to top along the left edge.
                    g.RotateTransform(-90);

                    var rectangle = new RectangleF(-bmp.Height, 2, bmp.Height, (int)labelSize.Height + 2);

                    g.DrawString("TPR", font, brush, rectangle, format);
                    g.ResetTransform();

                    // Back in unrotated coordinates, the Precision label is centered across the
                    // bottom 20 pixel strip.
                    rectangle = new Rectangle(0, bmp.Height - 20, bmp.Width, 20);

                    g.DrawString("Precision", font, brush, rectangle, format);

                    // Everything drawn after this is shifted 20 pixels right, so the chart and
                    // legend clear the rotated TPR label.
                    g.TranslateTransform(20, 0);

                    var parameters = new RocRendererParameters(256, 256, series, font);

                    RocRenderer.Paint(g, parameters);

                    var legendSize = series.Count;

                    for (int i = 0; i < series.Count; i++)
                    {
                        var serie = series[i];

                        var legendStartX = 55;
                        // Entries stack upward and end above y = 256: with two series, the rows
                        // start at y = 220 and y = 238, 18 pixels apart, at x = 55 before the 20
                        // pixel shift.
                        var legendStartY = 256 + (i - legendSize) * 18;

                        using (var b = new SolidBrush(serie.Color))
                        {
                            g.FillRectangle(b, new Rectangle(legendStartX, legendStartY, 10, 10));
                        }

                        // Each swatch is filled with its series color, outlined in black, and
                        // labelled 15 pixels to its right.
                        g.DrawRectangle(Pens.Black, new Rectangle(legendStartX, legendStartY, 10, 10));

                        g.DrawString(serie.Name, font, Brushes.Black, legendStartX + 15, legendStartY);
                    }
                }

                // Saved as roc.png in dataDir, the file name that the overall stats HTML refers
                // to.
                bmp.Save(Path.Combine(dataDir, "roc.png"), ImageFormat.Png);
            }
        }
    }
}
