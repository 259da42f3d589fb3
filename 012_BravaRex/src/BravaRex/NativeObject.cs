using Garmetra;



namespace BravaRex
{
	public abstract class NativeObject : NativeReaderBase
	{
        /// <summary>
        /// The native reader pointer is handed to the base class.
        /// </summary>
        internal unsafe NativeObject(atl.BinaryReader* own) : base(own)
        {
        } // end of constructor NativeObject
    } // end of class NativeObject
}
