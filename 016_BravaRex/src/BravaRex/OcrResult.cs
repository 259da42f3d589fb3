/*
 * Holds one OCR reading as a mutable object: a box, the read text and a score. Equality covers all
 * three fields, the hash XORs their hashes, and op_Assign overwrites the fields in place.
 */
using System;
using System.Diagnostics;
namespace BravaRex {
    [DebuggerDisplay("Value={Value}, Score={Score}")]
    public partial class OcrResult {
        private Rectangle2D m_box;
        private string m_value;
        private float m_score;
        public OcrResult(Rectangle2D box, string value, float score) {
            m_box = box;
            m_value = value;
            m_score = score;
        }
        /// <summary>
        /// A null m_value equals only another null m_value.
        /// </summary>
        public bool Equals(OcrResult other) {
            // Score uses float.Equals, so NaN scores compare equal.
            if (other == null) {
                return false;
            }
            return m_box.Equals(other.m_box)
                && string.Equals(m_value, other.m_value)
                && m_score.Equals(other.m_score);
        }
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            Type type = obj.GetType();
            // An exact runtime type match is required, so a derived instance never equals a base
            // one in either direction.
            if (GetType() != type) {
                return false;
            }
            return Equals((OcrResult)obj);
        }
        public override int GetHashCode() {
            // XOR of the field hashes; a null m_value hashes as 0.
            return m_score.GetHashCode()
                 ^ (m_value == null ? 0 : m_value.GetHashCode())
                 ^ m_box.GetHashCode();
        }
        /// <summary>
        /// Copies all fields of rhs into this object.
        /// </summary>
        public void op_Assign(OcrResult rhs) {
            // A null rhs throws NullReferenceException here, before any field is written.
            m_box = rhs.m_box;
            m_value = rhs.m_value;
            m_score = rhs.m_score;
        }
        public static bool Equals(OcrResult lhs, OcrResult rhs) {
            // Two nulls are equal, and a null and a non-null are not, whichever side is null.
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }
        public Rectangle2D Box { get { return m_box; } set { m_box = value; } }
        public float Score { get { return m_score; } set { m_score = value; } }
        public string Value { get { return m_value; } set { m_value = value; } }
    }
}
