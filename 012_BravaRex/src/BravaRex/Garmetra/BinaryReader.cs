using Garmetra;
using System;


namespace BravaRex.Garmetra
{
    public partial class BinaryReader : NativeReaderObject, global::Garmetra.IBinaryReader
    {
        /// <summary>
        /// The pointer is passed through unchanged to the base class.
        /// </summary>
        internal unsafe BinaryReader(atl.BinaryReader* own) : base(own)
        {
        } // end of constructor BinaryReader

        // Property for field NativeReader
        public unsafe IntPtr NativeReader
        {
            // The result is a raw native address for interop callers; it is zero when the native
            // pointer is null.
            get {
                return new IntPtr(this.GetNativePtr());
            } // end of get
        }
    } // end of class BinaryReader
}
