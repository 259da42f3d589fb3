/*
 * Records a one-dimensional extremum as a mutable value type holding an integer index, a float
 * point, a float value and an ExtremumType. Equality is field by field. Equals uses each field's
 * own Equals, so NaN in point or value matches NaN, while == uses the primitive operators, where
 * NaN never matches. IsDefault is Equals against Default, and the hash XORs all four field hashes.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Represents 1D extremum.
    /// </summary>
    [DebuggerDisplay( "Index={Index}, Point={Point}, Value={Value}, IsDefault={IsDefault}" )]
    public partial struct Extremum1D
    {
        private int				  m_index;
        private float		      m_point;
        private float			  m_value;
        private ExtremumType	m_type;

        /// <summary>
        /// Creates new instance of Extremum1D class.
        /// </summary>
        public Extremum1D( int index, float point, float value, ExtremumType type )
        {
            m_index = index; m_point = point; m_value = value; m_type = type;
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public static
            bool Equals( Extremum1D lhs, Extremum1D rhs )
        {
            return lhs.Equals( rhs );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public
            bool Equals( Extremum1D other )
        {
            return m_index.Equals( other.m_index )
                && m_point.Equals( other.m_point )
                && m_value.Equals( other.m_value )
                && m_type.Equals( other.m_type );
        }   
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public override
            bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) {
                return false;
            }
            // Only an object of exactly this runtime type reaches the unboxing cast; anything
            // else, including null above, returns false.
            var objType = obj.GetType();
            if( GetType() != objType ) {
                return false;
            }
            return Equals( ( Extremum1D )obj );
        }
        
        public override
            int GetHashCode()
        {
            // int.GetHashCode returns the int itself, so index 7 contributes 7 to the XOR; the
            // point and value hashes are combined without regard to order.
            return m_index.GetHashCode()
                ^ m_point.GetHashCode()
                ^ m_value.GetHashCode()
                ^ m_type.GetHashCode();
        }
        
        public override
            string ToString()
        {
            // Shows index, point, value and type in that order, with the floats formatted by the
            // current culture.
            return string.Format( "{0}, {1}, {2}, {3}",
                m_index, m_point, m_value, m_type );
        }
        
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }
        
        public bool IsDefault
        {
            // NaN fields still match Default here because the check goes through Equals.
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return this.Equals( Default ); }
        }
        
        public float Point
        {
            get { return m_point; }
            set { m_point = value; }
        }
        
        public ExtremumType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        
        public float Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator ==( Extremum1D lhs, Extremum1D rhs )
        {
            // The int index compares the same as in Equals; the two floats differ from Equals,
            // since == rejects NaN.
            return lhs.m_index == rhs.m_index
                && lhs.m_point == rhs.m_point
                && lhs.m_value == rhs.m_value
                && lhs.m_type == rhs.m_type;
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator !=( Extremum1D lhs, Extremum1D rhs )
        {
            return !( lhs == rhs );
        }
    }

}
