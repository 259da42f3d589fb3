using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Класс, содержащий параметры трехмерного "параллелепипеда"
    /// </summary>
    [DebuggerDisplay("X={X}, Y={Y}, Z={Z}, XLength={XLength}, YLength={YLength}")]
    public partial class Box3D
    {
        private float m_x;
        private float m_y;
        private float m_z;
        private float m_xLength;
        private float m_yLength;
        private float m_zLength;

        /// <summary>
        /// Конструктор класса со всеми необходимыми параметрами
        /// </summary>
        public Box3D(float x, float y, float z, float xLength, float yLength, float zLength)
        {
            m_x = x;
            m_y = y;
            m_z = z;
            m_xLength = xLength;
            m_yLength = yLength;
            m_zLength = zLength;
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(Box3D lhs, Box3D rhs)
        {
            // Two null references count as equal. Only a null left side is handled here, because
            // the instance Equals already rejects a null argument.
            if (lhs == null) 
                return rhs == null;
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Box3D other)
        {
            if (other == null) 
                return false;
            // This uses float.Equals, so two NaN fields compare equal here, unlike with the ==
            // operator.
            return (m_x.Equals(other.m_x) && 
                    m_y.Equals(other.m_y) && 
                    m_z.Equals(other.m_z) &&
                    m_xLength.Equals(other.m_xLength) && 
                    m_yLength.Equals(other.m_yLength) && 
                    m_zLength.Equals(other.m_zLength));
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
            return Equals((Box3D)obj);
        }

        public override int GetHashCode()
        {
            return (
                m_x.GetHashCode() ^ (
                m_y.GetHashCode() ^ (
                m_z.GetHashCode() ^ (
                m_xLength.GetHashCode() ^ (
                m_yLength.GetHashCode() ^
                ((m_zLength.GetHashCode())))))));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe selriren.Box3D* Marshal(selriren.Box3D* pInstance)
        {
            // Module1.ze copies all six floats into native storage the caller owns. The same
            // pointer is returned.
            Module1.ze(pInstance, m_x, m_y, m_z, m_xLength, m_yLength, m_zLength);
            return pInstance;
        }

        /// <summary>
        /// Значение X координаты левой границы параллелепипеда
        /// </summary>
        public float X { set => m_x = value; }
        /// <summary>
        /// Значение Y координаты верхней границы параллелепипеда
        /// </summary>
        public float Y { set => m_y = value; }
        /// <summary>
        /// Значение Z координаты параллелепипеда
        /// </summary>
        public float Z { set => m_z = value; }
        /// <summary>
        /// Значение длины параллелепипеда по X
        /// </summary>
        public float XLength { set => m_xLength = value; }
        /// <summary>
        /// Значение длины параллелепипеда по Y
        /// </summary>
        public float YLength { set => m_yLength = value; }
        /// <summary>
        /// Значение длины параллелепипеда по Z
        /// </summary>
        public float ZLength { set => m_zLength = value; }

        /// <summary>
        /// This copies the fields into the existing instance. Every reference to this object sees
        /// the new values, and rhs stays independent afterwards.
        /// </summary>
        [SpecialName]
        public void op_Assign(Box3D rhs)
        {
            m_x = rhs.m_x;
            m_y = rhs.m_y;
            m_z = rhs.m_z;
            m_xLength = rhs.m_xLength;
            m_yLength = rhs.m_yLength;
            m_zLength = rhs.m_zLength;
        }
    }
}
