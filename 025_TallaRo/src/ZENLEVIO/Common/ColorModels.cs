using System;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Hue in degrees (0 to 360), saturation and value from 0 to 1.
    /// </summary>
    public struct HSVColor : IEquatable<HSVColor>
    {
        public float H;
        public float S;
        public float V;

        public HSVColor(float h, float s, float v)
        {
            H = h;
            S = s;
            V = v;
        }

        public bool Equals(HSVColor other) => H == other.H && S == other.S && V == other.V;

        public override bool Equals(object obj) => obj is HSVColor other && Equals(other);

        public override int GetHashCode() => H.GetHashCode() ^ (S.GetHashCode() * 397) ^ (V.GetHashCode() * 7919);

        public static bool operator ==(HSVColor lhs, HSVColor rhs) => lhs.Equals(rhs);

        public static bool operator !=(HSVColor lhs, HSVColor rhs) => !lhs.Equals(rhs);

        public override string ToString() => $"H={H}, S={S}, V={V}";
    }

    /// <summary>
    /// Cyan, magenta, yellow and black, each from 0 to 1.
    /// </summary>
    public struct CMYKColor : IEquatable<CMYKColor>
    {
        public float C;
        public float M;
        public float Y;
        public float K;

        public CMYKColor(float c, float m, float y, float k)
        {
            C = c;
            M = m;
            Y = y;
            K = k;
        }

        public bool Equals(CMYKColor other) => C == other.C && M == other.M && Y == other.Y && K == other.K;

        public override bool Equals(object obj) => obj is CMYKColor other && Equals(other);

        public override int GetHashCode() => C.GetHashCode() ^ (M.GetHashCode() * 397) ^ (Y.GetHashCode() * 7919) ^ (K.GetHashCode() * 104729);

        public static bool operator ==(CMYKColor lhs, CMYKColor rhs) => lhs.Equals(rhs);

        public static bool operator !=(CMYKColor lhs, CMYKColor rhs) => !lhs.Equals(rhs);

        public override string ToString() => $"C={C}, M={M}, Y={Y}, K={K}";
    }

    /// <summary>
    /// Luma Y from 0 to 1 and the BT.601 chroma components U (±0.436) and V (±0.615).
    /// </summary>
    public struct YUVColor : IEquatable<YUVColor>
    {
        public float Y;
        public float U;
        public float V;

        public YUVColor(float y, float u, float v)
        {
            Y = y;
            U = u;
            V = v;
        }

        public bool Equals(YUVColor other) => Y == other.Y && U == other.U && V == other.V;

        public override bool Equals(object obj) => obj is YUVColor other && Equals(other);

        public override int GetHashCode() => Y.GetHashCode() ^ (U.GetHashCode() * 397) ^ (V.GetHashCode() * 7919);

        public static bool operator ==(YUVColor lhs, YUVColor rhs) => lhs.Equals(rhs);

        public static bool operator !=(YUVColor lhs, YUVColor rhs) => !lhs.Equals(rhs);

        public override string ToString() => $"Y={Y}, U={U}, V={V}";
    }
}
