using System;
using System.Diagnostics;
namespace BravaRex
{
    /// <summary>
    /// Verification parameter for detecting local maxima.
    /// </summary>
    [DebuggerDisplay("PointCount={PointCount}, Radius={Radius}, MinDifference={MinDifference}, IsDefault={IsDefault}")]
    public partial struct SurfaceLocalExtremaVerification
    {
        /// <summary>
        /// Number of points to test along x axis around potential maximum.
        /// </summary>
        int m_pointCount;

        /// <summary>
        /// Sampling radius.
        /// </summary>
        float m_radius;

        /// <summary>
        /// The minimal difference value.
        /// </summary>
        float m_minDifference;

        /// <summary>
        /// Constructs using supplied values.
        /// </summary>
        /// <param name="pointCount">Number of points.</param>
        /// <param name="radius">Sampling radius.</param>
        /// <param name="minDifference">The minimal difference value.</param>
        public SurfaceLocalExtremaVerification(int pointCount, float radius, float minDifference)
        {
            // No range check: a zero or negative point count and a negative radius are stored as
            // given.
            m_pointCount = pointCount;
            m_radius = radius;
            m_minDifference = minDifference;
        }

        /// <summary>
        /// Implements equality comparison of two structures.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool Equals(SurfaceLocalExtremaVerification lhs, SurfaceLocalExtremaVerification rhs)
        {
            // Struct arguments cannot be null, so this just forwards.
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Compare two structures.
        /// </summary>
        /// <param name="other">Instance to compare with.</param>
        /// <returns>@a true if the structures are equal, @c false otherwise.</returns>
        public bool Equals(SurfaceLocalExtremaVerification other)
        {
            // float.Equals makes NaN radius and difference values compare equal.
            return (m_pointCount.Equals(other.m_pointCount)
                && m_radius.Equals(other.m_radius)
                && m_minDifference.Equals(other.m_minDifference));
        }

        /// <summary>
        /// Compare this instance to another object.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>@c true if the instance is equal to @a obj, @c false otherwise.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnReferenceTypes")]
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            Type objType = obj.GetType();
            // Only boxed values of this exact struct type can be equal.
            if (GetType() != objType)
                return false;

            return Equals((SurfaceLocalExtremaVerification)obj);
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            // XOR hash; Equals resolves collisions.
            return m_pointCount.GetHashCode()
                ^ m_radius.GetHashCode()
                ^ m_minDifference.GetHashCode();
        }

        /// <summary>
        /// Formats the structure for output.
        /// </summary>
        /// <returns>String that represents the structure with fields in CSV format.</returns>
        public override string ToString()
        {
            // Formatting uses the current culture, so the decimal separator can be a comma and
            // clash with the comma that separates the fields.
            return String.Format("{0}, {1}, {2}"
                , m_pointCount, m_radius, m_minDifference);
        }

        /// <summary>
        /// Tests if the instance corresponds to default instance.
        /// </summary>
        public bool IsDefault { get { return Equals(Default); } }

        /// <summary>
        /// Number of points to test along x axis around potential maximum.
        /// </summary>
        public int PointCount { get { return m_pointCount; } set { m_pointCount = value; } }

        /// <summary>
        /// Sampling radius.
        /// </summary>
        public float Radius { get { return m_radius; } set { m_radius = value; } }

        /// <summary>
        /// The minimal difference value.
        /// </summary>
        public float MinDifference { get { return m_minDifference; } set { m_minDifference = value; } }

        /// <summary>
        /// Implements equality comparison operator.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool operator ==(SurfaceLocalExtremaVerification lhs, SurfaceLocalExtremaVerification rhs)
        {
            // Float == makes NaN fields unequal here, although Equals treats them as equal.
            return (lhs.m_pointCount == rhs.m_pointCount
                && lhs.m_radius == rhs.m_radius
                && lhs.m_minDifference == rhs.m_minDifference);
        }

        /// <summary>
        /// Implements inequality comparison operator.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are not equal, @c false otherwise.</returns>
        public static bool operator !=(SurfaceLocalExtremaVerification lhs, SurfaceLocalExtremaVerification rhs)
        {
            return !(lhs == rhs);
        }

        /// @var SurfaceLocalExtremaVerification.m_pointCount
        /// @brief Number of points to test along x axis around potential maximum.
        /// @sa PointCount
        /// 
        /// @var SurfaceLocalExtremaVerification.m_radius
        /// @brief Sampling radius.
        /// @sa Radius
        /// 
        /// @var SurfaceLocalExtremaVerification.m_minDifference
        /// @brief The minimal difference value.
        /// @sa MinDifference

    }
}
