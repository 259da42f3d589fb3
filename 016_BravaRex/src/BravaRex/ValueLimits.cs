/*
 * Holds an optional float minimum and maximum, either of which may be null. Instance Equals and
 * both operators require both ends to match, and the hash XORs the hashes of the two ends.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BravaRex;

namespace BravaRex
{
    [System.Diagnostics.DebuggerDisplay("MinValue="+"{" + "MinValue" + "}" + ", MaxValue="+"{" + "MaxValue" + "}" + ", IsEmptyInterval="+"{" + "IsEmptyInterval" + "}")]
    public partial struct ValueLimits
    {
        /// <summary>
        /// Nullable&lt;float&gt; resolves to System.Nullable&lt;T&gt;, because the non-generic
        /// BravaRex.Nullable takes no type argument.
        /// </summary>
        private Nullable<float> m_minValue;
        private Nullable<float> m_maxValue;

        public ValueLimits(Nullable<float> minValue, Nullable<float> maxValue)
        {   
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        public static bool Equals(ValueLimits lhs, ValueLimits rhs)
        {
            return lhs.Equals(rhs);
        }

        public bool Equals(ValueLimits other)
        {
            // Nullable<float>.Equals treats two nulls as equal and, through float.Equals, two NaNs
            // as well, unlike the float == operator.
            return m_minValue.Equals(other.m_minValue) && m_maxValue.Equals(other.m_maxValue);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) 
                return false;
            
            Type type      = obj.GetType();
            Type selfType  = this.GetType();

            if (selfType != type) 
                return false;
            
            return Equals((ValueLimits)obj);
        }

        public override int GetHashCode()
        {
            // XOR makes swapped ends collide: min 1, max 2 and min 2, max 1 get the same hash even
            // though they are unequal.
            return m_maxValue.GetHashCode()^m_minValue.GetHashCode();
        }

        public override string ToString()
        {
            // A null end formats as empty, so min 1.5 with no max prints "1.5, ", and numbers
            // follow the current culture.
            return string.Format("{0}, {1}", new object[] {m_minValue, m_maxValue});
        }

        public Nullable<float> MaxValue { get { return m_maxValue; } set { m_maxValue = value; } }

        public Nullable<float> MinValue { get { return m_minValue; } set { m_minValue = value; } }

        public static bool operator==(ValueLimits lhs, ValueLimits rhs)
        {
            return lhs.m_minValue.Equals(rhs.m_minValue) && lhs.m_maxValue.Equals(rhs.m_maxValue);
        }

        public static bool operator!=(ValueLimits lhs, ValueLimits rhs)
        {
            return (!(lhs==rhs));
        }
    }
}
