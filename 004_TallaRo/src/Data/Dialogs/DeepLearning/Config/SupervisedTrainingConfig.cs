/*
 * Supervised feature-detection training configuration: it turns marked regions into per-class mask
 * images and an XML training request, and turns the heatmaps returned after solving into
 * histograms, confusion tables, ROC points and an F1-based score. After each element is solved,
 * ComputeScores stores five pairs of positive/negative histograms in the element's statistics.
 * UpdateScores and UpdateGlobalStatistics then read the pair selected by Tolerance and cut it at
 * Threshold. UpdateAfterTraining runs that chain and also picks a new Threshold from the ROC
 * points. Every statistics method casts Statistics to SupervisedGlobalConfigStatistics, so the
 * object set in the constructor must stay of that type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using TallaRo.Data.Dialogs.DeepLearning.Config.Supervised;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using BravaRex;
using BravaRexKit;
using Common;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	[System.Xml.Serialization.XmlRoot("Configuration")]
	public class SupervisedTrainingConfig : TrainingConfig
	{
		/// <summary>
		/// Depth is written to the training request for both network types; it is hidden from
		/// parameter lists for DetectFeatures2.
		/// </summary>
		public int NetworkDepth { get; set; } = 3;

		/// <summary>
		/// Patch size before downsampling; ComputePatchSize scales it, and it is sent only for the
		/// DetectFeatures network.
		/// </summary>
		public int PatchSize { get; set; } = 96;

		/// <summary>
		/// Heatmap cutoff used for every confusion table, heatmap colouring and the DefaultData
		/// block; UpdateAfterTraining replaces it with the best threshold found, and a reset sets
		/// it back to 128.
		/// </summary>
		public int Threshold { get; set; } = 128;

		/// <summary>
		/// Threshold with the highest F1 over all elements, taken from AllROCPoints; null when no
		/// ROC point exists or after a reset.
		/// </summary>
		public int? BestThresholdAll { get; set; } = 128;

		/// <summary>
		/// Threshold with the highest F1 over test elements only; UpdateAfterTraining prefers it
		/// over BestThresholdAll when it is not null.
		/// </summary>
		public int? BestThresholdTest { get; set; } = 128;

		public SupervisedTrainingNetworkType NetworkType { get; set; }

		/// <summary>
		/// Index into the five corrected histogram pairs built by ComputeScores, so only 0 to 4 can
		/// be read; changing it through UpdateAlgorithmSettings recomputes scores.
		/// </summary>
		public int Tolerance { get; set; } = 0;

		public SupervisedTrainingConfig()
		{
			// Training continues until the validation score reaches 0.999, unless another stopping
			// condition ends it first.
			StoppingConditions.TargetValidationScore = 0.999f;
			// The supervised statistics type is required: UpdateGlobalStatistics, UpdateRocPoints,
			// ComputeAuc and the export methods cast Statistics to it.
			Statistics = new SupervisedGlobalConfigStatistics();
		}

		/// <summary>
		/// Threshold clamped into 0..255, e.g. 300 gives 255 and -4 gives 0.
		/// </summary>
		protected override int HeatmapMinThreshold
		{
			get { return Math.Min(255, Math.Max(0, Threshold)); }
		}

		/// <summary>
		/// Only the upper bound is clamped here, so 300 gives 255 while a negative Threshold passes
		/// through unchanged.
		/// </summary>
		protected override int? HeatmapMaxThreshold
		{
			get { return Math.Min(255, Threshold); }
		}

		public override bool CanAddNewClass
		{
			// New classes can be added only for DetectFeatures1; DetectFeatures2 is limited to a
			// single class by the precondition checks.
			get { return NetworkType == SupervisedTrainingNetworkType.DetectFeatures1; }
		}

		public override string EditorName
		{
			get { return Translator.Tr("Feature Detection"); }
		}

		public override bool UsesAdvancedAutoMarkOptions
		{
			get { return true; }
		}

		public override bool DifferentImageSizesAllowed
		{
			get { return true; }
		}

		public override ScoreType ScoreType
		{
			get
			{
				// The enum's zero value is scored by accuracy; every other network type is scored
				// by log error.
				if (NetworkType == 0)
					return ScoreType.Accuracy;
				else
					return ScoreType.LogError;
			}
		}

		public override string AutomaticTrainingScore
		{
			get { return Translator.Tr("F1 score") + " [%]"; }
		}

		public override string AutomaticTrainingScoreDescription
		{
			get { return Translator.Tr("F1 score is a harmonic mean of Recall and Precision."); }
		}

		public override PropertyFacade GetPropertiesFacade()
		{
			return new SupervisedTrainingConfigFacade(this);
		}

		/// <summary>
		/// Builds the request in a fixed layout: empty Preprocessing, PostProcessing and
		/// Augmentations nodes are appended first and filled later, then network settings, classes,
		/// samples and default heatmap values follow.
		/// </summary>
		protected override XmlDocument SerializeTrainingRequest()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement conf = doc.CreateElement("Configuration");
			XmlElement augmentations = doc.CreateElement("Augmentations");
			XmlElement prepocessing = doc.CreateElement("Preprocessing");
			XmlElement postProcessing = doc.CreateElement("PostProcessing");
			doc.AppendChild(conf);
			conf.AppendChild(prepocessing);
			conf.AppendChild(postProcessing);
			conf.AppendChild(augmentations);

			// DetectFeatures2 gets no PatchSize node; IsParameterApplicable hides that property
			// for the same network.
			if (NetworkType == SupervisedTrainingNetworkType.DetectFeatures2)
			{
				conf.AddNode("NetworkType", "DetectFeatures2");
				conf.AddNode("NetworkDepth", NetworkDepth);
			}
			else
			{
				conf.AddNode("NetworkType", "DetectFeatures");
				conf.AddNode("NetworkDepth", NetworkDepth);
				conf.AddNode("PatchSize", PatchSize);
			}

			// When no maximum iteration count is set, the large fallback constant is sent so the
			// epoch count is always present.
			conf.AddNode("Epochs", StoppingConditions.MaximumIterationCount ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS);
			conf.AddNode("ImageWidth", ImageWidth);
			conf.AddNode("ImageHeight", ImageHeight);

			Preprocessing.Serialize(prepocessing);
			Augmentations.Serialize(augmentations);
			PostProcessing.Serialize(postProcessing);

			var classes = doc.CreateElement("Classes");
			conf.AppendChild(classes);
			foreach (TrainingClass x in Classes)
				x.Serialize(classes);

			var samples = conf.AddNode("Samples");
			// Only training-set elements become samples; validation and test elements are not
			// listed in the request.
			var trainingElements = Elements.Where(i => i.TypeOfSet == TypeOfSet.Training);
			foreach (TrainingElement e in trainingElements)
			{
				var sampleNode = samples.AddNode("Sample");
				sampleNode.AddNode("TypeOfSet", e.TypeOfSet.ToString());
				sampleNode.AddNode("Image", e.PreprocessedPath);
				sampleNode.AddNode("Roi", GenerateRoiFileName(e));
				var labelsNode = sampleNode.AddNode("Labels");
				// Each sample gets one label per class, in Classes order, pointing at the mask
				// file that DeployElement writes under LabelsDir.
				foreach (TrainingClass x in Classes)
				{
					var className = x.Name;
					var sampleMask = GenerateMaskPath(e, x);

					var classLabel = labelsNode.AddNode("Label");
					classLabel.AddNode("Image", sampleMask);
					classLabel.AddNode("ClassName", className);
					labelsNode.AppendChild(classLabel);
				}
			}

			var defaultData = doc.CreateElement("DefaultData");
			conf.AppendChild(defaultData);
			// Minimum and maximum come from the clamped heatmap properties, while the middle value
			// is the raw Threshold; a null maximum falls back to 255.
			defaultData.AddNode("HeatMapMinimum", HeatmapMinThreshold);
			defaultData.AddNode("HeatMapMiddle", Threshold);
			defaultData.AddNode("HeatMapMaximum", HeatmapMaxThreshold ?? 255);
			return doc;
		}

		/// <summary>
		/// The index passed in is the class index, so each class has its own heatmap file for an
		/// element.
		/// </summary>
		public override string HeatmapLocation(TrainingElement element, int imageIndex)
		{
			//supervised doesnt flip
			return BuildHeatmapPath(element, imageIndex.ToString(), false);
		}
		protected override IEnumerable<string> EnumerateHeatmapLocations(TrainingElement element)
		{
			// Yields one heatmap path per class, from index 0 to Classes.Count - 1.
			for (int j = 0; j < Classes.Count; j++)
				yield return HeatmapLocation(element, j);
		}

		public override bool HasHeatmap(TrainingElement element, int classIndex)
		{
			// A null element counts as having no heatmap instead of throwing.
			if (element == null) return false;
			string heatmapPath = HeatmapLocation(element, classIndex);
			return File.Exists(heatmapPath);
		}

		public override Image GetHeatmap(TrainingElement element, int classIndex)
		{
			if (element == null) return null;
			string imgPath = HeatmapLocation(element, classIndex);
			var heatMap = Controller.LoadImage(imgPath);
			// The loaded heatmap is colourised when it is grayscale, so callers that need raw
			// values use GetRawHeatmap instead.
			ColorizeHeatmapIfGrayscale(ref heatMap, element);
			return heatMap;
		}

		public override Image GetRawHeatmap(TrainingElement element, int classIndex)
		{
			string imgPath = HeatmapLocation(element, classIndex);
			return Controller.LoadImage(imgPath);
		}

		protected override Image ColorizeHeatmap(Image heatmap, Image original, Region roi)
		{
			// The roi argument is not used; colouring depends only on the heatmap, the original
			// image and Threshold.
			return ImageHelpers.MakeHeatmapForImage_Version_DF_Threshold(heatmap, original, Threshold);
		}

		public override void CreateDefaultData()
		{
			// Default data is a single class named "Feature" with the first suggested colour.
			TrainingClass trainingClass = new TrainingClass()
			{
				Name = "Feature",
				Color = new Pixel(TrainingClass.SuggestedColors[0])
			};
			Classes.Add(trainingClass);
		}

		/// <summary>
		/// After loading, class names stored on regions are turned back into object references:
		/// current regions resolve against Classes and trained regions against TrainedClasses.
		/// </summary>
		internal override void ConvertKeysToReferences()
		{
			base.ConvertKeysToReferences();

			foreach (TrainingElement element in Elements)
			{
				foreach (MarkedRegion region in element.Regions)
				{
					// First throws InvalidOperationException when a stored class name has no
					// matching class, so a renamed or removed class makes loading fail here.
					region.Class = Classes.First(c => c.Name == region.ClassName);
				}

				foreach (MarkedRegion region in element.TrainedRegions)
				{
					region.Class = TrainedClasses.First(c => c.Name == region.ClassName);
				}
			}

			// ROC points are rebuilt before the scores because UpdateScores ends by refreshing the
			// global statistics from the loaded histograms.
			UpdateRocPoints();
			UpdateScores();
		}

		/// <summary>
		/// Reverse of ConvertKeysToReferences before saving: each region's class reference is
		/// reduced to its name.
		/// </summary>
		protected override void ConvertReferencesToKeys()
		{
			base.ConvertReferencesToKeys();

			foreach (TrainingElement element in Elements)
			{
				foreach (MarkedRegion region in element.Regions)
				{
					region.ClassName = region.Class.Name;
				}

				foreach (MarkedRegion region in element.TrainedRegions)
				{
					region.ClassName = region.Class.Name;
				}
			}
		}

		/// <summary>
		/// After the base checks, training needs at least one class, exactly one class for
		/// DetectFeatures2, and at least one non-empty marked region on some training-set image.
		/// </summary>
		public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
		{
			if (!base.CheckTrainingPreconditions(ref problematicElement))
				return false;

			if (Classes.Count == 0)
			{
				Controller.ReportPreconditionProblem(Translator.Tr("No classes defined"), Translator.Tr("At least one class is needed."));
				return false;
			}

			if (NetworkType == SupervisedTrainingNetworkType.DetectFeatures2)
			{
				if (Classes.Count != 1)
				{
					Controller.ReportPreconditionProblem(Translator.Tr("To many classes provided"), Translator.Tr("Network DetectFeatures2 can have only single class."));
					return false;
				}
			}

			var notEmptyFound = false;
			var trainingElements = Elements.Where(i => i.TypeOfSet == TypeOfSet.Training);
			foreach (TrainingElement e in trainingElements)
			{
				// A single region of nonzero size on any training element is enough; regions on
				// validation or test elements do not count.
				if (e.Regions.Any(region => region.Region.Size != 0))
				{
					notEmptyFound = true;
					break;
				}
			}

			if (!notEmptyFound)
			{
				Controller.ReportPreconditionProblem(Translator.Tr("No features marked"), Translator.Tr("No feature was marked on any training image."));
				return false;
			}

			return true;
		}

		public override bool CheckSolvingPreconditions(ref TrainingElement problematicElement)
		{
			// Solving on DetectFeatures2 repeats the single-class rule before the base checks run.
			if (NetworkType == SupervisedTrainingNetworkType.DetectFeatures2)
			{
				if (Classes.Count != 1)
				{
					Controller.ReportPreconditionProblem(Translator.Tr("Invalid number of classes"), Translator.Tr("Algorithm DetectFeatures2 can handle only one class."));
					return false;
				}
			}

			return base.CheckSolvingPreconditions(ref problematicElement);
		}

		/// <summary>
		/// Creates LabelsDir and one subdirectory per class name, the layout that GenerateMaskPath
		/// expects when masks are deployed.
		/// </summary>
		protected override void PrepareDeploy()
		{
			Directory.CreateDirectory(LabelsDir);

			foreach (TrainingClass x in Classes)
			{
				Directory.CreateDirectory(Path.Combine(LabelsDir, x.Name));
			}
		}

		/// <summary>
		/// Builds a single-channel 8-bit image the size of the element and draws the first region
		/// of the given class into it in white; if the class has no region, nothing is drawn.
		/// </summary>
		private Image CreateMaskImage(TrainingElement element, TrainingClass _class)
		{
			Image maskImage = new Image(element.ImageSize.Width, element.ImageSize.Height, global::BravaRex.PlainType.UInt8, 1);
			var marked = element.Regions.FirstOrDefault(r => r.Class == _class);
			if (marked != null)
				AVL.DrawRegion(maskImage, marked.Region, Pixel.White, 1f);
			return maskImage;
		}

		protected override void DeployElement(TrainingElement element)
		{
			// The ROI is saved with the same Downsample factor as the preprocessed image, so the
			// ROI file and the image match in size.
			ImageHelpers.SaveSelectedRoi(element.Roi, element.ImageSize, Preprocessing.Downsample, 1f, colorDepth: 1, filePath: GenerateRoiFileName(element));

			ImageHelpers.SavePreprocessedImage(element, Preprocessing, CustomParameters, 1f);

			foreach (TrainingClass x in Classes)
			{
				var imagePath = GenerateMaskPath(element, x);

				using (Image maskImage = CreateMaskImage(element, x))
				{
					// Masks are rescaled by the same Downsample factor so they line up with the
					// preprocessed image written just above.
					ImageHelpers.RescaleBitmap(maskImage, Preprocessing.Downsample, 1f);

					AVL.SaveImage(maskImage, imagePath);
				}
			}
		}

		/// <summary>
		/// Export writes the original image under "images" and one mask per class under
		/// "class_&lt;name&gt;", as a PNG named after the image base name; unlike deployment, these
		/// masks are not rescaled.
		/// </summary>
		public override void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash)
		{
			base.ExportElement(destinationDirectory, element, removeHash);

			var imagesDir = Path.Combine(destinationDirectory, "images");
			Directory.CreateDirectory(imagesDir);
			File.Copy(element.FullPath, Path.Combine(imagesDir, element.GetExportedName(removeHash)));

			foreach (TrainingClass x in Classes)
			{
				var exportDir = Path.Combine(destinationDirectory, "class_" + x.Name);
				Directory.CreateDirectory(exportDir);
				var fileName = element.GetImageBaseFileName(removeHash);
				var imagePath = Path.Combine(exportDir, fileName + ".png");

				using (Image maskImage = CreateMaskImage(element, x))
				{
					AVL.SaveImage(maskImage, imagePath);
				}
			}
		}

		/// <summary>
		/// Mask path is LabelsDir/&lt;class name&gt;/&lt;element unique name without
		/// extension&gt;.bmp, e.g. "img01.png" for class "Feature" becomes
		/// LabelsDir/Feature/img01.bmp.
		/// </summary>
		private string GenerateMaskPath(TrainingElement element, TrainingClass _class)
		{
			var classDir = Path.Combine(LabelsDir, _class.Name);
			var fileName = Path.GetFileNameWithoutExtension(element.UniqueName);
			return Path.Combine(classDir, fileName + ".bmp");
		}

		public override void ShowElementInEditor(TrainingElement element)
		{
			base.ShowElementInEditor(element);

			// A missing or invalid element clears the editor by showing an empty region list with
			// no active region.
			if (element == null || !element.Valid)
			{
				Controller.ShowMarkedRegions(new List<MarkedRegion>(), null);
				return;
			}

			MarkedRegion regionToShow = element.CurrentMarkedRegion;
			// With no current region, the editor gets a fresh region of the image's size for the
			// current class, so drawing can start at once.
			if (regionToShow == null)
			{
				regionToShow = new MarkedRegion
				{
					Class = CurrentClass,
					Region = new Region(element.ImageSize.Width, element.ImageSize.Height)
				};
			}

			Controller.ShowMarkedRegions(element.Regions, regionToShow);
		}

		public override float? ComputeScore(Func<TrainingElement, bool> filter)
		{
			// The nullable F1 value is scaled to percent, e.g. 0.85 becomes 85; a null F1 stays
			// null.
			return (float?)ComputeConfusionTableForElements(filter).F1Score * 100;
		}

		/// <summary>
		/// Sums the positive and negative histograms of the elements that pass the filter, at the
		/// current Tolerance index, and cuts them at Threshold into a new table.
		/// </summary>
		public ExtendedConfusionTable ComputeConfusionTableForElements(Func<TrainingElement, bool> filter)
		{
			Histogram positive;
			Histogram negative;
			SumHistograms(out positive, out negative, filter);

			var table = new ExtendedConfusionTable();
			ComputeConfusionTable(positive, negative, Threshold, table);
			return table;
		}

		/// <summary>
		/// Supervised results carry nothing to parse here; scoring happens in
		/// ElementSolutionFinished from the returned heatmaps.
		/// </summary>
		internal override void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult) { }

		public override void UpdateAfterSolving(List<TrainingElement> trainingElements)
		{
			base.UpdateAfterSolving(trainingElements);
			// Scores are refreshed after the base update so they use the histograms written by
			// ElementSolutionFinished.
			UpdateScores();
		}

		public override void InitFilters()
		{
			base.InitFilters();

			// Adds a filter that matches elements whose ROI is still the default one.
			elementFilters.Add(new ElementFilter(Translator.Tr("Roi not selected"), "notroi", element => element.Roi.Default));
		}

		public override System.Drawing.Image RenderThumbnail(TrainingElement element, Region roi)
		{
			return TrainingConfig.DrawThumbnailRegions(element.ThumbnailImageBase, roi, element.Regions);
		}

		public override void ElementSolutionFinished(ElementSolvedEventArgs args, AsyncImageSaver imageSaver)
		{
			// Scores are computed from the heatmaps before PrepareHeatmaps handles them for
			// saving.
			ComputeScores(args.Heatmaps, args.Element);

			PrepareHeatmaps(args.Element, args.Heatmaps, null, imageSaver);
		}

		/// <summary>
		/// For one solved element, builds one ground-truth mask per trained class and calls the
		/// scoring routine once per tolerance level, so each element stores five positive/negative
		/// histogram pairs that Tolerance later selects from.
		/// </summary>
		private void ComputeScores(List<Image> heatmaps, TrainingElement element)
		{
			using (Region roi = new Region())
			using (SafeList<Region> masks = new SafeList<Region>())
			{
				// The element's ROI is rendered at full image size so scoring is limited to it.
				element.Roi.Render(element.ImageSize.Width, element.ImageSize.Height, roi);

				for (int i = 0; i < TrainedClasses.Count; i++)
				{
					// Masks are matched to trained classes by name; a class with no marked region
					// gets a Region built from the image size, so the mask list always has one
					// entry per trained class.
					MarkedRegion region = element.Regions.FirstOrDefault(r => r.Class.Name == TrainedClasses[i].Name);
					if (region == null)
						masks.Add(new Region(element.ImageSize.Width, element.ImageSize.Height));
					else
						masks.Add(new Region(region.Region));
				}

				// Five tolerance levels, 0 through 4, are computed; this count sets the valid
				// range of the Tolerance property.
				int tolerance = 5;

				var statistics = element.DetectFeaturesStats();
				var p = new Histogram();
				var n = new Histogram();
				var c = new ConfusionTable();

				// Both lists are recreated, so histograms from an earlier solve are dropped rather
				// than appended to.
				statistics.PositiveHistogramCorrected = new List<HistogramTextSerializer>();
				statistics.NegativeHistogramCorrected = new List<HistogramTextSerializer>();

				for (int k = 0; k < tolerance; k++)
				{
					p = new Histogram();
					n = new Histogram();
					c = new ConfusionTable();

					var classHistograms = new List<Histogram>();
					AVL.DL_Score_DF(heatmaps, Threshold, masks, roi, k, c, p, n, classHistograms);
					var hp = new HistogramTextSerializer(p);
					var hn = new HistogramTextSerializer(n);
					statistics.PositiveHistogramCorrected.Add(hp);
					statistics.NegativeHistogramCorrected.Add(hn);

					// Per-class heatmap histograms are kept only from the first pass, k = 0, and
					// are labelled with names from Classes by position.
					if (k == 0)
					{
						statistics.HeatmapsHistograms.Pairs.Clear();
						int classNo = 0;
						foreach (var histogram in classHistograms)
						{
							statistics.HeatmapsHistograms.Pairs.Add(
								Tuple.Create(Classes[classNo].Name, histogram));
							classNo++;
						}
					}
				}
			}
		}

		/// <summary>
		/// An element with neither condition-positive nor condition-negative counts scores 1, so an
		/// image with nothing to detect is not penalised.
		/// </summary>
		private static float? ComputeElementScore(ConfusionTable confusionTable)
		{
			// if we have no defects we should not penalize any features
			if (confusionTable.ConditionPositive + confusionTable.ConditionNegative == 0)
				return 1;
			return (float?)confusionTable.F1Score;
		}

		private static void ComputeConfusionTable(Histogram p, Histogram n, float threshold, ExtendedConfusionTable table)
		{
			AVL.TableOfConfusion_Histograms(p, n, threshold, table.ConfusionTable);
		}

		/// <summary>
		/// Recomputes every element's confusion table and score at the current Threshold and
		/// Tolerance, then stores per-element averages of condition counts and refreshes the global
		/// statistics.
		/// </summary>
		private void UpdateScores()
		{
			foreach (var element in Elements)
			{
				var statistics = element.DetectFeaturesStats();
				// A null statistics object or empty histogram lists end the whole update, so later
				// elements and the global statistics are left as they were.
				if (statistics == null)
					return;
				if (!statistics.PositiveHistogramCorrected.Any())
					return;

				var positive = statistics.PositiveHistogramCorrected[Tolerance].Value;
				var negative = statistics.NegativeHistogramCorrected[Tolerance].Value;

				// An element whose positive histogram has no bins keeps its previous score and
				// confusion table.
				if (positive.BinCount != 0)
				{
					statistics.Threshold = Threshold;
					ComputeConfusionTable(positive, negative, Threshold, statistics.ConfusionTable);

					element.Score = ComputeElementScore(statistics.ConfusionTable.ConfusionTable);
				}
			}

			// Condition counts are summed over all elements and divided by the element count, and
			// the same averages are written into each element's table.
			var positiveSum = Elements.Sum(e => e.DetectFeaturesStats().ConfusionTable.ConditionPositive);
			var negativeSum = Elements.Sum(e => e.DetectFeaturesStats().ConfusionTable.ConditionNegative);
			foreach (var element in Elements)
			{
				var confusionTable = element.DetectFeaturesStats().ConfusionTable;
				confusionTable.AverageConditionalNegative = negativeSum / Elements.Count;
				confusionTable.AverageConditionalPositive = positiveSum / Elements.Count;
			}

			UpdateGlobalStatistics();
		}

		/// <summary>
		/// Rebuilds the global positive/negative histograms for all elements and for test elements,
		/// then ROC points and the common confusion table; missing serializer wrappers are created
		/// first so the value assignments below cannot hit null.
		/// </summary>
		private void UpdateGlobalStatistics()
		{
			var globalStats = (SupervisedGlobalConfigStatistics)Statistics;

			// safety check
			if (globalStats.TestNegativeHistogram == null)
				globalStats.TestNegativeHistogram = new HistogramTextSerializer();
			if (globalStats.TestPositiveHistogram == null)
				globalStats.TestPositiveHistogram = new HistogramTextSerializer();
			if (globalStats.NegativeHistogram == null)
				globalStats.NegativeHistogram = new HistogramTextSerializer();
			if (globalStats.PositiveHistogram == null)
				globalStats.PositiveHistogram = new HistogramTextSerializer();
			if (globalStats.ConfusionTable == null)
				globalStats.ConfusionTable = new ConfusionTableTextSerializer();
			if (globalStats.TestSetConfusionTable == null)
				globalStats.TestSetConfusionTable = new ConfusionTableTextSerializer();

			Histogram positiveTest;
			Histogram negativeTest;
			// An element counts as test data by the set it was trained with, falling back to its
			// current set when that is unknown.
			SumHistograms(out positiveTest, out negativeTest, e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Test);
			globalStats.TestNegativeHistogram.Value = negativeTest;
			globalStats.TestPositiveHistogram.Value = positiveTest;

			Histogram positive;
			Histogram negative;
			SumHistograms(out positive, out negative, e => true);
			globalStats.NegativeHistogram.Value = negative;
			globalStats.PositiveHistogram.Value = positive;

			// With no positive bins, the ROC points and confusion tables are left unchanged.
			if (positive.BinCount == 0)
				return;

			UpdateRocPoints();
			UpdateCommonConfusionTable();
		}

		/// <summary>
		/// Cuts the global all-elements and test-only histograms at Threshold; with an empty
		/// positive histogram, both tables are disposed and replaced by new empty ones.
		/// </summary>
		private void UpdateCommonConfusionTable()
		{
			var globalStats = (SupervisedGlobalConfigStatistics)Statistics;
			var negative = globalStats.NegativeHistogram.Value;
			var positive = globalStats.PositiveHistogram.Value;
			var negativeTest = globalStats.TestNegativeHistogram.Value;
			var positiveTest = globalStats.TestPositiveHistogram.Value;

			if (positive.BinCount == 0)
			{
				globalStats.ConfusionTable.Value?.Dispose();
				globalStats.ConfusionTable.Value = new ConfusionTable();
				globalStats.TestSetConfusionTable.Value?.Dispose();
				globalStats.TestSetConfusionTable.Value = new ConfusionTable();
				return;
			}

			AVL.TableOfConfusion_Histograms(positive, negative, Threshold, globalStats.ConfusionTable.Value);
			AVL.TableOfConfusion_Histograms(positiveTest, negativeTest, Threshold, globalStats.TestSetConfusionTable.Value);
		}

		/// <summary>
		/// ROC points are computed for all elements and for test elements, and the AUC is then
		/// taken from the all-elements points only.
		/// </summary>
		private void UpdateRocPoints()
		{
			var globalStats = (SupervisedGlobalConfigStatistics)Statistics;
			var negative = globalStats.NegativeHistogram.Value;
			var positive = globalStats.PositiveHistogram.Value;
			globalStats.AllROCPoints = ComputeRocPoint(positive, negative);

			negative = globalStats.TestNegativeHistogram.Value;
			positive = globalStats.TestPositiveHistogram.Value;
			globalStats.TestROCPoints = ComputeRocPoint(positive, negative);

			ComputeAuc();
		}

		/// <summary>
		/// Scans both ROC point lists for the threshold with the highest F1; the strict comparison
		/// keeps the lowest threshold on ties, and a list with no points leaves its result null.
		/// </summary>
		private void UpdateBestThresholds()
		{
			var globalStats = (SupervisedGlobalConfigStatistics)Statistics;
			double bestF1All = -1;
			double bestF1Test = -1;
			int? bestAllImagesThreshold = null;
			int? bestTestImagesThreshold = null;
			foreach (var point in globalStats.AllROCPoints)
			{
				if (point.F1 > bestF1All)
				{
					bestF1All = (double)point.F1;
					bestAllImagesThreshold = (int)point.T;
				}
			}

			foreach (var point in globalStats.TestROCPoints)
			{
				if (point.F1 > bestF1Test)
				{
					bestF1Test = (double)point.F1;
					bestTestImagesThreshold = (int)point.T;
				}
			}

			BestThresholdTest = bestTestImagesThreshold;
			BestThresholdAll = bestAllImagesThreshold;

			Controller?.UpdateAlgorithmSpecificSettings();
		}

		/// <summary>
		/// Builds one ROC point per integer threshold from 0 through 256, 257 points in all, each
		/// from a fresh confusion table cut from the same two histograms.
		/// </summary>
		private List<RocPoint> ComputeRocPoint(Histogram p, Histogram n)
		{
			List<RocPoint> points = new List<RocPoint>();
			// An empty positive histogram yields an empty list, which also leaves the best
			// thresholds null.
			if (p.BinCount == 0)
				return points;

			var Th = 0;
			while (Th <= 256)
			{
				float t = Th;
				var table = new ExtendedConfusionTable();
				long positiveSum = Elements.Sum(e => e.DetectFeaturesStats().ConfusionTable.ConditionPositive);
				long negativeSum = Elements.Sum(e => e.DetectFeaturesStats().ConfusionTable.ConditionNegative);
				// Elements with at least one non-empty marked region are the only ones counted in
				// the true-positive average.
				List<TrainingElement> nonEmptyElements = Elements.Where(e => e.Regions.Any(mr => !mr.Region.Empty)).ToList();
				long tpSum = nonEmptyElements.Sum(e => e.DetectFeaturesStats().ConfusionTable.TruePositive);
				ComputeConfusionTable(p, n, t, table);
				points.Add(new RocPoint(table, (float)t));

				if (nonEmptyElements.Count != 0)
				{
					// Average true positives per marked image is multiplied by the total element
					// count, e.g. 40 true positives over 2 marked images among 5 elements gives 20
					// * 5 = 100.
					var averageTp = tpSum / nonEmptyElements.Count;
					table.AveragedTPForImages = averageTp * Elements.Count;
				}
				// The condition-count averages are set only when elements exist, which avoids
				// dividing by zero.
				if (Elements.Any())
				{
					table.AverageConditionalNegative = negativeSum / Elements.Count;
					table.AverageConditionalPositive = positiveSum / Elements.Count;
				}

				Th++;
			}
			return points;
		}

		/// <summary>
		/// Area under the all-elements ROC curve by the trapezoid rule over points sorted by false
		/// positive rate, starting from (0, 0); points with a null recall or rate are skipped.
		/// </summary>
		private void ComputeAuc()
		{
			var globalStats = Statistics as SupervisedGlobalConfigStatistics;
			var x = globalStats.AllROCPoints.Where(r => r.Recall != null && r.FPR != null).Select(r => new System.Drawing.PointF((float)r.FPR, (float)r.Recall)).OrderBy(r => r.X).ToList();
			float newX = 0, newY = 0, area = 0;
			foreach (var w in x)
			{
				var dx = w.X - newX;
				// dx * y - 0.5 * dx * (y - previous y) equals the trapezoid dx * (y + previous y)
				// / 2; e.g. from (0, 0) to (0.5, 1) it adds 0.25.
				area += dx * w.Y - 0.5f * (dx * (w.Y - newY));
				newX = w.X;
				newY = w.Y;
			}
			globalStats.AUC = area;
		}
		/// <summary>
		/// Both outputs start as empty 256-bin histograms, so callers always get usable objects
		/// even when nothing is summed.
		/// </summary>
		private void SumHistograms(out Histogram positive, out Histogram negative, Func<TrainingElement, bool> filter)
		{
			negative = new Histogram();
			AVL.CreateHistogram(new float[0], null, 0, 1, 256, false, negative);
			positive = new Histogram();
			AVL.CreateHistogram(new float[0], null, 0, 1, 256, false, positive);
			// If any element, filtered or not, lacks corrected histograms, the empty histograms
			// are returned, since GetNegativeHistogram would index into an empty list.
			if (Elements.Any(e => e.DetectFeaturesStats().NegativeHistogramCorrected.Count == 0))
				return;

			// Only filtered elements whose histogram at the Tolerance index has exactly 256 bins
			// are added.
			var n = Elements.Where(filter).Where(p => GetNegativeHistogram(p)?.Size == 256).Select(p => GetNegativeHistogram(p)).ToList();
			if (n.Any()) AVL.AddHistograms_OfArray(n, negative);
			var p2 = Elements.Where(filter).Where(p => GetPositiveHistogram(p)?.Size == 256).Select(p => GetPositiveHistogram(p)).ToList();
			if (p2.Any()) AVL.AddHistograms_OfArray(p2, positive);
		}

		/// <summary>
		/// Imports annotations for one element in one of two forms, regions paired with class names
		/// or mask files paired with classes by position; it returns whether anything was imported
		/// and refreshes the thumbnail when so.
		/// </summary>
		public override bool ImportElementData(TrainingElement element, IImageWithElementData associatedData, bool isAlreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged)
		{
			base.ImportElementData(element, associatedData, isAlreadyLoaded, ref errors, ref warnings, ref anyElementChanged);

			bool imageUpdated = false;

			if (associatedData is ImageWithRegions annotation)
			{
				// Regions and class names are paired by index, so both lists must have the same
				// length.
				for (int i = 0; i < annotation.Regions.Count; i++)
				{
					Region r = annotation.Regions[i];
					String className = annotation.Classes[i];
					TrainingClass trainingClass = FindClassByName(className);

					Controller.ImportImageMask(trainingClass, element, r);
					imageUpdated = true;
					anyElementChanged = true;
				}

				// update image thumbnail
				if (imageUpdated)
				{
					UpdateThumbnail(element);
				}

				return imageUpdated;
			}
			else if (associatedData is ImageWithMaskPaths maskAnnotation)
			{
				if (maskAnnotation.MaskPaths == null)
					return false;

				// Mask path i is imported into Classes[i]; extra paths beyond the class count are
				// ignored and empty paths are skipped.
				for (int i = 0; i < maskAnnotation.MaskPaths.Count && i < Classes.Count; i++)
				{
					var maskPath = maskAnnotation.MaskPaths[i];

					if (string.IsNullOrEmpty(maskPath))
						continue;

					try
					{
						Controller.ImportImageMaskFromFile(maskPath, Classes[i], element);

						imageUpdated = true;
						anyElementChanged = true;
					}
					catch (Exception ex)
					{
						// A failing mask file is recorded with its file name and the error
						// message, and the loop goes on with the next path.
						errors.Add(Path.GetFileName(maskPath) + ": " + ex.Message);
					}
				}

				// update image thumbnail
				if (imageUpdated)
				{
					UpdateThumbnail(element);
				}

				return imageUpdated;
			}

			return false;
		}

		// statistics, save, load

		public override GeneralStatistics GetGeneralStatistics()
		{
			// Copies the class count, trained classes, both confusion tables and both ROC point
			// lists into a new statistics object.
			var stats = new SupervisedGeneralStatistics();
			var sStats = Statistics as SupervisedGlobalConfigStatistics;

			stats.ClassesCount = Classes.Count;
			stats.TrainedClasses = TrainedClasses;
			stats.ConfusionMatrix = sStats.ConfusionTable.Value;
			stats.TestSetConfusionMatrix = sStats.TestSetConfusionTable.Value;
			stats.AllROCPoints = sStats.AllROCPoints;
			stats.TestROCPoints = sStats.TestROCPoints;

			return stats;
		}

		/// <summary>
		/// Builds contour paths of each trained class's region through pixel centres with eight-way
		/// connectivity; a class with no trained region gets an empty path list, so the contour
		/// list always has one entry per trained class.
		/// </summary>
		public override ElementStatistics GetElementStatistics(TrainingElement element)
		{
			var stats = new SupervisedElementStatistics();

			stats.Contours = new List<SafeList<BravaRex.Path>>();
			foreach (TrainingClass tr in TrainedClasses)
			{
				SafeList<BravaRex.Path> paths = new SafeList<BravaRex.Path>();

				MarkedRegion maskedRegion = element.TrainedRegions.FirstOrDefault(mr => mr.Class == tr);
				if (maskedRegion != null)
				{
					AVL.RegionContours(maskedRegion.Region, RegionContourMode.PixelCenters, RegionConnectivity.EightDirections, paths);
				}
				else
				{
					paths = new SafeList<BravaRex.Path>();
				}

				stats.Contours.Add(paths);
			}

			// The confusion table is null when the element has no supervised statistics.
			stats.ConfusionTable = element.DetectFeaturesStats()?.ConfusionTable.ConfusionTable;

			return stats;
		}

		/// <summary>
		/// Replaces each element's trained regions with copies of its current regions, after the
		/// trained classes are stored, so the snapshot matches what was sent to training.
		/// </summary>
		public override void SaveTrainingData()
		{
			StoreTrainedClasses();

			foreach (TrainingElement element in Elements)
			{
				foreach (MarkedRegion region in element.TrainedRegions)
				{
					// Old trained regions are disposed before the list is cleared, since the list
					// no longer holds them afterwards.
					region.Dispose();
				}
				element.TrainedRegions.Clear();

				foreach (MarkedRegion region in element.Regions)
				{
					MarkedRegion trainedMarkedRegion = new MarkedRegion()
					{
						Class = TrainedClasses.FirstOrDefault(c => c.Name == region.Class.Name),
						Region = new Region(region.Region)
					};

					element.TrainedRegions.Add(trainedMarkedRegion);
				}
			}
		}

		/// <summary>
		/// Turns imported shape sets into one annotation for the image, holding one merged region
		/// per class name.
		/// </summary>
		internal override IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, String fileName)
		{
			var annotation = new ImageWithRegions(fileName);
			ImageFormat imageSize = ImageHelpers.LoadImageSize(fileName);
			List<Tuple<string, Region>> classRegions = new List<Tuple<string, Region>>();

			// create region for each shape set
			foreach (IShapesSet shapesSet in shapesSets)
			{
				Region region = new Region(imageSize.Width, imageSize.Height);

				// put each shape to the region
				foreach (IImportedShape shape in shapesSet.Shapes)
				{
					// The current region is copied first because it is both an input and the
					// output of the union.
					using (Region shapeRegion = shape.GetRegion(imageSize.Width, imageSize.Height))
					using (Region toDispose = new Region(region))
					{
						AVL.RegionUnion(toDispose, shapeRegion, region);
					}
				}

				classRegions.Add(Tuple.Create(shapesSet.ClassName, region));
			}

			// one region per class (unify multiple inclusions of the same class)
			foreach (var shapesClass in classRegions.GroupBy(l => l.Item1))
			{
				Region region = new Region(imageSize.Width, imageSize.Height);
				AVL.RegionUnion_OfArray(shapesClass.Select(g => g.Item2).ToArray(), region);
				annotation.Classes.Add(shapesClass.Key);
				annotation.Regions.Add(region);
			}

			// cleanup
			foreach (var r in classRegions)
			{
				r.Item2.Dispose();
			}

			return new IImageWithElementData[] { annotation };
		}

		internal override bool IsShapeCompatible(IImportedShape s)
		{
			// Only shapes marked as raster-compatible can be imported.
			return (s.ShapeCompatibility & ShapeCompatibility.Raster) != 0;
		}

		/// <summary>
		/// Auto-marking thresholds the stored heatmap of the current class, applies a morphological
		/// opening with a cross kernel, and imports the result as that class's mask; without a
		/// heatmap file nothing changes.
		/// </summary>
		internal override void AutoMarkElement(TrainingElement selectedElement, AutoMarkingOptions options)
		{
			if (options == null)
				options = DefaultAutoMarkingOptions;

			using (Region m1 = new Region())
			using (Region m2 = new Region())
			using (Image mapImage = new Image())
			{
				int trainingClassIndex = this.CurrentClassIndex;
				var pd = HeatmapLocation(selectedElement, trainingClassIndex);
				if (!File.Exists(pd))
					return;

				AVL.LoadImage(pd, false, mapImage);

				AVL.ThresholdToRegion(mapImage, options.Threshold, null, 0, m1);
				AVL.OpenRegion(m1, KernelShape.Cross, options.Open, m2);
				Controller.ImportImageMask(Classes[trainingClassIndex], selectedElement, new Region(m2));
			}
		}

		/// <summary>
		/// Clears the output list and writes one annotation with a segmentation per non-empty
		/// region, each giving the class name and the region as a shape string.
		/// </summary>
		internal override void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations)
		{
			zillinAnnotations.Clear();
			var classAnnotation = new ZillinAnnotation();

			foreach (MarkedRegion region in element.Regions)
			{
				if (region.Region.Empty)
					continue;

				var zillinSegmentation = new ZillinSegmentation();
				zillinSegmentation.ClassName = region.Class.Name;
				zillinSegmentation.Selection = ShapesFactory.SerializeToString(region.Region);

				classAnnotation.Segmentation.Add(zillinSegmentation);
			}

			zillinAnnotations.Add(classAnnotation);
		}

		public override string GetElementTipDetails(TrainingElement element)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine();

			var stats = element.DetectFeaturesStats();
			// The score line is formatted to three decimals only when statistics exist and a score
			// has been computed.
			if (stats != null && stats.Score != null)
			{
				sb.AppendLine(Translator.Tr("Score: {0:F3}", stats.Score.Value));
			}
			else
			{
				sb.AppendLine(Translator.Tr("Score: Not computed yet."));
			}

			return sb.ToString();
		}

		public override AlgorithmSpecificSettings GetAlgorithmSpecificSettings()
		{
			// The AUC is read from the supervised global statistics, so the cast requires that
			// type.
			return new SupervisedAlgorithmSpecificSettings()
			{
				Threshold = Threshold,
				Tolerance = Tolerance,
				BestThresholdAll = BestThresholdAll,
				BestThresholdTest = BestThresholdTest,
				AUC = ((SupervisedGlobalConfigStatistics)Statistics).AUC
			};
		}

		public override void UpdateAlgorithmSettings(AlgorithmSpecificSettings settings)
		{
			SupervisedAlgorithmSpecificSettings newSettings = (SupervisedAlgorithmSpecificSettings)settings;

			// Threshold is always taken from the new settings; the general statistics are
			// refreshed only when Tolerance changed.
			Threshold = newSettings.Threshold;
			var generalStatsChanged = false;
			if (Tolerance != newSettings.Tolerance)
			{
				Tolerance = newSettings.Tolerance;
				generalStatsChanged = true;
			}

			UpdateScores();

			if (generalStatsChanged)
				Controller.UpdateGeneralStatistics();
		}

		protected override void InitTrainingElement(TrainingElement element)
		{
			element.Statistics = new SupervisedElementConfigStatistics();
		}

		/// <summary>
		/// Order matters: global histograms and ROC points must exist before best thresholds are
		/// picked, and Threshold must be updated before the confusion table and scores are
		/// recomputed with it.
		/// </summary>
		public override void UpdateAfterTraining()
		{
			base.UpdateAfterTraining();

			UpdateGlobalStatistics();
			UpdateBestThresholds();
			// Prefers the best test-set threshold, then the all-elements one, then the default
			// 128.
			if (BestThresholdTest != null)
				Threshold = (int)BestThresholdTest;
			else
				Threshold = BestThresholdAll ?? 128;
			UpdateCommonConfusionTable();
			UpdateScores();
			Controller.UpdateAlgorithmSpecificSettings();
		}

		/// <summary>
		/// Clears element and global statistics and restores Threshold to 128 with no best
		/// thresholds before the base reset.
		/// </summary>
		public override void ResetAllStatistics()
		{
			foreach (var element in Elements)
				element.Statistics.Clear();
			Statistics.Clear();
			Threshold = 128;
			BestThresholdTest = null;
			BestThresholdAll = null;

			base.ResetAllStatistics();
		}

		internal override float? GetElementTrainingScore(TrainingElement trainingElement)
		{
			return trainingElement.Score;
		}

		internal override bool IsParameterApplicable(string name)
		{
			// Outside trunk builds, the network type can be chosen only while it is already
			// DetectFeatures2.
			if (!VersionInformation.IsTrunk && NetworkType != SupervisedTrainingNetworkType.DetectFeatures2)
				if (name == nameof(NetworkType))
					return false;

			if (NetworkType == SupervisedTrainingNetworkType.DetectFeatures2)
			{
				if (name == nameof(NetworkDepth))
					return false;
				if (name == nameof(PatchSize))
					return false;
			}

			return base.IsParameterApplicable(name);
		}

		#region ResultsExportImport

		protected override TrainingResultsBase CreateTrainingResult()
		{
			return new TallaRo.Data.Dialogs.DeepLearning.Config.Supervised.SupervisedResults();
		}

		protected override ElementResultsBase CreateElementResults()
		{
			return new TallaRo.Data.Dialogs.DeepLearning.Config.Supervised.SupervisedElementResults();
		}

		public override TrainingResultsBase ExportResults()
		{
			SupervisedResults results = (SupervisedResults)base.ExportResults();
			// Result entries are paired with Elements by position, and the F1, recall and
			// precision come from each element's confusion table.
			for (int i = 0; i < results.Elements.Count; i++)
			{
				SupervisedElementResults elemResults = (SupervisedElementResults)results.Elements[i];
				SupervisedElementConfigStatistics stats = Elements[i].DetectFeaturesStats();
				if (stats != null)
				{
					elemResults.F1 = stats.ConfusionTable.F1Score;
					elemResults.Recall = stats.ConfusionTable.Recall;
					elemResults.Precision = stats.ConfusionTable.Precision;
				}
			}

			var gStats = Statistics as SupervisedGlobalConfigStatistics;

			if (gStats != null)
			{
				results.AllRocPoints = gStats.AllROCPoints;
				results.TestRocPoints = gStats.TestROCPoints;
				results.Threshold = Threshold;
				results.AllImagesConfusionTable.Value = gStats.ConfusionTable.Value;
				results.TestConfusionTable.Value = gStats.TestSetConfusionTable.Value;
			}
			return results;
		}

		#endregion //ResultsExportImport

		/// <summary>
		/// Patch size at the original resolution: each downsample level doubles it, e.g. 96 with
		/// Downsample 2 gives 96 * 4 = 384.
		/// </summary>
		public override int ComputePatchSize()
		{
			return PatchSize * (int)Math.Pow(2, Preprocessing.Downsample);
		}

		public override void AppendSolutionRequest(XmlElement root)
		{
			base.AppendSolutionRequest(root);
			// Every solution request for this configuration asks for overlap to be enabled.
			root.AddNode("Overlap", true);
		}

		public override void ClearAnnotations(TrainingElement image)
		{
			// Regions are disposed before both lists are cleared, so no disposed region stays
			// referenced.
			foreach (MarkedRegion region in image.Regions)
			{
				region.Dispose();
			}
			foreach (MarkedRegion region in image.TrainedRegions)
			{
				region.Dispose();
			}
			image.Regions.Clear();
			image.TrainedRegions.Clear();
		}

		public override void RemoveElements(List<TrainingElement> elements)
		{
			base.RemoveElements(elements);
			// Scores are recomputed because the per-element averages depend on the remaining
			// elements.
			UpdateScores();
		}

		/// <summary>
		/// Reads the histogram at the Tolerance index, which exists only after ComputeScores has
		/// filled the list for the element.
		/// </summary>
		private Histogram GetNegativeHistogram(TrainingElement e)
		{
			return e.DetectFeaturesStats().NegativeHistogramCorrected[Tolerance].Value;
		}

		private Histogram GetPositiveHistogram(TrainingElement e)
		{
			return e.DetectFeaturesStats().PositiveHistogramCorrected[Tolerance].Value;
		}
	}
}
