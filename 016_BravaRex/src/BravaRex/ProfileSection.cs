using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// This struct defines data of a profile section. A profile section represents a constant illumination. All 
    /// regions with constant illumination may be represented by this section.
    /// </summary>
    /// <remarks>
    /// Each profile section is represented by two points defining its position, and a width defining its height. Points
    /// Point1 and Point2 are defined within [0, 1] interval. Point Point1 is left or above Point2.
    /// </remarks>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("Point1={Point1}, Point2={Point2}, Width={Width}, IsDefault={IsDefault}")]
#endif
    public partial struct ProfileSection
    {
        // C++/CLI seems no to be able to initialize structs as members of managed types. We bypass it by replicating the
        // definition of the structs.
        private float m_point1;
        private float m_point2;
        private float m_width;

        public ProfileSection(float point1,
            float point2,
            float width)
        {
            m_point1 = point1;
            m_point2 = point2;
            m_width = width;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(ProfileSection lhs, ProfileSection rhs)
        {
            return (lhs.Equals(rhs));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(ProfileSection other)
        {
            return (((m_point1.Equals(other.m_point1)) && 
                (m_point2.Equals(other.m_point2))) && 
                (m_width.Equals(other.m_width)));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }
            Type t;
            t = obj.GetType();
            if (this.GetType() != t) {
                return false;
            }
            return (this.Equals(((ProfileSection)(obj))));
        }

        public override int GetHashCode()
        {
            return ((m_point1.GetHashCode() ^ m_point2.GetHashCode()) ^ m_width.GetHashCode());
        }

        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}", Point1, Point2, Width);
        }

        public bool IsDefault
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                ProfileSection d = Default;
                return (this.Equals(d));
            }

        }

        public float Point1
        {
            get
            {
                return this.m_point1;
            }
            set
            {
                this.m_point1 = value;
            }

        }

        public float Point2
        {
            get
            {
                return this.m_point2;
            }
            set
            {
                this.m_point2 = value;
            }

        }

        public float Width
        {
            get
            {
                return this.m_width;
            }
            set
            {
                this.m_width = value;
            }

        }


        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator ==(ProfileSection lhs, ProfileSection rhs)
        {
            return ((((lhs.m_point1 == rhs.m_point1) 
                        && (lhs.m_point2 == rhs.m_point2)) 
                        && (lhs.m_width == rhs.m_width)));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator !=(ProfileSection lhs, ProfileSection rhs)
        {
            return (!(lhs == rhs));
        }

    }
}
