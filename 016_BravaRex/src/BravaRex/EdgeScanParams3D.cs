/*
 * Holds four edge-scan settings as a mutable value type with field-wise equality, hashing and text
 * output: profile interpolation, smoothing standard deviation, minimum magnitude and edge
 * transition. Equals and == both compare all four fields, but they treat NaN differently. Equals
 * uses float.Equals, where two NaN values are equal, while == uses float ==, where NaN never
 * equals NaN. IsDefault builds on Equals, and the bool results carry one-byte marshaling for
 * native interop.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Class serves as a structure wrapping edge scan parameters.
    /// </summary>
    [DebuggerDisplay( "SmoothingStdDev={SmoothingStdDev}, MinMagnitude={MinMagnitude}, IsDefault={IsDefault}" )]
    public partial struct EdgeScanParams3D
    {
        /// <summary>
        /// These four fields are the whole state, and every comparison, the hash and ToString read
        /// all of them.
        /// </summary>
        private ProfileInterpolationMethod m_profileInterpolation;
        private float                      m_smoothingStdDev;
        private float                      m_minMagnitude;
        private SurfaceEdgeTransition      m_edgeTransition;

        /// <summary>
        /// Creates new instance of EdgeScanParams3D class.
        /// </summary>
        public EdgeScanParams3D( 
            ProfileInterpolationMethod profileInterpolation, 
            float smoothingStdDev, 
            float minMagnitude, 
            SurfaceEdgeTransition edgeTransition )
        {
            m_profileInterpolation = profileInterpolation;
            m_smoothingStdDev = smoothingStdDev;
            m_minMagnitude = minMagnitude;
            m_edgeTransition = edgeTransition;
        }

        /// <summary>
        /// Forwards to the instance Equals, so it follows the same NaN rule; both arguments arrive
        /// as copies because the type is a struct.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public static
            bool Equals( EdgeScanParams3D lhs, EdgeScanParams3D rhs )
        {
            return lhs.Equals( rhs );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public
            bool Equals( EdgeScanParams3D other )
        {
            return m_profileInterpolation.Equals( other.m_profileInterpolation )
                && m_smoothingStdDev.Equals( other.m_smoothingStdDev )
                && m_minMagnitude.Equals( other.m_minMagnitude )
                && m_edgeTransition.Equals( other.m_edgeTransition );
        }
        
        [return: MarshalAs( UnmanagedType.U1 )]
        public override
            bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) {
                return false;
            }
            // The exact runtime type must match, so a boxed value of any other type, even one with
            // the same fields, returns false before the unboxing cast below.
            var objType = obj.GetType();
            if( GetType() != objType ) {
                return false;
            }
            return Equals( ( EdgeScanParams3D )obj );
        }
        
        public override
            int GetHashCode()
        {
            // XOR ignores field order, so swapping the two floats, for example 1.5 and 2.0, gives
            // the same hash; Equals still tells them apart.
            return m_smoothingStdDev.GetHashCode()
                ^ m_minMagnitude.GetHashCode()
                ^ m_edgeTransition.GetHashCode()
                ^ m_profileInterpolation.GetHashCode();
        }
        
        public override
            string ToString()
        {
            // Lists the fields in declaration order, comma separated, with the floats formatted by
            // the current culture.
            return string.Format( "{0}, {1}, {2}, {3}",
                m_profileInterpolation, m_smoothingStdDev, m_minMagnitude, m_edgeTransition );
        }
        
        public SurfaceEdgeTransition EdgeTransition
        {
            get { return m_edgeTransition; }
            set { m_edgeTransition = value; }
        }
        
        public bool IsDefault
        {
            // True when all four fields match Default under Equals, so NaN fields count as
            // matching.
            [return: MarshalAs( UnmanagedType.U1 )]
            get { return this.Equals( Default ); }
        }
        
        public float MinMagnitude
        {
            get { return m_minMagnitude; }
            set { m_minMagnitude = value; }
        }
        
        public ProfileInterpolationMethod ProfileInterpolation
        {
            get { return m_profileInterpolation; }
            set { m_profileInterpolation = value; }
        }
        
        public float SmoothingStdDev
        {
            get { return m_smoothingStdDev; }
            set { m_smoothingStdDev = value; }
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator ==( EdgeScanParams3D lhs, EdgeScanParams3D rhs )
        {
            // Unlike Equals, float == here makes a value holding NaN unequal even to itself.
            return lhs.m_profileInterpolation == rhs.m_profileInterpolation
                && lhs.m_smoothingStdDev == rhs.m_smoothingStdDev
                && lhs.m_minMagnitude == rhs.m_minMagnitude
                && lhs.m_edgeTransition == rhs.m_edgeTransition;
        }

        [return: MarshalAs( UnmanagedType.U1 )]
        public static bool operator !=( EdgeScanParams3D lhs, EdgeScanParams3D rhs )
        {
            return !( lhs == rhs );
        }
    }

}
