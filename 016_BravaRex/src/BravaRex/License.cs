using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace BravaRex
{
    /// <summary>
    /// Data structure for locate command to access license manager information.
    /// </summary>
    [DebuggerDisplay("Name={Name}, Organization={Organization}, Version={Version}, ValidUntil={ValidUntil}, ProjectID={ProjectID}")]
    public partial class License
        : NativeLicenseBase
    {
        /// <summary>
        /// License types.
        /// </summary>
        private IReadOnlyList<String> m_licenseTypes;

        /// <summary>
        /// Performs copy constructing on members of <paramref name="rhs"/> to this object.
        /// </summary>
        public unsafe void op_Assign(License rhs)
        {
            AssertDisposed();
            // The owned case copies data so both wrappers keep separate ownership; the borrowed
            // case only shares the pointer.
            if (rhs.IsDataOwner)
            {
                selriren.License* pRhs = rhs.GetNativeRef();
                // GetNativeRef throws if either object is disposed, before any native call.
                Module1.AssignLicense(GetNativeRef(), pRhs);
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
