using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// This structure defines a range.
    /// </summary>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("Start={Start}, Length={Length}, IsDefault={IsDefault}")]
#endif
    public partial struct Range
    {
        // C++/CLI seems no to be able to initialize structs as members of managed types. We bypass it by replicating the
        // definition of the structs.
        private Int32 m_start;
        private Int32 m_length;

        public Range(Int32 start, Int32 length)
        {
            m_start = start;
            m_length = length;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(Range lhs, Range rhs)
        {
            return (lhs.Equals(rhs));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(Range other)
        {
            return ((m_start.Equals(other.m_start)) && 
                (m_length.Equals(other.m_length)));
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
            return (this.Equals(((Range)(obj))));
        }

        public override int GetHashCode()
        {
            return (m_start.GetHashCode() ^ m_length.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", Start, Length);
        }
        
        public bool IsDefault
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                Range d = Default;
                return (this.Equals(d));
            }
        }

        public Int32 Length
        {
            get
            {
                return m_length;
            }
            set
            {
                m_length = value;
            }
        }

        public Int32 Start
        {
            get
            {
                return m_start;
            }
            set
            {
                m_start = value;
            }
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator ==(Range lhs, Range rhs)
        {
            return (((lhs.m_start == rhs.m_start) && (lhs.m_length == rhs.m_length)));
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool operator !=(Range lhs, Range rhs)
        {
            return (!(lhs == rhs));
        }
    }
}
