using System.Collections.Generic;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    /// Base action for utility which enumerates image files in the specified directory and 
    /// passes the images to the subsequent actions.
    /// </summary>
    [DebuggerDisplay( "Directory={Directory}, Extensions={Extensions}, ProcessSubdirectories={ProcessSubdirectories}, CurrentIndex={CurrentIndex}, LastInvokeTime={LastInvokeTime}" )]
    public partial class EnumerateFilesStateBase : NativeObjectBase2
    {
        private IList<BravaRex.FileEnumItem>	m_enumeratedFiles;
        
        public unsafe
            void op_Assign( EnumerateFilesStateBase rhs )
        {
            AssertDisposed();
            // An owning source has its native contents copied into this object's state. A
            // non-owning source is shared by pointer without ownership, and this object's previous
            // pointer is released if it owned one.
            if( rhs.IsDataOwner ) {
                var rhs_ptr = rhs.GetNativeRef();
                Module1.adm( GetNativeRef(), rhs_ptr );
            } else {
                SetPtr( rhs.GetNativePtr(), false );
            }
        }
    }
}
