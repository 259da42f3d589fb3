/*
 * Estimates a pinhole camera model from the images' point correspondences, and the optional
 * FocalLength is passed through to the library. The typed model and its standard-deviation model
 * are converted to AnyCameraModel, and both typed models are disposed on exit. The spacing
 * argument is not used here.
 */
using System.Collections.Generic;
using BravaRex;
using BravaRexKit;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	public class PinholeEstimator : CameraParametersEstimator
	{
		public float? FocalLength { get; set; } = null;

		public override void Calibrate(int imageWidth, int imageHeight, List<CalibrationElement> images, float? spacing, out AnyCameraModel cameraModel, out CalibrationErrors errors)
		{
			var rmsErrors = new List<float>();
			var reprojectionErrorSegments = new List<List<Segment2D>>();

			using (var r = new PinholeCameraModel())
			using (var rStdDev = new PinholeCameraModel())
			{
				float rmsError;
				AVL.CalibrateCamera_Pinhole(GetAnnotatedPoints(images), imageWidth, imageHeight,
					DistortionType, ImagePointsStandardDeviation, FocalLength, r, rStdDev,
					out rmsError, rmsErrors, reprojectionErrorSegments);

				var anyCameraModel = new AnyCameraModel();
				var anyCameraModel_StdDev = new AnyCameraModel();
				AVL.PinholeCameraModelToAnyCameraModel(r, anyCameraModel);
				AVL.PinholeCameraModelToAnyCameraModel(rStdDev, anyCameraModel_StdDev);

				cameraModel = anyCameraModel;

				// The converted standard-deviation model becomes owned by the returned
				// CalibrationErrors.
				UpdateError(images, anyCameraModel_StdDev, rmsError, rmsErrors, reprojectionErrorSegments, out errors);
			}
		}
	}
}
