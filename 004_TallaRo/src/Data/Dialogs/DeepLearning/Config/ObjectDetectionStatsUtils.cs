/*
 * Computes mean average precision for object detection. For each class, every image's ground truth
 * and predictions are filtered to that class, and an average precision is computed at each
 * threshold from GetThresholdRange. Those values are averaged per class, and the class averages
 * are averaged again. The subclass supplies the thresholds and FindMatches. Within one class, a
 * per-image cache object is kept across all thresholds, so FindMatches can reuse work it has
 * already done.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public abstract class ObjectDetectionStatsUtils<T> where T : TrainingObject
    {
        /// <summary>
        /// Each threshold yields one average precision, and a class's result is the mean of these
        /// values across the whole range.
        /// </summary>
        protected abstract IEnumerable<double> GetThresholdRange();

        /// <summary>
        /// Must return one entry per prediction, in the order given (highest score first), because
        /// Zip pairs them; an entry above -1 counts as a match. cachedObject holds what this image
        /// stored at an earlier threshold, and any non-null value left in it is stored back.
        /// </summary>
        protected abstract List<int> FindMatches(List<T> gtObjects, List<T> predObjects, double threshold, ImageObjects imageObjects, ref object cachedObject);

        protected List<string> ClassNames { get; set; }

        public ObjectDetectionStatsUtils(List<string> classNames)
        {
            ClassNames = classNames;
        }

        public AveragePrecisionResults ComputeMeanAveragePrecision(List<ImageObjects> allImagesObjects)
        {
            // With no images, the result has an empty per-class list and MeanAveragePrecision
            // stays null.
            if (!allImagesObjects.Any())
                return new AveragePrecisionResults { PerClassAveragePrecision = new List<ClassValuePair>() };

            var classAps = ComputePerClassApRange(allImagesObjects);
            return PrepareAveragePrecisionResults(classAps);
        }

        /// <summary>
        /// Returns indices in ascending order of their elements, for example {3, 1, 2} gives {1, 2,
        /// 0}.
        /// </summary>
        protected static IEnumerable<int> ArgSort<V>(IEnumerable<V> collection)
        {
            return collection
                .Select((el, idx) => new { el, idx })
                .OrderBy(pair => pair.el)
                .Select(pair => pair.idx)
                .ToList();
        }

        protected Dictionary<string, List<double>> ComputePerClassApRange(List<ImageObjects> allImagesObjects)
        {
            // Only images holding ground truth or predictions of a class count for it. A class with no ground
            // truth anywhere is left out, so its false positives do not lower the mean.
            return ClassNames
                .Select(cn => new
                {
                    ClassName = cn,
                    FilteredAllImageObjects = allImagesObjects
                        .Select(id => new ImageObjects
                        {
                            GroundTruthObjects = id.GroundTruthObjects.Where(o => o.Class.Name == cn).ToList(),
                            PredictedObjects = id.PredictedObjects.Where(o => o.Class.Name == cn).ToList()
                        })
                        .Where(id => id.GroundTruthObjects.Count > 0 || id.PredictedObjects.Count > 0)
                        .ToList()
                })
                .Where(x => x.FilteredAllImageObjects.Any(id => id.GroundTruthObjects.Count > 0))
                .ToDictionary(kv => kv.ClassName, kv => ComputeAveragePrecisionRange(kv.FilteredAllImageObjects));
        }

        protected AveragePrecisionResults PrepareAveragePrecisionResults(Dictionary<string, List<double>> classAps)
        {
            // A class's value is the plain mean of its precisions over all thresholds.
            var perClassAps = classAps.Select(p => new ClassValuePair(p.Key, p.Value.Average())).ToList();

            double? meanAp = null;
            // Without this check meanAp would be computed from an empty list; here it stays null
            // when no class had ground truth.
            if (perClassAps.Count > 0)
                meanAp = perClassAps.Average(x => x.Value);

            return new AveragePrecisionResults { PerClassAveragePrecision = perClassAps, MeanAveragePrecision = meanAp };
        }

        protected List<double> ComputeAveragePrecisionRange(List<ImageObjects> images)
        {
            var aps = new List<double>();
            // ImageObjects does not override equality, so the keys match by reference; the same
            // filtered instances are reused at every threshold, so later thresholds find what
            // earlier ones stored.
            var cache = new Dictionary<ImageObjects, object>();

            foreach (var threshold in GetThresholdRange())
            {
                var ap = ComputeAveragePrecision(images, threshold, cache);
                aps.Add(ap);
            }

            return aps;
        }

        protected double ComputeAveragePrecision(List<ImageObjects> images, double threshold, Dictionary<ImageObjects, object> matrix)
        {
            // Predictions from all images are merged and ranked by score globally, leaving one
            // match flag per prediction in rank order.
            var predMatches = images
                .SelectMany(id =>
                {
                    object cached = null;
                    object stored;
                    if (matrix.TryGetValue(id, out stored))
                        cached = stored;

                    // Sorting by descending score before matching lets the matcher give the
                    // higher-scored prediction priority, and it fixes the order that Zip relies
                    // on.
                    var sortedPredictions = id.PredictedObjects.OrderByDescending(po => po.Score).ToList();
                    var matches = FindMatches(id.GroundTruthObjects, sortedPredictions, threshold, id, ref cached);

                    if (cached != null)
                        matrix[id] = cached;

                    return sortedPredictions.Zip(matches, (obj, match) => new { Score = obj.Score, IsMatch = match > -1 });
                })
                .OrderByDescending(x => x.Score)
                .Select(x => x.IsMatch)
                .ToList();

            // This is the recall denominator; it is above zero because classes with no ground
            // truth were dropped earlier.
            var gtObjectsCount = images.Sum(im => im.GroundTruthObjects.Count);

            var precisions = ComputePrecisions(predMatches);
            var recalls = ComputeRecalls(predMatches, gtObjectsCount);
            // The leading 0 makes the first recall step start from zero recall.
            recalls.Insert(0, 0.0);

            double averagePrecision = 0.0;
            for (int i = 0; i < precisions.Count; i++)
            {
                // Sums precision times the recall gain, without interpolation. For example, flags
                // [true, false, true] with 2 ground-truth objects give precisions 1, 0.5 and 0.667
                // and recalls 0, 0.5, 0.5 and 1, so AP = 0.5 + 0 + 0.333 = 0.833.
                averagePrecision += precisions[i] * (recalls[i + 1] - recalls[i]);
            }

            return averagePrecision;
        }

        protected List<double> ComputePrecisions(List<bool> predMatches)
        {
            var precisions = new List<double>();
            double matched = 0.0;

            for (int i = 0; i < predMatches.Count; i++)
            {
                if (predMatches[i])
                    matched++;

                // Precision among the top i+1 ranked predictions.
                precisions.Add(matched / (i + 1));
            }

            return precisions;
        }

        protected List<double> ComputeRecalls(List<bool> predMatches, int gtObjectsCount)
        {
            var recalls = new List<double>();
            double matched = 0.0;

            for (int i = 0; i < predMatches.Count; i++)
            {
                if (predMatches[i])
                    matched++;

                // Recall after i+1 predictions, taken as the share of all ground-truth objects
                // matched so far.
                recalls.Add(matched / gtObjectsCount);
            }

            return recalls;
        }

        /// <summary>
        /// One image's objects; instances also serve as cache keys, by reference.
        /// </summary>
        public class ImageObjects
        {
            public List<T> GroundTruthObjects { get; set; }

            public List<T> PredictedObjects { get; set; }
        }
    }
}
