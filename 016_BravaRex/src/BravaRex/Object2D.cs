/*
 * Holds one matched 2D object as a mutable set of six values: a match rectangle, an alignment
 * coordinate system, a point, and the angle, scale and score floats. Equality compares all six
 * fields, and the hash XORs their six hashes, so equal objects always hash alike. op_Assign
 * overwrites every field in place from another instance.
 */
using System;
using System.Diagnostics;
using System.Drawing;
namespace BravaRex {
    [DebuggerDisplay("Angle={Angle}, Scale={Scale}, Score={Score}")]
    public partial class Object2D {
        private Rectangle2D m_match;
        private CoordinateSystem2D m_alignment;
        private Point2D m_point;
        private float m_angle;
        private float m_scale;
        private float m_score;
        public Object2D(Rectangle2D match, CoordinateSystem2D alignment, Point2D point, float angle, float scale, float score) {
            m_match = match;
            m_alignment = alignment;
            m_point = point;
            m_angle = angle;
            m_scale = scale;
            m_score = score;
        }
        /// <summary>
        /// Floats compare with float.Equals, so two NaN angles, scales or scores count as equal
        /// here.
        /// </summary>
        public bool Equals(Object2D other) {
            if (other == null) {
                return false;
            }
            return m_match.Equals(other.m_match)
                && m_alignment.Equals(other.m_alignment)
                && m_point.Equals(other.m_point)
                && m_angle.Equals(other.m_angle)
                && m_scale.Equals(other.m_scale)
                && m_score.Equals(other.m_score);
        }
        /// <summary>
        /// Requires the exact runtime type, so an instance of a derived class never equals a plain
        /// Object2D, which keeps the result symmetric.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            Type type = obj.GetType();
            if (GetType() != type) {
                return false;
            }
            return Equals((Object2D)obj);
        }
        /// <summary>
        /// XOR ignores order and cancels repeats. With Angle and Scale both 1.0f, their hashes are
        /// identical and together add 0 to the result.
        /// </summary>
        public override int GetHashCode() {
            return m_angle.GetHashCode()
                 ^ m_scale.GetHashCode()
                 ^ m_score.GetHashCode()
                 ^ m_point.GetHashCode()
                 ^ m_alignment.GetHashCode()
                 ^ m_match.GetHashCode();
        }
        /// <summary>
        /// Copies all fields of rhs into this object.
        /// </summary>
        public void op_Assign(Object2D rhs) {
            // rhs must not be null. Reading its first field throws NullReferenceException before
            // anything here changes.
            m_match = rhs.m_match;
            m_alignment = rhs.m_alignment;
            m_point = rhs.m_point;
            m_angle = rhs.m_angle;
            m_scale = rhs.m_scale;
            m_score = rhs.m_score;
        }
        /// <summary>
        /// Both null gives true, and a null lhs with a non-null rhs gives false. A non-null lhs
        /// delegates to the instance Equals, which returns false for a null rhs.
        /// </summary>
        public static bool Equals(Object2D lhs, Object2D rhs) {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }
        public CoordinateSystem2D Alignment { get { return m_alignment; } set { m_alignment = value; } }
        public float Angle { get { return m_angle; } set { m_angle = value; } }
        public Rectangle2D Match { get { return m_match; } set { m_match = value; } }
        public Point2D Point { get { return m_point; } set { m_point = value; } }
        public float Scale { get { return m_scale; } set { m_scale = value; } }
        public float Score { get { return m_score; } set { m_score = value; } }
    }
}
