using Garmetra;



namespace BravaRex
{
	public abstract class NativeReaderObject : NativeReaderBase
	{
        /// <summary>
        /// The native reader pointer is handed to the base class.
        /// </summary>
        internal unsafe NativeReaderObject(atl.BinaryReader* own) : base(own)
        {
        } // end of constructor NativeObject
    } // end of class NativeReaderObject
}
