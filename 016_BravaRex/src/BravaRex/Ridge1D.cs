using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex;
/// <summary>
/// Describes a point on a ridge profile
/// </summary>
[DebuggerDisplay($"{nameof(Magnitude)}={{{nameof(Magnitude)}}}, {nameof(Position)}={{{nameof(Position)}}}, {nameof(IsDefault)}={{{nameof(IsDefault)}}}")]
public partial struct Ridge1D
{
    /// <summary>
    /// The image coordinates of the ridge
    /// </summary>
    private Point2D m_point;

    /// <summary>
    /// The measured strength of the ridge
    /// </summary>
    private float m_magnitude;

    /// <summary>
    /// The type of edge polarity measured
    /// </summary>
    private Polarity m_polarity;

    /// <summary>
    /// The position along the ridge profile
    /// </summary>
    private float m_position;

    /// <summary>
    /// Constructor
    /// </summary>
    public Ridge1D(Point2D point, float magnitude, Polarity polarity, float position)
    {
        m_point = point;
        m_magnitude = magnitude;
        m_polarity = polarity;
        m_position = position;
    }

    /// <summary>
    /// Copies the native ridge; the managed fields mirror the native layout (20 bytes).
    /// </summary>
    internal unsafe Ridge1D(selriren.Ridge1D* native)
    {
        this = *(Ridge1D*)native;
    }

    internal unsafe void Marshal(selriren.Ridge1D* native)
    {
        *(Ridge1D*)native = this;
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
    public static bool Equals(Ridge1D lhs, Ridge1D rhs)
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
    public bool Equals(Ridge1D other)
    {
        // Float fields are compared with Equals, so NaN equals NaN here, unlike the == operator.
        if (m_point.Equals(other.m_point) &&
            m_magnitude.Equals(other.m_magnitude) &&
            m_polarity.Equals(other.m_polarity) &&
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
        // Only a boxed Ridge1D can match; other types never compare equal.
        if (GetType() != t) return false;

        return Equals((Ridge1D)obj);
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
                    m_polarity.GetHashCode() ^
                    m_point.GetHashCode();
    }

    /// <summary>
    /// Converts this <see cref="Ridge1D"/> to its equivalent string representation
    /// </summary>
    /// <returns>
    /// Returns a <see cref="String"/> that represents the current <see cref="Ridge1D"/>.
    /// </returns>
    public override string ToString()
    {
        return String.Format("{0}, {1}, {2}, {3}", Point, Magnitude, Polarity, Position);
    }   

    /// <summary>
    /// Returns <c>true</c> if <see cref="Ridge1D"/> is equivalent to the default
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
    /// Gets/sets the value of <see cref="Polarity"/>.
    /// </summary>
    public Polarity Polarity { get { return m_polarity; } set { m_polarity = value; } }
}

public partial struct Ridge1D
{
    /// <summary>
    /// Determines whether two specified <see cref="Ridge1D"/> have the same value.
    /// </summary>
    /// <param name="lhs">
    /// The <see cref="Ridge1D"/> to the left of the comparison operator.
    /// </param>
    /// <param name="rhs">
    /// The <see cref="Ridge1D"/> to the right of the comparison operator.
    /// </param>
    /// <returns>
    /// <c>true</c> if <paramref name="lhs"/> is the same as <paramref name="rhs"/>, or <c>false</c> otherwise
    /// </returns>
    [SpecialName]
    public static bool operator ==(Ridge1D lhs, Ridge1D rhs)
    {
        // Uses float ==, so NaN in magnitude or position makes two identical values unequal,
        // unlike Equals.
        if (lhs.m_point == rhs.m_point &&
            lhs.m_magnitude == rhs.m_magnitude &&
            lhs.m_polarity == rhs.m_polarity &&
            lhs.m_position == rhs.m_position
            )
            return true;

        return false;
    }

    /// <summary>
    /// Determines whether two specified <see cref="Ridge1D"/> have different values.
    /// </summary>
    /// <param name="lhs">
    /// The <see cref="Ridge1D"/> to the left of the comparison operator.
    /// </param>
    /// <param name="rhs">
    /// The <see cref="Ridge1D"/> to the right of the comparison operator.
    /// </param>
    /// <returns>
    /// <c>true</c> if <paramref name="lhs"/> is different from <paramref name="rhs"/>, or <c>false</c> otherwise
    /// </returns>
    [SpecialName]
    public static bool operator !=(Ridge1D lhs, Ridge1D rhs)
    {
        // Defined as the negation of == so the two operators always agree.
        return !(lhs == rhs);
    }
}
