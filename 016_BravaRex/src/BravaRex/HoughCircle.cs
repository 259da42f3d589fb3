using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary> Properties of a hough Circle. </summary>
    [DebuggerDisplay("Score={Score}")]
    public partial class HoughCircle
    {
        #region Equality methods
        /// <summary> Returns true if lhs equals rhs. Is invoking member method Equals() internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool Equals(BravaRex.HoughCircle lhs, BravaRex.HoughCircle rhs)
        {
            // A null lhs equals only a null rhs; a non-null lhs delegates to the instance Equals.
            return((null != lhs) ?(lhs.Equals(rhs)):(null ==
                    rhs));
        }
        /// <summary> Returns true if values of member variables are equal, false otherwise. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public bool Equals(BravaRex.HoughCircle other)
        {
            if(null == other)
                return(false);
            // All three members must match. Score uses float Equals, so NaN scores equal each
            // other.
            return(m_circle.Equals(other.m_circle) && m_center.Equals(other.m_center) && m_score.Equals(other.m_score));
        }
        /// <summary> Returns true if this object equals another object of the same type. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public override bool Equals(object obj)
        {
            // A different runtime type, including a subclass, is never equal.
            if(null == (obj))
                return(false);
            
            Type otherType = obj.GetType();
            if(GetType() != otherType)
                return(false);
            
            return(Equals((HoughCircle) obj));
        }
        #endregion

        #region Constructors and destructors
        /// <summary> Constructor. </summary>
        public HoughCircle(BravaRex.Circle2D circle, BravaRex.Point2D center, float score)
        {
            m_circle = circle;
            m_center = center;
            m_score = score;
        }
        #endregion

        #region Assignment operator
        [System.Runtime.CompilerServices.SpecialName]
        public void op_Assign(BravaRex.HoughCircle rhs)
        {
            // A member-wise copy; a null rhs throws NullReferenceException. Center and circle are
            // held as separate members, so nothing keeps them consistent.
            m_circle = rhs.m_circle;
            m_center = rhs.m_center;
            m_score = rhs.m_score;
        }
        #endregion

        #region Hash and String
        /// <summary>
        /// Combines the hash codes of all member variables.
        /// </summary>
        public override int GetHashCode()
        {
            // The members are mutable through the setters, so changing one after use as a hash key
            // loses the entry.
            return(m_center.GetHashCode() ^ (m_circle.GetHashCode() ^ m_score.GetHashCode()));
        }
        #endregion

        #region Member variables
        private BravaRex.Circle2D m_circle;
        private BravaRex.Point2D m_center;
        private float m_score;
        #endregion

        #region Properties
        /// <summary>
        /// The position of the center.
        /// </summary>
        public BravaRex.Point2D Center
        {
            get { return m_center; }
            set { m_center = value; }
        }
        /// <summary>
        /// The circle.
        /// </summary>
        public BravaRex.Circle2D Circle
        {
            get { return m_circle; }
            set { m_circle = value; }
        }
        /// <summary>
        /// The score of the circle.
        /// </summary>
        public float Score
        {
            get { return m_score; }
            set { m_score = value; }
        }
        #endregion
    }
}
