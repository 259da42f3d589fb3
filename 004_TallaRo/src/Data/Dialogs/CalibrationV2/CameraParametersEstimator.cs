/*
 * Defines the base for camera-model estimators, which hold the shared distortion type and point
 * standard-deviation settings. It also provides helpers that subclasses call before and after the
 * library calibration routine. GetAnnotatedPoints builds the per-image point correspondences, and
 * UpdateError packs the library's outputs into CalibrationErrors and writes per-image results
 * back.
 */
using BravaRex;
using BravaRexKit;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	/// <summary>
	/// These attributes let XmlSerializer read and write either concrete estimator through the
	/// abstract type.
	/// </summary>
	[XmlInclude(typeof(PinholeEstimator))]
	[XmlInclude(typeof(TelecentricEstimator))]
	public abstract class CameraParametersEstimator
	{
		public LensDistortionModelType DistortionType { get; set; } = LensDistortionModelType.Polynomial;
		public float ImagePointsStandardDeviation { get; set; } = 0.1f;

		public abstract void Calibrate(int imageWidth, int imageHeight, List<CalibrationElement> images, float? spacing, out AnyCameraModel cameraModel, out CalibrationErrors errors);

		protected void UpdateError(List<CalibrationElement> images, AnyCameraModel tmpCameraModelStdDev2,
			float rmsError, IList<float> maxReprojectionErrors, List<List<Segment2D>> reprojectionErrorSegments, out CalibrationErrors errors)
		{
			errors = new CalibrationErrors();
			errors.CameraModelStdDev?.Dispose();
			errors.CameraModelStdDev = new AnyCameraModelTextSerializer();
			errors.CameraModelStdDev.Value = tmpCameraModelStdDev2;
			errors.RmsError = rmsError;
			// Min and max are taken over the per-image maximum errors, and they stay unset when
			// that list is empty.
			if (maxReprojectionErrors.Any())
			{
				errors.RmsErrorMax = maxReprojectionErrors.Max();
				errors.RmsErrorMin = maxReprojectionErrors.Min();
			}
			// The error lists are indexed in the same order as images, so the list passed here
			// must be the one given to the calibration call.
			for (int i = 0; i < maxReprojectionErrors.Count; ++i)
			{
				images[i].MaxReprojectionError = maxReprojectionErrors[i];
				images[i].ReprojectionErrorSegments = reprojectionErrorSegments[i];
			}
		}

		protected IList<IList<AnnotatedPoint2D>> GetAnnotatedPoints(IEnumerable<CalibrationElement> images)
		{
			var annotatedPoints = new List<IList<AnnotatedPoint2D>>();
			foreach (var image in images)
			{
				var imagePoints = new List<AnnotatedPoint2D>();
				// The count comes from WorldPlanePoints, and ImagePoints is read at the same
				// indices.
				for (int i = 0; i < image.WorldPlanePoints.Length; ++i)
				{
					imagePoints.Add(new AnnotatedPoint2D(image.ImagePoints[i], image.WorldPlanePoints[i]));
				}
				annotatedPoints.Add(imagePoints);
			}
			return annotatedPoints;
		}
	}
}
