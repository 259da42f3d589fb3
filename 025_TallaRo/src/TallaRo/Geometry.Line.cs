namespace TallaRo
{
    public static partial class Geometry
    {
        /// <summary>
        /// The implicit line A*x + B*y + C = 0.
        /// </summary>
        public struct Line
        {
            public float A { get; }
            public float B { get; }
            public float C { get; }

            public Line(float a, float b, float c)
            {
                A = a;
                B = b;
                C = c;
            }

            public override string ToString() => $"{A}*x + {B}*y + {C} = 0";
        }
    }
}
