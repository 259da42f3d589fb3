using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace BravaRex
{
    /// <summary>
    /// Coordinate transformation format (and format of other system parameters requiring coordinates).
    /// </summary>
    [DebuggerDisplay("XOffset={XOffset}, XScale={XScale}, YOffset={YOffset}, YScale={YScale}")]
    public partial class SurfaceCoordinatesFormat
    {
        /// <summary>
        /// A new field must be added to the constructor, Equals, GetHashCode and op_Assign
        /// together.
        /// </summary>
        double xOffset; ///< @brief Offset of the X-axis.
        double xScale;  ///< @brief Scale of the X-axis.
        double yOffset; ///< @brief Offset of the Y-axis.
        double yScale;  ///< @brief Scale of the Y-axis.

        /// <summary>
        /// Constructs a surface coordinates format descriptor.
        /// </summary>
        /// <param name="xOffset">X offset.</param>
        /// <param name="xScale">X scale.</param>
        /// <param name="yOffset">Y offset.</param>
        /// <param name="yScale">Y scale.</param>
        public SurfaceCoordinatesFormat(double xOffset, double xScale, double yOffset, double yScale)
        {
            // Stored without checks; a zero scale is accepted here.
            this.xOffset = xOffset;
            this.xScale = xScale;
            this.yOffset = yOffset;
            this.yScale = yScale;
        }

        /// <summary>
        /// Implements equality comparison of two structures.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool Equals(SurfaceCoordinatesFormat lhs, SurfaceCoordinatesFormat rhs)
        {
            // A null left side is equal only to a null right side.
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Compare two structures.
        /// </summary>
        /// <param name="other">Instance to compare with.</param>
        /// <returns>@a true if the structures are equal, @c false otherwise.</returns>
        public bool Equals(SurfaceCoordinatesFormat other)
        {
            if (other == null)
                return false;

            // Exact double comparison: NaN equals NaN, and values with rounding differences are
            // unequal.
            return (xOffset.Equals(other.xOffset)
                && xScale.Equals(other.xScale)
                && yOffset.Equals(other.yOffset)
                && yScale.Equals(other.yScale));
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
            // A subclass instance is never equal to a base instance.
            if (GetType() != objType)
                return false;

            return Equals((SurfaceCoordinatesFormat)obj);
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            // The XOR hash cancels when terms match: with xOffset equal to yOffset and xScale
            // equal to yScale, the result is 0.
            return xOffset.GetHashCode()
                ^ xScale.GetHashCode()
                ^ yOffset.GetHashCode()
                ^ yScale.GetHashCode();
        }

        /// <summary>
        /// Supercedes object default assignment operator.
        /// </summary>
        /// <param name="rhs">Structure to copy from.</param>
        [SpecialName]
        public void op_Assign(SurfaceCoordinatesFormat rhs)
        {
            // Copies in place so other references see the new values; a null rhs throws
            // NullReferenceException.
            xOffset = rhs.xOffset;
            xScale = rhs.xScale;
            yOffset = rhs.yOffset;
            yScale = rhs.yScale;
        }

        /// <summary>
        /// X offset.
        /// </summary>
        public double XOffset { get { return xOffset; } set { xOffset = value; } }

        /// <summary>
        /// X scale.
        /// </summary>
        public double XScale { get { return xScale; } set { xScale = value; } }

        /// <summary>
        /// Y offset.
        /// </summary>
        public double YOffset { get { return yOffset; } set { yOffset = value; } }

        /// <summary>
        /// Y scale.
        /// </summary>
        public double YScale { get { return yScale; } set { yScale = value; } }
    }
}
