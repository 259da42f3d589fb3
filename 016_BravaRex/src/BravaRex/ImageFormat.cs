using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics;
using NativeAtl;
using selriren;

namespace BravaRex
{
    /// <summary> Specifies the outer dimension and the memory layout of an image </summary>
    [DebuggerDisplay("Width={Width}, Height={Height}, Depth={Depth}, PitchAlignment={PitchAlignment}, Area={Area}")]
    public partial struct ImageFormat
    {
        #region Equality operators
        /// <summary> Equality operator. Compares all member variables. </summary>
        public static bool operator == (BravaRex.ImageFormat lhs, BravaRex.ImageFormat rhs)
        {
            // Five fields must match, pitch alignment included, so equal sizes with different
            // alignment differ.
            return(lhs.m_width == rhs.m_width && lhs.m_height == rhs.m_height && lhs.m_type == rhs.m_type && lhs.m_depth == rhs.m_depth && lhs.m_pitchAlignment == rhs.m_pitchAlignment);
        }
        /// <summary> Inequality operator. Is invoking the equality operator internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool operator != (BravaRex.ImageFormat lhs, BravaRex.ImageFormat rhs)
        {
            return(!(lhs == rhs));
        }
        /// <summary> Returns true if values of member variables are equal, false otherwise. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public bool Equals(BravaRex.ImageFormat other)
        {
            // Same member set as the == operator; for these int and enum fields both give
            // identical results.
            return(m_width.Equals(other.m_width)
                    &&m_height.Equals(other.m_height)
                    &&m_type.Equals(other.m_type)
                    &&m_depth.Equals(other.m_depth)
                    &&m_pitchAlignment.Equals(other.m_pitchAlignment));
        }
        /// <summary> Returns true if lhs equals rhs. Is invoking member method Equals() internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool Equals(BravaRex.ImageFormat lhs, BravaRex.ImageFormat rhs)
        {
            return(lhs.Equals(rhs));
        }
        /// <summary> Returns true if this object equals another object of the same type. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public override bool Equals(object obj)
        {
            if(null == obj)
                return(false);
            
            Type otherType = obj.GetType();
            // Only a boxed ImageFormat can be equal; any other type gives false.
            if(this.GetType() != otherType)
                return(false);
            
            return(Equals((BravaRex.ImageFormat) obj));
        }
        #endregion

        #region Constructors and destructors
        /// <summary> Constructor. </summary>
        public ImageFormat(int width, int height, BravaRex.PlainType type, int depth, int pitchAlignment)
        {
            // The values are stored as given, with no range check; zero or negative sizes are
            // kept.
            m_width = width;
            m_height = height;
            m_type = type;
            m_depth = depth;
            m_pitchAlignment = pitchAlignment;
        }
        /// <summary>
        /// The format of the image: its size, type and depth, and the alignment its row pitch keeps
        /// (the largest power of two dividing the pitch, at most 16 bytes).
        /// </summary>
        public ImageFormat(BravaRex.Image image)
            : this(image.Width, image.Height, image.Type, image.Depth, System.Math.Min(16, image.Pitch & -image.Pitch))
        {
        }
        #endregion

        #region Hash and String
        /// <summary>
        /// Combines the hash codes of all member variables.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of field hashes: width 4 and height 4 cancel to 0, so square formats of the same
            // type, depth and alignment collide.
            return(m_width.GetHashCode() ^ (m_height.GetHashCode() ^ (m_type.GetHashCode() ^ (m_depth.GetHashCode() ^ m_pitchAlignment.GetHashCode()))));
        }
        /// <summary>
        /// Displays all member variables.
        /// </summary>
        public override string ToString()
        {
            // The values are printed in declaration order: width, height, type, depth, pitch
            // alignment.
            return(string.Format("{0}, {1}, {2}, {3}, {4}", 
                    m_width, m_height, m_type, m_depth, m_pitchAlignment));
        }
        #endregion

        #region Member variables
        private int m_width;
        private int m_height;
        private BravaRex.PlainType m_type;
        private int m_depth;
        private int m_pitchAlignment;
        #endregion

        #region Properties
        /// <summary>
        /// Each setter changes one field, so copies of the struct keep the old value.
        /// </summary>
        public int Depth
        {
            get { return m_depth; }
            set { m_depth = value; }
        }
        public int Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
        public bool IsDefault
        {
            [return:MarshalAs(UnmanagedType.I1)]
            get {
                // The format counts as default only if all five fields equal Default.
                BravaRex.ImageFormat defvar = Default;
                return(Equals(defvar));
            }
        }
        public int PitchAlignment
        {
            get { return m_pitchAlignment; }
            set { m_pitchAlignment = value; }
        }
        public BravaRex.PlainType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
        #endregion
    }
}
