using System;
using System.Diagnostics;

using BravaRex;

namespace BravaRex
{
    /// <summary>
    /// A class containing basic telecentric camera parameters.
    /// </summary>
    [DebuggerDisplay("Magnification={Magnification}, PrincipalPointX={PrincipalPointX}, PrincipalPointY={PrincipalPointY}")]
    public partial class TelecentricCameraBasicParams
    {
        private System.Double m_magnification;
        private System.Double m_principalPointX;
        private System.Double m_principalPointY;

		#region Constructors and destructor
        public TelecentricCameraBasicParams(
            System.Double magnification,
            System.Double principalPointX,
            System.Double principalPointY)
        {
            this.m_magnification = magnification;
            this.m_principalPointX = principalPointX;
            this.m_principalPointY = principalPointY;
        }
        #endregion // Constructors and destructor

        #region  Equality
        /// <summary>
        /// Two null references are equal, and a null lhs with a non-null rhs is not.
        /// </summary>
        static public bool Equals(TelecentricCameraBasicParams lhs, TelecentricCameraBasicParams rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        public bool Equals(TelecentricCameraBasicParams other)
        {
            if (other == null)
            {
                return false;
            }

            // double.Equals compares exactly with no tolerance, so values that differ by rounding
            // are unequal.
            return (
                this.m_magnification.Equals(other.m_magnification) &&
                this.m_principalPointX.Equals(other.m_principalPointX) &&
                this.m_principalPointY.Equals(other.m_principalPointY));
        }

        /// <summary>
        /// The exact-type check keeps a subclass instance from ever being equal to a base instance.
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

            return (this.Equals((TelecentricCameraBasicParams)obj));
        }

        override public int GetHashCode()
        {
            // XOR of the hashes, so swapping PrincipalPointX and PrincipalPointY gives the same
            // hash.
            return (m_magnification.GetHashCode() ^ m_principalPointX.GetHashCode() ^ m_principalPointY.GetHashCode());
        }
       #endregion // Equality


        #region Setters

        /// <summary>
		/// Magnification/reducion factor in mm^-1
		/// </system><system_hmi>
		/// Magnification (-)=Magnification/reducion factor in mm^-1
		/// </system_hmi>
		/// </summary>
        public System.Double Magnification
        {
            get
            {
            	return m_magnification;
            }
            set
            {
                m_magnification = value; 
            }
        }
        /// <summary>
		/// Camera principal point X in pixels
		/// </system><system_hmi>
		/// Principal point is X-coordinate of a point lying in the middle of equivalent sensor (pixels).
		/// </system_hmi>
		/// </summary>
        public System.Double PrincipalPointX
        {
            get
            {
            	return m_principalPointX;
            }
            set
            {
                m_principalPointX = value; 
            }
        }
        /// <summary>
		/// Camera principal point Y in pixels
		/// </system><system_hmi>
		/// Principal point is Y-coordinate of a point lying in the middle of equivalent sensor (pixels).
		/// </system_hmi>
		/// </summary>
        public System.Double PrincipalPointY
        {
            get
            {
            	return m_principalPointY;
            }
            set
            {
                m_principalPointY = value; 
            }
        }

        /// <summary>
        /// A null rhs throws NullReferenceException; every field is overwritten, including values
        /// set before the call.
        /// </summary>
        public void op_Assign(TelecentricCameraBasicParams rhs)
        {
            this.m_magnification = rhs.m_magnification;
            this.m_principalPointX = rhs.m_principalPointX;
            this.m_principalPointY = rhs.m_principalPointY;
        }
        #endregion // Setters
    }

}
