using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Структура, содержащая параметры "ограничивающего" прямоугольника
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}, Width={Width}, Height={Height}, Area={Area}")]
    public partial struct Box
    {
        private int m_x;
        private int m_y;
        private int m_width;
        private int m_height;

        /// <summary>
        /// Конструктор структуры со всеми необходимыми параметрами
        /// </summary>
        public Box(int x, int y, int width, int height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(Box lhs, Box rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Box other)
        {
            return (m_x.Equals(other.m_x) &&
                    m_y.Equals(other.m_y) &&
                    m_width.Equals(other.m_width) &&
                    m_height.Equals(other.m_height));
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
            return Equals((Box)obj);
        }

        public override int GetHashCode()
        {
            // The XOR of all four fields keeps the hash consistent with Equals. Example: (1,2,3,4)
            // and (2,1,3,4) collide, because the hash ignores which field holds which value.
            return (m_x.GetHashCode() ^ (m_y.GetHashCode() ^ (m_width.GetHashCode() ^ m_height.GetHashCode())));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe selriren.Box* Marshal(selriren.Box* pInstance)
        {
            // Module1.zd writes the four fields into caller-provided native storage. The same
            // pointer is returned so that calls can be chained.
            Module1.zd(pInstance, m_x, m_y, m_width, m_height);
            return pInstance;
        }

        /// <summary>
        /// Возвращает строку со значениями полей
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}", X, Y, Width, Height);
        }

        /// <summary>
        /// Значение координаты левой границы прямоугольника
        /// </summary>
        public int X { get => m_x; set => m_x = value; }
        /// <summary>
        /// Значение координаты верхней границы прямоугольника
        /// </summary>
        public int Y { get => m_y; set => m_y = value; }
        /// <summary>
        /// Значение ширины прямоугольника
        /// </summary>
        public int Width { get => m_width; set => m_width = value; }
        /// <summary>
        /// Значение высоты прямоугольника
        /// </summary>
        public int Height { get => m_height; set => m_height = value; }

        /// <summary>
        /// Метод, позволяющий узнать, содержит ли структура значения по умолчанию (когда вызван конструктор по умолчанию и все значения равны значениям по умолчанию)
        /// </summary>
        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // This is true only when all four fields equal those of Default, which is declared
                // elsewhere in this partial struct.
                var defaultStruct = Default;
                return Equals(defaultStruct);
            }
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(Box lhs, Box rhs)
        {
            // The operator and Equals compare the same four fields, so they always agree.
            return (lhs.m_x == rhs.m_x &&
                    lhs.m_y == rhs.m_y &&
                    lhs.m_width == rhs.m_width &&
                    lhs.m_height == rhs.m_height);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(Box lhs, Box rhs)
        {
            return !(lhs == rhs);
        }
    }
}
