/*
 * Configures the second anomaly-detection training mode, which runs as either a single-class
 * network or a golden-template network, as chosen by NetworkType2. Nearly every override branches
 * on that value: it picks which settings are serialized and shown, the heatmap range, the scoring
 * routine, the patch size and the default data written out. Golden-template mode also derives a
 * feature vector length from ModelComplexity and estimates the model size from the first element's
 * image size. CheckTrainingPreconditions uses that estimate to warn before training a model above
 * 1000 MB. Unsupervised2TrainingConfigFacade exposes these settings for editing and calls
 * IsParameterApplicable to decide which ones are visible.
 */
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using BravaRex;
using BravaRexKit;
using Common;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using FileSize = TallaRo.FileSize;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [XmlRoot("Configuration")]
    public class Unsupervised2TrainingConfig : UnsupervisedTrainingConfig
    {
        /// <summary>
        /// Feature map levels used by the golden-template patch size and model size calculations;
        /// the constructor sets a single level 4, and nothing here changes it.
        /// </summary>
        private List<int> featureMapLevels;

        /// <summary>
        /// The facade exposes this as NetworkType, and PropertyChanged compares against that facade
        /// name, not this one.
        /// </summary>
        public Unsupervised2NetworkType NetworkType2 { get; set; }

        /// <summary>
        /// Golden-template heatmaps are centred on 128, the same middle value that
        /// GetPostTrainingData and SerializeDefaultData write.
        /// </summary>
        [XmlIgnore]
        public override int HeatmapMiddleValue
        {
            get
            {
                if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
                {
                    return 128;
                }
                return base.HeatmapMiddleValue;
            }
        }

        /// <summary>
        /// Squares ModelComplexity + 4 and rounds down to a multiple of 16 by integer division: the
        /// default 20 gives 24² = 576, already a multiple of 16, while 1 gives 25, which becomes
        /// 16.
        /// </summary>
        private int FeatureVectorLength => ((int)Math.Pow(ModelComplexity + 4, 2)) / 16 * 16;

        /// <summary>
        /// Inverse of FeatureVectorLength: rounds down to a multiple of 16, takes the square root,
        /// subtracts 4 and truncates; 576 gives 20, and 600 becomes 592, whose root 24.33 also
        /// yields 20.
        /// </summary>
        internal void ModelComplexityFromFeatureVectorLength(int value)
        {
            ModelComplexity = (int)(Math.Sqrt(value / 16 * 16) - 4);
        }

        /// <summary>
        /// MaxTranslation is the value written under the NonLocality node, so the mapping is one to
        /// one.
        /// </summary>
        internal void MaxTranslationFromNonLocality(int value)
        {
            MaxTranslation = value;
        }

        public int MaxTranslation { get; set; } = 48;
        public int ModelComplexity { get; set; } = 20;

        /// <summary>
        /// Not serialized; null for the single-class network, otherwise whatever ComputeModelSize
        /// returns, which can also be null.
        /// </summary>
        [XmlIgnore]
        public FileSize ModelSize
        {
            get
            {
                if (NetworkType2 == Unsupervised2NetworkType.SingleClass)
                {
                    return null;
                }

                return ComputeModelSize();
            }
        }

        public override string EditorName => Translator.Tr("Anomaly Detection 2");
        public override bool IsResumable => false;
        public override bool DifferentImageSizesAllowed => false;
        public override ScoreType ScoreType => ScoreType.None;
        public override bool CropImageToRoiOnSolution => true;
        /// <summary>
        /// With feature map level 4, a golden-template patch is 32 pixels before downsampling.
        /// </summary>
        public Unsupervised2TrainingConfig() : base()
        {
            PatchSize = 64;
            featureMapLevels = new List<int> { 4 };
        }

        /// <summary>
        /// Writes only the nodes of the selected network: patch size, density and depth for single
        /// class, non-locality and feature vector length for golden template; any other
        /// NetworkType2 value writes nothing.
        /// </summary>
        protected override void SerializeAlgorithmSettings(XmlElement root)
        {
            if (NetworkType2 == Unsupervised2NetworkType.SingleClass)
            {
                root.AddNode("NetworkType", "DetectAnomalies2");
                root.AddNode("PatchSize", PatchSize);
                root.AddNode("Density", Density);
                root.AddNode("NetworkDepth", NetworkDepth);
            }
            
            if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
            {
                root.AddNode("NetworkType", "DetectAnomalies7");
                root.AddNode("NonLocality", MaxTranslation);
                root.AddNode("FeatureVectorLength", FeatureVectorLength);
            }
        }

        public override PropertyFacade GetPropertiesFacade()
        {
            return new Unsupervised2TrainingConfigFacade(this);
        }

        /// <summary>
        /// The reconstructed image from the solver serves as the heatmap unchanged; the relevant
        /// image and postprocessing parameters are not used.
        /// </summary>
        protected override Image GetHeatmap(Image relevantImg, Image reconstructedImage,
            SerializationPostprocessingParameters postprocessingParams)
        {
            return reconstructedImage;
        }

        /// <summary>
        /// Golden template scores with a separate library routine called with the fixed arguments
        /// 127.5 and 0; other types use the routine that takes only the heatmap and the ROI.
        /// </summary>
        protected override float CalculateScore(Image heatmap, Region roi, Box roiBoundingBox)
        {
            if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
            {
                AVL.DL_ScoreHeatmap3_Internal(heatmap, roi, 127.5f, 0f, out float heatmapScore);
                return heatmapScore;
            }
            else
            {
                AVL.DL_ScoreHeatmap2_Internal(heatmap, roi, out float heatmapScore);
                return heatmapScore;
            }
        }

        internal override void ParseSolvingResults(
            TrainingElement element,
            SolutionRequestAnswer requestAnswer,
            SolutionResultData solutionResult)
        {
            SerializationPostprocessingParameters postprocessingParams = requestAnswer.Answer.Parameters.Postprocessing;
            // Models older than version 1.6 are passed on as legacy to the shared heatmap
            // processing.
            bool legacyModel = requestAnswer.Answer.ModelVersion < new ModelVersion(1, 6);
            Box roiBoundingBoxSerialized = requestAnswer.RoiBoundingBox;
            Region roiRegion = requestAnswer.RoiRegion;

            ProcessSimpleHeataps(element, solutionResult, postprocessingParams, legacyModel, roiBoundingBoxSerialized, roiRegion);
        }

        protected override void InitTrainingElement(TrainingElement element)
        {
            element.Statistics = new Unsupervised2ElementConfigStatistics();
        }

        /// <summary>
        /// Golden template shows MaxTranslation, ModelComplexity and ModelSize and hides depth,
        /// density and patch size; single class does the reverse. NetworkApproach is never
        /// applicable, and other names go to the base class.
        /// </summary>
        internal override bool IsParameterApplicable(string name)
        {
            bool isGoldenTemplate = NetworkType2 == Unsupervised2NetworkType.GoldenTemplate;
            if (name == nameof(MaxTranslation)) return isGoldenTemplate;
            if (name == nameof(ModelComplexity)) return isGoldenTemplate;
            if (name == nameof(NetworkDepth)) return !isGoldenTemplate;
            if (name == nameof(Density)) return !isGoldenTemplate;
            if (name == nameof(PatchSize)) return !isGoldenTemplate;
            if (name == nameof(ModelSize)) return isGoldenTemplate;
            if (name == nameof(NetworkApproach)) return false;
            return base.IsParameterApplicable(name);
        }

        /// <summary>
        /// Refreshes the general statistics after the base class has taken in the new elements.
        /// </summary>
        public override void OnElementsAdded(List<TrainingElement> addedElements)
        {
            base.OnElementsAdded(addedElements);
            Controller.UpdateGeneralStatistics();
        }

        public override void ShowElementInEditor(TrainingElement element)
        {
            base.ShowElementInEditor(element);
            Controller.UpdateGeneralStatistics();
        }

        /// <summary>
        /// Golden template: 2 × 2^deepest level × 2^Downsample, so level 4 with Downsample 1 gives
        /// 2 × 16 × 2 = 64; single class scales PatchSize by 2^Downsample, turning 64 into 128.
        /// </summary>
        public override int ComputePatchSize()
        {
            if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
            {
                int deepestMapLevel = featureMapLevels.Max();
                return (int)(2.0 * Math.Pow(2, deepestMapLevel) * (int)Math.Pow(2.0, this.Preprocessing.Downsample));
            }
            return this.PatchSize * (int)Math.Pow(2.0, Preprocessing.Downsample);
        }

        /// <summary>
        /// MaxTranslation scaled by 2^Downsample plus the patch size; with defaults and no
        /// downsampling this is 48 + 32 = 80 for golden template and 48 + 64 = 112 for single
        /// class.
        /// </summary>
        public float ComputeMaxTranslation()
        {
            return (float)(MaxTranslation * Math.Pow(2.0, this.Preprocessing.Downsample)) + ComputePatchSize();
        }

        /// <summary>
        /// Golden template uses a fixed 112–160 range around the middle value 128.
        /// </summary>
        public override void UpdateHeatmapValues()
        {
            if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
            {
                this.HeatmapMaxValue = 160;
                this.HeatmapMinValue = 112;
            }
            else
            {
                base.UpdateHeatmapValues();
            }
        }

        /// <summary>
        /// Base checks run first. A golden-template estimate above 1000 MB then prompts unless
        /// automatic training is enabled, and any answer other than Yes stops training. A null
        /// ModelSize makes the comparison false, so no prompt appears.
        /// </summary>
        public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
        {
            if (!base.CheckTrainingPreconditions(ref problematicElement))
            {
                return false;
            }

            if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate && (ModelSize?.TotalMegaBytes > 1000) && !Controller.IsAutomaticTrainingEnabled)
            {
                MessageBoxParameters parameters = new MessageBoxParameters();
                parameters.Header = ZENLEVIO.Common.Translator.Tr("Training will result in a very large model");
                parameters.Message = ZENLEVIO.Common.Translator.Tr("The expected model size is very large and may not be suitable for GPUs with less memory. Do you want to continue anyway?");
                parameters.Buttons = MessageBoxButtons.YesNo;
                var result = Controller.ShowMessageBox(parameters);
                if (result != DialogResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Golden template overwrites the heatmap minimum, middle and maximum from the base data
        /// with 112, 128 and 160.
        /// </summary>
        internal override Dictionary<string, string> GetPostTrainingData()
        {
            Dictionary<string, string> data = base.GetPostTrainingData();
            if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
            {
                data["HeatMapMinimum"] = "112";
                data["HeatMapMiddle"] = "128";
                data["HeatMapMaximum"] = "160";
            }
            return data;
        }

        /// <summary>
        /// Golden template builds its own DefaultData element with fixed values instead of the base
        /// class's.
        /// </summary>
        protected override void SerializeDefaultData(XmlDocument document, XmlElement root)
        {
            if (NetworkType2 != Unsupervised2NetworkType.GoldenTemplate)
            {
                base.SerializeDefaultData(document, root);
                return;
            }

            XmlElement defaultdata = document.CreateElement("DefaultData");
            root.AppendChild(defaultdata);

            defaultdata.AddNode("T1", 98);
            defaultdata.AddNode("T2", 158);
            defaultdata.AddNode("HeatMapMinimum", 112);
            defaultdata.AddNode("HeatMapMiddle", 128);
            defaultdata.AddNode("HeatMapMaximum", 160);
        }

        /// <summary>
        /// Switching the facade's NetworkType to golden template zeroes noise and luminance before
        /// the base class handles the change, in line with the facade's golden-template defaults of
        /// 0.
        /// </summary>
        public override void PropertyChanged(string name, object value)
        {
            if (name == "NetworkType" && (Unsupervised2NetworkType)value == Unsupervised2NetworkType.GoldenTemplate)
            {
                Augmentations.Noise = 0;
                Augmentations.Luminance = 0;
            }

            base.PropertyChanged(name, value);
        }

        /// <summary>
        /// Uses the first element's width and height with downsampling, feature map levels,
        /// MaxTranslation and the feature vector length; returns null when there are no elements or
        /// the type is not golden template.
        /// </summary>
        private FileSize ComputeModelSize()
        {
            long? estimatedModelSize = null;

            TrainingElement firstElement = Elements.FirstOrDefault();
            if (firstElement != null)
            {
                if (NetworkType2 == Unsupervised2NetworkType.GoldenTemplate)
                {
                    AVL.DL_CalculateDA7ModelSize_Internal(
                        firstElement.ImageSize.Width,
                        firstElement.ImageSize.Height,
                        Preprocessing.Downsample,
                        featureMapLevels,
                        MaxTranslation,
                        FeatureVectorLength,
                        out float modelSize);
                    estimatedModelSize = (long)modelSize;
                }
            }

            if (estimatedModelSize != null)
            {
                return new FileSize(estimatedModelSize.Value);
            }
            return null;
        }
    }
}
