/*
 * Checks and bounds float coordinates before drawing. A point passes only if both coordinates are
 * finite and strictly inside ±2^30, and ClampPointValues limits a single value to ±66000.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace TallaRo
{
    public static class GDIHelper
    {
        private static bool IsFloatValid(float f)
        {
            return !float.IsInfinity(f) && !float.IsNaN(f);
        }

        private static bool IsInValidRange(float f)
        {
            return f < (1 << 30) && f > -(1 << 30);
        }

        public static bool IsPointValid(PointF point)
        {
            if (!IsFloatValid(point.X) || !IsFloatValid(point.Y))
            {
                return false;
            }
            if (!IsInValidRange(point.X) || !IsInValidRange(point.Y))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Values inside ±66000 pass unchanged, while 70000 becomes 66000 and -70000 becomes
        /// -66000.
        /// </summary>
        public static float ClampPointValues(this float x)
        {
            const int maxPointF = 66000;
            return Math.Max(-maxPointF, Math.Min(maxPointF, x));
        }
    }
}
