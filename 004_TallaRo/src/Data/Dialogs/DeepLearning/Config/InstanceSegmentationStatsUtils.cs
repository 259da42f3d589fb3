/*
 * Adapts the object-detection statistics to mask objects. Ground-truth masks are matched to
 * predicted masks by region IoU through BravaRexKit, and this is repeated for each threshold in a
 * fixed series.
 */
using System.Collections.Generic;
using System.Linq;
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class InstanceSegmentationStatsUtils : ObjectDetectionStatsUtils<ObjectMask>
    {
        public InstanceSegmentationStatsUtils(List<string> classNames)
            : base(classNames)
        { }

        protected override IEnumerable<double> GetThresholdRange()
        {
            // Starts at 0.5 and adds 0.05 while below 1.0, giving roughly 0.5, 0.55, … 0.95; the
            // steps build up in double arithmetic.
            for (double threshold = 0.5; threshold < 1.0; threshold += 0.05)
                yield return threshold;
        }

        protected override List<int> FindMatches(List<ObjectMask> gtObjects, List<ObjectMask> predObjects, double threshold,
            ImageObjects imageObjects, ref object cachedObject)
        {
            // Maps each class name to its position in ClassNames so regions can be matched by
            // class index. A duplicate name keeps its last index, and an object whose class is not
            // listed throws KeyNotFoundException in the lookups below.
            Dictionary<string, int> classes = new Dictionary<string, int>();
            int i = 0;
            foreach (var className in ClassNames)
                classes[className] = i++;

            var gtClasses = gtObjects.Select(g => classes[g.Class.Name]).ToList();
            var predClasses = predObjects.Select(g => classes[g.Class.Name]).ToList();
            List<int?> foundIdsList = new List<int?>();
            List<NullableRef<Region>> foundRegionList = new List<NullableRef<Region>>();
            List<double?> foundScoreList = new List<double?>();
            var gtRegions = gtObjects.Select(g => g.Mask.Region).ToList();
            var predRegions = predObjects.Select(g => g.Mask.Region).ToList();
            BravaRexKit.AVL.FindMatchingRegions_IoU(gtRegions, gtClasses, predRegions, predClasses, threshold,
                foundIdsList, foundRegionList, foundScoreList);
            // Entries with no match come back as null and are turned into -1, so the result is a
            // plain int list with one value per entry of foundIdsList.
            return foundIdsList.Select(p => (p ?? -1)).ToList();
        }
    }
}
