using System;
using System.ComponentModel;
using System.Diagnostics;
namespace BravaRex
{

    /// <summary>
    /// Description of a specific local surface extremum.
    /// </summary>
    [DebuggerDisplay("IsDefault={IsDefault}")]
    public partial struct SurfaceExtremum
    {
        /// <summary>
        /// Extremum point.
        /// </summary>
        Point3D m_point;

        /// <summary>
        /// Extremum position in surface coordinates.
        /// </summary>
        Point2D m_position;

        /// <summary>
        /// Constructs using point and position.
        /// </summary>
        /// <param name="point">Extremum point.</param>
        /// <param name="position">Extremum position.</param>
        public SurfaceExtremum(Point3D point, Point2D position)
        {
            m_point = point;
            m_position = position;
        }

        /// <summary>
        /// Implements equality comparison of two structures.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool Equals(SurfaceExtremum lhs, SurfaceExtremum rhs)
        {
            // A struct cannot be null, so this simply forwards to the instance comparison.
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Compare two structures.
        /// </summary>
        /// <param name="other">Instance to compare with.</param>
        /// <returns>@a true if the structures are equal, @c false otherwise.</returns>
        public bool Equals(SurfaceExtremum other)
        {
            // Equality goes through the Equals of Point3D and Point2D, so float fields inside them
            // follow those types' own rules.
            return (m_point.Equals(other.m_point)
                && m_position.Equals(other.m_position));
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
            // Only boxed SurfaceExtremum values can match.
            if (GetType() != objType)
                return false;

            return Equals((SurfaceExtremum)obj);
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            // XOR of the two component hashes; identical component hashes cancel to 0, which is
            // allowed because Equals decides.
            return m_position.GetHashCode()
                ^ m_point.GetHashCode();
        }

        /// <summary>
        /// Formats the structure for output.
        /// </summary>
        /// <returns>String that represents the structure with fields in CSV format.</returns>
        public override string ToString()
        {
            return String.Format("{0}, {1}"
                , m_point, m_position);
        }

        /// <summary>
        /// Tests if the instance corresponds to default instance.
        /// </summary>
        public bool IsDefault { get { return Equals(Default); } }

        /// <summary>
        /// Extremum point.
        /// </summary>
        public Point3D Point { get { return m_point; } set { m_point = value; } }

        /// <summary>
        /// Extremum position in surface coordinates.
        /// </summary>
        public Point2D Position { get { return m_position; } set { m_position = value; } }

        /// <summary>
        /// Implements equality comparison operator.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool operator ==(SurfaceExtremum lhs, SurfaceExtremum rhs)
        {
            // Uses the == operators of Point3D and Point2D, which may treat NaN differently from
            // their Equals, so == and Equals can disagree.
            return (lhs.m_point == rhs.m_point
                && lhs.m_position == rhs.m_position);
        }

        /// <summary>
        /// Implements inequality comparison operator.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are not equal, @c false otherwise.</returns>
        public static bool operator !=(SurfaceExtremum lhs, SurfaceExtremum rhs)
        {
            return !(lhs == rhs);
        }

        /// @var SurfaceExtremum.m_point
        /// @brief Extremum point.
        /// @sa #Point
        /// 
        /// @var SurfaceExtremum.m_position
        /// @brief Extremum position in surface coordinates.
        /// @sa #Position
    }
}
