using System;
using System.ComponentModel;

namespace BravaRex;
/// <summary>
/// Intermediate base class for the .NET wrapper of a native edge model
/// </summary>
public abstract class NativeEdgeModelWrapper : NativeEdgeModelHandle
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
    public NativeEdgeModelWrapper(IntPtr ptr, bool ownData)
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
    internal unsafe NativeEdgeModelWrapper(selriren.EdgeModel* own, bool isDataOwner)
        : base(own, isDataOwner)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="own">
    /// Assigns ownership of the data represented by the specified native pointer.
    /// </param>
    internal unsafe NativeEdgeModelWrapper(selriren.EdgeModel* own)
        : base(own)
    {
    }
}
