/*
 * Packs a run's X, Y and Length into three 16-bit unsigned fields and compares runs by all three.
 * The constructor takes ints and narrows them, while the properties take ushort directly. Equals
 * and == compare the same fields with the same ushort semantics, so they always agree.
 */
using System;
using System.Diagnostics;
using int32  = System.Int32;
namespace BravaRex
{
    /// <summary>
    /// A structure defining a run-length-encoded segment (x0, y, length).
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}, Length={Length}")]
    public struct PointRun
    {
        private ushort m_x;
        private ushort m_y;
        private ushort m_length;
        /// <summary>
        /// Unless overflow checking is enabled, the explicit casts keep only the low 16 bits: 70000
        /// becomes 4464 and -1 becomes 65535. Inputs must therefore stay within 0 to 65535 to be
        /// stored as given.
        /// </summary>
        public PointRun(int32 x, int32 y, int32 length)
        {
            this.m_x = (ushort)x;
            this.m_y = (ushort)y;
            this.m_length = (ushort)length;
        }
                
        #region  Equality
        static public bool Equals(PointRun lhs, PointRun rhs)
        {
            return lhs.Equals(rhs);
        }
        public bool Equals(PointRun other)
        {
            return (
                this.m_x.Equals(other.m_x) && 
                this.m_y.Equals(other.m_y) && 
                this.m_length.Equals(other.m_length) );
        }
        /// <summary>
        /// The exact type check admits only a boxed PointRun, so the cast cannot throw.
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
 
            return (this.Equals( (PointRun) obj));
        }
        override public int GetHashCode()
        {
            // Each ushort hashes to its own value, so the hash is the XOR of the three numbers:
            // (1, 2, 3) hashes to 0, the same as (0, 0, 0).
            return (this.m_x.GetHashCode() ^ this.m_y.GetHashCode() ^ this.m_length.GetHashCode() );
        }
        static public bool operator ==(PointRun lhs, PointRun rhs)
        {
            return ((lhs.m_x == rhs.m_x) && 
                    (lhs.m_y == rhs.m_y) && 
                    (lhs.m_length == rhs.m_length) );
        }
        static public bool operator !=(PointRun lhs, PointRun rhs)
        {
            return !(lhs == rhs);
        }
        #endregion // Equality
        #region Object Overrides
        /// <summary>
        /// Prints X, Y and Length separated by commas, for example "3, 10, 5".
        /// </summary>
        override public string ToString()
        {
            return string.Format("{0}, {1}, {2}",  X, Y, Length);
        }
        #endregion // Object Overrides
        #region Properties
        public ushort Length
        {
            get
            {
                return m_length;
            }
            set
            {
                m_length = value; 
            }
        }

        public ushort X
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

        public ushort Y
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
