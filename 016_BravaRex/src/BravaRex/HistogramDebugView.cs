using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary> Debugger view for the histogram. </summary>
    internal class HistogramDebugView {
        /// <summary>
        /// The viewed histogram is used live; each property reads native data on access and throws
        /// if it is disposed.
        /// </summary>
        private BravaRex.Histogram m_viewable;
        
        public HistogramDebugView(BravaRex.Histogram viewable) {
            m_viewable = viewable;
        }
        
        /// <summary>
        /// Number of bins.
        /// </summary>
        public int BinCount {
            get {
                return(m_viewable.BinCount);
            }
        }
        /// <summary>
        /// Bin size.
        /// </summary>
        public float BinSize {
            get {
                return(m_viewable.BinSize);
            }
        }
        /// <summary>
        /// Maximum possible number of bins.
        /// </summary>
        public int Capacity {
            get {
                return(m_viewable.Capacity);
            }
        }
        public System.IntPtr Data {
            get {
                return(m_viewable.Data);
            }
        }
        
        /// <summary>
        /// Domain end.
        /// </summary>
        public float DomainEnd {
            get {
                return(m_viewable.DomainEnd);
            }
        }
        /// <summary>
        /// Domain length.
        /// </summary>
        public float DomainLength {
            get {
                return(m_viewable.DomainLength);
            }
        }
        /// <summary>
        /// Lower bound of the histogram domain.
        /// </summary>
        public float DomainStart {
            get {
                return(m_viewable.DomainStart);
            }
        }
        public bool Empty {
            [return:MarshalAs(UnmanagedType.I1)]
            get {
                return(m_viewable.Empty);
            }
        }
        /// <summary>
        /// Array holding the values of the bins.
        /// </summary>
        public object[] Items {
            get {
                // The bins are boxed into object entries one by one. An empty histogram gives an
                // empty array.
                double[] vals = m_viewable.ToArray();
                object[] result;
                result = new object [vals.Length];
                for(int idx = 0; idx < vals.Length; idx++) {
                    result[idx] = vals[idx];
                }
                return result;
            }
        }
        
        /// <summary>
        /// Maximum number of bins.
        /// </summary>
        public int MaxSize {
            get {
                // A type-wide limit, not a value of the viewed instance.
                return(Histogram.MaxSize);
            }
        }
        /// <summary>
        /// Number of bins.
        /// </summary>
        public int Size {
            get {
                return(m_viewable.Size);
            }
        }
    }
}
