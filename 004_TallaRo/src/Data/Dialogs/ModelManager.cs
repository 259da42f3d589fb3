/*
 * Builds gray or edge matching models from a training image and region on a background thread and
 * keeps the latest result. GenerateNewModelData snapshots the parameters, waits for any earlier
 * run, then starts GenerateNewModelDataThread, which builds the model, swaps it into the fields
 * and raises ModelCreated. Three static locks are shared by all instances: MExecutionObject runs
 * one build at a time, MSyncObject guards the stored results, and MSyncOmpAccess guards
 * parallel-computing settings and smoothing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

using WelreVio.Data;
using BravaRex;
using BravaRex.Garmetra;
using BravaRexKit;
using Garmetra;
using AVL = BravaRexKit.AVL;
using Image = BravaRex.Image;
using Nullable = BravaRex.Nullable;
using Environment = System.Environment;
using Double = System.Double;

namespace TallaRo.Data.Dialogs
{
	internal class ModelManager : IDisposable
	{
		/// <summary>
		/// Executing OMP and OpenCL code within AVL Wrapper is not thread safe.
		/// </summary>
		private static readonly object MExecutionObject = new object();

		/// <summary>
		/// Synchronization object.
		/// </summary>
		private static readonly object MSyncObject = new object();

		/// <summary>
		/// Synchronization OMP access object.
		/// </summary>
		private static readonly object MSyncOmpAccess = new object();

		/// <summary>
		/// Chooses CreateEdgeModel2 over CreateEdgeModel1, and lets ResultData and ModelSize report
		/// the EdgeModel2 result.
		/// </summary>
		private readonly bool isExperimental;
		/// <summary>
		/// Volatile, so a value written on one thread is seen on others without a lock; only the
		/// IsClosing property uses it.
		/// </summary>
		private volatile bool _isClosing;

		/// <summary>
		/// Model preview / calculation thread.
		/// </summary>
		private Thread _modelThread;

		private GrayModel _grayModel;
		/// <summary>
		/// The edge holders are replaced but never set to null, so HasValue is checked without a
		/// null test; _grayModel and _edges use null for nothing stored.
		/// </summary>
		private SafeNullableRef<EdgeModel> _edgeModel = Nullable.CreateSafe<EdgeModel>();
		private SafeNullableRef<EdgeModel2> _edgeModel2 = Nullable.CreateSafe<EdgeModel2>();
		private SafeNullableRef<SafeList<Path>> _edges;
		private BravaRex.Point2D? _point2D;

		/// <summary>
		/// Raised on the worker thread after every build, including ones that set WasErrorOccurred,
		/// so UI handlers must marshal back.
		/// </summary>
		public event ModelCreated ModelCreated;

		public ModelManager(ModelType modelType, bool experimental)
		{
			isExperimental = experimental;
			Parameters = new ParametersManager(modelType);
		}

		public ParametersManager Parameters { get; private set; }

		public string ErrorMessage { get; private set; }

		public bool WasErrorOccurred { get; private set; }

		public bool IsClosing
		{
			get
			{
				return _isClosing;
			}
			set
			{
				_isClosing = value;
			}
		}

		/// <summary>
		/// Returns a new SafeList built from _edges.Release().Release(), or an empty one when
		/// nothing is stored; the result is never null.
		/// </summary>
		public SafeList<Path> ReleaseEdges()
		{
			lock (MSyncObject)
			{
				if (_edges != null && _edges.HasValue)
				{
					return new SafeList<Path>(_edges.Release().Release());
				}

				return new SafeList<Path>();
			}
		}

		public BravaRex.Point2D? GetPoint2D
		{
			get
			{
				lock (MSyncObject)
				{
					return _point2D;
				}
			}
		}


		public static Garmetra.Struct LoadImage(string fileName)
		{
			using (var data = new BravaRex.Image())
			{
				ProcessHelper.ResetIsCurrentWorkCancelled();
				AVL.LoadImage(fileName, false, data);
				return BravaRex.Garmetra.Convert.ToGarmetra(data, true).asStruct();
			}
		}

		/// <summary>
		/// Returns null for a null image, or when the other overload left the output invalid, such
		/// as after its smoothing threw.
		/// </summary>
		public Bitmap SmoothModelImage(Garmetra.Struct image)
		{
			Bitmap bmp = null;

			if (image == null)
				return bmp;

			using (var imageOut = new BravaRex.Image())
			{
				SmoothModelImage(image, imageOut);

				if (imageOut.Valid)
				{
					bmp = imageOut.CreateBitmap();
				}
			}

			return bmp;
		}

		public void SmoothModelImage(Garmetra.Struct image, BravaRex.Image outImage)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			if (outImage == null)
				throw new ArgumentNullException("outImage");

			using (var imageIn = BravaRex.Garmetra.Convert.ToImage(image, true))
			{
				// Gray models and near-zero sigma skip smoothing and copy the input: a
				// SmoothingStdDev of 0.0005 returns the original, while 1.5 goes through
				// SmoothImage_Gauss.
				if (Parameters.ModelType == ModelType.GrayModel || Math.Abs(Parameters.SmoothingStdDev) < 0.001f)
				{
					outImage.Reset(imageIn);
					return;
				}

				// Any smoothing failure is swallowed, leaving outImage as the caller passed it.
				try
				{
					using (var imageOut = new BravaRex.Image())
					{
						lock (MSyncOmpAccess)
						{
							ProcessHelper.ResetIsCurrentWorkCancelled();
							AVL.SmoothImage_Gauss(imageIn, Parameters.SmoothingStdDev, 3.0f, imageOut);
						}
						outImage.Reset(imageOut);
					}
				}
				catch (Exception)
				{
				}
			}
		}
	
		/// <summary>
		/// Static: it acts through ProcessHelper, not on any one ModelManager.
		/// </summary>
		public static void CancelFilterExecution()
		{
			ProcessHelper.CancelCurrentWork();
		}

		public static float ProgressValue
		{
			get
			{
				return ProcessHelper.CurrentProgressValue;
			}
		}
		
		/// <summary>
		/// Wraps a Rectangle2D in an optional Rectangle2D* and copies in Origin X and Y, Width,
		/// Height and Angle; the field names must match the Garmetra type.
		/// </summary>
		public static Garmetra.Data GetReferenceFrameData(BravaRex.Rectangle2D rectangle2D)
		{
			var garmetraData = Garmetra.Type.Env.NewData("Rectangle2D*");
			garmetraData.asOptional().Value = Garmetra.Type.Env.NewData("Rectangle2D");
			var origin = garmetraData.asOptional().Value.asStruct()["Origin"].asStruct();
			origin["X"].asReal().Value = rectangle2D.Origin.X;
			origin["Y"].asReal().Value = rectangle2D.Origin.Y;
			garmetraData.asOptional().Value.asStruct()["Width"].asReal().Value = rectangle2D.Width;
			garmetraData.asOptional().Value.asStruct()["Height"].asReal().Value = rectangle2D.Height;
			garmetraData.asOptional().Value.asStruct()["Angle"].asReal().Value = rectangle2D.Angle;
			return garmetraData;
		}

		public void GenerateNewModelData(bool previewOnly)
		{
			ErrorMessage = " ";

			// The snapshot is taken before waiting, so later edits miss this build; the wait
			// blocks the caller until the previous thread ends.
			InternalModelParameters parametersToGenerate = Parameters.ClonedParameters();

			WaitForFinishExecution();

			_modelThread = new Thread(() => GenerateNewModelDataThread(parametersToGenerate, previewOnly));
			_modelThread.Start();
		}

		public void WaitForFinishExecution()
		{
			if (this._modelThread != null && this._modelThread.IsAlive)
			{
				this._modelThread.Join();
			}
		}

		private void GenerateNewModelDataThread(InternalModelParameters parameters, bool previewOnly)
		{
			WasErrorOccurred = false;
			ProcessHelper.ResetIsCurrentWorkCancelled();
			float minAngle, maxAngle, anglePrec, minScale, maxScale, scalePrec, edgeCompletness;
			int minLevel, ompThreadNum;
			float sigma, threshold, hysteresis;
			int? maxLevel;
			Rectangle2D? referenceFrame;

			lock (MSyncObject)
			{
				// Clearing edges and point inside the lock keeps ReleaseEdges and GetPoint2D from
				// seeing them half reset.
				DisposeDiagnosticData();

				edgeCompletness  = parameters.EdgeCompleteness;
				
				hysteresis = parameters.EdgeHysteresis;
				threshold = parameters.EdgeMagnitudeThreshold;
				sigma = parameters.SmoothingStdDev;
				referenceFrame = parameters.ReferenceFrame;

				// A preview uses one pose and one pyramid level, with angle 0 to 0 and scale 1 to
				// 1; Min 2 and Max 5 become levels 2 to 2.
				if (previewOnly)
				{
					minAngle = 0;
					maxAngle = 0;
					anglePrec = 1;
					minScale = 1;
					maxScale = 1;
					scalePrec = 1;
					minLevel = parameters.MinPyramidLevel;
					maxLevel = parameters.MinPyramidLevel;
				}
				else
				{
					minAngle = parameters.MinAngle;
					maxAngle = parameters.MaxAngle;
					anglePrec = parameters.AnglePrecision;
					minScale = parameters.MinScale;
					maxScale = parameters.MaxScale;
					scalePrec = parameters.ScalePrecision;
					minLevel = parameters.MinPyramidLevel;
					maxLevel = parameters.MaxPyramidLevel;
				}
			}

			ompThreadNum = AVL.GetParallelComputingThreadsCount();

			// This is a static lock, so builds from all ModelManager instances run one at a time.
			lock (MExecutionObject)
			{
				using (var outEdgesMoving = Nullable.CreateSafe<SafeList<Image>>())
				using (var trainImages = new SafeList<Image>())
				using (var sourceImage = BravaRex.Garmetra.Convert.ToImage(parameters.ImageData, true))
				using (var region = BravaRex.Garmetra.Convert.ToRegion(parameters.RegionData, true))
				{
					try
					{
						var edges = Nullable.CreateSafe<SafeList<Path>>();
						BravaRex.Point2D? point2D;

						lock (MSyncOmpAccess)
						{
							// One core is left free: 8 processors give 7 threads with parallel on,
							// and 2 give one thread with parallel off.
							var threadNum = Environment.ProcessorCount - 1;
							AVL.SetParallelComputing((threadNum != 1), threadNum < 1 ? 1 : threadNum);
						}

						BravaRexKit.Settings.IsDiagnosticModeEnabled = false;

						if (Parameters.ModelType == ModelType.GrayModel)
						{
							// The gray preview only computes the region's mass center; if that
							// throws, the point is cleared rather than failing the build.
							if (previewOnly) // only refernce point preview
							{
								BravaRex.Point2D referencePoint = default(BravaRex.Point2D);
								int referencePointPyramidLevel = 0;
								
								try
								{
									AVL.RegionMassCenter(region, ref referencePoint, ref referencePointPyramidLevel);
									point2D = referencePoint;
								}
								catch
								{
									point2D = null;
								}
							}
							else
							{
								var grayModel = new GrayModel();

								BravaRex.Point2D point2d = default(BravaRex.Point2D);
								AVL.CreateGrayModel(sourceImage, region, referenceFrame, minLevel, maxLevel, minAngle, maxAngle, anglePrec, minScale, maxScale, scalePrec, grayModel, ref point2d, trainImages);
								point2D = point2d;

								lock (MSyncObject)
								{
									// The new gray model replaces the old one under the lock, and
									// the old one is disposed.
									if (_grayModel != null)
										_grayModel.Dispose();
									_grayModel = grayModel;
								}
							}
						}
						else
						{	
							// Only one new holder gets filled, depending on isExperimental; both
							// are swapped in, so the other stored model becomes empty.
							var edgeModel = Nullable.CreateSafe<EdgeModel>();
							var edgeModel2 = Nullable.CreateSafe<EdgeModel2>();

							if(this.isExperimental)
								AVL.CreateEdgeModel2(sourceImage, region, referenceFrame, minLevel, maxLevel, sigma, threshold, hysteresis, minAngle, maxAngle, anglePrec, minScale, maxScale, scalePrec, edgeCompletness, edgeModel2, out point2D, edges, outEdgesMoving);
							else
								AVL.CreateEdgeModel1(sourceImage, region, referenceFrame, minLevel, maxLevel, sigma, threshold, hysteresis, minAngle, maxAngle, anglePrec, minScale, maxScale, scalePrec, edgeCompletness, edgeModel, out point2D, edges, outEdgesMoving);

							lock (MSyncObject)
							{
								if (_edgeModel != null)
									_edgeModel.Dispose();
								_edgeModel = edgeModel;
								if (_edgeModel2 != null)
									_edgeModel2.Dispose();
								_edgeModel2 = edgeModel2;
							}

							AVL.DischargeAVLImageMemoryPools();

							// When neither holder is filled, no model was built, so the point is
							// dropped and a translated message is set.
							if (!edgeModel.HasValue && !edgeModel2.HasValue)
							{
								point2D = null;
								WasErrorOccurred = true;
								ErrorMessage = Translator.Tr("No edges found. Perhaps inMaxPyramidLevel or inEdgeThreshold is set too high or ROI is too small.");
							}
						}

						lock (MSyncObject)
						{
							// Reached only when nothing threw; after a failure, edges and point
							// stay cleared from the start of the run.
							_edges = edges;
							_point2D = point2D;
						}
					}
					catch (Exception ex)
					{
						WasErrorOccurred = true;
						ErrorMessage = ex.Message;
					}
					finally
					{
						// Restores the count saved before the build; a saved count of 1 turns
						// parallel computing off.
						lock (MSyncOmpAccess)
						{
							AVL.SetParallelComputing((ompThreadNum != 1), ompThreadNum);
						}
					}
				}
			}

			if (ModelCreated != null)
			{
				ModelCreated();
			}
		}

		public Garmetra.Data ResultData
		{
			get
			{
				lock (MSyncObject)
				{
					// Checks run in order: gray, plain edge, then experimental. An experimental
					// build leaves _edgeModel empty, so control falls through to _edgeModel2.
					if (Parameters.ModelType == ModelType.GrayModel && _grayModel != null)
					{
						return BravaRex.Garmetra.Convert.ToGarmetra(_grayModel, true);
					}

					if (Parameters.ModelType == ModelType.EdgeModel && _edgeModel.HasValue)
					{
						return BravaRex.Garmetra.Convert.ToGarmetra(_edgeModel.Value, true);
					}

					if (this.isExperimental && _edgeModel2.HasValue)
					{
						return BravaRex.Garmetra.Convert.ToGarmetra(_edgeModel2.Value, true);
					}
					return null;
				}
			}
		}

		public double ModelSize
		{
			get
			{
				lock (MSyncObject)
				{
					Int64 size = 0;

					try
					{
						if (Parameters.ModelType == ModelType.GrayModel && _grayModel != null)
						{
							AVL.GrayModelByteSize(_grayModel, ref size);
						}
						else if (Parameters.ModelType == ModelType.EdgeModel && _edgeModel2.HasValue && this.isExperimental)
						{
							AVL.EdgeModel2ByteSize(_edgeModel2.Value, ref size);
						}
						else if (Parameters.ModelType == ModelType.EdgeModel && _edgeModel.HasValue)
						{
							AVL.EdgeModelByteSize(_edgeModel.Value, ref size);
						}
					}
					catch (System.OutOfMemoryException)
					{
						// Running out of memory while sizing reports infinity; any other failure
						// returns size as it stands, which is 0 unless the call set it.
						return Double.PositiveInfinity;
					}
					catch (Exception)
					{ }

					return size;
				}
			}
		}

		public void DisposeModelData()
		{
			lock (MSyncObject)
			{
				DisposeResultData();
			}
		}
		
		/// <summary>
		/// Takes no lock itself; the worker calls it while holding MSyncObject, and Dispose calls
		/// it without.
		/// </summary>
		public void DisposeDiagnosticData()
		{
			if (_edges != null)
				_edges.Dispose();
			_edges = null;
			_point2D = null;
		}

		private void DisposeResultData()
		{
			if (_edgeModel != null)
			{
				_edgeModel.Dispose();
				_edgeModel = Nullable.CreateSafe<EdgeModel>();
			}

			if (_edgeModel2 != null)
			{
				_edgeModel2.Dispose();
				_edgeModel2 = Nullable.CreateSafe<EdgeModel2>();
			}

			if (_grayModel != null)
			{
				_grayModel.Dispose();
				_grayModel = null;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeDiagnosticData();
				DisposeResultData();
			}
		}

		/// <summary>
		/// Releases all resources used by the <see cref="ModelManager"/> object.
		/// </summary>
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
			GC.SuppressFinalize(this);
		}


	}
}
