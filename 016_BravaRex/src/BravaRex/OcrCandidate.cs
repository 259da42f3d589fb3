/*
 * Pairs a candidate name with a float score in a mutable struct. Equals, ==, != and the static
 * Equals all give value equality over both fields, and IsDefault checks against the Default value.
 */
using System;
using System.Diagnostics;
namespace BravaRex {
    [DebuggerDisplay("Score={Score}, Name={Name}, IsDefault={IsDefault}")]
    public partial struct OcrCandidate {
        private float m_score;
        private string m_name;
        public OcrCandidate (string name, float score) {
            m_name = name;
            m_score = score;
        }
        /// <summary>
        /// A null m_name, which is the case for a default-constructed struct, equals only
        /// another null m_name.
        /// </summary>
        public bool Equals(OcrCandidate other) {
            // float.Equals treats two NaN scores as equal, while operator == uses float == and
            // treats them as unequal.
            return m_score.Equals(other.m_score)
                && String.Equals(m_name, other.m_name);
        }
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            Type type = obj.GetType();
            if (GetType() != type) {
                return false;
            }
            return Equals((OcrCandidate)obj);
        }
        public override int GetHashCode() {
            // A null name hashes as zero.
            return m_score.GetHashCode()
                 ^ (m_name == null ? 0 : m_name.GetHashCode());
        }
        public override string ToString() {
            // Score 0.5 with name "A" prints as "0.5, A" in a culture with a dot separator. A null
            // name prints as nothing after the comma.
            return String.Format("{0}, {1}", Score, Name);
        }
        public static bool operator ==(OcrCandidate lhs, OcrCandidate rhs) {
            // Uses string ==, so two null names compare equal here, as in Equals.
            return lhs.m_score == rhs.m_score
                && lhs.m_name == rhs.m_name;
        }
        public static bool operator !=(OcrCandidate lhs, OcrCandidate rhs) {
            return !(lhs == rhs);
        }
        public static bool Equals(OcrCandidate lhs, OcrCandidate rhs) {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Compares against Default through Equals, so both the score and the name of Default must
        /// match. A default-constructed struct has score 0 and a null name.
        /// </summary>
        public bool IsDefault { get { var val = Default; return Equals(val); } }
        public float Score { get { return m_score; } set { m_score = value; } }
        public string Name { get { return m_name; } set { m_name = value; } }      
    }
}
