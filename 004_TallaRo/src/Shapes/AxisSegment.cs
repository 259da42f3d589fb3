/*
 * Holds a centre point plus a float position and length in a mutable struct; each property reads
 * and writes its field directly, and the constructor sets all three.
 */
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Drawing;

namespace TallaRo.Shapes
{
    struct AxisSegment
    {
        PointF center;
        float position;
        float length;

        public PointF Center { get { return center; } set { this.center = value; } }
        public float Position { get { return position; } set { this.position = value; } }
        public float Length { get { return length; } set { this.length = value; } }

        public AxisSegment(PointF center, float position, float length)
        {
            this.position = position;
            this.center = center;
            this.length = length;
        }
    }

}
