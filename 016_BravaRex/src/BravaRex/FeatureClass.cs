/*
 * Pairs a class name with a Pixel color in a mutable reference type whose equality is by value.
 * Two instances are equal when their names match by ordinal string comparison and their colors
 * match by Pixel.Equals. op_Assign copies both fields into an existing instance in place.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Class represents feature class.
    /// </summary>
    [DebuggerDisplay( "Name={Name}, R={R}, G={G}, B={B}" )]
    public partial class FeatureClass
    {
        private string		  m_name;
        private Pixel		  m_color;

        public FeatureClass( string name, Pixel color )
        {
            m_name = name;
            m_color = color;
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static
            bool Equals( FeatureClass lhs, FeatureClass rhs )
        {
            // Both null gives true and a null lhs alone gives false; a null rhs reaches the
            // instance Equals, which returns false.
            return lhs == null
                ? rhs == null
                : lhs.Equals( rhs );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public
            bool Equals( FeatureClass other )
        {
            if( ReferenceEquals( null, other ) ) {
                return false;
            }
            // Null names compare without throwing here, and hash as 0 in GetHashCode.
            return string.Equals( m_name, other.m_name )
                && m_color.Equals( other.m_color );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public override
            bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) {
                return false;
            }
            // The exact type must match, so a derived instance never equals a base instance
            // through this override.
            var objType = obj.GetType();
            if( GetType() != objType ) {
                return false;
            }
            return Equals( ( FeatureClass )obj );
        }
        
        public override
            int GetHashCode()
        {
            // Setting Name or Color changes this hash, so don't mutate an instance while it is a
            // hash-set entry or a dictionary key.
            return (m_name == null ? 0 : m_name.GetHashCode())
                ^ m_color.GetHashCode();
        }
        
        public Pixel Color
        {
            get { return m_color; }
            set { m_color = value; }
        }
        
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        
        public void op_Assign( FeatureClass rhs )
        {
            // A null rhs throws NullReferenceException.
            m_name = rhs.m_name;
            m_color = rhs.m_color;
        }
    }

}
