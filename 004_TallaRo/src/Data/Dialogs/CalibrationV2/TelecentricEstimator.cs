/*
 * Estimates a telecentric camera model from the images' point correspondences. The grid spacing is
 * forwarded to the library, or 1.0 when it is null. Both typed models are converted to
 * AnyCameraModel and disposed on exit. The estimate and the error statistics are then returned
 * through UpdateError.
 */
using BravaRex;
using BravaRexKit;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	public class TelecentricEstimator : CameraParametersEstimator
	{
		public override void Calibrate(int imageWidth, int imageHeight, List<CalibrationElement> images,
			float? spacing, out AnyCameraModel cameraModel, out CalibrationErrors errors)
		{

			var rmsErrors = new List<float>();
			var reprojectionErrorSegments = new List<List<Segment2D>>();
			using (var r = new TelecentricCameraModel())
			using (var rStdDev = new TelecentricCameraModel())
			{
				float rmsError;
				var correspondances = GetAnnotatedPoints(images);
				// With a null spacing, 1.0 is used.
				AVL.CalibrateCamera_Telecentric(correspondances, spacing ?? 1.0f, imageWidth, imageHeight, DistortionType,
					ImagePointsStandardDeviation, r, rStdDev, out rmsError, rmsErrors, reprojectionErrorSegments);
				var anyCameraModel = new AnyCameraModel();
				var anyCameraModel_StdDev = new AnyCameraModel();
				AVL.TelecentricCameraModelToAnyCameraModel(r, anyCameraModel);
				AVL.TelecentricCameraModelToAnyCameraModel(rStdDev, anyCameraModel_StdDev);

				cameraModel = anyCameraModel;

				UpdateError(images, anyCameraModel_StdDev, rmsError, rmsErrors, reprojectionErrorSegments, out errors);
			}
		}
	}
}
