using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
    public partial class RidgeScanParams
    {
        #region Constructors

        /// <summary>
        /// Reads the native parameters: seven 4-byte fields in the order of the public constructor.
        /// </summary>
        internal unsafe RidgeScanParams(selriren.RidgeScanParams* native)
        {
            int* i = (int*)native;
            float* f = (float*)native;
            m_profileInterpolation = (ProfileInterpolationMethod)i[0];
            m_smoothingStdDev = f[1];
            m_ridgeWidth = f[2];
            m_ridgeMargin = f[3];
            m_ridgeOperator = (RidgeOperator)i[4];
            m_minMagnitude = f[5];
            m_ridgePolarity = (Polarity)i[6];
        }

        internal unsafe void Marshal(selriren.RidgeScanParams* native)
        {
            int* i = (int*)native;
            float* f = (float*)native;
            i[0] = (int)m_profileInterpolation;
            f[1] = m_smoothingStdDev;
            f[2] = m_ridgeWidth;
            f[3] = m_ridgeMargin;
            i[4] = (int)m_ridgeOperator;
            f[5] = m_minMagnitude;
            i[6] = (int)m_ridgePolarity;
        }

        public RidgeScanParams(ProfileInterpolationMethod profileInterpolation, float smoothingStdDev, float ridgeWidth, float ridgeMargin, RidgeOperator ridgeOperator, float minMagnitude, Polarity ridgePolarity)
        {
            m_profileInterpolation = profileInterpolation;
            m_smoothingStdDev = smoothingStdDev;
            m_ridgeWidth = ridgeWidth;
            m_ridgeMargin = ridgeMargin;
            m_ridgeOperator = ridgeOperator;
            m_minMagnitude = minMagnitude;
            m_ridgePolarity = ridgePolarity;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(RidgeScanParams lhs, RidgeScanParams rhs)
        {
            bool reto;
            // Two nulls are equal; a null and a non-null are not.
            if (lhs == null)
                reto = (rhs == null);
            else
                reto = (lhs.Equals(rhs));
            return reto;
        }
        #endregion
        #region Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(RidgeScanParams other)
        {
            if (other == null)
                return false;
            bool reto;
            // Float fields use Equals, so NaN matches NaN here, unlike ==.
            if (m_profileInterpolation.Equals(other.m_profileInterpolation)
                && m_smoothingStdDev.Equals(other.m_smoothingStdDev)
                && m_ridgeWidth.Equals(other.m_ridgeWidth)
                && m_ridgeMargin.Equals(other.m_ridgeMargin)
                && m_ridgeOperator.Equals(other.m_ridgeOperator)
                && m_minMagnitude.Equals(other.m_minMagnitude)
                && m_ridgePolarity.Equals(other.m_ridgePolarity))
                reto = (true);
            else
                reto = (false);
            return reto;
        }

        /// <summary>
        /// Equivalent to <c>.Equals(other as RidgeScanParams)</c>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Matching the exact runtime type keeps equality symmetric with subclasses.
            Type t = obj.GetType();
            if (this.GetType() != t)
                return false;
            return this.Equals((RidgeScanParams)obj);
        }

        public override int GetHashCode()
        {
            // Fields are combined with XOR, so swapping equal-valued float fields, for example
            // width 2 and margin 3 against width 3 and margin 2, yields the same hash.
            return m_smoothingStdDev.GetHashCode() ^ m_ridgeWidth.GetHashCode() ^ m_ridgeMargin.GetHashCode() ^ m_minMagnitude.GetHashCode() ^ m_profileInterpolation.GetHashCode() ^ m_ridgePolarity.GetHashCode() ^ m_ridgeOperator.GetHashCode();
        }

        #endregion
        #region Properties

        public float MinMagnitude
        {
            get { return m_minMagnitude; }
            set { m_minMagnitude = value; }
        }

        /// <summary>
        /// Equivalent to <c>this = rhs</c>
        /// </summary>
        public void op_Assign(RidgeScanParams rhs)
        {
            m_profileInterpolation = rhs.m_profileInterpolation;
            m_smoothingStdDev = rhs.m_smoothingStdDev;
            m_ridgeWidth = rhs.m_ridgeWidth;
            m_ridgeMargin = rhs.m_ridgeMargin;
            m_ridgeOperator = rhs.m_ridgeOperator;
            m_minMagnitude = rhs.m_minMagnitude;
            m_ridgePolarity = rhs.m_ridgePolarity;
            return;
        }

        public ProfileInterpolationMethod ProfileInterpolation
        {
            get { return m_profileInterpolation; }
            set { m_profileInterpolation = value; }
        }

        public float RidgeMargin
        {
            get { return m_ridgeMargin; }
            set { m_ridgeMargin = value; }
        }

        public RidgeOperator RidgeOperator
        {
            get { return m_ridgeOperator; }
            set { m_ridgeOperator = value; }
        }

        public Polarity RidgePolarity
        {
            get { return m_ridgePolarity; }
            set { m_ridgePolarity = value; }
        }

        public float RidgeWidth
        {
            get { return m_ridgeWidth; }
            set { m_ridgeWidth = value; }
        }

        public float SmoothingStdDev
        {
            get { return m_smoothingStdDev; }
            set { m_smoothingStdDev = value; }
        }
        #endregion
        #region Fields

        ProfileInterpolationMethod m_profileInterpolation;
        float m_smoothingStdDev;
        float m_ridgeWidth;
        float m_ridgeMargin;
        RidgeOperator m_ridgeOperator;
        float m_minMagnitude;
        Polarity m_ridgePolarity;
        #endregion
    }

}
