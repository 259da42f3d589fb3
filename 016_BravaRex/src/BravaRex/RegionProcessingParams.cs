using System;

namespace BravaRex
{
    /// <summary>
    /// Region processing parameters, kept as their 12-byte native value.
    /// </summary>
    public struct RegionProcessingParams : IEquatable<RegionProcessingParams>
    {
        private selriren.RegionProcessingParams m_native;

        internal unsafe RegionProcessingParams(selriren.RegionProcessingParams* native)
        {
            m_native = *native;
        }

        internal unsafe void Marshal(selriren.RegionProcessingParams* native)
        {
            *native = m_native;
        }

        public unsafe bool Equals(RegionProcessingParams other)
        {
            RegionProcessingParams self = this;
            byte* a = (byte*)&self.m_native;
            byte* b = (byte*)&other.m_native;
            for (int i = 0; i < sizeof(selriren.RegionProcessingParams); i++)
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
            return obj is RegionProcessingParams && Equals((RegionProcessingParams)obj);
        }

        public override unsafe int GetHashCode()
        {
            RegionProcessingParams self = this;
            int* a = (int*)&self.m_native;
            int hash = 0;
            for (int i = 0; i < sizeof(selriren.RegionProcessingParams) / 4; i++)
            {
                hash ^= a[i];
            }
            return hash;
        }

        public static bool operator ==(RegionProcessingParams lhs, RegionProcessingParams rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(RegionProcessingParams lhs, RegionProcessingParams rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
