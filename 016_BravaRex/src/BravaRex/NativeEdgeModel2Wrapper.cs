using System;
using System.ComponentModel;

namespace BravaRex;
/// <summary>
/// Intermediate base class for the .NET wrapper of a native edge model (version 2)
/// </summary>
public abstract class NativeEdgeModel2Wrapper : NativeEdgeModel2Handle
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ptr">
    /// Native pointer
    /// </param>
    /// <param name="ownData">
    /// True if the current instance owns the native object; false otherwise
    /// </param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public NativeEdgeModel2Wrapper(IntPtr ptr, bool ownData)
        : base(ptr, ownData)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Native pointer
    /// </param>
    /// <param name="isDataOwner">
    /// True if the current instance owns the native object; false otherwise
    /// </param>
    internal unsafe NativeEdgeModel2Wrapper(selriren.EdgeModel2* own, bool isDataOwner)
        : base(own, isDataOwner)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeEdgeModel2Wrapper(selriren.EdgeModel2* own)
        : base(own)
    {
    }
}
