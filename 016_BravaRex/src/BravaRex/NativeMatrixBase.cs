namespace BravaRex
{
    /// <summary>
    /// Base class for wrappers of native matrix data.
    /// </summary>
    public abstract class NativeMatrixBase
        : NativeMatrixHandle
    {
        /// <summary>
        /// Constructs object with native handle taken from given pointer. Optionally
        /// takes ownership of attached data.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public NativeMatrixBase(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData)
            : base(ptr, ownData)
        {
        }

        /// <summary>
        /// Constructs object with native handle taken from given pointer. Optionally
        /// takes ownership of attached data.
        /// </summary>
        internal unsafe NativeMatrixBase(selriren.Matrix* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner)
            : base (own, isDataOwner)
        {
        }

        /// <summary>
        /// Constructs object with native handle taken from given pointer and takes
        /// ownership of attached data.
        /// </summary>
        internal unsafe NativeMatrixBase(selriren.Matrix* own)
            : base (own)
        {
        }
    }
}
