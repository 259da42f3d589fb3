using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace BravaRex
{
    /// <summary>
    /// Format information pertaining to surface.
    /// </summary>
    [DebuggerDisplay("Width={Width}, Height={Height}, XOffset={XOffset}, XScale={XScale}, YOffset={YOffset}")]
    public partial class SurfaceFormat
    {
        /// <summary>
        /// As with the other value classes, a new field must be added to the constructor, Equals,
        /// GetHashCode and op_Assign together.
        /// </summary>
        int width;           ///< @brief Surface width.
        int height;          ///< @brief Surface height.
        PlainType type;      ///< @brief Surface storage type.
        double xOffset;      ///< @brief Offset of the X-axis.
        double xScale;       ///< @brief Scale of the X-axis.
        double yOffset;      ///< @brief Offset of the Y-axis.
        double yScale;       ///< @brief Scale of the Y-axis.
        double zOffset;      ///< @brief Offset of the Z-axis.
        double zScale;       ///< @brief Scale of the Z-axis.

        /// <summary>
        /// Constructs a surface format.
        /// </summary>
        /// <param name="width">Surface width.</param>
        /// <param name="height">Surface height.</param>
        /// <param name="type">Surface storage type.</param>
        /// <param name="xOffset">X offset.</param>
        /// <param name="xScale">X scale.</param>
        /// <param name="yOffset">Y offset.</param>
        /// <param name="yScale">Y scale.</param>
        /// <param name="zOffset">Z offset.</param>
        /// <param name="zScale">Z scale.</param>
        public SurfaceFormat(int width, int height, PlainType type,
                             double xOffset, double xScale,
                             double yOffset, double yScale,
                             double zOffset, double zScale)
        {
            // No value is checked for range, so zero or negative sizes and a zero scale are stored
            // as given.
            this.width = width;
            this.height = height;
            this.type = type;

            this.xOffset = xOffset;
            this.xScale = xScale;
            this.yOffset = yOffset;
            this.yScale = yScale;
            this.zOffset = zOffset;
            this.zScale = zScale;
        }

        /// <summary>
        /// Implements equality comparison of two structures.
        /// </summary>
        /// <param name="lhs">Left hand side of the expression.</param>
        /// <param name="rhs">Right hand side of the expression.</param>
        /// <returns>@c true if the structures are equal, @c false otherwise.</returns>
        public static bool Equals(SurfaceFormat lhs, SurfaceFormat rhs)
        {
            // A null left side is equal only to a null right side.
            return (lhs == null) ? (rhs == null) : lhs.Equals(rhs);
        }

        /// <summary>
        /// Compare two structures.
        /// </summary>
        /// <param name="other">Instance to compare with.</param>
        /// <returns>@a true if the structures are equal, @c false otherwise.</returns>
        public bool Equals(SurfaceFormat other)
        {
            if(other == null)
                return false;

            // Doubles are compared exactly with Equals: NaN matches NaN, while values that differ
            // only by rounding, such as 0.1+0.2 and 0.3, do not match.
            return (width.Equals(other.width)
                && height.Equals(other.height)
                && type.Equals(other.type)
                && xOffset.Equals(other.xOffset)
                && xScale.Equals(other.xScale)
                && yOffset.Equals(other.yOffset)
                && yScale.Equals(other.yScale)
                && zOffset.Equals(other.zOffset)
                && zScale.Equals(other.zScale));
        }

        /// <summary>
        /// Compare this instance to another object.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>@c true if the instance is equal to @a obj, @c false otherwise.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnReferenceTypes")]
        public override bool Equals(object obj)
        {
            if(obj == null) return false;

            Type objType = obj.GetType();
            // Requires the exact runtime type, so a subclass instance never equals a SurfaceFormat
            // with the same fields.
            if(GetType() != objType)
                return false;

            return Equals((SurfaceFormat)obj);
        }

        /// <summary>
        /// Retieves the hash code of the instance.
        /// </summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            // XOR lets equal-valued fields cancel: with xScale equal to yScale, both terms drop
            // out of the hash. Collisions are acceptable because Equals decides.
            return width.GetHashCode()
                ^ height.GetHashCode()
                ^ type.GetHashCode()
                ^ xOffset.GetHashCode()
                ^ xScale.GetHashCode()
                ^ yOffset.GetHashCode()
                ^ yScale.GetHashCode()
                ^ zOffset.GetHashCode()
                ^ zScale.GetHashCode();
        }

        /// <summary>
        /// Supercedes object default assignment operator.
        /// </summary>
        /// <param name="rhs">Structure to copy from.</param>
        [SpecialName]
        public void op_Assign(SurfaceFormat rhs)
        {
            // Copies in place so existing references observe the change; a null rhs throws
            // NullReferenceException.
            width = rhs.width;
            height = rhs.height;
            type = rhs.type;
            xOffset = rhs.xOffset;
            xScale = rhs.xScale;
            yOffset = rhs.yOffset;
            yScale = rhs.yScale;
            zOffset = rhs.zOffset;
            zScale = rhs.zScale;
        }

        /// <summary>
        /// Surface width.
        /// </summary>
        public int Width { set { width = value; } }

        /// <summary>
        /// Surface height.
        /// </summary>
        public int Height { set { height = value; } }

        /// <summary>
        /// Surface storage type.
        /// </summary>
        public PlainType Type { set { type = value; } }

        /// <summary>
        /// X offset.
        /// </summary>
        public double XOffset { set { xOffset = value; } }

        /// <summary>
        /// X scale.
        /// </summary>
        public double XScale { set { xScale = value; } }

        /// <summary>
        /// Y offset.
        /// </summary>
        public double YOffset { set { yOffset = value; } }

        /// <summary>
        /// Y scale.
        /// </summary>
        public double YScale { set { yScale = value; } }

        /// <summary>
        /// Z offset.
        /// </summary>
        public double ZOffset { set { zOffset = value; } }

        /// <summary>
        /// Z scale.
        /// </summary>
        public double ZScale { set { zScale = value; } }
    }
}
