using System;

namespace BravaRex
{
    /// <summary>
    /// A hash value computed by the native library, kept as its 8-byte native value.
    /// </summary>
    public struct Hash : IEquatable<Hash>
    {
        private selriren.Hash m_native;

        internal unsafe Hash(selriren.Hash* native)
        {
            m_native = *native;
        }

        internal unsafe void Marshal(selriren.Hash* native)
        {
            *native = m_native;
        }

        public unsafe bool Equals(Hash other)
        {
            Hash self = this;
            byte* a = (byte*)&self.m_native;
            byte* b = (byte*)&other.m_native;
            for (int i = 0; i < sizeof(selriren.Hash); i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash && Equals((Hash)obj);
        }

        public override unsafe int GetHashCode()
        {
            Hash self = this;
            int* a = (int*)&self.m_native;
            int hash = 0;
            for (int i = 0; i < sizeof(selriren.Hash) / 4; i++)
            {
                hash ^= a[i];
            }
            return hash;
        }

        public static bool operator ==(Hash lhs, Hash rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Hash lhs, Hash rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
