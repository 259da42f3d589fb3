using System;
using System.Diagnostics;

using BravaRex;

namespace BravaRex
{
    /// <summary>
    /// A class containing basic pinhole camera parameters.
    /// </summary>
    [DebuggerDisplay("FocalLength={FocalLength}, PrincipalPointX={PrincipalPointX}, PrincipalPointY={PrincipalPointY}")]
    public partial class PinholeCameraBasicParams
    {
        private System.Nullable<double> m_focalLength;
        private System.Double m_principalPointX;
        private System.Double m_principalPointY;

        #region Constructors and destructor
        public PinholeCameraBasicParams(
            System.Nullable<double> focalLength,
            System.Double principalPointX,
            System.Double principalPointY)
        {
            this.m_focalLength = focalLength;
            this.m_principalPointX = principalPointX;
            this.m_principalPointY = principalPointY;
        }
        #endregion // Constructors and destructor

        #region  Equality
        /// <summary>
        /// Null-safe: null equals only null.
        /// </summary>
        static public bool Equals(PinholeCameraBasicParams lhs, PinholeCameraBasicParams rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        public bool Equals(PinholeCameraBasicParams other)
        {
            if (other == null)
            {
                return false;
            }

            // A null focal length equals only another null; Nullable.Equals never throws here.
            return (
                m_focalLength.Equals(other.m_focalLength) &&
                this.m_principalPointX.Equals(other.m_principalPointX) &&
                this.m_principalPointY.Equals(other.m_principalPointY));
        }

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

            return (this.Equals((PinholeCameraBasicParams)obj));
        }

        override public int GetHashCode()
        {
            // A null focal length hashes to 0, so it adds nothing to the XOR.
            return (m_focalLength.GetHashCode() ^ m_principalPointX.GetHashCode() ^ m_principalPointY.GetHashCode());
        }
        #endregion // Equality

        #region Setters

		/// <summary>
		/// Camera focal length in mm or NULL for camera model without focus support.
		/// </system><system_hmi>
		/// Focal length (millimetres)=Camera focal length in mm or NULL for camera model without focus support.
		/// </system_hmi>
		/// </summary>
        public System.Nullable<double> FocalLength
        {
            get
            {
            	return m_focalLength;
            }
            set
            {
                m_focalLength = value; 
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
        /// Copies all three fields, including a null focal length; a null rhs throws.
        /// </summary>
        public void op_Assign(PinholeCameraBasicParams rhs)
        {
            this.m_focalLength = rhs.m_focalLength;
            this.m_principalPointX = rhs.m_principalPointX;
            this.m_principalPointY = rhs.m_principalPointY;
        }
        #endregion // Setters
    }
}
