using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex;
/// <summary>
/// Describes a point on an edge profile
/// </summary>
[DebuggerDisplay($"{nameof(Magnitude)}={{{nameof(Magnitude)}}}, {nameof(Position)}={{{nameof(Position)}}}, {nameof(IsDefault)}={{{nameof(IsDefault)}}}")]
public partial struct Edge1D
{
    /// <summary>
    /// The image coordinates of the edge
    /// </summary>
    private Point2D m_point;

    /// <summary>
    /// The measured strength of the edge
    /// </summary>
    private float m_magnitude;

    /// <summary>
    /// The type of edge transition measured
    /// </summary>
    private EdgeTransition m_transition;

    /// <summary>
    /// The position along the edge profile
    /// </summary>
    private float m_position;

    /// <summary>
    /// Constructor
    /// </summary>
    public Edge1D(Point2D point, float magnitude, EdgeTransition transition, float position)
    {
        m_point = point;
        m_magnitude = magnitude;
        m_transition = transition;
        m_position = position;
    }

    /// <summary>
    /// Compares <c>lhs</c> and <c>rhs</c> for equality
    /// </summary>
    /// <param name="lhs">
    /// The value to the left of the equals sign
    /// </param>
    /// <param name="rhs">
    /// The value to the right of the equals sign
    /// </param>
    /// <returns>
    /// <c>true</c> if <c>lhs</c> is an exact copy of <c>rhs</c>, or <c>false</c> otherwise
    /// </returns>
    public static bool Equals(Edge1D lhs, Edge1D rhs)
    {
        return lhs.Equals(rhs);
    }

    /// <summary>
    /// Compares <c>this</c> and <c>other</c> for equality
    /// </summary>
    /// <param name="other">
    /// The value to compare to <c>this</c>
    /// </param>
    /// <returns>
    /// <c>true</c> if <c>this</c> is an exact copy of <c>other</c>, or <c>false</c> otherwise
    /// </returns>
    public bool Equals(Edge1D other)
    {
        // Float fields are compared with Equals, so NaN equals NaN here, unlike the == operator.
        if (m_point.Equals(other.m_point) &&
            m_magnitude.Equals(other.m_magnitude) &&
            m_transition.Equals(other.m_transition) &&
            m_position.Equals(other.m_position)
            )
            return true;

        return false;
    }

    /// <summary>
    /// Compares <c>this</c> and <c>obj</c> for equality
    /// </summary>
    /// <param name="obj">
    /// The object to compare to <c>this</c>
    /// </param>
    /// <returns>
    /// <c>true</c> if <c>this</c> is an exact copy of <c>obj</c>, or <c>false</c> otherwise
    /// </returns>
    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        Type t = obj.GetType();
        // Only a boxed Edge1D can match; other types never compare equal.
        if (GetType() != t) return false;

        return Equals((Edge1D)obj);
    }

    /// <summary>
    /// Returns the hash code for this structure
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer hash code
    /// </returns>
    public override int GetHashCode()
    {
        // XOR combining ignores field order, so equal magnitude and position values cancel out of
        // the hash; for example, magnitude 2 and position 2 contribute nothing.
        return m_magnitude.GetHashCode() ^
                    m_position.GetHashCode() ^
                    m_transition.GetHashCode() ^
                    m_point.GetHashCode();
    }

    /// <summary>
    /// Converts this <see cref="Edge1D"/> to its equivalent string representation
    /// </summary>
    /// <returns>
    /// Returns a <see cref="String"/> that represents the current <see cref="Edge1D"/>.
    /// </returns>
    public override string ToString()
    {
        return String.Format("{0}, {1}, {2}, {3}", Point, Magnitude, Transition, Position);
    }   

    /// <summary>
    /// Returns <c>true</c> if <see cref="Edge1D"/> is equivalent to the default
    /// </summary>
    public bool IsDefault { get { return Equals(Default); } }   

    /// <summary>
    /// Gets/sets the value of <see cref="Magnitude"/>.
    /// </summary>
    public float Magnitude { get { return m_magnitude; } set { m_magnitude = value; } }

    /// <summary>
    /// Gets/sets the value of <see cref="Point"/>.
    /// </summary>
    public Point2D Point { get { return m_point; } set { m_point = value; } }

    /// <summary>
    /// Gets/sets the value of <see cref="Position"/>.
    /// </summary>
    public float Position { get { return m_position; } set { m_position = value; } }

    /// <summary>
    /// Gets/sets the value of <see cref="Transition"/>.
    /// </summary>
    public EdgeTransition Transition { get { return m_transition; } set { m_transition = value; } }
}

public partial struct Edge1D
{
    /// <summary>
    /// Determines whether two specified <see cref="Edge1D"/> have the same value.
    /// </summary>
    /// <param name="lhs">
    /// The <see cref="Edge1D"/> to the left of the comparison operator.
    /// </param>
    /// <param name="rhs">
    /// The <see cref="Edge1D"/> to the right of the comparison operator.
    /// </param>
    /// <returns>
    /// <c>true</c> if <paramref name="lhs"/> is the same as <paramref name="rhs"/>, or <c>false</c> otherwise
    /// </returns>
    [SpecialName]
    public static bool operator ==(Edge1D lhs, Edge1D rhs)
    {
        // Uses float ==, so NaN in magnitude or position makes two identical values unequal,
        // unlike Equals.
        if (lhs.m_point == rhs.m_point &&
            lhs.m_magnitude == rhs.m_magnitude &&
            lhs.m_transition == rhs.m_transition &&
            lhs.m_position == rhs.m_position
            )
            return true;

        return false;
    }

    /// <summary>
    /// Determines whether two specified <see cref="Edge1D"/> have different values.
    /// </summary>
    /// <param name="lhs">
    /// The <see cref="Edge1D"/> to the left of the comparison operator.
    /// </param>
    /// <param name="rhs">
    /// The <see cref="Edge1D"/> to the right of the comparison operator.
    /// </param>
    /// <returns>
    /// <c>true</c> if <paramref name="lhs"/> is different from <paramref name="rhs"/>, or <c>false</c> otherwise
    /// </returns>
    [SpecialName]
    public static bool operator !=(Edge1D lhs, Edge1D rhs)
    {
        // Defined as the negation of == so the two operators always agree.
        return !(lhs == rhs);
    }
}
