/*
 * Holds one set of model-building settings as a value type, with the training image and region
 * kept as Garmetra structs instead of bytes. Assign(ModelParameters) loads the persisted form and
 * decodes its image and region bytes through ImportData. Export goes the other way, encoding them
 * with ExportImageData and ExportData. Assign(InternalModelParameters) copies another instance.
 * Because this is a struct, Assign changes only the variable it is called on.
 */
using BravaRex.Designers;
using Garmetra;

using System;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs
{
	internal struct InternalModelParameters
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

		/// <summary>
		/// Excluded from XML serialization; the image travels as bytes in SerializedImage through
		/// Export and Assign instead.
		/// </summary>
		[XmlIgnore]
		public Garmetra.Struct ImageData { get; set; }

		[XmlIgnore]
		public Garmetra.Struct RegionData { get; set; }

		/// <summary>
		/// Export writes this value, but neither Assign overload sets it, so it keeps this
		/// instance's existing value.
		/// </summary>
		public bool AllowComplexityLevelChange { get; set; }
		public ComplexityLevel ComplexityLevel { get; set; }
		public bool UpdatePreviews { get; set; }
		public bool ShowEdges { get; set; }
		public bool ShowPoint { get; set; }

		public void Assign(ModelParameters other)
		{
			ComplexityLevel = other.ComplexityLevel;
			MinPyramidLevel = other.MinPyramidLevel;
			MaxPyramidLevel = other.MaxPyramidLevel;
			EdgeMagnitudeThreshold = other.EdgeMagnitudeThreshold;
			EdgeHysteresis = other.EdgeHysteresis;
			MinAngle = other.MinAngle;
			MaxAngle = other.MaxAngle;
			AnglePrecision = other.AnglePrecision;
			ReferenceFrame = other.ReferenceFrame;
			MinScale = other.MinScale;
			MaxScale = other.MaxScale;
			ScalePrecision = other.ScalePrecision;
			EdgeCompleteness = other.EdgeCompleteness;

			SmoothingStdDev = other.SmoothingStdDev;

			UpdatePreviews = other.UpdatePreviews;
			ShowEdges = other.ShowEdges;
			ShowPoint = other.ShowPoint;

			// A null SerializedImage leaves ImageData as it was rather than clearing it, and the
			// check keeps asStruct off ImportData's null result.
			if (other.SerializedImage != null)
			{
				ImageData = ImportData("Image", other.SerializedImage).asStruct();
			}
			
			if (other.SerializedRegion != null)
			{
				RegionData = ImportData("Region", other.SerializedRegion).asStruct();
			}
		}

		public void Assign(InternalModelParameters other)
		{
			ComplexityLevel = other.ComplexityLevel;
			MinPyramidLevel = other.MinPyramidLevel;
			MaxPyramidLevel = other.MaxPyramidLevel;
			EdgeMagnitudeThreshold = other.EdgeMagnitudeThreshold;
			EdgeHysteresis = other.EdgeHysteresis;
			MinAngle = other.MinAngle;
			MaxAngle = other.MaxAngle;
			AnglePrecision = other.AnglePrecision;
			ReferenceFrame = other.ReferenceFrame;
			MinScale = other.MinScale;
			MaxScale = other.MaxScale;
			ScalePrecision = other.ScalePrecision;
			EdgeCompleteness = other.EdgeCompleteness;

			SmoothingStdDev = other.SmoothingStdDev;

			UpdatePreviews = other.UpdatePreviews;
			ShowEdges = other.ShowEdges;
			ShowPoint = other.ShowPoint;

			// Unlike the other overload, a null source clears the target; a non-null one goes
			// through Clone() rather than sharing the reference.
			ImageData = other.ImageData != null ? other.ImageData.Clone().asStruct() : null;

			RegionData = other.RegionData != null ? other.RegionData.Clone().asStruct() : null;
		}

		public ModelParameters Export()
		{
			// The image first passes through ExportImageData, which also rewrites the blob inside
			// ImageData; the region is written directly.
			return new ModelParameters()
			{
				AllowComplexityLevelChange = this.AllowComplexityLevelChange,
				ComplexityLevel = this.ComplexityLevel,
				MinPyramidLevel = this.MinPyramidLevel,
				MaxPyramidLevel = this.MaxPyramidLevel,
				EdgeMagnitudeThreshold = this.EdgeMagnitudeThreshold,
				EdgeHysteresis = this.EdgeHysteresis,
				MinAngle = this.MinAngle,
				MaxAngle = this.MaxAngle,
				AnglePrecision = this.AnglePrecision,
				ReferenceFrame = this.ReferenceFrame,
				MinScale = this.MinScale,
				MaxScale = this.MaxScale,
				ScalePrecision = this.ScalePrecision,
				EdgeCompleteness = this.EdgeCompleteness,
				SmoothingStdDev = this.SmoothingStdDev,
				UpdatePreviews = this.UpdatePreviews,
				ShowEdges = this.ShowEdges,
				ShowPoint = this.ShowPoint,
				SerializedImage = ExportImageData(ImageData),
				SerializedRegion = ExportData("Region", RegionData)
			};
		}

		private static Garmetra.Data ImportData(string typeName, byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			var binaryType = Garmetra.Type.Env.GetType(typeName);

			// The array is pinned so its address stays fixed for the native Reader; the pointer is
			// valid only inside the fixed block, so decoding must finish there.
			unsafe
			{
				fixed (byte* dataPtr = data)
				{
					var reader = new Garmetra.Reader(dataPtr, data.Length);

					return binaryType.ReadDataFromBinary(reader);
				}
			}
		}

		/// <summary>
		/// Encodes an image struct as type Image after giving its Data blob a managed array holding
		/// its bytes.
		/// </summary>
		private static byte[] ExportImageData(Garmetra.Data data)
		{
			if (data == null)
			{
				return null;
			}

			//this mess enures that we got original image data associated with every Data.Blob
			int dataSize = data.asStruct()["Data"].asBlob().Size;

			// A non-zero pointer makes Size bytes copy one by one into a new array; for example,
			// Size 12 copies bytes 0 to 11, which then become the blob's Data.
			if (data.asStruct()["Data"].asBlob().Pointer != IntPtr.Zero)
			{
				byte[] imageData = new byte[dataSize];

				unsafe
				{
					byte* ptr = (byte*)data.asStruct()["Data"].asBlob().Pointer.ToPointer();
					for (int i = 0; i < dataSize; i++)
					{
						imageData[i] = *(ptr + i);
					}
				}

				data.asStruct()["Data"].asBlob().Data = imageData;
			}

			return ExportData("Image", data);
		}

		/// <summary>
		/// Writes data as the named type into a fresh Writer and returns its bytes; null gives
		/// null, which Assign treats as nothing to import.
		/// </summary>
		private static byte[] ExportData(string typeName, Garmetra.Data data)
		{
			if (data == null)
			{
				return null;
			}

			Garmetra.Writer writer = new Writer();
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(writer, data);
			return writer.ExportData();
		}
	}
}
