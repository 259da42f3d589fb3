using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	/// <summary>
	/// Matches predicted points to labelled points by Euclidean distance, per class, for a range of
	/// distance thresholds.
	/// </summary>
	public class PointLocationStatsUtils : ObjectDetectionStatsUtils<LocationObject>
	{
		public class DistancesObjects
		{
			public double[][] DistanceMatrix;
			public int[][] Orders;
		}

		readonly double featureSize;
		readonly List<double> thresholdRange;

		public PointLocationStatsUtils(List<string> classNames, double featureSize, int downsampling) :
			base(classNames)
		{
			this.featureSize = featureSize;

			this.thresholdRange = new List<double>();

			// this function iteratively calculates thresholds for different values of featureSize
			var minimumThreshold = Math.Pow(2, downsampling);
			// Thresholds fall from half the feature size in steps of 0.05 of it and stop below
			// 2^downsampling; e.g. featureSize 40, downsampling 2 gives 20, 18, 16 ... down to the
			// last value not below 4.
			for (var x = 0.5; x > 0; x -= 0.05)
			{
				var threshold = featureSize * x;
				if (threshold < minimumThreshold)
					break;
				thresholdRange.Add(threshold);
			}

			// When even half the feature size is below the minimum, a single threshold of half the
			// feature size is still kept so the range is never empty.
			if (thresholdRange.Count == 0)
				thresholdRange.Add(featureSize * 0.5);
		}

		protected override IEnumerable<double> GetThresholdRange()
		{
			return thresholdRange;
		}

		/// <summary>
		/// Returns, for each prediction, the index of its matched labelled point or -1; predictions
		/// are matched greedily in list order, so an earlier prediction takes a shared nearest
		/// point first.
		/// </summary>
		protected override List<int> FindMatches(List<LocationObject> gtObjects, List<LocationObject> predObjects, double maxDistance, ImageObjects imageObjects, ref object cachedObject)
{
			var gtPoints = gtObjects.Select(o => new System.Drawing.Point(o.Point.X, o.Point.Y)).ToList();
			var predPoints = predObjects.Select(o => new System.Drawing.Point(o.Point.X, o.Point.Y)).ToList();

			double[][] distanceMatrix;
			int[][] orders;

			// The distance matrix and sort orders do not depend on maxDistance, so they are built
			// once and reused through cachedObject on later calls for the same image.
			if (cachedObject == null)
			{
				distanceMatrix = CalculateDistanceMatrix(predPoints, gtPoints);

				// sort the distance matrix rows by ascending distance
				// e.g. if we have array [10, 1, 5], the result of ArgSort is [1, 2, 0]
				orders = new int[predObjects.Count][];

				for (int i = 0; i < predObjects.Count; i++)
					orders[i] = ArgSort(distanceMatrix[i]).ToArray();

				cachedObject = new DistancesObjects() { DistanceMatrix = distanceMatrix, Orders = orders };
			}
			else
			{
				var dists = (DistancesObjects)cachedObject;
				distanceMatrix = dists.DistanceMatrix;
				orders = dists.Orders;
			}

			// assigned[index] is where GT index was predicted
			var assigned = Enumerable.Repeat(-1, predObjects.Count).ToList();
			var gtAssigned = Enumerable.Repeat(-1, gtObjects.Count).ToList();
			// iterate over all predictions
			for (int predIndex = 0; predIndex < predObjects.Count; ++predIndex)
			{
				var predObject = predObjects[predIndex];
				var distances = distanceMatrix[predIndex];

				// iterate over all GT in ascending distance order
				foreach (var gtIndex in orders[predIndex])
				{
					// Each labelled point can be matched only once.
					if (gtAssigned[gtIndex] > -1)
						continue;

					// assign the same prediction to GT if there is no better GT and the distance is acceptable
					if (distances[gtIndex] > maxDistance)
						break;

					// Orders are sorted by distance alone, so a nearer point of another class is
					// skipped rather than ending the search.
					if (predObject.Class.Key != gtObjects[gtIndex].Class.Key)
						continue;

					assigned[predIndex] = gtIndex;
					gtAssigned[gtIndex] = predIndex;
					break;
				}
			}

			return assigned;
		}

		// Function to calculate the distance matrix between points
		protected double[][] CalculateDistanceMatrix(List<System.Drawing.Point> points1, List<System.Drawing.Point> points2)
		{
			// Create an empty distance matrix
			double[][] distanceMatrix = new double[points1.Count][];

			// Calculate the distance matrix
			for (int i = 0; i < points1.Count; i++)
			{
				// Rows are predictions, columns labelled points; with no labelled points each row
				// is empty and nothing is matched.
				distanceMatrix[i] = new double[points2.Count];
				for (int j = 0; j < points2.Count; j++)
					distanceMatrix[i][j] = CalculateEuclideanDistance2D(points1[i], points2[j]);
			}

			return distanceMatrix;
		}

		protected double CalculateEuclideanDistance2D(System.Drawing.Point point1, System.Drawing.Point point2)
		{
			// Calculate the Euclidean distance between two points (x, y)
			return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
		}
	}
}
