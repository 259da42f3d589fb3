using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex;

/// <summary>
/// An object representing edge scan parameters
/// </summary>
[DebuggerDisplay($"{nameof(SmoothingStdDev)}={{{nameof(SmoothingStdDev)}}}, {nameof(MinMagnitude)}={{{nameof(MinMagnitude)}}}, {nameof(IsDefault)}={{{nameof(IsDefault)}}}")]
public partial struct EdgeScanParams
{
    /// <summary>
    /// Data member
    /// </summary>
    private ProfileInterpolationMethod m_profileInterpolation;
    /// <summary>
    /// Data member
    /// </summary>
    private float m_smoothingStdDev;
    /// <summary>
    /// Data member
    /// </summary>
    private float m_minMagnitude;
    /// <summary>
    /// Data member
    /// </summary>
    private EdgeTransition m_edgeTransition;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="profileInterpolation">
    /// Data member
    /// </param>
    /// <param name="smoothingStdDev">
    /// Data member
    /// </param>
    /// <param name="minMagnitude">
    /// Data member
    /// </param>
    /// <param name="edgeTransition">
    /// Data member
    /// </param>
    public EdgeScanParams(
        ProfileInterpolationMethod profileInterpolation,
        float smoothingStdDev,
        float minMagnitude,
        EdgeTransition edgeTransition)
    {
        m_profileInterpolation =    profileInterpolation;
        m_smoothingStdDev =         smoothingStdDev;
        m_minMagnitude =            minMagnitude;
        m_edgeTransition =          edgeTransition;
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
    public static bool Equals(EdgeScanParams lhs, EdgeScanParams rhs)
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
    public bool Equals(EdgeScanParams other)
    {
        // Float fields are compared with Equals, so NaN equals NaN here, while the == operator
        // treats NaN as unequal to itself.
        if (m_profileInterpolation.Equals(other.m_profileInterpolation) &&
            m_smoothingStdDev.Equals(other.m_smoothingStdDev) &&
            m_minMagnitude.Equals(other.m_minMagnitude) &&
            m_edgeTransition.Equals(other.m_edgeTransition))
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
        // Only a boxed EdgeScanParams can match; a value of another type never equals it even with
        // the same numbers.
        if (GetType() != t) return false;            
        return Equals((EdgeScanParams)obj);
    }

    /// <summary>
    /// Returns the hash code for this structure
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer hash code
    /// </returns>
    public override int GetHashCode()
    {
        // XOR combining makes the hash ignore field order, so swapping equal-hash values between
        // fields gives the same hash; for example, equal smoothing and magnitude values cancel
        // each other to zero.
        return m_smoothingStdDev.GetHashCode() ^
            m_minMagnitude.GetHashCode() ^
            m_edgeTransition.GetHashCode() ^
            m_profileInterpolation.GetHashCode();
    }

    /// <summary>
    /// Converts this <see cref="EdgeScanParams"/> to its equivalent string representation
    /// </summary>
    /// <returns>
    /// Returns a <see cref="String"/> that represents the current <see cref="EdgeScanParams"/>.
    /// </returns>
    public override string ToString()
    {
        return String.Format("{0}, {1}, {2}, {3}", ProfileInterpolation, SmoothingStdDev, MinMagnitude, EdgeTransition);
    }   

    /// <summary>
    /// Gets/sets the value of <see cref="ProfileInterpolationMethod"/>.
    /// </summary>
    public ProfileInterpolationMethod ProfileInterpolation { get { return m_profileInterpolation; } set { m_profileInterpolation = value; } }

    /// <summary>
    /// Gets/sets the value of <see cref="SmoothingStdDev"/>.
    /// </summary>
    public float SmoothingStdDev { get { return m_smoothingStdDev; } set { m_smoothingStdDev = value; } }

    /// <summary>
    /// Gets/sets the value of <see cref="MinMagnitude"/>.
    /// </summary>
    public float MinMagnitude { get { return m_minMagnitude; } set { m_minMagnitude = value; } }

    /// <summary>
    /// Gets/sets the value of <see cref="EdgeTransition"/>.
    /// </summary>
    public EdgeTransition EdgeTransition { get { return m_edgeTransition; } set { m_edgeTransition = value; } }  

    /// <summary>
    /// Returns <c>true</c> if <see cref="EdgeScanParams"/> is equivalent to the smart default
    /// </summary>
    public bool IsDefault { get { return Equals(Default); } }   
}

public partial struct EdgeScanParams
{
    /// <summary>
    /// Determines whether two specified <see cref="EdgeScanParams"/> have the same value.
    /// </summary>
    /// <param name="lhs">
    /// The <see cref="EdgeScanParams"/> to the left of the comparison operator.
    /// </param>
    /// <param name="rhs">
    /// The <see cref="EdgeScanParams"/> to the right of the comparison operator.
    /// </param>
    /// <returns>
    /// <c>true</c> if <paramref name="lhs"/> is the same as <paramref name="rhs"/>, or <c>false</c> otherwise
    /// </returns>
    [SpecialName]
    public static bool operator ==(EdgeScanParams lhs, EdgeScanParams rhs)
    {
        // Uses float ==, so a NaN field makes two otherwise identical values unequal, and 0.0
        // equals -0.0; this can disagree with Equals, which treats NaN as equal to NaN.
        if (lhs.m_profileInterpolation == rhs.m_profileInterpolation &&
            lhs.m_smoothingStdDev == rhs.m_smoothingStdDev &&
            lhs.m_minMagnitude == rhs.m_minMagnitude &&
            lhs.m_edgeTransition == rhs.m_edgeTransition)
            return true;
        
        return false;
    }

    /// <summary>
    /// Determines whether two specified <see cref="EdgeScanParams"/> have different values.
    /// </summary>
    /// <param name="lhs">
    /// The <see cref="EdgeScanParams"/> to the left of the comparison operator.
    /// </param>
    /// <param name="rhs">
    /// The <see cref="EdgeScanParams"/> to the right of the comparison operator.
    /// </param>
    /// <returns>
    /// <c>true</c> if <paramref name="lhs"/> is different from <paramref name="rhs"/>, or <c>false</c> otherwise
    /// </returns>
    [SpecialName]
    public static bool operator !=(EdgeScanParams lhs, EdgeScanParams rhs)
    {
        // Defined as the negation of == so the two operators always agree, including on NaN
        // fields.
        return !(lhs == rhs);
    }
}
