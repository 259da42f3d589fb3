using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Структура, содержащая в себе координаты точки с плавающей точкой
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}, Z={Z}")]
    public partial struct Point3D
    {
        private float m_x;
        private float m_y;
        private float m_z;

        /// <summary>
        /// Конструктор структуры со всеми необходимыми параметрами
        /// </summary>
        public Point3D(int x, int y, int z)
        {
            // The int arguments are widened to float. Values above 2^24 in magnitude can lose
            // precision.
            m_x = x;
            m_y = y;
            m_z = z;
        }

        /// <summary>
        /// Конструктор структуры со всеми необходимыми параметрами
        /// </summary>
        public Point3D(float x, float y, float z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(Point3D lhs, Point3D rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Point3D other)
        {
            // float.Equals treats NaN as equal to NaN, but the == operator does not. So Equals and
            // == can disagree for NaN coordinates.
            return (m_x.Equals(other.m_x) && 
                    m_y.Equals(other.m_y) &&
                    m_z.Equals(other.m_z));
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (obj == null) 
                return false;
            if (GetType() != obj.GetType()) 
                return false;
            return Equals((Point3D)obj);
        }

        public override int GetHashCode()
        {
            // XOR makes permuted coordinates collide. For example, (1,2,3) and (3,2,1) share a
            // hash.
            return (m_x.GetHashCode() ^ (m_y.GetHashCode() ^ (m_z.GetHashCode())));
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", X, Y, Z);
        }

        /// <summary>
        /// Значение координаты X точки
        /// </summary>
        public float X { get => m_x; set => m_x = value; }
        /// <summary>
        /// Значение координаты Y точки
        /// </summary>
        public float Y { get => m_y; set => m_y = value; }
        /// <summary>
        /// Значение координаты Z точки
        /// </summary>
        public float Z { get => m_z; set => m_z = value; }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(Point3D lhs, Point3D rhs)
        {
            // With ==, a NaN coordinate never compares equal, and 0.0 and -0.0 do compare equal.
            return ((lhs.m_x == rhs.m_x) && 
                    (lhs.m_y == rhs.m_y) && 
                    (lhs.m_z == rhs.m_z));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(Point3D lhs, Point3D rhs)
        {
            return !(lhs == rhs);
        }
    }
}
