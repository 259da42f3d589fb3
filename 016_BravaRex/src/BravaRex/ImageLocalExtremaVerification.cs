using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics;
using NativeAtl;
using selriren;

namespace BravaRex
{
    /// <summary> Wrapper for selriren.Image::LocalExtremaVerification >> <p>Verification settings of a 2D extremum point in an image.</p></summary>
    [DebuggerDisplay("PointCount={PointCount}, Radius={Radius}, MinDifference={MinDifference}, IsDefault={IsDefault}")]
    public partial struct ImageLocalExtremaVerification
    {
        #region Equality operators
        /// <summary> Equality operator. Compares all member variables. </summary>
        public static bool operator == (BravaRex.ImageLocalExtremaVerification lhs, BravaRex.ImageLocalExtremaVerification rhs)
        {
            // The float members are compared with ==, so a NaN radius or minimum difference makes
            // two settings unequal, while Equals treats NaN as equal.
            return(lhs.m_pointCount == rhs.m_pointCount && lhs.m_radius == rhs.m_radius && lhs.m_minDifference == rhs.m_minDifference);
        }
        /// <summary> Inequality operator. Is invoking the equality operator internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool operator != (BravaRex.ImageLocalExtremaVerification lhs, BravaRex.ImageLocalExtremaVerification rhs)
        {
            return(!(lhs == rhs));
        }
        /// <summary> Returns true if values of member variables are equal, false otherwise. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public bool Equals(BravaRex.ImageLocalExtremaVerification other)
        {
            // float Equals treats NaN as equal to NaN, so this can disagree with the == operator.
            return(m_pointCount.Equals(other.m_pointCount)
                    &&m_radius.Equals(other.m_radius)
                    &&m_minDifference.Equals(other.m_minDifference));
        }
        /// <summary> Returns true if lhs equals rhs. Is invoking member method Equals() internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool Equals(BravaRex.ImageLocalExtremaVerification lhs, BravaRex.ImageLocalExtremaVerification rhs)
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
            // Only a boxed ImageLocalExtremaVerification can match; any other type returns false.
            if(this.GetType() != otherType)
                return(false);
            
            return(Equals((BravaRex.ImageLocalExtremaVerification) obj));
        }
        #endregion

        #region Constructors and destructors
        /// <summary> Constructor. </summary>
        public ImageLocalExtremaVerification(int pointCount, float radius, float minDifference)
        {
            // No validation: a negative point count or radius is stored as given.
            m_pointCount = pointCount;
            m_radius = radius;
            m_minDifference = minDifference;
        }
        #endregion

        #region Hash and String
        /// <summary>
        /// Combines the hash codes of all member variables.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of three hashes; equal settings always hash equal, but unrelated ones can
            // collide.
            return(m_pointCount.GetHashCode() ^ (m_radius.GetHashCode() ^ m_minDifference.GetHashCode()));
        }
        /// <summary>
        /// Displays all member variables.
        /// </summary>
        public override string ToString()
        {
            return(string.Format("{0}, {1}, {2}", m_pointCount, m_radius, m_minDifference));
        }
        #endregion

        #region Member variables
        private int m_pointCount;
        private float m_radius;
        private float m_minDifference;
        #endregion

        #region Properties
        public bool IsDefault
        {
            [return:MarshalAs(UnmanagedType.I1)]
            get {
                // Compared with Equals, so a NaN field counts as matching NaN in Default.
                BravaRex.ImageLocalExtremaVerification defvar = Default;
                return(Equals(defvar));
            }
        }
        /// <summary>
        /// Minimum difference used in the verification.
        /// </summary>
        public float MinDifference
        {
            get { return m_minDifference; }
            set { m_minDifference = value; }
        }
        /// <summary>
        /// Number of points used in the verification.
        /// </summary>
        public int PointCount
        {
            get { return m_pointCount; }
            set { m_pointCount = value; }
        }
        /// <summary>
        /// Radius used in the verification.
        /// </summary>
        public float Radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }
        #endregion
    }
}
