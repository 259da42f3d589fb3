using BravaRex.Designers;

namespace TallaRo.Data.Dialogs
{
	/// <summary>
	/// Model settings as saved to and loaded from an XML file; the image and region travel as
	/// binary blobs (see InternalModelParameters.Export and Assign).
	/// </summary>
	public class ModelParameters
	{
		public int MinPyramidLevel { get; set; }
		public int? MaxPyramidLevel { get; set; }
		public float SmoothingStdDev { get; set; }
		public float EdgeMagnitudeThreshold { get; set; }
		public float EdgeHysteresis { get; set; }
		public float MinAngle { get; set; }
		public float MaxAngle { get; set; }
		public float AnglePrecision { get; set; }
		public float MinScale { get; set; }
		public float MaxScale { get; set; }
		public float ScalePrecision { get; set; }
		public float EdgeCompleteness { get; set; }

		public BravaRex.Rectangle2D? ReferenceFrame { get; set; }

		public bool AllowComplexityLevelChange { get; set; }
		public ComplexityLevel ComplexityLevel { get; set; }
		public bool UpdatePreviews { get; set; }
		public bool ShowEdges { get; set; }
		public bool ShowPoint { get; set; }

		public byte[] SerializedImage { get; set; }
		public byte[] SerializedRegion { get; set; }
	}
}
