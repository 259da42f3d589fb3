/*
 * Describes a gap as a mutable value type made of two end points and a float width, with
 * field-wise equality, hashing and text output. Equals uses Point2D.Equals and float.Equals, so a
 * NaN width matches NaN. The == operator uses Point2D's == and float ==. The width is stored as
 * given; nothing here derives it from the points.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Represents a gap.
    /// </summary>
    [DebuggerDisplay( "Width={Width}, IsDefault={IsDefault}" )]
    public partial struct Gap1D
    {
        private Point2D	m_point1;
        private Point2D	m_point2;
        private float		  m_width;

        /// <summary>
        /// Creates new instance of Gap1D class.
        /// </summary>
        public Gap1D( Point2D point1, Point2D point2, float width )
        {
            m_point1 = point1; m_point2 = point2; m_width = width;
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public static
            bool Equals( Gap1D lhs, Gap1D rhs )
        {
            return lhs.Equals( rhs );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public
            bool Equals( Gap1D other )
        {
            return m_point1.Equals( other.m_point1 )
                && m_point2.Equals( other.m_point2 )
                && m_width.Equals( other.m_width );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public override
            bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) {
                return false;
            }
            // Anything that is not exactly a boxed Gap1D returns false before the cast.
            var objType = obj.GetType();
            if( GetType() != objType ) {
                return false;
            }
            return Equals( ( Gap1D )obj );
        }
        
        public override
            int GetHashCode()
        {
            // When both points hash alike, as identical points do, their XOR is 0 and the hash
            // reduces to the width's; swapping the points also leaves it unchanged.
            return m_width.GetHashCode()
                ^ m_point1.GetHashCode()
                ^ m_point2.GetHashCode();
        }
        
        public override
            string ToString()
        {
            // Prints point1, point2 and width in that order.
            return string.Format( "{0}, {1}, {2}",
                m_point1, m_point2, m_width );
        }
        
        public bool IsDefault
        {
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return this.Equals( Default ); }
        }
        
        public Point2D Point1
        {
            get { return m_point1; }
            set { m_point1 = value; }
        }
        
        public Point2D Point2
        {
            get { return m_point2; }
            set { m_point2 = value; }
        }

        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator ==( Gap1D lhs, Gap1D rhs )
        {
            // Order matters in both comparisons: a gap with its points swapped is unequal even
            // though its hash is the same.
            return lhs.m_point1 == rhs.m_point1
                && lhs.m_point2 == rhs.m_point2
                && lhs.m_width == rhs.m_width;
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator !=( Gap1D lhs, Gap1D rhs )
        {
            return !( lhs == rhs );
        }
    }

}
