/*
 * Stores an ellipse as a mutable value type made of a center point, an angle, a width and a
 * height, with field-wise equality, hashing and text output. Equals compares the center through
 * Point2D.Equals and the floats through float.Equals, where NaN matches NaN. The == operator uses
 * Point2D's == and float ==. X and Y are read-only shortcuts to the center's coordinates, and
 * IsDefault checks the whole value against Default.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Class wraps up an ellipse.
    /// </summary>
    [DebuggerDisplay( "Angle={Angle}, Width={Width}, Height={Height}, X={X}, Y={Y}" )]
    public partial struct Ellipse2D
    {
        private Point2D		m_center;
        private float			m_angle;
        private float			m_width;
        private float			m_height;

        /// <summary>
        /// Creates new instance of Ellipse2D class.
        /// </summary>
        public Ellipse2D( Point2D center, float angle, float width, float height )
        {
            m_center = center; m_angle = angle; m_width = width; m_height = height;
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public static
            bool Equals( Ellipse2D lhs, Ellipse2D rhs )
        {
            return lhs.Equals( rhs );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public
            bool Equals( Ellipse2D other )
        {
            return m_center.Equals( other.m_center )
                && m_angle.Equals( other.m_angle )
                && m_width.Equals( other.m_width )
                && m_height.Equals( other.m_height );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public override
            bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) {
                return false;
            }
            // Requires the exact runtime type, so boxed values of other types return false before
            // the unboxing cast.
            var objType = obj.GetType();
            if( GetType() != objType ) {
                return false;
            }
            return Equals( ( Ellipse2D )obj );
        }
        
        public override
            int GetHashCode()
        {
            // All four fields are mixed by XOR, so a width of 3 and height of 5 hash the same as 5
            // and 3; Equals still separates them.
            return m_angle.GetHashCode()
                ^ m_width.GetHashCode()
                ^ m_height.GetHashCode()
                ^ m_center.GetHashCode();
        }
        
        public override
            string ToString()
        {
            // Prints six items: the center, angle, width and height, then the center's X and Y
            // again on their own.
            return string.Format( "{0}, {1}, {2}, {3}, {4}, {5}",
                m_center, m_angle, m_width, m_height, m_center.X, m_center.Y );
        }
        
        public float Angle
        {
            get { return m_angle; }
            set { m_angle = value; }
        }
        
        public Point2D Center
        {
            get { return m_center; }
            set { m_center = value; }
        }
        
        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
        
        public bool IsDefault
        {
            // Compares through Equals, so NaN fields still match Default.
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return this.Equals( Default ); }
        }
        
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
        
        /// <summary>
        /// X and Y have no setters; move the ellipse by assigning Center.
        /// </summary>
        public float X
        {
            get { return m_center.X;  }
        }
        
        public float Y
        {
            get { return m_center.Y; }
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator ==( Ellipse2D lhs, Ellipse2D rhs )
        {
            // Float == makes any NaN field unequal, unlike Equals.
            return lhs.m_center == rhs.m_center
                && lhs.m_angle == rhs.m_angle
                && lhs.m_width == rhs.m_width
                && lhs.m_height == rhs.m_height;
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator !=( Ellipse2D lhs, Ellipse2D rhs )
        {
            return !( lhs == rhs );
        }
    }

}
