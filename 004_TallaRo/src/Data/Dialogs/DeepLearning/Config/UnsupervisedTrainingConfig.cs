/*
 * Sets up an anomaly-detection training mode in which each image is labeled good or bad and then
 * scored through a heatmap. Before training, it saves one common ROI, writes the preprocessed
 * images and builds an XML training request. After training, it reads T1/T2 from the model
 * directory, derives the heatmap display limits and predicts a class for every scored element.
 * While solving, each heatmap is resized, uncropped to the full frame, cleared outside the ROI and
 * reduced to a score. The score is compared with the midpoint T to predict good or bad, and with
 * T1/T2 to decide confidence. Heatmap statistics collected while solving training elements after
 * training are kept in a private list until BeforeSolutionAfterTraining or Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config.Unsupervised;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using BravaRex.Garmetra;
using BravaRex;
using BravaRexKit;
using Common;
using ZENLEVIO.Common;
using Image = BravaRex.Image;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Config {
	[XmlRoot("Configuration")]
	public class UnsupervisedTrainingConfig : TrainingConfig {
		/// <summary>
		/// Chooses between the Local and Global network kinds. Only Local writes NetworkApproach,
		/// Density and PatchSize into the request, and Global hides those parameters in
		/// IsParameterApplicable.
		/// </summary>
		public UnsupervisedNetwork NetworkType { get; set; }

		public override string EditorName { get { return Translator.Tr("Anomaly Detection 1"); } }

		public override bool CropImageToRoiOnSolution { get { return false; } }

		public override bool ClearImageOutsideRoi { get { return false; } }

		/// <summary>
		/// Error scoring: a lower score means a more normal image, so UpdatePredicted predicts good
		/// for Score &lt; T.
		/// </summary>
		public override ScoreType ScoreType { get { return ScoreType.Error; } }

		public override string AutomaticTrainingScore { get { return Translator.Tr("Accuracy") + " [%]"; } }

		public override string AutomaticTrainingScoreDescription { get { return Translator.Tr("Ratio of correct classification to all cases."); } }

		/// <summary>
		/// One ROI is shared by every element, which is why GetRoi and SetRoi ignore the element
		/// argument.
		/// </summary>
		public override bool UsesCommonRoi { get { return true; } }

		/// <summary>
		/// The midpoint between the two thresholds is the good/bad boundary. With the defaults 98
		/// and 158, T = 128.
		/// </summary>
		public float T { get { return (T1 + T2) / 2; } }

		public RoiShape Roi { get; set; }
		/// <summary>
		/// Model actually used for training. <see cref="TrainedRoi"/> is needed for Score Heatmaps, so when ScoreHeatmaps are calculated
		/// for Image not currently linked, but with older ROI.
		/// </summary>
		public RoiShape TrainedRoi { get; set; }

		/// <summary>
		/// True only for the Unsupervised2TrainingConfig subclass. It switches off the
		/// Denoising-specific paths for scale, score and heatmap limits.
		/// </summary>
		private bool IsUnsupervised2Config { get { return this is Unsupervised2TrainingConfig; } }

		/// <summary>
		/// For Denoising outside the subclass, the scale maps a patch onto a 64-pixel canvas.
		/// PatchSize 32 gives 2.0 and PatchSize 24 gives about 2.667. Every other case gives 1.
		/// </summary>
		internal override float ImagePatchScale {
			get {
				// Until model_serialization.cpp in OCL-owl supports new isolated automatically created image_scale attribute, this
				// method will return scale value based on patch size.
				if(NetworkApproach == LocalNetworkApproach.Denoising && !IsUnsupervised2Config)
					return 64.0f / PatchSize; // 64 is network canvas size, defined in model_serialization.cpp
				return 1f;
			}
		}

		/// <summary>
		/// Stays null until ParseAdditionalPostTrainingData reads a "threshold" node. When set, it
		/// drives the Denoising score, the heatmap middle and the heatmap min/max.
		/// </summary>
		public float? HeatmapTrainingThreshold { get; set; }

		public float? HeatmapTrainingThresholdSigma { get; set; }

		/// <summary>
		/// Builds a new list on every call holding exactly TrueClass and FalseClass. None is not in
		/// it, so name lookups in ConvertKeysToReferences fail for it and use the fallbacks.
		/// </summary>
		public override List<TrainingClass> Classes { get { return new List<TrainingClass> { TrainingClass.TrueClass, TrainingClass.FalseClass }; } }

		public LocalNetworkApproach NetworkApproach { get; set; } = LocalNetworkApproach.Featurewise;

		public LocalNetworkDensity Density { get; set; } = LocalNetworkDensity.High;

		public int NetworkDepth { get; set; } = 3;

		public int PatchSize { get; set; } = 24;

		/// <summary>
		/// T1 is the lower and T2 the upper confidence threshold. UpdateAfterTraining replaces both
		/// with the values read after training.
		/// </summary>
		public float T1 { get; set; } = 98;

		public float T2 { get; set; } = 158;

		/// <summary>
		/// Copies of the thresholds as they were after training. RestoreDefaultThreshold puts them
		/// back after the user edits T1/T2.
		/// </summary>
		public float DefaultT1 { get; set; } = 98;

		public float DefaultT2 { get; set; } = 158;

		/// <summary>
		/// -1 means the heatmap limits have not been computed yet. HeatmapMaxThreshold turns any
		/// negative value into 255.
		/// </summary>
		public int HeatmapMaxValue { get; set; } = -1;

		/// <summary>
		/// Owned by this config. Each entry is disposed in BeforeSolutionAfterTraining and Dispose
		/// before the list is cleared.
		/// </summary>
		private readonly List<HeatmapStatistics> heatmapStatisticsList = new List<HeatmapStatistics>();

		/// <summary>
		/// Both ROIs start empty (Type.None) so SaveRoi and SaveTrainingData always have an object
		/// to work on.
		/// </summary>
		public UnsupervisedTrainingConfig()
			: base() {
			Roi = new RoiShape(RoiShape.Type.None);
			TrainedRoi = new RoiShape(RoiShape.Type.None);
			Statistics = new UnsupervisedGlobalConfigStatistics();
		}

		public override PropertyFacade GetPropertiesFacade() {
			return new UnsupervisedTrainingConfigFacade(parent: this);
		}

		/// <summary>
		/// Resolves the stored class names back to TrainingClass objects by comparing Name. An
		/// unknown actual class becomes None with an empty name; unknown predicted or trained
		/// classes become null with an empty name. UpdatePredicted then recomputes the prediction
		/// of every scored element from the current T, overriding whatever was stored.
		/// </summary>
		internal override void ConvertKeysToReferences() {
			base.ConvertKeysToReferences();
			foreach(TrainingElement element in Elements) {
				element.ActualClass = Classes.FirstOrDefault(cl => cl.Name == element.ActualClassName);
				if(element.ActualClass == null) {
					element.ActualClass = TrainingClass.None;
					element.ActualClassName = "";
				}
				element.Predicted = Classes.FirstOrDefault(cl => cl.Name == element.PredictedClassName);
				if(element.Predicted == null) {
					element.Predicted = null;
					element.PredictedClassName = "";
				}
				element.TrainedClass = Classes.FirstOrDefault(cl => cl.Name == element.TrainedClassName);
				if(element.TrainedClass == null) {
					element.TrainedClass = null;
					element.TrainedClassName = "";
				}
			}
			UpdatePredicted(elements: Elements);
		}

		protected override void ConvertReferencesToKeys() {
			base.ConvertReferencesToKeys();
			// Store only keys in settings.garmetra, names will be restored at LoadCustomData().
			foreach(TrainingElement element in Elements) {
				// The actual class is stored as its Key (None's Name when missing), while the
				// predicted and trained classes are stored by Name or as an empty string.
				element.ActualClassName = element.ActualClass?.Key ?? TrainingClass.None.Name;
				element.PredictedClassName = element.Predicted?.Name ?? "";
				element.TrainedClassName = element.TrainedClass?.Name ?? "";
			}
		}

		/// <summary>
		/// The request has a Configuration root with Preprocessing, PostProcessing and
		/// Augmentations children in that order. Algorithm settings, the image size, a Samples
		/// block and DefaultData follow. Samples names the common ROI file and has one Sample per
		/// training-set element, so test elements never reach the trainer.
		/// </summary>
		protected override XmlDocument SerializeTrainingRequest() {
			var document = new XmlDocument();
			var xmlRoot = document.CreateElement(name: "Configuration");
			var augmentationsRoot = document.CreateElement(name: "Augmentations");
			var preprocessingRoot = document.CreateElement(name: "Preprocessing");
			var postprocessingRoot = document.CreateElement(name: "PostProcessing");
			document.AppendChild(newChild: xmlRoot);
			xmlRoot.AppendChild(newChild: preprocessingRoot);
			xmlRoot.AppendChild(newChild: postprocessingRoot);
			xmlRoot.AppendChild(newChild: augmentationsRoot);
			SerializeAlgorithmSettings(root: xmlRoot);
			xmlRoot.AddNode("ImageWidth", value: ImageWidth);
			xmlRoot.AddNode("ImageHeight", value: ImageHeight);
			Preprocessing.Serialize(preprocessingRoot);
			Augmentations.Serialize(augmentationsRoot);
			PostProcessing.Serialize(postprocessingRoot);
			var samplesNode = xmlRoot.AddNode("Samples");
			samplesNode.AddNode("RoiCommon", value: GenerateUnsupervisedRoiFileName());
			// Label is true only for TrueClass. CheckTrainingPreconditions has already rejected
			// unlabeled training elements, so false here means FalseClass.
			foreach(var element in Elements.Where(i => i.TypeOfSet == TypeOfSet.Training)) {
				var xmlSample = samplesNode.AddNode("Sample");
				xmlSample.AddNode("TypeOfSet", value: element.TypeOfSet.ToString());
				xmlSample.AddNode("Image", value: element.PreprocessedPath);
				xmlSample.AddNode("Label", value: element.ActualClass == TrainingClass.TrueClass);
			}
			SerializeDefaultData(document: document, root: xmlRoot);
			return document;
		}

		/// <summary>
		/// Writes fixed defaults (98/158 and 0/127/255) whatever T1 and T2 currently hold. It is
		/// virtual so a subclass can send other defaults.
		/// </summary>
		protected virtual void SerializeDefaultData(XmlDocument document, XmlElement root) {
			var xmlNode = document.CreateElement(name: "DefaultData");
			root.AppendChild(newChild: xmlNode);
			xmlNode.AddNode("T1", value: 98);
			xmlNode.AddNode("T2", value: 158);
			xmlNode.AddNode("HeatMapMinimum", value: 0);
			xmlNode.AddNode("HeatMapMiddle", value: 127);
			xmlNode.AddNode("HeatMapMaximum", value: 255);
		}

		/// <summary>
		/// Picks the architecture name from the approach. Featurewise gives DetectAnomalies3 with
		/// Density and PatchSize, and Denoising gives DetectAnomalies4 with PatchSize and Density.
		/// Any other approach gives DetectAnomalies1LocalHigh with PatchSize only. For Global, the
		/// architecture is just the NetworkType name, and no Density, PatchSize or NetworkApproach
		/// nodes are written.
		/// </summary>
		protected virtual void SerializeAlgorithmSettings(XmlElement root) {
			var architecture = NetworkType.ToString();
			if(NetworkType == UnsupervisedNetwork.Local) {
				if(NetworkApproach == LocalNetworkApproach.Featurewise) {
					architecture = LocalSemiunsupervisedArchitecture.DetectAnomalies3.ToString();
					root.AddNode("Density", value: Density);
					root.AddNode("PatchSize", value: PatchSize);
				}
				else if(NetworkApproach == LocalNetworkApproach.Denoising) {
					root.AddNode("PatchSize", value: PatchSize);
					root.AddNode("Density", value: Density);
					architecture = LocalSemiunsupervisedArchitecture.DetectAnomalies4.ToString();
				}
				else {
					root.AddNode("PatchSize", value: PatchSize);
					architecture = LocalSemiunsupervisedArchitecture.DetectAnomalies1LocalHigh.ToString();
				}
				if(NetworkApproach == LocalNetworkApproach.Denoising)
					root.AddNode("NetworkApproach", value: "Denoising2"); // Deprecated parameter value
				else
					root.AddNode("NetworkApproach", value: NetworkApproach);
			}
			root.AddNode("NetworkType", value: architecture);
			root.AddNode("NetworkDepth", value: NetworkDepth);
			// When no maximum iteration count is set, the large constant is sent, so the trainer
			// gets a bound in every case.
			root.AddNode("Epochs", value: StoppingConditions.MaximumIterationCount ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS);
			// Invariant culture keeps the decimal point as '.' (for example "2.6666667") under
			// locales that use a comma.
			root.AddNode("ImagePatchScale", value: ImagePatchScale.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// SaveRoi also creates RoisDir. It writes nothing when there are no elements and throws
		/// when the first element has a zero-size image.
		/// </summary>
		protected override void PrepareDeploy() {
			SaveRoi();
			Directory.CreateDirectory(path: PreprocessedImagesDir);
		}

		protected override void DeployElement(TrainingElement element) {
			// Passes the same ImagePatchScale that SaveRoi uses, so the preprocessed images and
			// the ROI file stay the same size.
			ImageHelpers.SavePreprocessedImage(element, Preprocessing, CustomParameters, ImagePatchScale);
		}

		/// <summary>
		/// After the base export, also copies the original file into a subfolder named after the
		/// actual class, for example destination/&lt;class name&gt;/&lt;exported name&gt;.
		/// File.Copy without overwrite throws if that name already exists there.
		/// </summary>
		public override void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash) {
			base.ExportElement(destinationDirectory: destinationDirectory, element: element, removeHash: removeHash);
			var classDirectory = Path.Combine(path1: destinationDirectory, path2: element.ActualClass.Name);
			Directory.CreateDirectory(path: classDirectory);
			File.Copy(sourceFileName: element.FullPath, destFileName: Path.Combine(path1: classDirectory, path2: element.GetExportedName(removeHash)));
		}

		/// <summary>
		/// Returns null when there is no score, and true only when the score lies strictly outside
		/// [T1, T2]. With 98/158, a score of 90 is confident, while 128 and 158 are not.
		/// </summary>
		internal bool? IsConfident(TrainingElement element) {
			if(!element.Score.HasValue)
				return null;

			var score = element.Score.Value;
			return (score < T1 || score > T2);
		}

		/// <summary>
		/// Training elements are matched by the class they had when training started
		/// (TrainedClass), and test elements by their current label. Elements of any other set type
		/// never match.
		/// </summary>
		private bool IsClassOf(TrainingElement e, TrainingClass currentClass) {
			if(e.TypeOfSet == TypeOfSet.Training && e.TrainedClass == currentClass)
				return true;
			if(e.TypeOfSet == TypeOfSet.Test && e.ActualClass == currentClass)
				return true;
			return false;
		}

		/// <summary>
		/// Works on Controller.FilteredElements, so the active element filter changes every count
		/// shown.
		/// </summary>
		public override GeneralStatistics GetGeneralStatistics() {
			return ComputeStatistics(elements: Controller.FilteredElements);
		}

		private UnsupervisedGeneralStatistics ComputeStatistics(IEnumerable<TrainingElement> elements) {
			var result = new UnsupervisedGeneralStatistics();

			// We consider only those elements for which score has been computed and their TrainedClass is not None.
			var correctElements = elements.Where(e => e.Score.HasValue && e.TrainedClass != TrainingClass.None).ToList();

			// Training and test sets are considered together.
			var goodElements = correctElements.Where(e => IsClassOf(e: e, currentClass: TrainingClass.TrueClass)).ToList();
			var badElements = correctElements.Where(e => IsClassOf(e: e, currentClass: TrainingClass.FalseClass)).ToList();

			// We count expected number of good/bad between thresholds, even in those cases where thresholds are set improperly
			// (T1 > T2). This might happen if a model was trained on an older version of OCL-owl using new thresholds in new
			// version of UI.
			result.GoodGoodValue = goodElements.Count(e => e.Score <= T1);
			result.GoodWeakValue = goodElements.Count(e => e.Score > T1 && e.Score < T2);
			result.GoodBadValue = goodElements.Count(e => e.Score >= T2);
			result.BadGoodValue = badElements.Count(e => e.Score <= T1);
			result.BadWeakValue = badElements.Count(e => e.Score > T1 && e.Score < T2);
			result.BadBadValue = badElements.Count(e => e.Score >= T2);
			result.AllImages = correctElements.Count;
			result.LabeledAsGood = goodElements.Count;
			result.LabeledAsBad = badElements.Count;
			result.T1 = T1;
			result.T2 = T2;

			// Without scored elements, the averages, confusion table and histograms are left as
			// created. This also keeps ComputeElementsHistograms from calling Max on an empty
			// sequence.
			if(!correctElements.Any())
				return result;

			// Splits all counted elements by their side of T, whatever their label: scores of T or
			// more go into AvgGoodScore and scores below T into AvgBadScore. Each stays null when
			// its side is empty, and ExportResults only uses their absolute difference.
			var goodStrict = correctElements.Where(e => e.Score.Value >= T).ToList();
			result.AvgGoodScore = null;
			if(goodStrict.Any())
				result.AvgGoodScore = goodStrict.Sum(c => c.Score.Value) / goodStrict.Count;
			var badStrict = correctElements.Where(e => e.Score.Value < T).ToList();
			result.AvgBadScore = null;
			if(badStrict.Any())
				result.AvgBadScore = badStrict.Sum(c => c.Score.Value) / badStrict.Count;
			// Good is the positive class. A good image at or below T is a true positive and above
			// T a false negative; a bad image at or above T is a true negative and below T a false
			// positive. With T = 128, a bad image scoring 100 adds one false positive.
			var goodStrictNum = goodElements.Count(g => g.Score.Value <= T);
			var goodMisclassifiedNum = goodElements.Count(g => g.Score.Value > T);
			var badStrictNum = badElements.Count(g => g.Score.Value >= T);
			var badMisclassifiedNum = badElements.Count(g => g.Score.Value < T);
			result.ConfusionTable = new ConfusionTable();
			// The four counts fill result.ConfusionTable, which ExportResults reads for accuracy,
			// F1 and misclassification.
			AVL.TableOfConfusion_Basic(truePositive: goodStrictNum, trueNegative: badStrictNum, falsePositive: badMisclassifiedNum, falseNegative: goodMisclassifiedNum, result: result.ConfusionTable);

			// Elements of bad class have higher score than elements of good class, so we arrange them reversed, to create
			// "negative" and "positive" histograms, which are named conventionally.
			var positiveHistogram = new Histogram();
			var negativeHistogram = new Histogram();

			ComputeElementsHistograms(badElements: badElements, goodElements: goodElements, negative: negativeHistogram, positive: positiveHistogram);
			result.NegativeHistogram = negativeHistogram;
			result.PositiveHistogram = positiveHistogram;
			return result;
		}

		/// <summary>
		/// The histogram range is the score spread padded by 10% on each side and clamped to
		/// 0..255. heatmapMaximum holds the lower edge used as origin, and heatmapMinimum the upper
		/// edge. Scores from 80 to 180 give padding 10, a range from 70 to 190 and 20 bins of width
		/// 6. With identical scores, the spread is treated as 0.01.
		/// </summary>
		private static void ComputeElementsHistograms(List<TrainingElement> badElements, List<TrainingElement> goodElements,
				Histogram negative, Histogram positive) {
			var correctElements = Enumerable.Concat(badElements, goodElements);
			var maximum = correctElements.Max(e => e.Score.Value);
			var minimum = correctElements.Min(e => e.Score.Value);
			var padding = Math.Max(0.01f, maximum - minimum) * 0.1f;
			var heatmapMinimum = Math.Max(0, Math.Min(255, maximum + padding));
			var heatmapMaximum = Math.Min(255, Math.Max(0, minimum - padding));
			var heatmapRange = Math.Max(0.01f, heatmapMinimum - heatmapMaximum);
			if(heatmapRange < 0f)
				return;

			const int NUMBER_OF_BINS = 20;
			var binWidth = heatmapRange / NUMBER_OF_BINS;

			// Bad scores go into the negative histogram and good scores into the positive one.
			// Both use the same origin and bins so they can be drawn together.
			var negativeSamples = badElements.Select(e => e.Score.Value).ToArray();
			var positiveSamples = goodElements.Select(e => e.Score.Value).ToArray();
			// Any failure while building or assigning the histograms is swallowed, and the caller
			// keeps the empty histograms it passed in. Assignment happens inside the using blocks,
			// before the temporaries are disposed.
			try {
				using(var badHist = new Histogram())
				using(var goodHist = new Histogram()) {
					AVL.CreateHistogram(source: negativeSamples, weights: null, xOrigin: heatmapMaximum, xIntv: binWidth,
							xN: NUMBER_OF_BINS, logarithm: false, result: badHist);
					AVL.CreateHistogram(source: positiveSamples, weights: null, xOrigin: heatmapMaximum, xIntv: binWidth,
							xN: NUMBER_OF_BINS, logarithm: false, result: goodHist);
					negative.op_Assign(badHist);
					positive.op_Assign(goodHist);
				}
			} catch {
				// ignored.
			}
		}

		public override RoiShape GetRoi(TrainingElement element) {
			return Roi;
		}

		public override void SetRoi(TrainingElement element, RoiShape roi) {
			Roi = roi;
		}

		public override int HeatmapsCount { get { return 1; } }

		/// <summary>
		/// Checks the file for the given index: 0 is the "Defect" file and any other index the
		/// "Reconstructed" one.
		/// </summary>
		public override bool HasHeatmap(TrainingElement element, int classIndex) {
			if(element == null)
				return false;
			var location = HeatmapLocation(element: element, imageIndex: classIndex);
			return File.Exists(path: location);
		}

		/// <summary>
		/// Always loads the index 0 ("Defect") file whatever classIndex is, then colorizes it if it
		/// is grayscale. GetRawHeatmap loads the same file without colorizing and without the null
		/// and validity checks.
		/// </summary>
		public override Image GetHeatmap(TrainingElement element, int classIndex) {
			if(element == null)
				return null;
			if(!element.Valid)
				return null; // While marks are being deployed, current image is invalid.
			var path = HeatmapLocation(element: element, imageIndex: 0);
			var result = Controller.LoadImage(path: path);
			ColorizeHeatmapIfGrayscale(image: ref result, element: element);
			return result;
		}

		public override Image GetRawHeatmap(TrainingElement element, int classIndex) {
			var path = HeatmapLocation(element: element, imageIndex: 0);
			return Controller.LoadImage(path: path);
		}

		/// <summary>
		/// Checks run in order: the base checks first, then at least two good training images, then
		/// no unlabeled training image. Only the last check reports the offending element through
		/// problematicElement.
		/// </summary>
		public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement) {
			if(!base.CheckTrainingPreconditions(problematicElement: ref problematicElement))
				return false;
			var numberOfGoodImages = Elements.Where(i => i.TypeOfSet == TypeOfSet.Training).Count(el => el.ActualClass == TrainingClass.TrueClass);
			if(numberOfGoodImages < 2) {
				Controller.ReportPreconditionProblem(header: Translator.Tr("Not enough 'Good' images"),
						text: Translator.Tr("At least two 'Good' training images are needed."));
				return false;
			}
			problematicElement = Elements.Where(i => i.TypeOfSet == TypeOfSet.Training).FirstOrDefault(c => c.ActualClass == TrainingClass.None);
			if(problematicElement != null) {
				Controller.ReportPreconditionProblem(header: Translator.Tr("Not all images are labeled"),
						text: Translator.Tr("Some training images are not labeled 'Good' or 'Bad'."));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only scored elements change. For example, with 98/158, T = 128 and a score of 127.9 is
		/// predicted good but not confident. Unscored elements keep their previous Predicted and
		/// IsConfident.
		/// </summary>
		private void UpdatePredicted(List<TrainingElement> elements) {
			foreach(var element in elements) {
				if(element.Score.HasValue) {
					element.Predicted = TrainingClass.FromBool(element.Score < T);
					element.IsConfident = IsConfident(element: element);
				}
			}
		}

		/// <summary>
		/// The first element's image size is used as the canvas for the common ROI. The ROI is
		/// saved with a fixed color depth of 3 and scaled by ImagePatchScale, under the same file
		/// name that the training request references as RoiCommon.
		/// </summary>
		public void SaveRoi() {
			Directory.CreateDirectory(path: RoisDir);
			var element = Elements.FirstOrDefault();
			if(element == null)
				return;
			var size = element.ImageSize;
			var roi = Roi;
			if(size.Width == 0 || size.Height == 0)
				throw new Exception(message: Translator.Tr("Roi is too small."));
			// ROI won't be downsampled when ClearImageOutsideRoi = true, so SaveSelectedRoi always has to
			// account for downsampling.
			ImageHelpers.SaveSelectedRoi(roi: roi, roiSize: size, downsample: Preprocessing.Downsample,
					scale: ImagePatchScale, colorDepth: 3, filePath: GenerateUnsupervisedRoiFileName());
		}

		/// <summary>
		/// Falls back to 64 when no minimum has been computed. Otherwise it takes the smaller of
		/// the two stored limits, so limits of 70 and 190 give 70.
		/// </summary>
		protected override int HeatmapMinThreshold { get { return HeatmapMinValue == null ? 64 : Math.Min(HeatmapMaxValue, HeatmapMinValue.Value); } }
		/// <summary>
		/// Never drops below HeatmapMinThreshold. A negative HeatmapMaxValue (the "not computed"
		/// marker) gives 255.
		/// </summary>
		protected override int? HeatmapMaxThreshold {
			get {
				if(HeatmapMaxValue < 0)
					return byte.MaxValue;
				return Math.Max(val1: HeatmapMinThreshold, val2: HeatmapMaxValue);
			}
		}

		public int? HeatmapMinValue { get; set; }

		/// <summary>
		/// For Denoising outside the subclass, this is the truncated training threshold, or 128
		/// when there is none. Otherwise it is the midpoint of the two limits with a missing
		/// minimum read as 0: 64 and 192 give 128, while the unset pair (-1, null) gives (0 + -1) /
		/// 2 = 0 under integer division.
		/// </summary>
		public virtual int HeatmapMiddleValue {
			get {
				if(NetworkApproach == LocalNetworkApproach.Denoising && !IsUnsupervised2Config)
					return !HeatmapTrainingThreshold.HasValue ? 128 : (int)HeatmapTrainingThreshold;
				var max = Math.Max(val1: HeatmapMaxValue, val2: HeatmapMinValue ?? 0);
				var min = Math.Min(val1: HeatmapMaxValue, val2: HeatmapMinValue ?? 0);
				return (max + min) / 2;
			}
		}

		/// <summary>
		/// Disposes and drops the statistics of the previous run and marks both limits as not
		/// computed, so the next post-training solve collects a fresh set for UpdateHeatmapValues.
		/// </summary>
		public override void BeforeSolutionAfterTraining() {
			base.BeforeSolutionAfterTraining();
			foreach(var t in heatmapStatisticsList)
				t.Dispose();
			heatmapStatisticsList.Clear();
			HeatmapMaxValue = -1;
			HeatmapMinValue = null;
		}

		/// <summary>
		/// For Denoising outside the subclass, the limits come from the training threshold alone:
		/// none gives 64/192, a threshold of 100 gives 90/130, and 200 gives 180/255 because the
		/// maximum is capped at 255.
		/// </summary>
		public override void UpdateHeatmapValues() {
			if(NetworkApproach == LocalNetworkApproach.Denoising && !IsUnsupervised2Config) {
				if(!HeatmapTrainingThreshold.HasValue) {
					HeatmapMinValue = 64;
					HeatmapMaxValue = 192;
					return;
				}
				// Sets heatmap min/max to similar values that are set in Settings.garmetra.
				HeatmapMinValue = (int)(0.9f * HeatmapTrainingThreshold ?? 0);
				var val = (int)(1.3f * HeatmapTrainingThreshold ?? 0);
				HeatmapMaxValue = Math.Min(val1: 255, val2: val);
				return;
			}
			// Seeds the running minimum, middle and maximum with -1, 255 and -1, and lets each
			// collected heatmap update them according to whether its element is labeled good. Only
			// after at least one update are the limits derived and stored.
			var heatmapMinimum = -1f;
			var heatmapMaximum = -1f;
			var heatmapMiddle = 255f;
			foreach(var stats in heatmapStatisticsList)
				AVL.DL_UpdateHeatmapValues_Internal(stats.Histogram, stats.Element.ActualClass == TrainingClass.TrueClass,
						heatmapMinimum, heatmapMiddle, heatmapMaximum, ref heatmapMinimum, ref heatmapMiddle, ref heatmapMaximum);
			if(!heatmapStatisticsList.Any())
				return; // If there is no heatmap statistics, don't update values.
			AVL.DL_DetermineHeatmapThresholds_Internal(heatmapMinimum, heatmapMiddle, heatmapMaximum, out var minVal, out var maxVal);
			HeatmapMinValue = (int)minVal;
			HeatmapMaxValue = (int)maxVal;
		}

		/// <summary>
		/// The order matters. New thresholds are read from the model directory and become the
		/// restore defaults. Next the heatmap limits are derived, then predictions are recomputed
		/// against the new T, and only then is the controller told to refresh the settings.
		/// </summary>
		public override void UpdateAfterTraining() {
			AVL.DL_ReadThresholds(path: FullLocationDir, t1: out var t1Val, t2: out var t2Val);
			T1 = t1Val;
			T2 = t2Val;
			DefaultT1 = T1;
			DefaultT2 = T2;
			UpdateHeatmapValues();
			UpdatePredicted(elements: Elements);
			Controller.UpdateAlgorithmSpecificSettings();
		}

		/// <summary>
		/// Clamps the three heatmap values to 0..255 and forces min ≤ mid ≤ max by raising values
		/// rather than lowering the maximum. For example, min 90, max 130 and mid 200 come out as
		/// 90, 200 and 200. The unset state (-1, null, middle 0) comes out as 0, 0, 0.
		/// </summary>
		internal override Dictionary<string, string> GetPostTrainingData() {
			var min = Math.Min(HeatmapMaxValue, HeatmapMinValue ?? 0);
			var max = Math.Max(HeatmapMaxValue, HeatmapMinValue ?? 0);
			var mid = HeatmapMiddleValue;
			min = Math.Max(0, min);
			max = Math.Max(0, max);
			mid = Math.Max(0, mid);
			min = Math.Min(255, min);
			max = Math.Min(255, max);
			mid = Math.Min(255, mid);
			min = Math.Min(min, max);
			min = Math.Min(min, mid);
			mid = Math.Max(min, mid);
			max = Math.Max(mid, max);

			return new Dictionary<string, string> {
				{ "ModelFilePath", ModelFile },
				{ "HeatMapMinimum", min.ToString() },
				{ "HeatMapMiddle", mid.ToString() },
				{ "HeatMapMaximum", max.ToString() },
				{ "T1", T1.ToString(CultureInfo.InvariantCulture) },
				{ "T2", T2.ToString(CultureInfo.InvariantCulture) }
			};
		}

		/// <summary>
		/// Index 0 maps to the "Defect" file and every other index to the "Reconstructed" file.
		/// </summary>
		public override string HeatmapLocation(TrainingElement element, int imageIndex) {
			var prefix = imageIndex == 0 ? "Defect" : "Reconstructed";
			return BuildHeatmapPath(element, prefix, false);
		}

		/// <summary>
		/// Yields both files of an element, one per prefix.
		/// </summary>
		protected override IEnumerable<string> EnumerateHeatmapLocations(TrainingElement element) {
			yield return HeatmapLocation(element: element, imageIndex: 0);
			yield return HeatmapLocation(element: element, imageIndex: 1);
		}

		/// <summary>
		/// Recomputes predictions only for the given elements, leaving thresholds and heatmap
		/// limits as they are.
		/// </summary>
		public override void UpdateAfterSolving(List<TrainingElement> trainingElements) {
			// Calculate results (FP's, FN's, TP's, TN's) on updated thresholds.
			UpdatePredicted(elements: trainingElements);
		}

		/// <summary>
		/// The tooltip shows the score with three decimals and reports any prediction other than
		/// TrueClass as "Bad".
		/// </summary>
		public override string GetElementTipDetails(TrainingElement te) {
			var sb = new StringBuilder();
			sb.AppendLine();
			if(te.Score.HasValue)
				sb.AppendLine(Translator.Tr("Score: {0:F3}", args: te.Score.Value));
			else
				sb.AppendLine(Translator.Tr("Score: Not classified yet."));
			if(te.Predicted != null)
				sb.AppendLine(Translator.Tr("Result: ") + ((te.Predicted == TrainingClass.TrueClass) ? Translator.Tr("Good") : Translator.Tr("Bad")));
			else
				sb.AppendLine(Translator.Tr("Result: Not classified yet."));
			return sb.ToString();
		}

		public override AlgorithmSpecificSettings GetAlgorithmSpecificSettings() {
			return new UnsupervisedAlgorithmSpecificSettings { T1 = T1, T2 = T2 };
		}
		public override ElementStatistics GetElementStatistics(TrainingElement element) {
			return element == null ? null : new UnsupervisedElementStatistics {
				Actual = TrainingClass.ToBoolConditional(element.ActualClass), Predicted = TrainingClass.ToBoolConditional(element.Predicted)
			};
		}

		/// <summary>
		/// Writes T1 and T2 with invariant culture into a small XML file. Any I/O error is
		/// swallowed, so the in-memory thresholds can differ from the file.
		/// </summary>
		public void StoreThresholds() {
			try {
				var xml = string.Format(format: "<result>\n\t<t1>{0}</t1>\n\t<t2>{1}</t2>\n</result>", arg0: T1.ToString(CultureInfo.InvariantCulture),
						arg1: T2.ToString(CultureInfo.InvariantCulture));
				File.WriteAllText(path: ThresholdFileXml, contents: xml);
			} catch {
				// ignored
			}
		}

		/// <summary>
		/// Applies the new thresholds, reclassifies all elements and persists the thresholds, in
		/// that order.
		/// </summary>
		public override void UpdateAlgorithmSettings(AlgorithmSpecificSettings settings) {
			var newSet = settings as UnsupervisedAlgorithmSpecificSettings;
			T1 = newSet.T1;
			T2 = newSet.T2;
			UpdatePredicted(elements: Elements);
			StoreThresholds();
		}

		/// <summary>
		/// Models older than version 1.6 are flagged for backward compatibility, which changes the
		/// scoring order in ProcessSimpleHeataps. Local Featurewise and Denoising models must
		/// return exactly two heatmaps; the second becomes the only one kept.
		/// </summary>
		internal override void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult) {
			var post = requestAnswer.Answer.Parameters.Postprocessing;
			var backwardCompatibility = requestAnswer.Answer.ModelVersion < new ModelVersion(1, 6);
			var roiBoundingBox = requestAnswer.RoiBoundingBox;
			var roiRegion = requestAnswer.RoiRegion;
			if((NetworkApproach == LocalNetworkApproach.Featurewise || NetworkApproach == LocalNetworkApproach.Denoising)
					&& NetworkType == UnsupervisedNetwork.Local) {
				// This architecture has new output format: single heatmap and per-image score. Local architectures used to be 3-classes
				// classifiers and returned multiple heatmaps, but since 1.13 is not the case.
				if(solutionResult.HeatMaps.Count != 2)
					throw new Exception(message: Translator.Tr("Invalid results received. Please re-train your model."));
				// Works on a copy of the second heatmap. It is upscaled to the ROI box, pasted
				// into the full frame only when the size differs, then cleared outside the ROI so
				// padding does not count toward the score.
				using(var heatmap = new Image(other: solutionResult.HeatMaps[1])) {
					// Because of downsample value: upscale image if needed.
					heatmap.ResizeImageIfNeeded(targetWidth: roiBoundingBox.Width, targetHeight: roiBoundingBox.Height, mode: ResizeMethod.Bilinear);
					if(heatmap.ImageNeedsResize(targetWidth: roiRegion.FrameWidth, targetHeight: roiRegion.FrameHeight)) {
						using(var uncropped = new Image()) {
							AVL.UncropImage(source: heatmap, crop: roiBoundingBox, fullWidth: roiRegion.FrameWidth, fullHeight: roiRegion.FrameHeight, result: uncropped);
							heatmap.Reset(@new: uncropped);
						}
					}
					AVL.DL_ClearImageOutsideRoi_Internal(source: heatmap, frameRegion: roiRegion, padding: new Pixel(), result: heatmap);
					element.Score = CalculateScore(heatmap: heatmap, roi: roiRegion, roiBoundingBox: roiBoundingBox);
					// Downscale image: for custom viewer, if dimensions of heatmap and image aren't the same, the image becomes unviewable.
					// Downscale should be the last step in preparing a heatmap.
					heatmap.ResizeImageIfNeeded(targetWidth: element.ImageSize.Width, targetHeight: element.ImageSize.Height, mode: ResizeMethod.Bilinear);
					// Puts a copy of the finished heatmap into slot 0, disposes both originals and
					// removes slot 1, which leaves one heatmap, matching HeatmapsCount.
					solutionResult.HeatMaps[0].Dispose();
					solutionResult.HeatMaps[0] = new Image(other: heatmap);
					solutionResult.HeatMaps[1].Dispose();
					solutionResult.HeatMaps.RemoveAt(1);
				}
			}
			else // Simple streams
				ProcessSimpleHeataps(element: element, solutionResult: solutionResult, postprocessingParams: post, backwardCompatibility: backwardCompatibility, roiBoundingBox: roiBoundingBox, roiRegion: roiRegion);
		}

		/// <summary>
		/// Returns the percentage of filtered elements whose label name equals the predicted name,
		/// or null when nothing passes the filter. Unpredicted elements count as wrong, so 7
		/// correct out of 8 gives 87.5.
		/// </summary>
		public override float? ComputeScore(Func<TrainingElement, bool> filter) {
			var count = Elements.Count(filter);
			if(count == 0)
				return null;
			var res = 0;
			foreach(var e in Elements.Where(filter))
				if(e.ActualClass.Name == e.Predicted?.Name)
					res++;
			return res / (float)count * 100f;
		}

		/// <summary>
		/// The sent image is cropped by half the size difference on each side to line up with the
		/// heatmap. For example, 136×136 against 128×128 gives a border of 4 and the box (4, 4,
		/// 128, 128). Both images are then upscaled to the ROI box and combined by GetHeatmap
		/// before uncropping, scoring and the final downscale.
		/// </summary>
		protected void ProcessSimpleHeataps(TrainingElement element, SolutionResultData solutionResult,
				SerializationPostprocessingParameters postprocessingParams, bool backwardCompatibility, Box roiBoundingBox, Region roiRegion) {
			using(var heatmap = new Image(other: solutionResult.HeatMaps[0]))
			using(var sentImage = new Image()) {
				// Paste the image into its original location.
				var borderX = Math.Abs(value: heatmap.Width - solutionResult.SentImage.Width) / 2;
				var borderY = Math.Abs(value: heatmap.Height - solutionResult.SentImage.Height) / 2;
				var mapCrop = new Box(x: borderX, y: borderY, width: solutionResult.SentImage.Width - 2 * borderX,
						height: solutionResult.SentImage.Height - 2 * borderY);
				AVL.CropImage(source: solutionResult.SentImage, crop: mapCrop, padding: new Pixel(), result: sentImage);
				// Because of downsample value: upscale image if needed.
				heatmap.ResizeImageIfNeeded(targetWidth: roiBoundingBox.Width, targetHeight: roiBoundingBox.Height, mode: ResizeMethod.Bilinear);
				sentImage.ResizeImageIfNeeded(targetWidth: roiBoundingBox.Width, targetHeight: roiBoundingBox.Height, mode: ResizeMethod.Bilinear);
				using(var heatmapImage = GetHeatmap(relevantImg: sentImage, reconstructedImage: heatmap, postprocessingParams: postprocessingParams)) {
					if(heatmapImage.ImageNeedsResize(targetWidth: roiRegion.FrameWidth, targetHeight: roiRegion.FrameHeight))
						using(var uncropped = new Image()) {
							AVL.UncropImage(source: heatmapImage, crop: roiBoundingBox, fullWidth: roiRegion.FrameWidth,
									fullHeight: roiRegion.FrameHeight, result: uncropped);
							heatmapImage.Reset(@new: uncropped);
						}
					float score;
					// Old models are scored before clearing, with the ROI box area as the size.
					// Newer ones are cleared first and scored through CalculateScore.
					if(backwardCompatibility) {
						// Score of heatmap (before ClearImageOutsideRoi call, otherwise padding pixels are being calculated too).
						AVL.DL_ScoreHeatmap_Internal(heatmap: heatmapImage, roi: roiRegion, size: roiBoundingBox.Width * roiBoundingBox.Height,
								score: out score);
						AVL.DL_ClearImageOutsideRoi_Internal(source: heatmapImage, frameRegion: roiRegion, padding: new Pixel(), result: heatmapImage);
					}
					else {
						AVL.DL_ClearImageOutsideRoi_Internal(source: heatmapImage, frameRegion: roiRegion, padding: new Pixel(), result: heatmapImage);
						score = CalculateScore(heatmap: heatmapImage, roi: roiRegion, roiBoundingBox: roiBoundingBox);
					}
					element.Score = score;

					// Downscale image: for custom viewer, if dimensions of heatmap and image aren't the same, the image becomes unviewable.
					// Downscale should be the last step in preparing a heatmap.
					heatmapImage.ResizeImageIfNeeded(targetWidth: element.ImageSize.Width, targetHeight: element.ImageSize.Height, mode: ResizeMethod.Bilinear);
					solutionResult.HeatMaps[0].Dispose();
					solutionResult.HeatMaps[0] = new Image(other: heatmapImage);
				}
			}
		}

		/// <summary>
		/// Denoising outside the subclass is scored against the training threshold and sigma,
		/// either of which may be null. Every other case passes the ROI box area as size, so a
		/// 200×100 box gives 20000.
		/// </summary>
		protected virtual float CalculateScore(Image heatmap, Region roi, Box roiBoundingBox) {
			float score;
			if(NetworkApproach == LocalNetworkApproach.Denoising && !IsUnsupervised2Config)
				AVL.DL_ScoreHeatmap3_Internal(heatmap: heatmap, roi: roi, heatmapTrainingThreshold: HeatmapTrainingThreshold,
						heatmapTrainingThresholdSigma: HeatmapTrainingThresholdSigma, score: out score);
			else
				AVL.DL_ScoreHeatmap_Internal(heatmap: heatmap, roi: roi, size: roiBoundingBox.Width * roiBoundingBox.Height, score: out score);
			return score;
		}

		/// <summary>
		/// The caller owns the returned image; ProcessSimpleHeataps disposes it through a using
		/// block.
		/// </summary>
		protected virtual Image GetHeatmap(Image relevantImg, Image reconstructedImage, SerializationPostprocessingParameters postprocessingParams) {
			var result = new Image();
			AVL.DL_ObtainHeatmap_Internal(relevantImg: relevantImg, reconstructedImage: reconstructedImage, open: (bool)postprocessingParams.Open,
					blur: (bool)postprocessingParams.Blur, threshold: postprocessingParams.Threshold, result: result);
			return result;
		}

		/// <summary>
		/// Adds eight filters after the base ones. "Not confident" matches only IsConfident ==
		/// false, so unscored elements (null) are excluded. Both classification-correctness filters
		/// require a prediction.
		/// </summary>
		public override void InitFilters() {
			base.InitFilters();
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Labeled 'Good'"),
					stub: "lg", filter: element => element.ActualClass == TrainingClass.TrueClass));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Labeled 'Bad'"),
					stub: "lb", filter: element => element.ActualClass == TrainingClass.FalseClass));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Classified as 'Good'"),
					stub: "cg", filter: element => element.Predicted == TrainingClass.TrueClass));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Classified as 'Bad'"),
					stub: "cb", filter: element => element.Predicted == TrainingClass.FalseClass));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Not classified"), stub: "nc",
					filter: element => element.Predicted == null));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Correct classification"), stub: "cc",
					filter: element => element.Predicted != null && element.ActualClass == element.Predicted));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Incorrect classification"), stub: "ic",
					filter: element => element.Predicted != null && element.ActualClass != element.Predicted));
			elementFilters.Add(new ElementFilter(name: Translator.Tr("Not confident"), stub: "notconf",
					filter: element => element.IsConfident == false));
		}

		/// <summary>
		/// Heatmaps are prepared for every solved element, but their statistics are kept only for
		/// training-set elements during post-training solving.
		/// </summary>
		public override void ElementSolutionFinished(ElementSolvedEventArgs args, AsyncImageSaver imageSaver) {
			var element = args.Element;
			var statistics = new List<HeatmapStatistics>();
			PrepareHeatmaps(element: element, images: args.Heatmaps, stats: statistics, imageSaver: imageSaver);
			if(args.PostTrainingSolution && element.TypeOfSet == TypeOfSet.Training)
				heatmapStatisticsList.AddRange(collection: statistics);
		}

		/// <summary>
		/// Labels (true for good) and scores come from the same list, so they stay index-aligned.
		/// The result goes to FullLocationDir, the same directory UpdateAfterTraining reads the
		/// thresholds from.
		/// </summary>
		public override void PostTrainingSolutionFinished() {
			// Save training results to file.
			var scoredElements = Elements.Where(e => e.TypeOfSet == TypeOfSet.Training && e.Score.HasValue).ToList();
			var labels = scoredElements.Select(t => t.ActualClass == TrainingClass.TrueClass);
			var scores = scoredElements.Select(t => t.Score.Value);
			AVL.DL_CalculateThresholds(path: FullLocationDir, labels: labels.ToArray(), scores: scores.ToArray());
		}

		/// <summary>
		/// Goes through UpdateAlgorithmSettings so that predictions and the thresholds file are
		/// updated along with T1/T2.
		/// </summary>
		public void RestoreDefaultThreshold() {
			var settings = new UnsupervisedAlgorithmSpecificSettings { T1 = DefaultT1, T2 = DefaultT2 };
			UpdateAlgorithmSettings(settings: settings);
		}

		/// <summary>
		/// Always returns false. The imported class is applied only to an element that is not yet
		/// loaded and only when a class is given; the base import runs first either way.
		/// </summary>
		public override bool ImportElementData(TrainingElement element, IImageWithElementData associatedData,
				bool isAlreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged) {
			base.ImportElementData(element: element, associatedData: associatedData, alreadyLoaded: isAlreadyLoaded,
					errors: ref errors, warnings: ref warnings, anyElementChanged: ref anyElementChanged);
			if(!(associatedData is ImageWithClassAndRoi imageWithClassAndRoi))
				return false;
			if(isAlreadyLoaded)
				return false; // Cannot import something into already loaded element.
			if(element != null && imageWithClassAndRoi.Class != null)
				element.ActualClass = imageWithClassAndRoi.Class;
			return false;
		}

		/// <summary>
		/// Switching to Featurewise rounds PatchSize down to a multiple of 8, with 8 as the
		/// minimum: 30 becomes 24, and 5 becomes 8.
		/// </summary>
		public override void PropertyChanged(string name, object value) {
			base.PropertyChanged(name: name, value: value);
			if(name == nameof(NetworkApproach) && (LocalNetworkApproach)value == LocalNetworkApproach.Featurewise)
				PatchSize = Math.Max(val1: 8, val2: (PatchSize / 8) * 8); // Round to the first number divisible by 8
		}

		/// <summary>
		/// Snapshots each element's label and set, and a clone of the ROI. IsClassOf and
		/// ExportResults read these snapshots, so later edits to labels or to Roi do not change
		/// them.
		/// </summary>
		public override void SaveTrainingData() {
			foreach(var e in Elements) {
				e.TrainedClass = e.ActualClass;
				e.TrainedTypeOfSet = e.TypeOfSet;
			}
			TrainedRoi = (RoiShape)Roi.Clone();
		}

		/// <summary>
		/// Releases the collected statistics and both ROIs after the base cleanup.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			foreach(var t in heatmapStatisticsList)
				t.Dispose();
			heatmapStatisticsList.Clear();
			Roi?.Dispose();
			TrainedRoi?.Dispose();
		}

		/// <summary>
		/// With no heatmap version, the first drawing style is used with the threshold properties.
		/// Otherwise the third style uses the sorted limits and the middle value, without the
		/// 0..255 clamping applied in GetPostTrainingData.
		/// </summary>
		protected override Image ColorizeHeatmap(Image heatmap, Image original, Region roi) {
			// This function makes flow heatmaps while exporting
			if(HeatmapVersion == null)
				return ImageHelpers.MakeHeatmapForImage_Version1(inputImage: heatmap, origin: original, roi: roi,
						minThreshold: HeatmapMinThreshold, maxThreshold: HeatmapMaxThreshold);
			else {
				var maxThreshold = Math.Max(HeatmapMaxValue, HeatmapMinValue ?? 0);
				var maxMiddle = HeatmapMiddleValue;
				var minThreshold = Math.Min(HeatmapMaxValue, HeatmapMinValue ?? 0);
				return ImageHelpers.MakeHeatmapForImage_Version3(heatm: heatmap, origin: original, roi: roi,
						minimum: minThreshold, medium: maxMiddle, maximum: maxThreshold);
			}
		}

		/// <summary>
		/// Copies the thresholds file only when it exists, keeping edited T1/T2 with the exported
		/// project.
		/// </summary>
		internal override void ExportProject(string newRoot) {
			base.ExportProject(newRoot: newRoot);
			if(File.Exists(path: ThresholdFileXml))
				TrainingConfig.CopyFileToNewDestination(newRoot: newRoot, oldRoot: FullLocationDir, oldFilename: ThresholdFileXml);
		}

		/// <summary>
		/// Produces one entry per shape across all sets, each with the same image path and an empty
		/// ROI. The shape's boolean value picks good or bad.
		/// </summary>
		internal override IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, string fileName) {
			var result = new List<ImageWithClassAndRoi>();
			foreach(var shapesSet in shapesSets) {
				foreach(var shape in shapesSet.Shapes) {
					var data = new ImageWithClassAndRoi(imagePath: fileName) {
						Roi = new RoiShape()
					};
					if(shape.GetBool())
						data.Class = TrainingClass.TrueClass;
					else
						data.Class = TrainingClass.FalseClass;
					result.Add(item: data);
				}
			}
			return result.ToArray();
		}

		internal override bool IsShapeCompatible(IImportedShape s) {
			return s.IsBoolCompatible();
		}

		/// <summary>
		/// Copies the prediction into the label; elements without a prediction keep their label.
		/// The options are not used.
		/// </summary>
		internal override void AutoMarkElement(TrainingElement selectedElement, AutoMarkingOptions options) {
			if(selectedElement.Predicted != null)
				selectedElement.ActualClass = selectedElement.Predicted;

		}

		/// <summary>
		/// Continues only for Denoising or for the Unsupervised2 subclass. A missing "threshold"
		/// node stops before sigma is read. A value that fails to parse leaves the previous one in
		/// place.
		/// </summary>
		public override void ParseAdditionalPostTrainingData(XmlNode node) {
			if(NetworkApproach != LocalNetworkApproach.Denoising && !IsUnsupervised2Config)
				return;
			var thresholdNode = node["threshold"];
			if(thresholdNode == null)
				return;
			if(float.TryParse(thresholdNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out var threshold))
				HeatmapTrainingThreshold = threshold;
			var sigmaNode = node["sigma_val"];
			if(sigmaNode == null)
				return;
			if(float.TryParse(sigmaNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out var sigma))
				HeatmapTrainingThresholdSigma = sigma;
		}

		public string ZillinImportedQuestion { get; set; }

		/// <summary>
		/// Skips unlabeled elements. Otherwise it adds one annotation with a "Status" question
		/// answered "Pass" for good or "Fail" for bad.
		/// </summary>
		internal override void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations) {
			if(element.ActualClass == TrainingClass.None)
				return;
			var annotation = new TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin.ZillinAnnotation();
			var question = new TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin.ZillinQuestion();
			var result = element.ActualClass == TrainingClass.TrueClass ? "Pass" : "Fail";
			question.Question = "Status";
			question.Answers = new List<string> { result };
			annotation.Questions.Add(item: question);
			zillinAnnotations.Add(item: annotation);
		}

		protected override void InitTrainingElement(TrainingElement element) {
			element.Statistics = new UnsupervisedElementConfigStatistics();
		}

		/// <summary>
		/// The subclass defers entirely to the base. Global hides PatchSize, Density,
		/// NetworkApproach and Downsample. Local Denoising hides Downsample and NetworkDepth, and
		/// Contextual hides Density. Every other parameter is decided by the base.
		/// </summary>
		internal override bool IsParameterApplicable(string name) {
			if(IsUnsupervised2Config)
				return base.IsParameterApplicable(name: name);
			if(NetworkType == UnsupervisedNetwork.Global) {
				if(name == nameof(PatchSize))
					return false;
				if(name == nameof(Density))
					return false;
				if(name == nameof(NetworkApproach))
					return false;
				if(name == "Downsample")
					return false;
			}
			else {
				if(NetworkApproach == LocalNetworkApproach.Denoising) {
					if(name == "Downsample")
						return false;
					if(name == nameof(NetworkDepth))
						return false; // We want the same behavoir as AD1 denoising
				}
				if((NetworkApproach == LocalNetworkApproach.Contextual) && name == nameof(Density))
					return false;
			}
			return base.IsParameterApplicable(name: name);
		}

		protected override TrainingResultsBase CreateTrainingResult() { return new UnsupervisedResults(); }

		/// <summary>
		/// The training figures use all elements, with IsClassOf splitting them by set. The test
		/// figures use elements whose set at training time, or their current set when none was
		/// recorded, is Test. Accuracy and F1 are scaled to percent, and misclassified is false
		/// positives plus false negatives. All of these stay null when no element was scored, and
		/// the distance is set only when both averages exist.
		/// </summary>
		public override TrainingResultsBase ExportResults() {
			var result = (UnsupervisedResults)base.ExportResults();
			var trainingStatistics = ComputeStatistics(elements: Elements);
			result.Accuracy = trainingStatistics.ConfusionTable?.Accuracy * 100;
			result.F1 = trainingStatistics.ConfusionTable?.F1Score * 100;
			result.Misclassified = trainingStatistics.ConfusionTable?.FalsePositive + trainingStatistics.ConfusionTable?.FalseNegative;
			if(trainingStatistics.AvgBadScore != null && trainingStatistics.AvgGoodScore != null)
				result.Distance = Math.Abs(trainingStatistics.AvgBadScore.Value - trainingStatistics.AvgGoodScore.Value);
			var testingStatistics = ComputeStatistics(elements: Elements.Where(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Test));
			result.TestAccuracy = testingStatistics.ConfusionTable?.Accuracy * 100;
			result.TestF1 = testingStatistics.ConfusionTable?.F1Score * 100;
			result.TestMisclassified = testingStatistics.ConfusionTable?.FalsePositive + testingStatistics.ConfusionTable?.FalseNegative;
			if(testingStatistics.AvgBadScore != null && testingStatistics.AvgGoodScore != null)
				result.TestDistance = Math.Abs(testingStatistics.AvgBadScore.Value - testingStatistics.AvgGoodScore.Value);
			return result;
		}

		/// <summary>
		/// Gives the patch size in original image pixels: PatchSize 24 with Downsample 2 gives 24 ×
		/// 4 = 96.
		/// </summary>
		public override int ComputePatchSize() {
			return PatchSize * (int)Math.Pow(2, Preprocessing.Downsample);
		}

		/// <summary>
		/// Resets the label, the trained class and the prediction to None.
		/// </summary>
		public override void ClearAnnotations(TrainingElement image) {
			image.ActualClass = TrainingClass.None;
			image.TrainedClass = TrainingClass.None;
			image.Predicted = TrainingClass.None;
		}
	}
}
