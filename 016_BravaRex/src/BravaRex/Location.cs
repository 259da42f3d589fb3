using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Структура, содержащая в себе координаты точки целочисленного типа
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}, IsDefault={IsDefault}")]
    public partial struct Location
    {
        private int m_x;
        private int m_y;

        /// <summary>
        /// Конструктор структуры со всеми необходимыми параметрами
        /// </summary>
        public Location(int x, int y)
        {
            m_x = x;
            m_y = y;
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(Location lhs, Location rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Location other)
        {
            return (m_x.Equals(other.m_x) &&
                    m_y.Equals(other.m_y));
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
            return Equals((Location)obj);
        }

        public override int GetHashCode()
        {
            // With XOR, (x,y) and (y,x) give the same hash, and so does any point with x == y,
            // which hashes to 0.
            return (m_x.GetHashCode() ^ (m_y.GetHashCode()));
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", X, Y);
        }

        /// <summary>
        /// Значение координаты X точки
        /// </summary>
        public int X { get => m_x; set => m_x = value; }
        /// <summary>
        /// Значение координаты Y точки
        /// </summary>
        public int Y { get => m_y; set => m_y = value; }

        /// <summary>
        /// Метод, позволяющий узнать, содержит ли структура значения по умолчанию (когда вызван конструктор по умолчанию и все значения равны значениям по умолчанию)
        /// </summary>
        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // This is true only when both coordinates match Default, which is declared
                // elsewhere in this partial struct.
                var defaultStruct = Default;
                return Equals(defaultStruct);
            }
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(Location lhs, Location rhs)
        {
            // The operator compares the same fields as Equals, so the two never disagree.
            return (lhs.m_x == rhs.m_x && lhs.m_y == rhs.m_y);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(Location lhs, Location rhs)
        {
            return !(lhs == rhs);
        }
    }
}
