/*
 * Filters for a list of deep-learning training elements. Each one matches a TrainingElement
 * against the option strings selected in State. Every subclass treats a null State as inactive and
 * an empty State as letting every element through. Otherwise it compares State with one of these:
 * the element's actual class, its predicted class, the classes of its labelled regions, or the
 * features found in its heatmaps. Each Filter casts its argument to TrainingElement, so any other
 * IElement kind throws InvalidCastException. Disable clears State, which turns IsActive off in
 * every subclass shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public abstract class AdditionalFilter
    {
        /// <summary>
        /// Choices offered to the user; Filter never reads this, it matches only against State.
        /// </summary>
        public String[] Options { get; set; }
        public String[] State { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// This getter has no setter and is never assigned, so it returns false unless overridden;
        /// every filter here overrides it to test State.
        /// </summary>
        public virtual Boolean IsActive { get; }
        public FilterType Type { get; protected set; }

        public abstract Boolean Filter (IElement element);

        /// <summary>
        /// With State nulled, Filter passes every element and IsActive reports false.
        /// </summary>
        public void Disable () { State = null; }
    }

    public class ActualNameFilter : AdditionalFilter
    {
        public override Boolean IsActive { get { return State != null; } }

        public ActualNameFilter ()
        {
            Name = Translator.Tr("Actual class");
            Type = FilterType.Choice;
        }

        public override Boolean Filter (IElement element)
        {
            if (State == null || State.Length == 0)
                return true;

            Config.TrainingElement te = (Config.TrainingElement)element;
            // An element with no actual class matches when the name of the None class is selected.
            if (te.ActualClass == null)
                return State.Contains(Config.TrainingClass.None.Name);

            return State.Contains(te.ActualClass.Name);
        }
    }

    public class PredictedNameFilter : AdditionalFilter
    {
        private readonly String notClassifiedLabel;

        public override Boolean IsActive { get { return State != null; } }

        public PredictedNameFilter ()
        {
            Type = FilterType.Choice;
            Name = Translator.Tr("Predicted class");
            notClassifiedLabel = Translator.Tr("Not classified");
        }

        public override Boolean Filter (IElement element)
        {
            if (State == null || State.Length == 0)
                return true;

            Config.TrainingElement te = (Config.TrainingElement)element;
            // The translated Not classified label selects elements with no prediction or with the
            // None prediction; without that label, a null prediction fails just below.
            if (State.Contains(notClassifiedLabel) && (te.Predicted == null || te.Predicted == Config.TrainingClass.None))
                return true;

            if (te.Predicted == null)
                return false;

            return State.Contains(te.Predicted.Name);
        }
    }

    public class ActualFeaturesFilter : AdditionalFilter
    {
        public override Boolean IsActive { get { return State != null; } }

        public ActualFeaturesFilter ()
        {
            Name = Translator.Tr("Actual features");
            Type = FilterType.Choice;
        }

        public override Boolean Filter (IElement element)
        {
            if (State == null || State.Length == 0)
                return true;

            Config.TrainingElement te = (Config.TrainingElement)element;
            // With no regions at all the element is excluded, even when None is selected.
            if (te.Regions == null)
                return false;

            // Only regions whose Region is non-empty count as labelled, and each adds its class
            // name; repeated names do not change the intersection test.
            var labeledRegionNames = te.Regions.Where(mr => !mr.Region.Empty).Select(mr => mr.Class.Name);
            if (!labeledRegionNames.Any() && State.Contains(Config.TrainingClass.None.Name))
                return true;

            return State.Intersect(labeledRegionNames).Any();
        }
    }

    public class PredictedFeaturesFilter : AdditionalFilter
    {
        private readonly Config.SupervisedTrainingConfig config;
        private readonly String missingResultsLabel;

        public override Boolean IsActive { get { return State != null; } }

        public PredictedFeaturesFilter (Config.TrainingConfig config)
        {
            Name = Translator.Tr("Predicted features");
            Type = FilterType.Choice;
            this.config = (Config.SupervisedTrainingConfig)config;

            missingResultsLabel = Translator.Tr("No results");
        }

        public override Boolean Filter (IElement element)
        {
            if (State == null || State.Length == 0)
                return true;

            Config.SupervisedElementConfigStatistics st = ((Config.TrainingElement)element).DetectFeaturesStats();
            List<String> positive = new List<String>();
            foreach (var pair in st.HeatmapsHistograms.Pairs)
            {
                BravaRex.Histogram histogram = pair.Item2;
                using (BravaRex.Histogram cropped = new BravaRex.Histogram())
                {
                    Double sum = 0.0;
                    // A feature counts as found when its heatmap histogram, cropped between
                    // Threshold and BinCount minus Threshold, still sums above zero; e.g. BinCount
                    // 256 and Threshold 10 give the bounds 10 and 246.
                    BravaRexKit.AVL.CropHistogram(histogram, config.Threshold, histogram.BinCount - config.Threshold, cropped);
                    BravaRexKit.AVL.HistogramSum(cropped, ref sum);
                    if (sum > 0.0)
                        positive.Add(pair.Item1);
                }
            }

            // The translated No results label matches elements where no heatmap passed the
            // threshold.
            if (!positive.Any() && State.Contains(missingResultsLabel))
                return true;

            return positive.Intersect(State).Any();
        }
    }
}
