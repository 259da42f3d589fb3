using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics;
using NativeAtl;
using selriren;

namespace BravaRex
{
    /// <summary> Wrapper for selriren.Histogram::Extremum >> 
    /// <p>Local extremum in a histogram.
    /// </p>
    /// </summary>
    [DebuggerDisplay("Index={Index}, Point={Point}, Value={Value}, IsDefault={IsDefault}")]
    public partial struct HistogramExtremum
    {
        #region Equality operators
        /// <summary> Equality operator. Compares all member variables. </summary>
        public static bool operator == (BravaRex.HistogramExtremum lhs, BravaRex.HistogramExtremum rhs)
        {
            // The float and double members are compared with ==, so a NaN point or value never
            // equals itself here, while Equals treats NaN as equal to NaN.
            return(lhs.m_index == rhs.m_index && lhs.m_point == rhs.m_point && lhs.m_value == rhs.m_value && lhs.m_type == rhs.m_type);
        }
        /// <summary> Inequality operator. Is invoking the equality operator internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool operator != (BravaRex.HistogramExtremum lhs, BravaRex.HistogramExtremum rhs)
        {
            return(!(lhs == rhs));
        }
        /// <summary> Returns true if values of member variables are equal, false otherwise. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public bool Equals(BravaRex.HistogramExtremum other)
        {
            // Equals on float and double treats NaN as equal to NaN, unlike the == operator.
            return(m_index.Equals(other.m_index)
                    &&m_point.Equals(other.m_point)
                    &&m_value.Equals(other.m_value)
                    &&m_type.Equals(other.m_type));
        }
        /// <summary> Returns true if lhs equals rhs. Is invoking member method Equals() internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool Equals(BravaRex.HistogramExtremum lhs, BravaRex.HistogramExtremum rhs)
        {
            return(lhs.Equals(rhs));
        }
        /// <summary> Returns true if this object equals another object of the same type. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public override bool Equals(object obj)
        {
            if(null == obj)
                return(false);
            
            Type otherType = obj.GetType();
            // Only a boxed HistogramExtremum is equal; any other type, even a convertible one,
            // gives false.
            if(this.GetType() != otherType)
                return(false);
            
            return(Equals((BravaRex.HistogramExtremum) obj));
        }
        #endregion

        #region Constructors and destructors
        /// <summary> Constructor. </summary>
        public HistogramExtremum(int index, float point, double value, BravaRex.ExtremumType type)
        {
            m_index = index;
            m_point = point;
            m_value = value;
            m_type = type;
        }
        #endregion

        #region Hash and String
        /// <summary>
        /// Combines the hash codes of all member variables.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR combines the fields, so swapped equal field hashes collide; example: index 0 and
            // value 0.0 hash like all fields zero.
            return(m_index.GetHashCode() ^ (m_point.GetHashCode() ^ (m_value.GetHashCode() ^ m_type.GetHashCode())));
        }
        /// <summary>
        /// Displays all member variables.
        /// </summary>
        public override string ToString()
        {
            return(string.Format("{0}, {1}, {2}, {3}", m_index, m_point, m_value, m_type));
        }
        #endregion

        #region Member variables
        private int m_index;
        private float m_point;
        private double m_value;
        private BravaRex.ExtremumType m_type;
        #endregion

        #region Properties
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }
        public bool IsDefault
        {
            [return:MarshalAs(UnmanagedType.I1)]
            get {
                // The extremum counts as default only when all four members equal Default,
                // including the type.
                BravaRex.HistogramExtremum defvar = Default;
                return(Equals(defvar));
            }
        }
        /// <summary>
        /// Point position in domain units.
        /// </summary>
        public float Point
        {
            get { return m_point; }
            set { m_point = value; }
        }
        public BravaRex.ExtremumType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        /// <summary>
        /// Histogram value at extremum point.
        /// </summary>
        public double Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
        #endregion
    }
}
