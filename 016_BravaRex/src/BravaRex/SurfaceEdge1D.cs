using System;
using System.Diagnostics;
namespace BravaRex
{
    /// <summary>
    /// Edge information for 1-D surface edge detection.
    /// </summary>
    [DebuggerDisplay("Magnitude={Magnitude}, IsDefault={IsDefault}")]
    public partial struct SurfaceEdge1D
    {
        /// <summary>
        /// Edge position.
        /// </summary>
        Point3D m_point;
        
        /// <summary>
        /// Edge magnitude.
        /// </summary>
        float m_magnitude;
        
        /// <summary>
        /// Edge type.
        /// </summary>
        SurfaceEdgeTransition m_transition;

        /// <summary>
        /// Constructs using position, magnitude, and type.
        /// </summary>
        /// <param name="point">Edge point.</param>
        /// <param name="magnitude">Edge magnitude.</param>
        /// <param name="transition">Edge transition type.</param>
        public SurfaceEdge1D(Point3D point, float magnitude, SurfaceEdgeTransition transition)
        {
            m_point = point;
            m_magnitude = magnitude;
            m_transition = transition;
        }

        /// <summary>
        /// Implements equality comparison of two structures.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool Equals(SurfaceEdge1D lhs, SurfaceEdge1D rhs)
        {
            // As a struct it cannot be null, so no null check is needed here.
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Compare two structures.
        /// </summary>
        /// <param name="other">Instance to compare with.</param>
        /// <returns>@a true if the structures are equal, @c false otherwise.</returns>
        public bool Equals(SurfaceEdge1D other)
        {
            // Equals uses float.Equals, so NaN magnitudes match each other.
            return (m_point.Equals(other.m_point)
                && m_magnitude.Equals(other.m_magnitude)
                && m_transition.Equals(other.m_transition));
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
            // This type check also rejects a boxed value of any other struct that happens to have
            // the same fields.
            if (GetType() != objType)
                return false;

            return Equals((SurfaceEdge1D)obj);
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            // XOR hashing lets equal terms cancel; Equals resolves any resulting collisions.
            return m_magnitude.GetHashCode()
                ^ m_transition.GetHashCode()
                ^ m_point.GetHashCode();
        }

        /// <summary>
        /// Formats the structure for output.
        /// </summary>
        /// <returns>String that represents the structure with fields in CSV format.</returns>
        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}"
                , m_point, m_magnitude, m_transition);
        }

        /// <summary>
        /// Tests if the instance corresponds to default instance.
        /// </summary>
        public bool IsDefault { get { return Equals(Default); } }

        /// <summary>
        /// Edge position.
        /// </summary>
        public Point3D Point { get { return m_point; } set { m_point = value; } }

        /// <summary>
        /// Edge magnitude.
        /// </summary>
        public float Magnitude { get { return m_magnitude; } set { m_magnitude = value; } }

        /// <summary>
        /// Edge type.
        /// </summary>
        public SurfaceEdgeTransition Transition { get { return m_transition; } set { m_transition = value; } }


        /// <summary>
        /// Implements equality comparison operator.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool operator ==(SurfaceEdge1D lhs, SurfaceEdge1D rhs)
        {
            // The == operator uses float ==, so a NaN magnitude makes == false while Equals
            // returns true; the two methods of comparing disagree on NaN.
            return (lhs.m_point == rhs.m_point
                && lhs.m_magnitude == rhs.m_magnitude
                && lhs.m_transition == rhs.m_transition);
        }

        /// <summary>
        /// Implements inequality comparison operator.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are not equal, @c false otherwise.</returns>
        public static bool operator !=(SurfaceEdge1D lhs, SurfaceEdge1D rhs)
        {
            // Defined as the negation of ==, so it carries the same NaN behaviour.
            return !(lhs == rhs);
        }

        /// @var SurfaceEdge1D.m_point
        /// @brief Edge position.
        /// @sa #Point
        /// 
        /// @var SurfaceEdge1D.m_magnitude
        /// @brief Edge magnitude.
        /// @sa #Magnitude
        /// 
        /// @var SurfaceEdge1D.m_transition
        /// @brief Edge type.
        /// @sa #Transition

    }
}
