using System.Collections.Generic;
using System.Xml.Serialization;
using BravaRex;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	/// <summary>
	/// Represents calibration points detector.
	/// </summary>
	[XmlInclude(typeof (ChessboardDetector))]
	[XmlInclude(typeof (CirclesDetector))]
	public abstract class PointsDetector
	{
		/// <summary>
		/// Searches for special points in the <paramref name="image"/>, within given region of interest <paramref name="roi"/>,
		/// and stores image coordinates of found points in <paramref name="imagePoints"/>.
		/// Additionally, if specified, world coordinates of points are returned through <paramref name="worldPlanePoints"/>;
		/// if <paramref name="worldPlanePoints"/> is null, world coordinates are not returned.
		/// Returned points are in enhanced floating-point coordinates.
		/// </summary>
		/// <param name="image">Input grayscale image.</param>
		/// <param name="roi">Region of interest.</param>
		/// <param name="fastApproximate">The algorithm should quickly find an approximate solution,
		/// used for covered region calculation.</param>
		/// <param name="imagePoints">Positions of detected points in the image.</param>
		/// <param name="worldPlanePoints">Positions of detected points in the world plane, can be null.</param>
		public abstract void FindPoints(
			Image image,
			Region roi,
			bool fastApproximate,
			NullableRef<List<Point2D>> imagePoints,
			NullableRef<List<Point2D>> worldPlanePoints);

		/// <summary>
		/// Returns spacing size, missing value is <c>null</c>.
		/// </summary>
		public abstract float? GetSpacing();

		/// <summary>
		/// Stores the spacing; null means no value.
		/// </summary>
		internal abstract void SetSpacing(float? value);

		protected PointsDetector()
		{
		}
	}
}
