/*
 * Bundles an input Size, a character height and a width scale into a mutable struct. It has
 * field-wise value equality, a comma-separated text form and an IsDefault check against the
 * Default value.
 */
using System;
using System.Diagnostics;
using System.Drawing;
namespace BravaRex {
    [DebuggerDisplay("CharHeight={CharHeight}, WidthScale={WidthScale}, IsDefault={IsDefault}")]
    public partial struct OcrDeployHint {
        private Size m_inputSize;
        private int m_charHeight;
        private float m_widthScale;
        public OcrDeployHint (Size inputSize, int charHeight, float widthScale) {
            m_inputSize = inputSize;
            m_charHeight = charHeight;
            m_widthScale = widthScale;
        }
        public bool Equals(OcrDeployHint other) {
            // Size compares by width and height. The float scale uses float.Equals, so NaN equals
            // NaN here but not in operator ==.
            return m_inputSize.Equals(other.m_inputSize)
                && m_charHeight.Equals(other.m_charHeight)
                && m_widthScale.Equals(other.m_widthScale);
        }
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            Type type = obj.GetType();
            if (GetType() != type) {
                return false;
            }
            return Equals((OcrDeployHint)obj);
        }
        public override int GetHashCode() {
            // XOR of the three field hashes. Every compared field feeds the hash, so equal hints
            // always give the same hash.
            return m_charHeight.GetHashCode()
                 ^ m_widthScale.GetHashCode()
                 ^ m_inputSize.GetHashCode();
        }
        public override string ToString() {
            // A 10 by 20 input with height 16 and scale 1.5 prints as "{Width=10, Height=20}, 16,
            // 1.5" where the culture uses a dot separator.
            return String.Format("{0}, {1}, {2}", InputSize, CharHeight, WidthScale);
        }
        public static bool operator ==(OcrDeployHint lhs, OcrDeployHint rhs) {
            return lhs.m_inputSize == rhs.m_inputSize
                && lhs.m_charHeight == rhs.m_charHeight
                && lhs.m_widthScale == rhs.m_widthScale;
        }
        public static bool operator !=(OcrDeployHint lhs, OcrDeployHint rhs) {
            return !(lhs == rhs);
        }
        public static bool Equals(OcrDeployHint lhs, OcrDeployHint rhs) {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Equals against Default needs all three fields to match, including the input size.
        /// </summary>
        public bool IsDefault { get { var val = Default; return Equals(val); } }
        public Size InputSize { get { return m_inputSize; } set { m_inputSize = value; } }
        public int CharHeight { get { return m_charHeight; } set { m_charHeight = value; } }
        public float WidthScale { get { return m_widthScale; } set { m_widthScale = value; } }      
    }
}
