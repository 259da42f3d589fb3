/*
 * Wraps a ConfusionTable, forwarding its counts and ratios, and adds three averaged values that
 * feed the NFPR and NPrecision variants. For XML the table itself is ignored and travels instead
 * as the SerializedConfusionTable string of four semicolon-separated counts, from which it is
 * rebuilt on read. The three averages serialize as nullable elements under short names. Disposing
 * the wrapper disposes the current table.
 */
using System;
using System.Xml.Serialization;
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// A <see cref="ConfusionTable"/>, extended with statistical parameters concerning multiple samples and helper methods.
    /// </summary>
    public class ExtendedConfusionTable : IDisposable
    {
        public long TruePositive => ConfusionTable.TruePositive;
        public long FalsePositive => ConfusionTable.FalsePositive;
        public long TrueNegative => ConfusionTable.TrueNegative;
        public long FalseNegative => ConfusionTable.FalseNegative;

        public long ConditionPositive => ConfusionTable.ConditionPositive;
        public long ConditionNegative => ConfusionTable.ConditionNegative;

        public double? Precision => ConfusionTable.Precision;
        public double? Recall => ConfusionTable.Recall;
        public double? F1Score => ConfusionTable.F1Score;
        public double? MCC => ConfusionTable.MCC;
        public double? FalsePositiveRate => ConfusionTable.FalsePositiveRate;

        /// <summary>
        /// Computes FP / (FP + TN * ACP / ACN), scaling true negatives by the ratio of the averaged
        /// condition counts. Example: FP 10, TN 90, ACP 2 and ACN 1 give 10 / (10 + 180) ≈ 0.053.
        /// Returns null when ACN is zero or the denominator is zero. Through lifted nullable
        /// arithmetic it also returns null when either average is null.
        /// </summary>
        public float? NFPR
        {
            get
            {
                if (AverageConditionalNegative == 0)
                {
                    return null;
                }
                float AccSum = FalsePositive;

                float NTimestoTN = TrueNegative;
                float? NFPR_TPCoefficient = AverageConditionalPositive/AverageConditionalNegative;

                float? NFPR_Denominator = NTimestoTN*NFPR_TPCoefficient;
                float? NFPR_Denominator_FPSum = AccSum + NFPR_Denominator;

                if (NFPR_Denominator_FPSum == 0)
                {
                    return null;
                }

                return FalsePositive / NFPR_Denominator_FPSum;
            }
        } 

        /// <summary>
        /// Computes ATPFI / (ATPFI + FP), using the averaged true positives in place of the table's
        /// own count. Example: 40 and 10 give 0.8. A null average or a zero denominator yields
        /// null.
        /// </summary>
        public float? NPrecision
        {
            get
            {
                float? NPrecision_Denominator = AveragedTPForImages + FalsePositive;

                if (NPrecision_Denominator == 0)
                {
                    return null;
                }

                return AveragedTPForImages/
                        (AveragedTPForImages + FalsePositive);
            }
        } 

        [XmlElement("CF")]
        public string SerializedConfusionTable
        {
            get { return SerializeConfusionTable(); }
            set { DeserializeConfusionTable(value); }
        }

        [XmlElement("ACP")]
        public float? AverageConditionalPositive { get; set; }

        [XmlElement("ACN")]
        public float? AverageConditionalNegative { get; set; }

        [XmlElement("ATPFI")]
        public float? AveragedTPForImages { get; set; }

        public void Dispose()
        {
            ConfusionTable?.Dispose();
        }

        /// <summary>
        /// A null value clears the reference. A string that does not split into exactly four parts
        /// leaves the current table as it is. Otherwise the old table is disposed, and a new one is
        /// filled from the parsed counts by the library call, with any exception swallowed.
        /// </summary>
        private void DeserializeConfusionTable(string value)
        {
            if (value == null)
            {
                ConfusionTable = null;
                return;
            }
            var split = value.Split(';');
            if (split.Length != 4)
            {
                return;
            }

            ConfusionTable?.Dispose();
            try
            {
                long tp = long.Parse(split[0]);
                long fp = long.Parse(split[1]);
                long tn = long.Parse(split[2]);
                long fn = long.Parse(split[3]);
                this.ConfusionTable = new ConfusionTable();
                BravaRexKit.AVL.TableOfConfusion_Basic(tp, fp, tn, fn, ConfusionTable);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Writes the counts in TP, FP, TN, FN order, the same order DeserializeConfusionTable
        /// reads them back. Returns null when there is no table.
        /// </summary>
        private string SerializeConfusionTable()
        {
            if (ConfusionTable == null)
            {
                return null;
            }
            return string.Format("{0};{1};{2};{3}",
                ConfusionTable.TruePositive,
                ConfusionTable.FalsePositive,
                ConfusionTable.TrueNegative,
                ConfusionTable.FalseNegative);
        }

        [XmlIgnore]
        public ConfusionTable ConfusionTable { get; set; } = new ConfusionTable();
    }
}
