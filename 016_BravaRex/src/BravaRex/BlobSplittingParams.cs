using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Структура для передачи параметров метода разделения блобов
    /// </summary>
    [DebuggerDisplay("MinArea={MinArea}, MaxArea={MaxArea}, RemoveBoundaryBlobs={RemoveBoundaryBlobs}, IsDefault={IsDefault}")]
    public partial struct BlobSplittingParams
    {
        /// <summary>
        /// Связность разделенных блобов. Один из <see cref="BravaRex.RegionConnectivity"/>
        /// </summary>
        public BravaRex.RegionConnectivity Connectivity { get => m_connectivity; set => m_connectivity = value; }
        private BravaRex.RegionConnectivity m_connectivity;
        /// <summary>
        /// Минимальная площадь искомых разделяемых блобов
        /// </summary>
        public int MinArea { get => m_minArea; set => m_minArea = value; }
        private int m_minArea;
        /// <summary>
        /// Максимальная площадь искомых разделяемых блобов
        /// </summary>
        public int? MaxArea { get => m_maxArea; set => m_maxArea = value; }
        private int? m_maxArea;
        /// <summary>
        /// Удалять блобы, касающиеся краев кроп-региона
        /// </summary>
        public bool RemoveBoundaryBlobs { get => m_removeBoundaryBlobs; [param: MarshalAs(UnmanagedType.U1)] set => m_removeBoundaryBlobs = value; }
        private bool m_removeBoundaryBlobs;

        /// <summary>
        /// Конструктор структуры со всеми необходимыми параметрами
        /// </summary>
        public BlobSplittingParams(BravaRex.RegionConnectivity connectivity, System.Int32 minArea, System.Int32? maxArea, [MarshalAs(UnmanagedType.U1)] System.Boolean removeBoundaryBlobs)
        {
            m_connectivity = connectivity;
            m_minArea = minArea;
            m_maxArea = maxArea;
            m_removeBoundaryBlobs = removeBoundaryBlobs;
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Equals(BlobSplittingParams lhs, BlobSplittingParams rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(BlobSplittingParams other)
        {
            // Compares every field, so two params that differ only in MaxArea being null versus a
            // number are unequal.
            return (m_connectivity.Equals(other.m_connectivity) &&
                    m_minArea.Equals(other.m_minArea) &&
                    m_maxArea.Equals(other.m_maxArea) &&
                    m_removeBoundaryBlobs.Equals(other.m_removeBoundaryBlobs));
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            // A boxed value of another type, or null, is never equal to this one.
            if (obj == null) 
                return false;
            if (GetType() != obj.GetType()) 
                return false;
            return Equals((BlobSplittingParams)obj);
        }

        public override int GetHashCode()
        {
            // Equal values always get equal hashes because every field is mixed in. XOR is
            // order-blind, so swapping two equal-typed values does not change the hash.
            return (m_minArea.GetHashCode() ^ ((m_removeBoundaryBlobs.GetHashCode() ^ (m_connectivity.GetHashCode() ^ m_maxArea.GetHashCode()))));
        }

        /// <summary>
        /// Возвращает строку со значениями полей
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}", Connectivity, MinArea, MaxArea, RemoveBoundaryBlobs);
        }

        /// <summary>
        /// Возвращает значение, показывающее, равны ли два объекта
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(BlobSplittingParams lhs, BlobSplittingParams rhs)
        {
            // MaxArea is compared with Equals, so two nulls count as equal and null never equals a
            // number.
            return (lhs.m_connectivity == rhs.m_connectivity &&
                    lhs.m_minArea == rhs.m_minArea &&
                    lhs.m_maxArea.Equals(rhs.m_maxArea) &&
                    lhs.m_removeBoundaryBlobs == rhs.m_removeBoundaryBlobs);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(BlobSplittingParams lhs, BlobSplittingParams rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Метод, позволяющий узнать, содержит ли структура значения по умолчанию (когда вызван конструктор по умолчанию и все значения равны значениям по умолчанию)
        /// </summary>
        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Default is declared elsewhere in this partial struct. IsDefault is true only
                // when all four fields match it.
                var defaultStruct = Default;
                return Equals(defaultStruct);
            }
        }
    }
}
