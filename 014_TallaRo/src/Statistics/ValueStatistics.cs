/*
 * Holds summary figures for a series of numbers (median, minimum, maximum, mean, and an optional
 * standard deviation and skewness) and gives them value equality. The private Values sequence
 * lists the figures that are present in a fixed order. IsEmpty, hashing and both forms of equality
 * all walk that sequence, and equality compares figures with a tolerance-based float comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Statistics
{
    public struct ValueStatistics : IEquatable<ValueStatistics>
    {
        public static ValueStatistics Empty { get; } = new ValueStatistics();

        /// <summary>
        /// True when every present figure is zero, so the default Empty instance and any all-zero
        /// set both count as empty.
        /// </summary>
        public bool IsEmpty { get { return Values.All(v => v == 0); } }

        public float Median { get; }

        public float Mininimum { get; }
        public float Maximum { get; }
        public float Mean { get; }

        public float? StandardDeviation { get; }

        public float? Skewness { get; }

        public ValueStatistics(float mininimum, float maximum, float mean, float median, float? standardDeviation, float? skewness )
        {
            Median = median;

            Mininimum = mininimum;
            Maximum = maximum;
            Mean = mean;

            StandardDeviation = standardDeviation;
            Skewness = skewness;
        }

        /// <summary>
        /// Absent optional figures are skipped, so two instances that differ only in whether a
        /// figure is present give sequences of different lengths and compare unequal.
        /// </summary>
        private IEnumerable<float> Values
        {
            get
            {
                yield return Median;
                yield return Mininimum;
                yield return Maximum;
                yield return Mean;
                if (StandardDeviation.HasValue) yield return StandardDeviation.Value;
                if (Skewness.HasValue) yield return Skewness.Value;
            }
        }

        public override string ToString()
        {
            return GetType().FullName;
        }

        public override int GetHashCode()
        {
            // Truncates each figure to int and XORs the results onto a fixed seed, so 1.2 and 1.7
            // both contribute 1.
            return Values.Select(v => ((int) v).GetHashCode()).Aggregate(5375534, (v1, v2) => v1 ^ v2);
        }

        public override bool Equals(object obj)
        {
            return obj is ValueStatistics && Equals((ValueStatistics) obj);
        }

        public bool Equals(ValueStatistics other)
        {
            return Values.SequenceEqual(other.Values, new FloatsComparer());
        }

        public bool Equals(ValueStatistics other, float epsilon)
        {
            return Values.SequenceEqual(other.Values, new FloatsComparer(epsilon));
        }

        public static bool operator ==(ValueStatistics lhs, ValueStatistics rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ValueStatistics lhs, ValueStatistics rhs)
        {
            return !lhs.Equals(rhs);
        }

        private class FloatsComparer : IEqualityComparer<float>
        {
            public float Eps { get; }

            public FloatsComparer(float eps = 0.00000001f)
            {
                Eps = eps;
            }

            public bool Equals(float x, float y)
            {
                // Exact matches pass first; otherwise with Eps 0.1, 2.05 and 2.1 differ by 0.05
                // and count as equal.
                return x == y || Math.Abs(x - y) < Eps;
            }

            public int GetHashCode(float obj)
            {
                return ((int) obj).GetHashCode();
            }
        }
    }
}
