/*
 * Stores a 2D position as two floats, with value equality and subtraction into a Vector2D. Equals
 * uses float.Equals, under which NaN equals NaN, while == uses float ==, under which it does not,
 * so the two can disagree for NaN coordinates. X and Y can be set freely, and as a struct each
 * copy changes independently.
 */
using System;
using System.Diagnostics;
using Single8 = System.Single;
namespace BravaRex
{
    /// <summary>
    /// A value representing a point in 2D coordinate space (2D position).
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}")]
    public partial struct Point2D
    {
        private Single8 m_x;
        private Single8 m_y;
        /// <summary>
        /// Int arguments convert implicitly to float, which holds integers exactly only up to
        /// 16777216; 16777217 is stored as 16777216.
        /// </summary>
        public Point2D(int x, Single8 y)
        {
            m_x = x;
            m_y = y;
        }

        public Point2D(Single8 x, int y)
        {
            m_x = x;
            m_y = y;
        }
        
        public Point2D(int x, int y)
        {
            m_x = x;
            m_y = y;
        }
        
        public Point2D(Single8 x, Single8 y)
        {
            m_x = x;
            m_y = y;
        }

        /// <summary>
        /// Subtracts axis by axis: (5, 7) minus (2, 3) gives the vector (3, 4), whose Length is 5.
        /// </summary>
        static public Vector2D operator -(Point2D lhs, Point2D rhs)
        {
            return new Vector2D(lhs.m_x - rhs.m_x, lhs.m_y - rhs.m_y);
        }

        
        #region  Equality
        static public bool Equals(Point2D lhs, Point2D rhs)
        {
            return lhs.Equals(rhs);
        }
        public bool Equals(Point2D other)
        {
            return (
                this.m_x.Equals(other.m_x) && 
                this.m_y.Equals(other.m_y) );
        }
        /// <summary>
        /// Only a boxed Point2D passes the exact type check, so the cast cannot throw.
        /// </summary>
        override public bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
 
            return (this.Equals( (Point2D) obj));
        }
        override public int GetHashCode()
        {
            // XOR ignores order, so (1, 2) and (2, 1) share a hash, and any point whose X equals
            // its Y hashes to 0.
            return (this.m_x.GetHashCode() ^ this.m_y.GetHashCode() );
        }
        static public bool operator ==(Point2D lhs, Point2D rhs)
        {
            return ((lhs.m_x == rhs.m_x) && 
                    (lhs.m_y == rhs.m_y) );
        }
        static public bool operator !=(Point2D lhs, Point2D rhs)
        {
            return !(lhs == rhs);
        }
        #endregion // Equality
        #region Object Overrides
        override public string ToString()
        {
            return string.Format("{0}, {1}",  X, Y);
        }
        #endregion // Object Overrides
        #region Properties
        public Single8 X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value; 
            }
        }

        public Single8 Y
        {
            get
            {
                return m_y;
            }
            set
            {
                 m_y = value; 
            }
        }
        #endregion // Properties
    }

}
