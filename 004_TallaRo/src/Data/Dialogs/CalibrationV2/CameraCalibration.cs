/*
 * Calibrates a camera from a set of calibration images and keeps the resulting model, its error
 * statistics and the shared image size. FindCalibrationBoards runs first: it loads each usable
 * image, detects the board and fills in each element's image and world points. PerformCalibration
 * then passes the elements that have both point sets to the configured estimator. The detector's
 * spacing is passed along with them. The instance owns Result and the standard-deviation model
 * inside Errors, and it disposes them when they are replaced or when Dispose runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravaRex;
using BravaRexKit;
using System.Threading;
using System.Threading.Tasks;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	public class CameraCalibration : IDisposable
	{
		public CameraParametersEstimator CameraParametersEstimator { get; set; }
		public PointsDetector PointsDetector { get; set; }
		public AnyCameraModelTextSerializer Result { get; set; }
		public CalibrationErrors Errors { get; set; }
		//results
		public int ImageWidth { get; set; }
		public int ImageHeight { get; set; }

		/// <summary>
		/// The defaults are a circles detector and a pinhole estimator, and both can be swapped
		/// through the properties.
		/// </summary>
		public CameraCalibration()
		{
			PointsDetector = new CirclesDetector();
			CameraParametersEstimator = new PinholeEstimator();
		}

		public bool PerformCalibration(ManualResetEventSlim cancel, List<CalibrationElement> images)
		{
			// The previous result and standard-deviation model are released first, so a failed or
			// cancelled run leaves both null rather than stale.
			Result?.Dispose();
			Result = null;

			Errors?.CameraModelStdDev.Dispose();
			Errors = null;

			// Elements whose detection failed have null point arrays and are left out, though
			// every element still gets IsNew cleared at the end.
			var imageData = images.Where(i => i.ImagePoints != null && i.WorldPlanePoints != null).ToList();

			//validation
			if (!imageData.Any())
				return false;
			var refFormat = imageData.First().ImageFormat;
			// All calibration images must share one format, because the estimator receives a
			// single width and height.
			if (imageData.Any(fg => fg.ImageFormat != refFormat))
				return false;

			ImageWidth = refFormat.Width;
			ImageHeight = refFormat.Height;

			//Perform calibration
			if (cancel.IsSet)
				return false;
			AnyCameraModel result;
			CalibrationErrors error;
			CameraParametersEstimator.Calibrate(ImageWidth, ImageHeight, imageData, PointsDetector.GetSpacing(), out result, out error);

			Result?.Dispose();
			Result = null;
			// Cancellation is checked again after the estimator call, and in that case the
			// computed model is not stored.
			if (cancel.IsSet)
				return false;

			//Finish
			Result = new AnyCameraModelTextSerializer();
			Result.Value = result;
			Errors = error;
			foreach (var img in images)
				img.IsNew = false;

			return true;
		}


		public static bool FindCalibrationBoards(ManualResetEventSlim cancel, PointsDetector detector,
			List<CalibrationElement> images, bool fast = false)
		{
			// Points from an earlier run are cleared up front, so invalid or skipped images end
			// with no points.
			foreach (var image in images)
			{
				image.WorldPlanePoints = null;
				image.ImagePoints = null;
				image.ReprojectionErrorSegments = null;
			}
			var imagesToFind = images.Where(i => !i.Invalid);
			string errorMessage = string.Empty;
			// Detection runs in parallel, one image per task, and state.Break stops further images
			// from being started on cancellation or error.
			Parallel.ForEach(imagesToFind, (image, state) =>
				{
					if (cancel.IsSet)
					{
						state.Break();
						return;
					}
					using (var loadedImage = new Image())
					{
						BravaRexKit.AVL.LoadImage(image.FullFilePath, false, loadedImage);
						try
						{
							NullableRef<List<Point2D>> pointsFound = BravaRex.Nullable.Create<List<Point2D>>();
							NullableRef<List<Point2D>> worldPointsFound = BravaRex.Nullable.Create<List<Point2D>>();

							detector.FindPoints(loadedImage, null, fast, pointsFound, worldPointsFound);
							// Writes to the elements are serialised under the list's lock.
							lock (images)
							{
								image.ImagePoints = pointsFound.HasValue ? pointsFound.Value.ToArray() : null;
								image.WorldPlanePoints = worldPointsFound.HasValue ? worldPointsFound.Value.ToArray() : null;
								image.IsNew = false;
							}
						}
						catch (Exception e)
						{
							// Only one message survives if several images throw.
							errorMessage = e.Message;
							state.Break();
						}
					}
				});
			// On any detection error, every element's points are wiped again before the exception
			// is raised, so no partial result remains.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				foreach(var image in images)
				{
					image.WorldPlanePoints = null;
					image.ImagePoints = null;
					image.ReprojectionErrorSegments = null;
				}
				throw new Exception(errorMessage);
			}
			// Returns false when cancelled or when no element reports BoardFound.
			if (cancel.IsSet || !images.Any(i => i.BoardFound))
				return false;
			return true;
		}


		public static bool FindBoardPoints(PointsDetector detector, CalibrationElement element,
			ref TransformEstimationGrid grid, out List<Point2D> calculatedPoints, bool fast = false)
		{
			calculatedPoints = new List<Point2D>();
			if (element.Invalid)
			{
				grid.TransformPoints = null;
				return false;
			}
			NullableRef<List<Point2D>> pointsFound = BravaRex.Nullable.Create<List<Point2D>>();
			NullableRef<List<Point2D>> tmpWorldPoints = BravaRex.Nullable.Create<List<Point2D>>();
			using (var loadedImage = new Image())
			{
				BravaRexKit.AVL.LoadImage(element.FullFilePath, false, loadedImage);
				Region fgRegion = null;
				// An optional bounding rectangle is turned into a region that limits where the
				// detector searches.
				if (grid.BoundingRectangle.HasValue)
				{
					fgRegion = new Region();
					BravaRexKit.AVL.CreateRectangleRegion(grid.BoundingRectangle.Value, null, loadedImage.Width, loadedImage.Height, fgRegion);
				}
				detector.FindPoints(loadedImage, fgRegion.RegionOrNil(loadedImage), fast, pointsFound, tmpWorldPoints);
				fgRegion?.Dispose();
			}
			// Can fail
			if (!pointsFound.HasValue || !tmpWorldPoints.HasValue)
			{
				grid.TransformPoints = null;
				return false;
			}
			if (!pointsFound.Value.Any() || !tmpWorldPoints.Value.Any())
			{
				grid.TransformPoints = null;
				return false;
			}
			// The i-th detected image point is paired with the i-th world point, so 3 found points
			// yield 3 TransformEstimationPoints.
			grid.TransformPoints = pointsFound.Value.Select((t, i) => new TransformEstimationPoint(t, tmpWorldPoints.Value[i])).ToArray();
			calculatedPoints = tmpWorldPoints.Value;
			return grid.TransformPoints.Length > 0;
		}

		public static bool FindBoardPoints_Multigrid(PointsDetector detector, ref List<TransformEstimationGrid> grids,
			out List<List<Point2D>> calculatedPoints, bool fast = false)
		{
			calculatedPoints = new List<List<Point2D>>();
			var successCount = 0;
			foreach(var grid in grids)
			{
				List<Point2D> tmpPoints;
				var tmpGrid = grid;
				// Each grid is passed to FindBoardPoints as a local copy.
				if (FindBoardPoints(detector, (CalibrationElement)tmpGrid.Element, ref tmpGrid, out tmpPoints, fast))
				{
					successCount++;
					calculatedPoints.Add(tmpPoints);
				}
			}
			// True only if every grid succeeded, and also for an empty list. calculatedPoints
			// holds entries for successes only, so its indices need not match the grids.
			return successCount == grids.Count;
		}


		public void CreateCoveredRegion(List<CalibrationElement> images, ref Image coveredImage)
		{
			var images2 = images.Where(i => i.BoardFound).ToList();
			if (!images2.Any())
				return;

			List<Region> tmp = new List<Region>();
			foreach (var image in images2)
			{
				//search radius
				var firstPoint = image.ImagePoints[0];
				var secondPoint = image.ImagePoints[1];
				// The search radius is 1.3 times the distance between the first two points, so
				// points at (0,0) and (10,0) give radius 13 and a 26×26 box around each point.
				var radius = (int)(Math.Sqrt((firstPoint.X - secondPoint.X) * (firstPoint.X - secondPoint.X) + (firstPoint.Y - secondPoint.Y) * (firstPoint.Y - secondPoint.Y))*1.3);

				foreach (var point in image.ImagePoints)
				{
					Box box = new Box((int)(point.X - radius), (int)(point.Y - radius), 2 * radius, 2 * radius);
					Region region = new Region();
					var format = image.ImageFormat;
					BravaRexKit.AVL.CreateBoxRegion(box, format.Width, format.Height, region);
					tmp.Add(region);
				}
			}
			using (Region region = new Region())
			{
				// The union of all boxes is painted white into coveredImage, and the temporary
				// regions are disposed afterwards.
				BravaRexKit.AVL.RegionUnion_OfArray(tmp.ToArray(), region);
				BravaRexKit.AVL.DrawRegion(coveredImage, region, Pixel.White);
			}
			foreach (var region in tmp)
			{
				region.Dispose();
			}
		}

		public void Reset()
		{
			Result = null;
		}

		public void Dispose()
		{
			Result?.Dispose();
			Errors?.CameraModelStdDev?.Dispose();
		}
	}
}
