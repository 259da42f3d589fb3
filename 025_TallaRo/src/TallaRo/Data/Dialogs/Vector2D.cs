/*
 * Holds a mutable 2D vector of doubles, built from components or as end minus start of two points.
 * Scaling and normalization change X and Y in place. Angle gives the direction in radians within
 * [0, 2π). NaN components mark the nil value that IsNil detects.
 */
using System;
using System.Drawing;

namespace TallaRo.Data.Dialogs
{
    public struct Vector2D
    {
        public double X;
        public double Y;

        public static Vector2D CreateNilVector()
        {
            return new Vector2D() { X = Double.NaN, Y = Double.NaN };
        }

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vector2D(PointF start, PointF end)
        {
            X = end.X - start.X;
            Y = end.Y - start.Y;
        }

        public Vector2D(Point start, Point end)
        {
            X = end.X - start.X;
            Y = end.Y - start.Y;
        }

        public double Length()
        {
            return Math.Sqrt(X * X + Y * Y);
        }

        public double Length2()
        {
            return X * X + Y * Y;
        }

        public void Mul(double v)
        {
            X *= v;
            Y *= v;
        }

        public void Div(double v)
        {
            X /= v;
            Y /= v;
        }

        /// <summary>
        /// A zero-length vector divides 0 by 0 here, which leaves NaN components that IsNil then
        /// reports.
        /// </summary>
        public void Normalize()
        {
            Div(Length());
        }

        /// <summary>
        /// Quadrant branches keep the result in [0, 2π) and the zero vector gives 0. For example,
        /// (-1, 1) takes the Y &gt; 0 branch and gives π/2 + atan(1) = 3π/4.
        /// </summary>
        public double Angle()
        {
            if (X == 0 && Y > 0) return Math.PI / 2;
            if (X == 0 && Y < 0) return 3 * Math.PI / 2;
            if (X == 0 && Y == 0) return 0;

            if (X > 0)
            {
                if (Y < 0) return 2 * Math.PI - Math.Atan(-Y / X);
                return Math.Atan(Y / X);
            }

            if (Y > 0)
            {
                return Math.PI / 2 + Math.Atan(-X / Y);
            }

            return Math.PI + Math.Atan(Y / X);
        }

        public bool IsNil
        {
            get { return Double.IsNaN(X);}
        }
    }
}
