/*
 * Describes one point of a threshold sweep: a confusion table plus the threshold that produced it,
 * with selectable metrics for the X and Y axes and a routine that integrates the curve those
 * points trace. ComputeAUC calls GetX and GetY on each point, so the chosen axes decide which area
 * is returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class RocPoint
    {
        public enum ValueX { FPR, Precision, F1, NFPR, NPrecision };
        public enum ValueY { Recall, NMCC };

        public ExtendedConfusionTable ConfusionTable { get; set; }
        public float T { get; set; }
        public double? F1
        {
            get { return ConfusionTable.F1Score; }
        }
        public double? Recall
        {
            get { return ConfusionTable.Recall; }
        }
        public double? FPR
        {
            get { return ConfusionTable.FalsePositiveRate; }
        }

        public RocPoint()
        {
        }

        public RocPoint(ExtendedConfusionTable confusionTable, float threshold)
        {
            ConfusionTable = confusionTable;
            T = threshold;
        }

        public double? GetX(RocPoint.ValueX type)
        {
            if (ConfusionTable == null)
                return null;

            switch (type)
            {
                case RocPoint.ValueX.F1: return ConfusionTable.F1Score;
                case RocPoint.ValueX.NFPR: return ConfusionTable.NFPR;
                case RocPoint.ValueX.NPrecision: return ConfusionTable.NPrecision;
                case RocPoint.ValueX.Precision: return ConfusionTable.Precision;
                // Covers ValueX.FPR as well as any other value.
                default: return ConfusionTable.FalsePositiveRate;
            }
        }
        public double? GetY(RocPoint.ValueY type)
        {
            if (ConfusionTable == null)
                return null;

            switch (type)
            {
                case RocPoint.ValueY.Recall: return ConfusionTable.Recall;
                // NMCC maps MCC from its range of -1 to 1 onto 0 to 1; for example, an MCC of 0.6
                // gives 0.8.
                default: return (ConfusionTable.MCC + 1) / 2;
            }
        }
        public static double? ComputeAUC(List<RocPoint> rocPoints, RocPoint.ValueX x, RocPoint.ValueY y)
        {
            if (rocPoints == null || rocPoints.Count == 0)
                return null;

            // Points with either coordinate null are dropped, so a non-empty list in which every
            // point has a null table yields 0 rather than null.
            var points = rocPoints.Where(r => (r.GetX(x) != null) && (r.GetY(y) != null)).Select(r => new { X = r.GetX(x).Value, Y = r.GetY(y).Value }).OrderBy(r => r.X).ToList();

            double previousX = 0, previousY = 0;
            double auc = 0;
            foreach (var point in points)
            {
                var dx = point.X - previousX;
                // Trapezoid rule: dx*Y minus half of dx*(Y-prevY) equals dx*(Y+prevY)/2. The curve
                // starts at (0,0) and ends at the largest X. For points (0.5,1) and (1,1) the
                // steps add 0.25 and 0.5, giving 0.75.
                auc += dx * point.Y - 0.5 * (dx * (point.Y - previousY));
                previousX = point.X;
                previousY = point.Y;
            }

            return auc;
        }
    }
}
