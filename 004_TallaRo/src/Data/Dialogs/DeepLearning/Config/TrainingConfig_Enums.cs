/*
 * Lists the option enums used by the training configuration. Most members carry a
 * System.ComponentModel Description attribute that holds the readable label or help text for that
 * choice, and the text can be read back by reflection. Members without explicit values are
 * numbered from zero in declaration order, so reordering them changes the number behind each moved
 * name.
 */
using System.ComponentModel;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	/// <summary>
	/// Says how values of a metric are ranked. None means they are unordered, and
	/// DifferentAreWarning flags any difference as a warning.
	/// </summary>
	public enum ComparisionMethod
	{
		[Description("not ordered")] None,
		[Description("larger is better")] LargestIsBetter,
		[Description("smaller is better")] SmallestIsBetter,
		[Description("lesser/greater is warning")] DifferentAreWarning

	}

	/// <summary>
	/// Chooses whether an export covers every element or only the selected ones;
	/// ExportPointsRequested passes this value.
	/// </summary>
	public enum ExportSelectionType
	{
		All,
		SelectedOnly
	}

	public enum Unsupervised2NetworkType
	{
		[Description("Tolerant approach")] SingleClass,
		[Description("Configuration-sensitive approach")] GoldenTemplate
	}

	/// <summary>
	/// Per the descriptions, Local scans a dense grid of windows, while Global resizes the whole
	/// image into a single window.
	/// </summary>
	public enum UnsupervisedNetwork
	{
		[Description("Analyze image locally (dense grid of inspection windows)")] Local,
		[Description("Analyze image globally (input image resized to a window)")]Global
	}

	public enum LocalNetworkApproach
	{
		[Description("The network tries to remove small defects by adding random dots, diagonal lines etc. and repairing the perturbed images. A single image defect creates multiple diffrent random perturbations. This approach is usually the most tolerant one.")] Denoising,
		[Description("The network learns to reconstruct valid structures from scratch, resulting in more focused output responses. Suitable for defects represented by object removal, broken lines etc.")] Contextual,
		[Description("The network reconstructs valid structures but it is able to extract important features from input. Network ignores random noise, works best with well structured images and shapes reflected as image features (engine part silkscreens, torq markings).")] Featurewise
	}


	/// <summary>
	/// Ordered from Low to High; Messages.DensityDescription says that higher density gives more
	/// precise heatmaps at the cost of longer execution time.
	/// </summary>
	public enum LocalNetworkDensity
	{
		Low,
		Medium,
		High
	}




	/// <summary>
	/// The two members differ only in the width of the margin drawn around detected features.
	/// </summary>
	public enum SupervisedTrainingNetworkType
	{
		[Description("Train the model to return features' locations with narrow margins. Better for cases like silkscreens, torx holes, punctures etc.")] DetectFeatures1,
		[Description("Train the model to return location of features with wide margin zones. Better for cases like shaft closout")] DetectFeatures2
	}


	/// <summary>
	/// The three DetectAnomalies1Local members form a Low, Medium, High series. DetectAnomalies3
	/// and DetectAnomalies4 are separate choices, and the last one is described as the default.
	/// </summary>
	public enum LocalSemiunsupervisedArchitecture
	{
		[Description("Higher value is recommended when any object may require smaller patch detail level not to lose its features.")]
		DetectAnomalies1LocalLow,
		[Description("Model with enhanced adaptability to variation of image quality, alignment and presence of noise.")]
		DetectAnomalies1LocalMedium,
		[Description("Use only in presence of high variability of the image structure.")]
		DetectAnomalies1LocalHigh,
		[Description("Higher depth may improve performance on simple images. Note that analyzed object must not change position prominently.")]
		DetectAnomalies3,
		[Description("The default classification algorithm, offering lower computational effort at the cost of potentially worse effectiveness.")]
		DetectAnomalies4
	}
}
