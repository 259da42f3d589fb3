/*
 * Holds a two-dimensional extremum as a mutable value type made of a point, a float value and a
 * polarity, with field-wise equality, hashing and text output. Equals relies on Point2D.Equals and
 * float.Equals, where NaN matches NaN, while == relies on Point2D's == and float ==. The debugger
 * display shows only the value and IsDefault, not the point or the polarity.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Represents 2D extremum.
    /// </summary>
    [DebuggerDisplay( "Value={Value}, IsDefault={IsDefault}" )]
    public partial struct Extremum2D
    {
        private Point2D	m_point;
        private float		m_value;
        private Polarity	m_polarity;

        /// <summary>
        /// Creates new instance of Extremum2D class.
        /// </summary>
        public Extremum2D( Point2D point, float value, Polarity polarity )
        {
            m_point = point; m_value = value; m_polarity = polarity;
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public static
            bool Equals( Extremum2D lhs, Extremum2D rhs )
        {
            return lhs.Equals( rhs );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public
            bool Equals( Extremum2D other )
        {
            return m_point.Equals( other.m_point )
                && m_value.Equals( other.m_value )
                && m_polarity.Equals( other.m_polarity );
        }
                 
        [return: MarshalAs( UnmanagedType.U1 )]
        public override
            bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) {
                return false;
            }
            // An exact runtime type match is required before unboxing, so boxed values of other
            // types compare unequal.
            var objType = obj.GetType();
            if( GetType() != objType ) {
                return false;
            }
            return Equals( ( Extremum2D )obj );
        }
        
        public override
            int GetHashCode()
        {
            // All three field hashes are XORed together; any collision is settled by Equals, which
            // compares every field.
            return m_value.GetHashCode()
                ^ m_point.GetHashCode()
                ^ m_polarity.GetHashCode();
        }
        
        public override
            string ToString()
        {
            // The format is point, value, polarity, with the point written by its own ToString.
            return string.Format( "{0}, {1}, {2}",
                m_point, m_value, m_polarity );
        }
        
        public bool IsDefault
        {
            // Compares the full value, point included, against Default through Equals.
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return this.Equals( Default ); }
        }
        
        public Point2D Point
        {
            get { return m_point; }
            set { m_point = value; }
        }
        
        public Polarity Polarity
        {
            get { return m_polarity; }
            set { m_polarity = value; }
        }
        
        public float Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator ==( Extremum2D lhs, Extremum2D rhs )
        {
            // Any NaN value makes == false even against an identical copy, where Equals would
            // return true.
            return lhs.m_point == rhs.m_point
                && lhs.m_value == rhs.m_value
                && lhs.m_polarity == rhs.m_polarity;
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator !=( Extremum2D lhs, Extremum2D rhs )
        {
            return !( lhs == rhs );
        }
    }

}
