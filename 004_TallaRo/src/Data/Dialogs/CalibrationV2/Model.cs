/*
 * Holds one camera calibration session: a list of calibration image elements and three stages,
 * camera calibration, transform estimation and spatial map generation, where each later stage
 * takes the earlier stages' results as input. Callers import images, check a stage with its
 * IsConfigurationValid method, then run it; the Reset methods clear a stage's results, and
 * PluginType decides which stage's result counts for saving and export. The model is stored as
 * XML: Serialize turns each transform grid's element reference into an index into Elements, and
 * Deserialize turns the index back. After deserialization, RestoreDataAfterDeserialization
 * reattaches the elements, reloads their thumbnails from WorkingDirectory and flags elements whose
 * format differs from the majority. The model owns the elements, the covered-region bitmap and the
 * stage objects, and disposes all of them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using ZENLEVIO.Common;
using Garmetra;
using BravaRex;
using BravaRexKit;
using ThumbnailManager;
using AVL = BravaRexKit.AVL;
using Image = System.Drawing.Image;
using Path = System.IO.Path;
using Size = System.Drawing.Size;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	/// <summary>
	/// Main data class for all camera calibration plugins.
	/// </summary>
	public class Model : IModel, TrainingEditorBase.ITrainingEditorBaseModel, IDisposable, IElementsProvider
	{
		[XmlIgnore]
		public const int CurrentVersion = 7;

		/// <summary>
		/// Static, so the size is shared by every Model instance; XmlSerializer also skips static
		/// members.
		/// </summary>
		[XmlIgnore]
		public static Size ThumbnailSize = new Size(140, 120);

		/// <summary>
		/// A newly constructed model reports CurrentVersion; deserialization overwrites the value
		/// when the XML contains it.
		/// </summary>
		public int? Version { get; set; } = CurrentVersion;

		[XmlIgnore]
		public ThumbsManager ThumbsManager { get; set; }

		/// <summary>
		/// Serialized in list order, and transform grids refer to elements by their position in
		/// this list, so reordering between Serialize and Deserialize would attach grids to the
		/// wrong images.
		/// </summary>
		public List<CalibrationElement> Elements = new List<CalibrationElement>();

		public CameraCalibration CameraCalibration = new CameraCalibration();

		public TransformEstimation TransformEstimation = new TransformEstimation();

		public SpatialMapGenerator SpatialMapGenerator = new SpatialMapGenerator();

		public PluginType PluginType { get; set; }

		[XmlIgnore]
		public string WorkingDirectory { get; set; }

		/// <summary>
		/// Wraps the live list, so the view reflects later additions and removals, but it cannot be
		/// used to modify the list.
		/// </summary>
		[XmlIgnore]
		public ReadOnlyCollection<CalibrationElement> ElementsReadonly => Elements.AsReadOnly();

		[XmlIgnore]
		public bool IsMultigrid => TransformEstimation.Mode == TransformEstimationMode.LabeledGrid;

		[XmlIgnore]
		public bool IsManual => TransformEstimation.Mode == TransformEstimationMode.Manual;

		[XmlIgnore]
		public bool IsOffgridOrigin => TransformEstimation.Mode == TransformEstimationMode.OffgridOrigin;

		/// <summary>
		/// XmlSerializer instances built with XmlAttributeOverrides are not cached by the
		/// framework, so the model keeps a single shared instance.
		/// </summary>
		private static readonly XmlSerializer Serializer =
			new XmlSerializer(typeof(Model), new XmlAttributeOverrides());

		/// <summary>
		/// Checks if there is any transform point found on specific calibration grid.
		/// </summary>
		public bool HasTransformPoints(int index) => (TransformEstimation.Grids?[index]?.TransformPoints?.Length ?? 0) != 0;

		/// <summary>
		/// Checks if there is any transform point found on any calibration grid.
		/// </summary>
		public bool HasTransformPoints_Multigrid() => TransformEstimation.Grids.Any(g => (g.TransformPoints?.Length ?? 0) != 0);

		/// <summary>
		/// Mirrors SetParameters field for field, so a set taken here and passed back restores the
		/// same configuration.
		/// </summary>
		public ParametersSet GetParameters() => new ParametersSet
		{
			CameraParametersEstimator = CameraCalibration.CameraParametersEstimator,
			CalibrationPointsDetector = CameraCalibration.PointsDetector,
			TransformEstimationBoardDetector = TransformEstimation.PointsDetector,
			TransformEstimationGrids = TransformEstimation.Grids,
			TransformEstimationMode = TransformEstimation.Mode,
			TransformInvertedWorldY = TransformEstimation.InvertedWorldY,
			WorldAxisX = TransformEstimation.WorldAxisX,
			Origin = TransformEstimation.Origin,
			BoardThickness = TransformEstimation.BoardThickness,
			SpatialMapOutputConfiguration = SpatialMapGenerator.Parameters,
		};

		/// <summary>
		/// Assigns parameters only; existing Result values in the three stages are left as they
		/// are.
		/// </summary>
		public void SetParameters(ParametersSet set)
		{
			CameraCalibration.PointsDetector = set.CalibrationPointsDetector;
			CameraCalibration.CameraParametersEstimator = set.CameraParametersEstimator;

			TransformEstimation.PointsDetector = set.TransformEstimationBoardDetector;
			TransformEstimation.Grids = set.TransformEstimationGrids;
			TransformEstimation.Mode = set.TransformEstimationMode;
			TransformEstimation.InvertedWorldY = set.TransformInvertedWorldY;
			TransformEstimation.Origin = set.Origin;
			TransformEstimation.WorldAxisX = set.WorldAxisX;
			TransformEstimation.BoardThickness = set.BoardThickness;

			SpatialMapGenerator.Parameters = set.SpatialMapOutputConfiguration;
		}

		/// <summary>
		/// Only CalibrationElement items are removed; other IElement types in the list are skipped.
		/// Each removed element is disposed, so the caller must not use it afterwards.
		/// ElementsSetChanged is not raised here.
		/// </summary>
		public void RemoveElements(List<IElement> elements)
		{
			foreach (var element in elements.OfType<CalibrationElement>())
			{
				Elements.Remove(element);
				element.Dispose();
			}
		}

		/// <summary>
		/// Each flag reports whether a stage has a result; IsSavingEnabled then follows the flag of
		/// the stage that matches PluginType.
		/// </summary>
		public PluginOptions GetSavingOptions(bool programChanged)
		{
			var options = new PluginOptions { IsCalibrationComputed = CameraCalibration.Result != null,
				IsWorldPlaneComputed = TransformEstimation.Result?.Value != null,
				IsSpatialMapComputed = SpatialMapGenerator.IsResultComputed,
				RectificationTransform = TransformEstimation.Result?.Value};
			// A PluginType outside these three cases leaves IsSavingEnabled at the PluginOptions
			// default.
			switch (PluginType)
			{
				case PluginType.AnyCameraModel:
					options.IsSavingEnabled = options.IsCalibrationComputed;
					break;
				case PluginType.RectificationTransform:
					options.IsSavingEnabled = options.IsWorldPlaneComputed;
					break;
				case PluginType.RectificationMap:
					options.IsSavingEnabled = options.IsSpatialMapComputed;
					break;
			}

			options.ProgramChanged = programChanged;
			return options;
		}

		/// <summary>
		/// Loads into the caller's AVL image and returns a bitmap created from it; the caller still
		/// owns avlImage and disposes it, as GetElementStatistics does.
		/// </summary>
		public static Image LoadImage(string path, BravaRex.Image avlImage)
		{
			AVL.LoadImage(path, false, avlImage);
			return avlImage.CreateBitmap();
		}

		/// <summary>
		/// Returns false when there is neither a covered-region bitmap nor a calibration result, so
		/// callers can tell whether anything changed.
		/// </summary>
		public bool ResetCalibration(bool resetGrids)
		{
			if (coveredImage == null && CameraCalibration.Result == null)
			{
				return false;
			}

			coveredImage?.Dispose();
			coveredImage = null;

			CameraCalibration.Result = null;

			if (resetGrids)
			{
				foreach (var element in Elements) element.ResetGrid();
			}

			return true;
		}

		/// <summary>
		/// Detection runs only on elements in the calibration set, and the covered region is
		/// rebuilt afterwards whether detection succeeded, failed or was cancelled.
		/// </summary>
		public bool FindCalibrationBoards(ManualResetEventSlim cancel)
		{
			var findPointsResult = CameraCalibration.FindCalibrationBoards(cancel, CameraCalibration.PointsDetector,
				Elements.Where(e => e.InCalibrationSet).ToList());
			UpdateCoveredRegion();
			return findPointsResult;
		}

		/// <summary>
		/// With no elements, the previous covered-region bitmap is kept unchanged.
		/// </summary>
		public void UpdateCoveredRegion()
		{
			if (!Elements.Any())
			{
				return;
			}

			// The canvas size comes from the first element, even if that element is not in the
			// calibration set; the canvas is 8-bit with three channels.
			var imageFormat = Elements.First().ImageFormat;
			var resultAvlImage = new BravaRex.Image(imageFormat.Width, imageFormat.Height, PlainType.UInt8, 3);
			// If CreateCoveredRegion throws, the old bitmap stays in place; the AVL image is
			// always disposed because the bitmap holds its own copy.
			try
			{
				CameraCalibration.CreateCoveredRegion(Elements.Where(e => e.InCalibrationSet).ToList(),
					ref resultAvlImage);
				coveredImage?.Dispose();
				coveredImage = resultAvlImage.CreateBitmap();
			}
			finally
			{
				resultAvlImage.Dispose();
			}
		}

		/// <summary>
		/// When no parameters estimator exists, DistortionType falls back to Polynomial.
		/// CoveredRegionBitmap is the model's own instance, which ResetCalibration,
		/// UpdateCoveredRegion and Dispose dispose.
		/// </summary>
		public GeneralData GetGeneralStatistics() => new GeneralData
		{
			CalibrationErrors = CameraCalibration.Errors,
			CameraModel = CameraCalibration.Result?.Value,
			DistortionType = CameraCalibration.CameraParametersEstimator?.DistortionType ??
							 LensDistortionModelType.Polynomial,
			TransformEstimationGrids = TransformEstimation.Grids,
			TransformErrors = TransformEstimation.Errors,
			Transform = TransformEstimation.Result?.Value,
			CoveredRegionBitmap = coveredImage,
		};

		/// <summary>
		/// Returns false if any element's thumbnail fails to load, but keeps going so every element
		/// gets its Parent and its format check.
		/// </summary>
		public bool RestoreDataAfterDeserialization()
		{
			var result = true;

			if (ThumbsManager == null)
			{
				ThumbsManager = new ThumbsManager();
			}

			foreach (var element in Elements)
			{
				element.Parent = this;
				var success = element.LoadThumbnail(WorkingDirectory, false);
				result &= success;
			}

			// Elements are checked against the most common format, not the first one, so a single
			// odd image is the one marked invalid.
			if (Elements.Any())
			{
				var mostSuitableImageFormat = FindMostSuitableImageFormatForSet();
				foreach (var element in Elements)
					ValidateElementFormat(mostSuitableImageFormat, element);
			}

			ThumbsManager?.SaveThumbnails();

			return result;
		}

		/// <summary>
		/// Only ever marks an element invalid; a matching format returns without clearing an
		/// earlier error, which is why ChangeElementPath clears the flags first.
		/// </summary>
		public static void ValidateElementFormat(ImageFormat format, CalibrationElement calibrationImage)
		{
			if (calibrationImage.ImageFormat == format)
			{
				return;
			}

			calibrationImage.ErrorMessage = Translator.Tr("Image has incompatible format.\n\nExpected: {0}.\nActual: {1}",
				format, calibrationImage.ImageFormat);
			calibrationImage.Invalid = true;
		}

		#region IModel implementation

		/// <summary>
		/// Elements go first, then the covered bitmap and the stages; ThumbsManager may be null if
		/// no import or restore created it.
		/// </summary>
		public void Dispose()
		{
			foreach (var item in Elements)
			{
				item.Dispose();
			}

			coveredImage?.Dispose();
			SpatialMapGenerator.Dispose();
			TransformEstimation.Dispose();
			CameraCalibration.Dispose();
			ThumbsManager?.Dispose();
		}

		/// <summary>
		/// Returns a new list, so adding to or removing from it does not change Elements.
		/// </summary>
		public List<IElement> GetElements() => Elements.OfType<IElement>().ToList();

		/// <summary>
		/// Parses the paths, creates elements and adds them to the list.
		/// The paths not found or invalid are reported all together. If any path fails, then all are invalid, no images are loaded.
		/// </summary>
		public bool ImportElements(string[] paths, ImageSetType setType, out string errorMessage)
		{
			errorMessage = string.Empty;
			var newCalibrationImages = new List<CalibrationElement>();
			// Seeded from the first existing element so new images must match the current set; for
			// example, with 640x480 images already loaded, a 1280x720 file rejects the whole
			// import.
			ImageFormat? usedFormat = null;

			if (Elements.Any())
			{
				var firstItem = Elements.First();
				usedFormat = firstItem.ImageFormat;
			}

			if (ThumbsManager == null) ThumbsManager = new ThumbsManager();

			foreach (var path in paths)
			{
				CalibrationElement calibrationImage = null;
				bool corrupted = false;

				try
				{
					if (File.Exists(path))
					{
						// The stored path is relative to WorkingDirectory when one is set,
						// otherwise the path is used as given.
						var relativePath = path;
						if (!string.IsNullOrEmpty(WorkingDirectory))
							relativePath = path.ToRelative(WorkingDirectory);
						calibrationImage = new CalibrationElement(relativePath, WorkingDirectory, this);
						if (calibrationImage.Invalid)
						{
							corrupted = true;
							errorMessage = Translator.Tr("Invalid image file.", path);
						}
						else if (calibrationImage.ImageFormat.Type != PlainType.UInt8)
						{
							corrupted = true;
							errorMessage = Translator.Tr("Unsupported image pixel type {1} in file {0}.", path, calibrationImage.ImageFormat.Type);
						}
					}
					else
					{
						corrupted = true;
						errorMessage = Translator.Tr("File not found: {0}", path);
					}
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
					corrupted = true;
				}

				// On any failure, the elements created earlier in this call are disposed and
				// nothing is added to Elements.
				if (corrupted)
				{
					foreach (var calibrationImageToRemove in newCalibrationImages)
					{
						calibrationImageToRemove.Dispose();
					}

					return false;
				}

				calibrationImage.Set = setType;
				var imageFormat = calibrationImage.ImageFormat;
				// IsNew marks images added by this import.
				calibrationImage.IsNew = true;

				if (!usedFormat.HasValue)
				{
					usedFormat = imageFormat;
				}
				else if (usedFormat != imageFormat)
				{
					var fileName = Path.GetFileName(path);
					errorMessage = Translator.Tr(
						"Image {0} has format ({1}) and it is different from rest of loaded images ({2}). No images were loaded.",
						fileName, calibrationImage.ImageFormat, usedFormat);
					foreach (var calibrationImageToRemove in newCalibrationImages)
					{
						calibrationImageToRemove.Dispose();
					}

					return false;
				}

				newCalibrationImages.Add(calibrationImage);
			}

			ThumbsManager?.SaveThumbnails();

			// The batch is added in one step and the event is raised only after every path has
			// passed.
			Elements.AddRange(newCalibrationImages);
			ElementsSetChanged?.Invoke();

			return true;
		}

		internal void SetController(IController newController) => controller = newController;

		#endregion
		#region IElementsProvider implementation

		/// <summary>
		/// Raised by ImportElements after a successful import.
		/// </summary>
		public event Action ElementsSetChanged;

		/// <summary>
		/// Searches for the transformation points grid in image element with given index.
		/// </summary>
		public bool FindBoardPointsForTransform(IElement element, int gridIndex, ref List<List<Point2D>> worldPoints, out TransformEstimationGrid grid)
		{
			// When the grid at gridIndex is already bound to an image, that image and its bounding
			// rectangle are used and the element argument is ignored; gridIndex must be within
			// Grids whenever Grids is not null.
			if (TransformEstimation.Grids?[gridIndex]?.Element != null)
			{
				var oldGrid = TransformEstimation.Grids[gridIndex];
				// The search fills a new grid; the stored grid is left untouched until
				// ReplaceTransformPoints stores the result.
				grid = new TransformEstimationGrid(oldGrid.BoundingRectangle) { Element = oldGrid.Element };
				return TransformEstimation.FindBoard((CalibrationElement)grid.Element, ref grid, ref worldPoints);
			}
			else
			{
				// With no stored grid, the new grid gets a null bounding rectangle and the search
				// runs on the given element.
				var oldGrid = TransformEstimation.Grids?[gridIndex];
				grid = new TransformEstimationGrid(oldGrid?.BoundingRectangle);
				return TransformEstimation.FindBoard((CalibrationElement)element, ref grid, ref worldPoints);
			}
		}

		/// <summary>
		/// Searches for transformation points on all grids.
		/// </summary>
		public bool FindBoardPointsForTransform_Multigrid(ref List<List<Point2D>> worldPoints,
			out List<TransformEstimationGrid> grids)
		{
			// Copies each grid's element and rectangle into fresh grids, so a failed search leaves
			// the stored grids unchanged.
			grids = TransformEstimation.Grids
				.Select(grid => new TransformEstimationGrid(grid.Element, grid.BoundingRectangle)).ToList();
			return TransformEstimation.FindBoard_Multigrid(ref worldPoints, ref grids);
		}

		/// <summary>
		/// Performs reset of transform estimation and replaces transformation grid.
		/// </summary>
		public void ReplaceTransformPoints(int index, TransformEstimationGrid grid, List<Point2D> worldPoints)
		{
			// Resetting first drops any transform result computed from the old points.
			TransformEstimation.Reset();

			// For a null list, the grid is inserted once here and then written again at position 0
			// below when index is 0.
			if (TransformEstimation.Grids == null)
			{
				TransformEstimation.Grids = new List<TransformEstimationGrid> { grid };
			}

			// An index past the end appends instead of extending the list; with two grids, index 5
			// places the grid at position 2.
			if (index >= TransformEstimation.Grids.Count)
				TransformEstimation.Grids.Add(grid);
			else
				TransformEstimation.Grids[index] = grid;

			// Same rule as for grids: a null list is created and an index past the end appends.
			if (TransformEstimation.CalculatedWorldPoints == null)
				TransformEstimation.CalculatedWorldPoints = new List<List<Point2D>> { worldPoints };

			if (index >= TransformEstimation.CalculatedWorldPoints.Count)
				TransformEstimation.CalculatedWorldPoints.Add(worldPoints);
			else
				TransformEstimation.CalculatedWorldPoints[index] = worldPoints;
		}

		/// <summary>
		/// Performs reset of transform estimation and replaces transformation grids.
		/// </summary>
		public void ReplaceTransformPoints_Multigrid(List<TransformEstimationGrid> grids,
			List<List<Point2D>> worldPoints)
		{
			// Both lists are stored as given, so their counts should match the way
			// IsConfigurationValidForTransform expects in LabeledGrid mode.
			TransformEstimation.Reset();
			TransformEstimation.Grids = grids;
			TransformEstimation.CalculatedWorldPoints = worldPoints;
		}

		/// <summary>
		/// Prepares data for saved element.
		/// </summary>
		public ElementData GetElementStatistics(CalibrationElement element)
		{
			var elementData = new ElementData();

			BravaRex.Image avlImage = null;
			// A missing file gets a blank placeholder of at least 20x20 pixels, so the image is
			// never empty; remapping is then skipped because avlImage stays null.
			if (!File.Exists(element.FullFilePath))
			{
				var format = element.ImageFormat;
				elementData.Image = new Bitmap(Math.Max(20, format.Width), Math.Max(20, format.Height));
			}
			else
			{
				avlImage = new BravaRex.Image();
				elementData.Image = LoadImage(element.FullFilePath, avlImage);
			}

			elementData.BoardPoints = element.ImagePoints;
			elementData.FileName = Path.GetFileName(element.FullFilePath);
			elementData.Size = new Size(element.ImageFormat.Width, element.ImageFormat.Height);
			elementData.ErrorSegments = element.ReprojectionErrorSegments;
			elementData.RMS = element.MaxReprojectionError;

			// A remapped preview is made only for RectificationMap with a computed map; any
			// exception from remapping is swallowed and RemappedImage stays unset.
			if (PluginType == PluginType.RectificationMap && SpatialMapGenerator.IsResultComputed && avlImage != null)
			{
				try
				{
					var map = SpatialMapGenerator.Result.Map;
					using (var remapedImg = new BravaRex.Image())
					{
						if (map != null && !map.IsEmpty)
						{
							AVL.RemapImage(avlImage, map, remapedImg);
							elementData.RemappedImage = remapedImg.CreateBitmap();
						}
					}
				}
				catch (Exception)
				{
				}
			}

			// The returned bitmaps are separate from the AVL image, so the image can be disposed
			// here.
			avlImage?.Dispose();
			return elementData;
		}

		/// <summary>
		/// Calculates camera calibration.
		/// </summary>
		public bool ComputeCalibration(ManualResetEventSlim cancelEvent)
		{
			// Only elements in the calibration set are passed to the calibration.
			var images = Elements.Where(e => e.InCalibrationSet).ToList();
			var result = CameraCalibration.PerformCalibration(cancelEvent, images);
			// On cancellation, per-element points and errors are cleared, so no element keeps
			// results from the interrupted run.
			if (cancelEvent.IsSet)
			{
				foreach (var image in images)
				{
					image.WorldPlanePoints = null;
					image.ImagePoints = null;
					image.ReprojectionErrorSegments = null;
				}
			}

			return result;
		}

		/// <summary>
		/// Calculates perspective transform.
		/// </summary>
		public bool EstimateTransform(ManualResetEventSlim cancelEvent) =>
			TransformEstimation.EstimateTransform(CameraCalibration.Result?.Value, cancelEvent);

		/// <summary>
		/// Like EstimateTransform, a missing calibration is passed on as a null camera model.
		/// </summary>
		public bool EstimateTransformMultigrid(ManualResetEventSlim cancelEvent) =>
			TransformEstimation.EstimateTransform_Multigrid(CameraCalibration.Result?.Value, cancelEvent);

		public bool EstimateTransformManual(ManualResetEventSlim cancelEvent) =>
			TransformEstimation.EstimateTransformManual(CameraCalibration.Result?.Value, cancelEvent);

		/// <summary>
		/// Calculates spatial map.
		/// </summary>
		public bool CreateSpatialMap(ManualResetEventSlim cancelEvent) =>
			SpatialMapGenerator.GenerateSpatialMap(
				TransformEstimation.Result?.Value,
				CameraCalibration.Result?.Value,
				Elements.First(e => e.InSpatialMapSet));

		#endregion

		#region others

		/// <summary>
		/// Checks if there are all necessary inputs added in Ransformation tab.
		/// </summary>
		/// <param name="index">Number of board to check</param>
		public bool IsConfigurationValidForTransform(int index, out string errorMessage)
		{
			// Checks run in order and stop at the first failure, so errorMessage holds a single
			// reason.
			errorMessage = string.Empty;
			if (!Elements.Any(e => e.InTransformSet))
			{
				errorMessage = Translator.Tr("No images were added.");
				return false;
			}

			// The ! applies to a bool?, so a null grid or null point array gives null and ?? turns
			// it into false; only an existing but empty point array fails here, and a null Grids
			// list throws.
			if (!TransformEstimation.Grids[index]?.TransformPoints?.Any() ?? false)
			{
				errorMessage = Translator.Tr("There are no points selected.");
				return false;
			}

			// Labeled grids need one computed world-point list per grid, produced by grid
			// detection.
			if (TransformEstimation.Mode == TransformEstimationMode.LabeledGrid)
			{
				if (TransformEstimation.CalculatedWorldPoints == null ||
					TransformEstimation.CalculatedWorldPoints.Count != TransformEstimation.Grids.Count)
				{
					errorMessage = Translator.Tr("Calibration grids were not found. Detect grid first.");
					return false;
				}
			}

			// The reference format comes from the first transform-set image, but every element is
			// compared with it, including images used only in other sets.
			var firstFormat = Elements.Where(e => e.InTransformSet).First().ImageFormat;
			if (Elements.Any(e => e.ImageFormat != firstFormat))
			{
				errorMessage = Translator.Tr(
					"Transform estimation cannot be performed because not all images have the same format.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks if there are all necessary inputs added in Spatial map tab.
		/// </summary>
		public bool IsConfigurationValidForSpatialMap(out string errorMessage)
		{
			errorMessage = string.Empty;

			// Without this check, CreateSpatialMap would throw on First.
			if (!Elements.Any(e => e.InSpatialMapSet))
			{
				errorMessage = Translator.Tr("No images were added.");
				return false;
			}

			if (SpatialMapGenerator.Parameters is SpatialMapGenerator.RealSizesConfiguration realSizesConfiguration)
			{
				// Equal bounds also fail; for example, Top 10 and Bottom 10 are rejected.
				if (realSizesConfiguration.Top >= realSizesConfiguration.Bottom)
				{
					errorMessage = Translator.Tr("Top bound value cannot be greater than Bottom bound value.");
					return false;
				}

				if (realSizesConfiguration.Left >= realSizesConfiguration.Right)
				{
					errorMessage = Translator.Tr("Left bound value cannot be greater than Right bound value.");
					return false;
				}
			}


			// As in the transform check, all elements must share the format of the first
			// spatial-map image.
			var firstFormat = Elements.Where(e => e.InSpatialMapSet).First().ImageFormat;
			if (Elements.Any(e => e.ImageFormat != firstFormat))
			{
				errorMessage = Translator.Tr(
					"Computing rectification map cannot be performed because not all images have the same format.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Resets all transform estimation results.
		/// </summary>
		public bool ResetTransform() => TransformEstimation.Reset();

		/// <summary>
		/// Resets all spatial map generator results.
		/// </summary>
		public bool ResetSpatialMap() => SpatialMapGenerator.Reset();

		/// <summary>
		/// Returns null with no elements; otherwise multiplies the pixel count by 9 and divides by
		/// 1048576 using int arithmetic, so 1920x1080 gives 18662400 / 1048576 = 17 after
		/// truncation.
		/// </summary>
		public int? GetRectifyingMapMemoryUsage()
		{
			if (!Elements.Any())
				return null;
			var imageFormat = Elements.First().ImageFormat;
			return imageFormat.Width * imageFormat.Height * 9 / 1048576;
		}

		/// <summary>
		/// Matches paths ordinally and ignores case.
		/// </summary>
		public bool IsImageLoaded(string absolutePath)
		{
			return Elements.Any(e => e.FullFilePath.Equals(absolutePath, StringComparison.OrdinalIgnoreCase));
		}

		public float FindDefaultScale(CalibrationElement item)
		{
			// Integer division puts the center on a whole pixel; for example, width 641 gives 320.
			var center = new Point2D(item.ImageFormat.Width / 2, item.ImageFormat.Height / 2);
			var transform = GetRectificationTransform();
			var worldPoints = new List<Point2D>();

			// Two points one pixel apart horizontally and two vertically, centered on the image
			// center, are mapped to world coordinates.
			AVL.ImagePointsToWorldPlane(new List<Point2D>
			{
				new Point2D(center.X - 0.5f, center.Y),
				new Point2D(center.X + 0.5f, center.Y),
				new Point2D(center.X, center.Y - 0.5f),
				new Point2D(center.X, center.Y + 0.5f),
			}, transform, worldPoints);

			var xVector = worldPoints[1] - worldPoints[0];
			var yVector = worldPoints[3] - worldPoints[2];
			// The geometric mean of the world lengths of one pixel in X and Y; for example, 0.5
			// and 2.0 give 1.0, and 0.25 and 0.25 give 0.25, so the result is 4 pixels per world
			// unit.
			var length = (float)Math.Sqrt(xVector.Length * yVector.Length);

			return 1 / length;
		}

		/// <summary>
		/// Prefers the estimated transform, then one built from the camera model alone, and
		/// otherwise returns a default transform; the first case returns the stage's own instance.
		/// </summary>
		private RectificationTransform GetRectificationTransform()
		{
			var transform = new RectificationTransform();
			if (TransformEstimation?.Result?.Value != null)
			{
				transform.Dispose();
				transform = TransformEstimation.Result.Value;
			}
			else if (CameraCalibration.Result?.Value != null)
			{
				transform.Dispose();
				transform = new RectificationTransform(CameraCalibration.Result.Value, null);
			}

			return transform;
		}

		/// <summary>
		/// The image center is mapped to the world, and the bounds span the image size divided by
		/// scale around it; for example, 640x480 at scale 4 with center (100, 50) gives left 20,
		/// right 180, top -10 and bottom 110.
		/// </summary>
		public void FindImageBounds(CalibrationElement item, float scale, out float top, out float bottom,
			out float right, out float left)
		{
			var imageFormat = item.ImageFormat;
			var center = new Point2D(imageFormat.Width / 2, imageFormat.Height / 2);

			var transform = GetRectificationTransform();
			var worldPoints = new List<Point2D>();

			AVL.ImagePointsToWorldPlane(new List<Point2D>
			{
				new Point2D(center.X, center.Y)
			}, transform, worldPoints);

			var centerWorldPoint = worldPoints[0];
			var halfHeight = imageFormat.Height / (2 * scale);
			var halfWidth = imageFormat.Width / (2 * scale);

			top = centerWorldPoint.Y - halfHeight;
			bottom = centerWorldPoint.Y + halfHeight;
			right = centerWorldPoint.X + halfWidth;
			left = centerWorldPoint.X - halfWidth;
		}

		public bool IsNotificationAboutTooLargeImageNeeded(IElement selectionManagerCurrentElement, out BravaRex.Size size)
		{
			return SpatialMapGenerator.IsNotificationAboutTooLargeImageNeeded(
				(CalibrationElement)selectionManagerCurrentElement, out size);
		}

		/// <summary>
		/// Without an estimated transform, a temporary one is built, carrying the camera model when
		/// calibration exists, and is disposed after use.
		/// </summary>
		public void UnmapSourcePixelsBounds(CalibrationElement element, List<BravaRex.Path> paths)
		{
			var transform = TransformEstimation.Result?.Value;
			if (transform == null)
			{
				using (var transform2 = new RectificationTransform())
				{
					if (CameraCalibration.Result?.Value != null)
					{
						transform2.CameraModel.Reset(CameraCalibration.Result.Value);
					}

					SpatialMapGenerator.UnmapSourcePixelsBounds(element, transform2, paths);
				}
			}
			else
			{
				SpatialMapGenerator.UnmapSourcePixelsBounds(element, transform, paths);
			}
		}

		/// <summary>
		/// Checks if there are all necessary inputs added in Calibration tab.
		/// </summary>
		public bool IsConfigurationValidForCalibration(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (!Elements.Any(e => e.InCalibrationSet))
			{
				errorMessage = Translator.Tr("No images were added.");
				return false;
			}

			// Both the points detector and the parameters estimator must be set before calibration
			// can run.
			if (CameraCalibration.CameraParametersEstimator == null || CameraCalibration.PointsDetector == null)
			{
				errorMessage = Translator.Tr("Invalid configuration.");
				return false;
			}

			// As in the other checks, every element must share the format of the first
			// calibration-set image.
			var firstFormat = Elements.Where(e => e.InCalibrationSet).First().ImageFormat;
			if (Elements.Any(e => e.ImageFormat != firstFormat))
			{
				errorMessage =
					Translator.Tr("Calibration cannot be performed because not all images have the same format.");
				return false;
			}

			return true;
		}

		#endregion

		public byte[] Serialize()
		{
			using (var stream = new MemoryStream())
			{
				// Must run before serializing so each grid's ElementID holds its element's current
				// index; IndexOf gives -1 when the element is not in the list.
				StoreReferenceAsKeys();
				Serializer.Serialize(stream, this);
				return stream.ToArray();
			}
		}

		public static Model Deserialize(byte[] data)
		{
			using (var stream = new MemoryStream(data))
			{
				// References are rebuilt here, but thumbnails, Parent links and format checks
				// still wait for RestoreDataAfterDeserialization.
				var result = (Model)Serializer.Deserialize(stream);
				result.RestoreReferencesFromKeys();
				return result;
			}
		}

		private void StoreReferenceAsKeys()
		{
			if (TransformEstimation.Grids == null) return;
			foreach (var grid in TransformEstimation.Grids)
			{
				grid.ElementID = Elements.IndexOf((CalibrationElement)grid.Element);
			}
		}

		private void RestoreReferencesFromKeys()
		{
			if (TransformEstimation.Grids == null) return;
			foreach (var grid in TransformEstimation.Grids)
			{
				// Grids without an ID or with -1 keep a null Element.
				if (grid.ElementID != null)
				{
					if (grid.ElementID.Value != -1)
						grid.Element = Elements[grid.ElementID.Value];
				}
			}
		}

		/// <summary>
		/// The result of the stage that matches PluginType must already be computed, because Result
		/// is used without a null check.
		/// </summary>
		public Garmetra.Data GetResultData()
		{
			switch (PluginType)
			{
				case PluginType.AnyCameraModel:
					return BravaRex.Garmetra.Convert.ToGarmetra(CameraCalibration.Result.Value, true);
				case PluginType.RectificationTransform:
					return BravaRex.Garmetra.Convert.ToGarmetra(TransformEstimation.Result.Value, true);
				case PluginType.RectificationMap:
					return BravaRex.Garmetra.Convert.ToGarmetra(SpatialMapGenerator.Result, true);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void SetModelType(string dataType)
		{
			// Names are compared exactly and case-sensitively; any other string, including null,
			// selects RectificationMap.
			if (dataType == nameof(PluginType.AnyCameraModel))
				PluginType = PluginType.AnyCameraModel;
			else if (dataType == nameof(PluginType.RectificationTransform))
				PluginType = PluginType.RectificationTransform;
			else
				PluginType = PluginType.RectificationMap;
		}

		public void SetWorkingDirectory(string path) => WorkingDirectory = path;

		public void SetData(Garmetra.Data data)
		{
			// Data is applied only to rectification maps; other plugin types ignore it.
			if (PluginType == PluginType.RectificationMap)
				SpatialMapGenerator.Result = BravaRex.Garmetra.Convert.ToRectificationMap(data, true);
		}

		/// <summary>
		/// Creates new default inverted Y coordinates segment2D
		/// </summary>
		/// <param name="index">Grid index for position in result array</param>
		/// <param name="segment">Resulting segment</param>
		public void CalculateDefaultOrigin(int index, ref Segment2D segment) =>
			TransformEstimation.CalculateDefaultOrigin(index, ref segment);

		/// <summary>
		/// Throws on an empty list. With several formats, the largest group wins, and ties go to
		/// the earliest group because GroupBy keeps first-seen order and the comparison is strict;
		/// for example, A,B,B,A gives A and A,B,B gives B.
		/// </summary>
		public ImageFormat FindMostSuitableImageFormatForSet()
		{
			if (!Elements.Any())
				throw new Exception("Not format found");

			//Grouping calibration images by format
			var listComparer = Elements.GroupBy(e => e.ImageFormat);

			if (listComparer.Any() && listComparer.Count() > 1)
			{
				var maxCount = listComparer.FirstOrDefault().Count();
				var resultKey = listComparer.FirstOrDefault().Key;

				//Checking if the most repeated group is bigger than first group
				//if so then using this group's image format as a base for other images livelihood
				foreach (var e in listComparer)
					if (maxCount < e.Count())
					{
						maxCount = e.Count();
						resultKey = e.Key;
					}

				return resultKey;
			}

			//Using first image format as a base in every other case
			return Elements.First().ImageFormat;
		}

		public void ChangeElementPath(CalibrationElement element, string path)
		{
			// The error state is cleared first because ValidateElementFormat can only set it; the
			// result of the thumbnail load is not checked.
			element.ErrorMessage = null;
			element.Invalid = false;
			element.FilePath = path;
			element.LoadThumbnail(WorkingDirectory, false);
			ValidateElementFormat(FindMostSuitableImageFormatForSet(), element);
		}
		/// <summary>
		/// Bitmap of the area covered by calibration boards, owned by the model and replaced by
		/// UpdateCoveredRegion.
		/// </summary>
		private Image coveredImage;
		private IController controller;
	}
}
