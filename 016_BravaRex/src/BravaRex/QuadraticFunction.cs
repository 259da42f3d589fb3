using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// This struct defines data of a quadratic function in one variable.
    /// </summary>
    /// <remarks>
    /// The encoded quadratic function specifies the dependency between
    /// variables x and y of the function: y = A*x^2 + B*x + C. This dependency with
    /// the domain constraints x in [0,1] describes one parabolic arc.
    /// In SELRIREN the quadratic functions are used to specify the curvature of 1D barcodes.
    /// </remarks>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("A={A}, B={B}, C={C}, IsDefault={IsDefault}")]
#endif
    public partial struct QuadraticFunction
    {
        // C++/CLI seems no to be able to initialize structs as members of managed types. We bypass it by replicating the
        // definition of the structs.
        private float m_a;
        private float m_b;
        private float m_c;

        public QuadraticFunction(float a,
            float b,
            float c)
        {
            m_a = a;
            m_b = b;
            m_c = c;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(QuadraticFunction lhs, QuadraticFunction rhs)
        {
            return (lhs.Equals(rhs));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(QuadraticFunction other)
        {
            return (((m_a.Equals(other.m_a)) && 
                (m_b.Equals(other.m_b))) && 
                (m_c.Equals(other.m_c)));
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
            return (this.Equals(((QuadraticFunction)(obj))));
        }

        public override int GetHashCode()
        {
            return ((m_a.GetHashCode() ^ m_b.GetHashCode()) ^ m_c.GetHashCode());
        }

        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}", A, B, C);
        }

        public float A
        {
            get
            {
                return this.m_a;
            }
            set
            {
                this.m_a = value;
            }
        }

        public float B
        {
            get
            {
                return this.m_b;
            }
            set
            {
                this.m_b = value;
            }
        }

        public float C
        {
            get
            {
                return this.m_c;
            }
            set
            {
                this.m_c = value;
            }
        }

        public bool IsDefault
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                QuadraticFunction d = Default;
                return (this.Equals(d));
            }
        }


        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator ==(QuadraticFunction lhs, QuadraticFunction rhs)
        {
            return (((lhs.m_a == rhs.m_a) && 
                (lhs.m_b == rhs.m_b)) && 
                (lhs.m_c == rhs.m_c));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator !=(QuadraticFunction lhs, QuadraticFunction rhs)
        {
            return (!(lhs == rhs));
        }

    }
}
