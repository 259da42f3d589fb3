using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace BravaRex
{
    /// <summary>
    /// Parameters for 3D stripe edge scanning.
    /// </summary>
    [DebuggerDisplay("SmoothingStdDev={SmoothingStdDev}, MinMagnitude={MinMagnitude}, MaxInnerEdgeMagnitude={MaxInnerEdgeMagnitude}, MinStripeWidth={MinStripeWidth}, MaxStripeWidth={MaxStripeWidth}")]
    public partial class StripeScanParams3D
    {
        /// <summary>
        /// Equality and hashing include every field, so a field added later has to go into the
        /// constructor, Equals, GetHashCode and op_Assign together, or equal instances can hash
        /// apart or copies can lose data.
        /// </summary>
        ProfileInterpolationMethod m_profileInterpolation;

        /// <summary>
        /// Standard deviation (in pixels) of the Gaussian smoothing filter along a stripe profile.
        /// </summary>
        float m_smoothingStdDev;

        /// <summary>
        /// Minimum edge magnitude (in world coords) for an edge to be accepted.
        /// </summary>
        float m_minMagnitude;

        /// <summary>
        /// Maximum inner edge magnitude (in world coords) for an edge to be accepted.
        /// </summary>
        float? m_maxInnerEdgeMagnitude;

        /// <summary>
        /// Polarity of a surface stripe to be scanned.
        /// </summary>
        SurfaceStripePolarity m_stripePolarity;

        /// <summary>
        /// Minimal expected width of the scanned surface stripe. Specified in world coordinates.
        /// If an edge with a shadowed profile (such as double edges caused by a small protrusion)
        /// are closer to each other than the specified width, the width value is used to estimate
        /// the outer edge point. The minimal width is then subtracted from the location of the inner edge in
        /// the stripe width direction.
        /// </summary>
        float m_minStripeWidth;

        /// <summary>
        /// Maximal expected width of the scanned surface stripe. Specified in world coordinates.
        /// Measurement points, where the distance between outer and inner edges is larger than
        /// this value (after possible expansion due to @a minStripeWidth), is classified as invalid
        /// (missing data).
        /// If left null (default), large distances are accepted.
        /// </summary>
        float? m_maxStripeWidth;

        /// <summary>
        /// Constructs the parameters. 
        /// </summary>
        /// <param name="profileInterpolation">Interpolation type used during smoothing.</param>
        /// <param name="smoothingStdDev">Standard deviation of the Gaussian smoothing filter.</param>
        /// <param name="minMagnitude">Minimum edge magnitude to be accepted.</param>
        /// <param name="maxInnerEdgeMagnitude">Maximum inner edge magnitude to be accepted.</param>
        /// <param name="stripePolarity">Polarity of the surface stripe.</param>
        /// <param name="minStripeWidth">Minimal expected stripe width.</param>
        /// <param name="maxStripeWidth">Maximal expected width of the surface stripe. Large distances
        /// are accepted if null.</param>
        public StripeScanParams3D(ProfileInterpolationMethod profileInterpolation,
                                  float smoothingStdDev, float minMagnitude, float? maxInnerEdgeMagnitude,
                                  SurfaceStripePolarity stripePolarity,
                                  float minStripeWidth, float? maxStripeWidth)
        {
            // The constructor stores each argument as given and checks no range; zero or negative
            // widths and deviations reach whatever consumes these fields unchanged.
            m_profileInterpolation = profileInterpolation;

            m_smoothingStdDev = smoothingStdDev;
            m_minMagnitude = minMagnitude;
            // A null maximum inner magnitude is kept as null, and it compares equal only to
            // another null.
            m_maxInnerEdgeMagnitude = maxInnerEdgeMagnitude;

            m_stripePolarity = stripePolarity;
            m_minStripeWidth = minStripeWidth;
            // A null maximum width stays null here; per the field comment it means large distances
            // are accepted, so null and a large value are not equal in Equals.
            m_maxStripeWidth = maxStripeWidth;
        }

        /// <summary>
        /// Implements equality comparison of two structures.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool Equals(StripeScanParams3D lhs, StripeScanParams3D rhs)
        {
            // A null left side is equal only to a null right side, so two null references compare
            // as equal without any instance call.
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Compare two structures.
        /// </summary>
        /// <param name="other">Instance to compare with.</param>
        /// <returns>@a true if the structures are equal, @c false otherwise.</returns>
        public bool Equals(StripeScanParams3D other)
        {
            if (other == null)
                return false;

            // Floats are compared with Equals rather than ==, so NaN equals NaN here and two
            // instances that both hold NaN count as equal.
            return (m_profileInterpolation.Equals(other.m_profileInterpolation)
                && m_smoothingStdDev.Equals(other.m_smoothingStdDev)
                && m_minMagnitude.Equals(other.m_minMagnitude)
                && m_maxInnerEdgeMagnitude.Equals(other.m_maxInnerEdgeMagnitude)
                && m_stripePolarity.Equals(other.m_stripePolarity)
                && m_minStripeWidth.Equals(other.m_minStripeWidth)
                && m_maxStripeWidth.Equals(other.m_maxStripeWidth));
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
            // The exact runtime type must match, so an instance of a derived class is never equal
            // to a base instance, even with identical fields.
            if (GetType() != objType)
                return false;

            return Equals((StripeScanParams3D) obj);
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
             // XOR of field hashes is order-insensitive, so two instances whose values are swapped
             // between fields can share a hash; this is allowed because Equals still tells them
             // apart.
             return m_smoothingStdDev.GetHashCode()
                ^ m_minMagnitude.GetHashCode()
                ^ m_minStripeWidth.GetHashCode()
                ^ m_stripePolarity.GetHashCode()
                ^ m_profileInterpolation.GetHashCode()
                ^ m_maxStripeWidth.GetHashCode()
                ^ m_maxInnerEdgeMagnitude.GetHashCode();
        }

        /// <summary>
        /// Supercedes object default assignment operator.
        /// </summary>
        /// <param name="rhs">Structure to copy from.</param>
        [SpecialName]
        public void op_Assign(StripeScanParams3D rhs)
        {
            // op_Assign copies field by field into this instance instead of replacing the
            // reference, so other holders of this object see the new values; a null rhs throws
            // NullReferenceException on the first read.
            m_profileInterpolation = rhs.m_profileInterpolation;
            m_smoothingStdDev = rhs.m_smoothingStdDev;
            m_minMagnitude = rhs.m_minMagnitude;
            m_maxInnerEdgeMagnitude = rhs.m_maxInnerEdgeMagnitude;
            m_stripePolarity = rhs.m_stripePolarity;
            m_minStripeWidth = rhs.m_minStripeWidth;
            m_maxStripeWidth = rhs.m_maxStripeWidth;
        }

        /// <summary>
        /// Interpolation type used during smoothing.
        /// </summary>
        public ProfileInterpolationMethod ProfileInterpolation { get { return m_profileInterpolation; } set { m_profileInterpolation = value; } }

        /// <summary>
        /// Standard deviation (in pixels) of the Gaussian smoothing filter along a stripe profile.
        /// </summary>
        public float SmoothingStdDev { get { return m_smoothingStdDev; } set { m_smoothingStdDev = value; } }

        /// <summary>
        /// Minimum edge magnitude (in world coords) for an edge to be accepted.
        /// </summary>
        public float MinMagnitude { get { return m_minMagnitude; } set { m_minMagnitude = value; } }

        /// <summary>
        /// Maximum inner edge magnitude (in world coords) for an edge to be accepted.
        /// </summary>
        public float? MaxInnerEdgeMagnitude { get { return m_maxInnerEdgeMagnitude; } set { m_maxInnerEdgeMagnitude = value; } }

        /// <summary>
        /// Polarity of a surface stripe to be scanned.
        /// </summary>
        public SurfaceStripePolarity StripePolarity { get { return m_stripePolarity; } set { m_stripePolarity = value; } }

        /// <summary>
        /// Minimal expected width of the scanned surface stripe. Specified in world coordinates.
        /// If an edge with a shadowed profile (such as double edges caused by a small protrusion)
        /// are closer to each other than the specified width, the width value is used to estimate
        /// the outer edge point. The minimal width is then subtracted from the location of the inner edge in
        /// the stripe width direction.
        /// </summary>
        public float MinStripeWidth { get { return m_minStripeWidth; } set { m_minStripeWidth = value; } }

        /// <summary>
        /// Maximal expected width of the scanned surface stripe. Specified in world coordinates.
        /// Measurement points, where the distance between outer and inner edges is larger than
        /// this value (after possible expansion due to @a minStripeWidth), is classified as invalid
        /// (missing data).
        /// If left null (default), large distances are accepted.
        /// </summary>
        public float? MaxStripeWidth { get { return m_maxStripeWidth; } set { m_maxStripeWidth = value; } }
    }
}
