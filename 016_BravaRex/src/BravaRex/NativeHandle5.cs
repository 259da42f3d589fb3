using System;
using System.ComponentModel;

namespace BravaRex
{
    /// <summary>
    /// Intermediate base class for native object wrappers.
    /// </summary>
    public abstract class NativeHandle5 : NativeHandleBase6
    {
        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="ptr">Pointer to the native instance.</param>
        /// <param name="ownData">True if the instance is responsible for releasing native data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeHandle5(IntPtr ptr, bool ownData) : base(ptr, ownData)
        {
        }

        /// <summary>
        /// Constructor is available internally.
        /// </summary>
        /// <param name="own">Pointer to the native instance.</param>
        /// <param name="isDataOwner">Instance will own the data.</param>
        internal unsafe NativeHandle5(selriren.Surface* own, bool isDataOwner) : base(own, isDataOwner)
        {
        }

        /// <summary>
        /// Constructor is available internally.
        /// </summary>
        /// <param name="own">Pointer to the native instance.</param>
        internal unsafe NativeHandle5(selriren.Surface* own) : base(own)
        {
        }
    }
}
