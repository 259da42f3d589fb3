/*
 * Holds the per-axis difference between two points as two floats, the form produced by Point2D
 * subtraction, and derives its Euclidean length from them. Equality follows the same pattern as
 * Point2D: Equals treats NaN components as equal to themselves, while == does not. DeltaX and
 * DeltaY can be set, and Length is recomputed on every read.
 */
using System;
using System.Diagnostics;
using Single8 = System.Single;
namespace BravaRex
{
    /// <summary>
    /// A value representing a difference between two points.
    /// </summary>
    [DebuggerDisplay("DeltaX={DeltaX}, DeltaY={DeltaY}, Length={Length}, Length2={Length2}, Direction={Direction}")]
    public partial struct Vector2D
    {
        private Single8 m_deltaX;
        private Single8 m_deltaY;
        public Vector2D(Single8 deltaX, Single8 deltaY)
        {
            this.m_deltaX = deltaX;
            this.m_deltaY = deltaY;
        }

        #region  Equality
        static public bool Equals(Vector2D lhs, Vector2D rhs)
        {
            return lhs.Equals(rhs);
        }
        public bool Equals(Vector2D other)
        {
            return (
                this.m_deltaX.Equals(other.m_deltaX) && 
                this.m_deltaY.Equals(other.m_deltaY) );
        }
        /// <summary>
        /// Only a boxed Vector2D passes the exact type check, so the cast cannot throw.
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
 
            return (this.Equals( (Vector2D) obj));
        }
        /// <summary>
        /// XOR of the two component hashes, so (3, 4) and (4, 3) hash alike.
        /// </summary>
        override public int GetHashCode()
        {
            return (this.m_deltaX.GetHashCode() ^ this.m_deltaY.GetHashCode() );
        }
        static public bool operator ==(Vector2D lhs, Vector2D rhs)
        {
            return ((lhs.m_deltaX == rhs.m_deltaX) && 
                    (lhs.m_deltaY == rhs.m_deltaY) );
        }
        static public bool operator !=(Vector2D lhs, Vector2D rhs)
        {
            return !(lhs == rhs);
        }
        #endregion // Equality
        #region Object Overrides
        override public string ToString()
        {
            return string.Format("{0}, {1}",  DeltaX, DeltaY);
        }
        #endregion // Object Overrides
        #region Properties
        /// <summary>
        /// Takes the square root of the summed squares in double and narrows the result back to
        /// float: (3, 4) gives 5 and (-6, 8) gives 10.
        /// </summary>
        public float Length
        {
            get
            {
                return (float)System.Math.Sqrt(m_deltaX * m_deltaX + m_deltaY * m_deltaY);
            }
        }

        public float DeltaX
        {
            get
            {
                return m_deltaX;
            }
            set
            {
                m_deltaX = value; 
            }
        }

        public float DeltaY
        {
            get
            {
                return m_deltaY;
            }
            set
            {
                 m_deltaY = value; 
            }
        }
        #endregion // Properties
    }

}
