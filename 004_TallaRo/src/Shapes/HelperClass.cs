/*
 * Sizes an AdjustableArrowCap from a base size. With base 10, a shadow cap is 4 wide and about 5.4
 * high, and a root cap is 5 wide and 10 high.
 */
using System.Drawing.Drawing2D;

namespace TallaRo.Shapes
{
    class HelperClass
    {

        public HelperClass() { }

        public static void ShadowArrow(AdjustableArrowCap arrow, float baseSize)
        {
            arrow.Width = baseSize / 2.5f;
            arrow.Height = baseSize / 1.85f;
        }

        public static void RootArrow(AdjustableArrowCap arrow, float baseSize)
        {
            arrow.Width = baseSize / 2;
            arrow.Height = baseSize;
        }

    }
}
