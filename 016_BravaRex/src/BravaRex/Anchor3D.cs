/*
 * Holds three Anchor1D values, one per axis, as a mutable value type compared by value. Equals
 * checks all three axes with Anchor1D's Equals, the == operator checks them with Anchor1D's ==,
 * and IsDefault reuses Equals against the Default value. Because this is a struct, setting
 * AnchorX, AnchorY or AnchorZ on a copy leaves the original unchanged.
 */
using System;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// A value containing information about local object orientation in 3D space.
    /// </summary>
    [DebuggerDisplay("IsDefault={IsDefault}")]
    public partial struct Anchor3D
    {
        private Anchor1D m_anchorX;
        private Anchor1D m_anchorY;
        private Anchor1D m_anchorZ;
        
        public Anchor3D(Anchor1D anchorX, Anchor1D anchorY, Anchor1D anchorZ)
        {
            this.m_anchorX = anchorX;
            this.m_anchorY = anchorY;
            this.m_anchorZ = anchorZ;
        }
                
        #region  Equality
        static public bool Equals(Anchor3D lhs, Anchor3D rhs)
        {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// All three axes must match, and the check stops at the first axis that differs.
        /// </summary>
        public bool Equals(Anchor3D other)
        {
            return (
                m_anchorX.Equals(other.m_anchorX) &&
                m_anchorY.Equals(other.m_anchorY) &&
                m_anchorZ.Equals(other.m_anchorZ) );
        }
        /// <summary>
        /// Only a boxed Anchor3D passes the exact type check, so the cast below cannot throw; null
        /// or any other type yields false.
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
 
            return (this.Equals( (Anchor3D) obj));
        }
        override public int GetHashCode()
        {
            // XOR ignores order, so anchors whose axes are permuted, such as (a, b, c) and (b, a,
            // c), get the same hash; Equals still tells them apart.
            return (m_anchorX.GetHashCode() ^ m_anchorY.GetHashCode() ^ m_anchorZ.GetHashCode() );
        }
        /// <summary>
        /// Compares each axis with Anchor1D's == rather than Equals, so it agrees with Equals only
        /// as far as those two agree on Anchor1D.
        /// </summary>
        static public bool operator ==(Anchor3D lhs, Anchor3D rhs)
        {
            return ((lhs.m_anchorX == rhs.m_anchorX) && 
                    (lhs.m_anchorY == rhs.m_anchorY) && 
                    (lhs.m_anchorZ == rhs.m_anchorZ) );
        }
        static public bool operator !=(Anchor3D lhs, Anchor3D rhs)
        {
            return !(lhs == rhs);
        }
        #endregion // Equality
        #region Object Overrides
        override public string ToString()
        {
            return string.Format("{0}, {1}, {2}",  AnchorX, AnchorY, AnchorZ);
        }
        #endregion // Object Overrides
        #region Properties
        public Anchor1D AnchorX
        {
            get
            {
                return m_anchorX;
            }
            set
            {
                m_anchorX = value; 
            }
        }

        public Anchor1D AnchorY
        {
            get
            {
                return m_anchorY;
            }
            set
            {
                 m_anchorY = value; 
            }
        }

        public Anchor1D AnchorZ
        {
            get
            {
                return m_anchorZ;
            }
            set
            {
                 m_anchorZ = value; 
            }
        }
        #endregion // Properties

        /// <summary>
        /// Built on Equals rather than ==, and the Default value is fetched again on every read.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                Anchor3D def = Default;
                return this.Equals(def);
            }
        }
    }

}
