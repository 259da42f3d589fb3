using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// This struct defines data of a profile stipe. A profile stripe represents a certain constant intensity modulation, such
    /// as glare, lighting, and so on, which we don't wish to process.
    /// </summary>
    /// <remarks>
    /// Each stripe is represented by two points defining its position, its width, magnitude, and a direction. Points
    /// Point1 and Point2 are defined within [0, 1] interval. Point Point1 is left or above Point2. Magnitude is a difference
    /// of average intensities inside and outside the stripe. Positive magnitude means increased intensity within the stripe,
    /// negative magnitude means decreased intensity.
    /// </remarks>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("Point1={Point1}, Point2={Point2}, Width={Width}, Magnitude={Magnitude}, IsDefault={IsDefault}")]
#endif
    public partial struct ProfileStripe
    {
        // C++/CLI seems no to be able to initialize structs as members of managed types. We bypass it by replicating the
        // definition of the structs.
        private float m_point1;
        private float m_point2;
        private float m_width;
        private float m_magnitude;
        private Polarity m_polarity;

        public ProfileStripe(float point1, 
            float point2,
            float width,
            float magnitude,
            Polarity polarity)
        {
            m_point1 = point1;
            m_point2 = point2;
            m_width = width;
            m_magnitude = magnitude;
            m_polarity = polarity;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(ProfileStripe lhs, ProfileStripe rhs)
        {
            return (lhs.Equals(rhs));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(ProfileStripe other)
        {
            return (((((m_point1.Equals(other.m_point1)) && 
                (m_point2.Equals(other.m_point2))) && 
                (m_width.Equals(other.m_width))) && 
                (m_magnitude.Equals(other.m_magnitude))) && 
                (m_polarity.Equals(other.m_polarity)));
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
            return (this.Equals(((ProfileStripe)(obj))));
        }

        public override int GetHashCode()
        {
            return (m_point1.GetHashCode() ^ 
                (m_point2.GetHashCode() ^ 
                (m_width.GetHashCode() ^ 
                (m_magnitude.GetHashCode() ^ m_polarity.GetHashCode()))));
        }

        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}, {3}, {4}", Point1, Point2, Width, Magnitude, Polarity);
        }

        public bool IsDefault
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                ProfileStripe d = Default;
                return (this.Equals(d));
            }

        }

        public float Magnitude
        {
            get
            {
                return this.m_magnitude;
            }
            set
            {
                this.m_magnitude = value;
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

        public Polarity Polarity
        {
            get
            {
                return this.m_polarity;
            }
            set
            {
                this.m_polarity = value;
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
        public static bool operator ==(ProfileStripe lhs, ProfileStripe rhs)
        {
            return ((((((lhs.m_point1 == rhs.m_point1) && (lhs.m_point2 == rhs.m_point2)) && (lhs.m_width == rhs.m_width)) && (lhs.m_magnitude == rhs.m_magnitude)) && (lhs.m_polarity == rhs.m_polarity)));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator !=(ProfileStripe lhs, ProfileStripe rhs)
        {
            return (!(lhs == rhs));
        }

    }
}
