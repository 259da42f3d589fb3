using System;
using System.Diagnostics;
using System.Linq;

using BravaRex;

namespace BravaRex
{
    /// <summary>
    /// A class containing basic linescan camera parameters.
    /// </summary>
    [DebuggerDisplay("FocalLength={FocalLength}, PrincipalPointX={PrincipalPointX}, VelocityInvY={VelocityInvY}, SensorYaw={SensorYaw}, PlaneRoll={PlaneRoll}")]
    public partial class LineScanCameraBasicParams
    {
        /// <summary>
        /// A null focal length marks a camera model without focus support, as the FocalLength doc
        /// says.
        /// </summary>
        private System.Nullable<double> m_focalLength;
        private System.Double m_principalPointX;
        private System.Double m_velocityInvY;
        private System.Double m_sensorYaw;
        private System.Double m_planeRoll;
        private System.Double m_planeDistance;

        #region Constructors and destructor
        /// <summary>
        /// The parameter order differs from the declaration order of the setters below; call sites
        /// pass arguments by position, so keep this order.
        /// </summary>
        public LineScanCameraBasicParams(
            System.Nullable<double> focalLength,
            System.Double principalPointX,
            System.Double velocityInvY,
            System.Double sensorYaw,
            System.Double planeRoll,
			System.Double planeDistance)
        {
            this.m_focalLength = focalLength;
            this.m_principalPointX = principalPointX;
            this.m_velocityInvY = velocityInvY;
            this.m_sensorYaw = sensorYaw;
            this.m_planeRoll = planeRoll;
            this.m_planeDistance = planeDistance;
        }
        #endregion // Constructors and destructor

        #region  Equality
        static public bool Equals(LineScanCameraBasicParams lhs, LineScanCameraBasicParams rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        public bool Equals(LineScanCameraBasicParams other)
        {
            if (other == null)
            {
                return false;
            }

            // All six fields must match exactly; a null focal length equals only null.
            return (
                m_focalLength.Equals(other.m_focalLength) &&
                this.m_principalPointX.Equals(other.m_principalPointX) &&
                this.m_velocityInvY.Equals(other.m_velocityInvY) &&
                this.m_sensorYaw.Equals(other.m_sensorYaw) &&
                this.m_planeRoll.Equals(other.m_planeRoll)
				&& this.m_planeDistance.Equals(other.m_planeDistance)
				);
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

            return (this.Equals((LineScanCameraBasicParams)obj));
        }

        override public int GetHashCode()
        {
            // XOR over six fields, so any two fields with equal values cancel out and any
            // permutation of values collides.
            return (m_focalLength.GetHashCode() ^ m_principalPointX.GetHashCode() ^ m_velocityInvY.GetHashCode() ^ m_sensorYaw.GetHashCode() ^ m_planeRoll.GetHashCode() ^ m_planeDistance.GetHashCode() );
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
		/// Distance to the camera projection plane
		/// </system><system_hmi>
		/// Plane distance	(millimetres)=The distance from the sensor to projection plane, in millimetres
		/// </system_hmi>
		/// </summary>
        public System.Double PlaneDistance
        {
            get
            {
            	return m_planeDistance;
            }
            set
            {
                m_planeDistance = value; 
            }
        }
		/// <summary>
		/// Camera roll
		/// </system><system_hmi>
		/// Sensor roll (radians)=Camera roll.
		/// </system_hmi>
		/// </summary>
        public System.Double PlaneRoll
        {
            get
            {
            	return m_planeRoll;
            }
            set
            {
                m_planeRoll = value; 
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
		/// Camera yaw
		/// </system><system_hmi>
		/// Sensor yaw (radians)=Camera yaw.
		/// </system_hmi>
		/// </summary>
        public System.Double SensorYaw
        {
            get
            {
            	return m_sensorYaw;
            }
            set
            {
                m_sensorYaw = value; 
            }
        }
		/// <summary>
		/// Speed correction factor.
		/// </system><system_hmi>
		/// Velocity like	(millimetres)=Speed correction factor.
		/// </system_hmi>
		/// </summary>
        public System.Double VelocityInvY
        {
            get
            {
            	return m_velocityInvY;
            }
            set
            {
                m_velocityInvY = value; 
            }
        }

        /// <summary>
        /// Copies all six fields, so this instance ends up equal to rhs under Equals; a null rhs
        /// throws.
        /// </summary>
        public void op_Assign(LineScanCameraBasicParams rhs)
        {
            this.m_focalLength = rhs.m_focalLength;
            this.m_principalPointX = rhs.m_principalPointX;
            this.m_velocityInvY = rhs.m_velocityInvY;
            this.m_sensorYaw = rhs.m_sensorYaw;
            this.m_planeRoll = rhs.m_planeRoll;
			this.m_planeDistance = rhs.m_planeDistance;
        }
        #endregion // Setters
    }
}
